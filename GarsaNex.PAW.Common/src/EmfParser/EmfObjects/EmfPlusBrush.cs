/*
 * Represents an EMF+ brush, either as a stock object known by a number or as a parsed record whose
 * data object depends on the brush type. Select applies the brush to GSObject: stock ids map to
 * fixed gray fills, solid colours become a gray or RGB fill or stroke, and the other types
 * delegate to their data object's own Select. IsWhite reports whether the last Select applied pure
 * white.
 */
using System;
using System.Linq;

namespace GarsaNex.PAW.EmfParser.EmfObjects
{
    public class EmfPlusBrush : EmBaseObject
    {
        private UInt32 m_StockID;
        private bool m_bStockobject = false;
        private enBrushType m_brushType;
        /// <summary>
        /// False until Select runs; stock brushes only ever set it true, while the solid-colour
        /// branch recomputes it on every Select.
        /// </summary>
        private bool _isWhite = false;

        public UInt32 StockID
        {
            get
            {
                return this.m_StockID;
            }
        }
        /// <summary>
        /// The stock constructor reads nothing from the stream; Select then uses only the id.
        /// </summary>
        public EmfPlusBrush(Base.EMFXmlWriter parent, UInt32 stockID) : base(parent)
        {
            this.m_StockID = stockID;
            this.m_bStockobject = true;
        }
        public enBrushType BrushType
        {
            get
            {
                return m_brushType;
            }
        }
        public EmfPlusBrush(Base.EMFXmlWriter parent, string name) : base(parent, name)
        {
            this["Version"] = new EmfPlusGraphicsVersion(this, "Version");
            this.m_brushType = (enBrushType)this.GetInt32();
            this.AddEnumAttribute("Type", this.m_brushType);
            // Brush types not listed leave BrushData unset, and nothing more is read.
            switch (this.m_brushType)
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
                    this["BrushData"] = new EmfPlusARGB(this, "BrushData");
                    break;
                case enBrushType.BrushTypeTextureFill:
                    this["BrushData"] = new EmfPlusTextureBrushData(this, "BrushData");
                    break;
            }
        }
        public bool IsWhite
        {
            get
            {
                return _isWhite;
            }
        }
        override public void Select()
        {
            if (this.m_bStockobject)
            {
                // Unknown stock ids fall through without changing any colour.
                switch (this.m_StockID)
                {
                    //BLACK_BRUSH = 0X80000004,
                    case 0X80000004:
                        GSObject.SetGrayFill(0.0f);
                        break;
                    //DKGRAY_BRUSH    = 0x80000003,  
                    case 0X80000003:
                        GSObject.SetGrayFill(0.25f);
                        break;
                    //GRAY_BRUSH      = 0x80000002,  
                    case 0X80000002:
                        GSObject.SetGrayFill(0.5f);
                        break;
                    //LTGRAY_BRUSH    = 0x80000001,  
                    case 0X80000001:
                        GSObject.SetGrayFill(0.75f);
                        break;
                    //WHITE_BRUSH     = 0x80000000,  
                    case 0X80000000:
                        // The last three stock ids all fill white and mark the brush white.
                        GSObject.SetGrayFill(1.0f);
                        this._isWhite = true;
                        break;
                    //NULL_BRUSH      = 0x80000005,  
                    case 0X80000005:
                        GSObject.SetGrayFill(1.0f);
                        this._isWhite = true;
                        break;
                    //DC_BRUSH        = 0x80000012,  
                    case 0X80000012:
                        GSObject.SetGrayFill(1.0f);
                        this._isWhite = true;
                        break;
                }
            }
            else
            {
                // The switch keys on the TypeID attribute, not on m_brushType; value 0 expects
                // BrushData to be an EmfPlusARGB.
                switch (this.GetInt32Attribute("TypeID"))
                {
                    case 0:
                        EmfPlusARGB brushData = this["BrushData"] as EmfPlusARGB;
                        // Equal channels give a gray level of Red / 255; e.g. 128 gives about
                        // 0.502. When the parent is an EmfPlusPen with no CompnandData the colour
                        // sets the stroke, otherwise the fill.
                        if (brushData.Red == brushData.Green && brushData.Green == brushData.Blue)
                        {
                            if (this.Parent is EmfPlusPen && (this.Parent as EmfPlusPen).CompnandData == null)
                            {
                                GSObject.SetGrayStroke((float)brushData.Red / 255.0f);
                            }
                            else
                            {
                                GSObject.SetGrayFill((float)brushData.Red / 255.0f);
                            }
                            this._isWhite = brushData.Red == brushData.Green && brushData.Red == brushData.Blue && brushData.Red == 255;
                        }
                        else
                        {
                            if (this.Parent is EmfPlusPen && (this.Parent as EmfPlusPen).CompnandData == null)
                            {
                                GSObject.SetRGBColorStroke((int)brushData.Red, (int)brushData.Green, (int)brushData.Blue);
                            }
                            else
                            {
                                GSObject.SetRGBColorFill((int)brushData.Red, (int)brushData.Green, (int)brushData.Blue);
                            }
                            // The channels differ in this branch, so this is always false here.
                            this._isWhite = brushData.Red == brushData.Green && brushData.Red == brushData.Blue && brushData.Red == 255;
                        }
                        break;
                    // Types 1 to 4 hand off to the parsed brush data object, which sets the colour
                    // itself; other values do nothing.
                    case 1:
                    case 2:
                    case 3:
                    case 4:
                        (this["BrushData"] as EmBaseObject).Select();
                        break;
                }

            }
        }
    }
}
