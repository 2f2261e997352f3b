/*
 * Runs TGDocument's tagging over the converter's current Word document. The constructor creates
 * the TGDocument with a tag file named after the temporary document name and hands it the hash
 * values and progress dialog. TagActiveDocument then turns off change tracking and alerts,
 * collapses the selection and runs the tagging, restoring Word's settings in every case.
 */
using System;
using System.Text;
using System.IO;
using GarsaNex.PAW.Common;
using Microsoft.Office.Interop.Word;
using GarsaNex.PAW.Exceptions;

namespace GarsaNex.PAW.Converters.Word
{
    public class DocumentTagger
    {
        #region Members
        private TGDocument _tgDocument;
        private string _tgInfoXmlFilename;
        /// <summary>
        /// Set only after TGDocument is created; TagActiveDocument does nothing while it is false.
        /// </summary>
        private bool _initSuccessful = false;

        public delegate void MessageListener(object sender, EventArgs e);
        private event MessageListener _progressMessageIntercepted;
        private event MessageListener _feedbackMessageIntercepted;

        #endregion

        #region Constructors
        /// <summary>
        /// Any construction error is logged and rethrown unchanged.
        /// </summary>
        public DocumentTagger(ProgressDialog progressDialog, XmlDocManager xVer, string docHashValue = null, string cpHashValue = null)
        {
            try
            {
                string buildString = Path.GetRandomFileName();
                _tgInfoXmlFilename = Globals.TempDocName + ".tag";    //Change to .tag since we will concat this to another string and it is easier to recognize.
                _tgDocument = new TGDocument( WordConverter.WDoc, _tgInfoXmlFilename, xVer);

                _tgDocument.DocHashValue = docHashValue;
                _tgDocument.CpHashValue = cpHashValue;
                _initSuccessful = true;

                _tgDocument.ProgressDialog = progressDialog;
            }
            catch (Exception e)
            {
                ErrorLogger.LogException(e);
                throw;
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Each tracking flag is read in its own try, falling back to false when reading fails; the
        /// finally block writes the saved values back.
        /// </summary>
        public void TagActiveDocument() {
            if (!_initSuccessful) return;
            MSWordUtility.ClearColorCache();
            bool trackRevisions = false;
            try { trackRevisions = WordConverter.WDoc.TrackRevisions; }
            catch (Exception) { }
            bool trackMoves = false;
            try { trackMoves = WordConverter.WDoc.TrackMoves; }
            catch (Exception) { }
            bool trackFormatting = false;
            try { trackFormatting = WordConverter.WDoc.TrackFormatting; }
            catch (Exception) { }
            try {
                WordConverter.WordApp.DisplayAlerts = WdAlertLevel.wdAlertsNone;
                WordConverter.WordApp.ScreenUpdating = true;
                try { WordConverter.WDoc.TrackRevisions = false; }
                catch (Exception) { }
                WordConverter.WDoc.TrackMoves = false;
                try { WordConverter.WDoc.TrackFormatting = false; }
                catch (Exception) { }

                WordConverter.WDoc.Repaginate(); // hack to avoid MS bug#99 - content near header / footer not detected properly
                // Collapses the selection to its start so no text stays selected while tagging.
                object missing = WdCollapseDirection.wdCollapseStart;
                WordConverter.WordApp.Selection.Collapse(ref missing);
                WordConverter.WordApp.System.Cursor = WdCursorType.wdCursorWait;

                _tgDocument.Tag();
            }
            catch (Exception e)
            {
                ErrorLogger.LogException(e);
                if (e.Message == "The document changed during generation. Please regenerate the document.") throw; // if the error is due to document being changed, we need to regenerate a new task rather than give up - MS Bug#556
                // Every other failure reaches the caller as an unsupported-feature error with a
                // localized message; the original exception is only logged.
                throw new PAWUnsupportedFeatureException(ResourceManager.GetString("ERROR_UNSUPPORTED"));
            }
            finally {
                WordConverter.WordApp.DisplayAlerts = WdAlertLevel.wdAlertsAll;
                WordConverter.WordApp.ScreenUpdating = true;
                WordConverter.WordApp.System.Cursor = WdCursorType.wdCursorNormal;
                try { WordConverter.WDoc.TrackRevisions = trackRevisions; }
                catch (Exception) { }
                try { WordConverter.WDoc.TrackMoves = trackMoves; }
                catch (Exception) { }
                try { WordConverter.WDoc.TrackFormatting = trackFormatting; }
                catch (Exception) { }
                // Marks the document as saved so the setting changes above do not leave it flagged
                // as modified.
                WordConverter.WDoc.Saved = true;
            }
        }

        /// <summary>
        /// Listeners are only added; nothing here removes them.
        /// </summary>
        public void AddProgressMessageListener(MessageListener listener)
        {
            this._progressMessageIntercepted += listener;
        }


        public void AddFeedbackMessageListener(MessageListener listener)
        {
            this._feedbackMessageIntercepted += listener;
        }
        #endregion
    }
}
