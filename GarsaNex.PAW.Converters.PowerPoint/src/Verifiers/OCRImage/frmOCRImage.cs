/*
 * Finds the visible pictures, figures and formulas in the open presentation that lack alternative
 * text, lists them, and fills in that text by OCR of the selected one. LoadData walks every slide
 * and shape into shapes, and LoadImagesToList shows only those without alt text. Selecting an
 * entry copies the shape through the clipboard as a bitmap, saves it as a temp PNG, runs Tesseract
 * with English data, and stores any text on the shape. _updatingImageListView mutes the selection
 * handler while code changes the list. _is32process, set once in the constructor, picks which
 * Program Files folder holds the recognition data.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using Microsoft.Office.Interop.PowerPoint;
using GarsaNex.PAW.Common;

namespace GarsaNex.PAW.Converters.PowerPoint.Verifiers.OCRImage
{
    [Plugin(PluginType.Verifier)]
    public class frmOCRImage : VerifierBase
    {
        /// <summary>
        /// True while code rebuilds the list or changes its selection, so
        /// ImagesListBox_SelectedIndexChanged returns without running OCR.
        /// </summary>
        private bool _updatingImageListView;
        /// <summary>
        /// True when the Office process found at construction runs under WOW64; it makes the
        /// handler use ProgramFilesX86 instead of ProgramFiles.
        /// </summary>
        private bool _is32process;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListBox ImagesListBox;
        private System.Windows.Forms.TableLayoutPanel errorPanel;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox txtAltText;
        /// <summary>
        /// Every candidate shape from the last LoadData, including ones that already have alt text;
        /// the list box shows only the subset without it.
        /// </summary>
        private List<PPUtility.ITaggableObject> shapes = new List<PPUtility.ITaggableObject>();

        public frmOCRImage()
        {
            base.InitializeComponent();
            InitializeComponent();
            // The process check runs once, here, and _is32process keeps that result for the
            // lifetime of the form.
            GetWindowsEnmulator();
        }

        /// <summary>
        /// checks whether the office process runs as a 32 bit process on a 64 bit system
        /// </summary>
        private void GetWindowsEnmulator()
        {
            // The flag stays false when no PowerPoint or Word process is running or the OS is
            // 32-bit.
            _is32process = false;
            foreach (Process process in Process.GetProcesses())
            {
                string processName = process.ProcessName;
                // Process names are lower-cased and compared with the enum member names, so the
                // first powerpnt or winword process found decides the result and any later ones
                // are ignored.
                if (processName.ToLower() != ProgramName.powerpnt.ToString() &&
                    processName.ToLower() != ProgramName.winword.ToString())
                    continue;

                // A 32-bit OS has no WOW64 layer, so the loop stops and the flag stays false.
                if (!Environment.Is64BitOperatingSystem)
                    break;

                _is32process = IsWin64Emulator(process);
                return;
            }
        }

        /// <summary>
        /// selects the image in the document and reads its text when it is selected in the list
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="e">event arguments</param>
        private void ImagesListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The handler does nothing while Utilities.ScreenReaderMode is No.
            if (Utilities.ScreenReaderMode == PropertiesForm.enYesNo.No)
                return;
            // Skipped while code rebuilds or re-selects the list, so those changes do not start
            // OCR.
            if (_updatingImageListView)
                return;
            try
            {
                txtAltText.Text = string.Empty;
                string programFiles = string.Empty;
                // Example: with a WOW64 Office process on 64-bit Windows, the x86 Program Files
                // folder is used. A trailing backslash is added only when missing, before the
                // product folder is appended.
                if (!_is32process)
                    programFiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFiles);
                else
                    programFiles = Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86);

                if (!programFiles.EndsWith("\\"))
                    programFiles += "\\";

                string officeFolder = programFiles + "GarsaNex Technologies\\CommonLook Office";
                SaveFocus();
                // If nothing is selected, shapeInfo is null and Select throws. The catch logs
                // this, and RestoreFocus still runs.
                PPUtility.ShapeInfo shapeInfo = ImagesListBox.SelectedItem as PPUtility.ShapeInfo;
                shapeInfo.Select();
                SetImageAltText(shapeInfo, officeFolder);
                // SetImageAltText reinserts the item at the same index, so SelectedIndex read
                // afterwards still points at the item just processed.
                CurrentTaskNo = ImagesListBox.SelectedIndex;
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
            }
            finally
            {
                RestoreFocus();
            }
        }

        private bool ValidateItem(PPUtility.ITaggableObject si)
        {
            try
            {
                if (si.Validated || si.Artifact)
                    return true;

                string altText = si.AlternativeText;
                if (altText == null)
                    altText = "";
                else
                    altText = altText.ToLower();

                if (altText == "")
                {
                    ImagesListBox.SelectedIndex = si.ListIndex;
                    SaveFocus();
                    si.Select();
                    RestoreFocus();
                    System.Windows.Forms.Application.DoEvents();
                    TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_NO_ALT_TEXT"), ResourceManager.ApplicationName,
                        MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    return false;
                }
                si.Validated = true;
                return true;
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                LoadData();
            }
            return false;
        }

        private bool ValidateAll()
        {
            for (int i = 0; i < ImagesListBox.Items.Count; i++)
            {
                if (!ValidateItem(ImagesListBox.Items[i] as PPUtility.ITaggableObject))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// activates the form
        /// </summary>
        /// <param name="reloadData">weither to reload the data or not</param>
        public override bool Activate(bool reloadData)
        {
            // reloadData is ignored. The list is rebuilt only when IsApplicable reaches LoadData,
            // which the Always and Never modes skip.
            this.Visible = true;
            return IsApplicable;
        }

        /// <summary>
        /// checks if the verifier is applicable for this file
        /// </summary>
        public override bool IsApplicable
        {
            get
            {
                // Without a PowerPoint application there is nothing to list.
                if (PowerPointConverter.PPApp == null)
                    return false;

                if (this.BrowseMode == VerifierBrowseMode.Always)
                    return true;
                if (this.BrowseMode == VerifierBrowseMode.Never)
                    return false;

                // In the remaining mode, each read of this property rescans every slide. That
                // brings LoadData's side effects: the list is rebuilt, the first item is selected,
                // and status and busy events are raised.
                LoadData();
                return ImagesListBox != null && ImagesListBox.Items.Count > 0;
            }
        }

        private bool IsWin64Emulator(Process process)
        {
            bool isWow64;
            // && short-circuits, so IsWow64Process is called only on OS version 5.1 or later. The
            // inner & reads isWow64 after the call has set it, giving true only if the call
            // succeeds and reports WOW64.
            return (Environment.OSVersion.Version.Major > 5 ||
                    (Environment.OSVersion.Version.Major == 5 && Environment.OSVersion.Version.Minor >= 1)) &&
                   NativeMethods.IsWow64Process(process.Handle, out isWow64) & isWow64;
        }

        /// <summary>
        /// loads the images of all slides
        /// </summary>
        private void LoadData()
        {
            try
            {
                // The outer finally always resets the status (-1 values) and the busy state. The
                // inner catch reports scan errors, but the shapes gathered before the error are
                // still listed.
                Globals.BusyEvent(true);
                try
                {
                    txtAltText.Text = string.Empty;
                    lstData = ImagesListBox;
                    shapes.Clear();
                    // PowerPoint collections are 1-based, hence the loops from 1 to Count
                    // inclusive. Progress is reported as slide i of slideCount.
                    int slideCount = PowerPointConverter.PPWin.Presentation.Slides.Count;
                    for (int i = 1; i <= slideCount; i++)
                    {
                        Slide slide = null;
                        Globals.StatusEvent(i, slideCount, ResourceManager.GetString("MSG_LOADING_IMAGES"));
                        slide = PowerPointConverter.PPWin.Presentation.Slides[i];
                        int shapeCount = slide.Shapes.Count;
                        for (int j = 1; j <= shapeCount; j++)
                        {
                            Microsoft.Office.Interop.PowerPoint.Shape shape = slide.Shapes[j];
                            // Only shapes explicitly hidden (msoFalse) are skipped; the other
                            // tri-state values count as visible.
                            if (shape.Visible != Microsoft.Office.Core.MsoTriState.msoFalse)
                            {
                                PPUtility.ShapeInfo shapeInfo = new PPUtility.ShapeInfo(slide, shape, shape, null, ImagesListBox, -1);
                                // Shapes tagged Figure or Formula are kept unless they are
                                // WordArt. Shapes with any other tag are kept only if IsImage
                                // accepts them.
                                if (shapeInfo.PDFTag == "Figure" || shapeInfo.PDFTag == "Formula")
                                {
                                    if (PPUtility.GetWordArt(shape) == null)
                                        shapes.Add(shapeInfo);
                                }
                                else if (PPUtility.IsImage(shape))
                                {
                                    shapes.Add(shapeInfo);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    ErrorLogger.LogException(ex);
                    TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName,
                        MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                }

                // The flag stops LoadImagesToList's selection of the first item from running OCR
                // during the load.
                _updatingImageListView = true;
                LoadImagesToList();
                _updatingImageListView = false;

                if (ImagesListBox.Items.Count == 0)
                    ShowMessage(ResourceManager.GetString("MSG_NO_IMAGES_FOUND"));
                else
                    HideMessage();

                // SelectCurrentTask runs after the flag is cleared, so any selection change it
                // makes goes through the normal handler.
                SelectCurrentTask();
            }
            finally
            {
                Globals.StatusEvent(-1f, -1, null);
                Globals.BusyEvent(false);
            }
        }

        /// <summary>
        /// fills the list with the images that have no alternative text
        /// </summary>
        private void LoadImagesToList()
        {
            try
            {
                ImagesListBox.Items.Clear();
                foreach (PPUtility.ITaggableObject shape in shapes)
                {
                    // CheckArtifact runs on every shape before the empty-text test. Validated is
                    // reset on each shape, and a shape turned into an artifact is still listed
                    // when its alt text is empty.
                    CheckArtifact(shape);
                    // Null, empty or StringUtility-empty alt text qualifies. Items.Add returns the
                    // new index, which is kept in ListIndex.
                    if (shape.AlternativeText == "" || shape.AlternativeText == null || StringUtility.IsStringEmpty(shape.AlternativeText))
                        shape.ListIndex = ImagesListBox.Items.Add(shape);
                }
                if (ImagesListBox.Items.Count > 0)
                    ImagesListBox.SelectedItem = ImagesListBox.Items[0];
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName,
                    MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
            }
        }

        /// <summary>
        /// Marks a shape as an artifact when it has neither alternative nor actual text and is not
        /// a formula. An existing artifact flag is never cleared here.
        /// </summary>
        private static void CheckArtifact(PPUtility.ITaggableObject ishape)
        {
            ishape.Validated = false;
            if (!ishape.Artifact && string.IsNullOrWhiteSpace(ishape.AlternativeText) &&
                string.IsNullOrWhiteSpace(ishape.ActualText) && !ishape.IsFormula)
            {
                ishape.Artifact = true;
            }
        }

        /// <summary>
        /// reads the text of the image and sets it as its alternative text
        /// </summary>
        /// <param name="shpi">the image</param>
        /// <param name="officeFolder">folder that holds the recognition data</param>
        private void SetImageAltText(PPUtility.ShapeInfo shpi, string officeFolder)
        {
            // GetTempFileName creates an empty file, and the finally deletes it whether or not
            // recognition succeeds.
            string tempFile = Path.GetTempFileName();
            try
            {
                shpi.Select();
                // The shape reaches OCR only through the system clipboard: it is selected in
                // PowerPoint, copied, and read back as a bitmap. This replaces whatever the
                // clipboard held before.
                PowerPointConverter.PPWin.Selection.Copy();
                if (Clipboard.GetDataObject() != null)
                {
                    IDataObject dataObject = Clipboard.GetDataObject();
                    if (dataObject != null && dataObject.GetDataPresent(DataFormats.Bitmap))
                    {
                        // The clipboard image is copied into a new Bitmap and saved as a PNG to
                        // the temp file, which Tesseract then loads.
                        Bitmap bitmap = new Bitmap((System.Drawing.Image)dataObject.GetData(DataFormats.Bitmap, true));
                        bitmap.Save(tempFile, ImageFormat.Png);
                    }
                }

                // A new engine is created for each selection, using English data from the tessdata
                // folder under officeFolder. The using blocks dispose the engine, image and page
                // in reverse order.
                using (Tesseract.TesseractEngine engine = new Tesseract.TesseractEngine(officeFolder + "\\tessdata", "eng", Tesseract.EngineMode.Default))
                {
                    using (Tesseract.Pix image = Tesseract.Pix.LoadFromFile(tempFile))
                    {
                        using (Tesseract.Page page = engine.Process(image))
                        {
                            string text = page.GetText();
                            // A whitespace-only result changes nothing: the text box stays
                            // cleared, and the shape keeps its alt text and artifact flag.
                            if (!string.IsNullOrWhiteSpace(text))
                            {
                                txtAltText.Text = text;
                                shpi.AlternativeText = text;
                                // Recognised text clears the artifact flag that CheckArtifact may
                                // have set during loading.
                                shpi.Artifact = false;
                            }
                        }
                    }
                }
            }
            finally
            {
                if (File.Exists(tempFile))
                    File.Delete(tempFile);
            }

            try
            {
                // Removing and reinserting the same object at the same index makes the list box
                // show its updated text. The flag keeps SetSelected from re-entering the handler
                // and running OCR again, and the finally clears it even on error.
                _updatingImageListView = true;
                int index = ImagesListBox.SelectedIndex;
                ImagesListBox.Items.RemoveAt(index);
                ImagesListBox.Items.Insert(index, shpi);
                ImagesListBox.SetSelected(index, true);
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName,
                    MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
            }
            finally
            {
                _updatingImageListView = false;
            }
        }

        /// <summary>
        /// moves to the next element in the list
        /// needed to implement the Next Group Button in the main form
        /// </summary>
        /// <returns>true if a next element exists, false if currently No elements exists</returns>
        public override bool NextTask()
        {
            // Each SelectedIndex change fires the selection handler, so stepping runs OCR on the
            // newly selected image. Example: with four images and index 3 selected, it returns
            // false.
            if (ImagesListBox.Items.Count > 0)
            {
                if (ImagesListBox.SelectedItem == null)
                {
                    ImagesListBox.SelectedIndex = 0;
                    return true;
                }
                if (ImagesListBox.SelectedIndex < ImagesListBox.Items.Count - 1)
                {
                    ImagesListBox.SelectedIndex++;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// sets the previous element in the list
        /// needed to implement the Previous Group Button in the main form
        /// </summary>
        public override bool PreviousTask()
        {
            // An index of 0, or -1 when nothing is selected, returns false and leaves the
            // selection unchanged.
            if (ImagesListBox.SelectedIndex <= 0)
            {
                return false;
            }
            ImagesListBox.SelectedIndex--;
            return true;
        }

        /// <summary>
        /// retreives/sets the VerifierBrowseMode option
        /// </summary>
        public override VerifierBrowseMode BrowseMode
        {
            get
            {
                // This verifier's own settings class backs the property, with OnlyIfApplicable as
                // its default; the setter saves at once.
                return Properties.Settings.Default.BrowseMode;
            }
            set
            {
                Properties.Settings.Default.BrowseMode = value;
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// loads all settings and its infornation for this verifier
        /// </summary>
        public override void LoadSetting()
        {
            // Registers the setting for the property grid under the name "BrowseMode", which
            // GetSettingValue and SetSettingValue then use as the settings key.
            Settings.Properties.Add(new PropertySpec(ResourceManager.GetString("SETTING_BROWSE_MODE"),
                "BrowseMode", typeof(VerifierBrowseMode), ResourceManager.GetString("SETTING_CAT_NAV"),
                ResourceManager.GetString("SETTING_BROWS_MODE_DESC"), !Globals.IsProfessional));
        }

        /// <summary>
        /// returns a property value
        /// </summary>
        protected override void GetSettingValue(object sender, PropertySpecEventArgs e)
        {
            // The property grid reads the value straight from the settings by its registered name.
            e.Value = Properties.Settings.Default[e.Property.InternalName];
        }

        /// <summary>
        /// sets a property value
        /// </summary>
        protected override void SetSettingValue(object sender, PropertySpecEventArgs e)
        {
            // Each change from the grid is written and saved immediately, like the BrowseMode
            // setter.
            Properties.Settings.Default[e.Property.InternalName] = e.Value;
            Properties.Settings.Default.Save();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Four rows: a caption at 7%, the image list at 66%, a caption at 7%, and the read-only
        /// OCR text box at 20%. The form starts with Opacity 0.
        /// </summary>
        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.ImagesListBox = new System.Windows.Forms.ListBox();
            this.errorPanel = new System.Windows.Forms.TableLayoutPanel();
            this.label2 = new System.Windows.Forms.Label();
            this.txtAltText = new System.Windows.Forms.TextBox();
            this.errorPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label1.Location = new System.Drawing.Point(4, 0);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(667, 37);
            this.label1.TabIndex = 1;
            this.label1.Text = "Images in the document:";
            // 
            // ImagesListBox
            // 
            this.ImagesListBox.AccessibleName = "List of Images in Document";
            this.ImagesListBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.ImagesListBox.FormattingEnabled = true;
            this.ImagesListBox.ItemHeight = 16;
            this.ImagesListBox.Location = new System.Drawing.Point(4, 41);
            this.ImagesListBox.Margin = new System.Windows.Forms.Padding(4);
            this.ImagesListBox.Name = "ImagesListBox";
            this.ImagesListBox.Size = new System.Drawing.Size(667, 342);
            this.ImagesListBox.TabIndex = 2;
            this.ImagesListBox.SelectedIndexChanged += new System.EventHandler(this.ImagesListBox_SelectedIndexChanged);
            // 
            // errorPanel
            // 
            this.errorPanel.AutoScroll = true;
            this.errorPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.errorPanel.BackColor = System.Drawing.SystemColors.Window;
            this.errorPanel.ColumnCount = 1;
            this.errorPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.errorPanel.Controls.Add(this.ImagesListBox, 0, 1);
            this.errorPanel.Controls.Add(this.label1, 0, 0);
            this.errorPanel.Controls.Add(this.label2, 0, 2);
            this.errorPanel.Controls.Add(this.txtAltText, 0, 3);
            this.errorPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.errorPanel.Location = new System.Drawing.Point(0, 0);
            this.errorPanel.Margin = new System.Windows.Forms.Padding(4);
            this.errorPanel.Name = "errorPanel";
            this.errorPanel.RowCount = 4;
            this.errorPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 7F));
            this.errorPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 66F));
            this.errorPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 7F));
            this.errorPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.errorPanel.Size = new System.Drawing.Size(675, 531);
            this.errorPanel.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label2.Location = new System.Drawing.Point(4, 387);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(667, 37);
            this.label2.TabIndex = 3;
            this.label2.Text = "Text:";
            // 
            // txtAltText
            // 
            this.txtAltText.Dock = System.Windows.Forms.DockStyle.Fill;
            this.txtAltText.Location = new System.Drawing.Point(5, 429);
            this.txtAltText.Margin = new System.Windows.Forms.Padding(5, 5, 5, 0);
            this.txtAltText.Multiline = true;
            this.txtAltText.Name = "txtAltText";
            this.txtAltText.ReadOnly = true;
            this.txtAltText.Size = new System.Drawing.Size(665, 102);
            this.txtAltText.TabIndex = 4;
            // 
            // frmOCRImage
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(675, 531);
            this.Controls.Add(this.errorPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "frmOCRImage";
            this.Opacity = 0D;
            this.Text = "frmOCRImage";
            this.errorPanel.ResumeLayout(false);
            this.errorPanel.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
