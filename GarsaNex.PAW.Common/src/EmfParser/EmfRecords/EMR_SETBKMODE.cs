/*
 * Reads a background mode and assigns it to GSObject.BackgroundMode when writing.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;

using GarsaNex.PAW.EmfParser;
using GarsaNex.PAW.EmfParser.EmfObjects;


namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    internal class EMR_SETBKMODE : EmRecord
    {

        public EMR_SETBKMODE(EMFXmlWriter parent)
            : base(parent)
        {

            this.AddEnumAttribute("BackgroundMode", (enBackgroundMode)GetInt32());


        }
        protected override bool WritePDF()
        {
            // This reads the key "BackgroundModeID", not the name passed to AddEnumAttribute, so
            // that key must be the one AddEnumAttribute stores.
            GSObject.BackgroundMode = (enBackgroundMode)GetInt32Attribute("BackgroundModeID");
            return true;
        }
    }



}
