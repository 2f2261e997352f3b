/*
 * Turns one Word table into a "Table" element in the shared tags document, with "TR" children and
 * one element per physical cell. The constructor measures the table through TableUtility and
 * splits its WordOpenXML into one XmlDocument per row. Tag() then walks the cell grid, row by row
 * or, for layout tables with verification data "V", column by column, and calls
 * GenerateTagsForCell for each cell. That method adds shading through AddStyleData and a page
 * number through GetCellPageNumber, which caches a per-row page bracket. GenerateLinkHeadersInfo
 * runs last for types 1 to 3, because it writes into the cell nodes created during the walk.
 */
using log4net;
using Microsoft.Office.Interop.Word;
using GarsaNex.PAW.Common;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Media;


using urlParameters = System.Collections.Generic.Dictionary<GarsaNex.PAW.Common.paramNames, string>;

namespace GarsaNex.PAW.Converters.Word
{
    using Word = Microsoft.Office.Interop.Word;

    /// <summary>
    /// Dispose releases only the table range COM object; the Table passed to the constructor is not
    /// released here.
    /// </summary>
    class TGTable : Taggable, IDisposable
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(TGTable));

        private readonly int _pageNo = 0;
        private readonly Table _table = null;
        private readonly Range _tableRange = null;
        private readonly TableInformation _tableInfo = null;
        private readonly WdStoryType _tableStory;
        /// <summary>
        /// _rowXmlNodeList holds the w:tr nodes from the table's WordOpenXML, and _rowDocs holds a
        /// standalone copy of each in the same order, so table row n is _rowDocs[n - 1].
        /// </summary>
        private readonly XmlNodeList _rowXmlNodeList = null;
        private readonly List<XmlDocument> _rowDocs = new List<XmlDocument>();

        // #18031 - Cached range of the row currently being built; reset on each Tag() call.
        private int _rowPageLoEnd;
        private int _rowPageHiEnd;
        private int _rowPage;
        /// <summary>
        /// Tag() sets _rowPageEnabled for each pass. _rowPageRow names the row whose bracket is
        /// cached, and -1 forces a recompute. _rowPageValid says whether _rowPageLoEnd,
        /// _rowPageHiEnd and _rowPage may be used.
        /// </summary>
        private bool _rowPageEnabled = false;
        private int _rowPageRow = -1;
        private bool _rowPageValid = false;
        /// <summary>
        /// Switch for the row page override; Tag() combines it with a main-text-story check, so it
        /// never applies to text frames.
        /// </summary>
        private static readonly bool UseRowPageNumber = true;

        public TGTable(Taggable parent, int pageNo, Rectangle rect, Table wordTable, int tableIndex, int tablesCount) : base(parent)
        {
            _table = wordTable;

            _pageNo = pageNo;

            _tableRange = _table.Range;
            _tableStory = _tableRange.StoryType;
            // Only text-frame tables are measured against the caller's page and rectangle; tables
            // in any other story pass page 0 and no rectangle.
            if (_tableStory == WdStoryType.wdTextFrameStory)
                _tableInfo = TableUtility.LoadTable(pageNo, rect, _table, _tableRange, false, tableIndex, tablesCount);//set table coordinates to box instead of words inside
            else
                _tableInfo = TableUtility.LoadTable(0, null, _table, _tableRange, false, tableIndex, tablesCount);

            try
            {
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(_tableRange.WordOpenXML);
                XmlNodeList xmlRowNodes = doc.DocumentElement.SelectNodes("//w:tr", XMLUtilities.OfficeXmlNameSpaceManager);
                _rowXmlNodeList = xmlRowNodes;
                if (xmlRowNodes != null)
                {
                    foreach (XmlNode xmlRowNode in xmlRowNodes)
                    {
                        // Each row is copied into its own XmlDocument so that AddStyleData's
                        // XPath, which starts with //, searches that row's cells and not the whole
                        // table.
                        XmlDocument newDoc = new XmlDocument();
                        newDoc.LoadXml(xmlRowNode.OuterXml);
                        _rowDocs.Add(newDoc);
                    }
                }
            }
            catch (Exception e)
            {
                // A failure here is only logged, and tagging goes on without shading. AddStyleData
                // skips when no row list was read, and GenerateTagsForCell swallows any error it
                // raises.
                Log.Error(e);
            }

        }

        #region IDisposable Members

        public void Dispose()
        {
            if (_tableRange != null)
                ComCleanup.ReleaseComObject(_tableRange);
        }

        #endregion

        /// <summary>
        /// Reads the w:shd element of the cell's w:tc from that row's document and writes a decimal
        /// colour to BackgroundColor. A w:val that is missing, empty or "clear" means the w:fill
        /// hex colour is used; any other w:val is passed to
        /// TGParagraph.getColorValueFromTextureString.
        /// </summary>
        protected void AddStyleData(TableInformation.CellInformation cellInfo, XmlNode cellXmlNode)
        {
            if (cellInfo != null && cellXmlNode != null)
            {
                if (_rowXmlNodeList != null)
                {
                    // RowIndex is 1-based, so a count of at least RowIndex makes index RowIndex -
                    // 1 usable in _rowDocs when both lists hold every row.
                    if (_rowXmlNodeList.Count >= cellInfo.RowIndex)
                    {
                        XmlDocument rowDoc = _rowDocs[cellInfo.RowIndex - 1];

                        XmlNode shdNode = rowDoc.SelectSingleNode("//w:tc[position()=" + cellInfo.ColumnIndex.ToString() + "]/w:tcPr/w:shd", XMLUtilities.OfficeXmlNameSpaceManager);
                        if (shdNode != null)
                        {
                            string shdFill = null;
                            XmlAttribute attr = shdNode.Attributes["w:val"];
                            if (attr != null) shdFill = attr.Value;

                            if (shdFill == null || shdFill.Length == 0 || shdFill.Equals("clear"))
                            {
                                attr = shdNode.Attributes["w:fill"];
                                if (attr != null) shdFill = attr.Value;

                                if (shdFill != null && shdFill.Length != 0 && !shdFill.Equals("auto"))
                                {
                                    // The RRGGBB fill is rebuilt as BBGGRR before parsing, which
                                    // gives the blue-green-red integer layout that Word uses for
                                    // colours. For example, "FF8000" becomes "0080FF", which
                                    // parses to 33023.
                                    string left = shdFill.Substring(0, 2);
                                    string middle = shdFill.Substring(2, 2);
                                    string right = shdFill.Substring(4, 2);

                                    shdFill = right + middle + left;

                                    // Convert from hex to decimal
                                    int x = int.Parse(shdFill, NumberStyles.HexNumber);

                                    shdFill = x.ToString();
                                }
                                else
                                {
                                    // An "auto" or missing fill leaves shdFill null, so no
                                    // BackgroundColor attribute is written.
                                    shdFill = null;
                                }
                            }
                            else
                            {
                                shdFill = TGParagraph.getColorValueFromTextureString(shdFill).ToString();
                            }

                            if (shdFill != null)
                            {
                                cellXmlNode.SetXMLAttributeValue(enMetaTags.BackgroundColor, shdFill);
                            }
                        }

                    }
                }
            }
        }

        /// <summary>
        /// #18031 - Returns the page that "owns" the cell. When the first and last cells
        /// of the cell's row lie on the same page and the cell's range ends within that
        /// row's bracket, the row's page is used; otherwise the cell's own page number.
        /// </summary>
        private int GetCellPageNumber(TableInformation.CellInformation cellInfo, int cellRangeEnd)
        {
            if (!_rowPageEnabled)
                return cellInfo.PageNumber;

            int row = cellInfo.RowIndex;
            // The bracket is cached per row, so it is rebuilt only when the row changes. Tag()
            // resets _rowPageRow to -1, so a new pass never reuses a bracket from an earlier one.
            if (row != _rowPageRow)
                ComputeRowPageBracket(row);

            // Example: row 3's first cell ends at 120 and its last cell ends at 180, both on page
            // 2. A row-3 cell ending at 150 then reports page 2 whatever its own PageNumber is,
            // while one ending at 200 keeps its own page.
            if (_rowPageValid && cellRangeEnd >= _rowPageLoEnd && cellRangeEnd <= _rowPageHiEnd)
            {
                return _rowPage;
            }
            return cellInfo.PageNumber;
        }

        /// <summary>
        /// Finds the first and last cells that belong to row r by scanning columns 1 to
        /// ColumnCount, then records their range ends and their shared page. Any early return or
        /// exception leaves _rowPageValid false, so GetCellPageNumber falls back to each cell's own
        /// page.
        /// </summary>
        private void ComputeRowPageBracket(int r)
        {
            _rowPageRow = r;
            _rowPageValid = false;
            try
            {
                int cols = _tableInfo.ColumnCount;
                TableInformation.CellInformation firstCellOnRow = null;
                TableInformation.CellInformation lastCellOnRow = null;
                for (int c = 1; c <= cols; c++)
                {
                    TableInformation.CellInformation candidate = _tableInfo.PhysicalCell(r, c);
                    // A position whose cell reports a different RowIndex is skipped, so only cells
                    // of row r itself can set the bracket.
                    if (candidate == null || candidate.RowIndex != r)
                        continue;
                    if (firstCellOnRow == null) firstCellOnRow = candidate;
                    lastCellOnRow = candidate;
                }
                if (firstCellOnRow == null) return;

                int loEnd;
                Word.Range loRange = firstCellOnRow.WordCell.Range;
                // Each Range is released right after End is read, even if reading it throws.
                try { loEnd = loRange.End; } finally { ComCleanup.ReleaseComObject(loRange); }

                int hiEnd;
                Word.Range hiRange = lastCellOnRow.WordCell.Range;
                try { hiEnd = hiRange.End; } finally { ComCleanup.ReleaseComObject(hiRange); }

                if (hiEnd < loEnd) return;  // invalid shape, skip override

                int loPage = firstCellOnRow.PageNumber;
                // When only one cell belongs to the row, its page is reused rather than read a
                // second time.
                int hiPage = (object)firstCellOnRow == (object)lastCellOnRow ? loPage : lastCellOnRow.PageNumber;
                if (loPage != hiPage) return;  // first and last cells on different pages - no common row page

                _rowPageLoEnd = loEnd;
                _rowPageHiEnd = hiEnd;
                _rowPage = loPage;
                _rowPageValid = true;
            }
            catch
            {
                _rowPageValid = false;
            }
        }

        /// <summary>
        /// Builds the Table element with its rows and cells. Returns false without tagging when the
        /// table has no verification metadata; in that case the table is first selected and an
        /// error box is shown. Also returns false when a cell fails. Any exception is logged and
        /// rethrown.
        /// </summary>
        public override bool Tag()
        {
            Word.Range metaRange = null;

            try
            {
                if (!_table.IsMetaDataExist())
                {
                    _table.Select();
                    TopMostMessageBoxEx.Show(ResourceManager.GetString("MSG_NO_TABLE_VER_DATA"), ResourceManager.ApplicationName,
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return false;
                }

                string groupId = UniqueId;
                // metaRange is the same object as _tableRange, so the finally block releases the
                // table range.
                metaRange = _tableRange;


                // UALPageNumber is written on the table and its rows only for tables inside text
                // frames.
                bool saveStory = (_tableStory == WdStoryType.wdTextFrameStory);
                int start = metaRange.Start;
                int end = metaRange.End;
                string tableType = _table.GetMetaAtt(enMetaTags.TableType);
                string genVerTableData = _table.GetMetaAtt(enMetaTags.GenerateVerificationData);
                // int.Parse throws when TableType is missing or not a number, and the catch below
                // logs and rethrows that error.
                int nTableType = int.Parse(tableType);
                int rowCount = _tableInfo.RowCount;
                int colCount = _tableInfo.ColumnCount;
                int pageNo = _tableInfo.PageNumber;
                Word.Rectangle rectangle = _tableInfo.TextboxRectangle;
                bool withinTextColumn = _tableInfo.FitsWithinOneTextColumn;

                // The story hash is computed once, set on every TR, and copied from the TR onto
                // each cell.
                string storyID = MSWordUtility.BuildStoryHashID(pageNo, rectangle, metaRange);

                XmlNode node = Taggable._tagsDoc.CreateNode(XmlNodeType.Element, "Table", "");

                if (saveStory)
                    node.SetXMLAttributeValue(enMetaTags.UALPageNumber, PageNumber);

                XmlNode metaData = _table.GetMetaData();

                node.SetXMLAttributeValue(enMetaTags.UniqueID, UniqueId);

                node.SetXMLAttributeValue(enMetaTags.ConfidenceLevel, "0");


                node.SetXMLAttributeValue(enMetaTags.StartPosition, start.ToString());
                node.SetXMLAttributeValue(enMetaTags.EndPosition, end.ToString());
                node.SetXMLAttributeValue(enMetaTags.HashIdentifier, storyID);
                node.GetAllAttributes(metaData);

                // Tables that fit within one text column also get their bounding box, with two
                // decimals, and SpecialTable_i "Block".
                if (withinTextColumn)
                {
                    BoundingBox rectBBox = _tableInfo.BoundingBox;
                    node.SetXMLAttributeValue(enMetaTags.Top_i, rectBBox.Top.ToString("0.00"));
                    node.SetXMLAttributeValue(enMetaTags.Bottom_i, rectBBox.Bottom.ToString("0.00"));
                    node.SetXMLAttributeValue(enMetaTags.Right_i, rectBBox.Right.ToString("0.00"));
                    node.SetXMLAttributeValue(enMetaTags.Left_i, rectBBox.Left.ToString("0.00"));
                    node.SetXMLAttributeValue(enMetaTags.SpecialTable_i, "Block");
                }

                AddStructureNode(node, null);

                // Table metadata shared by all cells of the table.
                CellTagMeta metaWithoutGroup = new CellTagMeta
                {
                    TableType = nTableType,
                    HRows = int.Parse(_table.GetMetaAtt(enMetaTags.HeadingRows)),
                    HCols = int.Parse(_table.GetMetaAtt(enMetaTags.HeadColumns)),
                    GenerateSpeakText = _table.GetMetaAtt(enMetaTags.GenerateSpeakText) == "yes",
                    MetaData = metaData
                };

                // Only a layout table (type 0) whose GenerateVerificationData is "V" is tagged
                // column-wise. The row page override is switched off here, because each TR in this
                // pass spans many rows.
                if (nTableType == 0 && genVerTableData == "V")
                {
                    // Layout table with verification data: one node per physical column,
                    // holding that column's cells from top to bottom.
                    _rowPageEnabled = false;
                    for (int colIndex = 1; colIndex <= colCount; colIndex++)
                    {
                        XmlNode newRow = Taggable._tagsDoc.CreateNode(XmlNodeType.Element, "TR", "");
                        newRow.SetXMLAttributeValue(enMetaTags.UniqueID, UniqueId);
                        newRow.SetXMLAttributeValue(enMetaTags.ConfidenceLevel, "0");
                        newRow.SetXMLAttributeValue(enMetaTags.HashIdentifier, storyID);

                        if (saveStory)
                            newRow.SetXMLAttributeValue(enMetaTags.UALPageNumber, PageNumber);

                        node.AppendChild(newRow);
                        // rstart is seeded with the table end and rend with the table start, so
                        // the first cell lowers and raises them. With no cells in the column,
                        // StartPosition stays at the table end and EndPosition at the table start.
                        int rstart = end;
                        int rend = start;

                        for (int rowIndex = 1; rowIndex <= rowCount; rowIndex++)
                        {
                            // GridBefore is read for every row, and the TR attribute is
                            // overwritten each time it is positive, so the value that remains
                            // comes from the last such row.
                            int gridBefore = _tableInfo.GetGridBefore(rowIndex);
                            if (gridBefore > 0)
                                newRow.SetXMLAttributeValue(enMetaTags.GridBefore, gridBefore.ToString());

                            TableInformation.CellInformation cellInfo = _tableInfo.PhysicalCell(rowIndex, colIndex);
                            if (cellInfo == null)
                                continue;
                            Word.Range r = cellInfo.WordCell.Range;
                            try
                            {
                                int cellStart = r.Start;
                                int cellEnd = r.End;
                                if (cellStart < rstart) rstart = cellStart;
                                if (cellEnd > rend) rend = cellEnd;
                            }
                            finally
                            {
                                ComCleanup.ReleaseComObject(r);
                            }
                            // The whole pass stops with false as soon as one cell fails.
                            if (!GenerateTagsForCell(newRow, cellInfo, groupId, metaWithoutGroup))
                                return false;
                        }
                        newRow.SetXMLAttributeValue(enMetaTags.StartPosition, rstart.ToString());
                        newRow.SetXMLAttributeValue(enMetaTags.EndPosition, rend.ToString());
                    }
                }
                else
                {
                    // Data tables: one node per physical row, one <TD>/<TH> per physical cell.
                    _rowPageEnabled = UseRowPageNumber && _tableStory == WdStoryType.wdMainTextStory;
                    // Resetting the cached row makes the first cell of this pass build a fresh
                    // bracket.
                    _rowPageRow = -1;
                    for (int rowIndex = 1; rowIndex <= rowCount; rowIndex++)
                    {
                        XmlNode newRow = Taggable._tagsDoc.CreateNode(XmlNodeType.Element, "TR", "");
                        newRow.SetXMLAttributeValue(enMetaTags.UniqueID, UniqueId);
                        newRow.SetXMLAttributeValue(enMetaTags.ConfidenceLevel, "0");
                        newRow.SetXMLAttributeValue(enMetaTags.HashIdentifier, storyID);

                        if (saveStory)
                            newRow.SetXMLAttributeValue(enMetaTags.UALPageNumber, PageNumber);

                        node.AppendChild(newRow);
                        // The same min/max seeding is used as in the column pass, so the TR spans
                        // from its earliest cell start to its latest cell end.
                        int rstart = end;
                        int rend = start;

                        int gridBefore = _tableInfo.GetGridBefore(rowIndex);
                        if (gridBefore > 0)
                            newRow.SetXMLAttributeValue(enMetaTags.GridBefore, gridBefore.ToString());

                        for (int c = 1; c <= colCount; c++)
                        {
                            TableInformation.CellInformation cellInfo = _tableInfo.PhysicalCell(rowIndex, c);
                            if (cellInfo == null)
                                continue;
                            Word.Range r = cellInfo.WordCell.Range;
                            try
                            {
                                int cellStart = r.Start;
                                int cellEnd = r.End;
                                if (cellStart < rstart) rstart = cellStart;
                                if (cellEnd > rend) rend = cellEnd;
                            }
                            finally
                            {
                                ComCleanup.ReleaseComObject(r);
                            }
                            if (!GenerateTagsForCell(newRow, cellInfo, groupId, metaWithoutGroup))
                                return false;
                        }
                        newRow.SetXMLAttributeValue(enMetaTags.StartPosition, rstart.ToString());
                        newRow.SetXMLAttributeValue(enMetaTags.EndPosition, rend.ToString());
                    }
                }

                // Layout tables are marked TreatedAsVR on the table and its TR nodes. Types 1 to 3
                // get header links, which need the cell XmlNodes that GenerateTagsForCell stored.
                if (nTableType == 0)
                {
                    node.SetXMLAttributeValue(enMetaTags.TreatedAsVR, "yes");

                    foreach (XmlNode n in node.SelectNodes("TR"))
                        n.SetXMLAttributeValue(enMetaTags.TreatedAsVR, "yes");

                    foreach (XmlNode n in node.SelectNodes("TR/TD"))
                        n.SetXMLAttributeValue(enMetaTags.TreatedAsVR, "yes");
                }
                else if (nTableType == 1 || nTableType == 2 || nTableType == 3)
                {
                    GenerateLinkHeadersInfo(nTableType);
                }
            }
            catch (Exception e)
            {
                Log.Error(e);
                // The exception is rethrown after logging so the caller sees the failure; the
                // finally block still runs.
                throw;
            }
            finally
            {
                if (metaRange != null)
                    ComCleanup.ReleaseComObject(metaRange);
            }

            return true;
        }

        /// <summary>
        /// Keeps only the IDs in the comma list that name a cell tagged TH, in their given order,
        /// and drops empty entries. Example: "h1,,x7", where h1 is a TH and x7 has no cell, yields
        /// "h1". A list with no valid IDs yields an empty string.
        /// </summary>
        private string ValidateLinkedHeaders(TableInformation tableInfo, string LinkedHeaders)
        {
            string[] headerIds = LinkedHeaders.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            List<string> verifiedIds = new List<string>(headerIds.Length);
            foreach (string headerId in headerIds)
            {
                TableInformation.CellInformation pCell = tableInfo.GetCellFromCellID(headerId);
                if (pCell != null)
                {
                    if (pCell.Tag == "TH")
                        verifiedIds.Add(headerId);
                }
            }

            return string.Join(",", verifiedIds);
        }

        /// <summary>
        /// Sets HeaderIDs on each cell once all cells are tagged. Merged cells cover several grid
        /// positions, so each cell is handled only once, by ID. For each cell it looks left along
        /// the row for the nearest TH with Row or Both scope, and up the column for the nearest TH
        /// with Column or Both scope. A cell therefore gets at most two header IDs.
        /// </summary>
        private void GenerateLinkHeadersInfo(int tableType)
        {
            Dictionary<string, bool> processedCells = new Dictionary<string, bool>();// for merged cell, multiple rows or columns
            int rows = _tableInfo.RowCount;
            int cols = _tableInfo.ColumnCount;
            for (int row = 1; row <= rows; row++)
            {
                for (int col = 1; col <= cols; col++)
                {
                    TableInformation.CellInformation pCell = _tableInfo.GetVirtualCell(row, col);
                    if (pCell == null) continue;
                    if (processedCells.ContainsKey(pCell.ID)) continue;
                    processedCells[pCell.ID] = true;
                    // For type 3, headers given in the verification data are kept if at least one
                    // of them names a TH. The automatic search runs only when none survive.
                    if (!string.IsNullOrWhiteSpace(pCell.LinkedHeaders) && tableType == 3)
                    {
                        pCell.LinkedHeaders = ValidateLinkedHeaders(_tableInfo, pCell.LinkedHeaders);
                        pCell.XmlNode.SetXMLAttributeValue(enMetaTags.HeaderIDs, pCell.LinkedHeaders);
                        if (!string.IsNullOrWhiteSpace(pCell.LinkedHeaders))
                            continue;
                    }

                    string headerIDs = "";

                    //search to left until found
                    int tr = row;
                    int tc = col;
                    tc--;
                    TableInformation.CellInformation pHeadCell = null;
                    while (tc >= 1)
                    {
                        pHeadCell = _tableInfo.GetVirtualCell(tr, tc);
                        if (pHeadCell != null)
                        {
                            if (pHeadCell.Tag == "TH" && (pHeadCell.Scope == "Row" || pHeadCell.Scope == "Both"))
                            {
                                if (!headerIDs.Contains(pHeadCell.ID))
                                    headerIDs = headerIDs == "" ? pHeadCell.ID : (headerIDs + "," + pHeadCell.ID);
                                break;
                            }
                            // Subtracting ColumnSpan steps past a merged cell in one move, while
                            // an empty position moves one column.
                            tc -= pHeadCell.ColumnSpan;
                        }
                        else
                        {
                            tc--;
                        }
                    }

                    //search upward until found
                    tc = col;
                    tr--;
                    while (tr >= 1)
                    {
                        pHeadCell = _tableInfo.GetVirtualCell(tr, tc);
                        if (pHeadCell != null)
                        {
                            if (pHeadCell.Tag == "TH" && (pHeadCell.Scope == "Column" || pHeadCell.Scope == "Both"))
                            {
                                if (!headerIDs.Contains(pHeadCell.ID))
                                    headerIDs = headerIDs == "" ? pHeadCell.ID : (headerIDs + "," + pHeadCell.ID);
                                break;
                            }
                            // Subtracting RowSpan likewise steps past a vertically merged cell.
                            tr -= pHeadCell.RowSpan;
                        }
                        else
                        {
                            tr--;
                        }
                    }

                    // The result may be empty, and HeaderIDs is then written with an empty value.
                    pCell.LinkedHeaders = headerIDs;
                    pCell.XmlNode.SetXMLAttributeValue(enMetaTags.HeaderIDs, pCell.LinkedHeaders);
                }
            }
        }

        /// <summary>
        /// Table-wide values that Tag() reads once and passes to each GenerateTagsForCell call.
        /// </summary>
        internal struct CellTagMeta
        {
            public int TableType;
            public int HRows;
            public int HCols;
            public bool GenerateSpeakText;
            public XmlNode MetaData;
        }

        /// <summary>
        /// Creates the cell element under rowXmlNode, stores it in cellInfo.XmlNode for
        /// GenerateLinkHeadersInfo, and fills in its attributes. The tag depends on the table type.
        /// Type 0 gives P, type 1 makes the heading rows TH, and type 2 makes the heading rows and
        /// columns TH. Type 3 takes Caption, TH or TD, the scope, exclusion and linked headers from
        /// the verification data. The method returns true, and failures surface as exceptions.
        /// </summary>
        public bool GenerateTagsForCell(XmlNode rowXmlNode, TableInformation.CellInformation cellInfo, string groupId, CellTagMeta meta)
        {
            int tableType = meta.TableType;
            int headingRows = meta.HRows;
            int headingCols = meta.HCols;
            bool genSpeakText = meta.GenerateSpeakText;

            cellInfo.Tag = "TD";

            switch (tableType)
            {
                case 0:
                    cellInfo.Tag = "P";
                    break;
                case 1:
                    // At least the first row is a header: with HRows 0, row 1 is still TH with
                    // Column scope.
                    if (cellInfo.RowIndex <= Math.Max(headingRows, 1))
                    {
                        cellInfo.Tag = "TH";
                        cellInfo.Scope = "Column";
                    }
                    break;
                case 2:
                    if (cellInfo.ColumnIndex <= headingCols || cellInfo.RowIndex <= headingRows)
                        cellInfo.Tag = "TH";

                    // A cell that is in both a heading row and a heading column gets Column scope.
                    // Example: row 1, column 1 with HRows 1 and HCols 1.
                    if (cellInfo.ColumnIndex <= headingCols && cellInfo.RowIndex <= headingRows)
                        cellInfo.Scope = "Column";
                    else if (cellInfo.ColumnIndex <= headingCols)
                        cellInfo.Scope = "Row";
                    else if (cellInfo.RowIndex <= headingRows)
                        cellInfo.Scope = "Column";
                    break;
                case 3:{
                    string cellRange;
                    {
                        Word.Range r = cellInfo.WordCell.Range;
                        try { cellRange = r.Start + "," + r.End; } finally { ComCleanup.ReleaseComObject(r); }
                    }
                    // The cell's metadata is found first by its exact "start,end" range, then by
                    // row and column. When neither matches, the exception aborts Tag().
                    XmlNode metaTableNode = meta.MetaData.SelectSingleNode("cell[@Range='" + cellRange + "']") ??
                        meta.MetaData.SelectSingleNode("cell[@Row='" + cellInfo.RowIndex + "' and @Col='" + cellInfo.ColumnIndex + "']");
                    if (metaTableNode == null)
                        throw new Exception("Missing Verification Data, No header cells were specified.");
                    string isCaption = metaTableNode.GetXMLAttributeValue(enMetaTags.CaptionCell);
                    string isHeader = metaTableNode.GetXMLAttributeValue(enMetaTags.HeaderCell);
                    string exclude = metaTableNode.GetXMLAttributeValue(enMetaTags.ExcludeFromReading);
                    string linkedHeaders = metaTableNode.GetXMLAttributeValue(enMetaTags.HeaderIDs);


                    // Caption wins when both the caption and header flags are "yes".
                    cellInfo.Tag = isCaption == "yes" ? "Caption" : (isHeader == "yes" ? "TH" : "TD");
                    cellInfo.Scope = metaTableNode.GetXMLAttributeValue(enMetaTags.CellHeaderScope);
                    cellInfo.Exclude = exclude == "yes";
                    cellInfo.LinkedHeaders = linkedHeaders == null ? "" : linkedHeaders;}

                    break;
            }

            XmlNode node = Taggable._tagsDoc.CreateNode(XmlNodeType.Element, cellInfo.Tag, "");
            cellInfo.XmlNode = node;
            string hashId = rowXmlNode.GetXMLAttributeValue(enMetaTags.HashIdentifier);
            rowXmlNode.AppendChild(node);
            int cellStart;
            int cellEnd;
            int contentEnd;
            {
                Word.Range r = cellInfo.WordCell.Range;
                try
                {
                    cellStart = r.Start;
                    cellEnd = r.End;
                    // The cell's end position is the latest paragraph end within the cell;
                    // page ownership uses the cell range end.
                    Word.Paragraphs paragraphs = r.Paragraphs;
                    int paraCount = paragraphs.Count;
                    contentEnd = cellEnd;
                    for (int pi = 1; pi <= paraCount; pi++)
                    {
                        // Each paragraph and its range are released on every iteration, and the
                        // collection is released after the loop.
                        Word.Paragraph para = paragraphs[pi];
                        Word.Range pr = para.Range;
                        try
                        {
                            int paraEnd = pr.End;
                            if (paraEnd > contentEnd)
                                contentEnd = paraEnd;
                        }
                        finally
                        {
                            ComCleanup.ReleaseComObject(pr);
                            ComCleanup.ReleaseComObject(para);
                        }
                    }
                    ComCleanup.ReleaseComObject(paragraphs);
                }
                finally
                {
                    ComCleanup.ReleaseComObject(r);
                }
            }
            node.SetXMLAttributeValue(enMetaTags.UniqueID, UniqueId);
            node.SetXMLAttributeValue(enMetaTags.RowIndex, cellInfo.RowIndex.ToString());
            node.SetXMLAttributeValue(enMetaTags.ConfidenceLevel, "0");
            node.SetXMLAttributeValue(enMetaTags.ColumnIndex, cellInfo.ColumnIndex.ToString());
            node.SetXMLAttributeValue(enMetaTags.StartPosition, cellStart.ToString());
            node.SetXMLAttributeValue(enMetaTags.EndPosition, contentEnd.ToString());
            node.SetXMLAttributeValue(enMetaTags.ExcludeFromReading, cellInfo.Exclude ? "yes" : "no");
            node.SetXMLAttributeValue(enMetaTags.HeaderIDs, cellInfo.LinkedHeaders);
            node.SetXMLAttributeValue(enMetaTags.CellID, cellInfo.ID);

            node.SetXMLAttributeValue(enMetaTags.HashIdentifier, hashId);
            node.SetXMLAttributeValue(enMetaTags.Left_i, cellInfo.Left);
            node.SetXMLAttributeValue(enMetaTags.Right_i, cellInfo.Right);
            node.SetXMLAttributeValue(enMetaTags.Top_i, cellInfo.Top);
            node.SetXMLAttributeValue(enMetaTags.Bottom_i, cellInfo.Bottom);

            // #18031 - emit the per-cell UAL page number, with the same-row fixup
            // applied (see GetCellPageNumber).
            node.SetXMLAttributeValue(enMetaTags.UALPageNumber, GetCellPageNumber(cellInfo, cellEnd));
            node.SetXMLAttributeValue(enMetaTags.GroupID, groupId);
            node.SetXMLAttributeValue(enMetaTags.ColumnSpan, cellInfo.ColumnSpan.ToString());
            node.SetXMLAttributeValue(enMetaTags.RowSpan, cellInfo.RowSpan.ToString());
            node.SetXMLAttributeValue(enMetaTags.CellHeaderScope, cellInfo.Scope);
            // In a layout table, a cell with no group ID is excluded from reading, which
            // overwrites the value set above.
            if (tableType == 0 && groupId == null)
                node.SetXMLAttributeValue(enMetaTags.ExcludeFromReading, "yes");

            // Shading is optional: any error while reading it is ignored and the cell is still
            // tagged.
            try
            {
                AddStyleData(cellInfo, node);
            }
            catch (Exception)
            {
            }

            if (tableType > 0 && genSpeakText)
            {
                // Column-scoped header cells get no SpeakText. A type 3 TH cell may have no scope,
                // and then it gets one.
                if (!cellInfo.Tag.Equals("TH") || cellInfo.Scope != "Column")
                {
                    node.SetXMLAttributeValue(enMetaTags.SpeakText, cellInfo.SpeakText.Encode());
                }
            }

            return true;
        }

    }
}
