/*
 * Counts each save in the shared statistics and logs the new total; EMR_RESTOREDC adds its own
 * value to the same counter. When writing, it tells GSObject to save its state.
 */
using log4net;
using iTextSharp.text;
using iTextSharp.text.pdf;

using GarsaNex.PAW.EmfParser;
using GarsaNex.PAW.EmfParser.EmfObjects;


namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    internal class EMR_SAVEDC : EmfStateRecord
    {

        public EMR_SAVEDC(EMFXmlWriter parent)
            : base(parent)
        {
            _Statistics.SaveRestoreCount = _Statistics.SaveRestoreCount + 1;
            log4net.LogManager.GetLogger("debug").Info("State: " + _Statistics.SaveRestoreCount.ToString());
        }
        protected override bool WritePDF()
        {
            GSObject.SaveState(-1, null);
            return true;
        }
    }

}
