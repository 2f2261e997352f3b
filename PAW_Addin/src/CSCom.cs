/*
 * Runs one checking session at a time inside the host application. A caller first passes in the
 * host object, the ribbon and the task-pane factory; then startPAW opens a session, and closePAW
 * or Shutdown ends it. The open session lives in the fields pane, ctp and converter, and a
 * non-null pane is what marks it as open. The converter's close event, hiding the task pane and
 * the pane's own close request all lead to closePAW. When every checkpoint has passed, the
 * verification event runs the PDF tasks in a progress dialog, and Globals carries the converter,
 * working file name, standard and closed flag to the rest of the program.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using System.Xml;
using GarsaNex.PAW.Common;
using GarsaNex.PAW.Common.VerifierContainer;
using GarsaNex.PAW.Converters.ConverterManager;
using Microsoft.Office.Core;

namespace PAW_Addin
{
    /// <summary>
    /// What Connect hands the add-in's work to: keeps the host application, the ribbon and the task-pane factory,
    /// starts checking (licence, converter, document, standard, pane) and closes it, and runs the PDF generation
    /// the pane asks for.
    /// </summary>
    public class CSCom
    {
        private object application;
        private IRibbonUI ribbon;
        private ICTPFactory ctpFactory;
        private CustomTaskPane ctp;
        private VerifierParent pane;
        private IDocumentConverter converter;
        private StatusForm status;
        private GarsaNex.PAW.Common.LicenseManager.LicenseManager licenseManager;
        /// <summary>
        /// Set by the first Shutdown call so that the second call returns at once.
        /// </summary>
        private bool shutDown;

        /// <summary>
        /// Built on first use; ShowSetting sets the field back to null so that the next access
        /// builds a fresh manager.
        /// </summary>
        private GarsaNex.PAW.Common.LicenseManager.LicenseManager LicenseManager =>
            licenseManager ?? (licenseManager = new GarsaNex.PAW.Common.LicenseManager.LicenseManager("PAW", "01000"));

        /// <summary>
        /// Must run before startPAW, because OpenPane loads the converter from this host object;
        /// IsClosed stays true until a pane actually opens.
        /// </summary>
        public void initialize(object app)
        {
            application = app;
            Globals.StatusEvent = OnStatus;
            Globals.IsClosed = true;
        }

        public Globals.enOfficeAppType GetOfficeApplicationType(object app)
        {
            return DocumentConverterFactory.GetOfficeApplicationType(app);
        }

        public void setRibbonControl(IRibbonUI ribbonUI)
        {
            ribbon = ribbonUI;
        }

        public void setCTPFactory(ICTPFactory factory)
        {
            ctpFactory = factory;
        }

        public bool IsPAWVisible()
        {
            try
            {
                // Reading ctp.Visible goes through COM and can throw; a failure is logged and
                // reported as not visible.
                return pane != null && ctp != null && ctp.Visible;
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                return false;
            }
        }

        /// <summary>
        /// Licence first; then the converter for the active document, its validation and preparation, the standard
        /// to check against, the checking view and the pane with the checkpoint tree.
        /// </summary>
        public void startPAW()
        {
            if (!LicenseManager.CheckNewLicense())
                return;
            // The timer starts only after the licence check passes; every early return in OpenPane
            // stops it again.
            LicenseManager.SetTimerIsActive();
            OpenPane();
        }

        /// <summary>The steps past the licence check.</summary>
        private void OpenPane()
        {
            IDocumentConverter loaded = DocumentConverterFactory.LoadConverter(application);
            if (loaded == null)
            {
                LicenseManager.StopTimerIsActive();
                TopMostMessageBoxEx.Show(ResourceManager.GetString("MSG_NO_DOCUMENT"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            // The close handler is attached only when the loaded converter differs from the one
            // kept, so reopening on the same converter does not stack another handler.
            if (converter != loaded)
                loaded.CloseEvent += (s, e) => { closePAW(); ribbon?.Invalidate(); };
            Globals.CONVERTER = converter = loaded;

            string error = "";
            // On failure ValidateDocument fills error with the text shown to the user.
            if (!converter.ValidateDocument(ref error))
            {
                LicenseManager.StopTimerIsActive();
                TopMostMessageBoxEx.Show(error, ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            // Also the prefix for the per-page EMF files written during PDF generation.
            Globals.TempDocName = RegistryUtility.GetWorkingFilename(converter.DocName);
            converter.Initialize();

            XmlDocManager verificationData = VerifiersUtility.GetVerificationDataXmlDoc(converter.DocName);
            string standard = StandardForm.Choose(verificationData.DocumentElement.GetXMLAttributeValue(enMetaTags.StandardName));
            // Null means no standard was chosen: the session does not open and IsClosed stays
            // true.
            if (standard == null)
            {
                LicenseManager.StopTimerIsActive();
                return;
            }
            Globals.SelectedRadioButton = standard;
            Globals.IsClosed = false;
            converter.SwitchToPAWView();

            // The task pane is created once and reused: closePAW only hides it and removes the
            // pane control, and only Shutdown deletes it.
            if (ctp == null)
            {
                ctp = ctpFactory.CreateCTP(typeof(TaskPaneHost).FullName, ResourceManager.ApplicationName, converter.ActiveOfficeWindow);
                ctp.DockPosition = MsoCTPDockPosition.msoCTPDockPositionRight;
                ctp.Width = 400;
                ctp.VisibleStateChange += p =>
                {
                    // Hiding the pane ends the session; when closePAW caused the hide itself, this
                    // call finds pane already null and does nothing.
                    if (!p.Visible) closePAW();
                    ribbon?.Invalidate();
                };
            }
            pane = new VerifierParent();
            pane.Dock = DockStyle.Fill;
            ((Control)ctp.ContentControl).Controls.Add(pane);
            pane.AddVerificationListener(OnVerification);
            pane.AddClearVerificationListener((s, e) => converter.ResetVerificationData());
            pane.ShowVerificationRest = true;
            pane.Initialize(verificationData);
            // The pane is filled with the verification data before the task pane is shown, and
            // checking starts only once it is visible.
            ctp.Visible = true;
            pane.StartVerification();
            pane.SetFocus();
            ribbon?.Invalidate();
        }

        /// <summary>Saves the verification data, removes the pane and gives the user's view back. Nothing open: no-op.</summary>
        public void closePAW()
        {
            VerifierParent closing = pane;
            if (closing == null)
                return;
            // Cleared before anything else, because ctp.Visible = false below raises
            // VisibleStateChange, which calls closePAW again; that nested call must see null and
            // return.
            pane = null;
            // Runs while the pane still exists, before it is disposed.
            closing.OnDocumnetSave();
            ctp.Visible = false;
            ((Control)ctp.ContentControl).Controls.Remove(closing);
            closing.Dispose();
            Globals.IsClosed = true;
            // Restores the user's view before saving and closing, so the file is not saved in the
            // checking view.
            converter.RestoreUserView();
            converter.SaveOfficeDoc(false);
            converter.CloseDocument();
            LicenseManager.StopTimerIsActive();
            status?.Hide();
        }

        public void ShowSetting()
        {
            using (PropertiesForm form = new PropertiesForm())
            {
                form.ShowDialog();
                if (form.IsUpgrade)
                {
                    // The key was cleared: the next start asks for a licence again.
                    closePAW();
                    licenseManager = null;
                    GarsaNex.PAW.Common.LicenseManager.LicenseManager._LicenseType = -1;
                }
            }
        }

        /// <summary>Called by OnBeginShutdown and again by OnDisconnection; the second call does nothing.</summary>
        public void Shutdown()
        {
            if (shutDown)
                return;
            shutDown = true;
            closePAW();
            // Only here is the task pane deleted; ctp is then nulled so that nothing reuses a
            // deleted pane.
            ctp?.Delete();
            ctp = null;
            licenseManager?.Disconnect();
            status?.Dispose();
            status = null;
            converter?.CleanUpGlobalDocumentData();
            application = null;
        }

        /// <summary>Status of long work (converters, checkpoints): a message shows the status window, none hides it.</summary>
        private void OnStatus(float progress, int maximum, string message)
        {
            if (message == null)
            {
                status?.Hide();
                return;
            }
            // Recreated when missing or disposed, since Shutdown disposes it and it may have been
            // closed; progress is truncated, so 2.7 shows as 2.
            if (status == null || status.IsDisposed)
                status = new StatusForm();
            if (!status.Visible)
                status.Show();
            status.SetStatus((int)progress, maximum, message);
        }

        /// <summary>
        /// The pane's "Generate PDF" (also raised when it asks to close): checks the document is still the one
        /// verified and every checkpoint passed, then runs Pre → Tag → PDF → Post in a progress dialog.
        /// </summary>
        private void OnVerification(object sender, EventArgs e)
        {
            // The same event serves as the pane's close request, which it signals through
            // ClosePAW.
            if (pane == null || pane.ClosePAW)
            {
                closePAW();
                ribbon?.Invalidate();
                return;
            }
            if (converter.DocumentChanged)
            {
                TopMostMessageBoxEx.Show(ResourceManager.GetString("MSG_DOCUMENT_CHANGED_WARNING"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                // Nothing is generated; the pane is flagged to reset and restart checking instead.
                pane.ResetAndRestart = true;
                return;
            }
            // Returns silently: the pane is left to show which checkpoints are still open.
            if (!converter.AllVerifiersPassed || !converter.AllTablesVerified)
                return;

            string pdfFile;
            using (SaveFileDialog dialog = new SaveFileDialog())
            {
                dialog.Filter = "PDF (*.pdf)|*.pdf";
                dialog.InitialDirectory = converter.DocPath;
                // For a DocName of Report.docx the proposed name is Report.pdf, in the document's
                // folder.
                dialog.FileName = Path.GetFileNameWithoutExtension(converter.DocName) + ".pdf";
                if (dialog.ShowDialog() != DialogResult.OK)
                    return;
                pdfFile = dialog.FileName;
            }

            using (ProgressDialog pd = new ProgressDialog(ResourceManager.ApplicationName))
            {
                // The dialog runs the tasks in the order they are added; Post restores what Pre
                // changed.
                pd.AddTask(new TaskInfo("Preparing the document", converter.PrePDFGeneration, pd));
                pd.AddTask(new TaskInfo("Tagging the document", converter.TagDocument, pd));
                pd.AddTask(new TaskInfo("Generating the PDF", p =>
                {
                    // Word: each page's metafile as Word renders it goes to the converter as a file; PowerPoint exports
                    // through the host, handing each page to the exporter the converter's assembly brings.
                    if (converter.InternalEMFProcessing)
                    {
                        // Word's Panes and Pages are 1-based, so array slot i holds page i+1:
                        // three pages give TempDocName.1.emf to TempDocName.3.emf.
                        dynamic pages = ((dynamic)converter.ActiveOfficeWindow).Panes[1].Pages;
                        string[] files = new string[pages.Count];
                        for (int i = 0; i < files.Length; i++)
                            File.WriteAllBytes(files[i] = Globals.TempDocName + "." + (i + 1) + ".emf", (byte[])pages[i + 1].EnhMetaFileBits);
                        ((dynamic)converter).ProcessEMFFiles(files, pdfFile, p);
                        foreach (string file in files)
                            File.Delete(file);
                    }
                    else
                    {
                        // First throws InvalidOperationException if the converter's assembly holds
                        // no IMsoDocExporter type; the exporter is built with the progress object
                        // p as its one constructor argument.
                        Type exporter = VerifierParent.LoadableTypes(converter.GetType().Assembly).First(t => typeof(IMsoDocExporter).IsAssignableFrom(t));
                        converter.GeneratePDF(pdfFile, Activator.CreateInstance(exporter, p), p);
                    }
                    // End is called only when the user has not aborted.
                    if (!p.IsAborting)
                        p.End();
                }, pd));
                pd.AddTask(new TaskInfo("Restoring the document", converter.PostPDFGeneration, pd));
                pd.ShowDialog();
                if (pd.IsCompleted)
                    TopMostMessageBoxEx.Show(string.Format(ResourceManager.GetString("MSG_PDF_CREATED"), pdfFile), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            // Runs however the dialog ended, completed or not.
            converter.SaveOfficeDoc(false);
        }
    }
}
