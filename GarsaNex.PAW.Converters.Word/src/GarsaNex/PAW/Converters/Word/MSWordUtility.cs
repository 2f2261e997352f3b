/*
 * Static helpers that let a Word-to-tagged-structure converter work with Word through COM interop,
 * using WordConverter.WDoc and WordConverter.WWin as the current document and window. The
 * coordinate helpers move the Word selection onto a character and read Information values. AddList
 * and AddTOC walk paragraphs, build L/LI or TOC/TOCI XML subtrees, and place them with GetParent
 * and InsertRangeNode. Static caches are shared across calls: the style lists that the heading
 * checks read, list numbering in ListInfos, the main story end, and text colors keyed by offsets.
 * Setting WordApp clears the cached story end, while Reset and ClearColorCache clear only their
 * own caches.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;
using System.Runtime.InteropServices;
using log4net;
using Microsoft.Office.Interop.Word;
using GarsaNex.PAW.Common;
using System.Reflection;
using GarsaNex.PAW.Converters;
using GarsaNex.PAW.Converters.Word.OpenXMLProcessors;
using DocumentFormat.OpenXml.Packaging;

namespace GarsaNex.PAW.Converters.Word
{
    /// <summary>
    /// This is a utility class that manages operations such as start and end offset retrieval of
    /// ranges, generation of hash IDs to verify the validity of story hashes.
    /// </summary>
    public class MSWordUtility
    {
        /// <summary>
        /// Settings for the streaming reader in GetTextColorForRange. Because whitespace, comments
        /// and processing instructions are skipped, the element loops there meet only element and
        /// text nodes.
        /// </summary>
        private static readonly XmlReaderSettings _xmlReaderSettings = new XmlReaderSettings { IgnoreWhitespace = true, IgnoreComments = true, IgnoreProcessingInstructions = true };
        /// <summary>
        /// The TRACE object to use.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(MSWordUtility));

        /// <summary>
        /// The end offset of the last character in the main text story of the document.
        /// </summary>
        private static int _documentRangeEnd = -1;

        /// <summary>
        /// The full name of the document the list infos were collected for.
        /// </summary>
        private static string _listInfosDocument;

        /// <summary>
        /// Gets or sets the language id of the first runnable code of the document.
        /// </summary>
        /// <value>The long id of the language.</value>
        public static WdLanguageID FirstDocumentLanguageId { get; set; }

        /// <summary>
        /// Numbering cache keyed by the start offset of a Word list's range. Both AddListNumbering
        /// overloads read it and add missing keys, and EnsureListInfosForCurrentDocument swaps in
        /// an empty dictionary when the document changes. While it is null the AddListNumbering
        /// overloads return an empty string and store nothing.
        /// </summary>
        public static Dictionary<int, ListInfo> ListInfos { get; set; }

        /// <summary>
        /// Resets the list info cache when the current document changes.
        /// </summary>
        private static void EnsureListInfosForCurrentDocument()
        {
            // Called first by both AddList overloads, so that numbering cached under one
            // document's list offsets is not looked up for another document's lists at the same
            // offsets.
            string documentName = null;
            // Reading FullName is a COM call that can throw when no document is open. The empty
            // catch leaves the name null, and the test below treats null as unknown rather than as
            // a change.
            try
            {
                documentName = WordConverter.WDoc?.FullName;
            }
            catch
            {
            }
            // && binds tighter than ||, so the cache is rebuilt when it does not exist yet, or
            // when a readable name differs from the stored one ignoring case. Example: after
            // Report.docx, the name REPORT.DOCX keeps the cache, Other.docx clears it, and a null
            // name never clears an existing cache.
            if (ListInfos == null || documentName != null && !string.Equals(documentName, _listInfosDocument, StringComparison.OrdinalIgnoreCase))
            {
                ListInfos = new Dictionary<int, ListInfo>();
                // With a null name a fresh dictionary is created but the stored name is kept, so
                // the next call with a readable name compares against the older document's name.
                if (documentName != null) _listInfosDocument = documentName;
            }
        }

        /// <summary>
        /// Public access to the style list that GetDocumentStyles fills and Reset clears. Setting
        /// it replaces the shared list that IsListValid and GetBaseStyle read.
        /// </summary>
        public static List<StyleUtility> StylesList
        {
            get
            {
                return _stylesList;
            }
            set
            {
                _stylesList = value;
            }
        }

        /// <summary>
        /// Public access to the OpenXML style list that GetDocumentStylesOpenXML replaces.
        /// ExtractStyle, ShouldSkipNonListTags and GetBaseStyleOpenXML read it.
        /// </summary>
        public static List<StyleUtilityOpenXML> StylesListOpenXML
        {
            get
            {
                return _stylesListOpenXML;
            }
            set
            {
                _stylesListOpenXML = value;
            }
        }
        /// <summary>
        /// The word Microsoft.Office.Interop.Word.Application object.
        /// </summary>
        public static Microsoft.Office.Interop.Word.Application _WordApp = null;

        /// <summary>
        /// Wrapper over the public _WordApp field. Only this setter clears the cached main story
        /// end; assigning _WordApp directly leaves the old offset in place.
        /// </summary>
        public static Application WordApp
        {
            get
            {
                return _WordApp;
            }
            set
            {
                _WordApp = value;
                // Clearing the cached end makes the next DocumentRangeEnd read scan the pages of
                // the new application's window again.
                _documentRangeEnd = -1;
            }
        }
        /// <summary>
        /// Gets the language id of the first character of the main text story of the document.
        /// </summary>
        /// <value>The long id of the language.</value>
        public static WdLanguageID DefaultLanguage
        {
            get
            {
                try
                {
                    // Characters is 1-based, so index 1 is the first character of the main story.
                    // An empty story falls through to wdLanguageNone. Any COM error, for example
                    // with no document open, is swallowed and gives the same result.
                    if (WordConverter.WDoc.StoryRanges[WdStoryType.wdMainTextStory].Characters.Count > 0)
                        return WordConverter.WDoc.StoryRanges[WdStoryType.wdMainTextStory].Characters[1].LanguageID;
                }
                catch
                {
                }
                return WdLanguageID.wdLanguageNone;
            }
        }

        /// <summary>
        /// Get the ISO-639 language identifier for the given language id number.
        /// </summary>
        /// <returns>A static instance is retured for this object</returns>
        public static string DefaultLanguageISOCode
        {
            get
            {
                // Maps the first character's language through the table in
                // GetISO693LanguageIdentifier. wdLanguageNone, the result when no document is
                // available, maps to an empty string.
                return GetISO693LanguageIdentifier(DefaultLanguage);
            }
        }

        /// <summary>
        /// Gets the end of the last character in the main text story of the document.
        /// </summary>
        /// <value>The document range end.</value>
        public static int DocumentRangeEnd
        {
            get
            {
                // Returns the cached offset once one has been found. An unsuccessful scan leaves
                // -1, so the pages are scanned again on the next read.
                if (_documentRangeEnd != -1)
                {
                    return _documentRangeEnd;
                }
                int documentRangeEnd = -1;
                // Without an application nothing is scanned and -1 is returned.
                if (WordApp != null)
                {
                    try
                    {
                        // Pages are counted in the first pane of the converter's window and
                        // visited from the last page backwards. Example: with 10 pages where page
                        // 10 holds only footer rectangles, page 9 is read next; if its main-text
                        // rectangles end at 4000 and 4200, 4200 is cached and returned.
                        int pageCount = WordConverter.WWin.Panes[1].Pages.Count;

                        if (pageCount > 0)
                        {
                            while (pageCount > 0 && _documentRangeEnd == -1)
                            {
                                Page page = WordConverter.WWin.Panes[1].Pages[pageCount];
                                Rectangles pageRects = page.Rectangles;
                                int rectCount = pageRects.Count;
                                if (rectCount > 0)
                                {
                                    foreach (Rectangle rect in pageRects)
                                    {
                                        // IsValidRect drops system and selection rectangles and
                                        // any rectangle whose type can't be read, so only content
                                        // areas are compared.
                                        if (!MSWordUtility.IsValidRect(rect)) continue;
                                        if (rect.Range.StoryType == WdStoryType.wdMainTextStory)
                                        {
                                            int end = rect.Range.End;
                                            if (end > documentRangeEnd)
                                            {
                                                documentRangeEnd = end;
                                            }
                                        }
                                    }
                                    // The largest end on the first page, counting from the back,
                                    // that has any main-text rectangle is cached and the scan
                                    // stops. Pages without one fall through to the decrement.
                                    if (documentRangeEnd > -1)
                                    {
                                        _documentRangeEnd = documentRangeEnd;
                                        break;
                                    }
                                }
                                --pageCount;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
                // Returns the field, not the local maximum, so a scan that finds nothing or fails
                // in COM returns -1.
                return _documentRangeEnd;
            }
        }

        public static void UpdateAllFields(Microsoft.Office.Interop.Word.Application Word)
        {
            // Runs in two passes over WordConverter.WDoc. First it updates the fields of every
            // story range, including linked successors. Then it refreshes the page numbers of each
            // table of contents whose field code lacks \b, \f and \n. Because the TOC pass runs
            // last, its page numbers are computed after the field results have changed.
            var count = WordConverter.WDoc.StoryRanges.Count;
            // StoryRanges yields only the first range of each story type; the loop below follows
            // NextStoryRange for the others.
            var it = WordConverter.WDoc.StoryRanges.GetEnumerator();
            while (it.MoveNext())
            {
                Microsoft.Office.Interop.Word.Range r = it.Current as Microsoft.Office.Interop.Word.Range;
                if (r == null)
                {
                    continue;
                }

                // don't use Range.ParentContainer.Fields. This will throw an exception in some cases.
                r.Fields.Update();

                // Only non-main stories walk the NextStoryRange chain.
                if (r.StoryType != WdStoryType.wdMainTextStory)
                {
                    // The StoryRanges only return the first range of each story type.
                    // For subsequent stories, you must iterate through the NextStoryRange value of each range
                    // until the NextStoryRange value of a range is "Nothing."
                    Microsoft.Office.Interop.Word.Range story = r;
                    // Caps the chain walk at five ranges after the first. Example: with eight
                    // linked primary header stories, the first and the next five are updated, and
                    // the last two keep their old field results.
                    int nextCount = 5; // This will help us recover if there is some jam when MS Word does not return null
                    while (story.NextStoryRange != null && nextCount > 0)
                    {
                        story = story.NextStoryRange;
                        story.Fields.Update();
                        --nextCount;
                    }
                }
            }

            // count is reused for the number of tables of contents. The collection is 1-based,
            // hence the loop from 1 to count inclusive.
            count = WordConverter.WDoc.TablesOfContents.Count;
            for (int i = 1; i <= count; i++)
            {
                TableOfContents toc = WordConverter.WDoc.TablesOfContents[i];
                // A TOC whose code has \b, \f or \n is left as it stands. Every other TOC gets
                // only its page numbers refreshed.
                if (!MSWordUtility.TocHasRestrictiveSwitches(toc))
                {
                    // Only the page numbers are updated, a full update would throw away the customizations of the TOC.
                    toc.UpdatePageNumbers();
                }
            }
        }

        private static string GetTocFieldCode(TableOfContents toc)
        {
            // Takes the first TOC-type field inside the table of contents' range. It returns an
            // empty string when there is no such field or its code is null.
            var tocField = toc.Range.Fields
                .Cast<Field>()
                .FirstOrDefault(f => f.Type == WdFieldType.wdFieldTOC);
            return tocField?.Code?.Text ?? string.Empty;
        }

        public static bool TocHasRestrictiveSwitches(TableOfContents toc)
        {
            // The pattern needs the switch to start the code or follow whitespace. An optional
            // quoted or unquoted argument may follow after whitespace, and then whitespace or the
            // end must come. Example: TOC \o "1-3" \h \z gives false, and TOC \f "F" \h gives
            // true. \F also matches because of IgnoreCase.
            string code = GetTocFieldCode(toc);
            // \b and \f require a bookmark value (quoted or unquoted). \n is a keyword too.
            return System.Text.RegularExpressions.Regex.IsMatch(
                code ?? string.Empty,
                @"(?:^|\s)\\(?:b|f|n)(?:\s+(?:""[^""]*""|\S+))?(?=\s|$)",
                System.Text.RegularExpressions.RegexOptions.IgnoreCase | System.Text.RegularExpressions.RegexOptions.CultureInvariant);
        }

        private static bool IsInsideAnyToc(Field f)
        {
            // True when the field's result lies wholly inside the range of any table of contents,
            // comparing start and end offsets. A field without a result, or a document with no
            // TOC, gives false.
            var r = f.Result; if (r == null) return false;
            if (WordConverter.WDoc.TablesOfContents.Count == 0) return false;

            foreach (TableOfContents tableOfContents in WordConverter.WDoc.TablesOfContents)
            {
                var tr = tableOfContents.Range;
                if (r.Start >= tr.Start && r.End <= tr.End) return true;
            }
            return false;
        }

        private static bool IsInsideAnyTof(Field f)
        {
            // The same containment test, run against the document's tables of figures.
            var r = f.Result; if (r == null) return false;
            if (WordConverter.WDoc.TablesOfFigures.Count == 0) return false;

            foreach (TableOfFigures table in WordConverter.WDoc.TablesOfFigures)
            {
                var tr = table.Range;
                if (r.Start >= tr.Start && r.End <= tr.End) return true;
            }
            return false;
        }

        private static void ClampFieldResultBoundaries(Field f)
        {
            const string ZWNBSP = "\u2060"; // Word Joiner
            // Surrounds a field result with U+2060 word joiners, adding one only on a side that
            // lacks it, and then locks the field. Each insertion shifts offsets, so f.Result is
            // read again afterwards. A result without a document ends the method before anything
            // is inserted or locked.
            var r = f.Result; var doc = r?.Document; if (doc == null) return;

            if (r.Start >= doc.Content.Start)
            {
                // At the very start of the document there is no preceding character to test, so a
                // joiner is always inserted there.
                bool hasJoinerBefore = r.Start > doc.Content.Start && doc.Range(r.Start - 1, r.Start).Text == ZWNBSP;
                if (!hasJoinerBefore)
                {
                    doc.Range(r.Start, r.Start).InsertBefore(ZWNBSP);
                    r = f.Result;
                }
            }
            // The end test reads the single character after the result. A result that ends at the
            // document's end counts as lacking a joiner.
            bool hasJoinerAfter = r.End < doc.Content.End && doc.Range(r.End, r.End + 1).Text == ZWNBSP;
            if (!hasJoinerAfter)
            {
                doc.Range(r.End, r.End).InsertBefore(ZWNBSP);
                r = f.Result;
            }

            // Lock result to prevent further tampering later
            try { f.Locked = true; } catch { }
        }

        // Apply to REF/PAGEREF with \h only
        public static void ClampRefFields(Field f)
        {
            // Only REF and PAGEREF fields are touched; any other field type returns unchanged.
            if (f.Type == WdFieldType.wdFieldRef || f.Type == WdFieldType.wdFieldPageRef)
            {
                var code = f.Code?.Text ?? "";
                // The \h test is a case-insensitive substring search over the whole field code, so
                // a code containing \H also qualifies.
                if (code.IndexOf("\\h", StringComparison.OrdinalIgnoreCase) < 0) return;
                // Results outside the main text story, and a null result, are skipped.
                if (f.Result?.StoryType != WdStoryType.wdMainTextStory) return;

                if (IsInsideAnyToc(f) || IsInsideAnyTof(f)) return; // <-- don't touch TOC entries
                // Example: a field coded REF Intro \h in body text, outside any table of contents
                // or figures, reaches this call and gets joiners and a lock.
                ClampFieldResultBoundaries(f);
            }
        }

        public static float Points2PixlesH(Application word, float points)
        {
            object hrz = false;
            // Word's PointsToPixels takes a by-reference vertical flag. false asks for the
            // horizontal conversion here, and the V variant below passes true for the vertical
            // one.
            return word.PointsToPixels(points, ref hrz);
        }

        public static float Points2PixlesV(Application word, float points)
        {
            object hrz = true;
            return word.PointsToPixels(points, ref hrz);
        }

        public static FormField GetFormField(Microsoft.Office.Interop.Word.Field field)
        {
            FormField formField = null;
            // Finds the first form field in collection order whose range is in the same story as
            // the field's result and contains it. Each form field range is released after its test
            // and the result range at the end; the returned form field is not released.
            Range fieldRange = field.Result;
            try
            {
                WdStoryType fieldStory = fieldRange.StoryType;
                int fieldStart = fieldRange.Start;
                int fieldEnd = fieldRange.End;
                foreach (FormField formFld in WordConverter.WDoc.FormFields)
                {
                    Range formFieldRange = formFld.Range;
                    try
                    {
                        // Containment is inclusive at both ends. Example: a form field at 200..230
                        // matches a result at 205..220, and also a result at exactly 200..230.
                        if (formFieldRange.StoryType == fieldStory
                            && formFieldRange.Start <= fieldStart
                            && formFieldRange.End >= fieldEnd)
                        {
                            formField = formFld;
                            break;
                        }
                    }
                    finally
                    {
                        ComCleanup.ReleaseComObject(formFieldRange);
                    }
                }
            }
            finally
            {
                ComCleanup.ReleaseComObject(fieldRange);
            }
            return formField;
        }

        public static void GetDocumentStyles(Document WDoc)
        {
            // Builds StyleUtility entries from the style definitions in each section's
            // WordOpenXML, then resolves display names and base styles across the whole list.
            // Entries are appended, not merged. A document with several sections, or a repeated
            // call, therefore adds the same style ids again, and later FirstOrDefault lookups take
            // the earliest entry. Reset clears the list between documents.
            if (_stylesList == null)
                _stylesList = new List<StyleUtility>();

            // Locks the list object itself, so code locking the same object waits until both
            // passes below have finished.
            lock (_stylesList)
            {
                foreach (Section section in WDoc.Sections)
                {
                    Range range = section.Range;
                    try
                    {
                        // Header and footer ranges, and ranges with no text, contribute nothing.
                        // The finally block releases only non-null ranges.
                        if (range != null && range.Text != null && !IsFooterStory(range) && !IsHeaderStory(range))
                        {
                            // GetStyles is an extension over the range's WordOpenXML string; each
                            // node it returns is one style definition.
                            XmlNodeList nodes = range.WordOpenXML.GetStyles();
                            foreach (XmlNode node in nodes)
                            {
                                // Attributes are read by qualified name, and ?. turns a missing
                                // attribute into null instead of an exception.
                                string styleId = node.Attributes["w:styleId"]?.Value;
                                string type = node.Attributes["w:type"]?.Value;
                                string customStyle = node.Attributes["w:customStyle"]?.Value;
                                string isDefault = node.Attributes["w:default"]?.Value;

                                
                                // getAttributeFromNode takes a child path ending in an attribute.
                                // Here it reads the w:val of the link, name, basedOn and run color
                                // children.
                                string linkedName = node.getAttributeFromNode("w:link/@w:val");
                                string name = node.getAttributeFromNode("w:name/@w:val");
                                string basedOn = node.getAttributeFromNode("w:basedOn/@w:val");
                                string textColor = node.getAttributeFromNode("w:rPr/w:color/@w:val");
                                // Ticket #3358 [Possible crash]
                                // _stylesList is being accessed for retrieval in the main
                                // thread and it is also being updated in the priority list in the main thread.
                                // This might be causing invalid data retrieval and subsequent crash.
                                // Therefore introducing a separate lock for this object.
                                {
                                    StyleUtility style2add = new StyleUtility(styleId,
                                                                              type,
                                                                              isDefault,
                                                                              name,
                                                                              basedOn,
                                                                              customStyle,
                                                                              linkedName,
                                                                              textColor);
                                    _stylesList.Add(style2add);
                                }
                            }
                        }
                    }
                    finally
                    {
                        if (range != null)
                            ComCleanup.ReleaseComObject(range);
                    }
                }

                // Second pass. It runs only after every section has been read, so linked and
                // based-on styles can be found anywhere in the list.
                if (_stylesList != null && _stylesList.Count > 0)
                {
                    foreach (StyleUtility item in _stylesList)
                    {
                        if (!string.IsNullOrWhiteSpace(item.LinkedStyleName))
                        {
                            // Takes the display name of the style it is linked to. A linked id
                            // that is not in the list leaves the style's own name.
                            StyleUtility linkedStyle = _stylesList.FirstOrDefault(t => t.StyleId == item.LinkedStyleName);
                            item.Name = linkedStyle?.Name ?? item.Name;
                        }
                        // Strips the suffix Word gives linked character styles. Replace removes
                        // every occurrence, not only a trailing one; example: Quote Char becomes
                        // Quote.
                        if (!string.IsNullOrWhiteSpace(item.Name))
                        {
                            if (item.Name.EndsWith(" Char"))
                            {
                                item.Name = item.Name.Replace(" Char", "");
                            }
                            else if (item.Name.EndsWith(" Zchn"))
                            {
                                item.Name = item.Name.Replace(" Zchn", "");
                            }
                        }
                        // GetBaseStyle looks styles up by StyleId, which this pass doesn't change,
                        // so its result does not depend on the renaming above.
                        item.BaseStyle = GetBaseStyle(item);
                    }
                }
            }
        }

        public static void GetDocumentStylesOpenXML()
        {
            // Replaces the OpenXML style list with the styles that StyleUtilityOpenXML loads for
            // the file at the document's full name. Names and base styles are then normalised as
            // in GetDocumentStyles, except that the list is replaced rather than appended to.
            if (_stylesListOpenXML == null)
                _stylesListOpenXML = new List<StyleUtilityOpenXML>();

            lock (_stylesListOpenXML)
            {
                // Load the style part from the document into the style helper
                WordprocessingDocument doc = StyleUtilityOpenXML.LoadStyleInDocument(WordConverter.WDoc.FullName);             

                // Get the styles list from the helper method 
                _stylesListOpenXML = StyleUtilityOpenXML.GetStyleUtilityOpenXMLs();

                if (_stylesListOpenXML != null && _stylesListOpenXML.Count > 0)
                {
                    foreach (StyleUtilityOpenXML item in _stylesListOpenXML.ToList())
                    {
                        if (!string.IsNullOrWhiteSpace(item.LinkedStyleName))
                        {
                            // This lookup matches on LinkedStyleName itself. The first entry with
                            // the same link value, which may be the item, supplies the name.
                            StyleUtilityOpenXML linkedStyle = _stylesListOpenXML.FirstOrDefault(t => t.LinkedStyleName == item.LinkedStyleName);

                            if (linkedStyle != null)
                            {
                                item.Name = linkedStyle.Name;
                            }
                        }
                        if (!string.IsNullOrWhiteSpace(item.Name))
                        {
                            if (item.Name.EndsWith(" Char"))
                            {
                                item.Name = item.Name.Replace(" Char", "");
                            }
                            else if (item.Name.EndsWith(" Zchn"))
                            {
                                item.Name = item.Name.Replace(" Zchn", "");
                            }
                        }
                        // Base styles are resolved against the newly assigned _stylesListOpenXML.
                        item.BaseStyle = GetBaseStyleOpenXML(item);
                    }
                }
            }
        }

        /// <summary>
        /// Try to find a name for a given style id string, failing that, try again with the base style.
        /// </summary>
        /// <param name="stylesList">The Styles entry list of the document</param>
        /// <param name="baseStyle">The style to locate</param>
        /// <returns></returns>
        private static string FindStyleWithNameOrDefault(List<StyleUtility> stylesList, string baseStyle)
        {
            // Walks the BasedOn chain by style id until it reaches a style with a non-empty name.
            // Example: id A with no name, based on B named Body, returns Body. A null id, or an id
            // missing from the list, returns null.
            if (baseStyle == null) return null;
            StyleUtility foundStyle = stylesList.FirstOrDefault(p => (p.StyleId == baseStyle));
            if (foundStyle == null) return null;
            if (!String.IsNullOrEmpty(foundStyle.Name)) return foundStyle.Name;
            return FindStyleWithNameOrDefault(stylesList, foundStyle.BasedOn);
        }

        /// <summary>
        /// The box of a form field's range: top and bottom of its first character, left of the first
        /// and right of the last. Null when there is no form field or no position.
        /// </summary>
        public static BoundingBox GetFieldBoundingBox(FormField formField)
        {
            return formField == null ? null : GetRangeCharactersBox(formField.Range);
        }

        /// <summary>The box of a content control's range, as GetFieldBoundingBox.</summary>
        public static BoundingBox GetContentControlBoundingBox(ContentControl contentControl)
        {
            return contentControl == null ? null : GetRangeCharactersBox(contentControl.Range);
        }

        private static BoundingBox GetRangeCharactersBox(Range range)
        {
            // Builds a box from three probes by absolute offset: top and bottom of the first
            // character, left of the first character, and right of the last. Each probe moves the
            // Word selection. An empty range gives null, as does a -1 top, left or right, which
            // the probes report when a position can't be read.
            if (range == null || range.End <= range.Start) return null;
            float top, bottom, left, right, firstRight, lastLeft;
            GetCharacterTopAndBottom(range, range.Start, out top, out bottom, false);
            GetCharacterLeftAndRight(range, range.Start, out left, out firstRight, false);
            GetCharacterLeftAndRight(range, range.End - 1, out lastLeft, out right, false);
            if (top < 0 || left < 0 || right < 0) return null;
            // Takes the larger of the two right edges, so the box stays at least as wide as the
            // first character when the last one sits further left on a later line. Example: first
            // character 72..79, last character right 107, top 100, 12pt font: the box runs 72,100
            // to 107,112.
            return new BoundingBox(left, top, Math.Max(right, firstRight), bottom);
        }

        /// <summary>
        /// Get the bounding box for a given inline shap
        /// </summary>
        /// <param name="inlineshape"></param>
        /// <returns></returns>
        public static BoundingBox GetShapeBoundingBox(InlineShape inlineshape)
        {
	        // Gives an inline shape's box in page coordinates, padded by two points on every side.
	        // In a paragraph with two to ten inline shapes, it is shifted down when a taller shape
	        // shares its top. Body shapes are selected to read their position, so the Word
	        // selection moves; header and footer shapes are measured from their range.
	        if (inlineshape == null) return null;

	        Range range = inlineshape.Range;
	        // word is used further down to read the selection's page for text-effect pictures.
	        Application word = range.Application;

	        float top         = 0;
	        float left        = 0;
	        float right       = 0;
	        float bottom      = 0;

            // Header and footer positions come from the range itself. Body shapes are selected
            // first and measured through Selection.
            if (IsHeaderStory(range) || IsFooterStory(range))
	        {
                    top = (float) (range.Information[WdInformation.wdVerticalPositionRelativeToPage]);
			        left = (float) (range.Information[WdInformation.wdHorizontalPositionRelativeToPage]);
			        right = left + inlineshape.Width;
			        bottom = top + inlineshape.Height;
	        }
	        else
	        {
		        inlineshape.Select();
		        top = (float) (inlineshape.Application.Selection.Information[WdInformation.wdVerticalPositionRelativeToPage]);
		        left = (float) (inlineshape.Application.Selection.Information[WdInformation.wdHorizontalPositionRelativeToPage]);
		        right = left + inlineshape.Width;
		        bottom = top + inlineshape.Height;
	        }

	        // For a picture with any text effect preset other than the mixed value and the ones
	        // listed, width and height come from the selection rectangle on the shape's page
	        // instead of from the shape size.
	        if (inlineshape.Type == WdInlineShapeType.wdInlineShapePicture)
	        {
		        try
		        {
			        if (inlineshape.TextEffect != null
			            && inlineshape.TextEffect.PresetTextEffect != Microsoft.Office.Core.MsoPresetTextEffect.msoTextEffectMixed
			            && inlineshape.TextEffect.PresetTextEffect != Microsoft.Office.Core.MsoPresetTextEffect.msoTextEffect3
			            && inlineshape.TextEffect.PresetTextEffect != Microsoft.Office.Core.MsoPresetTextEffect.msoTextEffect14
			            && inlineshape.TextEffect.PresetTextEffect != Microsoft.Office.Core.MsoPresetTextEffect.msoTextEffect15
			            && inlineshape.TextEffect.PresetTextEffect != Microsoft.Office.Core.MsoPresetTextEffect.msoTextEffect16
			            && inlineshape.TextEffect.PresetTextEffect != Microsoft.Office.Core.MsoPresetTextEffect.msoTextEffect19
			            && inlineshape.TextEffect.PresetTextEffect != Microsoft.Office.Core.MsoPresetTextEffect.msoTextEffect20
			            && inlineshape.TextEffect.PresetTextEffect != Microsoft.Office.Core.MsoPresetTextEffect.msoTextEffect22
			            && inlineshape.TextEffect.PresetTextEffect != Microsoft.Office.Core.MsoPresetTextEffect.msoTextEffect23
			            && inlineshape.TextEffect.PresetTextEffect != Microsoft.Office.Core.MsoPresetTextEffect.msoTextEffect24
			            && inlineshape.TextEffect.PresetTextEffect != Microsoft.Office.Core.MsoPresetTextEffect.msoTextEffect26
			            && inlineshape.TextEffect.PresetTextEffect != Microsoft.Office.Core.MsoPresetTextEffect.msoTextEffect27
			            && inlineshape.TextEffect.PresetTextEffect != Microsoft.Office.Core.MsoPresetTextEffect.msoTextEffect28
			            && inlineshape.TextEffect.PresetTextEffect != Microsoft.Office.Core.MsoPresetTextEffect.msoTextEffect29
			            && inlineshape.TextEffect.PresetTextEffect != Microsoft.Office.Core.MsoPresetTextEffect.msoTextEffect30)
			        {
                        // #3386: Fix to handle text effects with underline. This needs to be done ultimately.
                        // to avoid nasty caret color issue while highlighting underlined text effects. There are
                        // thing like autoformating, auto capitalization, email linking to fix. Hence, using
                        // existing work around for the moment to at least fix the caret color issue.
                        inlineshape.Select();
				        // The page number of the selection's active end indexes the 1-based Pages
				        // collection of the first pane.
				        int pageNumber = (int)word.Selection.Information[WdInformation.wdActiveEndPageNumber];
				        Rectangles rects = WordConverter.WWin.Panes[1].Pages[pageNumber].Rectangles;
				        foreach (Rectangle rect in rects)
				        {
					        if (!MSWordUtility.IsValidRect(rect))
					        {
						        continue;
					        }
					        // Only the first selection rectangle on the page is used. Left and top
					        // keep the values measured above.
					        if (rect.GetRectangleType() == WdRectangleType.wdSelection)
					        {
						        right = left + rect.Width;
						        bottom = top + rect.Height;
						        break;
					        }
				        }
			        }
		        }
		        catch (Exception e)
		        {
			        // Every exception here is swallowed, leaving the shape-size box; only access
			        // violations are logged.
			        if (e is AccessViolationException)
			        {
				        ErrorLogger.LogException(e);
			        }
		        }
	        }

	        // Two points of padding on each side. Example: a 100 by 50 shape at left 72, top 200
	        // yields left 70, top 198, right 174, bottom 252.
	        bottom += 2;
	        top -= 2;
	        left -= 2;
	        right += 2;

	        BoundingBox boundingbox = new BoundingBox(left, top, right, bottom);

	        // Paragraphs[1] is the paragraph that holds the shape; its inline shapes are compared
	        // below.
	        Range paraRange = range.Paragraphs[1].Range;

	        InlineShapes inlineShapes = paraRange.InlineShapes;
	        int shapesCount = inlineShapes.Count;
	        // Paras containing 2 to 10 inline shapes should also
	        // be treated as inline shapes if the top co-rdinates of all the shapes lie along the same horizontal line.
            if (shapesCount > 1 && shapesCount <= 10)
            {
                // The top of this shape. Other shapes count only when their top equals this value
                // exactly.
                float shapeTop = (float)range.Information[WdInformation.wdVerticalPositionRelativeToPage];
                float bottomAdjustment = 0;
                // Iterate over all shapes in the pragraph and find out the maximum shape height

                for (int i = 1; i <= shapesCount; i++)
                {
                    InlineShape current = inlineShapes[i];
                    if (current == null) continue;

                    float currentShapeTop = (float)current.Range.Information[WdInformation.wdVerticalPositionRelativeToPage];

                    // Exact float equality, so shapes whose tops differ by any fraction are not
                    // counted.
                    if (currentShapeTop == shapeTop)
                    {
                        // Keeps the largest amount by which a same-top shape is taller than this
                        // one; shorter shapes leave it at zero. Example: this shape is 20pt tall
                        // and a neighbour with the same top is 30pt, so the box moves down 10pt.
                        if (current.Height - inlineshape.Height > bottomAdjustment)
                        {
                            bottomAdjustment = current.Height - inlineshape.Height;
                        }
                    }
                }

                // Top and bottom move by the same amount, so the box keeps its height and only
                // shifts.
                boundingbox.Top += bottomAdjustment;
                boundingbox.Bottom += bottomAdjustment;
            }

	        return boundingbox;
        }

        /// <summary>
        /// Get the ISO-639 language identifier for the given language id number.
        /// </summary>
        /// <param name="langID">The WdLanguageID.</param>
        /// <returns>A static instance is retured for this object</returns>
        public static string GetISO693LanguageIdentifier(WdLanguageID langID)
        {
            // Maps a Word language id to a culture-style tag. wdLanguageNone, wdNoProofing and
            // wdEnglishIndonesia give an empty string. Several regional ids share one tag, and any
            // id without a case falls to the default below.
            switch (langID)
            {
                case WdLanguageID.wdAfrikaans: return "af-ZA";
                case WdLanguageID.wdAlbanian: return "sq-AL";
                case WdLanguageID.wdAmharic: return "am";
                case WdLanguageID.wdAssamese: return "as";
                case WdLanguageID.wdArabic: return "ar";
                case WdLanguageID.wdArabicAlgeria: return "ar-DZ";
                case WdLanguageID.wdArabicBahrain: return "ar-BH";
                case WdLanguageID.wdArabicEgypt: return "ar-EG";
                case WdLanguageID.wdArabicIraq: return "ar-IQ";
                case WdLanguageID.wdArabicJordan: return "ar-JO";
                case WdLanguageID.wdArabicKuwait: return "ar-KW";
                case WdLanguageID.wdArabicLebanon: return "ar-LB";
                case WdLanguageID.wdArabicLibya: return "ar-LY";
                case WdLanguageID.wdArabicMorocco: return "ar-MA";
                case WdLanguageID.wdArabicOman: return "ar-OM";
                case WdLanguageID.wdArabicQatar: return "ar-QA";
                case WdLanguageID.wdArabicSyria: return "ar-SY";
                case WdLanguageID.wdArabicTunisia: return "ar-TN";
                case WdLanguageID.wdArabicUAE: return "ar-AE";
                case WdLanguageID.wdArabicYemen: return "ar-YE";
                case WdLanguageID.wdBasque: return "eu-ES";
                case WdLanguageID.wdBelgianDutch: return "nl-BE";
                case WdLanguageID.wdBelgianFrench: return "fr-BE";
                case WdLanguageID.wdBengali: return "bn";
                case WdLanguageID.wdBulgarian: return "bg-BG";
                case WdLanguageID.wdBurmese: return "my";
                case WdLanguageID.wdByelorussian: return "be";
                case WdLanguageID.wdCatalan: return "ca-ES";
                case WdLanguageID.wdChineseHongKongSAR: return "zh-HK";
                case WdLanguageID.wdChineseMacaoSAR: return "zh-MO";
                case WdLanguageID.wdChineseSingapore: return "zh-SG";
                case WdLanguageID.wdCroatian: return "hr-HR";
                case WdLanguageID.wdCzech: return "cs-CZ";
                case WdLanguageID.wdDanish: return "da-DK";
                case WdLanguageID.wdDutch: return "nl-NL";
                case WdLanguageID.wdEnglishAUS: return "en-AU";
                case WdLanguageID.wdEnglishBelize: return "en-BZ";
                case WdLanguageID.wdEnglishCanadian: return "en-CA";
                case WdLanguageID.wdEnglishCaribbean: return "en-CB";
                case WdLanguageID.wdEnglishIndonesia: return "";
                case WdLanguageID.wdEnglishIreland: return "en-IE";
                case WdLanguageID.wdEnglishJamaica: return "en-JM";
                case WdLanguageID.wdEnglishNewZealand: return "en-NZ";
                case WdLanguageID.wdEnglishPhilippines: return "en-PH";
                case WdLanguageID.wdEnglishSouthAfrica: return "en-ZA";
                case WdLanguageID.wdEnglishTrinidadTobago: return "en-TT";
                case WdLanguageID.wdEnglishUK: return "en-UK";
                case WdLanguageID.wdEnglishUS: return "en-US";
                case WdLanguageID.wdEnglishZimbabwe: return "en-ZW";
                case WdLanguageID.wdEstonian: return "et-EE";
                case WdLanguageID.wdFinnish: return "fi-FI";
                // The regional French ids grouped here all share the plain fr tag.
                case WdLanguageID.wdFrenchLuxembourg:
                case WdLanguageID.wdFrenchMonaco:
                case WdLanguageID.wdFrenchWestIndies:
                case WdLanguageID.wdFrenchReunion:
                case WdLanguageID.wdFrenchSenegal:
                case WdLanguageID.wdFrenchCameroon:
                case WdLanguageID.wdFrenchCotedIvoire:
                case WdLanguageID.wdFrenchMali:
                case WdLanguageID.wdFrenchMorocco:
                case WdLanguageID.wdFrenchHaiti: return "fr";
                case WdLanguageID.wdFrenchCanadian: return "fr-CA";
                case WdLanguageID.wdFrench: return "fr-FR";
                case WdLanguageID.wdFrisianNetherlands: return "fy";
                case WdLanguageID.wdGaelicScotland:
                case WdLanguageID.wdGaelicIreland: return "gd";
                case WdLanguageID.wdGalician: return "gl-ES";
                case WdLanguageID.wdGeorgian: return "ka-GE";
                case WdLanguageID.wdGerman: return "de-DE";
                case WdLanguageID.wdGermanAustria: return "de-AT";
                case WdLanguageID.wdGermanLiechtenstein: return "de-LI";
                case WdLanguageID.wdGermanLuxembourg: return "de-LU";
                case WdLanguageID.wdGreek: return "el-GR";
                case WdLanguageID.wdGuarani: return "gn";
                case WdLanguageID.wdGujarati: return "gu-IN";
                case WdLanguageID.wdHausa: return "ha";
                case WdLanguageID.wdHebrew: return "he-IL";
                case WdLanguageID.wdHindi: return "hi-IN";
                case WdLanguageID.wdHungarian: return "hu-HU";
                case WdLanguageID.wdIcelandic: return "is-IS";
                case WdLanguageID.wdIndonesian: return "id-ID";
                case WdLanguageID.wdInuktitut: return "iu";
                case WdLanguageID.wdItalian: return "it-IT";
                case WdLanguageID.wdJapanese: return "ja-JP";
                case WdLanguageID.wdKannada: return "kn";
                case WdLanguageID.wdKashmiri: return "ks";
                case WdLanguageID.wdKazakh: return "kk";
                case WdLanguageID.wdKirghiz: return "ky";
                case WdLanguageID.wdKorean: return "ko";
                // No language and no proofing both map to an empty string, which is what
                // DefaultLanguageISOCode returns when no document is open.
                case WdLanguageID.wdLanguageNone: return "";
                case WdLanguageID.wdLatin: return "la";
                case WdLanguageID.wdLatvian: return "lv-LV";
                case WdLanguageID.wdLithuanian: return "lt-LT";
                case WdLanguageID.wdMalayalam: return "ml";
                case WdLanguageID.wdMalaysian: return "ms-MY";
                case WdLanguageID.wdMaltese: return "mt";
                case WdLanguageID.wdMarathi: return "mr-IN";
                case WdLanguageID.wdMexicanSpanish: return "es-MX";
                case WdLanguageID.wdMongolian: return "mn-MN";
                case WdLanguageID.wdNepali: return "ne";
                case WdLanguageID.wdNoProofing: return "";
                case WdLanguageID.wdNorwegianBokmol:
                case WdLanguageID.wdNorwegianNynorsk: return "no";
                case WdLanguageID.wdOriya: return "or";
                case WdLanguageID.wdOromo: return "om";
                case WdLanguageID.wdPashto: return "ps";
                case WdLanguageID.wdPolish: return "pl-PL";
                case WdLanguageID.wdPortuguese: return "pt-PT";
                case WdLanguageID.wdPortugueseBrazil: return "pt-BR";
                case WdLanguageID.wdPunjabi: return "pa-IN";
                case WdLanguageID.wdRhaetoRomanic: return "rm";
                case WdLanguageID.wdRomanian: return "ro-RO";
                case WdLanguageID.wdRomanianMoldova: return "ro";
                case WdLanguageID.wdRussian: return "ru-RU";
                case WdLanguageID.wdRussianMoldova: return "ru";
                case WdLanguageID.wdSanskrit: return "sa-IN";
                case WdLanguageID.wdSerbianCyrillic: return "Cy-sr-SP";
                case WdLanguageID.wdSerbianLatin: return "Lt-sr-SP";
                case WdLanguageID.wdSesotho: return "st";
                case WdLanguageID.wdSimplifiedChinese: return "zh-CHS";
                case WdLanguageID.wdSindhi:
                case WdLanguageID.wdSindhiPakistan: return "sd";
                case WdLanguageID.wdSinhalese: return "si";
                case WdLanguageID.wdSlovak: return "sk-SK";
                case WdLanguageID.wdSlovenian: return "sl-SI";
                case WdLanguageID.wdSomali: return "so";
                case WdLanguageID.wdSpanish:
                case WdLanguageID.wdSpanishModernSort: return "es-ES";
                case WdLanguageID.wdSpanishArgentina: return "es-AR";
                case WdLanguageID.wdSpanishBolivia: return "es-BO";
                case WdLanguageID.wdSpanishChile: return "es-CL";
                case WdLanguageID.wdSpanishColombia: return "es-CO";
                case WdLanguageID.wdSpanishCostaRica: return "es-CR";
                case WdLanguageID.wdSpanishDominicanRepublic: return "es-DO";
                case WdLanguageID.wdSpanishEcuador: return "es-EC";
                case WdLanguageID.wdSpanishElSalvador: return "es-SV";
                case WdLanguageID.wdSpanishGuatemala: return "es-GT";
                case WdLanguageID.wdSpanishHonduras: return "es-HN";
                case WdLanguageID.wdSpanishNicaragua: return "es-NI";
                case WdLanguageID.wdSpanishPanama: return "es-PA";
                case WdLanguageID.wdSpanishParaguay: return "es-PY";
                case WdLanguageID.wdSpanishPeru: return "es-PE";
                case WdLanguageID.wdSpanishPuertoRico: return "es-PR";
                case WdLanguageID.wdSpanishUruguay: return "es-UY";
                case WdLanguageID.wdSpanishVenezuela: return "es-VE";
                case WdLanguageID.wdSwahili: return "sw-KE";
                case WdLanguageID.wdSwedish: return "sv-SE";
                case WdLanguageID.wdSwedishFinland: return "sv-FI";
                case WdLanguageID.wdSwissFrench: return "fr-CH";
                case WdLanguageID.wdSwissGerman: return "de-CH";
                case WdLanguageID.wdSwissItalian: return "it-CH";
                case WdLanguageID.wdTajik: return "tg";
                case WdLanguageID.wdTamil: return "ta-IN";
                case WdLanguageID.wdTatar: return "tt-RU";
                case WdLanguageID.wdTelugu: return "te-IN";
                case WdLanguageID.wdThai: return "th-TH";
                case WdLanguageID.wdTibetan: return "bo";
                case WdLanguageID.wdTraditionalChinese: return "zh-TW";
                case WdLanguageID.wdTsonga: return "ts";
                case WdLanguageID.wdTurkish: return "tr-TR";
                case WdLanguageID.wdTurkmen: return "tk";
                case WdLanguageID.wdUkrainian: return "uk-UA";
                case WdLanguageID.wdUrdu: return "ur-PK";
                case WdLanguageID.wdUzbekCyrillic: return "Cy-uz-UZ";
                case WdLanguageID.wdUzbekLatin: return "Lt-uz-UZ";
                case WdLanguageID.wdVietnamese: return "vi-VN";
                case WdLanguageID.wdWelsh: return "cy";
                case WdLanguageID.wdXhosa: return "xh";
                case WdLanguageID.wdYiddish: return "yi";
                case WdLanguageID.wdYoruba: return "yo";
                case WdLanguageID.wdZulu: return "zu";
                default: break;
            }
            // Any id without a case reaches this point and yields en-US.
            return "en-US";
        }

        /// <summary>
        /// This function determines if the given range is part of header story
        /// </summary>
        /// <param name="range"></param>
        /// <param name="storyType"></param>
        /// <returns></returns>
        public static bool IsHeaderStory(Range range, WdStoryType? storyType = null)
        {
            // The optional story type lets a caller that already has it skip a COM read. range is
            // touched only when storyType is null, so range may be null only when storyType is
            // given.
            storyType = storyType ?? range.StoryType;

            return storyType == WdStoryType.wdEvenPagesHeaderStory ||
                   storyType == WdStoryType.wdFirstPageHeaderStory ||
                   storyType == WdStoryType.wdPrimaryHeaderStory;
        }
        
        /// <summary>
        /// This function determines if the given range is part of Footer story
        /// </summary>
        /// <param name="range"></param>
        /// <param name="storyType"></param>
        /// <returns></returns>
        public static bool IsFooterStory(Range range, WdStoryType? storyType = null)
        {
            // Same rule as IsHeaderStory: range is read only when no story type is passed.
            storyType = storyType ?? range.StoryType;

            return storyType == WdStoryType.wdEvenPagesFooterStory ||
                   storyType == WdStoryType.wdFirstPageFooterStory ||
                   storyType == WdStoryType.wdPrimaryFooterStory;
        }

        /// <summary>
        /// This function returns the left text boundary of the given range
        /// </summary>
        /// <param name="range"></param>
        /// <returns></returns>
        public static float GetLeftTextBoundary(Range range)
        {
            // Gives the left edge of the text area on the page: the first character's page
            // position minus its position relative to the text boundary. Example: 90pt from the
            // page edge and 18pt from the boundary gives 72. An empty or null range gives -1.
            if (range == null || range.Characters.Count == 0) return -1;
            Application word = range.Application;
            // Selecting and collapsing to the start moves the Word selection to the first
            // character; the selection is not restored afterwards.
            range.Characters[1].Select();
            word.Selection.Collapse(WdCollapseDirection.wdCollapseStart);
            float left = (float)word.Selection.Information[WdInformation.wdHorizontalPositionRelativeToPage];
            // Information returns -1 for a position not on screen. Scrolling the range into view
            // and reading again gives a real value.
            if (left == -1)
            {
                object flag = true;
                WordConverter.WWin.ScrollIntoView(range, ref flag);
                left = (float)word.Selection.Information[WdInformation.wdHorizontalPositionRelativeToPage];
            }
            float left1 = (float)word.Selection.Information[WdInformation.wdHorizontalPositionRelativeToTextBoundary];
            return left - left1;
        }

        /// <summary>
        /// This function gets the top and bottom property of the given character index
        /// </summary>
        /// <param name="range"></param>
        /// <param name="charIndex"></param>
        /// <param name="top"></param>
        /// <param name="bottom"></param>
        /// <param name="useCharArrayIndex"></param>
        public static void GetCharacterTopAndBottom(Range range, int charIndex, out float top, out float bottom, bool useCharArrayIndex)
        {
            // With useCharArrayIndex, charIndex is a 1-based index into range.Characters;
            // otherwise it is an absolute document offset that must lie in Start..End-1. A null
            // range or out-of-range index leaves both outputs at -1. Either way the Word selection
            // moves to the character.
            top = bottom = -1;
            if (range == null || (useCharArrayIndex && range.Characters.Count < charIndex) || (!useCharArrayIndex && (charIndex < range.Start || charIndex > (range.End - 1))))
                return;
            object vUnit = WdCollapseDirection.wdCollapseStart;
            Application word = range.Application;
            if (useCharArrayIndex)
            {
                range.Characters[charIndex].Select();
            }
            else
            {
                // In offset mode the caller's range is collapsed to the offset and selected, then
                // given its original Start and End back. The caller's object ends unchanged, but
                // the selection has moved.
                int start = range.Start, end = range.End;
                range.Start = range.End = charIndex;
                range.Select();
                range.Start = start;
                range.End = end;
            }
            word.Selection.Collapse(ref vUnit);
            // The bottom is top plus this font size in points, not the line height. Example: a top
            // of 100 with 11pt text gives a bottom of 111.
            float charSize = word.Selection.Font.Size;

            top = (float)word.Selection.Information[WdInformation.wdVerticalPositionRelativeToPage];
            float left = (float)word.Selection.Information[WdInformation.wdHorizontalPositionRelativeToPage];
            // left is read only to detect -1, meaning off screen, in which case the range is
            // scrolled into view.
            if (left == -1)
            {
                object flag = true;
                WordConverter.WWin.ScrollIntoView(range, ref flag);
                top = (float)word.Selection.Information[WdInformation.wdVerticalPositionRelativeToPage];
            }
            // Top is read again here, so the value used is the one after any scroll.
            top = (float)word.Selection.Information[WdInformation.wdVerticalPositionRelativeToPage];
            bottom = (float)top + charSize;
        }

        public static void GetCharacterTopAndBottom(Rectangle rect, int rangeIndex, out float top, out float bottom)
        {
            // Line-based variant. It finds the first line of the rectangle whose range contains
            // the offset and returns that line's top and top plus height. Both range tests are
            // inclusive, so an offset equal to one line's end and the next line's start takes the
            // earlier line. A null rectangle or an offset outside the rectangle leaves -1.
            top = bottom = -1;
            if (rect == null) return;

            Range rectRange = rect.Range;
            if (rangeIndex < rectRange.Start || rangeIndex > rectRange.End) return;

            foreach (Line line in rect.Lines)
            {
                if (line == null) continue;
                Range lineRange = line.Range;
                if (rangeIndex >= lineRange.Start && rangeIndex <= lineRange.End)
                {
                    top = (float)line.Top;
                    bottom = (float)line.Top + line.Height;
                    return;
                }
            }
        }


        /// <summary>
        /// Clears the cached style list.
        /// </summary>
        public static void Reset()
        {
            // Clears only the COM-based style list. The OpenXML list, ListInfos, the cached story
            // end and the color caches are left as they are.
            if (_stylesList != null)
                _stylesList.Clear();
        }

        /// <summary>
        /// This function returns the left and right coordinates for the given character index
        /// </summary>
        /// <param name="range"></param>
        /// <param name="charIndex"></param>
        /// <param name="left"></param>
        /// <param name="right"></param>
        /// <param name="useCharArrayIndex"></param>
        public static void GetCharacterLeftAndRight(Range range, int charIndex, out float left, out float right, bool useCharArrayIndex)
        {
            // Sets left from the selection and right as left plus a measured width. The index
            // rules match GetCharacterTopAndBottom: a 1-based Characters index, or an absolute
            // offset within Start..End-1. The selection moves to the character.
            left = right = -1;
            if (range == null || (useCharArrayIndex && range.Characters.Count < charIndex) || (!useCharArrayIndex && (charIndex < range.Start || charIndex > (range.End - 1))))
                return;
            string characterText = ""; // Default in case we fail to get the string character
            object vUnit = WdCollapseDirection.wdCollapseStart;
            Application word = range.Application;
            if (useCharArrayIndex)
            {
                Range currentCharRange = range.Characters[charIndex];
                currentCharRange.Select();
                characterText = currentCharRange.Text;
            }
            else
            {
                int start = range.Start, end = range.End;
                range.Start = charIndex;
                range.End = charIndex;
                range.Select();
                range.Start = start;
                range.End = end;
                // In offset mode the character text is read from a one-character range of
                // WordConverter.WDoc at the offset, that is, from the main document story.
                object start1 = charIndex;
                object end1 = charIndex + 1;
                {
                    {
                        try
                        {
                            characterText = WordConverter.WDoc.Range(ref start1, ref end1).Text;
                        }
                        catch (Exception e)
                        {
                            // A failed read leaves an empty text, which makes the width fall back
                            // to the font size below; only access violations are logged.
                            if (e is AccessViolationException)
                            {
                                ErrorLogger.LogException(e);
                            }
                            characterText = "";
                        }
                    }
                }
            }
            word.Selection.Collapse(ref vUnit);

            left = (float)word.Selection.Information[WdInformation.wdHorizontalPositionRelativeToPage];
            // As in GetCharacterTopAndBottom, -1 means off screen, so the range is scrolled into
            // view and read again.
            if (left == -1)
            {
                object flag = true;
                WordConverter.WWin.ScrollIntoView(range, ref flag);
                left = (float)word.Selection.Information[WdInformation.wdHorizontalPositionRelativeToPage];
            }
            left = (float)word.Selection.Information[WdInformation.wdHorizontalPositionRelativeToPage];

            int charWidth = 0;
            // The width is measured with GDI+ on a 1 by 1 bitmap, using the selection's font name
            // and size, and truncated to int. Empty text, or any measuring failure, uses the font
            // size in points instead. Example: with empty text and a 12pt font, right is left plus
            // 12.
            if (!StringUtility.IsStringEmpty(characterText))
            {
                try
                {
                    // GDI handles the string width calulation much better than the Word COM object. This is especially
                    // the case for long strings which do not fit in a page. So we are using .NET to measure it.
                    using (System.Drawing.Bitmap bmp = new System.Drawing.Bitmap(1, 1))
                    {
                        using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(bmp))
                        {
                            charWidth = (int)graphics.MeasureString(characterText, new System.Drawing.Font(word.Selection.Font.Name, word.Selection.Font.Size)).Width;
                        }
                    }
                }
                catch (Exception)
                {
                    charWidth = (int)(word.Selection.Font.Size);
                }
            }else
            {
                charWidth = (int)(word.Selection.Font.Size);
            }
            right = (float)left + charWidth;
        }

        /// <summary>
        /// This function returns the page number of the given character index
        /// </summary>
        /// <param name="range"></param>
        /// <param name="charIndex"></param>
        /// <param name="pageNo"></param>
        /// <param name="useCharArrayIndex"></param>
        public static void GetPageNumber(Range range, int charIndex, out int pageNo, bool useCharArrayIndex)
        {
            // Gives the page number of a character by selecting it and reading the active end page
            // of the collapsed selection. It is -1 for a null range or an out-of-range index, and
            // offset mode restores the range's Start and End after selecting.
            pageNo = -1;
            if (range == null) return;
            Application word = range.Application;

            int start = range.Start,
                end = range.End;

            if (useCharArrayIndex)
            {
                Characters characters = range.Characters;
                if (characters.Count < charIndex) return;

                characters[charIndex].Select();
            }
            else
            {
                // Offset mode requires Start <= charIndex <= End-1. Example: a range 100..150
                // accepts offsets 100 through 149.
                if (charIndex < start || charIndex > (end - 1)) return; // added for the boundary condition

                range.Start = charIndex;
                range.End = charIndex;
                range.Select();
                range.Start = start;
                range.End = end;
            }
            object vUnit = WdCollapseDirection.wdCollapseStart;
            Selection selection = word.Selection;
            selection.Collapse(ref vUnit);
            pageNo = (int)selection.Information[WdInformation.wdActiveEndPageNumber];
        }

        public static void GetCharacterCoordinates(Range range, int charIndex, out float left, out float right,
                                                   out float top, out float bottom, out int pageNumber, bool useCharArrayIndex)
        {
            // All five outputs start at -1 and stay there on invalid input. Otherwise three
            // separate selection moves fill them, one per helper, and each helper checks the index
            // again.
            bottom = top = right = left = pageNumber = -1;

            if (range == null || (useCharArrayIndex && range.Characters.Count < charIndex) ||
                (!useCharArrayIndex && (charIndex < range.Start || charIndex > (range.End - 1))))
                return;
            
            GetCharacterLeftAndRight(range, charIndex, out left, out right, useCharArrayIndex);
            GetCharacterTopAndBottom(range, charIndex, out top, out bottom, useCharArrayIndex);
            GetPageNumber(range, charIndex, out pageNumber, useCharArrayIndex);
        }

        /// <summary>
        /// This function is used to adjust the Bounding Box when the inline shapes are present on various lines
        /// in a paragraph. For example: When converting a math equation inline shape in a paragraph
        /// the highlight includes the inline shape height + the height of preceeding inline shape if any.
        /// Hence highlight height should be adjusted accordingly into the bounding box.
        /// </summary>
        /// <param name="range"></param>
        /// <param name="bbox"></param>
        public static void AdjustBottomForInlineShapes(Range range, ref BoundingBox bbox)
        {
            // Raises bbox.Bottom to the lowest bottom edge of any inline shape in the range,
            // taking shape top plus height. It never lowers the bottom or changes other edges.
            // Example: shapes at top 200 height 30 and top 240 height 20 give 260, so a box ending
            // at 250 now ends at 260.
            if (range == null) return;
            InlineShapes inlineShapes = range.InlineShapes;
            int shapesCount = inlineShapes.Count;
            if (shapesCount > 0)
            {
                float bottom = 0;
                for (int i = 1; i <= shapesCount; i++)
                {
                    InlineShape current = inlineShapes[i];
                    if (current == null) continue;
                    float top = (float)current.Range.Information[WdInformation.wdVerticalPositionRelativeToPage];
                    if ((top + current.Height) > bottom)
                    {
                        bottom = top + current.Height;
                    }
                }
                if (bottom > bbox.Bottom)
                {
                    bbox.Bottom = bottom;
                }
            }
        }

        
        /// <summary>
        /// This function creates a string that is used to identify a story.
        /// If the story is in a textframe, it returns the container textframe boundary
        /// else it returns the storytype.
        /// This is done because several objects like shapes, textframe can share the same
        /// storytype textframe.TextFrameStory. This is a win32 specific bug as it is not 
        /// there on the mac
        /// </summary>
        /// <param name="pageNumber"></param>
        /// <param name="rect"></param>
        /// <param name="range"></param>
        /// <returns></returns>
        public static string BuildStoryHashID(int pageNumber, PageRect rect, Range range)
        {
            // Both arguments null is rejected. With only the rectangle null, the range overload
            // decides.
            if (rect == null && range == null)
            {
                throw new InvalidDataException("BuildStoryHashID: An invalid parameter (rect) was passed to this function.");
            }

            Range rectRange = rect?.Range;

            if (rect == null) return BuildStoryHashID(range);
            // Example: page 3, rectangle top 100, left 72, height 50, width 200 gives
            // wdTextFrameStory:3:100.00:72.00:150.00:272.00. The "0.00" format uses the current
            // culture, so the decimal separator follows the thread's culture. A main-story range
            // inside the frame gets the plain story name instead.
            if (pageNumber > 0 && (rectRange.StoryType == WdStoryType.wdTextFrameStory))
            {
                // handle embedded text frames
                if (range.StoryType == WdStoryType.wdMainTextStory) return range.StoryType.ToString();
                return rectRange.StoryType
                    + ":" + pageNumber.ToString()
                    + ":" + rect.Top.ToString("0.00")
                    + ":" + rect.Left.ToString("0.00")
                    + ":" + (rect.Top + rect.Height).ToString("0.00")
                    + ":" + (rect.Left + rect.Width).ToString("0.00");
            }
            // Other stories, and page numbers of zero or below, go to the range overload with the
            // rectangle's range. That overload throws for a text-frame story.
            return BuildStoryHashID(rectRange);
        }

        /// <summary>
        /// This function creates a string that is used to identify a story.
        /// If the story is in a textframe, it returns the container textframe boundary
        /// else it returns the storytype.
        /// This is done because several objects like shapes, textframe can share the same
        /// storytype textframe.TextFrameStory. This is a win32 specific bug as it is not 
        /// there on the mac
        /// </summary>
        /// <param name="pageNumber"></param>
        /// <param name="rect"></param>
        /// <param name="range"></param>
        /// <returns></returns>
        public static string BuildStoryHashID(int pageNumber, Rectangle rect, Range range)
        {
            // Same rules as the PageRect overload, but the story and edges are read from the Word
            // rectangle directly.
            if (rect == null && range == null)
            {
                throw new InvalidDataException("BuildStoryHashID: An invalid parameter (rect) was passed to this function.");
            }
            if (rect == null) return BuildStoryHashID(range);
            if (pageNumber > 0 && rect.Range.StoryType == WdStoryType.wdTextFrameStory)
            {
                // handle embedded text frames
                if (range.StoryType == WdStoryType.wdMainTextStory) return range.StoryType.ToString();
                return rect.Range.StoryType
                    + ":" + pageNumber.ToString()
                    + ":" + rect.Top.ToString("0.00")
                    + ":" + rect.Left.ToString("0.00")
                    + ":" + (rect.Top + rect.Height).ToString("0.00")
                    + ":" + (rect.Left + rect.Width).ToString("0.00");
            }
            return BuildStoryHashID(rect.Range);
        }

        /// <summary>
        /// This function creates a string that is used to identify a story.
        /// If the story is in a textframe, it returns the container textframe boundary
        /// else it returns the storytype.
        /// This is done because several objects like shapes, textframe can share the same
        /// storytype textframe.TextFrameStory. This is a win32 specific bug as it is not 
        /// there on the mac
        /// </summary>
        /// <param name="pageNumber"></param>
        /// <param name="rect"></param>
        /// <param name="storyType"></param>
        /// <returns></returns>
        public static string BuildStoryHashID(int pageNumber, Rectangle rect, WdStoryType storyType)
        {
            // Variant where the caller gives the story type. The rectangle is required. A
            // text-frame story on a positive page gets the edge key; any other case goes to the
            // range overload with the rectangle's range.
            if (rect == null)
            {
                throw new InvalidDataException("BuildStoryHashID: An invalid parameter (rect) was passed to this function.");
            }
            if (rect == null) return storyType.ToString();
            if (pageNumber > 0 && storyType == WdStoryType.wdTextFrameStory)
            {
                return storyType
                    + ":" + pageNumber.ToString()
                    + ":" + rect.Top.ToString("0.00")
                    + ":" + rect.Left.ToString("0.00")
                    + ":" + (rect.Top + rect.Height).ToString("0.00")
                    + ":" + (rect.Left + rect.Width).ToString("0.00");
            }
            return BuildStoryHashID(rect.Range);
        }


        /// <summary>
        /// This function generates the string that contains the story boundary.
        /// Use with caution as this function does not work with TextFrames as a TextFrame can
        /// be split into different sections. Currently this function is only used to get the 
        /// story type. If the range being passed to this function is null or the range is a textframe,
        /// then this function throws an exception
        /// </summary>
        /// <param name="range"></param>
        /// <returns></returns>
        public static string BuildStoryHashID(Range range)
        {
            // Returns the story type's name, such as wdMainTextStory, for any story except a text
            // frame, which throws.
            if (range == null || range.StoryType == WdStoryType.wdTextFrameStory)
            {
                throw new InvalidDataException("BuildStoryHashID: cannot use this function with textframe stories.");
            }
            WdStoryType retValue;
            try
            {
                // The type is read from the character at index (End - Start) / 2 when that index
                // is positive and within the character count. Example: a range 40..50 has midpoint
                // 5 and reads Characters[5]. Otherwise, or if that read throws, it comes from the
                // range itself.
                int midPoint = (range.End - range.Start) / 2;
                if (midPoint > 0 && range.Characters.Count > midPoint)
                {
                    retValue = range.Characters[midPoint].StoryType;
                    return retValue.ToString();
                }
            }
            catch
            {
                // A failed midpoint read is logged at debug level, with the offsets, story type
                // and text, before the fallback.
                Log.Debug($"FFFFFFFFFFFFF {range.Start}, {range.End}, {range.StoryType} {(range.End - range.Start) / 2} {range.Text}");
            }
            retValue = range.StoryType;
            return retValue.ToString();
        }

        /// <summary>
        /// This function determines if a range is an empty range.
        /// An empty range is defined as a range whose text is empty and whose fields collection is empty or contains
        /// a field that simply points to another location
        /// </summary>
        /// <param name="range"></param>
        /// <returns></returns>
        public static bool IsRangeEmpty(Range range)
        {
            // Requires a non-null range. The range is empty when it has no text per StringUtility,
            // no inline shapes, and either no fields or exactly one field whose result starts
            // before the range.
            if (StringUtility.IsStringEmpty(range.Text)
                && range.InlineShapes.Count == 0)
            {
                Fields fields = range.Fields;
                int fieldsCount = fields.Count;
                if (fieldsCount == 0)
                    return true;
                else if (fieldsCount == 1 && fields[1].Result.Start < range.Start)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// This functions creates a virtual subrange from the range offsets
        /// a) The problem is that if someone modifies the document followed by a
        /// a call to DocumentRange(). The terms like Start, End etc. are not precise as they are not collapsed
        /// properly. Because the offsets are not precise the subrange wont return the exact same text as we expect.
        /// This is because a fix was applied to not use Range.collapse(count)
        /// but to build virtual ranges by providing start/end offsets. The case for table continues as usual
        /// b) There is a strange case that the parent rect is not str of type textframestory. In that case we simply
        /// return the passed parentrange and revert to the old way of maintaining subranges using expand/collapse
        /// </summary>
        public static Range GetSubrange(Rectangle parentRect, Range parentRange, int start, int end)
        {
            if (parentRange == null)
            {
                throw new InvalidDataException("GetSubrange: An invalid parameter (parentRange) was passed to this function.");
            }
            int tmp;
            // Reversed offsets are swapped first. Example: 50 and 20 become 20..50.
            if (start > end)
            {
                tmp = start;
                start = end;
                end = tmp;
            }
            Range subrange = null;
            // Story types without a case, such as headers, leave subrange null.
            switch (parentRange.StoryType)
            {
                case WdStoryType.wdMainTextStory:
                    {
                        object oStart = start;
                        object oEnd = end;
                        // In the main story, the document's own Range builds the subrange from the
                        // offsets.
                        subrange = WordConverter.WDoc.Range(ref oStart, ref oEnd);
                        break;
                    }
                case WdStoryType.wdFootnotesStory:
                    {
                        // Starts from the first footnote in the parent range and moves it to the
                        // offsets, so the offsets are applied to a range of the footnotes story.
                        subrange = parentRange.Footnotes[1].Range;
                        subrange.Start = start;
                        subrange.End = end;
                        break;
                    }
                case WdStoryType.wdEndnotesStory:
                    {
                        // Same as the footnote case, but starting from the first endnote in the
                        // parent range.
                        subrange = parentRange.Endnotes[1].Range;
                        subrange.Start = start;
                        subrange.End = end;
                        break;
                    }
                case WdStoryType.wdTextFrameStory:
                    {
                        if (parentRect == null)
                        {
                            throw new InvalidDataException("GetSubrange: An invalid parameter (parentRect) was passed to this function.");
                        }
                        // Starts from the rectangle's range; a null rectangle was rejected just
                        // above.
                        subrange = parentRect.Range;
                        subrange.Start = start;
                        subrange.End = end;
                        break;
                    }
            }
            return subrange;
        }

        /// <summary>
        /// This is reusable function that returns whether a Microsoft.Office.Interop.Word.Rectangle is
        /// valid. This function tries to opertae on the rectangle type to check if it is valid. If the
        /// rectangle type cannot be deterimiend, this function catches the COM runtime exception (wrapped
        /// as an AccessViolationException) and returns FALSE (stalte).
        /// 
        /// </summary>
        /// <param name="rect"></param>
        /// <returns></returns>
        public static bool IsValidRect(Rectangle rect)
        {
            if (rect == null) return false;
            try
            {
                WdRectangleType retValue = rect.GetRectangleType();
                // System and selection rectangles count as invalid, so callers walking page
                // rectangles skip them together with rectangles that throw.
                if (retValue == WdRectangleType.wdSystem ||
                    retValue == WdRectangleType.wdSelection)
                {
                    return false;
                }
                return true;
            }
            catch (Exception e)
            {
                if (e is AccessViolationException)
                {
                    ErrorLogger.LogException(e);
                }
                return false;
            }
        }

        /// <summary>
        /// This is reusable function that returns whether a Microsoft.Office.Interop.Word.List is
        /// valid. This function tries to opertae on the Heading Style Validation of the list range 
        /// to check if it is valid. If the list type cannot be deterimiend, this function catches the COM 
        /// runtime exception and returns FALSE (stalte).
        /// 
        /// </summary>
        /// <param name="rect"></param>
        /// <returns></returns>
        public static bool IsListValid(Microsoft.Office.Interop.Word.List list, Microsoft.Office.Interop.Word.Range listRange = null)
        {
            // Returns false for a null list, a list in a header or footer, and short lists that
            // look like headings. That means one item whose style or base style starts with
            // Heading, or at most two items whose heading hits add up to the item count. Matches
            // come from _stylesList, so nothing counts as a heading until GetDocumentStyles has
            // filled it.
            if (list == null) return false;
            // Records whether the caller supplied the range, so the finally block releases only a
            // range that this method fetched itself.
            bool bListRangeSet = listRange != null;
            Microsoft.Office.Interop.Word.ListParagraphs listParagraphs = null;
            try
            {
                if (listRange == null)
                {
                    listRange = list.Range;
                }
                if (IsFooterStory(listRange) || IsHeaderStory(listRange))
                {
                    return false;
                }
                listParagraphs = list.ListParagraphs;
                if (listParagraphs == null)
                {
                    return false;
                }
                int count = listParagraphs.Count;

                // if its just one list item then ignore it even if that item has a heading style
                // if its just two list items and primary one has heading style then also ignore it
                try
                {
                    int headingCount = 0;
                    if (count == 1)
                    {
                        // This is a list with just one item. Check its style, if its heading style then return invalid
                        Microsoft.Office.Interop.Word.Paragraph listParagraph = null;
                        Microsoft.Office.Interop.Word.Range rangeItem = null;
                        try
                        {
                            listParagraph = listParagraphs[1];
                            rangeItem = listParagraph.Range;

                            Microsoft.Office.Interop.Word.Style defaultStyle = null;
                            Microsoft.Office.Interop.Word.Style baseStyle = null;
                            try
                            {
                                defaultStyle = listParagraph.get_Style() as Microsoft.Office.Interop.Word.Style;
                                if (defaultStyle != null)
                                {
                                    StyleUtility foundStyle = null;
                                    {
                                        if (_stylesList != null && _stylesList.Count > 0)
                                            foundStyle = _stylesList.FirstOrDefault(t => t.StyleId == defaultStyle.NameLocal);
                                        if (foundStyle != null)
                                        {
                                            // Name is tested with a case-sensitive StartsWith,
                                            // while OriginalName and StyleId are lower-cased
                                            // first. Example: a StyleId of heading2 matches, but a
                                            // Name of heading 2 alone does not.
                                            if (foundStyle.Name.StartsWith(Heading) ||
                                                (!string.IsNullOrWhiteSpace(foundStyle.OriginalName) && foundStyle.OriginalName.ToLower().StartsWith(Heading.ToLower())) ||
                                                (!string.IsNullOrWhiteSpace(foundStyle.StyleId) && foundStyle.StyleId.ToLower().StartsWith(Heading.ToLower())))
                                            {
                                                return false;
                                            }
                                        }
                                    }
                                    // The base style is checked as well, so an item in a custom
                                    // style based on a heading style also makes the list invalid.
                                    baseStyle = defaultStyle.get_BaseStyle() as Microsoft.Office.Interop.Word.Style;
                                    {
                                        if (baseStyle != null)
                                        {
                                            if (_stylesList != null && _stylesList.Count > 0)
                                                foundStyle = _stylesList.FirstOrDefault(t => t.StyleId == baseStyle.NameLocal);
                                            if (foundStyle != null)
                                            {
                                                if (foundStyle.Name.StartsWith(Heading) ||
                                                    (!string.IsNullOrWhiteSpace(foundStyle.OriginalName) && foundStyle.OriginalName.ToLower().StartsWith(Heading.ToLower())) ||
                                                    (!string.IsNullOrWhiteSpace(foundStyle.StyleId) && foundStyle.StyleId.ToLower().StartsWith(Heading.ToLower())))
                                                {
                                                    return false;
                                                }
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // When the paragraph style can't be read as a Style, the style
                                    // id is parsed from the item's WordOpenXML, and the
                                    // precomputed BaseStyle stands in for the COM base style.
                                    string styleName = rangeItem.WordOpenXML.GetStyleID();
                                    StyleUtility foundStyle = null;
                                    {
                                        if (_stylesList != null && _stylesList.Count > 0)
                                            foundStyle = _stylesList.FirstOrDefault(t => t.StyleId == styleName);
                                        if (foundStyle != null)
                                        {
                                            if (foundStyle.Name.StartsWith(Heading) ||
                                                (!string.IsNullOrWhiteSpace(foundStyle.OriginalName) && foundStyle.OriginalName.ToLower().StartsWith(Heading.ToLower())))
                                            {
                                                return false;
                                            }
                                            StyleUtility baseStyleInfo = foundStyle.BaseStyle;
                                            if (baseStyleInfo != null)
                                            {
                                                if ((baseStyleInfo.Name.StartsWith(Heading)))
                                                {
                                                    return false;
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                if (baseStyle != null)
                                    ComCleanup.ReleaseComObject(baseStyle);
                                if (defaultStyle != null)
                                    ComCleanup.ReleaseComObject(defaultStyle);
                            }
                        }
                        finally
                        {
                            if (rangeItem != null)
                                ComCleanup.ReleaseComObject(rangeItem);
                            if (listParagraph != null)
                                ComCleanup.ReleaseComObject(listParagraph);
                        }
                    }
                    else if (count <= 2)
                    // This logic is to catch situations like "Exhibit Home Owner's and automobile"
                    // In this case, we have mostly found a list of two items where the first item is a heading
                    // and the list is treated to start where the actual non heading items are started.
                    // We dont want such a list to be considered as a list. So we are tagging such lists as 
                    // paragraphs instead of lists.
                    {
                        // Each item can add up to two hits, one for its style and one for its base
                        // style. Example: two items styled Heading 1 and Heading 2 give 2, equal
                        // to the count, so the list is rejected.
                        for (int i = 1; i <= count; i++)
                        {
                            Microsoft.Office.Interop.Word.Paragraph listParagraph = null;
                            Microsoft.Office.Interop.Word.Range rangeItem = null;
                            try
                            {
                                listParagraph = listParagraphs[i];
                                rangeItem = listParagraph.Range;
                                Microsoft.Office.Interop.Word.Style defaultStyle = null;
                                Microsoft.Office.Interop.Word.Style baseStyle = null;
                                try
                                {
                                    defaultStyle = listParagraph.get_Style() as Microsoft.Office.Interop.Word.Style;
                                    if (defaultStyle != null)
                                    {
                                        StyleUtility foundStyle = null;
                                        {
                                            if (_stylesList != null && _stylesList.Count > 0)
                                                foundStyle = _stylesList.FirstOrDefault(t => t.StyleId == defaultStyle.NameLocal);
                                            if (foundStyle != null)
                                            {
                                                if (foundStyle.Name.StartsWith(Heading)) 
                                                    headingCount++;
                                                else if (!string.IsNullOrWhiteSpace(foundStyle.OriginalName) && foundStyle.OriginalName.ToLower().StartsWith(Heading.ToLower()))
                                                    headingCount++;
                                                else if (!string.IsNullOrWhiteSpace(foundStyle.StyleId) && foundStyle.StyleId.ToLower().StartsWith(Heading.ToLower()))
                                                    headingCount++;
                                            }
                                        }
                                        baseStyle = defaultStyle.get_BaseStyle() as Microsoft.Office.Interop.Word.Style;
                                        {
                                            if (baseStyle != null)
                                            {
                                                if (_stylesList != null && _stylesList.Count > 0)
                                                    foundStyle = _stylesList.FirstOrDefault(t => t.StyleId == baseStyle.NameLocal);
                                                if (foundStyle != null)
                                                {
                                                    if (foundStyle.Name.StartsWith(Heading))
                                                        headingCount++;
                                                    else if (!string.IsNullOrWhiteSpace(foundStyle.OriginalName) && foundStyle.OriginalName.ToLower().StartsWith(Heading.ToLower()))
                                                        headingCount++;
                                                    else if (!string.IsNullOrWhiteSpace(foundStyle.StyleId) && foundStyle.StyleId.ToLower().StartsWith(Heading.ToLower()))
                                                        headingCount++;
                                                }
                                            }
                                        }
                                    }
                                    else
                                    {
                                        string styleName = rangeItem.WordOpenXML.GetStyleID();
                                        StyleUtility foundStyle = null;
                                        {
                                            if (_stylesList != null && _stylesList.Count > 0)
                                                foundStyle = _stylesList.FirstOrDefault(t => t.StyleId == styleName);
                                            if (foundStyle != null)
                                            {
                                                if (foundStyle.Name.StartsWith(Heading))
                                                    headingCount++;
                                                else if (!string.IsNullOrWhiteSpace(foundStyle.OriginalName) && foundStyle.OriginalName.ToLower().StartsWith(Heading.ToLower()))
                                                    headingCount++;
                                                else
                                                {
                                                    StyleUtility baseStyleInfo = foundStyle.BaseStyle;
                                                    if (baseStyleInfo != null)
                                                    {
                                                        if ((baseStyleInfo.Name.StartsWith(Heading)))
                                                            headingCount++;
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                                finally
                                {
                                    if (baseStyle != null)
                                        ComCleanup.ReleaseComObject(baseStyle);
                                    if (defaultStyle != null)
                                        ComCleanup.ReleaseComObject(defaultStyle);
                                }
                            }
                            finally
                            {
                                if (rangeItem != null)
                                    ComCleanup.ReleaseComObject(rangeItem);
                                if (listParagraph != null)
                                    ComCleanup.ReleaseComObject(listParagraph);
                            }
                        }
                        if (headingCount == count)
                        {
                            return false;
                        }
                    }
                }
                catch
                {
                }

                // Count is never negative, so any list that got past the checks returns true.
                return count >= 0;
            }
            catch (Exception)
            {
                return false;
            }
            finally
            {
                if (listParagraphs != null)
                    ComCleanup.ReleaseComObject(listParagraphs);
                if (!bListRangeSet)
                    if (listRange != null)
                        ComCleanup.ReleaseComObject(listRange);
            }
        }

        /// <summary>
        /// This function tries to determine the previous non whitespace paragraph range given any range.
        /// </summary>
        /// <param name="range"></param>
        /// <returns></returns>
        public static Microsoft.Office.Interop.Word.Range GetPreviousRange(Microsoft.Office.Interop.Word.Range range)
        {
            // Walks back from the range start one offset at a time and returns the first paragraph
            // whose readable text is not blank after trimming. The first probe, Start-2..Start-1,
            // lies in the range's own paragraph when the range starts mid-paragraph. Ranges
            // starting at 0 or 1, and any COM error, give null. Each step makes several COM calls,
            // so long blank stretches are slow.
            Microsoft.Office.Interop.Word.Range retValue = null;
            try
            {
                int curIndex = range.Start;
                if (curIndex > 1)
                {
                    while ((curIndex = curIndex - 1) > 0)
                    {
                        object endIndex = curIndex, startIndex = curIndex - 1;
                        Microsoft.Office.Interop.Word.Range tRange = range.Document.Range(ref startIndex, ref endIndex);
                        if (tRange != null)
                        {
                            if (tRange.Paragraphs.Count > 0)
                            {
                                Microsoft.Office.Interop.Word.Paragraph para = tRange.Paragraphs[1];
                                Microsoft.Office.Interop.Word.Range range1 = para.Range;
                                if (range1 != null)
                                {
                                    string sValue = range1.Text;
                                    if (sValue != null)
                                    {
                                        if (sValue.Length > 0 && StringUtility.GetReadableString(sValue).Trim().Length > 0)
                                        {
                                            retValue = range1;
                                            return retValue;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            return retValue;
        }

        /// <summary>
        /// This function tries to determine the next non whitespace paragraph range given any range.
        /// </summary>
        /// <param name="range"></param>
        /// <returns></returns>
        public static Microsoft.Office.Interop.Word.Range GetNextRange(Microsoft.Office.Interop.Word.Range range)
        {
            // Forward counterpart: it probes from Start+1 onwards and stops once a probe's end
            // would pass DocumentRangeEnd. While that end is unknown it is -1, so the first check
            // returns null. Ranges starting at 0 or 1 also give null.
            Microsoft.Office.Interop.Word.Range retValue = null;
            try
            {
                int curIndex = range.Start;
                if (curIndex > 1)
                {
                    while ((curIndex = curIndex + 1) > 0)
                    {
                        if (curIndex + 1 > MSWordUtility.DocumentRangeEnd) return retValue;

                        object endIndex = curIndex + 1, startIndex = curIndex;
                        Microsoft.Office.Interop.Word.Range tRange = range.Document.Range(ref startIndex, ref endIndex);
                        if (tRange != null)
                        {
                            if (tRange.Paragraphs.Count > 0)
                            {
                                Microsoft.Office.Interop.Word.Paragraph para = tRange.Paragraphs[1];
                                Microsoft.Office.Interop.Word.Range range1 = para.Range;
                                if (range1 != null)
                                {
                                    string sValue = range1.Text;
                                    if (sValue != null)
                                    {
                                        if (sValue.Length > 0 && StringUtility.GetReadableString(sValue).Trim().Length > 0)
                                        {
                                            retValue = range1;
                                            return retValue;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch
            {
            }
            return retValue; 
        }
 

        /// <summary>
        /// Backing fields for the two style list properties; both stay null until the first load.
        /// </summary>
        private static List<StyleUtility> _stylesList = null;
        private static List <StyleUtilityOpenXML> _stylesListOpenXML = null;

        /// <summary>
        /// Prefix that IsListValid compares against style names, original names and ids to
        /// recognise heading styles.
        /// </summary>
        public const string Heading = "Heading";

        #region TOC support
        /// <summary>
        /// Rounds to whole points with halves away from zero, so 17.5 and 18.4 both compare as 18.
        /// Indent differences below half a point therefore do not open a new TOC level.
        /// </summary>
        static float NormalizeIndent(float v) => (float)Math.Round(v, 0, MidpointRounding.AwayFromZero);
        static float NormalizeSpace(float v) => (float)Math.Round(v, 0, MidpointRounding.AwayFromZero);

        /// <summary>Parse "indent" as float if present.</summary>
        static bool TryGetIndentAttr(XmlNode tocNode, out float val)
        {
            // Reads the node's indent attribute as an invariant-culture float. A node without
            // attributes, a missing attribute, or text that doesn't parse gives false with val 0.
            val = 0f;
            var s = tocNode.Attributes?["indent"]?.Value;
            return s != null && float.TryParse(s, System.Globalization.NumberStyles.Float,
                                               System.Globalization.CultureInfo.InvariantCulture, out val);
        }
        
        /// <summary>Returns the effective indent of the paragraph in points.</summary>
        static float GetParagraphIndent(Paragraph lp)
        {
            // Reading order 0 takes the right indent and any other value the left. A negative
            // first-line (hanging) indent is then added. Example: left 36 with first line -18
            // gives 18, and with first line +18 it stays 36.
            var indent = lp.ReadingOrder == 0 ? lp.RightIndent : lp.LeftIndent;
            indent = lp.FirstLineIndent < 0 ? indent + lp.FirstLineIndent : indent;
            return indent; // in points
        }
        
        public static bool AddTOC(XmlDocManager _tagsDoc, XmlNode parent, TableOfContents toc, int currentPageNo, Microsoft.Office.Interop.Word.Rectangle rect, ref int uniqueId)
        {
            // Builds a nested TOC tree for a table of contents and inserts it into the tag
            // document. Each paragraph becomes a TOCI holding an empty Lbl and a Reference. A
            // deeper indent opens a child TOC under the previous entry, and a shallower one climbs
            // to the first ancestor whose indent is not larger. Every node takes the next
            // uniqueId. Returns true whenever it returns; rect must be non-null.
            if (toc == null) return true;
            Microsoft.Office.Interop.Word.Range tocRange = null;
            Microsoft.Office.Interop.Word.Paragraphs tocParagraphs = null;
            Microsoft.Office.Interop.Word.Tables tocTables = null;
            Microsoft.Office.Interop.Word.Table currentOuterTocTable = null;
            try
            {
                tocRange = toc.Range;
                if (tocRange == null) return true;
                int tocStart = tocRange.Start;
                int tocEnd = tocRange.End;
                tocTables = tocRange.Tables;
                int outerTablesCount = 0;
                try
                {
                    outerTablesCount = tocTables.Count;
                }
                catch
                {
                }
                // The first table in the TOC's range, if any, is the outer table compared with
                // each paragraph's table below.
                if (outerTablesCount > 0)
                {
                    try
                    {
                        currentOuterTocTable = tocTables[1];
                    }
                    catch
                    {
                        currentOuterTocTable = null;
                    }
                }
                // Every node carries this hash id, which GetParent matches against structure nodes
                // of the same story.
                string tocHashId = BuildStoryHashID(currentPageNo, rect, rect.Range);
                string end = tocEnd.ToString();
                XmlNode topTocNode = _tagsDoc.CreateNode(XmlNodeType.Element, "TOC", "");
                topTocNode.SetXMLAttributeValue(enMetaTags.ID, uniqueId++.ToString());
                topTocNode.SetXMLAttributeValue(enMetaTags.tStart, tocStart.ToString());
                topTocNode.SetXMLAttributeValue(enMetaTags.tEnd, end);
                topTocNode.SetXMLAttributeValue(enMetaTags.hashID, tocHashId);
                XmlNode parentTocElement = topTocNode;
                XmlNode lastEntryInTocElement = null;
                int lastTocEntryEnd = -1;
                float lastIndent = 0f, lastSpaceBefore = 0f;
                tocParagraphs = tocRange.Paragraphs;
                foreach (Microsoft.Office.Interop.Word.Paragraph tocParagraph in tocParagraphs)
                {
                    Microsoft.Office.Interop.Word.Range range = null;
                    Microsoft.Office.Interop.Word.Tables tables = null;
                    Microsoft.Office.Interop.Word.Table innerTOCEntryTable = null;
                    try
                    {
                        if (tocParagraph == null)
                        {
                            continue;
                        }
                        range = tocParagraph.Range;
                        if (range == null) continue;
                        int tocParaEnd = range.End;
                        // A paragraph running past the TOC's end stops the walk.
                        if (tocParaEnd > tocEnd) break;
                        int tocEntryTextStart = range.Start;
                        string tocEntryTextStartStr = tocEntryTextStart.ToString();
                        string tocParaEndStr = tocParaEnd.ToString();
                        string tocParaEndStrPlus1 = (tocParaEnd + 1).ToString();
                        tables = range.Tables;
                        int tablesCountInsideTOCParagraph = 0;
                        try
                        {
                            tablesCountInsideTOCParagraph = tables.Count;
                        }
                        catch
                        {
                        }
                        if (tablesCountInsideTOCParagraph > 0)
                        {
                            try
                            {
                                innerTOCEntryTable = tables[1];
                            }
                            catch
                            {
                            }
                        }
                        string tocParaText = range.Text;
                        // A paragraph inside a table ends the method at once, returning true and
                        // inserting nothing built so far, unless both the outer and the inner
                        // table lookups failed.
                        if ((currentOuterTocTable != null && tablesCountInsideTOCParagraph > 0) || tablesCountInsideTOCParagraph > 0 && innerTOCEntryTable != currentOuterTocTable)
                        {
                            return true;
                        }
                        float indent = 0, spaceBefore = 0;
                        // If reading the indent or the space before fails, the value stays 0.
                        try { indent = GetParagraphIndent(tocParagraph); } catch { }
                        try { spaceBefore = tocParagraph.SpaceBefore; } catch { } // points
                        float normalizedIndent = NormalizeIndent(indent);
                        float normalizedLastIndent = NormalizeIndent(lastIndent);
                        if (lastEntryInTocElement != null)
                        {
                            if (lastTocEntryEnd != -1)
                            {
                                // Example with indents 0, 18, 18, 0: the first entry sets indent 0
                                // on the top node. The second opens a level node of indent 18
                                // under the first TOCI, and the third stays in it. The fourth
                                // climbs past that level node and the first TOCI, which has no
                                // indent, to the top node.
                                if (normalizedIndent > normalizedLastIndent)
                                {
                                    lastIndent = indent; normalizedLastIndent = normalizedIndent;
                                    lastSpaceBefore = spaceBefore;
                                    // A level node starts with the whole TOC's end as its end. The
                                    // upward propagation below only raises ends, so it keeps that
                                    // value.
                                    XmlNode tocLevelElement = _tagsDoc.CreateNode(XmlNodeType.Element, "TOC", "");
                                    tocLevelElement.SetXMLAttributeValue(enMetaTags.ID, uniqueId++.ToString());
                                    try
                                    {
                                        tocLevelElement.SetXMLAttributeValue(enMetaTags.indent, lastIndent);
                                        tocLevelElement.SetXMLAttributeValue(enMetaTags.spaceBefore, lastSpaceBefore);
                                    }
                                    catch
                                    {
                                        // For outer tocs, Word not always returns the correct indent, so adding a default indent
                                        tocLevelElement.SetXMLAttributeValue(enMetaTags.indent, "0");
                                    }
                                    tocLevelElement.SetXMLAttributeValue(enMetaTags.tStart, tocEntryTextStartStr);
                                    tocLevelElement.SetXMLAttributeValue(enMetaTags.tEnd, end);
                                    //we need this when we try to create maintain table of contents while doing updates
                                    tocLevelElement.SetXMLAttributeValue(enMetaTags.hashID, tocHashId);
                                    // The level node hangs under the previous TOCI rather than
                                    // beside it, so subentries nest inside their parent entry.
                                    lastEntryInTocElement.AppendChild(tocLevelElement);
                                    parentTocElement = tocLevelElement;
                                }
                                else if (normalizedIndent < normalizedLastIndent)
                                {                                    
                                    lastIndent = indent; normalizedLastIndent = normalizedIndent;
                                    // The climb starts at the previous entry's parent and passes
                                    // over nodes without an indent attribute, such as TOCI nodes.
                                    // If nothing qualifies, the top node becomes the parent.
                                    XmlNode previousIndentNode = lastEntryInTocElement.ParentNode;
                                    while (previousIndentNode != null)
                                    {
                                        float thisTocIndent;
                                        if (TryGetIndentAttr(previousIndentNode, out thisTocIndent) && NormalizeIndent(thisTocIndent) <= normalizedIndent)
                                        {
                                            break;
                                        }
                                        previousIndentNode = previousIndentNode.ParentNode;
                                    }
                                    parentTocElement = previousIndentNode ?? topTocNode; 
                                }
                                else
                                {
                                    // At the same level, only a change in space before is
                                    // recorded, on the current parent, overwriting its earlier
                                    // value.
                                    if (spaceBefore != lastSpaceBefore)
                                    {
                                        lastSpaceBefore = spaceBefore;
                                        parentTocElement.SetXMLAttributeValue(enMetaTags.spaceBefore, lastSpaceBefore); 
                                    }
                                    lastIndent = indent; normalizedLastIndent = normalizedIndent;
                                }
                            }
                            else
                            {
                                lastIndent = indent; normalizedLastIndent = normalizedIndent; lastSpaceBefore = spaceBefore;
                                parentTocElement.SetXMLAttributeValue(enMetaTags.indent, lastIndent);
                                parentTocElement.SetXMLAttributeValue(enMetaTags.spaceBefore, lastSpaceBefore);
                            }
                        }
                        else
                        {
                            lastIndent = indent; normalizedLastIndent = normalizedIndent; lastSpaceBefore = spaceBefore;
                            parentTocElement.SetXMLAttributeValue(enMetaTags.indent, lastIndent);
                            parentTocElement.SetXMLAttributeValue(enMetaTags.spaceBefore, lastSpaceBefore);
                        }
                        // Recorded before the form-feed test, so a skipped paragraph still moves
                        // the last entry end.
                        lastTocEntryEnd = tocParaEnd;
                        //This is a workaround for now to prevent page content tocs from getting corrupted
                        if ((!string.IsNullOrEmpty(tocParaText) && tocParaText.IndexOf('\f') > -1))
                        {
                            continue;
                        }
                        XmlNode tocItemElement = _tagsDoc.CreateNode(XmlNodeType.Element, "TOCI", "");
                        tocItemElement.SetXMLAttributeValue(enMetaTags.ID, uniqueId++.ToString());
                        tocItemElement.SetXMLAttributeValue(enMetaTags.structType, "0");
                        tocItemElement.SetXMLAttributeValue(enMetaTags.tStart, tocEntryTextStartStr);
                        // The TOCI spans start..end+1, the Reference start..end, and the Lbl is
                        // empty at the start. Example: a paragraph 120..160 gives TOCI 120..161,
                        // Lbl 120..120 and Reference 120..160.
                        tocItemElement.SetXMLAttributeValue(enMetaTags.tEnd, tocParaEndStrPlus1);
                        tocItemElement.SetXMLAttributeValue(enMetaTags.hashID, tocHashId);

                        XmlNode tocEntryLabelElement = _tagsDoc.CreateNode(XmlNodeType.Element, "Lbl", "");
                        tocEntryLabelElement.SetXMLAttributeValue(enMetaTags.ID, uniqueId++.ToString());
                        tocEntryLabelElement.SetXMLAttributeValue(enMetaTags.tStart, tocEntryTextStartStr);
                        tocEntryLabelElement.SetXMLAttributeValue(enMetaTags.tEnd, tocEntryTextStartStr);
                        tocEntryLabelElement.SetXMLAttributeValue(enMetaTags.hashID, tocHashId);

                        XmlNode tocEntryReferenceElement = _tagsDoc.CreateNode(XmlNodeType.Element, "Reference", "");
                        tocEntryReferenceElement.SetXMLAttributeValue(enMetaTags.ID, uniqueId++.ToString());
                        tocEntryReferenceElement.SetXMLAttributeValue(enMetaTags.tStart, tocEntryTextStartStr);
                        tocEntryReferenceElement.SetXMLAttributeValue(enMetaTags.tEnd, tocParaEndStr);
                        tocEntryReferenceElement.SetXMLAttributeValue(enMetaTags.hashID, tocHashId);

                        tocItemElement.AppendChild(tocEntryLabelElement);
                        tocItemElement.AppendChild(tocEntryReferenceElement);
                        parentTocElement.AppendChild(tocItemElement);

                        lastEntryInTocElement = tocItemElement;
                        // Raises every ancestor's end that is below this paragraph's end. The tree
                        // is detached until insertion, so the walk ends at the top TOC node;
                        // int.Parse throws if an end is not an integer.
                        XmlNode parentNode = tocItemElement.ParentNode;
                        while (parentNode != null)
                        {
                            string parentNodeEnd = parentNode.GetXMLAttributeValue(enMetaTags.tEnd);
                            if (parentNodeEnd != null && int.Parse(parentNodeEnd) < tocParaEnd)
                                parentNode.SetXMLAttributeValue(enMetaTags.tEnd, tocParaEndStr);
                            parentNode = parentNode.ParentNode;
                        }
                    }
                    finally
                    {
                        if (innerTOCEntryTable != null)
                            ComCleanup.ReleaseComObject(innerTOCEntryTable);
                        if (tables != null)
                            ComCleanup.ReleaseComObject(tables);
                        if (range != null)
                            ComCleanup.ReleaseComObject(range);
                    }
                }
                // GetParent finds the innermost structure node of the same hash id that spans the
                // whole TOC range. InsertRangeNode then places the tree among that node's children
                // by start offset.
                InsertRangeNode(GetParent(_tagsDoc, tocRange, parent, tocHashId), topTocNode, false);
            }
            finally
            {
                if (tocTables != null)
                    ComCleanup.ReleaseComObject(tocTables);
                if (tocParagraphs != null)
                    ComCleanup.ReleaseComObject(tocParagraphs);
                if (tocRange != null)
                    ComCleanup.ReleaseComObject(tocRange);
                if (currentOuterTocTable != null)
                    ComCleanup.ReleaseComObject(currentOuterTocTable);
            }
            return true;
        }
    
        /// <summary>
        /// This function adds a TableOfFigures (TOF) to the hierarchy
        /// </summary>
        /// <param name="_tagsDoc"></param>
        /// <param name="parent"></param>
        /// <param name="toc"></param>
        /// <param name="currentPageNo"></param>
        /// <param name="rect"></param>
        /// <param name="uniqueId"></param>
        /// <returns></returns>
        public static bool AddTOC(XmlDocManager _tagsDoc, XmlNode parent, TableOfFigures toc, int currentPageNo, Microsoft.Office.Interop.Word.Rectangle rect, ref int uniqueId)
        {
            // Flat variant for tables of figures: entries are TOCI nodes directly under a TOC
            // node. A gap of more than one offset between entries closes the current TOC and
            // starts a new one. Closed TOCs with one entry are dropped, and the last TOC is
            // inserted unless a table stopped the walk.
            if (toc == null) return true;
            Microsoft.Office.Interop.Word.Range tocRange = null;
            Microsoft.Office.Interop.Word.Paragraphs tocParagraphs = null;
            Microsoft.Office.Interop.Word.Tables tocTables = null;
            Microsoft.Office.Interop.Word.Table currentOuterTocTable = null;
            try
            {
                tocRange = toc.Range;
                if (tocRange == null) return true;

                tocTables = tocRange.Tables;
                int outerTablesCount = 0;
                try
                {
                    outerTablesCount = tocTables.Count;
                }
                catch
                {
                }
                if (outerTablesCount > 0)
                {
                    try
                    {
                        currentOuterTocTable = tocTables[1];
                    }
                    catch
                    {
                        currentOuterTocTable = null;
                    }
                }
                int tocStart = tocRange.Start;
                int tocEnd = tocRange.End;
                // rect must be non-null; its range supplies the hash id that every node carries.
                string tocHashId = BuildStoryHashID(currentPageNo, rect, rect.Range);
                bool endsWithNL = false;
                XmlNode topTocElement = _tagsDoc.CreateNode(XmlNodeType.Element, "TOC", "");
                topTocElement.SetXMLAttributeValue(enMetaTags.ID, uniqueId++.ToString());
                topTocElement.SetXMLAttributeValue(enMetaTags.tStart, tocStart.ToString());
                topTocElement.SetXMLAttributeValue(enMetaTags.tEnd, tocEnd.ToString());
                topTocElement.SetXMLAttributeValue(enMetaTags.hashID, tocHashId);
                XmlNode parentTocElement = null;
                int lastTocEntryEnd = -1;
                Microsoft.Office.Interop.Word.Paragraph tocParaTemp;
                Microsoft.Office.Interop.Word.Range tocParaTempRange;
                string firstLineTextTemp;
                bool tabBasedTOCLine;
                tocParagraphs = tocRange.Paragraphs;
                int tocParagraphsCount = 0;
                try
                {
                    tocParagraphsCount = tocParagraphs.Count;
                }
                catch { }
                // With at least two paragraphs, the second one is inspected. A tab in its text
                // marks a tab-based layout, which decides below whether the first paragraph is
                // skipped.
                if (tocParagraphsCount > 1)
                {
                    tocParaTemp = null;
                    tocParaTempRange = null;
                    try
                    {
                        tocParaTemp = tocParagraphs[2];
                        tocParaTempRange = tocParaTemp == null ? null : tocParaTemp.Range;
                        firstLineTextTemp = tocParaTempRange == null ? null : tocParaTempRange.Text;
                        tabBasedTOCLine = firstLineTextTemp != null && firstLineTextTemp.Contains("\t");
                    }
                    finally
                    {
                        if (tocParaTempRange != null)
                            ComCleanup.ReleaseComObject(tocParaTempRange);
                        if (tocParaTemp != null)
                            ComCleanup.ReleaseComObject(tocParaTemp);
                    }
                }
                else tabBasedTOCLine = false;
                int tocParagraphIndex = 0;
                foreach (Microsoft.Office.Interop.Word.Paragraph tocPara in tocParagraphs)
                {
                    tocParagraphIndex++;
                    Microsoft.Office.Interop.Word.Range range = null;
                    Microsoft.Office.Interop.Word.Tables tables = null;
                    try
                    {
                        if (tocPara == null)
                        {
                            continue;
                        }
                        range = tocPara.Range;
                        if (range == null)
                        {
                            continue;
                        }
                        int tocParaEnd = range.End;
                        int tocEntryTextStart = range.Start;
                        string tableText = range.Text;
                        if (tocParaEnd > tocEnd)
                        {
                            break;
                        }

                        //Find out if the paragraph range has a table in it
                        tables = range.Tables;
                        int tablesCountInsideTOCParagraph = 0;
                        try
                        {
                            tablesCountInsideTOCParagraph = tables.Count;
                        }
                        catch
                        {
                        }
                        Microsoft.Office.Interop.Word.Table innerTOCEntryTEMPT = null;
                        if (tablesCountInsideTOCParagraph > 0)
                        {
                            try
                            {
                                innerTOCEntryTEMPT = tables[1];
                            }
                            catch
                            {
                            }
                        }
                        // A paragraph in a table stops the walk. endsWithNL set here prevents the
                        // final insertion, but TOC nodes closed before this point stay inserted.
                        if ((currentOuterTocTable != null && tablesCountInsideTOCParagraph > 0) ||
                            (tablesCountInsideTOCParagraph > 0 && innerTOCEntryTEMPT != currentOuterTocTable))
                        {
                            if (innerTOCEntryTEMPT != null)
                                ComCleanup.ReleaseComObject(innerTOCEntryTEMPT);
                            endsWithNL = true;
                            break;
                        }
                        if (innerTOCEntryTEMPT != null)
                            ComCleanup.ReleaseComObject(innerTOCEntryTEMPT);
                        if (lastTocEntryEnd != -1)
                        {
                            // A gap between the previous entry and this one closes the current TOC and starts a new one.
                            if (lastTocEntryEnd + 1 < tocEntryTextStart)
                            {
                                // Example: if the previous entry ends at 500, an entry starting at
                                // 501 continues the TOC, while one starting at 520 closes it with
                                // end 500.
                                topTocElement.SetXMLAttributeValue(enMetaTags.tEnd, lastTocEntryEnd.ToString());
                                // Only a closed TOC with more than one entry is inserted; a
                                // single-entry one is discarded.
                                if (topTocElement.ChildNodes.Count > 1)
                                {
                                    //Create structurenode range
                                    InsertRangeNode(GetParent(_tagsDoc, tocRange, parent, tocHashId), topTocElement, false);
                                }
                                topTocElement = _tagsDoc.CreateNode(XmlNodeType.Element, "TOC", "");
                                topTocElement.SetXMLAttributeValue(enMetaTags.ID, uniqueId++.ToString());
                                float indentTemp = 0;
                                try
                                {
                                    indentTemp = tocPara.LeftIndent;
                                }
                                catch
                                {
                                }
                                // The new TOC records the paragraph's left indent, or 0 if
                                // unreadable, and starts with the whole range's end.
                                topTocElement.SetXMLAttributeValue(enMetaTags.indent, indentTemp.ToString());
                                topTocElement.SetXMLAttributeValue(enMetaTags.tStart, tocEntryTextStart.ToString());
                                topTocElement.SetXMLAttributeValue(enMetaTags.tEnd, tocEnd.ToString());
                                topTocElement.SetXMLAttributeValue(enMetaTags.hashID, tocHashId);
                            }
                        }
                        lastTocEntryEnd = tocParaEnd;
                        // Example of the skip below: if the second paragraph reads Figure 1, a tab
                        // and 3, and the first reads Figures with no tab, the first paragraph is
                        // skipped.
                        string firstLineText = tableText;
                        //Special case to handle Table of Figures entry for Tab-based TOCs which contains text but not a field representing page number.
                        if (tocParagraphIndex == 1 && firstLineText != null && !firstLineText.Contains("\t") && tabBasedTOCLine)
                        {
                            continue;
                        }

                        // Paragraphs with a form feed are skipped after lastTocEntryEnd was
                        // updated, so they do not open a gap.
                        if (firstLineText != null && firstLineText.IndexOf('\f') > -1)
                        {
                            continue;
                        }
                        string tocParaStartStr = tocEntryTextStart.ToString();
                        string tocParaEndStr = tocParaEnd.ToString();
                        string tocParaEndStrPlus1 = (tocParaEnd + 1).ToString();
                        parentTocElement = topTocElement;
                        XmlNode tocItemElement = _tagsDoc.CreateNode(XmlNodeType.Element, "TOCI", "");
                        tocItemElement.SetXMLAttributeValue(enMetaTags.ID, uniqueId++.ToString());
                        tocItemElement.SetXMLAttributeValue(enMetaTags.structType, "0");
                        tocItemElement.SetXMLAttributeValue(enMetaTags.tStart, tocParaStartStr);
                        tocItemElement.SetXMLAttributeValue(enMetaTags.tEnd, tocParaEndStrPlus1);
                        tocItemElement.SetXMLAttributeValue(enMetaTags.hashID, tocHashId);

                        XmlNode tocEntryLabelElement = _tagsDoc.CreateNode(XmlNodeType.Element, "Lbl", "");
                        tocEntryLabelElement.SetXMLAttributeValue(enMetaTags.ID, uniqueId++.ToString());
                        tocEntryLabelElement.SetXMLAttributeValue(enMetaTags.tStart, tocParaStartStr);
                        tocEntryLabelElement.SetXMLAttributeValue(enMetaTags.tEnd, tocParaStartStr);
                        tocEntryLabelElement.SetXMLAttributeValue(enMetaTags.hashID, tocHashId);

                        XmlNode tocEntryReferenceElement = _tagsDoc.CreateNode(XmlNodeType.Element, "Reference", "");
                        tocEntryReferenceElement.SetXMLAttributeValue(enMetaTags.ID, uniqueId++.ToString());
                        tocEntryReferenceElement.SetXMLAttributeValue(enMetaTags.tStart, tocParaStartStr);
                        tocEntryReferenceElement.SetXMLAttributeValue(enMetaTags.tEnd, tocParaEndStr);
                        tocEntryReferenceElement.SetXMLAttributeValue(enMetaTags.hashID, tocHashId);
                        tocItemElement.AppendChild(tocEntryLabelElement);
                        tocItemElement.AppendChild(tocEntryReferenceElement);
                        parentTocElement.AppendChild(tocItemElement);
                        // Same upward end propagation as in the table of contents variant; the
                        // walk ends at the detached top node.
                        XmlNode parentNode = tocItemElement.ParentNode;
                        while (parentNode != null)
                        {
                            string parentNodeEnd = parentNode.GetXMLAttributeValue(enMetaTags.tEnd);
                            if (parentNodeEnd != null && int.Parse(parentNodeEnd) < tocParaEnd)
                                parentNode.SetXMLAttributeValue(enMetaTags.tEnd, tocParaEndStr);
                            parentNode = parentNode.ParentNode;
                        }
                    }
                    finally
                    {
                        if (tables != null)
                            ComCleanup.ReleaseComObject(tables);
                        if (range != null)
                            ComCleanup.ReleaseComObject(range);
                    }
                }
                // A TOC with a single entry is marked as ending with a new line
                if (topTocElement.ChildNodes.Count == 1)
                {
                    topTocElement.SetXMLAttributeValue(enMetaTags.endsWithNL, "yes");
                }

                // A TOC with a single entry is still inserted here, marked endsWithNL.
                if (!endsWithNL)
                {
                    //Create structurenode rnage
                    InsertRangeNode(GetParent(_tagsDoc, tocRange, parent, tocHashId), topTocElement, false);
                }
            }
            finally
            {
                if (tocTables != null)
                    ComCleanup.ReleaseComObject(tocTables);
                if (tocParagraphs != null)
                    ComCleanup.ReleaseComObject(tocParagraphs);
                if (currentOuterTocTable != null)
                    ComCleanup.ReleaseComObject(currentOuterTocTable);
                if (tocRange != null)
                    ComCleanup.ReleaseComObject(tocRange);
            }
            return true;
        }
        #endregion

    
        public static System.Drawing.RectangleF GetRectangleForRange(Range range)
        {
            // Bounding rectangle of a range built from per-character probes. Each character is
            // selected and measured twice, so cost grows with the range length and the selection
            // moves. A null or empty range gives an empty rectangle at 0,0. A character that can't
            // be measured reports -1, and the minimum for left or top then takes that value.
            float left = 0;
            float right = 0;
            float top = 0;
            float bottom = 0;

            if (range != null && range.Characters != null && range.Characters.Count >= 1)
            {
                float tempTop, tempBottom, tempRight;

                GetCharacterTopAndBottom(range, 1, out tempTop, out tempBottom, true);
                GetCharacterLeftAndRight(range, 1, out left, out tempRight, true);

                int rangeCharacterCount = range.Characters.Count;

                top = tempTop;
                bottom = tempBottom;
                
                // The loop probes the first character again. The probes above only seed left, top
                // and bottom; right starts at 0.
                for (int i = 1; i <= rangeCharacterCount; i++)
                {
                    GetCharacterTopAndBottom(range, i, out tempTop, out tempBottom, true);
                    float tempLeft, tempRight1;
                    GetCharacterLeftAndRight(range, i, out tempLeft, out tempRight1, true);
                    left = Math.Min(left, tempLeft);
                    right = Math.Max(right, tempRight1);
                    top = Math.Min(top, tempTop);
                    bottom = Math.Max(bottom, tempBottom);
                }
            }

            return new System.Drawing.RectangleF(left, top, right - left, bottom - top);
        }

        /// <summary>
        /// Avoid accessing objects once released by COM inter operations
        /// </summary>
        /// <param name="comObject"></param>
        /// <returns></returns>
        public static bool IsValidCOMObject(object comObject)
        {
            // Checks only that the object is non-null and is a runtime COM wrapper.
            return (comObject != null && Marshal.IsComObject(comObject));
        }

        /// <summary>
        /// This method populates the retRect param by the rectangle object created out of the 
        /// given chaRect param.
        /// Returns false if rectangle could not be created out of the chaRect param.
        /// </summary>
        /// <param name="document"></param>
        /// <param name="range"></param>
        /// <param name="pageNo"></param>
        /// <param name="retRect"></param>
        /// <returns></returns>
        public static bool GetTextRectangleForRange(Document document, Range range, out int pageNo, out Rectangle retRect, bool mustInRange = false)
        {
            // Finds the page of the range's first character, then the first main-story text
            // rectangle on that page. With mustInRange, the rectangle must lie wholly within the
            // range. pageNo keeps whatever was read, even when false is returned.
            pageNo = 0;
            retRect = null;

            if (range == null)
            {
                return false;
            }

            int startIndex = range.Start;
            int endIndex = range.End;
            // GetPageNumber in array mode with index 1 selects the first character. On failure it
            // reports -1, which the Pages indexer rejects, so the catch returns false.
            GetPageNumber(range, 1, out pageNo, true);
            Page page;
            try
            {
                page = WordConverter.WWin.Panes[1].Pages[pageNo];
            }catch
            {
                return false;
            }


            // #3358 [Possible Crash] 
            // Page is a COM object. Accessing a COM object after its been released by any thread
            // might throw runtime exception. Hence adding a check before accessing page.
            if (page == null)
            {
                return (false);
            }
            Rectangles rects = page.Rectangles;
            foreach (Microsoft.Office.Interop.Word.Rectangle rect in rects)
            {
                if (!MSWordUtility.IsValidRect(rect))
                {
                    continue;
                }
                Range chaRange = rect.Range;
                if (rect.GetRectangleType() != WdRectangleType.wdTextRectangle
                    || chaRange.StoryType != WdStoryType.wdMainTextStory) continue;

                // With mustInRange false, the first main-story text rectangle on the page is taken
                // whatever its offsets. With it true, only one whose start and end lie inside
                // startIndex..endIndex qualifies. Example: for a range 100..400, a rectangle
                // 150..390 qualifies and 90..390 does not.
                if (!mustInRange && !(chaRange.Start > startIndex && chaRange.End < endIndex && chaRange.Start >= endIndex && chaRange.End <= startIndex) ||
                    mustInRange && chaRange.Start >= startIndex && chaRange.End <= endIndex)
                {
                    retRect = rect;
                    return true;
                }
            }
            return (false);
        }
        
        /// <summary>
        /// Determines whether two tables refer to the same Word table.
        /// </summary>
        public static bool IsSameTable(Microsoft.Office.Interop.Word.Table t1, Microsoft.Office.Interop.Word.Table t2)
        {
            // Equal references, including both null, count as the same table. Otherwise the ranges
            // are compared by story and offsets, and a null on one side throws inside the try and
            // gives false.
            if (t1 == t2) return true;
            try
            {
                if (t1.Range == t2.Range) return true;
                if (t1.Range.StoryType == t2.Range.StoryType &&
                    t1.Range.Start == t2.Range.Start &&
                    t1.Range.End == t2.Range.End)
                {
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }

        public static bool IsSameCell(Microsoft.Office.Interop.Word.Cell c1, Microsoft.Office.Interop.Word.Cell c2)
        {
            // Same test for cells, with explicit null handling. Example: two separately read cell
            // objects both covering 300..340 in the main story compare equal.
            if (c1 == c2) return true;
            if (c1 == null && c2 == null) return true;
            if (c1 == null || c2 == null) return false;
            try
            {
                if (c1.Range == c2.Range) return true;
                if (c1.Range.StoryType == c2.Range.StoryType &&
                    c1.Range.Start == c2.Range.Start &&
                    c1.Range.End == c2.Range.End)
                {
                    return true;
                }
            }
            catch
            {
            }
            return false;
        }

        private static bool IsValidListContinuation(int lastItemEnd, Microsoft.Office.Interop.Word.Paragraph para, int lastItemPageNo)
        {
            // Verify page first
            Microsoft.Office.Interop.Word.Range r = null;
            // Decides whether a list item after a gap continues the previous list. It returns
            // false when the item is on another page than the last item, when the page's
            // rectangles can't be read, or when a rectangle between the two items holds non-blank
            // text that is unnumbered or styled as heading or note. Otherwise it returns true.
            int curStart = 0;
            int curPageNo = 0;
            try
            {
                r = para.Range;
                curPageNo = (int)r.Information[WdInformation.wdActiveEndPageNumber];
                curStart = r.Start;
            }
            finally
            {
                if (r != null)
                    ComCleanup.ReleaseComObject(r);
            }

            // A lastItemPageNo of -1 skips the page test. Example: last item on page 4 and this
            // item on page 5 gives false, so the caller closes the list.
            if (curPageNo != lastItemPageNo && lastItemPageNo != -1) return false;

            Pane pane = null;
            Page page = null;
            Rectangles rects = null;
            int rectCount = 0;
            try
            {
                pane = WordConverter.WWin.Panes[1];
                page = pane.Pages[curPageNo];
                rects = page.Rectangles;
                rectCount = rects.Count;
            }
            catch
            {
                return false;
            }
            finally
            {
                // The pane and page wrappers are released once the rectangle collection is
                // obtained; the collection itself is released at the end.
                if (pane != null)
                    ComCleanup.ReleaseComObject(pane);
                if (page != null)
                    ComCleanup.ReleaseComObject(page);
            }
            try
            {
                for (int i = 1; i <= rectCount; i++)
                {
                    Microsoft.Office.Interop.Word.Rectangle rect = null;
                    Microsoft.Office.Interop.Word.Range text = null;
                    Microsoft.Office.Interop.Word.ListFormat paraLF = null;
                    try
                    {
                        rect = rects[i];
                        if (!IsValidRect(rect)) continue;
                        text = rect.Range;
                        int textStart = text.Start;
                        // Only rectangles starting from the last item's end up to this item's
                        // start are examined.
                        if (textStart < lastItemEnd || textStart > curStart) continue;
                        if (textStart > curStart)
                            return true; // Never found a para before the list start (so unable to determine) Always go for creating new Lists to be safe
                        string txt = text.Text;
                        if (string.IsNullOrWhiteSpace(txt)) continue;
                        paraLF = text.ListFormat;
                        WdListType wdListType = paraLF.ListType;
                        // Text between the items that is not numbered breaks the list whatever its
                        // style.
                        if (wdListType == WdListType.wdListNoNumbering) return false; // If there is a para without numbering, then break the list always
                        StyleUtilityOpenXML rangeStyle = null;
                        // Styles are checked with the OpenXML match first and the COM style name
                        // as fallback.
                        Microsoft.Office.Interop.Word.Style defaultStyle = text.get_Style() as Microsoft.Office.Interop.Word.Style;

                        //Logic to get the headings in the order of paras, as heading can be in between lists as well.
                        rangeStyle = ExtractStyle(text, defaultStyle);

                        if (ShouldSkipNonListTags(rangeStyle, defaultStyle)) return false;
                        
                    }
                    finally
                    {
                        if (paraLF != null)
                            ComCleanup.ReleaseComObject(paraLF);
                        if (text != null)
                            ComCleanup.ReleaseComObject(text);
                        if (rect != null)
                            ComCleanup.ReleaseComObject(rect);
                    }
                }
            }
            finally
            {
                if (rects != null)
                    ComCleanup.ReleaseComObject(rects);
            }
            return true;

        }

        // extract the style id for each range os styles.
        private static StyleUtilityOpenXML ExtractStyle(Microsoft.Office.Interop.Word.Range rectRange, Microsoft.Office.Interop.Word.Style defaultStyle)
        {
            // Resolves the OpenXML style of a range. First the COM style's local name, with Char
            // and Zchn removed, is compared case-insensitively with each entry's Name,
            // OriginalName and StyleId. If that fails, the style id from the range's WordOpenXML
            // is matched exactly. Example: Heading 1 Char is looked up as Heading 1. No match
            // gives null.
            StyleUtilityOpenXML __rangeStyle = null;

            // Logic to get styles using the range default style nameLocal and then looking into the styleIds with a default name
            if (defaultStyle != null && _stylesListOpenXML != null && _stylesListOpenXML.Count > 0)
            {
                // Find matching style for the range using defaultStyle nameLocal
                string __id = defaultStyle.NameLocal?.Replace(" Char", "").Replace(" Zchn", "");

                __rangeStyle = _stylesListOpenXML.FirstOrDefault(t =>
                    string.Equals(t.Name, __id, StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(t.OriginalName, __id, StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(t.StyleId, __id, StringComparison.OrdinalIgnoreCase));
            }

            if (__rangeStyle == null)
            {
                // Fall back to a search based on the style id
                string styleName = rectRange.WordOpenXML.GetStyleID();

                if (_stylesListOpenXML != null && _stylesListOpenXML.Count > 0)
                    __rangeStyle = _stylesListOpenXML.FirstOrDefault(t => t.StyleId == styleName);
            }
            return __rangeStyle;
        }

        // Should we ignore the vertical TOC tagging for the list or atleast one of the list item has heading name in it
        private static bool ShouldSkipNonListTags(StyleUtilityOpenXML rangeStyle, Microsoft.Office.Interop.Word.Style defaultStyle)
        {
            // When an OpenXML style is known, it alone decides through its name, original name and
            // base style name. The COM style and its base are consulted only when no OpenXML style
            // was found.
            if (rangeStyle != null)
            {
                return IsHeadingOrNote(rangeStyle.Name) ||
                       IsHeadingOrNote(rangeStyle.OriginalName) ||
                       IsHeadingOrNote(rangeStyle.BaseStyle?.Name);
            }
            else if (defaultStyle != null)
            {
                if (IsHeadingOrNote(defaultStyle.NameLocal))
                    return true;
                try
                {
                    var baseStyle = defaultStyle.get_BaseStyle() as Microsoft.Office.Interop.Word.Style;
                    return IsHeadingOrNote(baseStyle?.NameLocal);
                }
                catch { return false; }
            }
            return false;
        }

        private static bool IsHeadingOrNote(string styleName)
        {
            // Maps a style name through Styles2PDFMapper and treats any tag beginning with H or
            // Note as a heading or note. Blank names, and exceptions from the mapper, give false.
            if (string.IsNullOrWhiteSpace(styleName))
                return false;
            try
            {
                var tag = Styles2PDFMapper.GetTagForStyle(styleName);
                return tag?.StartsWith("H") == true || tag?.StartsWith("Note") == true;
            }
            catch
            {
                return false;
            }
        }


        /// <summary>
        /// COM wrapped word method: Insert a list node into the correct position
        /// in the tag data.
        /// </summary>
        public static bool AddList(XmlDocManager _tagsDoc, XmlNode parent, Microsoft.Office.Interop.Word.List list, int currentPageNo, PageRect rect, int rangeStart, int rangeEnd, ref int uniqueId)
        {
            // Converts a Word list into L/LI/Lbl/LBody nodes after resetting ListInfos if the
            // document changed. A gap that the continuation check rejects, or a change of table
            // cell, closes the current L and starts a new one. A level change nests a new L in the
            // previous LBody or climbs to an ancestor of the same level. Returns true whenever it
            // returns; only COMException is swallowed.
            EnsureListInfosForCurrentDocument();
            Microsoft.Office.Interop.Word.Paragraph para = null;
            Microsoft.Office.Interop.Word.ListParagraphs paras = null;
            Microsoft.Office.Interop.Word.Range range = null;
            Microsoft.Office.Interop.Word.ListFormat listFormat = null;
            try
            {
                paras = list.ListParagraphs;
                para = paras[1];
                // A missing first paragraph or range returns true with nothing added.
                if (para == null || para.Range == null) return true;
                range = para.Range;
                if (range == null) return true;
                bool bIsBrokenList = false;
                // The hash id comes from the PageRect and the list's own range, and so does the
                // text-frame flag. Lists in text frames also carry the page number on each node.
                string hashID = BuildStoryHashID(currentPageNo, rect, list.Range);
                bool bListStoryTextFrameStory = list.Range.StoryType == WdStoryType.wdTextFrameStory;
                XmlNode outerListNode = _tagsDoc.CreateNode(XmlNodeType.Element, "L", "");
                outerListNode.SetXMLAttributeValue(enMetaTags.ID, uniqueId++.ToString());
                listFormat = range.ListFormat;
                // The first L node takes its level, numbering and text kind from the first
                // paragraph, and its offsets from the caller's rangeStart and rangeEnd.
                outerListNode.SetXMLAttributeValue(enMetaTags.level, listFormat.ListLevelNumber.ToString());
                string numbering = AddListNumbering(list);
                outerListNode.SetXMLAttributeValue(enMetaTags.listNumbering, numbering);
                outerListNode.SetXMLAttributeValue(enMetaTags.tStart, rangeStart.ToString());
                outerListNode.SetXMLAttributeValue(enMetaTags.tEnd, rangeEnd.ToString());
                // ListText holds the list type name, or an empty string when the item has no
                // visible number or bullet text.
                outerListNode.SetXMLAttributeValue(enMetaTags.ListText, string.IsNullOrWhiteSpace(listFormat.ListString) ? "" : listFormat.ListType.ToString());
                outerListNode.SetXMLAttributeValue(enMetaTags.hashID, hashID);
                if (bListStoryTextFrameStory) outerListNode.SetXMLAttributeValue(enMetaTags.pageNo, currentPageNo);
                // RegisterStructNode is called for every L, LI, Lbl and LBody node created in this
                // method.
                Taggable.RegisterStructNode(outerListNode);
                XmlNode listBodyNode = null;
                Microsoft.Office.Interop.Word.Cell lastLICell = null;
                // Cells found for each item are kept until the loop ends rather than released in
                // that item's finally block, because the next item compares its cell with
                // lastLICell.
                List<Microsoft.Office.Interop.Word.Cell> cellsReleased = new List<Microsoft.Office.Interop.Word.Cell>();
                StyleUtilityOpenXML lastCorrectParaStyle = null;
                Microsoft.Office.Interop.Word.Style lastDefaultStyle = null;
                int listEnd = -1;
                int lastItemPageNo = -1;

                //Logic to get the headings in the order of paras, as heading can be in between lists as well.
                lastDefaultStyle = range.get_Style() as Microsoft.Office.Interop.Word.Style;
                lastCorrectParaStyle = ExtractStyle(range, lastDefaultStyle);

                int listCount = paras.Count;
                for (int pIndex = 1; pIndex <= listCount; pIndex++)
                {
                    Microsoft.Office.Interop.Word.Paragraph curpara = null;
                    Microsoft.Office.Interop.Word.Range listRange = null;
                    Microsoft.Office.Interop.Word.Tables listTables = null;
                    Microsoft.Office.Interop.Word.Table tempListTable = null;
                    Microsoft.Office.Interop.Word.Cell tempListTableItrCell = null;
                    Microsoft.Office.Interop.Word.ListFormat listItemListFormat = null;
                    try
                    {
                        curpara = paras[pIndex];
                        if (curpara == null)
                            continue;
                        listRange = curpara.Range;
                        if (listRange == null)
                        {
                            continue;
                        }

                        int start1 = listRange.Start;
                        int end1 = listRange.End;
                        listItemListFormat = listRange.ListFormat;
                        int listLevelNumber = listItemListFormat.ListLevelNumber;
                        WdListType wdListType = listItemListFormat.ListType;
                        string listText = listItemListFormat.ListString;

                        #region if statement to handle skiping of tagging of headings in broken lists
                        // On a gap between items, a first paragraph styled as heading or note
                        // stops the walk. What was built so far still goes to the final insertion
                        // test.
                        if (listEnd != -1 && !(listEnd == start1))
                        {
                            if (ShouldSkipNonListTags(lastCorrectParaStyle, lastDefaultStyle))
                            {
                                break;
                            }
                        }
                        #endregion
                        #region try/finally logic to handle getting tables and cells
                        listTables = listRange.Tables;
                        try
                        {
                            if (listTables.Count > 0)
                            {
                                try
                                {
                                    // A table lookup that returns null or throws COMException
                                    // skips the item; its finally block still releases what was
                                    // fetched.
                                    tempListTable = listTables[1];
                                    if (tempListTable == null)
                                        continue;
                                }
                                catch (COMException)
                                {
                                    tempListTable = null;
                                    continue;
                                }
                            }
                        }
                        catch
                        {
                            tempListTable = null;
                        }
                        if(tempListTable != null)
                        {
                            Microsoft.Office.Interop.Word.Cells listRangeCells = listRange.Cells;
                            int listRangeCellsCount = listRangeCells == null ? 0 : listRangeCells.Count;
                            if (listRangeCellsCount > 0)
                            {
                                // Picks the cell that contains the item. The first containing cell
                                // sets the pick to the collection's first cell, and a later
                                // containing cell replaces it when it starts later or ends
                                // earlier.
                                for (int i = 1; i <= listRangeCellsCount; i++)
                                {
                                    Microsoft.Office.Interop.Word.Cell rangeCell = listRangeCells[i];
                                    Microsoft.Office.Interop.Word.Range cellRange = rangeCell.Range;
                                    int cellStart = cellRange.Start;
                                    int cellEnd = cellRange.End;
                                    if (cellStart <= listRange.Start && cellEnd >= listRange.End)
                                    {
                                        if (tempListTableItrCell == null)
                                            tempListTableItrCell = listRangeCells[1];
                                        else if (cellStart > tempListTableItrCell.Range.Start || cellEnd < tempListTableItrCell.Range.End)
                                            tempListTableItrCell = rangeCell;
                                    }
                                    if (cellRange != null)
                                        ComCleanup.ReleaseComObject(cellRange);
                                    if (rangeCell != null)
                                        ComCleanup.ReleaseComObject(rangeCell);

                                }
                            }
                            if (listRangeCells != null)
                                ComCleanup.ReleaseComObject(listRangeCells);
                        }

                        #endregion
                        #region  if condition that waits for Table, if there is mismatch between table and rect
                        //Check if the paragraph sitting in the right place, else the list is broken.
                        if (tempListTable != null && listTables.Count == 0 || tempListTable == null && listTables.Count > 0 ||
                            listTables.Count > 0 && !IsSameTable(listTables[1], tempListTable))
                        {
                            // A table mismatch marks the list broken and stops the walk. A broken
                            // list is not inserted by the final step, but lists inserted when
                            // earlier parts closed stay in the tree.
                            bIsBrokenList = true;
                            break;
                        }
                        #endregion
                        #region logic to find out whether the list is closed or continue to open a new list
                        if (listEnd != -1)
                        {
                            WdListType curListType = listRange.ListFormat.ListType;
                            // Grouped as (gap and no valid continuation) or a different cell.
                            // Example: if the previous item ends at 120, an item starting at 121
                            // is contiguous, while one starting at 130 is a gap and
                            // IsValidListContinuation decides.
                            if (listEnd + 1 < start1 && !IsValidListContinuation(listEnd, curpara, lastItemPageNo) || !IsSameCell(tempListTableItrCell, lastLICell))
                            {
                                outerListNode.SetXMLAttributeValue(enMetaTags.tEnd, listEnd.ToString());
                                // Only a closed list with more than one child is inserted, after
                                // climbing to its root and trimming each ancestor end beyond the
                                // last item. A closed single-item list is dropped.
                                if (outerListNode.ChildNodes.Count > 1)
                                {
                                    while (outerListNode.ParentNode != null)
                                    {
                                        outerListNode = outerListNode.ParentNode;
                                        string outerListNodeEnd = outerListNode.GetXMLAttributeValue(enMetaTags.tEnd);
                                        if (outerListNodeEnd != null && int.Parse(outerListNodeEnd) > listEnd)
                                            outerListNode.SetXMLAttributeValue(enMetaTags.tEnd, listEnd.ToString());
                                    }
                                    InsertRangeNode(GetParent(_tagsDoc, outerListNode.GetXMLAttributeValue(enMetaTags.tStart), outerListNode.GetXMLAttributeValue(enMetaTags.tEnd), parent, hashID), outerListNode, false);
                                }
                                // The new L records the item's left indent, or 0 if it can't be
                                // read. Its end starts as the caller's rangeEnd.
                                outerListNode = _tagsDoc.CreateNode(XmlNodeType.Element, "L", "");
                                outerListNode.SetXMLAttributeValue(enMetaTags.ID, uniqueId++.ToString());
                                outerListNode.SetXMLAttributeValue(enMetaTags.level, listRange.ListFormat.ListLevelNumber.ToString());
                                numbering = AddListNumbering(listRange, listRange.ListFormat.List);
                                outerListNode.SetXMLAttributeValue(enMetaTags.listNumbering, numbering);
                                //List item indent info
                                try
                                {
                                    outerListNode.SetXMLAttributeValue(enMetaTags.indent, curpara.LeftIndent.ToString());
                                }
                                catch (Exception)
                                {
                                    //We have no indent info, so lets use default
                                    outerListNode.SetXMLAttributeValue(enMetaTags.indent, "0");
                                }
                                outerListNode.SetXMLAttributeValue(enMetaTags.tStart, listRange.Start.ToString());
                                outerListNode.SetXMLAttributeValue(enMetaTags.tEnd, rangeEnd.ToString());
                                outerListNode.SetXMLAttributeValue(enMetaTags.ListText, string.IsNullOrWhiteSpace(listRange.ListFormat.ListString) ? "" : listRange.ListFormat.ListType.ToString());
                                outerListNode.SetXMLAttributeValue(enMetaTags.hashID, hashID);
                                if (bListStoryTextFrameStory) outerListNode.SetXMLAttributeValue(enMetaTags.pageNo, currentPageNo);
                                Taggable.RegisterStructNode(outerListNode);
                            }
                        }
                        #endregion
                        // listEnd and lastItemPageNo feed the gap and page tests of the next item.
                        listEnd = end1;
                        lastItemPageNo = (int)listRange.Information[WdInformation.wdActiveEndPageNumber];
                        //Redesigned the Lower Alpha/Roman and the normal list (alpha/roman) logic to handle the transition from one list to 
                        // the other Alpha/Roman list
                        if (listLevelNumber != Convert.ToInt32((outerListNode.GetXMLAttributeValue(enMetaTags.level))))
                        {
                            // Example with levels 1, 2, 2, 1: item two opens an L of level 2
                            // inside item one's LBody, and item three joins it. Item four climbs
                            // through LBody and LI to the L of level 1, which matches, and joins
                            // the outer list.
                            if (listLevelNumber < Convert.ToInt32((outerListNode.GetXMLAttributeValue(enMetaTags.level))))
                            {
                                while (true)
                                {
                                    outerListNode = outerListNode.ParentNode;
                                    if (outerListNode != null && outerListNode.Name == "L")
                                    {

                                        int parentTreeNodeLevel = Convert.ToInt32(outerListNode.GetXMLAttributeValue(enMetaTags.level));
                                        if (parentTreeNodeLevel == listLevelNumber)
                                            break;
                                        else if (parentTreeNodeLevel < listLevelNumber)
                                        {
                                            // An ancestor L of lower level, or running out of
                                            // ancestors, means no list of this level exists, so a
                                            // new one is created.
                                            outerListNode = null;
                                            break;
                                        }
                                    }
                                    if (outerListNode == null)
                                        break;
                                }
                            }
                            else
                                outerListNode = null;

                            if (outerListNode == null)
                            {
                                outerListNode = _tagsDoc.CreateNode(XmlNodeType.Element, "L", "");
                                outerListNode.SetXMLAttributeValue(enMetaTags.ID, uniqueId++.ToString());
                                outerListNode.SetXMLAttributeValue(enMetaTags.level, listRange.ListFormat.ListLevelNumber.ToString());
                                numbering = AddListNumbering(listRange, listRange.ListFormat.List);
                                outerListNode.SetXMLAttributeValue(enMetaTags.listNumbering, numbering);
                                outerListNode.SetXMLAttributeValue(enMetaTags.tStart, listRange.Start.ToString());
                                outerListNode.SetXMLAttributeValue(enMetaTags.tEnd, listRange.End.ToString());
                                outerListNode.SetXMLAttributeValue(enMetaTags.ListText, string.IsNullOrWhiteSpace(listRange.ListFormat.ListString) ? "" : listRange.ListFormat.ListType.ToString());
                                outerListNode.SetXMLAttributeValue(enMetaTags.hashID, hashID);
                                if (bListStoryTextFrameStory) outerListNode.SetXMLAttributeValue(enMetaTags.pageNo, currentPageNo);
                                Taggable.RegisterStructNode(outerListNode);

                                // A new L is appended to the previous item's LBody whenever there
                                // is one, so it nests under that item.
                                if (listBodyNode != null && outerListNode != null)
                                    listBodyNode.AppendChild(outerListNode);
                            }
                        }

                        XmlNode listItemNode = _tagsDoc.CreateNode(XmlNodeType.Element, "LI", "");
                        int listItemRangeEnd = listRange.End;
                        listItemNode.SetXMLAttributeValue(enMetaTags.ID, uniqueId++.ToString());
                        listItemNode.SetXMLAttributeValue(enMetaTags.structType, "0");
                        listItemNode.SetXMLAttributeValue(enMetaTags.tStart, listRange.Start.ToString());
                        listItemNode.SetXMLAttributeValue(enMetaTags.tEnd, listItemRangeEnd.ToString());
                        listItemNode.SetXMLAttributeValue(enMetaTags.hashID, hashID);
                        if (bListStoryTextFrameStory) listItemNode.SetXMLAttributeValue(enMetaTags.pageNo, currentPageNo);
                        Taggable.RegisterStructNode(listItemNode);
                        XmlNode listItemLabelElement = _tagsDoc.CreateNode(XmlNodeType.Element, "Lbl", "");

                        listItemLabelElement.SetXMLAttributeValue(enMetaTags.ID, uniqueId++.ToString());
                        listItemLabelElement.SetXMLAttributeValue(enMetaTags.tStart, listRange.Start.ToString());
                        // Lbl is an empty span at the item start, while LBody covers the whole
                        // item.
                        listItemLabelElement.SetXMLAttributeValue(enMetaTags.tEnd, listRange.Start.ToString());
                        listItemLabelElement.SetXMLAttributeValue(enMetaTags.hashID, hashID);
                        if (bListStoryTextFrameStory) listItemLabelElement.SetXMLAttributeValue(enMetaTags.pageNo, currentPageNo);
                        Taggable.RegisterStructNode(listItemLabelElement);
                        
                        listBodyNode = _tagsDoc.CreateNode(XmlNodeType.Element, "LBody", "");
                        listBodyNode.SetXMLAttributeValue(enMetaTags.ID, uniqueId++.ToString());
                        listBodyNode.SetXMLAttributeValue(enMetaTags.tStart, listRange.Start.ToString());
                        listBodyNode.SetXMLAttributeValue(enMetaTags.tEnd, listItemRangeEnd.ToString());
                        listBodyNode.SetXMLAttributeValue(enMetaTags.hashID, hashID);
                        if (bListStoryTextFrameStory) listBodyNode.SetXMLAttributeValue(enMetaTags.pageNo, currentPageNo);
                        Taggable.RegisterStructNode(listBodyNode);
                        listItemNode.AppendChild(listItemLabelElement);
                        listItemNode.AppendChild(listBodyNode);
                        if (outerListNode != null)
                            outerListNode.AppendChild(listItemNode);
                        // Raises each ancestor's end to this item's end where it is lower; the
                        // chain ends at the detached root until insertion.
                        XmlNode parentNode = listItemNode.ParentNode;
                        while (parentNode != null)
                        {
                            string parentNodeEnd = parentNode.GetXMLAttributeValue(enMetaTags.tEnd);
                            if (parentNodeEnd != null && int.Parse(parentNodeEnd) < listRange.End)
                                parentNode.SetXMLAttributeValue(enMetaTags.tEnd, listRange.End.ToString());
                            parentNode = parentNode.ParentNode;
                        }
                        lastLICell = tempListTableItrCell;
                    }
                    catch (COMException)
                    {
                        // A COM error on one item skips that item; its finally block still runs.
                        continue;
                    }
                    finally
                    {
                        if (listItemListFormat != null)
                            ComCleanup.ReleaseComObject(listItemListFormat);
                        if (listTables != null)
                            ComCleanup.ReleaseComObject(listTables);
                        if (listRange != null)
                            ComCleanup.ReleaseComObject(listRange);
                        if (curpara != null)
                            ComCleanup.ReleaseComObject(curpara);
                        if (tempListTableItrCell != null)
                            cellsReleased.Add(tempListTableItrCell);
                        if (tempListTable != null)
                            ComCleanup.ReleaseComObject(tempListTable);
                    }
                }
                foreach (Microsoft.Office.Interop.Word.Cell cell in cellsReleased)
                {
                    ComCleanup.ReleaseComObject(cell);
                }
                cellsReleased.Clear();

                //now go back to the outermost list as we might have nested lists
                while (outerListNode.ParentNode != null && (outerListNode.ParentNode.Name != "Document" || outerListNode.ParentNode.Name != "Lists"))
                {
                    outerListNode = outerListNode.ParentNode;
                    
                    string outerListNodeEnd = outerListNode.GetXMLAttributeValue(enMetaTags.tEnd);
                    if (outerListNodeEnd != null && int.Parse(outerListNodeEnd) > listEnd)
                        outerListNode.SetXMLAttributeValue(enMetaTags.tEnd, listEnd.ToString());

                }
                // The list is inserted only when not broken and when its root has more than one
                // child or more than one LI in total. Example: a one-item list has one child and
                // one LI, so nothing is inserted.
                if (!bIsBrokenList && (outerListNode.ChildNodes.Count > 1 || outerListNode.SelectNodes(".//LI").Count > 1))
                {
                    InsertRangeNode(GetParent(_tagsDoc, outerListNode.GetXMLAttributeValue(enMetaTags.tStart), outerListNode.GetXMLAttributeValue(enMetaTags.tEnd), parent, hashID), outerListNode, false);
                }
            }
            catch (COMException)
            {
            }
            finally
            {
                if (listFormat != null)
                    ComCleanup.ReleaseComObject(listFormat);
                if (range != null)
                    ComCleanup.ReleaseComObject(range);
                if (paras != null)
                    ComCleanup.ReleaseComObject(paras);
                if (para != null)
                    ComCleanup.ReleaseComObject(para);
            }
            return true;
        }

        /// <summary>
        /// COM wrapped word method: Insert a list node into the correct position
        /// in the tag data.
        /// </summary>
        public static bool AddList(XmlDocManager _tagsDoc, XmlNode parent, Microsoft.Office.Interop.Word.List list, int currentPageNo, Microsoft.Office.Interop.Word.Rectangle rect, int rangeStart, int rangeEnd, ref int uniqueId)
        {
            // Same walk as the PageRect overload, after resetting ListInfos if the document
            // changed. Here the hash id and text-frame flag come from the Word rectangle's range.
            // New L nodes take the level, offsets and list text captured at the top of each item,
            // so a new L ends at the item's own end. Returns true whenever it returns.
            EnsureListInfosForCurrentDocument();
            Microsoft.Office.Interop.Word.Paragraph para = null;
            Microsoft.Office.Interop.Word.ListParagraphs paras = null;
            Microsoft.Office.Interop.Word.Range range = null;
            Microsoft.Office.Interop.Word.ListFormat listFormat = null;
            try
            {
                paras = list.ListParagraphs;
                para = paras[1];
                if (para == null || para.Range == null) return true;
                range = para.Range;
                if (range == null) return true;
                bool bIsBrokenList = false;
                // rect must be non-null; its range supplies both the hash id and the text-frame
                // flag.
                string hashID = BuildStoryHashID(currentPageNo, rect, rect.Range);

                bool bListStoryTextFrameStory = rect.Range.StoryType == WdStoryType.wdTextFrameStory;
                XmlNode outerListNode = _tagsDoc.CreateNode(XmlNodeType.Element, "L", "");
                outerListNode.SetXMLAttributeValue(enMetaTags.ID, uniqueId++.ToString());
                listFormat = range.ListFormat;
                outerListNode.SetXMLAttributeValue(enMetaTags.level, listFormat.ListLevelNumber.ToString());
                string numbering = AddListNumbering(list);
                outerListNode.SetXMLAttributeValue(enMetaTags.listNumbering, numbering);
                outerListNode.SetXMLAttributeValue(enMetaTags.tStart, rangeStart.ToString());
                outerListNode.SetXMLAttributeValue(enMetaTags.tEnd, rangeEnd.ToString());
                outerListNode.SetXMLAttributeValue(enMetaTags.ListText, string.IsNullOrWhiteSpace(listFormat.ListString) ? "" : listFormat.ListType.ToString());
                outerListNode.SetXMLAttributeValue(enMetaTags.hashID, hashID);
                if (bListStoryTextFrameStory) outerListNode.SetXMLAttributeValue(enMetaTags.pageNo, currentPageNo);
                Taggable.RegisterStructNode(outerListNode);
                XmlNode listBodyNode = null;
                Microsoft.Office.Interop.Word.Cell lastLICell = null;
                List<Microsoft.Office.Interop.Word.Cell> cellsReleased = new List<Microsoft.Office.Interop.Word.Cell>();
                StyleUtilityOpenXML lastCorrectParaStyle = null;
                Microsoft.Office.Interop.Word.Style lastDefaultStyle = null;
                int listEnd = -1;
                int lastItemPageNo = -1;
                //Below line is to get the headings in the order of paras, as heading can be in between lists as well.
                lastDefaultStyle = range.get_Style() as Microsoft.Office.Interop.Word.Style;
                lastCorrectParaStyle = ExtractStyle(range, lastDefaultStyle);

                int listCount = paras.Count;
                for (int pIndex = 1; pIndex <= listCount; pIndex++)
                {
                    Microsoft.Office.Interop.Word.Paragraph curpara = null;
                    Microsoft.Office.Interop.Word.Range listRange = null;
                    Microsoft.Office.Interop.Word.Tables listTables = null;
                    Microsoft.Office.Interop.Word.Table tempListTable = null;
                    Microsoft.Office.Interop.Word.Cell tempListTableItrCell = null;
                    Microsoft.Office.Interop.Word.ListFormat listItemListFormat = null;
                    try
                    {
                        curpara = paras[pIndex];
                        if (curpara == null)
                            continue;
                        listRange = curpara.Range;
                        if (listRange == null)
                        {
                            continue;
                        }

                        int start1 = listRange.Start;
                        int end1 = listRange.End;
                        listItemListFormat = listRange.ListFormat;
                        int listLevelNumber = listItemListFormat.ListLevelNumber;
                        WdListType wdListType = listItemListFormat.ListType;
                        string listText = listItemListFormat.ListString;
                        #region if statement to handle skiping of tagging of headings in broken lists
                        if (listEnd != -1 && !(listEnd == start1))
                        {
                            if (ShouldSkipNonListTags(lastCorrectParaStyle, lastDefaultStyle))
                            {
                                break;
                            }
                        }
                        #endregion                       
                        #region try/finally logic to handle getting tables and cells
                        listTables = listRange.Tables;
                        #region initializing tempListTable variable
                        tempListTableItrCell = null;
                        try
                        {
                            if (listTables.Count > 0)
                            {
                                try
                                {
                                    tempListTable = listTables[1];
                                    if (tempListTable == null)
                                        continue;
                                }
                                catch (COMException)
                                {
                                    tempListTable = null;
                                    continue;
                                }
                            }
                        }
                        catch
                        {
                            tempListTable = null;
                        }
                        #endregion
                        if (tempListTable != null)
                        {
                            #region try reassign tempListTableItrCell with actual cell that contains it
                            {
                                Microsoft.Office.Interop.Word.Cells listRangeCells =  listRange.Cells;
                                if (listRangeCells != null && listRangeCells.Count > 0)
                                {
                                    for (int i = 1; i <= listRangeCells.Count; i++)
                                    {
                                        Microsoft.Office.Interop.Word.Cell rangeCell = listRangeCells[i];
                                        // Containment is tested against the item offsets read at
                                        // the start of the iteration.
                                        if (rangeCell.Range.Start <= start1 && rangeCell.Range.End >= end1)
                                        {
                                            if (tempListTableItrCell == null)
                                                tempListTableItrCell = listRangeCells[1];
                                            else if (rangeCell.Range.Start > tempListTableItrCell.Range.Start || rangeCell.Range.End < tempListTableItrCell.Range.End)
                                                tempListTableItrCell = rangeCell;
                                        }
                                        if (rangeCell != null)
                                            ComCleanup.ReleaseComObject(rangeCell);
                                    }
                                }
                                if (listRangeCells != null)
                                    ComCleanup.ReleaseComObject(listRangeCells);
                            }
                            #endregion
                        }

                        #endregion
                        #region  if condition that waits for Table, if there is mismatch between table and rect
                        //Check if the paragraph sitting in the right place, else the list is broken.
                        int tablesCount = listTables.Count;
                        // Same mismatch rule as the other overload, with the table count read
                        // once.
                        if (tempListTable != null && tablesCount == 0 || tempListTable == null && tablesCount > 0 ||
                            tablesCount > 0 && !IsSameTable(listTables[1], tempListTable))
                        {
                            bIsBrokenList = true;
                            break;
                        }
                        #endregion
                        #region logic to find out whether the list is closed or continue to open a new list
                        if (listEnd != -1)
                        {
                            WdListType curListType = listRange.ListFormat.ListType;
                            // Same grouping: (gap and no valid continuation) or a change of cell
                            // closes the current list.
                            if (listEnd + 1 < start1 && !IsValidListContinuation(listEnd, curpara, lastItemPageNo) || !IsSameCell(tempListTableItrCell, lastLICell))
                            {
                                outerListNode.SetXMLAttributeValue(enMetaTags.tEnd, listEnd.ToString());
                                if (outerListNode.ChildNodes.Count > 1)
                                {
                                    while (outerListNode.ParentNode != null)
                                    {
                                        outerListNode = outerListNode.ParentNode;
                                        string outerListNodeEnd = outerListNode.GetXMLAttributeValue(enMetaTags.tEnd);
                                        if (outerListNodeEnd != null && int.Parse(outerListNodeEnd) > listEnd)
                                            outerListNode.SetXMLAttributeValue(enMetaTags.tEnd, listEnd.ToString());
                                    }
                                    InsertRangeNode(GetParent(_tagsDoc, outerListNode.GetXMLAttributeValue(enMetaTags.tStart), outerListNode.GetXMLAttributeValue(enMetaTags.tEnd), parent, hashID), outerListNode, false);
                                }
                                outerListNode = _tagsDoc.CreateNode(XmlNodeType.Element, "L", "");
                                outerListNode.SetXMLAttributeValue(enMetaTags.ID, uniqueId++.ToString());
                                outerListNode.SetXMLAttributeValue(enMetaTags.level, listLevelNumber.ToString());

                                numbering = AddListNumbering(listRange, listRange.ListFormat.List);
                                outerListNode.SetXMLAttributeValue(enMetaTags.listNumbering, numbering);
                                //List item indent info
                                try
                                {
                                    outerListNode.SetXMLAttributeValue(enMetaTags.indent, curpara.LeftIndent.ToString());
                                }
                                catch (Exception)
                                {
                                    //We have no indent info, so lets use default
                                    outerListNode.SetXMLAttributeValue(enMetaTags.indent, "0");
                                }
                                // Example: an item at 300..340 opens an L spanning 300..340, whose
                                // end rises as later items are appended.
                                outerListNode.SetXMLAttributeValue(enMetaTags.tStart, start1.ToString());
                                outerListNode.SetXMLAttributeValue(enMetaTags.tEnd, end1.ToString());
                                outerListNode.SetXMLAttributeValue(enMetaTags.ListText, string.IsNullOrWhiteSpace(listText) ? "" : wdListType.ToString());
                                outerListNode.SetXMLAttributeValue(enMetaTags.hashID, hashID);
                                if (bListStoryTextFrameStory) outerListNode.SetXMLAttributeValue(enMetaTags.pageNo, currentPageNo);
                                Taggable.RegisterStructNode(outerListNode);
                            }
                        }
                        #endregion
                        listEnd = end1;
                        // Used by IsValidListContinuation when the next item follows a gap.
                        lastItemPageNo = (int)listRange.Information[WdInformation.wdActiveEndPageNumber]; // The list item belongs to which page?
                        #region logic to handle nested lists
                        //Redesigned the Lower Alpha/Roman and the normal list (alpha/roman) logic to handle the transition from one list to 
                        // the other Alpha/Roman list
                        if (listLevelNumber != Convert.ToInt32((outerListNode.GetXMLAttributeValue(enMetaTags.level))))
                        {
                            if (listLevelNumber < Convert.ToInt32((outerListNode.GetXMLAttributeValue(enMetaTags.level))))
                            {
                                while (true)
                                {
                                    outerListNode = outerListNode.ParentNode;
                                    if (outerListNode != null && outerListNode.Name == "L")
                                    {

                                        int parentTreeNodeLevel = Convert.ToInt32(outerListNode.GetXMLAttributeValue(enMetaTags.level));
                                        if (parentTreeNodeLevel == listLevelNumber)
                                            break;
                                        else if (parentTreeNodeLevel < listLevelNumber)
                                        {
                                            outerListNode = null;
                                            break;
                                        }
                                    }
                                    if (outerListNode == null)
                                        break;
                                }
                            }
                            else
                                outerListNode = null;

                            if (outerListNode == null)
                            {
                                outerListNode = _tagsDoc.CreateNode(XmlNodeType.Element, "L", "");
                                outerListNode.SetXMLAttributeValue(enMetaTags.ID, uniqueId++.ToString());
                                outerListNode.SetXMLAttributeValue(enMetaTags.level, listLevelNumber.ToString());
                                numbering = AddListNumbering(listRange, listRange.ListFormat.List);
                                outerListNode.SetXMLAttributeValue(enMetaTags.listNumbering, numbering);
                                outerListNode.SetXMLAttributeValue(enMetaTags.tStart, start1.ToString());
                                outerListNode.SetXMLAttributeValue(enMetaTags.tEnd, end1.ToString());
                                outerListNode.SetXMLAttributeValue(enMetaTags.ListText, string.IsNullOrWhiteSpace(listText) ? "" : wdListType.ToString());
                                outerListNode.SetXMLAttributeValue(enMetaTags.hashID, hashID);
                                if (bListStoryTextFrameStory) outerListNode.SetXMLAttributeValue(enMetaTags.pageNo, currentPageNo);
                                Taggable.RegisterStructNode(outerListNode);

                                // As in the other overload, a new deeper list is nested inside the
                                // previous item's LBody.
                                if (listBodyNode != null && outerListNode != null)
                                    listBodyNode.AppendChild(outerListNode);
                            }
                        }
                        #endregion
                        #region outerlistnode and listbody node generation
                        XmlNode listItemNode = _tagsDoc.CreateNode(XmlNodeType.Element, "LI", "");
                        int listItemRangeEnd = listRange.End;
                        
                        listItemNode.SetXMLAttributeValue(enMetaTags.ID, uniqueId++.ToString());
                        listItemNode.SetXMLAttributeValue(enMetaTags.structType, "0");
                        listItemNode.SetXMLAttributeValue(enMetaTags.tStart, listRange.Start.ToString());
                        listItemNode.SetXMLAttributeValue(enMetaTags.tEnd, listItemRangeEnd.ToString());
                        listItemNode.SetXMLAttributeValue(enMetaTags.hashID, hashID);
                        if (bListStoryTextFrameStory) listItemNode.SetXMLAttributeValue(enMetaTags.pageNo, currentPageNo);
                        Taggable.RegisterStructNode(listItemNode);
                        
                        XmlNode listItemLabelElement = _tagsDoc.CreateNode(XmlNodeType.Element, "Lbl", "");
                        listItemLabelElement.SetXMLAttributeValue(enMetaTags.ID, uniqueId++.ToString());
                        listItemLabelElement.SetXMLAttributeValue(enMetaTags.tStart, listRange.Start.ToString());
                        listItemLabelElement.SetXMLAttributeValue(enMetaTags.tEnd, listRange.Start.ToString());
                        listItemLabelElement.SetXMLAttributeValue(enMetaTags.hashID, hashID);
                        if (bListStoryTextFrameStory) listItemLabelElement.SetXMLAttributeValue(enMetaTags.pageNo, currentPageNo);
                        Taggable.RegisterStructNode(listItemLabelElement);

                        listBodyNode = _tagsDoc.CreateNode(XmlNodeType.Element, "LBody", "");
                        listBodyNode.SetXMLAttributeValue(enMetaTags.ID, uniqueId++.ToString());
                        listBodyNode.SetXMLAttributeValue(enMetaTags.tStart, listRange.Start.ToString());
                        listBodyNode.SetXMLAttributeValue(enMetaTags.tEnd, listItemRangeEnd.ToString());
                        listBodyNode.SetXMLAttributeValue(enMetaTags.hashID, hashID);
                        if (bListStoryTextFrameStory) listBodyNode.SetXMLAttributeValue(enMetaTags.pageNo, currentPageNo);
                        Taggable.RegisterStructNode(listBodyNode);

                        listItemNode.AppendChild(listItemLabelElement);
                        listItemNode.AppendChild(listBodyNode);
                        if (outerListNode != null)
                            outerListNode.AppendChild(listItemNode);
                        #endregion
                        #region parent updates and common endoffsets of parent
                        XmlNode parentNode = listItemNode.ParentNode;
                        while (parentNode != null)
                        {
                            string parentNodeEnd = parentNode.GetXMLAttributeValue(enMetaTags.tEnd);
                            if (parentNodeEnd != null && int.Parse(parentNodeEnd) < listRange.End)
                                parentNode.SetXMLAttributeValue(enMetaTags.tEnd, listRange.End.ToString());
                            parentNode = parentNode.ParentNode;
                        }
                        #endregion
                        lastLICell = tempListTableItrCell;
                    }
                    catch (COMException)
                    {
                        continue;
                    }
                    finally
                    {
                        if (listItemListFormat != null)
                            ComCleanup.ReleaseComObject(listItemListFormat);
                        if (listTables != null)
                            ComCleanup.ReleaseComObject(listTables);
                        if (listRange != null)
                            ComCleanup.ReleaseComObject(listRange);
                        if (curpara != null)
                            ComCleanup.ReleaseComObject(curpara);
                        if (tempListTableItrCell != null)
                            cellsReleased.Add(tempListTableItrCell);
                        if (tempListTable != null)
                            ComCleanup.ReleaseComObject(tempListTable);
                    }
                }
                foreach (Microsoft.Office.Interop.Word.Cell cell in cellsReleased)
                {
                    ComCleanup.ReleaseComObject(cell);
                }
                cellsReleased.Clear();

                //now go back to the outermost list as we might have nested lists
                while (outerListNode.ParentNode != null && (outerListNode.ParentNode.Name != "Document" || outerListNode.ParentNode.Name != "Lists"))
                {
                    outerListNode = outerListNode.ParentNode;
                    
                    string outerListNodeEnd = outerListNode.GetXMLAttributeValue(enMetaTags.tEnd);
                    if (outerListNodeEnd != null && int.Parse(outerListNodeEnd) > listEnd)
                        outerListNode.SetXMLAttributeValue(enMetaTags.tEnd, listEnd.ToString());
                }
                // Inserted only when not broken and holding more than one child or more than one
                // LI.
                if (!bIsBrokenList && (outerListNode.ChildNodes.Count > 1 || outerListNode.SelectNodes(".//LI").Count > 1))
                {
                    InsertRangeNode(GetParent(_tagsDoc, outerListNode.GetXMLAttributeValue(enMetaTags.tStart), outerListNode.GetXMLAttributeValue(enMetaTags.tEnd), parent, hashID), outerListNode, false);
                }
            }
            catch (COMException)
            {
            }
            finally
            {
                if (listFormat != null)
                    ComCleanup.ReleaseComObject(listFormat);
                if (range != null)
                    ComCleanup.ReleaseComObject(range);
                if (paras != null)
                    ComCleanup.ReleaseComObject(paras);
                if (para != null)
                    ComCleanup.ReleaseComObject(para);
            }
            return true;
        }
        /// <summary>
        /// This function returns the list numbering (bulleted,numbered etc.) for a given list (not to be confused with list items).
        /// The function uses List.Range.Start as a key to query the internal list dict.
        /// Please view comment for the ListInfo class for more details on how this function is used.
        /// </summary>
        /// <param name="list"></param>
        /// <returns></returns>
        private static string AddListNumbering(Microsoft.Office.Interop.Word.Range range, Microsoft.Office.Interop.Word.List list)
        {
            // Returns a list's numbering name, cached in ListInfos under the list range's start
            // offset. On a miss, the type comes from the list's first paragraph and this item's
            // list string, and is stored. Later items of the same list reuse that first answer.
            // While ListInfos is null, an empty string is returned.
            string listNumbering = string.Empty;
            Microsoft.Office.Interop.Word.Range listRange = list.Range;
            int listStart = listRange.Start;
            
            if (ListInfos != null)
            {
                ListInfo listInfo;
                ListInfos.TryGetValue(listStart, out listInfo);
                if (listInfo != null)
                {
                    listNumbering = listInfo.ListNumbering;
                }
                else
                {
                    // Example: if the first item seen in a list starting at 400 reads a),
                    // LowerAlpha is stored under 400.
                    listNumbering = MSWordUtility.GetListNumberingType(list, range.ListFormat.ListString);
                    ListInfos[listStart] = new ListInfo { Start = listStart, ListNumbering = listNumbering };
                }
            }
            return (listNumbering);
        }
        private static string AddListNumbering(Microsoft.Office.Interop.Word.List list)
        {
            // Same cache, but a missing entry is derived from the list's first paragraph alone.
            // The list range fetched for the key is released.
            string listNumbering = string.Empty;
            Microsoft.Office.Interop.Word.Range range = null;
            try
            {
                range = list.Range;
                int listStart = range.Start;

                if (ListInfos != null)
                {
                    ListInfo listInfo;
                    ListInfos.TryGetValue(listStart, out listInfo);
                    if (listInfo != null)
                    {
                        listNumbering = listInfo.ListNumbering;
                    }
                    else
                    {
                        listNumbering = MSWordUtility.GetListNumberingType(list, 1);
                        ListInfos[listStart] = new ListInfo { Start = listStart, ListNumbering = listNumbering };
                    }
                }
            }
            finally
            {
                if (range != null) ComCleanup.ReleaseComObject(range);
            }
            return (listNumbering);
        }
        /// <summary>
        /// This function returns the list numbering (bulleted,numbered etc.) for a given list item (i.e. a paragraph).
        /// Passing a paragraph number like 1 or 2, 3 etc. would return 1,2 and 3 as converted roman numerals etc.
        /// The function uses the ListFormat.ListString to extract the list item number and then uses ListFormat.ListType
        /// to extract whether it is a bullet, numbered item or an image. Depending on these three conditions it detects
        /// and returns one of the numbering mechanisms supported by the converter.
        /// WARNING: This function is very expensive in performance. Since it gets called for every list item it is very 
        /// unwise to use this function directly to get the numbering mechanism. We maintain a ListInfo dictionary which 
        /// maintains the numbering information. Make sure you always refer to the ListInfos dictionary unless a call to
        /// this is absolutely necessary. Refer to the comment on Class ListInfo to get more details on how ListInfos is being
        /// used.
        /// Only time this function is used is when we populate the ListInfos dictionary.
        /// </summary>
        /// <returns></returns>
        public static string GetListNumberingType(Microsoft.Office.Interop.Word.List list, int paraNo)
        {
            // Detects the numbering style from the list string of item paraNo, which is 1-based,
            // and from its list type. A blank string gives None. Example: iv. gives LowerRoman,
            // (a) LowerAlpha, 10. Decimal, and 3. None.
            var listPara = list.ListParagraphs;
            var para = listPara[paraNo];
            Microsoft.Office.Interop.Word.ListFormat listFormat = para.Range.ListFormat;
            string listString;
            try
            {
                listString = listFormat.ListString;
                if (string.IsNullOrWhiteSpace(listString)) return "None";
                switch (listFormat.ListType)
                {
                    case WdListType.wdListBullet:
                        // A leading lowercase o counts as Circle. The two private-use characters
                        // map to Square and Disc.
                        if (listString.StartsWith("\uF0A7")) return "Square";
                        if (listString.StartsWith("o")) return "Circle";
                        if (listString.StartsWith("\uF0B7")) return "Disc";
                        return "None";
                    case WdListType.wdListListNumOnly:
                    case WdListType.wdListSimpleNumbering:
                    case WdListType.wdListOutlineNumbering:
                    case WdListType.wdListMixedNumbering:
                        // The tests run in order 1, i, I, A, a, each also with a leading
                        // parenthesis. A string starting with i is therefore always LowerRoman,
                        // and lists starting at any other number or letter give None.
                        if (listString.StartsWith("1") || listString.StartsWith("(1")) return "Decimal";
                        if (listString.StartsWith("i") || listString.StartsWith("(i")) return "LowerRoman";
                        if (listString.StartsWith("I") || listString.StartsWith("(I")) return "UpperRoman";
                        if (listString.StartsWith("A") || listString.StartsWith("(A")) return "UpperAlpha";
                        if (listString.StartsWith("a") || listString.StartsWith("(a")) return "LowerAlpha";
                        if (listString.StartsWith("\uF0A7")) return "Square";
                        if (listString.StartsWith("o")) return "Circle";
                        if (listString.StartsWith("\uF0B7")) return "Disc";
                        return "None";
                    // Picture bullets are reported as Circle.
                    case WdListType.wdListPictureBullet:
                        return "Circle";
                    default:
                        return "None";
                }
            }
            finally
            {
                ComCleanup.ReleaseComObject(listFormat);
                ComCleanup.ReleaseComObject(para);
            }
        }
        /// <summary>
        /// This function returns the list numbering (bulleted,numbered etc.) for a given list item (i.e. a paragraph).
        /// You dont need to call this function since the other 2 overloads for this function suffice all the needs
        /// </summary>
        /// <param name="list"></param>
        /// <param name="listString"></param>
        /// <returns></returns>
        public static string GetListNumberingType(Microsoft.Office.Interop.Word.List list, string listString)
        {
            // Same mapping, taking the string from the caller and the list type from the list's
            // first paragraph, so a mixed list is classified by its first item's type.
            if (string.IsNullOrWhiteSpace(listString)) return "None";
            switch (list.ListParagraphs[1].Range.ListFormat.ListType)
            {
                case WdListType.wdListBullet:
                    if (listString.StartsWith("\uF0A7")) return "Square";
                    if (listString.StartsWith("o")) return "Circle";
                    if (listString.StartsWith("\uF0B7")) return "Disc";
                    return "None";
                case WdListType.wdListListNumOnly:
                case WdListType.wdListSimpleNumbering:
                case WdListType.wdListOutlineNumbering:
                case WdListType.wdListMixedNumbering:
                    if (listString.StartsWith("1") || listString.StartsWith("(1")) return "Decimal";
                    if (listString.StartsWith("i") || listString.StartsWith("(i")) return "LowerRoman";
                    if (listString.StartsWith("I") || listString.StartsWith("(I")) return "UpperRoman";
                    if (listString.StartsWith("A") || listString.StartsWith("(A")) return "UpperAlpha";
                    if (listString.StartsWith("a") || listString.StartsWith("(a")) return "LowerAlpha";
                    if (listString.StartsWith("\uF0A7")) return "Square";
                    if (listString.StartsWith("o")) return "Circle";
                    if (listString.StartsWith("\uF0B7")) return "Disc";
                    return "None";
                case WdListType.wdListPictureBullet:
                    return "Circle";
            }
            return "None";
        }

        public static void InsertRangeNode(XmlNode XParent, XmlNode XChild, bool bUsePageCategory)
        {
            // Inserts a node into the correct position in the parent node
            try
            {
                //Get only children on page if page numbers involved
                // we only need to do that if we are importing the data mode from a PDF as then the documents could run into
                // tens of thousands pages.
                XmlNodeList nodes = bUsePageCategory ? XParent.SelectNodes("*[@pageNo='" + XChild.GetXMLAttributeValue(enMetaTags.pageNo) + "']") : XParent.ChildNodes;

                // Inserts XChild after the last child whose start is not greater than its own.
                // Example: with children starting at 10, 50 and 90, a child at 60, or one at 50,
                // goes after the child at 50. With bUsePageCategory, only children with the same
                // pageNo are compared.
                XmlNode prvSibling = null;
                foreach (XmlNode node in nodes)
                {
                    // Every compared child needs an integer start offset; int.Parse throws
                    // otherwise, and the exception reaches the caller.
                    if(Int32.Parse(node.GetXMLAttributeValue(enMetaTags.tStart)) > Int32.Parse(XChild.GetXMLAttributeValue(enMetaTags.tStart)))
                    {
                        break;
                    }
                    prvSibling = node;
                }
                // When every child starts later, the node goes before the first of them (InsertAfter
                // a null sibling places it first); with no children to compare, it goes last.
                if (prvSibling == null)
                    prvSibling = nodes.Count > 0 ? nodes[0].PreviousSibling : XParent.LastChild;
                // A non-LI node whose predecessor is an LI is inserted into that LI instead,
                // recursively, so content that follows a list item nests inside it.
                if(prvSibling != null && prvSibling.Name == "LI" && XChild.Name != "LI")
                {
                    InsertRangeNode(prvSibling, XChild, false);
                }
                else
                {
                    XParent.InsertAfter(XChild, prvSibling);
                }
                
            
            }
            catch
            {
                throw;
            }

        }

        public static XmlNode GetParent(XmlDocManager _tagsDoc, Range range, XmlNode defParent, string _dataTypeID)
        {
            // Passes the range's offsets as strings into the XPath query of the string overload.
            return GetParent(_tagsDoc, range.Start.ToString(), range.End.ToString(), defParent, _dataTypeID);
        }

        public static XmlNode GetParent(XmlDocManager _tagsDoc, string start, string end, XmlNode defParent, string _dataTypeID)
        {
            // Finds the innermost node under Structure elements whose type attribute equals the
            // hash id and whose start and end attributes enclose the given offsets. defParent is
            // used when nothing fits.
            XmlNode parentElement = null;
            try
            {

                // XPath 1.0 converts both sides of <= and >= to numbers, so 120 and 1000 compare
                // numerically. The hash id is wrapped in single quotes, so it must not contain
                // one.
                string xmlPath = "//Structure//*[@type='" + _dataTypeID +
                           "' and @start<='" + start + "' and @end>='" + end +
                           "']";
                XmlNodeList nodeList = _tagsDoc.DocumentElement.SelectNodes(xmlPath);

                foreach (XmlNode node in nodeList)
                {
                    // Skips a TD or TH whose parent and grandparent each have one child and whose
                    // span equals the request plus one trailing offset. Example: a lone cell
                    // 200..251 is skipped for a request 200..250.
                    if ((node.Name == "TD" || node.Name == "TH") &&
                        node.ParentNode.ChildNodes.Count == 1 && node.ParentNode.ParentNode.ChildNodes.Count == 1 &&
                        int.Parse(start) == int.Parse(node.GetXMLAttributeValue(enMetaTags.tStart)) &&
                        int.Parse(end) == int.Parse(node.GetXMLAttributeValue(enMetaTags.tEnd)) - 1)
                        continue;
                    // Nodes marked as artifacts are never chosen as parent.
                    if (node.GetXMLAttributeValue(enMetaTags.artifact) != null)
                        continue;
                    // A candidate replaces the current choice when none is chosen yet, when it is
                    // a child of that choice, or when it starts later or ends earlier. Example: a
                    // section 0..1000 and a paragraph 100..200 both enclose 120..150, and the
                    // paragraph wins.
                    if (parentElement == null || node.ParentNode == parentElement ||
                        int.Parse(node.GetXMLAttributeValue(enMetaTags.tStart)) > int.Parse(parentElement.GetXMLAttributeValue(enMetaTags.tStart)) ||
                        int.Parse(node.GetXMLAttributeValue(enMetaTags.tEnd)) < int.Parse(parentElement.GetXMLAttributeValue(enMetaTags.tEnd)))
                        parentElement = node;
                }

                // Also falls back to defParent when the best match is an L and defParent is an LI
                // directly inside it, so the node stays within that list item.
                if (parentElement == null || (parentElement.Name == "L" && defParent.Name == "LI" && defParent.ParentNode == parentElement))
                {
                    parentElement = defParent;
                }
            }
            catch (Exception)
            {
                throw;
            }
            return (parentElement);
        }

        /// <summary>
        /// This function returns true if the given rectangle is in the given region
        /// else it returns false.
        /// </summary>
        /// <param name="pageRegion"></param>
        /// <param name="rect"></param>
        /// <returns></returns>
        public static bool IsRectangleWithinPage(System.Drawing.Region pageRegion, Microsoft.Office.Interop.Word.Rectangle rect)
        {
            // A zero-width, zero-height rectangle always counts as within the page. Any other
            // counts when some part of it is visible in the region.
            System.Drawing.RectangleF Rect = new System.Drawing.RectangleF((float)rect.Left, (float)rect.Top, (float)rect.Width, (float)rect.Height);
            return (pageRegion.IsVisible(Rect) || (Rect.Width == 0 && Rect.Height == 0));
        }

        public static string GetDocumentHash()
        {
            // Builds a fingerprint of the document's structure and returns its hash in Base64. It
            // covers the shape count, the inline shape count and table offsets of the first range
            // of each story type, and the first and last lists that pass IsListValid. Example
            // data: 3,2, Table:120,480 List:600,900. Progress is reported once, at the end.
            Document WDoc = WordConverter.WDoc;
            StringBuilder strBuilder = new StringBuilder();

            // We add some of the numbers which arise from the document structure to the built string.
            // This way we make sure that if a the same doc gets added to our shared container with a different structure, we
            // only read the buffer when the structure is identical.

            strBuilder.Append(WDoc.Shapes.Count).Append(',');

            var it = WDoc.StoryRanges.GetEnumerator();

            var storyCount = WDoc.StoryRanges.Count;
            var listCount = WDoc.Lists.Count;
            // total counts stories, lists and one final step, and curstep reaches the same value.
            // Example: 5 stories and 4 lists give total 10; the loop adds 5, the list branches add
            // 1 and 3, and the last increment makes 10.
            int total = storyCount + listCount + 1;
            int curstep = 0;
            while (it.MoveNext())
            {
                curstep++;
                Microsoft.Office.Interop.Word.Range story = it.Current as Microsoft.Office.Interop.Word.Range;
                if (story == null)
                {
                    continue;
                }

                int inlineShapeCount = story.InlineShapes.Count;
                if (inlineShapeCount > 0) strBuilder.Append(inlineShapeCount.ToString()).Append(",");


                Microsoft.Office.Interop.Word.Tables tables = story.Tables;
                int tablesCount = tables.Count;
                if (tablesCount > 0)
                {
                    for (int i = 1; i <= tablesCount; i++)
                    {
                        Table tbl = tables[i];
                        // Offsets are relative to each story, so tables in different stories can
                        // add the same pair.
                        if (tbl != null) strBuilder.Append(" Table:").Append(tbl.Range.Start).Append(',').Append(tbl.Range.End);
                    }
                }
            }

            if (listCount > 0)
            {
                Microsoft.Office.Interop.Word.List list = WDoc.Lists[1];
                // Lists that IsListValid rejects, such as header or heading-like lists, add
                // nothing.
                if (list != null && MSWordUtility.IsListValid(list))
                {
                    strBuilder.Append(" List:").Append(list.Range.Start).Append(',').Append(list.Range.End);
                }
                curstep++;
            }
            if (listCount > 1)
            {
                Microsoft.Office.Interop.Word.List lastItem = WDoc.Lists[listCount];
                if (lastItem != null && MSWordUtility.IsListValid(lastItem))
                {
                    strBuilder.Append(" List:").Append(lastItem.Range.Start).Append(',').Append(lastItem.Range.End);
                }
                curstep += listCount - 1;
            }
            ++curstep;

            Globals.StatusEvent?.Invoke(curstep, total, null);

            string data = strBuilder.ToString();
            Log.Info($"...GetDocumentHash data:{data}");
            // The hash algorithm and text encoding come from Globals.shaM and Globals.encoding.
            return Convert.ToBase64String(Globals.shaM.ComputeHash(Globals.encoding.GetBytes(data)));
        }


        public static string GetStringHash(string txt)
        {
            // Hashes like GetDocumentHash but returns the digest decoded as ASCII, where every
            // byte above 127 becomes '?'.
            return Encoding.ASCII.GetString(Globals.shaM.ComputeHash(Globals.encoding.GetBytes(txt)));
        }


        public static int GetBackgroundColorForPage(Rectangles pageRects, int rectCount)
        {
            // The background color is stored as a hexadecimal RGB value; it is converted to
            // a BGR integer here. Values that cannot be parsed fall back to white.
            for (int i = 1; i <= rectCount; i++)
            {
                Microsoft.Office.Interop.Word.Rectangle rect = pageRects[i];
                if (!MSWordUtility.IsValidRect(rect)) continue;
                Microsoft.Office.Interop.Word.Range range = rect.Range;
                if (range == null || range.Text == null ||
                    IsFooterStory(range) || IsHeaderStory(range)) continue;
                try
                {
                    // Check the background color of the rect
                    string backgroundColor;
                    {
                        // Reads the document background's w:color from the range's WordOpenXML.
                        // Only the first valid rectangle with text outside headers and footers is
                        // examined.
                        backgroundColor = range.WordOpenXML.getAttributeValue("//w:document/w:background", "w:color");
                    }
                    if (backgroundColor.Length > 0)
                    {
                        // Example: 336699 becomes 996633, which parses to 10053171. A value such
                        // as auto is too short for the third Substring, so it throws and the white
                        // default is returned.
                        string firstVal = backgroundColor.Substring(0, 2);
                        string secondVal = backgroundColor.Substring(2, 2);
                        string thirdVal = backgroundColor.Substring(4, 2);
                        backgroundColor = thirdVal + secondVal + firstVal;
                        return int.Parse(backgroundColor, System.Globalization.NumberStyles.HexNumber);
                    }
                }
                catch (Exception)
                {
                }
                // Whatever the first qualifying rectangle yields, the loop stops there.
                break;
            }
            return (0xffffff);
        }

        /// <summary>
        /// This function returns the background color of the page from the passed in rectcount and pagerects.
        /// The function tries to detect the value from the RectBackColor property that is initialized in the PageRect structure.
        /// This is nothing but a cache to keep from hitting the word dom too many times. Please refrain from using this function to
        /// read the background colors instead pass in the pagerects object from the caller.
        /// </summary>
        /// <param name="pageRects"></param>
        /// <param name="rectCount"></param>
        /// <returns></returns>
        public static int GetBackgroundColorForPage(List<PageRectInfo> pageRects, int rectCount)
        {
            // The background color is stored as a hexadecimal RGB value; it is converted to
            // a BGR integer here. Values that cannot be parsed fall back to white.
            for (int i = 1; i <= rectCount; i++)
            {
                // The list is 0-based while i runs from 1 to rectCount, so rectCount must not
                // exceed the list's length.
                PageRectInfo pageRect = pageRects[i - 1];
                if (!pageRect.IsValid) continue;

                //if we have a rectbackcolor then return from here.
                if (pageRect.RectBackColor != null)
                {
                    // A cached color on the first valid entry is returned without reading any XML.
                    return pageRect.RectBackColor.Value;
                }
                Microsoft.Office.Interop.Word.Range range = pageRect.RectangleRange;
                if (range == null || range.Text == null ||
                    IsFooterStory(range) || IsHeaderStory(range)) continue;
                try
                {
                    // Check the background color of the rect
                    string backgroundColor;
                    {
                        backgroundColor = range.WordOpenXML.getAttributeValue("//w:document/w:background", "w:color");
                    }
                    if (backgroundColor.Length > 0)
                    {
                        string firstVal = backgroundColor.Substring(0, 2);
                        string secondVal = backgroundColor.Substring(2, 2);
                        string thirdVal = backgroundColor.Substring(4, 2);
                        backgroundColor = thirdVal + secondVal + firstVal;
                        int __backgroundcolor = int.Parse(backgroundColor, System.Globalization.NumberStyles.HexNumber);
                        //store it in cache (in pagerect list) so that we dont hit the DOM again for each new node
                        pageRect.RectBackColor = __backgroundcolor; 
                        return __backgroundcolor;
                    }
                }
                catch (Exception)
                {
                }
                // As in the other overload, only the first qualifying rectangle is examined.
                break;
            }
            return (0xffffff);
        }

        private static StyleUtility GetBaseStyle(StyleUtility style)
        {
            // Returns a base style only for a custom style. It follows BasedOn recursively and
            // returns the first ancestor that is not itself custom, or the last one found.
            // Example: custom C based on custom B based on built-in A returns A. A non-custom
            // style returns null.
            StyleUtility retVal = null;
            if (!string.IsNullOrWhiteSpace(style.CustomStyle))
            {
                bool isCustomStyle;
                bool bTemp = Boolean.TryParse(style.CustomStyle, out isCustomStyle);
                {
                    if (!bTemp)
                    {
                        // Values that are not booleans count as custom when they contain 1.
                        // Example: 1 and true count as custom, 0 and false do not.
                        if (style.CustomStyle.Contains("1"))
                        {
                            isCustomStyle = true;
                            bTemp = true;
                        }
                        else
                        {
                            isCustomStyle = false;
                        }
                    }
                }
                if (bTemp)
                if (isCustomStyle)
                {
                    string basedStyleId = style.BasedOn;
                    if (_stylesList != null && _stylesList.Count > 0)
                        retVal = _stylesList.FirstOrDefault(t => t.StyleId == basedStyleId);
                    if (retVal != null)
                    {
                        StyleUtility tmpRetVal = GetBaseStyle(retVal);
                        return tmpRetVal ?? retVal;
                    }
                    return retVal;
                }
            }
            return retVal;
        }

        private static StyleUtilityOpenXML GetBaseStyleOpenXML(StyleUtilityOpenXML style)
        {
            // Same resolution as GetBaseStyle, run over the OpenXML list.
            StyleUtilityOpenXML retVal = null;
            if (!string.IsNullOrWhiteSpace(style.CustomStyle))
            {
                bool isCustomStyle;
                bool bTemp = Boolean.TryParse(style.CustomStyle, out isCustomStyle);
                {
                    if (!bTemp)
                    {
                        if (style.CustomStyle.Contains("1"))
                        {
                            isCustomStyle = true;
                            bTemp = true;
                        }
                        else
                        {
                            isCustomStyle = false;
                        }
                    }
                }
                if (bTemp)
                    if (isCustomStyle)
                    {
                        string basedStyleId = style.BasedOn;
                        if (_stylesListOpenXML != null && _stylesListOpenXML.Count > 0)
                            retVal = _stylesListOpenXML.FirstOrDefault(t => t.StyleId == basedStyleId);
                        if (retVal != null)
                        {
                            StyleUtilityOpenXML tmpRetVal = GetBaseStyleOpenXML(retVal);
                            return tmpRetVal ?? retVal;
                        }
                        return retVal;
                    }
            }
            return retVal;
        }

        /// <summary>
        /// This function creates a last-stop check for font color and background color
        /// because word does kot handle text box background colors correctly.
        /// Therefore, we can compare the color of the text with the background color.
        /// Do not use this function too frequently because it is slow!
        /// </summary>
        /// <param name="range"></param>
        public static void GetTextColorForRange(Range range, out string textColor, out string bgColor)
        {

            // Default colors.
            textColor = DefaultTextColor; // black
            bgColor = DefaultBgColor; // white
            // A null range, unreadable or empty text, or unreadable or empty XML returns black on
            // white, and nothing is cached.
            if (range == null) return;
            string text;
            try
            {
                text = range.Text;
            }
            catch
            {
                return;
            }
            if (string.IsNullOrEmpty(text)) return;
            int start = range.Start;
            int end = range.End;
            // The cache key holds offsets only. Example: a range 120..180 is cached under 120,180
            // until ClearColorCache.
            string key = start.ToString() + "," + end.ToString();
            string cachedText;
            string cachedBg;
            if (_colorCacheText.TryGetValue(key, out cachedText) && _colorCacheBg.TryGetValue(key, out cachedBg))
            {
                textColor = cachedText;
                bgColor = cachedBg;
                return;
            }
            string wordXml;
            try
            {
                wordXml = range.WordOpenXML;
            }
            catch
            {
                return;
            }
            if (string.IsNullOrEmpty(wordXml)) return;
            try
            {
                // ExtractColors consumes the reader from the first element. The outer loop stops
                // once both colors differ from the defaults. Otherwise it reads on, and any later
                // element calls ExtractColors again, which starts over.
                using (XmlReader reader = XmlReader.Create(new StringReader(wordXml), _xmlReaderSettings))
                {                    
                    bool foundTextColor = false, foundBgColor = false;
                    while (reader.Read())
                    {
                        if (reader.NodeType != XmlNodeType.Element) continue;
                        ExtractColors(reader, out textColor, out bgColor);
                        if (textColor != DefaultTextColor) foundTextColor = true;
                        if (bgColor != DefaultBgColor) foundBgColor = true;
                        if (foundTextColor && foundBgColor)
                        {
                            break;
                        }
                    }
                }
                // Highlight values are color names, so a background that isn't valid hex is mapped
                // through _colorMap, and unknown names become white. Example: darkBlue becomes
                // 00008B.
                if (!string.IsNullOrEmpty(bgColor) && !IsValidHexColor(bgColor))
                    bgColor = MapColorNameToHex(bgColor) ?? DefaultBgColor;
                _colorCacheText[key] = textColor;
                _colorCacheBg[key] = bgColor;
            }
            catch
            {
            }
        }

        public static void ClearColorCache()
        {
            // Empties both color caches; without this call they grow with every distinct range
            // measured.
            _colorCacheText.Clear();
            _colorCacheBg.Clear();
        }

        private static bool IsValidHexColor(string color)
        {
            int val;
            // Any text that parses as a hexadecimal int counts as valid, so auto fails and FF00
            // passes.
            return !string.IsNullOrEmpty(color) && int.TryParse(color, System.Globalization.NumberStyles.HexNumber, null, out val);
        }

        private static void ExtractColors(XmlReader reader, out string textColor, out string bgColor)
        {
            // Reads forward from the reader's position. In run properties the first color gives
            // the text color and the first highlight the background. In paragraph properties the
            // first color and shading fill are kept as fallbacks. Missing values fall back to
            // those, then to 000000 and FFFFFF. Example: no run highlight with paragraph shading
            // D9D9D9 gives background D9D9D9.
            textColor = null;
            bgColor = null;
            string colorFromPPr = null;
            string shdFromPPr = null;
            while (reader.Read())
            {
                if (reader.NodeType != XmlNodeType.Element) continue;
                string localName = reader.LocalName;
                if (localName == "rPr")
                {
                    using (XmlReader sub = reader.ReadSubtree())
                    {
                        while (sub.Read())
                        {
                            if (sub.NodeType != XmlNodeType.Element) continue;
                            string subName = sub.LocalName;
                            if (subName == "color" && textColor == null)
                            {
                                // Looks the attribute up by its prefixed name first, then by the
                                // bare name.
                                string val = sub.GetAttribute("w:val");
                                textColor = val ?? sub.GetAttribute("val");
                            }
                            else if (subName == "highlight" && bgColor == null)
                            {
                                string val = sub.GetAttribute("w:val");
                                bgColor = val ?? sub.GetAttribute("val");
                            }
                        }
                    }
                }
                else if (localName == "pPr")
                {
                    using (XmlReader sub = reader.ReadSubtree())
                    {
                        while (sub.Read())
                        {
                            if (sub.NodeType != XmlNodeType.Element) continue;
                            string subName = sub.LocalName;
                            if (subName == "color" && colorFromPPr == null)
                            {
                                string val = sub.GetAttribute("w:val");
                                colorFromPPr = val ?? sub.GetAttribute("val");
                            }
                            else if (subName == "shd" && shdFromPPr == null)
                            {
                                string val = sub.GetAttribute("w:fill");
                                shdFromPPr = val ?? sub.GetAttribute("fill");
                            }
                        }
                    }
                }
                // Stops as soon as both run-level values are known, leaving the reader inside the
                // document.
                if (textColor != null && bgColor != null) break;
            }
            textColor = textColor ?? colorFromPPr ?? "000000";
            bgColor = bgColor ?? shdFromPPr ?? "FFFFFF";
        }

        /// <summary>
        /// Defaults that GetTextColorForRange compares against to tell a found color apart. A real
        /// black text or white background looks the same as one not found.
        /// </summary>
        private static readonly string DefaultTextColor = "000000";
        private static readonly string DefaultBgColor = "FFFFFF";
        /// <summary>
        /// Both caches are filled together under the same key, and a hit needs both.
        /// </summary>
        private static readonly Dictionary<string, string> _colorCacheText = new Dictionary<string, string>();
        private static readonly Dictionary<string, string> _colorCacheBg = new Dictionary<string, string>();

        /// <summary>
        /// Highlight color names mapped to hex; the comparer ignores case, so DarkBlue and darkblue
        /// match.
        /// </summary>
        private static readonly Dictionary<string, string> _colorMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { "black", "000000" },
            { "white", "FFFFFF" },
            { "green", "00FF00" },
            { "blue", "0000FF" },
            { "red", "FF0000" },
            { "yellow", "FFFF00" },
            { "magenta", "FF00FF" },
            { "cyan", "00FFFF" },
            { "darkyellow", "8B8000" },
            { "darkred", "8B0000" },
            { "darkorange", "FF8C00" },
            { "darkblue", "00008B" },
            { "darkgray", "A9A9A9" },
            { "lightgray", "D3D3D3" },
            { "darkgreen", "006400" },
            { "darkmagenta", "8B008B" },
            { "darkcyan", "008B8B" },
        };


        public static string MapColorNameToHex(string colorName)
        {
            // Trims the name and looks it up. A null input or an unknown name returns null.
            if (colorName == null) return null;
            string hex = null;
            _colorMap.TryGetValue(colorName.Trim(), out hex);
            return hex;
        }

        /// <summary>
        /// Computes the horizontal position of the right edge of the first frame
        /// of the given text range.
        /// </summary>
        /// <param name="range"></param>
        /// <returns></returns>
        public static float getExtentOfFrame(Range range)
        {
            // Right edge of the range's first frame: its horizontal position plus its width.
            // Example: position 72 with width 200 gives 272. A range without frames gives -1.
            if (!(range != null && range.Frames != null) || range.Frames.Count < 1)
            {
                return -1;
            }
            Microsoft.Office.Interop.Word.Frame firstFrame = range.Frames[1];
            if (firstFrame == null) return -1;
            return (firstFrame.HorizontalPosition + firstFrame.Width);
        }

        /// <summary>
        /// Computes the horizontal position of the end of the current column,
		/// relative to the given text range. This works for multi-column
		/// documents.
        /// </summary>
        /// <param name="range"></param>
        /// <returns></returns>
        public static float getExtentOfContainingColumn(Range range)
        {
            // Right edge of the column that holds the range's position. With one column it is page
            // width minus right margin, for example 612 - 72 = 540. If PageSetup fails, the frame
            // extent is used instead.
            if (range == null) return -1;
            try
            {
                if (range.PageSetup.TextColumns == null || range.PageSetup.TextColumns.Count <= 1)
                {
                    return (range.PageSetup.PageWidth - range.PageSetup.RightMargin);
                }
            }
            catch
            {
                try
                {
                    return getExtentOfFrame(range);
                }
                catch
                {
                    return -1;
                }
            }
            // Example: left margin 72 and two 216pt columns with 36pt spacing. Position 100 stops
            // at 288; position 330 passes 288 and ends at 540. A position left of the margin
            // returns the margin itself.
            float __locationX = (float)(range.Information[WdInformation.wdHorizontalPositionRelativeToPage]);
            float endOfColumn = range.PageSetup.LeftMargin;
            PageSetup pageSetup;
            pageSetup = range.PageSetup;
            TextColumns textColumns = pageSetup.TextColumns;
            int numColumns = textColumns.Count;
            try
            {
                for (int i = 1; i <= numColumns; i++)
                {
                    if (__locationX < endOfColumn)
                    {
                        break;
                    }
                    // The spacing after the previous column is added before each column except the
                    // first.
                    if (i != 1)
                        endOfColumn += textColumns[i - 1].SpaceAfter;
                    endOfColumn += textColumns[i].Width;
                }
                return (endOfColumn);
            }
            finally
            {
                // Only the PageSetup wrapper read into pageSetup is released.
                ComCleanup.ReleaseComObject(pageSetup);
            }
        }

        /// <summary>
        /// This function returns the Word document properties for a given range
        /// </summary>
        /// <param name="prop"></param>
        /// <returns></returns>
        public static string GetDocumentProperty(WdBuiltInProperty prop)
        {
            try
            {
                // Reads a built-in property as text. A missing property, a null value, or any COM
                // error gives an empty string.
                Microsoft.Office.Core.DocumentProperty p_prop = ((Microsoft.Office.Core.DocumentProperties)WordConverter.WDoc.BuiltInDocumentProperties)[prop];
                if (p_prop != null && p_prop.Value != null)
                    return p_prop.Value.ToString();
            }
            catch { }
            return "";   // if not we revert to the default.
        }
        /// <summary>
        /// This function sets the Word document properties for a given range
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="propertyValue"></param>
        public static void SetDocumentProperty(WdBuiltInProperty prop, string value)
        {

            ((Microsoft.Office.Core.DocumentProperties)WordConverter.WDoc.BuiltInDocumentProperties)[prop].Value = value;
        }

        /// <summary>
        /// This function sets the Word document properties for a given range
        /// </summary>
        /// <param name="propertyName"></param>
        /// <param name="propertyValue"></param>
        public static void SetDocumentProperty(string propertyName, string propertyValue)
        {
            // Late-bound setter. Item and Value are reached through reflection on the COM object,
            // and the summary properties are refreshed afterwards. An unknown property name
            // throws.
            var builtInProps = WordConverter.WDoc.BuiltInDocumentProperties;
            Type documentPropertiesType = builtInProps.GetType();
            object titleProperty = documentPropertiesType.InvokeMember("Item",
                                                                        BindingFlags.GetProperty, null,
                                                                        builtInProps, new Object[] { propertyName });
            Type builtInPropertyType = titleProperty.GetType();
            builtInPropertyType.InvokeMember("Value", BindingFlags.SetProperty, null, titleProperty,
                                             new Object[] { propertyValue }); WordConverter.WDoc.UpdateSummaryProperties();
        }

        /// <summary>
        /// Compares the alt text for the warning pattern that is passed. This process can be time
        /// consuming, so it shuld be avoided when possible
        /// </summary>
        /// <param name="altText"></param>
        /// <param name="warningSettings"></param>
        /// <returns></returns>
        public static bool ValidateAltText(string altText, string warnForAltText)
        {
            
            // The setting is a list of regular expressions separated by ***, and the alt text
            // fails when any of them matches. Example: a setting of ^image$***IMG_\d+ rejects
            // IMG_0042. A null or empty setting accepts every alt text.
            if (warnForAltText != null && !warnForAltText.Equals(""))
            {
                string[] delimiter = { "***" };
                string[] warnForAltTextArray = warnForAltText.Split(delimiter, StringSplitOptions.RemoveEmptyEntries);
                foreach (string regEx in warnForAltTextArray)
                {
                    // Each piece is used as a pattern as it stands. An invalid pattern, or a null
                    // alt text, makes Regex.Match throw.
                    Match validateAltText = Regex.Match(altText, regEx);
                    if (validateAltText != null && validateAltText.Success)
                    {
                        return false;
                    }
                }
            }
            return true;
        }

    }
}
