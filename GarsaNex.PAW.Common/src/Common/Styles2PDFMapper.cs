/*
 * Maps document style names to PDF structure tags through one shared XML map, whose entries hold a
 * style name, a PDF tag, and bookmark and usage flags. The static constructor loads the map from
 * S2T.xml in the registered application folder, or else from the StyleMap application setting. It
 * then migrates old attributes and stores the map back. Every later change is persisted the same
 * way, by writing the document's InnerXml to StyleMap and saving the settings. GetPDFTag is the
 * main resolver: it matches names regardless of case, falls back to the base style and then to P,
 * adds entries for new styles and records usage. All state is static and shared by every caller in
 * the process.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Security;
using System.Xml;
using System.Windows.Forms;


namespace GarsaNex.PAW.Common
{
    public class Styles2PDFMapper
    {
        /// <summary>
        /// The single in-memory map; every method reads and edits this one instance.
        /// </summary>
        private static XmlDocManager MappingDoc = new XmlDocManager();
        
        // Cache style→PDF tag results to avoid repeated XPath queries.
        private static readonly ConcurrentDictionary<string, string> _tagCache = new ConcurrentDictionary<string, string>();
        /// <summary>
        /// Names that are themselves PDF tags; GetPDFTag skips recording usage and saving when such
        /// a style resolves to P.
        /// </summary>
        public static string[] PDFTags = new string[]
        {
            "Table", "L", "LI", "Lbl", "LBody", "TR", "TD", "TH", "TOC", "TOCI", "Figure", "Form", "Link", "Formula", "Reference", "Header", "Document"
        };

        /// <summary>
        /// True only in a 32-bit process; GetPDFTag then saves the map only when it has changed
        /// since the last save.
        /// </summary>
        private static readonly bool UseSkipUnchangedStyleMapSave = !Environment.Is64BitProcess;
        /// <summary>
        /// Starts true so that the first qualifying GetPDFTag call saves; node-change events set
        /// it, and each such save clears it.
        /// </summary>
        private static bool _styleMapDirty = true;
        /// <summary>
        /// The document whose change events are subscribed; EnsureStyleMapWatch compares it by
        /// reference.
        /// </summary>
        private static XmlDocument _styleMapWatched;

        /// <summary>
        /// Runs once before first use. Any failure while reading the registry value or loading
        /// S2T.xml falls back to the StyleMap setting. An exception from that fallback or from the
        /// migration is not caught, so it fails the type's initialization.
        /// </summary>
        static Styles2PDFMapper()
        {
            try
            {
                string AppFolder = RegistryUtility.GetValue("AppFolder");
                AppFolder = Path.Combine(AppFolder, "S2T.xml");
                if (File.Exists(AppFolder))
                    MappingDoc.Load(AppFolder);
                else
                MappingDoc.LoadXml(Properties.Settings.Default.StyleMap);
            }
            catch
            {
                MappingDoc.LoadXml(Properties.Settings.Default.StyleMap);
            }

            // This is a migration logic to rename the existing "tag=" attribute to "pdftag=" attribute.
            foreach (XmlNode node in MappingDoc.DocumentElement.SelectNodes("map"))
            {
                if (node.GetXMLAttributeValue(enMetaTags.Tag) != null)
                {
                    node.SetXMLAttributeValue(enMetaTags.PDFTag, node.GetXMLAttributeValue(enMetaTags.Tag));
                    node.DeleteAttribute(enMetaTags.Tag);
                }
            }

            // When S2T.xml exists, its content replaces the stored StyleMap here on every start,
            // so Reload later reads this saved copy.
            Properties.Settings.Default.StyleMap = MappingDoc.InnerXml;
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Reloads the saved setting into the same document instance, which drops any unsaved
        /// edits.
        /// </summary>
        public static void Reload()
        {
            MappingDoc.LoadXml(Properties.Settings.Default.StyleMap);
        }

        /// <summary>
        /// Uses an exact, case-sensitive XPath match on the escaped name; isBookmark is left
        /// untouched when no entry matches.
        /// </summary>
        public static string GetTagForStyle(string style, ref bool isBookmark)
        {
            XmlNode node = MappingDoc.DocumentElement.SelectSingleNode($"//map[@style='{SecurityElement.Escape(style)}']");
            if (node == null)
            {
                return null;
            }

            isBookmark = node.GetXMLAttributeValue(enMetaTags.Bookmark) == "yes";

            return node.GetXMLAttributeValue(enMetaTags.PDFTag);
        }

        [Obsolete]
        public static string GetTagForStyleOld(string style)
        {
            XmlNode node = MappingDoc.DocumentElement.SelectSingleNode($"//map[@style='{SecurityElement.Escape(style)}']");
            if (node == null)
            {
                return null;
            }
            return node.GetXMLAttributeValue(enMetaTags.PDFTag);
        }

        public static string GetTagForStyle(string style)
        {
            // The first result for each style, null included, is stored in _tagCache and returned
            // on later calls without querying the map; a null style makes GetOrAdd throw
            // ArgumentNullException.
            return _tagCache.GetOrAdd(style, s =>
            {
                var node = MappingDoc.DocumentElement.SelectSingleNode(
                    $"//map[@style='{SecurityElement.Escape(s)}']");
                if (node == null) return null;
                return node.GetXMLAttributeValue(enMetaTags.PDFTag);
            });
        }

        /// <summary>
        /// Updates the first entry whose stored name equals the escaped style, or appends a new
        /// one, then marks it used and saves at once. The name is stored escaped, so A&lt;B is kept
        /// as A&amp;lt;B and the same lookup finds it again.
        /// </summary>
        public static void SetTagForStyle(string style, string tag, bool isBookmark)
        {
            XmlNode node = MappingDoc.DocumentElement.SelectSingleNode($"//map[@style='{SecurityElement.Escape(style)}']");
            if (node == null)
            {
                node = MappingDoc.CreateNode(XmlNodeType.Element, "map", "");
                MappingDoc.DocumentElement.AppendChild(node);
            }
            node.SetXMLAttributeValue(enMetaTags.Style, SecurityElement.Escape(style));
            node.SetXMLAttributeValue(enMetaTags.PDFTag, tag);
            node.SetXMLAttributeValue(enMetaTags.Bookmark, isBookmark ? "yes" : "no");
            node.SetXMLAttributeValue(enMetaTags.Used, "yes");

            Properties.Settings.Default.StyleMap = MappingDoc.InnerXml;
            Properties.Settings.Default.Save();
        }

        /// <summary>
        /// Only the root's direct map children are reset, while the lookups elsewhere use //map at
        /// any depth.
        /// </summary>
        public static void ResetStyleMapUsage()
        {
            foreach (XmlNode node in MappingDoc.DocumentElement.SelectNodes("map"))
            {
                node.SetXMLAttributeValue(enMetaTags.Used, "no");
            }

            Properties.Settings.Default.StyleMap = MappingDoc.InnerXml;
            Properties.Settings.Default.Save();
        }

        private static void OnStyleMapChanged(object sender, XmlNodeChangedEventArgs e)
        {
            _styleMapDirty = true;
        }

        /// <summary>
        /// Subscribes once per document instance; a new instance takes over the handlers and forces
        /// a save by setting the dirty flag.
        /// </summary>
        private static void EnsureStyleMapWatch()
        {
            if (ReferenceEquals(_styleMapWatched, MappingDoc))
            {
                return;
            }
            if (_styleMapWatched != null)
            {
                _styleMapWatched.NodeInserted -= OnStyleMapChanged;
                _styleMapWatched.NodeRemoved -= OnStyleMapChanged;
                _styleMapWatched.NodeChanged -= OnStyleMapChanged;
            }
            MappingDoc.NodeInserted += OnStyleMapChanged;
            MappingDoc.NodeRemoved += OnStyleMapChanged;
            MappingDoc.NodeChanged += OnStyleMapChanged;
            _styleMapWatched = MappingDoc;
            _styleMapDirty = true;
        }

        /// <summary>
        /// Resolves a paragraph style to a PDF tag, defaulting to "P". Lookup order: escaped name,
        /// then encoded name, then the base style for unmatched styles. Matching ignores case; a
        /// match differing only in case adds a new entry with the style's exact encoded name unless
        /// one already exists.
        /// </summary>
        public static string GetPDFTag(string style, string basicStyle, ref bool isBookmark)
        {
            // Cleared when a match differs from the expected stored name only in letter case.
            bool hasMapedStyleInSettings = true;

            string pdfTag = "P";
            isBookmark = false;

            XmlNodeList mappingNodes = MappingDoc.DocumentElement.SelectNodes("//map");

            XmlNode targetNode = null;
            foreach (XmlNode node in mappingNodes)
            {
                string nodeStyleValue = node.Attributes["style"]?.Value;
                // Compared against the escaped form because stored style attributes may hold
                // escaped text; for example a style A&B matches a stored value A&amp;B.
                if (string.Equals(nodeStyleValue, SecurityElement.Escape(style), StringComparison.OrdinalIgnoreCase))
                {
                    if (!string.Equals(nodeStyleValue, SecurityElement.Escape(style)))
                    {
                        hasMapedStyleInSettings = false; //replace "style" to "Escape.style"
                    }
                    targetNode = node;
                    break;
                }
            }

            if (targetNode == null)
            {
                // This second pass compares with XMLUtilities.Encode, the form in which the
                // entries below store new styles.
                foreach (XmlNode node in mappingNodes)
                {
                    string nodeStyleValue = node.Attributes["style"]?.Value;
                    if (string.Equals(nodeStyleValue, XMLUtilities.Encode(style), StringComparison.OrdinalIgnoreCase))
                    {
                        if (!string.Equals(nodeStyleValue, XMLUtilities.Encode(style)))
                        {
                            hasMapedStyleInSettings = false; //replace "style" to "Escape.style"
                        }
                        targetNode = node;
                        break;
                    }
                }
            }

            if (targetNode != null)
            {
                isBookmark = targetNode.GetXMLAttributeValue(enMetaTags.Bookmark) == "yes";
                pdfTag = targetNode.GetXMLAttributeValue(enMetaTags.PDFTag);
                if (!HasVisibleChar(pdfTag))
                {
                    // Invisible mapping: fall back to base style, same as the "not found" branch.
                    pdfTag = GetBaseStylePDFTag(mappingNodes, basicStyle, ref isBookmark);
                }
            }
            else
            {
                // A base style of Normal means no fallback, so the result stays P.
                basicStyle = basicStyle == "Normal" ? string.Empty : basicStyle;

                if (!string.IsNullOrEmpty(basicStyle))
                {
                    // Only the part before the first comma is used, so Quote,Q becomes Quote.
                    if (basicStyle.Contains(","))
                    {
                        int commaIndex = basicStyle.IndexOf(',');
                        basicStyle = basicStyle.Substring(0, commaIndex);
                    }

                    foreach (XmlNode node in mappingNodes)
                    {
                        string nodeStyleValue = node.Attributes["style"]?.Value;
                        if (string.Equals(nodeStyleValue, SecurityElement.Escape(basicStyle), StringComparison.OrdinalIgnoreCase))
                        {
                            if (!string.Equals(nodeStyleValue, SecurityElement.Escape(basicStyle)))
                            {
                                hasMapedStyleInSettings = false; //replace "style" to "Escape.style"
                            }
                            targetNode = node;
                            break;
                        }
                    }

                    if (targetNode != null)
                    {
                        isBookmark = targetNode.GetXMLAttributeValue(enMetaTags.Bookmark) == "yes";
                        pdfTag = targetNode.GetXMLAttributeValue(enMetaTags.PDFTag);
                        if (!HasVisibleChar(pdfTag))
                        {
                            // Invisible mapping: use a plain paragraph.
                            // The original style gets its own "P" mapping entry below.
                            pdfTag = "P";
                            isBookmark = false;
                        }
                    }
                }

                // An unmatched style gets an entry with its encoded name and the tag resolved
                // above, either the base style's tag or P, so later calls match it in the first or
                // second pass.
                if (!string.IsNullOrWhiteSpace(style))
                {
                    targetNode = MappingDoc.CreateNode(XmlNodeType.Element, "map", "");
                    MappingDoc.DocumentElement.AppendChild(targetNode);
                    targetNode.SetXMLAttributeValue(enMetaTags.Style, XMLUtilities.Encode(style));
                    targetNode.SetXMLAttributeValue(enMetaTags.PDFTag, pdfTag);
                }
            }

            // A case-only match adds an exact-case entry unless one already exists; if the
            // unmapped branch above already added one, a second entry is appended.
            if (!hasMapedStyleInSettings && !string.IsNullOrWhiteSpace(style))
            {
                XmlNode exactNode = mappingNodes.Cast<XmlNode>().FirstOrDefault(n => string.Equals(n.Attributes["style"]?.Value, XMLUtilities.Encode(style)));
                if (exactNode != null)
                {
                    targetNode = exactNode;
                }
                else
                {
                    targetNode = MappingDoc.CreateNode(XmlNodeType.Element, "map", "");
                    MappingDoc.DocumentElement.AppendChild(targetNode);
                    targetNode.SetXMLAttributeValue(enMetaTags.Style, XMLUtilities.Encode(style));
                    targetNode.SetXMLAttributeValue(enMetaTags.PDFTag, pdfTag);
                }
            }

            // Usage recording and saving are skipped only when the result is P and the style name
            // is itself a tag name such as TD; an entry appended above then stays in memory until
            // the next save writes it.
            if (targetNode != null)
            {
                if (pdfTag != "P"
                    ||
                    !PDFTags.Any(t => t.Equals(style, StringComparison.CurrentCultureIgnoreCase))
                )
                {
                    // Skip the settings save when the style map is unchanged.
                    if (UseSkipUnchangedStyleMapSave)
                    {
                        EnsureStyleMapWatch(); // keep dirty flag accurate
                        if (targetNode.GetXMLAttributeValue(enMetaTags.Used) != "yes")
                        {
                            targetNode.SetXMLAttributeValue(enMetaTags.Used, "yes");
                        }
                        if (_styleMapDirty)
                        {
                            Properties.Settings.Default.StyleMap = MappingDoc.InnerXml;
                            Properties.Settings.Default.Save();
                            _styleMapDirty = false;
                        }
                    }
                    else
                    {
                        // In a 64-bit process every qualifying call saves the whole map.
                        targetNode.SetXMLAttributeValue(enMetaTags.Used, "yes");
                        Properties.Settings.Default.StyleMap = MappingDoc.InnerXml;
                        Properties.Settings.Default.Save();
                    }
                }
            }

            return pdfTag;
        }


        /// <summary>
        /// Whether a PDF tag name has at least one char that causes the PDF tag to be rendered.
        /// Skips invisible mapping entries: empty/whitespace/format/control chars
        /// (e.g. zero-width space).
        /// </summary>
        private static bool HasVisibleChar(string s)
        {
            if (string.IsNullOrEmpty(s)) return false;
            foreach (char c in s)
            {
                if (!char.IsWhiteSpace(c) && !char.IsControl(c) &&
                    char.GetUnicodeCategory(c) != System.Globalization.UnicodeCategory.Format)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Resolves the base style after an invisible mapping. Unlike the inline base-style search
        /// in GetPDFTag, an invisible base tag stops the search and gives P, and no case-mismatch
        /// entry is added. isBookmark is always overwritten.
        /// </summary>
        private static string GetBaseStylePDFTag(XmlNodeList nodes, string basicStyle, ref bool isBookmark)
        {
            basicStyle = basicStyle == "Normal" ? string.Empty : basicStyle;

            if (!string.IsNullOrEmpty(basicStyle))
            {
                int commaIndex = basicStyle.IndexOf(',');
                if (commaIndex >= 0)
                {
                    basicStyle = basicStyle.Substring(0, commaIndex);
                }

                string escapedBasicStyle = SecurityElement.Escape(basicStyle);
                foreach (XmlNode node in nodes)
                {
                    bool isMatch = string.Equals(node.Attributes["style"]?.Value, escapedBasicStyle, StringComparison.OrdinalIgnoreCase);
                    if (isMatch)
                    {
                        string tag = node.GetXMLAttributeValue(enMetaTags.PDFTag);
                        if (!HasVisibleChar(tag))
                        {
                            // Invisible mapping: break out to the default 'P' tag.
                            break;
                        }
                        isBookmark = node.GetXMLAttributeValue(enMetaTags.Bookmark) == "yes";
                        return tag;
                    }
                }
            }

            isBookmark = false;
            return "P";
        }

        /// <summary>
        /// Example: entries H1, H2 and H6 give H7, and with no heading entries the result is H1.
        /// Tags such as Header also start with H, but GetHeaderNo returns -1 for them, so they
        /// never raise the maximum.
        /// </summary>
        public static string AddNextHeading()
        {
            var nodes = MappingDoc.DocumentElement.SelectNodes("//map[starts-with(@pdftag,'H')]");
            int maxHeaderNo = 0;
            foreach (var node in nodes)
            {
                int headerNo = GetHeaderNo((node as XmlNode).GetXMLAttributeValue(enMetaTags.PDFTag));
                if (headerNo > maxHeaderNo)
                    maxHeaderNo = headerNo;
            }

            maxHeaderNo++;

            XmlNode node1 = MappingDoc.CreateNode(XmlNodeType.Element, "map", "");
            MappingDoc.DocumentElement.AppendChild(node1);

            string newNodeTag = $"H{maxHeaderNo}";

            // The new entry has an empty style, so it names no style yet, and it is saved
            // immediately.
            node1.SetXMLAttributeValue(enMetaTags.Style, "");
            node1.SetXMLAttributeValue(enMetaTags.PDFTag, newNodeTag);
            node1.SetXMLAttributeValue(enMetaTags.Bookmark, "no");
            node1.SetXMLAttributeValue(enMetaTags.Used, "no");

            Properties.Settings.Default.StyleMap = MappingDoc.InnerXml;
            Properties.Settings.Default.Save();

            return newNodeTag;
        }

        /// <summary>
        /// Drops the first character, whatever it is, and accepts only a plain integer: H3 gives 3,
        /// H03 gives -1 because 3 differs from 03, and a bare H gives -1.
        /// </summary>
        public static int GetHeaderNo(string tag)
        {
            if (!string.IsNullOrWhiteSpace(tag))
            {
                string str = tag.Substring(1);
                if (int.TryParse(str, out int result) && result.ToString() == str)
                {
                    return result;
                }
            }

            return -1;
        }
    }
}
