/*
 * Connects the conversion pipeline to a running PowerPoint instance. Setting
 * OfficeApplicationObject stores the application, its active window and presentation in static
 * fields that most other members dereference, so it must be set first. A hash stored per full file
 * name shows whether the document changed since the last check, and a change clears cached
 * document data. Conversion switches to Normal view, validates shapes, tags and exports to PDF,
 * ending or aborting the caller's progress dialog on each path. Close notifications clear cached
 * data unless the converter closed that presentation itself.
 */
using System;
using System.Collections;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;

using Microsoft.Office.Interop.PowerPoint;
using System.Windows.Forms;

using GarsaNex.PAW.Common;
using GarsaNex.PAW.Exceptions;
using Application = Microsoft.Office.Interop.PowerPoint.Application;

namespace GarsaNex.PAW.Converters.PowerPoint
{
    [ConverterAttribute(Globals.enOfficeAppType.PowerPoint)]
    public class PowerPointConverter : IDocumentConverter
    {
        #region Data Member

        /// <summary>
        /// These are shared by every converter instance and read by other classes, such as
        /// HyperLinkInfo through PPWin.Presentation; in this class they are set in the
        /// OfficeApplicationObject setter.
        /// </summary>
        public static Application PPApp;
        public static DocumentWindow PPWin;
        public static Presentation PPDoc;
        public bool InternalEMFProcessing => false;
        /// <summary>
        /// This is the presentation the converter closes itself; the close handler compares against
        /// it to tell that close from any other.
        /// </summary>
        protected Presentation _docToClose;
        /// <summary>
        /// Maps a presentation's full name to the last hash seen for it.
        /// </summary>
        protected Hashtable docsHash = new Hashtable();
        /// <summary>
        /// Holds the view saved by SwitchToPAWView and put back by RestoreUserView; it is static,
        /// so all instances share it.
        /// </summary>
        private static PpViewType _PPUserView;
        public static string version;
        #endregion

        #region IDocumentConverter
        public PowerPointConverter()
        {
            _docToClose = null;
        }

        public void Initialize()
        {
            // Cached data is cleared before hashing, so the work that follows starts from the
            // current document.
            CleanUpGlobalDocumentData();
            InvalidateDocumentCash();

            // Save writes pending edits; SaveOfficeDoc then marks the presentation as saved.
            if (PPDoc != null)
            {
                PPDoc.Save();
                SaveOfficeDoc(true);
            }

            Globals.LastAuthor = PPUtility.GetDocumentProperty("Last author");
            OpenXMLProcessor.FullFilePath = PPDoc.FullName;
        }

        /// <summary>
        /// Returns false the first time a presentation is seen, after storing its hash. Later it
        /// returns true only when the hash differs, after clearing cached data and storing the new
        /// hash. Hashing errors propagate, but the status message is always cleared.
        /// </summary>
        public bool InvalidateDocumentCash()
        {
            var invalidated = false;

            try
            {
                Globals.StatusEvent(-1, -1, ResourceManager.GetString("MSG_Creating_Document_Hash"));
                string hashString = GetDocumentHash();

                if (docsHash[DocName] != null)
                {
                    if (docsHash[DocName].ToString() != hashString)
                    {
                        CleanUpGlobalDocumentData();
                        docsHash[DocName] = hashString;
                        invalidated = true;
                    }
                }
                else
                {
                    docsHash[DocName] = hashString;
                }
            }
            finally
            {
                Globals.StatusEvent(-1, -1, null);
            }
            return invalidated;
        }

        public string GetDocumentHash()
        {
            return PPUtility.GetDocumentHash();
        }

        /// <summary>
        /// True only when a window is attached and it is in PowerPoint's Normal view.
        /// </summary>
        public bool IsPAWView => SupportedApp == Globals.enOfficeAppType.PowerPoint &&
                                 PPWin != null && PPWin.View.Type == PpViewType.ppViewNormal;

        public string DocName => PPDoc.FullName;
        public string DocPath
        {
            get { return PPDoc.Path; }
        }

        public int PageCount => PPDoc.Slides.Count;

        public object ActiveOfficeWindow => PPWin;

        public void SwitchToPAWView()
        {
            // Saves the current view for RestoreUserView; a second call before restoring would
            // save Normal and lose the user's view.
            _PPUserView = PPWin.View.Type;
            PPWin.ViewType = PpViewType.ppViewNormal;
        }
        public void RestoreUserView()
        {
            PPWin.ViewType = _PPUserView;
        }

        public void OfficeActivate()
        {
            PPApp.Activate();
        }

        public bool AllTablesVerified => true;

        /// <summary>
        /// Returns true without asking when every checkpoint is complete. An incomplete checkpoint,
        /// no completed checkpoint at all, or a failure loading the data shows a warning, and the
        /// result is then true only if the user chooses to create the PDF anyway.
        /// </summary>
        public bool AllVerifiersPassed
        {
            get
            {
                try
                {
                    XmlDocManager xmlDoc = VerifiersUtility.GetVerificationDataXmlDoc(DocName);

                    if (xmlDoc.SelectNodes("//Checkpoint[@Completed='no']").Count > 0)
                    {
                        if (CustomizedTopMostMessageBox.Show(@"Some checkpoints remain unverified in CommonLook Office. Your PDF file may not be accessible.", ResourceManager.ApplicationName,
                            "Create unverified PDF", "Cancel", SystemIcons.Warning) == DialogResult.OK)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                    // A verification file with no checkpoints at all also reaches this prompt.
                    if (xmlDoc.SelectNodes("//Checkpoint[@Completed='yes']").Count == 0)
                    {
                        if (CustomizedTopMostMessageBox.Show(@"Some checkpoints remain unverified in CommonLook Office. Your PDF file may not be accessible.", ResourceManager.ApplicationName,
                            "Create unverified PDF", "Cancel", SystemIcons.Warning) == DialogResult.OK)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }
                }
                catch (Exception ex)
                {
                    ErrorLogger.LogException(ex);
                
                    if (CustomizedTopMostMessageBox.Show(@"Some checkpoints remain unverified in CommonLook Office. Your PDF file may not be accessible.", ResourceManager.ApplicationName,
                        "Create unverified PDF", "Cancel", SystemIcons.Warning) == DialogResult.OK)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }

                }

                return true;
            }
        }

        /// <summary>
        /// Reading this updates the stored hash, so a second read without further edits returns
        /// false.
        /// </summary>
        public bool DocumentChanged => InvalidateDocumentCash();

        public bool IsSupportedApplication(object app)
        {
            // Accepts only a PowerPoint interop application object; any other value or null gives
            // false.
            return app as Application != null;
        }

        /// <summary>
        /// Attaches the converter to the host: its active window and presentation, its version, and
        /// the presentation open/close notifications.
        /// </summary>
        public object OfficeApplicationObject
        {
            get { return PPApp; }
            set
            {
                // Handlers are removed from the previous application before it is replaced, so
                // notifications stop from an instance no longer in use and are not added twice
                // when the same one is set again.
                if (PPApp != null)
                {
                    PPApp.PresentationClose -= PPApp_PresentationClose;
                    PPApp.PresentationOpen -= PPApp_PresentationOpen;
                }
                // A value that is not a PowerPoint application leaves the application, window,
                // presentation and version null and subscribes nothing.
                PPApp = value as Application;
                PPWin = PPApp?.ActiveWindow;
                PPDoc = PPApp?.ActivePresentation;
                version = PPApp?.Version;
                if (PPApp != null)
                {
                    PPApp.PresentationClose += PPApp_PresentationClose;
                    PPApp.PresentationOpen += PPApp_PresentationOpen;
                }
            }
        }

        private void PPApp_PresentationOpen(Presentation Pres)
        {
        }

        public void ResetDocumentToClose()
        {
            _docToClose = null;
        }

        public string AppVersion => version; 

        public Globals.enOfficeAppType SupportedApp => Globals.enOfficeAppType.PowerPoint;

        #region GeneratePDF, TagDocument, XPSProcess functions

        public void GeneratePDF(string pdfFileName, object fixedFormatObject, ProgressDialog pd)
        {
            try
            {
                // Exports every slide as a PDF with print intent and framed slides, without hidden
                // slides. Document properties and structure tags are included, fonts that cannot
                // be embedded become bitmaps, and PDF/A is not used. fixedFormatObject is passed
                // as the external exporter.
                PPDoc.ExportAsFixedFormat(pdfFileName,
                    PpFixedFormatType.ppFixedFormatTypePDF, PpFixedFormatIntent.ppFixedFormatIntentPrint,
                    Microsoft.Office.Core.MsoTriState.msoTrue,
                    PpPrintHandoutOrder.ppPrintHandoutHorizontalFirst, PpPrintOutputType.ppPrintOutputSlides,
                    Microsoft.Office.Core.MsoTriState.msoFalse, null, PpPrintRangeType.ppPrintAll, "SS", true,
                    false, true, true, false, fixedFormatObject);
            }
            catch (PAWCorruptedInstallationException pcie)
            {
                 // Known conversion failures put back the user's view, report the message and
                 // abort; PostPDFGeneration then ends the dialog.
                 RestoreUserView();
                ErrorLogger.LogException(pcie);
                TopMostMessageBoxEx.Show(pcie.Message, ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);

                pd.Abort();
                PostPDFGeneration(pd);
            }
             catch (PAWUnsupportedFeatureException ufe)
             {
                 RestoreUserView();
                 ErrorLogger.LogException(ufe);
                 TopMostMessageBoxEx.Show(ufe.Message, ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                 pd.Abort();
                 PostPDFGeneration(pd);
             }
            catch (COMException ce)
            {
                // When the dialog is already aborting, the COM error is neither logged nor aborted
                // again; the dialog is still ended.
                if (!pd.IsAborting)
                {
                    ErrorLogger.LogException(ce);
                    pd.Abort();
                }
                PostPDFGeneration(pd);
                pd.End();
            }
            catch (Exception ex)
            {
                // Unexpected failures are reported as fatal unless an abort is already under way.
                if (!pd.IsAborting)
                {
                    ErrorLogger.LogException(ex);
                    TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_FATAL") + ":" + ex.Message,
                        ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    pd.Abort();
                }
                PostPDFGeneration(pd);
                pd.End();
            }
        }

        /// <summary>
        /// Ends the progress dialog before export; no other preparation happens here.
        /// </summary>
        public void PrePDFGeneration(ProgressDialog progressDialog)
        {
            progressDialog.End();
        }

        public void TagDocument(ProgressDialog progressDialog)
        {
            try
            {
                PresentationTagger ppTagger = new PresentationTagger(progressDialog);

                ppTagger.TagActivePresentation();

                if (progressDialog.IsAborting)
                {
                    return;
                }
            }
            catch (PAWUnsupportedFeatureException pafe)
            {
                ErrorLogger.LogException(pafe);
                TopMostMessageBoxEx.Show(pafe.Message, ResourceManager.ApplicationName, MessageBoxButtons.OK,
                   MessageBoxIcon.Error);
                progressDialog.Abort();
                return;
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_FATAL") + " " + ex.Message,
                    ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                progressDialog.Abort();
                return;
            }
            finally
            {
                // Runs on every path, including the returns above: the user's view is put back,
                // ignoring any failure, and the dialog is ended.
                try
                {
                    RestoreUserView();
                }
                catch { }

                progressDialog.End();
            }
        }

        #region Post PDF generation

        public void PostPDFGeneration(ProgressDialog progressDialog)
        {
            progressDialog.End();
        }

        #endregion

        #endregion

        #region Validate Document

        /// <summary>
        /// Stops at the first visible shape that is an embedded object whose ProgID contains
        /// "PowerPoint", or whose text effect uses the Cambria Math font or contains the listed
        /// character. That shape is selected, error gets the unsupported-object message and false
        /// is returned.
        /// </summary>
        public bool ValidateDocument(ref string error)
        {
            try
            {
                var slideNo = 1;
                foreach (Slide slide in PPWin.Presentation.Slides)
                {
                    foreach (Shape shape in slide.Shapes)
                    {
                        if (shape.Visible == Microsoft.Office.Core.MsoTriState.msoFalse)
                        {
                            continue;
                        }

                        #region OLE Object with math or other embedded type(Excel, Word or PowerPoint)

                        // Any failure reading OLEFormat is ignored, and the scan moves on to the
                        // text check.
                        try
                        {
                            if (shape.OLEFormat != null && shape.OLEFormat.ProgID.Contains("PowerPoint"))
                            {
                                // Selection failures are ignored, so the error is still returned.
                                try
                                {
                                    slide.Select();
                                    shape.Select();
                                }
                                catch { }
                                error = ResourceManager.GetString("MSG_UNSUPPORTED_OBJECT");
                                return false;
                            }
                        }
                        catch { }

                        #endregion

                        #region Ignore Unsupported font (Cambria Math) and characters ("\uFDD0")

                        try
                        {
                            // Failures reading TextEffect are ignored in the same way.
                            TextEffectFormat textEffect = shape.TextEffect;
                            if (textEffect != null)
                            {
                                if (textEffect.FontName == "Cambria Math" || textEffect.Text != null && textEffect.Text.Contains("\uFDD0"))
                                {
                                    try
                                    {
                                        slide.Select();
                                        shape.Select();
                                    }
                                    catch { }
                                    error = ResourceManager.GetString("MSG_UNSUPPORTED_OBJECT");
                                    return false;
                                }
                            }
                        }
                        catch { }

                        #endregion

                        slideNo++;
                    }
                }
            }
            catch (Exception ex)
            {
                // A failure while enumerating slides or shapes shows a minor-error message and is
                // reported as an unsupported object.
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                error = ResourceManager.GetString("MSG_UNSUPPORTED_OBJECT");
                return false;
            }

            return true;
        }

        #endregion

        /// <summary>
        /// A presentation closed by anyone but this converter clears cached data and raises
        /// CloseEvent; the converter's own close only clears the _docToClose marker.
        /// </summary>
        private void PPApp_PresentationClose(Presentation Pres)
        {
            if (Pres != _docToClose)
            {
                CleanUpGlobalDocumentData();

                CloseEvent(null, null);
            }
            else
            {
                _docToClose = null;
            }
        }

        public void CloseDocument()
        {
            if (_docToClose != null)
            {
                _docToClose.Close();
            }
            _docToClose = null;
        }
        public void CleanUpGlobalDocumentData()
        {
            PPUtility.Reset();
        }

        public void ResetVerificationData()
        {
            PPUtility.ClearVerificationData();
        }

        /// <summary>
        /// True while the attached presentation has changes not yet marked as saved.
        /// </summary>
        public bool IsEditing()
        {
            return (PPDoc != null && PPDoc.Saved == Microsoft.Office.Core.MsoTriState.msoFalse);
        }

        /// <summary>
        /// Only sets the Saved flag, so PowerPoint treats the presentation as unchanged; nothing is
        /// written to disk here.
        /// </summary>
        public void SaveOfficeDoc(bool noVersionChange)
        {
            if (PPDoc != null)
            {
                PPDoc.Saved = Microsoft.Office.Core.MsoTriState.msoTrue;
            }
        }

        public event EventHandler CloseEvent;

        public event EventHandler OpenEvent;

        #endregion
    }
}
