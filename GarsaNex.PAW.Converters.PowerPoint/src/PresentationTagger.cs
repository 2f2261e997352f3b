/*
 * Entry point for tagging the open PowerPoint document. The constructor builds a TGPresentation
 * over PowerPointConverter.PPDoc with a tag file path and gives it the progress dialog.
 * TagActivePresentation then runs its Tag method, so the constructor must succeed before tagging
 * can start.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using GarsaNex.PAW.Common;
using Shape = Microsoft.Office.Interop.PowerPoint.Shape;
using Microsoft.Win32;

namespace GarsaNex.PAW.Converters.PowerPoint
{
    /// <summary>Auto-Tagging of a PowerPoint file</summary>
    public class PresentationTagger
	{
        #region private members
        TGPresentation _tgPrs;
        private string _tgInfoXmlFilename;
        #endregion

        #region public methods

        public PresentationTagger(GarsaNex.PAW.Common.ProgressDialog pd)
        {
            try
            {
                Path.GetRandomFileName();
                // The tag data file sits beside the shared temp document, named after it with a
                // .tag suffix.
                _tgInfoXmlFilename = Globals.TempDocName + ".tag";
                _tgPrs = new TGPresentation(PowerPointConverter.PPDoc, _tgInfoXmlFilename);
                _tgPrs.ProgressDialog = pd;
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                // Construction failures are logged and then rethrown unchanged, so callers still
                // get the original exception and stack.
                throw;
            }
        }

        public void TagActivePresentation()
        {
            _tgPrs.Tag();
        }
        public static int LicenseType = -1;

        #endregion
    }
}
