/*
 * Lets the user review and edit alternative text, actual text, and artifact, formula and inline
 * flags for figure-like shapes in the open PowerPoint presentation, as one verifier step. LoadData
 * scans the visible shapes of every slide into the shapes list, and LoadImagesToList filters that
 * list into lstImages; selecting an entry copies its fields into the hosted WPF editors, and the
 * text-changed and checkbox handlers write edits back into the selected SI. _updatingImageListView
 * is set while the list is rebuilt or an entry is reinserted, so lstImages_SelectedValueChanged
 * returns before reloading the editors. NextTask, Deactivate and CanDeactivate run ValidateItem,
 * which blocks an item that has neither text nor artifact status and asks for confirmation when
 * its alt text matches a configured warning pattern. Settings are read from and written to
 * Properties.Settings.Default, where WarnForAltText holds patterns separated by "***".
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using GarsaNex.PAW.Common;
using GarsaNex.PAW.Converters.PowerPoint.Verifiers.AlternativeText.Properties;
using Application = System.Windows.Forms.Application;
using DialogResult = System.Windows.Forms.DialogResult;
using MessageBoxButtons = System.Windows.Forms.MessageBoxButtons;
using MessageBoxDefaultButton = System.Windows.Forms.MessageBoxDefaultButton;
using MessageBoxIcon = System.Windows.Forms.MessageBoxIcon;
using MsoTriState = Microsoft.Office.Core.MsoTriState;

namespace GarsaNex.PAW.Converters.PowerPoint.Verifiers.AlternativeText
{
    using SI = PPUtility.ITaggableObject;

    [Plugin(PluginType.Verifier)]
    public partial class frmPPAlternativeText : VerifierBase
    {
        /// <summary>
        /// Every candidate shape found by LoadData, in slide order and then shape order. The list
        /// box holds a filtered subset of these same objects, so an edit made through either one
        /// reaches the same SI instance.
        /// </summary>
        private List<SI> shapes = new List<SI>();

        public frmPPAlternativeText()
        {
            // The base form's controls are built first, then this form's own controls, so both
            // sets exist before any handler is wired below.
            base.InitializeComponent();
            InitializeComponent();

            // Each option and checkbox has Checked and Unchecked wired to the same handler, so
            // every toggle runs it once with the control's new state.
            _wpfPPAltTextInfo.optShowInvalid.Checked += optShowInvalid_CheckedChanged;
            _wpfPPAltTextInfo.optShowInvalid.Unchecked += optShowInvalid_CheckedChanged;
            _wpfPPAltTextInfo.optShowAll.Checked += optShowAll_CheckedChanged;
            _wpfPPAltTextInfo.optShowAll.Unchecked += optShowAll_CheckedChanged;
            _wpfPPAltTextInfo.mlAltText.TextChanged += mlAltText_MuliLnaguageTextChanged;
            _wpfPPAltTextInfo.mlAltText.KeyDown += mlAltText_MuliLnaguageKeyPressed;

            _wpfPPAltTextInfo.mlActualText.TextChanged += mlActualText_MuliLnaguageTextChanged;
            _wpfPPAltTextInfo.mlActualText.KeyDown += mlActualText_MuliLnaguageKeyPressed;

            _wpfPPAltTextInfo.chkIsFormula.Checked += chkIsFormula_CheckedChanged;
            _wpfPPAltTextInfo.chkIsFormula.Unchecked += chkIsFormula_CheckedChanged;
            _wpfPPAltTextInfo.ChkArtifact.Checked += ChkArtifact_CheckedChanged;
            _wpfPPAltTextInfo.ChkArtifact.Unchecked += ChkArtifact_CheckedChanged;
            // Both editors share the Return handling in PreviewKeyDown.
            _wpfPPAltTextInfo.mlAltText.PreviewKeyDown += PreviewKeyDown;
            _wpfPPAltTextInfo.mlActualText.PreviewKeyDown += PreviewKeyDown;
        }

        /// <summary>
        /// Any key other than Return passes through untouched, so the editor handles it as usual.
        /// </summary>
        private void PreviewKeyDown(object sender, KeyEventArgs e)
        {
            var tb = sender as TextBox;
            if (e.Key == Key.Return)
            {
                // Inserts exactly one line break at the caret and moves the caret after it. Marking the
                // key handled stops the TextBox from inserting its own line break as well.
                Common.CommonFunctions.CommonFuntions.InsertLineBreak(tb); // One newline, not two
                e.Handled = true;
            }
        }

        /// <summary>
        /// Rebuilds shapes from scratch on each call. The busy flag and the progress bar are reset
        /// in the outer finally, even when listing or selection fails.
        /// </summary>
        public override void LoadData()
        {
            try
            {
                Globals.BusyEvent(true);
                try
                {
                    // Points the base class's lstData at this form's list box.
                    lstData = lstImages;
                    shapes.Clear();
                    // Slide and shape collections in the PowerPoint interop model are 1-based, so
                    // both loops start at 1 and use <=. For a deck of 3 slides, slideNo takes the
                    // values 1, 2 and 3.
                    for (int slideNo = 1, loopTo = PowerPointConverter.PPWin.Presentation.Slides.Count;
                        slideNo <= loopTo;
                        slideNo++)
                    {
                        Slide sld = null;
                        // Progress is reported once per slide, e.g. slide 2 of 5, before that
                        // slide's shapes are scanned.
                        Globals.StatusEvent(slideNo, PowerPointConverter.PPWin.Presentation.Slides.Count,
                            ResourceManager.GetString("MSG_LOADING_IMAGES"));
                        sld = PowerPointConverter.PPWin.Presentation.Slides[slideNo];
                        for (int loopTo1 = sld.Shapes.Count, j = 1; j <= loopTo1; j++)
                        {
                            var shp = sld.Shapes[j];
                            // Only shapes reported as msoFalse are skipped; msoTrue and any other
                            // tri-state value go on to be checked.
                            if (shp.Visible == MsoTriState.msoFalse)
                            {
                                continue;
                            }

                            // The shape is wrapped before filtering because its PDFTag decides
                            // which of the two branches below applies.
                            SI ishape = new PPUtility.ShapeInfo(sld, shp, shp, null, lstImages);
                            // A shape already tagged Figure or Formula is kept unless
                            // PPUtility.GetWordArt returns a value for it, and its tag is left as
                            // is. Any other shape is kept only when PPUtility.IsImage accepts it,
                            // and only such shapes have their PDFTag recomputed by CheckImageType.
                            if (ishape.PDFTag is "Figure" or "Formula")
                            {
                                if (PPUtility.GetWordArt(shp) == null)
                                {
                                    shapes.Add(ishape);
                                }
                            }
                            else if (PPUtility.IsImage(shp))
                            {
                                shapes.Add(ishape);
                                CheckImageType(ishape);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure partway through keeps the shapes collected so far, and the list is
                    // still built from them below.
                    ErrorLogger.LogException(ex);
                    TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName,
                        MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                    _wpfPPAltTextInfo.mlAltText.Focus();
                }

                // Setting the option can raise its Checked handler, which rebuilds the list; the
                // explicit rebuild that follows makes sure the list is built even when the option
                // was already checked.
                _wpfPPAltTextInfo.optShowAll.IsChecked = true;
                // While the flag is set, the selection of the first entry made inside
                // LoadImagesToList does not fill the editors. SelectCurrentTask then makes the
                // selection.
                _updatingImageListView = true;
                LoadImagesToList();
                _updatingImageListView = false;
                if (lstImages.Items.Count == 0)
                {
                    ShowMessage(ResourceManager.GetString("MSG_NO_IMAGES_FOUND"));
                }
                else
                {
                    HideMessage();
                }

                SelectCurrentTask();
            }
            finally
            {
                Globals.StatusEvent(-1, -1, null); // -1 inilizes progress bar (it is needed)
                Globals.BusyEvent(false);
            }
        }

        /// <summary>
        /// Returns true when the item may be left: it is already validated, it is an artifact, or
        /// it passes both checks below. Null texts count as empty. The alt text is lowercased
        /// before pattern matching, so a pattern sees "Image Of Chart" as "image of chart", and
        /// actual text is never matched against the patterns.
        /// </summary>
        private bool ValidateItem(SI si)
        {
            try
            {
                if (si.Validated || si.Artifact)
                {
                    return true;
                }

                var alt = si.AlternativeText;
                if (alt == null)
                {
                    alt = "";
                }
                else
                {
                    alt = alt.ToLower();
                }

                var actual = si.ActualText;
                if (actual == null)
                {
                    actual = "";
                }

                // A whitespace-only text is not empty here, so " " passes this check. Only both
                // texts being empty blocks the item.
                if (alt == "" && actual == "")
                {
                    // The failing item is selected in the list and on the slide, and DoEvents lets
                    // both repaint before the modal message box appears.
                    lstImages.SelectedIndex = si.ListIndex;
                    SaveFocus();
                    si.Select();
                    RestoreFocus();
                    Application.DoEvents();
                    TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_NO_ALT_TEXT"),
                        ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    _wpfPPAltTextInfo.mlAltText.Focus();
                    return false;
                }

                string warnregexval;
                // Splitting "photo***image of" gives two patterns; "a******b" gives "a" and "b",
                // because RemoveEmptyEntries drops the empty piece between the two delimiters.
                string[] delimiters = { "***" };
                warnregexval = Properties.Settings.Default.WarnForAltText;
                var regexes = warnregexval.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);

                try
                {
                    // An item that has only actual text skips the patterns entirely.
                    if (alt != "" && warnregexval != null)
                    {
                        if (!warnregexval.Equals(""))
                        {
                            // The first matching pattern shows a Yes/No prompt: No returns false
                            // and puts focus in the alt editor, and Yes stops testing the
                            // remaining patterns and accepts the item.
                            foreach (var regex in regexes)
                            {
                                var match = System.Text.RegularExpressions.Regex.Match(alt, regex);
                                if (match is not null && match.Success)
                                {
                                    lstImages.SelectedIndex = si.ListIndex;
                                    si.Select();
                                    lstImages.Focus();
                                    Application.DoEvents();
                                    var ret = TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_BAD_ALT_TEXT"),
                                        ResourceManager.ApplicationName, MessageBoxButtons.YesNo,
                                        MessageBoxIcon.Exclamation);
                                    if (ret == DialogResult.No)
                                    {
                                        _wpfPPAltTextInfo.mlAltText.Focus();
                                        return false;
                                    }
                                    else if (ret == DialogResult.Yes)
                                    {
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }
                catch
                {
                    // Any exception in the pattern block, such as a malformed pattern, leads to
                    // the same prompt; only Yes lets the item go on to be marked validated.
                    var ret = TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_BAD_ALT_TEXT"),
                        ResourceManager.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
                    if (ret != DialogResult.Yes)
                    {
                        _wpfPPAltTextInfo.mlAltText.Focus();
                        return false;
                    }
                }

                // Marks the item so that later ValidateAll passes accept it without asking again.
                // The text-changed handlers and CheckArtifact clear this flag.
                si.Validated = true;

                return true;
            }
            catch (Exception ex)
            {
                // On an unexpected error the whole list is reloaded and the item counts as not
                // valid.
                ErrorLogger.LogException(ex);
                LoadData();
            }

            return false;
        }

        /// <summary>
        /// Walks the displayed entries in order and stops at the first failure, which ValidateItem
        /// has already selected. Only entries shown in lstImages are checked, so shapes hidden by
        /// the filter are not validated here.
        /// </summary>
        private bool ValidateAll()
        {
            for (var i = 0; i < lstImages.Items.Count; i++)
            {
                if (ValidateItem(lstImages.Items[i] as SI) == false)
                {
                    return false;
                }
            }

            return true;
        }

        #region GUI Events

        /// <summary>
        /// True while code rebuilds lstImages or reinserts an entry. lstImages_SelectedValueChanged
        /// then only shows the editors, returns before reading the item, and does not move focus to
        /// the list.
        /// </summary>
        private bool _updatingImageListView;

        /// <summary>
        /// The editors and the inline checkbox are hidden until a selection shows them again. Each
        /// shape passes through CheckArtifact first, which clears Validated, so every rebuild makes
        /// all items need validation again.
        /// </summary>
        private void LoadImagesToList()
        {
            try
            {
                _wpfPPAltTextInfo.lblAltText.Visibility = Visibility.Collapsed;
                _wpfPPAltTextInfo.lblActualText.Visibility = Visibility.Collapsed;
                _wpfPPAltTextInfo.mlAltText.Visibility = Visibility.Collapsed;
                _wpfPPAltTextInfo.mlActualText.Visibility = Visibility.Collapsed;
                _wpfPPAltTextInfo.ChkArtifact.Visibility = Visibility.Collapsed;
                chkInline.Visible = false;

                lstImages.Items.Clear();
                foreach (var ishape in shapes)
                {
                    CheckArtifact(ishape);

                    // A shape is listed when show-all is checked, or when its alt text is null,
                    // empty, or empty according to StringUtility.IsStringEmpty. ListIndex keeps
                    // the position returned by Items.Add, which ValidateItem uses to select the
                    // entry.
                    if (_wpfPPAltTextInfo.optShowAll.IsChecked.Value || ishape.AlternativeText == "" ||
                        ishape.AlternativeText is null ||
                        StringUtility.IsStringEmpty(ishape.AlternativeText))
                    {
                        ishape.ListIndex = lstImages.Items.Add(ishape);
                    }
                }

                if (lstImages.Items.Count > 0)
                {
                    // Selecting the first entry raises SelectedValueChanged, which makes the
                    // editors visible again.
                    lstImages.SelectedItem = lstImages.Items[0];
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName,
                    MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                _wpfPPAltTextInfo.mlAltText.Focus();
            }
        }

        /// <summary>
        /// Clears Validated, then turns a non-artifact into an artifact when both texts are null or
        /// whitespace and it is not a formula. The negation can only set Artifact to true here.
        /// Example: alt "  ", actual null and IsFormula false give Artifact true.
        /// </summary>
        private static void CheckArtifact(SI ishape)
        {
            ishape.Validated = false;
            if (ishape.Artifact is false)
            {
                if (string.IsNullOrWhiteSpace(ishape.AlternativeText)
                    && string.IsNullOrWhiteSpace(ishape.ActualText)
                    && ishape.IsFormula is false
                   )
                {
                    ishape.Artifact = !ishape.Artifact;
                }
            }
        }

        /// <summary>
        /// Artifact takes precedence over formula, and formula over figure. Example: Artifact false
        /// and IsFormula true give "Formula".
        /// </summary>
        private void CheckImageType(object item)
        {
            try
            {
                var ishape = item as SI;
                ishape.PDFTag = ishape.Artifact ? "[Artifact]" : ishape.IsFormula ? "Formula" : "Figure";
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName,
                    MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                _wpfPPAltTextInfo.mlAltText.Focus();
            }
        }

        public void lstImages_SelectedValueChanged(object sender, EventArgs e)
        {
            SI ishape = null;
            try
            {
                // The editors are made visible before the flag check, so a selection made during a
                // rebuild still shows them.
                _wpfPPAltTextInfo.lblAltText.Visibility = Visibility.Visible;
                _wpfPPAltTextInfo.lblActualText.Visibility = Visibility.Visible;
                _wpfPPAltTextInfo.mlAltText.Visibility = Visibility.Visible;
                _wpfPPAltTextInfo.mlActualText.Visibility = Visibility.Visible;
                _wpfPPAltTextInfo.ChkArtifact.Visibility = Visibility.Visible;
                chkInline.Visible = true;
                if (_updatingImageListView)
                {
                    return;
                }

                ishape = lstImages.SelectedItem as SI;
                if (ishape is null)
                {
                    // A null selection returns here, so CurrentTaskNo is never set to -1 by this
                    // handler.
                    return;
                }

                ishape.Select();
                // An artifact shows the formula box unchecked and disabled, whatever its stored
                // IsFormula value is.
                _wpfPPAltTextInfo.ChkArtifact.IsChecked = ishape.Artifact;
                _wpfPPAltTextInfo.chkIsFormula.IsChecked = ishape.IsFormula && ishape.Artifact is false;
                _wpfPPAltTextInfo.chkIsFormula.IsEnabled = ishape.Artifact is false;
                if (ishape.Artifact)
                {
                    // Clearing the editors raises their text-changed handlers when the text
                    // actually changes; with both editors empty, those handlers keep ChkArtifact
                    // checked and store empty text on the item.
                    _wpfPPAltTextInfo.mlAltText.Text = "";
                    _wpfPPAltTextInfo.mlActualText.Text = "";
                }
                else
                {
                    // The non-empty text is loaded first, so the other editor's handler never sees
                    // both fields empty while switching items.
                    if (string.IsNullOrEmpty(ishape.ActualText))
                    {
                        _wpfPPAltTextInfo.mlAltText.Text = ishape.AlternativeText ?? "";
                        _wpfPPAltTextInfo.mlActualText.Text = ishape.ActualText ?? "";
                    }
                    else
                    {
                        _wpfPPAltTextInfo.mlActualText.Text = ishape.ActualText ?? "";
                        _wpfPPAltTextInfo.mlAltText.Text = ishape.AlternativeText ?? "";
                    }
                }

                // Setting Checked raises chkInline_CheckedChanged when the value differs, which
                // writes the same value back to the item.
                chkInline.Checked = ishape.Inline;

                CurrentTaskNo = lstImages.SelectedIndex;
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                // Any failure while loading the editors reloads the whole list.
                LoadData();
            }
            finally
            {
                // Focus goes back to the list after a user selection, but not while the list is
                // being rebuilt.
                if (_updatingImageListView is false)
                {
                    lstImages.Focus();
                }
            }
        }

        public void optShowAll_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                // Every toggle rebuilds the list from shapes using the current state of the
                // option.
                LoadImagesToList();
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName,
                    MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
            }
        }

        public void optShowInvalid_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same rebuild as for show-all, since the filter in LoadImagesToList reads only
                // optShowAll.
                LoadImagesToList();
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName,
                    MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                _wpfPPAltTextInfo.mlAltText.Focus();
            }
        }

        public void mlAltText_MuliLnaguageKeyPressed(object sender, KeyEventArgs e)
        {
            try
            {
                // Return moves on through NextTask, which validates the current item first.
                if (e.Key == Key.Return)
                {
                    NextTask();
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName,
                    MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                _wpfPPAltTextInfo.mlAltText.Focus();
            }
        }

        public void mlAltText_MuliLnaguageTextChanged(object sender, TextChangedEventArgs e)
        {
            // Edits made while nothing is selected are not stored on any item.
            if (lstImages.SelectedItem is null)
            {
                return;
            }

            try
            {
                // The user has changed the alt text for the object
                var ishape = lstImages.SelectedItem as SI;
                // Any edit clears Validated, so the item is checked again on the next NextTask or
                // deactivation.
                ishape.Validated = false;
                if (ishape.Validated
                    && !ishape.AlternativeText.Equals(_wpfPPAltTextInfo.mlAltText.Text.Trim(),
                        StringComparison.InvariantCultureIgnoreCase)
                   )
                {
                    ishape.Validated = false;
                }

                // Example: alt "" and actual "Sales" leave ChkArtifact unchecked; alt "" and
                // actual "{missing}" check it. Changing IsChecked raises
                // ChkArtifact_CheckedChanged, which runs UpdateImageType for the selected items.
                _wpfPPAltTextInfo.ChkArtifact.IsChecked =
                    (_wpfPPAltTextInfo.mlAltText.Text == "" || _wpfPPAltTextInfo.mlAltText.Text == "{missing}") &&
                    (_wpfPPAltTextInfo.mlActualText.Text == "" ||
                     _wpfPPAltTextInfo.mlActualText.Text ==
                     "{missing}"); // No alt text/actual text set equates to an artifact

                if (_wpfPPAltTextInfo.ChkArtifact.IsChecked == false)
                {
                    // The editor text is stored as typed, without trimming.
                    ishape.AlternativeText = _wpfPPAltTextInfo.mlAltText.Text;
                    ishape.Artifact = false;
                }
                else
                {
                    ishape.AlternativeText = "";
                    ishape.Artifact = true;
                }

                try
                {
                    // The flag stops the remove, insert and reselect below from reloading the
                    // editors from the item and overwriting the text being typed.
                    _updatingImageListView = true;
                    var selectedIndex = lstImages.SelectedIndex;
                    lstImages.Items.RemoveAt(selectedIndex); // Remove the item
                    // Insert the item (makes sure selection on correct one, if use Update method, then if the alt text
                    // is shorter then original, then will select item one back from what it should of been)
                    lstImages.Items.Insert(selectedIndex, ishape);
                    lstImages.SetSelected(selectedIndex, true);
                }
                catch (Exception ex)
                {
                    ErrorLogger.LogException(ex);
                    TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"),
                        ResourceManager.ApplicationName,
                        MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                    _wpfPPAltTextInfo.mlAltText.Focus();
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
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName,
                    MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                _wpfPPAltTextInfo.mlAltText.Focus();
            }
            finally
            {
                // The flag is reset here too, because a failure before the inner try would skip
                // the inner finally.
                _updatingImageListView = false;
            }
        }

        public void chkInline_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                (lstImages.SelectedItem as SI).Inline = chkInline.Checked;
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName,
                    MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                _wpfPPAltTextInfo.mlAltText.Focus();
            }
        }

        public void chkIsFormula_CheckedChanged(object sender, RoutedEventArgs e)
        {
            // With no selected entry the toggle changes nothing on any item.
            if (lstImages.SelectedItems.Count > 0)
            {
                try
                {
                    // The selection is copied to an array, so the loop works on a fixed set of
                    // items.
                    var selItems = new object[lstImages.SelectedItems.Count]; // Make a copy of the items in the list
                    lstImages.SelectedItems.CopyTo(selItems, 0);
                    foreach (var item in selItems)
                    {
                        var ishape = item as SI;
                        ishape.IsFormula = _wpfPPAltTextInfo.chkIsFormula.IsChecked.Value;
                        if (ishape.Artifact is false)
                        {
                            // An artifact keeps its "[Artifact]" tag while its IsFormula value is
                            // still updated.
                            ishape.PDFTag = ishape.IsFormula ? "Formula" : "Figure";
                        }
                    }
                }
                catch (Exception ex)
                {
                    ErrorLogger.LogException(ex);
                    TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName,
                        MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                    _wpfPPAltTextInfo.mlAltText.Focus();
                }
                finally
                {
                    // Focus stays on the formula checkbox after each toggle.
                    _wpfPPAltTextInfo.chkIsFormula.Focus();
                }
            }
        }
        #endregion


        #region Settings

        public override void LoadSetting()
        {
            // Each property is keyed by its internal name, "BrowseMode" or "WarnForAltText", which
            // GetSettingValue and SetSettingValue use to index Settings.Default.
            Settings.Properties.Add(new PropertySpec(ResourceManager.GetString("SETTING_BROWSE_MODE"), "BrowseMode",
                typeof(VerifierBrowseMode), ResourceManager.GetString("SETTING_CAT_NAV"),
                ResourceManager.GetString("SETTING_BROWS_MODE_DESC"), !Globals.IsProfessional));
            Settings.Properties.Add(new PropertySpec(ResourceManager.GetString("SETTING_WARN_FOR_ALTTEXT"),
                "WarnForAltText", "System.String", ResourceManager.GetString("SETTING_CAT_VAL"),
                ResourceManager.GetString("SETTING_WARN_FOR_ALTTEXT_DESC"), !Globals.IsProfessional));
        }

        protected override void GetSettingValue(object sender, PropertySpecEventArgs e)
        {
            // Example: the internal name "BrowseMode" reads
            // Properties.Settings.Default["BrowseMode"].
            e.Value = Properties.Settings.Default[e.Property.InternalName];
        }

        protected override void SetSettingValue(object sender, PropertySpecEventArgs e)
        {
            // The value is stored before it is checked. If a pattern fails, the method returns
            // before Save, so the new value stays in Settings.Default for this session but is not
            // written out.
            Properties.Settings.Default[e.Property.InternalName] = e.Value;
            if (e.Property.InternalName == "WarnForAltText")
            {
                if (e.Value is not null)
                {
                    var warnregexval = e.Value.ToString();
                    if (!warnregexval.Equals(""))
                    {
                        string[] delimiters = { "***" };
                        var regexes = warnregexval.Split(delimiters, StringSplitOptions.RemoveEmptyEntries);
                        foreach (var regex in regexes)
                        {
                            if (regex is null || regex == "")
                            {
                                TopMostMessageBoxEx.Show("Invalid regular expression.", ResourceManager.ApplicationName,
                                    MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                                return;
                            }

                            try
                            {
                                // Matching against any string forces the pattern to be parsed, and
                                // a malformed pattern such as "(" throws here.
                                System.Text.RegularExpressions.Regex.Match("anyvalue", regex);
                            }
                            catch
                            {
                                TopMostMessageBoxEx.Show("Invalid regular expression: " + regex,
                                    ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Hand,
                                    MessageBoxDefaultButton.Button1);
                                return;
                            }
                        }
                    }
                }
            }

            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Resetting skips validation entirely.
        /// </summary>
        public override bool CanDeactivate => Resetting || ValidateAll();

        /// <summary>
        /// Returns true when this step handled the key itself, including staying on an item that
        /// failed validation. Returns false at the last entry; with an empty list, SelectedIndex -1
        /// equals Count - 1, which is also -1, so it returns false. With 3 entries, index 1 moves
        /// to 2, and index 2 returns false.
        /// </summary>
        public override bool NextTask()
        {
            if (lstImages.SelectedIndex >= 0 && !ValidateItem(lstImages.SelectedItem as SI))
            {
                return true;
            }

            if (lstImages.SelectedIndex == lstImages.Items.Count - 1)
            {
                return false;
            }

            lstImages.SelectedIndex += 1;
            _wpfPPAltTextInfo.mlAltText.Focus();
            return true;
        }

        public override bool PreviousTask()
        {
            // Moving back never validates; it returns false at the first entry or when nothing is
            // selected.
            if (lstImages.SelectedIndex <= 0)
            {
                return false;
            }

            lstImages.SelectedIndex -= 1;
            _wpfPPAltTextInfo.mlAltText.Focus();
            return true;
        }

        public override bool Activate(bool reloadData)
        {
            Visible = true;
            if (reloadData)
            {
                LoadData();
            }

            // Never never stops at this step, and Always always stops even when the list is
            // empty. Otherwise the step stops only when there is at least one item, starting at
            // the first.
            if (BrowseMode == VerifierBrowseMode.Never)
            {
                return false;
            }

            if (BrowseMode == VerifierBrowseMode.Always)
            {
                return true;
            }

            if (lstImages.Items.Count > 0)
            {
                // Clearing the selection first makes selecting entry 0 raise SelectedValueChanged,
                // even when that entry was already selected, so the editors show it.
                lstImages.ClearSelected();
                lstImages.SelectedItem = lstImages.Items[0];
            }

            return lstImages.Items.Count > 0;
        }

        public override bool Deactivate()
        {
            // The form is hidden only when leaving is allowed; otherwise it stays visible on the
            // item that failed validation.
            if (Resetting || ValidateAll())
            {
                Visible = false;
                return true;
            }

            return false;
        }

        public override VerifierBrowseMode BrowseMode
        {
            get => Properties.Settings.Default.BrowseMode;
            // Every change is saved to the settings at once.
            set
            {
                Properties.Settings.Default.BrowseMode = value;
                Properties.Settings.Default.Save();
            }
        }

        public override bool IsApplicable
        {
            get
            {
                if (PowerPointConverter.PPWin is null)
                {
                    return false;
                }

                // The mode is checked before scanning, so Always and Never never touch the
                // slides.
                if (BrowseMode == VerifierBrowseMode.Always)
                {
                    return true;
                }

                if (BrowseMode == VerifierBrowseMode.Never)
                {
                    return false;
                }

                // Stops at the first visible shape that either is not word art and is tagged
                // Figure or Formula, or has a ShapeStyle other than mixed or not-a-preset, or is
                // accepted by PPUtility.IsImage.
                try
                {
                    for (int slideNo = 1, loopTo = PowerPointConverter.PPWin.Presentation.Slides.Count;
                        slideNo <= loopTo;
                        slideNo++)
                    {
                        Slide sld = null;

                        sld = PowerPointConverter.PPWin.Presentation.Slides[slideNo];
                        for (int shpIndex = 1, loopTo1 = sld.Shapes.Count; shpIndex <= loopTo1; shpIndex++)
                        {
                            var shp = sld.Shapes[shpIndex];
                            if (shp.Visible == MsoTriState.msoFalse)
                            {
                                continue;
                            }

                            SI ishape = new PPUtility.ShapeInfo(sld, shp, shp, null, lstImages);

                            var wa = PPUtility.GetWordArt(shp);
                            if (wa == null)
                            {
                                if (ishape.PDFTag is "Figure" or "Formula")
                                {
                                    return true;
                                }
                            }

                            if (shp.ShapeStyle != MsoShapeStyleIndex.msoShapeStyleMixed &&
                                shp.ShapeStyle != MsoShapeStyleIndex.msoShapeStyleNotAPreset)
                            {
                                return true;
                            }

                            if (PPUtility.IsImage(shp))
                            {
                                return true;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure while scanning is reported and the step counts as not applicable.
                    ErrorLogger.LogException(ex);
                    TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName,
                        MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                }

                return false;
            }
        }

        private void frmAltTextInfo_Load(object sender, EventArgs e)
        {
            var settings = Properties.Settings.Default;
            var propertyInfos = typeof(Settings).GetProperties();
            foreach (var prop in propertyInfos)
            {
            }
        }
        #endregion

        public void ChkArtifact_CheckedChanged(object sender, RoutedEventArgs e)
        {
            // The selection is copied first, and then every selected item gets the artifact state.
            if (lstImages.SelectedItems.Count > 0)
            {
                var selItems = new object[lstImages.SelectedItems.Count]; // Make a copy of the items in the list
                lstImages.SelectedItems.CopyTo(selItems, 0);
                foreach (var item in selItems)
                {
                    UpdateImageType(item);
                }
            }
        }

        /// <summary>
        /// Copies ChkArtifact to the item and re-enables the formula box only for non-artifacts.
        /// Checking it clears the formula box, both editors and both item texts, then reinserts the
        /// entry to refresh its display. Unchecking only clears Artifact and leaves the texts as
        /// they are. PDFTag is then recomputed with the same precedence as CheckImageType.
        /// </summary>
        private void UpdateImageType(object item)
        {
            SI ishape = null;
            try
            {
                ishape = item as SI;

                ishape.Artifact = _wpfPPAltTextInfo.ChkArtifact.IsChecked.Value;
                _wpfPPAltTextInfo.chkIsFormula.IsEnabled = _wpfPPAltTextInfo.ChkArtifact.IsChecked.Value is false;
                if (_wpfPPAltTextInfo.ChkArtifact.IsChecked.Value)
                {
                    _wpfPPAltTextInfo.chkIsFormula.IsChecked = false;
                    // Clearing the editors raises their text-changed handlers, which with both
                    // editors empty leave ChkArtifact checked.
                    _wpfPPAltTextInfo.mlAltText.Text = "";
                    _wpfPPAltTextInfo.mlActualText.Text = "";
                    ishape.AlternativeText = "";
                    ishape.ActualText = "";
                    try
                    {
                        _updatingImageListView = true;
                        // The position comes from IndexOf because this runs for each selected
                        // item, not only for SelectedIndex.
                        var selectedIndex = lstImages.Items.IndexOf(ishape);
                        lstImages.Items.RemoveAt(selectedIndex);
                        lstImages.Items.Insert(selectedIndex, ishape);
                        lstImages.SetSelected(selectedIndex, true);
                    }
                    catch (Exception ex)
                    {
                        ErrorLogger.LogException(ex);
                        TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"),
                            ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Hand,
                            MessageBoxDefaultButton.Button1);
                        _wpfPPAltTextInfo.mlAltText.Focus();
                    }
                    finally
                    {
                        _updatingImageListView = false;
                    }
                }

                ishape.PDFTag = ishape.Artifact ? "[Artifact]" : ishape.IsFormula ? "Formula" : "Figure";
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName,
                    MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                _wpfPPAltTextInfo.mlAltText.Focus();
            }
        }

        private void optShowInvalid_PreviewKeyDown(object sender, System.Windows.Forms.PreviewKeyDownEventArgs e)
        {
            // Tab with any modifiers other than Shift alone, such as Ctrl+Tab, moves focus to the
            // show-all option; Shift+Tab does not.
            if (e.KeyCode == System.Windows.Forms.Keys.Tab && e.Modifiers != System.Windows.Forms.Keys.Shift)
            {
                _wpfPPAltTextInfo.optShowAll.Focus();
            }
        }

        #region WPF

        private void mlActualText_MuliLnaguageKeyPressed(object sender, KeyEventArgs e)
        {
            try
            {
                // Same Return handling as the alt editor: NextTask validates the item before
                // moving on.
                if (e.Key == Key.Return)
                {
                    NextTask();
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName,
                    MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                _wpfPPAltTextInfo.mlActualText.Focus();
            }
        }

        /// <summary>
        /// Mirrors the alt-text handler for actual text, but does not reinsert the list entry.
        /// </summary>
        private void mlActualText_MuliLnaguageTextChanged(object sender, TextChangedEventArgs e)
        {
            if (lstImages.SelectedItem is null)
            {
                return;
            }

            try
            {
                // The user has changed the actual text for the object
                var ishape = lstImages.SelectedItem as SI;
                ishape.Validated = false;
                if (ishape.Validated
                    && !ishape.ActualText.Equals(_wpfPPAltTextInfo.mlActualText.Text.Trim(),
                        StringComparison.InvariantCultureIgnoreCase)
                   )
                {
                    ishape.Validated = false;
                }

                _wpfPPAltTextInfo.ChkArtifact.IsChecked =
                    (_wpfPPAltTextInfo.mlAltText.Text == "" || _wpfPPAltTextInfo.mlAltText.Text == "{missing}") &&
                    (_wpfPPAltTextInfo.mlActualText.Text == "" ||
                     _wpfPPAltTextInfo.mlActualText.Text ==
                     "{missing}"); // No alt text/actual text set equates to an artifact

                if (_wpfPPAltTextInfo.ChkArtifact.IsChecked == false)
                {
                    ishape.ActualText = _wpfPPAltTextInfo.mlActualText.Text;
                    ishape.Artifact = false;
                }
                else
                {
                    ishape.ActualText = "";
                    ishape.Artifact = true;
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                LoadData();
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName,
                    MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                _wpfPPAltTextInfo.mlActualText.Focus();
            }
        }
        #endregion

        private void lstImages_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Acts only in screen-reader mode, when the list has entries but none is selected; the
            // key is swallowed and the first entry is selected.
            if (Utilities.ScreenReaderMode == PropertiesForm.enYesNo.Yes
                && lstImages.SelectedIndex < 0
                && lstImages.Items.Count > 0)
            {
                // Fix screen reader issue with moving in-out of plugin.
                lstImages.Focus();
                lstImages.SelectedIndex = 0;
                e.Handled = true;
            }
        }

        private void frmPPAltTextInfo_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            // Ctrl+Shift+F toggles the formula box, and only while it is enabled, so it has no
            // effect on artifacts. Ctrl+Shift+N toggles the artifact box, which raises
            // ChkArtifact_CheckedChanged.
            if (e.Shift & e.Control && e.KeyCode == System.Windows.Forms.Keys.F &&
                _wpfPPAltTextInfo.chkIsFormula.IsEnabled)
            {
                _wpfPPAltTextInfo.chkIsFormula.IsChecked = !_wpfPPAltTextInfo.chkIsFormula.IsChecked;
            }
            if (e.Shift && e.Control && e.KeyCode == System.Windows.Forms.Keys.N)
            {
                _wpfPPAltTextInfo.ChkArtifact.IsChecked = !_wpfPPAltTextInfo.ChkArtifact.IsChecked;
            }

            // Every key that reaches this form handler, shortcut or not, moves focus to the list
            // and is marked handled.
            lstImages.Focus();
            e.Handled = true;
        }
    }
}
