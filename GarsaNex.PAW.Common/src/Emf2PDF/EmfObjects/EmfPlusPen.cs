/*
 * Represents an EMF+ pen, either a stock pen known only by its ID or one parsed from a record as
 * version, pen data and brush. Select applies the pen to the graphics state. Stock pens set a
 * width of one and a stroke color or the null-pen flag, while parsed pens delegate to their pen
 * data and brush. CompnandData and DrawCapsForPath read the parsed pen data for compound lines and
 * custom caps.
 */
using System;
using System.Drawing.Imaging;

namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    public class EmfPlusPen : PenBase
    {
        private uint m_StockID;
        private bool m_bStockobject;

        /// <summary>
        /// Walks PenData, OptionalData and CompoundLineData, returning null if any of them is
        /// missing or if the array is exactly {0, 1}, a single line filling the full width. An
        /// array such as {0, 0.3, 0.7, 1} is returned as is.
        /// </summary>
        public float[] CompnandData
        {
            get
            {
                EmfPlusPenData pd = this["PenData"] as EmfPlusPenData;
                if (pd != null)
                {
                    EmfPlusPenOptionalData pod = pd["OptionalData"] as EmfPlusPenOptionalData;
                    if (pod != null)
                    {
                        EmfPlusCompoundLineData cld = pod["CompoundLineData"] as EmfPlusCompoundLineData;
                        if (cld != null)
                        {
                            float[] arData = cld.GetFloatArrayAttribute("CompoundLineData");
                            if (arData.Length == 2 && arData[0] == 0.0f && arData[1] == 1.0f)
                                return null;
                            else
                                return arData;
                        }
                    }
                }

                return null;
            }
        }

        public uint StockID
        {
            get
            {
                return m_StockID;
            }
        }

        public EmfPlusPen(EMFXmlWriter parent, uint stockID)
            : base(parent)
        {
            m_StockID = stockID;
            m_bStockobject = true;
        }

        public EmfPlusPen(EMFXmlWriter parent, string name)
            : base(parent, name)
        {
            this["Version"] = new EmfPlusGraphicsVersion(this, "Version");
            int penID = GetInt32();

            // The brush is read after the pen data, so the construction order here follows the
            // stream order.
            this["PenData"] = new EmfPlusPenData(this, "PenData");
            this["BrushObject"] = new EmfPlusBrush((EMFXmlWriter)this, "BrushObject");
        }

        public override void Select()
        {
			GSObject.SetCurrentObj(this);
            if (m_bStockobject)
            {
                GSObject.SetLineWidth(1);
                // Stock IDs other than these three only get the line width of one.
                switch (m_StockID)
                {
                    case 0x80000007:
                        GSObject.SetRGBColorStroke(0, 0, 0);
                        break;
                    case 0x80000006:
                        GSObject.SetRGBColorStroke(255, 255, 255);
                        break;
                    case 0x80000008:   //NULL_PEN
                        IsNULLPen = true;
                        break;
                }
            }
            else
            {
                (this["PenData"] as EmfPlusPenData).Select();
                (this["BrushObject"] as EmfPlusBrush).Select();
            }
        }

        public void DrawCapsForPath(EmfPlusPath path)
        {
            // The start cap is drawn before the end cap, and each is drawn only when the pen data
            // has a custom cap.
            iCustomCap startCap = ((EmfPlusPenData)this["PenData"]).CustomStartCap;

            if (startCap != null)
                startCap.DrawCap(enCapPosition.StartCap, path);

            iCustomCap endCap = ((EmfPlusPenData)this["PenData"]).CustomEndCap;

            if (endCap != null)
                endCap.DrawCap(enCapPosition.EndCap, path);
        }
    }
}
