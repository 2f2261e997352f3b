/*
 * Finds visible ActiveX form controls on the presentation's slides whose HelpText matches at least
 * one other control, and lists them in a list box so the user can step through and select each
 * one. LoadData fills the list from LoadDuplicateFormFields, which walks every slide and shape,
 * builds fields via LoadOCXField and then groups matches. Changing the list selection updates
 * CurrentTaskNo and selects the matching shape, while NextTask, PreviousTask and SelectCurrentTask
 * only move that selection. The browse mode is read from and saved to the shared Settings.Default
 * instance, which decides whether the panel counts as applicable.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GarsaNex.PAW.Common;
using Microsoft.Office.Interop.PowerPoint;
using GarsaNex.PAW.Converters.PowerPoint.Verifiers.DuplicateLabelsandHeadings.Properties;

namespace GarsaNex.PAW.Converters.PowerPoint.Verifiers.DuplicateLabelsandHeadings
{
    [Plugin(PluginType.Verifier)]
    public class frmDuplicateLabelsandHeadings : VerifierBase
    {
        private MathUtility.enMeasurementUnit _unit;
        private bool _reloadingAfterSelectError;

        public frmDuplicateLabelsandHeadings()
        {
            // The base part is initialized first, then this form's own controls.
            base.InitializeComponent();
            InitializeComponent();
        }


        #region VerifierBase Members

        /// <summary>
        /// Because the result comes from IsApplicable, activating in OnlyIfApplicable mode rescans
        /// the presentation as a side effect.
        /// </summary>
        public override bool Activate(bool reloadData)
        {
            Visible = true;

            return IsApplicable;
        }

        public override bool IsApplicable
        {
            get
            {
                // Without a PowerPoint window the verifier is never applicable, even when the
                // browse mode is Always.
                if (PowerPointConverter.PPWin == null)
                {
                    return false;
                }

                if (this.BrowseMode == VerifierBrowseMode.Always)
                {
                    return true;
                }
                if (this.BrowseMode == VerifierBrowseMode.Never)
                {
                    return false;
                }

                // In OnlyIfApplicable mode applicability depends on scanning, so the list is
                // reloaded before the count is checked.
                LoadData();

                if ((formsList != null) && formsList.Items.Count > 0)
                {
                    return true;
                }
                return false;
            }
        }
        

        public override void LoadData()
        {
            try
            {
                // Focus is saved before the list is rebuilt and restored in the finally block, so
                // it comes back even if loading throws.
                SaveFocus();
                formsList.Items.Clear();
                foreach (PPUtility.FormField f in LoadDuplicateFormFields())
                {
                    formsList.Items.Add(f);
                }

                if (formsList.Items.Count > 0)
                {
                    if (formsList.Items[0] != null)
                    {
                        // Setting the selection raises SelectedIndexChanged, which sets
                        // CurrentTaskNo to 0 and selects the first shape.
                        formsList.SelectedItem = formsList.Items[0];
                    }

                }

                Cursor.Current = Cursors.Default;
                // Clamps CurrentTaskNo to the new item count, or reapplies it as the selection.
                SelectCurrentTask();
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

        private List<PPUtility.FormField> LoadDuplicateFormFields()
        {
            // listTmp holds every recognized form field, and listRet holds only those sharing
            // HelpText with another.
            var listRet = new List<PPUtility.FormField>();
            var listTmp = new List<PPUtility.FormField>();
            var formFieldCount = 1;

            var numSlides = PowerPointConverter.PPWin.Presentation.Slides.Count;
            // PowerPoint collections are 1-based, so both loops run from 1 up to Count inclusive.
            for (var i = 1; i <= numSlides; ++i)
            {
                var slide = PowerPointConverter.PPWin.Presentation.Slides[i];
                var numShapes = slide.Shapes.Count;
                for (var j = 1; j <= numShapes; ++j)
                {
                    var shape = slide.Shapes[j];
                    // Hidden shapes are ignored so only visible controls are checked.
                    if (shape.Visible == Microsoft.Office.Core.MsoTriState.msoFalse)
                    {
                        continue;
                    }

                    if (PPUtility.IsFormLabel(shape))
                    {
                        // skip the "Form Label"
                        continue;
                    }

                    if (!PPUtility.IsFormField(shape))
                    {
                        continue;
                    }
                    
                    var formField = LoadOCXField(slide, shape);
                    if (formField != null)
                    {
                        listTmp.Add(formField);
                    }
                    
                    formFieldCount++;
                }
            }


            foreach (var formTmp in listTmp)
            {
                // A field already added as part of an earlier group is skipped, so each group
                // appears once.
                if (listRet.Contains(formTmp))
                {
                    continue;
                }

                // Collects every other field with the same HelpText. For fields A, B, C with
                // HelpText "x", "y", "x", A yields [C] and listRet becomes [A, C]. B yields
                // nothing, and C is skipped as already present, so the result is [A, C].
                var duplicatedFormFields = listTmp.Where(t => t != formTmp && t.HelpText==formTmp.HelpText).ToList();
                if (duplicatedFormFields==null || duplicatedFormFields.Count <= 0)
                {
                    continue;
                }

                // Each group is added as its first member followed by its matches, in slide and
                // shape order.
                listRet.Add(formTmp);
                listRet.AddRange(duplicatedFormFields);
            }

            return listRet;
        }

        protected PPUtility.FormField LoadOCXField(Slide slide, Shape field)
        {
            try
            {
                // Reading OLEFormat can throw for shapes that are not OLE objects, so any failure
                // here is treated as "not a form field".
                if (field == null || field.OLEFormat == null)
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }

            // The ProgID is lowercased so the prefix match ignores case, e.g. "Forms.TextBox.1"
            // becomes "forms.textbox.1" and matches.
            var sProg = field.OLEFormat.ProgID.ToLower();
            if (sProg.StartsWith("forms.textbox.") ||
               sProg.StartsWith("forms.checkbox.") ||
               sProg.StartsWith("forms.label.") ||
               sProg.StartsWith("forms.optionbutton.") ||
               sProg.StartsWith("forms.combobox.") ||
               sProg.StartsWith("forms.commandbutton.") ||
               sProg.StartsWith("forms.listbox.") ||
               sProg.StartsWith("forms.togglebutton."))
            {
                return new PPUtility.FormField(slide, field, formsList);
            }
            return null;
        }

        public override bool NextTask()
        {
            // With no selection the first item is chosen. Otherwise the selection advances until
            // the last item, where false is returned with no wrap-around.
            if (formsList.Items.Count > 0)
            {
                if (formsList.SelectedItem == null)
                {
                    formsList.SelectedIndex = 0;
                    return true;
                }
                if (formsList.SelectedIndex < formsList.Items.Count - 1)
                {
                    // Changing SelectedIndex raises SelectedIndexChanged, which selects the shape.
                    formsList.SelectedIndex++;
                    return true;
                }
            }
            return false;
        }

        public override bool PreviousTask()
        {
            // Returns false both when nothing is selected (-1) and at the first item.
            if (formsList.SelectedIndex <= 0)
            {
                return false;
            }

            formsList.SelectedIndex--;
            return true;
        }


        public override VerifierBrowseMode BrowseMode
        {
            get
            {
                return GarsaNex.PAW.Converters.PowerPoint.Verifiers.DuplicateLabelsandHeadings.Properties.Settings.Default.BrowseMode;
            }
            set
            {
                // Every assignment is saved right away, so the mode persists without a separate
                // save step.
                GarsaNex.PAW.Converters.PowerPoint.Verifiers.DuplicateLabelsandHeadings.Properties.Settings.Default.BrowseMode = value;
                GarsaNex.PAW.Converters.PowerPoint.Verifiers.DuplicateLabelsandHeadings.Properties.Settings.Default.Save();
            }
        }


        #endregion


        private void formsList_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                SaveFocus();
                // CurrentTaskNo mirrors the list index and becomes -1 when the selection is
                // cleared.
                CurrentTaskNo = formsList.SelectedIndex;
                var formField = formsList.SelectedItem as PPUtility.FormField;
                // The shape is only selected when the event comes with a sender.
                if (formField != null && sender != null)
                {
                    formField.Select();
                }
            }
            catch (Exception exc)
            {
                ErrorLogger.LogException(exc);
                // LoadData changes the selection and can re-enter this handler, so the flag allows
                // only one reload per failure and stops a reload loop.
                if (!_reloadingAfterSelectError)
                {
                    _reloadingAfterSelectError = true;
                    try
                    {
                        LoadData();
                    }
                    finally
                    {
                        // The flag is cleared in finally, so a failing reload does not block later
                        // recoveries.
                        _reloadingAfterSelectError = false;
                    }
                }
            }
            finally
            {
                RestoreFocus();
            }
        }


        #region VerifierBase Member

        protected override void SelectCurrentTask()
        {
            // The clamping branches only adjust CurrentTaskNo and return without changing the
            // selection.
            if (CurrentTaskNo < 0)
            {
                CurrentTaskNo = 0;
                return;
            }

            // With 3 items and CurrentTaskNo 5 it becomes 2. With an empty list and CurrentTaskNo
            // 0 it becomes -1.
            if (CurrentTaskNo >= formsList.Items.Count)
            {
                CurrentTaskNo = formsList.Items.Count - 1;
                return;
            }

            if (formsList.Items.Count > 0)
            {
                formsList.SelectedIndex = CurrentTaskNo;
            }
        }

        #endregion


        #region Custom settings    

        /// <summary>
        /// This method is called when the Settings form need to load the custom settings.
        /// The settings should be added to Settings list. e.g. Settings.Properties.Add(new PropertySpec("DisplayName", "PropertyName", PropertyType, "Category", "Description"))
        /// </summary>
        public override void LoadSetting()
        {
            //the following code will show the current verifier's Verifier Browse Mode setting on Settings page.
            this.Settings.Properties.Add(new PropertySpec(ResourceManager.GetString("SETTING_BROWSE_MODE"), "BrowseMode", typeof(VerifierBrowseMode), ResourceManager.GetString("SETTING_CAT_NAV"), ResourceManager.GetString("SETTING_BROWS_MODE_DESC"), !GarsaNex.PAW.Common.Globals.IsProfessional));

        }
        /// <summary>
        /// This handles when the Setting form needs to get the value of the setting
        /// </summary>
        protected override void GetSettingValue(object sender, PropertySpecEventArgs e)
        {
            //the following code will get the Browse mode for the current verifier from persistent storage
            e.Value = GarsaNex.PAW.Converters.PowerPoint.Verifiers.DuplicateLabelsandHeadings.Properties.Settings.Default[e.Property.InternalName];
        }
        /// <summary>
        /// This handles when the Setting form needs to set the value of the setting
        /// </summary>
        protected override void SetSettingValue(object sender, PropertySpecEventArgs e)
        {
            //the following code will set the Browse mode for the current verifier to persistent storage
            GarsaNex.PAW.Converters.PowerPoint.Verifiers.DuplicateLabelsandHeadings.Properties.Settings.Default[e.Property.InternalName] = e.Value;
            // Persists the value written by the Settings page immediately, as the BrowseMode
            // setter does.
            GarsaNex.PAW.Converters.PowerPoint.Verifiers.DuplicateLabelsandHeadings.Properties.Settings.Default.Save();
        }

        #endregion
        // Clean up any resources being used.
        protected override void Dispose(bool disposing)
        {
            // components is only disposed when it was created and disposal is explicit.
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
            this.errorPanel = new System.Windows.Forms.TableLayoutPanel();
            this.label2 = new System.Windows.Forms.Label();
            this.formsList = new System.Windows.Forms.ListBox();
            this.errorPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // errorPanel
            // 
            this.errorPanel.AutoScroll = true;
            this.errorPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.errorPanel.BackColor = System.Drawing.SystemColors.Window;
            this.errorPanel.ColumnCount = 1;
            this.errorPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.errorPanel.Controls.Add(this.label2, 0, 0);
            this.errorPanel.Controls.Add(this.formsList, 0, 1);
            this.errorPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.errorPanel.Location = new System.Drawing.Point(0, 0);
            this.errorPanel.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.errorPanel.Name = "errorPanel";
            this.errorPanel.RowCount = 2;
            this.errorPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 7F));
            this.errorPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.errorPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 8F));
            this.errorPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.errorPanel.Size = new System.Drawing.Size(675, 531);
            this.errorPanel.TabIndex = 0;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label2.Location = new System.Drawing.Point(4, 0);
            this.label2.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(667, 34);
            this.label2.TabIndex = 3;
            this.label2.Text = "Duplicate forms label in the document:";
            // 
            // formsList
            // 
            this.formsList.AccessibleName = "List of Forms Label in Document";
            this.formsList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.formsList.FormattingEnabled = true;
            this.formsList.ItemHeight = 16;
            this.formsList.Location = new System.Drawing.Point(4, 38);
            this.formsList.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.formsList.Name = "FormsListBox";
            this.formsList.Size = new System.Drawing.Size(667, 449);
            this.formsList.TabIndex = 2;
            this.formsList.SelectedIndexChanged += new System.EventHandler(this.formsList_SelectedIndexChanged);
            // 
            // frmDuplicateLabelsandHeadings
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(675, 531);
            this.Controls.Add(this.errorPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            this.Name = "frmDuplicateLabelsandHeadings";
            this.Opacity = 0D;
            this.Text = "DuplicateLabelsandHeadings";
            this.errorPanel.ResumeLayout(false);
            this.errorPanel.PerformLayout();
            this.ResumeLayout(false);

        }

        /// <summary>
        /// Stays null unless the designer adds components that need disposal.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        protected System.Windows.Forms.Label label2;
        private System.Windows.Forms.TableLayoutPanel errorPanel;
        private System.Windows.Forms.ListBox formsList;
        #endregion
    }
}
