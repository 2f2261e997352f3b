/*
 * Represents a pen that is either a stock pen known only by its ID, or a pen parsed from the
 * stream as a version, a size field, pen data and a brush. Select pushes the pen's state into the
 * shared GSObject. A stock pen sets a width of 1 and then a fixed color or the null-pen flag,
 * while a parsed pen hands the work to its PenData and BrushObject children. CompnandData and
 * DrawCapsForPath walk the nested children to expose compound-line widths and custom caps.
 */
using System;
using System.Linq;
using System.Drawing.Drawing2D;
using GarsaNex.PAW.EmfParser.EmfRecords;

namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    public class EmfPlusPen : PenBase
    {
        uint m_StockID;
        bool m_bStockobject;
        /// <summary>
        /// Returns null when there is no pen data, no optional data or no compound data. It also
        /// returns null when the array is exactly {0, 1}, a single band covering the full width;
        /// otherwise it returns the stored array.
        /// </summary>
        public float[] CompnandData
        {
            get
            {
                EmfPlusPenData penData = this["PenData"] as EmfPlusPenData;
                if (penData == (EmfPlusPenData)null)
                {
                    return null;
                }
                EmfPlusPenOptionalData penOption = penData["OptionalData"] as EmfPlusPenOptionalData;
                if (penOption != (EmfPlusPenOptionalData)null )
                {
                    EmfPlusCompoundLineData compoundLineData = penOption["CompoundLineData"] as EmfPlusCompoundLineData;
                    if (compoundLineData != (EmfPlusCompoundLineData)null)
                    {
                        float[] carray = compoundLineData.GetFloatArrayAttribute("CompoundLineData");
                        if (carray.Length == 2 && carray[0] == 0 && carray[1] == 1.0f)
                        {
                            return null;
                        }
                        return carray;
                    }
                }
                return null;
            }
        }
        public uint StockID
        {
            get { return m_StockID; }
        }
        /// <summary>
        /// The stock-pen constructor reads no bytes and creates no children, so only Select's stock
        /// branch can be used with it.
        /// </summary>
        public EmfPlusPen(EMFXmlWriter parent, uint stockID) : base(parent)
        {
            m_StockID = stockID;
            m_bStockobject = true;
        }
        public EmfPlusPen(EMFXmlWriter parent, string name) : base(parent, name)
        {
            this["Version"] = new EmfPlusGraphicsVersion(this, "Version");
            int PenDataSize = GetInt32();
            this["PenData"] = new EmfPlusPenData(this, "PenData");
            this["BrushObject"] = new EmfPlusBrush(this, "BrushObject");
        }
        public override void Select()
        {
            GSObject.SetCurrentObj(this);
            if (m_bStockobject)
            {
                // Every stock pen first gets a width of 1; IDs not listed below keep only that
                // width and the current stroke color.
                GSObject.SetLineWidth(1);
                uint ID = m_StockID;
                switch (ID)
                {
                    case 0x80000007:
                        GSObject.SetRGBColorStroke(0, 0, 0);
                        break;
                    case 0x80000006:
                        GSObject.SetRGBColorStroke(255, 255, 255);
                        break;
                    case 0x80000008:
                        IsNULLPen = true;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                (this["PenData"] as EmfPlusPenData).Select();
                (this["BrushObject"] as EmfPlusBrush).Select();
            }
        }

        /// <summary>
        /// Draws the custom start cap and then the custom end cap onto the path, skipping either
        /// one that is absent. PenData must exist, so this applies to parsed pens.
        /// </summary>
        public void DrawCapsForPath(EmfPlusPath path)
        {
            iCustomCap startCap = (this["PenData"] as EmfPlusPenData).CustomStartCap;
            if (startCap != null)
            {
                startCap.DrawCap(enCapPosition.StartCap, path);
            }
            iCustomCap endCap = (this["PenData"] as EmfPlusPenData).CustomEndCap;
            if (endCap != null)
            {
                endCap.DrawCap(enCapPosition.EndCap, path);
            }
        }
    }
}
