/*
 * Builds a model of one Word table for later analysis. The constructor first loads every Word cell
 * into a 1-based physical grid, shifting each cell right by its row's gridBefore. It then maps
 * each logical row_col position to the cell that covers it. When the cell count shows merged
 * cells, the table's WordOpenXML is parsed with the Open XML SDK to read gridSpan values and infer
 * row spans; a failure there marks the table as containing misaligned cells. CellInformation wraps
 * one Word cell, measures its position on first use, and builds its spoken text from header cells
 * found through the owning table's lookups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

using DocumentFormat.OpenXml.Wordprocessing;
using GarsaNex.PAW.Common;
using GarsaNex.PAW.Exceptions;
using DocumentFormat.OpenXml;
using Microsoft.Office.Interop.Word;

namespace GarsaNex.PAW.Converters.Word
{
    /// <summary>
    /// Both loading steps run in the constructor. A null Word table leaves the row and column
    /// counts at -1 and no cells loaded.
    /// </summary>
    public class TableInformation
    {
        #region fields

        public Microsoft.Office.Interop.Word.Rectangle TextboxRectangle = null;
        public int PageNumber = 0;
        public Microsoft.Office.Interop.Word.Table WordTable = null;
        public DocumentFormat.OpenXml.Wordprocessing.Table XmlTable = null;
        public string storyID = null;
        public int Type = 1;

        protected bool _containsVerticallyMergedCells = false;
        /// <summary>
        /// Set once during loading. True if any field in the table range passes IsSupportedField.
        /// </summary>
        protected bool _containsFormFields = false;

        /// <summary>
        /// Physical grid indexed [Word row, Word column + the row's gridBefore], sized one larger
        /// in each dimension so indices start at 1. Row 0 and column 0 stay null, as does any slot
        /// with no Word cell behind it.
        /// </summary>
        protected CellInformation[,] _cellsInfo = null;
        /// <summary>
        /// Zero-based by row: entry rowIndex-1 holds that row's gridBefore. It is allocated only
        /// when the table has rows.
        /// </summary>
        protected int[] _rowGridBefore;
        /// <summary>
        /// Logical map keyed "row_col". A cell spanning 2 rows and 2 columns appears under four
        /// keys, all pointing to the same CellInformation.
        /// </summary>
        private Dictionary<string, CellInformation> _completeCellsInfo = new Dictionary<string, CellInformation>();

        /// <summary>
        /// Set when the Word cell count differs from rows times Word columns. For example, 3 rows
        /// by 4 columns with one merged pair gives 11 cells, so this becomes true.
        /// </summary>
        private bool bContainSpans = false; //if the table contain spans we create from it white XML wich help to outcalc the span
        #endregion

        #region private data members

        /// <summary>
        /// Keyed "row,col" with Word's own unadjusted indices. GetCellInformation relies on this
        /// key form; if two cells share a key, the first one added is kept.
        /// </summary>
        private Hashtable _cells = new Hashtable();
        private bool _fitsWithinOneTextColumn = true;
        private BoundingBox _bbox = new BoundingBox();

        private float _tableWidth = -1;
        private float _tableLeft = float.PositiveInfinity;
        /// <summary>
        /// Set by GetNumberOfColumns when any row has a nonzero gridBefore.
        /// </summary>
        private bool _containsRowGridBefore = false;
        /// <summary>
        /// Set when CalcSpans throws; spans computed before the failure are kept.
        /// </summary>
        private bool _containsMisalignedCells = false;

        /// <summary>
        /// Cache used by SetColIndex, mapping a cell's Left value to the column index computed for
        /// it.
        /// </summary>
        private readonly Hashtable colIndex = new Hashtable();
        /// <summary>
        /// Both counts stay -1 until loading sets them. GetNumberOfColumns reuses the column count
        /// only when it is positive.
        /// </summary>
        private int _columnCount = -1;
        private int _rowCount = -1;

        #endregion
        
        #region constructor

        public TableInformation(string storyID, int pageNo, Microsoft.Office.Interop.Word.Rectangle rect, Microsoft.Office.Interop.Word.Table wordTable, int tableIndex, int tablesCount)
        {
            // Loading must come before CreateLogicalCellsList, which reads the grid, counts and
            // spans that loading fills.
            this.storyID = storyID;
            LoadTableInformation(pageNo, rect, wordTable, tableIndex, tablesCount);
            CreateLogicalCellsList();
        }
        /// <summary>
        /// Reads the gridBefore w:val of one w:tr in the given WordOpenXML, using the 1-based row
        /// numbers its caller passes. A missing, empty or non-numeric value yields 0.
        /// </summary>
        public int GetGridBefore(string xml, int rowIndex)
        {
            int gridBefore = 0;
            string s = XMLUtilities.getAttributeIndexedValue(xml, "//w:tbl/w:tr", rowIndex, "/w:trPr/w:gridBefore", "w:val");
            if ((s == null) || (s.Length == 0)) { return gridBefore; }
            if (int.TryParse(s, out gridBefore)) { return gridBefore; } else { return 0; }
        }
        /// <summary>
        /// Returns the cached gridBefore for a 1-based row. It returns 0 before the cache exists or
        /// for row 0 and below.
        /// </summary>
        public int GetGridBefore(int rowIndex)
        {
            if ((_rowGridBefore != null) && (rowIndex > 0))
            {
                return _rowGridBefore[rowIndex - 1];
            }
            else
            { return 0; }
        }

        /// <summary>
        /// Computes the physical column count as Word's column count plus the largest gridBefore in
        /// any row, and fills _rowGridBefore along the way. _rowGridBefore must already hold at
        /// least one slot per row.
        /// </summary>
        protected int GetNumberOfColumns(Microsoft.Office.Interop.Word.Table table)
        {
            int numColumns = 0;
            int max = 0;
            int gridBefore;
            int rows;

            // After the first successful computation, the cached count is returned and
            // _rowGridBefore is left untouched.
            if (_columnCount > 0) { return _columnCount; }

            if (table != null)
            {
                rows = table.Rows.Count;
                numColumns = table.Columns.Count;

                // The table XML is fetched once and reused for every per-row query below.
                string wordOpenXml = table.Range.WordOpenXML;
                // Probe for any gridBefore in the table; when none is found, every row gets 0
                // without per-row XML queries.
                string s = XMLUtilities.getAttributeValue(wordOpenXml, "//w:tbl/w:tr/w:trPr/w:gridBefore", "w:val");

                // If we have a gridBefore attribute in the table then make note of that
                if (s.Length == 0)
                {
                    for (int i = 1; i <= rows; i++)
                    {
                        _rowGridBefore[i - 1] = 0;
                    }
                }
                else
                {
                    for (int i = 1; i <= rows; i++)
                    {
                        gridBefore = GetGridBefore(wordOpenXml, i);
                        if (gridBefore > 0) { _containsRowGridBefore = true; }
                        _rowGridBefore[i - 1] = gridBefore;
                        if (gridBefore > max) { max = gridBefore; }
                    }
                }
            }

            // Example: 4 Word columns, with row 2 at gridBefore 1 and row 3 at gridBefore 2, gives
            // 4 + 2 = 6 physical columns.
            numColumns += max;
            return numColumns;


        }
        /// <summary>
        /// Maps a Word column to its slot in the physical grid by adding the row's gridBefore. For
        /// example, row 3 with gridBefore 2 turns Word column 1 into slot 3. Non-positive indices
        /// come back unchanged.
        /// </summary>
        public int getAdjustedColumnIndex(int rowIndex, int colIndex)
        {
            if ((_rowGridBefore != null) && (rowIndex > 0) && (colIndex > 0))
            { return colIndex + _rowGridBefore[rowIndex - 1]; }
            else
            { return colIndex; }
        }
        /// <summary>
        /// Decides which Word fields count as form content. Checkboxes, text inputs, drop-downs and
        /// page references count. ActiveX controls count only when their class type starts with one
        /// of the listed forms prefixes. A null field or any other type does not count.
        /// </summary>
        public static bool IsSupportedField(Microsoft.Office.Interop.Word.Field field)
        {
            if (field != null)
            {
                switch (field.Type)
                {
                    case Microsoft.Office.Interop.Word.WdFieldType.wdFieldFormCheckBox:
                        // Reading the checkbox value serves only as a probe. If the read throws,
                        // the field is rejected; if the form field cannot be obtained, it is still
                        // accepted.
                        try
                        {
                            Microsoft.Office.Interop.Word.FormField f = MSWordUtility.GetFormField(field);
                            if (f != null)
                            {
                                bool b = f.CheckBox.Value;
                                b.ToString();
                            }
                        }
                        catch { return false; }
                        return true;
                    case Microsoft.Office.Interop.Word.WdFieldType.wdFieldFormTextInput:
                    case Microsoft.Office.Interop.Word.WdFieldType.wdFieldFormDropDown:
                        return true;
                    case Microsoft.Office.Interop.Word.WdFieldType.wdFieldOCX:
                        // The class type is lowercased first, so the prefix test ignores case.
                        string s = field.OLEFormat.ClassType.ToLower();
                        if (s.StartsWith("forms.textbox.") || s.StartsWith("forms.checkbox.") || s.StartsWith("forms.label.") ||
                            s.StartsWith("forms.optionbutton.") || s.StartsWith("forms.combobox.") || s.StartsWith("forms.commandbutton.") ||
                            s.StartsWith("forms.listbox.") || s.StartsWith("forms.togglebutton.") || s.StartsWith("forms.spinbutton.") ||
                            s.StartsWith("forms.scrollbar."))
                        {
                            return true;
                        }
                        // An ActiveX control with an unlisted class leaves the switch and reaches
                        // the final false.
                        break;
                    case Microsoft.Office.Interop.Word.WdFieldType.wdFieldPageRef:
                        return true;
                    default: return false;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns true at the first supported field, iterating Word's 1-based Fields collection.
        /// Any exception while reading the range or its fields gives false.
        /// </summary>
        protected bool RangeContainsFormFields(Microsoft.Office.Interop.Word.Range range)
        {
            try
            {
                if (range != null)
                {
                    Microsoft.Office.Interop.Word.Fields fields = range.Fields;
                    if ((fields != null) && (fields.Count > 0))
                    {
                        int fieldsCount = fields.Count;

                        for (int j = 1; j <= fieldsCount; j++)
                        {
                            Microsoft.Office.Interop.Word.Field field = fields[j];
                            if (IsSupportedField(field))
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            catch { }
            return false;
        }

        /// <summary>
        /// Fills _completeCellsInfo by walking physical cells row by row. Each cell is placed in
        /// the first free logical slots of its row, repeated for every row it spans. Cells from
        /// earlier rows that span downward already occupy keys in later rows, so later cells are
        /// pushed right past them. Spans are 1 unless CalcSpans ran.
        /// </summary>
        private void CreateLogicalCellsList()
        {
            int numCol = _columnCount;
            int numRow = _rowCount;
            int rowIndex = 0;

            _completeCellsInfo.Clear();

            for (int physicalRowIdx = 1; physicalRowIdx <= numRow; physicalRowIdx++)
            {
                for (int physicalColIdx = 1; physicalColIdx <= numCol; physicalColIdx++)
                {
                    // Resets for every cell, so placement always scans from logical column 1 and
                    // relies on the skip loop below to find free slots.
                    int logicalColIdx = 1;
                    rowIndex = physicalRowIdx;

                    CellInformation cellInfo = _cellsInfo[physicalRowIdx, physicalColIdx];
                    if (cellInfo == null)
                    {
                        continue;
                    }
                    int rowspan = cellInfo.RowSpan;
                    int colspan = cellInfo.ColumnSpan;
                    int defaultLogicalColIdx = logicalColIdx;

                    // Example: a 2x2 cell in row 1, after column 1 is taken, fills 1_2 and 1_3.
                    // The pointer ends at 4, steps back by 2 to 2, and the cell then fills 2_2 and
                    // 2_3.
                    for (int rowIdx = 0; rowIdx < rowspan; rowIdx++)
                    {
                        if (rowIdx == 0)
                            logicalColIdx = defaultLogicalColIdx;
                        else
                        {
                            //when in multi-row col-spanned cell, the column pointer gets incremented
                            //as it would have done for a new cell, meaning it has to be moved back before each row iteration 
                            logicalColIdx -= cellInfo.ColumnSpan;
                        }
						
                        for (int colIdx = 0; colIdx < colspan; colIdx++)
                        {
                            string key = String.Format("{0}_{1}", rowIndex, logicalColIdx);
                            // Skips keys already claimed by earlier cells, including downward
                            // spans from rows above.
                            while (_completeCellsInfo.ContainsKey(key))
                            {
                                key = String.Format("{0}_{1}", rowIndex, ++logicalColIdx);
                            }
                            _completeCellsInfo[key] = cellInfo;
                            logicalColIdx++;
                        }
                        // The next spanned row of the same cell goes to the following logical row.
                        rowIndex++;
                    }
                }
            }
        }

        /// <summary>
        /// Assigns a column index from the cell's horizontal position rather than Word's index. The
        /// cache is keyed by Left, so cells sharing a Left value get the same result. Reading Left
        /// may trigger Word measurement of this and other cells.
        /// </summary>
        public void SetColIndex(ref CellInformation cell)
        {
            // A cache miss computes the index once for this Left value; later calls reuse it.
            object n = colIndex[cell.Left];
            if (n == null)
            {
                n = 1;
                int numCol = _columnCount;
                int numRow = _rowCount;
                for (int row = 1; row <= numRow; row++)
                {
                    int c = 1;
                    int col = 1;
                    while (col <= numCol)
                    {

                        CellInformation tmpCell = _cellsInfo[row, col];
                        if (tmpCell == null)
                        {
                        }
                        else if (tmpCell.Left + (tmpCell.Right - tmpCell.Left) / 2 <= cell.Left)
                            c++;
                        else
                        {
                            break;
                        }
                        col++;
                    }
                    // The widest row decides, so the result is the largest count over all rows.
                    n = Math.Max((int)n, c);
                }
                colIndex[cell.Left] = n;
            }
            cell.ColumnIndex = (int)n;
        }
        
        /// <summary>
        /// Reads the Word table into the physical grid and, when merged cells exist, derives spans
        /// from the table XML. A null table returns at once and leaves everything unset.
        /// </summary>
        public void LoadTableInformation(int pageNo, Microsoft.Office.Interop.Word.Rectangle rect, Microsoft.Office.Interop.Word.Table wordTable, int tableIndex, int tablesCount)
        {
         
            if (wordTable == null)
                return;
            
            // Progress is reported in 8000-unit steps per table. Table 2 of 4 reports 8000 out of
            // 32000.
            float progress = (tableIndex - 1) * 8000;
            int max = tablesCount * 8000;
            Globals.StatusEvent?.Invoke(progress, max, ResourceManager.GetString("MSG_LOADING_TABLE") + " " + tableIndex.ToString() + "/" + tablesCount.ToString() + "...");

            WordTable = wordTable;
            TextboxRectangle = rect;
            PageNumber = pageNo;

            Microsoft.Office.Interop.Word.Range range = null;
            range = wordTable.Range;
            // Runs before the try, so only its own internal catch guards it.
            _containsFormFields = RangeContainsFormFields(range);
            Microsoft.Office.Interop.Word.Cells cells = range.Cells;
            try
            {
                _rowCount = wordTable.Rows.Count;
				
				// Must precede GetNumberOfColumns, which writes each row's gridBefore into this
				// array.
				if( _rowCount!=0)
                    _rowGridBefore = new int[_rowCount];

                _columnCount = GetNumberOfColumns(wordTable);

                // An empty table returns here with no grid allocated; the finally block still
                // releases the COM objects.
                if ((_rowCount == 0) || (_columnCount == 0))
                {
                    return;
                }

                // One extra row and column so Word's 1-based indices can be used directly.
                _cellsInfo = new CellInformation[_rowCount + 1, _columnCount + 1];

                int cellCount = cells == null ? 0 : cells.Count;
                bool hyperLinks = range.Hyperlinks.Count > 0;

                // Compares against Word's column count, not the gridBefore-widened count.
                bContainSpans = (cells.Count != (_rowCount * wordTable.Columns.Count));
                foreach (Microsoft.Office.Interop.Word.Cell wordCell in cells)
                {
                    if (wordCell == null)
                        continue;

                    // Cells are placed by adjusted column, so rows with gridBefore leave their
                    // leading slots null.
                    int colIndex = getAdjustedColumnIndex(wordCell.RowIndex, wordCell.ColumnIndex);

                    CellInformation cellInfo = new CellInformation(this, wordCell);
                    _cellsInfo[wordCell.RowIndex, colIndex] = cellInfo;

                    // This key uses Word's unadjusted column index, unlike the grid slot above.
                    string cellKey = wordCell.RowIndex.ToString() + "," + wordCell.ColumnIndex.ToString();
                    if (_cells[cellKey] == null)
                        _cells.Add(cellKey, cellInfo);   //cells added based on rowIndex,columnIndex from word
                }
                if (bContainSpans)
                {
                    // Only tables with merged cells pay for parsing the XML into an Open XML
                    // Table, which CalColumnSpan reads.
                    string xstr = XMLUtilities.GetXMLTable(range.WordOpenXML);
                    this.XmlTable = new DocumentFormat.OpenXml.Wordprocessing.Table(xstr);
                    CalcSpans();
                }
               
            }

            catch (Exception ex)
            {
                // PAWUnsupportedFeatureException passes through; any other error becomes a
                // PAWUnsupportedFeatureException with the generic unsupported-table message.
                if (ex is PAWUnsupportedFeatureException)
                    throw ex;
                else
                    throw new PAWUnsupportedFeatureException(ResourceManager.GetString("MSG_TABLE_NOT_SUPPORTED_UNKNOWN"));
            }
            finally
            {
                // Releases the COM objects on every path, including the early returns and thrown
                // errors.
                if (cells != null) ComCleanup.ReleaseComObject(cells);
                if (range != null) ComCleanup.ReleaseComObject(range);
            }
        }


        /// <summary>
        /// Sets ColumnIndex and ColumnSpan for every cell, then RowSpan. Reference rows, which have
        /// no empty slot, keep a span of 1. Cells in other rows take their gridSpan from the XML,
        /// unless the row holds a single cell judged to fill the width. Any exception sets the
        /// misaligned flag instead of propagating.
        /// </summary>
        private void CalcSpans() 
        {
            try
            {
                int nCols = _columnCount;
                int nRows = _rowCount;
                int index;
                // A row with every physical slot filled has no merges, so its cells keep span 1.
                List<int> listReferanceRowIndex = GetReferanceRowIndex(nCols, nRows);
                bool? isReferanceRow=null;
                //Calc the column span
                for (int r = 1; r <= nRows; r++)
                {

                    index = 1;
                    for (int c = 1; c <= nCols; c++)
                    {
                        CellInformation cell = _cellsInfo[r, c];
                        // An empty slot still advances the logical index by one column.
                        if( cell==null){index++;continue;}
                        cell.ColumnIndex = index;
                        if (!listReferanceRowIndex.Contains(r))
                        {
                            //Optimaize reads from xml about Left Phis position 
                            if(c==1)
                                isReferanceRow = IsCelTakeEntireRow(r,nCols);
                            else
                                isReferanceRow = false;
                            if (isReferanceRow.Value == true)
                            {
                                cell.ColumnSpan = nCols;
                                isReferanceRow = false;
                            }
                            else
                                CalColumnSpan(cell, r, c - GetGridBefore(r));
                        }
                        // Example: spans 2 and 1 starting at index 1 give ColumnIndex 1 and 3, and
                        // the next index is 4.
                        index += cell.ColumnSpan;
                    }
                }
                //calc the Row span only if the col span equel 1          
                for (int r = 1; r < nRows; r++)
                {
                    for (int c = 1; c <= nCols; c++)
                    {
                        CellInformation cell = _cellsInfo[r, c];
                        if (cell == null) continue;
                        CalRowSpan(cell, r, nRows);
                    }
                }
            }
            catch(Exception) {_containsMisalignedCells = true;}
        }

        /// <summary>
        /// Counts slot 1 unconditionally, then each following null slot up to Cols-1, stopping at
        /// the first filled one. The result is true when slots 2 through Cols-1 are all null; slot
        /// Cols is never inspected. For example, with Cols 4 and slots 2 and 3 empty, the count is
        /// 3, which equals Cols-1. With Cols 1, the loop does not run and the result is true.
        /// </summary>
        private bool? IsCelTakeEntireRow(int row,int Cols)
        {
            int countNulls = 0;
            for (int j = 1; j < Cols; j++)
            {
                if (_cellsInfo[row, j] == null || countNulls == 0)
                    countNulls++;
                else break;
            }
            return (countNulls == Cols-1);

        }
        /// <summary>
        /// Returns the 1-based rows whose physical slots 1..Cols are all non-null.
        /// </summary>
        private List<int> GetReferanceRowIndex(int Cols, int Rows)
        {
            List<int> listReferanceRowIndex = new List<int>();
            for (int r = 1; r <= Rows; r++)
            {
                for (int c = 1; c <= Cols; c++)
                {
                    if (_cellsInfo[r, c] == null)
                        break;
                    
                    if (c == Cols)
                        listReferanceRowIndex.Add(r);
                }
            }
            return listReferanceRowIndex;
            
        }

        /// <summary>
        /// Reads a cell's gridSpan from the parsed XML table by position. The row is the
        /// rowIndex-th w:tr after the first one, and the cell is the colIndex-th w:tc after the
        /// row's first one. This assumes rows and cells are contiguous children. A missing gridSpan
        /// gives a span of 1.
        /// </summary>
        private void CalColumnSpan(CellInformation cell, int rowIndex, int colIndex)
        {
            int i = 0;
            TableRow RowChild = null;
            int count = cell._tableInfo.XmlTable.ChildElements.Count;
            // Skips non-row children such as table properties and grid to find the first w:tr.
            while( RowChild == null && i < count )
            {
                RowChild = cell._tableInfo.XmlTable.ChildElements[i] as TableRow; 
                i++;               
            }
            if (i < count)
            {
                i--;
                // Example: with children tblPr, tblGrid, tr, tr, the loop stops with i at 3. It
                // steps back to 2, and rowIndex 2 moves it to 3, the second w:tr.
                i += rowIndex - 1;
            }            
            RowChild = cell._tableInfo.XmlTable.ChildElements[i] as TableRow; 

            TableCell CellChild = null;
            i = 0;
            int countCells = RowChild.ChildElements.Count;
            // Skips row properties to find the first w:tc, then offsets by colIndex in the same
            // way.
            while (CellChild == null && i < countCells)
            {
                CellChild = RowChild.ChildElements[i] as TableCell;
                i++;
            }
            if (i < countCells)
            {
                i--;
                i += colIndex - 1;
            }
            CellChild = RowChild.ChildElements[i] as TableCell;
            // GridSpan derives from DecimalNumberType, so the cast gives access to its integer
            // Val.
            if (CellChild.TableCellProperties.GridSpan != null)
              cell.ColumnSpan = ((DecimalNumberType)CellChild.TableCellProperties.GridSpan).Val;
            else
            {
                cell.ColumnSpan = 1;
            }
        }

        /// <summary>
        /// Extends a cell downward until a later row has a cell covering its ColumnIndex. Without
        /// such a row, the span runs to the last row. ColumnIndex is used directly as the slot to
        /// search from.
        /// </summary>
        private void CalRowSpan(CellInformation cell,int row,int rows)
        {
            int Row = 0;
            bool Span=false;
            for (Row = row + 1; Row <= rows; Row++)
            {
                // Scans leftward from the cell's column for the nearest filled slot in the
                // candidate row.
                for (int j = cell.ColumnIndex; j > 0; j--)
                {
                    CellInformation tempCell = _cellsInfo[Row, j];
                    if (tempCell != null)
                    {
                        // That cell covers this column when its start plus span passes it.
                        // Example: a cell at index 3 with span 1 gives 3 + 1 = 4 > 3, so the span
                        // ends.
                        Span = ((tempCell.ColumnSpan + tempCell.ColumnIndex) > cell.ColumnIndex); break;
                    }
                }
                if (Span == true) break;
            }
            // Example: a cell in row 1 that meets a covering cell in row 3 gets RowSpan 3 - 1 = 2.
            // With no covering cell among 4 rows, Row ends at 5 and the span is 4.
            cell.RowSpan = (Row - row) >= 1 ? Row - row : 1;
        }

        #endregion

        #region public properties

        public bool FitsWithinOneTextColumn
        {
            get { return _fitsWithinOneTextColumn; }
        }

        public BoundingBox BoundingBox
        {
            get { return _bbox; }
        }
        

        public float TableWidth
        {
            get { return _tableWidth; }
        }

        public float TableLeft
        {
            get { return _tableLeft; }
        }

        public bool ContainsMisalignedCells
        {
            get { return _containsMisalignedCells; }
        }


        #endregion

        #region public properties

        public bool ContainsFormFields { get { return _containsFormFields; } }

        /// <summary>
        /// Queries Word on each read rather than caching.
        /// </summary>
        public bool ContainsImages { get { return (WordTable.Range.InlineShapes.Count > 0); } }

        public int ColumnCount
        {
            get { return _columnCount; }
        }

        public int RowCount
        {
            get { return _rowCount; }
        }
        #endregion

        #region public methods


        /// <summary>
        /// Looks up by Word's own row and column indices in the "row,col" map. A null Word cell or
        /// an unknown position gives null.
        /// </summary>
        public CellInformation GetCellInformation(Microsoft.Office.Interop.Word.Cell wordCell)
        {
            if (wordCell == null)
                return null;
            return (CellInformation)_cells[wordCell.RowIndex.ToString() + "," + wordCell.ColumnIndex.ToString()];
        }

        /// <summary>
        /// Logical lookup in the "row_col" map; a position no cell covers gives null.
        /// </summary>
        public CellInformation GetVirtualCell(int row, int col)
        {
            string key = row.ToString() + "_" + col.ToString();

            if (_completeCellsInfo.ContainsKey(key))
                return _completeCellsInfo[key];
            else
                return null;
        }

        /// <summary>
        /// Physical grid access; row 0 or column 0 always yields null.
        /// </summary>
        public CellInformation this[int row, int col]
        {
            get { return _cellsInfo[row, col]; }
        }

        /// <summary>
        /// Linear search of the physical grid for a matching hashed ID; the first match in
        /// row-major order wins.
        /// </summary>
        public CellInformation GetCellFromCellID(string id)
        {
            int numRow = _rowCount;
            int numCol = _columnCount;
            for (int r = 1; r <= numRow; r++)
            {
                for (int c = 1; c <= numCol; c++)
                {
                    CellInformation cell = _cellsInfo[r, c];
                    if (cell != null)
                    {
                        if (cell.ID == id)
                            return cell;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Receives a cell ID in the form nn_nn, where each value (before and after the underscore) is an integer starting
        /// with 1.  The value before the underscore is the Row number of the cell, while the value after the underscore
        /// is the cell number in that row
        /// </summary>
        /// <param name="id">cell ID in the form row_cell</param>
        public CellInformation GetCellFromID(string id)
        {
            
                // Indexes the physical grid directly. A malformed number makes int.Parse throw
                // FormatException, and out-of-range values throw from the array access.
                char[] delimChars = { '_' };
                string[] tokens = id.Split(delimChars);
                int rowNum = int.Parse(tokens[0]);
                int colNum = int.Parse(tokens[1]);

                CellInformation cell = _cellsInfo[rowNum, colNum];

                return cell;
            
        }

        /// <summary>
        /// Collects the Word ranges of every physical cell in the rows covered by the logical cell
        /// at (row, col). LogicalCell throws when nothing covers that position.
        /// </summary>
        public ArrayList GetRowRanges(int row, int col)
        {
            ArrayList ar = new ArrayList();

            CellInformation cell = LogicalCell(row, col);
            for (int r = row; r < (row + cell.RowSpan); r++)
            {
                for (int c = 1; c <= ColumnCount; c++)
                {
                    CellInformation tmpCell = _cellsInfo[r, c];
                    if (tmpCell != null)
                        ar.Add(tmpCell.WordCell.Range);
                }
            }
            return ar;
        }

        // We access cells by their physical RowIndex and ColIndex, which Word may think of slightly differently.
        public CellInformation PhysicalCell(int row, int col)
        {
            // Only upper bounds are checked; row or column 0 returns the empty border slot.
            if (row > RowCount || col > ColumnCount)
                return null;
            return _cellsInfo[row, col];
        }

        /// <summary>
        /// Unlike GetVirtualCell, the Dictionary indexer throws KeyNotFoundException for an
        /// uncovered position.
        /// </summary>
        public CellInformation LogicalCell(int row, int col)
        {
            string key = String.Format("{0}_{1}", row, col);

            CellInformation cell;
            cell = _completeCellsInfo[key];

            return cell;

        }

        #endregion

        #region private classes

        /// <summary>
        /// Wraps one Word cell: font and text are read at construction, geometry on first access,
        /// and ID and SpeakText are cached after their first computation.
        /// </summary>
        public class CellInformation
        {
            // When reading table data from Word, we usually get back a hold of the owner TableInformation instance
            // so that we can call its method in doing table analyzes.
            public TableInformation _tableInfo;

            #region fields

            public Microsoft.Office.Interop.Word.Cell WordCell;
            /// <summary>
            /// Copied from the Word cell at construction and used as the right edge when position
            /// measurement fails.
            /// </summary>
            public float Width;

            public string FontName;
            public float FontSize;
            public bool FontBold;
            public bool FontItalic;
            public int RangeStart;
            public int RangeEnd;
            public string Text;
            /// <summary>
            /// SpeakText matches header cells against the values "Column" and "Row".
            /// </summary>
            public string Scope;
            public bool Exclude;
            /// <summary>
            /// Comma-separated IDs in row_col form, each resolved through GetCellFromID against the
            /// physical grid.
            /// </summary>
            public string LinkedHeaders;
            private string _Id;
            public string Tag;
            public float LeftPosition;
            public float RightPosition;
            public float LeftOffset;
            public float RightOffset;


            /// <summary>
            /// XML cell node
            /// </summary>
            public System.Xml.XmlNode XmlNode { get; set; }

            #endregion

            #region private properties
            /// <summary>
            /// Set to true at the start of measurement, so a failed measurement is not retried and
            /// its fallback values stay.
            /// </summary>
            private bool _positionCalculated = false;
            private float _left = 0;
            private float _right = 0;
            private float _top = 0;
            private float _bottom = 0;
            private string _speakText = null;

            #endregion

            /// <summary>Determines if UseSingleWidthRead is true, in which case it only reads the Width properties, or if it should
            /// also try to obtain the Left/Right boundaries of the text in the cell's Range</summary>
            private void CalculatePosition()
            {
                if (_positionCalculated)
                    return;

                _positionCalculated = true;
                Microsoft.Office.Interop.Word.Range range = null;
                try
                {
                    range = WordCell.Range;
                    Utility.GetRangeTopAndBottom(range, out _top, out _bottom);

                    float x0 = -1, x1 = -1;
                    // The chosen width is Width unless it equals the listed constant, in which
                    // case PreferredWidth is used. In single-read mode, Width is fetched from Word
                    // once and reused for the text measurement.
                    float wdcellW = UseSingleWidthRead ? WordCell.Width : 0.0f;
                    float wdpref = UseSingleWidthRead
                                    ? wdcellW != 9.999999E+06f ? wdcellW : WordCell.PreferredWidth
                                    : WordCell.Width != 9.999999E+06f ? WordCell.Width : WordCell.PreferredWidth;
                    if (UseSingleWidthRead)
                        Utility.GetRangeLeftAndRight(range, out x0, out x1, wdcellW);
                    else
                        Utility.GetRangeLeftAndRight(range, out x0, out x1);

                    float middle = (x0 + x1) / 2;
                    // Places the box by paragraph alignment. For text from 100 to 160 with width
                    // 80, centered gives left 90 and right 170, and right-aligned gives left 80
                    // and right 160.
                    switch (range.ParagraphFormat.Alignment)
                    {
                        case Microsoft.Office.Interop.Word.WdParagraphAlignment.wdAlignParagraphCenter:
                            _left = middle - wdpref / 2;
                            break;
                        case Microsoft.Office.Interop.Word.WdParagraphAlignment.wdAlignParagraphLeft:
                            _left = x0;
                            break;
                        case Microsoft.Office.Interop.Word.WdParagraphAlignment.wdAlignParagraphRight:
                            _left = x1 - wdpref;
                            break;
                        default:
                            _left = x0;
                            break;
                    }
                    _right = _left + wdpref;
                }
                catch
                {
                    // On any measurement error, the box falls back to horizontal 0 to Width with
                    // zero top and bottom.
                    _left = 0;
                    _right = Width;
                    _top = 0;
                    _bottom = 0;
                }
                finally
                {
                    if (range != null) ComCleanup.ReleaseComObject(range);
                }
            }

            /// <summary>
            /// The four position properties share one lazy measurement; whichever is read first
            /// triggers it.
            /// </summary>
            public float Left
            {
                get
                {
                    if (!_positionCalculated)
                        CalculatePosition();
                    return _left;
                }
            }

            public float Right
            {
                get
                {
                    if (!_positionCalculated)
                        CalculatePosition();
                    return _right;
                }
            }

            public float Top
            {
                get
                {
                    if (!_positionCalculated)
                        CalculatePosition();
                    return _top;
                }
            }

            public float Bottom
            {
                get
                {
                    if (!_positionCalculated)
                        CalculatePosition();
                    return _bottom;
                }
            }

            public int PageNumber
            {
                // Asks Word on every read for the page where the cell's range ends.
                get { return (int)WordCell.Range.Information[WdInformation.wdActiveEndPageNumber]; }
            }

            public String ID
            {
                get 
                {
                    if ((_Id == null) || (_Id == ""))
                    {
                        // Built once from the story type name, row, column and range start
                        // concatenated as a string, then hashed and made positive. Math.Abs throws
                        // OverflowException if the hash is int.MinValue.
                        _Id = Math.Abs((WordCell.Range.StoryType.ToString() + WordCell.RowIndex + WordCell.ColumnIndex + WordCell.Range.Start).GetHashCode()).ToString();
                    }
                    return _Id;
                }
            }

            // Finds the text and linked headers, manages special word behavior by text content
            public string SpeakText
            {
                get
                {
                    // Built once, then cached. Tag must already be set, because it is
                    // dereferenced. Header cells keep their own text. Other cells get header text
                    // prepended: either from explicit LinkedHeaders, or from column headers above
                    // and row headers to the left. Header text has the empty-cell message removed.
                    string emptyCellMsg = ResourceManager.GetString("MSG_EMPTY_CELL");
                    if (_speakText == null)
                    {
                        _speakText = WordCell.Range.Text;
                        if (StringUtility.IsStringEmpty(_speakText))
                            _speakText = emptyCellMsg;

                        if (!Tag.Equals("TH"))
                        {
                            if ((LinkedHeaders != null) && (LinkedHeaders != ""))
                            {
                                // Explicit linked headers: prepend the text of each of those header cells.
                                char[] delim = { ',' };
                                // Each linked header is prepended in turn, so the last ID listed
                                // ends up first in the spoken text.
                                string[] headerIDs = LinkedHeaders.Split(delim);
                                foreach (string headerID in headerIDs)
                                {
                                    CellInformation linkedHeaderCell = _tableInfo.GetCellFromID(headerID);
                                    if (linkedHeaderCell.SpeakText != emptyCellMsg)
                                        _speakText = linkedHeaderCell.SpeakText.Replace(emptyCellMsg, "") + " " + _speakText;
                                }
                            }
                            else
                            {
                                // Otherwise, go with the column headers above and the row headers to the left.
                                bool found = false;
                                // Scans upward in the logical map and skips headers whose scope is
                                // not Column. Once a header has been found, the scan stops at the
                                // first non-header. Nearer headers are prepended first, so the
                                // text reads top to bottom, for example "Year Q1 10".
                                for (int i = RowIndex - 1; i > 0; i--)
                                {
                                    CellInformation headerCell = _tableInfo.GetVirtualCell(i, ColumnIndex);
                                    if (headerCell != null && headerCell.Tag.Equals("TH"))
                                    {
                                        if (headerCell.Scope != "Column") continue;
                                        found = true;
                                        if (headerCell.SpeakText != emptyCellMsg)
                                            _speakText = headerCell.SpeakText.Replace(emptyCellMsg, "") + " " + _speakText;
                                        // Jumps over the rest of a multi-row header so it is read
                                        // only once.
                                        i -= headerCell.RowSpan - 1;
                                    }
                                    else if (found == true)
                                        break;
                                }

                                found = false;
                                // Row headers are prepended after column headers, giving for
                                // example "Region Year Q1 10". A header found here must have a
                                // non-null Scope, because Equals is called on it.
                                for (int i = ColumnIndex - 1; i > 0; i--)
                                {
                                    CellInformation headerCell = _tableInfo.GetVirtualCell(RowIndex, i);
                                    if (headerCell != null && headerCell.Tag.Equals("TH"))
                                    {
                                        if (!headerCell.Scope.Equals("Row")) continue;
                                        found = true;
                                        if (headerCell.SpeakText != emptyCellMsg)
                                            _speakText = headerCell.SpeakText.Replace(emptyCellMsg, "") + " " + _speakText;
                                        i -= headerCell.ColumnSpan - 1;
                                    }
                                    else if (found == true)
                                        break;
                                }
                            }
                        }

                        // Word cell text ends with a paragraph mark and the end-of-cell character,
                        // so control characters are turned into spaces before tidying.
                        _speakText = _speakText.Replace('\r', ' ');
                        _speakText = _speakText.Replace('\n', ' ');
                        _speakText = _speakText.Replace('\a', ' ');
                        _speakText = _speakText.Replace('\t', ' ');
                        string sieve;
                        // Repeats until no double spaces remain. Four spaces become two, then one.
                        while (_speakText != (sieve = _speakText.Replace("  ", " ")))
                            _speakText = sieve;
                        _speakText = _speakText.Trim();
                    }
                    return _speakText;
                }
            }

            /// <summary>
            /// The constructor sets both spans to 1; CalcSpans may change them later.
            /// </summary>
            private int colSpan = -1;
            private int rowSpan = -1;
            public int RectsSpanned = 1;

            public CellInformation SameSpanAsCell = null;

            // The index of this cell within the table (1-based)
            public int RowIndex = -1;
            /// <summary>
            /// Starts as Word's column index but is overwritten by CalcSpans and SetColIndex.
            /// </summary>
            public int ColumnIndex = -1;
            public int ColumnSpan
            {
                get { return colSpan; }
                set { colSpan = value; }
            }
            public int RowSpan
            {
                get { return rowSpan; }
                set { rowSpan = value; }
            }

            #region constructor

            /// <summary>
            /// Copies position and width from the Word cell and reads text and font from the cell's
            /// first character. If reading the range fails, the font falls back to the defaults
            /// below and the range fields keep their initial values.
            /// </summary>
            public CellInformation(TableInformation th, Microsoft.Office.Interop.Word.Cell wordCell)
            {
                RowIndex = wordCell.RowIndex;
                ColumnIndex = wordCell.ColumnIndex;
                colSpan = 1;
                rowSpan = 1;
                _tableInfo = th;
                WordCell = wordCell;
                Width = wordCell.Width;

                Microsoft.Office.Interop.Word.Range range = wordCell.Range;
                try
                {
                    Microsoft.Office.Interop.Word.Range firstChar = range.Characters[1];
                    Microsoft.Office.Interop.Word.Font font = firstChar.Font;
                    RangeStart = (int)range.Start;
                    RangeEnd = (int)range.End;
                    Text = range.Text;
                    FontName = font.Name;
                    FontSize = font.Size;
                    // Only -1, Word's true value, counts as bold or italic; any other value gives
                    // false.
                    FontBold = (font.Bold == -1);
                    FontItalic = (font.Italic == -1);
                    if (font != null) ComCleanup.ReleaseComObject(font);
                    if (firstChar != null) ComCleanup.ReleaseComObject(firstChar);
                }
                catch
                {
                    FontName = "Times New Roman";
                    FontSize = 11f;
                    FontBold = false;
                    FontItalic = false;

                }
                finally
                {
                    if (range != null) ComCleanup.ReleaseComObject(range);
                }
            }

            #endregion

            #region private data
            // Top speed Word table accesses involving static layout information.
            private static System.Random rGen = new System.Random((int)System.DateTime.Now.Ticks);
            /// <summary>
            /// Static, so changing it affects every cell measured afterwards in every table.
            /// </summary>
            public static bool UseSingleWidthRead = true;
            #endregion
        }

        #endregion
    }
}
