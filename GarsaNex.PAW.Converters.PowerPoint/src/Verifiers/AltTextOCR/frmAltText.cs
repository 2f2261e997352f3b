/*
 * Drives a PowerPoint verifier panel where each image, figure or formula shape gets alternate
 * text, actual text, an artifact flag, a formula flag and an inline flag. LoadData walks every
 * slide into the shapes list, and LoadImagesToList filters that list into the list box. Selecting
 * an entry runs OCRSelectedItem, which fills the hosted WPF editor while its TextChanged handlers
 * are detached. Edits flow back to the selected shape through the TextChanged and checkbox
 * handlers, and each edit clears the shape's Validated flag. NextTask, Deactivate and
 * CanDeactivate run ValidateItem, which requires text on non-artifacts and warns when alt text
 * matches a pattern from the WarnForAltText setting.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GarsaNex.PAW.Common;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using Tesseract;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using TextBox = System.Windows.Controls.TextBox;
using txtLayout = Microsoft.Office.Interop.PowerPoint.TextFrame;
using System.Windows.Media;

namespace GarsaNex.PAW.Converters.PowerPoint.Verifiers.AltTextOCR
{
    /// <summary>
    /// Module for verifying image documents.  Permits user to add alternate text
    /// to tag document images for Section 508 documents
    /// </summary>
    [Plugin(PluginType.Verifier)]
    public class frmAltText : VerifierBase
    {
        /// <summary>
        /// True only when the first matching host process found by GetWindowsEnmulator runs under
        /// WOW64 on a 64-bit OS. OCRSelectedItem uses it to pick the x86 Program Files folder that
        /// holds the OCR data.
        /// </summary>
        private bool _is32process = false;
        #region Constructors
        /// <summary>
        /// Builds the base controls before this panel's own, so the list box and ElementHost exist
        /// before the WPF events are wired. Checked and Unchecked share one handler per option, so
        /// any toggle of either option rebuilds the list.
        /// </summary>
        public frmAltText()
        {
            base.InitializeComponent();
            InitializeComponent();

            _wpfPPAltTextInfo.optShowInvalid.Checked += optShowInvalid_CheckedChanged;
            _wpfPPAltTextInfo.optShowInvalid.Unchecked += optShowInvalid_CheckedChanged;
            _wpfPPAltTextInfo.optShowAll.Checked += optShowAll_CheckedChanged;
            _wpfPPAltTextInfo.optShowAll.Unchecked += optShowAll_CheckedChanged;

            _wpfPPAltTextInfo.mlAltText.TextChanged += MlAltText_MuliLnaguageTextChanged;
            _wpfPPAltTextInfo.mlAltText.KeyDown += mlAltText_MuliLnaguageKeyPressed;
            _wpfPPAltTextInfo.mlAltText.PreviewKeyDown += this.txtDown_PreviewKeyDown;

            // The OCR button is shown here, but LoadImagesToList enables it only when the list has
            // items.
            _wpfPPAltTextInfo.OCRReferesh.Click += OCRReferesh_Click;
            _wpfPPAltTextInfo.OCRReferesh.Visibility = System.Windows.Visibility.Visible;

            _wpfPPAltTextInfo.mlActualText.TextChanged += mlActualText_MuliLnaguageTextChanged;
            _wpfPPAltTextInfo.mlActualText.KeyDown += mlActualText_MuliLnaguageKeyPressed;
            _wpfPPAltTextInfo.mlActualText.PreviewKeyDown += this.txtDown_PreviewKeyDown;

            _wpfPPAltTextInfo.chkIsFormula.Checked += chkIsFormula_CheckedChanged;
            _wpfPPAltTextInfo.chkIsFormula.Unchecked += chkIsFormula_CheckedChanged;

            _wpfPPAltTextInfo.ChkArtifact.Checked += ChkArtifact_CheckedChanged;
            _wpfPPAltTextInfo.ChkArtifact.Unchecked += ChkArtifact_CheckedChanged;

            // These are second PreviewKeyDown subscriptions on the same boxes. They run after
            // txtDown_PreviewKeyDown, so paste handling comes first and Enter handling second.
            _wpfPPAltTextInfo.mlAltText.PreviewKeyDown += PreviewKeyDown;
            _wpfPPAltTextInfo.mlActualText.PreviewKeyDown += PreviewKeyDown;

            // KeyPreview lets the form's KeyDown see the Ctrl+Shift shortcuts before the focused
            // control does.
            this.KeyPreview = true;
            // Runs once at construction; the WOW64 result is not refreshed later.
            GetWindowsEnmulator(); 
        }
        /// <summary>
        /// Scans running processes for the first one whose lower-cased name equals the text of
        /// either ProgramName value, and stops there. On a 32-bit OS, or when no such process
        /// exists, _is32process stays false, which selects the plain Program Files folder.
        /// </summary>
        private void GetWindowsEnmulator()
        {
            _is32process = false;
            foreach (Process p in Process.GetProcesses())
            {
                string processName = p.ProcessName;
                if ((processName.ToLower() == ProgramName.DOTNETSCRIPT.ToString()) ||
                    (processName.ToLower() == ProgramName.POWERPNT.ToString()))
                {
                    if (Environment.Is64BitOperatingSystem)
                        _is32process = IsWin64Emulator(p);
                    break;
                }
            }
        }
        /// <summary>
        /// Short-circuit order matters: the version test runs before the native call. Version 6.x
        /// passes through Major &gt; 5, 5.1 passes, and 5.0 fails. The result is true only when
        /// IsWow64Process succeeds and also reports WOW64.
        /// </summary>
        private bool IsWin64Emulator(Process process)
        {
            bool isWow64;
            return ((Environment.OSVersion.Version.Major > 5) || ((Environment.OSVersion.Version.Major == 5) && (Environment.OSVersion.Version.Minor >= 1))) &&
                    NativeMethods.IsWow64Process(process.Handle, out isWow64) &&
                    isWow64;
        }

        /// <summary>
        /// Runs OCR on one shape. The shape is copied through PowerPoint's selection to the
        /// clipboard, and any bitmap there is saved as PNG into a temp file. Tesseract then reads
        /// that file using English data from officeFolder\tessdata. Non-blank text is trimmed and
        /// written to both the editor box and the shape, with Artifact cleared. Failures are logged
        /// rather than thrown, and the temp file is removed at the end.
        /// </summary>
        private void SetImageActualText(PPUtility.ShapeInfo shpi, string officeFolder)
        {
            string sTempImage = null;
            try
            {
                //1) save the image the temp location
                sTempImage = System.IO.Path.GetTempFileName();

                // Selecting first is required because the copy acts on PowerPoint's current
                // selection, not on the shape object. A null shpi, possible because the caller
                // casts with as, throws here and lands in the catch.
                shpi.Select();

                PowerPointConverter.PPWin.Selection.Copy();

                // When the clipboard holds no bitmap, nothing is written and the temp file stays
                // empty, as GetTempFileName created it. The OCR steps still run on that file, and
                // any exception they raise goes to the catch below.
                if (System.Windows.Forms.Clipboard.GetDataObject() != null)
                {
                    System.Windows.Forms.IDataObject data = System.Windows.Forms.Clipboard.GetDataObject();

                    // Check if the clipboard holds a bitmap
                    if ((data != null) && (data.GetDataPresent(System.Windows.Forms.DataFormats.Bitmap)))
                    {
                        // The clipboard image is copied into a new Bitmap so it can be saved as
                        // PNG and disposed within this block.
                        using (var bitmap = new Bitmap((System.Drawing.Image)data.GetData(System.Windows.Forms.DataFormats.Bitmap, true)))
                        {
                            bitmap.Save(sTempImage, System.Drawing.Imaging.ImageFormat.Png);
                        }
                    }
                }

                //2) read the image
                using (TesseractEngine engine = new TesseractEngine(officeFolder + @"\tessdata", "eng", EngineMode.Default))
                {
                    // A fresh engine is created on each call and disposed together with the image
                    // and the page, so every refresh pays the engine load cost again.
                    using (Pix pix = Pix.LoadFromFile(sTempImage))
                    {
                        using (Tesseract.Page result = engine.Process(pix))
                        {
                            string sText = result.GetText();
                            // Empty or whitespace-only OCR output leaves both the box and the
                            // shape unchanged.
                            if (!string.IsNullOrWhiteSpace(sText))
                            {
                                var sActualText = sText.Trim();
                                // Setting the box text raises its TextChanged handler, because
                                // OCRSelectedItem calls this method before detaching that handler.
                                // The handler clears Validated and, since the actual text is now
                                // non-blank, unchecks ChkArtifact and stores the text. The two
                                // lines after it set Artifact and ActualText directly in any case.
                                _wpfPPAltTextInfo.mlActualText.Text = sActualText;
                                shpi.Artifact = false;
                                shpi.ActualText = sActualText;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors from copying, saving or reading are logged only; nothing is rethrown to
                // OCRSelectedItem.
                ErrorLogger.LogException(ex);
            }
            finally
            {
                //3) delete the tempory image
                try
                {
                    // Deletion errors are logged separately so they cannot replace the outcome
                    // above.
                    if (sTempImage != null && File.Exists(sTempImage))
                        File.Delete(sTempImage);
                }
                catch (Exception ex)
                {
                    ErrorLogger.LogException(ex);
                }
            }
        }

        #endregion

        #region Private Methods
        /// <summary>
        /// Shared by both text boxes. Keys other than Return pass through untouched to the later
        /// handlers.
        /// </summary>
        private void PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            TextBox textbox = sender as TextBox;
            if (e.Key == System.Windows.Input.Key.Return)
            {
                // Enter is taken in the preview stage to insert a line break at the caret, so
                // the KeyDown handlers that move to the next task do not see it.
                Common.CommonFunctions.CommonFuntions.InsertLineBreak(textbox);
                e.Handled = true;
            }
        }
        /// <summary>
        /// Validate given shape to validation rule 508
        /// </summary>
        /// <param name="si">Shape to validate</param>
        /// <returns>true if the object is valid and not need any fix up</returns>
        private bool ValidateItem(PPUtility.ITaggableObject si)
        {
            // Validated and Artifact shapes pass at once. CheckArtifact clears Validated on every
            // list rebuild and each text edit clears it too, so an item is checked again after any
            // change.
            try
            {
                if (si.Validated || si.Artifact)
                    return true;

                // Alt text is lower-cased only for the pattern match below. Actual text only needs
                // an emptiness check, so it is left as is.
                string currentAlt = si.AlternativeText;
                if (currentAlt == null)
                    currentAlt = "";
                else
                    currentAlt = currentAlt.ToLower();

                string currentActual = si.ActualText;
                if (currentActual == null)
                    currentActual = "";

                // Both texts empty on a non-artifact is a hard failure. The item is selected in
                // the list and in PowerPoint, the selection is wrapped by SaveFocus and
                // RestoreFocus, and DoEvents lets the list repaint before the modal error. False
                // then keeps navigation on this item.
                if ((currentAlt == "") && (currentActual == ""))
                {
                    lstImages.SelectedIndex = si.ListIndex;
                    SaveFocus();
                    si.Select();
                    RestoreFocus();
                    System.Windows.Forms.Application.DoEvents();
                    TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_NO_ALT_TEXT"),
                            ResourceManager.ApplicationName,
                            MessageBoxButtons.OK,
                            MessageBoxIcon.Error);
                    _wpfPPAltTextInfo.mlAltText.Focus();
                    return false;
                }

                // Added to allow the filtering of bad alt text
                string checkBadTextValue = Properties.Settings.Default.WarnForAltText;
                // Patterns are stored as one string separated by ***, with empty pieces dropped.
                // For example, "image***picture" yields two patterns, and alt text "Image of
                // chart", lower-cased to "image of chart", matches the first.
                string[] stringSeparators = { @"***" };
                string[] badTextChecker = checkBadTextValue.Split(stringSeparators, StringSplitOptions.RemoveEmptyEntries);

                try
                {
                    if ((currentAlt != "") && (checkBadTextValue != null) && (!checkBadTextValue.Equals("")))
                    {
                        foreach (string currentBadText in badTextChecker)
                        {
                            // Each piece is used as a regular expression with no options, so
                            // case-insensitivity comes only from lower-casing the alt text.
                            Match m = Regex.Match(currentAlt, currentBadText);
                            if ((m != null) && (m.Success))
                            {
                                lstImages.SelectedIndex = si.ListIndex;
                                si.Select();
                                lstImages.Focus();
                                System.Windows.Forms.Application.DoEvents();
                                DialogResult badTextResult = TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_BAD_ALT_TEXT"),
                                                                    ResourceManager.ApplicationName,
                                                                    MessageBoxButtons.YesNo,
                                                                    MessageBoxIcon.Warning);
                                // No keeps the item invalid and returns focus to the alt text box.
                                // Yes accepts the text and stops checking further patterns, so at
                                // most one warning appears per item.
                                if (badTextResult == System.Windows.Forms.DialogResult.No)
                                {
                                    _wpfPPAltTextInfo.mlAltText.Focus();
                                    return false;
                                }
                                else if (badTextResult == System.Windows.Forms.DialogResult.Yes)
                                    break;
                            }
                        }
                    }
                }
                catch
                {
                    // A pattern that throws, such as one that is not a valid regular expression,
                    // lands here and is treated like a match: the same Yes/No warning decides the
                    // outcome.
                    if (TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_BAD_ALT_TEXT"),
                                                       ResourceManager.ApplicationName,
                                                       MessageBoxButtons.YesNo,
                                                       MessageBoxIcon.Warning) != System.Windows.Forms.DialogResult.Yes)
                    {
                        _wpfPPAltTextInfo.mlAltText.Focus();
                        return false;
                    }
                }

                // Marking the item validated lets later ValidateAll passes skip it until an edit
                // or a list rebuild clears the flag.
                si.Validated = true;
                return true;
            }
            catch (Exception e)
            {
                // Unexpected failures reload all data, which rebuilds the list, and the item
                // counts as invalid.
                ErrorLogger.LogException(e);
                LoadData();
            }
            return false;
        }
        /// <summary>
        /// Pass a event through all possible alttex
        /// </summary>
        /// <returns>true if all alt text is correct or false if something is incorrect</returns>
        private bool ValidateAll()
        {
            // Checks items in list order and stops at the first failure, which ValidateItem has
            // already selected and reported. Only the items currently in the list box are checked,
            // so the filter decides which shapes must pass.
            for (int i = 0; i < lstImages.Items.Count; i++)
            {
                if (!ValidateItem(lstImages.Items[i] as PPUtility.ITaggableObject))
                    return false;
            }
            return true;
        }
        /// <summary>
        /// Add items into image list
        /// </summary>
        private void LoadImagesToList()
        {
            try
            {
                // The editor controls stay hidden until an item is selected; OCRSelectedItem shows
                // them again.
                _wpfPPAltTextInfo.lblAltText.Visibility = Visibility.Collapsed;
                _wpfPPAltTextInfo.lblActualText.Visibility = Visibility.Collapsed;
                _wpfPPAltTextInfo.mlAltText.Visibility = Visibility.Collapsed;
                _wpfPPAltTextInfo.mlActualText.Visibility = Visibility.Collapsed;
                _wpfPPAltTextInfo.ChkArtifact.Visibility = Visibility.Collapsed;
                chkInline.Visible = false;

                lstImages.Items.Clear();
                // CheckArtifact runs on every shape, listed or not, so each rebuild resets
                // Validated and may turn text-less shapes into artifacts. With Show All unchecked,
                // only shapes whose alt text is empty, null or judged empty by
                // StringUtility.IsStringEmpty are added. ListIndex records each added item's
                // position so ValidateItem can reselect it.
                foreach (PPUtility.ITaggableObject item in shapes)
                {
                    CheckArtifact(item);
                    if ((_wpfPPAltTextInfo.optShowAll.IsChecked.Value) ||
                        (item.AlternativeText == "") ||
                        (item.AlternativeText == null) ||
                        (StringUtility.IsStringEmpty(item.AlternativeText)))
                    {
                        item.ListIndex = lstImages.Items.Add(item);
                    }

                }
                // The OCR button stays enabled only when the rebuilt list has items. Selecting the
                // first item raises SelectedValueChanged, which loads that item into the editor.
                _wpfPPAltTextInfo.OCRReferesh.IsEnabled = true;
                if (lstImages.Items.Count > 0)
                    lstImages.SelectedItem = lstImages.Items[0];
                else
                    _wpfPPAltTextInfo.OCRReferesh.IsEnabled = false;
            }
            catch(Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"),
                    ResourceManager.ApplicationName,
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Error,
                    System.Windows.Forms.MessageBoxDefaultButton.Button1);
                _wpfPPAltTextInfo.mlAltText.Focus();
            }
        }
        #endregion


        /// <summary>
        /// Every candidate shape from the last LoadData, in slide order and then shape order. The
        /// list box shows this set or a filtered subset of it.
        /// </summary>
        private List<PPUtility.ITaggableObject> shapes = new List<PPUtility.ITaggableObject>();


        /// <summary>
        /// reset the inital properities of the shape and set defult at first passes
        /// </summary>
        /// <param name="ishape"></param>
        private static void CheckArtifact(PPUtility.ITaggableObject ishape)
        {
            
            // Clears Validated, then turns a shape into an artifact when it is not one already,
            // has blank alt and actual text, and is not a formula. Example: alt null, actual "  "
            // and IsFormula false gives Artifact true; the same shape with IsFormula true is left
            // as it is.
            ishape.Validated = false;
            if (!ishape.Artifact &&
                string.IsNullOrWhiteSpace(ishape.AlternativeText) &&
                string.IsNullOrWhiteSpace(ishape.ActualText) && !ishape.IsFormula)
            {
                ishape.Artifact = true;
            }
        }

        /// <summary>
        /// Rebuilds the shape set from the live presentation, then the list, then the empty-list
        /// message, while the busy indicator is on. The finally block clears the status and the
        /// busy state even when a later step throws.
        /// </summary>
        public override void LoadData()
        {
            try
            {
                Globals.BusyEvent(true);
                try
                {
                    // lstData is pointed at this list box before the list is rebuilt.
                    lstData = lstImages;

                    shapes.Clear();

                    // Slide and shape collections are indexed from 1 in the PowerPoint object
                    // model, hence the loops from 1 to Count inclusive.
                    int slideCount = PowerPointConverter.PPWin.Presentation.Slides.Count;
                    for (int slideNbr = 1; slideNbr <= slideCount; slideNbr++)
                    {
                        Microsoft.Office.Interop.PowerPoint.Slide slide = null;
                        Globals.StatusEvent(slideNbr, slideCount, ResourceManager.GetString("MSG_LOADING_IMAGES"));
                        slide = PowerPointConverter.PPWin.Presentation.Slides[slideNbr];
                        int shapeCount = slide.Shapes.Count;
                        for (int shapeNbr = 1; shapeNbr <= shapeCount; shapeNbr++)
                        {
                            Microsoft.Office.Interop.PowerPoint.Shape shape = slide.Shapes[shapeNbr];
                            // Only shapes explicitly hidden (msoFalse) are skipped; visible and
                            // mixed states are kept.
                            if (shape.Visible != MsoTriState.msoFalse)
                            {
                                PPUtility.ShapeInfo iShape = new PPUtility.ShapeInfo(slide, shape, shape, null, lstImages,-1);
                                // Shapes already tagged Figure or Formula are taken unless they
                                // are WordArt, and they keep their tag. Other shapes are taken
                                // only when IsImage accepts them, and CheckImageType then sets
                                // their tag from the artifact and formula flags.
                                if (iShape.PDFTag == "Figure"|| iShape.PDFTag== "Formula")
                                {
                                    if (PPUtility.GetWordArt(shape) == null)
                                    {
                                        shapes.Add((PPUtility.ITaggableObject)iShape);
                                    }
                                }
                                else if (PPUtility.IsImage(shape))
                                {
                                    shapes.Add((PPUtility.ITaggableObject)iShape);
                                    CheckImageType(iShape);
                                }
                            }
                        }
                    }
                }
                catch(Exception ex)
                {
                    // A failure stops the scan but keeps the shapes gathered so far; the list
                    // below is still built from them.
                    ErrorLogger.LogException(ex);
                    TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"),
                        ResourceManager.ApplicationName,
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Error,
                        System.Windows.Forms.MessageBoxDefaultButton.Button1);
                    _wpfPPAltTextInfo.mlAltText.Focus();
                }
                // Checking Show All raises optShowAll's Checked handler only when it was
                // unchecked, and that handler also rebuilds the list. The explicit call below
                // covers the case where it was already checked.
                _wpfPPAltTextInfo.optShowAll.IsChecked = true;
                LoadImagesToList();

                if (lstImages.Items.Count == 0)
                {
                    ShowMessage(ResourceManager.GetString("MSG_NO_IMAGES_FOUND"));
                }
                else
                {
                    HideMessage();
                }
                SelectCurrentTask();

            }
            finally
            {
                // Resets the progress status that was reported for each slide above.
                Globals.StatusEvent(-1, -1, null);
                Globals.BusyEvent(false);
            }
        }

        /// <summary>
        ///  refresh the information of the selected image
        /// </summary>
        public void lstImages_SelectedValueChanged(object sender, EventArgs e)
        {
            // Selection changes load the item without OCR; OCR runs only from the refresh button.
            OCRSelectedItem(false);
        }

        /// <summary>
        /// Shows the editor for the selected item and fills it from the shape. When forceReferesh
        /// is true, OCR runs first, and a failure does not trigger a full reload, so the refresh
        /// button never rebuilds the list.
        /// </summary>
        private void OCRSelectedItem(bool forceReferesh)
        {
            try
            {
                // Example: with _is32process true on 64-bit Windows this picks the x86 Program
                // Files folder. A missing trailing backslash is added before the fixed subfolder
                // is appended.
                string programFiles = string.Empty;
                if (!_is32process)
                    programFiles = System.Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                else
                    programFiles = System.Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);

                if (!programFiles.EndsWith(@"\"))
                    programFiles += @"\";

                string officeFolder = programFiles + @"GarsaNex Technologies\CommonLook Office";

                _wpfPPAltTextInfo.lblAltText.Visibility = Visibility.Visible;
                _wpfPPAltTextInfo.lblActualText.Visibility = Visibility.Visible;
                _wpfPPAltTextInfo.mlAltText.Visibility = Visibility.Visible;
                _wpfPPAltTextInfo.mlActualText.Visibility = Visibility.Visible;
                _wpfPPAltTextInfo.ChkArtifact.Visibility = Visibility.Visible;
                chkInline.Visible = true;

                PPUtility.ITaggableObject iShape = lstImages.SelectedItem as PPUtility.ITaggableObject;
                if (iShape == null)
                    return;

                iShape.Select();

                // get the actual text
                if (forceReferesh)
                    SetImageActualText(iShape as PPUtility.ShapeInfo, officeFolder);

                // Formula is shown unchecked and disabled for artifacts, in line with
                // UpdateImageType, which clears and disables formula when artifact is set.
                _wpfPPAltTextInfo.chkIsFormula.IsChecked = iShape.IsFormula && !iShape.Artifact;
                _wpfPPAltTextInfo.chkIsFormula.IsEnabled = !iShape.Artifact;
                // The TextChanged handlers are detached while the boxes are filled. Otherwise,
                // loading a shape would mark it unvalidated, rewrite its text and possibly flip
                // its artifact flag through IsFigureArtifact.
                _wpfPPAltTextInfo.mlAltText.TextChanged -= MlAltText_MuliLnaguageTextChanged;
                _wpfPPAltTextInfo.mlActualText.TextChanged -= mlActualText_MuliLnaguageTextChanged;

                // An artifact with blank alt text shows empty boxes. Anything else is shown as a
                // non-artifact, so an artifact that still has alt text loses the flag when
                // selected.
                if (iShape.Artifact && string.IsNullOrWhiteSpace(iShape.AlternativeText))
                {
                    _wpfPPAltTextInfo.mlAltText.Text = "";
                    _wpfPPAltTextInfo.mlActualText.Text = "";
                }
                else
                {
                    iShape.Artifact = false;
                    _wpfPPAltTextInfo.mlActualText.Text = iShape.ActualText ?? "";
                    _wpfPPAltTextInfo.mlAltText.Text = iShape.AlternativeText ?? "";
                }

                _wpfPPAltTextInfo.mlAltText.TextChanged += MlAltText_MuliLnaguageTextChanged;
                _wpfPPAltTextInfo.mlActualText.TextChanged += mlActualText_MuliLnaguageTextChanged;

                // Setting ChkArtifact after the texts raises its Checked or Unchecked handler when
                // the value changes, which runs UpdateImageType on the selected items.
                _wpfPPAltTextInfo.ChkArtifact.IsChecked = iShape.Artifact;
                chkInline.Checked = iShape.Inline;

                // Follows the list index. It cannot be -1 here, because a null selection returned
                // earlier.
                CurrentTaskNo = lstImages.SelectedIndex;
            }
            catch(Exception ex)
            {
                ErrorLogger.LogException(ex);
                if(!forceReferesh)
                    LoadData();
            }
            finally
            {
                // Focus returns to the list in every case, so keyboard navigation in the list
                // continues after a selection change.
                lstImages.Focus();
            }
        }

        /// <summary>
        /// show/hide the listbox ot show all images if clicked  
        /// </summary>
        public void optShowAll_CheckedChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            // Both option handlers only rebuild the list. The filter reads only optShowAll's
            // state.
            try
            {
                LoadImagesToList();
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"),
                        ResourceManager.ApplicationName,
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Error,
                        System.Windows.Forms.MessageBoxDefaultButton.Button1);
            }
        }
        /// <summary>
        /// show/hide the listbox ot show all images if clicked  
        /// </summary>
        public void optShowInvalid_CheckedChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                LoadImagesToList();
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"),
                    ResourceManager.ApplicationName,
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Error,
                    System.Windows.Forms.MessageBoxDefaultButton.Button1);
                _wpfPPAltTextInfo.mlAltText.Focus();
            }
        }
        /// <summary>
        /// goging to next routing if Enter is pressed
        /// </summary>
        public void mlAltText_MuliLnaguageKeyPressed(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                // NextTask validates the current item and moves on only when it passes.
                if (e.Key == Key.Enter)
                {
                    NextTask();
                }
            }
            catch(Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"),
                    ResourceManager.ApplicationName,
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Error,
                    System.Windows.Forms.MessageBoxDefaultButton.Button1);
                _wpfPPAltTextInfo.mlAltText.Focus();
            }
        }

        private void txtDown_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Ctrl+V is intercepted only when Control is the sole modifier, and the clipboard text
            // is inserted at the caret without replacing any selection. Example: text "abc", caret
            // 1 and clipboard "XY" give "aXYbc" with the caret at 3. Setting Text raises
            // TextChanged, so a paste reaches the shape the same way typing does.
            if (Keyboard.Modifiers == System.Windows.Input.ModifierKeys.Control && (e.Key == Key.V) == true)
            {
                TextBox textbox = (TextBox)sender;
                e.Handled = true;
                string textToPaste = System.Windows.Forms.Clipboard.GetText();
                int CursorPosition = textbox.CaretIndex;
                textbox.Text = textbox.Text.Insert(CursorPosition, textToPaste);
                textbox.CaretIndex = CursorPosition + textToPaste.Length;
            }
        }


        /// <summary>
        /// Copy text that user enter into the list box 'lstImages' while validating 
        /// </summary>
        public void MlAltText_MuliLnaguageTextChanged(object sender, TextChangedEventArgs e)
        {
            // With nothing selected, the edit is not stored anywhere.
            if (lstImages.SelectedItem == null)
                return;

            try
            {
                PPUtility.ITaggableObject iShape = lstImages.SelectedItem as PPUtility.ITaggableObject;

                iShape.Validated = false; //values has changed no longer valid
                
                // If both boxes are blank or hold "{missing}", the shape becomes an artifact with
                // empty alt text; otherwise the box text becomes its alt text. Changing
                // ChkArtifact here raises its handler. For a new artifact, that handler also
                // clears both boxes, which re-enters these TextChanged handlers.
                _wpfPPAltTextInfo.ChkArtifact.IsChecked = IsFigureArtifact();
                if (!_wpfPPAltTextInfo.ChkArtifact.IsChecked.Value)
                {
                    iShape.AlternativeText = _wpfPPAltTextInfo.mlAltText.Text;
                    iShape.Artifact = false;
                }
                else
                {
                    iShape.AlternativeText = "";
                    iShape.Artifact = true;
                }

                try
                {
                    // The item is removed and reinserted at the same index so the WinForms list
                    // redraws its text. SelectedValueChanged is detached meanwhile so the editor
                    // is not reloaded mid-typing, and it is re-attached in finally. Errors in this
                    // step are swallowed.
                    lstImages.SelectedValueChanged -= lstImages_SelectedValueChanged;
                    int iIndex = lstImages.SelectedIndex;
                    lstImages.Items.Remove(lstImages.SelectedItem);
                    lstImages.Items.Insert(iIndex, iShape);
                    lstImages.SelectedIndex = iIndex;
                }
                catch { }
                finally
                {
                    lstImages.SelectedValueChanged += lstImages_SelectedValueChanged;
                }
            }
            catch(Exception ex)
            {
                ErrorLogger.LogException(ex);
                // Failures reload all data before the message is shown, which rebuilds the list
                // from the presentation.
                LoadData();
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"),
                    ResourceManager.ApplicationName,
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Error,
                    System.Windows.Forms.MessageBoxDefaultButton.Button1);
                _wpfPPAltTextInfo.mlAltText.Focus();
            }
        }

        private void OCRReferesh_Click(object sender, System.EventArgs e)
        {
            // Forced refresh: runs OCR again for the selected item and reloads the editor.
            OCRSelectedItem(true);
        }

        /// <summary>
        /// View return image image as 'Inline image' if is checked for that
        /// </summary>
        public void chkInline_CheckedChanged(object sender, EventArgs e)
        {
            // Writes the checkbox state to the selected item. This also runs when OCRSelectedItem
            // loads an item's Inline value into the checkbox.
            try
            {
                ((PPUtility.ITaggableObject)lstImages.SelectedItem).Inline = chkInline.Checked;
            }
            catch(Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"),
                    ResourceManager.ApplicationName,
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Error,
                    System.Windows.Forms.MessageBoxDefaultButton.Button1);
                _wpfPPAltTextInfo.mlAltText.Focus();
            }
        }


        public void chkIsFormula_CheckedChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            // Applies to every selected item. SelectedItems is copied to an array first, so the
            // loop does not walk the live collection. Artifacts get IsFormula set but keep their
            // current PDFTag.
            if (lstImages.SelectedItems.Count > 0)
            {
                try
                {
                    var array = new object[lstImages.SelectedItems.Count];
                    lstImages.SelectedItems.CopyTo(array, 0);

                    foreach (var item in array)
                    {
                        PPUtility.ITaggableObject iShape = item as PPUtility.ITaggableObject;

                        iShape.IsFormula = _wpfPPAltTextInfo.chkIsFormula.IsChecked.Value;
                        if(!iShape.Artifact)
                            iShape.PDFTag = (iShape.IsFormula) ? "Formula" : "Figure";
                    }
                }
                catch (Exception ex)
                {
                    ErrorLogger.LogException(ex);
                    TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"),
                        ResourceManager.ApplicationName,
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Error,
                        System.Windows.Forms.MessageBoxDefaultButton.Button1);
                    _wpfPPAltTextInfo.mlAltText.Focus();
                }
                finally
                {
                    _wpfPPAltTextInfo.chkIsFormula.Focus();
                }
            }
        }

        #region "Properties"
        /// <summary>
        /// Load the user setting for plugin
        /// </summary>
        public override void LoadSetting()
        {
            // Registers BrowseMode and WarnForAltText under their internal names. GetSettingValue
            // and SetSettingValue use those names as keys into the settings store.
            Settings.Properties.Add(new PropertySpec(ResourceManager.GetString("SETTING_BROWSE_MODE"), "BrowseMode", typeof(VerifierBrowseMode), ResourceManager.GetString("SETTING_CAT_NAV"),
                ResourceManager.GetString("SETTING_BROWS_MODE_DESC"), !Globals.IsProfessional));
            Settings.Properties.Add(new PropertySpec(ResourceManager.GetString("SETTING_WARN_FOR_ALTTEXT"), "WarnForAltText", "System.String", ResourceManager.GetString("SETTING_CAT_VAL"),
                ResourceManager.GetString("SETTING_WARN_FOR_ALTTEXT_DESC"), !Globals.IsProfessional));
        }
        /// <summary>
        /// Get the user setting for a plugin
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void GetSettingValue(object sender, PAW.Common.PropertySpecEventArgs e)
        {
            e.Value = Properties.Settings.Default[e.Property.InternalName];
        }
        /// <summary>
        /// Set the user setting for a plugin
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void SetSettingValue(object sender, PAW.Common.PropertySpecEventArgs e)
        {
            // The value is stored in memory before it is checked. An invalid pattern list returns
            // before Save, so it is not persisted, but it remains in the in-memory settings that
            // ValidateItem reads.
            Properties.Settings.Default[e.Property.InternalName] = e.Value;

            // Added to allow the filtering of bad alt text
            if ((e.Property.InternalName == "WarnForAltText") &&
                (e.Value != null))
            {
                string checkBadTextValue = e.Value.ToString();
                if (!checkBadTextValue.Equals(""))
                {
                    string[] stringSeparators = { @"***" };
                    // Example: "a(b***ok" splits into "a(b" and "ok". Matching "a(b" throws, so
                    // the message names that pattern and nothing is saved.
                    string[] badTextChecker = checkBadTextValue.Split(stringSeparators, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string currentBadText in badTextChecker)
                    {
                        if ((currentBadText == null) || (currentBadText == ""))
                        {
                            TopMostMessageBoxEx.Show("Invalid regular expression.",
                                        ResourceManager.ApplicationName,
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Error,
                                        MessageBoxDefaultButton.Button1);
                            return;
                        }

                        try
                        {
                            // The match result is not used; running the match serves only to parse
                            // the pattern.
                            Match m = Regex.Match("anyvalue", currentBadText);
                        }
                        catch
                        {
                            TopMostMessageBoxEx.Show("Invalid regular expression: " + currentBadText,
                                        ResourceManager.ApplicationName,
                                        MessageBoxButtons.OK,
                                        MessageBoxIcon.Error,
                                        MessageBoxDefaultButton.Button1);
                            return;
                        }
                    }
                }
            }
            
            Properties.Settings.Default.Save();
        }
        /// <summary>
        /// Same test as Deactivate, but without hiding the panel.
        /// </summary>
        public override bool CanDeactivate
        {
            get
            {
                // enable Resetting flag is check did not performing
                return Resetting || ValidateAll();
            }
        }
        #endregion

        #region Sorting
        /// <summary>
        /// Returns false only when the selection is already on the last item. A failed check
        /// returns true with the selection unchanged. Example: with three items at index 2, it
        /// returns false after validation passes; at index 0 the selection moves to 1. With an
        /// empty list the index is -1, which equals Count - 1, so it returns false without
        /// validating.
        /// </summary>
        public override bool NextTask()
        {
            if (lstImages.SelectedIndex >= 0)
            {
                if (!ValidateItem(lstImages.SelectedItem as PPUtility.ITaggableObject))
                    return true;
            }

            if (lstImages.SelectedIndex == lstImages.Items.Count - 1)
            {
                return false;
            }
            else
            {
                lstImages.SelectedIndex++;

                _wpfPPAltTextInfo.mlAltText.Focus();
                return true;
            }
        }
        /// <summary>
        /// Moves back without validating the item being left. Returns false at index 0 or when
        /// nothing is selected.
        /// </summary>
        public override bool PreviousTask()
        {
            if (lstImages.SelectedIndex <= 0)
            {
                return false;
            }
            else
            {
                lstImages.SelectedIndex--;
                _wpfPPAltTextInfo.mlAltText.Focus();
                return true;
            }
        }
        #endregion

        #region Activation

        /// <summary>
        /// Called when navigator is to start using this verifier to validate the document.
        /// </summary>
        public override bool Activate(bool reloadData)
        {
            // Data is reloaded before the browse mode is read, so even Never reloads when asked.
            Visible = true;
            if (reloadData)
                LoadData();

            // Never skips this verifier, Always always stops on it, and otherwise it stops only
            // when items exist, with the first one selected.
            if (BrowseMode == VerifierBrowseMode.Never)
            {
                return false;
            }
            else if (BrowseMode == VerifierBrowseMode.Always)
            {
                return true;
            }
            else
            {
                if (lstImages.Items.Count > 0)
                {
                    // Clearing first makes re-selecting item 0 a real change, so the editor is
                    // reloaded for that item.
                    lstImages.ClearSelected();
                    lstImages.SelectedItem = lstImages.Items[0];
                }
                return (lstImages.Items.Count > 0);
            }
        }

        /// <summary>
        /// Called when navigator is to switch documents or close the existing
        /// document.  All current changes are  automatically saved before
        /// Deactivate is called.
        /// </summary>
        public override bool Deactivate()
        {
            // Hides the panel only when Resetting is set or every listed item validates.
            // Otherwise, ValidateItem has already selected and reported the failing item, and
            // false is returned with the panel still visible.
            if (Resetting || ValidateAll())
            {
                Visible = false;
                return true;
            }
            return false;
        }

        #endregion

        #region Information Properties

        /// <summary>
        /// Stored in application settings; each assignment is saved at once.
        /// </summary>
        public override VerifierBrowseMode BrowseMode
        {
            get
            {
                return Properties.Settings.Default.BrowseMode;
            }
            set
            {
                Properties.Settings.Default.BrowseMode = value;
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// This test is broader than LoadData's, because a visible shape with a shape style also
        /// qualifies. It can therefore report true while LoadData finds nothing, in which case
        /// LoadData shows the no-images message.
        /// </summary>
        public override bool IsApplicable
        {
            get
            {
                if (PowerPointConverter.PPWin == null)
                {
                    return false;
                }
                // Always always applies and Never never does; otherwise any visible tagged figure
                // or formula, styled shape or image makes it apply.
                if (BrowseMode == VerifierBrowseMode.Always)
                {
                    return true;
                }
                if (BrowseMode == VerifierBrowseMode.Never)
                {
                    return false;
                }
                try
                {
                    int slideCount = PowerPointConverter.PPWin.Presentation.Slides.Count;
                    for (int slideNbr = 1; slideNbr <= slideCount; slideNbr++)
                    {
                        Microsoft.Office.Interop.PowerPoint.Slide slide;
                        slide = PowerPointConverter.PPWin.Presentation.Slides[slideNbr];
                        int shapeCount = slide.Shapes.Count;
                        for (int shapeNbr = 1; shapeNbr <= shapeCount; shapeNbr++)
                        {
                            Microsoft.Office.Interop.PowerPoint.Shape shape = slide.Shapes[shapeNbr];
                            if (shape.Visible != MsoTriState.msoFalse)
                            {
                                PPUtility.ShapeInfo iShape = new PPUtility.ShapeInfo(slide, shape, shape, null, lstImages,-1);
                                // WordArt is excluded only from the tag test; the style and image
                                // tests below still apply to it.
                                if (PPUtility.GetWordArt(shape) == null)
                                {
                                        if (iShape.PDFTag == "Figure" || iShape.PDFTag == "Formula")
                                        {
                                            return true;
                                        }
                                }
                                // The Mixed and None style indexes do not count; any other style
                                // makes the verifier apply.
                                if (shape.ShapeStyle != MsoShapeStyleIndex.msoShapeStyleMixed &&
                                    shape.ShapeStyle != MsoShapeStyleIndex.msoShapeStyleNone)
                                {
                                    return true;

                                }
                                if (PPUtility.IsImage(shape))
                                {
                                    return true;                                    
                                }
                            }
                        }
                    }
                }
                catch(Exception ex)
                {
                    // Errors are logged and reported, and the verifier then counts as not
                    // applicable.
                    ErrorLogger.LogException(ex);
                    TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"),
                        ResourceManager.ApplicationName,
                        System.Windows.Forms.MessageBoxButtons.OK,
                        System.Windows.Forms.MessageBoxIcon.Error,
                        System.Windows.Forms.MessageBoxDefaultButton.Button1);
                }
                return false;
            }
        }
        #endregion

        private void frmAltTextInfo_Load(object sender, EventArgs e)
        {

        }


        /// <summary>
        /// Applies the artifact checkbox to every selected item through a copied array. It then
        /// enables OCR refresh only for non-artifacts; an indeterminate checkbox counts as
        /// unchecked here.
        /// </summary>
        public void ChkArtifact_CheckedChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            if (lstImages.SelectedItems.Count > 0)
            {
                var array = new object[lstImages.SelectedItems.Count];
                lstImages.SelectedItems.CopyTo(array, 0);

                foreach (var item in array)
                {
                    UpdateImageType(item);
                }
            }
            _wpfPPAltTextInfo.OCRReferesh.IsEnabled = !_wpfPPAltTextInfo.ChkArtifact.IsChecked.GetValueOrDefault();
        }

        /// <summary>
        /// method will set the 'artifact/image' TagTypes appropriately.
        /// </summary>
        /// <param name="item"></param>
        private void CheckImageType(object item)
        {
            try
            {
                PPUtility.ITaggableObject iShape = item as PPUtility.ITaggableObject;

                // Tag precedence is artifact, then formula, then figure. Example: Artifact false
                // with IsFormula true gives "Formula".
                iShape.PDFTag = (iShape.Artifact) ? "[Artifact]" : (iShape.IsFormula) ? "Formula" : "Figure";
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"),
                    ResourceManager.ApplicationName,
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Error,
                    System.Windows.Forms.MessageBoxDefaultButton.Button1);
                _wpfPPAltTextInfo.mlAltText.Focus();
            }
        }

        /// <summary>
        /// Sets Artifact from the checkbox and disables formula for artifacts. Marking an artifact
        /// clears the formula box and both text boxes, which raises their handlers, then clears
        /// both texts on the shape directly. The tag is recomputed with the same precedence as
        /// CheckImageType.
        /// </summary>
        private void UpdateImageType(object item)
        {
            PPUtility.ITaggableObject iShape = null;
            try
            {
                iShape = item as PPUtility.ITaggableObject;
                iShape.Artifact = _wpfPPAltTextInfo.ChkArtifact.IsChecked.Value;
                _wpfPPAltTextInfo.chkIsFormula.IsEnabled = !_wpfPPAltTextInfo.ChkArtifact.IsChecked.Value;
                if (_wpfPPAltTextInfo.ChkArtifact.IsChecked.Value)
                {
                    _wpfPPAltTextInfo.chkIsFormula.IsChecked = false;
                    _wpfPPAltTextInfo.mlAltText.Text = "";
                    _wpfPPAltTextInfo.mlActualText.Text = "";
                    iShape.AlternativeText = "";
                    iShape.ActualText = "";
                }
                    
                iShape.PDFTag = (iShape.Artifact) ? "[Artifact]" : (iShape.IsFormula) ? "Formula" : "Figure";
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"),
                    ResourceManager.ApplicationName,
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Error,
                    System.Windows.Forms.MessageBoxDefaultButton.Button1);
                _wpfPPAltTextInfo.mlAltText.Focus();
            }
        }
        private void optShowInvalid_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode == Keys.Tab & e.Modifiers != Keys.Shift)
            {
                _wpfPPAltTextInfo.optShowAll.Focus();
            }
        }
        /// <summary>
        /// Same Enter-to-next-task behaviour as the alt text box, but focus returns to the actual
        /// text box on error.
        /// </summary>
        private void mlActualText_MuliLnaguageKeyPressed(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Enter)
                {
                    NextTask();
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"),
                    ResourceManager.ApplicationName,
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Error,
                    System.Windows.Forms.MessageBoxDefaultButton.Button1);
                _wpfPPAltTextInfo.mlActualText.Focus();
            }
        }

        /// <summary>
        /// True when each box is blank or holds exactly "{missing}". Example: alt "{missing}" with
        /// actual "" gives true; alt "chart" gives false whatever the actual text is.
        /// </summary>
        private bool IsFigureArtifact() { return ((string.IsNullOrWhiteSpace(_wpfPPAltTextInfo.mlAltText.Text) || _wpfPPAltTextInfo.mlAltText.Text == "{missing}") && (string.IsNullOrWhiteSpace(_wpfPPAltTextInfo.mlActualText.Text) || _wpfPPAltTextInfo.mlActualText.Text == "{missing}")); }
        /// <summary>
        /// Mirrors the alt text handler for ActualText, but leaves the list item in place.
        /// </summary>
        private void mlActualText_MuliLnaguageTextChanged(object sender, TextChangedEventArgs e)
        {
            if (lstImages.SelectedItem == null)
                return;

            try
            {
                PPUtility.ITaggableObject iShape = lstImages.SelectedItem as PPUtility.ITaggableObject;
                iShape.Validated = false; //values has changed no longer valid

                _wpfPPAltTextInfo.ChkArtifact.IsChecked = IsFigureArtifact();
                if (!_wpfPPAltTextInfo.ChkArtifact.IsChecked.Value)
                {
                    iShape.ActualText = _wpfPPAltTextInfo.mlActualText.Text;
                    iShape.Artifact = false;
                }
                else
                {
                    iShape.ActualText = "";
                    iShape.Artifact = true;
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                LoadData();

                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"),
                    ResourceManager.ApplicationName,
                    System.Windows.Forms.MessageBoxButtons.OK,
                    System.Windows.Forms.MessageBoxIcon.Error,
                    System.Windows.Forms.MessageBoxDefaultButton.Button1);
                _wpfPPAltTextInfo.mlActualText.Focus();
            }
        }

        /// <summary>
        /// In screen reader mode, a key press on a non-empty list with no selection selects the
        /// first item and is consumed. Up and Down are always consumed and stop at the ends: Up at
        /// index 0 stays at 0, and Down at the last index stays there.
        /// </summary>
        private void lstImages_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (Utilities.ScreenReaderMode == PAW.Common.PropertiesForm.enYesNo.Yes && lstImages.SelectedIndex < 0 && lstImages.Items.Count > 0)
            {
                lstImages.Focus();
                lstImages.SelectedIndex = 0;
                e.Handled = true;
                return;
            }

            if (e.KeyCode == Keys.Up)
            {
                if (lstImages.SelectedIndex > 0)
                {
                    lstImages.SelectedIndex--;
                }
                e.Handled = true;
                return;
            }
            if (e.KeyCode == Keys.Down)
            {
                if (lstImages.SelectedIndex < lstImages.Items.Count - 1)
                {
                    lstImages.SelectedIndex++;
                }
                e.Handled = true;
                return;
            }
        }

        /// <summary>
        /// allow ctrl+shift+F to toggle the formula flag and ctrl+shift+N to toggle the artifact flag
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void frmPPAltTextInfo_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Ctrl+Shift+F toggles formula only while its box is enabled, that is, for
            // non-artifacts; Ctrl+Shift+N toggles artifact. Each toggle raises the box's Checked
            // or Unchecked handler, which updates every selected item. A null IsChecked stays null
            // when negated.
            if (e.Shift && e.Control && e.KeyCode == Keys.F &&_wpfPPAltTextInfo.chkIsFormula.IsEnabled == true)
            {
                _wpfPPAltTextInfo.chkIsFormula.IsChecked = !_wpfPPAltTextInfo.chkIsFormula.IsChecked;
                lstImages.Focus();
                e.Handled = true;
            }

            if (e.Shift && e.Control && e.KeyCode == Keys.N)
            {
                _wpfPPAltTextInfo.ChkArtifact.IsChecked = !_wpfPPAltTextInfo.ChkArtifact.IsChecked;
                lstImages.Focus();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Lays out a one-column table with the list box in the top 40 percent and the hosted WPF
        /// editor in the bottom 60 percent. SelectedValueChanged is wired here, so every selection
        /// change loads the item through OCRSelectedItem.
        /// </summary>
        private void InitializeComponent()
        {
            this.lstImages = new System.Windows.Forms.ListBox();
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._elementHost = new System.Windows.Forms.Integration.ElementHost();
            this._wpfPPAltTextInfo = new wpfAltText();
            this.chkInline = new System.Windows.Forms.CheckBox();
            this.tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // lstImages
            // 
            this.lstImages.AccessibleDescription = "";
            this.lstImages.AccessibleName = "List of images in document";
            this.lstImages.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lstImages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstImages.FormattingEnabled = true;
            this.lstImages.HorizontalScrollbar = true;
            this.lstImages.Location = new System.Drawing.Point(3, 3);
            this.lstImages.Name = "lstImages";
            this.lstImages.Size = new System.Drawing.Size(377, 202);
            this.lstImages.TabIndex = 0;
            this.lstImages.SelectedValueChanged += new System.EventHandler(this.lstImages_SelectedValueChanged);
            this.lstImages.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lstImages_KeyDown);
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
            this.tableLayoutPanel.RowCount = 2;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 40F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 60F));
            this.tableLayoutPanel.Size = new System.Drawing.Size(383, 522);
            this.tableLayoutPanel.TabIndex = 2;
            // 
            // _elementHost
            // 
            this._elementHost.Dock = System.Windows.Forms.DockStyle.Fill;
            this._elementHost.Location = new System.Drawing.Point(3, 211);
            this._elementHost.Name = "_elementHost";
            this._elementHost.Size = new System.Drawing.Size(377, 308);
            this._elementHost.TabIndex = 1;
            this._elementHost.Child = this._wpfPPAltTextInfo;
            // 
            // chkInline
            // 
            this.chkInline.AccessibleDescription = "Identify the selected image as an inline image";
            this.chkInline.AccessibleName = "";
            this.chkInline.AutoSize = true;
            this.chkInline.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chkInline.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkInline.Location = new System.Drawing.Point(3, 481);
            this.chkInline.Name = "chkInline";
            this.chkInline.Size = new System.Drawing.Size(377, 16);
            this.chkInline.TabIndex = 4;
            this.chkInline.Text = "Embed as an inline image";
            this.chkInline.UseVisualStyleBackColor = true;
            this.chkInline.Visible = false;
            this.chkInline.CheckedChanged += new System.EventHandler(this.chkInline_CheckedChanged);
            // 
            // frmPPAltTextInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(383, 522);
            this.Controls.Add(this.tableLayoutPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmPPAltTextInfo";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmPPAltTextInfo_KeyDown);
            this.tableLayoutPanel.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        /// <summary>
        /// Holds ITaggableObject items; LoadData also assigns it to lstData.
        /// </summary>
        protected System.Windows.Forms.ListBox lstImages;
        protected System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
        /// <summary>
        /// The WPF editor hosted in _elementHost. Its text boxes and checkboxes show and edit the
        /// selected item's state.
        /// </summary>
        private wpfAltText _wpfPPAltTextInfo;
        protected System.Windows.Forms.CheckBox chkInline;
        private System.Windows.Forms.Integration.ElementHost _elementHost;
    }
}
