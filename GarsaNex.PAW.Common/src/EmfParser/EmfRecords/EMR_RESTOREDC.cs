/*
 * Reads which saved state to restore and adds it to a shared save/restore count, which is logged.
 * When writing, it asks GSObject to restore that state.
 */
using log4net;
using iTextSharp.text;
using iTextSharp.text.pdf;

using GarsaNex.PAW.EmfParser;
using GarsaNex.PAW.EmfParser.EmfObjects;


namespace GarsaNex.PAW.EmfParser.EmfRecords
{
    internal class EMR_RESTOREDC : EmRecord
    {

        public EMR_RESTOREDC(EMFXmlWriter parent)
            : base(parent)
        {
            int state = GetInt32();
            this["SavedDC"] = state;

            // The counter adds the raw value, so a value of -1 cancels one increment from
            // EMR_SAVEDC.
            _Statistics.SaveRestoreCount = _Statistics.SaveRestoreCount + state;
            log4net.LogManager.GetLogger("debug").Info("level: " + state.ToString() + " , State: " + _Statistics.SaveRestoreCount.ToString());
        }
        protected override bool WritePDF()
        {
            GSObject.RestoreState(this.GetInt32Attribute("SavedDC"));
            return true;
        }
    }

}
