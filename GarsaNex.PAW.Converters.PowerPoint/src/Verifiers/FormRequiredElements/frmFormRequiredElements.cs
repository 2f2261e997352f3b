/*
 * Lists the ActiveX form controls found on the slides of the open PowerPoint presentation and lets
 * the user edit each control's help text, maximum text length, action, submit settings and size
 * before moving on. LoadData fills the WinForms list with PPUtility.FormField items. Selecting an
 * item runs lstFromControls_SelectedIndexChanged, which copies that field into the hosted WPF
 * panel. The panel's change handlers write edits back to the selected field and call
 * UpdateFormField. The shared flag _updatingFormControlsList stops those handlers from firing
 * while the panel is filled in code. Navigation and deactivation are blocked by ValidateItem until
 * every field has help text and each Submit action has a submit type.
 */
using Microsoft.Office.Interop.PowerPoint;
using GarsaNex.PAW.Common;
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using PP = Microsoft.Office.Interop.PowerPoint;

namespace GarsaNex.PAW.Converters.PowerPoint.Verifiers.FormRequiredElements
{
    #region frmFormRequiredElements Class
    /// <summary>
    /// Verifier: FormRequiredElements
    /// </summary>
    [Plugin(PluginType.Verifier)]
    public class frmFormRequiredElements : VerifierBase
    {

        #region Private Members
        #endregion Private Members


        #region Constructors & Destructor
        /// <summary>
        /// Verifier for enforcing form rules.
        /// This class only displays the actual verification Controls.
        /// </summary>
        public frmFormRequiredElements()
        {
            // The base layout is built first; after that, only one of the two layouts below is
            // added, depending on the edition.
            base.InitializeComponent();
            if (Globals.IsProfessional)
            {
                // The WPF handlers can only be attached after InitializeComponent has created
                // _wpfElectronicFormsInfo, so these lines must stay after that call.
                this.InitializeComponent();
                // Maximum length is committed on LostFocus rather than on every keystroke. A
                // half-typed number is therefore not parsed early, and the help-text suffix is not
                // rewritten once per character.
                this._wpfElectronicFormsInfo.tbMaxTextLength.LostFocus += this.tbMaxTextLength_TextChanged;
                this._wpfElectronicFormsInfo.tbURL.TextChanged += this.tbURL_TextChanged;
                this._wpfElectronicFormsInfo.txtHelpText.TextChanged += this.txtHelpText_TextChanged;
                this._wpfElectronicFormsInfo.comboBoxAction.SelectionChanged += this.comboBoxAction_SelectedIndexChanged;
                this._wpfElectronicFormsInfo.comboBoxSubmitType.SelectionChanged += this.comboBoxSubmitType_SelectedIndexChanged;
                this._wpfElectronicFormsInfo.comboBoxUnit.SelectionChanged += this.comboBoxUnit_SelectedIndexChanged;
                this._wpfElectronicFormsInfo.buttonJScript.Click += this.buttonJScript_Click;
                // Enter in the help text box is intercepted so it adds a line break instead of
                // reaching other key handling.
                this._wpfElectronicFormsInfo.txtHelpText.PreviewKeyDown += this.PreviewKeyDown;

                // Size and unit start disabled. The selection handler enables them only for shapes
                // that are not OLE control objects.
                this._wpfElectronicFormsInfo.tbHeight.IsEnabled = false;
                this._wpfElectronicFormsInfo.tbWidth.IsEnabled = false;
                this._wpfElectronicFormsInfo.comboBoxUnit.IsEnabled = false;
               
            }
            else
            {
                // The older layout has a label, the list and a hidden button, but no WPF details
                // panel.
                this.InitializeComponentoLD();
            }
        }

        
        #endregion Constructors & Destructor

        #region Events

        /// <summary>
        /// Converts the selected field's stored height and width from its previous unit to the
        /// newly chosen one and shows the results in the size boxes.
        /// </summary>
        public void comboBoxUnit_SelectedIndexChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            // Skips the change while the panel is being filled from a field, so the unit shown
            // there is not treated as a user edit.
            if (this._updatingFormControlsList)
            {
                return;
            }

            try
            {
                if (this.lstFromControls.SelectedItem == null)
                {
                    return;
                }

                PPUtility.FormField field = this.lstFromControls.SelectedItem as PPUtility.FormField;
                string Unit = field.Unit;
                // The chosen item's content is used as a unit name. Enum.Parse below needs it to
                // match a MathUtility.enMeasurementUnit member name, otherwise it throws into the
                // inner catch.
                string Selected = ((System.Windows.Controls.ComboBoxItem)this._wpfElectronicFormsInfo.comboBoxUnit.SelectedItem).Content.ToString();
                try
                {
                    // The old unit is saved in Unit before the new one is assigned, so the
                    // comparison below converts only on a real change of unit.
                    field.Unit = Selected;
                    if (Unit != field.Unit)
                    {
                        float Height = field.Height;
                        float Width = field.Width;
                        // Height and width both go from the old unit to the new one through
                        // MathUtility.ConvertUnits, with each unit name parsed into the enum.
                        Height = MathUtility.ConvertUnits(Height, (MathUtility.enMeasurementUnit)Enum.Parse(typeof(MathUtility.enMeasurementUnit), Unit), (MathUtility.enMeasurementUnit)Enum.Parse(typeof(MathUtility.enMeasurementUnit), field.Unit));
                        Width = MathUtility.ConvertUnits(Width, (MathUtility.enMeasurementUnit)Enum.Parse(typeof(MathUtility.enMeasurementUnit), Unit), (MathUtility.enMeasurementUnit)Enum.Parse(typeof(MathUtility.enMeasurementUnit), field.Unit));
                        // The box shows the value rounded to two decimals, but the field keeps the
                        // unrounded value. For example, 1.23456 is displayed as 1.23 while 1.23456
                        // is stored, so repeated unit switches do not build up rounding in the
                        // stored size.
                        this._wpfElectronicFormsInfo.tbHeight.Text = Math.Round(Height, 2).ToString();
                        field.Height = Height;
                        this._wpfElectronicFormsInfo.tbWidth.Text = Math.Round(Width, 2).ToString();
                        field.Width = Width;
                    }
                }
                catch (Exception)
                {
                    // Any parse or conversion failure is reported as invalid numeric input, and
                    // focus is sent to a cleared height box.
                    TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_INVALID_NUMERIC_INPUT"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this._wpfElectronicFormsInfo.tbHeight.Text = "";
                    this._wpfElectronicFormsInfo.tbHeight.Focus();
                    return;
                }
            }
            catch (Exception ex)
            {
                // Unexpected failures outside the conversion block are logged and shown as a minor
                // error.
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                this._wpfElectronicFormsInfo.tbHeight.Text = "";
                this._wpfElectronicFormsInfo.tbHeight.Focus();
            }
          
        }


        /// <summary>
        /// Handles Enter in the help text box by adding Environment.NewLine at the end of the text,
        /// not at the caret, then moving the caret to the end.
        /// </summary>
        private void PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Return)
            {
                System.Windows.Controls.TextBox c = sender as System.Windows.Controls.TextBox;
                // For example, with text "abcd" and the caret after "ab", Enter gives "abcd" plus
                // a line break, with the caret after the break.
                c.Text = c.Text + System.Environment.NewLine;
                c.SelectionStart = c.Text.Length;
                // Marking the key handled keeps the TextBox from processing Enter itself after
                // this insertion.
                e.Handled = true;
            }

        }

        #endregion Events


        #region Protected Methods
        /// <summary>
        /// Here we look for and load Ocx fields.
        /// </summary>
        protected void LoadOCXField(Slide slide, Shape field)
        {
            // Reading OLEFormat on a shape that is not an OLE object can throw a COM exception.
            // The catch treats such a shape as not a form field.
            try
            {
                if (field == null || field.OLEFormat == null)
                {
                    return;
                }
            }
            catch
            {
                return;
            }

            // The ProgID is lowercased so the prefix tests ignore case. For example,
            // "Forms.TextBox.1" becomes "forms.textbox.1" and passes.
            string sProgID = field.OLEFormat.ProgID.ToLower();
            // Only the eight Microsoft Forms control kinds listed here are loaded; any other OLE
            // object is ignored.
            if (!sProgID.StartsWith("forms.textbox.") &&
                !sProgID.StartsWith("forms.checkbox.") &&
                !sProgID.StartsWith("forms.label.") &&
                !sProgID.StartsWith("forms.optionbutton.") &&
                !sProgID.StartsWith("forms.combobox.") &&
                !sProgID.StartsWith("forms.commandbutton.") &&
                !sProgID.StartsWith("forms.listbox.") &&
                !sProgID.StartsWith("forms.togglebutton."))
            {
                return;
            }

            // Create a new pptFormField
            PPUtility.FormField ff = new PPUtility.FormField(slide, field, this.lstFromControls);
            // Items.Add returns the new item's position, which is stored so validation can
            // reselect this field later. UpdateFormField reinserts items at the same position, so
            // the index stays valid.
            ff.ListIndex = this.lstFromControls.Items.Add(ff);

        }

       

        #endregion Protected Methods

        #region Public Methods

        /// <summary>
        /// Load the item Into the Task List.
        /// </summary>
        /// 
        public override void LoadData()
        {
            // Rebuilds the list from every slide. A failure part way through keeps the fields
            // already added and reports a minor error.
            try
            {
                Globals.BusyEvent(true);
                // lstData is pointed at this list so that SelectCurrentTask, which works on
                // lstData, acts on the form fields.
                lstData = this.lstFromControls;
                // Start the times at the beginning of the task list.
                this.lstFromControls.Items.Clear();
                int LoopDepth = 1;
                foreach (Slide oSlide in PowerPointConverter.PPWin.Presentation.Slides)
                {
                    foreach (Shape pptTextBox in oSlide.Shapes)
                    {

                        // Hidden shapes, form labels and shapes PPUtility does not treat as form
                        // fields are skipped. LoadOCXField then filters again by ProgID.
                        if ((pptTextBox.Visible != Microsoft.Office.Core.MsoTriState.msoFalse) &&
                            (!PPUtility.IsFormLabel(pptTextBox)) &&
                            (PPUtility.IsFormField(pptTextBox)))
                        {
                            this.LoadOCXField(oSlide, pptTextBox);
                            LoopDepth++;

                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                this._wpfElectronicFormsInfo.txtHelpText.Focus();
            }
            finally
            {
                // The busy indicator is cleared in finally, so it turns off even when loading
                // fails.
                Globals.BusyEvent(false);
            }

            // An empty list shows a no-fields message in place of the editor; otherwise the
            // message is hidden.
            if (this.lstFromControls.Items.Count == 0)
            {
                this.ShowMessage(ResourceManager.GetString("MSG_NO_FORM_FIELDS_FOUND"));
            }
            else
            {
                this.HideMessage();
            }

            if (this.lstFromControls.Items.Count > 0 &&
                this.lstFromControls.Items[0] != null)
            {
                // Selecting the first item raises SelectedIndexChanged, which fills the panel and
                // sets CurrentTaskNo to 0.
                this.lstFromControls.SelectedItem = this.lstFromControls.Items[0];
            }

            // SelectCurrentTask keeps CurrentTaskNo within the list's bounds and reselects it, so
            // the list ends up on a valid item whenever it has any.
            this.SelectCurrentTask();
        }

        /// <summary>
        /// Checks to ensure the right selections are made.
        /// </summary>
        /// <returns></returns>
        private bool ValidateItem(PPUtility.FormField fi)
        {
            // Make Sure Title is set.
            if (this._wpfElectronicFormsInfo.txtHelpText == null)
            {
                // Without a help text box there is nothing to check, so the field counts as valid.
                return true;
            }

            if (fi.HelpText == null || fi.HelpText == "")
            {
                // Setting SelectedIndex raises the selection handler, which reloads this field
                // into the panel before the error is shown.
                this.lstFromControls.SelectedIndex = fi.ListIndex;
                // Focus is saved and restored around fi.Select so that highlighting the shape in
                // PowerPoint does not leave focus outside this form.
                SaveFocus();
                fi.Select();
                RestoreFocus();

                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_NO_HELP_TEXT"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                this._wpfElectronicFormsInfo.txtHelpText.Focus();
                // Returning false stops ValidateAll at the first field without help text, so the
                // user sees one message at a time.
                return false;
            }
            
            // if action type is Submit, make sure submit type has value
            if (fi.ActionType != null && fi.ActionType.Trim().Equals("Submit") &&
                (fi.SubmitType == null || fi.SubmitType.Trim() == string.Empty))
            {
                // A field whose trimmed action is exactly "Submit" needs a non-blank submit type.
                // Only the list selection is moved here, and the shape is not highlighted.
                this.lstFromControls.SelectedIndex = fi.ListIndex;

                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_NO_SUBMIT_TYPE"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                this._wpfElectronicFormsInfo.comboBoxSubmitType.Focus();
                return false;

            }   

            return true;
        }

        /// <summary>
        /// Checks fields in list order and stops at the first invalid one. That field is left
        /// selected with its error shown.
        /// </summary>
        private bool ValidateAll()
        {
            for (int i = 0; i < this.lstFromControls.Items.Count; i++)
            {
                if (!ValidateItem(this.lstFromControls.Items[i] as PPUtility.FormField))
                {
                    return false;
                }
            }
            return true;
        }

        public override bool CanDeactivate
        {
            get
            {
                // While the verifier is being reset, validation is skipped so the reset is never
                // blocked by incomplete fields.
                if (this.Resetting)
                {
                    return true;
                }

                return this.ValidateAll();
            }
        }

        /// <summary>
        /// Hides the form only when it is resetting or every field validates. Returning false
        /// leaves the form visible on the failing field.
        /// </summary>
        public override bool Deactivate()
        {
            if (this.Resetting)
            {
                this.Visible = false;
                return true;
            }

            if (this.ValidateAll())
            {
                this.Visible = false;
                return true;
            }

            return false;
        }

        public override bool NextTask()
        {
            // An invalid current field returns true without moving the selection, and ValidateItem
            // has already shown the error and set focus.
            if ((this.lstFromControls.SelectedIndex >= 0) && !this.ValidateItem(this.lstFromControls.SelectedItem as PPUtility.FormField))
            {
                // The selected Item isn't valid.
                return true;
            }

            if (this.lstFromControls.Items.Count > 0)
            {
                // Uses the panel's displayed action and submit type rather than the field's stored
                // values. It returns false when Submit is shown with no submit type.
                if (this._wpfElectronicFormsInfo.comboBoxAction.Text == "Submit" && this._wpfElectronicFormsInfo.comboBoxSubmitType.Text == string.Empty)
                {
                    TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_NO_SUBMIT_TYPE"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    this._wpfElectronicFormsInfo.comboBoxSubmitType.Focus();
                    return false;
                }
                
                // With nothing selected, Next goes to the first field and returns true.
                if (this.lstFromControls.SelectedItem == null)
                {
                    this.lstFromControls.SelectedIndex = 0;
                    if (this._wpfElectronicFormsInfo.txtHelpText != null)
                    {
                        this._wpfElectronicFormsInfo.txtHelpText.Focus();
                    }

                    return true;
                }

                // Advances one field while not on the last. For example, with three items, index 1
                // moves to 2 and returns true, but index 2 falls through and returns false.
                if (this.lstFromControls.SelectedIndex < this.lstFromControls.Items.Count - 1)
                {
                    this.lstFromControls.SelectedIndex++;
                    if (this._wpfElectronicFormsInfo.txtHelpText != null)
                    {
                        this._wpfElectronicFormsInfo.txtHelpText.Focus();
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Moves back one field without validating. It returns false at index 0 and when nothing is
        /// selected (index -1).
        /// </summary>
        public override bool PreviousTask()
        {
            if (this.lstFromControls.SelectedIndex > 0)
            {
                this.lstFromControls.SelectedIndex--;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Always shows the form, and reloads first when asked, so the count checked below reflects
        /// the current presentation. The return value then follows BrowseMode: Never gives false,
        /// Always gives true, and otherwise it is true only when at least one field was found.
        /// </summary>
        public override bool Activate(bool reloadData)
        {
            this.Visible = true;
            if (reloadData)
            {
                this.LoadData();
            }

            if (this.BrowseMode == VerifierBrowseMode.Never)
            {
                return false;
            }

            if (this.BrowseMode == VerifierBrowseMode.Always)
            {
                return true;
            }

            // Verifier is set for If Applicable
            return this.lstFromControls.Items.Count > 0;
        }

        /// <summary>
        /// Browse Modes - this is only used to show/hide settings.
        /// </summary>
        public override VerifierBrowseMode BrowseMode
        {
            // The browse mode is kept in this plugin's own settings.
            get
            {
                return Properties.Settings.Default.BrowseMode;
            }
            set
            {
                Properties.Settings.Default.BrowseMode = value;
                // Each change is saved at once, so the mode survives a restart without a separate
                // save step.
                Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Is the Verification applicable to the presentation in PPWin.
        /// </summary>
        public override bool IsApplicable
        {
            // Applicability is false without a PowerPoint window. Otherwise Always and Never
            // decide directly, before any slide is scanned.
            get
            {
                if (PowerPointConverter.PPWin == null)
                {
                    return false;
                }

                // Custom Applicability
                if (this.BrowseMode == VerifierBrowseMode.Always)
                {
                    return true;
                }

                if (this.BrowseMode == VerifierBrowseMode.Never)
                {
                    return false;
                }

                // Scans slides until the first visible shape that PPUtility treats as a form
                // field. This test does not exclude labels or check ProgIDs as LoadData does.
                try
                {
                    foreach (Slide oSlide in PowerPointConverter.PPWin.Presentation.Slides)
                    {
                        // Progress is reported per slide as the slide index against the slide
                        // count, for example 2 of 5.
                        Globals.StatusEvent((float)oSlide.SlideIndex, PowerPointConverter.PPWin.Presentation.Slides.Count, ResourceManager.GetString("MSG_LOADING_FORM_FIELDS"));
                        foreach (Shape oShape in oSlide.Shapes)
                        {
                            if ((oShape.Visible != Microsoft.Office.Core.MsoTriState.msoFalse) &&
                                PPUtility.IsFormField(oShape))
                            {
                                return true;
                            }
                        }
                    }
                }
                finally
                {
                    // The status and busy indicators are reset in finally, so they are cleared
                    // even when the scan returns early after a match.
                    Globals.StatusEvent(-1f, -1, null);
                    Globals.BusyEvent(false);
                }

                return false;
            }
        }

        public override void LoadSetting()
        {
            // Registers the browse-mode setting under the internal name "BrowseMode".
            // GetSettingValue and SetSettingValue use that name as the key into
            // Properties.Settings.Default, so the two must match.
            Settings.Properties.Add(new PropertySpec(ResourceManager.GetString("SETTING_BROWSE_MODE"), "BrowseMode", typeof(VerifierBrowseMode), ResourceManager.GetString("SETTING_CAT_NAV"), ResourceManager.GetString("SETTING_BROWS_MODE_DESC"), !Globals.IsProfessional));
        }

        /// <summary>
        /// Get Setting value from plugin
        /// </summary>
        protected override void GetSettingValue(object sender, PropertySpecEventArgs e)
        {
            // Reads the value by the property's internal name. For example, "BrowseMode" maps to
            // Settings.Default["BrowseMode"].
            e.Value = Properties.Settings.Default[e.Property.InternalName];
        }

        /// <summary>
        /// Save Setting Value to the plugin
        /// </summary>
        protected override void SetSettingValue(object sender, PropertySpecEventArgs e)
        {
            // Writes and saves at once, so property-grid edits persist immediately.
            Properties.Settings.Default[e.Property.InternalName] = e.Value;
            Properties.Settings.Default.Save();
        }
        #endregion Public Methods
        
        /// <summary>
        /// Re-entrancy guard shared by the selection handler, UpdateFormField and every panel
        /// handler except the help-text one. While it is true, panel changes are not written back
        /// to the field and the list is not refilled.
        /// </summary>
        private bool _updatingFormControlsList;
        
        /// <summary>
        /// Copies the selected field into the panel and enables only the controls that apply to its
        /// control kind. It also highlights the field's shape in PowerPoint.
        /// </summary>
        public void lstFromControls_SelectedIndexChanged(object sender, EventArgs e)
        {
            // This stops nested runs caused by changes made in code, such as the remove and
            // reinsert in UpdateFormField or the reload in this method's catch.
            if (this._updatingFormControlsList)
            {
                return;
            }
            this._updatingFormControlsList = true;

            PPUtility.FormField ff = null;

            try
            {
                this.SaveFocus();
                // Keeping CurrentTaskNo in step with the list lets SelectCurrentTask return to the
                // same field after a reload.
                this.CurrentTaskNo = this.lstFromControls.SelectedIndex;
                ff = this.lstFromControls.SelectedItem as PPUtility.FormField;

                // The size boxes are cleared first, so they stay blank when no field is selected.
                this._wpfElectronicFormsInfo.tbHeight.Text = string.Empty;
                this._wpfElectronicFormsInfo.tbWidth.Text= string.Empty;
                this._wpfElectronicFormsInfo.comboBoxUnit.Text = string.Empty;
                if (ff != null && this._wpfElectronicFormsInfo.tbMaxTextLength != null)
                {
                    if (ff.shape != null)
                    {
                        // The shape type is compared by enum name. For OLE control objects, size
                        // and unit stay read-only; other shapes can be resized here.
                        if (ff.shape.Type.ToString()== "msoOLEControlObject")
                        {
                            this._wpfElectronicFormsInfo.tbWidth.IsEnabled = false;
                            this._wpfElectronicFormsInfo.tbHeight.IsEnabled = false;
                            this._wpfElectronicFormsInfo.comboBoxUnit.IsEnabled = false;
                        }
                        else
                        {
                            this._wpfElectronicFormsInfo.tbWidth.IsEnabled = true;
                            this._wpfElectronicFormsInfo.tbHeight.IsEnabled = true;
                            this._wpfElectronicFormsInfo.comboBoxUnit.IsEnabled = true;
                        }
                        // These shape sizes are replaced below by the field's own Width and
                        // Height.
                        this._wpfElectronicFormsInfo.tbWidth.Text = ff.shape.Width.ToString();
                        this._wpfElectronicFormsInfo.tbHeight.Text = ff.shape.Height.ToString();
                        this._wpfElectronicFormsInfo.comboBoxUnit.Text = "Inches";
                    }

                    // Baseline enablement: help text and max length are on, and the action
                    // controls are off until the class checks below turn them on.
                    this._wpfElectronicFormsInfo.txtHelpText.IsEnabled = true;
                    this._wpfElectronicFormsInfo.tbMaxTextLength.IsEnabled = true;
                    this._wpfElectronicFormsInfo.comboBoxAction.IsEnabled = false;
                    this._wpfElectronicFormsInfo.comboBoxSubmitType.IsEnabled = false;
                    this._wpfElectronicFormsInfo.tbURL.IsEnabled = false;
                    this._wpfElectronicFormsInfo.buttonJScript.IsEnabled = false;

                    // Old values are cleared so nothing from the previously selected field remains
                    // when the new one lacks a value.
                    this._wpfElectronicFormsInfo.tbMaxTextLength.Text = string.Empty;
                    this._wpfElectronicFormsInfo.tbURL.Text = string.Empty;
                    this._wpfElectronicFormsInfo.comboBoxSubmitType.Text = string.Empty;
                    this._wpfElectronicFormsInfo.comboBoxAction.Text = string.Empty;

                    string sClassType = "";
                    sClassType = ff.ClassType;

                    // detect whether Common Tasks/Maximum Text Length field should be enabled
                    if (!sClassType.StartsWith("forms.textbox.")
                        && !sClassType.StartsWith("forms.combobox."))
                    {
                        // Maximum length applies only to text boxes and combo boxes, and only
                        // those show the stored length.
                        this._wpfElectronicFormsInfo.tbMaxTextLength.IsEnabled = false;
                    }
                    else
                    {
                        this._wpfElectronicFormsInfo.tbMaxTextLength.Text = ff.MaxFieldLength.ToString();
                    }

                    // detect whether Action Type fields should be enabled/disabled
                    if (sClassType.StartsWith("forms.commandbutton.")
                        || sClassType.StartsWith("forms.togglebutton."))
                    {
                        this._wpfElectronicFormsInfo.comboBoxAction.Text = "";
                        // The action can be chosen only for command buttons and toggle buttons.
                        this._wpfElectronicFormsInfo.comboBoxAction.IsEnabled = true;
                        if (ff.ActionType != null && !ff.ActionType.Trim().Equals(""))
                        {
                            string sAction = ff.ActionType.Trim();
                            this._wpfElectronicFormsInfo.comboBoxAction.Text = sAction;
                            // This match ignores case. ValidateItem and NextTask compare "Submit"
                            // with its exact case.
                            if (sAction.ToLower().Equals("submit"))
                            {
                                this._wpfElectronicFormsInfo.tbURL.Text = "";
                                this._wpfElectronicFormsInfo.tbURL.IsEnabled = true;
                                this._wpfElectronicFormsInfo.comboBoxSubmitType.Text = "";
                                // URL and submit type are editable only for a Submit action, and
                                // are then filled from the field's trimmed values when present.
                                this._wpfElectronicFormsInfo.comboBoxSubmitType.IsEnabled = true;
                                if (ff.SubmitType != null && !ff.SubmitType.Trim().Equals(""))
                                {
                                    this._wpfElectronicFormsInfo.comboBoxSubmitType.Text = ff.SubmitType.Trim();
                                }
                                if (ff.SubmitURL != null && !ff.SubmitURL.Trim().Equals(""))
                                {
                                    this._wpfElectronicFormsInfo.tbURL.Text = ff.SubmitURL.Trim();
                                }
                            }
                            else if (sAction.ToLower().Equals("custom script"))
                            {
                                // The script editor button is enabled only for the Custom Script
                                // action.
                                this._wpfElectronicFormsInfo.buttonJScript.IsEnabled = true;
                            }
                        }
                    }

                    // Setting this text raises txtHelpText_TextChanged, which has no guard and
                    // stores the trimmed text back into the field.
                    this._wpfElectronicFormsInfo.txtHelpText.Text = ff.HelpText == null ? "" : ff.HelpText;
                    this._wpfElectronicFormsInfo.tbHeight.Text = ff.Height.ToString();
                    this._wpfElectronicFormsInfo.tbWidth.Text = ff.Width.ToString();
                    // show/hide max text length fields for checkboxes and option buttons
                    if (sClassType.StartsWith("forms.checkbox.")
                        || sClassType.StartsWith("forms.optionbutton."))
                    {
                        this._wpfElectronicFormsInfo.tbMaxTextLength.IsEnabled = false;
                    }
                }

                if (ff != null)
                {
                    // Highlights the field's shape in PowerPoint. Focus is restored in finally.
                    ff.Select();
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);

                // Errors can occur here, if the code is not properly saved.
                this.LoadData();
            }
            finally
            {
                // Focus and the guard are always restored, including after the reload above.
                this.RestoreFocus();
                this._updatingFormControlsList = false;
            }
        }

        /// <summary>
        /// Refreshes the list entry for an edited field, and does so only in screen-reader mode.
        /// </summary>
        private void UpdateFormField(PPUtility.FormField FormField)
        {
            try
            {
                if (Utilities.ScreenReaderMode == PropertiesForm.enYesNo.Yes)
                {
                    // The guard is set so that the selection changes caused by removing and
                    // reinserting the item do not refill the panel.
                    this._updatingFormControlsList = true;

                    // updates Action and Submit Type
                    int index = this.lstFromControls.SelectedIndex;

                    // The item is removed and reinserted at the same index so the list box
                    // rebuilds its entry from the updated field. Callers only reach this with a
                    // selected item, so index is at least 0.
                    this.lstFromControls.Items.RemoveAt(index);
                    this.lstFromControls.Items.Insert(index, FormField);
                    // Removing the selected item clears the selection, so it is set back to the
                    // same position.
                    this.lstFromControls.SetSelected(index, true);
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                this._wpfElectronicFormsInfo.txtHelpText.Focus();
            }
            finally
            {
                // The guard is cleared in finally so a failure cannot leave every panel handler
                // switched off.
                this._updatingFormControlsList = false;
            }
        }

        /// <summary>
        /// Runs when the max-length box loses focus. An empty box sets the length to 0; for a text
        /// box or combo box, a number sets the length and rewrites the help-text suffix.
        /// </summary>
        public void tbMaxTextLength_TextChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            if (this._updatingFormControlsList)
            {
                return;
            }

            try
            {
                if (this.lstFromControls.SelectedItem == null)
                {
                    return;
                }

                PPUtility.FormField ff = this.lstFromControls.SelectedItem as PPUtility.FormField;

                if (this._wpfElectronicFormsInfo.tbMaxTextLength.Text == null
                        || this._wpfElectronicFormsInfo.tbMaxTextLength.Text.Trim().Equals(""))
                {
                    ff.MaxFieldLength = 0;
                }
                else
                {
                    try
                    {
                        // Text typed for other control kinds is ignored, and only UpdateFormField
                        // runs.
                        if (ff.ClassType.StartsWith("forms.textbox.")
                            || ff.ClassType.StartsWith("forms.combobox."))
                        {
                            // Non-numeric or out-of-range text makes int.Parse throw into the
                            // inner catch. For example, "12a" is rejected there, while "-5" parses
                            // and is caught by the check below.
                            ff.MaxFieldLength = int.Parse(this._wpfElectronicFormsInfo.tbMaxTextLength.Text.Trim());

                            if (ff.MaxFieldLength < 0)
                            {
                                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_INVALID_NUMERIC_INPUT"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                this._wpfElectronicFormsInfo.tbMaxTextLength.Text = "";
                                this._wpfElectronicFormsInfo.tbMaxTextLength.Focus();
                                e.Handled = true;
                                return;
                            }

                            if (this._wpfElectronicFormsInfo.tbMaxTextLength.Text.Length > 0)
                            {
                                // this method enables users to uppdate existing help text with maximum text length 
                                // if it matches the maximum field length
                                if (this._wpfElectronicFormsInfo.txtHelpText.Text.Contains("maximum text length"))
                                {
                                    this._wpfElectronicFormsInfo.txtHelpText.Text = this._wpfElectronicFormsInfo.txtHelpText.Text.Substring(0,
                                        this._wpfElectronicFormsInfo.txtHelpText.Text.IndexOf("maximum text length"));
                                }
                                // For example, the help text "Enter name maximum text length is
                                // 20" with a new value of 30 becomes "Enter name maximum text
                                // length is 30". The suffix uses the box's raw text, so "020"
                                // gives "is 020" while the stored length is 20.
                                this._wpfElectronicFormsInfo.txtHelpText.Text = this._wpfElectronicFormsInfo.txtHelpText.Text.Trim()
                                     + string.Format(" maximum text length is {0}", this._wpfElectronicFormsInfo.tbMaxTextLength.Text);
                                // This text change also raises txtHelpText_TextChanged. The
                                // explicit assignment stores the same trimmed text on the field.
                                ff.HelpText = this._wpfElectronicFormsInfo.txtHelpText.Text.Trim();

                            }
                        }
                    }
                    catch (Exception)
                    {
                        TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_INVALID_NUMERIC_INPUT"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        this._wpfElectronicFormsInfo.tbMaxTextLength.Text = "";
                        this._wpfElectronicFormsInfo.tbMaxTextLength.Focus();
                        e.Handled = true;
                        return;
                    }
                }

                // The list entry is refreshed after each path that does not return early with an
                // error.
                this.UpdateFormField(ff);
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                this._wpfElectronicFormsInfo.tbMaxTextLength.Text = "";
                this._wpfElectronicFormsInfo.tbMaxTextLength.Focus();
            }

        }

        /// <summary>
        /// Records the chosen action on the selected field and enables the matching controls:
        /// submit type and URL for Submit, and the script button for Custom Script.
        /// </summary>
        public void comboBoxAction_SelectedIndexChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (this._updatingFormControlsList)
            {
                return;
            }

            try
            {
                if (this.lstFromControls.SelectedItem == null)
                {
                    return;
                }

                // AddedItems[0] is the newly chosen entry. A ComboBoxItem derives from
                // ListBoxItem, so this cast accepts combo entries.
                string sSelectedItem = ((System.Windows.Controls.ListBoxItem)e.AddedItems[0]).Content.ToString();

                PPUtility.FormField ff = this.lstFromControls.SelectedItem as PPUtility.FormField;

                if (sSelectedItem.Equals("Submit"))
                {
                    this._wpfElectronicFormsInfo.comboBoxSubmitType.IsEnabled = true;
                    this._wpfElectronicFormsInfo.tbURL.IsEnabled = true;
                    this._wpfElectronicFormsInfo.buttonJScript.IsEnabled = false;
                }
                else
                {
                    // Any action other than Submit clears and disables the submit type and URL in
                    // the panel.
                    this._wpfElectronicFormsInfo.comboBoxSubmitType.Text = string.Empty;
                    this._wpfElectronicFormsInfo.tbURL.Text = string.Empty;

                    this._wpfElectronicFormsInfo.comboBoxSubmitType.IsEnabled = false;
                    this._wpfElectronicFormsInfo.tbURL.IsEnabled = false;
                    this._wpfElectronicFormsInfo.buttonJScript.IsEnabled = sSelectedItem.Equals("Custom Script");
                }

                // The stored action is the combo item's content, such as "Submit", which
                // ValidateItem compares with its exact case.
                ff.ActionType = ((System.Windows.Controls.ComboBoxItem)this._wpfElectronicFormsInfo.comboBoxAction.SelectedItem).Content.ToString();

                this.UpdateFormField(ff);

            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                this._wpfElectronicFormsInfo.comboBoxAction.Text = "";
                this._wpfElectronicFormsInfo.comboBoxAction.Focus();
            }

        }

        public void comboBoxSubmitType_SelectedIndexChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (this._updatingFormControlsList)
            {
                return;
            }

            try
            {
                if (this.lstFromControls.SelectedItem == null)
                {
                    return;
                }

                PPUtility.FormField ff = this.lstFromControls.SelectedItem as PPUtility.FormField;

                // With no item chosen, the submit type is stored as an empty string, which
                // ValidateItem rejects for Submit actions.
                ff.SubmitType = this._wpfElectronicFormsInfo.comboBoxSubmitType.SelectedItem == null ? "" :((System.Windows.Controls.ComboBoxItem)this._wpfElectronicFormsInfo.comboBoxSubmitType.SelectedItem).Content.ToString();
                this.UpdateFormField(ff);

            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                this._wpfElectronicFormsInfo.comboBoxSubmitType.Text = "";
                this._wpfElectronicFormsInfo.comboBoxSubmitType.Focus();
            }
        }

        public void tbURL_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (this._updatingFormControlsList)
            {
                return;
            }

            try
            {
                if (this.lstFromControls.SelectedItem == null)
                {
                    return;
                }

                PPUtility.FormField ff = this.lstFromControls.SelectedItem as PPUtility.FormField;
                // The URL is stored exactly as typed, without trimming. The selection handler
                // trims it when it shows it again.
                ff.SubmitURL = this._wpfElectronicFormsInfo.tbURL.Text;
                this.UpdateFormField(ff);

            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                this._wpfElectronicFormsInfo.tbURL.Text = "";
                this._wpfElectronicFormsInfo.tbURL.Focus();
            }
        }

        /// <summary>
        /// Opens the script editor with the field's trimmed current script.
        /// </summary>
        public void buttonJScript_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (this._updatingFormControlsList)
            {
                return;
            }

            try
            {
                if (this.lstFromControls.SelectedItem == null)
                {
                    return;
                }

                PPUtility.FormField ff = this.lstFromControls.SelectedItem as PPUtility.FormField;

                string sCustomScript = "";
                if (ff.ActionScript != null && !ff.ActionScript.Trim().Equals(""))
                {
                    sCustomScript = ff.ActionScript.Trim();
                }

                JScriptEntry jsEntry = new JScriptEntry(sCustomScript);
                DialogResult result = jsEntry.ShowDialog();

                // Any result other than Cancel stores the editor's script.
                if (result != DialogResult.Cancel)
                {
                    ff.ActionScript = jsEntry.JScript;
                    this.UpdateFormField(ff);
                }

            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                this._wpfElectronicFormsInfo.buttonJScript.Focus();
            }
            finally
            {
                // Focus goes back to the script button whether or not the dialog succeeded.
                this._wpfElectronicFormsInfo.buttonJScript.Focus();
            }
        }
        
        /// <summary>
        /// Keeps the selected field's help text in step with the box, trimmed. It has no guard, so
        /// text set in code is also written back. A blank box leaves the field failing
        /// ValidateItem.
        /// </summary>
        public void txtHelpText_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {

                PPUtility.FormField ff = this.lstFromControls.SelectedItem as PPUtility.FormField;

                if (ff!=null)
                {
                    ff.HelpText = this._wpfElectronicFormsInfo.txtHelpText.Text.Trim();
                }
        }

        /// <summary>
        /// Ensures a task number is selected.
        /// </summary>
        protected override void SelectCurrentTask()
        {
            // Clamps CurrentTaskNo into the list's range. For example, with three items, 5 becomes
            // 2 and -1 becomes 0.
            if (this.CurrentTaskNo < 0)
            {
                this.CurrentTaskNo = 0;
            }
            else if (this.CurrentTaskNo >= this.lstData.Items.Count)
            {
                // With an empty list, any value of 0 or more becomes -1, and no selection is made
                // below.
                this.CurrentTaskNo = this.lstData.Items.Count - 1;
            }

            if (this.lstData.Items.Count > 0)
            {
                this.lstData.SelectedIndex = this.CurrentTaskNo;
            }
        }













        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only when disposing is true and the container exists;
            // base.Dispose always runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows.Forms Generated Code
        /// <summary>
        /// Windows.Forms Designer generated code.
        /// </summary>
        private void InitializeComponent()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.lstFromControls = new System.Windows.Forms.ListBox();
            this._elementHost = new System.Windows.Forms.Integration.ElementHost();
            this._wpfElectronicFormsInfo = new GarsaNex.PAW.Common.wpfElectronicFormsInfo();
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
            this.tableLayoutPanel1.Controls.Add(this._elementHost, 0, 1);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 2;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 40F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 60F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(540, 425);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // lstFromControls
            // 
            this.lstFromControls.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lstFromControls.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstFromControls.FormattingEnabled = true;
            this.lstFromControls.Location = new System.Drawing.Point(3, 5);
            this.lstFromControls.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.lstFromControls.MinimumSize = new System.Drawing.Size(20, 20);
            this.lstFromControls.Name = "lstFromControls";
            this.lstFromControls.Size = new System.Drawing.Size(534, 162);
            this.lstFromControls.TabIndex = 0;
            this.lstFromControls.SelectedIndexChanged += new System.EventHandler(this.lstFromControls_SelectedIndexChanged);
            // 
            // _elementHost
            // 
            this._elementHost.Dock = System.Windows.Forms.DockStyle.Fill;
            this._elementHost.Location = new System.Drawing.Point(3, 173);
            this._elementHost.Name = "_elementHost";
            this._elementHost.Size = new System.Drawing.Size(534, 249);
            this._elementHost.TabIndex = 1;
            this._elementHost.Child = this._wpfElectronicFormsInfo;
            // 
            // frmFormRequiredElements
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(540, 425);
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmFormRequiredElements";
            this.Opacity = 0D;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "frmFormRequiredElements";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        /// <summary>
        /// btnApply and label2 are created only by InitializeComponentoLD.
        /// </summary>
        private System.Windows.Forms.Button btnApply;
        private System.Windows.Forms.Label label2;
        /// <summary>
        /// These two controls are created by both layouts, so the rest of the class can use them in
        /// either edition.
        /// </summary>
        protected System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        protected System.Windows.Forms.ListBox lstFromControls;
        #endregion



        #region Cleanup
        /// <summary>
        /// Windows.Forms Designer generated code.
        /// </summary>
        private void InitializeComponentoLD()
        {
            // Builds the older layout: a caption row, the field list, and a Next button that is
            // created but hidden. No WPF panel is created here.
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.btnApply = new System.Windows.Forms.Button();
            this.lstFromControls = new System.Windows.Forms.ListBox();
            this.label2 = new System.Windows.Forms.Label();
            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.BackColor = System.Drawing.SystemColors.Window;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            // The rows run from top to bottom as label, list, then button, in a fixed 20-pixel
            // row, a filling row and a fixed 32-pixel row.
            this.tableLayoutPanel1.Controls.Add(this.btnApply, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.lstFromControls, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.label2, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 20F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 32F));
            this.tableLayoutPanel1.Size = new System.Drawing.Size(540, 425);
            this.tableLayoutPanel1.TabIndex = 0;
            // 
            // btnApply
            // 
            this.btnApply.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.btnApply.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnApply.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnApply.Location = new System.Drawing.Point(3, 396);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(75, 25);
            this.btnApply.TabIndex = 26;
            this.btnApply.Text = "Next >>";
            this.btnApply.UseVisualStyleBackColor = false;
            // The button is hidden right after creation, so navigation comes only through NextTask
            // and PreviousTask.
            this.btnApply.Hide();
            // 
            // lstFromControls
            // 
            this.lstFromControls.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lstFromControls.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstFromControls.FormattingEnabled = true;
            this.lstFromControls.Location = new System.Drawing.Point(3, 25);
            this.lstFromControls.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
            this.lstFromControls.Name = "lstFromControls";
            this.lstFromControls.Size = new System.Drawing.Size(534, 353);
            this.lstFromControls.TabIndex = 29;
            // In this layout the selection handler is wired to SelectedValueChanged; the other
            // layout uses SelectedIndexChanged.
            this.lstFromControls.SelectedValueChanged += new System.EventHandler(this.lstFromControls_SelectedIndexChanged);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label2.Location = new System.Drawing.Point(0, 5);
            this.label2.Margin = new System.Windows.Forms.Padding(0, 5, 0, 0);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(540, 15);
            this.label2.TabIndex = 28;
            this.label2.Text = "Form Controls in Document";
            this.label2.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            // 
            // frmFormRequiredElements
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            // This layout scales by font size, while the WPF layout scales by DPI.
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(540, 425);
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmFormRequiredElements";
            this.Opacity = 0D;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "frmFormRequiredElements";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }



        #endregion

        /// <summary>
        /// Container disposed by Dispose when it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Hosts the WPF details panel inside the WinForms layout. It exists only in the
        /// professional layout.
        /// </summary>
        private System.Windows.Forms.Integration.ElementHost _elementHost;
        /// <summary>
        /// WPF panel holding the editing controls. Every panel handler reads and writes it, and it
        /// is created only by InitializeComponent.
        /// </summary>
        private wpfElectronicFormsInfo _wpfElectronicFormsInfo;
    }
        #endregion
}
