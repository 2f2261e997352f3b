/*
 * Verifier panel that lists the styles of the open Word document, shows where the selected style
 * is used, and lets the user map each style to a PDF tag and a bookmark flag. LoadData parses the
 * StyleMap setting into S2TMap, seeds a tag for every document style the map lacks, and fills the
 * list. Activate calls LoadData again when the document UUID changes or the list is empty.
 * Selecting a style loads its cached usage ranges and syncs the WPF tag combo and bookmark box,
 * and internalSet keeps that sync from being written back. Tag changes go to S2TMap and
 * Styles2PDFMapper, and then the whole map is rewritten into the XML setting and saved.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;

using GarsaNex.PAW.Converters.Word.OpenXMLProcessors;
using GarsaNex.PAW.Exceptions;
using GarsaNex.PAW.Common;
using System.Linq;
using System.Text;
using System.Xml;
using Microsoft.Office.Interop.Word;


namespace GarsaNex.PAW.Converters.Word.Verifiers.StyleMapping
{
    [PluginAttribute(PluginType.Verifier)]
    public partial class frmStylesMappingInfo : VerifierBase
    {
        #region Class Variables
        // Cache of the usage ranges found for each style name
        readonly Dictionary<string, List<RangeInfoOpenXML>> _styleUsageCache =
                                new Dictionary<string, List<RangeInfoOpenXML>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Maps a style name to its PDF tag and bookmark flag, ignoring case. It is filled from the
        /// saved XML and then seeded for unmapped document styles, and it is the source that
        /// CmbPDFTags_SelectedIndexChanged writes back to the setting.
        /// </summary>
        readonly Dictionary<string, TagInfo> S2TMap = new Dictionary<string, TagInfo>(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Holds the parsed StyleMap setting between calls, so saving updates the existing map
        /// elements in place instead of building a new document.
        /// </summary>
        readonly XmlDocManager styleMapXmlDoc = new XmlDocManager();
        /// <summary>
        /// Set around programmatic combo selection so that CmbPDFTags_SelectedValueChanged ignores
        /// changes the user did not make.
        /// </summary>
        bool internalSet = false;
        #endregion // Class Variables

        #region C'tor, LoadData
        public frmStylesMappingInfo()
        {
            base.InitializeComponent();
            InitializeComponent();
            // Capturing the UUID here does not stop the first load: the list is still empty, so
            // the Items.Count == 0 test in Activate forces LoadData.
            _originalUUID = WordConverter.FileUpdatedUUID;

            // Both handlers are on the same event and run in subscription order: the first updates
            // S2TMap and Styles2PDFMapper, and the second then saves the whole map to settings.
            _wpfStylesMappingInfo.cmbPDFTags.SelectionChanged += CmbPDFTags_SelectedValueChanged;
            _wpfStylesMappingInfo.cmbPDFTags.SelectionChanged += CmbPDFTags_SelectedIndexChanged;
            // Checked and Unchecked share one handler, so either change of the box updates the
            // bookmark flag.
            _wpfStylesMappingInfo.cbCreateBookmark.Unchecked += CbCreateBookmark_CheckedChanged;
            _wpfStylesMappingInfo.cbCreateBookmark.Checked += CbCreateBookmark_CheckedChanged;
        }

        #region Private Methods

        private void LoadData()
        {
            try
            {
                lstData = lstStylesMapping;

                // Changing the selection collpases it, so make it so regardless
                object wdSelection = WdCollapseDirection.wdCollapseStart;
                WordConverter.WordApp.Selection.Collapse(ref wdSelection);

                // The setting is read before anything is cleared. If it fails to parse, the
                // exception is caught by the outer catch and logged, leaving the lists empty.
                string setting = Common.Properties.Settings.Default.StyleMap;
                S2TMap.Clear();
                _styleUsageCache.Clear();
                lstStylesMapping.Items.Clear();
                lstStyleUsage.Items.Clear();
                _wpfStylesMappingInfo.cmbPDFTags.Items.Clear();

                try { styleMapXmlDoc.LoadXml(setting); }
                catch { throw new PAWCorruptedInstallationException("Error loading style mapping information\nCorrupted Installation. Please re-install PAW."); }
                XmlNodeList tagNodes = styleMapXmlDoc.SelectNodes("descendant::map");
                Hashtable pdfTags = new Hashtable();
                foreach (XmlNode xTag in tagNodes)
                {
                    try
                    {
                        TagInfo tag = new TagInfo(xTag);
                        // Entries with a blank style or no tag attribute are skipped. A later
                        // entry for the same style (compared without case) overwrites an earlier
                        // one.
                        if (!string.IsNullOrWhiteSpace(tag.Style) && (tag.Tag != null))
                        {
                            S2TMap[tag.Style] = tag;
                            // The Hashtable only removes duplicate tags, so the combo lists each
                            // distinct tag once, in the order it first appears in the XML. Tags
                            // that are only seeded below, such as a default "P", are added to the
                            // combo only if some map entry uses them.
                            if (pdfTags[tag.Tag] == null)
                            {
                                _wpfStylesMappingInfo.cmbPDFTags.Items.Add(tag.Tag);
                                pdfTags[tag.Tag] = "1";
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ErrorLogger.LogException(ex);
                    }
                }

                Cursor.Current = Cursors.WaitCursor;
                List<StyleUtilityOpenXML> styles = StyleUtilityOpenXML.GetStyleUtilityOpenXMLs();
                // The list is ordered by StyleId with a culture-aware comparison, so the list box
                // order follows StyleId, not the displayed Name.
                if (styles != null && styles.Count > 0)
                    styles.Sort(delegate (StyleUtilityOpenXML x, StyleUtilityOpenXML y) { return string.Compare(x.StyleId, y.StyleId); });

                // Now add the unique ones to the styles collection
                List<StyleUtilityOpenXML> uniqueStyles = new List<StyleUtilityOpenXML>();
                HashSet<string> stylesSeen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                foreach (StyleUtilityOpenXML style in styles)
                {
                    // Only the first style with a given name (ignoring case) is shown. A duplicate
                    // is not seeded again, because the first one already put its name into S2TMap.
                    if (stylesSeen.Add(style.Name))
                        uniqueStyles.Add(style);

                    // Tag choice for an unmapped style, where each later match overrides the
                    // earlier one: "P", then the base style's tag, then the tag of OriginalName
                    // with its first letter capitalised. For example, Name "Heading 1" and
                    // OriginalName "heading 1" differ, so "Heading 1" is looked up and its tag
                    // wins over the base style's tag.
                    if (!S2TMap.ContainsKey(style.Name) || S2TMap[style.Name] == null)
                    {
                        string pdfTag = "P";        // Default to "P"
                        // See if the basestyle is assigned already
                        if (style.BaseStyle != null)
                        {
                            string baseTag = Styles2PDFMapper.GetTagForStyle(style.BaseStyle.Name);
                            if (!string.IsNullOrWhiteSpace(baseTag))
                                pdfTag = baseTag;
                        }

                        // Now try to see if we can get a tag using the OriginalName
                        if (!string.IsNullOrWhiteSpace(style.OriginalName) && style.OriginalName.Length > 1 && style.Name != style.OriginalName)
                        {
                            // Capital first letter
                            string newName = char.ToUpper(style.OriginalName[0]) + style.OriginalName.Substring(1);
                            string newTag = Styles2PDFMapper.GetTagForStyle(newName);
                            if (!string.IsNullOrWhiteSpace(newTag))
                                pdfTag = newTag;
                        }
                        // Seed the S2TMap with whatever we find
                        Styles2PDFMapper.SetTagForStyle(style.Name, pdfTag, false);
                        // Seeded entries are not bookmarked. They are written to the XML the next
                        // time CmbPDFTags_SelectedIndexChanged saves the map.
                        S2TMap[style.Name] = new TagInfo(style.Name, pdfTag, false);
                    }
                }

                lstStylesMapping.BeginUpdate();
                try
                {
                    // Load the styles into the list box
                    foreach (StyleUtilityOpenXML s in uniqueStyles)
                    {
                        lstStylesMapping.Items.Add(new StyleInfo(s, WordConverter.WordApp));
                    }
                }
                finally { lstStylesMapping.EndUpdate(); }

                // Selecting the first item raises SelectedIndexChanged, which fills the usage list
                // and syncs the tag and bookmark controls for that style.
                if (lstStylesMapping.Items.Count > 0)
                    lstStylesMapping.SelectedItem = lstStylesMapping.Items[0];
				
				SelectCurrentTask();
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
            }
        }

        #endregion // Private Methods

        #endregion // C'tor, LoadData

        #region Abstract Members

        /// <summary>
        /// Returns true when it moved the selection. With no selection it goes to item 0. It
        /// returns false on an empty list or at the last item, for example at index 2 of 3 items.
        /// </summary>
        public override bool NextTask()
        {
            if (lstStylesMapping.Items.Count > 0)
            {
                if (lstStylesMapping.SelectedItem == null)
                {
                    lstStylesMapping.SelectedIndex = 0;
                    return true;
                }
                else if (lstStylesMapping.SelectedIndex < lstStylesMapping.Items.Count - 1)
                {
                    lstStylesMapping.SelectedIndex++;
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns false when nothing is selected (-1) or the first item is selected.
        /// </summary>
        public override bool PreviousTask()
        {
            if (lstStylesMapping.SelectedIndex <= 0)
                return false;

            lstStylesMapping.SelectedIndex--;
            return true;
        }

        public override bool Activate(bool reloadData)
        {
            Visible = true;


            // Force a reload of the data if:
            //      - The document has changed since we last updated, or
            //      - The earlier load failed with no items appearing in the list
            bool reload = String.IsNullOrWhiteSpace(_originalUUID) ||  // Initial load
                          _originalUUID != WordConverter.FileUpdatedUUID ||  // Doc has been changed
                          lstStylesMapping.Items.Count == 0;  // No items on previous load
            // After a reload the UUID is stored, so a later Activate on the same unchanged,
            // non-empty document keeps the current lists and cache.
            if (reload)
            {
                LoadData();
                _originalUUID = WordConverter.FileUpdatedUUID;
            }

            // Only AlwaysStop makes Activate report true. Every other mode returns false.
            if (BrowseMode == VerifierBrowseMode.AlwaysSkip)
                return false;
            else if (BrowseMode == VerifierBrowseMode.AlwaysStop)
                return true;
            else
                return false;
        }

        public override bool Deactivate()
        {
            Visible = false;
            return true;            // We allow the user to close without any confirmation
        }

        public override VerifierBrowseMode BrowseMode
        {
            // The setter saves immediately, so a mode change persists even if the settings are not
            // saved elsewhere.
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
                // Without a Word window the verifier is never applicable. Otherwise it is
                // applicable only in AlwaysStop mode.
                if (WordConverter.WWin == null)
                    return false;

                if (BrowseMode == VerifierBrowseMode.AlwaysStop)
                    return true;
                else if (BrowseMode == VerifierBrowseMode.AlwaysSkip)
                    return false;
                else
                    return false;
            }
        }
        public override void LoadSetting()
        {
            // The internal name "BrowseMode" must match the Settings property name, because
            // GetSettingValue and SetSettingValue index Settings.Default by that name.
            Settings.Properties.Add(new PropertySpec(ResourceManager.GetString("SETTING_BROWSE_MODE"), "BrowseMode", typeof(VerifierBrowseMode),
                ResourceManager.GetString("SETTING_CAT_NAV"),
                ResourceManager.GetString("SETTING_BROWS_MODE_DESC"), !Globals.IsProfessional));
        }

        protected override void GetSettingValue(object sender, PropertySpecEventArgs e)
        {
            e.Value = Properties.Settings.Default[e.Property.InternalName];
        }
        protected override void SetSettingValue(object sender, PropertySpecEventArgs e)
        {
            Properties.Settings.Default[e.Property.InternalName] = e.Value;
            Properties.Settings.Default.Save();
        }

        public override bool CanAffectOtherVerifier { get { return true; } }
        public override bool CanDeactivate
        {
            get
            {
                return base.CanDeactivate;
            }
        }

        #endregion // Abstract Members
    
        #region Helper Classes

        /// <summary>
        /// List box item wrapping a style. Its ToString is the displayed text and also the key the
        /// combo and bookmark handlers use to look up S2TMap.
        /// </summary>
        internal class StyleInfo
        {
            public object style;
            readonly Microsoft.Office.Interop.Word.Application word;

            public StyleInfo(object style, Microsoft.Office.Interop.Word.Application word)
            {
                this.style = style;
                this.word = word;
            }

            /// <summary>
            /// A style that is not a StyleUtilityOpenXML makes the cast yield null, and the
            /// resulting exception is turned into the localized no-name text. Only access
            /// violations are logged.
            /// </summary>
            public override string ToString()
            {
                try
                {
                    return (style as StyleUtilityOpenXML).Name;
                }
                catch (Exception ex)
                {
                    if (ex is System.AccessViolationException)
                        ErrorLogger.LogException(ex);

                    return ResourceManager.GetString("MSG_STYLE_NO_NAME");
                }
            }

            public StyleUtilityOpenXML Style
            {
                get
                {
                    return style as StyleUtilityOpenXML;
                }
            }
        }
        /// <summary>
        /// A style's mapping, built either from a saved map element or from explicit values when
        /// seeding or editing.
        /// </summary>
        internal class TagInfo
        {
            public string Style;
            public string Tag;
            public bool Bookmark;
            public TagInfo(XmlNode xTag)
            {
                Style = xTag.GetXMLAttributeValue(enMetaTags.Style) ?? "";
                Tag = xTag.GetXMLAttributeValue(enMetaTags.PDFTag);
                // Bookmark is true only when the attribute is present and equals "yes" in any
                // letter case. A missing attribute or any other value gives false.
                Bookmark = xTag.GetXMLAttributeValue(enMetaTags.Bookmark) != null && xTag.GetXMLAttributeValue(enMetaTags.Bookmark).ToLower() == "yes";
            }
            public TagInfo(string style, string tag, bool bookmark)
            {
                Style = style;
                Tag = tag;
                Bookmark = bookmark;
            }
        }
        #endregion // Helper Classes

        #region Event Handlers
        private void LstStylesMapping_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                StyleInfo sInfo = lstStylesMapping.SelectedItem as StyleInfo;
                StyleUtilityOpenXML style = sInfo.Style;
                lstStyleUsage.Items.Clear();
                // Look up the usage list; if one doesn't exist (first time),
                // create an empty one and cache it for future use
                if (!_styleUsageCache.TryGetValue(style.Name, out List<RangeInfoOpenXML> styleUsage))
                {
                    // Usage is computed once per style name (ignoring case) and reused until
                    // LoadData clears the cache.
                    styleUsage = StyleUtilityOpenXML.GetStyleUsage(style, WordConverter.WDoc.FullName);
                    _styleUsageCache[style.Name] = styleUsage;
                }

                // Fill the usage items into the listbox
                foreach (RangeInfoOpenXML sr in styleUsage)
                {
                    // Ranges with no cached text are kept in the cache but not shown.
                    if (!String.IsNullOrEmpty(sr.CachedText))
                        lstStyleUsage.Items.Add(sr);
                }
                // Select the Appropriate PDF Tag
                TagInfo t = S2TMap[style.Name];
                string tag = "P";
                if (t.Tag != null) tag = t.Tag;
                // If the mapped tag is not among the combo items, the combo keeps its previous
                // selection.
                for (int x = 0; x < _wpfStylesMappingInfo.cmbPDFTags.Items.Count; x++)
                {
                    if (_wpfStylesMappingInfo.cmbPDFTags.Items[x].ToString() == tag)
                    {
                        internalSet = true;
                        _wpfStylesMappingInfo.cmbPDFTags.SelectedIndex = x;
                        internalSet = false;
                        break;
                    }
                }
                // Setting the box can raise CbCreateBookmark_CheckedChanged, which then writes
                // this same bookmark value back for the style.
                _wpfStylesMappingInfo.cbCreateBookmark.IsChecked = t.Bookmark;


                // This runs only if every step above succeeded. A failure is logged and leaves the
                // task number unchanged.
                CurrentTaskNo = lstStylesMapping.SelectedIndex;
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
            }
        }

        private void LstStyleUsage_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Moving the Word selection to a usage range happens only in screen reader modes other
            // than No.
            if (Utilities.ScreenReaderMode != Common.PropertiesForm.enYesNo.No)
            {
                try
                {
                    SaveFocus();
                    // Collpase the current selction and move to the selected item.
                    object wdCollapseStart = WdCollapseDirection.wdCollapseStart;
                    WordConverter.WordApp.Selection.Collapse(ref wdCollapseStart);
                    // The early return still passes through the finally block, so focus is
                    // restored even when nothing is selected.
                    if (!(lstStyleUsage.SelectedItem is RangeInfoOpenXML r))
                        return;
                    r.Select();
                }
                catch (Exception ex)
                {
                    ErrorLogger.LogException(ex) ;
                }
                finally
                {
                    // Set MSAA focus back to this form, so user can hear next item info in the list.
                    RestoreFocus();
                }
            }
        }

        private void CmbPDFTags_SelectedValueChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                if (!internalSet)
                {
                    if (lstStylesMapping.SelectedIndex < 0)
                        return;

                    // A new TagInfo replaces the entry instead of editing it, and it takes its
                    // bookmark flag from the current state of the box.
                    string tag = _wpfStylesMappingInfo.cmbPDFTags.SelectedItem.ToString();
                    TagInfo t = new TagInfo(
                           lstStylesMapping.SelectedItem.ToString(),
                           tag, _wpfStylesMappingInfo.cbCreateBookmark.IsChecked.Value);
                    S2TMap[lstStylesMapping.SelectedItem.ToString()] = t;
                    _wpfStylesMappingInfo.cbCreateBookmark.IsChecked = t.Bookmark;
                    Styles2PDFMapper.SetTagForStyle(t.Style, t.Tag, t.Bookmark);
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
            }
        }
        private void CbCreateBookmark_CheckedChanged(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // The TagInfo is edited in place, so S2TMap sees the new flag at once. The saved
                // StyleMap setting is rewritten only when the combo selection next changes.
                TagInfo t = S2TMap[lstStylesMapping.SelectedItem.ToString()];
                t.Bookmark = _wpfStylesMappingInfo.cbCreateBookmark.IsChecked.Value;
                Styles2PDFMapper.SetTagForStyle(t.Style, t.Tag, t.Bookmark);
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
            }
        }

        /// <summary>
        /// This handler does not check internalSet, so any combo selection change, including the
        /// one made while syncing to a newly selected style, rewrites and saves the whole map.
        /// </summary>
        private void CmbPDFTags_SelectedIndexChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            try
            {
                // Every entry is written, including seeded ones, so after one save the XML holds a
                // map element for each style seen in the document.
                IDictionaryEnumerator en = S2TMap.GetEnumerator();
                while (en.MoveNext())
                {
                    string style = en.Key as string;
                    TagInfo ti = en.Value as TagInfo;
                    XmlNode map = null;
                    // The matching element is found by a linear, case-sensitive search, so the
                    // cost grows with map entries times map elements. A style with no element gets
                    // a new one appended under the root.
                    foreach (XmlNode candidate in styleMapXmlDoc.SelectNodes("descendant::map"))
                    {
                        if (candidate.Attributes?["style"]?.Value == style)
                        {
                            map = candidate;
                            break;
                        }
                    }
                    if (map == null)
                    {
                        map = styleMapXmlDoc.CreateNode(XmlNodeType.Element, "map", "");
                        styleMapXmlDoc.DocumentElement.AppendChild(map);
                    }
                    map.SetXMLAttributeValue(enMetaTags.Style, ti.Style);
                    map.SetXMLAttributeValue(enMetaTags.PDFTag, ti.Tag);
                    // The bookmark attribute is written as "yes" or "no", so turning a bookmark
                    // off is recorded in the saved XML.
                    if (ti.Bookmark)
                        map.SetXMLAttributeValue(enMetaTags.Bookmark, "yes");
                    else
                        map.SetXMLAttributeValue(enMetaTags.Bookmark, "no");
                }
                // The whole XML document is stored as the StyleMap setting, which LoadData parses
                // again on the next reload.
                Common.Properties.Settings.Default.StyleMap = styleMapXmlDoc.InnerXml;
                Common.Properties.Settings.Default.Save();
            }
            catch (Exception ex)
            {
                ErrorLogger.LogException(ex);
            }
        }

        #endregion // Event Handlers
    }
}
