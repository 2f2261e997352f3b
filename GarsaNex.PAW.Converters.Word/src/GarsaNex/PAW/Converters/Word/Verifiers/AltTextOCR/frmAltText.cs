/*
 * Provides a verifier step that walks a Word document's images so the user can give each one
 * alternative text or an OCR-read actual text, or mark it as an artifact or a formula. LoadData
 * gathers the images and LoadImagesToList filters them into lstImages. Selecting an item runs
 * OCRSelectedItem, which fills the hosted WPF editor from the shape's metadata tags. Edits flow
 * back through the text and checkbox handlers, which write tags such as DESCRIPTION, MATHDETECT,
 * ARTIFACT and SAVED on the shape. The shared _stopAction flag mutes those handlers while code
 * fills the editor itself, and ValidateItem sets SAVED once a shape passes so it is not asked
 * about again.
 */
namespace GarsaNex.PAW.Converters.Word.Verifiers.AltTextOCR
{
    using System;
    using System.Collections;
    using System.Diagnostics;
    using System.Drawing;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Forms;
    using System.Windows.Input;
    using Microsoft.Office.Interop.Word;
    using GarsaNex.PAW.Common;
    using GarsaNex.PAW.Converters.Word.CommonClasses;
    using Environment = System.Environment;

    /// <summary>
    /// Verifier page made of a WinForms image list above a hosted WPF editor; the base class drives
    /// it through Activate, NextTask, PreviousTask and Deactivate.
    /// </summary>
    [PluginAttribute(PluginType.Verifier)]
    public class frmAltText : VerifierBase
    {
        /// <summary>
        /// While true, the text-changed and artifact handlers return early, so text set by code is
        /// not written back into the shape's metadata.
        /// </summary>
        private bool _stopAction;
        protected System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        protected System.Windows.Forms.ListBox lstImages;
        protected System.Windows.Forms.CheckBox chkInline;
        /// <summary>
        /// Holds every image from the last LoadData; lstImages shows only the subset that passes
        /// the show-all / missing-text filter.
        /// </summary>
        private ArrayList shapes = new ArrayList();
        private System.Windows.Forms.Integration.ElementHost _elementHost;
        private wpfAltText _wpfAltTextInfo;
        /// <summary>
        /// True when the Word process runs as 32-bit under WOW64 on a 64-bit OS; OCRSelectedItem
        /// uses it to pick the Program Files folder that holds the OCR data.
        /// </summary>
        private bool _is32process = false;

        /// <summary>
        /// Both InitializeComponent calls must run first, because _wpfAltTextInfo is created there
        /// and only then can its WPF events be wired.
        /// </summary>
        public frmAltText()
        {
            base.InitializeComponent();
            InitializeComponent();

            this._wpfAltTextInfo.optShowInvalid.Checked += this.optShowInvalid_CheckedChanged;
            this._wpfAltTextInfo.optShowInvalid.Unchecked += this.optShowInvalid_CheckedChanged;
            this._wpfAltTextInfo.optShowAll.Checked += this.OptShowAll_CheckedChanged;
            this._wpfAltTextInfo.optShowAll.Unchecked += this.OptShowAll_CheckedChanged;
            // Each text box gets three key handlers: Enter-to-newline, Ctrl+V paste, and a KeyDown
            // that moves to the next task on Enter.
            this._wpfAltTextInfo.mlAltText.TextChanged += this.mlAltText_MuliLnaguageTextChanged;
            this._wpfAltTextInfo.mlAltText.KeyDown += this.mlAltText_MuliLnaguageKeyPressed;
            this._wpfAltTextInfo.mlAltText.PreviewKeyDown += this.txtDown_PreviewKeyDown;
            this._wpfAltTextInfo.OCRReferesh.Click += this.OCRReferesh_Click;
            this._wpfAltTextInfo.OCRReferesh.Visibility = Visibility.Visible;
            this._wpfAltTextInfo.mlActualText.TextChanged += this.mlActualText_MuliLnaguageTextChanged;
            this._wpfAltTextInfo.mlActualText.KeyDown += this.mlActualText_MuliLnaguageKeyPressed;
            this._wpfAltTextInfo.mlActualText.PreviewKeyDown += this.txtDown_PreviewKeyDown;
            this._wpfAltTextInfo.chkIsFormula.Checked += this.chkIsFormula_CheckedChanged;
            this._wpfAltTextInfo.chkIsFormula.Unchecked += this.chkIsFormula_CheckedChanged;
            this._wpfAltTextInfo.ChkArtifact.Checked += this.ChkArtifact_CheckedChanged;
            this._wpfAltTextInfo.ChkArtifact.Unchecked += this.ChkArtifact_CheckedChanged;
            this._wpfAltTextInfo.mlAltText.PreviewKeyDown += this.PreviewKeyDown;
            this._wpfAltTextInfo.mlActualText.PreviewKeyDown += this.PreviewKeyDown;
            // KeyPreview lets frmAltTextInfo_KeyDown see the Ctrl+Shift+F and Ctrl+Shift+N
            // shortcuts before the focused control does.
            this.KeyPreview = true;
            // Bitness is worked out once here, so the OCR folder choice does not have to query
            // processes on every selection.
            this.GetWindowsEnmulator();
            this._originalUUID = WordConverter.FileUpdatedUUID;
        }

        /// <summary>
        /// Sets _is32process, preferring the current process when it is Word itself and otherwise
        /// using the first running process whose lowercased name matches either Word program name.
        /// </summary>
        private void GetWindowsEnmulator()
        {
            this._is32process = false;
            try
            {
                using (var currentProcess = Process.GetCurrentProcess())
                {
                    string pName = currentProcess.ProcessName.ToLower();
                    if (pName == ProgramName.WORDPROCESS.ToString() || pName == ProgramName.WORDPROCESSWIN32.ToString())
                    {
                        // On a 32-bit OS the flag stays false, so the plain Program Files folder
                        // is used.
                        if (Environment.Is64BitOperatingSystem)
                            this._is32process = this.IsWin64Emulator(currentProcess);

                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                // If the current process cannot be inspected, it falls back to whether this
                // process is 32-bit on a 64-bit OS and skips the process scan.
                this._is32process = !Environment.Is64BitProcess && Environment.Is64BitOperatingSystem;
                return;
            }

            // Reached only when this code is hosted outside Word; the loop stops at the first
            // matching process, and if none matches the flag stays false.
            Process[] processList = Process.GetProcesses();
            foreach (Process currentProcess in processList)
            {
                string pName = currentProcess.ProcessName;
                if (pName.ToLower() == ProgramName.WORDPROCESS.ToString() ||
                    pName.ToLower() == ProgramName.WORDPROCESSWIN32.ToString())
                {
                    bool is64OS = Environment.Is64BitOperatingSystem;
                    if (is64OS)
                    {
                        try
                        {
                            // Reading another process's handle can throw, so a failure is logged
                            // and leaves the flag false.
                            this._is32process = this.IsWin64Emulator(currentProcess);
                        }
                        catch (Exception ex)
                        {
                            ErrorLogger.LogException(ex);
                        }
                    }

                    break;
                }
            }
        }

        /// <summary>
        /// Returns true only if the native IsWow64Process call succeeds and reports that the
        /// process is emulated; OS versions below 5.1 return false without calling it.
        /// </summary>
        private bool IsWin64Emulator(Process process)
        {
            bool retVal;

            if ((System.Environment.OSVersion.Version.Major > 5) ||
                    ((System.Environment.OSVersion.Version.Major == 5) && (System.Environment.OSVersion.Version.Minor >= 1)))
            {
                return NativeMethods.IsWow64Process(process.Handle, out retVal) && retVal;
            }
            else
            {
                return false; // not on 64-bit Windows Emulator
            }
        }

        /// <summary>
        /// Enter appends a line break at the end of the text, not at the caret, then puts the caret
        /// at the end; marking the key handled stops the box from acting on it.
        /// </summary>
        private void PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            var tb = sender as System.Windows.Controls.TextBox;
            if (e.Key == System.Windows.Input.Key.Return)
            {
                tb.Text += System.Environment.NewLine;
                tb.SelectionStart = tb.Text.Length;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Returns true when the shape may be left. Shapes already SAVED or marked ARTIFACT pass at
        /// once, and a shape that passes the checks below is tagged SAVED, so later calls skip it.
        /// </summary>
        private bool ValidateItem(ShapeInfo si)
        {
            try
            {
                if (si.shape.IsMetaAttOn(System.Xml.enMetaTags.SAVED) ||
                    si.shape.IsMetaAttOn(System.Xml.enMetaTags.ARTIFACT))
                    return true;

                string alt = si.AlternativeText;
                if (alt == null)
                    alt = "";
                else
                    alt = alt.ToLower();

                string showMathDetected = si.shape.GetMetaAtt(System.Xml.enMetaTags.MATHDETECT);
                if (showMathDetected == null)
                    showMathDetected = "";

                // Neither alternative text nor OCR actual text is set: the item is selected in the
                // list and in Word, the error is shown, and the user is sent back to the alt-text
                // box.
                if (alt == "" && showMathDetected == "")
                {
                    this.lstImages.SelectedIndex = si.listIndex;
                    // SaveFocus/RestoreFocus wrap the Word selection so selecting the shape in
                    // Word does not take focus from this page.
                    base.SaveFocus();
                    si.Select();
                    base.RestoreFocus();

                    // Keep file in Print Preview
                    WordConverter.WWin.View.Type = WdViewType.wdPrintPreview;
                    // Lets Word repaint the view change before the modal message box blocks the
                    // thread.
                    System.Windows.Forms.Application.DoEvents();

                    TopMostMessageBoxEx.Show(
                        ResourceManager.GetString("ERROR_NO_ALT_TEXT"), ResourceManager.ApplicationName,
                        MessageBoxButtons.OK, MessageBoxIcon.Hand);

                    this._wpfAltTextInfo.mlAltText.Focus();
                    return false;
                }

                string warnForAltText = GarsaNex.PAW.Converters.Word.Verifiers.AltTextOCR.Properties.Settings.Default.WarnForAltText;
                // Only non-empty text is checked against the WarnForAltText setting; answering Yes
                // accepts the text anyway, while any other answer keeps the user on this shape.
                if (alt != "" && !MSWordUtility.ValidateAltText(alt, warnForAltText))
                {
                    // Keep file in Print Preview
                    WordConverter.WWin.View.Type = WdViewType.wdPrintPreview;
                    System.Windows.Forms.Application.DoEvents();

                    si.Select();
                    if (TopMostMessageBoxEx.Show(
                            ResourceManager.GetString("ERROR_BAD_ALT_TEXT"), ResourceManager.ApplicationName,
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.Exclamation) != DialogResult.Yes)
                    {
                        return false;
                    }
                }

                si.shape.SetMetaAttOn(System.Xml.enMetaTags.SAVED);
                return true;
            }
            catch (Exception err)
            {
                ErrorLogger.LogException(err);
                // On any failure the list is rebuilt from the document and the shape counts as not
                // valid.
                this.LoadData();
                return false;
            }
        }

        /// <summary>
        /// Stops at the first shape that fails, so the user sees one message at a time and later
        /// shapes are not checked until it is resolved.
        /// </summary>
        private bool ValidateAll()
        {
            for (int i = 0; i < this.lstImages.Items.Count; i++)
            {
                if (!this.ValidateItem(this.lstImages.Items[i] as ShapeInfo))
                    return false;
            }

            return true;
        }

        /// <summary>Lists the document's pictures (those without alternative text unless all are shown).</summary>
        public override void LoadData()
        {
            // Points the base class's lstData at this list before it is rebuilt.
            lstData = lstImages;
            shapes.Clear();
            shapes.AddRange(ShapeInfo.GetImages(lstImages));
            LoadImagesToList();
        }

        /// <summary>
        /// Rebuilds lstImages from shapes. The editor is hidden until an item is selected, and each
        /// item's listIndex records its position so the text handler can put it back in the same
        /// place.
        /// </summary>
        private void LoadImagesToList()
        {
            try
            {
                this._stopAction = true;
                this._wpfAltTextInfo.lblAltText.Visibility = Visibility.Collapsed;
                this._wpfAltTextInfo.lblActualText.Visibility = Visibility.Collapsed;
                this._wpfAltTextInfo.mlAltText.Visibility = Visibility.Collapsed;
                this._wpfAltTextInfo.mlActualText.Visibility = Visibility.Collapsed;
                this._wpfAltTextInfo.ChkArtifact.Visibility = Visibility.Collapsed;
                this.chkInline.Visible = false;
                this.lstImages.Items.Clear();
                foreach (ShapeInfo shpi in this.shapes)
                {
                    // Run for every image, listed or not, so each one's SAVED tag is reset and a
                    // bare image is marked as an artifact before filtering.
                    CheckArtifact(shpi);

                    // With "show all" off, only images whose AlternativeText is null, empty or
                    // empty per StringUtility.IsStringEmpty are listed.
                    if (this._wpfAltTextInfo.optShowAll.IsChecked.Value || (shpi.AlternativeText == "") ||
                        (shpi.AlternativeText == null) || StringUtility.IsStringEmpty(shpi.AlternativeText))
                        shpi.listIndex = this.lstImages.Items.Add(shpi);
                }

                this._wpfAltTextInfo.OCRReferesh.IsEnabled = true;
                if (this.lstImages.Items.Count > 0)
                {
                    if (this.lstImages.Items[0] != null)
                    {
                        // Selecting the first item raises SelectedValueChanged, which runs
                        // OCRSelectedItem and fills the editor for it.
                        this.lstImages.SelectedItem = this.lstImages.Items[0];
                    }
                }
                else
                {
                    // With nothing listed there is no shape to run OCR on, so the refresh button
                    // is disabled.
                    this._wpfAltTextInfo.OCRReferesh.IsEnabled = false;
                }
            }
            catch (Exception err)
            {
                ErrorLogger.LogException(err);
                TopMostMessageBoxEx.Show(
                    ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK,
                    MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);

                this._wpfAltTextInfo.mlAltText.Focus();
            }
            finally
            {
                // Always cleared so a failed rebuild cannot leave the edit handlers muted.
                this._stopAction = false;
            }
        }

        /// <summary>
        /// Clears SAVED so every image is checked again on this pass, then marks it ARTIFACT when
        /// it has no description, no OCR text and no formula flag. Example: an image with
        /// DESCRIPTION "Chart" is left unmarked.
        /// </summary>
        private static void CheckArtifact(ShapeInfo ishape)
        {
            ishape.shape.SetMetaAttOff(System.Xml.enMetaTags.SAVED);
            if (!ishape.shape.IsMetaAttOn(System.Xml.enMetaTags.ARTIFACT)
                && string.IsNullOrWhiteSpace(ishape.shape.GetMetaAtt(System.Xml.enMetaTags.DESCRIPTION))
                && string.IsNullOrWhiteSpace(ishape.shape.GetMetaAtt(System.Xml.enMetaTags.MATHDETECT))
                && !ishape.shape.IsMetaAttOn(System.Xml.enMetaTags.FORMULA))
            {
                ishape.shape.SetMetaAttOn(System.Xml.enMetaTags.ARTIFACT);
            }
        }

        public void lstImages_SelectedValueChanged(object sender, EventArgs e)
        {
            // Plain selection shows the stored values without running OCR; only the refresh button
            // forces it.
            this.OCRSelectedItem(false);
        }

        private void OCRReferesh_Click(object sender, EventArgs e)
        {
            this.OCRSelectedItem(true);
        }

        /// <summary>
        /// Shows the selected shape in the editor. With forceReferesh it first runs OCR on the
        /// image and stores the result, then loads the artifact, formula, text and inline values
        /// from the shape's tags.
        /// </summary>
        private void OCRSelectedItem(bool forceReferesh)
        {
            try
            {
                if (this.lstImages.SelectedItem == null)
                    return;

                string programFilesFolder = string.Empty;
                if (!this._is32process)
                    programFilesFolder = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                else
                    programFilesFolder = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);

                // Ensures a separator before the subfolder, e.g. "C:\Program Files" becomes
                // "C:\Program Files\" so the joined path stays valid.
                if (!programFilesFolder.EndsWith("\\"))
                    programFilesFolder += "\\";

                // Fixed install subfolder; SetImageActualText looks for the OCR "tessdata" folder
                // inside it.
                string officeFolder = programFilesFolder + @"GarsaNex Technologies\CommonLook Office";

                this._wpfAltTextInfo.lblAltText.Visibility = Visibility.Visible;
                this._wpfAltTextInfo.lblActualText.Visibility = Visibility.Visible;
                this._wpfAltTextInfo.mlAltText.Visibility = Visibility.Visible;
                this._wpfAltTextInfo.mlActualText.Visibility = Visibility.Visible;
                this._wpfAltTextInfo.ChkArtifact.Visibility = Visibility.Visible;
                this.chkInline.Visible = true;

                ShapeInfo ishape = this.lstImages.SelectedItem as ShapeInfo;
                // In screen-reader mode the handlers stay muted while the shape is selected in
                // Word; otherwise they run.
                this._stopAction = Utilities.ScreenReaderMode == PropertiesForm.enYesNo.Yes;
                ishape.Select();

                if (forceReferesh)
                    this.SetImageActualText(ishape, officeFolder);

                this._wpfAltTextInfo.ChkArtifact.IsChecked = ishape.shape.IsMetaAttOn(System.Xml.enMetaTags.ARTIFACT);
                // A shape can't be both an artifact and a formula, so the formula box is disabled
                // and shown unchecked for artifacts.
                this._wpfAltTextInfo.chkIsFormula.IsEnabled = !this._wpfAltTextInfo.ChkArtifact.IsChecked.Value;
                this._wpfAltTextInfo.chkIsFormula.IsChecked = !this._wpfAltTextInfo.ChkArtifact.IsChecked.Value &&
                                                              ishape.shape.IsMetaAttOn(System.Xml.enMetaTags.FORMULA);

                // Muted from here so filling the text boxes below does not write the same values
                // back or clear SAVED.
                this._stopAction = true;

                if (this._wpfAltTextInfo.ChkArtifact.IsChecked.Value)
                {
                    // Artifacts show empty boxes even if tags still hold text.
                    this._wpfAltTextInfo.mlAltText.Text = string.Empty;
                    this._wpfAltTextInfo.mlActualText.Text = "";
                }
                else
                {
                    this._wpfAltTextInfo.mlAltText.Text = ishape.AlternativeText;
                    this._wpfAltTextInfo.mlActualText.Text = ishape.shape.GetMetaAtt(System.Xml.enMetaTags.MATHDETECT);
                }

                this.chkInline.Checked = ishape.shape.IsMetaAttOn(System.Xml.enMetaTags.INLINE);
                // Tells the base class which task number is current.
                this.CurrentTaskNo = this.lstImages.SelectedIndex;

                this._stopAction = false;
            }
            catch (Exception err)
            {
                ErrorLogger.LogException(err);
                this.LoadData();
                this._stopAction = false;
            }
            finally
            {
                // Focus returns to the list so arrow keys keep moving between images after each
                // selection.
                this.lstImages.Focus();
                this._stopAction = false;
            }
        }

        /// <summary>
        /// Copies the selected shape to the clipboard through Word, saves the bitmap to a temp file
        /// as PNG, and runs English OCR on it with the engine data under officeFolder. Exceptions
        /// reach OCRSelectedItem, which logs them and reloads the list.
        /// </summary>
        private void SetImageActualText(ShapeInfo shpi, string officeFolder)
        {
            // GetTempFileName creates an empty file with a unique name; the PNG is saved over it.
            string fileName = System.IO.Path.GetTempFileName();
            shpi.Select();
            WordConverter.WordApp.Selection.Copy();
            if (System.Windows.Forms.Clipboard.GetDataObject() != null)
            {
                var data = System.Windows.Forms.Clipboard.GetDataObject();
                if (data != null && data.GetDataPresent(System.Windows.Forms.DataFormats.Bitmap))
                {
                    System.Drawing.Image image = (System.Drawing.Image)data.GetData(System.Windows.Forms.DataFormats.Bitmap, true);
                    Bitmap bitmap = new Bitmap(image);
                    bitmap.Save(fileName, System.Drawing.Imaging.ImageFormat.Png);
                }
            }
            using (var tesseractEngine = new Tesseract.TesseractEngine(officeFolder + "\\tessdata", "eng", Tesseract.EngineMode.Default))
            {
                using (var pix = Tesseract.Pix.LoadFromFile(fileName))
                {
                    using (Tesseract.Page page = tesseractEngine.Process(pix))
                    {
                        string text = page.GetText();
                        // Blank OCR output leaves the stored MATHDETECT tag and the text box as
                        // they were.
                        if (!string.IsNullOrWhiteSpace(text))
                        {
                            // Muted so setting the text box does not trigger
                            // mlActualText_MuliLnaguageTextChanged, which would clear SAVED and
                            // recompute the artifact box.
                            this._stopAction = true;
                            var rText = text.Trim();
                            shpi.shape.SetMetaAtt(System.Xml.enMetaTags.MATHDETECT, rText);
                            this._wpfAltTextInfo.mlActualText.Text = rText;
                            this._stopAction = false;
                        }
                    }
                }
            }

            if (System.IO.File.Exists(fileName))
                System.IO.File.Delete(fileName);
        }

        /// <summary>
        /// Switching the filter rebuilds the list from shapes without re-reading the document.
        /// </summary>
        public void OptShowAll_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                this.LoadImagesToList();
            }
            catch (Exception err)
            {
                ErrorLogger.LogException(err);
                TopMostMessageBoxEx.Show(
                    ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK,
                    MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Uses the same rebuild as the show-all option; LoadImagesToList reads optShowAll to
        /// decide what to list.
        /// </summary>
        public void optShowInvalid_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                this.LoadImagesToList();
            }
            catch (Exception err)
            {
                ErrorLogger.LogException(err);
                TopMostMessageBoxEx.Show(
                    ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK,
                    MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);

                this._wpfAltTextInfo.mlAltText.Focus();
            }
        }

        /// <summary>
        /// Handles Ctrl+V alone (not Ctrl+Shift+V) by inserting the clipboard's plain text at the
        /// caret. Example: "abc" with caret 1 and clipboard "XY" becomes "aXYbc" with caret 3.
        /// Setting Text raises TextChanged, so the paste is saved to the shape.
        /// </summary>
        private void txtDown_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (Keyboard.Modifiers == System.Windows.Input.ModifierKeys.Control && e.Key == Key.V)
            {
                System.Windows.Controls.TextBox textBox = (System.Windows.Controls.TextBox)sender;
                e.Handled = true;
                string clipboard = System.Windows.Forms.Clipboard.GetText();
                int caretIndex = textBox.CaretIndex;
                textBox.Text = textBox.Text.Insert(caretIndex, clipboard);
                textBox.CaretIndex = caretIndex + clipboard.Length;
            }
        }

        /// <summary>
        /// Enter advances through NextTask, which validates the current shape first; its return
        /// value is ignored here.
        /// </summary>
        public void mlAltText_MuliLnaguageKeyPressed(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                if (e.Key == System.Windows.Input.Key.Return)
                    this.NextTask();
            }
            catch (Exception err)
            {
                ErrorLogger.LogException(err);
                TopMostMessageBoxEx.Show(
                    ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK,
                    MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                this._wpfAltTextInfo.mlAltText.Focus();
            }
        }

        /// <summary>
        /// Updates the OCR button even when muted, so the button always matches the box. It then
        /// applies the choice to every selected item, working from a copy because the text changes
        /// below make the text handler remove and reinsert list items.
        /// </summary>
        public void ChkArtifact_CheckedChanged(object sender, RoutedEventArgs e)
        {
            this._wpfAltTextInfo.OCRReferesh.IsEnabled = !this._wpfAltTextInfo.ChkArtifact.IsChecked.GetValueOrDefault();
            if (this._stopAction) return;

            if (this.lstImages.SelectedItems.Count > 0)
            {
                try
                {
                    var selectedItemsList = new object[this.lstImages.SelectedItems.Count];
                    this.lstImages.SelectedItems.CopyTo(selectedItemsList, 0);

                    foreach (object selectedItem in selectedItemsList)
                    {
                        var si = selectedItem as ShapeInfo;
                        this._wpfAltTextInfo.chkIsFormula.IsEnabled = !this._wpfAltTextInfo.ChkArtifact.IsChecked.Value;
                        if (this._wpfAltTextInfo.ChkArtifact.IsChecked.Value)
                        {
                            // Marking an artifact clears the formula flag and all text, then tags
                            // SAVED so ValidateItem lets the shape pass without text.
                            this._wpfAltTextInfo.chkIsFormula.IsChecked = false;
                            si.shape.SetMetaAttOn(System.Xml.enMetaTags.ARTIFACT);
                            this._wpfAltTextInfo.mlAltText.Text = "";
                            this._wpfAltTextInfo.mlActualText.Text = "";
                            si.AlternativeText = "";
                            si.shape.SetMetaAttOn(System.Xml.enMetaTags.SAVED);
                        }
                        else
                        {
                            // Unchecking changes only a shape that was an artifact; removing SAVED
                            // makes it go through validation again.
                            if (si.shape.IsMetaAttOn(System.Xml.enMetaTags.ARTIFACT))
                            {
                                si.shape.SetMetaAttOff(System.Xml.enMetaTags.ARTIFACT);
                                si.shape.SetMetaAttOff(System.Xml.enMetaTags.SAVED);
                            }
                        }
                    }
                }
                catch (Exception err)
                {
                    ErrorLogger.LogException(err);
                    TopMostMessageBoxEx.Show(
                        ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName,
                        MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                    this._wpfAltTextInfo.mlAltText.Focus();
                }
                finally
                {
                    this._wpfAltTextInfo.ChkArtifact.Focus();
                }
            }
        }

        /// <summary>
        /// Clears SAVED, then saves the typed text into the shape's alternative text and
        /// DESCRIPTION, ALT_BAK and MATHDETECT tags. If both boxes are empty, whitespace or
        /// "{missing}", the artifact box is ticked and AlternativeText becomes "", while
        /// DESCRIPTION still gets the raw text.
        /// </summary>
        public void mlAltText_MuliLnaguageTextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (this._stopAction) return;

            try
            {
                if (this.lstImages.SelectedItem == null)
                    return;

                ShapeInfo shpi = this.lstImages.SelectedItem as ShapeInfo;

                shpi.shape.SetMetaAttOff(System.Xml.enMetaTags.SAVED);
                // Setting IsChecked can raise ChkArtifact_CheckedChanged, which is not muted here.
                this._wpfAltTextInfo.ChkArtifact.IsChecked = this.IsFigureArtifact();
                if (shpi.AlternativeText != null && shpi.shape.IsMetaAttOn(System.Xml.enMetaTags.SAVED) &&
                    !shpi.AlternativeText.Equals(this._wpfAltTextInfo.mlAltText.Text.Trim(), StringComparison.InvariantCultureIgnoreCase))
                    shpi.shape.SetMetaAttOn(System.Xml.enMetaTags.SAVED);

                if (!this._wpfAltTextInfo.ChkArtifact.IsChecked.Value)
                {
                    shpi.AlternativeText = this._wpfAltTextInfo.mlAltText.Text;
                }  
                else
                {
                    shpi.AlternativeText = "";
                }

                shpi.shape.SetMetaAtt(System.Xml.enMetaTags.ALT_BAK, shpi.AlternativeText);
                shpi.shape.SetMetaAtt(System.Xml.enMetaTags.DESCRIPTION, this._wpfAltTextInfo.mlAltText.Text);
                shpi.shape.SetMetaAtt(System.Xml.enMetaTags.MATHDETECT, this._wpfAltTextInfo.mlActualText.Text);

                try
                {
                    // The item is removed and reinserted at its recorded listIndex so the list
                    // redraws its text. The selection handler is unhooked meanwhile so reselecting
                    // does not reload the editor and move focus away from typing.
                    this.lstImages.SelectedValueChanged -= this.lstImages_SelectedValueChanged;
                    this.lstImages.Items.Remove(this.lstImages.SelectedItem);
                    this.lstImages.Items.Insert(shpi.listIndex, shpi);
                    this.lstImages.SelectedIndex = shpi.listIndex;
                }
                catch
                {
                }
                finally
                {
                    // Rehooked in finally so the list keeps responding to selection even if the
                    // reinsert fails.
                    this.lstImages.SelectedValueChanged += this.lstImages_SelectedValueChanged;
                }

            }
            catch (Exception err)
            {
                ErrorLogger.LogException(err);
                this.LoadData();
                TopMostMessageBoxEx.Show(
                    ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK,
                    MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                this._wpfAltTextInfo.mlAltText.Focus();
            }
            finally
            {
                this._wpfAltTextInfo.mlAltText.Focus();
            }
        }

        /// <summary>
        /// Writes the inline flag of the selected shape; this also runs when OCRSelectedItem loads
        /// the box, writing back the same value.
        /// </summary>
        public void chkInline_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                ShapeInfo shpi = this.lstImages.SelectedItem as ShapeInfo;
                shpi.shape.SetMetaAtt(System.Xml.enMetaTags.INLINE, this.chkInline.Checked);
            }
            catch (Exception err)
            {
                ErrorLogger.LogException(err);
                TopMostMessageBoxEx.Show(
                    ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK,
                    MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                this._wpfAltTextInfo.mlAltText.Focus();
            }
        }

        /// <summary>
        /// Has no _stopAction check, so changes made by code, such as clearing the box when an item
        /// becomes an artifact, are also written to every selected shape's FORMULA tag.
        /// </summary>
        public void chkIsFormula_CheckedChanged(object sender, RoutedEventArgs e)
        {
            if (this.lstImages.SelectedItems.Count > 0)
            {
                try
                {
                    var selectedItemsList = new object[this.lstImages.SelectedItems.Count];
                    this.lstImages.SelectedItems.CopyTo(selectedItemsList, 0);
                    foreach (object selectedItem in selectedItemsList)
                    {
                        var si = selectedItem as ShapeInfo;
                        si.shape.SetMetaAtt(System.Xml.enMetaTags.FORMULA, this._wpfAltTextInfo.chkIsFormula.IsChecked.Value);

                    }
                }
                catch (Exception err)
                {
                    ErrorLogger.LogException(err);
                    TopMostMessageBoxEx.Show(
                        ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName,
                        MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                    this._wpfAltTextInfo.mlAltText.Focus();
                }
                finally
                {
                    this._wpfAltTextInfo.chkIsFormula.Focus();
                }
            }
        }

        #region VerifierBase Overrides

        /// <summary>
        /// Registers the two page settings; each internal name ("BrowseMode", "WarnForAltText")
        /// must match a property of the settings class, because GetSettingValue and SetSettingValue
        /// index it by that name.
        /// </summary>
        public override void LoadSetting()
        {
            this.Settings.Properties.Add(new PropertySpec(
                ResourceManager.GetString("SETTING_BROWSE_MODE"), "BrowseMode", typeof(VerifierBrowseMode), ResourceManager.GetString("SETTING_CAT_NAV"),
                ResourceManager.GetString("SETTING_BROWS_MODE_DESC"), !Globals.IsProfessional));

            this.Settings.Properties.Add(new PropertySpec(
                ResourceManager.GetString("SETTING_WARN_FOR_ALTTEXT"), "WarnForAltText", typeof(string).ToString(), ResourceManager.GetString("SETTING_CAT_VAL"),
                ResourceManager.GetString("SETTING_WARN_FOR_ALTTEXT_DESC"), !Globals.IsProfessional));
        }

        protected override void GetSettingValue(object sender, PropertySpecEventArgs e)
        {
            e.Value = GarsaNex.PAW.Converters.Word.Verifiers.AltTextOCR.Properties.Settings.Default[e.Property.InternalName];
        }

        protected override void SetSettingValue(object sender, PropertySpecEventArgs e)
        {
            // Each change is saved to disk at once.
            GarsaNex.PAW.Converters.Word.Verifiers.AltTextOCR.Properties.Settings.Default[e.Property.InternalName] = e.Value;
            GarsaNex.PAW.Converters.Word.Verifiers.AltTextOCR.Properties.Settings.Default.Save();
        }

        public override bool CanDeactivate
        {
            // A reset skips validation; otherwise every listed shape must pass before the page can
            // be left.
            get { return this.Resetting || this.ValidateAll(); }
        }

        /// <summary>
        /// Returns true while staying on this page: after moving forward, or when the current shape
        /// failed validation. Returns false at the last item. Example: with 3 items at index 2 it
        /// validates and returns false; with no selection and items present it goes to index 0.
        /// </summary>
        public override bool NextTask()
        {
            if (this.lstImages.SelectedIndex >= 0 &&
                !this.ValidateItem(this.lstImages.SelectedItem as ShapeInfo))
                return true;

            if (this.lstImages.SelectedIndex == this.lstImages.Items.Count - 1)
            {
                return false;
            }

            this.lstImages.SelectedIndex = this.lstImages.SelectedIndex + 1;
            this._wpfAltTextInfo.mlAltText.Focus();
            return true;
        }

        public override bool PreviousTask()
        {
            // At the first item or with no selection it returns false without validating.
            if (this.lstImages.SelectedIndex <= 0) return false;
            if (!this.ValidateItem(this.lstImages.SelectedItem as ShapeInfo))
                return true;

            this.lstImages.SelectedIndex = this.lstImages.SelectedIndex - 1;
            this._wpfAltTextInfo.mlAltText.Focus();

            return true;
        }

        public override bool Activate(bool reloadData)
        {
            this.Visible = true;

            // The list is rebuilt only when asked; otherwise the count below reflects the last
            // build.
            if (reloadData)
                this.LoadData();

            // In AlwaysSkip mode the step is skipped. In AlwaysStop mode it is always shown.
            // Otherwise it is shown only when some image is listed.
            if (this.BrowseMode == VerifierBrowseMode.AlwaysSkip)
                return false; // Don't activate if showing all items
            if (this.BrowseMode == VerifierBrowseMode.AlwaysStop)
                return true; // Always activate if showing only invalid items

            // This counts listed items, so with "show all" off the step appears only when some
            // image still lacks alternative text.
            return this.lstImages.Items.Count > 0;
        }

        public override bool Deactivate()
        {
            // Hides the page only after a reset or when every listed shape validates; otherwise
            // the page stays and the failing shape is selected.
            if (this.Resetting || this.ValidateAll())
            {
                this.Visible = false;
                return true;
            }

            return false;
        }

        public override VerifierBrowseMode BrowseMode
        {
            // Browse mode comes from the settings class, and the setter saves it at once, so the
            // choice carries over between sessions.
            get { return GarsaNex.PAW.Converters.Word.Verifiers.AltTextOCR.Properties.Settings.Default.BrowseMode; }
            set
            {
                GarsaNex.PAW.Converters.Word.Verifiers.AltTextOCR.Properties.Settings.Default.BrowseMode = value;
                GarsaNex.PAW.Converters.Word.Verifiers.AltTextOCR.Properties.Settings.Default.Save();
            }
        }

        #endregion

        private void frmAltTextInfo_Load(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Builds the WinForms layout: the image list takes the top 40% and the ElementHost holding
        /// the WPF editor the bottom 60%. List events are wired here, WPF events in the
        /// constructor.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.lstImages = new System.Windows.Forms.ListBox();
            this._elementHost = new System.Windows.Forms.Integration.ElementHost();
            this._wpfAltTextInfo = new GarsaNex.PAW.Common.wpfAltText();
            this.chkInline = new System.Windows.Forms.CheckBox();
            this.tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.AutoScroll = true;
            this.tableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel.BackColor = System.Drawing.SystemColors.Window;
            this.tableLayoutPanel.ColumnCount = 1;
            this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel.Controls.Add(this.lstImages, 0, 0);
            this.tableLayoutPanel.Controls.Add(this._elementHost, 0, 1);
            this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.Padding = new System.Windows.Forms.Padding(0, 0, 0, 5);
            this.tableLayoutPanel.RowCount = 2;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 40F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 60F));
            this.tableLayoutPanel.Size = new System.Drawing.Size(500, 552);
            this.tableLayoutPanel.TabIndex = 0;
            // 
            // lstImages
            // 
            this.lstImages.AccessibleDescription = "Images in document List";
            this.lstImages.AccessibleName = "List of images";
            this.lstImages.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lstImages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstImages.FormattingEnabled = true;
            this.lstImages.HorizontalScrollbar = true;
            this.lstImages.Location = new System.Drawing.Point(3, 3);
            this.lstImages.Name = "lstImages";
            this.lstImages.Size = new System.Drawing.Size(494, 212);
            this.lstImages.TabIndex = 0;
            this.lstImages.SelectedValueChanged += new System.EventHandler(this.lstImages_SelectedValueChanged);
            this.lstImages.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lstImages_KeyDown);
            // 
            // _elementHost
            // 
            this._elementHost.Dock = System.Windows.Forms.DockStyle.Fill;
            this._elementHost.Location = new System.Drawing.Point(3, 221);
            this._elementHost.Name = "_elementHost";
            this._elementHost.Size = new System.Drawing.Size(494, 323);
            this._elementHost.TabIndex = 1;
            this._elementHost.Child = this._wpfAltTextInfo;
            // 
            // chkInline
            // 
            this.chkInline.AccessibleDescription = "Embed as an inline image";
            this.chkInline.AccessibleName = "";
            this.chkInline.AutoSize = true;
            this.chkInline.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chkInline.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkInline.Location = new System.Drawing.Point(3, 511);
            this.chkInline.Name = "chkInline";
            this.chkInline.Size = new System.Drawing.Size(494, 16);
            this.chkInline.TabIndex = 5;
            this.chkInline.Text = "Embed as an inline image";
            this.chkInline.UseVisualStyleBackColor = true;
            this.chkInline.Visible = false;
            this.chkInline.CheckedChanged += new System.EventHandler(this.chkInline_CheckedChanged);
            // 
            // frmAltText
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(500, 552);
            this.Controls.Add(this.tableLayoutPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmAltTextInfo";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmAltTextInfo_KeyDown);
            this.tableLayoutPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// In screen-reader mode with nothing selected, any key selects the first item. Otherwise
        /// Up and Down move by one and stop at the ends, e.g. Down at the last of 3 items stays at
        /// index 2; marking them handled stops the list's own handling.
        /// </summary>
        private void lstImages_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (Utilities.ScreenReaderMode == PropertiesForm.enYesNo.Yes && this.lstImages.SelectedIndex < 0 &&
                this.lstImages.Items.Count > 0)
            {
                this.lstImages.Focus();
                this.lstImages.SelectedIndex = 0;
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Up)
            {
                if (this.lstImages.SelectedIndex > 0)
                {
                    this.lstImages.SelectedIndex--;
                }

                e.Handled = true;
            }
            else if (e.KeyCode == Keys.Down)
            {
                if (this.lstImages.SelectedIndex < this.lstImages.Items.Count - 1)
                {
                    this.lstImages.SelectedIndex++;
                }

                e.Handled = true;
            }
        }

        /// <summary>
        /// Ctrl+Shift+F toggles the formula box and Ctrl+Shift+N the artifact box; their
        /// CheckedChanged handlers then write the change to the shape. A null IsChecked stays null
        /// when negated.
        /// </summary>
        private void frmAltTextInfo_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.Shift && e.Control && e.KeyCode == Keys.F)
            {
                this._wpfAltTextInfo.chkIsFormula.IsChecked = !this._wpfAltTextInfo.chkIsFormula.IsChecked;
                this.lstImages.Focus();
                e.Handled = true;
            }
            if (e.Shift && e.Control && e.KeyCode == Keys.N)
            {
                this._wpfAltTextInfo.ChkArtifact.IsChecked = !this._wpfAltTextInfo.ChkArtifact.IsChecked;
                this.lstImages.Focus();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Matches the alt-text Enter handling so Enter in either box moves to the next image.
        /// </summary>
        private void mlActualText_MuliLnaguageKeyPressed(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                if (e.Key == System.Windows.Input.Key.Return)
                    this.NextTask();
            }
            catch (Exception err)
            {
                ErrorLogger.LogException(err);
                TopMostMessageBoxEx.Show(
                    ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName,
                    MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);

                this._wpfAltTextInfo.mlActualText.Focus();
            }
        }

        /// <summary>
        /// True when both boxes are empty, whitespace or the literal "{missing}". Example: alt
        /// "{missing}" and actual "" give true; alt "Logo" gives false.
        /// </summary>
        private bool IsFigureArtifact()
        {
            return (string.IsNullOrWhiteSpace(this._wpfAltTextInfo.mlAltText.Text) ||
                    this._wpfAltTextInfo.mlAltText.Text == "{missing}") &&
                   (string.IsNullOrWhiteSpace(this._wpfAltTextInfo.mlActualText.Text) ||
                    this._wpfAltTextInfo.mlActualText.Text == "{missing}");
        }

        /// <summary>
        /// Clears SAVED and stores the typed OCR text in MATHDETECT, or "" when both boxes count as
        /// empty and the artifact box gets ticked; unlike the alt-text handler it leaves the list
        /// item alone.
        /// </summary>
        private void mlActualText_MuliLnaguageTextChanged(object sender, TextChangedEventArgs e)
        {
            if (this._stopAction) return;

            try
            {
                if (this.lstImages.SelectedItem == null)
                    return;

                ShapeInfo shpi = this.lstImages.SelectedItem as ShapeInfo;

                shpi.shape.SetMetaAttOff(System.Xml.enMetaTags.SAVED);
                this._wpfAltTextInfo.ChkArtifact.IsChecked = this.IsFigureArtifact();
                if (!this._wpfAltTextInfo.ChkArtifact.IsChecked.Value)
                {
                    shpi.shape.SetMetaAtt(System.Xml.enMetaTags.MATHDETECT, this._wpfAltTextInfo.mlActualText.Text);
                }
                else
                {
                    shpi.shape.SetMetaAtt(System.Xml.enMetaTags.MATHDETECT, "");
                }
            }
            catch (Exception err)
            {
                ErrorLogger.LogException(err);
                this.LoadData();
                TopMostMessageBoxEx.Show(
                    ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK,
                    MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                this._wpfAltTextInfo.mlActualText.Focus();
            }
            finally
            {
                this._wpfAltTextInfo.mlActualText.Focus();
            }
        }
    }
}
