/*
 * A verifier panel that walks every page of the Word window's first pane and lists the layout
 * rectangles that pass the validity, page-region and header/footer checks and have text, with one
 * entry per distinct text. IsApplicable runs the same scan in detect-only mode, which stops at the
 * first hit, unless the browse mode forces stop or skip. Selecting an entry shows its text and
 * loads a metadata flag from the rectangle into the checkbox. Toggling the checkbox writes the
 * flag back. The browse mode is kept in user settings and saved on every change.
 */
using System;
using System.Drawing;
using System.Linq;
using Microsoft.Office.Interop.Word;
using GarsaNex.PAW.Common;
using Rectangle = Microsoft.Office.Interop.Word.Rectangle;
using VitalContentSettings = GarsaNex.PAW.Converters.Word.Verifiers.VitalContent.Properties.Settings;

namespace GarsaNex.PAW.Converters.Word.Verifiers.VitalContent
{
    [Plugin(PluginType.Verifier)]
    public partial class frmVitalContent : VerifierBase
    {
        public frmVitalContent()
        {
            base.InitializeComponent();
            InitializeComponent();
        }

        public override bool Activate(bool reloadData)
        {
            Visible = true;
            // The list is filled once; later activations reuse it while it holds items.
            if (VitalContentListBox.Items.Count == 0)
            {
                LoadData();
            }
            return IsApplicable;
        }

        public override bool IsApplicable
        {
            get
            {
                if (WordConverter.WWin == null) return false;
                if (BrowseMode == VerifierBrowseMode.AlwaysStop) return true;
                if (BrowseMode == VerifierBrowseMode.AlwaysSkip) return false;
                // Without a forced mode, applicability is decided by a detect-only scan, so this
                // getter can walk the whole document.
                return LoadVitalContentToList(true);
            }
        }

        private void LoadData()
        {
            try
            {
                SaveFocus();
                // NextTask and PreviousTask navigate through lstData, so it must point at this
                // list before they run.
                lstData = VitalContentListBox;
                lstData.Items.Clear();
                if (!LoadVitalContentToList(false))
                {
                    ShowMessage(ResourceManager.GetString("MSG_NO_VITALCONTENT_FOUND"));
                }
                else
                {
                    HideMessage();
                }
                SelectCurrentTask();
            }
            finally
            {
                // The progress status is reset in finally, so it clears even when loading throws.
                Globals.StatusEvent(-1, -1, null);
            }
        }

        private bool LoadVitalContentToList(bool detectOnly)
        {
            // Word collections are 1-based, so the loops run from 1 to Count inclusive.
            var pageCount = WordConverter.WWin.Panes[1].Pages.Count;
            for (var i = 1; i <= pageCount; i++)
            {
                Page page = null;

                if (!detectOnly)
                    Globals.StatusEvent(i, pageCount, ResourceManager.GetString("MSG_LOADING_VITALCONTENT"));

                try
                {
                    page = WordConverter.WWin.Panes[1].Pages[i];
                }
                catch { continue; }

                if (page == null) continue;

                var rectCount = page.Rectangles.Count;
                for (var j = 1; j <= rectCount; j++)
                {
                    Rectangle rect = null;
                    try
                    {
                        rect = page.Rectangles[j];
                    }
                    catch { continue; }

                    if (!MSWordUtility.IsValidRect(rect)) continue;
                    // Any exception here skips the rectangle; only an AccessViolationException is
                    // logged.
                    try
                    {
                        if (rect.GetRectangleType() == WdRectangleType.wdTextRectangle)
                        {
                            var rectEnd = rect.Range.End;
                        }
                    }
                    catch (Exception ex)
                    {

                        if (ex is AccessViolationException) ErrorLogger.LogException(ex);
                        continue;
                    }
                    var pageWidth = page.Width;
                    var pageHeight = page.Height;
                    var region = new Region(new RectangleF(page.Left, page.Top, pageWidth, pageHeight));
                    if (!MSWordUtility.IsRectangleWithinPage(region, rect)) continue;
                    // Only rectangles whose range lies in a header or footer story get past this
                    // line.
                    if (!MSWordUtility.IsHeaderStory(rect.Range) && !MSWordUtility.IsFooterStory(rect.Range)) continue;

                    var viti = new VitalContentInstanceInfo(rect);
                    var text = viti.ToString();
                    if (string.IsNullOrEmpty(text)) continue;
                    // Detect mode returns at the first qualifying rectangle and never touches the
                    // list.
                    if (detectOnly) return true;
                    // Duplicates are found by comparing text. If two rectangles both read "Page
                    // 1", only the first is listed.
                    var exists = VitalContentListBox.Items.Cast<VitalContentInstanceInfo>().Any(v => v.ToString() == text);
                    if (!exists)
                    {
                        VitalContentListBox.Items.Add(viti);
                    }
                }
            }
            // In detect mode with no hit, this reports whether the list already holds items from
            // an earlier load.
            return VitalContentListBox.Items.Count > 0;
        }

        public override bool NextTask()
        {
            if (lstData.Items.Count <= 0)
                return false;

            // With no selection, the first item is selected. With 3 items and index 2 selected,
            // the method returns false.
            if (lstData.SelectedItem == null)
            {
                lstData.SelectedIndex = 0;
                return true;
            }
            if (lstData.SelectedIndex >= lstData.Items.Count - 1) return false;
            lstData.SelectedIndex++;
            return true;
        }

        public override bool PreviousTask()
        {
            // Returns false at index 0 and also when nothing is selected (index -1).
            if (lstData.SelectedIndex <= 0) return false;
            lstData.SelectedIndex--;
            return true;
        }

        public override VerifierBrowseMode BrowseMode
        {
            get { return VitalContentSettings.Default.BrowseMode; }
            set
            {
                VitalContentSettings.Default.BrowseMode = value;
                VitalContentSettings.Default.Save();
            }
        }

        public override void LoadSetting()
        {
            // The setting's internal name "BrowseMode" is the key that GetSettingValue and
            // SetSettingValue use to index the settings object.
            Settings.Properties.Add(new PropertySpec(ResourceManager.GetString("SETTING_BROWSE_MODE"), "BrowseMode", typeof(VerifierBrowseMode), ResourceManager.GetString("SETTING_CAT_NAV"), ResourceManager.GetString("SETTING_BROWS_MODE_DESC"), !Globals.IsProfessional));
        }

        protected override void GetSettingValue(object sender, PropertySpecEventArgs e)
        {
            e.Value = VitalContentSettings.Default[e.Property.InternalName];
        }

        protected override void SetSettingValue(object sender, PropertySpecEventArgs e)
        {
            VitalContentSettings.Default[e.Property.InternalName] = e.Value;
            // Each edit made through the settings grid is saved at once.
            VitalContentSettings.Default.Save();
        }

        private void VitalContentListBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                SaveFocus();

                object startPos = WdCollapseDirection.wdCollapseStart;
                WordConverter.WordApp.Selection.Collapse(ref startPos);

                var vic = VitalContentListBox.SelectedItem as VitalContentInstanceInfo;
                // If the selection has been cleared, vic is null. The exception this raises is
                // caught and logged below.
                txtVitalContent.Text = vic.ToString();
                // Setting Checked raises CheckedChanged whenever the value changes. An item with
                // no "True" flag, selected after a checked one, therefore gets "False" written to
                // its rectangle.
                chbIsVitalContent.Checked = vic.Rect.GetMetaAtt(System.Xml.enMetaTags.VitalContent) == bool.TrueString;
                CurrentTaskNo = VitalContentListBox.SelectedIndex;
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

        private void chbIsVitalContent_CheckedChanged(object sender, EventArgs e)
        {
            var vic = VitalContentListBox.SelectedItem as VitalContentInstanceInfo;
            if (vic == null) return;
            vic.IsVitalContent = chbIsVitalContent.Checked;
            // The flag is stored as bool.TrueString or bool.FalseString, the same strings the
            // selection handler compares against.
            vic.Rect.SetMetaAtt(System.Xml.enMetaTags.VitalContent, (chbIsVitalContent.Checked ? bool.TrueString : bool.FalseString));
        }
    }
}
