/*
 * Builds a verifier step that lists form controls found on the slides of the open PowerPoint
 * presentation and lets the user edit each one's help text, maximum length, size unit, button
 * action, submit type, submit URL and script. LoadData walks every slide and shape, keeps visible
 * shapes that pass the PPUtility form-field checks and the ProgID filter, and wraps each one in a
 * PPUtility.FormField stored directly as a list box item. Selecting a list item copies that
 * field's values into the hosted WPF panel while _updatingFormControlsList is set, and the panel's
 * change handlers write edits back onto the selected FormField object. NextTask, CanDeactivate and
 * Deactivate call ValidateItem or ValidateAll, which block leaving while a field lacks help text
 * or a Submit action lacks a submit type. The constructor picks either the WPF-hosted editor
 * layout or an older layout with only a label, the list and a hidden button.
 */
using System;
using System.Drawing;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;

using Microsoft.Office.Interop.PowerPoint;

using GarsaNex.PAW.Common;

using Button = System.Windows.Controls.Button;
using ComboBox = System.Windows.Controls.ComboBox;
using Label = System.Windows.Forms.Label;
using ListBox = System.Windows.Forms.ListBox;
using Panel = System.Windows.Forms.Panel;
using TextBox = System.Windows.Controls.TextBox;

namespace GarsaNex.PAW.Converters.PowerPoint.Verifiers.Forms
{
    /// <summary>
    /// Registered as a verifier plugin; the navigation and settings overrides below are what the
    /// surrounding step framework calls to show, validate and move through this step.
    /// </summary>
    [Plugin(PluginType.Verifier)]
    public class frmElectronicFormsInfo : VerifierBase
    {
        /// <summary>
        /// Re-entrancy guard, set while the selection handler fills the panel and while
        /// UpdateFormField re-inserts a list item, so the combo, text and button handlers return
        /// early instead of writing panel values back into a FormField. txtHelpText_TextChanged
        /// does not check it, so setting the help text box while filling the panel writes the
        /// trimmed text back to the field.
        /// </summary>
        private bool _updatingFormControlsList;

        private MathUtility.enMeasurementUnit _unit;

        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Created only by InitializeComponentoLD, where it is hidden straight away.
        /// </summary>
        private System.Windows.Forms.Button btnApply;
        private Label label2;
        /// <summary>
        /// Single-column grid holding the list and either the WPF host or the label and button,
        /// depending on which layout method ran.
        /// </summary>
        protected System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        /// <summary>
        /// Items are PPUtility.FormField objects; LoadData also assigns this list to lstData, so
        /// the base step's SelectCurrentTask works on it.
        /// </summary>
        protected System.Windows.Forms.ListBox lstFromControls;
        /// <summary>
        /// Hosts the WPF editor panel under the list in the professional layout.
        /// </summary>
        private System.Windows.Forms.Integration.ElementHost _elementHost;
        /// <summary>
        /// WPF editor panel; only InitializeComponent creates it, so it stays null when the older
        /// layout is built.
        /// </summary>
        private wpfElectronicFormsInfo _wpfElectronicFormsInfo;

        public frmElectronicFormsInfo()
        {
            // The base verifier's own layout is built first, and this class then adds its controls
            // on top.
            base.InitializeComponent();

            // Globals.IsProfessional decides between the WPF editor layout and the list-only
            // layout.
            if (Globals.IsProfessional)
            {
                InitializeComponent();
                // Max length is committed when the box loses focus rather than on each keystroke,
                // so a half-typed number is not parsed and rejected while the user is still
                // typing.
                _wpfElectronicFormsInfo.tbMaxTextLength.LostFocus += new System.Windows.RoutedEventHandler(tbMaxTextLength_TextChanged);
                _wpfElectronicFormsInfo.tbURL.TextChanged += new TextChangedEventHandler(this.tbURL_TextChanged);
                _wpfElectronicFormsInfo.txtHelpText.TextChanged += new TextChangedEventHandler(this.txtHelpText_TextChanged);
                _wpfElectronicFormsInfo.comboBoxAction.SelectionChanged += new SelectionChangedEventHandler(this.comboBoxAction_SelectedIndexChanged);
                _wpfElectronicFormsInfo.comboBoxSubmitType.SelectionChanged += new SelectionChangedEventHandler(this.comboBoxSubmitType_SelectedIndexChanged);
                _wpfElectronicFormsInfo.comboBoxUnit.SelectionChanged += new SelectionChangedEventHandler(this.comboBoxUnit_SelectedIndexChanged);
                _wpfElectronicFormsInfo.buttonJScript.Click += new System.Windows.RoutedEventHandler(this.buttonJScript_Click);
                // Hooks the tunnelling key event so Enter in the help text can be turned into a
                // line break before the TextBox handles it.
                _wpfElectronicFormsInfo.txtHelpText.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(this.PreviewKeyDown);

                // Size and unit start disabled; the selection handler enables them only for shapes
                // that are not OLE control objects.
                _wpfElectronicFormsInfo.tbHeight.IsEnabled = false;
                _wpfElectronicFormsInfo.tbWidth.IsEnabled = false;
                _wpfElectronicFormsInfo.comboBoxUnit.IsEnabled = false;
            }
            else
            {
                // Older layout: no WPF panel is created, so only the list of controls is shown.
                InitializeComponentoLD();
            }
        }

        /// <summary>
        /// Converts the selected field's stored Height and Width from its previous unit to the unit
        /// just picked, then shows the results. The unit strings are parsed as
        /// MathUtility.enMeasurementUnit names, so the combo item text must match an enum member
        /// name exactly.
        /// </summary>
        public void comboBoxUnit_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            // Ignore selection changes raised while the panel is being filled from a list item.
            if (_updatingFormControlsList)
            {
                return;
            }
            try
            {
                if (lstFromControls.SelectedItem == null)
                {
                    return;
                }
                PPUtility.FormField fi = lstFromControls.SelectedItem as PPUtility.FormField;
                // The old unit is read before fi.Unit is overwritten, because it is the source
                // unit for the conversion below.
                String oldUnit = fi.Unit;
                //combo box index changed set to new unit, and recalculate height/width values.
                String newUnit = ((System.Windows.Controls.ComboBoxItem)_wpfElectronicFormsInfo.comboBoxUnit.SelectedItem).Content.ToString();
                // Any failure in parsing the unit names or converting is reported as invalid
                // numeric input and the height box is cleared.
                try
                {
                    fi.Unit = newUnit;
                    // Picking the same unit again does no conversion, so values are not rounded or
                    // altered.
                    if (!oldUnit.Equals(fi.Unit))
                    {
                        float height = fi.Height;
                        float width = fi.Width;
                        // Enum.Parse with this overload is case-sensitive, so both the stored unit
                        // and the combo text must use the enum's exact spelling.
                        height = MathUtility.ConvertUnits(height, (MathUtility.enMeasurementUnit)Enum.Parse(typeof(MathUtility.enMeasurementUnit), oldUnit),
                            (MathUtility.enMeasurementUnit)Enum.Parse(typeof(MathUtility.enMeasurementUnit), fi.Unit));
                        width = MathUtility.ConvertUnits(width, (MathUtility.enMeasurementUnit)Enum.Parse(typeof(MathUtility.enMeasurementUnit), oldUnit),
                            (MathUtility.enMeasurementUnit)Enum.Parse(typeof(MathUtility.enMeasurementUnit), fi.Unit));

                        //rounding to two digits after the decimal
                        _wpfElectronicFormsInfo.tbHeight.Text = Math.Round(height, 2).ToString();
                        // The field keeps the unrounded value while the box shows two decimals;
                        // for example a converted height of 2.54321 is displayed as 2.54 but
                        // stored as 2.54321.
                        fi.Height = height;
                        _wpfElectronicFormsInfo.tbWidth.Text = Math.Round(width, 2).ToString();
                        fi.Width = width;
                    }
                }
                catch (Exception)
                {
                    // The unit has already been written to fi.Unit at this point, so the field
                    // keeps the new unit even though its size was not converted.
                    TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_INVALID_NUMERIC_INPUT"), ResourceManager.ApplicationName,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    _wpfElectronicFormsInfo.tbHeight.Text = "";
                    _wpfElectronicFormsInfo.tbHeight.Focus();
                    return;
                }
            }
            catch (Exception ex)
            {
                // Unexpected errors, such as a selected item that is not a FormField, are logged
                // and shown as a minor error.
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName,
                    MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                _wpfElectronicFormsInfo.tbHeight.Text = "";
                _wpfElectronicFormsInfo.tbHeight.Focus();
            }
        }
        /// <summary>
        /// Makes Enter in the help text insert a line break instead of triggering any default
        /// action; marking the event handled stops the TextBox from also processing the key.
        /// </summary>
        private void PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Only txtHelpText subscribes to this handler, so the sender is that TextBox.
            System.Windows.Controls.TextBox textBox = sender as System.Windows.Controls.TextBox;
            if (e.Key == Key.Return)
            {
                Common.CommonFunctions.CommonFuntions.InsertLineBreak(textBox);
                e.Handled = true;
            }
        }
        /// <summary>
        /// Adds one shape to the list when it is an OLE object whose ProgID starts with one of the
        /// accepted forms-control prefixes; any other shape is skipped silently.
        /// </summary>
        protected void LoadOCXField(Slide slide, Shape field)
        {
            try
            {
                // Reading OLEFormat on a shape that is not an OLE object can throw, so any
                // exception here just skips the shape.
                if (field == null || field.OLEFormat == null)
                {
                    return;
                }
            }
            catch (Exception)
            {
                return;
            }

            // checking this bc we do not use ALL of these options
            string clsType = field.OLEFormat.ProgID.ToLower();
            // Eight control kinds are accepted: text box, check box, label, option button, combo
            // box, command button, list box and toggle button.
            if (!clsType.StartsWith("forms.textbox.") &&
                    !clsType.StartsWith("forms.checkbox.") &&
                    !clsType.StartsWith("forms.label.") &&
                    !clsType.StartsWith("forms.optionbutton.") &&
                    !clsType.StartsWith("forms.combobox.") &&
                    !clsType.StartsWith("forms.commandbutton.") &&
                    !clsType.StartsWith("forms.listbox.") &&
                    !clsType.StartsWith("forms.togglebutton."))
            {
                return;
            }

            // The FormField is given the slide, the shape and the list box; Items.Add returns the
            // new item's position, which is kept as ListIndex so ValidateItem can reselect this
            // item later.
            PPUtility.FormField fi = new PPUtility.FormField(slide, field, lstFromControls);
            fi.ListIndex = lstFromControls.Items.Add(fi);
        }

        #region ITask Members

        /// <summary>
        /// Rebuilds the list from the live presentation, then shows or hides the "no form fields"
        /// message and restores a selection.
        /// </summary>
        public override void LoadData()
        {
            try
            {
                // Busy indicator is turned on here and always turned off in the finally block,
                // even when loading fails.
                Globals.BusyEvent.Invoke(true);
                // Points the base step's list at this list box before it is filled, so
                // SelectCurrentTask works on these items.
                lstData = lstFromControls;
                //clear old data...
                lstFromControls.Items.Clear();
                int count = 1;
                // PowerPoint collections are 1-based, so both loops run from 1 to Count inclusive.
                for (int slideIndex = 1; slideIndex <= PowerPointConverter.PPWin.Presentation.Slides.Count; slideIndex++)
                {
                    Slide slide = PowerPointConverter.PPWin.Presentation.Slides[slideIndex];
                    for (int shapeIndex = 1; shapeIndex <= slide.Shapes.Count; shapeIndex++)
                    {
                        Shape field = slide.Shapes[shapeIndex];
                        // Hidden shapes are skipped, then form labels, then anything PPUtility
                        // does not treat as a form field, before LoadOCXField applies its own
                        // ProgID filter.
                        if (field.Visible == Microsoft.Office.Core.MsoTriState.msoFalse)
                        {
                            continue;
                        }

                        if (PPUtility.IsFormLabel(field))
                        {
                            continue;
                        }

                        if (!PPUtility.IsFormField(field))
                        {
                            continue;
                        }

                        //handles interactive elements in the doc
                        LoadOCXField(slide, field);
                        count++;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName,
                    MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                // After a load error the help text box gets focus so the user lands back in the
                // editor.
                _wpfElectronicFormsInfo.txtHelpText.Focus();
            }
            finally
            {
                Globals.BusyEvent.Invoke(false);
            }

            // The message depends on the list contents after loading, so a partial load that added
            // items still hides it.
            if (lstFromControls.Items.Count == 0)
            {
                ShowMessage(ResourceManager.GetString("MSG_NO_FORM_FIELDS_FOUND"));
            }
            else
            {
                HideMessage();
            }

            // Selecting item 0 runs the selection handler, which fills the panel and sets
            // CurrentTaskNo to 0 before SelectCurrentTask clamps that index and applies it again.
            if (lstFromControls.Items.Count > 0 && lstFromControls.Items[0] != null)
            {
                lstFromControls.SelectedItem = lstFromControls.Items[0];
            }

            SelectCurrentTask();
        }

        /// <summary>
        /// Checks one field and, on failure, selects it in the list and on the slide, shows an
        /// error and focuses the control to fix. It returns true without checking anything when
        /// there is no help text box, which is the case in the older layout.
        /// </summary>
        private bool ValidateItem(PPUtility.FormField fi)
        {
            if (_wpfElectronicFormsInfo.txtHelpText == null)
            {
                return true;
            }
            // Help text is required; a null or empty value fails, while whitespace-only text
            // cannot reach here because txtHelpText_TextChanged stores trimmed text.
            if (fi.HelpText == null || fi.HelpText == "")
            {
                lstFromControls.SelectedIndex = fi.ListIndex;
                // Focus is saved and restored around selecting the shape, the same pairing used by
                // the selection handler, so the message box and Focus call act on this window.
                this.SaveFocus();
                fi.Select();
                this.RestoreFocus();
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_NO_HELP_TEXT"), ResourceManager.ApplicationName,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                _wpfElectronicFormsInfo.txtHelpText.Focus();
                return false;
            }

            // if action type is Submit, make sure submit type has value
            if (fi.ActionType != null && fi.ActionType.Trim().Equals("Submit") &&
                (fi.SubmitType == null || fi.SubmitType.Trim() == string.Empty))
            {
                lstFromControls.SelectedIndex = fi.ListIndex;
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_NO_SUBMIT_TYPE"), ResourceManager.ApplicationName,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                _wpfElectronicFormsInfo.comboBoxSubmitType.Focus();
                return false;
            }

            return true;
        }

        /// <summary>
        /// Stops at the first failing field, which ValidateItem has already selected and reported;
        /// for example with five items where item 2 has no help text, items 3 and 4 are not
        /// checked.
        /// </summary>
        private bool ValidateAll()
        {
            for (int i = 0; i < lstFromControls.Items.Count; i++)
            {
                if (!ValidateItem(lstFromControls.Items[i] as PPUtility.FormField))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Resetting skips validation entirely; otherwise every item is checked, in list order,
        /// each time this is read.
        /// </summary>
        public override bool CanDeactivate
        {
            get
            {
                //The following lines may slow down the verifier as they check all the alt text values
                return Resetting || ValidateAll();
            }
        }

        /// <summary>
        /// Hides the step only when it may be left; on a failed validation the step stays visible
        /// with the offending field selected.
        /// </summary>
        public override bool Deactivate()
        {
            if (Resetting || ValidateAll())
            {
                Visible = false;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Returns true when it handled the request inside this list, either by moving the
        /// selection or by stopping on an invalid current item, and false when the list is empty,
        /// the last item is selected, or the panel shows Submit with no submit type. For example,
        /// with 3 items and index 1 selected it moves to 2 and returns true; with index 2 selected
        /// it returns false.
        /// </summary>
        public override bool NextTask()
        {
            // An invalid current item returns true so navigation stays here with the error shown.
            if (lstFromControls.SelectedIndex >= 0 && !ValidateItem(lstFromControls.SelectedItem as PPUtility.FormField))
            {
                return true;
            }

            if (lstFromControls.Items.Count > 0)
            {
                // Checks the panel's displayed text rather than the FormField, using exact string
                // comparison.
                if (_wpfElectronicFormsInfo.comboBoxAction.Text == "Submit" && _wpfElectronicFormsInfo.comboBoxSubmitType.Text == string.Empty)
                {
                    TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_NO_SUBMIT_TYPE"), ResourceManager.ApplicationName,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    _wpfElectronicFormsInfo.comboBoxSubmitType.Focus();
                    return false;
                }
                // With nothing selected, the first press of Next selects item 0 instead of moving
                // past it.
                if (lstFromControls.SelectedItem == null)
                {
                    lstFromControls.SelectedIndex = 0;
                    if (_wpfElectronicFormsInfo.txtHelpText != null)
                    {
                        _wpfElectronicFormsInfo.txtHelpText.Focus();
                    }
                    return true;
                }

                if (lstFromControls.SelectedIndex < lstFromControls.Items.Count - 1)
                {
                    lstFromControls.SelectedIndex++;
                    if (_wpfElectronicFormsInfo.txtHelpText != null)
                    {
                        _wpfElectronicFormsInfo.txtHelpText.Focus();
                    }
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Moves back one item with no validation; returns false at index 0 or when nothing is
        /// selected.
        /// </summary>
        public override bool PreviousTask()
        {
            if (lstFromControls.SelectedIndex > 0)
            {
                lstFromControls.SelectedIndex--;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Never mode never shows this step and Always mode always does. Otherwise it shows only
        /// when at least one control was found.
        /// </summary>
        public override bool Activate(bool reloadData)
        {
            // The step is made visible before the browse mode is checked, so it is shown even when
            // the return value says not to stop here.
            Visible = true;

            if (reloadData)
            {
                LoadData();
            }

            if (BrowseMode == VerifierBrowseMode.Never)
            {
                return false;
            }
            if (BrowseMode == VerifierBrowseMode.Always)
            {
                return true;
            }
            // In the remaining mode the result depends on the current list, which is stale when
            // reloadData is false.
            return lstFromControls.Items.Count > 0;
        }

        /// <summary>
        /// Stored in the application's user settings; the setter saves at once, so a change
        /// persists without any further call.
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
        /// Answers from the browse mode first and otherwise scans the presentation, returning true
        /// at the first visible shape PPUtility treats as a form field. It skips the IsFormLabel
        /// and ProgID filters used by LoadData, so its answer and the list LoadData builds can
        /// differ.
        /// </summary>
        public override bool IsApplicable
        {
            get
            {
                // With no PowerPoint window there is nothing to scan, whatever the browse mode.
                if (PowerPointConverter.PPWin == null)
                {
                    return false;
                }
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
                    for (int slideIndex = 1; slideIndex <= PowerPointConverter.PPWin.Presentation.Slides.Count; slideIndex++)
                    {
                        Slide slide = PowerPointConverter.PPWin.Presentation.Slides[slideIndex];
                        // Reports progress per slide, for example slide 3 of 10, with the loading
                        // message.
                        Globals.StatusEvent.Invoke(slideIndex, PowerPointConverter.PPWin.Presentation.Slides.Count,
                            ResourceManager.GetString("MSG_LOADING_FORM_FIELDS"));
                        for (int shapeIndex = 1; shapeIndex <= slide.Shapes.Count; shapeIndex++)
                        {
                            Shape @field = slide.Shapes[shapeIndex];
                            if (@field.Visible == Microsoft.Office.Core.MsoTriState.msoFalse)
                            {
                                continue;
                            }

                            if (PPUtility.IsFormField(@field))
                            {
                                return true;
                            }
                        }
                    }
                }
                finally
                {
                    // Runs even on the early return true, so the status bar and busy indicator are
                    // reset on every path out of the scan.
                    Globals.StatusEvent.Invoke(-1, -1, null);
                    Globals.BusyEvent.Invoke(false);
                }

                return false;
            }
        }
        #endregion ITask Members

        #region ISetting Members

        /// <summary>
        /// Registers the browse mode as an editable setting; "BrowseMode" is the internal name that
        /// GetSettingValue and SetSettingValue use as the key into Properties.Settings.Default.
        /// </summary>
        public override void LoadSetting()
        {
            Settings.Properties.Add(new PropertySpec(ResourceManager.GetString("SETTING_BROWSE_MODE")
                , "BrowseMode", typeof(VerifierBrowseMode), ResourceManager.GetString("SETTING_CAT_NAV")
                , ResourceManager.GetString("SETTING_BROWS_MODE_DESC"), !Globals.IsProfessional));
        }

        protected override void GetSettingValue(object sender, PropertySpecEventArgs e)
        {
            // Reads the setting named by the property's internal name, so the key must match a
            // setting name.
            e.Value = Properties.Settings.Default[e.Property.InternalName];
        }

        protected override void SetSettingValue(object sender, PropertySpecEventArgs e)
        {
            // Each change is saved immediately, the same as the BrowseMode setter.
            Properties.Settings.Default[e.Property.InternalName] = e.Value;
            Properties.Settings.Default.Save();
        }

        #endregion ISetting Members

        #region Form Controls UI Fucntions

        /// <summary>
        /// Copies the selected FormField into the WPF panel and enables only the controls that
        /// apply to that control kind, then selects the shape on its slide. The guard flag is set
        /// for the whole fill so the panel's change handlers do not write the values being shown
        /// back into the field.
        /// </summary>
        public void lstFromControls_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_updatingFormControlsList)
            {
                return;
            }
            _updatingFormControlsList = true;
            PPUtility.FormField fi = null;
            try
            {
                this.SaveFocus();
                // Keeps CurrentTaskNo in step with the list so SelectCurrentTask restores this
                // position.
                CurrentTaskNo = lstFromControls.SelectedIndex;
                fi = lstFromControls.SelectedItem as PPUtility.FormField;

                //BLANK EVERYTHING
                _wpfElectronicFormsInfo.tbHeight.Text = string.Empty;
                _wpfElectronicFormsInfo.tbWidth.Text = string.Empty;
                _wpfElectronicFormsInfo.comboBoxUnit.Text = string.Empty;

                if (fi != null && _wpfElectronicFormsInfo.tbMaxTextLength != null)
                {
                    if (fi.shape != null)
                    {
                        //depending on the type of element we enable or disable the height, width and unit
                        if (fi.shape.Type.ToString() == "msoOLEControlObject")
                        {
                            _wpfElectronicFormsInfo.tbWidth.IsEnabled = false;
                            _wpfElectronicFormsInfo.tbHeight.IsEnabled = false;
                            _wpfElectronicFormsInfo.comboBoxUnit.IsEnabled = false;
                        }
                        else
                        {
                            _wpfElectronicFormsInfo.tbWidth.IsEnabled = true;
                            _wpfElectronicFormsInfo.tbHeight.IsEnabled = true;
                            _wpfElectronicFormsInfo.comboBoxUnit.IsEnabled = true;
                        }

                        _wpfElectronicFormsInfo.tbWidth.Text = fi.shape.Width.ToString();
                        _wpfElectronicFormsInfo.tbHeight.Text = fi.shape.Height.ToString();
                        //default as inches
                        _wpfElectronicFormsInfo.comboBoxUnit.Text = "Inches";
                    }

                    _wpfElectronicFormsInfo.txtHelpText.IsEnabled = true;

                    _wpfElectronicFormsInfo.tbMaxTextLength.IsEnabled = true;

                    // Action, submit type, URL and script start disabled and are re-enabled below
                    // only for command and toggle buttons.
                    _wpfElectronicFormsInfo.comboBoxAction.IsEnabled = false;
                    _wpfElectronicFormsInfo.comboBoxSubmitType.IsEnabled = false;
                    _wpfElectronicFormsInfo.tbURL.IsEnabled = false;
                    _wpfElectronicFormsInfo.buttonJScript.IsEnabled = false;

                    //setting all the element values to empty so that we do not replace all button vals with stale data
                    _wpfElectronicFormsInfo.tbMaxTextLength.Text = string.Empty;
                    _wpfElectronicFormsInfo.tbURL.Text = string.Empty;
                    _wpfElectronicFormsInfo.comboBoxSubmitType.Text = string.Empty;
                    _wpfElectronicFormsInfo.comboBoxAction.Text = string.Empty;

                    string clsType = "";
                    {
                        clsType = fi.ClassType;
                        // Max length only applies to text boxes and combo boxes; these prefixes
                        // match the lower-case ProgID prefixes accepted in LoadOCXField.
                        if (!clsType.StartsWith("forms.textbox.") && !clsType.StartsWith("forms.combobox."))
                        {
                            _wpfElectronicFormsInfo.tbMaxTextLength.IsEnabled = false;
                        }
                        else
                        {
                            _wpfElectronicFormsInfo.tbMaxTextLength.Text = fi.MaxFieldLength.ToString();
                        }

                        // Only command and toggle buttons get an action; a blank stored action
                        // leaves the combo empty and enabled.
                        if (clsType.StartsWith("forms.commandbutton.") || clsType.StartsWith("forms.togglebutton."))
                        {
                            _wpfElectronicFormsInfo.comboBoxAction.Text = "";
                            _wpfElectronicFormsInfo.comboBoxAction.IsEnabled = true;
                            if (fi.ActionType != null && !fi.ActionType.Trim().Equals(""))
                            {
                                string act = fi.ActionType.Trim();
                                _wpfElectronicFormsInfo.comboBoxAction.Text = act;
                                // A Submit action enables the submit type and URL and shows their
                                // trimmed stored values; "custom script" instead enables the
                                // script button.
                                if (act.ToLower().Equals("submit"))
                                {
                                    _wpfElectronicFormsInfo.tbURL.Text = "";
                                    _wpfElectronicFormsInfo.tbURL.IsEnabled = true;

                                    _wpfElectronicFormsInfo.comboBoxSubmitType.Text = "";
                                    _wpfElectronicFormsInfo.comboBoxSubmitType.IsEnabled = true;

                                    if (fi.SubmitType != null && !fi.SubmitType.Trim().Equals(""))
                                    {
                                        _wpfElectronicFormsInfo.comboBoxSubmitType.Text = fi.SubmitType.Trim();
                                    }

                                    if (fi.SubmitURL != null && !fi.SubmitURL.Trim().Equals(""))
                                    {
                                        _wpfElectronicFormsInfo.tbURL.Text = fi.SubmitURL.Trim();
                                    }
                                }
                                else if (act.ToLower().Equals("custom script"))
                                {
                                    _wpfElectronicFormsInfo.buttonJScript.IsEnabled = true;
                                }
                            }
                        }

                        // A null help text is shown as empty, and because txtHelpText_TextChanged
                        // has no guard, this assignment also stores the trimmed text on the field.
                        _wpfElectronicFormsInfo.txtHelpText.Text = fi.HelpText == null ? "" : fi.HelpText;
                        _wpfElectronicFormsInfo.tbHeight.Text = fi.Height.ToString();
                        _wpfElectronicFormsInfo.tbWidth.Text = fi.Width.ToString();

                        // Check boxes and option buttons fail the text box and combo box test
                        // above as well, so max length is already disabled for them.
                        if (clsType.StartsWith("forms.checkbox.") || clsType.StartsWith("forms.optionbutton."))
                        {
                            _wpfElectronicFormsInfo.tbMaxTextLength.IsEnabled = false;
                        }
                    }
                }
                if (fi != null)
                {
                    // Selects the shape in PowerPoint so the user can see which control the panel
                    // is editing.
                    fi.Select();
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                // On any error the list is rebuilt from the presentation rather than leaving the
                // panel half-filled.
                LoadData();
            }
            finally
            {
                // Focus is restored and the guard cleared on every path, including after the
                // reload in the catch.
                this.RestoreFocus();
                _updatingFormControlsList = false;
            }
        }

        /// <summary>
        /// Edits are already applied to the FormField object held by the list; this only matters in
        /// screen reader mode, where the item is removed and reinserted at the same index so the
        /// list shows its new text. For example item 3 is removed, inserted back at 3 and selected
        /// again, so ListIndex stays valid.
        /// </summary>
        private void UpdateFormField(PPUtility.FormField FormField)
        {
            try
            {
                if (Utilities.ScreenReaderMode == PropertiesForm.enYesNo.Yes)
                {
                    // The guard stops the remove, insert and reselect from running the selection
                    // handler and refilling the panel mid-edit.
                    _updatingFormControlsList = true;
                    int nIndex = lstFromControls.SelectedIndex;
                    lstFromControls.Items.RemoveAt(nIndex);
                    lstFromControls.Items.Insert(nIndex, FormField);
                    lstFromControls.SetSelected(nIndex, true);
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName,
                    MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                _wpfElectronicFormsInfo.txtHelpText.Focus();
            }
            finally
            {
                _updatingFormControlsList = false;
            }
        }

        /// <summary>
        /// Runs on focus loss of the max length box. Blank text stores 0; otherwise text boxes and
        /// combo boxes get the parsed value, while other kinds keep their value but are still
        /// passed to UpdateFormField. For example "12" stores 12, while "-3", "abc" or a number too
        /// large for int shows the invalid-input message, clears the box and returns focus to it.
        /// </summary>
        public void tbMaxTextLength_TextChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            if (_updatingFormControlsList)
            {
                return;
            }
            try
            {
                if (lstFromControls.SelectedItem == null)
                {
                    return;
                }
                PPUtility.FormField fi = lstFromControls.SelectedItem as PPUtility.FormField;
                // Blank or whitespace-only text means no limit and is stored as 0.
                if (_wpfElectronicFormsInfo.tbMaxTextLength.Text == null || _wpfElectronicFormsInfo.tbMaxTextLength.Text.Trim().Equals(""))
                {
                    fi.MaxFieldLength = 0;
                }
                else
                {
                    try
                    {
                        if (fi.ClassType.StartsWith("forms.textbox.") || fi.ClassType.StartsWith("forms.combobox."))
                        {
                            fi.MaxFieldLength = int.Parse(_wpfElectronicFormsInfo.tbMaxTextLength.Text.Trim());
                            if (fi.MaxFieldLength < 0)
                            {

                                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_INVALID_NUMERIC_INPUT"), ResourceManager.ApplicationName,
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                                _wpfElectronicFormsInfo.tbMaxTextLength.Text = "";
                                _wpfElectronicFormsInfo.tbMaxTextLength.Focus();
                                // Marks the routed event handled after rejecting the value.
                                e.Handled = true;
                                return;
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // int.Parse failures, including overflow, are reported as invalid numeric
                        // input.
                        TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_INVALID_NUMERIC_INPUT"), ResourceManager.ApplicationName,
                                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                        _wpfElectronicFormsInfo.tbMaxTextLength.Text = "";
                        _wpfElectronicFormsInfo.tbMaxTextLength.Focus();
                        e.Handled = true;
                        return;
                    }

                }
                UpdateFormField(fi);
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName,
                    MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                _wpfElectronicFormsInfo.tbMaxTextLength.Text = "";
                _wpfElectronicFormsInfo.tbMaxTextLength.Focus();
            }
        }

        /// <summary>
        /// Stores the picked action on the selected field and enables the matching controls: Submit
        /// enables submit type and URL, "Custom Script" enables the script button, and anything
        /// else disables all three.
        /// </summary>
        public void comboBoxAction_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_updatingFormControlsList)
            {
                return;
            }
            try
            {
                if (lstFromControls.SelectedItem == null)
                {
                    return;
                }
                // ComboBoxItem derives from ListBoxItem in WPF, so the newly selected combo item
                // can be cast this way.
                ListBoxItem selectedItem = (ListBoxItem)e.AddedItems[0];
                string comboBoxActionSelected = selectedItem.Content.ToString();
                PPUtility.FormField fi = lstFromControls.SelectedItem as PPUtility.FormField;
                //if Submit
                if (comboBoxActionSelected.Equals("Submit"))
                {
                    _wpfElectronicFormsInfo.comboBoxSubmitType.IsEnabled = true;
                    _wpfElectronicFormsInfo.tbURL.IsEnabled = true;
                    _wpfElectronicFormsInfo.buttonJScript.IsEnabled = false;
                }
                else
                {
                    // Clearing the URL box here raises tbURL_TextChanged while the guard is off,
                    // so switching away from Submit also clears the field's stored URL.
                    _wpfElectronicFormsInfo.comboBoxSubmitType.Text = string.Empty;
                    _wpfElectronicFormsInfo.tbURL.Text = string.Empty;

                    _wpfElectronicFormsInfo.comboBoxSubmitType.IsEnabled = false;
                    _wpfElectronicFormsInfo.tbURL.IsEnabled = false;

                    _wpfElectronicFormsInfo.buttonJScript.IsEnabled = comboBoxActionSelected.Equals("Custom Script");
                }

                // The stored action is the item's content text, the same text the selection
                // handler compares against "submit" and "custom script".
                fi.ActionType = ((ComboBoxItem)_wpfElectronicFormsInfo.comboBoxAction.SelectedItem).Content.ToString();
                UpdateFormField(fi);
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName,
                    MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                _wpfElectronicFormsInfo.comboBoxAction.Text = "";
                _wpfElectronicFormsInfo.comboBoxAction.Focus();
            }
        }

        /// <summary>
        /// Stores the picked submit type on the selected field; a cleared selection is stored as an
        /// empty string, which ValidateItem rejects for Submit actions.
        /// </summary>
        public void comboBoxSubmitType_SelectedIndexChanged(object sender, SelectionChangedEventArgs e)
        {
            if (_updatingFormControlsList)
            {
                return;
            }
            try
            {
                if (lstFromControls.SelectedItem == null)
                {
                    return;
                }
                PPUtility.FormField fi = lstFromControls.SelectedItem as PPUtility.FormField;
                fi.SubmitType = _wpfElectronicFormsInfo.comboBoxSubmitType.SelectedItem == null ? "" : ((ComboBoxItem)_wpfElectronicFormsInfo.comboBoxSubmitType.SelectedItem).Content.ToString();
                UpdateFormField(fi);
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName,
                    MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                _wpfElectronicFormsInfo.comboBoxSubmitType.Text = "";
                _wpfElectronicFormsInfo.comboBoxSubmitType.Focus();
            }
        }

        /// <summary>
        /// Stores the URL on every text change, untrimmed; the selection handler trims it only when
        /// showing it.
        /// </summary>
        public void tbURL_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_updatingFormControlsList)
            {
                return;
            }
            try
            {
                if (lstFromControls.SelectedItem == null)
                {
                    return;
                }
                PPUtility.FormField fi = lstFromControls.SelectedItem as PPUtility.FormField;
                fi.SubmitURL = _wpfElectronicFormsInfo.tbURL.Text;
                UpdateFormField(fi);
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName,
                    MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                _wpfElectronicFormsInfo.tbURL.Text = "";
                _wpfElectronicFormsInfo.tbURL.Focus();
            }
        }

        /// <summary>
        /// Opens the script editor seeded with the field's trimmed script, or an empty string when
        /// there is none, and stores the result for any dialog result other than Cancel.
        /// </summary>
        public void buttonJScript_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            if (_updatingFormControlsList)
            {
                return;
            }
            try
            {
                if (lstFromControls.SelectedItem == null)
                {
                    return;
                }

                PPUtility.FormField fi = lstFromControls.SelectedItem as PPUtility.FormField;

                string actionScript = "";
                if (fi.ActionScript != null && !fi.ActionScript.Trim().Equals(""))
                {
                    actionScript = fi.ActionScript.Trim();
                }

                JScriptEntry jScriptEntry = new JScriptEntry(actionScript);
                if (jScriptEntry.ShowDialog() != System.Windows.Forms.DialogResult.Cancel)
                {
                    fi.ActionScript = jScriptEntry.JScript;
                    UpdateFormField(fi);
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName,
                    MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                _wpfElectronicFormsInfo.buttonJScript.Focus();
            }
            finally
            {
                // Focus returns to the script button whether the dialog was confirmed, cancelled
                // or failed.
                _wpfElectronicFormsInfo.buttonJScript.Focus();
            }
        }
        /// <summary>
        /// Stores trimmed help text on every change, with no guard check; an empty box stores an
        /// empty string, which ValidateItem then rejects.
        /// </summary>
        public void txtHelpText_TextChanged(object sender, TextChangedEventArgs e)
        {
            PPUtility.FormField fi = lstFromControls.SelectedItem as PPUtility.FormField;
            if (fi != null)
            {
                fi.HelpText = _wpfElectronicFormsInfo.txtHelpText.Text.Trim();
            }
        }
        #endregion Form Controls UI Fucntions

        /// <summary>
        /// Clamps CurrentTaskNo into the list's range and selects that item. For example with 5
        /// items, 7 becomes 4 and -2 becomes 0; with an empty list, 0 becomes -1 and no selection
        /// is made.
        /// </summary>
        protected override void SelectCurrentTask()
        {
            //Bring Current List Task Into View
            if (CurrentTaskNo < 0)
            {
                CurrentTaskNo = 0;
            }
            else if (CurrentTaskNo >= lstData.Items.Count)
            {
                CurrentTaskNo = lstData.Items.Count - 1;
            }

            //Auto-Select List item
            if (lstData.Items.Count > 0)
            {
                lstData.SelectedIndex = CurrentTaskNo;
            }
        }

        #region damn broken wpf transistion file code
        /// <summary>
        /// Disposes the designer container when present, then lets the base class dispose the form
        /// and its controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the professional layout: the list fills the top 40 percent and the ElementHost
        /// with the WPF panel the bottom 60 percent, with DPI-based scaling. The form starts with
        /// zero opacity and no border, and the list's SelectedIndexChanged is wired to the
        /// selection handler.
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
            this.lstFromControls.AccessibleName = "List of form controls";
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
            // frmElectronicFormsInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(540, 425);
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmElectronicFormsInfo";
            this.Opacity = 0D;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "frmAltTextInfo";
            this.tableLayoutPanel1.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        /// <summary>
        /// Builds the older layout: a 20-pixel label row, the list filling the middle, and a
        /// 32-pixel row for the hidden Next button, with font-based scaling. No WPF panel or
        /// ElementHost is created here.
        /// </summary>
        private void InitializeComponentoLD()
        {
            this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
            this.btnApply = new System.Windows.Forms.Button();
            this.lstFromControls = new System.Windows.Forms.ListBox();
            label2 = new Label();

            this.tableLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            this.tableLayoutPanel1.BackColor = System.Drawing.SystemColors.Window;
            this.tableLayoutPanel1.ColumnCount = 1;
            this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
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
            //Button
            this.btnApply.BackColor = System.Drawing.SystemColors.ButtonFace;
            this.btnApply.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.btnApply.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.btnApply.Location = new System.Drawing.Point(3, 396);
            this.btnApply.Name = "btnApply";
            this.btnApply.Size = new System.Drawing.Size(75, 25);
            this.btnApply.TabIndex = 26;
            this.btnApply.Text = "Next >>";
            this.btnApply.UseVisualStyleBackColor = false;
            // The button is created and placed but hidden, so it takes no part in navigation.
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
            // Wired through SelectedValueChanged rather than SelectedIndexChanged, but it calls
            // the same selection handler.
            this.lstFromControls.SelectedValueChanged += new EventHandler(this.lstFromControls_SelectedIndexChanged);

            label2.AutoSize = true;
            label2.Dock = DockStyle.Fill;
            label2.Location = new Point(0, 5);
            label2.Margin = new Padding(0, 5, 0, 0);
            label2.Name = "label2";
            label2.Size = new Size(540, 15);
            label2.TabIndex = 28;
            label2.Text = "Form Controls in Document";
            label2.TextAlign = ContentAlignment.MiddleLeft;

            // 
            // frmElectronicFormsInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(540, 425);
            this.Controls.Add(this.tableLayoutPanel1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmElectronicFormsInfo";
            this.Opacity = 0D;
            this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            this.Text = "frmAltTextInfo";
            this.tableLayoutPanel1.ResumeLayout(false);
            // Layout is resumed and then performed so the grid sizes its rows before the form is
            // shown.
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
