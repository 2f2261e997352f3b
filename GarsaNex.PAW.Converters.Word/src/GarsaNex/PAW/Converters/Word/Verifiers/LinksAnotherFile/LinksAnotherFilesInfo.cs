/*
 * Presents a verifier step that lists the Word document's hyperlinks in a list box and lets the
 * user step through them, selecting each one in Word as the list selection moves. LoadData
 * rebuilds the list from WordConverter.WDoc.Hyperlinks and points the inherited lstData at it, so
 * NextTask, PreviousTask and ValidateAll work on whatever LoadData last filled. Activate and
 * IsApplicable use the stored browse mode and whether a Word window exists to decide whether the
 * step stops. In any mode other than AlwaysStop or AlwaysSkip, such as the OnlyIfApplicable
 * default, it stops only if at least one hyperlink is found.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Data;
using System.Drawing;
using System.Linq;


using System.Windows.Forms;
using Microsoft.Office.Interop.Word;

using GarsaNex.PAW.Common;
using static GarsaNex.PAW.Common.PropertiesForm;
using GarsaNex.PAW.Converters.Word.CommonClasses;

namespace GarsaNex.PAW.Converters.Word.Verifiers.LinksAnotherFile
{
    [Plugin(PluginType.Verifier)]
    public class LinksAnotherFilesInfo : GarsaNex.PAW.Common.VerifierBase
    {
        private Label label1;
        private System.Windows.Forms.ListBox linksListBox;
        private TableLayoutPanel errorPanel;
        protected System.Windows.Forms.TextBox lblQuestion;
        private System.ComponentModel.IContainer components = null;

        public LinksAnotherFilesInfo()
        {
            // The base setup runs first; linksListBox exists only after the second call, so
            // nothing may load data before construction ends.
            base.InitializeComponent();
            InitializeComponent();
            
        }

        /// <summary>
        /// Sets the PossLinkText meta tag on the item's hyperlink unless it is already on,
        /// returning true in both cases. If reading or setting the tag throws, the exception is
        /// logged, the list is rebuilt through LoadData, and the method returns false.
        /// </summary>
        bool ValidateItem(HyperLinkInfo si)
        {
            try
            {
                if (si.HyperLink.IsMetaAttOn(System.Xml.enMetaTags.PossLinkText))
                    return true;
                si.HyperLink.SetMetaAttOn(System.Xml.enMetaTags.PossLinkText);

                return true;
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                LoadData();
            }

            return false;
        }

        /// <summary>
        /// Tags items in list order and returns false at the first failure, so later items are not
        /// tagged in that pass; an empty list returns true.
        /// </summary>
        bool ValidateAll()
        {
            for (int i = 0; i < lstData.Items.Count; i++)
            {
                if (!ValidateItem(lstData.Items[i] as HyperLinkInfo))
                    return false;
            }

            return true;
        }
        /// <summary>Lists every hyperlink of the document, in document order.</summary>
        public override void LoadData()
        {
            // Assigning the inherited lstData here ties the navigation methods to this list box.
            lstData = linksListBox;
            // Clearing first keeps repeated loads from duplicating entries.
            linksListBox.Items.Clear();
            foreach (Microsoft.Office.Interop.Word.Hyperlink link in WordConverter.WDoc.Hyperlinks)
            {
                HyperLinkInfo hli = new HyperLinkInfo(link, xCheckPoint, linksListBox);
                // Items.Add returns the zero-based position, so the third hyperlink stores 2 in
                // listIndex.
                hli.listIndex = linksListBox.Items.Add(hli);
            }
        }

        public override bool Activate(bool reloadData)
        {
            this.Visible = true;

            // IsApplicable returns true in AlwaysStop mode without reading the document, so the
            // list is filled here instead.
            if (BrowseMode == VerifierBrowseMode.AlwaysStop && WordConverter.WWin != null)
                LoadData();

            return IsApplicable;
        }


        public override bool IsApplicable
        {
            get
            {
                // No Word window means the step is not applicable, even in AlwaysStop mode.
                if (WordConverter.WWin == null)
                    return false;


                if (BrowseMode == VerifierBrowseMode.AlwaysStop)
                    return true;
                else if (BrowseMode == VerifierBrowseMode.AlwaysSkip)
                    return false;

                // Any other mode rebuilds the list, so reading this property replaces the list
                // items.
                LoadData();

                return (lstData != null && lstData.Items.Count > 0);
            }
        }

        /// <summary>
        /// Selects the first item when nothing is selected, otherwise advances by one. With three
        /// items and index 2 selected, it returns false and the selection stays put; an empty list
        /// also returns false. Each index change raises linksListBox_SelectedIndexChanged.
        /// </summary>
        public override bool NextTask()
        {
            if (lstData.Items.Count > 0)
            {
                if (lstData.SelectedItem == null)
                {
                    lstData.SelectedIndex = 0;
                    return true;
                }

                if (lstData.SelectedIndex < lstData.Items.Count - 1)
                {
                    lstData.SelectedIndex++;
                    return true;
                }
            }

            return false;
        }


        public override bool PreviousTask()
        {
            // SelectedIndex is -1 when nothing is selected, so both that case and the first item
            // return false.
            if (lstData.SelectedIndex <= 0)
                return false;

            lstData.SelectedIndex--;

            return true;
        }


        public override VerifierBrowseMode BrowseMode
        {
            get
            {
                return Properties.Settings.Default.BrowseMode;
            }
            set
            {
                Properties.Settings.Default.BrowseMode = value;
                // Saving in the setter keeps the user-scoped mode across sessions.
                Properties.Settings.Default.Save();
            }

        }

        private void linksListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // The Word selection only follows the list when screen reader mode is not No.
            if (Utilities.ScreenReaderMode == enYesNo.No)
                return;

            try
            {
                // SaveFocus here is paired with RestoreFocus in finally, so focus is restored even
                // when a Word call throws.
                SaveFocus();

                object unit = Microsoft.Office.Interop.Word.WdCollapseDirection.wdCollapseStart;
                WordConverter.WordApp.Selection.Collapse(ref unit);

                HyperLinkInfo hf = (linksListBox.SelectedItem as HyperLinkInfo);
                hf.Select();
                // CurrentTaskNo mirrors the list position of the link just selected.
                CurrentTaskNo = this.linksListBox.SelectedIndex;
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
        public override void LoadSetting()
        {
            // The internal name "BrowseMode" must match the settings property, because
            // GetSettingValue and SetSettingValue index Settings.Default by InternalName.
            base.Settings.Properties.Add(new PropertySpec(GarsaNex.PAW.Common.ResourceManager.GetString("SETTING_BROWSE_MODE"), "BrowseMode",
                                                          typeof(VerifierBrowseMode), GarsaNex.PAW.Common.ResourceManager.GetString("SETTING_CAT_NAV"),
                                                          GarsaNex.PAW.Common.ResourceManager.GetString("SETTING_BROWS_MODE_DESC"), !Globals.IsProfessional));
        }
        protected override void GetSettingValue(object sender, PropertySpecEventArgs e)
        {
            e.Value = Properties.Settings.Default[e.Property.InternalName];
        }
        protected override void SetSettingValue(object sender, PropertySpecEventArgs e)
        {
            Properties.Settings.Default[e.Property.InternalName] = e.Value;
            // Saved at once, like the BrowseMode setter.
            Properties.Settings.Default.Save();
        }
        #region "Dispose and InitializeComponent"
        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Builds a three-row table holding the heading label, the link list, and a read-only
        /// multiline text box with a question, and wires the list's SelectedIndexChanged to its
        /// handler. The form has no border and starts at Opacity 0.
        /// </summary>
        private void InitializeComponent()
        {
            label1 = new Label();
            linksListBox = new ListBox();
            errorPanel = new TableLayoutPanel();
            lblQuestion = new System.Windows.Forms.TextBox();
            errorPanel.SuspendLayout();
            SuspendLayout();
            label1.AutoSize = true;
            label1.Dock = DockStyle.Fill;
            label1.Location = new Point(4, 0);
            label1.Margin = new Padding(4, 0, 4, 0);
            label1.Name = "label1";
            label1.Size = new Size(667, 34);
            label1.TabIndex = 1;
            label1.Text = "Links in the document:";
            linksListBox.AccessibleName = "List of Links in Document";
            linksListBox.Dock = DockStyle.Fill;
            linksListBox.FormattingEnabled = true;
            linksListBox.ItemHeight = 16;
            linksListBox.Location = new Point(4, 38);
            linksListBox.Margin = new Padding(4, 4, 4, 4);
            linksListBox.Name = "linksListBox";
            linksListBox.Size = new Size(667, 449);
            linksListBox.TabIndex = 2;
            linksListBox.SelectedIndexChanged += new EventHandler(linksListBox_SelectedIndexChanged);
            errorPanel.AutoScroll = true;
            errorPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            errorPanel.BackColor = SystemColors.Window;
            errorPanel.ColumnCount = 1;
            errorPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            errorPanel.Controls.Add(this.linksListBox, 0, 1);
            errorPanel.Controls.Add(this.label1, 0, 0);
            errorPanel.Controls.Add(this.lblQuestion, 0, 2);
            errorPanel.Dock = DockStyle.Fill;
            errorPanel.Location = new Point(0, 0);
            errorPanel.Margin = new Padding(4, 4, 4, 4);
            errorPanel.Name = "errorPanel";
            errorPanel.RowCount = 3;
            errorPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(SizeType.Percent, 7F));
            errorPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(SizeType.Percent, 93F));
            errorPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(SizeType.Percent, 8F));
            errorPanel.Size = new Size(675, 531);
            errorPanel.TabIndex = 0;
            // 
            // lblQuestion
            // 
            this.lblQuestion.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblQuestion.Location = new System.Drawing.Point(5, 496);
            this.lblQuestion.Margin = new System.Windows.Forms.Padding(5, 5, 5, 0);
            this.lblQuestion.Multiline = true;
            this.lblQuestion.Name = "lblQuestion";
            this.lblQuestion.ReadOnly = true;
            this.lblQuestion.Size = new System.Drawing.Size(665, 35);
            this.lblQuestion.TabIndex = 4;
            this.lblQuestion.Text = "Are you sure it links or embed another file?";
            AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            AutoSizeMode = AutoSizeMode.GrowAndShrink;
            BackColor = SystemColors.Window;
            ClientSize = new Size(675, 531);
            Controls.Add(this.errorPanel);
            FormBorderStyle = FormBorderStyle.None;
            Margin = new Padding(4, 4, 4, 4);
            base.Name = "LinksAnotherFilesInfo";
            Opacity = 0;
            Text = "LinksAnotherFilesInfo";
            errorPanel.ResumeLayout(false);
            errorPanel.PerformLayout();
            ResumeLayout(false);
        }
        #endregion
    }
}
