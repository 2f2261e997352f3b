/*
 * Lists the Word document's pictures and lets the user give each one alternative text and actual
 * text in a hosted WPF panel, or mark it as an artifact, a formula or inline. LoadData collects
 * every picture into shapes, and LoadImagesToList copies those that pass the show-all filter into
 * lstImages. Selecting an item fills the WPF fields from the shape's metadata, and the change
 * handlers write edits straight back to the shape. Two flags coordinate the handlers: _stopAction
 * mutes them while fields are filled by code, and _updatingImageListView stops the selection
 * handler from reacting when an item is removed and reinserted to refresh its text. Navigation and
 * deactivation run ValidateItem, which sets ValidatedByUser on each shape it accepts.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.Office.Interop.Word;
using System.Collections;
using System.Windows;
using GarsaNex.PAW.Common;
using GarsaNex.PAW.Converters.Word.CommonClasses;
using NShape = GarsaNex.PAW.Converters.Word.CommonClasses.ShapeInfo;


namespace GarsaNex.PAW.Converters.Word.Verifiers.NewAlternativeText
{
	[Plugin(PluginType.Verifier)]
	public partial class frmAlternativeText : VerifierBase
	{
		/// <summary>
		/// Every picture found by the last LoadData; lstImages shows only the filtered subset.
		/// </summary>
		ArrayList shapes = new ArrayList();
		/// <summary>
		/// True while an item is removed and reinserted, so lstImages_SelectedValueChanged shows
		/// the editors but then returns without reloading fields or refocusing the list.
		/// </summary>
		bool _updatingImageListView = false;
		/// <summary>
		/// When true, ChkArtifact_CheckedChanged and both text-change handlers ignore their events;
		/// the selection handler sets it while it writes values into the WPF controls.
		/// </summary>
		bool _stopAction;
		protected System.Windows.Forms.TableLayoutPanel tableLayoutPanel;
		protected System.Windows.Forms.ListBox lstImages;
		protected System.Windows.Forms.CheckBox chkInline;

		#region windows intergration

		/// <summary>
		/// Hosts the WPF panel in the second row of the table layout.
		/// </summary>
		System.Windows.Forms.Integration.ElementHost _elementHost;
		wpfAltText _wpfAltTextInfo;
		#endregion

		public frmAlternativeText()
		{
			//
			// Required for Windows Form Designer support
			//
			base.InitializeComponent();
			// Must run before the subscriptions below, because it creates _wpfAltTextInfo.
			InitializeComponent();

			// WPF raises separate Checked and Unchecked events, so each check control sends both
			// to one handler.
			_wpfAltTextInfo.optShowInvalid.Checked += new RoutedEventHandler(optShowInvalid_CheckedChanged);
			_wpfAltTextInfo.optShowInvalid.Unchecked += new RoutedEventHandler(optShowInvalid_CheckedChanged);
			_wpfAltTextInfo.optShowAll.Checked += new RoutedEventHandler(optShowAll_CheckedChanged);
			_wpfAltTextInfo.optShowAll.Unchecked += new RoutedEventHandler(optShowAll_CheckedChanged);
			_wpfAltTextInfo.mlAltText.TextChanged += new System.Windows.Controls.TextChangedEventHandler(mlAltText_MuliLnaguageTextChanged);
			_wpfAltTextInfo.mlAltText.KeyDown += new System.Windows.Input.KeyEventHandler(mlAltText_MuliLnaguageKeyPressed);
			_wpfAltTextInfo.mlActualText.TextChanged += new System.Windows.Controls.TextChangedEventHandler(mlActualText_MuliLnaguageTextChanged);
			_wpfAltTextInfo.mlActualText.KeyDown += new System.Windows.Input.KeyEventHandler(mlActualText_MuliLnaguageKeyPressed);
			_wpfAltTextInfo.chkIsFormula.Checked += new RoutedEventHandler(chkIsFormula_CheckedChanged);
			_wpfAltTextInfo.chkIsFormula.Unchecked += new RoutedEventHandler(chkIsFormula_CheckedChanged);
			_wpfAltTextInfo.ChkArtifact.Checked += new RoutedEventHandler(ChkArtifact_CheckedChanged);
			_wpfAltTextInfo.ChkArtifact.Unchecked += new RoutedEventHandler(ChkArtifact_CheckedChanged);
			_wpfAltTextInfo.mlAltText.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(PreviewKeyDown);
			_wpfAltTextInfo.mlActualText.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(PreviewKeyDown);
		}

		/// <summary>
		/// Turns Return in either WPF text field into a line break inserted by the shared helper,
		/// and marks the key as handled.
		/// </summary>
		private void PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
		{
			var textBox = sender as System.Windows.Controls.TextBox;
			if (e.Key == System.Windows.Input.Key.Return)
			{
				Common.CommonFunctions.CommonFuntions.InsertLineBreak(textBox);
				e.Handled = true;
			}
		}

		#region Validation Methods

		/// <summary>
		/// Shapes already marked validated or artifact pass at once. Otherwise at least one of
		/// alternative text or actual text is required; if both are empty, the item is reselected,
		/// Word shows print preview, an error is shown and the result is false. Non-empty
		/// alternative text that fails MSWordUtility.ValidateAltText brings a Yes/No warning, and
		/// only Yes accepts it. Accepted shapes get ValidatedByUser, so later passes skip them.
		/// </summary>
		private bool ValidateItem(NShape si)
		{
			try
			{
				if (si.shape.IsMetaAttOn(enMetaTags.ValidatedByUser) || si.shape.IsMetaAttOn(enMetaTags.MetaArtifact))
					return true;

				string _altText = si.AlternativeText;
				// Alternative text is lower-cased before the check, so "Logo" is tested as "logo".
				if (_altText == null) _altText = "";
				else _altText = _altText.ToLower();
				var actualText = si.shape.GetMetaAtt(enMetaTags.ActualText);
				if (actualText == null) actualText = "";
				if (_altText == "" && actualText == "")
				{
					lstImages.SelectedIndex = si.listIndex;
					// The Word selection change is bracketed by SaveFocus and RestoreFocus.
					SaveFocus();
					si.Select();
					RestoreFocus();
					WordConverter.WWin.View.Type = WdViewType.wdPrintPreview;
					// Pending window messages are processed so the view change is handled before
					// the modal box opens.
					System.Windows.Forms.Application.DoEvents();
					TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_NO_ALT_TEXT"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
					_wpfAltTextInfo.mlAltText.Focus();
					return false;
				}

				var warnForAltText = GarsaNex.PAW.Converters.Word.Verifiers.NewAlternativeText.Properties.Settings.Default.WarnForAltText;
				if (_altText != "" && !MSWordUtility.ValidateAltText(_altText, warnForAltText))
				{
					WordConverter.WWin.View.Type = WdViewType.wdPrintPreview;
					System.Windows.Forms.Application.DoEvents();
					si.Select();
					if (TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_BAD_ALT_TEXT"), ResourceManager.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != DialogResult.Yes)
						return false;
				}

				si.shape.SetMetaAttOn(enMetaTags.ValidatedByUser);

				return true;

			}
			catch (Exception ex)
			{
				ErrorLogger.LogException(ex);
				// Rebuilding the list also clears ValidatedByUser on every shape, through
				// CheckArtifact.
				LoadData();
			}
			return false;
		}
		/// <summary>
		/// Checks listed items in order and stops at the first failure; pictures hidden by the
		/// filter are not checked.
		/// </summary>
		private bool ValidateAll()
		{
			for (int i = 0; i < lstImages.Items.Count; i++)
			{
				if (!ValidateItem(lstImages.Items[i] as NShape))
					return false;
			}
			return true;
		}
		#endregion

		#region Load images to list

		/// <summary>Lists the document's pictures (those without alternative text unless all are shown).</summary>
		public override void LoadData()
		{
			// Hands the list box to the base class's lstData field.
			lstData = lstImages;
			// Cleared first so that repeated loads do not add duplicates.
			shapes.Clear();
			shapes.AddRange(ShapeInfo.GetImages(lstImages));
			LoadImagesToList();
		}

		/// <summary>
		/// Rebuilds lstImages from shapes. The text-change handlers are detached while it runs and
		/// reattached in the finally block even on failure. The editors stay hidden until an item
		/// is selected.
		/// </summary>
		private void LoadImagesToList()
		{
			try
			{
				_wpfAltTextInfo.mlAltText.TextChanged -= new System.Windows.Controls.TextChangedEventHandler(mlAltText_MuliLnaguageTextChanged);
				_wpfAltTextInfo.mlActualText.TextChanged -= new System.Windows.Controls.TextChangedEventHandler(mlActualText_MuliLnaguageTextChanged);
				_wpfAltTextInfo.lblAltText.Visibility = System.Windows.Visibility.Collapsed;
				_wpfAltTextInfo.lblActualText.Visibility = System.Windows.Visibility.Collapsed;
				_wpfAltTextInfo.mlAltText.Visibility = System.Windows.Visibility.Collapsed;
				_wpfAltTextInfo.mlActualText.Visibility = System.Windows.Visibility.Collapsed;
				_wpfAltTextInfo.ChkArtifact.Visibility = System.Windows.Visibility.Collapsed;
				chkInline.Visible = false;
				lstImages.Items.Clear();
				// CheckArtifact runs on every shape, listed or not. A shape is listed when
				// show-all is checked or its alternative text is null, empty or blank by
				// StringUtility. listIndex keeps its row so that ValidateItem can reselect it.
				foreach (NShape si in shapes)
				{
					CheckArtifact(si);
					if (_wpfAltTextInfo.optShowAll.IsChecked.Value || si.AlternativeText == "" || si.AlternativeText == null || StringUtility.IsStringEmpty(si.AlternativeText))
						si.listIndex = lstImages.Items.Add(si);
				}

				// Selecting the first row raises SelectedValueChanged, which fills the fields and
				// shows the editors again.
				if (lstImages.Items.Count > 0)
				{
					if (lstImages.Items[0] != null)
					{
						this.lstImages.SelectedItem = lstImages.Items[0];
					}
				}
			}
			catch (Exception ex)
			{
				ErrorLogger.LogException(ex);
				TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
				_wpfAltTextInfo.mlAltText.Focus();
			}
			finally
			{
				_wpfAltTextInfo.mlAltText.TextChanged += new System.Windows.Controls.TextChangedEventHandler(mlAltText_MuliLnaguageTextChanged);
				_wpfAltTextInfo.mlActualText.TextChanged += new System.Windows.Controls.TextChangedEventHandler(mlActualText_MuliLnaguageTextChanged);
			}
		}
		/// <summary>
		/// Clears ValidatedByUser, then marks the shape as an artifact when it is not one already,
		/// has a blank caption, blank actual text and is not a formula. Alternative text itself is
		/// not read; the caption is what the alternative-text handler writes. A picture whose
		/// caption is "Sales chart" stays unmarked, while one with nothing is marked and later
		/// passes ValidateItem at once.
		/// </summary>
		private static void CheckArtifact(NShape ishape)
		{
			ishape.shape.SetMetaAttOff(enMetaTags.ValidatedByUser);
			if (!ishape.shape.IsMetaAttOn(enMetaTags.MetaArtifact) && string.IsNullOrWhiteSpace(ishape.shape.GetMetaAtt(enMetaTags.MetaCaption)) && string.IsNullOrWhiteSpace(ishape.shape.GetMetaAtt(enMetaTags.ActualText)) && !ishape.shape.IsMetaAttOn(enMetaTags.MetaFormula))
			{

				ishape.shape.SetMetaAttOn(enMetaTags.MetaArtifact);
			}
		}


		#endregion

		#region Verifier Form

		/// <summary>
		/// The editors are made visible before the _updatingImageListView check, so a refresh still
		/// leaves them shown.
		/// </summary>
		public void lstImages_SelectedValueChanged(object sender, System.EventArgs e)
		{
			GarsaNex.PAW.Converters.Word.CommonClasses.ShapeInfo si = null;
			try
			{
				_wpfAltTextInfo.lblAltText.Visibility = System.Windows.Visibility.Visible;
				_wpfAltTextInfo.lblActualText.Visibility = System.Windows.Visibility.Visible;
				_wpfAltTextInfo.mlAltText.Visibility = System.Windows.Visibility.Visible;
				_wpfAltTextInfo.mlActualText.Visibility = System.Windows.Visibility.Visible;
				_wpfAltTextInfo.ChkArtifact.Visibility = System.Windows.Visibility.Visible;
				chkInline.Visible = true;
				if (_updatingImageListView) return;


				si = lstImages.SelectedItem as ShapeInfo;
				// While the picture is selected in Word, _stopAction is true only when screen
				// reader mode is No.
				_stopAction = Utilities.ScreenReaderMode == PropertiesForm.enYesNo.No;
				si.Select();
				// Muted while the controls are filled, so the artifact and text handlers do not
				// write the loaded values back.
				_stopAction = true;
				_wpfAltTextInfo.ChkArtifact.IsChecked = si.shape.IsMetaAttOn(enMetaTags.MetaArtifact);
				// For an artifact, formula is disabled and shown unchecked, and both text fields
				// are blanked.
				_wpfAltTextInfo.chkIsFormula.IsEnabled = !_wpfAltTextInfo.ChkArtifact.IsChecked.Value;
				_wpfAltTextInfo.chkIsFormula.IsChecked = !_wpfAltTextInfo.ChkArtifact.IsChecked.Value && si.shape.IsMetaAttOn(enMetaTags.MetaFormula);

				if (_wpfAltTextInfo.ChkArtifact.IsChecked.Value)
				{
					_wpfAltTextInfo.mlAltText.Text = string.Empty;
					_wpfAltTextInfo.mlActualText.Text = "";
				}
				else
				{
					_wpfAltTextInfo.mlAltText.Text = si.AlternativeText;
					_wpfAltTextInfo.mlActualText.Text = si.shape.GetMetaAtt(enMetaTags.ActualText);
				}

				chkInline.Checked = si.shape.IsMetaAttOn(enMetaTags.MetaInListing);
				// Keeps the base class's task number equal to the selected row.
				this.CurrentTaskNo = lstImages.SelectedIndex;
				_stopAction = false;
			}
			catch (Exception ex)
			{
				ErrorLogger.LogException(ex);
				// On failure the list is reloaded and the handlers are unmuted.
				this.LoadData();
				_stopAction = false;
			}
			finally
			{
				// Focus returns to the list unless a row refresh is running.
				if (!_updatingImageListView)
					this.lstImages.Focus();
			}
		}

		/// <summary>
		/// Each Checked or Unchecked event rebuilds the list under the new filter.
		/// </summary>
		public void optShowAll_CheckedChanged(object sender, System.Windows.RoutedEventArgs e)
		{
			try
			{
				LoadImagesToList();
			}
			catch (Exception ex)
			{
				ErrorLogger.LogException(ex);
				TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
			}

		}

		public void optShowInvalid_CheckedChanged(object sender, System.Windows.RoutedEventArgs e)
		{
			try
			{
				LoadImagesToList();
			}
			catch (Exception ex)
			{
				ErrorLogger.LogException(ex);
				TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
				_wpfAltTextInfo.mlAltText.Focus();
			}
		}

		/// <summary>
		/// Return advances through NextTask, which validates the current picture first; the result
		/// is ignored.
		/// </summary>
		public void mlAltText_MuliLnaguageKeyPressed(object sender, System.Windows.Input.KeyEventArgs e)
		{
			try
			{
				if (e.Key == System.Windows.Input.Key.Return)
					NextTask();

			}
			catch (Exception ex)
			{
				ErrorLogger.LogException(ex);
				TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
				_wpfAltTextInfo.mlAltText.Focus();
			}
		}
		/// <summary>
		/// Applies the checkbox state to every selected picture. The selection is copied to an
		/// array first, because the loop removes and reinserts rows, which changes SelectedItems.
		/// </summary>
		public void ChkArtifact_CheckedChanged(object sender, RoutedEventArgs e)
		{
			if (_stopAction) return;
			if (lstImages.SelectedItems.Count > 0)
			{

				try
				{
					object[] selectedObjects = new Object[lstImages.SelectedItems.Count];
					lstImages.SelectedItems.CopyTo(selectedObjects, 0);

					foreach (Object obj in selectedObjects)
					{
						NShape si = obj as NShape;
						_wpfAltTextInfo.chkIsFormula.IsEnabled = !_wpfAltTextInfo.ChkArtifact.IsChecked.Value;
						if (_wpfAltTextInfo.ChkArtifact.IsChecked.Value)
						{
							_wpfAltTextInfo.chkIsFormula.IsChecked = false;
							si.shape.SetMetaAttOn(enMetaTags.MetaArtifact);
							// Blanking the fields can raise the text-change handlers, which clear
							// ValidatedByUser; setting the flag after them keeps it set.
							_wpfAltTextInfo.mlAltText.Text = "";
							_wpfAltTextInfo.mlActualText.Text = "";
							si.AlternativeText = "";
							si.shape.SetMetaAttOn(enMetaTags.ValidatedByUser);
							try
							{
								// The row is removed and reinserted at the same index so the list
								// redraws its text, with the flag set to keep the selection
								// handler from reloading fields.
								_updatingImageListView = true;
								int pos = lstImages.Items.IndexOf(si);

								lstImages.Items.RemoveAt(pos);
								lstImages.Items.Insert(pos, si);
								lstImages.SetSelected(pos, true);
							}
							catch (Exception ex)
							{
								ErrorLogger.LogException(ex);
								TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
								_wpfAltTextInfo.mlAltText.Focus();
							}
							finally
							{
								_updatingImageListView = false;
							}
						}
						else
						{
							// Unchecking clears artifact and validation only on shapes that were
							// artifacts.
							if (si.shape.IsMetaAttOn(enMetaTags.MetaArtifact))
							{
								si.shape.SetMetaAttOff(enMetaTags.MetaArtifact);
								si.shape.SetMetaAttOff(enMetaTags.ValidatedByUser);
							}
						}

					}
				}
				catch (Exception ex)
				{
					ErrorLogger.LogException(ex);
					TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
					_wpfAltTextInfo.mlAltText.Focus();
				}
				finally
				{
					_wpfAltTextInfo.ChkArtifact.Focus();
				}
			}

		}

		/// <summary>
		/// Writes the typed alternative text to the selected shape. Editing clears ValidatedByUser,
		/// and the artifact box is ticked when both fields are empty or the literal "{missing}".
		/// For "Bar chart", alternative text and caption both become "Bar chart" and the box is
		/// unticked.
		/// </summary>
		public void mlAltText_MuliLnaguageTextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
		{
			if (_stopAction) return;
			try
			{
				if (lstImages.SelectedItem == null)
					return;

				NShape si = lstImages.SelectedItem as ShapeInfo;
				si.shape.SetMetaAttOff(enMetaTags.ValidatedByUser);
				// This assignment can raise ChkArtifact_CheckedChanged, because _stopAction is
				// false here.
				_wpfAltTextInfo.ChkArtifact.IsChecked = (_wpfAltTextInfo.mlAltText.Text == "" || _wpfAltTextInfo.mlAltText.Text == "{missing}") && (_wpfAltTextInfo.mlActualText.Text == "" || _wpfAltTextInfo.mlActualText.Text == "{missing}");
				if (si.AlternativeText != null && si.shape.IsMetaAttOn(enMetaTags.ValidatedByUser) && !si.AlternativeText.Equals(_wpfAltTextInfo.mlAltText.Text.Trim(), System.StringComparison.InvariantCultureIgnoreCase))
					si.shape.SetMetaAttOn(enMetaTags.ValidatedByUser);
				if (!_wpfAltTextInfo.ChkArtifact.IsChecked.Value)
				{
					si.AlternativeText = _wpfAltTextInfo.mlAltText.Text;
				}
				else
				{
					si.AlternativeText = "";
				}
				si.shape.SetMetaAtt(enMetaTags.MetaAltText, si.AlternativeText);
				// The caption takes the raw field text even when the shape is an artifact.
				si.shape.SetMetaAtt(enMetaTags.MetaCaption, _wpfAltTextInfo.mlAltText.Text);
				try
				{
					_updatingImageListView = true;
					// Refreshes the selected row's text in the list, guarded as in
					// ChkArtifact_CheckedChanged.
					int pos = lstImages.SelectedIndex;
					lstImages.Items.RemoveAt(pos);
					lstImages.Items.Insert(pos, si);
					lstImages.SetSelected(pos, true);
				}
				catch (Exception ex)
				{
					ErrorLogger.LogException(ex);
					TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
					_wpfAltTextInfo.mlAltText.Focus();
				}
				finally
				{
					_updatingImageListView = false;
				}

			}
			catch (Exception ex)
			{
				ErrorLogger.LogException(ex);
				LoadData();
				TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
				_wpfAltTextInfo.mlAltText.Focus();
			}
			finally
			{
				_wpfAltTextInfo.mlAltText.Focus();
			}

		}


		/// <summary>
		/// Stores the checkbox state as MetaInListing on the selected picture; this also runs when
		/// the selection handler sets the box.
		/// </summary>
		public void chkInline_CheckedChanged(object sender, System.EventArgs e)
		{
			try
			{
				NShape si = lstImages.SelectedItem as ShapeInfo;
				si.shape.SetMetaAtt(enMetaTags.MetaInListing, chkInline.Checked);

			}
			catch (Exception ex)
			{
				ErrorLogger.LogException(ex);
				TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
				_wpfAltTextInfo.mlAltText.Focus();
			}
		}

		/// <summary>
		/// Writes the formula state to every selected picture. It is not muted by _stopAction, so
		/// it also runs when the selection or artifact handlers set the box.
		/// </summary>
		public void chkIsFormula_CheckedChanged(object sender, System.Windows.RoutedEventArgs e)
		{
			if (lstImages.SelectedItems.Count > 0)
			{

				try
				{
					object[] selectedObjects = new Object[lstImages.SelectedItems.Count];
					lstImages.SelectedItems.CopyTo(selectedObjects, 0);
					foreach (Object obj in selectedObjects)
					{
						NShape si = obj as ShapeInfo;
						si.shape.SetMetaAtt(enMetaTags.MetaFormula, _wpfAltTextInfo.chkIsFormula.IsChecked.Value);
					}
				}
				catch (Exception ex)
				{
					ErrorLogger.LogException(ex);
					TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
					_wpfAltTextInfo.mlAltText.Focus();
				}
				finally
				{
					_wpfAltTextInfo.chkIsFormula.Focus();
				}
			}

		}

		#endregion

		#region Persistence

		public override void LoadSetting()
		{
			// Registers browse mode and WarnForAltText; each takes !Globals.IsProfessional as its
			// last argument.
			this.Settings.Properties.Add(new PropertySpec(ResourceManager.GetString("SETTING_BROWSE_MODE"), "BrowseMode", typeof(VerifierBrowseMode), ResourceManager.GetString("SETTING_CAT_NAV"), ResourceManager.GetString("SETTING_BROWS_MODE_DESC"), !Globals.IsProfessional));
			this.Settings.Properties.Add(new PropertySpec(ResourceManager.GetString("SETTING_WARN_FOR_ALTTEXT"), "WarnForAltText", "System.String", ResourceManager.GetString("SETTING_CAT_VAL"), ResourceManager.GetString("SETTING_WARN_FOR_ALTTEXT_DESC"), !Globals.IsProfessional));
		}

		protected override void GetSettingValue(object sender, PropertySpecEventArgs e)
		{
			// Values are read and written by the property's InternalName in the application
			// settings; every write is saved at once.
			e.Value = GarsaNex.PAW.Converters.Word.Verifiers.NewAlternativeText.Properties.Settings.Default[e.Property.InternalName];
		}

		protected override void SetSettingValue(object sender, PropertySpecEventArgs e)
		{
			GarsaNex.PAW.Converters.Word.Verifiers.NewAlternativeText.Properties.Settings.Default[e.Property.InternalName] = e.Value;
            GarsaNex.PAW.Converters.Word.Verifiers.NewAlternativeText.Properties.Settings.Default.Save();
		}

		#endregion

		#region IVerifier Members

		/// <summary>
		/// Determine whether or not we can navigate to the next section (deactivate this one)
		/// </summary>
		public override bool CanDeactivate
		{
			// While resetting it always allows leaving; otherwise every listed picture must pass
			// validation.
			get
			{
				if (!Resetting)
					return this.ValidateAll();
				return true;
			}
		}

		/// <summary>
		/// Returns true while the page keeps control: either the current picture failed validation,
		/// or it moved to the next row. It returns false at the last row. With an empty list,
		/// SelectedIndex -1 equals Count - 1 = -1, so it returns false; with rows but none
		/// selected, it moves to row 0.
		/// </summary>
		public override bool NextTask()
		{
			if (lstImages.SelectedIndex >= 0 && !ValidateItem(lstImages.SelectedItem as ShapeInfo))
			{
				return true;
			}
			else if (lstImages.SelectedIndex == lstImages.Items.Count - 1)
			{
				return false;
			}
			else
			{
				lstImages.SelectedIndex++;
				_wpfAltTextInfo.mlAltText.Focus();
				return true;
			}
		}

		/// <summary>
		/// Returns false at the first row or when none is selected; otherwise it validates before
		/// moving back.
		/// </summary>
		public override bool PreviousTask()
		{
			if (lstImages.SelectedIndex <= 0)
			{
				return false;
			}
			else if (!ValidateItem(lstImages.SelectedItem as ShapeInfo))
			{
				return true;
			}
			else
			{
				lstImages.SelectedIndex--;
				_wpfAltTextInfo.mlAltText.Focus();
				return true;
			}
		}

		/// <summary>
		/// Data reloads before the browse mode is checked, so even a skipped page reloads.
		/// Otherwise the page stops only when it lists any pictures.
		/// </summary>
		public override bool Activate(bool reloadData)
		{
			this.Visible = true;
			if (reloadData) LoadData();
			if (this.BrowseMode == VerifierBrowseMode.AlwaysSkip)
				return false;
			if (this.BrowseMode == VerifierBrowseMode.AlwaysStop)
				return true;
			return this.lstImages.Items.Count > 0;
		}

		/// <summary>
		/// Hides the page only when resetting or when every listed picture validates.
		/// </summary>
		public override bool Deactivate()
		{
			if (this.Resetting || this.ValidateAll())
			{
				this.Visible = false;
				return true;
			}
			return false;
		}


		/// <summary>
		/// Kept in application settings and saved on each set.
		/// </summary>
		public override VerifierBrowseMode BrowseMode
		{
			get
			{
				return GarsaNex.PAW.Converters.Word.Verifiers.NewAlternativeText.Properties.Settings.Default.BrowseMode;
			}
			set
			{
				GarsaNex.PAW.Converters.Word.Verifiers.NewAlternativeText.Properties.Settings.Default.BrowseMode = value;
				GarsaNex.PAW.Converters.Word.Verifiers.NewAlternativeText.Properties.Settings.Default.Save();
			}
		}

		#endregion

		private void lstImages_KeyDown(object sender, KeyEventArgs e)
		{
			// When screen reader mode is off and nothing is selected, a key press selects the
			// first row and is consumed.
			if (Utilities.ScreenReaderMode == PropertiesForm.enYesNo.No && lstImages.SelectedIndex < 0 && lstImages.Items.Count > 0)
			{
				lstImages.Focus();
				lstImages.SelectedIndex = 0;
				e.Handled = true;
			}
		}

		/// <summary>
		/// Ctrl+Shift+F toggles formula and Ctrl+Shift+N toggles artifact, through their checkbox
		/// handlers.
		/// </summary>
		private void frmAltTextInfo_KeyDown(object sender, KeyEventArgs e)
		{
			if(e.Shift && e.Control && e.KeyCode.Equals(Keys.F))
			{
				_wpfAltTextInfo.chkIsFormula.IsChecked = !_wpfAltTextInfo.chkIsFormula.IsChecked;
			}
			if (e.Shift && e.Control && e.KeyCode.Equals(Keys.N))
			{
				_wpfAltTextInfo.ChkArtifact.IsChecked = !_wpfAltTextInfo.ChkArtifact.IsChecked;
			}
		}

		/// <summary>
		/// Return advances through NextTask, as in the alternative-text field.
		/// </summary>
		private void mlActualText_MuliLnaguageKeyPressed(object sender, System.Windows.Input.KeyEventArgs e)
		{
			try
			{
				if (e.Key == System.Windows.Input.Key.Return)
					NextTask();

			}
			catch (Exception ex)
			{
				ErrorLogger.LogException(ex);
				TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
				_wpfAltTextInfo.mlActualText.Focus();
			}
		}

		/// <summary>
		/// Stores the typed actual text, or "" when the recomputed artifact box is ticked, after
		/// clearing ValidatedByUser. Unlike the alternative-text handler, it does not refresh the
		/// list row.
		/// </summary>
		private void mlActualText_MuliLnaguageTextChanged(object sender, System.Windows.Controls.TextChangedEventArgs e)
		{
			if (_stopAction) return;
			try
			{
				if (lstImages.SelectedItem == null)
					return;

				NShape si = lstImages.SelectedItem as ShapeInfo;
				si.shape.SetMetaAttOff(enMetaTags.ValidatedByUser);
				_wpfAltTextInfo.ChkArtifact.IsChecked = (_wpfAltTextInfo.mlAltText.Text == "" || _wpfAltTextInfo.mlAltText.Text == "{missing}") && (_wpfAltTextInfo.mlActualText.Text == "" || _wpfAltTextInfo.mlActualText.Text == "{missing}");

				if (!_wpfAltTextInfo.ChkArtifact.IsChecked.Value)
				{
					si.shape.SetMetaAtt(enMetaTags.ActualText, _wpfAltTextInfo.mlActualText.Text);
				}
				else
				{
					si.shape.SetMetaAtt(enMetaTags.ActualText, "");
				}
			
			}
			catch (Exception ex)
			{
				ErrorLogger.LogException(ex);
				LoadData();
				TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
				_wpfAltTextInfo.mlActualText.Focus();
			}
			finally
			{
				_wpfAltTextInfo.mlActualText.Focus();
			}

		}

		#region Windows Form Designer generated code
		/// <summary>
		/// The table puts the picture list in a 40% row above the WPF host in a 60% row; chkInline
		/// starts hidden and the selection handler shows it.
		/// </summary>
		private void InitializeComponent()
		{
			this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
			this.lstImages = new System.Windows.Forms.ListBox();
			this._elementHost = new System.Windows.Forms.Integration.ElementHost();
			_wpfAltTextInfo = new wpfAltText();
			this.chkInline = new System.Windows.Forms.CheckBox();
			this.tableLayoutPanel.SuspendLayout();
			this.SuspendLayout();
			// 
			// tableLayoutPanel
			// 
			this.tableLayoutPanel.AutoScroll = true;
			this.tableLayoutPanel.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel.BackColor = System.Drawing.SystemColors.Window;
			this.tableLayoutPanel.ColumnCount = 1;
			this.tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel.Controls.Add(this.lstImages, 0, 0);
			this.tableLayoutPanel.Controls.Add(this._elementHost, 0, 1);
			this.tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
			this.tableLayoutPanel.Name = "tableLayoutPanel";
			this.tableLayoutPanel.Padding = new System.Windows.Forms.Padding(0, 0, 0, 5);
			this.tableLayoutPanel.RowCount = 2;
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 40F));
			this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 60F));
			this.tableLayoutPanel.Size = new System.Drawing.Size(500, 552);
			this.tableLayoutPanel.TabIndex = 0;
			// 
			// lstImages
			// 
			this.lstImages.AccessibleDescription = "Images in document List";
			this.lstImages.AccessibleName = "List of images";
			this.lstImages.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.lstImages.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lstImages.FormattingEnabled = true;
			this.lstImages.HorizontalScrollbar = true;
			this.lstImages.Location = new System.Drawing.Point(3, 3);
			this.lstImages.Name = "lstImages";
			this.lstImages.Size = new System.Drawing.Size(494, 212);
			this.lstImages.TabIndex = 0;
			this.lstImages.SelectedValueChanged += new System.EventHandler(this.lstImages_SelectedValueChanged);
			this.lstImages.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lstImages_KeyDown);
			// 
			// _elementHost
			// 
			this._elementHost.Dock = System.Windows.Forms.DockStyle.Fill;
			this._elementHost.Location = new System.Drawing.Point(3, 221);
			this._elementHost.Name = "_elementHost";
			this._elementHost.Size = new System.Drawing.Size(494, 323);
			this._elementHost.TabIndex = 1;
			this._elementHost.Child = _wpfAltTextInfo;
			// 
			// chkInline
			// 
			this.chkInline.AccessibleDescription = "Embed as an inline image";
			this.chkInline.AccessibleName = "";
			this.chkInline.AutoSize = true;
			this.chkInline.Dock = System.Windows.Forms.DockStyle.Fill;
			this.chkInline.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.chkInline.Location = new System.Drawing.Point(3, 511);
			this.chkInline.Name = "chkInline";
			this.chkInline.Size = new System.Drawing.Size(494, 16);
			this.chkInline.TabIndex = 5;
			this.chkInline.Text = "Embed as an inline image";
			this.chkInline.UseVisualStyleBackColor = true;
			this.chkInline.Visible = false;
			this.chkInline.CheckedChanged += new System.EventHandler(this.chkInline_CheckedChanged);
			// 
			// frmAlternativeText
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.ClientSize = new System.Drawing.Size(500, 552);
			this.Controls.Add(this.tableLayoutPanel);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
			this.Name = "frmAlternativeText";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmAltTextInfo_KeyDown);
			this.tableLayoutPanel.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	} // class
} // namespace
