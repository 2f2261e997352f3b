/*
 * Lists the visible images, figures and formulas of the open PowerPoint presentation in a verifier
 * panel, so the user can step through them and judge their contrast. IsApplicable decides whether
 * the panel applies with a scan that stops at the first matching shape. LoadData walks every slide
 * into the shapes field, and LoadImagesToList then copies those objects into ImagesListBox,
 * marking shapes with blank text as artifacts. LoadData also points the base class's lstData at
 * that list box, so NextTask and PreviousTask move through the same entries. The browse mode
 * setting is kept in per-user Settings and saved on each change.
 */
using System;
using System.Drawing;
using GarsaNex.PAW.Common;
using Microsoft.Office.Interop.PowerPoint;
using System.Windows.Forms;
using static GarsaNex.PAW.Converters.PowerPoint.PPUtility;
using Microsoft.Office.Core;
using System.Collections.Generic;

namespace GarsaNex.PAW.Converters.PowerPoint.Verifiers.ImagePatterns
{
    [Plugin(PluginType.Verifier)]
    public class frmImageColor : VerifierBase
    {
        /// <summary>
        /// Holds the ShapeInfo objects collected by LoadData's scan, in slide-then-shape order;
        /// LoadImagesToList copies them into ImagesListBox in that same order.
        /// </summary>
        List<ITaggableObject> shapes = new List<ITaggableObject>();
        /// <summary>
        /// Set while LoadImagesToList fills the list, so the selection it makes does not run the
        /// body of ImagesListBox_SelectedIndexChanged.
        /// </summary>
        bool _updatingImageListView;

        System.ComponentModel.IContainer components;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ListBox ImagesListBox;
        private TableLayoutPanel errorPanel;
        protected TextBox lblQuestion;

        public frmImageColor() : base()
        {
            // The base form's controls are built before this form's own, because the base call
            // comes first.
            base.InitializeComponent();
            InitializeComponent();
        }

        private void ImagesListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A selection change only acts on the presentation in screen-reader mode; otherwise
            // this handler does nothing.
            if (Utilities.ScreenReaderMode == PropertiesForm.enYesNo.No)
                return;

            try
            {
                if (_updatingImageListView)
                    return;
                SaveFocus();
                (ImagesListBox.SelectedItem as ITaggableObject).Select();
                // The list index equals the position in shapes, because LoadImagesToList adds
                // items in that order.
                CurrentTaskNo = ImagesListBox.SelectedIndex;
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
            }
            finally
            {
                // Runs whether Select succeeds or throws.
                RestoreFocus();
            }
        }

        /// <summary>
        /// Marks a shape that is not an artifact as validated and returns true. If touching the
        /// object throws, the error is logged, the whole list is reloaded and false is returned.
        /// </summary>
        bool ValidateItem(ITaggableObject taggableObj)
        {
            try
            {
                if (!taggableObj.Validated && !taggableObj.Artifact)
                {
                    taggableObj.Validated = true;
                }
                return true;
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                LoadData();
            }
            return false;
        }

        bool ValidateAll()
        {
            // Stops at the first item that fails, so later items keep their earlier Validated
            // state. Once LoadData has run, lstData and ImagesListBox are the same list.
            for (int i = 0; i < lstData.Items.Count; i++)
            {
                if (!ValidateItem(ImagesListBox.Items[i] as ITaggableObject))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// The returned value comes from IsApplicable, which scans the presentation again even
        /// after a reload.
        /// </summary>
        public override bool Activate(bool reloadData)
        {
            Visible = true;
            if (reloadData)
                LoadData();
            return IsApplicable;
        }

        public override bool IsApplicable
        {
            get
            {
                // With no open presentation window there is nothing to check.
                if (PowerPointConverter.PPWin == null)
                    return false;

                // Always returns true before any scan, so the panel is always shown in
                // that mode.
                if (BrowseMode == VerifierBrowseMode.Always)
                    return true;
                
                if (BrowseMode == VerifierBrowseMode.Never)
                    return false;

                // Returns true at the first visible shape that is a non-WordArt Figure or Formula,
                // has a preset shape style, or is an image.
                try
                {
                    foreach (Slide slide1 in PowerPointConverter.PPWin.Presentation.Slides)
                    {
                        foreach (Shape shape in slide1.Shapes)
                        {
                            if (shape.Visible != MsoTriState.msoFalse)
                            {
                                ShapeInfo shapeInfo = new ShapeInfo(slide1, shape, shape, null, ImagesListBox, -1);
                                if (PPUtility.GetWordArt(shape) == null)
                                {
                                    if (shapeInfo.PDFTag == "Figure" || shapeInfo.PDFTag == "Formula")
                                    {
                                        return true;
                                    }
                                }

                                if (shape.ShapeStyle != MsoShapeStyleIndex.msoShapeStyleMixed && shape.ShapeStyle != MsoShapeStyleIndex.msoShapeStyleNotAPreset)
                                    return true;
                                if (PPUtility.IsImage(shape))
                                    return true;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // On a scan error the user is told, and the panel counts as not applicable.
                    ErrorLogger.LogException(ex);
                    TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                }

                return false;
            }
        }

        public override void LoadData()
        {
            try
            {
                Globals.BusyEvent(true);
                try
                {
                    // Points the base class's navigation list at this list box, so NextTask,
                    // PreviousTask and ValidateAll work on it.
                    lstData = ImagesListBox;
                    shapes.Clear();
                    int ctrl = 1;
                    // Slides and Shapes are 1-based collections, so both loops run from 1 through
                    // Count inclusive.
                    int count = PowerPointConverter.PPWin.Presentation.Slides.Count;
                    for (int slideIdx = 1; slideIdx <= count; slideIdx++)
                    {
                        Slide slide1 = null;
                        Globals.StatusEvent(slideIdx, count, ResourceManager.GetString("MSG_LOADING_IMAGES"));
                        slide1 = PowerPointConverter.PPWin.Presentation.Slides[slideIdx];
                        int maxItem = slide1.Shapes.Count;
                        for (int i = 1; i <= maxItem; i++)
                        {
                            Shape shape = slide1.Shapes[i];
                            if (shape.Visible != MsoTriState.msoFalse)
                            {
                                ShapeInfo shapeInfo = new ShapeInfo(slide1, shape, shape, null, ImagesListBox, -1);
                                // A Figure or Formula that is WordArt is skipped outright, because
                                // the else branch is not tried. For example, a WordArt shape
                                // tagged Figure never enters shapes, even if IsImage would accept
                                // it.
                                if (shapeInfo.PDFTag == "Figure" || shapeInfo.PDFTag == "Formula")
                                {
                                    if (PPUtility.GetWordArt(shape) == null)
                                    {
                                        shapes.Add(shapeInfo);
                                    }
                                }
                                else if (PPUtility.IsImage(shape))
                                {
                                    shapes.Add(shapeInfo);
                                }
                                ctrl++;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failed scan is logged and reported, but the list is still filled from
                    // whatever shapes were collected before the error.
                    ErrorLogger.LogException(ex);
                    TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                }

                _updatingImageListView = true;
                LoadImagesToList();
                _updatingImageListView = false;
                // An empty list shows the no-images message; otherwise any earlier message is
                // hidden.
                if (ImagesListBox.Items.Count == 0)
                {
                    ShowMessage(ResourceManager.GetString("MSG_NO_IMAGES_FOUND"));
                }
                else
                    HideMessage();

                SelectCurrentTask();

            }
            finally
            {
                // Clears progress and busy state even if an exception escapes the inner catch.
                Globals.StatusEvent(-1, -1, null);
                Globals.BusyEvent(false);
            }
        }

        private void LoadImagesToList()
        {
            try
            {
                ImagesListBox.Items.Clear();

                foreach (ITaggableObject ishape in shapes)
                {
                    // Each shape is checked again on every load, so Validated is reset whenever
                    // the list is rebuilt.
                    CheckArtifact(ishape);
                    // Add returns the new item's index, and each object keeps that index as
                    // ListIndex.
                    ishape.ListIndex = ImagesListBox.Items.Add(ishape);
                }
                if (ImagesListBox.Items.Count > 0)
                {
                    // Selecting the first entry raises SelectedIndexChanged, which is suppressed
                    // by the flag that LoadData sets.
                    ImagesListBox.SelectedItem = ImagesListBox.Items[0];
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
            }
        }
       
        private static void CheckArtifact(ITaggableObject ishape)
        {
            //look for images that need to be marked now
            ishape.Validated = false;
           
            // For example, an image with whitespace alt text and no actual text becomes an
            // artifact. One with alt text stays as it is, and a formula with both texts blank is
            // left unmarked.
            if (!ishape.Artifact && string.IsNullOrWhiteSpace(ishape.AlternativeText) && string.IsNullOrWhiteSpace(ishape.ActualText))
            {
                if (!ishape.IsFormula)
                    ishape.Artifact = true;
            }
        }

        public override bool NextTask()
        {
            // Returns false for an empty list or when the last item is already selected. With
            // nothing selected, it moves to the first item and returns true. With 3 items and
            // index 2 selected, it returns false.
            if (lstData.Items.Count > 0)
            {
                if (lstData.SelectedItem != null)
                {
                    if (lstData.SelectedIndex < (lstData.Items.Count - 1))
                    {
                        lstData.SelectedIndex++;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    lstData.SelectedIndex = 0;
                }
            }
            else
                return false;
            return true;
        }

        public override bool PreviousTask()
        {
            // Also returns false when nothing is selected, since SelectedIndex is then -1.
            if (lstData.SelectedIndex > 0)
            {
                lstData.SelectedIndex--;
            }
            else
            {
                return false;
            }
            return true;
        }

        // override _BrowseMode property to use our settings property
        public override VerifierBrowseMode BrowseMode
        {
            get
            {
                // Browse mode lives in this verifier's per-user settings, and the setter saves at
                // once so the choice persists.
                return Properties.Settings.Default.BrowseMode;
            }
            set
            {
                Properties.Settings.Default.BrowseMode = value;
                Properties.Settings.Default.Save();
            }
        }

        // add our settings to the main settings list
        public override void LoadSetting()
        {
            // The internal name "BrowseMode" has to match the settings key, because
            // GetSettingValue and SetSettingValue index Settings.Default by it.
            Settings.Properties.Add(new Common.PropertySpec(ResourceManager.GetString("SETTING_BROWSE_MODE"), "BrowseMode", typeof(VerifierBrowseMode),
                ResourceManager.GetString("SETTING_CAT_NAV"), ResourceManager.GetString("SETTING_BROWS_MODE_DESC"), !Globals.IsProfessional));
        }

        protected override void GetSettingValue(object sender, Common.PropertySpecEventArgs e)
        {
            // Reads the setting whose key equals the property's internal name.
            e.Value = Properties.Settings.Default[e.Property.InternalName];
        }

        protected override void SetSettingValue(object sender, Common.PropertySpecEventArgs e)
        {
            Properties.Settings.Default[e.Property.InternalName] = e.Value;
            // Each edit is saved straight away.
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            label1 = new System.Windows.Forms.Label();
            ImagesListBox = new System.Windows.Forms.ListBox();
            errorPanel = new TableLayoutPanel();
            lblQuestion = new TextBox();
            errorPanel.SuspendLayout();
            SuspendLayout();
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Dock = DockStyle.Fill;
            label1.Location = new System.Drawing.Point(4, 0);
            label1.Margin = new Padding(4, 0, 4, 0);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(667, 34);
            label1.TabIndex = 1;
            label1.Text = "Non-text content in the document:";
            // 
            // ImagesListBox
            // 
            ImagesListBox.AccessibleName = "List of Images in Document";
            ImagesListBox.Dock = DockStyle.Fill;

            ImagesListBox.FormattingEnabled = true;
            ImagesListBox.ItemHeight = 16;
            ImagesListBox.Location = new System.Drawing.Point(4, 38);
            ImagesListBox.Margin = new Padding(4, 4, 4, 4);
            ImagesListBox.Name = "ImagesListBox";
            ImagesListBox.Size = new System.Drawing.Size(667, 449);
            ImagesListBox.TabIndex = 2;
            ImagesListBox.SelectedIndexChanged += new System.EventHandler(this.ImagesListBox_SelectedIndexChanged);

            //
            // errorPanel
            //
            errorPanel.AutoScroll = true;
            errorPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            errorPanel.BackColor = System.Drawing.SystemColors.Window;
            errorPanel.ColumnCount = 1;
            errorPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            errorPanel.Controls.Add(ImagesListBox, 0, 1);
            errorPanel.Controls.Add(label1, 0, 0);
            errorPanel.Controls.Add(lblQuestion, 0, 2);
            errorPanel.Dock = DockStyle.Fill;
            errorPanel.Location = new System.Drawing.Point(0, 0);
            errorPanel.Margin = new Padding(4, 4, 4, 4);
            errorPanel.Name = "errorPanel";
            errorPanel.RowCount = 3;
            errorPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 7F));
            errorPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 93F));
            errorPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 8F));
            errorPanel.Size = new System.Drawing.Size(675, 531);
            errorPanel.TabIndex = 0;

            //
            //lblQuestion
            //
            lblQuestion.Dock = DockStyle.Fill;
            lblQuestion.Location = new System.Drawing.Point(5, 496);
            lblQuestion.Margin = new Padding(5, 5, 5, 0);
            lblQuestion.Multiline = true;
            lblQuestion.Name = "lblQuestion";
            lblQuestion.ReadOnly = true;
            lblQuestion.Size = new System.Drawing.Size(665, 35);
            lblQuestion.TabIndex = 4;
            lblQuestion.Text = "Do the user interface components and graphical objects meet the minimum contrast ratio of 3:1 against the background?";
        
            // 
            // frmImageColor
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            AutoScaleMode = AutoScaleMode.Dpi;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            BackColor = System.Drawing.SystemColors.Window;
            ClientSize = new System.Drawing.Size(675, 531);
            Controls.Add(errorPanel);
            FormBorderStyle = FormBorderStyle.None;
            Margin = new Padding(4, 4, 4, 4);
            Name = "frmImageColor";
            Opacity = 0D;
            this.Text = "frmImageColor";
            errorPanel.ResumeLayout(false);
            errorPanel.PerformLayout();
            ResumeLayout(false);

        }

        #endregion

    }
}
