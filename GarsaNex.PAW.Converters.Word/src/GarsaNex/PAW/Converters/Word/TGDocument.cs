/*
 * Builds the tagging XML for a Word document by walking Word's COM object model. The constructor
 * resets the shared ID, index and style state and wraps the target XML. Tag then writes the PAW
 * root with Structure, HyperLinks, Bookmarks, Data, MetaData and PageLabels nodes, and turns
 * internal cross-reference fields into hyperlinks. Next it collects and tags tables, then lists
 * found in page rectangles, tables of contents and figures, pages and bookmarks, before sorting
 * and saving the XML. Progress advances per table, list and page, and abort checks between units
 * make Tag return false early. COM wrappers are released as it goes, and a 32-bit process is also
 * garbage-collected at fixed intervals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml;
using GarsaNex.PAW.Common;
using GarsaNex.PAW.Exceptions;
using Microsoft.Office.Interop.Word;
using log4net;
using System.Runtime.InteropServices;

namespace GarsaNex.PAW.Converters.Word
{
    internal partial class TGDocument : Taggable, ITagGenerator
    {
        /// <summary>
        /// Interval for calling UndoClear in the page-list, table-of-contents, table-of-figures and
        /// page-tagging loops, so items 5, 10, 15 and so on each empty Word's undo stack before
        /// they are processed.
        /// </summary>
        private const int NumberOfEntitiesToClearUndo = 5;
        private Document _document;
        /// <summary>
        /// A value of -1 means not yet computed; the PageCount getter fills it on first read and
        /// returns the cached value afterwards.
        /// </summary>
        private int _pageCount = -1;
        /// <summary>
        /// Starts at 1 and is replaced by each tagged page's PrintOrder, so the last page's value
        /// is what the property reports.
        /// </summary>
        private int _printOrder = 1;
        /// <summary>
        /// One-based number of the page currently in the final tagging loop; it stays 0 until that
        /// loop starts.
        /// </summary>
        private int _currentPageNo = 0;
        /// <summary>
        /// Keys are built by LoadNestedTable from the story hash plus the table's start and end
        /// positions. A non-null entry means the table is already in the list, so a table reached
        /// twice is collected once.
        /// </summary>
        private Hashtable LoadedTables = new Hashtable();
        // Progress Support
        ProgressDialog _progressDialog = null;
        string _progressMsg;
        private int _minProgress = 0;
        private int _maxProgress = 100;
        // Periodic memory release during page tagging. PAW's per-page
        // Range/Rectangle objects form COM RCWs that the runtime cannot release
        // while a page is still referenced, so on a very large document they
        // accumulate until Word's process runs out of memory (worst on 32-bit
        // Office, whose address space is only 2-4 GB). Releasing them
        // periodically lets memory grow and shrink as pages advance.
        private const int PeriodicGcPageInterval = 25;
        /// <summary>
        /// In the table-collection loop every fifth table clears the undo stack. In the
        /// table-tagging loop every fifth table triggers ReleaseTaggingGarbage, but only when
        /// IsPeriodicGcEnabled is true.
        /// </summary>
        private const int PeriodicGcTableInterval = 5;
        private static bool IsPeriodicGcEnabled
        {
            get { return !Environment.Is64BitProcess; }   // only 32-bit Office needs relief
        }

        // Record in the event log that tagging is memory-constrained and which mode is in effect.
        // Best effort, once per document - never throws into the tagging path.
        private static void LogLowMemoryMode(string docName, int pageCount)
        {
            try
            {
                // Stays 0 if the process query fails, so the entry is still written, reporting 0
                // MB.
                long privateMb = 0;
                try
                {
                    // Bytes are converted with integer division, so 1,610,612,736 bytes becomes
                    // 1536 MB and any remainder is dropped.
                    using (Process p = Process.GetCurrentProcess())
                        privateMb = p.PrivateMemorySize64 / (1024 * 1024);
                }
                catch { }
                string info =
                    "32-bit Office detected: memory release during tagging is enabled" +
                    " (every " + PeriodicGcPageInterval + " pages).\n" +
                    "Document: " + docName + "\n" +
                    "Pages: " + pageCount + "\n" +
                    "Word private memory before page tagging: " + privateMb + " MB\n" +
                    "Very large documents can run out of memory in 32-bit Office; " +
                    "64-bit Office is recommended for them.";
                // The entry goes to the local machine's Application log, using
                // ErrorLogger.ApplicationName as its source.
                using (EventLog el = new EventLog("Application", Environment.MachineName, ErrorLogger.ApplicationName))
                {
                    el.WriteEntry(info, EventLogEntryType.Information);
                }
            }
            catch { }
        }

        /// <summary>
        /// Asks for a one-time large object heap compaction, collects, waits for finalizers so that
        /// runtime wrappers freed by the collection can drop their COM references, then collects
        /// again to reclaim what those finalizers released. An OutOfMemoryException is swallowed
        /// and any other exception is logged, so the method never throws.
        /// </summary>
        private static void ReleaseTaggingGarbage()
        {
            try
            {
                // CompactOnce reverts to the default after the next blocking full collection, so
                // only the first GC.Collect below compacts the large object heap.
                System.Runtime.GCSettings.LargeObjectHeapCompactionMode =
                    System.Runtime.GCLargeObjectHeapCompactionMode.CompactOnce;
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }
            catch (OutOfMemoryException) { /* address space still leased by Word */ }
            catch (Exception ex) { ErrorLogger.LogException(ex); }
        }

        /// <summary>
        /// Exposes the Word document passed to the constructor, which child taggers reach through
        /// this base-class property.
        /// </summary>
        public override Microsoft.Office.Interop.Word.Document Document
        {
            get { return _document; }
        }

        /// <summary>
        /// The document is the root of the Taggable tree, which is why the constructor passes null
        /// to the base class.
        /// </summary>
        public override Taggable Parent
        {
            get { return null; } // returns the parent of the class
        }

        public override ProgressDialog ProgressDialog
        {
            get { return _progressDialog; }
            set { _progressDialog = value; }
        }

        public override int PageCount
        {
            get
            {
                // The first read takes the page count from the first pane of the shared Word
                // window; later reads return that cached number even if the layout has changed
                // since.
                if (_pageCount == -1)
                    _pageCount = WordConverter.WWin.Panes[1].Pages.Count;
                return _pageCount;
            }
        }

        /// <summary>
        /// Unlike PageCount, this asks Word's statistics engine on every read and caches nothing;
        /// it returns -1 when no document is held.
        /// </summary>
        public int PageCount2
        {
            get
            {
                if (_document != null)
                {
                    object missing = Type.Missing;
                    Microsoft.Office.Interop.Word.WdStatistic index = Microsoft.Office.Interop.Word.WdStatistic.wdStatisticPages;
                    return ((_Document)_document).ComputeStatistics(index, ref missing);
                }
                else return -1;
            }
        }

        /// <summary>
        /// Reflects the PrintOrder of the last page Tag processed, or 1 before any page is tagged.
        /// </summary>
        public override int PrintOrder
        {
            get { return _printOrder; }
        }

        public override int CurrentPageNo
        {
            get { return _currentPageNo; }
        }

        #region Hash
        /// <summary>
        /// When DocHashValue is non-null, Tag writes a Hash element carrying both values as its doc
        /// and cp attributes.
        /// </summary>
        public string DocHashValue { get; set; }
        public string CpHashValue { get; set; }
        #endregion

        // to pass warnings to the main form
        private event MessageListener ProgressMessageIntercepted;
        private event MessageListener FeedbackMessageIntercepted ;

        public delegate void MessageListener(object sender, System.EventArgs e);

        /// <summary>
        /// Each call adds another subscription, so adding the same listener twice makes it run
        /// twice when the event is raised.
        /// </summary>
        public void AddProgressMessageListener(MessageListener listener)
        {
            this.ProgressMessageIntercepted += listener;
        }

        public void AddFeedbackMessageListener(MessageListener listener)
        {
            this.FeedbackMessageIntercepted += listener;
        }

        /// <summary>
        /// Both overloads do nothing; Tag advances progress by calling ProgressDialog.StepTo
        /// itself.
        /// </summary>
        public override void ReportProgress(string message, int min, int max, int pos)
        {
        }

        public override void ReportProgress(int pos)
        {
        }

        /// <summary>
        /// Used by Tag to log an exception before rethrowing it.
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(TGDocument));

        /// <summary>
        /// Passing null to the base makes this the parentless root. The ID counter, indexes and
        /// paragraph style caches are reset before any tagging, so this document starts from fresh
        /// values. The XmlDocManager built here from taggingXmlDoc is the one Tag fills and saves.
        /// </summary>
        public TGDocument(Document doc, string taggingXmlDoc, XmlDocManager xVer) : base(null)
        {
            _document = doc;
            ResetId();
            InvalidateAllIndexes();
            TGParagraph.InvalidateStyleCaches();
            _tagsDoc = new XmlDocManager(taggingXmlDoc);
            _verificationDoc = xVer;
        }

        /// <summary>
        /// Adds a table and, depth-first, every table nested in its cells to the list. Nested
        /// tables inherit the outer table's rectangle and page number. An example key is a story
        /// hash followed by "-120,480" for a table range from 120 to 480.
        /// </summary>
        private void LoadNestedTable(Table table, ref List<stTableInfo> list, Microsoft.Office.Interop.Word.Rectangle rect, int pageNo)
        {
            Range tblRng = table.Range;
            string k = MSWordUtility.BuildStoryHashID(pageNo ,rect, tblRng) + "-" + tblRng.Start.ToString() + "," + tblRng.End.ToString();
            if (LoadedTables[k] == null)
            {
                LoadedTables[k] = 1;
                list.Add(new stTableInfo(rect, table, pageNo));
                    // Each cell's Tables holds only the tables directly inside it; the recursive
                    // call reaches deeper levels.
                    foreach (Cell cell in tblRng.Cells)
                    {
                        foreach (Table nestedTable in cell.Tables)
                        {
                            LoadNestedTable(nestedTable, ref list, rect, pageNo);
                        }
                    }
            }
        }
        /// <summary>
        /// Loding the document And Forcing them to Repaint
        /// to make the ActiveWindow Document Accessable.
        /// Because the pane.Pages is Accessable only when the window is accessable.
        /// Following the Repaint of Document we can retrieve the Pages;
        /// </summary>
        private void LoadAndForceDocumentRepaint()
        {
            // Any failure here is swallowed, so Tag continues even if the save or the page access
            // fails.
            try
            {
                // The value is never used; reading the first page only forces Word to lay the
                // document out so its pane pages become available.
                Microsoft.Office.Interop.Word.Page forceRepaint = WordConverter.WWin.Panes[1].Pages[1];
                // The undo history is cleared and the document saved to disk before any tagging
                // work starts.
                this.Document.UndoClear();
                this.Document.Save();
                // Collecting twice around the finalizer wait lets objects freed by finalizers,
                // including COM wrappers, be reclaimed in the second pass.
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }
            catch
            {
            }
        }


        /// <summary>
        /// Returns true after the XML is sorted and saved. It returns false when the user aborts or
        /// when a table, list, page or the save reports failure. Any exception is logged and
        /// rethrown, and the finally block runs on every exit path.
        /// </summary>
        public bool Tag()
        {
            bool ret = false;
            Pane pane = null;
            Microsoft.Office.Interop.Word.Pages pages = null;


            try
            {
                // This must run before any pane pages are read, because the pages are reachable
                // only after the repaint.
                LoadAndForceDocumentRepaint();

                // Reset Style To PDF Map Used
                Styles2PDFMapper.ResetStyleMapUsage();

                XmlDeclaration xmldecl;
                // When the XML document is empty its DocumentElement is null, so InsertBefore
                // appends the declaration and the PAW root is appended after it.
                xmldecl = _tagsDoc.CreateXmlDeclaration("1.0", "utf-8", null);
                _rootNode = _tagsDoc.CreateElement("PAW");
                _tagsDoc.InsertBefore(xmldecl, _tagsDoc.DocumentElement);
                _tagsDoc.AppendChild(_rootNode);

                XmlNode structNode =_tagsDoc.CreateNode(XmlNodeType.Element, "Structure", "");
                _rootNode.AppendChild(structNode); 

                // Document
                _rootStructsNode = _tagsDoc.CreateNode(XmlNodeType.Element, "Document", "");
                // The Document structure node carries this root tagger's own UniqueId.
                _rootStructsNode.SetXMLAttributeValue(enMetaTags.UniqueId, UniqueId);
                structNode.AppendChild(_rootStructsNode);

                // Hyperlink
                _rootHyperlinksNode = _tagsDoc.CreateNode(XmlNodeType.Element, "HyperLinks", "");
                _rootNode.AppendChild(_rootHyperlinksNode);
                 
                // Bookmarks
                _rootBookmarksNode = _tagsDoc.CreateNode(XmlNodeType.Element, "Bookmarks", "");
                _rootNode.AppendChild(_rootBookmarksNode);

                _rootDataNode = _tagsDoc.CreateNode(XmlNodeType.Element, "Data", "");
                // The Data node is always marked IsDebug="yes".
                _rootDataNode.SetXMLAttributeValue(enMetaTags.IsDebug, "yes");
                _rootNode.AppendChild(_rootDataNode);

                // Pre-scan document hyperlinks to avoid duplicating cross-reference hyperlinks
                HashSet<string> existingLinkTargets = new HashSet<string>();
                // Collects the SubAddress of every existing hyperlink. Errors on a single
                // hyperlink skip only that entry.
                Microsoft.Office.Interop.Word.Hyperlinks existingHyperlinks = Document.Hyperlinks;
                foreach (Microsoft.Office.Interop.Word.Hyperlink h in existingHyperlinks)
                {
                    try
                    {
                        if (!string.IsNullOrWhiteSpace(h.SubAddress)) existingLinkTargets.Add(h.SubAddress);
                    }
                    catch { }
                }

                // Convert internal REF fields (cross-references) into Hyperlinks with SubAddress pointing to bookmark
                char[] sep = new char[]{' '};
                // The field collection is enumerated while hyperlinks are added to the document
                // inside the loop below.
                Microsoft.Office.Interop.Word.Fields refFields = Document.Fields;
                Microsoft.Office.Interop.Word.Footnotes docFootnotes = Document.Footnotes;
                // Read once before the loop; it bounds the footnote index used to pick a screen
                // tip.
                int footnoteCount = docFootnotes.Count;
                foreach (Microsoft.Office.Interop.Word.Field fld in refFields)
                {
                    // Clamp footnote-number cross-references before reading the field code or result,
                    // so a deleted/out-of-range footnote target never throws and is not re-linked.
                    try { MSWordUtility.ClampRefFields(fld); } catch { }

                    object footNoteRefText = Type.Missing;
                    // A field code such as " REF _Name \h " splits into "REF", "_Name" and "\h".
                    // Only a second token beginning with an underscore is treated as a bookmark
                    // target.
                    string fieldCodeText = fld.Code.Text;
                    string[] fieldArgs = !string.IsNullOrWhiteSpace(fieldCodeText) ? fieldCodeText.Split(sep, StringSplitOptions.RemoveEmptyEntries) : new string[0];
                    if (fieldArgs.Length >= 2 && fieldArgs[1].StartsWith("_"))
                    {
                        object bookmarkObj = fieldArgs[1];
                        string resultText = fld.Result.Text;
                        // A numeric result within 1 to footnoteCount selects that footnote's text
                        // as the hyperlink screen tip. With 5 footnotes, a result of "3" uses
                        // footnote 3, while "7", "0" or non-numeric text leave the screen tip
                        // missing.
                        if (int.TryParse(resultText, out var iFtNoteIndex))
                        {
                            if (iFtNoteIndex > 0 && footnoteCount > 0 && iFtNoteIndex <= footnoteCount)
                            {
                                footNoteRefText = docFootnotes[iFtNoteIndex].Range.Text;
                            }
                        }
                        // Read so the duplicate rule below can tell PAGEREF and HYPERLINK fields
                        // apart from other field types.
                        Microsoft.Office.Interop.Word.WdFieldType fieldType = fld.Type;
                        string bookmarkString = bookmarkObj.ToString();
                        // A link is skipped if its target is already linked and the field is a
                        // PAGEREF or HYPERLINK field, or if the target name is blank or lies
                        // inside the field's own result. A REF field to an already linked target
                        // is still linked.
                        if (!(existingLinkTargets.Contains(bookmarkString) &&
                            (fieldType == Microsoft.Office.Interop.Word.WdFieldType.wdFieldPageRef ||
                            fieldType == Microsoft.Office.Interop.Word.WdFieldType.wdFieldHyperlink)) &&
                            !(string.IsNullOrWhiteSpace(bookmarkString) || CrossRefTargetInsideOwnResult(Document, bookmarkString, fld.Result)))
                        {
                            // Recording the target first means a later PAGEREF or HYPERLINK field
                            // pointing to the same bookmark is not linked again.
                            existingLinkTargets.Add(bookmarkString);
                            // The field's result becomes the hyperlink anchor, with the bookmark
                            // as SubAddress, the footnote text as ScreenTip and empty display
                            // text.
                            existingHyperlinks.Add(fld.Result, null, ref bookmarkObj, footNoteRefText, string.Empty, Type.Missing);
                        }
                    }
                }

                // Both helpers append their nodes to the PAW root created above, and in the code
                // shown they always return true.
                if (!AddDocumentProperties()) return false;
                if (!AddDocumentPageLabels()) return false;
                
                List<stTableInfo> TableList = new List<stTableInfo>();
                // Held in locals so the finally block can release the pane and pages wrappers on
                // every exit.
                pane = WordConverter.WWin.Panes[1];
                pages = pane.Pages;
                //Forcing Reset
                int pageCnt = pages.Count;
                int TableCount = 0;

                // Static table state left by a previous document is cleared before any table is
                // collected.
                TableUtility.ResetDocumentData();
                TableUtility.ResetdocumentTables();

                // Tables and revision settings are taken from Word's active document, while other
                // steps read the document held by this object.
                Document actDoc = WordConverter.WordApp.ActiveDocument;

                // First collect all top-level tables
                Microsoft.Office.Interop.Word.Tables docTables = actDoc.Tables;
                int tableCount = docTables.Count;
                // Holds "start,end" position keys with ordinal comparison, so a top-level table
                // range is collected once.
                HashSet<string> processedTableRanges = new HashSet<string>(StringComparer.Ordinal);
                int tableGcCounter = 0;

                // Performance: turn off per-operation work that rendering the document (and repeatedly
                // sizing its tables) forces, for the whole time the document is under analysis. These only
                // feed screen display / auto body-text recognition, none of which is needed while tagging,
                // so this makes every GetTextRectangleForRange() call below cheaper, which matters for
                // very large documents. Pagination and ScreenUpdating are switched back on further down;
                // on an early return, pagination in the finally block and ScreenUpdating by DocumentTagger.
                WordConverter.WordApp.Options.Pagination = false;
                actDoc.TrackRevisions = false;
                actDoc.ShowRevisions = false;
                WordConverter.WordApp.ScreenUpdating = false;

                // Process tables with improved protection
                foreach (Table tbl in docTables)
                {
                    // An abort returns false at once; the finally block still switches pagination
                    // back on.
                    if (ProgressDialog != null && ProgressDialog.IsAborting) return false;
                    Range mastertblrng = null;
                    try
                    {
                        // Skip null or invalid tables
                        if (tbl == null) continue;

                        mastertblrng = tbl.Range;
                        if (mastertblrng == null) continue;

                        Microsoft.Office.Interop.Word.WdStoryType mastertblrngStoryType = mastertblrng.StoryType;
                        // Only tables in the main text, text frames, footnotes or endnotes are
                        // collected; tables in any other story, such as headers and footers, are
                        // skipped.
                        if (mastertblrngStoryType != Microsoft.Office.Interop.Word.WdStoryType.wdTextFrameStory &&
                            mastertblrngStoryType != Microsoft.Office.Interop.Word.WdStoryType.wdMainTextStory &&
                            mastertblrngStoryType != Microsoft.Office.Interop.Word.WdStoryType.wdFootnotesStory &&
                            mastertblrngStoryType != Microsoft.Office.Interop.Word.WdStoryType.wdEndnotesStory)
                        {
                            continue;
                        }

                        string mastertblrngHashKey = $"{mastertblrng.Start},{mastertblrng.End}";
                        // HashSet.Add returns false for a repeated key, such as a second
                        // "120,480", and that table is skipped.
                        if (!processedTableRanges.Add(mastertblrngHashKey)) continue;

                        // Get page number
                        // Microsoft.Office.Interop.Word.WdInformation.wdActiveEndPageNumber - THIS IS PAGE NUMBER

                        int pageNo = Convert.ToInt32(mastertblrng.get_Information(Microsoft.Office.Interop.Word.WdInformation.wdActiveEndPageNumber));

                        // Only text-frame tables get their enclosing page rectangle; other tables
                        // keep a null rectangle.
                        Microsoft.Office.Interop.Word.Rectangle masterrect = null;
                        if (mastertblrng.StoryType == Microsoft.Office.Interop.Word.WdStoryType.wdTextFrameStory)
                            masterrect = GetTableRect(mastertblrng, pageNo);

                        // LoadedTables adds the story hash to its key, so nested tables are
                        // de-duplicated separately from the top-level keys above.
                        LoadNestedTable(tbl, ref TableList, masterrect, pageNo);

                        // This undo clearing happens on every fifth collected table in both 32-bit
                        // and 64-bit processes.
                        if ((++tableGcCounter) % PeriodicGcTableInterval == 0)
                            WordConverter.WWin.Document.UndoClear();
                    }
                    catch (COMException)
                    {
                        // Skip any tables that cause COM exceptions
                        continue;
                    }
                }

                // Now process all collected tables
                TableCount = TableList.Count;
                // The progress denominator counts two units per table, plus the document's lists
                // and pages; with 4 tables, 3 lists and 10 pages it is 21.
                int totProgress = (2 * TableCount + _document.Lists.Count + pageCnt); // use _document.Lists at page rectangles
                int currProgress = 0;
                for (int i = 0; i < TableCount; i++)
                {
                    stTableInfo stTbl = TableList[i];
                    if (ProgressDialog != null && ProgressDialog.IsAborting) return false;
                    // Each TGTable gets its page, its rectangle (null unless it is in a text
                    // frame), its index and the total table count.
                    TGTable tbl = new TGTable(this, stTbl.PageNo, stTbl.rect, stTbl.table, i, TableCount);
                    // Tag the Table nodes
                    if (!tbl.Tag()) return false;

                    // Periodically release COM leases held by the tagged tables so the
                    // 32-bit Word process does not run out of memory.
                    if (IsPeriodicGcEnabled && ((i + 1) % PeriodicGcTableInterval) == 0)
                        ReleaseTaggingGarbage();

                    if (ProgressDialog != null)
                    {
                        currProgress++;
                        // The first step with a total of 21 gives 1 / 21 × 100 = 4.76, which is
                        // truncated to 4 percent.
                        ProgressDialog.StepTo((int)((float)currProgress / (float)totProgress * 100.0f));
                    }
                }

                // Shared by every page, so a list key seen on an earlier rectangle is skipped for
                // the rest of the document.
                var cc = new HashSet<string>();
                for (int pageno = 1; pageno <= pageCnt; pageno++)
                {
                    // Collect Rectangles And there type & index
                    List<PageRectInfo> pageRectList = new List<PageRectInfo>();

                    //Forcing Reset
                    if (pageno % NumberOfEntitiesToClearUndo == 0)
                        WordConverter.WWin.Document.UndoClear();

                    // Gives every page an entry, even one whose page or rectangles cannot be read;
                    // a fully read page later replaces it.
                    if (!WordConverter.PageRectsDictionary.ContainsKey(pageno))
                    {
                        WordConverter.PageRectsDictionary[pageno] = new List<PageRectInfo>();
                    }

                    Page pg = null;
                    Rectangles pageRectangles = null;

                    try
                    {

                        if (ProgressDialog != null && ProgressDialog.IsAborting) return false;

                        try
                        {
                            pg = pages[pageno];
                            // A null page or a failed lookup moves to the next page; the finally
                            // block still releases whatever was acquired.
                            if (pg == null) continue;
                        }
                        catch
                        {
                            continue;
                        }

                        pageRectangles = pg.Rectangles;
                        // Word collections are one-based, hence the loop runs from 1 to Count
                        // inclusive.
                        int rectCount = pageRectangles.Count;

                        // Iterate Over page rectangles
                        for (int rectIndex = 1; rectIndex <= rectCount; rectIndex++)
                        {
                            if (ProgressDialog != null && ProgressDialog.IsAborting) return false;
                            Microsoft.Office.Interop.Word.Rectangle pageRect = null;
                            Range rectRange = null;
                            ListParagraphs listParagraphs = null;
                            try
                            {
                                pageRect = pageRectangles[rectIndex];
                                // Validity is checked before the range is read, and invalid
                                // rectangles are still recorded, with IsValid false.
                                bool isValidRect = MSWordUtility.IsValidRect(pageRect); ;

                                rectRange = pageRect.Range;
                                PageRectInfo pageRectInfo = new PageRectInfo()
                                {
                                    RectIndex = rectIndex,
                                    Rectangle = pageRect,
                                    IsValid = isValidRect,
                                    RectangleType = rectType,
                                    RectangleRange = rectRange,
                                    StoryType = rectRange.StoryType,
                                    RectangleHeight = pageRect.Height,
                                    RectangleTop = pageRect.Top,
                                    RectangleLeft = pageRect.Left,
                                    RectangleWidth = pageRect.Width,
                                    RectangleRangeEnd = rectRange.End,
                                    RectangleRangeStart = rectRange.Start
                                };
                                // Every rectangle that could be read is added to the page's list,
                                // whether or not it holds text or lists.
                                pageRectList.Add(pageRectInfo);

                                if (!isValidRect) continue;

                                // The rectangle type is queried only for valid rectangles, and
                                // only text rectangles go on to list tagging.
                                pageRectInfo.RectangleType = pageRect.GetRectangleType();

                                // Process only Content rectangles
                                if (pageRectInfo.RectangleType != WdRectangleType.wdTextRectangle) continue;

                                listParagraphs = rectRange.ListParagraphs;

                                if (listParagraphs == null || listParagraphs.Count == 0) continue;

                                // Built from the page, the rectangle and its range, so list keys
                                // are specific to one rectangle on one page.
                                string hashID = MSWordUtility.BuildStoryHashID(pageno, pageRect, rectRange);
                                int paraListCount = listParagraphs.Count;
                                for (int paraListIndex = 1; paraListIndex <= paraListCount; paraListIndex++)
                                {
                                    Paragraph listPara = null;
                                    Range listParaRange = null;
                                    ListFormat listParaFormatting = null;
                                    Microsoft.Office.Interop.Word.List docList = null;
                                    Range paraListRange = null;
                                    if (ProgressDialog != null && ProgressDialog.IsAborting) return false;
                                    try
                                    {
                                        listPara = listParagraphs[paraListIndex];

                                        if (listPara == null) continue;
                                        listParaRange = listPara.Range;
                                        if (listParaRange == null) continue;

                                        listParaFormatting = listParaRange.ListFormat;
                                        if (listParaFormatting == null) continue;
                                        docList = listParaFormatting.List;

                                        if (docList == null) continue;

                                        // Do not process same list in a page multiple times
                                        paraListRange = docList.Range;
                                        var paraListRangeStart = paraListRange.Start;
                                        var paraListRangeEnd = paraListRange.End;
                                        // For a hash H and a list spanning positions 300 to 900,
                                        // the key is "H,300,900".
                                        string uniqueID = hashID + "," + paraListRangeStart + "," + paraListRangeEnd;
                                        if (cc.Contains(uniqueID)) continue;
                                        cc.Add(uniqueID);

                                        // Tag the List nodes
                                        bool tagRes = (new TGList(this, pageno, docList, pageRect).Tag());
                                        // A failed list tag returns false for the whole document,
                                        // passing through every finally block on the way out.
                                        if (!tagRes) return false;

                                        if (ProgressDialog != null)
                                        {
                                            currProgress++;
                                            ProgressDialog.StepTo((int)((float)currProgress / (float)totProgress * 100.0f));
                                        }
                                    }
                                    catch (Exception ex)
                                    {
                                        throw ex;
                                    }
                                    finally
                                    {
                                        // Wrappers are released in the reverse order they were
                                        // obtained, and only those that were actually assigned.
                                        if (paraListRange != null) ComCleanup.ReleaseComObject(ref paraListRange);
                                        if (docList != null) ComCleanup.ReleaseComObject(ref docList);
                                        if (listParaFormatting != null) ComCleanup.ReleaseComObject(ref listParaFormatting);
                                        if (listParaRange != null) ComCleanup.ReleaseComObject(ref listParaRange);
                                        if (listPara != null) ComCleanup.ReleaseComObject(ref listPara);
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // Any exception for a rectangle, including one rethrown from its
                                // list loop, ends that rectangle's work and moves to the next one.
                                continue;
                            }
                            finally
                            {
                                if (listParagraphs != null) ComCleanup.ReleaseComObject(ref listParagraphs);
                            }
                        }
                        // Replaces the empty placeholder with every rectangle read from this page.
                        WordConverter.PageRectsDictionary[pageno] = pageRectList;
                    }
                    catch (Exception ex)
                    {
                        // A failure outside the rectangle loop skips the page, leaving the empty
                        // list or the rectangles stored so far.
                        continue;
                    }
                    finally
                    {
                        // Page and rectangle wrappers are released after each page, whether it
                        // succeeded or failed.
                        if (pageRectangles != null) ComCleanup.ReleaseComObject(ref pageRectangles);
                        if (pg != null) ComCleanup.ReleaseComObject(ref pg);
                    }

                }

                //Processing TableOFcontents
                int tableOfCountsCount = _document.TablesOfContents.Count;
                // Only entries for which a page number and rectangle are found get tagged, and
                // their Tag results are not checked, so one entry cannot stop the run.
                for (int index = 1; index <= tableOfCountsCount; index++)
                {
                    // Forcing Reset
                    if (index % NumberOfEntitiesToClearUndo == 0)
                        WordConverter.WWin.Document.UndoClear();
                    if (ProgressDialog != null && ProgressDialog.IsAborting) return false;
                    TableOfContents tblOfCnt = _document.TablesOfContents[index];
                    int tpgno;
                    Microsoft.Office.Interop.Word.Rectangle rect;
                    if (MSWordUtility.GetTextRectangleForRange(_document, tblOfCnt.Range, out tpgno, out rect, true))
                        new TGTableOfContents(this, tpgno, tblOfCnt, rect).Tag();
                }

                // Processing Table of Figures
                int tofCount = _document.TablesOfFigures.Count;
                for (int index = 1; index <= tofCount; index++)
                {
                    // Forcing Reset
                    if (index % NumberOfEntitiesToClearUndo == 0)
                        WordConverter.WWin.Document.UndoClear();
                    if (ProgressDialog != null && ProgressDialog.IsAborting) return false;
                    TableOfFigures tblOfCnt = _document.TablesOfFigures[index];
                    int tpgno;
                    Microsoft.Office.Interop.Word.Rectangle rect;
                    if (MSWordUtility.GetTextRectangleForRange(_document, tblOfCnt.Range, out tpgno, out rect, false))
                        new TGTableOfFigures(this, tpgno, tblOfCnt, rect).Tag();
                }

                // Collecting Rect Data for font reduction to avoid ligatures.
                // Not done for complex pages.
                LigaturesUtility.RectDataList = new List<RectData>();
                // The first character's language is stored statically for later use; wdEnglishAUS
                // is used when the document has no first character.
                MSWordUtility.FirstDocumentLanguageId = WordConverter.WDoc.Characters.First != null
                        ? WordConverter.WDoc.Characters.First.LanguageID
                        : Microsoft.Office.Interop.Word.WdLanguageID.wdEnglishAUS;

                // Evaluated once, so the log entry and the page-loop collections use the same
                // mode.
                bool lowMemoryMode = IsPeriodicGcEnabled;

                if (lowMemoryMode)
                {
                    string docNameForLog = string.Empty;
                    // If FullName cannot be read, the entry is logged with an empty document name.
                    try { docNameForLog = _document.FullName; } catch { }
                    LogLowMemoryMode(docNameForLog, pageCnt);
                }

                for (int index = 1; index <= pageCnt; index++)
                {
                    // Forcing Reset
                    if (index % NumberOfEntitiesToClearUndo == 0)
                        WordConverter.WWin.Document.UndoClear();

                    if (ProgressDialog != null && ProgressDialog.IsAborting) return false;

                    // Set before the page is fetched, so CurrentPageNo already shows this page
                    // even if the page is then skipped.
                    _currentPageNo = index;
                    try
                    {
                        _pageBeingTagged = pages[index];
                        if (_pageBeingTagged == null) continue;
                    }
                    catch (Exception ex)
                    {
                        // Only access violations are logged; other lookup failures skip the page
                        // without a record.
                        if (ex is AccessViolationException) ErrorLogger.LogException(ex);
                        continue;
                    }
                    TGPage pg = new TGPage(this, _pageBeingTagged, _currentPageNo);
                    if (!pg.Tag()) return false;

                    // Periodic memory release: see IsPeriodicGcEnabled / ReleaseTaggingGarbage.
                    if (lowMemoryMode && (index % PeriodicGcPageInterval) == 0)
                        ReleaseTaggingGarbage();

                    // Carries the page's print order forward, so the next page continues from it.
                    _printOrder = pg.PrintOrder;
                    if (ProgressDialog != null)
                    {
                        currProgress++;
                        ProgressDialog.StepTo((int)((float)currProgress / (float)totProgress * 100.0f));
                    }
                }

                // The document's bookmarks, each with its range, text and position.
                foreach (Bookmark bookmark in Document.Bookmarks)
                    new TGBookmark(this, bookmark).Tag();

                // Switch back the application-level settings turned off above while the document was under
                // analysis, before its tagging results are used or the document is saved.
                WordConverter.WordApp.Options.Pagination = true;
                actDoc.TrackRevisions = false;
                actDoc.ShowRevisions = false;
                // Screen updating is turned back on only on this normal path; on early returns
                // DocumentTagger restores it.
                WordConverter.WordApp.ScreenUpdating = true;

                // Overwrites the PageCount attribute written by AddDocumentProperties with the
                // count of pane pages taken above.
                _metadataNode.SetXMLAttributeValue(enMetaTags.PageCount, pageCnt);

                if (ProgressDialog != null && ProgressDialog.IsAborting) return false;
                // Runs once, after every tagger has appended its nodes, over the whole XML
                // document.
                var tgSoter = new TGSorter(_tagsDoc);
                tgSoter.PerformFinalProcessing();

                // Applies the ligature data collected into the list that was reset before the page
                // loop.
                LigaturesUtility.ApplyDisableLigaturesByRectData();


                #region Hash
                // The Hash element is written only when a document hash has been set; the cp
                // attribute takes CpHashValue as given.
                if (DocHashValue != null)
                {
                    var root = _tagsDoc.CreateElement("Hash");

                    var hashDoc = _tagsDoc.CreateAttribute("doc");
                    hashDoc.Value = DocHashValue;

                    var hashCp = _tagsDoc.CreateAttribute("cp");
                    hashCp.Value = CpHashValue;

                    root.Attributes.Append(hashDoc);
                    root.Attributes.Append(hashCp);

                    _rootNode?.AppendChild(root);
                }
                #endregion
                // Save Documents
                if (!_tagsDoc.Save()) return false;

                // Mark Tagging as Done.
                ret = true;
            }
            catch (Exception ex)
            {
                // Logged here, then rethrown with the original stack so the caller decides how to
                // handle it.
                Log.Error(ex);
                throw;
            }

            finally
            {
                // Runs on every exit, including aborts, so the status display is cleared, Word's
                // pagination is back on (DocumentTagger turns screen updating back on), and the
                // pane and pages wrappers are released.
                Globals.StatusEvent?.Invoke(-1, -1, null);
                // Pagination is restored on every exit, because the abort paths return before the
                // restoring line above.
                WordConverter.WordApp.Options.Pagination = true;
                ComCleanup.ReleaseComObject(ref pages);
                ComCleanup.ReleaseComObject(ref pane);
                // ensure there is no more out of memory issue
                GC.Collect();
                GC.WaitForPendingFinalizers();
                GC.Collect();
            }

            if (!ret) throw new PAWUnsupportedFeatureException("UnSupported Features in Document While Tagging");

            return true;
        }

        /// <summary>
        /// Holds a collected table with its page number, taken from the end of its range, and a
        /// rectangle that is null unless the table sits in a text frame.
        /// </summary>
        private struct stTableInfo
        {
            public Microsoft.Office.Interop.Word.Rectangle rect;
            public Microsoft.Office.Interop.Word.Table table;
            public int PageNo;
            public stTableInfo(Microsoft.Office.Interop.Word.Rectangle r, Microsoft.Office.Interop.Word.Table t, int pageNo)
            {
                rect = r;
                table = t;
                PageNo = pageNo;
            }
        }

        /// <summary>
        /// Searches the page's rectangles for the first valid one whose range fully contains the
        /// table. Non-matching rectangles are released, the match is returned to the caller
        /// unreleased, and the result is null if nothing matches or a COM error occurs.
        /// </summary>
        private Microsoft.Office.Interop.Word.Rectangle GetTableRect(Range tableRange, int pageNo)
        {
            try
            {
                Microsoft.Office.Interop.Word.Pane pane = WordConverter.WWin.Panes[1];
                Microsoft.Office.Interop.Word.Rectangles rects = pane.Pages[pageNo].Rectangles;
                int cnt = rects.Count;
                for (int rectIndex = 1; rectIndex <= cnt; rectIndex++)
                {
                    Microsoft.Office.Interop.Word.Rectangle r = rects[rectIndex];
                    if (!MSWordUtility.IsValidRect(r))
                    {
                        continue;
                    }
                    Range trg = r.Range;
                    try
                    {
                        // A rectangle spanning positions 100 to 900 contains a table spanning 120
                        // to 480, so that rectangle is returned.
                        if (trg.Start <= tableRange.Start && trg.End >= tableRange.End) return r;
                    }
                    finally
                    {
                        ComCleanup.ReleaseComObject(trg);
                    }
                    ComCleanup.ReleaseComObject(r);
                }
                ComCleanup.ReleaseComObject(rects);
               
            }
            catch (COMException) { }
            return null;
        }

        /// <summary>
        /// For each PAGE field in the header, records the field's result text under the page number
        /// of the section's first character. Later fields and headers overwrite earlier ones for
        /// the same page.
        /// </summary>
        private void GetPageLabelInfo(Dictionary<int, string> pageLabels, Range pageLabelRange,  Microsoft.Office.Interop.Word.HeaderFooter hf)
        {
            // The fields searched are those in the header; the page comes from the section's range.
            if (hf != null && hf.Range.Fields.Count > 0)
            {
                foreach (Microsoft.Office.Interop.Word.Field fld in hf.Range.Fields)
                {
                    if (fld.Type == Microsoft.Office.Interop.Word.WdFieldType.wdFieldPage)
                    {
                        // If a section begins on page 5 and its header's PAGE field shows "v",
                        // then pageLabels[5] becomes "v".
                        int pgNum = (int)pageLabelRange.Characters[1].get_Information(Microsoft.Office.Interop.Word.WdInformation.wdActiveEndPageNumber);
                        pageLabels[pgNum] = fld.Result.Text;
                    }
                }
            }
        }
        /// <summary>
        /// Calls the headers in first-page, even-page and primary order for each section, so the
        /// primary header's label wins whenever it has a PAGE field.
        /// </summary>
        private bool AddDocumentPageLabels()
        {
            // Process page labels for document
            Dictionary<int, string> pageLabels = new Dictionary<int, string>();
            int sCount = _document.Sections.Count;
            for (int i = 1; i <= sCount; i++)
            {
                Microsoft.Office.Interop.Word.Section s = null;
                Microsoft.Office.Interop.Word.Range sectionRange = null;
                Microsoft.Office.Interop.Word.HeaderFooter hfFirst = null;
                Microsoft.Office.Interop.Word.HeaderFooter hfEven = null;
                Microsoft.Office.Interop.Word.HeaderFooter hfPrim = null;
                try
                {
                    s = _document.Sections[i];
                    sectionRange = s.Range;
                    hfFirst = s.Headers[Microsoft.Office.Interop.Word.WdHeaderFooterIndex.wdHeaderFooterFirstPage];
                    hfEven = s.Headers[Microsoft.Office.Interop.Word.WdHeaderFooterIndex.wdHeaderFooterEvenPages];
                    hfPrim = s.Headers[Microsoft.Office.Interop.Word.WdHeaderFooterIndex.wdHeaderFooterPrimary];

                    GetPageLabelInfo(pageLabels, sectionRange, hfFirst);
                    GetPageLabelInfo(pageLabels, sectionRange, hfEven);
                    GetPageLabelInfo(pageLabels, sectionRange, hfPrim);
                }
                finally
                {
                    // Header, range and section wrappers are released for each section, even when
                    // reading one of them throws.
                    if (hfFirst != null) ComCleanup.ReleaseComObject(hfFirst);
                    if (hfEven != null) ComCleanup.ReleaseComObject(hfEven);
                    if (hfPrim != null) ComCleanup.ReleaseComObject(hfPrim);
                    if (sectionRange != null) ComCleanup.ReleaseComObject(sectionRange);
                    if (s != null) ComCleanup.ReleaseComObject(s);
                }
            }

            var pageLabelsNode = _tagsDoc.CreateNode(XmlNodeType.Element, "PageLabels", "");
            bool? nullableOrAlpha = null;
            // Entries are emitted in enumeration order until one made only of digits has been
            // written; that one is kept and the rest are skipped. For {1:"i", 5:"1", 9:"2"}, pages
            // 1 and 5 are written and page 9 is not.
            foreach (int i in pageLabels.Keys)
            {
                if (pageLabels[i] != null && nullableOrAlpha != true)
                {
                    nullableOrAlpha = pageLabels[i].All(char.IsDigit);
                    XmlNode node = _tagsDoc.CreateNode(XmlNodeType.Element, "Section", "");
                    node.SetXMLAttributeValue(enMetaTags.PageNumber, i.ToString());
                    node.SetXMLAttributeValue(enMetaTags.PageLabel, pageLabels[i]);
                    pageLabelsNode.AppendChild(node);
                }
            }
            // The PageLabels node is appended even when it has no Section children.
            _rootNode.AppendChild(pageLabelsNode);
            return true;
        }

        /// <summary>
        /// Creates the MetaData node and keeps it in _metadataNode, so Tag can later overwrite its
        /// PageCount. Reading PageCount here fills the cached page count. The language attribute is
        /// written only for documents that contain characters.
        /// </summary>
        private bool AddDocumentProperties()
        {
            _metadataNode = _tagsDoc.CreateNode(XmlNodeType.Element, "MetaData", "");

            _metadataNode.SetXMLAttributeValue(enMetaTags.PageCount, PageCount.ToString());

            _metadataNode.SetXMLAttributeValue(enMetaTags.CreatorValue, MSWordUtility.GetDocumentProperty(Microsoft.Office.Interop.Word.WdBuiltInProperty.wdPropertyAuthor));

            _metadataNode.SetXMLAttributeValue(enMetaTags.SubjectValue, MSWordUtility.GetDocumentProperty(Microsoft.Office.Interop.Word.WdBuiltInProperty.wdPropertySubject));

            _metadataNode.SetXMLAttributeValue(enMetaTags.TitleValue, MSWordUtility.GetDocumentProperty(Microsoft.Office.Interop.Word.WdBuiltInProperty.wdPropertyTitle));

            _metadataNode.SetXMLAttributeValue(enMetaTags.KeywordsValue, MSWordUtility.GetDocumentProperty(Microsoft.Office.Interop.Word.WdBuiltInProperty.wdPropertyKeywords));

            if (_document.Characters.Count > 0)
            {
                _metadataNode.SetXMLAttributeValue(enMetaTags.Language, MSWordUtility.GetISO693LanguageIdentifier(MSWordUtility.DefaultLanguage));
            }

            _rootNode.AppendChild(_metadataNode);
            return true;
        }


        /// <summary>
        /// True when the bookmark a cross-reference field points at lies inside that field's own result
        /// (same story, within its start and end), so the link would point at itself.
        /// </summary>
        private static bool CrossRefTargetInsideOwnResult(Document document, string bookmarkName, Range result)
        {
            // Missing input counts as not self-referencing, so the caller goes on to create the
            // link.
            if (document == null || result == null || string.IsNullOrEmpty(bookmarkName))
                return false;
            try
            {
                Bookmarks bookmarks = document.Bookmarks;
                // Checking Exists first avoids indexing a bookmark name that is not present in the
                // document.
                if (!bookmarks.Exists(bookmarkName))
                    return false;
                Range target = bookmarks[bookmarkName].Range;
                // A result spanning 200 to 260 contains a bookmark spanning 210 to 215 in the same
                // story, so this returns true and no link is added.
                return target.StoryType == result.StoryType && target.Start >= result.Start && target.End <= result.End;
            }
            catch (Exception ex)
            {
                // Errors are logged and reported as false, so the cross-reference is still linked.
                ErrorLogger.LogException(ex);
                return false;
            }
        }
    }
}
