/*
 * Lists the hyperlinks in the open PowerPoint window whose addresses occur more than once, and
 * lets the user step through them. LoadData and IsApplicable run the same query over
 * HyperLinkInfo.GetHyperLinks(false): links are grouped by hyperLink.Address, and only groups with
 * two or more members count. Activate decides from the persisted BrowseMode setting whether the
 * verifier is shown, and may reload the list first. Picking an entry, either directly or through
 * NextTask and PreviousTask changing SelectedIndex, selects that hyperlink in the document and
 * records its index in CurrentTaskNo.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using GarsaNex.PAW.Common;

namespace GarsaNex.PAW.Converters.PowerPoint.Verifiers.NavigationLinks
{
    [Plugin(PluginType.Verifier)]
    public class frmNavigationLinksInfo : VerifierBase
    {
        private System.ComponentModel.IContainer components;
        protected TableLayoutPanel tableLayoutPanel2;
        private TextBox rtbMessage;
        private ListBox lstHyperlinks;

        /// <summary>
        /// base.InitializeComponent is called explicitly first. Then this class's private
        /// InitializeComponent builds the list and message controls.
        /// </summary>
        public frmNavigationLinksInfo()
        {
            base.InitializeComponent();
            InitializeComponent();
        }

        /// <summary>
        /// loads the list of hyperlink objects that point to the same location
        /// </summary>
        public override void LoadData()
        {
            // BusyEvent(true) is paired with the finally below, so the busy state is cleared even
            // when reading the hyperlinks throws.
            try
            {
                Globals.BusyEvent(true);
                // Clearing first means a reload replaces the earlier results instead of appending
                // to them.
                lstHyperlinks.Items.Clear();
               
                // Links are grouped by exact Address, and a group is kept only with two or more
                // links. Example: links to A, B and A give one group A with two entries, and B is
                // dropped.
                var repetitive =  from l in HyperLinkInfo.GetHyperLinks(false)
                     group l by l.hyperLink.Address into g
                     where g.Count()>1
                     select g;

                // The query is deferred, so Count() here and the foreach below each enumerate it
                // again, calling GetHyperLinks and regrouping each time.
                if(repetitive.Count()>0)
                {
                    // Members of a group are added one after another, so links that share an
                    // address sit next to each other in the list.
                    foreach(var r in repetitive)
                        foreach ( var l in r.ToList())
                                lstHyperlinks.Items.Add(l);
                    
                    HideMessage();
                }
                else
                {
                    // With no duplicates the list stays empty and the resource message is shown
                    // instead.
                    ShowMessage( ResourceManager.GetString("MSG_NO_REPEATIVE_LINK"));

                }

            }
            finally
            {
                Globals.BusyEvent(false);
            }
        }

        /// <summary>
        /// activates the form
        /// </summary>
        /// <param name="reloadData">weither to reload the data or not</param>
        public override bool Activate(bool reloadData)
        {
            this.Visible = true;
            // Never returns false before any loading; Always returns true even when no
            // repeated links were found.
            if (this.BrowseMode == VerifierBrowseMode.Never)
                return false;

            // With reloadData false the list from the previous load is kept, so the final count
            // reflects that earlier result.
            if (reloadData)
            {
                LoadData();
            }

            if (this.BrowseMode == VerifierBrowseMode.Always)
                return true;

            // In the remaining mode the verifier is shown only when at least one duplicated link
            // was listed.
            return lstHyperlinks.Items.Count > 0;
        }
        /// <summary>
        /// retreives/sets the VerifierBrowseMode option
        /// </summary>
        public override VerifierBrowseMode BrowseMode
        {
            get
            {
                return Properties.Settings.Default.BrowseMode;
            }
            set
            {
                // Saving on every assignment persists the chosen mode without a separate save
                // step.
                Properties.Settings.Default.BrowseMode = value;
                Properties.Settings.Default.Save();
            }
        }
        /// <summary>
        /// checks if the verifier is applicable for this file
        /// </summary>
        public override bool IsApplicable
        {
            get
            {
                // Without an open PowerPoint window there is nothing to check, whatever BrowseMode
                // says.
                if (PowerPointConverter.PPWin == null )
                    return false;

                if (this.BrowseMode == VerifierBrowseMode.Always)
                    return true;
                else if (this.BrowseMode == VerifierBrowseMode.Never)
                    return false;

                // _exist records whether the presentation has any hyperlink at all. It is only set
                // when BrowseMode is neither Always nor Never.
                var links = HyperLinkInfo.GetHyperLinks(false);
                _exist = links.Count>0;
                return (from l in  links
                        group l by l.hyperLink.Address into g
                        where g.Count()>1
                        select g).Count()>0;
            }
        }
        /// <summary>
        /// loads all settings and its infornation for this verifier
        /// </summary>
        public override void LoadSetting()
        {
            // loads verifier's setting in the to be shown prop grid
            Settings.Properties.Add(new PropertySpec(ResourceManager.GetString("SETTING_BROWSE_MODE"),
                "BrowseMode", typeof(VerifierBrowseMode), ResourceManager.GetString("SETTING_CAT_NAV"),
                ResourceManager.GetString("SETTING_BROWS_MODE_DESC"), !Globals.IsProfessional));
        }
        /// <summary>
        /// returns a property value
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="e">event argument</param>
        protected override void GetSettingValue(object sender, PropertySpecEventArgs e)
        {
            // InternalName is the name registered in LoadSetting ("BrowseMode"), so the property
            // grid reads the same setting as the BrowseMode property.
            e.Value = Properties.Settings.Default[e.Property.InternalName];
        }
        /// <summary>
        /// sets a property value
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="e">event argument</param>
        protected override void SetSettingValue(object sender, PropertySpecEventArgs e)
        {
            // Writing through the indexer and saving at once mirrors the BrowseMode setter.
            Properties.Settings.Default[e.Property.InternalName] = e.Value;
            Properties.Settings.Default.Save();
        }
        /// <summary>
        /// selects the element in the document when it selected in the list
        /// </summary>
        /// <param name="sender">sender of the event</param>
        /// <param name="e">event arguments</param>
        private void lstHyperlinks_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // SaveFocus and RestoreFocus bracket the document selection, and the finally
                // restores focus even if selecting throws. When no item is selected, the null from
                // the cast throws, and the catch only logs it.
                SaveFocus();
                (lstHyperlinks.SelectedItem as HyperLinkInfo).Select();
                CurrentTaskNo = lstHyperlinks.SelectedIndex;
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
        /// <summary>
        /// moves to the next element in the list
        /// needed to implement the Next Group Button in the main form
        /// </summary>
        /// <returns>true if a next element exists, false if currently No grid elements exists</returns>
        public override bool NextTask()
        {
            // With nothing selected, the first entry is chosen; otherwise the selection advances
            // until the last entry. Example: with three items and index 2 selected, it returns
            // false and leaves the selection as it is. Each SelectedIndex change fires the
            // selection handler.
            if (lstHyperlinks.Items.Count > 0)
            {
                if (lstHyperlinks.SelectedItem == null)
                {
                    lstHyperlinks.SelectedIndex =0;
                    return true;
                }
                if (lstHyperlinks.SelectedIndex < lstHyperlinks.Items.Count - 1)
                {
                    lstHyperlinks.SelectedIndex++;
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// sets the previous element in the list
        /// needed to implement the Previous Group Button in the main form
        /// </summary>
        /// <returns></returns>
        public override bool PreviousTask()
        {
            // An index of 0, or -1 when nothing is selected, cannot move back, so false is
            // returned.
            if (lstHyperlinks.SelectedIndex <= 0)
            {
                return false;
            }
            lstHyperlinks.SelectedIndex--;
            return true;
        }

        /// <summary>
        /// The list fills row 0 at 100 percent, and the read-only message box gets a fixed 50-pixel
        /// row 1 below it.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
            this.rtbMessage = new System.Windows.Forms.TextBox();
            this.lstHyperlinks = new System.Windows.Forms.ListBox();
            this.tableLayoutPanel2.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel2
            // 
            this.tableLayoutPanel2.AutoScroll = true;
            this.tableLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel2.BackColor = System.Drawing.SystemColors.Window;
            this.tableLayoutPanel2.ColumnCount = 1;
            this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.Controls.Add(this.lstHyperlinks, 0, 0);
            this.tableLayoutPanel2.Controls.Add(this.rtbMessage, 0, 1);
            this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel2.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
            this.tableLayoutPanel2.Name = "tableLayoutPanel2";
            this.tableLayoutPanel2.RowCount = 2;
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 50F));
            this.tableLayoutPanel2.Size = new System.Drawing.Size(444, 349);
            this.tableLayoutPanel2.TabIndex = 0;
            // 
            // rtbMessage
            // 
            this.rtbMessage.Dock = System.Windows.Forms.DockStyle.Fill;
            this.rtbMessage.Location = new System.Drawing.Point(3, 302);
            this.rtbMessage.Multiline = true;
            this.rtbMessage.Name = "rtbMessage";
            this.rtbMessage.ReadOnly = true;
            this.rtbMessage.Size = new System.Drawing.Size(438, 44);
            this.rtbMessage.TabIndex = 2;
            this.rtbMessage.Text = "This document contains multiple hyperlinks pointing to the same location.\nPlease make sure that a method has been provided in this document to skip repetitive links if any.";
            // 
            // lstHyperlinks
            // 
            this.lstHyperlinks.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstHyperlinks.FormattingEnabled = true;
            this.lstHyperlinks.Location = new System.Drawing.Point(3, 3);
            this.lstHyperlinks.Name = "lstHyperlinks";
            this.lstHyperlinks.Size = new System.Drawing.Size(438, 293);
            this.lstHyperlinks.TabIndex = 1;
            this.lstHyperlinks.SelectedIndexChanged += new System.EventHandler(this.lstHyperlinks_SelectedIndexChanged);
            // 
            // frmNavigationLinksInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(444, 349);
            this.Controls.Add(this.tableLayoutPanel2);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmNavigationLinksInfo";
            this.tableLayoutPanel2.ResumeLayout(false);
            this.tableLayoutPanel2.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
