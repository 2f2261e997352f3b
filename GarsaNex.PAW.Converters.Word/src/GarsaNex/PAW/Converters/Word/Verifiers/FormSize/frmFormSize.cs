/*
 * Lists a Word document's form fields, content controls and ActiveX form controls in a verifier
 * step, and records each one's size data as metadata on the control itself. LoadData fills the
 * list in three passes. Each Load method reads the MAX, WIDTH, HEIGHT and UNIT attributes when
 * they are present; otherwise it measures the control, converts points to the current unit and
 * writes the result back, so later loads read the stored values. Selecting a list entry selects
 * the matching control in Word, and NextTask and PreviousTask move that selection through the
 * list. Whether the step activates or applies depends on the BrowseMode setting, which is saved as
 * soon as it changes.
 */
using System;
using System.Xml;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using GarsaNex.PAW.Common;
using Microsoft.Office.Interop.Word;
using GarsaNex.PAW.Converters.Word.Verifiers.FormSize.Properties;

namespace GarsaNex.PAW.Converters.Word.Verifiers.FormSize
{
    /// <summary>
    /// Marks the class as a verifier plugin, so the plugin host can find it by this attribute.
    /// </summary>
    [GarsaNex.PAW.Common.Plugin(PluginType.Verifier)]
    public class frmFormSize : GarsaNex.PAW.Common.VerifierBase
    {
        private Button btnApply;
        private Label label2;
        protected System.Windows.Forms.TableLayoutPanel tableLayoutPanel1;
        protected System.Windows.Forms.ListBox lstFromControls;
        /// <summary>
        /// Read-only text box under the list that shows the guidance text for this step.
        /// </summary>
        protected TextBox lblQuestion;
        private bool _updatingFormControlsList = false;
        /// <summary>
        /// Target unit for every measured width and height. It holds the enum's default value, is
        /// never reassigned here, and is written into the UNIT attribute of controls that have
        /// none.
        /// </summary>
        MathUtility.enMeasurementUnit _unit = default(MathUtility.enMeasurementUnit);

        public frmFormSize()
        {
            // The base class builds its own controls first, then this class adds its layout on
            // top.
            base.InitializeComponent();
            this.InitializeComponent();
        }       
        /// <summary>
        /// Adds one legacy form field to the list and fills in its size data, then selects it in
        /// Word. Each attribute is handled in the same way: a stored value that is not blank wins,
        /// and otherwise a value is derived and, in most branches, written back to the field.
        /// </summary>
        protected void LoadFormField(FormField field)
        {
            // The Word application reference must be copied in before a WordFieldInfo is built, so
            // the helpers it uses can reach Word.
            MSWordUtility.WordApp = GarsaNex.PAW.Converters.Word.WordConverter.WordApp;
            WordFieldInfo wordFormFieldInfo = new WordFieldInfo(field, lstFromControls);
            // Keeps the entry's own position in the list so it can later select itself, for
            // example in ValidateItem.
            wordFormFieldInfo.listIndex = lstFromControls.Items.Add(wordFormFieldInfo);

            // A stored MAX is parsed with int.Parse, so any non-numeric text there throws and
            // stops the load.
            if (field.GetMetaAtt(enMetaTags.MAX) != null && !field.GetMetaAtt(enMetaTags.MAX).Trim().Equals(""))
            {
                wordFormFieldInfo.MaxFieldLength = int.Parse(field.GetMetaAtt(enMetaTags.MAX));
            }
            else
            {

                // Only text inputs with a positive width take their length from Word. For example,
                // TextInput.Width 20 gives MaxFieldLength 20 and stores "20". Every other type is
                // stored as "0".
                if (field.Type == WdFieldType.wdFieldFormTextInput && field.TextInput.Width > 0)
                {
                    wordFormFieldInfo.MaxFieldLength = field.TextInput.Width;
                    field.SetMetaAtt(enMetaTags.MAX, field.TextInput.Width.ToString());
                }
                else
                {
                    wordFormFieldInfo.MaxFieldLength = 0;
                    field.SetMetaAtt(enMetaTags.MAX, "0");
                }
            }

            // A stored width is used as it stands, with no unit conversion, because it was saved
            // already converted.
            if (field.GetMetaAtt(enMetaTags.WIDTH) != null && !field.GetMetaAtt(enMetaTags.WIDTH).Trim().Equals(""))
            {
                wordFormFieldInfo.Width = float.Parse(field.GetMetaAtt(enMetaTags.WIDTH));
            }
            else if (field.Type != Microsoft.Office.Interop.Word.WdFieldType.wdFieldFormCheckBox && field.Range.Characters.Count >= 1)
            {
                // calculateFormSize yields the size in points, and the next line converts it to
                // _unit before it is stored.
                wordFormFieldInfo.calculateFormSize();
                wordFormFieldInfo.Width = MathUtility.ConvertUnits(wordFormFieldInfo.Width, MathUtility.enMeasurementUnit.Points, _unit);
                field.SetMetaAtt(enMetaTags.WIDTH, wordFormFieldInfo.Width.ToString());
            }

            if (field.GetMetaAtt(enMetaTags.HEIGHT) != null && !field.GetMetaAtt(enMetaTags.HEIGHT).Trim().Equals(""))
            {
                wordFormFieldInfo.Height = float.Parse(field.GetMetaAtt(enMetaTags.HEIGHT));
            }
            else if (field.Type != Microsoft.Office.Interop.Word.WdFieldType.wdFieldFormCheckBox && field.Range.Characters.Count >= 1)
            {
                wordFormFieldInfo.Height = MathUtility.ConvertUnits(wordFormFieldInfo.Height, MathUtility.enMeasurementUnit.Points, _unit);
                field.SetMetaAtt(enMetaTags.HEIGHT, wordFormFieldInfo.Height.ToString());
            }

            // The default unit applies unless the UNIT attribute names centimeters or millimeters.
            // The check ignores case and accepts "cm", "centimeter", "centimeters", "mm",
            // "millimeter" and "millimeters". Any other text keeps _unit.
            wordFormFieldInfo.Unit = _unit;
            if (field.GetMetaAtt(enMetaTags.UNIT) != null && !field.GetMetaAtt(enMetaTags.UNIT).Trim().Equals(""))
            {
                string unit = field.GetMetaAtt(enMetaTags.UNIT).ToLower();

                if (unit.Equals("centimeters") || unit.Equals("cm") || unit.Equals("centimeter"))
                {
                    wordFormFieldInfo.Unit = MathUtility.enMeasurementUnit.Centimeters;
                }
                else if (unit.Equals("millimeters") || unit.Equals("mm") || unit.Equals("millimeter"))
                {
                    wordFormFieldInfo.Unit = MathUtility.enMeasurementUnit.Millimeters;
                }
            }
            else
            {
                // Writes the default unit so that the stored WIDTH and HEIGHT carry an explicit
                // unit from now on.
                field.SetMetaAtt(enMetaTags.UNIT, _unit.ToString());
            }
            // Selecting each field as it loads leaves the last loaded field selected in Word.
            wordFormFieldInfo.Select();
        }
        /// <summary>
        /// Does the same as LoadFormField for content controls, with two differences: a missing MAX
        /// is always stored as 0, and height is estimated from the font size instead of measured.
        /// </summary>
        protected void LoadContentControl(ContentControl contentCtrl)
        {
            MSWordUtility.WordApp = GarsaNex.PAW.Converters.Word.WordConverter.WordApp;
            // Picture content controls have no text size to record, so they are skipped before
            // they are added to the list.
            if (contentCtrl.Type == WdContentControlType.wdContentControlPicture )
                return ;

            WordFieldInfo CCInfo = new WordFieldInfo(contentCtrl, lstFromControls);
            CCInfo.listIndex = lstFromControls.Items.Add(CCInfo);

            if (contentCtrl.GetMetaAtt(enMetaTags.MAX) != null && !contentCtrl.GetMetaAtt(enMetaTags.MAX).Trim().Equals(""))
            {
                CCInfo.MaxFieldLength = int.Parse(contentCtrl.GetMetaAtt(enMetaTags.MAX));
            }
            else
            {

                CCInfo.MaxFieldLength = 0;
                contentCtrl.SetMetaAtt(enMetaTags.MAX, "0");
            }

            if (contentCtrl.GetMetaAtt(enMetaTags.WIDTH) != null && !contentCtrl.GetMetaAtt(enMetaTags.WIDTH).Trim().Equals(""))
            {
                CCInfo.Width = float.Parse(contentCtrl.GetMetaAtt(enMetaTags.WIDTH));
            }
            else if (contentCtrl.Range.Characters.Count >= 1)
            {
                CCInfo.calculateFormSize();
                CCInfo.Width = MathUtility.ConvertUnits(CCInfo.Width, MathUtility.enMeasurementUnit.Points, _unit);
                contentCtrl.SetMetaAtt(enMetaTags.WIDTH, CCInfo.Width.ToString());
            }

            if (contentCtrl.GetMetaAtt(enMetaTags.HEIGHT) != null && !contentCtrl.GetMetaAtt(enMetaTags.HEIGHT).Trim().Equals(""))
            {
                CCInfo.Height = float.Parse(contentCtrl.GetMetaAtt(enMetaTags.HEIGHT));
            }
            else if (contentCtrl.Range.Characters.Count >= 1)
            {
                // Height is estimated as 110% of the font size, so 12 pt text gives 13.2 pt before
                // conversion. When the range mixes font sizes, Word reports wdUndefined (9999999)
                // for Font.Size, so the size of the first character is used instead.
                CCInfo.Height = contentCtrl.FontSize() * 1.1f;
                CCInfo.Height = MathUtility.ConvertUnits(CCInfo.Height, MathUtility.enMeasurementUnit.Points, _unit);
                contentCtrl.SetMetaAtt(enMetaTags.HEIGHT, CCInfo.Height.ToString());
            }

            CCInfo.Unit = _unit;
            if (contentCtrl.GetMetaAtt(enMetaTags.UNIT) != null && !contentCtrl.GetMetaAtt(enMetaTags.UNIT).Trim().Equals(""))
            {
                string unit = contentCtrl.GetMetaAtt(enMetaTags.UNIT).ToLower();

                if (unit.Equals("centimeters") || unit.Equals("cm") || unit.Equals("centimeter"))
                {
                    CCInfo.Unit = MathUtility.enMeasurementUnit.Centimeters;
                }
                else if (unit.Equals("millimeters") || unit.Equals("mm") || unit.Equals("millimeter"))
                {
                    CCInfo.Unit = MathUtility.enMeasurementUnit.Millimeters;
                }
            }
            else
            {
                contentCtrl.SetMetaAtt(enMetaTags.UNIT, _unit.ToString());
            }

            CCInfo.Select();
        }
        /// <summary>
        /// Handles an ActiveX (OCX) field. It does nothing unless the field's OLE class is one of
        /// eight Microsoft Forms control classes. Sizes and maximum length are read from the
        /// control object by late binding, and button-type controls also get their submit
        /// attributes loaded.
        /// </summary>
        protected void LoadOCXField(Field field)
        {
            // A field with no OLE object cannot be classified, so it is ignored.
            if (field == null || field.OLEFormat == null)
                return;

            // ClassType is lowercased once and matched by prefix, so any version suffix after
            // "forms.xxx." still matches.
            string classType = field.OLEFormat.ClassType.ToLower();
            if (classType.StartsWith("forms.textbox.") || classType.StartsWith("forms.checkbox.") ||
                classType.StartsWith("forms.label.") || classType.StartsWith("forms.optionbutton.") ||
                classType.StartsWith("forms.combobox.") || classType.StartsWith("forms.commandbutton.") ||
                classType.StartsWith("forms.listbox.") || classType.StartsWith("forms.togglebutton.")
                )
            {
                WordFieldInfo ocx = new WordFieldInfo(field, lstFromControls);
                ocx.listIndex = lstFromControls.Items.Add(ocx);

                if (field.GetMetaAtt(enMetaTags.MAX) != null && !field.GetMetaAtt(enMetaTags.MAX).Trim().Equals(""))
                {
                    ocx.MaxFieldLength = int.Parse(field.GetMetaAtt(enMetaTags.MAX));
                }
                else
                {
                    // Only text boxes and combo boxes expose MaxLength. Every other class is
                    // recorded with 0.
                    if (ocx.WordOCXField.OLEFormat.ClassType.ToLower().StartsWith("forms.textbox.") || ocx.WordOCXField.OLEFormat.ClassType.ToLower().StartsWith("forms.combobox."))
                    {
                        // Reads MaxLength by name through IDispatch on the control object. The
                        // result is unboxed to int, so a value of another type throws.
                        ocx.MaxFieldLength = (int)ocx.WordOCXField.GetType().InvokeMember("MaxLength", System.Reflection.BindingFlags.GetProperty, null, ocx.WordOCXField.OLEFormat.Object, null);
                    }
                    else
                    {
                        ocx.MaxFieldLength = 0;
                    }
                    field.SetMetaAtt(enMetaTags.MAX, ocx.MaxFieldLength.ToString());
                }

                if (field.GetMetaAtt(enMetaTags.WIDTH) != null && !field.GetMetaAtt(enMetaTags.WIDTH).Trim().Equals(""))
                {
                    ocx.Width = float.Parse(field.GetMetaAtt(enMetaTags.WIDTH));
                }
                else if (field.Result.Characters.Count >= 1)
                {
                    // Width and Height come from the control object in points. Unboxing to float
                    // throws InvalidCastException unless the returned object is a boxed float.
                    object objWidth = field.GetType().InvokeMember("Width", System.Reflection.BindingFlags.GetProperty, null, field.OLEFormat.Object, null);
                    ocx.Width = (float)objWidth;
                    ocx.Width = MathUtility.ConvertUnits(ocx.Width, MathUtility.enMeasurementUnit.Points, _unit);
                    field.SetMetaAtt(enMetaTags.WIDTH, ocx.Width.ToString());
                }

                if (field.GetMetaAtt(enMetaTags.HEIGHT) != null && !field.GetMetaAtt(enMetaTags.HEIGHT).Trim().Equals(""))
                {
                    ocx.Height = float.Parse(field.GetMetaAtt(enMetaTags.HEIGHT));
                }
                else if (field.Result.Characters.Count >= 1)
                {
                    object objHeight = field.GetType().InvokeMember("Height", System.Reflection.BindingFlags.GetProperty, null, field.OLEFormat.Object, null);
                    ocx.Height = (float)objHeight;
                    ocx.Height = MathUtility.ConvertUnits(ocx.Height, MathUtility.enMeasurementUnit.Points, _unit);
                    field.SetMetaAtt(enMetaTags.HEIGHT, ocx.Height.ToString());
                }

                ocx.Unit = _unit;
                if (field.GetMetaAtt(enMetaTags.UNIT) != null && !field.GetMetaAtt(enMetaTags.UNIT).Trim().Equals(""))
                {
                    string unit = field.GetMetaAtt(enMetaTags.UNIT).ToLower();

                    if (unit.Equals("centimeters") || unit.Equals("cm") || unit.Equals("centimeter"))
                    {
                        ocx.Unit = MathUtility.enMeasurementUnit.Centimeters;
                    }
                    else if (unit.Equals("millimeters") || unit.Equals("mm") || unit.Equals("millimeter"))
                    {
                        ocx.Unit = MathUtility.enMeasurementUnit.Millimeters;
                    }
                }
                else
                {
                    field.SetMetaAtt(enMetaTags.UNIT, _unit.ToString());
                }

                // Command and toggle buttons also carry a button action, submit URL and submit
                // type. Each missing one is written as an empty string so the attribute exists on
                // the field afterwards.
                if (classType.StartsWith("forms.commandbutton.") || classType.StartsWith("forms.togglebutton."))
                {
                    if (field.GetMetaAtt(enMetaTags.BUTTONACTION) != null && !field.GetMetaAtt(enMetaTags.BUTTONACTION).Trim().Equals(""))
                    {
                        ocx.ButtonAction = field.GetMetaAtt(enMetaTags.BUTTONACTION);
                    }
                    else
                    {
                        field.SetMetaAtt(enMetaTags.BUTTONACTION, "");
                    }

                    if (field.GetMetaAtt(enMetaTags.SUBMITURL) != null && !field.GetMetaAtt(enMetaTags.SUBMITURL).Trim().Equals(""))
                    {
                        ocx.SubmitURL = field.GetMetaAtt(enMetaTags.SUBMITURL);
                    }
                    else
                    {
                        field.SetMetaAtt(enMetaTags.SUBMITURL, "");
                    }

                    if (field.GetMetaAtt(enMetaTags.SUBMITTYPE) != null && !field.GetMetaAtt(enMetaTags.SUBMITTYPE).Trim().Equals(""))
                    {
                        ocx.SubmitType = field.GetMetaAtt(enMetaTags.SUBMITTYPE);
                    }
                    else
                    {
                        field.SetMetaAtt(enMetaTags.SUBMITTYPE, "");
                    }
                }
                ocx.Select();
            }
        }
        /// <summary>Lists the document's supported form fields, content controls and form controls.</summary>
        public override void LoadData()
        {
            // Hands the list to the base class through lstData before the list is filled.
            lstData = lstFromControls;
            // Clearing first means that reloading rebuilds every entry and its listIndex from
            // scratch. Entries appear in pass order: form fields, then content controls, then OCX
            // fields.
            lstFromControls.Items.Clear();
            foreach (FormField field in WordConverter.WDoc.FormFields)
                if (IsSupportedField(field)) LoadFormField(field);
            foreach (ContentControl contentCtrl in WordConverter.WDoc.ContentControls)
                if (IsSupportedField(contentCtrl)) LoadContentControl(contentCtrl);
            // OCX controls show up only in the general Fields collection, so a third pass filters
            // it by type.
            foreach (Field field in WordConverter.WDoc.Fields)
                if (field.Type == WdFieldType.wdFieldOCX) LoadOCXField(field);
        }

        /// <summary>
        /// Decides whether a content control belongs in the list. Null and controls inside text
        /// frames are rejected. Only rich text, plain text, combo box, drop-down list and group
        /// controls are accepted, so every other type, including building block galleries and
        /// pictures, returns false.
        /// </summary>
        public static bool IsSupportedField(ContentControl contentControl)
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
        /// Decides whether a legacy form field belongs in the list. It must be enabled and be a
        /// check box, drop-down, text input or page reference field.
        /// </summary>
        public static bool IsSupportedField(FormField field)
        {
            if (field != null)
            {
                // Reading Enabled can throw for some fields. A field that throws is treated as
                // unsupported instead of stopping the load.
                try
                {
                    if (!field.Enabled)
                        return false;
                }
                catch 
                {
                    return false;
                }

                switch (field.Type)
                {
                    case WdFieldType.wdFieldFormCheckBox:
                    case WdFieldType.wdFieldFormDropDown:
                    case WdFieldType.wdFieldFormTextInput:
                    case WdFieldType.wdFieldPageRef:
                        return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Checks that an entry has help text. On failure it selects the entry in the list and in
        /// Word, switches the window to print preview and shows an error, then returns false.
        /// </summary>
        private bool ValidateItem(WordFieldInfo fi)
        {
            if (fi.HelpText == null || fi.HelpText == "")
            {
                // Setting SelectedIndex also raises SelectedIndexChanged, which updates
                // CurrentTaskNo and selects the control.
                lstFromControls.SelectedIndex = fi.listIndex;
                // Selecting in Word moves focus to the Word window, so focus is saved before and
                // restored after.
                base.SaveFocus();
                fi.Select();
                base.RestoreFocus();
                GarsaNex.PAW.Converters.Word.WordConverter.WWin.View.Type = WdViewType.wdPrintPreview;

                // Lets pending window messages run so the view change and selection are drawn
                // before the modal message box blocks the thread.
                System.Windows.Forms.Application.DoEvents();
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_NO_HELP_TEXT"), ResourceManager.ApplicationName,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                return false;
            }
            return true;
        }
        /// <summary>
        /// Stops at the first entry without help text, so only one error is shown per call.
        /// </summary>
        private bool ValidateAll()
        {
            for (int i = 0; i < lstFromControls.Items.Count; i++)
            {
                if (!ValidateItem(lstFromControls.Items[i] as WordFieldInfo))
                    return false;
            }
            return true;
        }
        #region Overide
        public override bool CanDeactivate
        {
            // Leaving this step is never blocked; the help text checks are not run here.
            get
            {
                return true;
                 
            }
        }
        public override bool Deactivate()
        {
            this.Visible = false;
            return true;
        }
        /// <summary>
        /// Moves to the next entry. With nothing selected it picks the first. It returns false when
        /// the list is empty or the last entry is already selected, which tells the caller this
        /// step has no more tasks.
        /// </summary>
        public override bool NextTask()
        {
            if (lstFromControls.Items.Count > 0)
            {
                if (lstFromControls.SelectedItem == null)
                {
                    lstFromControls.SelectedIndex = 0;
                    return true;
                }
                if (lstFromControls.SelectedIndex < (lstFromControls.Items.Count - 1))
                {
                    lstFromControls.SelectedIndex = lstFromControls.SelectedIndex + 1;
                    return true;
                }
            }
            return false;
        }
        public override bool PreviousTask()
        {
            // Returns false on the first entry and when nothing is selected (index -1).
            if (lstFromControls.SelectedIndex > 0)
            {
                lstFromControls.SelectedIndex = lstFromControls.SelectedIndex - 1;
                return true;
            }
            return false;
        }
        /// <summary>
        /// Shows the step and tells the caller whether to stop on it.
        /// </summary>
        public override bool Activate(bool reloadData)
        {
            this.Visible = true;
            if (reloadData)
                LoadData();

            // This check counts only legacy form fields, so a document that has content controls
            // or OCX controls but no form fields returns false here.
            if (WordConverter.WDoc.FormFields.Count == 0)
            {
                return false;
            }
            // In AlwaysSkip mode this verifier never activates. In AlwaysStop mode it always does, even
            // with an empty list.
            if (BrowseMode == VerifierBrowseMode.AlwaysSkip)
                return false;

            if (BrowseMode == VerifierBrowseMode.AlwaysStop)
                return true;

            // In the remaining mode the step activates only if at least one control was listed.
            return lstFromControls.Items.Count > 0;
        }
        /// <summary>
        /// Read from and written to the application settings. Setting the value saves the settings
        /// at once.
        /// </summary>
        public override VerifierBrowseMode BrowseMode
        {
            get
            {
                return GarsaNex.PAW.Converters.Word.Verifiers.FormSize.Properties.Settings.Default.BrowseMode;
            }
            set
            {
                GarsaNex.PAW.Converters.Word.Verifiers.FormSize.Properties.Settings.Default.BrowseMode = value;
                GarsaNex.PAW.Converters.Word.Verifiers.FormSize.Properties.Settings.Default.Save();
            }
        }
        /// <summary>
        /// Reports whether this step applies to the current document. No Word window means false.
        /// The two fixed browse modes decide outright; otherwise the step applies if any OCX field
        /// or any legacy form field exists.
        /// </summary>
        public override bool IsApplicable
        {
            get
            {
                if (WordConverter.WWin == null)
                    return false;

                if (BrowseMode == VerifierBrowseMode.AlwaysStop)
                    return true;

                if (BrowseMode == VerifierBrowseMode.AlwaysSkip)
                    return false;

                int shpCount = WordConverter.WDoc.Fields.Count;
                if (shpCount > 0)
                {
                    // Word collections are 1-based, so the loop runs from 1 to Count inclusive.
                    for (int i = 1; i <= shpCount; i++)
                    {
                        Field fld = WordConverter.WDoc.Fields[i];
                        if (fld.Type == WdFieldType.wdFieldOCX)
                            return true;
                    }
                }
                return WordConverter.WDoc.FormFields.Count > 0;
            }
        }
       
        /// <summary>
        /// Registers the browse-mode setting with the settings grid. The internal name "BrowseMode"
        /// must match the settings key, because GetSettingValue and SetSettingValue look up
        /// settings by that name.
        /// </summary>
        public override void LoadSetting()
        {
            Settings.Properties.Add(new PropertySpec(ResourceManager.GetString("SETTING_BROWSE_MODE"), "BrowseMode",
                typeof(VerifierBrowseMode), ResourceManager.GetString("SETTING_CAT_NAV"),
                ResourceManager.GetString("SETTING_BROWS_MODE_DESC"), !Globals.IsProfessional));
        }
        protected override void GetSettingValue(object sender, PropertySpecEventArgs e)
        {
            // Looks up the setting by the property's internal name, so each registered name must
            // exist in the settings.
            e.Value = GarsaNex.PAW.Converters.Word.Verifiers.FormSize.Properties.Settings.Default[e.Property.InternalName];
        }

        protected override void SetSettingValue(object sender, PropertySpecEventArgs e)
        {
            GarsaNex.PAW.Converters.Word.Verifiers.FormSize.Properties.Settings.Default[e.Property.InternalName] = e.Value;
            // Each change from the settings grid is saved immediately.
            GarsaNex.PAW.Converters.Word.Verifiers.FormSize.Properties.Settings.Default.Save();
        }
        #endregion 
        /// <summary>
        /// Keeps CurrentTaskNo in step with the list and selects the chosen control in Word.
        /// </summary>
        public void lstFromControls_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                base.SaveFocus();
                // SelectedIndex is -1 when nothing is selected, and that value is passed on as the
                // task number.
                CurrentTaskNo = lstFromControls.SelectedIndex;
                WordFieldInfo ff = lstFromControls.SelectedItem as WordFieldInfo;

                // A null sender updates the task number without moving the Word selection.
                if (ff != null && sender != null)
                   ff.Select();                              
            }
            catch (Exception ex)
            {
                // If selecting fails, for example because the control no longer exists in the
                // document, the error is logged and the list is rebuilt from the document.
                ErrorLogger.LogException(ex);
                LoadData();
            }
            finally
            {
                // Runs on both paths, so focus returns to this form even when selecting in Word
                // throws.
                base.RestoreFocus();
            }
        }

        #region Windows Form Designer generated code

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer component container only when called from Dispose, not from a
            // finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            tableLayoutPanel1 = new TableLayoutPanel();
            lstFromControls = new ListBox();
            lblQuestion = new TextBox();
            tableLayoutPanel1.SuspendLayout();
            SuspendLayout();
            // 
            // tableLayoutPanel1
            // 
            tableLayoutPanel1.AutoScroll = true;
            tableLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            tableLayoutPanel1.BackColor = System.Drawing.SystemColors.Window;
            tableLayoutPanel1.ColumnCount = 1;
            tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            tableLayoutPanel1.Controls.Add(this.lstFromControls, 0, 0);
            tableLayoutPanel1.Controls.Add(lblQuestion, 0, 1);
            tableLayoutPanel1.Dock = DockStyle.Fill;
            tableLayoutPanel1.Location = new Point(0, 0);
            tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            tableLayoutPanel1.Name = "tableLayoutPanel1";
            tableLayoutPanel1.RowCount = 2;
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 85F));
            tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 15F));
            tableLayoutPanel1.Size = new System.Drawing.Size(675, 531);
            tableLayoutPanel1.TabIndex = 0;
            // 
            // lstFromControls
            // 
            lstFromControls.Dock = DockStyle.Fill;
            lstFromControls.FormattingEnabled = true;
            lstFromControls.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            lstFromControls.ItemHeight = 16;
            lstFromControls.Location = new System.Drawing.Point(4, 6);
            lstFromControls.Margin = new System.Windows.Forms.Padding(4, 6, 4, 4);
            lstFromControls.MinimumSize = new System.Drawing.Size(24, 24);
            lstFromControls.Name = "lstFromControls";
            lstFromControls.Size = new System.Drawing.Size(667, 441);
            lstFromControls.TabIndex = 0;
            this.lstFromControls.SelectedIndexChanged += new System.EventHandler(this.lstFromControls_SelectedIndexChanged);
            // 
            // lblQuestion
            // 
            lblQuestion.Multiline = true;
            lblQuestion.ReadOnly = true;
            lblQuestion.Location = new System.Drawing.Point(0, 452);
            lblQuestion.Margin = new System.Windows.Forms.Padding(0, 1, 0, 0);
            lblQuestion.Name = "lblQuestion";
            lblQuestion.Size = new System.Drawing.Size(675, 79);
            lblQuestion.Dock = System.Windows.Forms.DockStyle.Fill;
            lblQuestion.TabIndex = 4;
            lblQuestion.Text = "Ensure all interactive targets are at least 24*24 CSS pixels in size";
            // 
            // frmFormSize
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(120F, 120F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            BackColor = System.Drawing.SystemColors.Window;
            ClientSize = new System.Drawing.Size(675, 531);
            Controls.Add(tableLayoutPanel1);
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            Margin = new System.Windows.Forms.Padding(4, 4, 4, 4);
            Name = "frmFormSize";
            Opacity = 0D;
            SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
            Text = "frmAltTextInfo";
            tableLayoutPanel1.ResumeLayout(false);
            tableLayoutPanel1.PerformLayout();
            ResumeLayout(false);
        }
        /// <summary>
        /// Builds a three-row layout: a heading label, the control list, and a Next button that is
        /// hidden right after it is created. The list's SelectedValueChanged event is wired to the
        /// same handler as in InitializeComponent.
        /// </summary>
        private void InitializeComponentoLD()
        {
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
            this.tableLayoutPanel1.Controls.Add(this.btnApply, 0, 2);
            this.tableLayoutPanel1.Controls.Add(this.lstFromControls, 0, 1);
            this.tableLayoutPanel1.Controls.Add(this.label2, 0, 0);
            this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            this.tableLayoutPanel1.RowCount = 3;
            // Rows are a fixed 20 pixels for the label, the remaining height for the list, and a
            // fixed 32 pixels for the button.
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
            // Hide runs before the form is shown, so the button never appears.
            btnApply.Hide();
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
            // frmElectronicFormsInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            // This layout scales by font size, while InitializeComponent scales by DPI.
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
            this.tableLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);

        }
        #endregion
    }
}
