/*
 * Reads a palette index. When writing, it looks up that meta object as a LogPalette and calls its
 * Select.
 */
using System.Linq;

using iTextSharp.text;
using iTextSharp.text.pdf;

using GarsaNex.PAW.EmfParser;
using GarsaNex.PAW.EmfParser.EmfObjects;


namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    internal class EMR_SELECTPALETTE : EmRecord
    {

        public EMR_SELECTPALETTE(EMFXmlWriter parent)
            : base(parent)
        {

            this["ihPal"] = this.GetUINT32();


        }
        protected override bool WritePDF()
        {
            // GetMetaObject is called with false as its second argument, as in EMR_SELECTOBJECT.
            uint objectID = GetUINT32Attribute("ihPal");
            LogPalette LP = GSObject.GetMetaObject(objectID, false) as LogPalette;
            LP.Select();
            return true;
        }
    }

}
