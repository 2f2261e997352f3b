/*
 * Lists the visible figure, formula and picture shapes of every slide in the open presentation and
 * lets the user edit each one's alternative text, actual text, artifact, formula and inline flags.
 * LoadData walks the slides into the shapes list, and LoadImagesToList copies that list,
 * optionally filtered, into the lstImages list box. Selecting a row fills the hosted WPF editor,
 * and the editor's text and check box handlers write the edits back to the selected item. The
 * _updatingImageListView flag is shared by all of these handlers and stops them from reacting to
 * changes the code makes itself. ValidateItem and ValidateAll must pass before the user can move
 * to the next item or leave this verifier.
 */
using GarsaNex.PAW.Common;
using AltTextSettings = GarsaNex.PAW.Converters.PowerPoint.Verifiers.AltText.Properties.Settings;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.PowerPoint;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Forms;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace GarsaNex.PAW.Converters.PowerPoint.Verifiers.AltText
{
    /// <summary>
    /// Verifier step that owns a Windows Forms list of shapes and a hosted WPF editor for the
    /// selected one, both kept in step through the event handlers below.
    /// </summary>
    [Plugin(PluginType.Verifier)]
    public class frmPPAltTextInfo : VerifierBase
    {
        /// <summary>
        /// While true, the selection and TextChanged handlers return early. It is set around bulk
        /// list reloads, around filling the editor from an item, and around the remove-and-insert
        /// that redraws a row, so these programmatic changes do not write back to items or move
        /// focus.
        /// </summary>
        private bool _updatingImageListView;
        protected System.Windows.Forms.ListBox lstImages;
        protected TableLayoutPanel tableLayoutPanel;
        protected System.Windows.Forms.CheckBox chkInline;
        private System.Windows.Forms.Integration.ElementHost _elementHost;
        private wpfAltText _wpfPPAltTextInfo;

        public frmPPAltTextInfo()
        {
            base.InitializeComponent();
            // The local InitializeComponent creates _wpfPPAltTextInfo, so it has to run before the
            // event wiring below, which would otherwise dereference a null field.
            this.InitializeComponent();

            _wpfPPAltTextInfo.optShowInvalid.Checked += new RoutedEventHandler(this.optShowInvalid_CheckedChanged);
            _wpfPPAltTextInfo.optShowInvalid.Unchecked += new RoutedEventHandler(this.optShowInvalid_CheckedChanged);
            _wpfPPAltTextInfo.optShowAll.Checked += new RoutedEventHandler(this.optShowAll_CheckedChanged);
            _wpfPPAltTextInfo.optShowAll.Unchecked += new RoutedEventHandler(this.optShowAll_CheckedChanged);
            _wpfPPAltTextInfo.mlAltText.TextChanged += new TextChangedEventHandler(this.mlAltText_MuliLnaguageTextChanged);
            _wpfPPAltTextInfo.mlAltText.KeyDown += new System.Windows.Input.KeyEventHandler(this.mlAltText_MuliLnaguageKeyPressed);
            _wpfPPAltTextInfo.mlActualText.TextChanged += new TextChangedEventHandler(this.mlActualText_MuliLnaguageTextChanged);
            _wpfPPAltTextInfo.mlActualText.KeyDown += new System.Windows.Input.KeyEventHandler(this.mlActualText_MuliLnaguageKeyPressed);
            _wpfPPAltTextInfo.chkIsFormula.Checked += new RoutedEventHandler(this.chkIsFormula_CheckedChanged);
            _wpfPPAltTextInfo.chkIsFormula.Unchecked += new RoutedEventHandler(this.chkIsFormula_CheckedChanged);
            _wpfPPAltTextInfo.ChkArtifact.Checked += new RoutedEventHandler(this.ChkArtifact_CheckedChanged);
            _wpfPPAltTextInfo.ChkArtifact.Unchecked += new RoutedEventHandler(this.ChkArtifact_CheckedChanged);
            // Both text boxes share one preview handler. Because it marks Return as handled,
            // Return inserts a line break instead of going on to the ordinary key handlers.
            _wpfPPAltTextInfo.mlAltText.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(PreviewKeyDown);
            _wpfPPAltTextInfo.mlActualText.PreviewKeyDown += new System.Windows.Input.KeyEventHandler(PreviewKeyDown);
        }

        private void PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            System.Windows.Controls.TextBox textBox = sender as System.Windows.Controls.TextBox;

            // Return adds a new line at the caret and moves the caret after it.
            if (e.Key == System.Windows.Input.Key.Return)
            {
                Common.CommonFunctions.CommonFuntions.InsertLineBreak(textBox);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Every candidate shape found by the last LoadData, whether or not the current filter
        /// shows it in lstImages.
        /// </summary>
        private List<PPUtility.ITaggableObject> shapes = new List<PPUtility.ITaggableObject>();
        /// <summary>
        /// Returns true when the item may be left as it is. An item that is already validated, or
        /// marked as an artifact, passes at once. If both texts are empty, the item's row is
        /// selected, an error box is shown and the check fails. Otherwise the alt text is tested
        /// against the WarnForAltText patterns, and the item is marked validated once it is
        /// accepted.
        /// </summary>
        private bool ValidateItem(PPUtility.ITaggableObject si)
        {
            try
            {
                if (si.Validated || si.Artifact)
                    return true;
                // Lower-cased only for the pattern test below, so letters in a pattern match only
                // in lower case unless the pattern itself turns on ignore-case.
                string str1 = si.AlternativeText;
                if (str1 == null)
                    str1 = "";
                else
                    str1 = str1.ToLower();
                string str2 = si.ActualText;
                if (str2 == null)
                    str2 = "";

                if (str1 == "" && str2 == "")
                {
                    // Selects the row through the ListIndex that LoadImagesToList stored, then
                    // selects the shape itself, so the user sees which item is missing text.
                    lstImages.SelectedIndex = si.ListIndex;
                    this.SaveFocus();
                    si.Select();
                    this.RestoreFocus();
                    // Processes pending messages so the new selection is painted before the modal
                    // box blocks the thread.
                    System.Windows.Forms.Application.DoEvents();
                    int num = (int)TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_NO_ALT_TEXT"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    _wpfPPAltTextInfo.mlAltText.Focus();
                    return false;
                }
                // The setting holds several regular expressions joined by "***". For example,
                // "image***picture of" gives two patterns, and the alt text "Picture of a cat" is
                // lowered to "picture of a cat", which matches the second.
                string str3 = AltTextSettings.Default.WarnForAltText;
                string[] separator = new string[1] { "***" };
                string[] strArray = str3.Split(separator, StringSplitOptions.RemoveEmptyEntries);
                try
                {
                    if (str1 != "" && str3 != null && !str3.Equals(""))
                    {
                        foreach (string str4 in strArray)
                        {
                            Match match = Regex.Match(str1, str4);
                            if (match != null && match.Success)
                            {
                                lstImages.SelectedIndex = si.ListIndex;
                                si.Select();
                                lstImages.Focus();
                                System.Windows.Forms.Application.DoEvents();
                                DialogResult dialogResult = TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_BAD_ALT_TEXT"), ResourceManager.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation);
                                // No keeps the user on the item with the alt text box focused. Yes
                                // accepts the text and stops at the first matching pattern, so
                                // later patterns are not checked.
                                if (dialogResult.Equals(DialogResult.No))
                                {
                                    _wpfPPAltTextInfo.mlAltText.Focus();
                                    return false;
                                }
                                if (dialogResult.Equals(DialogResult.Yes))
                                    break;
                            }
                        }
                    }
                }
                catch
                {
                    // A pattern that throws while matching raises the same Yes/No warning, and
                    // only Yes lets validation continue.
                    if (!TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_BAD_ALT_TEXT"), ResourceManager.ApplicationName, MessageBoxButtons.YesNo, MessageBoxIcon.Exclamation).Equals(DialogResult.Yes))
                    {
                        _wpfPPAltTextInfo.mlAltText.Focus();
                        return false;
                    }
                }
                si.Validated = true;
                return true;
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                // After an unexpected error the whole list is rebuilt from the presentation, and
                // the item counts as not valid.
                this.LoadData();
            }
            return false;
        }

        /// <summary>
        /// Validates the rows in list order and stops at the first one that fails. Only the rows
        /// the current filter shows are checked, and each failure has already shown its own message
        /// box.
        /// </summary>
        private bool ValidateAll()
        {
            for (int iIndex = 0; iIndex < this.lstImages.Items.Count; ++iIndex)
          {
              if (!this.ValidateItem(lstImages.Items[iIndex] as PPUtility.ITaggableObject))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Hides the editor while the list is rebuilt, then adds every shape when "show all" is
        /// checked, or otherwise only the shapes whose AlternativeText is empty, null or accepted
        /// by StringUtility.IsStringEmpty. The first row is then selected.
        /// </summary>
        private void LoadImagesToList()
        {
            try
            {
                _wpfPPAltTextInfo.lblAltText.Visibility = System.Windows.Visibility.Collapsed;
                _wpfPPAltTextInfo.lblActualText.Visibility = System.Windows.Visibility.Collapsed;
                _wpfPPAltTextInfo.mlAltText.Visibility = System.Windows.Visibility.Collapsed;
                _wpfPPAltTextInfo.mlActualText.Visibility = System.Windows.Visibility.Collapsed;
                _wpfPPAltTextInfo.ChkArtifact.Visibility = System.Windows.Visibility.Collapsed;
                this.chkInline.Visible = false;
                lstImages.Items.Clear();

                foreach (PPUtility.ITaggableObject shape in this.shapes)
                {
                    // Runs for every shape, shown or not, so every shape's Validated flag is reset
                    // on each rebuild.
                    CheckArtifact(shape);
                    if (_wpfPPAltTextInfo.optShowAll.IsChecked.Value || shape.AlternativeText == "" || shape.AlternativeText == null || StringUtility.IsStringEmpty(shape.AlternativeText))
                        shape.ListIndex = lstImages.Items.Add(shape);
                }

                if (this.lstImages.Items.Count > 0)
                    lstImages.SelectedItem = this.lstImages.Items[0];
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                int num = (int)TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                _wpfPPAltTextInfo.mlAltText.Focus();
            }
        }

        /// <summary>
        /// Clears Validated, and marks the shape as an artifact when it has no alt text, no actual
        /// text and no formula flag. An artifact shape is never cleared back here.
        /// </summary>
        private static void CheckArtifact(PPUtility.ITaggableObject ishape)
        {
            ishape.Validated = false;
            if (!ishape.Artifact && string.IsNullOrWhiteSpace(ishape.AlternativeText) && (string.IsNullOrWhiteSpace(ishape.ActualText) && !ishape.IsFormula))
                ishape.Artifact = true;
        }

        /// <summary>
        /// Rebuilds the shapes list from the presentation and then the list box. The busy and
        /// status events are always reset in the outer finally, even when loading fails.
        /// </summary>
        public override void LoadData()
        {
            try
            {
                Globals.BusyEvent.Invoke(true);

                try
                {
                    // Hands the list box to the base class's lstData.
                    this.lstData = this.lstImages;
                    this.shapes.Clear();
                    int num1 = 1;

                    // Slides and Shapes are 1-based interop collections, so both loops run from 1
                    // to Count inclusive.
                    int count = PowerPointConverter.PPWin.Presentation.Slides.Count;

                    for (int index = 1; index <= count; ++index)
                    {
                        Slide slide = null;
                        Globals.StatusEvent.Invoke(index, count, ResourceManager.GetString("MSG_LOADING_IMAGES"));
                        slide = PowerPointConverter.PPWin.Presentation.Slides[index];
                        int num2 = slide.Shapes.Count;

                        for (int index1 = 1; index1 <= num2; ++index1)
                        {
                            Shape objShape1 = slide.Shapes[index1];

                            // Only msoFalse is skipped, so shapes whose visibility is reported as
                            // true or mixed are loaded.
                            if (objShape1.Visible != MsoTriState.msoFalse)
                            {
                                PPUtility.ShapeInfo shapeInfo = new PPUtility.ShapeInfo(slide, objShape1, objShape1, null, this.lstImages, -1);

                                // Shapes that ShapeInfo already tags as Figure or Formula are kept
                                // unless they are WordArt. Other shapes are kept only if
                                // PPUtility.IsImage accepts them, and then they are tagged by
                                // CheckImageType.
                                if (shapeInfo.PDFTag == "Figure" || shapeInfo.PDFTag == "Formula")
                                {
                                    if (PPUtility.GetWordArt(objShape1) == null)
                                        this.shapes.Add(shapeInfo);
                                }
                               else if (PPUtility.IsImage(objShape1))
                                {
                                    this.shapes.Add(shapeInfo);
                                    CheckImageType(shapeInfo);
                                }
                                ++num1;
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    ErrorLogger.LogException(ex);
                    int num = (int)TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                    _wpfPPAltTextInfo.mlAltText.Focus();
                }

                // Forces the "show all" filter on every load. If this changes the radio button,
                // its handler may reload the list as well. The explicit reload below then runs
                // with the flag set.
                _wpfPPAltTextInfo.optShowAll.IsChecked = true;
                this._updatingImageListView = true;
                this.LoadImagesToList();
                this._updatingImageListView = false;

                // An empty list shows the base "no images" message instead of the editor.
                if (this.lstImages.Items.Count == 0)
                    base.ShowMessage(ResourceManager.GetString("MSG_NO_IMAGES_FOUND"));
                else
                    base.HideMessage();
                base.SelectCurrentTask();
            }
            finally
            {
                Globals.StatusEvent.Invoke(-1f, -1, null);
                Globals.BusyEvent.Invoke(false);
            }
        }

        /// <summary>
        /// Sets PDFTag from the flags, with artifact taking precedence over formula. For example,
        /// Artifact false and IsFormula true gives "Formula".
        /// </summary>
        private void CheckImageType(object item)
        {
            try
            {
                PPUtility.ITaggableObject obj = item as PPUtility.ITaggableObject;
                obj.PDFTag = obj.Artifact ? "[Artifact]" : obj.IsFormula ? "Formula" : "Figure";
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                int num = (int)TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                _wpfPPAltTextInfo.mlAltText.Focus();
            }
        }

        /// <summary>
        /// Makes the editor visible first, so it shows even during a bulk reload, and then returns
        /// if the flag is set. Otherwise it selects the shape in the presentation and copies the
        /// item's flags and texts into the editor.
        /// </summary>
        public void lstImages_SelectedValueChanged(object sender, EventArgs e)
        {
            PPUtility.ITaggableObject taggableObject = null;
            try
            {
                _wpfPPAltTextInfo.lblAltText.Visibility = System.Windows.Visibility.Visible;
                _wpfPPAltTextInfo.lblActualText.Visibility = System.Windows.Visibility.Visible;
                _wpfPPAltTextInfo.mlAltText.Visibility = System.Windows.Visibility.Visible;
                _wpfPPAltTextInfo.mlActualText.Visibility = System.Windows.Visibility.Visible;
                _wpfPPAltTextInfo.ChkArtifact.Visibility = System.Windows.Visibility.Visible;
                this.chkInline.Visible = true;

                if (this._updatingImageListView)
                    return;
                taggableObject = this.lstImages.SelectedItem as PPUtility.ITaggableObject;

                if (taggableObject == null)
                    return;
                taggableObject.Select();
                _wpfPPAltTextInfo.ChkArtifact.IsChecked = taggableObject.Artifact;
                // The formula box is forced off and disabled for artifacts, since artifact and
                // formula are exclusive in the PDFTag logic.
                _wpfPPAltTextInfo.chkIsFormula.IsChecked = taggableObject.IsFormula && !taggableObject.Artifact;
                _wpfPPAltTextInfo.chkIsFormula.IsEnabled = !taggableObject.Artifact;
                if (taggableObject.Artifact)
                {
                    // The flag is not set here, so clearing the boxes runs the TextChanged
                    // handlers. With both boxes empty they mark the item as an artifact with empty
                    // alt text, which matches its state.
                    _wpfPPAltTextInfo.mlAltText.Text = "";
                    _wpfPPAltTextInfo.mlActualText.Text = "";
                }
                else
                {
                    // ActualText is set first. The TextChanged handlers return early while the
                    // flag is set, so showing the item does not change it.
                    this._updatingImageListView = true;
                    _wpfPPAltTextInfo.mlActualText.Text = taggableObject.ActualText ?? "";
                    _wpfPPAltTextInfo.mlAltText.Text = taggableObject.AlternativeText ?? "";
                    this._updatingImageListView = false;
                }
                this.chkInline.Checked = taggableObject.Inline;
                // Keeps the base class's current task number in step with the selected row.
                this.CurrentTaskNo = this.lstImages.SelectedIndex;
            }
            catch(Exception ex)
            {
                ErrorLogger.LogException(ex);
                this.LoadData();
            }
            finally
            {
                // Focus returns to the list only for a user-driven selection. When the text
                // handlers reselect a row under the flag, focus stays in the text box being typed
                // in.
                if (!this._updatingImageListView)
                    this.lstImages.Focus();
            }
        }

        /// <summary>
        /// Both radio buttons reload the list on Checked and on Unchecked, so one switch between
        /// them can rebuild the list twice.
        /// </summary>
        public void optShowAll_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                this.LoadImagesToList();
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                int num = (int)TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);                
            }
        }

        public void optShowInvalid_CheckedChanged(object sender, RoutedEventArgs e)
        {
            try
            {
                this.LoadImagesToList();
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                int num = (int)TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                _wpfPPAltTextInfo.mlAltText.Focus();                
            }
        }

        /// <summary>
        /// Return moves to the next item through NextTask, which first validates the current one.
        /// </summary>
        public void mlAltText_MuliLnaguageKeyPressed(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                if (e.Key == Key.Return)
                    this.NextTask();
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                int num = (int)TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                _wpfPPAltTextInfo.mlAltText.Focus();                
            }
        }

        /// <summary>
        /// Writes the edited alt text back to the selected item, unless there is no selection or
        /// the change came from code.
        /// </summary>
        public void mlAltText_MuliLnaguageTextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.lstImages.SelectedItem == null || this._updatingImageListView)
                return;

            try
            {
                PPUtility.ITaggableObject taggableObject = this.lstImages.SelectedItem as PPUtility.ITaggableObject;

                taggableObject.Validated = false;
                if (taggableObject.Validated && !taggableObject.AlternativeText.Equals(_wpfPPAltTextInfo.mlAltText.Text.Trim(), StringComparison.InvariantCultureIgnoreCase))
                    taggableObject.Validated = false;
                // When both boxes are empty or hold the literal "{missing}", the item becomes an
                // artifact. Changing the check box raises ChkArtifact_CheckedChanged, so
                // UpdateImageType runs before the write-back below. For example, deleting the last
                // character of the alt text while the actual text is empty checks the box and
                // clears both of the item's texts.
                _wpfPPAltTextInfo.ChkArtifact.IsChecked = (_wpfPPAltTextInfo.mlAltText.Text == "" || _wpfPPAltTextInfo.mlAltText.Text == "{missing}") && (_wpfPPAltTextInfo.mlActualText.Text == "" || _wpfPPAltTextInfo.mlActualText.Text == "{missing}");
                if (!_wpfPPAltTextInfo.ChkArtifact.IsChecked.Value)
                {
                    taggableObject.AlternativeText = _wpfPPAltTextInfo.mlAltText.Text;
                    taggableObject.Artifact = false;
                }
                else
                {
                    taggableObject.AlternativeText = "";
                    taggableObject.Artifact = true;
                }

                // ListBox does not watch its items, so the row is removed and inserted again at
                // the same index to redraw its text from the changed item. The flag keeps the
                // selection events this raises from reloading the editor.
                try
                {
                    this._updatingImageListView = true;
                    int selectedIndex = this.lstImages.SelectedIndex;
                    this.lstImages.Items.RemoveAt(selectedIndex);
                    this.lstImages.Items.Insert(selectedIndex, taggableObject);
                    this.lstImages.SetSelected(selectedIndex, true);
                   }
                catch(Exception ex)
                {
                    ErrorLogger.LogException(ex);
                    int num = (int)TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                    _wpfPPAltTextInfo.mlAltText.Focus();                    
                }
                finally
                {
                    this._updatingImageListView = false;
                }
            }
            catch (Exception ex)
            {
                // Any other failure rebuilds the list from the presentation before the error is
                // reported.
                ErrorLogger.LogException(ex);
                this.LoadData();
                int num = (int)TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                _wpfPPAltTextInfo.mlAltText.Focus();
            }
            finally
            {
                this._updatingImageListView = false;
            }
        }

        /// <summary>
        /// Copies the check box state to the selected item. With no selection, the null dereference
        /// is caught, logged and reported as a minor error.
        /// </summary>
        public void chkInline_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                (this.lstImages.SelectedItem as PPUtility.ITaggableObject).Inline = this.chkInline.Checked;
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                int num = (int)TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                _wpfPPAltTextInfo.mlAltText.Focus();
            }
        }

        /// <summary>
        /// Applies the formula flag to every selected row. PDFTag is retagged only for rows that
        /// are not artifacts, so an artifact keeps "[Artifact]".
        /// </summary>
        public void chkIsFormula_CheckedChanged(object sender, RoutedEventArgs e)
        {
            if (this.lstImages.SelectedItems.Count <= 0)
                return;
            try
            {
                // The selected rows are snapshotted into an array before the loop.
                object[] items = new object[this.lstImages.SelectedItems.Count];            
                lstImages.SelectedItems.CopyTo(items, 0);
                foreach (object obj in items)
                {
                    PPUtility.ITaggableObject taggableObject = obj as PPUtility.ITaggableObject;
                    taggableObject.IsFormula = _wpfPPAltTextInfo.chkIsFormula.IsChecked.Value;
                    if(!taggableObject.Artifact)
                        taggableObject.PDFTag = taggableObject.IsFormula ? "Formula" : "Figure";
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                int num = (int)TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                _wpfPPAltTextInfo.mlAltText.Focus();
            }
            finally
            {
                _wpfPPAltTextInfo.chkIsFormula.Focus();
            }
        }

        /// <summary>
        /// Registers the browse mode and warning pattern settings. Their internal names,
        /// "BrowseMode" and "WarnForAltText", are the keys that GetSettingValue and SetSettingValue
        /// look up in AltTextSettings.
        /// </summary>
        public override void LoadSetting()
        {
            this.Settings.Properties.Add(new PropertySpec(ResourceManager.GetString("SETTING_BROWSE_MODE"),
          "BrowseMode", typeof(VerifierBrowseMode), ResourceManager.GetString("SETTING_CAT_NAV"), ResourceManager.GetString("SETTING_BROWS_MODE_DESC"), !Globals.IsProfessional));
            this.Settings.Properties.Add(new PropertySpec(ResourceManager.GetString("SETTING_WARN_FOR_ALTTEXT"), "WarnForAltText", "System.String", ResourceManager.GetString("SETTING_CAT_VAL"), ResourceManager.GetString("SETTING_WARN_FOR_ALTTEXT_DESC"), !Globals.IsProfessional));
        }

        /// <summary>
        /// Reads the value by the property's internal name, so each registered spec must match a
        /// settings key.
        /// </summary>
        protected override void GetSettingValue(object sender, PropertySpecEventArgs e)
        {
            e.Value = AltTextSettings.Default[e.Property.InternalName];
        }

        /// <summary>
        /// The new value is stored before the checks, but a bad warning pattern returns before
        /// Save, so it lasts only in memory. For example, "photo***(open" fails on "(open", which
        /// shows an error and skips the save.
        /// </summary>
        protected override void SetSettingValue(object sender, PropertySpecEventArgs e)
        {
            AltTextSettings.Default[e.Property.InternalName] = e.Value;
            if (e.Property.InternalName == "WarnForAltText" && e.Value != null)
            {
                string str1 = e.Value.ToString();
                if (!str1.Equals(""))
                {
                    string[] separator = new string[1] { "***" };
                    string[] strArray = str1.Split(separator, StringSplitOptions.RemoveEmptyEntries);
                    foreach (string str2 in strArray)
                    {
                        if (str2 == null || str2 == "")
                        {
                            int num = (int)TopMostMessageBoxEx.Show("Invalid regular expression.", ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                            return;
                        }
                        try
                        {
                            // Matching against a fixed sample string is only a way to make the
                            // Regex constructor parse the pattern. Invalid syntax throws an
                            // ArgumentException, which lands in the catch.
                            Regex.Match("anyvalue", str2);
                        }
                        catch
                        {
                            int num = (int)TopMostMessageBoxEx.Show("Invalid regular expression: " + str2, ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                            return;
                        }
                    }
                }
            }
          AltTextSettings.Default.Save();
        }

        /// <summary>
        /// Skips validation while the base class is resetting. Otherwise it runs ValidateAll, which
        /// can show message boxes and select rows as a side effect.
        /// </summary>
        public override bool CanDeactivate
        {
            get
            {
                if (!this.Resetting)
                    return this.ValidateAll();
                return true;
            }
        }

        /// <summary>
        /// Returns true while the user stays on a failing item, and false only when the last row is
        /// already selected. For example, with three rows and index 2 selected it returns false,
        /// and with index 0 it moves to index 1.
        /// </summary>
        public override bool NextTask()
        {
            // A failed validation returns true without moving, so the caller treats the step as
            // handled and the user stays on the item.
            if (this.lstImages.SelectedIndex >= 0 && !this.ValidateItem(lstImages.SelectedItem as PPUtility.ITaggableObject))
                return true;
            if (this.lstImages.SelectedIndex == this.lstImages.Items.Count - 1)
                return false;
            ++this.lstImages.SelectedIndex;
            _wpfPPAltTextInfo.mlAltText.Focus();
            return true;
        }

        /// <summary>
        /// Returns false at the first row or when nothing is selected (index 0 or -1). Otherwise it
        /// moves up one row and focuses the alt text box.
        /// </summary>
        public override bool PreviousTask()
        {
            if (this.lstImages.SelectedIndex <= 0)
                return false;
            --this.lstImages.SelectedIndex;
            _wpfPPAltTextInfo.mlAltText.Focus();
            return true;
        }

        /// <summary>
        /// A browse mode of Never or Always decides the result before the selection is touched.
        /// Otherwise the first row is selected and the result reports whether any rows exist.
        /// </summary>
        public override bool Activate(bool reloadData)
        {
            this.Visible = true;
            if (reloadData)
                this.LoadData();
            if (this.BrowseMode == VerifierBrowseMode.Never)
                return false;
            if (this.BrowseMode == VerifierBrowseMode.Always)
                return true;
            if (this.lstImages.Items.Count > 0)
            {
                this.lstImages.ClearSelected();
                this.lstImages.SelectedItem = this.lstImages.Items[0];
            }
            return this.lstImages.Items.Count > 0;
        }

        /// <summary>
        /// Hides the form only after every listed row validates, or when the base class is
        /// resetting.
        /// </summary>
        public override bool Deactivate()
        {
            if (!this.Resetting && !this.ValidateAll())
                return false;
            this.Visible = false;
            return true;
        }

        /// <summary>
        /// The setter saves the setting at once, so a change persists without a separate save.
        /// </summary>
        public override VerifierBrowseMode BrowseMode
        {
            get
            {
                return AltTextSettings.Default.BrowseMode;
            }
            set
            {
                AltTextSettings.Default.BrowseMode = value;
                AltTextSettings.Default.Save();
            }
        }

        /// <summary>
        /// Always and Never override the scan. Otherwise it returns true at the first visible shape
        /// that is tagged Figure or Formula and is not WordArt, has a preset shape style, or is a
        /// picture. The style test is not used by LoadData, so this check can pass when the list is
        /// empty.
        /// </summary>
        public override bool IsApplicable
        {
            get
            {
                if (PowerPointConverter.PPWin == null)
                    return false;
                if (this.BrowseMode == VerifierBrowseMode.Always)
                    return true;
                if (this.BrowseMode == VerifierBrowseMode.Never)
                    return false;
                try
                {
                    int count = PowerPointConverter.PPWin.Presentation.Slides.Count;

                    for (int index = 1; index <= count; ++index)
                    {
                        Slide slide = null;
                        slide = PowerPointConverter.PPWin.Presentation.Slides[index];
                        int num = slide.Shapes.Count;

                        for (int index1 = 1; index1 <= num; ++index1)
                        {
                            Shape objShape1 = slide.Shapes[index1];

                            if (objShape1.Visible != MsoTriState.msoFalse)
                            {
                                PPUtility.ShapeInfo shapeInfo = new PPUtility.ShapeInfo(slide, objShape1, objShape1, null, this.lstImages, -1);

                                if (PPUtility.GetWordArt(objShape1) == null && (shapeInfo.PDFTag == "Figure" || shapeInfo.PDFTag == "Formula"))
                                    return true;

                                if (objShape1.ShapeStyle != MsoShapeStyleIndex.msoShapeStyleMixed && objShape1.ShapeStyle != MsoShapeStyleIndex.msoShapeStyleNotAPreset)
                                    return true;

                                if (PPUtility.IsImage(objShape1))
                                    return true;
                            }
                        }
                    }
                }
                catch(Exception ex)
                {
                    ErrorLogger.LogException(ex);
                    int num = (int)TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                }

                return false;
            }
        }

        /// <summary>
        /// The selected rows are snapshotted first, because UpdateImageType removes and reinserts
        /// rows, which changes SelectedItems during the loop.
        /// </summary>
        public void ChkArtifact_CheckedChanged(object sender, RoutedEventArgs e)
        {
            if (this.lstImages.SelectedItems.Count > 0)
            {
                object[] items = new object[this.lstImages.SelectedItems.Count];
                this.lstImages.SelectedItems.CopyTo(items, 0);

                foreach (object obj in items)
                    this.UpdateImageType(obj);
            }
        }

        /// <summary>
        /// Copies the artifact check box to the item and enables the formula box only for
        /// non-artifacts. When marked as an artifact, the item loses its formula flag and both
        /// texts, and its row is redrawn. The tag is recomputed in every case.
        /// </summary>
        private void UpdateImageType(object item)
        {
            PPUtility.ITaggableObject taggableObject = null;

            try
            {
                taggableObject = item as PPUtility.ITaggableObject;
                taggableObject.Artifact = _wpfPPAltTextInfo.ChkArtifact.IsChecked.Value;
                _wpfPPAltTextInfo.chkIsFormula.IsEnabled = !_wpfPPAltTextInfo.ChkArtifact.IsChecked.Value;
                if (_wpfPPAltTextInfo.ChkArtifact.IsChecked.Value)
                {
                    // Unchecking the formula box raises chkIsFormula_CheckedChanged, which clears
                    // IsFormula on the selected rows. The tag computed below then gives
                    // "[Artifact]".
                    _wpfPPAltTextInfo.chkIsFormula.IsChecked = false;
                    // Clearing the boxes with the flag off runs the TextChanged handlers, which
                    // see both boxes empty and keep the item as an artifact.
                    _wpfPPAltTextInfo.mlAltText.Text = "";
                    _wpfPPAltTextInfo.mlActualText.Text = "";
                    taggableObject.AlternativeText = "";
                    taggableObject.ActualText = "";
                    try
                    {
                        this._updatingImageListView = true;
                        // The row is located by item, not by the selection, because this runs for
                        // each item in a multi-row selection.
                        int selectedIndex = this.lstImages.Items.IndexOf(taggableObject);
                        this.lstImages.Items.RemoveAt(selectedIndex);
                        this.lstImages.Items.Insert(selectedIndex, taggableObject);
                        this.lstImages.SetSelected(selectedIndex, true);
                    }
                    catch (System.Exception ex)
                    {
                        ErrorLogger.LogException(ex);
                        int num = (int)TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                        _wpfPPAltTextInfo.mlAltText.Focus();
                    }
                    finally
                    {
                        this._updatingImageListView = false;
                    }
                }
                taggableObject.PDFTag = taggableObject.Artifact ? "[Artifact]" : taggableObject.IsFormula ? "Formula" : "Figure";
            }
            catch(Exception ex)
            {
                ErrorLogger.LogException(ex);
                int num = (int)TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                _wpfPPAltTextInfo.mlAltText.Focus();
            }
        }
        /// <summary>
        /// Tab without Shift moves focus to the "show all" button. Shift+Tab is left to the default
        /// handling.
        /// </summary>
        private void optShowInvalid_PreviewKeyDown(object sender, PreviewKeyDownEventArgs e)
        {
            if (e.KeyCode != Keys.Tab || e.Modifiers == Keys.Shift)
                return;
            _wpfPPAltTextInfo.optShowAll.Focus();
        }

        private void mlActualText_MuliLnaguageKeyPressed(object sender, System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                if (e.Key == System.Windows.Input.Key.Return)
                    this.NextTask();
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                int num = (int)TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                _wpfPPAltTextInfo.mlActualText.Focus();
            }
        }

        /// <summary>
        /// Mirrors the alt text handler for the actual text, using the same artifact rule, but it
        /// does not redraw the list row.
        /// </summary>
        private void mlActualText_MuliLnaguageTextChanged(object sender, TextChangedEventArgs e)
        {
            if (this.lstImages.SelectedItem == null || this._updatingImageListView)
                return;
            try
            {
                PPUtility.ITaggableObject taggableObject = this.lstImages.SelectedItem as PPUtility.ITaggableObject;
                taggableObject.Validated = false;
                if (taggableObject.Validated && !taggableObject.ActualText.Equals(_wpfPPAltTextInfo.mlActualText.Text.Trim(), StringComparison.InvariantCultureIgnoreCase))
                    taggableObject.Validated = false;
                _wpfPPAltTextInfo.ChkArtifact.IsChecked = (_wpfPPAltTextInfo.mlAltText.Text == "" || _wpfPPAltTextInfo.mlAltText.Text == "{missing}") && (_wpfPPAltTextInfo.mlActualText.Text == "" || _wpfPPAltTextInfo.mlActualText.Text == "{missing}");
                if (!_wpfPPAltTextInfo.ChkArtifact.IsChecked.Value)
                {
                    taggableObject.ActualText = _wpfPPAltTextInfo.mlActualText.Text;
                    taggableObject.Artifact = false;
                }
                else
                {
                    taggableObject.ActualText = "";
                    taggableObject.Artifact = true;
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
                this.LoadData();
                int num = (int)TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Hand, MessageBoxDefaultButton.Button1);
                _wpfPPAltTextInfo.mlActualText.Focus();
            }
        }

        /// <summary>
        /// Acts only when ScreenReaderMode is No, nothing is selected and the list has rows. It
        /// then selects the first row and swallows the key.
        /// </summary>
        private void lstImages_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (Utilities.ScreenReaderMode != PropertiesForm.enYesNo.No || this.lstImages.SelectedIndex >= 0 || lstImages.Items.Count <= 0)
                return;
            lstImages.Focus();
            lstImages.SelectedIndex = 0;
            e.Handled = true;
        }

        /// <summary>
        /// Ctrl+Shift+F toggles the formula box when it is enabled, and Ctrl+Shift+N toggles the
        /// artifact box. Each toggle raises that box's handler for the selected rows. Every key
        /// that reaches this handler then refocuses the list and is marked handled.
        /// </summary>
        private void frmPPAltTextInfo_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.Shift && e.Control && (e.KeyCode == Keys.F && _wpfPPAltTextInfo.chkIsFormula.IsEnabled))
                _wpfPPAltTextInfo.chkIsFormula.IsChecked = !_wpfPPAltTextInfo.chkIsFormula.IsChecked;
            if (e.Shift && e.Control && e.KeyCode == Keys.N)
                _wpfPPAltTextInfo.ChkArtifact.IsChecked = !_wpfPPAltTextInfo.ChkArtifact.IsChecked;
            this.lstImages.Focus();
            e.Handled = true;
        }

        /// <summary>
        /// Builds a one-column table with the image list in a 40 percent top row and the WPF
        /// editor, hosted through ElementHost, in the 60 percent bottom row. It wires the list,
        /// inline check box and form key handlers.
        /// </summary>
        private void InitializeComponent()
        {
            this.lstImages = new System.Windows.Forms.ListBox();
            this.tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this._elementHost = new System.Windows.Forms.Integration.ElementHost();
            this._wpfPPAltTextInfo = new GarsaNex.PAW.Common.wpfAltText();
            this.chkInline = new System.Windows.Forms.CheckBox();
            this.tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // lstImages
            // 
            this.lstImages.AccessibleDescription = "";
            this.lstImages.AccessibleName = "List of images in document";
            this.lstImages.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.lstImages.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lstImages.FormattingEnabled = true;
            this.lstImages.HorizontalScrollbar = true;
            this.lstImages.Location = new System.Drawing.Point(3, 3);
            this.lstImages.Name = "lstImages";
            this.lstImages.Size = new System.Drawing.Size(377, 202);
            this.lstImages.TabIndex = 0;
            this.lstImages.SelectedValueChanged += new System.EventHandler(this.lstImages_SelectedValueChanged);
            this.lstImages.KeyDown += new System.Windows.Forms.KeyEventHandler(this.lstImages_KeyDown);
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
            this.tableLayoutPanel.RowCount = 2;
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 40F));
            this.tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 60F));
            this.tableLayoutPanel.Size = new System.Drawing.Size(383, 522);
            this.tableLayoutPanel.TabIndex = 2;
            // 
            // _elementHost
            // 
            this._elementHost.Dock = System.Windows.Forms.DockStyle.Fill;
            this._elementHost.Location = new System.Drawing.Point(3, 211);
            this._elementHost.Name = "_elementHost";
            this._elementHost.Size = new System.Drawing.Size(377, 308);
            this._elementHost.TabIndex = 1;
            this._elementHost.Child = this._wpfPPAltTextInfo;
            // 
            // chkInline
            // 
            this.chkInline.AccessibleDescription = "Identify the selected image as an inline image";
            this.chkInline.AccessibleName = "";
            this.chkInline.AutoSize = true;
            this.chkInline.Dock = System.Windows.Forms.DockStyle.Fill;
            this.chkInline.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.chkInline.Location = new System.Drawing.Point(3, 481);
            this.chkInline.Name = "chkInline";
            this.chkInline.Size = new System.Drawing.Size(377, 16);
            this.chkInline.TabIndex = 4;
            this.chkInline.Text = "Embed as an inline image";
            this.chkInline.UseVisualStyleBackColor = true;
            this.chkInline.Visible = false;
            this.chkInline.CheckedChanged += new System.EventHandler(this.chkInline_CheckedChanged);
            // 
            // frmPPAltTextInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.ClientSize = new System.Drawing.Size(383, 522);
            this.Controls.Add(this.tableLayoutPanel);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "frmPPAltTextInfo";
            this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmPPAltTextInfo_KeyDown);
            this.tableLayoutPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
