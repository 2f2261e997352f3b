/*
 * Finds heading text and form-field labels that occur more than once in the active Word document
 * and lists them in two list boxes so the user can step through them. LoadData gathers every usage
 * range of heading-like styles and groups ranges whose RangeInfo strings match into stylesList. It
 * then calls LoadDuplicateFormFields, which builds WordFieldInfo objects for legacy form fields
 * and ActiveX controls through LoadFormField and LoadOCXField and keeps those whose help text
 * repeats. IsApplicable runs that reload unless the persisted browse mode forces a stop or skip.
 * NextTask and PreviousTask move through both lists, and the selection handlers move Word's
 * selection to the chosen item while CurrentTaskNo tracks the index.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using GarsaNex.PAW.Common;
using Microsoft.Office.Interop.Word;

namespace GarsaNex.PAW.Converters.Word.Verifiers.DuplicateLabelsandHeadings
{
    [Plugin(PluginType.Verifier)]
    public partial class frmDuplicateLabelsandHeadings : VerifierBase
    {
        /// <summary>
        /// One listed heading occurrence; its ToString result is the text the heading list box
        /// shows for the item.
        /// </summary>
        internal class HeadingInstanceInfo
        {
            public int HeadingLevel;
            public string WordStyleName;
            public string PDFStyleName;
            public Range HeadingRange;
            public bool IncorrectNesting = false;
            public override string ToString()
            {
                StringBuilder sb = new StringBuilder();

                // Adds two spaces per level above 1, so level 3 gives four spaces; LoadData sets
                // level 0, which adds none.
                for (int i = 1; i < HeadingLevel; i++)
                    sb.Append("  ");

                // Produces "WordStyle (tag: PdfTag)", with the tag label taken from the localized
                // resources.
                sb.Append(WordStyleName).Append(" (").Append(ResourceManager.GetString("MSG_PDF_TAG")).Append(": ").Append(PDFStyleName).Append(")");
                if (IncorrectNesting)
                    sb.Append(" - ").Append(ResourceManager.GetString("MSG_INCORRECT_NESTING"));

                return sb.ToString();
            }
        }
        /// <summary>
        /// Unit that ActiveX and form-field widths and heights are converted into from points; it
        /// is also written as the default size-unit metatag.
        /// </summary>
        MathUtility.enMeasurementUnit _unit = MathUtility.enMeasurementUnit.Inches;
        /// <summary>
        /// Guards formsList_SelectedIndexChanged: its error path calls LoadData, which refills
        /// formsList and sets its selection, raising the handler again; the flag allows only one
        /// nested reload.
        /// </summary>
        private bool _reloadingFromHandler = false;
        public frmDuplicateLabelsandHeadings()
        {
            // The base layout is initialized before this panel's own controls are created and
            // added.
            base.InitializeComponent();
            InitializeComponent();
        }
        /// <summary>
        /// The panel is shown whatever the result; the return value, which may trigger a full
        /// reload through IsApplicable, tells the caller whether this verifier has work.
        /// </summary>
        public override bool Activate(bool reloadData)
        {
            Visible = true;
            return IsApplicable;
        }

        /// <summary>
        /// Is the verifier applicable on the current document?
        /// </summary>
        public override bool IsApplicable
        {
            get
            {
                // Without a Word window nothing is loaded, even in AlwaysStop mode.
                if (WordConverter.WWin == null)
                    return false;

                if (BrowseMode == VerifierBrowseMode.AlwaysStop)
                    return true;

                if (BrowseMode == VerifierBrowseMode.AlwaysSkip)
                    return false;

                // In any browse mode other than AlwaysStop or AlwaysSkip, this getter reloads both
                // lists every time it is read. The verifier applies only when at least one
                // duplicate heading or form label was found.
                LoadData();

                // A null list counts as empty, so the result is true only if one of the reloaded
                // lists has items.
                if ((stylesList != null && stylesList.Items.Count > 0) || (formsList != null && formsList.Items.Count > 0))
                    return true;

                else
                    return false;
            }
        }
        /// <summary>
        /// Load the document headings to the task list.
        /// </summary>
        public override void LoadData()
        {
            // Headings are collected first, then form labels; each list is cleared at the start,
            // so every call rebuilds both from the current document.
            try
            {
                // Paired with RestoreFocus in the finally block, so focus is restored on success
                // and on failure.
                SaveFocus();
                formsList.Items.Clear();
                stylesList.Items.Clear();

                Cursor.Current = Cursors.WaitCursor;

                // Get all styles
                List<StyleUtility> styles = StyleUtility.GetStyles(WordConverter.WDoc);

                // With no styles the heading stage is skipped, but form labels are still loaded
                // below.
                if (styles != null && styles.Count > 0)
                {
                    // Maps each usage range of a heading-like style to that style's name; the
                    // grouping below compares these keys by their string form.
                    Dictionary<RangeInfo, String> styleRange = new Dictionary<RangeInfo, String>();
                    for (int i = 0; i < styles.Count; i++)
                    {
                        if (styles[i] != null)
                        {
                            var name = styles[i].Name;
                            // An empty string stands for "no base style" so the test below can use
                            // IsNullOrWhiteSpace.
                            var baseStyleName = styles[i].BaseStyle != null ? styles[i].BaseStyle.Name : "";

                            // A style qualifies if its name, its original name (compared
                            // case-insensitively) or its base style name starts with "Heading" but
                            // is not exactly "Heading"; "Heading 1" qualifies, a style based on
                            // "Heading 2" qualifies, and "Heading" itself does not.
                            if (((name != null) &&
                                name.StartsWith("Heading") && !name.Equals("Heading") )||
                                 (!string.IsNullOrWhiteSpace(styles[i].OriginalName) &&
                                styles[i].OriginalName.ToLower().StartsWith("Heading".ToLower()) && !styles[i].OriginalName.ToLower().Equals("Heading".ToLower())) ||
                                 (!string.IsNullOrWhiteSpace(baseStyleName) && baseStyleName.StartsWith("Heading")  && !baseStyleName.Equals("Heading"))
                                )
                            {
                                // Every range where the style is used becomes a dictionary entry
                                // keyed by its RangeInfo.
                                foreach (var obj in StyleUtility.GetStyleUsage(WordConverter.WDoc, styles[i]).ToList())
                                    styleRange.Add(obj,styles[i].Name );
                            }
                        }
                    }
                    if (styleRange != null && styleRange.Count > 0)
                    {
                        // Iterate through each heading range and find all other ranges with similar text.
                        // Ignore instances that have the same range.
                        // Combine all instances into a single item.
                        foreach (var headingRange in styleRange.ToList())
                        {
                            // Iterates over a snapshot so entries can be removed inside the loop.
                            // Matches are entries with the same string form but a different start,
                            // so an entry never matches itself. With ranges A, B and C sharing
                            // text, A finds [B, C]; all three are listed and removed, and when the
                            // snapshot reaches B no other entry has its text, so it is skipped.
                            var sameHeadings =
                             styleRange.Where(t => t.Key.RangeObj.Start != headingRange.Key.RangeObj.Start
                                          && t.Key.ToString() == headingRange.Key.ToString()).ToList();

                            // An entry with no match stays in the dictionary and is never listed.
                            if (sameHeadings != null && sameHeadings.Count > 0)
                            {
                                var heading = new HeadingInstanceInfo();
                                // Level 0 means ToString adds no indentation.
                                heading.HeadingLevel = 0;
                                heading.WordStyleName = headingRange.Value;
                                // The PDF tag shown beside the style name comes from the
                                // style-to-tag mapping.
                                heading.PDFStyleName = Styles2PDFMapper.GetTagForStyle(headingRange.Value);
                                heading.HeadingRange = headingRange.Key.RangeObj;
                                stylesList.Items.Add(heading);

                                // Remove the range and all the headings associated with it from the headingRange dictionary.
                                styleRange.Remove(headingRange.Key);

                                // Group members are added right after the first occurrence, so
                                // each group of equal headings sits together in the list.
                                foreach (var hrg in sameHeadings)
                                {
                                    heading = new HeadingInstanceInfo();
                                    heading.HeadingLevel = 0;
                                    heading.WordStyleName = hrg.Value;
                                    heading.PDFStyleName = Styles2PDFMapper.GetTagForStyle(hrg.Value);
                                    heading.HeadingRange = hrg.Key.RangeObj;
                                    stylesList.Items.Add(heading);

                                    // Remove it from the headingRange dictionary.
                                    styleRange.Remove(hrg.Key);
                                }
                            }
                        }
                    }
                }
                // Form labels are loaded whether or not any heading duplicates were found.
                List<WordFieldInfo> formFields = LoadDuplicateFormFields();
                foreach(var ff in formFields)
                    formsList.Items.Add(ff);
                // Preselecting item 0 raises SelectedIndexChanged, which moves Word's selection to
                // that heading unless screen reader mode is No.
                if (stylesList.Items.Count > 0)
                {
                    if (stylesList.Items[0] != null)
                        stylesList.SelectedItem = stylesList.Items[0];
                }
                if (formsList.Items.Count > 0)
                {
                    if(formsList.Items[0] != null)
                        formsList.SelectedItem = formsList.Items[0];
                }
                // SelectCurrentTask then reapplies CurrentTaskNo, clamped to the list sizes.
                Cursor.Current = Cursors.Default;
                SelectCurrentTask();
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed; the lists keep whatever was added before the
                // failure.
                ErrorLogger.LogException(ex);
            }
            finally
            {
                RestoreFocus();
            }
        }

        #region Private Methods
        /// <summary>
        /// Returns null unless the field is an ActiveX control whose lowercased class type starts
        /// with one of the eight listed forms prefixes, e.g. "Forms.TextBox.1" becomes
        /// "forms.textbox.1" and matches. For each size or button property, a non-blank metatag is
        /// read back; otherwise a value is computed and written to the metatag so later loads reuse
        /// it.
        /// </summary>
        protected WordFieldInfo LoadOCXField(Field field)
        {
            if (field == null || field.OLEFormat == null)
                return null;

            string classType = field.OLEFormat.ClassType.ToLower();

            if (!classType.StartsWith("forms.textbox.") &&
                !classType.StartsWith("forms.checkbox.") &&
                !classType.StartsWith("forms.label.") &&
                !classType.StartsWith("forms.optionbutton.") &&
                !classType.StartsWith("forms.combobox.") &&
                !classType.StartsWith("forms.commandbutton.") &&
                !classType.StartsWith("forms.listbox.") &&
                !classType.StartsWith("forms.togglebutton."))
            {

                return null;
            }


            WordFieldInfo info = new WordFieldInfo(field, null);



            // The stored value goes through int.Parse, so text that isn't an integer throws and
            // ends the current LoadData pass at its catch.
            if (field.GetMetaAtt(enMetaTags.Metatag_FORM_MAX_LENGTH) != null && !field.GetMetaAtt(enMetaTags.Metatag_FORM_MAX_LENGTH).Trim().Equals(""))
            {
                info.MaxFieldLength = int.Parse(field.GetMetaAtt(enMetaTags.Metatag_FORM_MAX_LENGTH));
            }
            else
            {

                // Only text boxes and combo boxes have a MaxLength read late-bound from the
                // control object; every other control type gets 0.
                if (info.WordOCXField.OLEFormat.ClassType.ToLower().StartsWith("forms.textbox.") || info.WordOCXField.OLEFormat.ClassType.ToLower().StartsWith("forms.combobox."))
                    info.MaxFieldLength = (int)info.WordOCXField.GetType().InvokeMember("MaxLength",
                                                                                    System.Reflection.BindingFlags.GetProperty,
                                                                                    null,
                                                                                    info.WordOCXField.OLEFormat.Object,
                                                                                    null);
                else
                {
                    info.MaxFieldLength = 0;
                }

                // Writing the value back means the next load takes the metatag branch above.
                field.SetMetaAtt(enMetaTags.Metatag_FORM_MAX_LENGTH, info.MaxFieldLength.ToString());
            }

            if (field.GetMetaAtt(enMetaTags.Metatag_FORM_WIDTH) != null && !field.GetMetaAtt(enMetaTags.Metatag_FORM_WIDTH).Trim().Equals(""))
            {
                info.Width = float.Parse(field.GetMetaAtt(enMetaTags.Metatag_FORM_WIDTH));

            }
            else
            {
                // Width is computed only when the field result has at least one character;
                // otherwise no metatag is written and it is computed again on the next load.
                if (field.Result.Characters.Count >= 1)
                {
                    object val_orig = (object)field.GetType().InvokeMember("Width",
                                                                                       System.Reflection.BindingFlags.GetProperty,
                                                                                       null,
                                                                                       field.OLEFormat.Object,
                                                                                       null);
                    info.Width = (float)val_orig;
                    // Converted from points to _unit, e.g. 72 points becomes 1 inch.
                    info.Width = MathUtility.ConvertUnits(info.Width, MathUtility.enMeasurementUnit.Points, _unit);
                    field.SetMetaAtt(enMetaTags.Metatag_FORM_WIDTH, info.Width.ToString());
                }
            }

            if (field.GetMetaAtt(enMetaTags.Metatag_FORM_HEIGHT) != null && !field.GetMetaAtt(enMetaTags.Metatag_FORM_HEIGHT).Trim().Equals(""))
            {
                info.Height = float.Parse(field.GetMetaAtt(enMetaTags.Metatag_FORM_HEIGHT));
            }
            else
            {
                if (field.Result.Characters.Count >= 1)
                {
                    object val_orig = (object)field.GetType().InvokeMember("Height",
                                                                                       System.Reflection.BindingFlags.GetProperty,
                                                                                       null,
                                                                                       field.OLEFormat.Object,
                                                                                       null);
                    info.Height = (float)val_orig;
                    info.Height = MathUtility.ConvertUnits(info.Height, MathUtility.enMeasurementUnit.Points, _unit);
                    field.SetMetaAtt(enMetaTags.Metatag_FORM_HEIGHT, info.Height.ToString());
                }
            }

            // Starts from _unit; a metatag reading centimeter(s) or cm, or millimeter(s) or mm, in
            // any case, overrides it, and any other text leaves _unit.
            info.Unit = _unit;

            if (field.GetMetaAtt(enMetaTags.Metatag_FORM_SIZE_UNIT) != null && !field.GetMetaAtt(enMetaTags.Metatag_FORM_SIZE_UNIT).Trim().Equals(""))
            {
                string unit = field.GetMetaAtt(enMetaTags.Metatag_FORM_SIZE_UNIT).ToLower();

                if (unit.Equals("centimeters") || unit.Equals("cm") || unit.Equals("centimeter"))
                {
                    info.Unit = MathUtility.enMeasurementUnit.Centimeters;
                }
                else if (unit.Equals("millimeters") || unit.Equals("mm") || unit.Equals("millimeter"))
                {
                    info.Unit = MathUtility.enMeasurementUnit.Millimeters;
                }
            }
            else
            {
                // With no unit metatag, the name of _unit is stored as the default.
                field.SetMetaAtt(enMetaTags.Metatag_FORM_SIZE_UNIT, this._unit.ToString());
            }

            // Only command and toggle buttons carry action, submit URL and submit type; each is
            // copied from its metatag or initialized as an empty string.
            if (classType.StartsWith("forms.commandbutton.") || classType.StartsWith("forms.togglebutton."))
            {
                if (field.GetMetaAtt(enMetaTags.Metatag_TOGGLE_ACTION) != null && !field.GetMetaAtt(enMetaTags.Metatag_TOGGLE_ACTION).Trim().Equals(""))
                {
                    info.ButtonAction = field.GetMetaAtt(enMetaTags.Metatag_TOGGLE_ACTION);
                }
                else
                {
                    field.SetMetaAtt(enMetaTags.Metatag_TOGGLE_ACTION, "");
                }
                if (field.GetMetaAtt(enMetaTags.Metatag_SUBMIT_URL) != null && !field.GetMetaAtt(enMetaTags.Metatag_SUBMIT_URL).Trim().Equals(""))
                {

                    info.SubmitURL = field.GetMetaAtt(enMetaTags.Metatag_SUBMIT_URL);
                }
                else
                {
                    field.SetMetaAtt(enMetaTags.Metatag_SUBMIT_URL, "");
                }
                if (field.GetMetaAtt(enMetaTags.Metatag_SUBMIT_TYPE) != null && !field.GetMetaAtt(enMetaTags.Metatag_SUBMIT_TYPE).Trim().Equals(""))
                {
                    info.SubmitType = field.GetMetaAtt(enMetaTags.Metatag_SUBMIT_TYPE);
                }
                else
                {
                    field.SetMetaAtt(enMetaTags.Metatag_SUBMIT_TYPE, "");
                }
            }
            return info;
        }
        /// <summary>
        /// Builds WordFieldInfo for a legacy form field, reading each size value from its metatag
        /// if non-blank and otherwise computing it and writing the metatag back.
        /// </summary>
        protected WordFieldInfo LoadFormField(FormField field)
        {
            // Points the shared MSWordUtility.WordApp at the converter's Word application before
            // any field work.
            MSWordUtility.WordApp = WordConverter.WordApp;
            WordFieldInfo info = new WordFieldInfo(field, null);
            if (field.GetMetaAtt(enMetaTags.Metatag_FORM_MAX_LENGTH) != null && !field.GetMetaAtt(enMetaTags.Metatag_FORM_MAX_LENGTH).Trim().Equals(""))
            {
                info.MaxFieldLength = int.Parse(field.GetMetaAtt(enMetaTags.Metatag_FORM_MAX_LENGTH));
            }
            else
            {
                // A text input with a positive TextInput.Width uses that value; every other case
                // stores "0", so the max-length metatag is always written here.
                if (field.Type == WdFieldType.wdFieldFormTextInput && field.TextInput.Width > 0)
                {
                    info.MaxFieldLength = field.TextInput.Width;
                    field.SetMetaAtt(enMetaTags.Metatag_FORM_MAX_LENGTH, field.TextInput.Width.ToString());
                }
                else
                {
                    info.MaxFieldLength = 0;
                    field.SetMetaAtt(enMetaTags.Metatag_FORM_MAX_LENGTH, "0");
                }
            }

            if (field.GetMetaAtt(enMetaTags.Metatag_FORM_WIDTH) != null && !field.GetMetaAtt(enMetaTags.Metatag_FORM_WIDTH).Trim().Equals(""))
            {
                info.Width = float.Parse(field.GetMetaAtt(enMetaTags.Metatag_FORM_WIDTH));
            }
            else
            {
                // Check boxes get no width; other fields are sized by calculateFormSize and
                // converted from points to _unit before being recorded.
                if (field.Type != WdFieldType.wdFieldFormCheckBox)
                {
                    if (field.Range.Characters.Count >= 1)
                    {
                        info.calculateFormSize();
                        info.Width = MathUtility.ConvertUnits(info.Width, MathUtility.enMeasurementUnit.Points, _unit);
                        field.SetMetaAtt(enMetaTags.Metatag_FORM_WIDTH, info.Width.ToString());
                    }
                }
            }

            if (field.GetMetaAtt(enMetaTags.Metatag_FORM_HEIGHT) != null && !field.GetMetaAtt(enMetaTags.Metatag_FORM_HEIGHT).Trim().Equals(""))
            {
                info.Height = float.Parse(field.GetMetaAtt(enMetaTags.Metatag_FORM_HEIGHT));
            }
            else
            {
                if (field.Type != WdFieldType.wdFieldFormCheckBox)
                {
                    if (field.Range.Characters.Count >= 1)
                    {
                        // Converts the current info.Height from points to _unit and records it;
                        // check boxes and empty ranges are skipped.
                        info.Height = MathUtility.ConvertUnits(info.Height, MathUtility.enMeasurementUnit.Points, _unit);
                        field.SetMetaAtt(enMetaTags.Metatag_FORM_HEIGHT, info.Height.ToString());
                    }
                }
            }
            return info;
        }
        /// <summary>
        /// A field is supported only if it is non-null, enabled and one of the four listed types;
        /// if reading Enabled throws, the field counts as unsupported.
        /// </summary>
        public static bool IsSupportedField(FormField field)
        {
            if (field != null)
            {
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
        /// The supported form fields and form controls whose label (help text) another field
        /// repeats, in document order, so equal labels can be found in the list.
        /// </summary>
        private List<WordFieldInfo> LoadDuplicateFormFields()
        {
            // Legacy form fields come first, then ActiveX controls, so list order follows those
            // two collections.
            List<WordFieldInfo> fields = new List<WordFieldInfo>();
            foreach (FormField field in WordConverter.WDoc.FormFields)
                if (IsSupportedField(field)) fields.Add(LoadFormField(field));
            foreach (Field field in WordConverter.WDoc.Fields)
            {
                // Only wdFieldOCX fields are examined, and LoadOCXField may still return null for
                // unsupported control classes.
                WordFieldInfo info = field.Type == WdFieldType.wdFieldOCX ? LoadOCXField(field) : null;
                if (info != null) fields.Add(info);
            }
            // labels is indexed in parallel with fields, so labels[i] is the help text of
            // fields[i].
            List<string> labels = fields.Select(f => f.HelpText).ToList();
            // Keeps a field when its label is non-blank and occurs more than once, by exact
            // case-sensitive comparison; labels "Name", "Date", "Name", "" keep indexes 0 and 2.
            return fields.Where((f, i) => !string.IsNullOrWhiteSpace(labels[i]) && labels.Count(l => l == labels[i]) > 1).ToList();
        }
        /// <summary>Select the next task as the current task. </summary>
        /// <returns>true if there a next selected task.</returns>
        public override bool NextTask()
        {
            // Advances through headings first; with nothing selected it selects item 0, and from
            // the last heading it falls through to the form list.
            if (stylesList.Items.Count > 0)
            {
                if (stylesList.SelectedItem == null)
                {
                    stylesList.SelectedIndex = 0;
                    return true;
                }
                if (stylesList.SelectedIndex < stylesList.Items.Count - 1)
                {
                    stylesList.SelectedIndex += 1;
                    return true;
                }
            }
            if (formsList.Items.Count > 0)
            {
                if (formsList.SelectedItem == null)
                {
                    formsList.SelectedIndex = 0;
                    return true;
                }
                if (formsList.SelectedIndex < formsList.Items.Count - 1)
                {
                    formsList.SelectedIndex += 1;
                    return true;
                }
            }
            // False only when neither list can advance.
            return false;
        }

        /// <summary>Select the last task as the current task. </summary>
        /// <returns>true if there a selected task (not first task).</returns>
        public override bool PreviousTask()
        {
            // Moving back steps through the form labels first, then through the headings. It
            // returns false only when neither list has a previous item.
            if (formsList.SelectedIndex > 0)
            {
                // Steps back through form labels first; at form index 0 or with no selection it
                // tries the heading list.
                formsList.SelectedIndex -= 1;
                return true;
            }
            if (stylesList.SelectedIndex > 0)
            {
                stylesList.SelectedIndex -= 1;
                return true;
            }
            return false;
        }
        #endregion Private Methods

        /// <summary>
        /// Persisted in the application settings; each assignment is saved immediately.
        /// </summary>
        public override VerifierBrowseMode BrowseMode
        {
            get { return Properties.Settings.Default.BrowseMode; }
            set
            {
                Properties.Settings.Default.BrowseMode = value;
                Properties.Settings.Default.Save();
            }
        }
        #region Event Handlers
        private void stylesList_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Does nothing when screen reader mode is No, so CurrentTaskNo is then not updated
            // from the heading list.
            if (Utilities.ScreenReaderMode == PropertiesForm.enYesNo.No)
                return;

            try
            {
                SaveFocus();
                // Collapses Word's selection to its start before selecting the heading range.
                object objCollapseStart = WdCollapseDirection.wdCollapseStart;
                WordConverter.WordApp.Selection.Collapse(ref objCollapseStart);

                HeadingInstanceInfo hi = stylesList.SelectedItem as HeadingInstanceInfo;
                hi.HeadingRange.Select();
                // CurrentTaskNo holds an index into whichever list changed last; both lists share
                // it.
                CurrentTaskNo = stylesList.SelectedIndex;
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
        private void formsList_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                SaveFocus();
                // The task number is recorded before selecting the field; with a null sender only
                // the number is updated and Word's selection does not move.
                CurrentTaskNo = formsList.SelectedIndex;
                WordFieldInfo info = formsList.SelectedItem as WordFieldInfo;

                if (info != null && sender != null)
                    info.Select();

            }
            catch (Exception ex)
            {
                // On failure the lists are rebuilt once, since the selected item may refer to a
                // field that no longer exists.
                ErrorLogger.LogException(ex);
                // The index might be out of date
                if (!_reloadingFromHandler)
                {
                    _reloadingFromHandler = true;
                    try
                    {
                        LoadData();
                    }
                    finally
                    {
                        _reloadingFromHandler = false;
                    }
                }

            }
            finally
            {
                RestoreFocus();
            }
        }
        #endregion

        /// <summary>
        /// CurrentTaskNo is applied to the heading list if it has items, otherwise to the form
        /// list.
        /// </summary>
        protected override void SelectCurrentTask()
        {
            // CurrentTaskNo is clamped against the count of the list it is applied to. It is
            // applied to the heading list if that list has items, and otherwise to the form list.
            if (CurrentTaskNo < 0)
                CurrentTaskNo = 0;
            else
            {
                // Clamps to the last index of the list it will be applied to; with 3 headings,
                // task 5 becomes 2.
                if (stylesList.Items.Count > 0 && CurrentTaskNo >= stylesList.Items.Count)
                    CurrentTaskNo = stylesList.Items.Count - 1;

                else if (stylesList.Items.Count == 0 && CurrentTaskNo >= formsList.Items.Count)
                    CurrentTaskNo = formsList.Items.Count - 1;
            }
            // If both lists are empty nothing is selected.
            if (stylesList.Items.Count > 0)
                stylesList.SelectedIndex = CurrentTaskNo;
            else if (formsList.Items.Count > 0)
                formsList.SelectedIndex = CurrentTaskNo;
        }

        #region Properties Form
        /// <summary>
        /// Initialize the verifier setting properties form (form to show verifier settings in a user friendly form)
        /// </summary>
        public override void LoadSetting()
        {

            // The internal name "BrowseMode" must match the settings key, because GetSettingValue
            // and SetSettingValue index Properties.Settings.Default by that name.
            Settings.Properties.Add(
                new PropertySpec(
                    ResourceManager.GetString("SETTING_BROWSE_MODE"), "BrowseMode", typeof(VerifierBrowseMode),
                    ResourceManager.GetString("SETTING_CAT_NAV"), ResourceManager.GetString("SETTING_BROWS_MODE_DESC"), !Globals.IsProfessional)
            );

        }

        /// <summary>
        /// Fires when the properties form requests to get a value. This API is not official yet and might not work in future versions.
        /// </summary>
        /// <param name="sender">The properties form.</param>
        /// <param name="e">Additional information about the event</param>
        protected override void GetSettingValue(object sender, PropertySpecEventArgs e)
        {
            // Reads the setting named by the property's internal name.
            e.Value = Properties.Settings.Default[e.Property.InternalName];
        }

        /// <summary>
        /// Fires when the properties form wants to set the value of one of the verifier settings. This API is not official yet and might not work in future versions.
        /// </summary>
        /// <param name="sender">The properties form</param>
        /// <param name="e">Additional information about the event</param>
        protected override void SetSettingValue(object sender, PropertySpecEventArgs e)
        {
            // Each change is written and saved at once.
            Properties.Settings.Default[e.Property.InternalName] = e.Value;
            Properties.Settings.Default.Save();
        }
        #endregion Properties Form

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // The designer container is disposed only when disposing and it was created.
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
            this.label1 = new System.Windows.Forms.Label();
            this.stylesList = new System.Windows.Forms.ListBox();
            this.errorPanel = new System.Windows.Forms.TableLayoutPanel();
            this.label2 = new System.Windows.Forms.Label();
            this.formsList = new System.Windows.Forms.ListBox();
            this.errorPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.label1.Location = new System.Drawing.Point(4, 0);
            this.label1.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(667, 34);
            this.label1.TabIndex = 1;
            this.label1.Text = "Duplicate headings in the document:";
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
            // stylesList
            // 
            this.stylesList.AccessibleName = "List of Headings in Document";
            this.stylesList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.stylesList.FormattingEnabled = true;
            this.stylesList.ItemHeight = 16;
            this.stylesList.Location = new System.Drawing.Point(4, 38);
            this.stylesList.Margin = new System.Windows.Forms.Padding(4);
            this.stylesList.Name = "headingListBox";
            this.stylesList.Size = new System.Drawing.Size(667, 449);
            this.stylesList.TabIndex = 2;
            this.stylesList.SelectedIndexChanged += new System.EventHandler(this.stylesList_SelectedIndexChanged);
            // 
            // formsList
            // 
            this.formsList.AccessibleName = "List of Forms Label in Document";
            this.formsList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.formsList.FormattingEnabled = true;
            this.formsList.ItemHeight = 16;
            this.formsList.Location = new System.Drawing.Point(4, 38);
            this.formsList.Margin = new System.Windows.Forms.Padding(4);
            this.formsList.Name = "FormsListBox";
            this.formsList.Size = new System.Drawing.Size(667, 449);
            this.formsList.TabIndex = 2;
            this.formsList.SelectedIndexChanged += new System.EventHandler(this.formsList_SelectedIndexChanged);


            // 
            // errorPanel
            // 
            this.errorPanel.AutoScroll = true;
            this.errorPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.errorPanel.BackColor = System.Drawing.SystemColors.Window;
            this.errorPanel.ColumnCount = 1;
            this.errorPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.errorPanel.Controls.Add(this.stylesList, 0, 1);
            this.errorPanel.Controls.Add(this.label1, 0, 0);
            this.errorPanel.Controls.Add(this.label2, 0, 2);
            this.errorPanel.Controls.Add(this.formsList, 0, 3);
            this.errorPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.errorPanel.Location = new System.Drawing.Point(0, 0);
            this.errorPanel.Margin = new System.Windows.Forms.Padding(4);
            this.errorPanel.Name = "errorPanel";
            this.errorPanel.RowCount = 3;
            this.errorPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 7F));
            this.errorPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.errorPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 8F));
            this.errorPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 20F));
            this.errorPanel.Size = new System.Drawing.Size(675, 531);
            this.errorPanel.TabIndex = 0;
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
            this.Margin = new System.Windows.Forms.Padding(4);
            this.Name = "frmDuplicateLabelsandHeadings";
            this.Opacity = 0D;
            this.Text = "DuplicateLabelsandHeadings";
            this.errorPanel.ResumeLayout(false);
            this.errorPanel.PerformLayout();
            this.ResumeLayout(false);
        }
        #endregion

        private System.Windows.Forms.Label label1;
        /// <summary>
        /// Holds HeadingInstanceInfo items built by LoadData.
        /// </summary>
        private System.Windows.Forms.ListBox stylesList;
        private System.Windows.Forms.TableLayoutPanel errorPanel;
        protected System.Windows.Forms.Label label2;
        /// <summary>
        /// Holds the WordFieldInfo items returned by LoadDuplicateFormFields.
        /// </summary>
        private System.Windows.Forms.ListBox formsList;

        private System.ComponentModel.IContainer components = null;
    }
}
