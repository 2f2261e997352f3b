/*
 * Lists the shapes on each page of the active Word pane that overlap text or other shapes, so the
 * user can step through them and have Word select each one. LoadData reads the rectangles that
 * WordConverter.GetPageRectCache returns for each page. It keeps text and shape rectangles that
 * are inside the page and come from the main, footnote or endnote stories, then tests each shape's
 * area first against text rectangles and then against the other shapes. Each hit adds a
 * WordObjectInfo to the list box. Changing the list selection calls WordObjectInfo.Select, and
 * NextTask and PreviousTask move that selection. The browse mode, kept in user settings, decides
 * what Activate and IsApplicable report, and the stored file UUID lets LoadData skip a rescan
 * while the document is unchanged.
 */
using GarsaNex.PAW.Common;
using log4net;
using Microsoft.Office.Interop.Word;
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Rectangle = Microsoft.Office.Interop.Word.Rectangle;

namespace GarsaNex.PAW.Converters.Word.Verifiers.Overlapping
{
    [Plugin(PluginType.Verifier)]
    public partial class frmOverlappingInfo : VerifierBase
    {
        #region Constructors
        public frmOverlappingInfo()
        {
            base.InitializeComponent();
            InitializeComponent();

            // The UUID is stored here, but LoadData only skips a scan when the list already has
            // items, so the first call still scans.
            _originalUUID = WordConverter.FileUpdatedUUID;
        }

        #endregion Constructors

        public override void LoadData()
        {
            try
            {
                lstData = lstOverlappingObjects;
                // The scan is skipped only when all three hold: the stored UUID is non-blank, it
                // equals the current one, and the list is not empty.
                if (!string.IsNullOrWhiteSpace(_originalUUID) && _originalUUID == WordConverter.FileUpdatedUUID)
                {
                    if (lstOverlappingObjects.Items.Count > 0)
                        return;//No need to reload data. Data already loaded. List control re-docking cuases this method to execute
                }

                lstOverlappingObjects.Items.Clear();
                // Keys start at 10000 and move up by 10000 for each page that has cache data, so
                // page 1 uses 10000, 10001 and so on, and page 2 starts at 20000. A page whose
                // cache is null skips this step, so the next page reuses the same block; each page
                // gets its own hashtables, so the keys never mix.
                int uniqueID = 10000;
                int pageCount = WordConverter.WWin.ActivePane.Pages.Count;
                Globals.StatusEvent(-1.0f, -1, GarsaNex.PAW.Common.ResourceManager.GetString("MSG_ANALYZING_OVERLAPPING_OBJECTS"));
                for (int pageNo = 1; pageNo <= pageCount; pageNo++)
                {
                    int UsedPercentage = (pageNo - 1) * 1000;

                    var pageInfo = WordConverter.GetPageRectCache(pageNo);
                    if (pageInfo == null)
                        continue;

                    var pageMainRects = new Hashtable();
                    var pageOtherRects = new Hashtable();
                    int uniqueID1;
                    uniqueID1 = uniqueID;
                    uniqueID += 10000;
                    int totalRects = pageInfo.Count;
                    // The page object comes from the first rectangle. It is null only when the
                    // page has no rectangles, and then no entries are created that could use it.
                    var pageRef = (totalRects > 0) ? pageInfo[0].Page : null;
                    for (int rectNo = 1; rectNo <= totalRects; rectNo++)
                    {
                        UsedPercentage += (int)(300.0 / totalRects);
                        PageRectInfo info = pageInfo[rectNo - 1];
                        if (!info.IsValid)
                        {
                            continue;
                        }

                        // Only text and shape rectangles are kept; every other rectangle type is
                        // dropped before the story check.
                        switch (info.RectangleType)
                        {
                            case WdRectangleType.wdTextRectangle:
                            case WdRectangleType.wdShapeRectangle:
                                break;
                            default:
                                continue;
                        }

                        // Header, footer, comment and text frame stories are not in this list, so
                        // their rectangles are never compared.
                        bool isSupportedStoryRange = false;
                        switch (info.StoryType)
                        {
                            case WdStoryType.wdMainTextStory:
                            case WdStoryType.wdFootnotesStory:
                            case WdStoryType.wdEndnotesStory:
                            case WdStoryType.wdFootnoteSeparatorStory:
                            case WdStoryType.wdFootnoteContinuationSeparatorStory:
                            case WdStoryType.wdFootnoteContinuationNoticeStory:
                            case WdStoryType.wdEndnoteSeparatorStory:
                            case WdStoryType.wdEndnoteContinuationSeparatorStory:
                            case WdStoryType.wdEndnoteContinuationNoticeStory:
                                isSupportedStoryRange = true;
                                break;
                        }
                        if (!isSupportedStoryRange)
                        {
                            continue;
                        }

                        if (!info.IsRectangleWithinPage)
                        {
                            continue;
                        }

                        // Both tables draw keys from one shared counter, so a smaller key always
                        // means the rectangle came earlier in the page's rectangle order.
                        if (info.RectangleType == WdRectangleType.wdShapeRectangle)
                        {
                            pageMainRects[uniqueID1++] = info.Rectangle;
                        }
                        else
                        {
                            pageOtherRects[uniqueID1++] = info.Rectangle;
                        }
                    }

                    // Hashtable enumeration order is not insertion order. The key comparison
                    // further down, not the order of this loop, decides which text rectangles
                    // count.
                    IDictionaryEnumerator rectItems = pageMainRects.GetEnumerator();
                    float mainTotalRectCount = pageMainRects.Count;

                    while (rectItems.MoveNext())
                    {
                        UsedPercentage += (int)(700.0f / mainTotalRectCount);
                        int keyID = (int)rectItems.Key;
                        Rectangle pageRect = rectItems.Value as Rectangle;
                        if (pageRect.Range.InlineShapes.Count > 0)
                        {
                            continue;//Treat inline shape as never overlapping
                        }

                        try
                        {
                            // A shape goes on only if it is behind text, in front of text
                            // (wdWrapNone) or wrapped through it, because only these allow text
                            // and shape to share space. If reading the wrap format throws, the
                            // shape is skipped.
                            if (pageRect.Range.ShapeRange.WrapFormat.Type != WdWrapType.wdWrapBehind
                                && pageRect.Range.ShapeRange.WrapFormat.Type != WdWrapType.wdWrapNone
                                && pageRect.Range.ShapeRange.WrapFormat.Type != WdWrapType.wdWrapThrough)
                            {
                                continue;  //Only text visible on top of images cause problems with screen readers. Ignore if text is behind image
                            }
                        }
                        catch
                        {
                            continue;
                        }

                        bool isOverlapping = false;
                        // Region.IsVisible returns true when any part of the other rectangle meets
                        // this area, so touching or partial overlap counts. For example, a shape
                        // at (0,0,100,50) and text at (90,40,20,20) match.
                        var region = new Region(new RectangleF(pageRect.Left, pageRect.Top, pageRect.Width, pageRect.Height));
                        IDictionaryEnumerator otherRectItems = pageOtherRects.GetEnumerator();
                        while (otherRectItems.MoveNext())
                        {
                            Rectangle otherRect = otherRectItems.Value as Rectangle;
                            int otherKeyID = (int)otherRectItems.Key;
                            // Only text rectangles whose key is smaller, that is, earlier in the
                            // page order, are compared. With text 10000, shape 10001 and text
                            // 10002, the shape is tested against 10000 only.
                            if (otherKeyID > keyID)
                            {
                                continue;
                            }

                            string uniqueHashID = MSWordUtility.BuildStoryHashID(pageNo, otherRect, otherRect.Range);
                            string uniqueRangeID = uniqueHashID + otherRect.Range.Start.ToString() + "," + otherRect.Range.End.ToString();
                            string otherRectText = otherRect.Range.Text;
                            // Text rectangles that are empty or hold only whitespace never cause a
                            // hit.
                            if (string.IsNullOrEmpty(otherRectText) || otherRectText.Trim().Length == 0)
                            {
                                continue;
                            }
                            var otherRectRegion = new RectangleF(otherRect.Left, otherRect.Top, otherRect.Width, otherRect.Height);
                            if (region.IsVisible(otherRectRegion))
                            {
                                // The loop stops at the first hit, so each shape is added at most
                                // once.
                                if (isOverlapping == false)
                                {
                                    lstOverlappingObjects.Items.Add(new WordObjectInfo(pageRef, pageRect));
                                    isOverlapping = true;
                                    break;
                                }
                            }

                            if (isOverlapping)
                            {
                                break;
                            }
                        }

                        if (isOverlapping)
                        {
                            continue;
                        }

                        // This second pass compares the shape against every other shape, whatever
                        // its key. So two shapes that cover each other are both listed, each found
                        // through the other.
                        IDictionaryEnumerator mainRectItems = pageMainRects.GetEnumerator();

                        while (mainRectItems.MoveNext())
                        {
                            Rectangle otherRect = mainRectItems.Value as Rectangle;
                            int otherKeyID = (int)mainRectItems.Key;
                            // The shape is excluded from its own comparison by a reference check
                            // on the interop rectangle.
                            if (pageRect == otherRect)
                            {
                                continue;
                            }

                            var otherRectRegion = new RectangleF(otherRect.Left, otherRect.Top, otherRect.Width, otherRect.Height);
                            if (region.IsVisible(otherRectRegion))
                            {
                                if (isOverlapping == false)
                                {
                                    lstOverlappingObjects.Items.Add(new WordObjectInfo(pageRef, pageRect));
                                    isOverlapping = true;
                                    break;
                                }
                            }
                        }

                        // This runs after every shape, but only the first assignment changes the
                        // index and so raises SelectedIndexChanged. That event moves the Word
                        // selection to the first found shape.
                        if (lstOverlappingObjects.Items != null && lstOverlappingObjects.Items.Count > 0)
                        {
                            if (lstOverlappingObjects.Items[0] != null)
                                lstOverlappingObjects.SelectedItem = lstOverlappingObjects.Items[0];
                        }

                    }

                }//Pages
            }
            catch (Exception ex)
            {
                // Any exception ends the scan of every remaining page. The entries already added
                // stay in the list.
                ErrorLogger.LogException(ex);
            }
            finally
            {
                Globals.StatusEvent(-1.0f, -1, null);
                // The UUID is recorded even after an error. A partial but non-empty list is
                // therefore reused until the document's UUID changes.
                _originalUUID = WordConverter.FileUpdatedUUID;
            }

            if (lstOverlappingObjects.Items.Count == 0)
                base.ShowMessage(GarsaNex.PAW.Common.ResourceManager.GetString("MSG_NO_OVERLAPPING_OBJECTS_FOUND"));
            else
                base.HideMessage();

            SelectCurrentTask();
        }

        private void lstOverlappingObjects_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The Word selection is made between the base class's SaveFocus and RestoreFocus
                // calls. If no item is selected, the cast yields null, the call throws, the
                // exception is logged and CurrentTaskNo keeps its old value.
                base.SaveFocus();
                (lstOverlappingObjects.SelectedItem as WordObjectInfo).Select();
                CurrentTaskNo = lstOverlappingObjects.SelectedIndex;
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
            }
            finally
            {
                base.RestoreFocus();
            }
        }

        /// <summary>
        /// With nothing selected, this moves to the first item. Otherwise it moves forward one
        /// item. It returns false on an empty list or at the last item.
        /// </summary>
        public override bool NextTask()
        {
            if (lstOverlappingObjects.Items.Count > 0)
            {
                if (lstOverlappingObjects.SelectedItem == null)
                {
                    lstOverlappingObjects.SelectedIndex = 0;
                    return true;
                }
                else if (lstOverlappingObjects.SelectedIndex < lstOverlappingObjects.Items.Count - 1)
                {
                    lstOverlappingObjects.SelectedIndex++;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns false at the first item and also when nothing is selected, since SelectedIndex
        /// is then -1.
        /// </summary>
        public override bool PreviousTask()
        {
            if (lstOverlappingObjects.SelectedIndex > 0)
            {
                lstOverlappingObjects.SelectedIndex--;
                return true;
            }
            return false;
        }

        public override bool Activate(bool reloadData)
        {
            // Without reloadData the current list is used as it is, even if the document has
            // changed since the last scan.
            Visible = true;
            if (reloadData)
                LoadData();
            // AlwaysSkip and AlwaysStop settle the answer whatever the scan found. Only the default
            // OnlyIfApplicable mode depends on the list.
            if (this.BrowseMode == VerifierBrowseMode.AlwaysSkip)
                return false;
            else if (this.BrowseMode == VerifierBrowseMode.AlwaysStop)
                return true;
            return (lstOverlappingObjects.Items.Count > 0);
        }

        #region IVerifier members
        /// <summary>
        /// Every set writes the value to the user settings and saves them at once, so the choice
        /// persists across sessions.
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

        public override bool IsApplicable
        {
            get
            {
                // With no Word window the answer is false without scanning. The AlwaysStop and
                // AlwaysSkip modes also answer without scanning. Only OnlyIfApplicable calls
                // LoadData, and LoadData may return early with the cached list.
                if (WordConverter.WWin == null)
                    return false;
                else if (BrowseMode == VerifierBrowseMode.AlwaysStop)
                    return true;
                else if (BrowseMode == VerifierBrowseMode.AlwaysSkip)
                    return false;
                else
                {
                    LoadData();
                    return (lstOverlappingObjects.Items.Count > 0);
                }
            }
        }

        #endregion end of interface

        public override void LoadSetting()
        {
            // The internal name "BrowseMode" must match the settings key, because GetSettingValue
            // and SetSettingValue index the settings by it. The final argument is passed as
            // !Globals.IsProfessional.
            Settings.Properties.Add(new PropertySpec(ResourceManager.GetString("SETTING_BROWSE_MODE"), "BrowseMode", typeof(VerifierBrowseMode),
                ResourceManager.GetString("SETTING_CAT_NAV"), ResourceManager.GetString("SETTING_BROWS_MODE_DESC"), !Globals.IsProfessional));
        }

        protected override void GetSettingValue(object sender, PropertySpecEventArgs e)
        {
            // Reads the setting by the property's internal name through the
            // ApplicationSettingsBase indexer.
            e.Value = Properties.Settings.Default[e.Property.InternalName];
        }

        protected override void SetSettingValue(object sender, PropertySpecEventArgs e)
        {
            // Saves after each change, so a value edited in the grid persists at once.
            Properties.Settings.Default[e.Property.InternalName] = e.Value;
            Properties.Settings.Default.Save();
        }

        #region Helper Class
        /// <summary>
        /// Pairs the page with an overlapping shape's rectangle, so a list entry can both select
        /// the shape in Word and supply its display text.
        /// </summary>
        internal class WordObjectInfo
        {
            private Page _page;
            private Microsoft.Office.Interop.Word.Rectangle _rect;
            public WordObjectInfo(Page page, Microsoft.Office.Interop.Word.Rectangle rect)
            {
                _page = page;
                _rect = rect;
            }

            public void Select()
            {
                // When screen reader mode is set to No, the Word selection is left unchanged.
                if (Utilities.ScreenReaderMode == PropertiesForm.enYesNo.No)
                    return;
                try
                {
                    //Hack: MSWord can throw AV exception or point to the wrong object if you try to select any object.
                    //In order to workaround this bug, first give focus to valid/safe object then goto the actual image
                    foreach (Microsoft.Office.Interop.Word.Rectangle rect in _page.Rectangles)
                    {
                        if (MSWordUtility.IsValidRect(rect))
                        {
                            // The first valid main-text rectangle on the page is selected and
                            // collapsed to its start, and the loop then stops.
                            if (rect.Range.StoryType == WdStoryType.wdMainTextStory)
                            {
                                rect.Range.Select();
                                object start = WdCollapseDirection.wdCollapseStart;
                                _page.Application.Selection.Collapse(ref start);
                                break;
                            }
                        }
                    }

                    // The shape's anchor is selected first, then the shape itself. The true value
                    // is passed by reference as the interop call requires.
                    _rect.Range.ShapeRange.Anchor.Select();
                    object oMissing = true;
                    _rect.Range.ShapeRange.Select(ref oMissing);
                }
                catch (Exception ex)
                {
                    ErrorLogger.LogException(ex);
                }
            }

            /// <summary>
            /// The list box shows this text for each entry: a localized label followed by the
            /// shape's readable alternative text.
            /// </summary>
            public override string ToString()
            {
                try
                {
                    return GarsaNex.PAW.Common.ResourceManager.GetString("MSG_OBJECT") + " - " + GarsaNex.PAW.Common.StringUtility.GetReadableString(_rect.Range.ShapeRange.AlternativeText);
                }
                catch (Exception ex)
                {
                    // Any failure falls back to the "no alt text" label, but only an
                    // AccessViolationException is logged.
                    if (ex is AccessViolationException)
                        ErrorLogger.LogException(ex);
                    return GarsaNex.PAW.Common.ResourceManager.GetString("MSG_OBJECT") + " - {" + GarsaNex.PAW.Common.ResourceManager.GetString("MSG_NO_ALT_TEXT") + "}";
                }
            }
        }
        #endregion
    }
}
