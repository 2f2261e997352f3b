/*
 * Runs a verifier step that lists a Word document's form elements (legacy form fields, supported
 * content controls and ActiveX Forms controls) and lets the user attach help text, maximum length,
 * size, unit and button actions to each. LoadData fills lstFromControls with WordFieldInfo items,
 * reading each element's stored meta attributes or deriving defaults and writing them back.
 * Selecting an item pushes its values into the hosted WPF panel, and the panel's change handlers
 * write edits back into the item and the element's meta attributes. All handlers share the
 * _updatingFormControlsList flag, so values set by code are not written back as user edits. The
 * navigation overrides walk the list and block leaving while an item lacks help text or the shown
 * Submit action has no submit type.
 */
using System;
using System.Xml;
using Microsoft.Office.Interop.Word;
using GarsaNex.PAW.Common;
using System.Windows.Forms;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace GarsaNex.PAW.Converters.Word.Verifiers.Forms
{
    [Plugin(PluginType.Verifier)]
    public partial class frmElectronicFormsInfo : VerifierBase
    {
        /// <summary>
        /// Re-entrancy guard. It is set while code fills the WPF panel or rebuilds a list entry,
        /// and every change handler that checks it returns at once instead of treating those
        /// changes as user edits.
        /// </summary>
        private bool _updatingFormControlsList = false;
        /// <summary>
        /// Unit currently shown in the panel, shared by every item. Loaders convert newly derived
        /// point sizes into it and selection converts stored sizes into it. Only the unit combo box
        /// changes it.
        /// </summary>
        private MathUtility.enMeasurementUnit _unit = MathUtility.enMeasurementUnit.Inches;
        /// <summary>
        /// Builds the base verifier UI first, then one of two layouts. The professional edition
        /// gets the WPF panel and its event wiring; any other edition gets the plain
        /// list-with-label layout, and _wpfElectronicFormsInfo is never assigned on that path.
        /// </summary>
        public frmElectronicFormsInfo()
        {
            base.InitializeComponent();
            if (GarsaNex.PAW.Common.Globals.IsProfessional)
            {

                InitializeComponent();
                // Maximum length is committed on LostFocus rather than on each keystroke, so a
                // half-typed number is parsed only once the user leaves the box; that is why this
                // handler takes RoutedEventArgs.
                _wpfElectronicFormsInfo.tbMaxTextLength.LostFocus += new System.Windows.RoutedEventHandler(this.tbMaxTextLength_TextChanged);
                // Width, height, URL and help text are committed on every TextChanged, so each
                // keystroke is parsed and written to the element's meta attributes.
                _wpfElectronicFormsInfo.tbWidth.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.tbWidth_TextChanged);
                _wpfElectronicFormsInfo.tbHeight.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.tbHeight_TextChanged);
                _wpfElectronicFormsInfo.tbURL.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.tbURL_TextChanged);
                _wpfElectronicFormsInfo.txtHelpText.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.txtHelpText_TextChanged);
                _wpfElectronicFormsInfo.comboBoxUnit.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.comboBoxUnit_SelectedIndexChanged);
                _wpfElectronicFormsInfo.comboBoxAction.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.comboBoxAction_SelectedIndexChanged);
                _wpfElectronicFormsInfo.comboBoxSubmitType.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.comboBoxSubmitType_SelectedIndexChanged);
                // Enter in the help-text box is caught here so that it adds a line break; see
                // PreviewKeyDown.
                _wpfElectronicFormsInfo.txtHelpText.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(PreviewKeyDown);
                _wpfElectronicFormsInfo.buttonJScript.Click += new System.Windows.RoutedEventHandler(this.buttonJScript_Click);
            }
            else
            {
                this.InitializeComponentoLD();
            }

        }
        /// <summary>
        /// Handles Enter in the help text box by appending Environment.NewLine to the end of the
        /// text, not at the caret, and moving the caret to the end. Marking the event handled stops
        /// the key's default processing. Other keys pass through untouched.
        /// </summary>
        private void PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                // sender is taken to be a WPF TextBox; only txtHelpText is wired to this handler.
                System.Windows.Controls.TextBox textBox = sender as System.Windows.Controls.TextBox;
                textBox.Text = textBox.Text + System.Environment.NewLine;
                textBox.SelectionStart = textBox.Text.Length;
                e.Handled = true;                
            }
        }
        /// <summary>
        /// Adds one legacy form field to the list and fills its WordFieldInfo from the field's meta
        /// attributes. Each missing attribute is derived from the field and written back, so a
        /// later load reads the stored value instead of deriving it again. The item is added to the
        /// list before its values are set, and Select runs last.
        /// </summary>
        protected void LoadFormField(Microsoft.Office.Interop.Word.FormField field)
        {
            // Set before the field is wrapped and before its meta attributes are read or written.
            MSWordUtility.WordApp = WordConverter.WordApp;
            WordFieldInfo wfi = new WordFieldInfo(field, lstFromControls);
            // Items.Add returns the new entry's index. ValidateItem later uses it to reselect this
            // item.
            wfi.listIndex = lstFromControls.Items.Add(wfi);

            // Max Length.
            if (field.GetMetaAtt(enMetaTags.enMaxLength) != null && ! field.GetMetaAtt(enMetaTags.enMaxLength).Trim().Equals(""))
                wfi.MaxFieldLength = Int32.Parse(field.GetMetaAtt(enMetaTags.enMaxLength));
            else
            {
                // No stored max length. A text input whose TextInput.Width is positive uses that
                // number and stores it. Any other field type, or a width of 0, gets 0, which the
                // panel shows as a blank box.
                if (field.Type == Microsoft.Office.Interop.Word.WdFieldType.wdFieldFormTextInput 
                    && field.TextInput.Width > 0)
                {
                    wfi.MaxFieldLength = field.TextInput.Width;
                    field.SetMetaAtt(enMetaTags.enMaxLength, field.TextInput.Width.ToString());
                }
                else
                {
                    wfi.MaxFieldLength = 0;
                    field.SetMetaAtt(enMetaTags.enMaxLength, "0");
                }
            }

            // Width
            if (field.GetMetaAtt(enMetaTags.enWidth) != null && !field.GetMetaAtt(enMetaTags.enWidth).Trim().Equals(""))
                wfi.Width = Single.Parse(field.GetMetaAtt(enMetaTags.enWidth));
            else if (field.Type != Microsoft.Office.Interop.Word.WdFieldType.wdFieldFormCheckBox && field.Range.Characters.Count >= 1)
            {
                // calculateFormSize runs only when no width is stored, the field is not a check
                // box and its range has at least one character. The Width it leaves on the item is
                // treated as points and converted to the current unit before it is stored.
                wfi.calculateFormSize();
                wfi.Width = (float)MathUtility.ConvertUnits(wfi.Width, MathUtility.enMeasurementUnit.Points, _unit);
                field.SetMetaAtt(enMetaTags.enWidth, wfi.Width.ToString());
            }

            // Height
            if (field.GetMetaAtt(enMetaTags.enHeight) != null && !field.GetMetaAtt(enMetaTags.enHeight).Trim().Equals(""))
                wfi.Height = Single.Parse(field.GetMetaAtt(enMetaTags.enHeight));
            else if (field.Type != Microsoft.Office.Interop.Word.WdFieldType.wdFieldFormCheckBox && field.Range.Characters.Count >= 1)
            {
                // Converts whatever Height the item already holds, treating it as points.
                // calculateFormSize is called only in the width branch above.
                wfi.Height = (float)MathUtility.ConvertUnits(wfi.Height, MathUtility.enMeasurementUnit.Points, _unit);
                field.SetMetaAtt(enMetaTags.enHeight, wfi.Height.ToString());
            }
            // Default unit for the item. A stored centimeter or millimeter unit below may override
            // it.
            wfi.Unit = this._unit;

            // Unit.
            if (field.GetMetaAtt(enMetaTags.enUnit) != null && !field.GetMetaAtt(enMetaTags.enUnit).Trim().Equals(""))
            {
                // Case-insensitive match on a few spellings, so "CM", "centimeter" and
                // "Centimeters" all select centimeters. Any other stored text, such as "Inches",
                // leaves the item on the current unit and leaves the combo box text alone.
                string unit = field.GetMetaAtt(enMetaTags.enUnit).ToLower();
                if (unit.Equals("centimeters") || unit.Equals("cm") || unit.Equals("centimeter"))
                {
                    wfi.Unit = MathUtility.enMeasurementUnit.Centimeters;
                    // Also sets the panel's unit combo box text to match the item's stored unit.
                    _wpfElectronicFormsInfo.comboBoxUnit.Text = "Centimeters";
                }
                else if (unit.Equals("millimeters") || unit.Equals("mm") || unit.Equals("millimeter"))
                {
                    wfi.Unit = MathUtility.enMeasurementUnit.Millimeters;
                    _wpfElectronicFormsInfo.comboBoxUnit.Text = "Millimeters";
                }
            }
            else
            {
                // No stored unit, so the current unit's enum name is recorded, e.g. "Inches" with
                // the default. The selection handler later compares it against _unit.ToString().
                field.SetMetaAtt(enMetaTags.enUnit, _unit.ToString());
            }

            // Select field after loading data.
            wfi.Select();
        }
        /// <summary>
        /// Content-control counterpart of LoadFormField with the same read, or derive and store,
        /// pattern. Max length is never derived and defaults to 0, and height comes from the font
        /// size.
        /// </summary>
        protected void LoadContentControl(Microsoft.Office.Interop.Word.ContentControl contentCtrl)
        {
            MSWordUtility.WordApp = WordConverter.WordApp;
            // Skip picture content controls.
            if (contentCtrl.Type == WdContentControlType.wdContentControlPicture)
                return;

            WordFieldInfo wfi = new WordFieldInfo(contentCtrl, lstFromControls);
            wfi.listIndex = lstFromControls.Items.Add(wfi);

            // Max Length.
            if (contentCtrl.GetMetaAtt(enMetaTags.enMaxLength) != null && !contentCtrl.GetMetaAtt(enMetaTags.enMaxLength).Trim().Equals(""))
                wfi.MaxFieldLength = Int32.Parse(contentCtrl.GetMetaAtt(enMetaTags.enMaxLength));
            else
            {
                // Nothing is read from the control here: a missing value becomes 0 and is stored.
                wfi.MaxFieldLength = 0;
                contentCtrl.SetMetaAtt(enMetaTags.enMaxLength, "0");
            }

            // Width
            if (contentCtrl.GetMetaAtt(enMetaTags.enWidth) != null && !contentCtrl.GetMetaAtt(enMetaTags.enWidth).Trim().Equals(""))
                wfi.Width = Single.Parse(contentCtrl.GetMetaAtt(enMetaTags.enWidth));
            else if (contentCtrl.Range.Characters.Count >= 1)
            {
                // Width comes from calculateFormSize, is treated as points and is converted to the
                // current unit. This happens only when the control's range has at least one
                // character.
                wfi.calculateFormSize();
                wfi.Width = (float)MathUtility.ConvertUnits(wfi.Width, MathUtility.enMeasurementUnit.Points, _unit);
                contentCtrl.SetMetaAtt(enMetaTags.enWidth, wfi.Width.ToString());
            }

            // Height
            if (contentCtrl.GetMetaAtt(enMetaTags.enHeight) != null && !contentCtrl.GetMetaAtt(enMetaTags.enHeight).Trim().Equals(""))
                wfi.Height = Single.Parse(contentCtrl.GetMetaAtt(enMetaTags.enHeight));
            else if (contentCtrl.Range.Characters.Count >= 1)
            {
                // Height is 1.1 times the control's font size in points before conversion. A
                // 12-point font gives 13.2 points, which is then converted into the current unit
                // and stored.
                wfi.Height = contentCtrl.FontSize() * 1.1f;
                wfi.Height = (float)MathUtility.ConvertUnits(wfi.Height, MathUtility.enMeasurementUnit.Points, _unit);
                contentCtrl.SetMetaAtt(enMetaTags.enHeight, wfi.Height.ToString());
            }
            wfi.Unit = this._unit;

            // Unit.
            if (contentCtrl.GetMetaAtt(enMetaTags.enUnit) != null && !contentCtrl.GetMetaAtt(enMetaTags.enUnit).Trim().Equals(""))
            {
                // Same unit spellings as LoadFormField; unrecognised text keeps the current unit.
                string unit = contentCtrl.GetMetaAtt(enMetaTags.enUnit).ToLower();
                if (unit.Equals("centimeters") || unit.Equals("cm") || unit.Equals("centimeter"))
                {
                    wfi.Unit = MathUtility.enMeasurementUnit.Centimeters;
                    _wpfElectronicFormsInfo.comboBoxUnit.Text = "Centimeters";
                }
                else if (unit.Equals("millimeters") || unit.Equals("mm") || unit.Equals("millimeter"))
                {
                    wfi.Unit = MathUtility.enMeasurementUnit.Millimeters;
                    _wpfElectronicFormsInfo.comboBoxUnit.Text = "Millimeters";
                }
            }
            else
            {
                // No stored unit: the current unit's enum name is recorded for later comparison on
                // selection.
                contentCtrl.SetMetaAtt(enMetaTags.enUnit, _unit.ToString());
            }

            // Select field after loading data.
            wfi.Select();
        }
        /// <summary>
        /// Adds an ActiveX field to the list only when it has an OLE object whose class type begins
        /// with one of eight Microsoft Forms control prefixes; anything else is skipped and gets no
        /// list entry. Max length and sizes are read from the OLE object through late binding
        /// rather than from the Word range.
        /// </summary>
        protected void LoadOCXField(Microsoft.Office.Interop.Word.Field field)
        {
            //check if this field is with OCX object and acceptable, if not - leave this field
            if (field == null || field.OLEFormat == null)
                return;
            // Lowercased once so the prefix tests match class types such as "Forms.TextBox.1"
            // whatever their case.
            string oleFormatClassType = field.OLEFormat.ClassType.ToLower();
            if (          !oleFormatClassType.StartsWith("forms.textbox.") && !oleFormatClassType.StartsWith("forms.checkbox.")
                       && !oleFormatClassType.StartsWith("forms.label.")
                       && !oleFormatClassType.StartsWith("forms.optionbutton.") && !oleFormatClassType.StartsWith("forms.combobox.")
                       && !oleFormatClassType.StartsWith("forms.commandbutton.") && !oleFormatClassType.StartsWith("forms.listbox.")
                       && !oleFormatClassType.StartsWith("forms.togglebutton.") ) 
                return;

            WordFieldInfo wfi = new WordFieldInfo(field, lstFromControls);
            wfi.listIndex = lstFromControls.Items.Add(wfi);

            // Max Length.
            if (field.GetMetaAtt(enMetaTags.enMaxLength) != null && !field.GetMetaAtt(enMetaTags.enMaxLength).Trim().Equals(""))
                wfi.MaxFieldLength = Int32.Parse(field.GetMetaAtt(enMetaTags.enMaxLength));
            else
            {
                // Only text boxes and combo boxes have a MaxLength to read. It is fetched by name
                // through InvokeMember on the OLE object and unboxed to int, and every other
                // control gets 0. Either value is then stored as text.
                if (wfi.WordOCXField.OLEFormat.ClassType.ToLower().StartsWith("forms.textbox.") || wfi.WordOCXField.OLEFormat.ClassType.ToLower().StartsWith("forms.combobox."))
                {
                    wfi.MaxFieldLength = (int)wfi.WordOCXField.GetType().InvokeMember("MaxLength", BindingFlags.GetProperty, null, wfi.WordOCXField.OLEFormat.Object, null);
                }
                else
                {
                    wfi.MaxFieldLength = 0;
                }
                field.SetMetaAtt(enMetaTags.enMaxLength, wfi.MaxFieldLength.ToString());
            }

            // Width
            if (field.GetMetaAtt(enMetaTags.enWidth) != null && !field.GetMetaAtt(enMetaTags.enWidth).Trim().Equals(""))
                wfi.Width = Single.Parse(field.GetMetaAtt(enMetaTags.enWidth));
            else if (field.Result.Characters.Count >= 1)
            {
                // Width is read by name from the OLE object, in points, then converted to the
                // current unit and stored. This happens only when the field result has at least
                // one character.
                object objWidth = field.GetType().InvokeMember("Width", BindingFlags.GetProperty, null, field.OLEFormat.Object, null);
                // The (float) unbox requires the property to come back as a Single.
                wfi.Width = (float)objWidth;
                wfi.Width = MathUtility.ConvertUnits(wfi.Width, MathUtility.enMeasurementUnit.Points, _unit);
                field.SetMetaAtt(enMetaTags.enWidth, wfi.Width.ToString());
            }

            // Height
            if (field.GetMetaAtt(enMetaTags.enHeight) != null && !field.GetMetaAtt(enMetaTags.enHeight).Trim().Equals(""))
                wfi.Height = Single.Parse(field.GetMetaAtt(enMetaTags.enHeight));
            else if (field.Result.Characters.Count >= 1)
            {
                // Height is read the same way as width: by name from the OLE object, in points,
                // then converted and stored.
                object objHeight = field.GetType().InvokeMember("Height", BindingFlags.GetProperty, null, field.OLEFormat.Object, null);
                wfi.Height = (float)objHeight;
                wfi.Height = MathUtility.ConvertUnits(wfi.Height, MathUtility.enMeasurementUnit.Points, _unit);
                field.SetMetaAtt(enMetaTags.enHeight, wfi.Height.ToString());
            }
            wfi.Unit = this._unit;

            // Unit.
            if (field.GetMetaAtt(enMetaTags.enUnit) != null && !field.GetMetaAtt(enMetaTags.enUnit).Trim().Equals(""))
            {
                // Same unit spellings as the other loaders; unrecognised text keeps the current
                // unit.
                string unit = field.GetMetaAtt(enMetaTags.enUnit).ToLower();
                if (unit.Equals("centimeters") || unit.Equals("cm") || unit.Equals("centimeter"))
                {
                    wfi.Unit = MathUtility.enMeasurementUnit.Centimeters;
                    _wpfElectronicFormsInfo.comboBoxUnit.Text = "Centimeters";
                }
                else if (unit.Equals("millimeters") || unit.Equals("mm") || unit.Equals("millimeter"))
                {
                    wfi.Unit = MathUtility.enMeasurementUnit.Millimeters;
                    _wpfElectronicFormsInfo.comboBoxUnit.Text = "Millimeters";
                }
            }
            else
            {
                field.SetMetaAtt(enMetaTags.enUnit, _unit.ToString());
            }

            // Command and toggle buttons also carry an action, a submit URL and a submit type. The
            // action name, e.g. "Submit" or "Custom Script", is kept under the enJScript tag,
            // while buttonJScript_Click stores the script text itself under enScriptText. Missing
            // values are set to empty strings.
            if (oleFormatClassType.StartsWith("forms.commandbutton.")
                || oleFormatClassType.StartsWith("forms.togglebutton."))
            {
                // Button Action
                if (field.GetMetaAtt(enMetaTags.enJScript) != null && !field.GetMetaAtt(enMetaTags.enJScript).Trim().Equals(""))
                    wfi.ButtonAction = field.GetMetaAtt(enMetaTags.enJScript);
                else
                {
                    field.SetMetaAtt(enMetaTags.enJScript, "");
                }
                // Submit URL
                if (field.GetMetaAtt(enMetaTags.enSubmitURL) != null && !field.GetMetaAtt(enMetaTags.enSubmitURL).Trim().Equals(""))
                    wfi.SubmitURL = field.GetMetaAtt(enMetaTags.enSubmitURL);
                else
                {
                    field.SetMetaAtt(enMetaTags.enSubmitURL, "");
                }
                // Submit Type
                if (field.GetMetaAtt(enMetaTags.enSubmitType) != null && !field.GetMetaAtt(enMetaTags.enSubmitType).Trim().Equals(""))
                    wfi.SubmitType = field.GetMetaAtt(enMetaTags.enSubmitType);
                else
                {
                    field.SetMetaAtt(enMetaTags.enSubmitType, "");
                }
            }
            // Select field after loading data.
            wfi.Select();
        }
        /// <summary>Lists the document's supported form fields, content controls and form controls.</summary>
        public override void LoadData()
        {
            // lstData is pointed at this form's list box before the list is refilled.
            lstData = lstFromControls;
            // Clearing and re-adding rebuilds every WordFieldInfo. The list order is form fields,
            // then content controls, then ActiveX fields; NextTask and PreviousTask step through
            // that order and CurrentTaskNo indexes it.
            lstFromControls.Items.Clear();
            foreach (Microsoft.Office.Interop.Word.FormField field in WordConverter.WDoc.FormFields)
                if (IsSupportedField(field)) LoadFormField(field);
            foreach (Microsoft.Office.Interop.Word.ContentControl contentCtrl in WordConverter.WDoc.ContentControls)
                if (IsSupportedField(contentCtrl)) LoadContentControl(contentCtrl);
            // Only wdFieldOCX fields reach LoadOCXField, which filters them further by class type.
            foreach (Microsoft.Office.Interop.Word.Field field in WordConverter.WDoc.Fields)
                if (field.Type == Microsoft.Office.Interop.Word.WdFieldType.wdFieldOCX) LoadOCXField(field);
        }

        /// <summary>
        /// Accepts a content control only if it is not null, not in a text frame story, and is rich
        /// text, plain text, combo box, drop-down list or group. Building block galleries and every
        /// other type, pictures included, return false.
        /// </summary>
        public static bool IsSupportedField(Microsoft.Office.Interop.Word.ContentControl contentControl)
        {

            if (contentControl != null)
            {
                if (contentControl.Range.StoryType == WdStoryType.wdTextFrameStory)
                    return false;
                switch (contentControl.Type)
                {
                    case WdContentControlType.wdContentControlBuildingBlockGallery:
                        return false;
                    case WdContentControlType.wdContentControlRichText:
                    case WdContentControlType.wdContentControlText:
                    case WdContentControlType.wdContentControlComboBox:
                    case WdContentControlType.wdContentControlDropdownList:
                    case WdContentControlType.wdContentControlGroup:
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Accepts enabled text inputs, drop-downs and check boxes, and also PAGEREF fields. A
        /// disabled field returns false, and so does any exception while reading Enabled.
        /// </summary>
        public static bool IsSupportedField(Microsoft.Office.Interop.Word.FormField field)
        {
            if (field != null)
            {
                try
                {
                    if (field.Enabled == false)
                        return false;
                }
                catch
                {
                    return false;
                }
                switch (field.Type)
                {
                    case WdFieldType.wdFieldFormTextInput: // Text Input
                    case WdFieldType.wdFieldFormDropDown: // Drop Down
                    case WdFieldType.wdFieldFormCheckBox: // Check Box
                        return true;
                }
                // Checked after the switch; a type not matched by either test returns false.
                if (field.Type == WdFieldType.wdFieldPageRef)
                    return true;
            }
            return false;
        }
       
        /// <summary>
        /// Returns false, after telling the user and moving focus, when fi has no help text or when
        /// the panel shows a Submit action with an empty submit type. The Submit test reads the
        /// combo boxes as currently displayed, which reflect the selected list item rather than fi.
        /// </summary>
        private bool ValidateItem(WordFieldInfo fi)
        {
            // Temporarily have all fields to contain help text
            if (_wpfElectronicFormsInfo.txtHelpText == null)
                return true;
            // Null or empty help text fails. Whitespace alone is not tested here, but the help
            // text handler stores trimmed text, so typed spaces are stored as empty.
            if (fi.HelpText == null || fi.HelpText == "")
            {
                // Setting the index raises lstFromControls_SelectedIndexChanged, which loads fi
                // into the panel before the message appears.
                lstFromControls.SelectedIndex = fi.listIndex;
                SaveFocus();
                fi.Select();
                RestoreFocus();
                // Switches the Word window to print preview, and DoEvents processes pending window
                // messages before the modal message box opens.
                WordConverter.WWin.View.Type = WdViewType.wdPrintPreview;
                System.Windows.Forms.Application.DoEvents();
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_NO_HELP_TEXT"), ResourceManager.ApplicationName, 
                                 MessageBoxButtons.OK, MessageBoxIcon.Error);                
                _wpfElectronicFormsInfo.txtHelpText.Focus();
                return false;
            }
            else {
                // Only an action shown as exactly "Submit" needs a submit type.
                if (_wpfElectronicFormsInfo.comboBoxAction.Text == "Submit")
                {
                    if (_wpfElectronicFormsInfo.comboBoxSubmitType.Text == string.Empty)
                    {
                        TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_NO_SUBMIT_TYPE"), ResourceManager.ApplicationName,
                                 MessageBoxButtons.OK, MessageBoxIcon.Error);
                        _wpfElectronicFormsInfo.comboBoxSubmitType.Focus();
                        return false;
                    }
                } 
            }
            return true;
        }

        /// <summary>
        /// Checks items in list order and stops at the first failure, which ValidateItem has
        /// already selected and reported. An empty list passes.
        /// </summary>
        private bool ValidateAll()
        {
            for (int i = 0; i < lstFromControls.Items.Count; i++)
            {
                WordFieldInfo fi = lstFromControls.Items[i] as WordFieldInfo;
                if (!ValidateItem(fi))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// While Resetting is true, validation is skipped so the step can always be left.
        /// </summary>
        public override bool CanDeactivate
        {
            get
            {
                if (!Resetting)
                    return ValidateAll();
                return true;
            }
        }

        /// <summary>
        /// Hides the form only when validation passes or a reset is under way. On failure the step
        /// stays visible and false is returned.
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
        /// Moves the selection one item forward inside this step. It returns true when the selected
        /// item failed validation, when nothing was selected and the first item is now selected, or
        /// when the selection advanced. It returns false on an empty list, at the last item, or
        /// when a shown Submit action lacks a submit type.
        /// </summary>
        public override bool NextTask()
        {
            if (lstFromControls.SelectedIndex >= 0 && !ValidateItem(lstFromControls.SelectedItem as WordFieldInfo))
                return true;
            if (lstFromControls.Items.Count > 0)
            {
                if (_wpfElectronicFormsInfo.comboBoxAction.Text == "Submit")
                {
                    if (_wpfElectronicFormsInfo.comboBoxSubmitType.Text == string.Empty)
                    {
                        TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_NO_SUBMIT_TYPE"), ResourceManager.ApplicationName,
                                 MessageBoxButtons.OK, MessageBoxIcon.Error);
                        _wpfElectronicFormsInfo.comboBoxSubmitType.Focus();
                        return false;
                    }
                }
                // No selection yet, so the first item is selected. Example: with three valid items
                // and none selected, successive calls return true with indexes 0, 1 and 2 selected
                // in turn; the fourth call, at index 2 of 3, returns false.
                if (lstFromControls.SelectedItem == null)
                {
                    lstFromControls.SelectedIndex = 0;
                    if (_wpfElectronicFormsInfo.txtHelpText != null)
                        _wpfElectronicFormsInfo.txtHelpText.Focus();
                    return true;
                }
                else if (lstFromControls.SelectedIndex < (lstFromControls.Items.Count - 1))
                {
                    lstFromControls.SelectedIndex++;
                    if (_wpfElectronicFormsInfo.txtHelpText != null)
                        _wpfElectronicFormsInfo.txtHelpText.Focus(); 
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Steps back one item. It returns false when the first item or nothing is selected, so
        /// SelectedIndex never goes below 0.
        /// </summary>
        public override bool PreviousTask()
        {
            if (lstFromControls.SelectedIndex <= 0)
                return false;
            lstFromControls.SelectedIndex--;
            return true;
        }
        
        /// <summary>
        /// The step is shown only when the document has fields to list: legacy form fields,
        /// content controls or form controls.
        /// </summary>
        public override bool Activate(bool reloadData)
        {
            // The form becomes visible before the list is checked, even when false is returned.
            Visible = true;
            if (reloadData)
            {
                LoadData();
            }
            // An empty list skips the step whatever the browse mode. Otherwise AlwaysSkip skips
            // and AlwaysStop stops, and any other mode also returns true because the list is known
            // to be non-empty at that point.
            if (lstFromControls.Items.Count == 0)
            {
                return false;
            }
            else if (BrowseMode == VerifierBrowseMode.AlwaysSkip)
                return false;
            else if (BrowseMode == VerifierBrowseMode.AlwaysStop)
                return true;
            else
            {
                return lstFromControls.Items.Count > 0;
            }
        }
        /// <summary>
        /// Browse mode lives in this assembly's application settings, and each assignment saves
        /// them immediately.
        /// </summary>
        public override VerifierBrowseMode BrowseMode
        {
            get
            {
                return Verifiers.Forms.Properties.Settings.Default.BrowseMode;
            }
            set
            {
                Verifiers.Forms.Properties.Settings.Default.BrowseMode = value;
                Verifiers.Forms.Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// Controls if this verifier is applicable.
        /// </summary>
        public override bool IsApplicable
        {
            get
            {
                // Without a Word window the step never applies. Explicit browse modes decide next;
                // otherwise the step applies when any field is an ActiveX control or the document
                // has legacy form fields.
                if (WordConverter.WWin == null)
                    return false;
                if (BrowseMode == VerifierBrowseMode.AlwaysStop)
                    return true;
                if (BrowseMode == VerifierBrowseMode.AlwaysSkip)
                    return false;
                int fieldCount = WordConverter.WDoc.Fields.Count;
                if (fieldCount > 0)
                {
                    // Word collections are 1-based, so the loop runs from 1 to Count inclusive and
                    // stops at the first OCX field.
                    for (int i = 1; i <= fieldCount; i++)
                    {
                        Microsoft.Office.Interop.Word.Field @field = WordConverter.WDoc.Fields[i];
                        if (@field.Type == WdFieldType.wdFieldOCX)
                            return true;
                    }
                }
                return (WordConverter.WDoc.FormFields.Count > 0);
            }
        }

        /// <summary>
        /// Registers one editable setting, BrowseMode, under the navigation category with a
        /// localised name and description. Its last argument is true outside the professional
        /// edition.
        /// </summary>
        public override void LoadSetting()
        {
            Settings.Properties.Add(new PropertySpec(ResourceManager.GetString("SETTING_BROWSE_MODE"), "BrowseMode", typeof(VerifierBrowseMode),
                ResourceManager.GetString("SETTING_CAT_NAV"), ResourceManager.GetString("SETTING_BROWS_MODE_DESC"), !Globals.IsProfessional));
        }

        /// <summary>
        /// Settings are looked up by the property's InternalName, so the spec registered in
        /// LoadSetting maps to Settings.Default["BrowseMode"].
        /// </summary>
        protected override void GetSettingValue(object sender, PropertySpecEventArgs e)
        {
            e.Value = Verifiers.Forms.Properties.Settings.Default[e.Property.InternalName];
        }

        /// <summary>
        /// Writes the value under the same InternalName and saves the settings straight away.
        /// </summary>
        protected override void SetSettingValue(object sender, PropertySpecEventArgs e)
        {
            Verifiers.Forms.Properties.Settings.Default[e.Property.InternalName] = e.Value;
            Verifiers.Forms.Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Loads the selected item into the WPF panel. It resets enablement, clears the boxes,
        /// enables the inputs that apply to the element's kind and shows stored values converted
        /// into the current unit. When sender is not null it also moves the Word selection to the
        /// element. The re-entrancy flag is held throughout, so the panel's guarded handlers ignore
        /// these updates.
        /// </summary>
        public void lstFromControls_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_updatingFormControlsList)
                return;
            _updatingFormControlsList = true;
            WordFieldInfo wfi = null;
            try
            {
                // SaveFocus and RestoreFocus bracket the whole update; RestoreFocus runs in
                // finally, even after an error.
                SaveFocus();

                // The task number follows the list index, so it is -1 when nothing is selected.
                CurrentTaskNo = lstFromControls.SelectedIndex;
                wfi = lstFromControls.SelectedItem as WordFieldInfo;
                // The panel is filled only when an item is selected and the WPF panel's controls
                // exist.
                if (wfi != null 
                    && _wpfElectronicFormsInfo.tbMaxTextLength != null)
                {              
                    // Defaults before specialising: help text and max length enabled, every
                    // button-related input disabled, every value box emptied.
                    _wpfElectronicFormsInfo.txtHelpText.IsEnabled = true;
                    _wpfElectronicFormsInfo.tbMaxTextLength.IsEnabled = true;
                    _wpfElectronicFormsInfo.comboBoxAction.IsEnabled = false;
                    _wpfElectronicFormsInfo.comboBoxSubmitType.IsEnabled = false;
                    _wpfElectronicFormsInfo.tbURL.IsEnabled = false;
                    _wpfElectronicFormsInfo.buttonJScript.IsEnabled = false;

                    _wpfElectronicFormsInfo.tbMaxTextLength.Text = string.Empty;     
                    _wpfElectronicFormsInfo.tbHeight.Text = string.Empty;       
                    _wpfElectronicFormsInfo.tbWidth.Text = string.Empty;          
                    _wpfElectronicFormsInfo.tbURL.Text = string.Empty;
                    _wpfElectronicFormsInfo.comboBoxSubmitType.Text = string.Empty;
                    _wpfElectronicFormsInfo.comboBoxAction.Text = string.Empty;

                    string oleFormatClassType = "";
                    // ActiveX elements cannot have their size or unit edited. Max length stays
                    // enabled only for text boxes and combo boxes, and only command and toggle
                    // buttons get the action combo.
                    if (wfi.WordOCXField != null)
                    {
                        oleFormatClassType = wfi.WordOCXField.OLEFormat.ClassType.ToLower();
                        _wpfElectronicFormsInfo.tbWidth.IsEnabled = false;
                        _wpfElectronicFormsInfo.tbHeight.IsEnabled = false;
                        _wpfElectronicFormsInfo.comboBoxUnit.IsEnabled = false;
                        if (!oleFormatClassType.StartsWith("forms.textbox.")
                            && !oleFormatClassType.StartsWith("forms.combobox."))
                        {
                            _wpfElectronicFormsInfo.tbMaxTextLength.IsEnabled = false;
                        }

                        if (oleFormatClassType.StartsWith("forms.commandbutton.")
                            || oleFormatClassType.StartsWith("forms.togglebutton."))
                        {
                            _wpfElectronicFormsInfo.comboBoxAction.Text = "";
                            _wpfElectronicFormsInfo.comboBoxAction.IsEnabled = true;

                            // The stored action name decides the further inputs. "submit", in any
                            // case, enables and fills URL and submit type; "custom script" enables
                            // the script button; anything else leaves them disabled.
                            if (wfi.GenericField.GetMetaAtt(enMetaTags.enJScript) != null && !wfi.GenericField.GetMetaAtt(enMetaTags.enJScript).Trim().Equals(""))
                            {
                                string buttonAction = wfi.GenericField.GetMetaAtt(enMetaTags.enJScript).Trim();
                                _wpfElectronicFormsInfo.comboBoxAction.Text = buttonAction;
                                if (buttonAction.ToLower().Equals("submit"))
                                {
                                    _wpfElectronicFormsInfo.tbURL.Text = "";
                                    _wpfElectronicFormsInfo.tbURL.IsEnabled = true;
                                    _wpfElectronicFormsInfo.comboBoxSubmitType.Text = "";
                                    _wpfElectronicFormsInfo.comboBoxSubmitType.IsEnabled = true;
                                    if (wfi.GenericField.GetMetaAtt(enMetaTags.enSubmitType) != null && !wfi.GenericField.GetMetaAtt(enMetaTags.enSubmitType).Trim().Equals(""))
                                    {
                                        _wpfElectronicFormsInfo.comboBoxSubmitType.Text = wfi.GenericField.GetMetaAtt(enMetaTags.enSubmitType).Trim();
                                    }
                                    if (wfi.GenericField.GetMetaAtt(enMetaTags.enSubmitURL) != null && !wfi.GenericField.GetMetaAtt(enMetaTags.enSubmitURL).Trim().Equals(""))
                                    {
                                        _wpfElectronicFormsInfo.tbURL.Text = wfi.GenericField.GetMetaAtt(enMetaTags.enSubmitURL).Trim();
                                    }

                                }
                                else if (buttonAction.ToLower().Equals("custom script"))
                                {
                                    _wpfElectronicFormsInfo.buttonJScript.IsEnabled = true;
                                }
                            }
                        }
                    }
                    else
                    {
                        _wpfElectronicFormsInfo.tbWidth.IsEnabled = true;
                        _wpfElectronicFormsInfo.tbHeight.IsEnabled = true;
                        _wpfElectronicFormsInfo.comboBoxUnit.IsEnabled = true;
                    }
                    // Help text is copied into the box, then read back trimmed into the item and
                    // its meta attribute, so selecting an item rewrites its help text in trimmed
                    // form.
                    _wpfElectronicFormsInfo.txtHelpText.Text = wfi.HelpText == null ? "" : wfi.HelpText;
                    wfi.HelpText = _wpfElectronicFormsInfo.txtHelpText.Text.Trim();
                    wfi.GenericField.SetMetaAtt(enMetaTags.enHelpText, _wpfElectronicFormsInfo.txtHelpText.Text.Trim());
                    // Check boxes, legacy or ActiveX, and ActiveX option buttons have no editable
                    // length or size.
                    if ((wfi.WordField != null && wfi.WordField.Type == WdFieldType.wdFieldFormCheckBox)
                        || (wfi.WordOCXField != null && (oleFormatClassType.StartsWith("forms.checkbox.")
                                                         || oleFormatClassType.StartsWith("forms.optionbutton.")))
                        )
                    {
                        _wpfElectronicFormsInfo.tbMaxTextLength.IsEnabled = false;
                        _wpfElectronicFormsInfo.tbWidth.IsEnabled = false;
                        _wpfElectronicFormsInfo.tbHeight.IsEnabled = false;
                        _wpfElectronicFormsInfo.comboBoxUnit.IsEnabled = false;
                    }
                    else
                    {
                        // Stored unit, defaulting to "Inches" when none is recorded.
                        string unit = "Inches";
                        if (wfi.GenericField.GetMetaAtt(enMetaTags.enUnit) != null && !wfi.GenericField.GetMetaAtt(enMetaTags.enUnit).Trim().Equals(""))
                        {
                            unit = wfi.GenericField.GetMetaAtt(enMetaTags.enUnit);
                        }
                        // Drop-down form fields and drop-down or combo box content controls cannot
                        // take a max length. For other elements a stored non-zero max length is
                        // shown, and 0 leaves the box blank.
                        if ((wfi.WordField != null && wfi.WordField.Type == WdFieldType.wdFieldFormDropDown)
                            || (wfi.WordCC != null
                            && (wfi.WordCC.Type == WdContentControlType.wdContentControlDropdownList
                            || wfi.WordCC.Type == WdContentControlType.wdContentControlComboBox)))
                        {
                            _wpfElectronicFormsInfo.tbMaxTextLength.IsEnabled = false;
                        }
                        else
                        {
                            if (wfi.GenericField.GetMetaAtt(enMetaTags.enMaxLength) != null && !wfi.GenericField.GetMetaAtt(enMetaTags.enMaxLength).Trim().Equals(""))
                            {
                                if (Int32.Parse(wfi.GenericField.GetMetaAtt(enMetaTags.enMaxLength)) != 0)
                                    _wpfElectronicFormsInfo.tbMaxTextLength.Text = wfi.GenericField.GetMetaAtt(enMetaTags.enMaxLength);
                            }
                        }

                        // An unparseable stored width or height falls back to 0, which is shown as
                        // an empty box.
                        float width = 0;
                        try
                        {
                            if (wfi.GenericField.GetMetaAtt(enMetaTags.enWidth) != null && !wfi.GenericField.GetMetaAtt(enMetaTags.enWidth).Equals(""))
                                width = Single.Parse(wfi.GenericField.GetMetaAtt(enMetaTags.enWidth));
                        }
                        catch (Exception) { width = 0; }

                        float height = 0;
                        try
                        {
                            if (wfi.GenericField.GetMetaAtt(enMetaTags.enHeight) != null && !wfi.GenericField.GetMetaAtt(enMetaTags.enHeight).Equals(""))
                                height = Single.Parse(wfi.GenericField.GetMetaAtt(enMetaTags.enHeight));
                        }
                        catch (Exception) { height = 0; }

                        // If the stored unit differs from the current one, the stored width and
                        // height are converted into the current unit and written back together
                        // with the unit. The comparison is against the enum name, so a stored
                        // "cm", which the loaders accept, counts as different. It matches none of
                        // the three names below, so its numbers stay unconverted while the unit
                        // tag is rewritten to the current unit.
                        if (!unit.Equals(_unit.ToString()))
                        {
                            wfi.Height = (float)MathUtility.ConvertUnits(wfi.Height, MathUtility.enMeasurementUnit.Points, _unit);
                            if (unit.Equals(MathUtility.enMeasurementUnit.Inches.ToString()))
                            {
                                height = MathUtility.ConvertUnits(height, MathUtility.enMeasurementUnit.Inches, _unit);
                                width = MathUtility.ConvertUnits(width, MathUtility.enMeasurementUnit.Inches, _unit);
                            }
                            else if (unit.Equals(MathUtility.enMeasurementUnit.Centimeters.ToString()))
                            {
                                height = MathUtility.ConvertUnits(height, MathUtility.enMeasurementUnit.Centimeters, _unit);
                                width = MathUtility.ConvertUnits(width, MathUtility.enMeasurementUnit.Centimeters, _unit);
                            }
                            else if (unit.Equals(MathUtility.enMeasurementUnit.Millimeters.ToString()))
                            {
                                height = MathUtility.ConvertUnits(height, MathUtility.enMeasurementUnit.Millimeters, _unit);
                                width = MathUtility.ConvertUnits(width, MathUtility.enMeasurementUnit.Millimeters, _unit);
                            }
                            wfi.Unit = _unit;
                            wfi.Height = height; //change width and height of field when user adjust unit button
                            wfi.Width = width;
                            wfi.GenericField.SetMetaAtt(enMetaTags.enUnit, _unit.ToString());
                            wfi.GenericField.SetMetaAtt(enMetaTags.enHeight, wfi.Height.ToString());
                            wfi.GenericField.SetMetaAtt(enMetaTags.enWidth, wfi.Width.ToString());
                        }

                        // Shown sizes are rounded to two decimals, e.g. 1.23456 shows as 1.23,
                        // while the meta attributes keep the unrounded numbers.
                        _wpfElectronicFormsInfo.comboBoxUnit.Text = _unit.ToString();
                        if (width == 0)
                            _wpfElectronicFormsInfo.tbWidth.Text = "";
                        else
                            _wpfElectronicFormsInfo.tbWidth.Text = Math.Round(width, 2).ToString();
                        if (height == 0)
                            _wpfElectronicFormsInfo.tbHeight.Text = "";
                        else
                            _wpfElectronicFormsInfo.tbHeight.Text = Math.Round(height, 2).ToString();
                    }
                }

                // Calls with a null sender refresh the panel without moving the Word selection.
                if (wfi != null && sender != null)
                    wfi.Select();
            }
            catch (Exception ex)
            {
                // Any failure is logged and the list is rebuilt from the document.
                ErrorLogger.LogException(ex);
                LoadData();
            }
            finally
            {
                RestoreFocus();
                // Cleared in finally, so the panel's handlers are not left switched off after an
                // exception.
                _updatingFormControlsList = false;
            }
        }

        /// <summary>
        /// In screen-reader mode, replaces the selected list entry with the same item at the same
        /// index so the list box reads its display text again; outside that mode it does nothing.
        /// The flag keeps the reselection from reloading the panel.
        /// </summary>
        private void UpdateFieldInfo(WordFieldInfo fieldInfo)
        {
            try
            {
                if (Utilities.ScreenReaderMode == PropertiesForm.enYesNo.Yes)
                {
                    _updatingFormControlsList = true;
                    int index = lstFromControls.SelectedIndex;
                    // RemoveAt uses the selected index, so an item must be selected.
                    lstFromControls.Items.RemoveAt(index);
                    lstFromControls.Items.Insert(index, fieldInfo);
                    lstFromControls.SetSelected(index, true);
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
        /// Commits the max length when the box loses focus. Blank means 0. A number is also applied
        /// to the element itself: as TextInput.Width on a legacy text input, or as MaxLength on an
        /// ActiveX text box or combo box through late binding. Non-numeric input shows an error and
        /// clears the box.
        /// </summary>
        public void tbMaxTextLength_TextChanged(object sender, RoutedEventArgs e)
        {
            if (_updatingFormControlsList)
                return;
            try
            {
                if (lstFromControls.SelectedItem == null)
                    return;
                WordFieldInfo fieldInfo = lstFromControls.SelectedItem as WordFieldInfo;
                // Just explicitly set it each time user ends changing the text, update meta info and array for all changes in each attribute.
                if (_wpfElectronicFormsInfo.tbMaxTextLength.Text == null || _wpfElectronicFormsInfo.tbMaxTextLength.Text.Trim().Equals(""))
                    fieldInfo.MaxFieldLength = 0;
                else
                {
                    try
                    {
                        // Example: typing " 40 " sets MaxFieldLength to 40, sets the element's
                        // limit to 40 and writes "40" to the meta attribute.
                        fieldInfo.MaxFieldLength = Int32.Parse(_wpfElectronicFormsInfo.tbMaxTextLength.Text.Trim());
                        if (fieldInfo.WordField != null
                            && fieldInfo.WordField.Type == WdFieldType.wdFieldFormTextInput)
                        {
                            // This is the same property LoadFormField reads as the default max
                            // length.
                            fieldInfo.WordField.TextInput.Width = (int)fieldInfo.MaxFieldLength;
                        }
                        else if (fieldInfo.WordOCXField != null
                            && (fieldInfo.WordOCXField.OLEFormat.ClassType.ToLower().StartsWith("forms.textbox.")
                            || fieldInfo.WordOCXField.OLEFormat.ClassType.ToLower().StartsWith("forms.combobox.")))
                        {
                            // Set by name through late binding, with the new value passed in a
                            // one-element argument array.
                            fieldInfo.WordOCXField.GetType().InvokeMember("MaxLength", BindingFlags.SetProperty, null, fieldInfo.WordOCXField.OLEFormat.Object, new object[] { fieldInfo.MaxFieldLength });
                        }
                    }
                    catch (Exception)
                    {
                        TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_INVALID_NUMERIC_INPUT"), ResourceManager.ApplicationName,
                          MessageBoxButtons.OK, MessageBoxIcon.Error);
                        _wpfElectronicFormsInfo.tbMaxTextLength.Text = "";
                        _wpfElectronicFormsInfo.tbMaxTextLength.Focus();
                        e.Handled = true;
                        return;
                    }
                }
                // The meta attribute gets the trimmed text rather than the parsed number, so blank
                // input is stored as an empty string.
                fieldInfo.GenericField.SetMetaAtt(enMetaTags.enMaxLength, _wpfElectronicFormsInfo.tbMaxTextLength.Text.Trim());

                UpdateFieldInfo(fieldInfo);
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName,
                  MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                _wpfElectronicFormsInfo.tbMaxTextLength.Text = "";
                _wpfElectronicFormsInfo.tbMaxTextLength.Focus();
                e.Handled = true;
            }
        }

        /// <summary>
        /// Commits the width on every change. The value is taken as already in the current unit and
        /// stored without conversion. Blank means 0.
        /// </summary>
        public void tbWidth_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_updatingFormControlsList)
                return;
            try
            {
                if (lstFromControls.SelectedItem == null)
                    return;
                WordFieldInfo fieldInfo = lstFromControls.SelectedItem as WordFieldInfo;

                // Just explicitly set it each time user ends changing the text, update meta info and array for all changes in each attribute.
                if (_wpfElectronicFormsInfo.tbWidth.Text == null || _wpfElectronicFormsInfo.tbWidth.Text.Trim().Equals(""))
                    fieldInfo.Width = 0;
                else
                {
                    try
                    {
                        // Example: "abc" cannot be parsed, so an error is shown and the box
                        // cleared. Clearing raises this handler again, which then sets Width to 0
                        // and stores an empty meta value.
                        fieldInfo.Width = Single.Parse(_wpfElectronicFormsInfo.tbWidth.Text.Trim());
                    }
                    catch (Exception)
                    {
                        TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_INVALID_NUMERIC_INPUT"), ResourceManager.ApplicationName,
                          MessageBoxButtons.OK, MessageBoxIcon.Error);
                        _wpfElectronicFormsInfo.tbWidth.Text = "";
                        _wpfElectronicFormsInfo.tbWidth.Focus();
                        return;
                    }
                }
                fieldInfo.GenericField.SetMetaAtt(enMetaTags.enWidth, _wpfElectronicFormsInfo.tbWidth.Text.Trim());

                UpdateFieldInfo(fieldInfo);
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName,
                  MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                _wpfElectronicFormsInfo.tbWidth.Text = "";
                _wpfElectronicFormsInfo.tbWidth.Focus();
            }
        }

        /// <summary>
        /// Height counterpart of tbWidth_TextChanged with the same blank, parse and error rules,
        /// including the re-entry when the box is cleared.
        /// </summary>
        public void tbHeight_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_updatingFormControlsList)
                return;
            try
            {
                if (lstFromControls.SelectedItem == null)
                    return;
                WordFieldInfo fieldInfo = lstFromControls.SelectedItem as WordFieldInfo;
                // Just explicitly set it each time user ends changing the text, update meta info and array for all changes in each attribute.
                if (_wpfElectronicFormsInfo.tbHeight.Text == null || _wpfElectronicFormsInfo.tbHeight.Text.Trim().Equals(""))
                    fieldInfo.Height = 0;
                else
                {
                    try
                    {
                        fieldInfo.Height = Single.Parse(_wpfElectronicFormsInfo.tbHeight.Text.Trim());
                    }
                    catch (Exception)
                    {
                        TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_INVALID_NUMERIC_INPUT"), ResourceManager.ApplicationName,
                          MessageBoxButtons.OK, MessageBoxIcon.Error);
                        _wpfElectronicFormsInfo.tbHeight.Text = "";
                        _wpfElectronicFormsInfo.tbHeight.Focus();
                        return;
                    }
                }
                fieldInfo.GenericField.SetMetaAtt(enMetaTags.enHeight, _wpfElectronicFormsInfo.tbHeight.Text.Trim());

                UpdateFieldInfo(fieldInfo);
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName,
                  MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                _wpfElectronicFormsInfo.tbHeight.Text = "";
                _wpfElectronicFormsInfo.tbHeight.Focus();
            }
        }

        /// <summary>
        /// Switches the shared current unit to the chosen one and records it on xCheckPoint. When
        /// the new unit differs from the item's, it converts the item's width and height, shows
        /// them rounded and stores them. Unrecognised item text leaves the unit unchanged.
        /// </summary>
        public void comboBoxUnit_SelectedIndexChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (_updatingFormControlsList)
                return;
            try
            {
                if (lstFromControls.SelectedItem == null)
                    return;
                WordFieldInfo fieldInfo = lstFromControls.SelectedItem as WordFieldInfo;
                MathUtility.enMeasurementUnit originalUnit = fieldInfo.Unit;

                // SelectedItem must be a ComboBoxItem; its content is matched exactly against the
                // three unit names.
                string newUnit = ((ComboBoxItem)_wpfElectronicFormsInfo.comboBoxUnit.SelectedItem).Content.ToString();
                try
                {
                    if (newUnit.Equals("Inches"))
                    {
                        fieldInfo.Unit = MathUtility.enMeasurementUnit.Inches;
                    }
                    else if (newUnit.Equals("Centimeters"))
                    {
                        fieldInfo.Unit = MathUtility.enMeasurementUnit.Centimeters;
                    }
                    else if (newUnit.Equals("Millimeters"))
                    {
                        fieldInfo.Unit = MathUtility.enMeasurementUnit.Millimeters;
                    }
                    // _unit changes for every item, not just this one: later selections convert
                    // each item's stored sizes into this unit.
                    _unit = fieldInfo.Unit;
                    xCheckPoint.SetXMLAttributeValue(enMetaTags.enUnit, _unit.ToString());
                    if (originalUnit != fieldInfo.Unit)
                    {
                        float height = fieldInfo.Height;
                        float width = fieldInfo.Width;

                        height = MathUtility.ConvertUnits(height, originalUnit, fieldInfo.Unit);
                        width = MathUtility.ConvertUnits(width, originalUnit, fieldInfo.Unit);

                        // Setting Text raises tbHeight_TextChanged, which stores the rounded
                        // value; the following lines then overwrite it with the unrounded one.
                        // Swapping the order would leave the rounded value stored. The same holds
                        // for width below.
                        _wpfElectronicFormsInfo.tbHeight.Text = Math.Round(height, 2).ToString() ;
                        fieldInfo.Height = height;
                        fieldInfo.GenericField.SetMetaAtt(enMetaTags.enHeight, fieldInfo.Height.ToString());

                        _wpfElectronicFormsInfo.tbWidth.Text = Math.Round(width, 2).ToString();
                        fieldInfo.Width = width;
                        fieldInfo.GenericField.SetMetaAtt(enMetaTags.enWidth, fieldInfo.Width.ToString());

                        fieldInfo.GenericField.SetMetaAtt(enMetaTags.enUnit, fieldInfo.Unit.ToString());
                    }
                }
                catch (System.Exception)
                {
                    TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_INVALID_NUMERIC_INPUT"), ResourceManager.ApplicationName,
                      MessageBoxButtons.OK, MessageBoxIcon.Error);
                    _wpfElectronicFormsInfo.tbHeight.Text = "";
                    _wpfElectronicFormsInfo.tbHeight.Focus();
                    return;
                }

                // Finally stores the combo box text as the unit, which equals the enum name for
                // the three recognised units.
                fieldInfo.GenericField.SetMetaAtt(enMetaTags.enUnit, newUnit);

                UpdateFieldInfo(fieldInfo);
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName,
                  MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                _wpfElectronicFormsInfo.tbHeight.Text = "";
                _wpfElectronicFormsInfo.tbHeight.Focus();
            }
        }

        /// <summary>
        /// Applies the chosen button action. Submit enables submit type and URL; other actions
        /// clear and disable them, and only "Custom Script" enables the script button. The action
        /// name is stored under enJScript.
        /// </summary>
        public void comboBoxAction_SelectedIndexChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (_updatingFormControlsList)
                return;
            try
            {
                if (lstFromControls.SelectedItem == null)
                    return;
        
                // AddedItems[0] is cast to ListBoxItem, which ComboBoxItem derives from.
                string newAction = ((ListBoxItem)e.AddedItems[0]).Content.ToString();
                WordFieldInfo fieldInfo = lstFromControls.SelectedItem as WordFieldInfo;

                if (newAction.Equals("Submit"))
                {
                    _wpfElectronicFormsInfo.comboBoxSubmitType.IsEnabled = true;
                    _wpfElectronicFormsInfo.tbURL.IsEnabled = true;
                    _wpfElectronicFormsInfo.buttonJScript.IsEnabled = false;
                }
                else
                {
                    // Clearing the URL box raises tbURL_TextChanged, which stores an empty submit
                    // URL for the item.
                    _wpfElectronicFormsInfo.comboBoxSubmitType.Text = string.Empty;
                    _wpfElectronicFormsInfo.tbURL.Text = string.Empty;
                    _wpfElectronicFormsInfo.comboBoxSubmitType.IsEnabled = false;
                    _wpfElectronicFormsInfo.tbURL.IsEnabled = false;
                    _wpfElectronicFormsInfo.buttonJScript.IsEnabled = newAction.Equals("Custom Script");
                }

                fieldInfo.ButtonAction = ((ComboBoxItem)_wpfElectronicFormsInfo.comboBoxAction.SelectedItem).Content.ToString();

                fieldInfo.GenericField.SetMetaAtt(enMetaTags.enJScript, fieldInfo.ButtonAction);

                UpdateFieldInfo(fieldInfo);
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
        /// Stores the chosen submit type on the item and in its meta attribute. Nothing happens
        /// while the combo box has no selection.
        /// </summary>
        public void comboBoxSubmitType_SelectedIndexChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (_updatingFormControlsList)
                return;
            try
            {
                if (_wpfElectronicFormsInfo.comboBoxSubmitType.SelectedItem == null)
                    return;
                WordFieldInfo fieldInfo = lstFromControls.SelectedItem as WordFieldInfo;

                fieldInfo.SubmitType = ((ComboBoxItem)_wpfElectronicFormsInfo.comboBoxSubmitType.SelectedItem).Content.ToString();

                fieldInfo.GenericField.SetMetaAtt(enMetaTags.enSubmitType, fieldInfo.SubmitType);

                UpdateFieldInfo(fieldInfo);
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
        /// Stores the URL exactly as typed, untrimmed, on every change.
        /// </summary>
        public void tbURL_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (_updatingFormControlsList)
                return;
            try
            {
                if (lstFromControls.SelectedItem == null)
                    return;
                WordFieldInfo fieldInfo = lstFromControls.SelectedItem as WordFieldInfo;
                fieldInfo.SubmitURL = _wpfElectronicFormsInfo.tbURL.Text;
               

                fieldInfo.GenericField.SetMetaAtt(enMetaTags.enSubmitURL, _wpfElectronicFormsInfo.tbURL.Text);

                UpdateFieldInfo(fieldInfo);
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
        /// Opens the script editor with the stored script text and stores the edited script under
        /// enScriptText unless the dialog is cancelled. Focus returns to the script button in every
        /// case.
        /// </summary>
        public void buttonJScript_Click(object sender, RoutedEventArgs e)
        {
            if (_updatingFormControlsList)
                return;
            try
            {
                if (lstFromControls.SelectedItem == null)
                    return;
                WordFieldInfo fieldInfo = lstFromControls.SelectedItem as WordFieldInfo;

                string script = "";
                if (fieldInfo.GenericField.GetMetaAtt(enMetaTags.enScriptText) != null && !fieldInfo.GenericField.GetMetaAtt(enMetaTags.enScriptText).Trim().Equals(""))
                {
                    script = fieldInfo.GenericField.GetMetaAtt(enMetaTags.enScriptText).Trim();
                }

                JScriptEntry frm = new JScriptEntry(script);
                // ShowDialog blocks until the editor closes.
                DialogResult scriptResult = frm.ShowDialog();

                if (scriptResult != System.Windows.Forms.DialogResult.Cancel)
                {
                    fieldInfo.ButtonJScript = frm.JScript;

                    fieldInfo.GenericField.SetMetaAtt(enMetaTags.enScriptText, fieldInfo.ButtonJScript);

                    UpdateFieldInfo(fieldInfo);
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
                _wpfElectronicFormsInfo.buttonJScript.Focus();
            }
        }
        
        /// <summary>
        /// Writes the trimmed help text to the selected item and its meta attribute on every
        /// change. It has no re-entrancy check, so it also runs when the selection handler fills
        /// the box. Because of trimming, a line break PreviewKeyDown added at the end is not
        /// stored: "Name" plus Enter is kept as "Name".
        /// </summary>
        public void txtHelpText_TextChanged(object sender, TextChangedEventArgs e)
        {
            WordFieldInfo fieldInfo = lstFromControls.SelectedItem as WordFieldInfo;
            if (fieldInfo != null)
            {
                fieldInfo.HelpText = _wpfElectronicFormsInfo.txtHelpText.Text.Trim();
                fieldInfo.GenericField.SetMetaAtt(enMetaTags.enHelpText, _wpfElectronicFormsInfo.txtHelpText.Text.Trim());

            }
        }
    }
}
