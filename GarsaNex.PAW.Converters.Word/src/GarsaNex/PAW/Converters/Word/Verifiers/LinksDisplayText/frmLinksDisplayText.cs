/*
 * Shows the document's hyperlinks in a list box as a verifier step and keeps Word's selection on
 * the link chosen in the list. LoadData fills linksListBox from WordConverter.WDoc.Hyperlinks and
 * sets the inherited lstData to it; the navigation methods then move that list's selection, and
 * each move selects the matching link in Word. Whether the step stops depends on the saved browse
 * mode, a Word window being open, and, in modes other than AlwaysStop and AlwaysSkip, at least one
 * hyperlink existing.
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

namespace GarsaNex.PAW.Converters.Word.Verifiers.LinksDisplayText
{
    [Plugin(PluginType.Verifier)]
    public class frmLinksDisplayText : GarsaNex.PAW.Common.VerifierBase
    {
        private Label label1;
        private System.Windows.Forms.ListBox linksListBox;
        private TableLayoutPanel errorPanel;
        private System.ComponentModel.IContainer components = null;

        public frmLinksDisplayText()
        {
            base.InitializeComponent();
            InitializeComponent();
            
            // Records the document's FileUpdatedUUID at construction in the inherited
            // _originalUUID field.
            _originalUUID = WordConverter.FileUpdatedUUID;
        }

        /// <summary>
        /// Returns true whether the PossLinkText tag was already on or is set now. If an exception
        /// is thrown, including when si is null, it is logged, the list is reloaded, and false is
        /// returned.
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
        /// Stops at the first item that fails and returns false; an empty list counts as success.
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
            lstData = linksListBox;
            // Clearing first prevents duplicate entries when LoadData runs again.
            linksListBox.Items.Clear();
            foreach (Microsoft.Office.Interop.Word.Hyperlink link in WordConverter.WDoc.Hyperlinks)
            {
                HyperLinkInfo hli = new HyperLinkInfo(link, xCheckPoint, linksListBox);
                // The index from Items.Add is kept on the item; the first link gets 0.
                hli.listIndex = linksListBox.Items.Add(hli);
            }
        }

        public override bool Activate(bool reloadData)
        {
            this.Visible = true;

            // AlwaysStop skips loading inside IsApplicable, so the list is filled here before the
            // step is shown.
            if (BrowseMode == VerifierBrowseMode.AlwaysStop && WordConverter.WWin != null)
                LoadData();

            return IsApplicable;
        }


        public override bool IsApplicable
        {
            get
            {
                if (WordConverter.WWin == null)
                    return false;


                if (BrowseMode == VerifierBrowseMode.AlwaysStop)
                    return true;
                else if (BrowseMode == VerifierBrowseMode.AlwaysSkip)
                    return false;

                // Reading IsApplicable in other modes reloads the list as a side effect.
                LoadData();

                return (lstData != null && lstData.Items.Count > 0);
            }
        }

        /// <summary>
        /// Starts at item 0 when nothing is selected and otherwise moves forward by one. At the
        /// last item, for example index 4 of 5, it returns false without moving.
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
            // Covers both no selection (-1) and the first item (0).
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
                // The setter saves straight away so the mode persists.
                Properties.Settings.Default.Save();
            }

        }

        private void linksListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Returns early unless screen reader mode is on, leaving Word's selection untouched.
            if (Utilities.ScreenReaderMode == enYesNo.No)
                return;

            try
            {
                SaveFocus();

                // The current Word selection is collapsed to its start before the chosen link is
                // selected.
                object unit = Microsoft.Office.Interop.Word.WdCollapseDirection.wdCollapseStart;
                WordConverter.WordApp.Selection.Collapse(ref unit);

                HyperLinkInfo hf = (linksListBox.SelectedItem as HyperLinkInfo);
                hf.Select();
                // Keeps the base class's current task number equal to the list index.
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
            // "BrowseMode" is the key that GetSettingValue and SetSettingValue use to index this
            // plugin's settings, so it must match the settings property name.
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
            // Persisted immediately after each edit.
            Properties.Settings.Default.Save();
        }
        #region "Dispose and InitializeComponent"
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Lays out a two-row table with the heading label at 7% and the link list at 93%, hooks
        /// the list's SelectedIndexChanged handler, and sets the form to borderless and Opacity 0.
        /// </summary>
        private void InitializeComponent()
        {
            label1 = new Label();
            linksListBox = new ListBox();
            errorPanel = new TableLayoutPanel();
            errorPanel.SuspendLayout();
            SuspendLayout();
            label1.AutoSize = true;
            label1.Dock = DockStyle.Fill;
            label1.Location = new Point(3, 0);
            label1.Name = "label1";
            label1.Size = new Size(534, 29);
            label1.TabIndex = 1;
            label1.Text = "Links in the document:";
            linksListBox.AccessibleName = "List of Links in Document";
            linksListBox.Dock = DockStyle.Fill;
            linksListBox.FormattingEnabled = true;
            linksListBox.Location = new Point(3, 32);
            linksListBox.Name = "linksListBox";
            linksListBox.Size = new Size(534, 390);
            linksListBox.TabIndex = 2;
            linksListBox.SelectedIndexChanged += new EventHandler(linksListBox_SelectedIndexChanged);
            errorPanel.AutoScroll = true;
            errorPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            errorPanel.BackColor = SystemColors.Window;
            errorPanel.ColumnCount = 1;
            errorPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            errorPanel.Controls.Add(this.linksListBox, 0, 1);
            errorPanel.Controls.Add(this.label1, 0, 0);
            errorPanel.Dock = DockStyle.Fill;
            errorPanel.Location = new Point(0, 0);
            errorPanel.Name = "errorPanel";
            errorPanel.RowCount = 2;
            errorPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 7F));
            errorPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 93F));
            errorPanel.Size = new Size(540, 425);
            errorPanel.TabIndex = 0;
            AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            BackColor = System.Drawing.SystemColors.Window;
            ClientSize = new System.Drawing.Size(540, 425);
            Controls.Add(this.errorPanel);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            base.Name = "frmLinksDisplayText";
            Opacity = 0;
            Text = "frmAltTextInfo";
            errorPanel.ResumeLayout(false);
            errorPanel.PerformLayout();
            ResumeLayout(false);

        }


        #endregion
    }
}
