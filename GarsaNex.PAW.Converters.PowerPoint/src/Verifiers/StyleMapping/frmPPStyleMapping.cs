/*
 * A verifier page for assigning a PDF tag and a bookmark flag to each visible shape of the open
 * PowerPoint presentation, one slide at a time. LoadData puts a node in the tree for each slide
 * that has shapes. Selecting a node makes trePresentation_AfterSelect build ShapeInfo items for
 * that slide's visible shapes, give them default tags through SetShapeDefault, and list them.
 * Selecting a list item copies its tag and bookmark state into the hosted WPF combo and checkbox,
 * and edits to those controls are written back to the selected item. Deactivate and CanDeactivate
 * call ValidateAll, which blocks leaving the page while a listed item has no tag, unless Resetting
 * is set.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Windows;
using System.Windows.Controls;
using GarsaNex.PAW.Common;
using Microsoft.Office.Interop;
using GarsaNex.PAW.Converters.PowerPoint.Verifiers.StyleMapping.Properties;

namespace GarsaNex.PAW.Converters.PowerPoint.Verifiers.StyleMapping
{
    using PowerPoint = Microsoft.Office.Interop.PowerPoint;
    [Plugin(PluginType.Verifier)]
    public partial class frmPPStyleMapping : VerifierBase
    {
        /// <summary>
        /// True only while lstImages_SelectedIndexChanged is filling the WPF controls from the
        /// selected item, so the combo and checkbox handlers return early instead of writing those
        /// programmatic values back into the item.
        /// </summary>
        private bool internalPDFSet = false;

        /// <summary>
        /// Arms the lost-focus check in cmbPDFTag_Validating. It is set after a list selection or
        /// typed input, and cleared when a slide is loaded or after the error is shown, so the
        /// message appears at most once per arming.
        /// </summary>
        bool errorFlag = false;

        public frmPPStyleMapping()
        {
            base.InitializeComponent();
            this.InitializeComponent();
            // These handlers reach into _wpfPPStylesMapping, which this.InitializeComponent
            // creates, so they must be attached after that call.
            this._wpfPPStylesMapping.cmbPDFTag.SelectionChanged += new SelectionChangedEventHandler(cmbPDFTag_SelectionChanged);
            this._wpfPPStylesMapping.cmbPDFTag.LostFocus += new RoutedEventHandler(cmbPDFTag_Validating);
            this._wpfPPStylesMapping.cmbPDFTag.PreviewTextInput += new System.Windows.Input.TextCompositionEventHandler(cmbPDFTag_PreviewTextInput);

            // Checked and Unchecked share one handler, which reads IsChecked, so both directions
            // are stored.
            this._wpfPPStylesMapping.cbCreateBookmark.Checked += new RoutedEventHandler(cbCreateBookmark_Checked);
            this._wpfPPStylesMapping.cbCreateBookmark.Unchecked += new RoutedEventHandler(cbCreateBookmark_Checked);
        }

        void cmbPDFTag_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            errorFlag = true;
        }

        void cbCreateBookmark_Checked(object sender, RoutedEventArgs e)
        {
            // The IsEnabled test keeps the forced uncheck of a disabled checkbox (the Form case)
            // from being recorded as the user's choice.
            if (internalPDFSet || !_wpfPPStylesMapping.cbCreateBookmark.IsEnabled)
                return;

            // IsBookMarkSet records that the user chose explicitly, so SetShapeDefault no longer
            // turns the bookmark on for heading tags.
            if (lstImages.SelectedItem == null)
                return;

            (lstImages.SelectedItem as PPUtility.ShapeInfo).IsBookMarkSet = true;
            (lstImages.SelectedItem as PPUtility.ShapeInfo).IsBookMark = _wpfPPStylesMapping.cbCreateBookmark.IsChecked.Value;
        }

        void cmbPDFTag_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // This runs before the early returns, so moving away from Form always re-enables the
            // checkbox; the Form branch below disables it again.
            _wpfPPStylesMapping.cbCreateBookmark.IsEnabled = true;
            if (internalPDFSet)
                return;

            if (lstImages.SelectedItem == null)
                return;

            if ((lstImages.SelectedItem is PPUtility.ITaggableObject) == false)
                return;

            // The item's Artifact flag is derived from the stored tag below and is true only for
            // "[Artifact]".
            if (_wpfPPStylesMapping.cmbPDFTag.SelectedItem == null)
                return;

            string strPDFTag = ((ComboBoxItem)(_wpfPPStylesMapping.cmbPDFTag.SelectedItem)).Content.ToString();

            // The combo shows "Autodetect" for the stored tag "P"; lstImages_SelectedIndexChanged
            // maps it the other way.
            if (strPDFTag == "Autodetect")
                strPDFTag = "P";

            // IsEnabled is cleared before IsChecked, so the Unchecked event this raises returns
            // early in cbCreateBookmark_Checked, and the item's IsBookMark value is left
            // untouched.
            if (strPDFTag == "Form")
            {
                _wpfPPStylesMapping.cbCreateBookmark.IsEnabled = false;
                _wpfPPStylesMapping.cbCreateBookmark.IsChecked = false;
            }

            (lstImages.SelectedItem as PPUtility.ITaggableObject).PDFTag = strPDFTag;
            (lstImages.SelectedItem as PPUtility.ITaggableObject).Artifact = ((lstImages.SelectedItem as PPUtility.ITaggableObject).PDFTag == "[Artifact]");

        }

        public override bool CanAffectOtherVerifier
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// A null or empty tag counts as missing. The item is reselected through the ListIndex
        /// stored by trePresentation_AfterSelect, and its shape is selected in PowerPoint between
        /// SaveFocus and RestoreFocus. The error is then shown and focus is moved to the combo.
        /// </summary>
        bool ValidateItem(PPUtility.ITaggableObject fi)
        {
            if (fi.PDFTag == null || fi.PDFTag == "")
            {
                lstImages.SelectedIndex = fi.ListIndex;
                SaveFocus();
                fi.Select();
                RestoreFocus();
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_INVALID_TAG_NAME"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                _wpfPPStylesMapping.cmbPDFTag.Focus();
                return false;
            }

            return true;

        }

        /// <summary>
        /// Only the items currently in lstImages, which are the shapes of the selected slide, are
        /// checked. Non-taggable items are skipped, and the scan stops at the first failure, so at
        /// most one message is shown.
        /// </summary>
        bool ValidateAll()
        {
            for (int i = 0; i < lstImages.Items.Count; i++)
            {
                if (lstImages.Items[i] is PPUtility.ITaggableObject)
                {
                    if (ValidateItem(lstImages.Items[i] as PPUtility.ITaggableObject) == false)
                    {
                        return false;
                    }
                }
            }
            return true;

        }

        /// <summary>
        /// The inner catch logs the error and reports it, so SelectCurrentTask still runs; the
        /// finally block clears the status and busy indicators even if that call throws.
        /// </summary>
        public override void LoadData()
        {
            try
            {
                Globals.BusyEvent(true);

                try
                {
                    trePresentation.Nodes.Clear();

                    lstImages.Items.Clear();

                    // The PowerPoint Slides collection is 1-based, so the loop runs from 1 to
                    // slidecount inclusive: with 3 slides, i takes the values 1, 2 and 3.
                    int slidecount = PowerPointConverter.PPWin.Presentation.Slides.Count;

                    int i = 1;
                    while (i <= slidecount)
                    {
                        PowerPoint.Slide slide = null;
                        Globals.StatusEvent(i, slidecount, ResourceManager.GetString("MSG_LOADING_DATA"));

                        slide = PowerPointConverter.PPWin.Presentation.Slides[i];

                        // Slides with no shapes get no node, so the navigation methods never land
                        // on them.
                        if (slide != null && slide.Shapes != null && slide.Shapes.Count > 0)
                        {
                            TreeNode tn = trePresentation.Nodes.Add("Slide " + slide.SlideIndex.ToString());
                            tn.Tag = slide;
                            // Each assignment fires trePresentation_AfterSelect, which rebuilds
                            // lstImages for that slide.
                            trePresentation.SelectedNode = tn;
                        }

                        i++;
                    }

                    if (trePresentation.Nodes.Count > 0)
                    {
                        // Reselecting the first node leaves the list showing the first listed
                        // slide's shapes.
                        trePresentation.SelectedNode = trePresentation.Nodes[0];
                        HideMessage();
                    }
                    else
                    {
                        ShowMessage("Not applicable, no objects detected in this document.");
                    }
                }
                catch (Exception ex)
                {
                    ErrorLogger.LogException(ex);
                    TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }

                this.SelectCurrentTask();
            }
            finally
            {
                Globals.StatusEvent(-1, -1, null);
                Globals.BusyEvent(false);
            }
        }

        public override void LoadSetting()
        {
            // Only BrowseMode is registered. Its InternalName, "BrowseMode", is the key that
            // GetSettingValue and SetSettingValue use to index Settings.Default.
            Settings.Properties.Add(new PropertySpec(ResourceManager.GetString("SETTING_BROWSE_MODE"), "BrowseMode", typeof(VerifierBrowseMode), ResourceManager.GetString("SETTING_CAT_NAV"), ResourceManager.GetString("SETTING_BROWS_MODE_DESC"), !Globals.IsProfessional));
        }

        protected override void GetSettingValue(object sender, PropertySpecEventArgs e)
        {
            // InternalName must match a property defined on the StyleMapping Settings class.
            e.Value = GarsaNex.PAW.Converters.PowerPoint.Verifiers.StyleMapping.Properties.Settings.Default[e.Property.InternalName];
        }

        protected override void SetSettingValue(object sender, PropertySpecEventArgs e)
        {
            GarsaNex.PAW.Converters.PowerPoint.Verifiers.StyleMapping.Properties.Settings.Default[e.Property.InternalName] = e.Value;
            // Saved on every change, so the value persists without a separate save step.
            GarsaNex.PAW.Converters.PowerPoint.Verifiers.StyleMapping.Properties.Settings.Default.Save();
        }

        public override bool CanDeactivate
        {
            get
            {
                VerifierParent.UpdateApplicable((TreeNodeCollection)null);
                // Reading this property can show the invalid-tag message and change the list
                // selection through ValidateItem.
                return Resetting || ValidateAll();
            }
        }

        /// <summary>
        /// Example: with 3 items and SelectedIndex 2, the index equals Count - 1, so the method
        /// moves on to the next slide. If nothing is selected (-1) in a 3-item list, item 0 is
        /// selected instead. Each SelectedNode assignment reloads lstImages, and the loop stops at
        /// the first later slide that lists any shape. The method returns false at the last slide,
        /// or when no later slide yields items.
        /// </summary>
        public override bool NextTask()
        {
            if (lstImages.SelectedIndex != lstImages.Items.Count - 1)
            {
                lstImages.SelectedIndex = lstImages.SelectedIndex + 1;
            }
            else
            {
                if (trePresentation.SelectedNode.NextNode == null)
                    return false;

                {
                    while (trePresentation.SelectedNode.NextNode != null)
                    {
                        trePresentation.SelectedNode = trePresentation.SelectedNode.NextNode;
                        if (lstImages.Items.Count > 0)
                            break;
                    }

                    if (lstImages.Items.Count == 0)
                        return false;

                    lstImages.SelectedIndex = 0;
                }
            }

            lstImages.Focus();

            return true;
        }

        public override bool PreviousTask()
        {
            if (lstImages.SelectedIndex > 0)
            {
                lstImages.SelectedIndex = lstImages.SelectedIndex - 1;
            }
            else
            {
                // This branch is reached at index 0 or when nothing is selected (-1). It walks
                // back to the first earlier slide with items and selects that slide's last item.
                if (trePresentation.SelectedNode.PrevNode == null)
                    return false;

                {
                    while (trePresentation.SelectedNode.PrevNode != null)
                    {
                        trePresentation.SelectedNode = trePresentation.SelectedNode.PrevNode;
                        if (lstImages.Items.Count > 0)
                            break;
                    }
                    if (lstImages.Items.Count == 0)
                        return false;

                    lstImages.SelectedIndex = lstImages.Items.Count - 1;
                }
            }

            lstImages.Focus();

            return true;
        }

        /// <summary>
        /// Only BrowseMode Never makes this return false; every other mode returns true.
        /// </summary>
        public override bool Activate(bool reloadData)
        {
            Visible = true;
            lstData = lstImages;
            if (reloadData)
            {
                this.LoadData();
            }

            if (BrowseMode == VerifierBrowseMode.Never)
            {
                return false;
            }
            else if (BrowseMode == VerifierBrowseMode.Always)
            {
                return true;
            }

            return true;
        }

        public override bool Deactivate()
        {
            // Returning false keeps the page shown, because validation failed and the user was
            // already told why.
            if (Resetting || ValidateAll())
            {
                Visible = false;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Backed by the StyleMapping Settings, whose default is AlwaysStop, and saved on every
        /// set.
        /// </summary>
        public override VerifierBrowseMode BrowseMode
        {
            get
            {
                return GarsaNex.PAW.Converters.PowerPoint.Verifiers.StyleMapping.Properties.Settings.Default.BrowseMode;
            }
            set
            {
                GarsaNex.PAW.Converters.PowerPoint.Verifiers.StyleMapping.Properties.Settings.Default.BrowseMode = value;
                GarsaNex.PAW.Converters.PowerPoint.Verifiers.StyleMapping.Properties.Settings.Default.Save();
            }
        }

        /// <summary>
        /// This function is called to see whether the verifier is applicable returns true if the verifier is applicable.
        /// </summary>
        public override bool IsApplicable
        {
            get
            {
                if (PowerPointConverter.PPWin == null)
                    return false;

                // Always and Never decide without touching the slides. Other modes scan slides
                // from index 1 and return true at the first slide that has a visible shape.
                if (BrowseMode == VerifierBrowseMode.Always)
                    return true;

                if (BrowseMode == VerifierBrowseMode.Never)
                    return false;

                int i = 0;
                try
                {
                    bool foundShape = false;
                    int slideCount = PowerPointConverter.PPWin.Presentation.Slides.Count;

                    for (i = 1; i <= slideCount; i++)
                    {
                        PowerPoint.Slide slide = PowerPointConverter.PPWin.Presentation.Slides[i];
                        if (slide.Shapes.Count > 0)
                        {
                            foreach (PowerPoint.Shape shape in slide.Shapes)
                            {
                                // The test is against msoFalse, so msoTrue and any other tri-state
                                // value count as visible.
                                if (shape.Visible != Microsoft.Office.Core.MsoTriState.msoFalse)
                                {
                                    foundShape = true;
                                    break;
                                }
                            }
                        }

                        // A ShapeInfo is built and given defaults for each visible shape on every
                        // slide scanned, up to and including the first slide that has one.
                        foreach (PowerPoint.Shape shape in slide.Shapes)
                        {
                            if (shape.Visible != Microsoft.Office.Core.MsoTriState.msoFalse)
                            {
                                PPUtility.ShapeInfo si = new PPUtility.ShapeInfo(slide, shape, shape, null, lstImages, -1);
                                SetShapeDefault(slide, si);
                            }
                        }

                        if (foundShape)
                            return true;

                    }
                }
                catch (Exception ex)
                {
                    // Any error during the scan is logged and reported, and the property then
                    // yields false.
                    ErrorLogger.LogException(ex);
                    TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                }

                return false;
            }
        }

        void frmStyleMappingInfo_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// The default tag is assigned only when PDFTag is the empty string, and the first matching
        /// rule wins. On title-layout slides, shapes that are neither title nor subtitle skip the
        /// name checks and fall through to "P". Example: a shape named "Title 1" on another layout,
        /// which is not a form label, form field or image, gets "H2" and then a bookmark.
        /// </summary>
        void SetShapeDefault(PowerPoint.Slide slide, PPUtility.ShapeInfo si)
        {
            if (si.PDFTag == "")
            {
                if (si.shape.Name.StartsWith("Footer Placeholder"))
                {
                    si.PDFTag = "[Artifact]";
                }
                else if (si.shape.Name.StartsWith("Slide Number Placeholder"))
                {
                    si.PDFTag = "[Artifact]";
                }
                else if (si.shape.Name.StartsWith("Date Placeholder"))
                {
                    si.PDFTag = "[Artifact]";
                }
                else if (PPUtility.IsFormLabel(si.shape))
                {
                    si.PDFTag = "P";
                }
                else if (PPUtility.IsFormField(si.shape))
                {
                    si.PDFTag = "Form";
                }
                else if (PPUtility.IsImage(si.shape))
                {
                    si.PDFTag = "Figure";
                }
                else if (slide.Layout == PowerPoint.PpSlideLayout.ppLayoutTitle)
                {
                    if (si.IsTitle)
                    {
                        si.PDFTag = "H1";
                    }
                    else if (si.IsSubTitle)
                    {
                        si.PDFTag = "H2";
                    }
                }
                else if (si.shape.Name.StartsWith("Title"))
                {
                    si.PDFTag = "H2";
                }
                else if (si.shape.Name.StartsWith("Subtitle"))
                {
                    si.PDFTag = "H3";
                }

                if (si.PDFTag == "")
                {
                    si.PDFTag = "P";
                }
            }

            // This only ever sets IsBookMark to true; an explicit user choice (IsBookMarkSet) is
            // never overridden.
            if (si.IsBookMarkSet == false)
            {
                if (si.PDFTag == "H1" || si.PDFTag == "H2" || si.PDFTag == "H3")
                {
                    si.IsBookMark = true;
                }
            }
        }

        private void trePresentation_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // The control that had focus before the rebuild gets it back in finally, for example
            // lstImages during NextTask.
            System.Windows.Forms.Control prefocus = ActiveControl;

            try
            {
                PowerPoint.Slide slide = e.Node.Tag as PowerPoint.Slide;

                lstImages.Items.Clear();
                // Clearing the combo selection fires cmbPDFTag_SelectionChanged. That handler
                // re-enables the checkbox, then returns because the list is already empty.
                _wpfPPStylesMapping.cmbPDFTag.SelectedIndex = -1;

                errorFlag = false;

                // Items are collected first and added to the list in a second pass. An exception
                // skips the rest and leaves whatever was already added.
                System.Collections.Generic.List<PPUtility.ITaggableObject> objects = new System.Collections.Generic.List<PPUtility.ITaggableObject>();

                if (Utilities.ScreenReaderMode == PropertiesForm.enYesNo.Yes)
                    slide.Select();

                foreach (PowerPoint.Shape item in slide.Shapes)
                {
                    if (item.Visible != Microsoft.Office.Core.MsoTriState.msoFalse)
                    {
                        PPUtility.ShapeInfo si = new PPUtility.ShapeInfo(slide, item, item, null, lstImages, -1);
                        SetShapeDefault(slide, si);
                        objects.Add(si);
                    }
                }

                for (int i = 0; i < objects.Count; i++)
                {
                    // Items.Add returns the new index, which is stored as ListIndex so
                    // ValidateItem can reselect the item.
                    objects[i].ListIndex = lstImages.Items.Add(objects[i]);
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                if (prefocus != null)
                    prefocus.Focus();
            }
        }

        private void lstImages_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (lstImages.SelectedItem == null)
                return;

            (lstImages.SelectedItem as PPUtility.ITaggableObject).Select();
            // The shape was just selected in PowerPoint. Its tag is shown in the combo, with "P"
            // displayed as "Autodetect".
            string tagValue = (lstImages.SelectedItem as PPUtility.ITaggableObject).PDFTag;

            if (tagValue == "P")
            {
                tagValue = "Autodetect";
            }

            // Guards the combo and checkbox handlers while their values are set from the item, so
            // those handlers do not write the values back.
            internalPDFSet = true;

            _wpfPPStylesMapping.cmbPDFTag.Text = tagValue;

            // A Form item cannot be a bookmark, so the checkbox is disabled and cleared. Other
            // items show their stored IsBookMark.
            if (tagValue == "Form")
            {
                _wpfPPStylesMapping.cbCreateBookmark.IsEnabled = false;
                _wpfPPStylesMapping.cbCreateBookmark.IsChecked = false;
            }
            else
            {
                _wpfPPStylesMapping.cbCreateBookmark.IsEnabled = true;
                _wpfPPStylesMapping.cbCreateBookmark.IsChecked = (lstImages.SelectedItem as PPUtility.ShapeInfo).IsBookMark;
            }

            internalPDFSet = false;
            // Arms cmbPDFTag_Validating for the next time the combo loses focus.
            errorFlag = true;
        }

        void cmbPDFTag_Validating(object sender, RoutedEventArgs e)
        {
            if (errorFlag)
            {
                if (_wpfPPStylesMapping.cmbPDFTag.SelectedItem == null || _wpfPPStylesMapping.cmbPDFTag.SelectedIndex < 0)
                {
                    // The error is raised only when the combo has no selected item, its dropdown
                    // is closed, and a taggable item is selected in the list.
                    if (_wpfPPStylesMapping.cmbPDFTag.IsDropDownOpen == false && lstImages.SelectedItem != null && (lstImages.SelectedItem is PPUtility.ITaggableObject))
                    {
                        e.Handled = true;
                        // The flag is cleared before the message box, so any further LostFocus
                        // before it is re-armed does not repeat the message.
                        errorFlag = false;
                        TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_INVALID_TAG_NAME"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                        _wpfPPStylesMapping.cmbPDFTag.Focus();
                    }
                }
            }
        }
    }
}
