/*
 * Lists the visible form controls found on the slides of the open PowerPoint presentation in a
 * list box, so the user can step through them one at a time. LoadData walks slides and then shapes
 * in order and passes each form field to LoadOCXField, which wraps it in a FormField and records
 * its list position. Choosing an item selects the matching shape through FormField.Select, with a
 * flag that stops the selection handler from re-entering itself. The BrowseMode setting decides
 * whether the verifier is offered, and it is saved for the user on every change.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Office.Core;
using GarsaNex.PAW.Common;
using Tesseract;

namespace GarsaNex.PAW.Converters.PowerPoint.Verifiers.FormSize
{
    [PluginAttribute(PluginType.Verifier)]
    public class frmFormSize : VerifierBase
    {
        /// <summary>
        /// Set while the selection handler runs, so any SelectedIndexChanged raised during that
        /// time returns at once instead of re-entering it.
        /// </summary>
        bool _updatingFormControlsList;
        private System.ComponentModel.IContainer components;
        #region Constructor(s)
        public frmFormSize()
        {
            base.InitializeComponent();
            InitializeComponent();
        }
        #endregion

        #region Private Methods
        protected void LoadOCXField(Microsoft.Office.Interop.PowerPoint.Slide slide,
                Microsoft.Office.Interop.PowerPoint.Shape field)
        {
            // If reading OLEFormat throws, the shape is skipped as though it had no OLE format.
            try
            {
                if (field == null || field.OLEFormat == null)
                    return;
            }
            catch
            {
                return;
            }
            // Lowercasing makes the prefix checks case-insensitive; for example "Forms.TextBox.1"
            // becomes "forms.textbox.1" and matches the first prefix.
            string progID = field.OLEFormat.ProgID.ToLower();
            // Only these eight control kinds are kept, and any other OLE object returns without
            // adding an item.
            if (!progID.StartsWith("forms.textbox.")
                    && !progID.StartsWith("forms.checkbox.")
                    && !progID.StartsWith("forms.label.")
                    && !progID.StartsWith("forms.optionbutton.")
                    && !progID.StartsWith("forms.combobox.")
                    && !progID.StartsWith("forms.commandbutton.")
                    && !progID.StartsWith("forms.listbox.")
                    && !progID.StartsWith("forms.togglebutton."))
                return;
            PPUtility.FormField formField = new PPUtility.FormField(slide, field, lstFromControls);
            // Items.Add returns the new item's index, which the field keeps as its own position;
            // the third control found gets ListIndex 2.
            formField.ListIndex = lstFromControls.Items.Add(formField);
        }
        #endregion
        #region VerifierBase Overrides
        public override void LoadData()
        {
            try
            {
                // The busy state set here is cleared in finally, so it is reset even when the scan
                // throws.
                Globals.BusyEvent(true);
                lstData = lstFromControls;
                // Clearing first makes each reload rebuild the list instead of appending
                // duplicates.
                lstFromControls.Items.Clear();
                int count = 1;
                Microsoft.Office.Interop.PowerPoint.Slides slides = PowerPointConverter.PPWin.Presentation.Slides;
                // PowerPoint collections are 1-based, so both loops run from 1 through Count
                // inclusive.
                for (int i = 1; i <= slides.Count; i++)
                {
                    Microsoft.Office.Interop.PowerPoint.Slide slide = slides[i];
                    Microsoft.Office.Interop.PowerPoint.Shapes shapes = slide.Shapes;
                    for (int j = 1; j <= shapes.Count; j++)
                    {
                        Microsoft.Office.Interop.PowerPoint.Shape shape = shapes[j];
                        if (shape.Visible == MsoTriState.msoFalse)
                            continue;
                        if (PPUtility.IsFormLabel(shape)) //explicitly ignore labels
                            continue;
                        if (PPUtility.IsFormField(shape))
                        {
                            LoadOCXField(slide, shape);
                            count++;
                            continue;
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Items added before the failure stay in the list, and the user sees only a
                // generic error message.
                ErrorLogger.LogException(e);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"),
                        ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
            }
            finally
            {
                Globals.BusyEvent(false);
            }
            // This runs after finally, so the message and first selection reflect whatever was
            // loaded, even after an error.
            if (lstFromControls.Items.Count == 0)
                ShowMessage(ResourceManager.GetString("MSG_NO_FORM_FIELDS_FOUND"));
            else
                HideMessage();
            // Setting the selection raises SelectedIndexChanged, which selects the first control's
            // shape in the presentation.
            if (lstFromControls.Items.Count > 0 && lstFromControls.Items[0] != null)
                lstFromControls.SelectedItem = lstFromControls.Items[0];
            //now select the default text inside the first one
            SelectCurrentTask();
        }

        private bool ValidateItem(PPUtility.FormField fi)
        {
            return true;
        }

        private bool ValidateAll()
        {
            // Stops at the first item that fails validation; an empty list counts as valid.
            for (int i = 0; i < lstFromControls.Items.Count; i++)
            {
                if (!ValidateItem((lstFromControls.Items[i] as PPUtility.FormField)))
                    return false;
            }

            return true;
        }

        public override bool CanDeactivate
        {
            get 
            {
                return true;
            }
        }
        public override bool Deactivate()
        {
            // Deactivating only hides the form, so the list and its selection remain for the next
            // Activate.
            Visible = false;
            return true;
        }
        public override bool NextTask()
        {
            // An empty list returns false. With no selection it moves to the first item; otherwise
            // it advances until the last item, so with 5 items at index 4 it returns false.
            if (lstFromControls.Items.Count > 0)
            {
                if (lstFromControls.SelectedItem == null)
                {
                    lstFromControls.SelectedIndex = 0;
                    return true;
                }
                if (lstFromControls.SelectedIndex < lstFromControls.Items.Count - 1)
                {
                    lstFromControls.SelectedIndex++;
                    return true;
                }
            }
            return false;
        }
        public override bool PreviousTask()
        {
            // Returns false at index 0 and also when nothing is selected (index -1).
            if (lstFromControls.SelectedIndex > 0)
            {
                lstFromControls.SelectedIndex--;
                return true;
            }
            return false;
        }
        public override bool Activate(bool reloadData)
        {
            Visible = true;
            // The reload happens before the mode check, so the list is filled even when Never
            // makes this return false.
            if (reloadData)
                LoadData();
            if (BrowseMode == VerifierBrowseMode.Never)
                return false;
            if (BrowseMode == VerifierBrowseMode.Always)
                return true;
            // OnlyIfApplicable and any other mode answer true only when at least one control was
            // listed.
            return (lstFromControls.Items.Count > 0);
        }
        public override VerifierBrowseMode BrowseMode
        {
            get { return Properties.Settings.Default.BrowseMode; }
            set
            {
                // Saving right away persists the user-scoped value without waiting for shutdown.
                Properties.Settings.Default.BrowseMode = value;
                Properties.Settings.Default.Save();
            }
        }
        public override bool IsApplicable
        {
            get
            {
                // Always and Never decide without scanning; otherwise the scan returns true at the
                // first visible form field. Labels are not excluded here, unlike LoadData.
                if (PowerPointConverter.PPWin == null)
                    return false;
                if (BrowseMode == VerifierBrowseMode.Always)
                    return true;
                if (BrowseMode == VerifierBrowseMode.Never)
                    return false;
                try
                {
                    int slideCount = PowerPointConverter.PPWin.Presentation.Slides.Count;
                    for (int i = 1; i <= slideCount; i++)
                    {
                        Microsoft.Office.Interop.PowerPoint.Slide slide = PowerPointConverter.PPWin.Presentation.Slides[i];
                        // Progress is reported per slide, as slide i of slideCount.
                        Globals.StatusEvent(i, slideCount, ResourceManager.GetString("MSG_LOADING_FORM_FIELDS"));
                        Microsoft.Office.Interop.PowerPoint.Shapes shapes = slide.Shapes;
                        for (int j = 1; j <= shapes.Count; j++)
                        {
                            Microsoft.Office.Interop.PowerPoint.Shape shape = shapes[j];
                            if (shape.Visible == MsoTriState.msoFalse)
                                continue;
                            if (PPUtility.IsFormField(shape))
                                return true;
                        }
                    }
                }
                finally
                {
                    // Runs on an early true return, on false and on an exception, so the status
                    // and busy state are always reset.
                    Globals.StatusEvent(-1, -1, null);
                    Globals.BusyEvent(false);
                }
                return false;
            }
        }
        public override void LoadSetting()
        {
            // The internal name "BrowseMode" is the key that GetSettingValue and SetSettingValue
            // use to index Properties.Settings.Default.
            Settings.Properties.Add(new PropertySpec(ResourceManager.GetString("SETTING_BROWSE_MODE"),
                "BrowseMode", typeof(VerifierBrowseMode), ResourceManager.GetString("SETTING_CAT_NAV"),
                ResourceManager.GetString("SETTING_BROWS_MODE_DESC"), !Globals.IsProfessional));
        }
        protected override void GetSettingValue(object sender, PropertySpecEventArgs e)
        {
            // Values are looked up by InternalName, so each registered PropertySpec must name an
            // existing property of Settings.
            e.Value = Properties.Settings.Default[e.Property.InternalName];
        }
        protected override void SetSettingValue(object sender, PropertySpecEventArgs e)
        {
            Properties.Settings.Default[e.Property.InternalName] = e.Value;
            Properties.Settings.Default.Save();
        }
        #endregion

        #region cmb.. Events

        public void lstFromControls_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_updatingFormControlsList)
                return;
            _updatingFormControlsList = true;
            PPUtility.FormField field = null;
            try
            {
                SaveFocus();

                // The task number follows the list index and is -1 when nothing is selected.
                CurrentTaskNo = lstFromControls.SelectedIndex;

                field = lstFromControls.SelectedItem as PPUtility.FormField;
                if (field != null)
                    field.Select();
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                // The reload runs while the flag is still set, so the first-item selection made by
                // LoadData does not re-enter this handler.
                LoadData();
            }
            finally
            {
                // Focus is restored and the flag is cleared in finally, even after a failed
                // selection.
                RestoreFocus();
                _updatingFormControlsList = false;
            }
        }
        #endregion cmb.. Events

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lstFromControls = new System.Windows.Forms.ListBox();
            this.lblQuestion = new System.Windows.Forms.TextBox();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.AutoScroll = true;
            this.tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel1.BackColor = System.Drawing.SystemColors.Window;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.Controls.Add(this.lstFromControls, 0, 0);
            this.tableLayoutPanel1.Controls.Add(this.lblQuestion, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(4);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 85F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 15F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(675, 531);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // lstFromControls
            // 
            this.lstFromControls.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lstFromControls.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstFromControls.FormattingEnabled = true;
            this.lstFromControls.ItemHeight = 16;
            this.lstFromControls.Location = new System.Drawing.Point(4, 6);
            this.lstFromControls.Margin = new System.Windows.Forms.Padding(4,6,4,4);
            this.lstFromControls.MinimumSize = new System.Drawing.Size(24, 24);
            this.lstFromControls.Name = "lstFromControls";
            this.lstFromControls.Size = new System.Drawing.Size(667, 441);
            this.lstFromControls.TabIndex = 0;
            this.lstFromControls.SelectedIndexChanged += new System.EventHandler(
                this.lstFromControls_SelectedIndexChanged);
            this.lblQuestion.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblQuestion.Location = new System.Drawing.Point(0, 452);
            this.lblQuestion.Margin = new System.Windows.Forms.Padding(0, 1, 0, 0);
            this.lblQuestion.Multiline = true;
            this.lblQuestion.Name = "lblQuestion";
            this.lblQuestion.ReadOnly = true;
            this.lblQuestion.Size = new System.Drawing.Size(675, 79);
            this.lblQuestion.TabIndex = 4;
            this.lblQuestion.Text = "Ensure all interactive targets are at least 24*24 CSS pixels in size";
            // 
            // frmFormSize
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(675, 531);
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.Name = "frmFormSize";
            this.Opacity = 0D;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "frmAltTextInfo";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

        protected System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        /// <summary>
        /// Holds one FormField per listed control, in slide-then-shape order.
        /// </summary>
        protected System.Windows.Forms.ListBox lstFromControls;
        /// <summary>
        /// Read-only multiline box that shows the rule text under the list.
        /// </summary>
        protected System.Windows.Forms.TextBox lblQuestion;
    }

}
