/*
 * Builds the tagging-XML nodes for one Word paragraph: structure nodes that carry PDF tags and
 * data nodes for text spans, pleading numbers, inline pictures, hyperlinks and note references.
 * Tag screens out empty or off-page paragraphs and routes table-of-contents paragraphs to
 * ProcessTOCContent. TagParagraphSection then splits the paragraph into plain text, hyperlinks,
 * supported fields and inline shapes, in document order. Plain text goes through
 * ProcessStyleChanges (only for paragraphs with character styles), then ProcessLanguageChanges,
 * ProcessRange and CreateSpanTag, so each span has one style run and one language. Static caches
 * for style lookup, StyleIds and TOC/TOF ranges are shared by every instance until
 * InvalidateStyleCaches clears them.
 */
using GarsaNex.PAW.Converters.Word.OpenXMLProcessors;
using log4net;
using Microsoft.Office.Interop.Word;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Xml;
using System.Xml.Linq;
using System.Diagnostics;
using GarsaNex.PAW.Common;
using System.Security;

namespace GarsaNex.PAW.Converters.Word
{
    partial class TGParagraph : Taggable
    {
        /// <summary>
        /// StyleId extraction cached by the WordOpenXML string.
        /// </summary>
        private static readonly Dictionary<string, string> _styleIdByXml = new Dictionary<string, string>(StringComparer.Ordinal);

        /// <summary>
        /// Resolves the StyleId for a WordOpenXML string and memoizes it with the whole XML text as
        /// the key. Identical XML always yields the same StyleId, so a cache hit skips the XML
        /// parse in XMLUtilities.GetStyleID.
        /// </summary>
        private static string CachedGetStyleID(string wordOpenXml)
        {
            // Null or empty XML gives an empty StyleId without any parsing or caching. Callers
            // then see an empty id, which LookupStyleById and LookupOpenXmlById turn into null.
            if (string.IsNullOrEmpty(wordOpenXml))
                return string.Empty;

            // A hit returns the stored id. The comparer is ordinal, so XML that differs only in
            // case or whitespace is a separate key.
            if (_styleIdByXml.TryGetValue(wordOpenXml, out var sid))
                return sid;

            var styleId = XMLUtilities.GetStyleID(wordOpenXml);
            // Only strings of at most MaxCachedStyleXmlLength (4096) characters are stored, and
            // only while the cache holds fewer than 8192 entries. Once it is full, lookups still
            // hit the existing entries but new ids are parsed on every call.
            if (wordOpenXml.Length <= MaxCachedStyleXmlLength && _styleIdByXml.Count < 8192)
                _styleIdByXml[wordOpenXml] = styleId;
            return styleId;
        }

        /// <summary>
        /// Clears the StyleId cache keyed by WordOpenXML.
        /// </summary>
        public static void ClearStyleIdXmlCache() => _styleIdByXml.Clear();

        /// <summary>
        /// Fast path: per-character StyleIds computed from the WordOpenXML of a whole subRange.
        /// It is switched off for the rest of the run once a verification finds a mismatch.
        /// </summary>
        private static readonly bool UseSpanStyleMap = true;
        /// <summary>
        /// Counts how often a span map was actually built, and is used by ShouldVerifySpanStyleMap.
        /// It is static, so the count runs across all paragraphs until ResetSpanStyleMapSampling
        /// sets it back to zero.
        /// </summary>
        private static int _spanStyleMapUses = 0;
        /// <summary>
        /// Set once a verification finds a mismatch. Neither ResetSpanStyleMapSampling nor
        /// InvalidateStyleCaches clears it, so after the first mismatch every later call to
        /// TryGetSpanStyleIds in this process returns null.
        /// </summary>
        private static bool _spanStyleMapDisabled = false;
        private static readonly char[] CHs = new char[] { ',' };
        /// <summary>
        /// While true, ProcessRange splits a range into pleading lines only when PleadingUtility
        /// reports active line numbering. When false, the scan would run for every range.
        /// </summary>
        private static readonly bool UsePleadingScanSkip = true;

        /// <summary>
        /// Reset the span-map sampling counter.
        /// </summary>
        public static void ResetSpanStyleMapSampling() => _spanStyleMapUses = 0;

        /// <summary>
        /// Verify the first N fast-path uses, then sample every Kth.
        /// </summary>
        private static bool ShouldVerifySpanStyleMap()
        {
            // The counter goes up on every call, so the result depends on how many span maps have
            // been built so far. With 25 and 100: uses 1 to 25 are verified, 26 to 99 are not,
            // then 100, 200, 300 and so on are verified.
            _spanStyleMapUses++;
            return _spanStyleMapUses <= SpanStyleMapVerifyFirst || (_spanStyleMapUses % SpanStyleMapVerifyEvery) == 0;
        }

        /// <summary>
        /// Try to compute per-character StyleIds from the subRange's WordOpenXML. Returns null when the fast path
        /// is disabled, the subRange is empty, the map cannot be built, or the verification finds a mismatch;
        /// in all those cases the caller must use the per-char loop.
        /// </summary>
        private string[] TryGetSpanStyleIds(Microsoft.Office.Interop.Word.Range subRange, string spanOpenXml, Characters subRangeCharacters, int ccount)
        {
            // The cheap checks come first, so a disabled fast path or an empty subRange never pays
            // for building the map.
            if (!UseSpanStyleMap || _spanStyleMapDisabled || ccount <= 0)
                return null;

            string[] ids;
            try
            {
                // Builds one StyleId per character from the subRange's XML and text, sized to
                // ccount. Any exception from the builder is treated the same as "no map".
                ids = XMLUtilities.TryBuildCharStyleIdMap(spanOpenXml, subRange.Text, ccount);
            }
            catch
            {
                return null;
            }
            if (ids == null)
                return null;

            // ShouldVerifySpanStyleMap runs first, so the sampling counter advances only when a
            // map exists. The costly per-character comparison runs only on the sampled uses.
            if (ShouldVerifySpanStyleMap() && !SpanStyleIdsMatchOriginal(subRangeCharacters, ccount, ids))
            {
                // A single mismatch turns the fast path off for the rest of the run. The current
                // subRange also falls back to the per-character loop, because null is returned.
                _spanStyleMapDisabled = true;
                return null;
            }

            return ids;
        }

        /// <summary>
        /// Verify the fast-path StyleIds against each character's own WordOpenXML.
        /// Returns true only when every character gives the same StyleId as ids[i].
        /// </summary>
        private static bool SpanStyleIdsMatchOriginal(Characters subRangeCharacters, int ccount, string[] ids)
        {
            // Word's Characters collection is 1-based and ids is 0-based, so character i is
            // compared with ids[i - 1]. For ccount 3, Characters[1..3] are checked against
            // ids[0..2].
            for (int i = 1; i <= ccount; i++)
            {
                Microsoft.Office.Interop.Word.Range lp = null;
                try
                {
                    lp = subRangeCharacters[i];
                    // Each character's own XML goes through the same cached extraction as the slow
                    // path. That makes this comparison equal to what the per-character loop in
                    // ProcessStyleChanges would compute.
                    var perCharStyleId = CachedGetStyleID(lp.WordOpenXML);
                    if (!string.Equals(perCharStyleId, ids[i - 1], StringComparison.Ordinal))
                        return false;
                }
                catch
                {
                    // A COM failure on any character counts as a mismatch, so the caller disables
                    // the fast path rather than trusting an unchecked map.
                    return false;
                }
                finally {
                    if (lp != null)
                        ComCleanup.ReleaseComObject(lp);
                }
            }
            return true;
        }

        /// <summary>
        /// Gets the style name through the Word Style COM object, falling back to the cached
        /// extraction from WordOpenXML.
        /// </summary>
        private string GetStyleIdFromRange(Microsoft.Office.Interop.Word.Range range)
        {
            // Asks Word for the range's Style object and returns its localized display name, not a
            // StyleId. CreateStructureXmlNode copes with this by looking the value up by name
            // first and by id second.
            try
            {
                var styleCOMObject = range.get_Style() as Microsoft.Office.Interop.Word.Style;
                if (styleCOMObject != null)
                {
                    try { return styleCOMObject.NameLocal; }
                    finally { ComCleanup.ReleaseComObject(styleCOMObject); }
                }
            }
            catch { }

            // Reached when get_Style returns nothing that is a Style, or when the COM call throws.
            // It reads the WordOpenXML instead.
            return GetCachedStyleIdFromOpenXML(range);
        }

        /// <summary>
        /// Per-instance cache for GetCachedStyleIdFromOpenXML, keyed by a hash of a range's start
        /// and end. It is not cleared by InvalidateStyleCaches.
        /// </summary>
        private Dictionary<int, string> _styleIdHashCache = new Dictionary<int, string>();
        /// <summary>
        /// Upper bound on the XML length that CachedGetStyleID stores, which keeps large paragraph
        /// XML out of the static cache.
        /// </summary>
        private const int MaxCachedStyleXmlLength = 4096;
        /// <summary>First N span-map decisions are always compared to Word.</summary>
        private const int SpanStyleMapVerifyFirst = 25;
        /// <summary>After the first N, verify every Kth fast-path use.</summary>
        private const int SpanStyleMapVerifyEvery = 100;

        /// <summary>
        /// Cached fallback StyleId extraction from WordOpenXML.
        /// </summary>
        private string GetCachedStyleIdFromOpenXML(Microsoft.Office.Interop.Word.Range range)
        {
            // Use the range's start and end as cache key
            int cacheKey = (range.Start << 16) ^ range.End;

            // The key mixes start and end. For example, Start 3 and End 10 give (3 << 16) ^ 10 =
            // 196618. A hit skips fetching the range's WordOpenXML, which is a COM round trip.
            if (!_styleIdHashCache.TryGetValue(cacheKey, out string styleId))
            {
                var openXml = range.WordOpenXML;
                // Fallback: extract style from OpenXML directly
                styleId = ExtractStyleIdFromOpenXML(openXml);
                // An empty result is cached too, so a range whose XML has no style attribute is
                // not fetched again by this instance.
                _styleIdHashCache[cacheKey] = styleId;
                // Release openXml string reference
                openXml = null;
            }
            return styleId;
        }

        /// <summary>
        /// Extracts StyleId from WordOpenXML string.
        /// </summary>
        private string ExtractStyleIdFromOpenXML(string openXml)
        {
            // Look for style="StyleName" attribute
            int styleAttrStart = openXml.IndexOf("style=\"", StringComparison.Ordinal);
            // "style=\"" is seven characters long, so the name starts seven characters after the
            // match. For `style="Normal"` the result is "Normal". Only the first match in the XML
            // is used, and a missing or empty value gives an empty string.
            if (styleAttrStart >= 0)
            {
                int nameStart = styleAttrStart + 7;
                int nameEnd = openXml.IndexOf('"', nameStart);
                if (nameEnd > nameStart)
                {
                    return openXml.Substring(nameStart, nameEnd - nameStart);
                }
            }
            return string.Empty;
        }

        /// <summary>
        /// Logger used by the catch blocks. They log the error and then rethrow, so failures still
        /// reach the caller.
        /// </summary>
        private readonly ILog log = log4net.LogManager.GetLogger(typeof(TGParagraph));
        /// <summary>
        /// The paragraph's whole range. Start, End, Text and StoryType are the frame for every
        /// subrange, span and clamp in this class.
        /// </summary>
        protected Microsoft.Office.Interop.Word.Range _range = null;
        /// <summary>
        /// True when StyleUtilityOpenXML.ParagraphsWithCharStyles lists this paragraph's id. It
        /// makes TagSpanSection split text by character style, and makes Tag give each span its own
        /// structure node.
        /// </summary>
        private readonly bool isParagraphsWithCharStyles;
        /// <summary>
        /// A value of -1 means "no shifted page". CurrentPageNo then reports the base class page.
        /// </summary>
        private int shiftedPageNo = -1;
        /// <summary>
        /// Set once in the constructor from TableUtility. It changes the empty-text handling in
        /// Tag, TagSpanSection, ProcessRange and CreateSpanTag.
        /// </summary>
        protected bool _isTableRange;
        /// <summary>
        /// Cleared at the start of every Tag call and set by CreateSpanTag when it finds an earlier
        /// data node for the same text. Later spans and note references then use next-page
        /// ordering, and CreateReferencelinkTags replaces the old nodes.
        /// </summary>
        private bool _isRangeAddedBefore;

        /// <summary>
        /// Added to the base layer. Each span, pleading span, figure and note link increments it
        /// before writing its layer, so the nodes of one paragraph get rising layers.
        /// </summary>
        private int layerAdjustment = 0;
        /// <summary>
        /// Not read or written by the code of this class.
        /// </summary>
        private bool formfieldAdded = false;
        /// <summary>
        /// Keys of field results already handed to TGField by this instance, used by TagField to
        /// avoid tagging the same field twice.
        /// </summary>
        Dictionary<string, bool> taggedField = new Dictionary<string, bool>();

        public override int CurrentPageNo
        {
            // Every node written here takes its page index from this property, so a shifted page
            // would move all of them together.
            get { return shiftedPageNo == -1 ? base.CurrentPageNo : shiftedPageNo; }
        }

        public override bool AddAdEndOfPage { get; set; }

        public override int Layer
        {
            // For example, with base layer 5, the first span created gets 6 and the second gets 7,
            // because layerAdjustment is incremented before Layer is read.
            get { return base.Layer + layerAdjustment; }
        }

        /// <summary>
        /// Captures the paragraph range, the char-style flag and the table flag once. Tag and the
        /// methods below read these fields and never recompute them.
        /// </summary>
        public TGParagraph(Taggable parent, Paragraph paragraph) : base(parent) {
            try {
                _range = paragraph.Range;
                if (_range != null)
                {
                    var paraId = (string)paragraph.GetID();
                    // The paragraph id is the key into ParagraphsWithCharStyles. When the range is
                    // null the flag keeps its default of false.
                    isParagraphsWithCharStyles = StyleUtilityOpenXML.ParagraphsWithCharStyles.Keys.Contains(paraId);
                }
                // PageNumber and Rectangle come from the base class, and the table check combines
                // them with the range.
                _isTableRange = TableUtility.IsTableRange(PageNumber, Rectangle, _range);
                _isRangeAddedBefore = false;
            } catch (Exception ex) {
                throw (ex);
            }
        }

        /// <summary>
        /// Set by Tag when the paragraph has form fields or character styles. CreateSpanTag and
        /// CreateHyperlinkTags then create one structure node per span instead of one for the whole
        /// paragraph.
        /// </summary>
        private bool containsMultipleTags = false;
        /// <summary>
        /// Invalidates all static style caches.
        /// </summary>
        public static void InvalidateStyleCaches()
        {
            // Sets every static lookup cache back to null so that the next lookup rebuilds it from
            // MSWordUtility's current style lists and the next document's TOC/TOF ranges. The
            // per-instance _styleIdHashCache and the span-map state are left as they are.
            _openXmlStyleByName = null;
            _openXmlStyleById = null;
            _styleByNameCache = null;
            _styleByIdCache = null;
            _tofRangesCache = null;
            _tocRangesCache = null;
            _pdfTagsSet = null;
            // The XML-keyed StyleId cache is cleared in place rather than replaced, because the
            // field is readonly.
            _styleIdByXml.Clear();
        }

        /// <summary>
        /// Style lookup caches by StyleId and by name. The name lookups keep the fallback of matching
        /// either the StyleId or the Name, ignoring case.
        /// </summary>
        private static Dictionary<string, OpenXMLProcessors.StyleUtilityOpenXML> _openXmlStyleByName;
        private static Dictionary<string, OpenXMLProcessors.StyleUtilityOpenXML> _openXmlStyleById;
        private static Dictionary<string, StyleUtility> _styleByNameCache;
        private static Dictionary<string, StyleUtility> _styleByIdCache;
        /// <summary>
        /// One entry per TOC or TOF: story, start and end. Caching these avoids COM calls to each
        /// TablesOfContents range for every paragraph. The lists describe only the document they
        /// were built from, until InvalidateStyleCaches sets them to null.
        /// </summary>
        private static List<(WdStoryType StoryType, int Start, int End)> _tocRangesCache;
        private static List<(WdStoryType StoryType, int Start, int End)> _tofRangesCache;
        private static HashSet<string> _pdfTagsSet;

        private static bool ContainsPdfTag(string sn)
        {
            // Built on first use from Styles2PDFMapper.PDFTags. Case is ignored under the current
            // culture, so a style named "h1" matches a PDF tag "H1".
            if (_pdfTagsSet == null)
                _pdfTagsSet = new HashSet<string>(Styles2PDFMapper.PDFTags, StringComparer.CurrentCultureIgnoreCase);
            return _pdfTagsSet.Contains(sn);
        }

        private static OpenXMLProcessors.StyleUtilityOpenXML LookupOpenXmlById(string styleId)
        {
            if (string.IsNullOrEmpty(styleId))
                return null;

            // The whole id index is built on the first lookup. When two styles share a StyleId,
            // the later one in StylesListOpenXML wins.
            if (_openXmlStyleById == null)
            {
                var dict = new Dictionary<string, OpenXMLProcessors.StyleUtilityOpenXML>(StringComparer.Ordinal);
                foreach (var st in MSWordUtility.StylesListOpenXML)
                    if (!string.IsNullOrEmpty(st.StyleId))
                        dict[st.StyleId] = st;
                _openXmlStyleById = dict;
            }

            // Ids are compared ordinally, so "heading1" does not find "Heading1". The name lookup
            // handles case-insensitive matching.
            return _openXmlStyleById.TryGetValue(styleId, out var canon) ? canon : null;
        }

        private static OpenXMLProcessors.StyleUtilityOpenXML LookupOpenXmlByName(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;

            if (_openXmlStyleByName == null)
                _openXmlStyleByName = new Dictionary<string, OpenXMLProcessors.StyleUtilityOpenXML>(StringComparer.OrdinalIgnoreCase);

            // Results are cached one name at a time, and a miss is stored as null. A name not
            // found once stays unfound until InvalidateStyleCaches.
            if (_openXmlStyleByName.TryGetValue(name, out var cached))
                return cached;

            // Matches either StyleId or Name, ignoring case. The first match in list order is
            // returned.
            var found = MSWordUtility.StylesListOpenXML.FirstOrDefault(t =>
                string.Equals(t.StyleId, name, StringComparison.OrdinalIgnoreCase) ||
                string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase));
            _openXmlStyleByName[name] = found;
            return found;
        }

        private static StyleUtility LookupStyleById(string styleId)
        {
            if (string.IsNullOrEmpty(styleId))
                return null;

            // Same scheme as LookupOpenXmlById, but over MSWordUtility.StylesList, which yields
            // StyleUtility entries.
            if (_styleByIdCache == null)
            {
                var dict = new Dictionary<string, StyleUtility>(StringComparer.Ordinal);
                foreach (var st in MSWordUtility.StylesList)
                    if (!string.IsNullOrEmpty(st.StyleId))
                        dict[st.StyleId] = st;
                _styleByIdCache = dict;
            }

            return _styleByIdCache.TryGetValue(styleId, out var canon) ? canon : null;
        }

        private static StyleUtility LookupStyleByName(string name)
        {
            if (string.IsNullOrEmpty(name))
                return null;

            if (_styleByNameCache == null)
                _styleByNameCache = new Dictionary<string, StyleUtility>(StringComparer.OrdinalIgnoreCase);

            if (_styleByNameCache.TryGetValue(name, out var cached))
                return cached;

            // Same scheme as LookupOpenXmlByName: it matches id or name ignoring case, takes the
            // first match and also caches misses.
            var found = MSWordUtility.StylesList.FirstOrDefault(t =>
                string.Equals(t.StyleId, name, StringComparison.OrdinalIgnoreCase) ||
                string.Equals(t.Name, name, StringComparison.OrdinalIgnoreCase));
            _styleByNameCache[name] = found;
            return found;
        }

        /// <summary>
        /// Document-level TOC/TOF range cache used by IsTocOrTof_Range.
        /// </summary>
        private static void EnsureTocTofCache(Microsoft.Office.Interop.Word.Document doc)
        {
            // Only the TOC list is tested. Both lists are always assigned together below, so a
            // non-null TOC list means the TOF list exists too.
            if (_tocRangesCache != null)
                return;

            _tocRangesCache = new List<(WdStoryType, int, int)>();
            _tofRangesCache = new List<(WdStoryType, int, int)>();

            // Only story type, start and end are kept. Each range COM object is released right
            // after it is read.
            foreach (Microsoft.Office.Interop.Word.TableOfContents toc in doc.TablesOfContents)
            {
                var rg = toc.Range;
                try { _tocRangesCache.Add((rg.StoryType, rg.Start, rg.End)); }
                finally { ComCleanup.ReleaseComObject(rg); }
            }

            foreach (Microsoft.Office.Interop.Word.TableOfFigures tof in doc.TablesOfFigures)
            {
                var rg = tof.Range;
                try { _tofRangesCache.Add((rg.StoryType, rg.Start, rg.End)); }
                finally { ComCleanup.ReleaseComObject(rg); }
            }
        }

        /// <summary> Tags the Word paragraph. </summary>
        /// <returns> Bool value true for tag created . </returns>
        public override bool Tag() {
            // Per-call state is reset first, because the same instance could be tagged again and
            // these flags steer the methods below.
            _isRangeAddedBefore = false;
            bool isTableCellEmpty = false;
            containsMultipleTags = false;
            var txt = _range?.Text;
            var ptxt = txt?.Trim();
            // A paragraph with no trimmed text, no inline shapes and no fields is skipped. In a
            // table cell it is still processed, so that the cell gets an entry and can be marked
            // fieldAdded.
            if ((_range == null || String.IsNullOrEmpty(ptxt)) && _range.InlineShapes.Count == 0 && _range.Fields.Count == 0) {
                if(_isTableRange)
                {
                    // empty table cell with no text
                    isTableCellEmpty = true;
                }
                else
                {
                    return true;
                }
            }

            // The paragraph starts with a form feed. Trim removes the form feed, so an empty ptxt
            // means nothing else is there. Otherwise the page of the second character decides:
            // text that lands on a page other than the one being tagged is left for that page.
            if (ptxt != null && txt != null && (txt.Length > 0) && txt[0] == (char)0x0C) {
                if (ptxt.Length == 0)
                    return true;

                // Characters is 1-based, so [2] is the first character after the form feed.
                int pageNo = (int)_range.Characters[2].get_Information(
                    WdInformation.wdActiveEndPageNumber);
                if (pageNo != CurrentPageNo)
                    return true;
            }
            
            // Inside a shape rectangle, text that is exactly '/', a paragraph mark and \x07 is
            // skipped without creating any node.
            if (Rectangle.RectangleType == WdRectangleType.wdShapeRectangle && ptxt == "/\r\x07")
                return true;

            // Paragraphs inside a TOC or TOF get their structure from the TOC/TOF entries, so they
            // bypass the normal structure-node creation below.
            if (IsTocOrTof_Range())
            {
                return ProcessTOCContent();
            }
            else
            {
                try
                {
                    // A structure node is created when there is visible text, or when the empty
                    // range still carries a pleading number.
                    if (!StringUtility.IsStringEmpty(ptxt) || PleadingUtility.IsEmptyRangeWithPleading(_range, ptxt))
                    {
                        // With form fields or char styles, no paragraph-level node is made here.
                        // CreateSpanTag and CreateHyperlinkTags create one per span because
                        // containsMultipleTags is set.
                        if (_range.FormFields.Count > 0 || isParagraphsWithCharStyles)
                        {
                            containsMultipleTags = true;  //Tag each text separately if it contains form fields or has char styles
                        }
                        else
                        {
                            // The new node becomes the current structure node for the spans tagged
                            // below. For an empty table cell it is also marked fieldAdded.
                            if (CreateStructureXmlNode(_range) is XmlNode node && isTableCellEmpty)
                            {
                                node.SetXMLAttributeValue(enMetaTags.fieldAdded, "yes");
                            }                 
                        }                        
                    }

                    // Passing false for trimSides and the paragraph's own start makes the whole
                    // paragraph the section. A false result makes Tag report failure too.
                    if (!TagParagraphSection(_range.Start,false))
                    {
                        return false;
                    }
                }
                catch (Exception e)
                {
                    log.Error(e);
                    throw;
                }
            }

            return true;
        }

        /// <summary>
        /// The structure node of a paragraph (or of one of its spans): the PDF tag its style maps to (a style
        /// named like a PDF tag is that tag), with id, page, story, start/end, layer, print order and style;
        /// a style that maps to a bookmark (headings) carries the text as the bookmark title. It becomes the
        /// current structure node.
        /// </summary>
        protected XmlNode CreateStructureXmlNode(Microsoft.Office.Interop.Word.Range range)
        {
            // This is a localized style name from GetStyleIdFromRange, or an id taken from XML in
            // the fallback. That is why both lookups are tried below.
            string styleName = GetStyleIdFromRange(range) ?? string.Empty;
            // The name lookup already matches ids ignoring case, so the id lookup only adds an
            // exact-case index.
            StyleUtility style = LookupStyleByName(styleName) ?? LookupStyleById(styleName);
            // The base style name is the display Name of the style that BasedOn points at. It is
            // empty when the style or its base can't be found.
            string baseStyleName = style != null && style.BasedOn != null ? LookupStyleById(style.BasedOn)?.Name ?? string.Empty : string.Empty;
            bool isBookmark = false;
            // Styles2PDFMapper can set isBookmark, and that flag decides whether the node gets a
            // Bookmark title below.
            string pdfTag = ContainsPdfTag(styleName) ? styleName : Styles2PDFMapper.GetPDFTag(styleName, baseStyleName, ref isBookmark);

            XmlNode node = _tagsDoc.CreateNodeWithAttributes(pdfTag, "", new Dictionary<enMetaTags, object>()
            {
                { enMetaTags.ID, UniqueId },
                { enMetaTags.PAGE_NUMBER, CurrentPageNo },
                { enMetaTags.Type, StoryID },
                { enMetaTags.Start, range.Start },
                { enMetaTags.End, range.End },
                { enMetaTags.Layer, Layer },
                { enMetaTags.PrintOrder, PrintOrder },
                { enMetaTags.PDFTag, pdfTag },
                { enMetaTags.Style, XMLUtilities.Encode(styleName) },
            });
            string text = range.Text;
            // The bookmark title is the range text, trimmed and XML-encoded. An empty or
            // whitespace range gives no title.
            if (isBookmark && !StringUtility.IsStringEmpty(text))
                node.SetXMLAttributeValue(enMetaTags.Bookmark, XMLUtilities.Encode(text.Trim()));
            // AddStructureNode places the node and makes it CurrentStrcturNode. Spans added
            // afterwards go under it.
            return AddStructureNode(node, range);
        }

        /// <summary>
        /// Tags the paragraph from start (at least its own start) to its end: the text between the objects as
        /// spans, and in reading order each hyperlink, supported field and inline picture the paragraph holds
        /// (a picture or field inside a hyperlink goes with the hyperlink).
        /// </summary>
        protected bool TagParagraphSection(int start, bool trimSides = true)
        {
            // pos walks forward through the paragraph and is never less than the paragraph start.
            // Everything before it is already tagged.
            int pos = Math.Max(start, _range.Start);
            int end = _range.End;
            var items = new List<Tuple<int, int, object>>();
            // Hyperlinks are collected first, for any overlap with [pos, end). That lets the
            // containment checks below drop fields and shapes that sit inside a hyperlink.
            foreach (Microsoft.Office.Interop.Word.Hyperlink hyperlink in _range.Hyperlinks)
            {
                Microsoft.Office.Interop.Word.Range r = hyperlink.Range;
                if (r.End > pos && r.Start < end)
                    items.Add(Tuple.Create(r.Start, r.End, (object)hyperlink));
            }
            // Only fields that TGField accepts become items. Any other field's text stays part of
            // the surrounding span.
            foreach (Field field in _range.Fields)
            {
                if (!TGField.IsSupportedField(field))
                    continue;
                Microsoft.Office.Interop.Word.Range result = field.Result;
                // The field span is widened by one character before the code and after the result,
                // then clamped to the paragraph. For example, a code starting at 41 and a result
                // ending at 50 in a paragraph 30–80 gives 40–51.
                int fs = Math.Max(field.Code.Start - 1, _range.Start), fe = Math.Min(result.End + 1, end);
                // A field wholly inside an item already collected, such as a hyperlink, is left to
                // that item.
                if (fe > pos && !items.Any(i => i.Item1 <= fs && i.Item2 >= fe))
                    items.Add(Tuple.Create(fs, fe, (object)field));
            }
            var shapes = _range.InlineShapes;
            for (int i = 1; i <= shapes.Count; i++)
            {
                Microsoft.Office.Interop.Word.Range r = shapes[i].Range;
                // Shapes are stored by their 1-based index so that the loop below can fetch them
                // again from the same InlineShapes collection.
                if (r.Start >= pos && !items.Any(it => it.Item1 <= r.Start && it.Item2 >= r.End))
                    items.Add(Tuple.Create(r.Start, r.End, (object)i));
            }

            // Items are processed by start. For a paragraph 100–150 with a hyperlink 110–120 and a
            // picture at 130: span 100–110, hyperlink, span 120–130, picture 130–131, span
            // 131–150.
            foreach (var item in items.OrderBy(i => i.Item1))
            {
                // The gap before an item is tagged as plain text only when it is non-empty. A
                // failure stops the paragraph.
                if (item.Item1 > pos && !TagSpanSection(pos, item.Item1, trimSides))
                    return false;
                bool tagged;
                if (item.Item3 is Microsoft.Office.Interop.Word.Hyperlink hyperlink)
                {
                    var inner = hyperlink.Range.InlineShapes;
                    // Only the first inline shape inside the hyperlink is passed on, by its start.
                    // -1 means the hyperlink has none.
                    tagged = TagHyperlink(hyperlink, pos, inner.Count > 0 ? inner[1].Range.Start : -1);
                }
                else if (item.Item3 is Field field)
                    tagged = TagField(GetSubRange(_range, item.Item1, item.Item2), field, CurrentStrcturNode);
                else
                    tagged = TagInlineShape(shapes[(int)item.Item3], (int)item.Item3);
                if (!tagged)
                    return false;
                // Max keeps pos from moving backwards when items overlap. A later item that starts
                // inside an earlier one does not cause text to be tagged again.
                pos = Math.Max(pos, item.Item2);
            }
            // Whatever follows the last item is tagged as one more span, unless the items already
            // reach the paragraph end.
            return pos >= end || TagSpanSection(pos, end, trimSides);
        }

        /// <summary>
        /// A paragraph of a table of contents or figures: its structure (TOC, TOCI, Reference) comes from
        /// TGTableOfContents/TGTableOfFigures, so its text goes under the entry's Reference when there is
        /// one at the paragraph's start, else under a structure node of its own.
        /// </summary>
        private bool ProcessTOCContent()
        {
            string startName = MetaDataFactory.GetEnumDescription(enMetaTags.Start);
            // The attribute name comes from the enum's description and is matched against the
            // paragraph start. For a paragraph starting at 2048 the query finds a Reference whose
            // start attribute is '2048' anywhere under the root structure node.
            XmlNode reference = _rootStructsNode.SelectSingleNode(".//Reference[@" + startName + "='" + _range.Start + "']");
            if (reference != null)
                CurrentStrcturNode = reference;
            else
                CreateStructureXmlNode(_range);
            // TOC paragraphs are split into spans, links, fields and shapes in the same way as
            // other paragraphs, but under the Reference or their own node.
            return TagParagraphSection(_range.Start);
        }

        /// <summary>
        /// Returns the first table of contents in the same story whose range fully contains this
        /// paragraph, or null. It queries Word directly instead of using the static TOC cache.
        /// </summary>
        private TableOfContents GetTOCRange()
        {
            int rangestrtIndex = _range.Start;
            int rangeEndIndex = _range.End;
            WdStoryType storytype = _range.StoryType;

            foreach (TableOfContents toc in Document.TablesOfContents)
            {
                var tocRg = toc.Range;
                if (tocRg.StoryType == storytype && tocRg.Start <= rangestrtIndex && tocRg.End >= rangeEndIndex)
                {
                    return toc;
                }
            }
            return null;
        }

        /// <summary> Is TOC range. </summary>
        private bool IsTocOrTof_Range()
        {
            // Builds the static range lists on first use, so later paragraphs compare numbers only
            // and make no COM calls for the tables.
            EnsureTocTofCache(Document);

            int rangestrtIndex = _range.Start;
            int rangeEndIndex = _range.End;
            WdStoryType storytype = _range.StoryType;

            // A match needs the same story and full containment. A paragraph that only partly
            // overlaps a TOC is not treated as TOC content.
            foreach (var (tocStory, tocStart, tocEnd) in _tocRangesCache)
                if (tocStory == storytype && tocStart <= rangestrtIndex && tocEnd >= rangeEndIndex)
                    return true;

            foreach (var (tofStory, tofStart, tofEnd) in _tofRangesCache)
                if (tofStory == storytype && tofStart <= rangestrtIndex && tofEnd >= rangeEndIndex)
                    return true;

            return false;
        }

        /// <summary> To get color from color index. </summary>
        /// <param name="index"> Wdcolorindex. </param>
        /// <returns> Wdcolor. </returns>
        public static WdColor getColorFromColorIndex(WdColorIndex index) {
            // Maps a highlight color index to the matching WdColor. For example, wdGray50 gives
            // wdColorGray50.
            switch (index) {
                case WdColorIndex.wdAuto:
                    return WdColor.wdColorAutomatic;
                case WdColorIndex.wdBlack:
                    return WdColor.wdColorBlack;
                case WdColorIndex.wdBlue:
                    return WdColor.wdColorBlue;
                case WdColorIndex.wdBrightGreen:
                    return WdColor.wdColorBrightGreen;
                // Colors chosen per author have no fixed color here and are treated as automatic.
                case WdColorIndex.wdByAuthor:
                    return WdColor.wdColorAutomatic;
                case WdColorIndex.wdDarkBlue:
                    return WdColor.wdColorDarkBlue;
                case WdColorIndex.wdDarkRed:
                    return WdColor.wdColorDarkRed;
                case WdColorIndex.wdDarkYellow:
                    return WdColor.wdColorDarkYellow;
                case WdColorIndex.wdGray25:
                    return WdColor.wdColorGray25;
                case WdColorIndex.wdGray50:
                    return WdColor.wdColorGray50;
                case WdColorIndex.wdGreen:
                    return WdColor.wdColorGreen;
                case WdColorIndex.wdPink:
                    return WdColor.wdColorPink;
                case WdColorIndex.wdRed:
                    return WdColor.wdColorRed;
                case WdColorIndex.wdTeal:
                    return WdColor.wdColorTeal;
                case WdColorIndex.wdTurquoise:
                    return WdColor.wdColorTurquoise;
                case WdColorIndex.wdViolet:
                    return WdColor.wdColorViolet;
                case WdColorIndex.wdWhite:
                    return WdColor.wdColorWhite;
                case WdColorIndex.wdYellow:
                    return WdColor.wdColorYellow;
            }

            // Any index not listed above also gives automatic.
            return WdColor.wdColorAutomatic;
        }

        /// <summary> Tag shape range. </summary>
        /// <param name="shape"> Wdshape. </param>
        protected void TagShapeRange(Shape shape) {

            // AddAdEndOfPage is true only while a text box's text is tagged, and is set back to
            // false afterwards. Other shape types are ignored.
            AddAdEndOfPage = true;
            switch (shape.Type) {
                case (Microsoft.Office.Core.MsoShapeType.msoTextBox):ProcessLanguageChanges(shape.TextFrame.TextRange);            
                break;
                default: break;
            }
            AddAdEndOfPage = false;
        }

        /// <summary> Tag span section. </summary>
        /// <param name="rangeStart"> Start of the section. </param>
        /// <param name="rangeEnd"> End of the section. </param>
        /// <param name="trimSides"> Trim sides. </param>
        /// <returns> Bool value true for tag created . </returns>
        protected virtual bool TagSpanSection(int rangeStart, int rangeEnd, bool trimSides) {            
            // A duplicate of the paragraph range is narrowed to the section, so the paragraph's
            // own range is left where it was.
            Microsoft.Office.Interop.Word.Range subRange = GetSubRange(_range, rangeStart, rangeEnd);
            string subStr = subRange.Text;
            string str = _range.Text;
            
            // Empty sections are skipped, except when a table paragraph has empty text overall,
            // which goes on to the table-cell check.
            if (String.IsNullOrEmpty(subStr) && (!_isTableRange || !string.IsNullOrEmpty(str)))
            {
                return true;
            }

            // Don't tag if there is more than 2 chars between the range being tagged and its cell start/end
            // In these scenarios the entry is getting added by an additional run whose text is not found in the source doc
            if (_isTableRange && string.IsNullOrEmpty(subStr))
            {
                // Looks up the TD node that contains this section in this story. Its start and end
                // attributes are parsed as integers.
                var tableCellNode = TdNodeContaining(StoryID, rangeStart, rangeEnd);
                if (tableCellNode != null)
                {
                    var cellStart = int.Parse(tableCellNode.GetXMLAttributeValue(enMetaTags.start));
                    var cellEnd = int.Parse(tableCellNode.GetXMLAttributeValue(enMetaTags.end));
                    // For example, a cell 200–210 and a section 205–207 give 10 - 2 = 8, which is
                    // more than 2, so nothing is tagged.
                    if ((cellEnd - cellStart - (rangeEnd - rangeStart)) > 2)
                    {
                        return true;
                    }
                }
            }
                        
            // Any empty section stops here, whatever the cell check found, so only sections with
            // text reach the tagging below.
            if (string.IsNullOrEmpty(subStr))
                return true;

            // Paragraphs listed with character styles are first cut into style runs. All other
            // paragraphs go straight to language splitting.
            if (isParagraphsWithCharStyles)
            {
                return ProcessStyleChanges(subRange);
            }
            else
            {
                return ProcessLanguageChanges(subRange);
            }          
        }

        /// <summary> Process style changes. </summary>
        /// <param name="subRange"> Range to tag. </param>
        /// <returns> Bool value true for tag created . </returns>
        protected bool ProcessStyleChanges(Microsoft.Office.Interop.Word.Range subRange)
        {            
            int startIndex = 1;
            int endIndex = 1;
            string lpnd = "";

            string lastTxt = null;

            var chartrs = subRange.Characters;
            int ccount = chartrs.Count;
            
            // The subRange's XML is fetched once. It gives the dominant StyleId here and is reused
            // by the span-map fast path below.
            var rgpnd = subRange.WordOpenXML;                        
            string n = CachedGetStyleID(rgpnd);            

            StyleUtility sufn = LookupStyleById(n);
            int rangeStart = subRange.Start;
            int rangeEnd = subRange.End;
            var lastChar = chartrs[ccount];
            // When the XML StyleId is not a known style, the Word style name is used instead, with
            // the " Char" and " Zchn" suffixes removed so that a linked character style resolves
            // to its paragraph style.
            if (sufn == null)
            {
                var styleCOMObject = subRange.get_Style() as Microsoft.Office.Interop.Word.Style;
                if (styleCOMObject != null)
                {
                    // sufn is the subRange's own style. Characters in that style never count as a
                    // style change in the loop below.
                    n = styleCOMObject.NameLocal.Replace(" Char","").Replace(" Zchn", "");
                    sufn = LookupStyleByName(n);
                }
            }

            // FASTER PATH: if every word of the subRange has the same WordOpenXML, tag the subRange as one
            // unit instead of analysing it character by character.
            if (IsSafeForWordIteration(subRange))
            {
                // When every word has identical WordOpenXML, the subRange has a single style. It
                // is tagged as one unit and the per-character loop is skipped.
                var singleRangeWords = subRange.Words;
                var singleRangeWordCount = singleRangeWords.Count;
                if (singleRangeWordCount > 0)
                {
                    var firstWordXml = singleRangeWords[1].WordOpenXML;
                    bool allSameStyle = true;
                    for (int wi = 2; wi <= singleRangeWordCount; wi++)
                    {
                        var tempWord = singleRangeWords[wi];
                        var tempWordXml = tempWord.WordOpenXML;
                        ComCleanup.ReleaseComObject(tempWord);
                        if (tempWordXml != firstWordXml)
                        {
                            allSameStyle = false;
                            break;
                        }
                    }
                    // lastChar is released here because this return skips the loop that would
                    // otherwise use it.
                    if (allSameStyle)
                    {
                        ComCleanup.ReleaseComObject(lastChar);
                        return ProcessLanguageChanges(subRange);
                    }
                }
            }

            // Decide per-character StyleIds. The fast path uses one WordOpenXML for the whole subRange and
            // falls back to the per-char query when it is not available.
            var spanStyleIds = TryGetSpanStyleIds(subRange, rgpnd, chartrs, ccount);

            // Each pass looks at one character. lpnd holds the StyleId of the open run, and
            // startIndex is the 1-based position where that run began.
            for (int charPos = 1; charPos <= ccount; charPos++)
            {
                var lp = chartrs[charPos];
                try
                {
                    // Use pre-computed StyleId if fast path is available, else query per-char
                    n = spanStyleIds != null ? spanStyleIds[charPos - 1] : CachedGetStyleID(lp.WordOpenXML);

                    OpenXMLProcessors.StyleUtilityOpenXML su;
                    // An XML StyleId that is not an OpenXML style falls back to the character's
                    // Word style name, with the linked-style suffixes stripped.
                    if ((su = LookupOpenXmlById(n)) == null)
                    {
                        object styleObject = lp.get_Style();
                        var styleCOMObject = styleObject as Microsoft.Office.Interop.Word.Style;
                        if (styleCOMObject != null)
                        {
                            n = styleCOMObject.NameLocal.Replace(" Char", "").Replace(" Zchn", ""); //Style for first chars in technical references contains the " Zchn" suffix
                            su = LookupOpenXmlByName(n);
                        }
                        ComCleanup.ReleaseComObject(styleObject);
                    }

                    if (su != null)
                    {
                        var t = lp.Text;
                        //skip first check for same char style multiple font family case
                        if (lpnd == "" || (charPos == 2 && t == null))
                            lpnd = su.StyleId;

                        // A run boundary is found when the style differs from the open run, or at
                        // the last character. A style equal to the subRange's own style (sufn)
                        // never closes a run.
                        bool styleChanged = (charPos >= ccount || lpnd != su.StyleId)
                            && (sufn == null || sufn.StyleId != su.StyleId);
                        // Whitespace before the last character does not close a run, so a style
                        // change at a space is taken at the next non-space character.
                        if (!styleChanged || (charPos < ccount && string.IsNullOrWhiteSpace(t)))
                            continue;
                        else
                            lastTxt = t;
                    }
                }
                catch
                {
                }
                finally
                {
                    ComCleanup.ReleaseComObject(lp);
                }

                // Nothing is emitted while no run is open, except at the last character.
                if (lpnd == "" && charPos < ccount)
                    continue;

                // The run normally ends just before the current character. When the closing
                // character was a space, the space is kept. For example, with rangeStart 100 and a
                // change at charPos 6 on 'x', tmppos is 105, which covers characters 1 to 5.
                int tmppos = rangeStart + charPos - (lastTxt == " " ? 0 : 1);
                // If this is the last character and the subRange ends with a paragraph or cell mark,
                // extend to the end of the subRange.
                if (rangeEnd == (rangeStart + charPos))
                {
                    string lastCharText = lastChar.Text;
                    if (lastCharText == "\r" || lastCharText == "\x7")
                        tmppos = rangeEnd;
                }
                // The run spans from its first character (rangeStart + startIndex - 1) to tmppos.
                // With startIndex 6 after the example above, the next run starts at 105.
                Microsoft.Office.Interop.Word.Range txtrg = GetSubRange(subRange, rangeStart + startIndex - 1, tmppos);

                if (ProcessLanguageChanges(txtrg))
                {
                    // The next run starts at the character that closed this one, and lpnd is
                    // cleared so that character's style opens the new run.
                    startIndex = charPos;
                    endIndex = charPos;
                    lpnd = "";
                }
            }

            // endIndex records the last emitted position. If emission stopped before the last
            // character, the rest up to rangeEnd is tagged as one final run.
            if (endIndex < (ccount))
            {
                Microsoft.Office.Interop.Word.Range dummyrgtemp = GetSubRange(subRange, rangeStart + startIndex - 1, rangeEnd);
                return ProcessLanguageChanges(dummyrgtemp);
            }
            else
            {
                ComCleanup.ReleaseComObject(lastChar);
                return true;
            }
        }

        /// <summary>Gets the sub range.</summary>
        /// <param name="range">The range.</param>
        /// <param name="start">The start.</param>
        /// <param name="end">The end.</param>
        /// <returns>The sub range.</returns>
        protected Microsoft.Office.Interop.Word.Range GetSubRange(Microsoft.Office.Interop.Word.Range range, int start, int end) {
            // Duplicate gives an independent range, so moving its bounds never moves the caller's
            // range. Start is set before End.
            Microsoft.Office.Interop.Word.Range _Range = range.Duplicate;
            _Range.Start = start;
            _Range.End = end;
            return _Range;
        }

        /// <summary>Process language changes.</summary>
        /// <param name="subRange">Range to tag.</param>
        /// <returns></returns>
        protected bool ProcessLanguageChanges(Microsoft.Office.Interop.Word.Range subRange) {
            // When the subRange's language equals the language of the document's first character,
            // it is tagged as one range without any splitting.
            if (WordConverter.WDoc.Characters.First != null && subRange.LanguageID == WordConverter.WDoc.Characters.First.LanguageID)
            {
                return ProcessRange(subRange, subRange.LanguageID);
            }

            // FASTER PATH: if the subRange is safe for word iteration, use the language of its first word
            // and tag it in one shot.
            if (IsSafeForWordIteration(subRange))
            {
                // Only the first word's language is used for the whole subRange, so mixed-language
                // text in this branch is tagged with one language.
                var soleLangWords = subRange.Words;
                var soleLangWordCount = soleLangWords.Count;
                WdLanguageID documentLang;
                if (soleLangWordCount > 0)
                {
                    var firstWord = soleLangWords[1];
                    documentLang = firstWord.LanguageID;
                    ComCleanup.ReleaseComObject(firstWord);
                    // When the first word reports the 9999999 value, GetLangRobust resolves a real
                    // language from fields, neighbours, words or the paragraph.
                    if ((int)documentLang == 9999999)
                        documentLang = (WdLanguageID)GetLangRobust(subRange, 1, 9999999);
                }
                else
                {
                    documentLang = subRange.LanguageID;
                }
                return ProcessRange(subRange, documentLang);
            }

            // Per-character path for text that IsSafeForWordIteration rejects. Consecutive
            // characters with the same language form one range.
            int charPos = 1;
            var charColl = subRange.Characters;
            int charCount = charColl.Count;

            while (charPos <= charCount)
            {
                var lp = charColl[charPos];
                try
                {
                    int pgStart = lp.Start;
                    WdLanguageID pgId = lp.LanguageID;
                    long langCur = (long)pgId;

                    // Extends the run while the language stays the same. For example, English
                    // characters 1 to 3 followed by French at 4 give a run 1–3, and the next pass
                    // starts at 4.
                    while (charPos <= charCount && langCur == (long)pgId)
                    {
                        charPos++;

                        if (charPos > charCount)
                            break;

                        // A character that reports the 9999999 value is resolved through
                        // GetLangRobust, unless the run itself began with that value, in which
                        // case it stays in the run.
                        langCur = (int)charColl[charPos].LanguageID;

                        if (langCur == 9999999 && langCur != (long)pgId) 
                        {
                            langCur = GetLangRobust(subRange, charPos, 9999999);
                        }
                    }

                    // The run reaches from its first character's start to the end of the last
                    // character that matched.
                    var txtrg = GetSubRange(subRange, pgStart, charColl[charPos - 1].End);
                    ProcessRange(txtrg, pgId);                    
                    ComCleanup.ReleaseComObject(txtrg);
                }
                catch { }
                finally
                {
                    ComCleanup.ReleaseComObject(lp);
                }
            }

            return true;
        }

        /// <summary>
        /// Finds a usable language for the character at a 1-based index when Word reports the value
        /// this method calls NONE. It returns fallbackLcid when no rule finds one.
        /// </summary>
        private long GetLangRobust(Microsoft.Office.Interop.Word.Range parent, int index, long fallbackLcid)
        {
            const long NONE = 9999999;
            var charComObj = parent.Characters[index];
            long lcid = (int)charComObj.LanguageID;

            // The character's own language is used whenever it is defined. The searches below run
            // only for NONE.
            if (lcid != NONE)
                return lcid;

            // The first field whose result contains the character. Fields inside the parent range
            // are searched first, then the whole document.
            Microsoft.Office.Interop.Word.Field fld = null;

            // Scope search to the provided parent first
            foreach (Microsoft.Office.Interop.Word.Field f in parent.Fields)
            {
                try
                {                    
                    if (charComObj.InRange(f.Result))
                    {
                        fld = f;
                        break;
                    }
                }
                catch { }
            }

            // If no field found in parent, search the global document as a backup
            if (fld == null)
            {
                foreach (Microsoft.Office.Interop.Word.Field gf in parent.Document.Fields)
                {
                    try
                    {
                        if (charComObj.InRange(gf.Result))
                        {
                            fld = gf;
                            break;
                        }
                    }
                    catch { }
                }
            }

            if (fld != null)
            {
                // One character is trimmed from each end of a copy of the field result. The first
                // non-whitespace character left with a defined language supplies the answer.
                var fldCloned = fld.Result.Duplicate;
                fldCloned.MoveStart(unit: WdUnits.wdCharacter, count: 1);
                fldCloned.MoveEnd(unit: WdUnits.wdCharacter, count: -1);

                // Materialize the character collection once to avoid repeated COM access
                var chars = fldCloned.Characters;
                foreach (Microsoft.Office.Interop.Word.Range ch in chars)
                {
                    try
                    {
                        var text = ch.Text;
                        if (!string.IsNullOrEmpty(text) && !char.IsWhiteSpace(text[0]))
                        {
                            lcid = (int)ch.LanguageID;
                            if (lcid != NONE) return lcid;
                        }
                    }
                    finally
                    {
                        ComCleanup.ReleaseComObject(ch);
                    }
                }
                // Release the Characters collection wrapper
                ComCleanup.ReleaseComObject(chars);
            }

            // Neighbor search (Characters-based)
            var chars_ = parent.Characters;
            // After the field search, the next character is tried, then the previous one, each
            // only when that index exists inside the parent.
            if (index < chars_.Count)
            {
                var cnext = chars_[index + 1];
                if ((int)cnext.LanguageID != NONE) return (int)cnext.LanguageID;
            }
            if (index > 1)
            {
                var cprev = chars_[index - 1];
                if ((int)cprev.LanguageID != NONE) return (int)cprev.LanguageID;
            }

            // Word/Paragraph fallback
            if (charComObj.Words.Count > 0 && (int)charComObj.Words[1].LanguageID != NONE) return (int)charComObj.Words[1].LanguageID;
            // The last tries are the first word and the first paragraph that contain the
            // character.
            if (charComObj.Paragraphs.Count > 0 && (int)charComObj.Paragraphs[1].Range.LanguageID != NONE)
                return (int)charComObj.Paragraphs[1].Range.LanguageID;

            return fallbackLcid;
        }

        /// <summary>
        /// Decides whether a range may be handled through its Words collection. It returns false
        /// for the languages listed below and for any COM failure, which sends callers to the
        /// per-character paths.
        /// </summary>
        private static bool IsSafeForWordIteration(Microsoft.Office.Interop.Word.Range range)
        {
            try
            {
                var lang = range.LanguageID;
                switch (lang)
                {
                    case Microsoft.Office.Interop.Word.WdLanguageID.wdTraditionalChinese:
                    case Microsoft.Office.Interop.Word.WdLanguageID.wdJapanese:
                    case Microsoft.Office.Interop.Word.WdLanguageID.wdKorean:
                    case Microsoft.Office.Interop.Word.WdLanguageID.wdThai:
                    case Microsoft.Office.Interop.Word.WdLanguageID.wdSimplifiedChinese:
                    case Microsoft.Office.Interop.Word.WdLanguageID.wdChineseHongKongSAR:
                    case Microsoft.Office.Interop.Word.WdLanguageID.wdChineseSingapore:
                    case Microsoft.Office.Interop.Word.WdLanguageID.wdChineseMacaoSAR:
                    case Microsoft.Office.Interop.Word.WdLanguageID.wdSpanishChile:
                        // Ranges in these languages are never grouped by word, so
                        // ProcessStyleChanges and ProcessLanguageChanges walk them one character
                        // at a time.
                        return false;
                    default:
                        return true;
                }
            }
            catch { return false; }
        }

        /// <summary>Process range.</summary>
        /// <param name="subRange">Range to tag.</param>
        /// <param name="lid">Language of the range.</param>
        /// <returns></returns>
        protected bool ProcessRange(Microsoft.Office.Interop.Word.Range subRange, WdLanguageID lid)
        {
            // A null range returns false. Through ProcessLanguageChanges and TagSpanSection this
            // makes TagParagraphSection stop.
            if (subRange == null)
                return false;

            var txt = subRange.Text;
            // Outside tables, a range without text can still carry a pleading number. It then gets
            // only the pleading span. Without a number, false is returned.
            if (!_isTableRange && string.IsNullOrEmpty(txt)) //Empty text may still carry a pleading number
            {
                if (PleadingUtility.GetPleadingNumberForSingleLine(subRange) is int pleadNum)
                {
                    CreatePleadingSpanTag(subRange, lid, pleadNum);
                    return true;
                }
                return false;
            }

            List<Microsoft.Office.Interop.Word.Range> sentences = null;
            bool isPleading = false;
            // Splits the range into lines by scanning, and flags it as pleading as soon as any
            // line has a pleading number.
            if (!UsePleadingScanSkip || PleadingUtility.AnyLineNumberingActive(subRange))
            {
                sentences = PleadingUtility.SplitRangeWithPleading_ByScan(subRange);
                if (sentences != null && sentences.Count > 0)
                {
                    foreach (var line in sentences)
                    {
                        if (PleadingUtility.GetPleadingNumberForSingleLine(line) is int pleadNum)
                        {
                            isPleading = true;
                            break;
                        }
                    }
                }
            }
            
            // The text of the paragraph range is compared below. For a span inside a table whose
            // parent tag is TD, this is the text of the whole cell paragraph.
            int tblCount = subRange.Tables.Count;
            var parentTxt = _range.Text; //For span which is inside table but parent tag is <TD>
            var subrngListFmt = subRange.ListFormat;
            string listStr = subrngListFmt.ListString;

            if (!isPleading || _isTableRange)
            {
                // One span for the whole range. An empty range still gets a span when it has a
                // list string, holds exactly one table and the paragraph text is empty.
                if (!IsEmpty(subRange.Text) || (!string.IsNullOrWhiteSpace(listStr) && tblCount == 1 && IsEmpty(parentTxt)))
                    CreateSpanTag(subRange, lid);
            }
            else
            {
                // This number comes from the whole paragraph, so every line below receives the
                // same pleading number.
                var pleadingNumber = PleadingUtility.GetPleadingNumberForSingleLine(_range);
                bool isEmptyTable = !string.IsNullOrWhiteSpace(listStr) && tblCount == 1 && IsEmpty(parentTxt);
                // Each visible line gets a text span followed by a pleading span. An empty line
                // gets only the pleading span.
                foreach (var line in sentences)
                {
                    var lineText = line.Text;
                    if (!IsEmpty(lineText) || isEmptyTable)
                    {
                        CreateSpanTag(line, lid);
                        if (pleadingNumber.HasValue)
                        {
                            CreatePleadingSpanTag(line, lid, pleadingNumber);
                        }
                    }
                    else if (IsEmpty(lineText) && isPleading)
                    {
                        if (pleadingNumber.HasValue)
                        {
                            CreatePleadingSpanTag(line, lid, pleadingNumber);
                        }
                    }
                }
            }
            return true;
        }

       
        /// <summary> Create pleading span tag. </summary>
        /// <param name="subRange"> Range of the line. </param>
        /// <param name="lid"> Language of the range. </param>
        /// <param name="num"> Pleading number. </param>
        /// <returns> Bool value true for tag created . </returns>
        protected bool CreatePleadingSpanTag(Microsoft.Office.Interop.Word.Range subRange, WdLanguageID lid, int? num)

        {
            try
            {
                // A null number creates no node and still returns true.
                if (num == null)
                    return true;

                bool isAdded = false;
                BoundingBox boundingBox = GetRangeBoundingBox(subRange);
                float left = boundingBox.Left;
                float top = boundingBox.Top;
                float bottom = boundingBox.Bottom;
                float right = boundingBox.Right;
                var stxt = subRange.Text;
                var ptxt = _range.Text;
                var flds = _range.Fields;
                // Left equal to float.MaxValue means no position was found. Such a range inside a
                // TOC paragraph that is not the whole paragraph is skipped.
                if (left == float.MaxValue)
                {
                    if (flds.Count > 0 && flds[1].Type == WdFieldType.wdFieldTOC && ptxt != stxt)
                        return true;

                    isAdded = ptxt.Contains("\u000B") || stxt.Contains("\u000B");
                }

                string elementId = UniqueId;
                XmlNode spanNode = _tagsDoc.CreateNode(XmlNodeType.Element, "Span", "");
                spanNode.SetXMLAttributeValue(enMetaTags.id, elementId);
                spanNode.SetXMLAttributeValue(enMetaTags.type, StoryID);
                spanNode.SetXMLAttributeValue(enMetaTags.start, subRange.Start);
                spanNode.SetXMLAttributeValue(enMetaTags.end, subRange.End);
                // The layer is incremented before it is written, so the pleading span sits above
                // the text span created just before it.
                layerAdjustment++;
                spanNode.SetXMLAttributeValue(enMetaTags.layer, Layer);
                spanNode.SetXMLAttributeValue(enMetaTags.dataType, "text");
                spanNode.SetXMLAttributeValue(enMetaTags.x1, left);
                spanNode.SetXMLAttributeValue(enMetaTags.y1, top);
                spanNode.SetXMLAttributeValue(enMetaTags.x2, right);
                spanNode.SetXMLAttributeValue(enMetaTags.y2, bottom);
                spanNode.SetXMLAttributeValue(enMetaTags.pageIndex, CurrentPageNo);                               

                // The span's text is the number itself. For example, 12 becomes "12", with length
                // 2.
                string strTemp = num.ToString();

                spanNode.SetXMLAttributeValue(enMetaTags.length, strTemp.Length);
                spanNode.SetXMLAttributeValue(enMetaTags.printOrder, PrintOrder.ToString());                
                spanNode.SetXMLAttributeValue(enMetaTags.language, MSWordUtility.GetISO693LanguageIdentifier(lid));
                var encodedStr = !string.IsNullOrWhiteSpace(strTemp) ? XMLUtilities.Encode(strTemp) : strTemp;
                spanNode.SetXMLAttributeValue(enMetaTags.text, encodedStr);
                MSWordUtility.GetTextColorForRange(subRange, out var fcol, out var bcol);
                spanNode.SetXMLAttributeValue(enMetaTags.pleading, "yes");
                spanNode.SetXMLAttributeValue(enMetaTags.changeType, "Pagination");
                spanNode.SetXMLAttributeValue(enMetaTags.changeUID, "");
                // When the foreground contains FFFFFF or equals the background, the foreground is
                // written together with a fixed background color.
                if (fcol.Contains("FFFFFF") || fcol == bcol)
                {
                    var tmpcol = "184DBA";
                    spanNode.SetXMLAttributeValue(enMetaTags.fcolor, fcol);
                    spanNode.SetXMLAttributeValue(enMetaTags.bcolor, tmpcol);
                }

                // The pleading span goes under the current structure node and is registered. Its
                // dataElementOrder is set afterwards.
                AddDataNode(spanNode, CurrentStrcturNode);
                RegisterDataNode(spanNode);
                if (isAdded)
                    spanNode.SetXMLAttributeValue(enMetaTags.dataElementOrder, 0);

                return true;
            }
            catch (Exception e)
            {
                log.Error(e);
                throw;
            }
        }

        /// <summary> Create span tag. </summary>
        /// <param name="subRange"> Range of the span. </param>
        /// <param name="lid"> Language of the range. </param>
        /// <returns> Bool value true for tag created . </returns>
        protected bool CreateSpanTag(Microsoft.Office.Interop.Word.Range subRange, WdLanguageID lid) {
            try
            {
                
                // Null ranges and ranges holding only an LRM create no node and count as done.
                if (subRange == null)
                    return true;
                string stxt = subRange.Text;
                if (stxt == null || stxt == "\u200E") // If you see LRMs, dont create span for them
                    return true;

                var subrngListFmt = subRange.ListFormat;
                string listStr = subrngListFmt.ListString;
                bool isAdded = false;

                BoundingBox boundingBox = GetRangeBoundingBox(subRange);
                float left = boundingBox.Left;
                float top = boundingBox.Top;
                float bottom = boundingBox.Bottom;
                float right = boundingBox.Right;
                if (left == float.MaxValue)
                {
                    var flds = _range.Fields;
                    var ptxt = _range.Text;
                    if (flds.Count > 0 && flds[1].Type == WdFieldType.wdFieldTOC && ptxt != stxt)
                        return true;
                    isAdded = ptxt.Contains("\u000B") || stxt.Contains("\u000B");
                    // When the paragraph is being tagged on a page other than its own, the
                    // position is taken from the text rectangle that Word reports for the range,
                    // if there is one.
                    if (boundingBox.Left == float.MaxValue && CurrentPageNo != PageNumber)
                    {
                        var doc = WordConverter.WWin.Document;
                        if (doc != null && MSWordUtility.GetTextRectangleForRange(doc, subRange, out var _, out var rect) && rect != null)
                        {
                            try
                            {
                                boundingBox = GetRangeBoundigBoxFromRectangle(subRange, rect);
                                left = boundingBox.Left;
                                top = boundingBox.Top;
                                bottom = boundingBox.Bottom;
                                right = boundingBox.Right;
                            }
                            finally
                            {
                                ComCleanup.ReleaseComObject(rect);
                            }
                        }
                    }                  
                }

                string elementId = UniqueId;
                int adjStart = subRange.Start;
                int adjEnd = subRange.End;
                int paraStart = _range.Start;
                int paraEnd = _range.End;

                XmlNode spanNode = _tagsDoc.CreateNode(XmlNodeType.Element, "Span", "");
                spanNode.SetXMLAttributeValue(enMetaTags.id, elementId);
                spanNode.SetXMLAttributeValue(enMetaTags.type, StoryID);
                spanNode.SetXMLAttributeValue(enMetaTags.start, adjStart);
                spanNode.SetXMLAttributeValue(enMetaTags.end, adjEnd);
                // Incremented before Layer is read, so each span of the paragraph gets its own,
                // higher layer.
                layerAdjustment++;
                spanNode.SetXMLAttributeValue(enMetaTags.layer, Layer);
                spanNode.SetXMLAttributeValue(enMetaTags.dataType, "text");
                spanNode.SetXMLAttributeValue(enMetaTags.x1, left);
                spanNode.SetXMLAttributeValue(enMetaTags.y1, top);
                spanNode.SetXMLAttributeValue(enMetaTags.x2, right);
                spanNode.SetXMLAttributeValue(enMetaTags.y2, bottom);
                spanNode.SetXMLAttributeValue(enMetaTags.pageIndex, CurrentPageNo);
                try
                {
                    // Text starting with a form feed that has a list string, under a structure
                    // node that has a parent, is dropped without adding the node.
                    if ((stxt.StartsWith("\f")) && CurrentStrcturNode.ParentNode != null && !string.IsNullOrWhiteSpace(listStr))
                        return true;
                }
                catch { }
                spanNode.SetXMLAttributeValue(enMetaTags.printOrder, PrintOrder.ToString());

                spanNode.SetXMLAttributeValue(enMetaTags.language, MSWordUtility.GetISO693LanguageIdentifier(lid));
                // In multi-tag paragraphs each span first gets its own structure node, which
                // becomes current and receives this span below.
                if ((containsMultipleTags))
                    CreateStructureXmlNode(subRange);

                string CurPageNo = CurrentPageNo.ToString();
                string spanStart = adjStart.ToString();
                string spanEnd = adjEnd.ToString();
                // A data node with the same page, story, start and end is an earlier copy of this
                // span. It is unregistered and removed so that this span replaces it.
                XmlNode datanode = DataNodeBySpanKey(CurPageNo, StoryID, spanStart, spanEnd);

                if (datanode != null)
                {
                    UnregisterDataNode(datanode);
                    _rootDataNode.RemoveChild(datanode);                   
                }
                else if (stxt.Length > 0 && stxt[0] == 14 && !(adjEnd > Parent.End))
                {
                    // First character code 14, within the parent's end: the earlier node with the
                    // same escaped text is replaced. This span takes its parentId, and the node
                    // sharing its start is moved to this span's start with zero length.
                    string escaped = SecurityElement.Escape(stxt);
                    datanode = DataNodeByText(escaped);
                    if (datanode is XmlNode dn)
                    {
                        UnregisterDataNode(datanode);
                        _rootDataNode.RemoveChild(datanode);
                        spanNode.SetXMLAttributeValue(enMetaTags.parentId,
                            dn.GetXMLAttributeValue(enMetaTags.parentId));

                        string startStr = dn.GetXMLAttributeValue(enMetaTags.start);
                        datanode = DataNodeByStart(startStr);
                        if (datanode is XmlNode startNode)
                        {
                            UnregisterDataNode(datanode);
                            _rootDataNode.RemoveChild(datanode);
                            startNode.SetXMLAttributeValue(enMetaTags.pageIndex, CurrentPageNo);
                            startNode.SetXMLAttributeValue(enMetaTags.start, adjStart);
                            startNode.SetXMLAttributeValue(enMetaTags.end, adjStart);
                            AddDataNode(startNode, null);
                            RegisterDataNode(startNode);
                        }

                        AddDataNode(spanNode, null);
                        RegisterDataNode(spanNode);
                    }
                }
                // Inline-shape placeholder characters are removed from the text, which changes its
                // length but not the span's start and end.
                string strTemp = stxt;
                // Remove the placeholder characters of the inline shapes lying in this span from its text.
                strTemp = RemoveInlineShapePlaceholders(subRange, strTemp, adjStart);

                try
                {
                    var subFlds = subRange.Fields;
                    // Exactly one field and no hyperlinks: the text is padded with spaces to the
                    // field code's length. For example, "5" with a 6-character code becomes "5"
                    // followed by five spaces.
                    if (subFlds.Count == 1 && subRange.Hyperlinks.Count == 0)
                    {
                        string codeTxt = subFlds[1].Code.Text;
                        // Pad the text to the length of the field code
                        strTemp = (!string.IsNullOrWhiteSpace(codeTxt)) ? strTemp.PadRight(codeTxt.Length, ' ') : strTemp;
                    }
                    else if (adjStart == paraStart
                        && ((CurrentStrcturNode != null && (CurrentStrcturNode.ParentNode == null || !CurrentStrcturNode.ParentNode.Name.StartsWith("LBody")))
                            || (CurrentStrcturNode == null && containsMultipleTags)))
                    {
                        // Prefix the list number when the span starts the paragraph outside a list body
                        if (!string.IsNullOrWhiteSpace(listStr) && listStr != "˗")
                            strTemp = listStr + " " + strTemp;
                    }
                    else if (adjStart == paraStart && subRange.Tables.Count == 1)
                    {
                        // A table span at the paragraph start with no StoryID shows only the list
                        // string, and its type becomes the range's story type.
                        if (!string.IsNullOrWhiteSpace(listStr) && StoryID == null)
                        {
                            strTemp = listStr;
                            spanNode.SetXMLAttributeValue(enMetaTags.type, subRange.StoryType);
                        }
                    }
                }
                catch { }

                // Whitespace-only text gets no length attribute. Its text is written unencoded.
                if (!string.IsNullOrWhiteSpace(strTemp))
                    spanNode.SetXMLAttributeValue(enMetaTags.length, strTemp.Length);

                var encodedStr = !string.IsNullOrWhiteSpace(strTemp) ? XMLUtilities.Encode(strTemp) : strTemp;
                spanNode.SetXMLAttributeValue(enMetaTags.text, encodedStr);
                int tablecount = subRange.Tables.Count;
                // A top-level structure node whose span contains a table is flagged containsTable,
                // and the duplicate handling below is then skipped.
                if (CurrentStrcturNode != null && CurrentStrcturNode.ParentNode == null && tablecount > 0)
                {
                    spanNode.SetXMLAttributeValue(enMetaTags.containsTable, "yes"); //this is responsible to tag <TABLE> if <TD> node is not there because some issues..
                }
                MSWordUtility.GetTextColorForRange(subRange, out var fcol, out var bcol);
                if (fcol.Contains("FFFFFF") || fcol == bcol)
                {
                    spanNode.SetXMLAttributeValue(enMetaTags.fcolor, fcol);
                    spanNode.SetXMLAttributeValue(enMetaTags.bcolor, "184DBA");
                }

                // Set when the paragraph continues on a later page. It selects next-page ordering
                // after the span is added.
                bool isAddedForNextPage = false;
                var pdngAttr = spanNode.GetXMLAttributeValue(enMetaTags.pleading);
                var structTypeAttr = spanNode.GetXMLAttributeValue(enMetaTags.containsTable);

                // All duplicate and page-continuation handling needs a numeric page index on the
                // current structure node. Without one, the span is added directly.
                if(int.TryParse(CurrentStrcturNode.GetXMLAttributeValue(enMetaTags.pageIndex), out var structPageIndex))
                {
                    if ( (string.IsNullOrEmpty(pdngAttr) || pdngAttr.ToLower() != "yes") && ( string.IsNullOrEmpty(structTypeAttr) || structTypeAttr.ToLower() != "yes") )
                    {                       
                        // Asks for an earlier data node holding the same content. Its id, when
                        // found, drives the replacement rules below.
                        var prevDataNodeId = GetDuplicatedDataNode(spanNode, _isTableRange);
                        if(!string.IsNullOrWhiteSpace(prevDataNodeId))
                        {
                            var datanodePara = DataNodeById(prevDataNodeId);
                            if (datanodePara != null)
                            {
                                // Marks that this paragraph's content was seen before. The flag
                                // stays set for the paragraph's later spans and note references.
                                _isRangeAddedBefore = true;
                                // When the earlier copy is on an earlier page, the new span is
                                // dropped and the earlier node is kept.
                                if (int.TryParse(datanodePara.GetXMLAttributeValue(enMetaTags.pageIndex), out var prevPageIndex) && (CurrentPageNo > prevPageIndex))
                                {
                                    return true;  //ignore child data nodes when page node exists
                                }
                                else if (CurrentPageNo == prevPageIndex)
                                {
                                    if (float.TryParse(datanodePara.GetXMLAttributeValue(enMetaTags.y1), out var y1temp) && float.TryParse(datanodePara.GetXMLAttributeValue(enMetaTags.y2), out var y2temp))
                                    {
                                        // Same page but a different vertical position: the earlier
                                        // node is replaced. Its text and length are copied only
                                        // when duplicatedDataNodeHasDiffChar reports a difference.
                                        if (top != y1temp || bottom != y2temp)
                                        {
                                            // Only copy the text and length when the characters differ.
                                            if (duplicatedDataNodeHasDiffChar(spanNode, datanodePara))
                                            {
                                                spanNode.SetXMLAttributeValue(enMetaTags.text, datanodePara.GetXMLAttributeValue(enMetaTags.text));
                                                spanNode.SetXMLAttributeValue(enMetaTags.length, datanodePara.GetXMLAttributeValue(enMetaTags.length));
                                            }
                                            string parentId = datanodePara.GetXMLAttributeValue(enMetaTags.parentId);
                                            if (!string.IsNullOrWhiteSpace(parentId))
                                            {
                                                var childDatanodes = DataNodesByParentId(parentId);
                                                // When the earlier node was its parent's only data
                                                // node, the parent structure node and the node are
                                                // both removed.
                                                if(childDatanodes?.Count() == 1)
                                                {
                                                    var dwdNode1 = StructNodeById(parentId);
                                                    if (dwdNode1 != null)
                                                        dwdNode1.ParentNode.RemoveChild(dwdNode1);
                                                    datanodePara.ParentNode.RemoveChild(datanodePara);
                                                }
                                                else if(childDatanodes?.Count() > 1 && childDatanodes[0].GetXMLAttributeValue(enMetaTags.id) == datanodePara.GetXMLAttributeValue(enMetaTags.id))
                                                {
                                                    // When it is the first of several siblings, all of
                                                    // them are removed.
                                                    foreach(var dataNode in childDatanodes)
                                                    {
                                                        dataNode.ParentNode.RemoveChild(dataNode);
                                                    }    
                                                }
                                                else
                                                {
                                                    // Otherwise only the earlier node is removed.
                                                    datanodePara.ParentNode.RemoveChild(datanodePara);
                                                }

                                                // Update parent start/end to match child nodes after cleanup
                                                // This prevents misalignment when content spans page boundaries
                                                var parentNode = StructNodeById(parentId);
                                                if (parentNode != null)
                                                {
                                                    // The parent's start and end are rebuilt from the
                                                    // registered data nodes and its direct children that
                                                    // are left. For example, children 100–120 and
                                                    // 130–150 give start 100 and end 150. An attribute
                                                    // is written only when the value changes.
                                                    int minStart = int.MaxValue;
                                                    int maxEnd = 0;
                                                    var remainingChildren = DataNodesByParentId(parentId);
                                                    if (remainingChildren != null)
                                                    {
                                                        foreach (var child in remainingChildren)
                                                        {
                                                            if (child != null)
                                                            {
                                                                int childStart, childEnd;
                                                                if (int.TryParse(child.GetXMLAttributeValue(enMetaTags.start), out childStart) && childStart < minStart)
                                                                    minStart = childStart;
                                                                if (int.TryParse(child.GetXMLAttributeValue(enMetaTags.end), out childEnd) && childEnd > maxEnd)
                                                                    maxEnd = childEnd;
                                                            }
                                                        }
                                                    }
                                                    // Also check direct content children
                                                    foreach (XmlNode child in parentNode.ChildNodes)
                                                    {
                                                        if (child != null)
                                                        {
                                                            int childStart, childEnd;
                                                            if (int.TryParse(child.GetXMLAttributeValue(enMetaTags.start), out childStart) && childStart < minStart)
                                                                minStart = childStart;
                                                            if (int.TryParse(child.GetXMLAttributeValue(enMetaTags.end), out childEnd) && childEnd > maxEnd)
                                                                maxEnd = childEnd;
                                                        }
                                                    }
                                                    if (minStart != int.MaxValue && int.TryParse(parentNode.GetXMLAttributeValue(enMetaTags.start), out int currStart) && minStart != currStart)
                                                        parentNode.SetXMLAttributeValue(enMetaTags.start, minStart.ToString());
                                                    if (maxEnd != 0 && int.TryParse(parentNode.GetXMLAttributeValue(enMetaTags.end), out int currEnd) && maxEnd != currEnd)
                                                        parentNode.SetXMLAttributeValue(enMetaTags.end, maxEnd.ToString());
                                                }
                                            }
                                        }
                                    }

                                }
                            }
                        }

                        // The structure node was opened on an earlier page and this paragraph is
                        // now tagged on another page. The node's end grows to the paragraph end,
                        // and the span is ordered as a next-page item.
                        if (structPageIndex < CurrentPageNo && CurrentPageNo != PageNumber)
                        {
                            // Extend the parent structure node's end to the paragraph end when the
                            // paragraph continues on a following page
                            if (int.TryParse(CurrentStrcturNode.GetXMLAttributeValue(enMetaTags.end), out var parentEnd) && paraEnd > parentEnd)
                            {
                                CurrentStrcturNode.SetXMLAttributeValue(enMetaTags.end, paraEnd);
                            }
                            isAddedForNextPage = true;
                        }
                    }
                }
                // Adding and registering come before the order attributes, because those are set
                // on the node already placed.
                AddDataNode(spanNode, CurrentStrcturNode);
                RegisterDataNode(spanNode);
                //the span continues on the next page or its range was added before: order it as a next page item
                if (isAddedForNextPage || _isRangeAddedBefore)
                    spanNode.SetXMLAttributeValue(enMetaTags.dataElementOrder, GetDataElementOrderForNextPageItem(spanNode.GetXMLAttributeValue(enMetaTags.id)));
                // Set last, so the 0 order for spans without a position overrides any next-page
                // order.
                if (isAdded) 
                    spanNode.SetXMLAttributeValue(enMetaTags.dataElementOrder, 0);
                return true;
            }
            catch (Exception e)
            {
                log.Error(e);
                throw;
            }
        }

        /// <summary> Tag inline shape. </summary>
        /// <param name="inlineShape"> Wdinlineshape. </param>
        /// <param name="shapeIndex"> Shape index. </param>
        /// <returns> Bool value true for tag created . </returns>
        protected bool TagInlineShape(InlineShape inlineShape, int shapeIndex)
        {
            // Horizontal lines produce no node and count as tagged.
            if (inlineShape.Type == WdInlineShapeType.wdInlineShapeHorizontalLine)
               return true;

            Microsoft.Office.Interop.Word.Range shapeRg = inlineShape.Range;
            int start = shapeRg.Start;
            int end = shapeRg.End;

            var hyperlinks = shapeRg.Hyperlinks;
            int hyperlinkCount = hyperlinks.Count;

            // The page comes from the shape's own range, not from CurrentPageNo.
            int pgNo = (int)shapeRg.get_Information(WdInformation.wdActiveEndPageNumber);
            // The shape's subType meta attribute decides between a Formula and a Figure element.
            bool isFormula = (inlineShape.GetMetaAtt(enMetaTags.subType) == "yes");
            XmlNode rectnode = _tagsDoc.CreateNode(XmlNodeType.Element, isFormula ? "Formula" : "Figure", "");

            rectnode.SetXMLAttributeValue(enMetaTags.pageIndex, pgNo.ToString());
            rectnode.SetXMLAttributeValue(enMetaTags.type, StoryID);
            string rectId = UniqueId;
            rectnode.SetXMLAttributeValue(enMetaTags.structuretype, "Inline");
            rectnode.SetXMLAttributeValue(enMetaTags.id, rectId);
            // Pen width is the outside border width. It is 0 when the shape has no borders.
            int penWidth = inlineShape.Borders.Count != 0 ? (int)inlineShape.Borders.OutsideLineWidth : 0;
            rectnode.SetXMLAttributeValue(enMetaTags.ppenwidht, penWidth);
            BoundingBox boundingBox = Utility.GetShapeBoundingBox(inlineShape);
            string shpId = inlineShape.GetID();

            Microsoft.Office.Interop.Word.Field shapeField = inlineShape.Field;
            // A label control gets its caption as alternative text. Its box starts at the field
            // result's left, is as wide as the control, and uses the top and bottom of the
            // result's first character.
            if (shapeField != null && shapeField.OLEFormat != null && shapeField.OLEFormat.ClassType != null
                && shapeField.OLEFormat.ClassType.ToLower().StartsWith("forms.label."))
            {
                // Label controls: use the caption as alternative text and the field result for the position
                object labelControl = shapeField.OLEFormat.Object;
                inlineShape.AlternativeText = (string)shapeField.GetType().InvokeMember("Caption", System.Reflection.BindingFlags.GetProperty, null, labelControl, null);
                MSWordUtility.GetCharacterLeftAndRight(shapeField.Result, shapeField.Result.Start, out float left, out float right, false);
                right = Convert.ToSingle(shapeField.GetType().InvokeMember("Width", System.Reflection.BindingFlags.GetProperty, null, labelControl, null));
                right += left;
                Utility.GetCharacterTopAndBottom(shapeField.Result, 1, out float top, out float bottom);
                rectnode.SetXMLAttributeValue(enMetaTags.x1, left.ToString());
                rectnode.SetXMLAttributeValue(enMetaTags.y1, top.ToString());
                rectnode.SetXMLAttributeValue(enMetaTags.x2, right.ToString());
                rectnode.SetXMLAttributeValue(enMetaTags.y2, bottom.ToString());
            }
            else
            {
                rectnode.SetXMLAttributeValue(enMetaTags.x1, boundingBox.Left);
                rectnode.SetXMLAttributeValue(enMetaTags.y1, boundingBox.Top);
                rectnode.SetXMLAttributeValue(enMetaTags.x2, boundingBox.Right);
                rectnode.SetXMLAttributeValue(enMetaTags.y2, boundingBox.Bottom);
                // The polygon is the bounding box grown by one point on each side. For example,
                // Left 10, Top 20, Width 30 and Height 5 give 9, 19, 41, 26.
                BoundingBox polygonBox = new BoundingBox(boundingBox.Left - 1f, boundingBox.Top - 1f, boundingBox.Left + boundingBox.Width + 1f, boundingBox.Top + boundingBox.Height + 1f);
                BoundingPolygon polygon = new BoundingPolygon(polygonBox);
                rectnode.SetXMLAttributeValue(enMetaTags.xPath, polygon.XPath());
                rectnode.SetXMLAttributeValue(enMetaTags.yPath, polygon.YPath());

                bool isPleading = inlineShape.GetMetaAtt(enMetaTags.pleading) == "yes";
                try
                {
                    // A shape counts as pleading when its meta attribute says so, or when a data
                    // node with its shape id already exists on the current page.
                    if (!isPleading)
                        isPleading = DataNodeByShapeId(CurrentPageNo.ToString(), shpId) != null;
                }
                catch { }
                if (isPleading)
                {
                    rectnode.SetXMLAttributeValue(enMetaTags.pleading, "yes");
                    rectnode.SetXMLAttributeValue(enMetaTags.changeType, "Pagination");
                    rectnode.SetXMLAttributeValue(enMetaTags.changeUID, "");
                }
                rectnode.SetXMLAttributeValue(enMetaTags.AltTxt, inlineShape.GetMetaAtt(enMetaTags.AltTxt));
                rectnode.SetXMLAttributeValue(enMetaTags.actualText, inlineShape.GetMetaAtt(enMetaTags.actualText));
            }
            // AlternativeText is read after the label caption may have been assigned, so labels
            // write their caption here.
            rectnode.SetXMLAttributeValue(enMetaTags.altText, XMLUtilities.Encode(inlineShape.AlternativeText ?? ""));

            rectnode.SetXMLAttributeValue(enMetaTags.start, start.ToString());
            rectnode.SetXMLAttributeValue(enMetaTags.end, end.ToString());
            // Incremented before Layer is read, in the same way as spans.
            layerAdjustment++;
            rectnode.SetXMLAttributeValue(enMetaTags.layer, Layer);
            rectnode.SetXMLAttributeValue(enMetaTags.dataType, "figure");
            rectnode.SetXMLAttributeValue(enMetaTags.cycleInfo, "0");
            rectnode.SetXMLAttributeValue(enMetaTags.printOrder, PrintOrder.ToString());
            rectnode.SetXMLAttributeValue(enMetaTags.isInlineShape, "yes");            
            rectnode.SetXMLAttributeValue(enMetaTags.shapeId, shpId);

            // The figure goes under the current structure node. Its hyperlinks are tagged after it
            // is added.
            AddDataNode(rectnode, CurrentStrcturNode);
            RegisterDataNode(rectnode);
            try
            {
                if (hyperlinkCount > 0)
                {                    
                    var hit = shapeRg.Hyperlinks.GetEnumerator();
                    string dispTxt = rectnode.GetXMLAttributeValue(enMetaTags.AltTxt);
                    // The resource text for "no display text" is treated as empty.
                    if (dispTxt == ResourceManager.GetString("DIALOG_LINK_NO_DISPLAY_TEXT")) dispTxt = string.Empty;
                    while (hit.MoveNext())
                    {
                        if (!(hit.Current is Hyperlink hyperlinkCOM))
                            continue;

                        // javascript: links are skipped.
                        if ((hyperlinkCOM.Address ?? string.Empty).ToLower().StartsWith("javascript:"))
                        {
                            continue;
                        }

                        hyperlinkCOM.SetMetaAtt(enMetaTags.AltTxt, dispTxt);
                        XmlNode linkPCNode;
                        string parentId = UniqueId;
                        // Without a current structure node, a P node is created for the link.
                        // AddStructureNode makes it current.
                        if (CurrentStrcturNode == null)
                        {                            
                            linkPCNode = _tagsDoc.CreateNodeWithAttributes("P", "", new Dictionary<enMetaTags, object>()
                            {
                            { enMetaTags.id, parentId},
                            { enMetaTags.pageIndex, pgNo},
                            { enMetaTags.start, shapeRg.Start},
                            { enMetaTags.end, shapeRg.End},
   
                            { enMetaTags.type, StoryID},
                            { enMetaTags.layer, Layer},
                            { enMetaTags.dataType, "text"},
                            { enMetaTags.printOrder, PrintOrder},
                            { enMetaTags.pdfTag, "P"},
                            { enMetaTags.text, " "}

                            });

                            AddStructureNode(linkPCNode, inlineShape.Range);
                        }

                        XmlNode linkNode = null;
                        // Only absolute http or https addresses get the Link data node built here.
                        // Any other address goes through LinkData.
                        if(Uri.TryCreate(hyperlinkCOM.Address, UriKind.Absolute, out var hyperlinkAddress) && 
                            (hyperlinkAddress.Scheme == Uri.UriSchemeHttp || hyperlinkAddress.Scheme == Uri.UriSchemeHttps))
                        {
                            string href = UniqueId;
                            linkNode = _tagsDoc.CreateNodeWithAttributes("Link", "", new Dictionary<enMetaTags, object>()
                            {
                                { enMetaTags.id, href},
                                { enMetaTags.pageIndex, pgNo},
                                { enMetaTags.start, shapeRg.Start},
                                { enMetaTags.end, shapeRg.End},

                                { enMetaTags.type, StoryID},
                                { enMetaTags.layer, Layer},
                                { enMetaTags.dataType, "text"},
                                { enMetaTags.printOrder, PrintOrder},
                                { enMetaTags.AltTxt, XMLUtilities.Encode(dispTxt)},
                                { enMetaTags.pdfTag, "Link"},
                                { enMetaTags.text, " "},
                                { enMetaTags.parentId, parentId }
                            });

                            AddDataNode(linkNode, CurrentStrcturNode);
                            RegisterDataNode(linkNode);

                            // A separate hyperlink node is created, tied through parentId to the
                            // Link data node, and appended to hyperlinksNode.
                            linkNode = CreateHyperlinkNode(hyperlinkCOM, PageNumber);

                            linkNode.SetXMLAttributeValue(enMetaTags.start, start);
                            linkNode.SetXMLAttributeValue(enMetaTags.end, end);
                            linkNode.SetXMLAttributeValue(enMetaTags.type, StoryID);
                            linkNode.SetXMLAttributeValue(enMetaTags.id, UniqueId);
                            linkNode.SetXMLAttributeValue(enMetaTags.parentId, href);
                            linkNode.SetXMLAttributeValue(enMetaTags.AltTxt, dispTxt);
                            hyperlinksNode.AppendChild(linkNode);
                        }
                        else
                        {
                            linkNode = LinkData(hyperlinkCOM, shapeRg);
                        }

                        if (linkNode != null)
                        {
                            linkNode.SetXMLAttributeValue(enMetaTags.x1, boundingBox.Left);
                            linkNode.SetXMLAttributeValue(enMetaTags.x2, boundingBox.Right);
                            linkNode.SetXMLAttributeValue(enMetaTags.y1, boundingBox.Top);
                            linkNode.SetXMLAttributeValue(enMetaTags.y2, boundingBox.Bottom);

                        }
                    }

                    // Any shape that had hyperlinks is marked pleading with change type
                    // Pagination, even when every link was skipped.
                    rectnode.SetXMLAttributeValue(enMetaTags.pleading, "yes");
                    rectnode.SetXMLAttributeValue(enMetaTags.changeType, "Pagination");
                    rectnode.SetXMLAttributeValue(enMetaTags.changeUID, "");
                }
            } catch (Exception e) {
                // Errors while tagging links are swallowed so that the figure stays tagged. Only
                // access violations are logged.
                if (e is AccessViolationException)
                    ErrorLogger.LogException(e);
            }            
            return true;
        }

        /// <summary> Create hyperlink tags. </summary>
        /// <param name="hyperlink"> Word hyperlink. </param>
        /// <param name="inlineShapeStartIndex"> Start of an inline shape inside the hyperlink. </param>
        /// <returns> Bool value true for tag created . </returns>
        protected bool CreateHyperlinkTags(Microsoft.Office.Interop.Word.Hyperlink hyperlink, int inlineShapeStartIndex)
        {
            // The hyperlink's own range is the tagged range. A null hyperlink reaches the private
            // overload as null and returns false.
            return CreateHyperlinkTags(hyperlink, hyperlink?.Range, inlineShapeStartIndex);
        }

        private bool CreateHyperlinkTags(Microsoft.Office.Interop.Word.Hyperlink hyperlink, Microsoft.Office.Interop.Word.Range txtrg, int inlineShapeStartIndex)
        {
            if (hyperlink == null)
                return false;

            var displayUri = hyperlink.TextToDisplay;

            // A hyperlink with no display text and no range text is skipped and counts as tagged.
            if ((displayUri == null || displayUri.Equals("")) && txtrg.Text == null)
                return true;

            // In multi-tag paragraphs the hyperlink gets its own structure node, which becomes
            // current.
            if (containsMultipleTags)
                CreateStructureXmlNode(txtrg);

            int end = txtrg.End;
            // A shape inside the link splits it. For example, with a link 50–60 and a shape at 55:
            // 50–55 becomes link text, the shape becomes a figure, and 56–60 becomes link text.
            // Empty parts are skipped.
            if (inlineShapeStartIndex > 0 && inlineShapeStartIndex < end)
            {
                Microsoft.Office.Interop.Word.Range frg = GetSubRange(txtrg, txtrg.Start, inlineShapeStartIndex);

                if (!IsEmpty(frg.Text))
                    LinkData(hyperlink, frg);

                // The shape is taken as the first inline shape of the range, which is the one
                // whose start was passed in.
                Microsoft.Office.Interop.Word.InlineShape inlineShape = txtrg.InlineShapes[1];
                if (!TagInlineShape(inlineShape, 1))
                    return false;

                frg = GetSubRange(txtrg, inlineShapeStartIndex + 1, end);
                if (!IsEmpty(frg.Text))
                    LinkData(hyperlink, frg);
            }
            else
            {
                try
                {
                    string str = txtrg.Text;
                    if (str.Contains("\u0002"))
                    {
                        var wordsOfTxt = txtrg.Words;
                        int wordCount = wordsOfTxt.Count;
                        Microsoft.Office.Interop.Word.Range refline = null;
                        for (int i = 1; i <= wordCount; i++)
                        {
                            Microsoft.Office.Interop.Word.Range refRange = wordsOfTxt[i];
                            // A note reference ends the pending hyperlink text, is tagged through
                            // TagReference, and starts a new stretch.
                            if (refRange.Endnotes.Count > 0 || refRange.Footnotes.Count > 0)
                            {
                                if (refline != null)
                                    LinkData(hyperlink, refline);

                                TagReference(refRange, refRange.Start, refRange.Text);
                                refline = null;
                            }
                            else
                            {
                                // Consecutive ordinary words are merged into one range by
                                // extending its end.
                                if (refline == null)
                                    refline = refRange;
                                else
                                    refline.End = refRange.End;
                            }
                        }
 
                        if(refline != null)
                            LinkData(hyperlink, refline);
                    }
                    else
                    {
                        LinkData(hyperlink, txtrg);
                    }                    
                }
                catch
                {
                    // If the word walk fails, the whole range is tagged as one hyperlink.
                    LinkData(hyperlink, txtrg);
                }
            }
            return true;
        }

        /// <summary> Link data. </summary>
        /// <param name="hyperlink"> Word hyperlink. </param>
        /// <param name="hyperlinkrange"> Range of the hyperlink to tag. </param>
        /// <returns> The hyperlink node. </returns>
        private XmlNode LinkData(Microsoft.Office.Interop.Word.Hyperlink hyperlink, Microsoft.Office.Interop.Word.Range hyperlinkrange)
        {
           
            int start = hyperlinkrange.Start;
            int end = hyperlinkrange.End;
            WdStoryType type = hyperlinkrange.StoryType;
            string txt = hyperlinkrange.Text;
            int pageEndInBookMark = 0;
            // The page is the page of the last character only when it is exactly the next page, so
            // a link that crosses one page break stays with its end. Any other value, or no last
            // character, gives CurrentPageNo. For example, on page 4: 5 stays 5, while 7 becomes
            // 4.
            var lastCharats = hyperlinkrange.Characters.Last;
            if (lastCharats != null)
            {
                pageEndInBookMark = (int)lastCharats.get_Information(WdInformation.wdActiveEndPageNumber);
            }
            pageEndInBookMark = pageEndInBookMark == CurrentPageNo + 1 ? pageEndInBookMark : CurrentPageNo;

            XmlNode linkStructNode = null;
            // A hyperlink with no address gets a Reference structure node. It carries a page index
            // only in text-frame stories.
            if (string.IsNullOrWhiteSpace(hyperlink.Address))
            {
                linkStructNode = _tagsDoc.CreateNode(XmlNodeType.Element, "Reference", "");
                linkStructNode.SetXMLAttributeValue(enMetaTags.id, UniqueId);
                linkStructNode.SetXMLAttributeValue(enMetaTags.start, start);
                linkStructNode.SetXMLAttributeValue(enMetaTags.end, end);
                linkStructNode.SetXMLAttributeValue(enMetaTags.type, type);
                if (type == WdStoryType.wdTextFrameStory)
                    linkStructNode.SetXMLAttributeValue(enMetaTags.pageIndex, pageEndInBookMark);
            }

            var pdFtag = "Link";
            // Without a character style, the second character's style is looked up, first through
            // OpenXML and then through Word with the " Char" suffix removed.
            if (hyperlinkrange.CharacterStyle == null && hyperlinkrange.Characters.Count > 1)
            {
                var secondChar = hyperlinkrange.Characters[2];
                string styleName = string.Empty;
                string baseStyleName = string.Empty;
                string styleId = CachedGetStyleID(secondChar.WordOpenXML);
                var openXmlStyle = LookupOpenXmlById(styleId);
                if (openXmlStyle != null)
                {
                    styleName = openXmlStyle.Name;
                    var baseStyle = openXmlStyle.BaseStyle;
                    if (baseStyle != null)
                        baseStyleName = baseStyle.Name;
                }
                else
                {
                    var wordStyle = secondChar.get_Style() as Microsoft.Office.Interop.Word.Style;
                    if (wordStyle != null)
                    {
                        styleName = wordStyle.NameLocal;
                        var wordBaseStyle = wordStyle.get_BaseStyle() as Microsoft.Office.Interop.Word.Style;
                        if (wordBaseStyle != null)
                            baseStyleName = wordBaseStyle.NameLocal;
                        if (styleName.EndsWith(" Char"))
                            styleName = styleName.Replace(" Char", "");
                    }
                }
                bool isMapped = false;
                // When the mapper maps that style to "Link", the style name itself becomes the
                // element name. Otherwise the element stays "Link".
                pdFtag = Styles2PDFMapper.GetPDFTag(styleName, baseStyleName, ref isMapped) == pdFtag ? styleName : pdFtag;
            }

            XmlNode spanNode;
            var hyperlinkAltTxt = hyperlink.GetMetaAtt(enMetaTags.AltTxt);
            // The alternative text is the AltTxt meta attribute if present, else the ScreenTip,
            // else the link text.
            string disp = (string)hyperlinkAltTxt ?? (string)hyperlink.ScreenTip ?? txt;

            string id = UniqueId;
            // The current structure node is saved because AddStructureNode makes the Reference
            // node current, and it is restored after the data node is added.
            XmlNode tempNode = CurrentStrcturNode;

            spanNode = _tagsDoc.CreateNodeWithAttributes(pdFtag, "", new Dictionary<enMetaTags, object>()
            {
                { enMetaTags.id, id},
                { enMetaTags.pageIndex, pageEndInBookMark},
                { enMetaTags.start, hyperlinkrange.Start},
                { enMetaTags.end, hyperlinkrange.End},

                { enMetaTags.type, StoryID},
                { enMetaTags.layer, Layer},
                { enMetaTags.dataType, "text"},
                { enMetaTags.printOrder, PrintOrder},
                { enMetaTags.AltTxt, XMLUtilities.Encode(disp)},
                { enMetaTags.pdfTag, "Link"},
                { enMetaTags.text, String.Concat(XMLUtilities.Encode(txt), " ")}
            });
            // The data node goes under the Reference node when one was created, and under the
            // current node otherwise.
            if (linkStructNode != null)
                AddStructureNode(linkStructNode, hyperlinkrange);
            AddDataNode(spanNode, CurrentStrcturNode);
            RegisterDataNode(spanNode);

            CurrentStrcturNode = tempNode;

            XmlNode hyperlinkNodeCOM = CreateHyperlinkNode(hyperlink, pageEndInBookMark);

            hyperlinkNodeCOM.SetXMLAttributeValue(enMetaTags.start, start);
            hyperlinkNodeCOM.SetXMLAttributeValue(enMetaTags.end, end);
            hyperlinkNodeCOM.SetXMLAttributeValue(enMetaTags.type, StoryID);
            hyperlinkNodeCOM.SetXMLAttributeValue(enMetaTags.id, UniqueId);
            // parentId points to the data node created above, which connects the hyperlink node to
            // its visible text.
            hyperlinkNodeCOM.SetXMLAttributeValue(enMetaTags.parentId, id);
            hyperlinkNodeCOM.SetXMLAttributeValue(enMetaTags.AltTxt, XMLUtilities.Encode(hyperlinkAltTxt));

            RegisterHyperlinkNode(hyperlinkNodeCOM);
            hyperlinksNode.AppendChild(hyperlinkNodeCOM);

            return hyperlinkNodeCOM;
        }

        /// <summary>
        /// Builds one line quad per DataPosition: x1 y1 x2 y1 x2 y2 x1 y2, with y1 the bottom and
        /// y2 the top. Quads are joined by spaces.
        /// </summary>
        private string GetQuadpoints(List<DataPosition> dps) {
            string y = "";
            foreach (DataPosition dp in dps) {
                string y2 = dp.LineBoundingBox.Top.ToString();
                string x1 = dp.LineBoundingBox.Left.ToString();
                string x2 = dp.LineBoundingBox.Right.ToString();
                string y1 = dp.LineBoundingBox.Bottom.ToString();
                if (y != "")
                    y = y + " ";
                // For example, Left 10, Right 50, Bottom 100 and Top 112 give "10 100 50 100 50
                // 112 10 112".
                y = y + x1 + " " + y1 + " " + x2 + " " + y1 + " " + x2 + " " + y2 + " " + x1 + " " + y2;
            }
            return y;
        }

        private string GetRectangle(List<DataPosition> dps) {
            float a = Single.MinValue;
            float b = Single.MinValue;
            float c = Single.MaxValue;
            float d = Single.MaxValue;
            foreach (DataPosition dp in dps) {
                if (a < dp.LineBoundingBox.Top)
                    a = dp.LineBoundingBox.Top;
                if (d > dp.LineBoundingBox.Bottom)
                    d = dp.LineBoundingBox.Bottom;
                if (b < dp.LineBoundingBox.Left)
                    b = dp.LineBoundingBox.Left;
                if (c > dp.LineBoundingBox.Right)
                    c = dp.LineBoundingBox.Right;
            }
            return b.ToString() + " " + a.ToString() + " " + c.ToString() + " " + d.ToString();
        }

        /// <summary> Tag hyperlink. </summary>
        /// <param name="hyperlink"> Word hyperlink. </param>
        /// <param name="rangeStartIndex"> Start of the tagged range. </param>
        /// <param name="inlineShapeStartIndex"> Start of an inline shape inside the hyperlink. </param>
        /// <returns> Bool value true for tag created . </returns>
        protected bool TagHyperlink(Microsoft.Office.Interop.Word.Hyperlink hyperlink, int rangeStartIndex, int inlineShapeStartIndex)
        {
            // A null hyperlink returns false, which stops TagParagraphSection.
            if (hyperlink == null)
                return false;

            Microsoft.Office.Interop.Word.Range hyperlinkRange = hyperlink.Range;            
            int start = hyperlinkRange.Start;
            int end = hyperlinkRange.End;
            int displayEndIndex = _range.End;

            // The hyperlink range is clamped to the part from rangeStartIndex to the paragraph
            // end. A link that starts before the section or runs past the paragraph is tagged only
            // inside it.
            if (start < rangeStartIndex)
                hyperlinkRange.Start = rangeStartIndex;

            if (end > displayEndIndex)
                hyperlinkRange.End = displayEndIndex;

            if (!CreateHyperlinkTags(hyperlink, hyperlinkRange, inlineShapeStartIndex))
                return false;

            return true;
        }

        /// <summary> Tag field. </summary>
        /// <param name="subrange"> Params. </param>
        /// <param name="fld"> Wdfield. </param>
        /// <param name="originalStructureNode"> Structure node to clone for the field. </param>
        /// <returns> Bool value true for tag created . </returns>
        protected bool TagField(Microsoft.Office.Interop.Word.Range subrange, Microsoft.Office.Interop.Word.Field fld, XmlNode originalStructureNode)
        {
            var fldRg = fld.Result;
            // The key is story, result start and result end. For example, a result 40–50 in the
            // main story gives "wdMainTextStory.40.50".
            string key = subrange.StoryType.ToString() + "." + fldRg.Start.ToString() + "." + fldRg.End.ToString();
            // A field already tagged by this instance counts as done. This keeps two calls for the
            // same field in one paragraph from creating duplicate nodes.
            if (taggedField.ContainsKey(key))
                return true;

            taggedField[key] = true;
            // TGField starts from this paragraph's current structure node. Its final node is
            // copied back afterwards, so nodes created by the field become current here.
            var tgfld = new TGField(this, fld, subrange)
            {
                CurrentStrcturNode = CurrentStrcturNode
            };
            // CloneNode(false) copies the node and its attributes without children, so TGField
            // gets a detached copy of the structure node.
            if(originalStructureNode != null)
                tgfld.OriginalStructureNode = originalStructureNode.CloneNode(false);
            else
                tgfld.OriginalStructureNode = null;
            bool isTagged = tgfld.Tag();
            CurrentStrcturNode = tgfld.CurrentStrcturNode;
            return isTagged;
        }

        /// <summary> Tag reference. </summary>
        /// <param name="refRange"> Wdrange of reference. </param>
        /// <param name="rangeStartIndex"> Start of the tagged range. </param>
        /// <param name="altText"> Alternative text. </param>
        /// <returns> Bool value true for tag created . </returns>
        protected bool TagReference(Microsoft.Office.Interop.Word.Range refRange, int rangeStartIndex, string altText)
        {
            if (refRange == null)
                return false;

            // Clamped the same way as TagHyperlink, to the section start and the paragraph end.
            int displayEndIndex = _range.End;

            if (refRange.Start < rangeStartIndex)
                refRange.Start = rangeStartIndex;
            if (refRange.End > displayEndIndex)
                refRange.End = displayEndIndex;

            if (!CreateReferencelinkTags(refRange, altText))
                return false;

            return true;
        }

        /// <summary> Create referencelink tags. </summary>
        /// <param name="refRange"> Wdrange of reference. </param>
        /// <param name="altText"> Alternative text. </param>
        /// <returns> Bool value true for tag created . </returns>
        protected bool CreateReferencelinkTags(Microsoft.Office.Interop.Word.Range refRange, string altText)
        {
            if (refRange == null)
                return false;

            // A Reference structure node wraps the Link data node. The Reference becomes current
            // during AddStructureNode and is then replaced by the saved node.
            XmlNode hyperlinkNode = _tagsDoc.CreateNode(XmlNodeType.Element, "Reference", "");            
            hyperlinkNode.SetXMLAttributeValue(enMetaTags.id, UniqueId);
            hyperlinkNode.SetXMLAttributeValue(enMetaTags.start, refRange.Start);
            hyperlinkNode.SetXMLAttributeValue(enMetaTags.end, refRange.End);
            hyperlinkNode.SetXMLAttributeValue(enMetaTags.type, refRange.StoryType);

            string spnEleId = UniqueId;

            XmlNode spanNode = _tagsDoc.CreateNode(XmlNodeType.Element, "Link", "");
            spanNode.SetXMLAttributeValue(enMetaTags.id, spnEleId);            
            spanNode.SetXMLAttributeValue(enMetaTags.pageIndex, CurrentPageNo);
            spanNode.SetXMLAttributeValue(enMetaTags.start, refRange.Start);
            spanNode.SetXMLAttributeValue(enMetaTags.end, refRange.End);
            spanNode.SetXMLAttributeValue(enMetaTags.type, StoryID);
            layerAdjustment++;
            spanNode.SetXMLAttributeValue(enMetaTags.layer, Layer);
            spanNode.SetXMLAttributeValue(enMetaTags.dataType, "text");
            spanNode.SetXMLAttributeValue(enMetaTags.printOrder, PrintOrder);
            string spnText = refRange.Text;
            try
            {
                // For a note reference mark, the displayed text becomes the note number formatted
                // with the note options, and the alternative text defaults to the note's own text.
                if (spnText.Contains("\u0002"))
                {
                    if (refRange.Endnotes.Count > 0)
                    {
                        spnText = GetNumbringText(
                            refRange.Endnotes[1].Reference.EndnoteOptions.NumberStyle,
                            refRange.Endnotes[1].Reference.EndnoteOptions.StartingNumber,
                            refRange.Endnotes[1].Index);
                        if (string.IsNullOrEmpty(altText))
                            altText = refRange.Endnotes[1].Range.Text;
                    }
                    // Footnotes are checked after endnotes, so a range holding both shows the
                    // footnote number.
                    if (refRange.Footnotes.Count > 0)
                    {
                        spnText = GetNumbringText(
                            refRange.Footnotes[1].Reference.FootnoteOptions.NumberStyle,
                            refRange.Footnotes[1].Reference.FootnoteOptions.StartingNumber,
                            refRange.Footnotes[1].Index);
                        if (string.IsNullOrEmpty(altText))
                            altText = refRange.Footnotes[1].Range.Text;
                    }
                }
            }
            catch
            {
                // If reading the note fails, the raw range text is used. The finally block then
                // writes whichever text was decided.
                spnText = refRange.Text;
            }
            finally
            {
                spanNode.SetXMLAttributeValue(enMetaTags.text, !String.IsNullOrWhiteSpace(spnText) ? XMLUtilities.Encode(spnText) : spnText);
            }
            spanNode.SetXMLAttributeValue(enMetaTags.AltTxt, altText);

            // When this paragraph's content was seen before, nodes left by the earlier pass for
            // this range are removed before the new ones are added.
            if (_isRangeAddedBefore)
            {
                var datanode = DataNodeBySpanKey(CurrentPageNo.ToString(), StoryID, refRange.Start.ToString(), refRange.End.ToString());
                if (datanode != null)
                {
                    // The earlier data node is reused for removal only when both its text and its
                    // alternative text match the new ones.
                    if (datanode.GetXMLAttributeValue(enMetaTags.text) != (!string.IsNullOrWhiteSpace(spnText) ? XMLUtilities.Encode((string)spnText) : (string)spnText) || datanode.GetXMLAttributeValue(enMetaTags.AltTxt) != altText)
                        datanode = null;
                }
                string parentId = string.Empty;
                bool isStructTagsPresent = true;
                if (datanode != null)
                {
                    parentId = datanode.GetXMLAttributeValue(enMetaTags.parentId);                    
                    datanode.ParentNode.RemoveChild(datanode);
                }
                if (!string.IsNullOrEmpty(parentId))
                {
                    var childDatanodes = DataNodesByParentId(parentId);
                    // isStructTagsPresent is true when no data nodes remain under the earlier
                    // node's parent. In that case the parent structure node is removed as well.
                    isStructTagsPresent = childDatanodes == null || childDatanodes.Count() == 0;
                }
                // The earlier hyperlink node with the same start and end is unregistered and
                // removed.
                var linknode = HyperlinkByStartEnd( refRange.Start.ToString(), refRange.End.ToString());
                if (linknode != null)
                {
                    UnregisterHyperlinkNode(linknode);
                    linknode.ParentNode.RemoveChild(linknode);                    
                }
                if (!string.IsNullOrEmpty(parentId) & isStructTagsPresent)
                {
                    var structNode = StructNodeById(parentId);
                    if (structNode != null)
                    {
                        structNode.ParentNode.RemoveChild(structNode);                        
                    }
                }    

                // A structure node for the same story, start and end that is left without children
                // is removed.
                var structnode = StructNodeByTypeStartEnd(refRange.StoryType.ToString(), refRange.Start.ToString(), refRange.End.ToString());
                    if (structnode != null && structnode.ChildNodes.Count==0)
                    {
                        structnode.ParentNode.RemoveChild(structnode);
                    }
                
            }
            
            // Saved because AddStructureNode makes the Reference node current, and it is restored
            // after the data node is added.
            XmlNode parentnode = CurrentStrcturNode;
            AddStructureNode(hyperlinkNode, refRange);
            AddDataNode(spanNode, CurrentStrcturNode);
            RegisterDataNode(spanNode);

            // When the content was seen before, the link is ordered as a next-page item.
            if (_isRangeAddedBefore)
                spanNode.SetXMLAttributeValue(enMetaTags.dataElementOrder, GetDataElementOrderForNextPageItem(spanNode.GetXMLAttributeValue(enMetaTags.id)));
            CurrentStrcturNode = parentnode;

            // The link node's href names the note's bookmark, and parentId ties it to the Link
            // data node.
            XmlNode hyperlinkNodeCOM = CreateReferencelinkNode(refRange, CurrentPageNo);

            hyperlinkNodeCOM.SetXMLAttributeValue(enMetaTags.start, refRange.Start);
            hyperlinkNodeCOM.SetXMLAttributeValue(enMetaTags.end, refRange.End);
            hyperlinkNodeCOM.SetXMLAttributeValue(enMetaTags.id, UniqueId);
            hyperlinkNodeCOM.SetXMLAttributeValue(enMetaTags.parentId, spnEleId);
            hyperlinkNodeCOM.SetXMLAttributeValue(enMetaTags.type, StoryID);            
            RegisterHyperlinkNode(hyperlinkNodeCOM);
            hyperlinksNode.AppendChild(hyperlinkNodeCOM);
            return true;
        }
        private XmlNode CreateReferencelinkNode(Microsoft.Office.Interop.Word.Range refRange, int pageNo)
        {
            XmlNode okumpNode = _tagsDoc.CreateElement("Link", "");
            okumpNode.SetXMLAttributeValue(enMetaTags.pageIndex, pageNo.ToString());
            okumpNode.SetXMLAttributeValue(enMetaTags.linkAltText, "");
            okumpNode.SetXMLAttributeValue(enMetaTags.type, StoryID);
            int number = refRange.Footnotes.Count;
            int endNote = refRange.Endnotes.Count;
            Footnote footnote = number > 0 ? refRange.Footnotes[1] : null;
            Endnote endnote = endNote > 0 ? refRange.Endnotes[1] : null;

            // The href is "Footnote" or "Endnote", then the page, a dash and the note index. For
            // example, footnote 7 on page 3 gives "Footnote3-7".
            string str = number == 1 ? "Footnote" + CurrentPageNo.ToString() + "-" + footnote.Index.ToString() : "Endnote" + CurrentPageNo.ToString() + "-" + endnote.Index.ToString();
            okumpNode.SetXMLAttributeValue(enMetaTags.href, str);
            // A bookmark with the same name is tagged on the note's range, so the link resolves to
            // the note text.
            if (number == 1)
                new TGBookmark(Parent, footnote.Range, str).Tag();
            else if (endNote == 1)
                new TGBookmark(Parent, endnote.Range, str).Tag();
            return okumpNode;

        }

        /// <summary> Generates the tags. </summary>
        /// <returns></returns>
        public bool GenerateTags() {
            // Does no work and always reports success.
            return true;
        }

        /// <summary> To get color index from texture index. </summary>
        /// <param name="index"> Wdtextureindex. </param>
        /// <returns> Wdcolorindex. </returns>
        public static WdColorIndex getColorIndexFromTextureIndex(WdTextureIndex index) {
            // Maps shading textures to color indexes. For example, wdTexture50Percent gives
            // wdGray50.
            WdColorIndex colindex = WdColorIndex.wdAuto;
            switch (index) {
                case WdTextureIndex.wdTextureNone:
                    colindex = WdColorIndex.wdAuto;
                    break;
                case WdTextureIndex.wdTexture25Percent:
                    colindex = WdColorIndex.wdGray25;
                    break;
                case WdTextureIndex.wdTexture50Percent:
                    colindex = WdColorIndex.wdGray50;
                    break;
                case WdTextureIndex.wdTextureSolid:
                    colindex = WdColorIndex.wdBlack;
                    break;
                default:
                    // Any other texture is treated as 25 percent gray.
                    colindex = WdColorIndex.wdGray25;
                    break;
            }
            return colindex;
        }

        /// <summary> To get color value from texture string. </summary>
        /// <param name="texture"> Params. </param>
        /// <returns> Color value. </returns>
        public static int getColorValueFromTextureString(string texture) {
            // An empty texture returns Int32.MinValue as the no-color marker.
            int colvalue = Int32.MinValue;
            if (texture.Length == 0)
                return colvalue;

            // Each texture name is first mapped to a color index and then to its WdColor value.
            // For example, "pct50" gives (int)wdColorGray50, and any unknown name gives 25 percent
            // gray.
            if (texture == "pct25") {
                colvalue = (int)getColorFromColorIndex(WdColorIndex.wdGray25);
            } else if (texture == "pct50") {
                colvalue = (int)getColorFromColorIndex(WdColorIndex.wdGray50);
            } else if (texture == "solid") {
                colvalue = (int)getColorFromColorIndex(WdColorIndex.wdBlack);
            } else if (texture == "clear") {
                colvalue = (int)getColorFromColorIndex(WdColorIndex.wdAuto);
            } else
                colvalue = (int)getColorFromColorIndex(WdColorIndex.wdGray25);
            return colvalue;
        }

        /// <summary>
        /// These two characters are the only ones that RemoveInlineShapePlaceholders will delete.
        /// </summary>
        private static bool IsShapePlaceholderChar(char ch) => ch == '/' || ch == (char)1;

        // fast pre-scan for '/' and '\x1' before walking the inline shapes in RemoveInlineShapePlaceholders.
        private static bool HasShapePlaceholderChar(string text)
            => text.IndexOf('/') >= 0 || text.IndexOf((char)1) >= 0;

        /// <summary>
        /// Inline-shape image placeholder cleanup. Removes only actual Word inline-shape
        /// placeholder characters, never ordinary text or empty display strings.
        /// </summary>
        private static string RemoveInlineShapePlaceholders(Microsoft.Office.Interop.Word.Range subRange, string text, int subRangeStart)
        {
            // Null or empty text, or a missing range, is returned unchanged.
            if (string.IsNullOrEmpty(text) || subRange == null)
                return text;

            // Early out: no placeholder chars present -> skip the StringBuilder + inline-shape walk.
            if (!HasShapePlaceholderChar(text))
                return text;

            // The string scan runs before any COM call, so text without placeholder characters
            // never touches InlineShapes.
            try
            {
                Microsoft.Office.Interop.Word.InlineShapes inlineShapes = subRange.InlineShapes;
                int count = inlineShapes.Count;
                if (count == 0)
                    return text;

                var positions = new System.Collections.Generic.List<int>(count);
                for (int shapeIndex = 1; shapeIndex <= count; shapeIndex++)
                {
                    Microsoft.Office.Interop.Word.Range shapeRange = inlineShapes[shapeIndex].Range;
                    int localPos = shapeRange.Start - subRangeStart;
                    // A shape's position in the text is its start minus the span start. It is
                    // deleted only when that index holds a placeholder character, and positions
                    // are de-duplicated.
                    if (localPos >= 0 && localPos < text.Length && IsShapePlaceholderChar(text[localPos]) && !positions.Contains(localPos))
                        positions.Add(localPos);
                }

                if (positions.Count == 0)
                    return text;

                positions.Sort();
                var sb = new System.Text.StringBuilder(text);
                // Removing from the highest index down keeps the lower indices valid. For example,
                // "a/b/c" at start 100 with shapes at 101 and 103 gives positions 1 and 3, and the
                // result is "abc".
                for (int i = positions.Count - 1; i >= 0; i--)
                    sb.Remove(positions[i], 1);
                return sb.ToString();
            }
            catch
            {
                return text;
            }
        }

        /// <summary> Is empty. </summary>
        /// <param name="str"> Params. </param>
        /// <returns> True when the string has no visible text. </returns>
        private bool IsEmpty(string str) {
            // Null, empty and whitespace-only strings count as empty.
            bool characterCheck = true;
            if (!string.IsNullOrWhiteSpace(str))
            {
                // Text made only of \x07, '/', carriage returns, control characters and whitespace
                // is also empty. For example, "/\r" is empty and "a" is not.
                characterCheck = str.Trim().All(ch => ch == '\u0007' || ch == '/' || ch == '\r' || char.IsControl(ch) || char.IsWhiteSpace(ch));
            }
           
            return characterCheck;
        }
    }
}
