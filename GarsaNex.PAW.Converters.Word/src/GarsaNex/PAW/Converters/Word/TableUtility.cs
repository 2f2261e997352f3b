/*
 * Builds and caches per-table information for the active Word document, tags tables with default
 * metadata, checks that tables have been verified, and strips text-outline formatting from table
 * cells. GetTablesinDocument walks top-level, nested and text-frame tables and stamps each
 * main-story table's ID with its "start,end" character span. _LoadTable later parses that span
 * into the story's TableRanges list, which IsTableRange uses to decide whether a range overlaps a
 * table. Two static caches are kept: TablesCash, keyed per table, and _documentTables, keyed by
 * the document's full name and then by story ID. Both caches persist across calls until
 * ResetDocumentData or ResetdocumentTables clears them.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using Microsoft.Office.Interop.Word;
using Microsoft.Win32;
using System.Windows.Forms;
using System.Reflection;
using System.Drawing.Imaging;
using GarsaNex.PAW.Common;

using System.Xml;
using System.Xml.Linq;
using System.Linq;

namespace GarsaNex.PAW.Converters.Word
{
    /// <summary>
    /// Static helper class; all of its state lives in static fields shared by every caller in the
    /// process.
    /// </summary>
    public class TableUtility
    {
        /// <summary>
        /// Maps a document's full name to its DocumentTables; a null entry means nothing has been
        /// loaded for that document since the last reset.
        /// </summary>
        private static Hashtable _documentTables = new Hashtable();

        /// <summary>
        /// Per-table cache used by LoadTable, keyed by table ID for main-story tables and by a hash
        /// for tables in other stories.
        /// </summary>
        private readonly static Hashtable TablesCash = new Hashtable();

        /// <summary>
        /// Writes the initial metadata set onto a table; any exception is swallowed, so attributes
        /// set before a failing call stay on the table.
        /// </summary>
        public static void CreateDefaultSetting(Microsoft.Office.Interop.Word.Table tbl)
        {
            try
            {
                // For a table spanning characters 120 to 480, caption is "120,480", giving the
                // caption "Table 120,480" and the order ID "120,480".
                string caption =  tbl.Range.Start.ToString() + "," + tbl.Range.End.ToString();

                tbl.SetMetaAtt(enMetaTags.ID, "ID " + tbl.ID);
                tbl.SetMetaAtt(enMetaTags.Caption, "Table " + caption);
                tbl.SetMetaAtt(enMetaTags.TableOrderID, caption);
                // The -1 written here is the value LoadTable later parses into
                // TableInformation.Type.
                tbl.SetMetaAtt(enMetaTags.Tableflag, "-1");
                tbl.SetMetaAtt(enMetaTags.TableCorrectRowCount, "0");
                tbl.SetMetaAtt(enMetaTags.TableCorrectCellCount, "0");
                tbl.SetMetaAtt(enMetaTags.per_tb_is_verified, "0");
                tbl.SetMetaAtt(enMetaTags.per_IsIFN, "no");
                tbl.SetMetaAtt(enMetaTags.Header, "");
                tbl.SetMetaAtt(enMetaTags.table_Merge_Activity, "H");
            }
            catch (Exception )
            {
            }
        }

        /// <summary>
        /// Decides nesting from the table range's Open XML package rather than from the Tables
        /// collection.
        /// </summary>
        public static bool HasNestedTable(Microsoft.Office.Interop.Word.Table tbl)
        {
            return XMLUtilities.IsNestedTableExists(tbl.Range.WordOpenXML);
        }

        /// <summary>
        /// Clears only TablesCash; the per-document story cache in _documentTables is left intact.
        /// </summary>
        public static void ResetDocumentData()
        {
            TablesCash.Clear();
        }

        /// <summary>
        /// Two-level lookup: TablesCash is checked first, and on a miss or forced reload _LoadTable
        /// consults the per-document story cache before building a new TableInformation.
        /// </summary>
        public static TableInformation LoadTable(int pageNo, Rectangle tableRect, Microsoft.Office.Interop.Word.Table wordTable, Range tableRange, bool forceReload, int tableIndex, int tablesCount)
        {
            // Main-story tables key on their ID alone; tables in other stories mix the story type
            // and range text into a hash, so the same ID in different stories gets separate
            // entries.
            string key = tableRange.StoryType == WdStoryType.wdMainTextStory ? wordTable.ID : MSWordUtility.GetStringHash(tableRange.StoryType + "," + wordTable.ID + "," + tableRange.Text);
            TableInformation ti = TablesCash[key] as TableInformation;
            if (ti == null || forceReload)
            {
                ti = _LoadTable(pageNo, tableRect, wordTable, forceReload, tableIndex, tablesCount);
                TablesCash[key] = ti;
            }

            // Type is refreshed from metadata on every call, even on a cache hit; a missing
            // attribute counts as 0, and a non-numeric value makes Int32.Parse throw.
            ti.Type = Int32.Parse(wordTable.GetMetaAtt(enMetaTags.Tableflag) ?? "0");
            return ti;
        }

        /// <summary>
        /// Character span of one table, filled from the "start,end" table ID or from the table's
        /// live range.
        /// </summary>
        internal class RangeSpan
        {
            public int Start;
            public int End;
        }
        /// <summary>
        /// Per-document container mapping a story hash ID to its DocumentStories.
        /// </summary>
        internal class DocumentTables
        {
            public Hashtable Stories = new Hashtable();
        }

        /// <summary>
        /// Tables of one story, keyed by table ID, together with their character spans.
        /// </summary>
        internal class DocumentStories
        {
            public Hashtable Tables = new Hashtable();
            /// <summary>
            /// Spans scanned by IsTableRange for overlap tests.
            /// </summary>
            public List<RangeSpan> TableRanges = new List<RangeSpan>();
        }

        /// <summary>
        /// Drops the current document's story cache by nulling its entry; errors, such as no open
        /// document, are ignored.
        /// </summary>
        public static void ResetdocumentTables()
        {
            try
            {
                string docName = WordConverter.WDoc.FullName;

                _documentTables[docName] = null;
            } catch {}
        }

        /// <summary>
        /// Fetches or creates the cached TableInformation inside the document's story bucket and
        /// records the table's span for later IsTableRange checks.
        /// </summary>
        private static TableInformation _LoadTable(int pageNo, Rectangle tableRect, Microsoft.Office.Interop.Word.Table wordTable, bool forceReload, int tableIndex, int tablesCount)
        {
            try
            {
                if (wordTable == null)
                    return null;

                // Buckets are created lazily, so the first call for a document or story always
                // succeeds in finding a container.
                string docName = WordConverter.WDoc.FullName;
                DocumentTables documentTablesCollection = (DocumentTables)_documentTables[docName];
                if (documentTablesCollection == null)
                {
                    documentTablesCollection = new DocumentTables();
                    _documentTables[docName] = documentTablesCollection;
                }

                // The story key comes from page number, rectangle and range, so IsTableRange must
                // pass the same three values to reach this bucket.
                string docStoryID = MSWordUtility.BuildStoryHashID(pageNo, tableRect, wordTable.Range);
                DocumentStories documentTables = (DocumentStories)documentTablesCollection.Stories[docStoryID];

                if (documentTables == null)
                {
                    documentTables = new DocumentStories();
                    documentTablesCollection.Stories[docStoryID] = documentTables;
                }

                TableInformation ti = null;

                // Tables without an ID are never cached here, and a new TableInformation is built
                // for them on every call.
                string tableId = wordTable.ID;
                if (tableId != null)
                {
                    ti = (TableInformation)documentTables.Tables[tableId];
                    if (ti != null)
                    {
                        // On forced reload the slot is nulled rather than removed; the key is
                        // still present afterwards.
                        if (forceReload)
                            documentTables.Tables[tableId] = null;
                        else
                            return ti;
                    }
                }

                // Built fresh when there is no cached entry or when a reload is forced.
                ti = new TableInformation(docStoryID, pageNo, tableRect, wordTable, tableIndex, tablesCount);
                if (tableId != null)
                {
                    // Contains is true even for a nulled slot, and Hashtable.Add throws on an
                    // existing key, so the old key is removed first.
                    if (documentTables.Tables.Contains(tableId))
                        documentTables.Tables.Remove(tableId);
                    documentTables.Tables.Add(tableId, ti);
                }

                string[] parts = null;
                RangeSpan span = new RangeSpan();
                if (wordTable.ID != null)
                    parts = wordTable.ID.Split(new char[] { ',' });
                // IDs stamped by GetTablesinDocument such as "120,480" split into two parts and
                // give Start 120 and End 480; any other ID shape falls back to the table's current
                // range.
                if (parts != null && parts.Length == 2)
                {
                    span.Start = Int32.Parse(parts[0]);
                    span.End = Int32.Parse(parts[1]);
                }
                else
                {
                    span.Start = wordTable.Range.Start;
                    span.End = wordTable.Range.End;
                }

                if (!documentTables.TableRanges.Contains(span))
                    documentTables.TableRanges.Add(span);

                return ti;
            }
            catch (Exception anError)
            {
                throw anError;
            }
        }

        /// <summary>
        /// Returns true when nothing has been loaded for the current document; otherwise it stops
        /// at the first table without metadata and shows an error.
        /// </summary>
        public static bool AllTablesVerified(XmlDocManager verDoc)
        {
            try
            {
                DocumentTables documentTables = (DocumentTables)_documentTables[WordConverter.WDoc.FullName];
                if (documentTables == null)
                {
                    return true;
                }

                // Re-enumerates every table, which also re-stamps the IDs of main-story tables.
                List<TableInfo> tables = TableUtility.GetTablesinDocument();

                foreach (TableInfo tableInfo in tables)
                {
                    Microsoft.Office.Interop.Word.Table wordTable = tableInfo.Table;
                    if (wordTable != null)
                    {
                        // Only the presence of metadata is checked here, not the verified flag;
                        // WasTablesVerified checks that flag.
                        if (!wordTable.IsMetaDataExist())
                        {
                            TopMostMessageBoxEx.Show(ResourceManager.GetString("MSG_NO_TABLE_VER_DATA"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);
                            
                            return false;
                        }
                    }
                }
            }
            catch (Exception anError)
            {
                throw anError;
            }
            return true;
        }

        /// <summary>
        /// Collected in order: each top-level table followed by its nested tables, then text-frame
        /// tables page by page.
        /// </summary>
        public static List<TableInfo> GetTablesinDocument()
        {
            List<TableInfo> tables = new List<TableInfo>();

            Tables wordTables = WordConverter.WDoc.Tables;
            int count = wordTables.Count;

            // เก็บ key ของ ID ที่เห็นแล้ว เพื่อกันซ้ำ
            var seenIds = new HashSet<string>();

            // 1) ตารางระดับบนสุดใน main story
            for (int i = 1; i <= count; i++)
            {
                Table rootTable = wordTables[i];
                Range t = rootTable.Range;
                // The ID is overwritten with the current character span, so IDs change whenever
                // text before the table is edited.
                rootTable.ID = string.Format("{0},{1}", t.Start, t.End);

                // เพิ่ม root table
                tables.Add(new TableInfo { Table = rootTable, Rect = null });

                // ดึง nested tables ใน root
                NestTable(tables, rootTable, seenIds);
            }

            // 2) ตารางใน text frame
            Pane activePane = WordConverter.WWin.Panes[1];
            // Text-frame tables are found through each page's cached rectangles, because they are
            // not part of the document's Tables collection.
            int totalPages = activePane.Pages.Count;
            for (int pageNumber = 1; pageNumber <= totalPages; ++pageNumber)
            {
                List<PageRectInfo> pageCache = WordConverter.GetPageRectCache(pageNumber);
                if (pageCache == null)
                    continue;

                int rectCount = pageCache.Count;
                for (int li = 0; li < rectCount; li++)
                {
                    PageRectInfo pageRectInfo = pageCache[li];
                    if (!pageRectInfo.IsValid)
                        continue;
                    if (pageRectInfo.RectangleType != WdRectangleType.wdTextRectangle)
                        continue;
                    if (pageRectInfo.StoryType != WdStoryType.wdTextFrameStory)
                        continue;

                    // A frame table is listed once for each valid text-frame rectangle that
                    // contains it, and it gets no span ID here.
                    Tables intercepetedTables = pageRectInfo.RectangleRange.Tables;
                    foreach (Table item in intercepetedTables)
                    {
                        // เพิ่ม table ใน text frame
                        tables.Add(new TableInfo { PageNo = pageNumber, Table = item, Rect = pageRectInfo.Rectangle });
                    }
                }
            }

            return tables;
        }

        /// <summary>
        /// Iterative depth-first walk using an explicit stack instead of recursion.
        /// </summary>
        private static void NestTable(List<TableInfo> tables, Table rootTable, HashSet<string> tableIdSet)
        {
            var stack = new Stack<Table>();
            stack.Push(rootTable);

            while (stack.Count > 0)
            {
                Table current = stack.Pop();
                Tables nts = current.Tables;
                int nt = nts.Count;

                for (int j = 1; j <= nt; j++)
                {
                    Table nested = nts[j];
                    Range tn = nested.Range;
                    nested.ID = string.Format("{0},{1}", tn.Start, tn.End);

                    // HashSet.Add returns false for a span already seen, so a table reached twice
                    // is neither listed again nor walked again.
                    if (tableIdSet.Add(nested.ID))
                    {
                        tables.Add(new TableInfo { Table = nested, Rect = null });
                        stack.Push(nested); // ดันเพื่อค้น nested ลำดับล่าง
                    }
                }
            }
        }


        /// <summary>
        /// Fails when the table has no metadata or its verified flag is missing or "0"; in both
        /// cases the table is scrolled into view and selected before the error is shown.
        /// </summary>
        public static bool WasTablesVerified(Microsoft.Office.Interop.Word.Table table, XmlDocManager verDoc)
        {
            if (!table.IsMetaDataExist())
            {
                object scroll = true;
                WordConverter.WWin.ScrollIntoView(table.Range, ref scroll);
                table.Range.Select();
                TopMostMessageBoxEx.Show(ResourceManager.GetString("MSG_NO_TABLE_VER_DATA"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);

                return false;
            }

            string verData = table.GetMetaAtt(enMetaTags.per_tb_is_verified);

            // Any value other than null or "0" counts as verified.
            if ((verData == null) || (verData == "0"))
            {
                object scroll = true;
                WordConverter.WWin.ScrollIntoView(table.Range, ref scroll);
                table.Range.Select();
                TopMostMessageBoxEx.Show(ResourceManager.GetString("MSG_NO_TABLE_VER_DATA"), ResourceManager.ApplicationName, MessageBoxButtons.OK, MessageBoxIcon.Error);

                return false;
            }

            return true;
        }

        /// <summary>
        /// Rect and PageNo are set only for text-frame tables; main-story and nested entries leave
        /// them null and 0.
        /// </summary>
        public class TableInfo
        {
            public Microsoft.Office.Interop.Word.Table Table { get; set; }
            public Rectangle Rect { get; set; }
            public int PageNo { get; set; }
        }

        /// <summary>
        /// Tests a range against the spans recorded by _LoadTable for the same story key, and
        /// returns false if no table was loaded for the document.
        /// </summary>
        public static bool IsTableRange(int pageNo, Rectangle tableRect, Range range)
        {
            try
            {
                if (range == null)
                    return false;

                string docName = WordConverter.WDoc.FullName;
                DocumentTables documentTablesCollection = (DocumentTables)_documentTables[docName];
                if (documentTablesCollection == null)
                {
                    return false;
                }

                string docStoryID = MSWordUtility.BuildStoryHashID(pageNo, tableRect, range);
                DocumentStories documentTables = (DocumentStories)documentTablesCollection.Stories[docStoryID];

                // A missing story bucket is created empty as a side effect, which leads to a false
                // result.
                if (documentTables == null)
                {
                    documentTables = new DocumentStories();
                    documentTablesCollection.Stories[docStoryID] = documentTables;
                }

                // Example with a table span of 10 to 20: a range of 15 to 30 matches because it
                // starts inside; 5 to 12 matches because it ends inside; 5 to 25 does not, since a
                // range that fully encloses a table is not matched; 20 to 30 does not, because End
                // is exclusive for the start test.
                int start = range.Start;
                int end = range.End;
                foreach (RangeSpan rs in documentTables.TableRanges)
                {
                    /* 
                     * The range belongs to a table when it starts inside the table span
                     * or ends inside it:
                     *    1) !(start < rs.Start || start >= rs.End) ||  
                     *    2) (end > rs.Start && !(end > rs.End))
                     */

                    if ( !(start < rs.Start || start >= rs.End) ||  (end > rs.Start && !(end > rs.End)) )
                          return true;

                }
                return false;
            }
            catch (Exception anError)
            {
                throw anError;
            }
        }

        /// <summary>
        /// Cleans every story, including the linked continuations of each story type such as
        /// further headers or text frames.
        /// </summary>
        public static void TableCleanStoryRange (Document doc)
        {
            if (doc == null) throw new ArgumentNullException(nameof(doc));

            // วน story ทุกอันในเอกสาร
            foreach (Range baseStory in doc.StoryRanges)
            {
                for (Range storyRange = baseStory;
                     storyRange != null;
                     storyRange = storyRange.NextStoryRange)
                {
                    CleanCellTextOutline(storyRange);
                }
            }
        }

        /// <summary>
        /// Removes 2010 text-outline elements that sit inside a table cell and rewrites the story
        /// from the edited XML.
        /// </summary>
        private static void CleanCellTextOutline(Range story)
        {
            XNamespace wNs = "http://schemas.openxmlformats.org/wordprocessingml/2006/main";
            XNamespace w10Ns = "http://schemas.microsoft.com/office/word/2010/wordml";

            string xml = story.WordOpenXML;
            // Empty or unparsable XML leaves the story untouched.
            if (string.IsNullOrEmpty(xml)) return;

            XDocument doc;
            try { doc = XDocument.Parse(xml, LoadOptions.PreserveWhitespace); }
            catch { return; }

            // Outlines outside any table cell are kept; materializing the list first prevents the
            // element tree from changing during the query.
            var found = doc.Descendants(w10Ns + "textOutline")
                           .Where(n => n.Ancestors(wNs + "tc").Any())
                           .ToList();

            if (found.Count == 0) return;

            foreach (var n in found) n.Remove();
            
            // Written without formatting so that PreserveWhitespace content is not altered by
            // indentation.
            string fixedXml = doc.ToString(SaveOptions.DisableFormatting);

            object missing = Type.Missing;
            // The story's content is deleted first so that InsertXML replaces it instead of
            // inserting a second copy.
            story.Delete(ref missing, ref missing);
            story.InsertXML(fixedXml, ref missing);
        }
    }
    
}
