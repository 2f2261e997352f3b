/*
 * Lets the user review and edit the alternative text, actual text, artifact, formula and inline
 * flags of each picture in a Word document, as one verifier step of a larger wizard. LoadData
 * collects the images into the shapes list, and LoadImagesToList shows either all of them or only
 * those without alternative text. Selecting a list item selects the shape in Word and fills the
 * WPF editors; edits in those editors are written straight back into the shape's meta attributes.
 * NextTask, PreviousTask, CanDeactivate and Deactivate call ValidateItem, which stops navigation
 * until the shape has text, is an artifact, or the user accepts a warning. Two flags, _stopAction
 * and _updatingImageListView, suppress handlers while the code itself changes the editors or the
 * list.
 */
using GarsaNex.PAW.Common;
using GarsaNex.PAW.Converters.Word.CommonClasses;
using System;
using System.Xml;
using System.Collections;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Input;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Word;


namespace GarsaNex.PAW.Converters.Word.Verifiers.AltText
{
    [Plugin(PluginType.Verifier)]
    public partial class frmAltTextInfo : VerifierBase
    {
        /// <summary>
        /// Every image found by the last LoadData; the list box shows this whole set or a filtered
        /// subset, depending on the show-all option.
        /// </summary>
        private ArrayList shapes = new ArrayList();
        /// <summary>
        /// While true, the artifact and text-changed handlers return at once, so that filling the
        /// editors from a shape is not written back into that shape.
        /// </summary>
        private bool _stopAction = false;
        public frmAltTextInfo()
        {
            // The base form is built first, then this form's designer controls, which are placed
            // into it.
            base.InitializeComponent();
            InitializeComponent();
            // The designer only wires the WinForms events, so the WPF controls hosted in the
            // ElementHost are wired here. Checked and Unchecked go to the same handler, so one
            // method sees both states and reads IsChecked itself.
            _wpfAltTextInfo.optShowInvalid.Checked += new RoutedEventHandler(optShowInvalid_CheckedChanged);
            _wpfAltTextInfo.optShowInvalid.Unchecked += new RoutedEventHandler(optShowInvalid_CheckedChanged);

            _wpfAltTextInfo.optShowAll.Checked += new RoutedEventHandler(optShowAll_CheckedChanged);
            _wpfAltTextInfo.optShowAll.Unchecked += new RoutedEventHandler(optShowAll_CheckedChanged);

            _wpfAltTextInfo.mlAltText.TextChanged += new TextChangedEventHandler(mlAltText_MuliLnaguageTextChanged);
            _wpfAltTextInfo.mlAltText.KeyDown += new System.Windows.Input.KeyEventHandler(mlAltText_MuliLnaguageKeyPressed);

            _wpfAltTextInfo.mlActualText.TextChanged += new TextChangedEventHandler(mlActualText_MuliLnaguageTextChanged);
            _wpfAltTextInfo.mlActualText.KeyDown += new System.Windows.Input.KeyEventHandler(mlActualText_MuliLnaguageKeyPressed);

            _wpfAltTextInfo.chkIsFormula.Checked += new RoutedEventHandler(chkIsFormula_CheckedChanged);
            _wpfAltTextInfo.chkIsFormula.Unchecked += new RoutedEventHandler(chkIsFormula_CheckedChanged);
            _wpfAltTextInfo.ChkArtifact.Checked += new RoutedEventHandler(ChkArtifact_CheckedChanged);
            _wpfAltTextInfo.ChkArtifact.Unchecked += new RoutedEventHandler(ChkArtifact_CheckedChanged);

            // Both text boxes share one preview handler so that Return inserts a line break in
            // either box.
            _wpfAltTextInfo.mlAltText.PreviewKeyDown += PreviewKeyDown;
            _wpfAltTextInfo.mlActualText.PreviewKeyDown += PreviewKeyDown;
        }


        /// <summary>
        /// Return is turned into a line break through the shared helper. Setting Handled stops WPF
        /// from passing the key on to handlers that skip events already marked as handled.
        /// </summary>
        private void PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            var txtBox = sender as System.Windows.Controls.TextBox;
            if (e.Key == Key.Return)
            {
                Common.CommonFunctions.CommonFuntions.InsertLineBreak(txtBox);
                e.Handled = true;
            }
        }

        /// <summary>
        /// True while the code removes and re-inserts a list item; lstImages_SelectedValueChanged
        /// then returns early, so it neither reselects the shape in Word nor reloads the editors.
        /// </summary>
        bool _updatingImageListView = false;
        #region private methods
        /// <summary>
        /// Returns true when the shape may be left: it is already validated or marked as an
        /// artifact, or it has acceptable text. Empty alternative and actual text shows an error
        /// and returns false. Alternative text that fails MSWordUtility.ValidateAltText shows a
        /// Yes/No warning, and only Yes accepts it. On success the shape is flagged eAlt_Validated,
        /// so the next call returns at the first check.
        /// </summary>
        private bool ValidateItem(ShapeInfo si)
        {
            string altText, actualText, warnForAltTextSetting;
            try
            {
                if ((si.shape.IsMetaAttOn(enMetaTags.eAlt_Validated) == true) || (si.shape.IsMetaAttOn(enMetaTags.eArtifact) == true)) 
                { 
                    return true; 
                }
                altText = si.AlternativeText;
                // The text is lowercased before it is checked; null becomes empty so the
                // comparisons below cannot throw.
                if (altText == null) altText = string.Empty; else altText = altText.ToLower();
                actualText = si.shape.GetMetaAtt(enMetaTags.ActualText);
                if (actualText == null) actualText = string.Empty;
                if (altText == string.Empty && actualText == string.Empty)
                {
                    // Selecting the item raises lstImages_SelectedValueChanged, which loads this
                    // shape into the editors so the user can fix it. SaveFocus and RestoreFocus
                    // around the Word selection keep the keyboard focus on this form.
                    lstImages.SelectedIndex = si.listIndex;
                    SaveFocus();
                    si.Select();
                    RestoreFocus();

                    //Try to make sure word document window is view
                    WordConverter.WWin.View.Type = WdViewType.wdPrintPreview;
                    // DoEvents lets Word process the view change before the modal message box
                    // blocks the thread.
                    System.Windows.Forms.Application.DoEvents();

                    TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_NO_ALT_TEXT"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    _wpfAltTextInfo.mlAltText.Focus();
                    return false;
                }
                // Only the alternative text is checked against the WarnForAltText setting; a shape
                // with only actual text skips this check and is accepted.
                warnForAltTextSetting=Properties.Settings.Default.WarnForAltText;
                if ((altText != string.Empty) && (! MSWordUtility.ValidateAltText(altText, warnForAltTextSetting)))
                {
                    WordConverter.WWin.View.Type = WdViewType.wdPrintPreview;
                    System.Windows.Forms.Application.DoEvents();

                    //Necessary to get the image dragged onto view 
                    si.Select();

                    if (TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_BAD_ALT_TEXT"), ResourceManager.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Warning) != System.Windows.Forms.DialogResult.Yes)
                    {
                        return false;
                    }
                }
                si.shape.SetMetaAttOn(enMetaTags.eAlt_Validated);
                return true;
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                // After any failure the list is rebuilt from the document, and the method falls
                // through to return false so navigation stays on the current item.
                LoadData();
            }

            return false;
        }

        /// <summary>
        /// Stops at the first item that fails, so the user sees only one message at a time and is
        /// left on that item. An empty list returns true.
        /// </summary>
        private bool ValidateAll()
        {
            for (int i = 0; i < lstImages.Items.Count; i++)
            {
                if (!ValidateItem(lstImages.Items[i] as ShapeInfo)) return false;
            }
            return true;
        }

        /// <summary>Lists the document's pictures (those without alternative text unless all are shown).</summary>
        public override void LoadData()
        {
            lstData = lstImages;
            shapes.Clear();
            // The images are collected from Word again on every call, so shapes added or deleted
            // since the last load are picked up.
            shapes.AddRange(ShapeInfo.GetImages(lstImages));
            LoadImagesToList();
        }

        /// <summary>
        /// Load the images from Word document into the listbox.
        /// </summary>
        private void LoadImagesToList()
        {
            // Rebuilds the list from the shapes collection with the editors hidden;
            // lstImages_SelectedValueChanged makes them visible again once an item is selected.
            try
            {
                // The text-changed handlers are detached while the list is rebuilt. Selecting the
                // first item fills the editors, and with the handlers attached that text would be
                // written back into the shape and would clear its validated flag.
                _wpfAltTextInfo.mlAltText.TextChanged -= new TextChangedEventHandler(mlAltText_MuliLnaguageTextChanged);
                _wpfAltTextInfo.mlActualText.TextChanged -= new TextChangedEventHandler(mlActualText_MuliLnaguageTextChanged);

                _wpfAltTextInfo.lblAltText.Visibility = System.Windows.Visibility.Collapsed;
                _wpfAltTextInfo.lblActualText.Visibility = System.Windows.Visibility.Collapsed;
                _wpfAltTextInfo.mlAltText.Visibility = System.Windows.Visibility.Collapsed;
                _wpfAltTextInfo.mlActualText.Visibility = System.Windows.Visibility.Collapsed;
                _wpfAltTextInfo.ChkArtifact.Visibility = System.Windows.Visibility.Collapsed;
                chkInline.Visible = false;
                lstImages.Items.Clear();
                //load main text flow graphics
                foreach (ShapeInfo ishape in shapes)
                {
                    // CheckArtifact clears eAlt_Validated on each shape, so every reload makes
                    // each image be validated again.
                    CheckArtifact(ishape);
                    // With show-all off, only shapes whose alternative text is null, empty or
                    // blank by StringUtility are listed. The index returned by Add is kept in
                    // listIndex, which ValidateItem uses to select the item later.
                    if (_wpfAltTextInfo.optShowAll.IsChecked.Value || (ishape.AlternativeText == string.Empty) || (ishape.AlternativeText == null) || StringUtility.IsStringEmpty(ishape.AlternativeText))
                        ishape.listIndex = lstImages.Items.Add(ishape);
                }

                if (lstImages.Items.Count > 0)
                {
                    // Selecting the first item raises lstImages_SelectedValueChanged, which loads
                    // that shape into the editors.
                    if (lstImages.Items[0] != null)
                    {
                        lstImages.SelectedItem = lstImages.Items[0];
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                _wpfAltTextInfo.mlAltText.Focus();
            }
            finally
            {
                // Re-attached in finally so the handlers come back even when loading fails;
                // detaching and attaching once each keeps exactly one subscription.
                _wpfAltTextInfo.mlAltText.TextChanged += new TextChangedEventHandler(mlAltText_MuliLnaguageTextChanged);
                _wpfAltTextInfo.mlActualText.TextChanged += new TextChangedEventHandler(mlActualText_MuliLnaguageTextChanged);
            }
        }

        /// <summary>
        /// Clears the validated flag, then marks the shape as an artifact when it is not one yet,
        /// has blank alternative and actual text, and is not flagged as a formula. For example, a
        /// picture with no text and no formula flag becomes an artifact, which ValidateItem then
        /// accepts without a prompt.
        /// </summary>
        private static void CheckArtifact(ShapeInfo ishape)
        {
            ishape.shape.SetMetaAttOff(enMetaTags.eAlt_Validated);
            if (!ishape.shape.IsMetaAttOn(enMetaTags.eArtifact) &&
                string.IsNullOrWhiteSpace(ishape.shape.GetMetaAtt(enMetaTags.AlternateText)) &&
                string.IsNullOrWhiteSpace(ishape.shape.GetMetaAtt(enMetaTags.ActualText)) &&
                !ishape.shape.IsMetaAttOn(enMetaTags.eFormula))
            {
                //if no alternative text is there, launch Artifact button
                ishape.shape.SetMetaAttOn(enMetaTags.eArtifact);
            }
        }

        /// <summary>
        /// Shows the editors, selects the shape in Word and copies its flags and texts into the WPF
        /// controls. The visibility changes run even when the early return below is taken during a
        /// re-insert.
        /// </summary>
        public void lstImages_SelectedValueChanged(object sender, EventArgs e)
        {
            ShapeInfo si = null;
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
                // _stopAction is true only in screen reader mode. Otherwise the assignments below
                // raise the text and artifact handlers, which write the values back into the
                // shape.
                _stopAction = Utilities.ScreenReaderMode == PropertiesForm.enYesNo.Yes;
                si.Select();

                _wpfAltTextInfo.ChkArtifact.IsChecked = si.shape.IsMetaAttOn(enMetaTags.eArtifact);
                // Artifact and formula exclude each other: while artifact is checked, the formula
                // box is disabled and shown unchecked.
                _wpfAltTextInfo.chkIsFormula.IsEnabled = !(_wpfAltTextInfo.ChkArtifact.IsChecked.Value);
                _wpfAltTextInfo.chkIsFormula.IsChecked = !_wpfAltTextInfo.ChkArtifact.IsChecked.Value && si.shape.IsMetaAttOn(enMetaTags.eFormula);
                // An artifact shows empty editors whatever text the shape still holds.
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

                chkInline.Checked = si.shape.IsMetaAttOn(enMetaTags.eInline);
                // Keeps the base class's current task index in step with the list selection.
                CurrentTaskNo = lstImages.SelectedIndex;
                _stopAction = false;
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                LoadData();
                _stopAction = false;
            }
            finally
            {
                // Focus goes back to the list after a user selection, but not during a
                // programmatic re-insert, where the editor that raised it keeps focus.
                if (!_updatingImageListView)
                    lstImages.Focus();
            }
        }

        /// <summary>
        /// Both view options only rebuild the list; LoadImagesToList reads optShowAll itself to
        /// decide which shapes to show.
        /// </summary>
        public void optShowAll_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                LoadImagesToList();
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        public void optShowInvalid_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                LoadImagesToList();
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                _wpfAltTextInfo.mlAltText.Focus();
            }
        }

        /// <summary>
        /// Return in the alternative text box runs the same validate-and-advance step as the
        /// wizard's next action.
        /// </summary>
        public void mlAltText_MuliLnaguageKeyPressed(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return) NextTask();
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                _wpfAltTextInfo.mlAltText.Focus();
            }
        }

        /// <summary>
        /// Applies the artifact box to every selected item, reading IsChecked once per item.
        /// Checking it clears the texts in both the editors and the shape and marks the shape
        /// validated. Unchecking removes the artifact flag and the validated flag only from shapes
        /// that had the artifact flag.
        /// </summary>
        public void ChkArtifact_CheckedChanged(object sender, RoutedEventArgs e)
        {
            if (_stopAction)
                return;
            ShapeInfo si;
            if (lstImages.SelectedItems.Count > 0)
            {
                try
                {
                    // The selection is copied to an array first because the loop below removes and
                    // re-inserts items, which changes SelectedItems while it is in use.
                    object[] itemsArray = new object[lstImages.SelectedItems.Count];
                    lstImages.SelectedItems.CopyTo(itemsArray, 0);

                    foreach (object listboxItem in itemsArray)
                    {
                        si = listboxItem as ShapeInfo;
                        _wpfAltTextInfo.chkIsFormula.IsEnabled = !(_wpfAltTextInfo.ChkArtifact.IsChecked.Value);
                        if (_wpfAltTextInfo.ChkArtifact.IsChecked.Value)
                        {
                            _wpfAltTextInfo.chkIsFormula.IsChecked = false;
                            si.shape.SetMetaAttOn(enMetaTags.eArtifact);
                            _wpfAltTextInfo.mlAltText.Text = "";
                            _wpfAltTextInfo.mlActualText.Text = "";
                            // The shape is flagged validated here because ValidateItem accepts
                            // artifacts without looking at their text.
                            si.AlternativeText = "";
                            si.shape.SetMetaAttOn(enMetaTags.eAlt_Validated);
                            try
                            {
                                // Removing and re-inserting the item at the same index makes the
                                // list box redraw that entry with its new text; the flag keeps the
                                // selection handler from reloading the editors meanwhile.
                                _updatingImageListView = true;
                                int selectedIndex = lstImages.Items.IndexOf(si);
                                lstImages.Items.RemoveAt(selectedIndex);
                                lstImages.Items.Insert(selectedIndex, si);
                                lstImages.SetSelected(selectedIndex, true);
                            }
                            catch (Exception ex)
                            {
                                ErrorLogger.LogException(ex);
                                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                                _wpfAltTextInfo.mlAltText.Focus();
                            }
                            finally
                            {
                                _updatingImageListView = false;
                            }
                        }
                        else
                        {
                            if (si.shape.IsMetaAttOn(enMetaTags.eArtifact))
                            {
                                si.shape.SetMetaAttOff(enMetaTags.eArtifact);
                                // With the artifact flag gone, the shape must pass ValidateItem
                                // again before the user can move on.
                                si.shape.SetMetaAttOff(enMetaTags.eAlt_Validated);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    ErrorLogger.LogException(ex);
                    TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    _wpfAltTextInfo.mlAltText.Focus();
                }
                finally
                {
                    _wpfAltTextInfo.ChkArtifact.Focus();
                }
            }
        }

        /// <summary>
        /// Writes the edited alternative text into the shape and clears its validated flag, so the
        /// next navigation checks it again. The artifact box follows the editors: it becomes
        /// checked when both boxes are empty or hold "{missing}", and unchecked otherwise.
        /// </summary>
        public void mlAltText_MuliLnaguageTextChanged(object sender, TextChangedEventArgs e)
        {
            if (_stopAction) return;
            try
            {
                if (lstImages.SelectedItem == null) return;
                ShapeInfo si = lstImages.SelectedItem as ShapeInfo;
                si.shape.SetMetaAttOff(enMetaTags.eAlt_Validated);
                _wpfAltTextInfo.ChkArtifact.IsChecked = 
                    ((_wpfAltTextInfo.mlAltText.Text == "" || _wpfAltTextInfo.mlAltText.Text == "{missing}") &&
                    (_wpfAltTextInfo.mlActualText.Text == "" || _wpfAltTextInfo.mlActualText.Text == "{missing}"));
                if ((si.AlternativeText != null) && 
                    si.shape.IsMetaAttOn(enMetaTags.eAlt_Validated) && 
                    !si.AlternativeText.Equals(_wpfAltTextInfo.mlAltText.Text.Trim(), StringComparison.InvariantCultureIgnoreCase))
                    si.shape.SetMetaAttOn(enMetaTags.eAlt_Validated);
                // An artifact stores empty alternative text in the shape, while AlternateText
                // below keeps the editor text as typed.
                if (!_wpfAltTextInfo.ChkArtifact.IsChecked.Value)
                {
                    si.AlternativeText = _wpfAltTextInfo.mlAltText.Text;
                }
                else
                {
                    si.AlternativeText = "";
                }
                si.shape.SetMetaAtt(enMetaTags.eAlternativeText, si.AlternativeText);
                si.shape.SetMetaAtt(enMetaTags.AlternateText, _wpfAltTextInfo.mlAltText.Text);
                try
                {
                    // The re-insert refreshes the entry's display text; the flag stops the
                    // selection handler from reselecting the shape in Word and moving focus.
                    _updatingImageListView = true;
                    int selectedIndex = lstImages.SelectedIndex;
                    lstImages.Items.RemoveAt(selectedIndex);
                    lstImages.Items.Insert(selectedIndex, si);
                    lstImages.SetSelected(selectedIndex, true);
                }
                catch (Exception ex)
                {
                    ErrorLogger.LogException(ex);
                    TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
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
                // Any failure reloads the list from the document so that the list and the shapes
                // match again.
                LoadData();
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                _wpfAltTextInfo.mlAltText.Focus();
            }
            finally
            {
                _wpfAltTextInfo.mlAltText.Focus();
            }
        }

        /// <summary>
        /// Stores the inline flag on the selected shape only; this box is shown only once an item
        /// is selected.
        /// </summary>
        public void chkInline_CheckedChanged(object sender, System.EventArgs e)
        {
            try
            {
                ShapeInfo si = lstImages.SelectedItem as ShapeInfo;
                si.shape.SetMetaAtt(enMetaTags.eInline, chkInline.Checked);
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                _wpfAltTextInfo.mlAltText.Focus();
            }
        }

        /// <summary>
        /// Copies the formula box's state into every selected shape. The selection is copied into
        /// an array first, as in ChkArtifact_CheckedChanged.
        /// </summary>
        public void chkIsFormula_CheckedChanged(object sender, RoutedEventArgs e)
        {
            ShapeInfo si;
            if (lstImages.SelectedItems.Count > 0)
            {
                try
                {
                    object[] itemsArray = new object[lstImages.SelectedItems.Count];
                    lstImages.SelectedItems.CopyTo(itemsArray, 0);

                    foreach (object listboxItem in itemsArray)
                    {
                        si = listboxItem as ShapeInfo;
                        si.shape.SetMetaAtt(enMetaTags.eFormula, _wpfAltTextInfo.chkIsFormula.IsChecked.Value);
                    }
                }
                catch (Exception ex)
                {
                    ErrorLogger.LogException(ex);
                    TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                    _wpfAltTextInfo.mlAltText.Focus();
                }
                finally
                {
                    _wpfAltTextInfo.chkIsFormula.Focus();
                }
            }
        }
        #endregion private methods

        #region override methods
        /// <summary>
        /// Registers the two settings shown in the settings grid. Their internal names, BrowseMode
        /// and WarnForAltText, are the keys that GetSettingValue and SetSettingValue use to read
        /// and write the application settings.
        /// </summary>
        public override void LoadSetting()
        {
            this.Settings.Properties.Add(new PropertySpec(
                ResourceManager.GetString("SETTING_BROWSE_MODE"), "BrowseMode",
                typeof(VerifierBrowseMode), ResourceManager.GetString("SETTING_CAT_NAV"),
                    ResourceManager.GetString("SETTING_BROWS_MODE_DESC"), !Globals.IsProfessional));
            this.Settings.Properties.Add(new PropertySpec(ResourceManager.GetString("SETTING_WARN_FOR_ALTTEXT"),
                "WarnForAltText", "System.String", ResourceManager.GetString("SETTING_CAT_VAL"),
                ResourceManager.GetString("SETTING_WARN_FOR_ALTTEXT_DESC"), !Globals.IsProfessional));
        }

        protected override void GetSettingValue(object sender, PropertySpecEventArgs e)
        {
            e.Value = Properties.Settings.Default[e.Property.InternalName];
        }

        protected override void SetSettingValue(object sender, PropertySpecEventArgs e)
        {
            Properties.Settings.Default[e.Property.InternalName] = e.Value;
            // Each change is saved at once, so it persists without a separate save step.
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// While the wizard is resetting, validation is skipped so the page can be left whatever
        /// its state.
        /// </summary>
        public override bool CanDeactivate
        {
            get
            {
                if (!Resetting) return ValidateAll(); else return true;
            }
        }

        /// <summary>
        /// Move to next data. 
        /// Return True if Moved to next data. False is if no more next Data.
        /// </summary>
        /// <returns>if there is next record</returns>
        public override bool NextTask()
        {
            // A failed validation returns true, meaning the wizard should stay on this page, and
            // the selection is not moved. With 3 items and index 2 selected, index equals Count -
            // 1, so the method returns false and the wizard moves on; at index 1 it selects index
            // 2 instead.
            if (lstImages.SelectedIndex >= 0)
                if (!ValidateItem(lstImages.SelectedItem as ShapeInfo)) return true;
            //If no more items to show return false;
            if (lstImages.SelectedIndex == lstImages.Items.Count - 1)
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
        /// Move to Previous data. 
        /// Return True if Moved to next data. False is if no more next Data.
        /// </summary>
        /// <returns>if there is next record</returns>
        public override bool PreviousTask()
        {
            // At the first item, or with nothing selected, the method returns false without
            // validating; otherwise the current item must pass ValidateItem before the selection
            // moves back.
            if (lstImages.SelectedIndex <= 0)
                return false;

            if (!ValidateItem(lstImages.SelectedItem as ShapeInfo)) return true;
            lstImages.SelectedIndex--;
            _wpfAltTextInfo.mlAltText.Focus();
            return true;
        }

        /// <summary>
        /// Returns whether the wizard should stop on this page: AlwaysSkip never stops, AlwaysStop
        /// always does, and otherwise it stops only when the list has at least one image.
        /// </summary>
        public override bool Activate(bool reloadData)
        {
            this.Visible = true;
            if (reloadData)
                LoadData();
            if (BrowseMode == VerifierBrowseMode.AlwaysSkip) return false;
            if (BrowseMode == VerifierBrowseMode.AlwaysStop) return true;
            return lstImages.Items.Count > 0;
        }
        public override bool Deactivate()
        {
            // The form is hidden only when leaving is allowed; false keeps it visible and on the
            // item that failed.
            if (Resetting || ValidateAll())
            {
                this.Visible = false;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Stored in the application settings rather than in the form, so the mode persists across
        /// runs and is saved on every set.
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
        #endregion override methods
        #region Interface
        private void frmAltTextInfo_Load(object sender, EventArgs e)
        {
            Properties.Settings CTTQCSettings = Properties.Settings.Default;

            Type CTTQCSettingsType = typeof(Properties.Settings);

            foreach (MemberInfo member in CTTQCSettingsType.GetProperties())
            {
            }
        }

        /// <summary>
        /// In screen reader mode, a key press on a list with no selection selects the first item,
        /// which loads its shape into the editors.
        /// </summary>
        private void lstImages_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (Utilities.ScreenReaderMode == PropertiesForm.enYesNo.Yes)
            {
                if ((lstImages.SelectedIndex < 0) && (lstImages.Items.Count > 0))
                {
                    lstImages.Focus();
                    lstImages.SelectedIndex = 0;
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Ctrl+Shift+F toggles the formula box and Ctrl+Shift+N toggles the artifact box; each
        /// toggle raises that box's checked handler, which updates the selected shapes.
        /// </summary>
        private void frmAltTextInfo_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if ((e.Shift == true) && (e.Control == true) && (e.KeyCode == Keys.F))
            {
                _wpfAltTextInfo.chkIsFormula.IsChecked = !_wpfAltTextInfo.chkIsFormula.IsChecked;
            }
            if ((e.Shift == true) && (e.Control == true) && (e.KeyCode == Keys.N))
            {
                _wpfAltTextInfo.ChkArtifact.IsChecked = !_wpfAltTextInfo.ChkArtifact.IsChecked;
            }
        }

        #endregion

        /// <summary>
        /// Return in the actual text box runs the same validate-and-advance step as in the
        /// alternative text box.
        /// </summary>
        private void mlActualText_MuliLnaguageKeyPressed(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return) NextTask();
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                _wpfAltTextInfo.mlActualText.Focus();
            }
        }

        /// <summary>
        /// Writes the edited actual text into the shape and clears its validated flag. The artifact
        /// box is updated with the same empty-or-"{missing}" rule as for the alternative text. When
        /// it is checked, empty actual text is stored instead of the editor text.
        /// </summary>
        private void mlActualText_MuliLnaguageTextChanged(object sender, TextChangedEventArgs e)
        {
            if (_stopAction) return;
            try
            {
                if (lstImages.SelectedItem == null) return;
                ShapeInfo si = lstImages.SelectedItem as ShapeInfo;
                si.shape.SetMetaAttOff(enMetaTags.eAlt_Validated);
                _wpfAltTextInfo.ChkArtifact.IsChecked =
                    ((_wpfAltTextInfo.mlAltText.Text == "" || _wpfAltTextInfo.mlAltText.Text == "{missing}") &&
                    (_wpfAltTextInfo.mlActualText.Text == "" || _wpfAltTextInfo.mlActualText.Text == "{missing}"));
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
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                _wpfAltTextInfo.mlActualText.Focus();
            }
            finally
            {
                _wpfAltTextInfo.mlActualText.Focus();
            }
        }
    }
}
