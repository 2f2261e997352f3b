/*
 * Looks up the object at ihPal and selects it as the palette. If the object is missing or not a
 * LogPalette, the as cast yields null and Select throws.
 */
using GarsaNex.PAW.Emf2PDF.EmfObjects;
using System;

namespace GarsaNex.PAW.Emf2PDF.EmfRecords
{
    class EMR_SELECTPALETTE : EmRecord
    {
        public EMR_SELECTPALETTE(EMFXmlWriter parent) : base(parent)
        {
            this["ihPal"] = GetUINT32();
        }
        protected override bool WritePDF()
        {
            uint Object = GetUINT32Attribute("ihPal");
            (GSObject.GetMetaObject(Object, false) as LogPalette).Select();

            return true;
        }
    }
}
