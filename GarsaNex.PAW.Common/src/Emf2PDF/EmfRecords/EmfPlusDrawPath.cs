/*
 * Strokes a path object from the meta-object table with a pen from the same table, skipping the
 * drawing when the pen's brush is a fully transparent ARGB color. The path and the pen must
 * already be registered by earlier object records under the IDs this record carries.
 */
using GarsaNex.PAW.Emf2PDF.EmfObjects;
using System;
using System.Linq;

namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    class EmfPlusDrawPath : EmRecord
    {
        public EmfPlusDrawPath(EMFXmlWriter parent)
            : base(parent)
        {
            this["ObjectId"] =  EMFXmlWriter.GetBits3(Flags, 0, 8);
            this["PenId"] = GetInt32();
        }

        protected override bool WritePDF()
        {
            EmfPlusPath path = GSObject.GetMetaObject(GetUINT32Attribute("ObjectId"), true) as EmfPlusPath;
            EmfPlusPen pen = GSObject.GetMetaObject(GetUINT32Attribute("PenId"), true) as EmfPlusPen;

            // An ARGB brush with alpha 0 would draw nothing visible, so the method returns before
            // selecting the pen or building the path.
            EmfPlusBrush brush = pen["BrushObject"] as EmfPlusBrush;
            if (brush != null)
            {
                EmfPlusARGB argb = brush["BrushData"] as EmfPlusARGB;
                if (argb != null && argb.Alpha == 0)
                {
                    return true;
                }
            }
            pen.Select();


            path.CreatePath();
            // A pen with CompnandData set is filled rather than stroked.
            if (pen.CompnandData != null)
            {
                GSObject.Fill();
            }
            else
            {
                GSObject.Strock();
            }
            // Caps are drawn after the path is painted.
            pen.DrawCapsForPath(path);


            return true;
        }
    }
}
