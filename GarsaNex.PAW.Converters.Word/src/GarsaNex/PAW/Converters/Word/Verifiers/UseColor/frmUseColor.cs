/*
 * Lists the pages of the open Word document that contain color, and moves Word's selection to a
 * page when the user picks it. LoadData walks each page's cached rectangles from WordConverter and
 * adds one PageInfo per page at the first hit. A hit is a shape rectangle, an inline shape, a
 * font, underline, diacritic or shading color other than automatic, black or white, or colored
 * table shading or borders. IsApplicable runs the same tests straight on the pane's pages and
 * returns at the first match, so the host can tell whether to stop here. BrowseMode, kept in
 * user-scoped Settings, can force the verifier to always stop or always skip.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using GarsaNex.PAW.Common;
using GarsaNex.PAW.Converters.Word.Verifiers.UseColor.Properties;
using Microsoft.Win32;


namespace GarsaNex.PAW.Converters.Word.Verifiers.UseColor
{
    using Word = Microsoft.Office.Interop.Word;
    [PluginAttribute(PluginType.Verifier)]
    public partial class frmUseColor : VerifierBase
    {
        #region Page Information
        private class StyleUsageEntry
        {
            public RangeInfo rangeInfo;
            public RangeInfo Range
            {
                get { return rangeInfo; }
                set { rangeInfo = value; }
            }
            public StyleUsageEntry(RangeInfo range)
            {
                this.rangeInfo = range;
            }

            /// <summary>
            /// Trims the range text and replaces every character that is neither a letter, digit
            /// nor punctuation with a space, so "Red\tText" becomes "Red Text". With a null range
            /// it returns an empty string.
            /// </summary>
            public override string ToString()
            {
                string tempString = "";
                string rString = "";

                if (rangeInfo != null)
                {
                    tempString = rangeInfo.ToString();
                    tempString = tempString.Trim();
                    char[] rArray = tempString.ToCharArray();

                    for (int i = 0; i < rArray.Length; i++)
                    {
                        if (!Char.IsLetterOrDigit(rArray[i]) && !Char.IsPunctuation(rArray[i]))
                        {
                            rString += " ";
                        }
                        else
                            rString += rArray[i].ToString();
                    }
                }

                return rString;
            }

        }

        /// <summary>
        /// Holds a style object and the Word application it came from; Style and ToString read it
        /// as StyleUtility.
        /// </summary>
        private class StyleInfo
        {
            public object style;
            Word.Application word;
            private readonly object oMissing = System.Type.Missing;

            public StyleInfo(object style, Word.Application word)
            {
                this.style = style;
                this.word = word;
            }

            public override string ToString()
            {
                try
                {
                    // If style is not a StyleUtility, the as-cast yields null and reading Name
                    // throws; the catch then returns the localized no-name text.
                    return (style as StyleUtility).Name;
                }
                catch (Exception ex)
                {
                    // Every failure falls back to the no-name text, but only access violations are
                    // logged.
                    if (ex is AccessViolationException)
                        ErrorLogger.LogException(ex);
                    return ResourceManager.GetString("MSG_STYLE_NO_NAME");
                }
            }

            public StyleUtility Style
            {
                get { return style as StyleUtility; }
            }
        }

        /// <summary>
        /// One list entry per colored page: page is the Word page object, and index is its 1-based
        /// page number, shown in the list and later used to go to that page. Every PageInfo created
        /// in this class passes null for data.
        /// </summary>
        private class PageInfo
        {
            public Word.Page page;
            public XmlNode data;
            public int index;
            public PageInfo(Word.Page page, XmlNode data, int index)
            {
                this.page = page;
                this.data = data;
                this.index = index;
            }

            public override string ToString()
            {
                string pStr;
                try
                {
                    // Yields the localized page word and the number, such as "Page 4"; if that
                    // throws, the number is shown as "???".
                    pStr = ResourceManager.GetString("MSG_PAGE") + " " + index.ToString();
                }
                catch (Exception ex)
                {
                    if (ex is AccessViolationException)
                        ErrorLogger.LogException(ex);
                    pStr = ResourceManager.GetString("MSG_PAGE") + " ???";
                }
                return pStr;
            }
        }
        #endregion

        public frmUseColor()
        {
            // The base form's InitializeComponent runs before this form's own designer setup, so
            // both sets of controls exist before Dock is set.
            base.InitializeComponent();
            InitializeComponent();
            Dock = DockStyle.Fill;
        }
        
        
        public override void LoadData()
        {
            // Rescans when no UUID has been stored yet, when the document's update UUID has
            // changed since the last scan, or when the list is empty. An empty result is therefore
            // rescanned on every call. Otherwise the existing list is reused as is.
            if (string.IsNullOrWhiteSpace(_originalUUID) || _originalUUID != WordConverter.FileUpdatedUUID || lstPages.Items.Count == 0)
            {
                lstPages.Items.Clear();
                // Gives the base class the list that holds this verifier's tasks.
                lstData = lstPages;
                try
                {
                    // Word COM collections are 1-based, so Panes[1] is the first pane.
                    Word.Pane pane = WordConverter.WWin.Panes[1];
                    Word.Pages pages = pane.Pages;
                    int pagesCount = pages.Count;

                    // Shows the analyzing message while the scan runs; the finally block clears it
                    // with a null message.
                    Globals.StatusEvent(-1f, -1, ResourceManager.GetString("MSG_ANALYZING_COLOR_USAGES"));

                    for (int pNo = 1; pNo <= pagesCount; pNo++)
                    {
                        // Rectangles come from WordConverter's per-page cache; a page with no
                        // cache entry is skipped.
                        List<PageRectInfo> rects = WordConverter.GetPageRectCache(pNo);
                        if (rects == null)
                            continue;

                        // Set as soon as this page is added, so the rectangle loop stops and no
                        // page is listed twice.
                        bool break1 = false;
                        int rectCount = rects.Count;

                        for (int i = 1; i <= rectCount; i++)
                        {
                            // The loop counter is 1-based like Word's collections, but the cached
                            // list is 0-based, hence i - 1.
                            PageRectInfo rectInfo = rects[i - 1];
                            if (!rectInfo.IsValid)
                                continue;


                            try
                            {
                                Word.WdRectangleType rectType = rectInfo.RectangleType;
                                // System rectangles are skipped before any content is read.
                                if (rectType == Word.WdRectangleType.wdSystem)
                                    continue;


                                Word.Range range = rectInfo.RectangleRange;
                                if (range == null)
                                    continue;
                                // Header and footer stories are skipped, so content in them never
                                // marks a page.
                                switch (rectInfo.StoryType)
                                {
                                    case Word.WdStoryType.wdPrimaryFooterStory:
                                    case Word.WdStoryType.wdPrimaryHeaderStory:
                                    case Word.WdStoryType.wdFirstPageHeaderStory:
                                    case Word.WdStoryType.wdFirstPageFooterStory:
                                    case Word.WdStoryType.wdEvenPagesHeaderStory:
                                    case Word.WdStoryType.wdEvenPagesFooterStory:
                                        continue;
                                }

                                // A shape rectangle marks the page at once, without looking at its
                                // content.
                                if (rectType == Word.WdRectangleType.wdShapeRectangle)
                                {
                                    lstPages.Items.Add(new PageInfo(rectInfo.Page, null, pNo));
                                    break1 = true;
                                    break;
                                }

                                int sCount = 0;
                                try
                                {
                                    // A failure to count inline shapes leaves the count at 0, and
                                    // the checks go on.
                                    sCount = range.InlineShapes.Count;
                                }
                                catch { }
                                if (sCount > 0)
                                {
                                    lstPages.Items.Add(new PageInfo(rectInfo.Page, null, pNo));
                                    break1 = true;
                                    break;
                                }

                                Word.Font font = range.Font;

                                // The first three are WdColor values and the shading index is a
                                // WdColorIndex, so both IsColored overloads are used here.
                                if (IsColored(font.Color) || IsColored(font.UnderlineColor) || IsColored(font.DiacriticColor) || IsColored(font.Shading.BackgroundPatternColorIndex))
                                {
                                    lstPages.Items.Add(new PageInfo(rectInfo.Page, null, pNo));
                                    break1 = true;
                                    break;
                                }

                                if (break1)
                                    break;

                                Word.Tables tables = range.Tables;
                                int tCount = tables.Count;

                                // Tables in the range are visited 1-based; a null table is
                                // skipped.
                                for (int t = 1; t <= tCount; t++)
                                {
                                    Word.Table currentTable = tables[t];
                                    if (currentTable == null)
                                        continue;

                                    Word.Shading shading = currentTable.Shading;
                                    Word.Borders borders = currentTable.Borders;

                                    // The page is listed if any one of the table's shading pattern
                                    // colors or its inside or outside border colors is colored.
                                    if (IsColored(shading.BackgroundPatternColor) || IsColored(shading.ForegroundPatternColor) || IsColored(borders.InsideColor) || IsColored(borders.OutsideColor))
                                    {
                                        lstPages.Items.Add(new PageInfo(rectInfo.Page, null, pNo));
                                        break1 = true;
                                        break;
                                    }
                                }

                                if (break1)
                                    break;
                            }
                            catch (Exception ex)
                            {
                                if (ex is AccessViolationException)
                                    ErrorLogger.LogException(ex);
                            }
                        }
                    }

                    // Selecting the first entry raises lstPages_SelectedIndexChanged, which moves
                    // Word to that page.
                    if (lstPages.Items.Count > 0 && lstPages.Items[0] != null)
                        lstPages.SelectedItem = lstPages.Items[0];

                }
                catch (Exception ex)
                {
                    // A failure outside the rectangle loop ends the scan and keeps any pages
                    // already added.
                    ErrorLogger.LogException(ex);
                }
                finally
                {
                    Globals.StatusEvent(-1f, -1, null);
                    // The UUID is stored even after a failed scan, so later calls skip the scan
                    // until the document changes or the list is empty.
                    _originalUUID = WordConverter.FileUpdatedUUID;
                }
                
                // With no colored pages the form shows the no-colors message; otherwise any
                // earlier message is hidden.
                if (lstPages.Items.Count == 0)
                    ShowMessage(ResourceManager.GetString("MSG_NO_COLORS_FOUND"));
                else
                    HideMessage();

                // Runs whether or not any pages were found.
                SelectCurrentTask();
            }
            else
                lstData = lstPages;
        }

        public void lstPages_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Focus is saved before Word is driven and restored in finally, even when a step
            // throws.
            SaveFocus();
            try
            {
                // The document window is switched to print preview before the page's rectangles
                // are read.
                WordConverter.WWin.View.Type = Word.WdViewType.wdPrintPreview;
                PageInfo info = lstPages.SelectedItem as PageInfo;
                if (info == null)
                    return;

                // Rectangles are read straight from the Word page here, not from the cache
                // LoadData uses.
                int rectCount = info.page.Rectangles.Count;

                // Select the first wdMainTextStory range on this page...
                for (int i = 1; i <= rectCount; i++)
                {
                    Word.Rectangle rect = info.page.Rectangles[i];
                    // MSWordUtility.IsValidRect filters out rectangles that should not be used;
                    // only main-text ranges are selected.
                    if (!MSWordUtility.IsValidRect(rect))
                        continue;
                    Word.Range range = rect.Range;
                    if (range.StoryType == Word.WdStoryType.wdMainTextStory)
                    {
                        // The caret is collapsed to the start of the selected range, which leaves
                        // no text highlighted.
                        range.Select();
                        object oStart2 = Word.WdCollapseDirection.wdCollapseStart;
                        WordConverter.WordApp.Selection.Collapse(ref oStart2);
                        CurrentTaskNo = lstPages.SelectedIndex;
                        break;
                    }
                }

                // Use wdGoToPage to move to the *START* of the page 
                // (Moving to the rect itself doesn't guarantee that the 
                //  text range is on the same page).
                object oGotoPage = Word.WdGoToItem.wdGoToPage;
                // The page number is passed as the fourth GoTo argument, and the count argument is
                // left missing.
                object oGotoFirst = Word.WdGoToDirection.wdGoToFirst;
                object oPageIndex = info.index;
                object oMissing = System.Type.Missing;
                WordConverter.WordApp.Selection.GoTo(ref oGotoPage, ref oGotoFirst, ref oMissing, ref oPageIndex);

                // Set after GoTo as well, so the task number follows the list even when the page
                // has no main-text rectangle.
                CurrentTaskNo = lstPages.SelectedIndex;
            }
            catch (Exception ex)
            {
                // Errors are logged and the selection change is not undone.
                ErrorLogger.LogException(ex);
            }
            finally
            {
                RestoreFocus();
            }
        }

        /// <summary>
        /// With nothing selected it selects the first entry; otherwise it advances by one. With
        /// three entries and index 2 selected it returns false, and it returns false for an empty
        /// list too. Changing SelectedIndex raises the selection handler, which moves Word.
        /// </summary>
        public override bool NextTask()
        {
            if (lstPages.Items.Count > 0)
            {
                if (lstPages.SelectedItem == null)
                {
                    lstPages.SelectedIndex = 0;
                    return true;
                }
                else
                {
                    if (lstPages.SelectedIndex < lstPages.Items.Count - 1)
                    {
                        lstPages.SelectedIndex++;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns false when the first entry is selected or nothing is (index -1); otherwise it
        /// steps back one and raises the selection handler.
        /// </summary>
        public override bool PreviousTask()
        {
            if (lstPages.SelectedIndex <= 0)
                return false;

            lstPages.SelectedIndex--;
            return true;
        }

        /// <summary>
        /// Shows the panel and reloads only when asked. AlwaysSkip returns false and AlwaysStop
        /// returns true. Any other mode, including the OnlyIfApplicable default, stops only when
        /// the list has entries.
        /// </summary>
        public override bool Activate(bool reloadData)
        {
            SaveFocus();
            Visible = true;
            if( reloadData )
                LoadData();
            RestoreFocus();

            if (BrowseMode == VerifierBrowseMode.AlwaysSkip)
                return false;
            else if (BrowseMode == VerifierBrowseMode.AlwaysStop)
                return true;

            return (lstPages.Items.Count > 0);
        }

        public override bool Deactivate()
        {
            Visible = false;
            return true;
        }

        /// <summary>
        /// Every set writes the value to the user settings and saves them at once.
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

        /// <summary>
        /// No Word window means false. AlwaysStop and AlwaysSkip answer without a scan. In any
        /// other mode it scans the pages.
        /// </summary>
        public override bool IsApplicable
        {
            get
            {
                if (WordConverter.WWin == null)
                    return false;
                else if (BrowseMode == VerifierBrowseMode.AlwaysStop)
                    return true;
                else if (BrowseMode == VerifierBrowseMode.AlwaysSkip)
                    return false;

                // We have to scan sequentially here to enable quick exit...
                try
                {
                    // This scan reads the pane's pages and rectangles directly, not
                    // WordConverter's cache.
                    int pagesCount = WordConverter.WWin.Panes[1].Pages.Count;

                    for (int i = 1; i <= pagesCount; i++)
                    {
                        Word.Page page = null;
                        try
                        {
                            // !!! Careful: this is a 1-based index access !!!
                            page = WordConverter.WWin.Panes[1].Pages[i];
                        }
                        catch
                        {
                            // A page that cannot be fetched is skipped, not treated as an error.
                            continue;
                        }
                        if (page == null)
                            continue;

                        int rectCount = page.Rectangles.Count;
                        for (int r = 1; r <= rectCount; r++)
                        {
                            // Count is read again on each pass, so the loop skips indexes beyond
                            // the rectangle count if it shrinks during the scan.
                            if (r > page.Rectangles.Count)
                                continue;

                            Word.Rectangle rect = page.Rectangles[r];
                            try
                            {
                                // System rectangles and rectangles without a range are skipped, as
                                // in LoadData, and so are header and footer stories below.
                                if (Word.ObjectExtension.GetRectangleType(rect) == Word.WdRectangleType.wdSystem || rect.Range == null)
                                    continue;

                                switch (rect.Range.StoryType)
                                {
                                    case Word.WdStoryType.wdPrimaryFooterStory:
                                    case Word.WdStoryType.wdPrimaryHeaderStory:
                                    case Word.WdStoryType.wdFirstPageHeaderStory:
                                    case Word.WdStoryType.wdFirstPageFooterStory:
                                    case Word.WdStoryType.wdEvenPagesHeaderStory:
                                    case Word.WdStoryType.wdEvenPagesFooterStory:
                                        continue;
                                }

                                // Shape rectangles go to the else branch and return true at once;
                                // other rectangles are checked for inline shapes, font colors and
                                // table colors.
                                if (Word.ObjectExtension.GetRectangleType(rect) != Word.WdRectangleType.wdShapeRectangle)
                                {
                                    try
                                    {
                                        if (rect.Range.InlineShapes.Count > 0)
                                            return true;
                                    }
                                    catch { }
                                    if (IsColored(rect.Range.Font.Color) || IsColored(rect.Range.Font.UnderlineColor) ||
                                        IsColored(rect.Range.Font.DiacriticColor) || IsColored(rect.Range.Font.Shading.BackgroundPatternColorIndex) || rect.Range.InlineShapes.Count > 0)
                                        return true;
                                    int tCount = rect.Range.Tables.Count;
                                    for (int t = 1; t <= tCount; t++)
                                    {
                                        Word.Table table = rect.Range.Tables[t];

                                        if (table == null)
                                            continue;
                                        else
                                            if (IsColored(table.Shading.BackgroundPatternColor) || IsColored(table.Shading.ForegroundPatternColor) ||
                                                IsColored(table.Borders.InsideColor) || IsColored(table.Borders.OutsideColor))
                                            return true;
                                    }
                                }
                                else
                                    return true;
                            }
                            catch (Exception ex)
                            {
                                // A failure on one rectangle moves on to the next; only access
                                // violations are logged.
                                if (ex is AccessViolationException)
                                    ErrorLogger.LogException(ex);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // A failure in the page scan shows a minor-error box, logs the exception and
                    // falls through to false.
                    TopMostMessageBoxEx.Show(ResourceManager.GetString("ERROR_MINOR"), ResourceManager.ApplicationName,
                                            MessageBoxButtons.OK, MessageBoxIcon.Error, MessageBoxDefaultButton.Button1);
                    ErrorLogger.LogException(ex);
                }
                return false;
            }
        }

        /// <summary>
        /// Automatic, black and white count as uncolored; any other WdColor, such as wdColorRed,
        /// counts as colored.
        /// </summary>
        public bool IsColored(Word.WdColor color)
        {
            if (color != Word.WdColor.wdColorAutomatic && color != Word.WdColor.wdColorBlack
                    && color != Word.WdColor.wdColorWhite)
                return true;

            return false;
        }

        /// <summary>
        /// Same rule for color indexes: wdAuto, wdBlack and wdWhite are uncolored, and any other
        /// index is colored.
        /// </summary>
        public bool IsColored(Word.WdColorIndex colorIndex)
        {
            if (colorIndex != Word.WdColorIndex.wdAuto && colorIndex != Word.WdColorIndex.wdBlack
                && colorIndex != Word.WdColorIndex.wdWhite)
                return true;

            return false;
        }

        public override void LoadSetting()
        {
            // Adds BrowseMode to the settings grid under the navigation category. Its internal
            // name "BrowseMode" is the settings key that GetSettingValue and SetSettingValue use.
            Settings.Properties.Add(new PropertySpec(ResourceManager.GetString("SETTING_BROWSE_MODE"), "BrowseMode", typeof(VerifierBrowseMode),
                ResourceManager.GetString("SETTING_CAT_NAV"), ResourceManager.GetString("SETTING_BROWS_MODE_DESC"), !Globals.IsProfessional));
        }

        protected override void GetSettingValue(object sender, PropertySpecEventArgs e)
        {
            // Reads the value by the property's internal name, so that name must match a property
            // in Settings.
            e.Value = Properties.Settings.Default[e.Property.InternalName];
        }

        protected override void SetSettingValue(object sender, PropertySpecEventArgs e)
        {
            // Each change is written and saved at once, as in the BrowseMode setter.
            Properties.Settings.Default[e.Property.InternalName] = e.Value;
            Properties.Settings.Default.Save();
        }

        private void btnShowFilter_Click(object sender, EventArgs e)
        {
            // Each click opens a new, non-modal filter window set to GrayScale.
            UseColorFilter filter = new UseColorFilter();
            filter.FormClosed += new FormClosedEventHandler(filter_FormClosed);
            filter.FiletrType = UseColorFilter.enFilterType.GrayScale;
            filter.Show();
        }

        void filter_FormClosed(object sender, FormClosedEventArgs e)
        {
            // When the filter window closes, focus goes back to the button.
            if (btnShowFilter != null)
            {
                btnShowFilter.Focus();
                btnShowFilter.Select();
            }
        }

        private void tableLayoutPanel1_Paint(object sender, PaintEventArgs e)
        {

        }
    }
}
