using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Wordprocessing;
using Microsoft.Office.Interop.Word;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Policy;
using System.Text;
using Document = DocumentFormat.OpenXml.Wordprocessing.Document;
using OpenXmlElement = DocumentFormat.OpenXml.OpenXmlElement;
using Paragraph = DocumentFormat.OpenXml.Wordprocessing.Paragraph;
using Style = DocumentFormat.OpenXml.Wordprocessing.Style;

namespace GarsaNex.PAW.Converters.Word.OpenXMLProcessors
{

    public class StyleUtilityOpenXML
    {
        public class ParagraphsWithCharStyle
        {
            public string Id { get; set; }
            public WdStoryTypeOpenXML Story { get; set; }
            public int Start { get; set; }
            public int End { get; set; }
        }

        /// <summary>
        /// We use ConcurrentDictionary here (instead of Dictionary) so that this collection does not need to be locked for fear of
        /// "Collection was modified; enumeration may not be executed" exceptions. (which can happen when you  try to
        /// enumerate a standard dictionary on one thread and write to it on another thread).
        /// 
        /// Note: with a ConcurrentDictionary,  a write operation will not lock the enumeratoe, but simply return tht state of the bag before the
        /// write.
        /// 
        /// 
        /// ConcurrentDictionary is better in every way for highly concurrent scenarios plus it is fastier  from a performance point of view and safer
        /// so there is no real reason to use a standard Dictionary ever :-) 
        /// </summary>
        private static readonly ConcurrentDictionary<string, DocumentStylesOpenXML> _documentStyles =
            new ConcurrentDictionary<string, DocumentStylesOpenXML>();

        /// <summary>
        /// This is static state, replaced wholesale on each load, so only the last loaded
        /// document's styles are listed.
        /// </summary>
        private static List<StyleUtilityOpenXML> _styleUtilityOpens = new List<StyleUtilityOpenXML>();

        /// <summary>
        /// This is static and shared across documents until ResetDocumentData clears it.
        /// </summary>
        public static readonly Dictionary<string, ParagraphsWithCharStyle> ParagraphsWithCharStyles =
            new Dictionary<string, ParagraphsWithCharStyle>();

        public StyleUtilityOpenXML(string styleId, string type, string defaultStyle, string name, string basedOn,
            string customStyle, string linkedStyleName, string color)
        {
            StyleId = styleId;
            Type = type;
            DefaultStyle = defaultStyle;
            Name = name;
            // OriginalName keeps the name as read from the package, before the linked-style and
            // suffix adjustments change Name.
            OriginalName = name;
            BasedOn = basedOn;
            CustomStyle = customStyle;
            LinkedStyleName = linkedStyleName;
            Color = color;
        }

        public string StyleId { get; }
        public string Type { get; }
        public string DefaultStyle { get; }
        public string Name { get; set; }

        public string OriginalName { get; }

        public string BasedOn { get; }
        public string CustomStyle { get; }
        public string LinkedStyleName { get; }
        public string Color { get; }
        public StyleUtilityOpenXML BaseStyle { get; set; }

        ///<summary>
        /// Empties out the list of styles associated with the current document.
        /// This should be called when unloading the document.</summary> 
        public static void ResetDocumentData()
        {
            // Only per-document usage and the heading-paragraph map are cleared. The loaded style
            // list remains until the next load.
            _documentStyles.Clear();
            ParagraphsWithCharStyles.Clear();
        }

        /// <summary>
        /// Loads all styles defined in the document and records where they are used.
        /// </summary>
        /// <param name="docPath"></param>
        public static WordprocessingDocument LoadStyleInDocument(string docPath)
        {
            if (Uri.TryCreate(docPath, UriKind.Absolute, out Uri docUri) && !docUri.IsFile)
            {
                return LoadStyleInNonLocalDocument(docPath);
            }

            //OpenAsRead requires an exclusive lock on the file so we must
            //create a copy of it before opening it in this manner.
            var mem = new MemoryStream();
            // The share flags let the copy be taken while another process still has the file open
            // for writing or deletion.
            using (var fs = new FileStream(docPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                fs.CopyTo(mem);
            mem.Position = 0;

            // The package is opened read-only over the in-memory copy. The stream is never
            // disposed here, so it lives as long as the package.
            var doc = WordprocessingDocument.Open(mem, false);

            // Release the previously loaded package
            var previous = WordConverter.WDocXMl;
            // The previous package is disposed before the shared reference is replaced, and any
            // failure while disposing is swallowed so loading still completes.
            if (previous != null && previous != doc)
            {
                try
                {
                    previous.Dispose();
                }
                catch
                {
                }
            }
            WordConverter.WDocXMl = doc;

            var docStyles = new DocumentStylesOpenXML();

            // Load styles
            var style = GetDocumentStylesOpenXml(doc);
            _styleUtilityOpens = style;
            // The style cache must be loaded before ProcessBody, which resolves every paragraph
            // and run style through it.
            StyleCacheOpenXML.Load(style);

            // Attach styles to document ranges
            ProcessBody(doc, doc.MainDocumentPart.Document.Body, docStyles);

            // The cache is keyed by the path exactly as passed in. Later lookups use
            // WordConverter.WDoc.FullName, so the two strings must match.
            _documentStyles[docPath] = docStyles;

            return doc;
        }

        private static WordprocessingDocument LoadStyleInNonLocalDocument(string docFullName)
        {

            //OpenAsRead requires an exclusive lock on the file so we must
            //create a copy of it before opening it in this manner.
            // Create a side copy
            var localPath = OpenXmlLocalCopy.CreateLocalCopy(WordConverter.WDoc);
            // A null or empty path means no copy exists, so loading stops with an IOException.
            if (string.IsNullOrEmpty(localPath))
                throw new IOException($"OpenXML: could not create a local copy of '{docFullName}'.");

            var mem = new MemoryStream();
            try
            {
                using (var fs = new FileStream(localPath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
                    fs.CopyTo(mem);
            }
            finally
            {
                // The local copy is deleted even when copying it into memory throws.
                OpenXmlLocalCopy.TryDelete(localPath);
            }
            mem.Position = 0;

            var doc = WordprocessingDocument.Open(mem, false);

            // Release the previously loaded package
            var previous = WordConverter.WDocXMl;
            if (previous != null && previous != doc)
            {
                try
                {
                    previous.Dispose();
                }
                catch
                {
                }
            }
            WordConverter.WDocXMl = doc;

            var docStyles = new DocumentStylesOpenXML();

            // Load styles
            var style = GetDocumentStylesOpenXml(doc);
            _styleUtilityOpens = style;
            StyleCacheOpenXML.Load(style);

            // Attach styles to document ranges
            ProcessBody(doc, doc.MainDocumentPart.Document.Body, docStyles);

            // Here the key is the document name passed in, not the temporary local path.
            _documentStyles[docFullName] = docStyles;

            return doc;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <returns>returns the list of all styles defined in the document (or an empty list if no styles are defined)</returns>
        public static List<StyleUtilityOpenXML> GetStyleUtilityOpenXMLs()
        {
            // With HideUnUsedStyle set, only styles whose usage list is non-empty for the active
            // document are listed. A null style list stays null.
            return WordConverter.HideUnUsedStyle
                ? _styleUtilityOpens?.Where(p => { return GetStyleUsage(p, WordConverter.WDoc.FullName)?.Count > 0; })
                    .ToList()
                : _styleUtilityOpens;
        }

        public static List<StyleUtilityOpenXML> GetDocumentStylesOpenXml(WordprocessingDocument doc)
        {
            var styles = new List<StyleUtilityOpenXML>();
            var styleDefPart = doc.MainDocumentPart?.StyleDefinitionsPart;

            // A document without a styles part yields an empty list, never null.
            if (styleDefPart?.Styles == null)
                return styles;
            else
            {
                foreach (DocumentFormat.OpenXml.Wordprocessing.Style style in styleDefPart.Styles.Elements<Style>())
                {
                    string styleId = style.StyleId?.Value;
                    // Enum-valued attributes are turned into strings. Absent attributes stay null.
                    string type = style.Type?.Value.ToString();
                    string defaultStyle = style.Default?.Value.ToString();
                    string name = style.StyleName?.Val?.Value;
                    string basedOn = style.BasedOn?.Val?.Value;
                    string customStyle = style.CustomStyle?.Value.ToString();
                    string linkedStyleName = style.LinkedStyle?.Val?.Value;
                    string color = style.StyleRunProperties?.Color?.Val?.Value;

                    var styleUtilityOpenXml = new StyleUtilityOpenXML(styleId, type, defaultStyle, name, basedOn,
                        customStyle, linkedStyleName, color);
                    styles.Add(styleUtilityOpenXml);
                }

                #region "The below fixes an issue that WOr COM automation has. When the paragraph style is linked to char style, COM Automation
                //doesn't give the Char style name and in other cases where para and char style differes by a 'Char' suffixed like 'Emphasis. 
                //So If u have a char style named 'Emphasiss', COM automation will name it as 'Emphasis'. This would complicate our case as we are 
                // defining range start and end points for the char style (char style is always applied to a selection not on entire para style even if u set
                //it from character style pane, so we'll have to come up with a unique ID for it). 

                //This approach of workaround has got a drawback: If there is already an existing char style named 'Emphasis' and you have another para style 
                //that is linked to this char style. COM automation right now would give 'Emphasis1' for character style and 'Emphasis' for para style,
                //but with this workaround, you'll have 2 char styles with same name (one for para style 'Emphasis' and other for char style 'Emphasis') - 
                //This would pose complications for the ID that we are storing during textwatchmode and then applying the updates

                //Another approach to tackle this is to store the name for all styles with a suffix (may be 'PAW' - paw styles) so that 
                //para styles would then be distinguished from char styles without causing conflict
                //As of now, decided to deal with this workaround leaving this drawback behind of existing char style having same name as default (which is comparitively a rare scenario)
                #endregion

                foreach (var item in styles)
                {
                    if (!string.IsNullOrWhiteSpace(item.LinkedStyleName))
                    {
                        //getting this style's name
                        var linkedStyle =
                            styles.FirstOrDefault(s => string.Equals(s.StyleId, item.LinkedStyleName, StringComparison.OrdinalIgnoreCase));
                        if (linkedStyle != null && !string.IsNullOrWhiteSpace(linkedStyle.Name))
                        {
                            item.Name = linkedStyle.Name;
                        }
                    }

                    if (!string.IsNullOrWhiteSpace(item.Name))
                    {
                        // Replace removes every occurrence of " Char", not only the trailing one.
                        // "Heading 1 Char" becomes "Heading 1".
                        if (item.Name.EndsWith(" Char", StringComparison.OrdinalIgnoreCase))
                            item.Name = item.Name.Replace(" Char", "");
                        else if (item.Name.EndsWith(" Zchn", StringComparison.OrdinalIgnoreCase))
                            item.Name = item.Name.Replace(" Zchn", "");
                    }
                }

                foreach (var style in styles)
                {
                    // Base styles are resolved only after all names are final, so each BaseStyle
                    // carries adjusted names.
                    style.BaseStyle = GetBaseStyleOpenXml(style,styles);
                }
                return styles;
            }
        }

        static StyleUtilityOpenXML GetBaseStyleOpenXml(StyleUtilityOpenXML style, List <StyleUtilityOpenXML> styles)
        {
            if (style == null || string.IsNullOrWhiteSpace(style.BasedOn))
                return null;

            // Ids compare case-insensitively. The first match wins when ids repeat.
            var baseStyle = styles.FirstOrDefault(s => string.Equals(s.StyleId, style.BasedOn, StringComparison.OrdinalIgnoreCase));
            // The identity check stops a style whose BasedOn names itself from recursing.
            if (baseStyle != null && baseStyle != style) 
            {
                baseStyle.BaseStyle = GetBaseStyleOpenXml(baseStyle,styles);
            }
            return baseStyle;
        }

        private static void ProcessBody(WordprocessingDocument doc, Body body, DocumentStylesOpenXML docStyles)
        {
            // Initialize counters and pointers
            int sectionIndex = 0;
            int paragraphIndex = 0;
            int documentCharPosition = 0;

            foreach (var para in body.Elements<Paragraph>())
            {
                // Only body paragraphs are walked here, so this flag is always false.
                bool isHeaderFooter = false;

                int startOfParagraph = documentCharPosition;

                // Process paragraph style
                AddParagraphStyle(doc, docStyles, para, sectionIndex, paragraphIndex, ref documentCharPosition, isHeaderFooter);
                documentCharPosition = startOfParagraph;

                // Process run styles
                AddRunStyles(doc, docStyles, para, sectionIndex, paragraphIndex, ref documentCharPosition, isHeaderFooter);

                // Increment section index if section properties exist to match legacy logic
                if (para.ParagraphProperties?.SectionProperties != null)
                {
                    sectionIndex++;
                }

                // Positions count only InnerText characters, with nothing added between
                // paragraphs, and this line resets the counter from the paragraph's start whatever
                // the helpers did with it. For "Hello" then "World", the ranges are 0–5 and 5–10.
                documentCharPosition = startOfParagraph + para.InnerText.Length;
                paragraphIndex++;
            }
        }

        private static void AddParagraphStyle(WordprocessingDocument doc, DocumentStylesOpenXML docStyles, Paragraph para, int sectionIndex, int paragraphIndex, ref int documentCharPosition, bool isHeaderFooter)
        {
            var paraStyleId = para.ParagraphProperties?.ParagraphStyleId?.Val;
            // A paragraph without a resolvable style is recorded under the cached "Normal" style.
            // If that is missing too, the paragraph records nothing.
            var paraStyle = StyleCacheOpenXML.Find(paraStyleId) ?? StyleCacheOpenXML.Find("Normal");

            if (paraStyle == null)
                return;

            // Paragraph usages are keyed by StyleId, and the first paragraph using a style creates
            // its usage entry.
            if (!docStyles.Styles.TryGetValue(paraStyle.StyleId, out StyleUsageOpenXML paraStyleUsage))
            {
                paraStyleUsage = new StyleUsageOpenXML { Style = paraStyle };
                docStyles.Styles[paraStyle.StyleId] = paraStyleUsage;
            }

            int paraStart = documentCharPosition;
            int paraTextLength = para.InnerText.Length;
            int paraEnd = paraStart + paraTextLength;
            documentCharPosition = paraEnd;

            WdStoryTypeOpenXML storyType = OpenXMLStoryTypeHelper.GetStoryType(para, doc);
            // The paragraph text is read with its own fresh stack, so field state from this walk
            // never reaches the run walk below.
            string cachedParaText = GetVisibleText(para, new Stack<bool>(), true);
            // Tabs are kept in the text passed to the search info but dropped from the stored
            // range text. The Replace is skipped when there is no tab.
            string cachedParaTextWithoutTabs = cachedParaText.IndexOf('\t') < 0 ? cachedParaText : cachedParaText.Replace("\t", "");

            var range = new RangeInfoOpenXML(sectionIndex, paragraphIndex, -1, 0, cachedParaTextWithoutTabs, paraStart, paraEnd, isHeaderFooter, storyType);
            // The current count is the index the new range gets once it is added below.
            range.SetStyleSearchInfo(paraStyle.Name, cachedParaText, paraStyleUsage.StyleRangeList, paraStyleUsage.StyleRangeList.Count);
            paraStyleUsage.StyleRangeList.Add(range);
        }

        private static void AddRunStyles(WordprocessingDocument doc, DocumentStylesOpenXML docStyles, Paragraph para, int sectionIndex, int paragraphIndex, ref int documentCharPosition, bool isHeaderFooter)
        {
            int runIndex = 0;
            // Run positions start at the paragraph's start. Every run advances runCharStart,
            // and runIndex counts every run, including unstyled ones.
            int runCharStart = documentCharPosition;
            bool hasHeaderStyle = false;

            WdStoryTypeOpenXML storyType = OpenXMLStoryTypeHelper.GetStoryType(para, doc);

            // Stack to track field state: true = hiding (instruction), false = visible (result)
            Stack<bool> fieldState = new Stack<bool>();

            foreach (var run in para.Elements<Run>())
            {
                var runTextWithTabs = GetVisibleText(run, fieldState);
                var runStyleId = run.RunProperties?.RunStyle?.Val;
                var runStyle = StyleCacheOpenXML.Find(runStyleId);

                if (runStyle == null)
                {
                    runCharStart += run.InnerText.Length;
                    runIndex++;
                    continue;
                }

                try
                {
                    // A run counts as heading-styled when its style's name, or its direct base
                    // style's name, contains "Heading" in any case.
                    bool isParentTypeHeader =
                        runStyle.Name?.IndexOf("Heading", StringComparison.OrdinalIgnoreCase) >= 0 ||
                        runStyle.BaseStyle?.Name?.IndexOf("Heading", StringComparison.OrdinalIgnoreCase) >= 0;

                    // Retrieve or create StyleUsage
                    if (!docStyles.Styles.TryGetValue(runStyle.StyleId, out StyleUsageOpenXML runStyleUsage))
                    {
                        runStyleUsage = new StyleUsageOpenXML { Style = runStyle };
                        docStyles.Styles[runStyle.StyleId] = runStyleUsage;
                    }

                    if (isParentTypeHeader) hasHeaderStyle = true;

                    int runStart = runCharStart;
                    int runTextLength = run.InnerText.Length;
                    int runEnd = runStart + runTextLength;
                    runCharStart += runTextLength;

                    runStyleUsage.StyleRangeList.Add(new RangeInfoOpenXML(sectionIndex, paragraphIndex, runIndex, 0, runTextWithTabs, runStart, runEnd, isHeaderFooter, storyType));

                    runIndex++;
                }
                catch (Exception) { }
            }

            if (hasHeaderStyle)
            {
                var paragraphWithCharStyle = new ParagraphsWithCharStyle
                {
                    Id = para.GetID(),
                    Story = storyType
                };

                // Entries are keyed by paragraph ID, so a repeated ID overwrites the earlier
                // entry.
                ParagraphsWithCharStyles[para.GetID()] = paragraphWithCharStyle;
            }
        }

        /// <summary>
        /// Text inside a field is hidden while any level of the stack is true. So an inner field's
        /// result stays hidden when it sits inside an outer field's instruction. Separate or End
        /// markers with nothing open are ignored.
        /// </summary>
        private static string GetVisibleText(OpenXmlElement element, Stack<bool> fieldState, bool includeTabs = false)
        {
            if (element == null) return string.Empty;

            StringBuilder text = new StringBuilder();
            foreach (var child in element.Descendants())
            {
                // Handle Field Characters (Begin, End, Separate)
                if (child is FieldChar fieldChar)
                {
                    if (fieldChar.FieldCharType == null)
                    {
                        continue;
                    }
                    var val = fieldChar.FieldCharType.Value;
                    if (val == FieldCharValues.Begin)
                    {
                        // Start of a new field, hide the instruction part
                        fieldState.Push(true);
                    }
                    else if (val == FieldCharValues.Separate)
                    {
                        // Separator found, the result is visible until End
                        if (fieldState.Count > 0)
                        {
                            // Separate turns the innermost open field from instruction to result.
                            fieldState.Pop();
                            fieldState.Push(false);
                        }
                    }
                    else if (val == FieldCharValues.End)
                    {
                        // End of field
                        if (fieldState.Count > 0)
                        {
                            fieldState.Pop();
                        }
                    }
                }
                // Handle Field Instructions (e.g. PAGE, AUTHOR) which are not text characters
                else if (child is FieldCode || child is DeletedFieldCode)
                {
                    continue;
                }
                else if (includeTabs && child is TabChar)
                {
                    bool skip = false;
                    // The stack is enumerated rather than peeked, so any enclosing instruction
                    // hides the tab.
                    foreach (bool hidden in fieldState)
                    {
                        if (hidden) { skip = true; break; }
                    }

                    if (!skip)
                    {
                        text.Append('\t');
                    }
                }
                // Handle generic text
                else if (child is OpenXmlLeafTextElement leaf)
                {
                    bool hidden = false;
                    foreach (bool state in fieldState)
                    {
                        if (state) { hidden = true; break; }
                    }

                    if (!hidden)
                    {
                        text.Append(leaf.Text);
                    }
                }
            }
            return text.ToString();
        }

        public static List<RangeInfoOpenXML> GetStyleUsage(StyleUtilityOpenXML style, string docName)
        {
            try
            {
                // A null style or StyleId throws and is caught below, returning null.
                var styleId = style.StyleId;
                var checkCharStyle = styleId.Replace(" Char", "");
                return GetStyleUsageInternal(checkCharStyle, docName);
            }
            catch (Exception)
            {
                return null;
            }
        }

        private static List<RangeInfoOpenXML> GetStyleUsageInternal(string styleKey, string docPath)
        {
            try
            {
                if (Uri.TryCreate(docPath, UriKind.Absolute, out Uri docUri) && !docUri.IsFile)
                {
                    // should never get here
                }

                // An empty path already fails in the Uri constructor above, which also yields null
                // through the catch.
                if (string.IsNullOrWhiteSpace(docPath) || string.IsNullOrWhiteSpace(styleKey))
                    return null;

                // Try to retrieve document style cache
                if (!_documentStyles.TryGetValue(docPath, out var docStyles))
                {
                    return new List<RangeInfoOpenXML>();
                }

                if (docStyles?.Styles == null)
                {
                    return new List<RangeInfoOpenXML>();
                }

                // Try to retrieve style usage info
                if (docStyles.Styles.TryGetValue(styleKey, out var styleUsage))
                {
                    // When HideUsedStyleForEmptySpaces is set, ranges are returned only if at
                    // least one range has non-empty text. Otherwise they are always returned.
                    if (!WordConverter.HideUsedStyleForEmptySpaces ||
                        styleUsage.StyleRangeList.Any(p => p.CachedText.Length > 0))
                    {
                        return styleUsage.StyleRangeList;
                    }
                }

                return new List<RangeInfoOpenXML>();
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
