/*
 * Parses an EMF+ brush from the record stream, or wraps a stock brush ID, and later applies it to
 * the graphics state used for PDF output. The name-based constructor reads a graphics version and
 * a 32-bit brush type, then reads a BrushData child whose class depends on that type. The stock
 * constructor reads nothing and records only the ID. Select maps stock IDs to fixed gray fill
 * levels. For a parsed brush it reads the type back from the "TypeID" attribute and either sets a
 * solid gray or RGB color or hands off to the BrushData child's own Select. IsWhite reflects the
 * last Select call.
 */
using System;
using GarsaNex.PAW.Common;
using GarsaNex.PAW.Emf2PDF.EmfRecords;
namespace GarsaNex.PAW.Emf2PDF.EmfObjects
{
    /// <summary>
    /// [MS-EMFPLUS].pdf Page 123
    /// </summary>
    public class EmfPlusBrush : EmBaseObject
    {
        /// <summary>
        /// Set only by the stock constructor; Select looks at it only when m_bStockobject is true.
        /// </summary>
        private uint m_StockID;
        /// <summary>
        /// True only for instances built by the stock constructor, and it decides which branch
        /// Select takes.
        /// </summary>
        private bool m_bStockobject;

        /// <summary>
        /// Read from the stream by the name-based constructor; stock brushes keep the enum's
        /// default value.
        /// </summary>
        enBrushType m_brushType;
        /// <summary>
        /// Stock Object ID
        /// </summary>
        public uint StockID
        {
            get { return m_StockID; }
        }

        /// <summary>
        /// Stock Object Ctor
        /// </summary>
        public EmfPlusBrush(EMFXmlWriter parent, uint stockID)
            : base(parent)
        {
            m_StockID = stockID;
            m_bStockobject = true;
        }
        
        /// <summary>
        /// Brush Type
        /// </summary>
        public enBrushType BrushType
        {
            get { return m_brushType; }
        }

        /// <summary>
        /// Brush Object Ctor
        /// </summary>
        public EmfPlusBrush(EMFXmlWriter parent, string name)
            : base(parent, name)
        {
            // The version header must be read first because every later read continues from the
            // current stream position; EmfPlusGraphicsVersion throws on a bad signature, which
            // ends construction here.
            this["Version"] = new EmfPlusGraphicsVersion(this, "Version");
            m_brushType = (enBrushType)GetInt32();
            AddEnumAttribute("Type", m_brushType);
            // A type value outside these five cases stores no BrushData child, and Select then
            // reaches its default branch and changes nothing.
            switch (m_brushType)
            {
                case enBrushType.BrushTypeHatchFill:
                    this["BrushData"] = new EmfPlusHatchBrushData(this, "BrushData");
                    break;
                case enBrushType.BrushTypeLinearGradient:
                    this["BrushData"] = new EmfPlusLinearGradientBrushData(this, "BrushData");
                    break;
                case enBrushType.BrushTypePathGradient:
                    this["BrushData"] = new EmfPlusPathGradientBrushData(this, "BrushData");
                    break;
                case enBrushType.BrushTypeSolidColor:
                    // A solid brush's data is just an ARGB value.
                    this["BrushData"] = new EmfPlusARGB(this, "BrushData");
                    break;
                case enBrushType.BrushTypeTextureFill:
                    this["BrushData"] = new EmfPlusTextureBrushData(this, "BrushData");
                    break;
            }
        }

        /// <summary>
        /// Written only by Select; it stays false until then. The stock branch only ever sets it to
        /// true.
        /// </summary>
        private bool _isWhite;
        /// <summary>
        /// Is White brush
        /// </summary>
        public bool IsWhite
        {
            get { return _isWhite; }
        }

        public override void Select()
        {
            // Stock brushes carry no BrushData, so they map to fixed gray levels where 0 is black
            // and 1 is white.
            if (m_bStockobject)
            {
                switch (m_StockID)
                {
                    case (uint)enBrushData.BlackBrush:
                        GSObject.SetGrayFill(0.0f);
                        break;
                    case (uint)enBrushData.DkGrayBrush:
                        GSObject.SetGrayFill(0.25f);
                        break;
                    case (uint)enBrushData.GrayBrush: //50%
                        GSObject.SetGrayFill(0.5f);
                        break;
                    case (uint)enBrushData.LtGrayBrush: //25%
                        GSObject.SetGrayFill(0.75f);
                        break;
                    case (uint)enBrushData.WhiteBrush:
                    // Hollow and DC stock brushes are treated the same as white: fill 1 and
                    // IsWhite set. Unknown stock IDs leave the fill and IsWhite unchanged.
                    case (uint)enBrushData.HollowBrush:
                    case (uint)enBrushData.DCBrush:
                        {
                            GSObject.SetGrayFill(1f);
                            _isWhite = true;
                        }
                        break;
                    default:
                        break;
                }
            }
            else
            {
                enBrushType brushType = (enBrushType)GetInt32Attribute("TypeID");
                switch (brushType)
                {
                    case enBrushType.BrushTypeSolidColor:

                        EmfPlusARGB brushData = this["BrushData"] as EmfPlusARGB;
                        // Equal channels are emitted as a gray level, for example R=G=B=128 gives
                        // 128/255 ≈ 0.502.
                        if (brushData.Red == brushData.Green && brushData.Green == brushData.Blue)
                        {
                            // A brush owned by a pen without compound data sets the stroke color.
                            // Every other owner, including a pen that has compound data, sets the
                            // fill color.
                            if (this.Parent is EmfPlusPen && (this.Parent as EmfPlusPen).CompnandData == null)
                                GSObject.SetGrayStroke(brushData.Red / 255.0f);
                            else
                                GSObject.SetGrayFill(brushData.Red / 255.0f);
                            // True only for 255,255,255.
                            _isWhite = ( (brushData.Red == brushData.Green) && (brushData.Red == brushData.Blue) && (brushData.Red == 255) );
                        }
                        else
                        {
                            if (this.Parent is EmfPlusPen && (this.Parent as EmfPlusPen).CompnandData == null)
                                GSObject.SetRGBColorStroke(brushData.Red, brushData.Green, brushData.Blue);
                            else
                                GSObject.SetRGBColorFill(brushData.Red, brushData.Green, brushData.Blue);
                            // In this branch the three channels are not all equal, so this always
                            // sets IsWhite to false.
                            _isWhite = ((brushData.Red == brushData.Green) && (brushData.Red == brushData.Blue) && (brushData.Red == 255));
                        }
                        break;
                    case enBrushType.BrushTypeHatchFill:
                    case enBrushType.BrushTypeLinearGradient:
                    case enBrushType.BrushTypePathGradient:
                    case enBrushType.BrushTypeTextureFill:
                        // Hatch, gradient and texture brushes delegate the state setup to their
                        // BrushData object's Select.
                        EmBaseObject bd = this["BrushData"] as EmBaseObject;
                        bd.Select();
                        break;
                    default:
                        break;
                }
            }
        }
    }
}
