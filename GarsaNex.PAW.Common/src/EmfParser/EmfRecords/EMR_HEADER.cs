/*
 * Reads the metafile header and uses it either to size the PDF page or to set the window origin
 * and extent in GSObject, depending on what wraps the metafile. The constructor reads the header
 * fields in order, ending with the device and millimeter sizes.
 */
using System;

using iTextSharp.text;
using iTextSharp.text.pdf;
using GarsaNex.PAW.EmfParser.EmfObjects;

namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    class EMR_HEADER : EmRecord
    {
        #region Constructors
        public EMR_HEADER(EMFXmlWriter parent)
            : base(parent)
        {
            this["Bounds"] = new RectL(this, "Bounds");
            this["Frame"] = new RectL(this, "Frame");
            this["Signature"] = (enFormatSignature)this.GetInt32();
            this["Version"] = (enMetafileVersion)this.GetInt32();
            this["Bytes"] = this.GetInt32();
            this["Records"] = this.GetInt32();
            this["Handles"] = this.GetInt16();
            this["Reserved"] = this.GetInt16();
            this["nDescription"] = this.GetInt32();
            this["offDescription"] = this.GetInt32();
            this["nPalEntries"] = this.GetInt32();
            this["Device"] = new SizeL(this, "Device");
            this["Millimeters"] = new SizeL(this, "Millimeters");
        }
        #endregion
        #region Public Methods
        protected override bool WritePDF()
        {
            // A top-level conversion sizes the page from the right and bottom edges of Frame,
            // which are in hundredths of a millimeter. For example, 21000 becomes 210 mm, is
            // converted to inches and is then multiplied by PPI. Sub-EMF headers leave the page
            // size unchanged.
            if (Parent is EMF2PDFConvertor)
            {
                if (SubEMFProcessing)
                {
                    return true;
                }

                RectL rcl = this["Frame"] as RectL;
                PDF.SetPageSize(util.Milimeters2Inch(rcl.X2 / 100f) * PPI, util.Milimeters2Inch(rcl.Y2 / 100f) * PPI);
            }
            else if (Parent is WmfPlaceable)
            {
                // Inside a placeable WMF, the window origin is the parent's Left and Top, and the
                // extent is Right minus Left and Bottom minus Top.
                PDF.GSObject.offsetWx = (int)Parent["Left"];
                PDF.GSObject.offsetWy = (int)Parent["Top"];
                PDF.GSObject.extentWx = (int)Parent["Right"] - PDF.GSObject.offsetWx;
                PDF.GSObject.extentWy = (int)Parent["Bottom"] - PDF.GSObject.offsetWy;

                SizeL device = this["Device"] as SizeL;

            }
            else
            {
                // In every other case the window origin and extent come from the Bounds rectangle.
                RectL rcl = this["Bounds"] as RectL;
                PDF.GSObject.offsetWx = (int)rcl.X1;
                PDF.GSObject.offsetWy = (int)rcl.Y1;
                PDF.GSObject.extentWx = (int)rcl.Width;
                PDF.GSObject.extentWy = (int)rcl.Height;
            }

            return true;
        }

        #endregion
    }
}
