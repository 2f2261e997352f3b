/*
 * Lists the form elements of the active Word document (legacy form fields, content controls and
 * ActiveX form controls) as one step of the converter's verifier sequence, and lets the user
 * attach help text, a maximum text length, a size with a measurement unit and, for buttons, an
 * action, submit target or script to each element. LoadData fills lstFromControls with one
 * WordFieldInfo per element. Each value is read from the element's stored meta attributes, and
 * defaults are written back when an attribute is missing. Selecting an entry runs
 * lstFromControls_SelectedIndexChanged, which fills the hosted WPF panel. Panel edits then flow
 * through the change handlers into the selected WordFieldInfo and the element's meta attributes.
 * The _updatingFormControlsList flag is shared by all of these handlers, so panel changes made
 * while a selection is being loaded are not written back. Leaving the step or moving to the next
 * entry first runs the help text and submit type validation.
 */
using System;
using System.Xml;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;
using System.Text;
using System.Windows;
using Microsoft.Office.Interop.Word;
using GarsaNex.PAW.Common;

namespace GarsaNex.PAW.Converters.Word.Verifiers.FormRequiredElements
{
	/// <summary>
	/// Registers the class with the plugin loader as a verifier; the wizard drives it through the
	/// VerifierBase overrides Activate, NextTask, PreviousTask, CanDeactivate and Deactivate.
	/// </summary>
	[PluginAttribute(PluginType.Verifier)]
	public class frmFormRequiredElements : VerifierBase
	{
		/// <summary>
		/// Created only by InitializeComponentoLD, which adds it to the layout and then hides it.
		/// </summary>
		private Button btnApply;
        /// <summary>
        /// Heading label created only by InitializeComponentoLD.
        /// </summary>
        private Label label2;
        protected TableLayoutPanel tableLayoutPanel1;
        /// <summary>
        /// Holds the WordFieldInfo entries; an entry's position here is also kept in its listIndex
        /// so validation can reselect it.
        /// </summary>
        protected ListBox lstFromControls;
        /// <summary>
        /// WinForms host that places the WPF panel in the lower row of tableLayoutPanel1.
        /// </summary>
        private System.Windows.Forms.Integration.ElementHost _elementHost;
        /// <summary>
        /// WPF panel holding every editing control; it is assigned only by InitializeComponent, so
        /// it stays null when the constructor takes the InitializeComponentoLD path.
        /// </summary>
        private wpfElectronicFormsInfo _wpfElectronicFormsInfo;
		/// <summary>
		/// Set while the selection handler or UpdateFieldInfo is changing controls, so the change
		/// handlers return early instead of writing those programmatic values back into the entry.
		/// </summary>
		private bool _updatingFormControlsList = false;		
		/// <summary>
		/// Unit in which sizes are shown and stored; it starts as Inches, and the unit combo box
		/// replaces it, which affects every entry loaded or selected afterwards.
		/// </summary>
		MathUtility.enMeasurementUnit _unit = MathUtility.enMeasurementUnit.Inches;
		private System.ComponentModel.IContainer components = null;


		#region Construction, Destruction, Deferred Initialization,

		/// <summary>
		/// The base layout is initialized first; the professional build then adds the list and WPF
		/// panel and wires the panel events, and the early return keeps it from also building the
		/// older layout.
		/// </summary>
		public frmFormRequiredElements() : base()
		{
			base.InitializeComponent();
			if(Globals.IsProfessional == true)
			{
                InitializeComponent();
                // Maximum length is committed on LostFocus rather than on each keystroke, because
                // the handler also rewrites the help text, which would otherwise be rebuilt for
                // every digit typed.
                this._wpfElectronicFormsInfo.tbMaxTextLength.LostFocus += new System.Windows.RoutedEventHandler(this.tbMaxTextLength_TextChanged);
				// Width, height, URL and help text are written back on every text change, so each
				// keystroke updates the entry and its meta attributes.
				this._wpfElectronicFormsInfo.tbWidth.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.tbWidth_TextChanged);
				this._wpfElectronicFormsInfo.tbHeight.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.tbHeight_TextChanged);
				this._wpfElectronicFormsInfo.tbURL.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.tbURL_TextChanged);
				this._wpfElectronicFormsInfo.txtHelpText.TextChanged += new System.Windows.Controls.TextChangedEventHandler(this.txtHelpText_TextChanged);  

				// The three combo boxes report through SelectionChanged; each handler reads the
				// chosen item's Content string.
				this._wpfElectronicFormsInfo.comboBoxUnit.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.comboBoxUnit_SelectedIndexChanged);
				this._wpfElectronicFormsInfo.comboBoxAction.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.comboBoxAction_SelectedIndexChanged);
                this._wpfElectronicFormsInfo.comboBoxSubmitType.SelectionChanged += new System.Windows.Controls.SelectionChangedEventHandler(this.comboBoxSubmitType_SelectedIndexChanged);
				// Lets the Return key insert a line break in the help text box through the
				// PreviewKeyDown handler below.
				this._wpfElectronicFormsInfo.txtHelpText.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(this.PreviewKeyDown);
				this._wpfElectronicFormsInfo.buttonJScript.Click += new System.Windows.RoutedEventHandler(this.buttonJScript_Click);
				return;
			}
			//
			// Required for Designer support
			//
			InitializeComponentoLD();
		}

        /// <summary>
        /// On Return, appends a newline to the end of the text, whatever the caret position, and
        /// moves the caret to the end; marking the event handled stops the key from reaching the
        /// text box's own Return handling.
        /// </summary>
        private void PreviewKeyDown(System.Object sender, System.Windows.Input.KeyEventArgs e)
        {
            System.Windows.Controls.TextBox tBox = sender as System.Windows.Controls.TextBox;
            if (e.Key == System.Windows.Input.Key.Return)
            {
                tBox.Text += System.Environment.NewLine;
                tBox.SelectionStart = tBox.Text.Length;
                e.Handled = true;

            }
        }


		#endregion //Construction, Destruction, Deferred Initialization



		#region Private members

		protected void LoadFormField(Microsoft.Office.Interop.Word.FormField field)
		{
            // Points the shared MSWordUtility at the converter's Word application before the
            // field's meta attributes are read or written.
            MSWordUtility.WordApp = WordConverter.WordApp;
			// Value not stored in document - create an entry and store it
			WordFieldInfo fi = new WordFieldInfo(field, lstFromControls);
			// Items.Add returns the new item's position, which is stored so ValidateItem can
			// reselect the entry later.
			fi.listIndex = lstFromControls.Items.Add(fi);

			// A stored maximum length takes priority and is parsed with Int32.Parse, so a
			// non-numeric stored value throws out of this method.
			if (!(field.GetMetaAtt(enMetaTags.FieldMaxLength) == null || field.GetMetaAtt(enMetaTags.FieldMaxLength).Trim().Equals("")))
            {
                fi.MaxFieldLength = Int32.Parse(field.GetMetaAtt(enMetaTags.FieldMaxLength));
            }
            else
            {
                // Without a stored value, a text input whose TextInput.Width is positive uses that
                // width (a width of 20 gives MaxFieldLength 20 and stores "20"); every other field
                // gets 0, which the selection handler later shows as an empty box.
                if(field.Type == Microsoft.Office.Interop.Word.WdFieldType.wdFieldFormTextInput && field.TextInput.Width > 0)
				{
					fi.MaxFieldLength = field.TextInput.Width;
					field.SetMetaAtt(enMetaTags.FieldMaxLength, field.TextInput.Width.ToString());
				}
                else
                {
					fi.MaxFieldLength = 0;
					field.SetMetaAtt(enMetaTags.FieldMaxLength, "0");
                }
            }

            // A stored width is used as is, in whatever unit the field records; otherwise a
            // non-checkbox field with at least one character gets a size from calculateFormSize,
            // which is converted from points to _unit and stored.
            if (!(field.GetMetaAtt(enMetaTags.FieldWidth) == null || field.GetMetaAtt(enMetaTags.FieldWidth).Trim().Equals("")))
            {
                fi.Width = Single.Parse(field.GetMetaAtt(enMetaTags.FieldWidth));
			}
			else if(field.Type != Microsoft.Office.Interop.Word.WdFieldType.wdFieldFormCheckBox && field.Range.Characters.Count >= 1)
            {
				fi.calculateFormSize();
				fi.Width = MathUtility.ConvertUnits(fi.Width,MathUtility.enMeasurementUnit.Points,_unit);
				field.SetMetaAtt(enMetaTags.FieldWidth, fi.Width.ToString());
			}

            // A stored height is used as is; otherwise the height already held in fi is converted
            // from points to _unit and stored, again only for non-checkbox fields that have at
            // least one character.
            if (!(field.GetMetaAtt(enMetaTags.FieldHeight) == null || field.GetMetaAtt(enMetaTags.FieldHeight).Trim().Equals("")))
            {
                fi.Height = Single.Parse(field.GetMetaAtt(enMetaTags.FieldHeight));
			}
            else if(field.Type != Microsoft.Office.Interop.Word.WdFieldType.wdFieldFormCheckBox && field.Range.Characters.Count >= 1)
            {
				
				fi.Height = MathUtility.ConvertUnits(fi.Height,MathUtility.enMeasurementUnit.Points,_unit);
				field.SetMetaAtt(enMetaTags.FieldHeight, fi.Height.ToString());
			}
						
			// The entry starts in the current unit. A stored unit overrides it only for the
			// centimeter and millimeter spellings, compared in lower case. Any other stored text,
			// including "Inches", leaves fi.Unit at _unit.
			fi.Unit = _unit;
			if (!(field.GetMetaAtt(enMetaTags.FieldMeasurementUnit) == null || field.GetMetaAtt(enMetaTags.FieldMeasurementUnit).Trim().Equals("")))
            {
				string funit = field.GetMetaAtt(enMetaTags.FieldMeasurementUnit).ToLower();
				if (funit.Equals("centimeters") || funit.Equals("cm") || funit.Equals("centimeter"))
				{
					fi.Unit  = MathUtility.enMeasurementUnit.Centimeters;
					_wpfElectronicFormsInfo.comboBoxUnit.Text = "Centimeters";
				}
				else if (funit.Equals("millimeters") || funit.Equals("mm") || funit.Equals("millimeter"))
				{
					fi.Unit  = MathUtility.enMeasurementUnit.Millimeters;
					_wpfElectronicFormsInfo.comboBoxUnit.Text = "Millimeters";
				}
			}
			else
			{
				// With no stored unit, the current unit's enum name (for example "Inches") is
				// written so that later selections know what the stored sizes mean.
				field.SetMetaAtt(enMetaTags.FieldMeasurementUnit, _unit.ToString());
			}
			
			fi.Select();
		}

		/// <summary>
		/// Follows the same pattern as LoadFormField for a content control, but without a
		/// type-based default for the maximum length; picture controls return before any entry is
		/// created.
		/// </summary>
		protected void LoadContentControl(Microsoft.Office.Interop.Word.ContentControl contentCtrl)
		{
			MSWordUtility.WordApp = WordConverter.WordApp;

			if (contentCtrl.Type == Microsoft.Office.Interop.Word.WdContentControlType.wdContentControlPicture) return;

			// Value not stored in document - create an entry and store it
			WordFieldInfo fi = new WordFieldInfo(contentCtrl, lstFromControls);
			fi.listIndex = lstFromControls.Items.Add(fi);

			string xPath = "field[@story='" + contentCtrl.Range.StoryType.ToString() + "' and ";
			xPath += "@start='" + contentCtrl.Range.Start.ToString() + "' and ";
			xPath += "@end='" + contentCtrl.Range.End.ToString() + "']";

			// A missing maximum length is always stored as "0", whatever the control type.
			if (!(contentCtrl.GetMetaAtt(enMetaTags.FieldMaxLength) == null || contentCtrl.GetMetaAtt(enMetaTags.FieldMaxLength).Trim().Equals("")))
            {
				fi.MaxFieldLength = Int32.Parse(contentCtrl.GetMetaAtt(enMetaTags.FieldMaxLength));
            }
            else
            {
				fi.MaxFieldLength = 0;
  				contentCtrl.SetMetaAtt(enMetaTags.FieldMaxLength, "0");
            }

            // A stored width is used as is; otherwise a control with at least one character gets a
            // size from calculateFormSize, converted from points to _unit.
            if (!(contentCtrl.GetMetaAtt(enMetaTags.FieldWidth) == null || contentCtrl.GetMetaAtt(enMetaTags.FieldWidth).Trim().Equals("")))
            {
                fi.Width = Single.Parse(contentCtrl.GetMetaAtt(enMetaTags.FieldWidth));
			}
			else if(contentCtrl.Range.Characters.Count >= 1)
			{
				fi.calculateFormSize();
				fi.Width = MathUtility.ConvertUnits(fi.Width,MathUtility.enMeasurementUnit.Points,_unit);
				contentCtrl.SetMetaAtt(enMetaTags.FieldWidth, fi.Width.ToString());
			}
			
            if (!(contentCtrl.GetMetaAtt(enMetaTags.FieldHeight) == null || contentCtrl.GetMetaAtt(enMetaTags.FieldHeight).Trim().Equals("")))
            {
                fi.Height = Single.Parse(contentCtrl.GetMetaAtt(enMetaTags.FieldHeight));
			}
			else if(contentCtrl.Range.Characters.Count >= 1)
			{
				// Without a stored height, the height is taken as 1.1 times the control's font
				// size in points, so 12-point text gives 13.2 points, which is then converted to
				// _unit and stored.
				fi.Height = contentCtrl.FontSize() * 1.1F;
				fi.Height = MathUtility.ConvertUnits(fi.Height,MathUtility.enMeasurementUnit.Points,_unit);
				contentCtrl.SetMetaAtt(enMetaTags.FieldHeight, fi.Height.ToString());
			}
			
			fi.Unit = _unit;
			// The unit rule matches LoadFormField: only centimeter or millimeter spellings change
			// fi.Unit and the unit combo box, and a missing unit is filled with _unit's name.
			if (!(contentCtrl.GetMetaAtt(enMetaTags.FieldMeasurementUnit) == null || contentCtrl.GetMetaAtt(enMetaTags.FieldMeasurementUnit).Trim().Equals("")))
            {
				string funit = contentCtrl.GetMetaAtt(enMetaTags.FieldMeasurementUnit).ToLower();
				if (funit.Equals("centimeters") || funit.Equals("cm") || funit.Equals("centimeter"))
				{
					fi.Unit  = MathUtility.enMeasurementUnit.Centimeters;
					_wpfElectronicFormsInfo.comboBoxUnit.Text = "Centimeters";
				}
				else if (funit.Equals("millimeters") || funit.Equals("mm") || funit.Equals("millimeter"))
				{
					fi.Unit  = MathUtility.enMeasurementUnit.Millimeters;
					_wpfElectronicFormsInfo.comboBoxUnit.Text = "Millimeters";
				}
			}
			else
			{
				contentCtrl.SetMetaAtt(enMetaTags.FieldMeasurementUnit, _unit.ToString());
			}
			
			fi.Select();

		}

		/// <summary>
		/// Handles ActiveX controls; a null field or one without OLEFormat is ignored.
		/// </summary>
		protected void LoadOCXField(Microsoft.Office.Interop.Word.Field field)
		{
			if (field == null || field.OLEFormat == null) return;

			// The class type is lowered so the prefix checks ignore case; "Forms.TextBox.1"
			// becomes "forms.textbox.1" and passes, while a class outside the eight listed
			// prefixes returns without adding an entry.
			string classType = field.OLEFormat.ClassType.ToLower();
			if (!(classType.StartsWith("forms.textbox.")
				|| classType.StartsWith("forms.checkbox.")
				|| classType.StartsWith("forms.label.")
				|| classType.StartsWith("forms.optionbutton.")
				|| classType.StartsWith("forms.combobox.")
				|| classType.StartsWith("forms.commandbutton.")
				|| classType.StartsWith("forms.listbox.")
				|| classType.StartsWith("forms.togglebutton."))) return;			
			
			// Value not stored in document - create an entry and store it
			WordFieldInfo fi = new WordFieldInfo(field, lstFromControls);
			fi.listIndex = lstFromControls.Items.Add(fi);
			if (!(field.GetMetaAtt(enMetaTags.FieldMaxLength) == null || field.GetMetaAtt(enMetaTags.FieldMaxLength).Trim().Equals("")))
            {
                fi.MaxFieldLength = Int32.Parse(field.GetMetaAtt(enMetaTags.FieldMaxLength));
            }
            else
            {
				// Only text boxes and combo boxes carry a maximum length, which is read late-bound
				// from the control object's MaxLength property through reflection; other classes
				// get 0. The result is stored in either case.
				if(fi.WordOCXField.OLEFormat.ClassType.ToLower().StartsWith("forms.textbox.") || fi.WordOCXField.OLEFormat.ClassType.ToLower().StartsWith("forms.combobox."))
				{
					fi.MaxFieldLength = (int)fi.WordOCXField.GetType().InvokeMember("MaxLength", BindingFlags.GetProperty, null, fi.WordOCXField.OLEFormat.Object, null);
				}
				else
				{
					fi.MaxFieldLength = 0;
				}

  				field.SetMetaAtt(enMetaTags.FieldMaxLength, fi.MaxFieldLength.ToString ());
            }
			
            // A stored width is used as is; otherwise, when the field's result has at least one
            // character, the control's own Width property is read late-bound, cast to float and
            // converted from points to _unit.
            if (!(field.GetMetaAtt(enMetaTags.FieldWidth) == null || field.GetMetaAtt(enMetaTags.FieldWidth).Trim().Equals("")))
            {
                fi.Width = Single.Parse(field.GetMetaAtt(enMetaTags.FieldWidth));
			}
			else if(field.Result.Characters.Count >= 1)
			{
				fi.Width = (float) field.GetType().InvokeMember("Width", BindingFlags.GetProperty, null, field.OLEFormat.Object, null);
				fi.Width = MathUtility.ConvertUnits(fi.Width,MathUtility.enMeasurementUnit.Points,_unit);
				field.SetMetaAtt(enMetaTags.FieldWidth, fi.Width.ToString());
			}
			
            // Height follows the width rule, reading the control's Height property in points.
            if (!(field.GetMetaAtt(enMetaTags.FieldHeight) == null || field.GetMetaAtt(enMetaTags.FieldHeight).Trim().Equals("")))
            {
                fi.Height = Single.Parse(field.GetMetaAtt(enMetaTags.FieldHeight));
			}
			else if(field.Result.Characters.Count >= 1)
            {
                fi.Height = (float) field.GetType().InvokeMember("Height", BindingFlags.GetProperty, null, field.OLEFormat.Object, null);
				fi.Height = MathUtility.ConvertUnits(fi.Height,MathUtility.enMeasurementUnit.Points,_unit);
				field.SetMetaAtt(enMetaTags.FieldHeight, fi.Height.ToString());
            }
			
			fi.Unit = _unit;
			// The same unit rule as the other loaders: centimeter or millimeter spellings override
			// _unit, and a missing unit is stored as _unit's name.
			if (!(field.GetMetaAtt(enMetaTags.FieldMeasurementUnit) == null || field.GetMetaAtt(enMetaTags.FieldMeasurementUnit).Trim().Equals("")))
            {
				string funit = field.GetMetaAtt(enMetaTags.FieldMeasurementUnit).ToLower();
				if (funit.Equals("centimeters") || funit.Equals("cm") || funit.Equals("centimeter"))
				{
					fi.Unit  = MathUtility.enMeasurementUnit.Centimeters;
					_wpfElectronicFormsInfo.comboBoxUnit.Text = "Centimeters";
				}
				else if (funit.Equals("millimeters") || funit.Equals("mm") || funit.Equals("millimeter"))
				{
					fi.Unit  = MathUtility.enMeasurementUnit.Millimeters;
					_wpfElectronicFormsInfo.comboBoxUnit.Text = "Millimeters";
				}
			}
			else
			{
				field.SetMetaAtt(enMetaTags.FieldMeasurementUnit, _unit.ToString());
			}
			
			// Command and toggle buttons also carry an action, submit URL and submit type; present
			// values are copied into the entry, and missing ones are stored as empty strings.
			if (classType.StartsWith("forms.commandbutton.") || classType.StartsWith("forms.togglebutton."))
			{
				if (!(field.GetMetaAtt(enMetaTags.FieldAction) == null || field.GetMetaAtt(enMetaTags.FieldAction).Trim().Equals("")))
				{
					fi.ButtonAction = field.GetMetaAtt(enMetaTags.FieldAction);
				}
				else
				{
					field.SetMetaAtt(enMetaTags.FieldAction, "");
				}

				if (!(field.GetMetaAtt(enMetaTags.FieldSubmitURL) == null || field.GetMetaAtt(enMetaTags.FieldSubmitURL).Trim().Equals("")))
				{
					fi.SubmitURL = field.GetMetaAtt(enMetaTags.FieldSubmitURL);
				}
				else
				{
					field.SetMetaAtt(enMetaTags.FieldSubmitURL, "");
				}

				if (!(field.GetMetaAtt(enMetaTags.FieldSubmitType) == null || field.GetMetaAtt(enMetaTags.FieldSubmitType).Trim().Equals("")))
				{
					fi.SubmitType = field.GetMetaAtt(enMetaTags.FieldSubmitType);
				}
				else
				{
					field.SetMetaAtt(enMetaTags.FieldSubmitType, "");
				}
			}
			
			fi.Select();
		}

		
		/// <summary>Lists the document's supported form fields, content controls and form controls.</summary>
		public override void LoadData()
		{
			// lstData is pointed at this list so that the base class works on the same entries
			// that are loaded here.
			lstData = lstFromControls;
			// The list is cleared and refilled in three passes: legacy form fields, then content
			// controls, then OCX fields. The list order, and therefore the task order, follows
			// that grouping.
			lstFromControls.Items.Clear();
			foreach (Microsoft.Office.Interop.Word.FormField field in WordConverter.WDoc.FormFields)
				if (IsSupportedField(field)) LoadFormField(field);
			foreach (Microsoft.Office.Interop.Word.ContentControl contentCtrl in WordConverter.WDoc.ContentControls)
				if (IsSupportedField(contentCtrl)) LoadContentControl(contentCtrl);
			foreach (Microsoft.Office.Interop.Word.Field field in WordConverter.WDoc.Fields)
				if (field.Type == Microsoft.Office.Interop.Word.WdFieldType.wdFieldOCX) LoadOCXField(field);
		}

		/// <summary>
		/// Content controls inside text frame stories are excluded. Building block galleries are
		/// rejected, and rich text, plain text, combo box, dropdown list and group controls are
		/// accepted. Any other type, pictures included, returns false.
		/// </summary>
		public static bool IsSupportedField(Microsoft.Office.Interop.Word.ContentControl contentControl)
		{
			if (contentControl != null )
			{
				if (contentControl.Range.StoryType == Microsoft.Office.Interop.Word.WdStoryType.wdTextFrameStory)
				{
					return false;
				}

				switch (contentControl.Type)
				{
					case Microsoft.Office.Interop.Word.WdContentControlType.wdContentControlBuildingBlockGallery:
						return false;
					case Microsoft.Office.Interop.Word.WdContentControlType.wdContentControlRichText:
					case Microsoft.Office.Interop.Word.WdContentControlType.wdContentControlText:
					case Microsoft.Office.Interop.Word.WdContentControlType.wdContentControlComboBox:
					case Microsoft.Office.Interop.Word.WdContentControlType.wdContentControlDropdownList:
					case Microsoft.Office.Interop.Word.WdContentControlType.wdContentControlGroup:

						return true;
				}
			}

			return false;
		}

		/// <summary>
		/// A field is rejected when it is disabled or when reading Enabled throws; after that, page
		/// reference, text input, checkbox and dropdown types are accepted and all other types are
		/// rejected.
		/// </summary>
		public static bool IsSupportedField(Microsoft.Office.Interop.Word.FormField field)
		{
			if (field != null )
			{
				try
				{
					if( !field.Enabled ) return false;
				}
				catch
				{
					return false;
				}

				switch(field.Type)
				{
					case Microsoft.Office.Interop.Word.WdFieldType.wdFieldPageRef:
						return true;

					case Microsoft.Office.Interop.Word.WdFieldType.wdFieldFormTextInput:
					case Microsoft.Office.Interop.Word.WdFieldType.wdFieldFormCheckBox:
					case Microsoft.Office.Interop.Word.WdFieldType.wdFieldFormDropDown:

						return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Checks one entry. Without the help text control there is nothing to check. Missing help
		/// text reselects the entry, selects the field in the document between SaveFocus and
		/// RestoreFocus, switches the Word window to print preview and shows an error.
		/// </summary>
		bool ValidateItem(WordFieldInfo fi)
		{
            if (_wpfElectronicFormsInfo.txtHelpText == null) return true;
            if ( fi.HelpText == null || fi.HelpText == "")
			{
				// Setting SelectedIndex raises the selection handler, which loads this entry into
				// the panel before the message appears.
				lstFromControls.SelectedIndex = fi.listIndex;

				SaveFocus();
				fi.Select();
				RestoreFocus();
	
				WordConverter.WWin.View.Type = Microsoft.Office.Interop.Word.WdViewType.wdPrintPreview;
				// Processes pending window messages so Word can finish the view change before the
				// modal message box blocks the thread.
				System.Windows.Forms.Application.DoEvents();
				TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_NO_HELP_TEXT"), ResourceManager.ApplicationName, 
					MessageBoxButtons.OK, MessageBoxIcon.Hand);
                
                _wpfElectronicFormsInfo.txtHelpText.Focus();
				return false;
			}

            // The submit check reads the panel's combo boxes rather than fi, so it tests whatever
            // entry the panel currently shows.
            if (_wpfElectronicFormsInfo.comboBoxAction.Text == "Submit")
            {
                if (_wpfElectronicFormsInfo.comboBoxSubmitType.Text == string.Empty)
                {
                    TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_NO_SUBMIT_TYPE"), ResourceManager.ApplicationName,
                        MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    _wpfElectronicFormsInfo.comboBoxSubmitType.Focus();
                    return false;
                }
            }

            return true;
		}

		/// <summary>
		/// Checks the entries in list order and stops at the first failure, so the user sees one
		/// message at a time and is left on the failing entry.
		/// </summary>
		bool ValidateAll()
		{
			for(int i = 0; i < lstFromControls.Items.Count; i++)
			{
				if (ValidateItem(lstFromControls.Items[i] as WordFieldInfo) == false) return false;
			}
			
			return true;
		}

		#endregion //Private Members

		#region VerifierBase Members

		/// <summary>
		/// While the wizard is resetting, the step can always be left; otherwise every entry must
		/// pass ValidateItem.
		/// </summary>
		public override bool CanDeactivate
		{
			get
            {
				if (Resetting == false)
					return ValidateAll();
				else
					return true;
			}
		}

		/// <summary>
		/// Hides the step only when it is allowed to leave, using the same test as CanDeactivate.
		/// </summary>
		public override bool Deactivate()
		{
			if (Resetting == true || ValidateAll() == true)
			{
				Visible = false;
				return true;
			}
			
			return false;
		}

		public override bool NextTask()
		{
			// If the current entry fails validation, this returns true without changing the
			// selection.
			if (lstFromControls.SelectedIndex >= 0 && ValidateItem(lstFromControls.SelectedItem as WordFieldInfo) == false) return true;

			if(lstFromControls.Items.Count > 0)
			{
                // A Submit action without a submit type returns false after showing the error and
                // focusing the submit type box.
                if (_wpfElectronicFormsInfo.comboBoxAction.Text == "Submit")
                {
                    if (_wpfElectronicFormsInfo.comboBoxSubmitType.Text == string.Empty)
                    {
                        TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_NO_SUBMIT_TYPE"), ResourceManager.ApplicationName,
                            MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        _wpfElectronicFormsInfo.comboBoxSubmitType.Focus();
                        return false;
                    }
                }

				// With entries but no selection, the first entry is selected; otherwise the
				// selection moves one step down. At the last entry, for example index 2 of three
				// entries, or with an empty list, the method returns false.
				if (lstFromControls.SelectedItem == null)
				{
					lstFromControls.SelectedIndex = 0;
                    if (_wpfElectronicFormsInfo.txtHelpText != null) _wpfElectronicFormsInfo.txtHelpText.Focus();
					return true;
				}

                if (lstFromControls.SelectedIndex < lstFromControls.Items.Count - 1)
                {
                    lstFromControls.SelectedIndex++;
                    if (_wpfElectronicFormsInfo.txtHelpText != null) _wpfElectronicFormsInfo.txtHelpText.Focus();
					return true;
				}
			}

			return false;
		}

		public override bool PreviousTask()
		{
			// Moves one entry up; returns false at the first entry and also when nothing is
			// selected, since SelectedIndex is then -1.
			if(lstFromControls.SelectedIndex > 0)
			{
				lstFromControls.SelectedIndex--;
				return true;
			}

			return false;
		}

		/// <summary>
		/// The step is shown only when the document has fields to list: legacy form fields,
		/// content controls or form controls.
		/// </summary>
		public override bool Activate(bool reloadData)
		{
			// The step is made visible before loading, and an empty list returns false whatever
			// the browse mode is.
			Visible = true;
			if (reloadData == true) LoadData();

			if (lstFromControls.Items.Count == 0)
            {
                return false;
            }

			// With entries present, AlwaysSkip hides the step and AlwaysStop shows it; any other
			// mode also returns true, because the list is known to be non-empty here.
			if(BrowseMode == VerifierBrowseMode.AlwaysSkip) return false;
			if(BrowseMode == VerifierBrowseMode.AlwaysStop) return true;
			
			return lstFromControls.Items.Count > 0;
		}

		/// <summary>
		/// Stored in this assembly's user settings and saved immediately on every change, so the
		/// choice outlives the session.
		/// </summary>
		public override VerifierBrowseMode BrowseMode
		{
			get
			{
                return PAW.Converters.Word.Verifiers.FormRequiredElements.Properties.Settings.Default.BrowseMode;
			}

			set
			{
                PAW.Converters.Word.Verifiers.FormRequiredElements.Properties.Settings.Default.BrowseMode = value;
                PAW.Converters.Word.Verifiers.FormRequiredElements.Properties.Settings.Default.Save();
			}
		}

		public override bool IsApplicable
		{
			get
			{
				// Without a Word window the step never applies; otherwise the two fixed browse
				// modes decide before the document is inspected.
				if(WordConverter.WWin == null) return false;
				if(BrowseMode == VerifierBrowseMode.AlwaysStop) return true;
				if(BrowseMode == VerifierBrowseMode.AlwaysSkip) return false;

                // Word's Fields collection is indexed from 1, so the loop runs from 1 to Count and
                // returns true at the first OCX field.
                int fieldCount = WordConverter.WDoc.Fields.Count;
                if (fieldCount > 0)
                {
                    for (int i = 1; i <= fieldCount; i++)
                    {
                        Microsoft.Office.Interop.Word.Field @field = WordConverter.WDoc.Fields[i];
                        if (@field.Type == Microsoft.Office.Interop.Word.WdFieldType.wdFieldOCX) 
							return true;
                    }
                }
				// Without OCX fields, only legacy form fields count; content controls are not
				// considered at this point.
				return (WordConverter.WDoc.FormFields.Count > 0);
			}
		}

		public override void LoadSetting()
		{
   			// Registers the browse mode in the settings grid, under the "BrowseMode" internal name
   			// used by the two handlers below; the last argument is the negation of
   			// Globals.IsProfessional.
   			Settings.Properties.Add(new PropertySpec(ResourceManager.GetString("SETTING_BROWSE_MODE"), "BrowseMode", typeof(VerifierBrowseMode),
                ResourceManager.GetString("SETTING_CAT_NAV"), ResourceManager.GetString("SETTING_BROWS_MODE_DESC"),!Globals.IsProfessional));
        }

		protected override void  GetSettingValue(object sender, PropertySpecEventArgs e)
		{
            // Looks up the setting named by the property's internal name, so the name passed in
            // LoadSetting must match a settings key.
            e.Value = PAW.Converters.Word.Verifiers.FormRequiredElements.Properties.Settings.Default[e.Property.InternalName];
        }

		protected override void  SetSettingValue(object sender, PropertySpecEventArgs e)
		{
            // Writes the edited value under the same key and saves the settings at once.
            PAW.Converters.Word.Verifiers.FormRequiredElements.Properties.Settings.Default[e.Property.InternalName] = e.Value;
            PAW.Converters.Word.Verifiers.FormRequiredElements.Properties.Settings.Default.Save();
        }

		#endregion
	    

		#region Event handlers

		public void lstFromControls_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			// Update handlers will be called, don't want to respond
			if (_updatingFormControlsList) return;
			_updatingFormControlsList = true;

			WordFieldInfo fi = null;
			try
			{
				SaveFocus();

				// The base class's current task number follows the list selection, with -1 when
				// nothing is selected.
				CurrentTaskNo = lstFromControls.SelectedIndex;

				fi = lstFromControls.SelectedItem as WordFieldInfo;
                
                // The panel is filled only for a real entry and only when the WPF panel exists.
                if (fi != null && _wpfElectronicFormsInfo.tbMaxTextLength != null)
				{
					// Resets the panel to a baseline before the entry-specific rules run: help
					// text and maximum length enabled, button-related controls disabled, and every
					// value box cleared.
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

                    string classType = "";
					// ActiveX controls never get size or unit editing, and only text boxes and
					// combo boxes keep maximum length editing.
					if(fi.WordOCXField != null)
					{
						classType = fi.WordOCXField.OLEFormat.ClassType.ToLower();
                                                
                        _wpfElectronicFormsInfo.tbWidth.IsEnabled = false;
						_wpfElectronicFormsInfo.tbHeight.IsEnabled = false;
						_wpfElectronicFormsInfo.comboBoxUnit.IsEnabled = false;

                        if (!(classType.StartsWith("forms.textbox.") || classType.StartsWith("forms.combobox.")))
						{
							_wpfElectronicFormsInfo.tbMaxTextLength.IsEnabled  = false;
                        }

                        // Buttons enable the action box and show the stored action. The action is
                        // compared in lower case after trimming, so "submit" also enables and
                        // fills the submit type and URL. "custom script" enables only the script
                        // button.
                        if (classType.StartsWith("forms.commandbutton.") || classType.StartsWith("forms.togglebutton."))
						{
							_wpfElectronicFormsInfo.comboBoxAction.Text = "";
							_wpfElectronicFormsInfo.comboBoxAction.IsEnabled = true;
                            if (!(fi.GenericField.GetMetaAtt(enMetaTags.FieldAction) == null || fi.GenericField.GetMetaAtt(enMetaTags.FieldAction).Trim().Equals("")))
							{
								string comboBoxAct = fi.GenericField.GetMetaAtt(enMetaTags.FieldAction).Trim();
								
								_wpfElectronicFormsInfo.comboBoxAction.Text = comboBoxAct;

								if (comboBoxAct.ToLower().Equals("submit"))
								{
									_wpfElectronicFormsInfo.tbURL.Text = "";
									_wpfElectronicFormsInfo.tbURL.IsEnabled = true;
                                    _wpfElectronicFormsInfo.comboBoxSubmitType.Text = "";
									_wpfElectronicFormsInfo.comboBoxSubmitType.IsEnabled = true;

                                    if (!(fi.GenericField.GetMetaAtt(enMetaTags.FieldSubmitType) == null || fi.GenericField.GetMetaAtt(enMetaTags.FieldSubmitType).Trim().Equals("")))
                                    {
										_wpfElectronicFormsInfo.comboBoxSubmitType.Text = fi.GenericField.GetMetaAtt(enMetaTags.FieldSubmitType).Trim();
                                    }
                                    
                                    if (!(fi.GenericField.GetMetaAtt(enMetaTags.FieldSubmitURL) == null || fi.GenericField.GetMetaAtt(enMetaTags.FieldSubmitURL).Trim().Equals("")))
                                    {
                                        _wpfElectronicFormsInfo.tbURL.Text = fi.GenericField.GetMetaAtt(enMetaTags.FieldSubmitURL).Trim();
                                    }

                                }
								else if (comboBoxAct.ToLower().Equals("custom script") )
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

					// The help text is shown and immediately written back trimmed to both the
					// entry and its meta attribute, so selecting an entry normalizes its stored
					// help text.
					_wpfElectronicFormsInfo.txtHelpText.Text = fi.HelpText == null ? "" : fi.HelpText;
                    fi.HelpText = _wpfElectronicFormsInfo.txtHelpText.Text.Trim();
                    fi.GenericField.SetMetaAtt(enMetaTags.FieldHelpText, _wpfElectronicFormsInfo.txtHelpText.Text.Trim());


					// Legacy checkboxes and ActiveX checkboxes or option buttons have no size,
					// unit or maximum length editing.
					if((fi.WordField != null && fi.WordField.Type == Microsoft.Office.Interop.Word.WdFieldType.wdFieldFormCheckBox) ||
						   (fi.WordOCXField != null && (classType.StartsWith("forms.checkbox.") || classType.StartsWith("forms.optionbutton."))))
					{
						_wpfElectronicFormsInfo.tbMaxTextLength.IsEnabled = false;
						_wpfElectronicFormsInfo.tbWidth.IsEnabled = false;
						_wpfElectronicFormsInfo.tbHeight.IsEnabled = false;
						_wpfElectronicFormsInfo.comboBoxUnit.IsEnabled = false;
					}
					else
                    {
						// Sizes without a stored unit are treated as inches.
						string funit = "Inches";
						if (!(fi.GenericField.GetMetaAtt(enMetaTags.FieldMeasurementUnit) == null || fi.GenericField.GetMetaAtt(enMetaTags.FieldMeasurementUnit).Trim().Equals("")))
						{
							funit =	fi.GenericField.GetMetaAtt(enMetaTags.FieldMeasurementUnit);
						}

						// Legacy dropdowns and combo box or dropdown list content controls cannot
						// have a maximum length. For other entries a stored non-zero length is
						// shown, while "0" leaves the box empty.
						if((fi.WordField != null && fi.WordField.Type == Microsoft.Office.Interop.Word.WdFieldType.wdFieldFormDropDown) ||
							(fi.WordCC != null && (fi.WordCC.Type == Microsoft.Office.Interop.Word.WdContentControlType.wdContentControlComboBox ||
								 fi.WordCC.Type == Microsoft.Office.Interop.Word.WdContentControlType.wdContentControlDropdownList)))
						{
							_wpfElectronicFormsInfo.tbMaxTextLength.IsEnabled = false;
                        }

						else
						{
							if(fi.GenericField.GetMetaAtt(enMetaTags.FieldMaxLength) != null && !fi.GenericField.GetMetaAtt(enMetaTags.FieldMaxLength).Trim().Equals("")
								&& Int32.Parse(fi.GenericField.GetMetaAtt(enMetaTags.FieldMaxLength)) != 0)
							{
                                _wpfElectronicFormsInfo.tbMaxTextLength.Text = fi.GenericField.GetMetaAtt(enMetaTags.FieldMaxLength);
							}
						}   
						
						// Width and height are parsed from the meta attributes, and a value that
						// cannot be parsed is treated as 0.
						float width = 0;
						try
						{
							if (fi.GenericField.GetMetaAtt(enMetaTags.FieldWidth) != null && !fi.GenericField.GetMetaAtt(enMetaTags.FieldWidth).Equals(""))
							{
								width =	Single.Parse(fi.GenericField.GetMetaAtt(enMetaTags.FieldWidth));
							}
						}
						catch(Exception)
						{
							width = 0;
						}

						float height = 0;
						try
						{

							if (fi.GenericField.GetMetaAtt(enMetaTags.FieldHeight) != null && !fi.GenericField.GetMetaAtt(enMetaTags.FieldHeight).Equals(""))
							{
								height =Single.Parse(fi.GenericField.GetMetaAtt(enMetaTags.FieldHeight));
							}
						}
						catch(Exception)
						{
							height = 0;
						}

						// When the stored unit differs from _unit, both sizes are converted and
						// the unit and sizes are written back. For example, width 2.54 stored in
						// "Centimeters" while _unit is Inches goes through ConvertUnits from
						// Centimeters to Inches. A stored spelling other than the three full
						// names, such as "cm", skips the conversion calls but is still relabeled
						// as _unit.
						if (!funit.Equals(_unit.ToString()))
						{
							fi.Height = MathUtility.ConvertUnits(fi.Height,MathUtility.enMeasurementUnit.Points,_unit);
							if (funit.Equals("Inches"))
							{								
								height = MathUtility.ConvertUnits(height,MathUtility.enMeasurementUnit.Inches,_unit);
								width = MathUtility.ConvertUnits(width,MathUtility.enMeasurementUnit.Inches,_unit);
							}
							else if (funit.Equals("Centimeters"))
							{								
								height = MathUtility.ConvertUnits(height,MathUtility.enMeasurementUnit.Centimeters,_unit);
								width = MathUtility.ConvertUnits(width,MathUtility.enMeasurementUnit.Centimeters,_unit);
							}
							else if (funit.Equals("Millimeters"))
							{								
								height = MathUtility.ConvertUnits(height,MathUtility.enMeasurementUnit.Millimeters,_unit);
								width = MathUtility.ConvertUnits(width,MathUtility.enMeasurementUnit.Millimeters,_unit);
							}
							
							fi.Unit  = _unit;
							
							
							fi.Height = height;
							fi.Width = width;
							fi.GenericField.SetMetaAtt(enMetaTags.FieldMeasurementUnit, _unit.ToString());
							fi.GenericField.SetMetaAtt(enMetaTags.FieldHeight, fi.Height.ToString());
							fi.GenericField.SetMetaAtt(enMetaTags.FieldWidth, fi.Width.ToString());
						}

						// The unit box always shows the current unit, which the sizes are now
						// expressed in.
						_wpfElectronicFormsInfo.comboBoxUnit.Text = _unit.ToString();
						
						// Zero is shown as an empty box; other values are rounded to two decimals,
						// so 1.23456 shows as "1.23".
						if(width == 0)
							_wpfElectronicFormsInfo.tbWidth.Text = "";
						else	
							_wpfElectronicFormsInfo.tbWidth.Text = Math.Round(width, 2).ToString();

						if(height == 0)
							_wpfElectronicFormsInfo.tbHeight.Text = "";
						else	
							_wpfElectronicFormsInfo.tbHeight.Text = Math.Round(height, 2).ToString();
					}
				}

				// The document selection follows the list only when the call comes from a control
				// event with a sender.
				if (fi != null && sender != null) fi.Select();
			}
			catch(Exception ex)
			{
				ErrorLogger.LogException(ex);
				// After logging, the list is rebuilt from the document so that the entries match
				// the fields again.
				LoadData();
			}
			finally
			{
				RestoreFocus();
				// Cleared in finally so that an exception cannot leave every change handler
				// disabled.
				_updatingFormControlsList = false;
			}
		}

		/// <summary>
		/// In screen reader mode, removes the selected entry and reinserts it at the same index so
		/// the list redraws its text, then reselects it. The flag keeps that reselection from
		/// reloading the panel. Outside that mode the method does nothing.
		/// </summary>
		void UpdateFieldInfo(WordFieldInfo fieldInfo)
		{
			try
			{
				if (Utilities.ScreenReaderMode == PropertiesForm.enYesNo.Yes)
				{
					_updatingFormControlsList = true;
					int sel = lstFromControls.SelectedIndex;
					lstFromControls.Items.RemoveAt(sel);
					lstFromControls.Items.Insert(sel, fieldInfo);
					lstFromControls.SetSelected(sel, true);
				}
			}
			catch(Exception ex)
			{
				ErrorLogger.LogException(ex);
				TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, 
					MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                _wpfElectronicFormsInfo.txtHelpText.Focus();

			}
			finally
			{
				_updatingFormControlsList = false;
			}
		}

        public void tbMaxTextLength_TextChanged(System.Object sender, System.Windows.RoutedEventArgs e)
        {
            // Runs when the box loses focus. An empty box sets the entry's maximum length to 0 and
            // stores an empty string rather than "0".
            if (_updatingFormControlsList) return;
            try
            {
                if (lstFromControls.SelectedItem == null) return;
                WordFieldInfo fi = lstFromControls.SelectedItem as WordFieldInfo;
                if (_wpfElectronicFormsInfo.tbMaxTextLength.Text == null || _wpfElectronicFormsInfo.tbMaxTextLength.Text.Trim().Equals("")) fi.MaxFieldLength = 0;
                else
                {
                    try
                    {                        
                        // A parsed length is pushed into the element itself: TextInput.Width for a
                        // legacy text input, or the MaxLength property set late-bound for an
                        // ActiveX text box or combo box.
                        fi.MaxFieldLength = Int32.Parse(_wpfElectronicFormsInfo.tbMaxTextLength.Text.Trim());
                        if(fi.WordField != null && fi.WordField.Type == Microsoft.Office.Interop.Word.WdFieldType.wdFieldFormTextInput)
                        {
                            fi.WordField.TextInput.Width = fi.MaxFieldLength;
                        }
                        else if(fi.WordOCXField != null && (fi.WordOCXField.OLEFormat.ClassType.ToLower().StartsWith("forms.textbox.") || fi.WordOCXField.OLEFormat.ClassType.ToLower().StartsWith("forms.combobox.")))
                        {
							fi.WordOCXField.GetType().InvokeMember("MaxLength", BindingFlags.SetProperty, 
								null, fi.WordOCXField.OLEFormat.Object,new object[]{fi.MaxFieldLength});
						}

                        if (_wpfElectronicFormsInfo.tbMaxTextLength.Text.Length > 0)
                        {
                            // update help text with max text length info
                            if (_wpfElectronicFormsInfo.txtHelpText.Text.Contains("maximum text length")) _wpfElectronicFormsInfo.txtHelpText.Text = _wpfElectronicFormsInfo.txtHelpText.Text.Substring(0, _wpfElectronicFormsInfo.txtHelpText.Text.IndexOf("maximum text length"));
                            _wpfElectronicFormsInfo.txtHelpText.Text = _wpfElectronicFormsInfo.txtHelpText.Text.Trim() + String.Format(" maximum text length is {0}", _wpfElectronicFormsInfo.tbMaxTextLength.Text);
                            fi.HelpText = _wpfElectronicFormsInfo.txtHelpText.Text.Trim();
                            fi.GenericField.SetMetaAtt(enMetaTags.FieldHelpText, _wpfElectronicFormsInfo.txtHelpText.Text.Trim());
                        }
                    }
                    catch (Exception)
                    {
                        // Text that cannot be parsed shows an error, clears and refocuses the box,
                        // and returns before the meta attribute is written, so the last stored
                        // length stays in place.
                        TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_INVALID_NUMERIC_INPUT"), ResourceManager.ApplicationName,
                            MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        _wpfElectronicFormsInfo.tbMaxTextLength.Text = "";
                        _wpfElectronicFormsInfo.tbMaxTextLength.Focus();
                        e.Handled = true;
                        return;
                    }
                }
                // The trimmed box text, not the parsed number, is what gets stored.
                fi.GenericField.SetMetaAtt(enMetaTags.FieldMaxLength, _wpfElectronicFormsInfo.tbMaxTextLength.Text.Trim());
                UpdateFieldInfo(fi);
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName,
                    MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                _wpfElectronicFormsInfo.tbMaxTextLength.Text = "";
                _wpfElectronicFormsInfo.tbMaxTextLength.Focus();
                e.Handled = true;
            }
        }

        
        public void tbWidth_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            if (_updatingFormControlsList) return;
            try
            {
                if (lstFromControls.SelectedItem == null) return;
                WordFieldInfo fi = lstFromControls.SelectedItem as WordFieldInfo;
                // Width is taken in the entry's current unit without conversion; an empty box sets
                // 0 and stores an empty string.
                if (_wpfElectronicFormsInfo.tbWidth.Text == null || _wpfElectronicFormsInfo.tbWidth.Text.Trim().Equals("")) fi.Width = 0;
                else
                {
                    try
                    {
                        fi.Width = Single.Parse(_wpfElectronicFormsInfo.tbWidth.Text.Trim());
                    }
                    catch (Exception)
                    {
                        // Because this runs on every keystroke, any intermediate text that
                        // Single.Parse rejects shows the error and clears the box.
                        TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_INVALID_NUMERIC_INPUT"), ResourceManager.ApplicationName,
                            MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        _wpfElectronicFormsInfo.tbWidth.Text = "";
                        _wpfElectronicFormsInfo.tbWidth.Focus();
                        return;
                    }
                }
                fi.GenericField.SetMetaAtt(enMetaTags.FieldWidth, _wpfElectronicFormsInfo.tbWidth.Text.Trim());
                UpdateFieldInfo(fi);
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName,
                    MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                _wpfElectronicFormsInfo.tbWidth.Text = "";
                _wpfElectronicFormsInfo.tbWidth.Focus();
            }
        }
        

        /// <summary>
        /// Works like tbWidth_TextChanged, but for height: empty gives 0, a number is stored as
        /// typed in the entry's unit, and text that cannot be parsed is rejected.
        /// </summary>
        public void tbHeight_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
		{
			if (_updatingFormControlsList) return;
			try
			{
				if (lstFromControls.SelectedItem == null) return;
				WordFieldInfo fi = lstFromControls.SelectedItem as WordFieldInfo;
				if (_wpfElectronicFormsInfo.tbHeight.Text == null || _wpfElectronicFormsInfo.tbHeight.Text.Trim().Equals("")) fi.Height = 0;
				else
				{
					try
					{
                        fi.Height = Single.Parse(_wpfElectronicFormsInfo.tbHeight.Text.Trim());
                    }
					catch(Exception)
					{
						TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_INVALID_NUMERIC_INPUT"), ResourceManager.ApplicationName, 
							MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        _wpfElectronicFormsInfo.tbHeight.Text = "";
                        _wpfElectronicFormsInfo.tbHeight.Focus();
						return;
					}
				}
                fi.GenericField.SetMetaAtt(enMetaTags.FieldHeight, _wpfElectronicFormsInfo.tbHeight.Text.Trim());
				UpdateFieldInfo(fi);
			}
			catch(Exception ex)
			{
				ErrorLogger.LogException(ex);
				TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, 
					MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                _wpfElectronicFormsInfo.tbHeight.Text = "";
                _wpfElectronicFormsInfo.tbHeight.Focus();
			}
		}

        public void comboBoxUnit_SelectedIndexChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (_updatingFormControlsList) return;
            try
            {
                if (lstFromControls.SelectedItem == null) return;
                WordFieldInfo fi = lstFromControls.SelectedItem as WordFieldInfo;

                MathUtility.enMeasurementUnit oldUnit = fi.Unit;
                // The chosen unit is read from the selected ComboBoxItem's Content; a name other
                // than the three known ones leaves fi.Unit unchanged.
                string sUnit = ((System.Windows.Controls.ComboBoxItem)(_wpfElectronicFormsInfo.comboBoxUnit.SelectedItem)).Content.ToString();

                try
                {
                    if (sUnit.Equals("Inches"))
                    {
                        fi.Unit = MathUtility.enMeasurementUnit.Inches;
                    }
                    else if (sUnit.Equals("Centimeters"))
                    {
                        fi.Unit = MathUtility.enMeasurementUnit.Centimeters;
                    }
                    else if (sUnit.Equals("Millimeters"))
                    {
                        fi.Unit = MathUtility.enMeasurementUnit.Millimeters;
                    }
                    // The chosen unit also becomes the form-wide _unit and is recorded through
                    // xCheckPoint, so later loads and selections use it.
                    _unit = fi.Unit;
                    xCheckPoint.SetXMLAttributeValue(enMetaTags.FieldMeasurementUnit, _unit.ToString());

                    // On an actual change, both sizes are converted from the old unit to the new
                    // one, shown rounded to two decimals and stored. For example, a width of 1 in
                    // Inches switched to Centimeters is passed to ConvertUnits from Inches to
                    // Centimeters.
                    if (oldUnit != fi.Unit)
                    {
                        float height = fi.Height;
                        float width = fi.Width;

                        height = MathUtility.ConvertUnits(height, oldUnit, fi.Unit);
                        width = MathUtility.ConvertUnits(width, oldUnit, fi.Unit);

                        _wpfElectronicFormsInfo.tbHeight.Text = Math.Round(height, 2).ToString();
                        fi.Height = height;
                        fi.GenericField.SetMetaAtt(enMetaTags.FieldHeight, fi.Height.ToString());
                        _wpfElectronicFormsInfo.tbWidth.Text = Math.Round(width, 2).ToString();
                        fi.Width = width;
                        fi.GenericField.SetMetaAtt(enMetaTags.FieldWidth, fi.Width.ToString());
                        fi.GenericField.SetMetaAtt(enMetaTags.FieldMeasurementUnit, fi.Unit.ToString());

                    }
                }
                catch (Exception)
                {
                    TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_INVALID_NUMERIC_INPUT"), ResourceManager.ApplicationName,
                        MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    _wpfElectronicFormsInfo.tbHeight.Text = "";
                    _wpfElectronicFormsInfo.tbHeight.Focus();
                    return;
                }
                // The unit attribute ends up holding the combo item's display text, which matches
                // the enum names that the selection handler compares against.
                fi.GenericField.SetMetaAtt(enMetaTags.FieldMeasurementUnit, sUnit);
                UpdateFieldInfo(fi);
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName,
                    MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                _wpfElectronicFormsInfo.tbHeight.Text = "";
                _wpfElectronicFormsInfo.tbHeight.Focus();
            }
        }

        public void comboBoxAction_SelectedIndexChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			if (_updatingFormControlsList) return;
			try
			{
				if (lstFromControls.SelectedItem == null) return;
				// The added item is cast to ListBoxItem while SelectedItem below is cast to
				// ComboBoxItem; both casts work because ComboBoxItem derives from ListBoxItem in
				// WPF.
				string sAction  = ((System.Windows.Controls.ListBoxItem)(e.AddedItems[0])).Content.ToString();
				WordFieldInfo fi = lstFromControls.SelectedItem as WordFieldInfo;

				// Submit enables the submit type and URL and disables the script button. Any other
				// action clears and disables the submit fields, and the script button is enabled
				// only for "Custom Script".
				if (sAction.Equals("Submit"))
				{
					_wpfElectronicFormsInfo.comboBoxSubmitType.IsEnabled = true;
					_wpfElectronicFormsInfo.tbURL.IsEnabled = true;
					_wpfElectronicFormsInfo.buttonJScript.IsEnabled = false;
                }
				else
				{
                   _wpfElectronicFormsInfo.comboBoxSubmitType.Text = string.Empty;
                   _wpfElectronicFormsInfo.tbURL.Text = string.Empty;
                   _wpfElectronicFormsInfo.comboBoxSubmitType.IsEnabled = false;
					_wpfElectronicFormsInfo.tbURL.IsEnabled = false;
					_wpfElectronicFormsInfo.buttonJScript.IsEnabled = sAction.Equals("Custom Script");
                }

				// The action stored on the entry and in its meta attribute is the selected item's
				// display text.
				fi.ButtonAction = ((System.Windows.Controls.ComboBoxItem)(_wpfElectronicFormsInfo.comboBoxAction.SelectedItem)).Content.ToString();
				fi.GenericField.SetMetaAtt(enMetaTags.FieldAction, fi.ButtonAction);
				UpdateFieldInfo(fi);
			}
			catch(Exception ex)
			{
				ErrorLogger.LogException(ex);
				TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, 
					MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                _wpfElectronicFormsInfo.comboBoxAction.Text = "";
                _wpfElectronicFormsInfo.comboBoxAction.Focus();
			}
		}

        public void comboBoxSubmitType_SelectedIndexChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            if (_updatingFormControlsList) return;
            try
            {
                // Returns when the submit type box has no selection, for example after the
                // selection handler clears its text.
                if (_wpfElectronicFormsInfo.comboBoxSubmitType.SelectedItem == null) return;
                WordFieldInfo fi = lstFromControls.SelectedItem as WordFieldInfo;              
                fi.SubmitType = ((System.Windows.Controls.ComboBoxItem)(_wpfElectronicFormsInfo.comboBoxSubmitType.SelectedItem)).Content.ToString();
                fi.GenericField.SetMetaAtt(enMetaTags.FieldSubmitType, fi.SubmitType);
                UpdateFieldInfo(fi);
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName,
                    MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                _wpfElectronicFormsInfo.comboBoxSubmitType.Text = "";
                _wpfElectronicFormsInfo.comboBoxSubmitType.Focus();
            }
        }

        public void tbURL_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
		{
			if (_updatingFormControlsList) return;
			try
			{
				if (lstFromControls.SelectedItem == null) return;
				WordFieldInfo fi = lstFromControls.SelectedItem as WordFieldInfo;              
				// The URL is stored untrimmed and on every keystroke, both on the entry and in its
				// meta attribute.
				fi.SubmitURL = _wpfElectronicFormsInfo.tbURL.Text;
				fi.GenericField.SetMetaAtt(enMetaTags.FieldSubmitURL,_wpfElectronicFormsInfo.tbURL.Text);
				UpdateFieldInfo(fi);
			}
			catch(Exception ex)
			{
				ErrorLogger.LogException(ex);
				TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, 
					MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                _wpfElectronicFormsInfo.tbURL.Text = "";
                _wpfElectronicFormsInfo.tbURL.Focus();
			}
		}

		
		public void buttonJScript_Click(object sender, System.Windows.RoutedEventArgs e)
		{
			if (_updatingFormControlsList) return;
			try 
			{
				if (lstFromControls.SelectedItem == null) return;
				
				WordFieldInfo fi = lstFromControls.SelectedItem as WordFieldInfo;              

				// The dialog starts with the stored script, or an empty string when none is
				// stored.
				string jScript = "";
				if (!(fi.GenericField.GetMetaAtt(enMetaTags.FieldButtonJScript) == null || fi.GenericField.GetMetaAtt(enMetaTags.FieldButtonJScript).Trim().Equals("")))
				{
					jScript = fi.GenericField.GetMetaAtt(enMetaTags.FieldButtonJScript).Trim();
				}

				JScriptEntry jsForm = new JScriptEntry(jScript);
				System.Windows.Forms.DialogResult ret = jsForm.ShowDialog();
                // Any dialog result other than Cancel stores the edited script on the entry and in
                // its meta attribute.
                if (ret != System.Windows.Forms.DialogResult.Cancel)
                { 
                    fi.ButtonJScript = jsForm.JScript;
                    fi.GenericField.SetMetaAtt(enMetaTags.FieldButtonJScript, fi.ButtonJScript);
                    UpdateFieldInfo(fi);
                }

			}
			catch(Exception ex)
			{
				ErrorLogger.LogException(ex);
				TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, 
					MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                _wpfElectronicFormsInfo.buttonJScript.Focus();
			}
            finally
            {
                // Focus returns to the script button whether or not the dialog or the save
                // succeeded.
                _wpfElectronicFormsInfo.buttonJScript.Focus();
            }
		}

		/// <summary>
		/// Unlike the other handlers this does not check _updatingFormControlsList, so it also runs
		/// while the selection handler fills the panel, always storing the trimmed text.
		/// </summary>
		public void txtHelpText_TextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {
            WordFieldInfo fi = lstFromControls.SelectedItem as WordFieldInfo;
            if (fi != null)
			{
                fi.HelpText = _wpfElectronicFormsInfo.txtHelpText.Text.Trim();

                fi.GenericField.SetMetaAtt(enMetaTags.FieldHelpText, _wpfElectronicFormsInfo.txtHelpText.Text.Trim());
            }
		}
		#endregion

		#region Component Designer generated code
		
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Only managed components created by the designer are released here; the base class
			// then disposes the form itself.
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}
		
		/// <summary>
		/// Professional layout: the list takes the top 40 percent and the WPF panel host the lower
		/// 60 percent of a single-column table, with the form itself set to zero opacity.
		/// </summary>
		private void InitializeComponent()
		{
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.lstFromControls = new System.Windows.Forms.ListBox();
			this._elementHost = new System.Windows.Forms.Integration.ElementHost();
			this._wpfElectronicFormsInfo = new wpfElectronicFormsInfo();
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
		/// Older layout: a 20-pixel heading row, the list filling the middle, and a 32-pixel row
		/// holding the hidden Next button.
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
            // In this layout the list reports through SelectedValueChanged, which is routed to the
            // same selection handler as in the professional layout.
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
	}
}
