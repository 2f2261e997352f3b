/*
 * Reads the metafile header and sets up the page that the later records draw on. The constructor
 * reads the fields one after another in record order, so the statements must stay in this
 * sequence. WritePDF takes the Frame rectangle, which is in .01 mm units, and fixes the logical
 * DPI at 72. It then converts the frame's origin and extent to device units and creates the
 * template that CB points to from then on.
 */
using GarsaNex.PAW.Emf2PDF.EmfObjects;
using System;


namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    class EMR_HEADER : EmRecord
    {
        public EMR_HEADER(EMFXmlWriter parent) : base(parent)
        {
            this["Bounds"] = new RectL(this, "Bounds");
            this["Frame"] = new RectL(this, "Frame");
            // Signature and Version are cast straight to their enums; no value is checked here.
            this["Signature"] = (enFormatSignature)GetInt32();
            this["Version"] = (enMetafileVersion)GetInt32();
            this["Bytes"] = GetInt32();
            this["Records"] = GetInt32();
            this["Handles"] = GetInt16();
            this["Reserved"] = GetInt16();
            this["nDescription"] = GetInt32();
            this["offDescription"] = GetInt32();
            this["nPalEntries"] = GetInt32();
            this["Device"] = new SizeL(this, "Device");
            this["Millimeters"] = new SizeL(this, "Millimeters");
        }


        protected override bool WritePDF()
        {

            RectL bounds = (RectL)this["Frame"];
            GSObject.Frame = new System.Drawing.RectangleF(bounds.X1, bounds.Y1, bounds.Width, bounds.Height);
            /* SetViewportExt and SetWindowExt records determine
             * the scale factor from logical units to .01-millimeter units,
             * and the Width and Height fields determine the scale factor
             * from logical units to device units.
             */
            GSObject.LogicalDpiX = 72;
            GSObject.LogicalDpiY = 72;

            // This is device units per .01 mm: 0.0393701 inches per mm, divided by 100. For
            // example, with HDPI 96 the factor is 0.0377953, so a 21000 (210 mm) frame width gives
            // an extentWx of 793.
            float _minx = (float)GSObject.HDPI * (float)0.0393701 / (float)100;
            float _miny = (float)GSObject.VDPI * (float)0.0393701 / (float)100;


            // The (int) casts truncate the value toward zero, so fractional device units are
            // dropped.
            GSObject.offsetWx = (int)(GSObject.Frame.X * _minx);
            GSObject.offsetWy = (int)(GSObject.Frame.Y * _miny);
            GSObject.extentWx = (int)(GSObject.Frame.Width * _minx);
            GSObject.extentWy = (int)(GSObject.Frame.Height * _miny);

            // When GSObject.Scaled is set, the template takes the preset scaled size instead of
            // the frame extent.
            if (GSObject.Scaled)
            {
                CB = Writer.DirectContent.CreateTemplate(GSObject.ScaledWidth, GSObject.ScaledHieght);
            }
            else
                CB = Writer.DirectContent.CreateTemplate(GSObject.extentWx, GSObject.extentWy);

            return true;
        }


    }
}
