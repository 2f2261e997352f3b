using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using GarsaNex.PAW.Common;
using System.Xml;
using Word = Microsoft.Office.Interop.Word;
using System.Linq;

namespace GarsaNex.PAW.Converters.Word.Verifiers.Tables
{
    /// <summary>
    /// IMPORTANT !!!
    /// Complex TableVerifier relies on TableImporter metatagging scheme.  If you change the metatag mamager ( setting/getting metatags)
    /// You need to also change this code accordingly.
    /// </summary>
    public partial class frmComplexTable : VerifierBase
    {

        /// <summary>
        /// Built by LoadData from Table and VerificationXmlNode; every grid handler and both
        /// validations go through it, so LoadData has to run before any tab is filled.
        /// </summary>
        private TableManager myTableManager;
        /// <summary>
        /// Filled through the write-only Table property before the form is shown; LoadData hands it
        /// to the TableManager constructor.
        /// </summary>
        private TableInformation _table;
        /// <summary>
        /// Parent node that is searched for cell elements matched on their Range attribute; table
        /// cells with no match get a new child element appended here.
        /// </summary>
        private XmlNode _VerificationXmlNode;

        public TableInformation Table
        {
            set { _table = value; }
        }

        public XmlNode VerificationXmlNode
        {
            get { return _VerificationXmlNode; }
            set { _VerificationXmlNode = value; }
        }

        /// <summary>
        /// One logical table cell, shared by every grid that shows it: holds position, spans, text,
        /// font, width, type, header scope and linked header IDs, and writes them back to its XML
        /// node in SaveSetting.
        /// </summary>
        internal class CellInfo
        {
            #region Data
            private string _id;
            public string ID
            {
                get { return _id; }
            }

            /// <summary>
            /// Row and Col are 1-based as read from TableInformation; LoadTable subtracts 1 from
            /// each to index the grid.
            /// </summary>
            public int Row, Col, ColSpan, RowSpan;
            public string Text;
            public Font Font;
            /// <summary>
            /// Percentage of the widest row's total width, assigned by the TableManager constructor
            /// after this object is built.
            /// </summary>
            public float Width;
            private TableManager Table;
            private XmlNode _xCell;
            /// <summary>
            /// Assigning the node loads the cell's type, header scope and linked header IDs from
            /// its attributes, so it has to be set before the cell is shown in any grid.
            /// </summary>
            public XmlNode xCell
            {
                get { return _xCell; }
                set
                {
                    _xCell = value;

                    // Set Cell Type and Cell Header Scope
                    //

                    ///////////////////////////////////////////////
                    // First, determine the cell's type :
                    //
                    // In TableImporter, if it's a...
                    // TableFooter,  metatag[83] = 'yes'
                    // TableCaption, metatag[94] = 'yes'
                    // TableCell,    metatag[122] = 'yes'

                    if (_xCell.GetXMLAttributeValue(enMetaTags.tableFooter) != null && 
                        _xCell.GetXMLAttributeValue(enMetaTags.tableFooter) == "yes")      
                    {
                        // ...then the cell is excluded
                        this.CellType = enCellType.Excluded;
                    }
                    else
                    if (_xCell.GetXMLAttributeValue(enMetaTags.tableCaption) == "yes")    
                    {
                        // ...then the cell is a header
                        this.CellType = enCellType.Header;

                        // Determine whether it's a Header with a Row, Column, or Both scope
                        if (_xCell.GetXMLAttributeValue(enMetaTags.tableHeaderDirection) == "Row")
                            this.HeaderScope = enHeaderScope.Row;
                        else if (_xCell.GetXMLAttributeValue(enMetaTags.tableHeaderDirection) == "Column")
                            this.HeaderScope = enHeaderScope.Column;
                        else
                            this.HeaderScope = enHeaderScope.Both;
                    }
                    else if (_xCell.GetXMLAttributeValue(enMetaTags.tableCell) == "yes")
                    {
                        // A tableCell flag of yes is read as Caption, and SaveSetting writes
                        // tableCell yes for Caption, so the type survives a save and reload
                        // unchanged.
                        this.CellType = enCellType.Caption;
                    }
                    else
                        this.CellType = enCellType.Cell;

                    // Check to see if it has linked headers.  If so, fill the linked headers
                    if ((_xCell.GetXMLAttributeValue(enMetaTags.tableLinkedHeaders) != null) && (_xCell.GetXMLAttributeValue(enMetaTags.tableLinkedHeaders) != ""))
                    {
                        // Only reached when the attribute is non-empty; otherwise LinkedHeaders
                        // keeps its current value, which is null for a newly built cell. Splitting
                        // on commas turns a stored "A,B" into two IDs in their stored order.
                        string[] linkedHeaderIDs = new string[1];
                        char[] sep = new char[1];
                        sep[0] = ',';
                        linkedHeaderIDs = _xCell.GetXMLAttributeValue(enMetaTags.tableLinkedHeaders).Split(sep);
                        LinkedHeaders = linkedHeaderIDs;
                    }
                }
            }

            /// <summary>
            /// Setting this flags every UI cell of this cell in all loaded grids, true only for a
            /// non-empty array, and repaints those still attached to a grid, so an assignment or
            /// reset shows at once.
            /// </summary>
            public string[] LinkedHeaders
            {
                get
                {
                  return _LinkedHeaders;
                }
                set
                {
                    _LinkedHeaders = value;
                    foreach (DataGridViewTextBoxCellEx uiCell in UICells)
                    {
                        uiCell.LinkedHeaders = (_LinkedHeaders != null && _LinkedHeaders.Length > 0);
                        if (uiCell.DataGridView != null) uiCell.DataGridView.InvalidateCell(uiCell);
                    }
                }                
            }

            /// <summary>
            /// Grid cells currently showing this cell, at most one per loaded grid; LoadTable
            /// removes a grid's entries before refilling it.
            /// </summary>
            public List<DataGridViewTextBoxCellEx> UICells = new List<DataGridViewTextBoxCellEx>();

            /// <summary>
            /// Backs the property grid; its GetValue and SetValue events are routed to the CellType
            /// and HeaderScope properties below.
            /// </summary>
            public PropertyBag Settings = new PropertyBag();

            private string[] _LinkedHeaders = null;
            private enCellType m_CellType = enCellType.Cell;
            private enHeaderScope m_HeaderScope = enHeaderScope.Column;
            #endregion Data

            /// <summary>
            /// Copies position, spans, ID, text and font from the TableInformation cell; width and
            /// XML node are set afterwards by the TableManager constructor.
            /// </summary>
            public CellInfo(TableManager table, TableInformation.CellInformation cellInfo)
            {
                Table = table;
                // "Cell Type" is the first spec added, so a "Header Scope" spec added later always
                // has an index above 0, which is what the CellType setter tests for.
                Settings.Properties.Add(
                    new PropertySpec("Cell Type", "CellType", typeof(enCellType), "General", "Select Cell Type or Exclude it from Table.", !Globals.IsProfessional));
                Settings.GetValue += GetSettingValue;
                Settings.SetValue += SetSettingValue;

                Row = cellInfo.RowIndex;
                Col = cellInfo.ColumnIndex;
                ColSpan = cellInfo.ColumnSpan;
                RowSpan = cellInfo.RowSpan;
                // Starts from the shared table font and switches to a cached font only when name,
                // size, bold or italic differ; any exception while comparing leaves the table font
                // in place.
                Font = table.TableFont;
                _id = cellInfo.ID;
                try
                {
                    if (cellInfo.FontName != table.TableFont.Name || cellInfo.FontSize != table.TableFont.Size || cellInfo.FontBold != table.TableFont.Bold || cellInfo.FontItalic != table.TableFont.Italic)
                    {
                        Font = table.GetFont(cellInfo.FontName, cellInfo.FontSize, cellInfo.FontBold, cellInfo.FontItalic);
                    }
                }
                catch { }
                try
                {
                    string t = cellInfo.Text;
                    // Word ends a cell's text with a carriage return followed by character 7; this
                    // strips that pair, so "Total" plus the pair becomes "Total" and the bare pair
                    // becomes an empty string. Text shorter than two characters is kept as it is,
                    // and an exception leaves Text null.
                    if (t.Length >= 2 && t[t.Length - 1] == 7 && t[t.Length - 2] == '\r')
                    {
                        if (t.Length == 2)
                            t = "";
                        else
                            t = t.Substring(0, t.Length - 2);
                    }
                    Text = t;
                }
                catch { }
            }

            /// <summary>
            /// Cell classification shown in the property grid and in every grid cell of this cell;
            /// changing it raises TableManager.PropertyChanged.
            /// </summary>
            public enCellType CellType
            {
                get { return m_CellType; }
                set
                {
                    m_CellType = value;

                    // Drops any existing "Header Scope" spec and adds it back only for headers, so
                    // the property grid offers a scope just for header cells.
                    if (Settings.Properties.IndexOf("Header Scope") > 0)
                        Settings.Properties.Remove("Header Scope");
                    if (m_CellType == enCellType.Header)
                        Settings.Properties.Add(
                            new PropertySpec("Header Scope", "HeaderScope", typeof(enHeaderScope), "General", "Select Header Scope.", !Globals.IsProfessional ));

                    // Raises TableManager.PropertyChanged, whose form handler refreshes the
                    // property grid and marks the grids for reload. It also fires while the xCell
                    // setter runs during construction, before the form has subscribed.
                    Table.OnPropertyChanged(null);
                }
            }
            public enHeaderScope HeaderScope
            {
                get { return m_HeaderScope; }
                set
                {
                    // Stored separately from CellType, so a cell changed from Header to another
                    // type keeps its last scope until a menu item resets it.
                    m_HeaderScope = value;
                    Table.OnPropertyChanged(null);
                }
            }

            /// <summary>
            /// PropertyBag read hook: maps each spec's internal name to the matching property;
            /// unknown names leave e.Value untouched.
            /// </summary>
            protected void GetSettingValue(object sender, PropertySpecEventArgs e)
            {
                switch (e.Property.InternalName)
                {
                    case "CellType":
                        e.Value = CellType;
                        break;
                    case "HeaderScope":
                        e.Value = HeaderScope;
                        break;
                }
            }
            /// <summary>
            /// PropertyBag write hook: casts the edited value back to its enum and goes through the
            /// property setters, so edits from the property grid also raise PropertyChanged.
            /// </summary>
            protected void SetSettingValue(object sender, PropertySpecEventArgs e)
            {
                switch (e.Property.InternalName)
                {
                    case "CellType":
                        CellType = (enCellType)e.Value;
                        break;
                    case "HeaderScope":
                        HeaderScope = (enHeaderScope)e.Value;
                        break;
                }
            }


            /// <summary>
            /// Writes type, scope and linked headers to xCell using the same flag pairing the xCell
            /// setter reads; TableManager.SaveSetting calls this for every cell once OK passes both
            /// validations.
            /// </summary>
            public void SaveSetting()
            {
                XmlDocManager ownerDocument = xCell.OwnerDocument as XmlDocManager;

                // Excluded only sets the footer flag and leaves the other flags as they were;
                // since the footer flag is tested first when loading, the cell still reads back as
                // Excluded.
                switch (CellType)
                {
                    case enCellType.Caption:
                        xCell.SetXMLAttributeValue(enMetaTags.tableCaption, "no");
                        xCell.SetXMLAttributeValue(enMetaTags.tableFooter, "no");
                        xCell.SetXMLAttributeValue(enMetaTags.tableCell, "yes");
                        break;
                    case enCellType.Cell:
                        xCell.SetXMLAttributeValue(enMetaTags.tableCell, "no");
                        xCell.SetXMLAttributeValue(enMetaTags.tableCaption, "no");
                        xCell.SetXMLAttributeValue(enMetaTags.tableFooter, "no");
                        break;
                    case enCellType.Header:
                        xCell.SetXMLAttributeValue(enMetaTags.tableCell, "no");
                        xCell.SetXMLAttributeValue(enMetaTags.tableCaption, "yes");
                        xCell.SetXMLAttributeValue(enMetaTags.tableFooter, "no");
                        // The direction attribute is written only for headers; other types leave
                        // whatever direction was stored before.
                        switch (HeaderScope)
                        {
                            case enHeaderScope.Row: xCell.SetXMLAttributeValue(enMetaTags.tableHeaderDirection, "Row"); break;
                            case enHeaderScope.Column: xCell.SetXMLAttributeValue(enMetaTags.tableHeaderDirection, "Column"); break;
                            case enHeaderScope.Both: xCell.SetXMLAttributeValue(enMetaTags.tableHeaderDirection, "Both"); break;
                        }
                        break;
                    case enCellType.Excluded:
                        xCell.SetXMLAttributeValue(enMetaTags.tableFooter, "yes");
                        break;
                }

                // A null array, as after Reset, writes an empty attribute; an empty array writes
                // nothing and keeps the stored value.
                if (LinkedHeaders == null)
                { 
                    xCell.SetXMLAttributeValue(enMetaTags.tableLinkedHeaders, ""); 
                }
                else
                {
                    if (LinkedHeaders.Length > 0)
                    {
                        // Joins IDs with commas and no trailing separator, so IDs A, B and C give
                        // "A,B,C", the format the xCell setter splits.
                        string s = "";
                        for (int i = 0; i < LinkedHeaders.Length - 1; i++)
                        {
                            s += LinkedHeaders[i] + ",";
                        }
                        s += LinkedHeaders[LinkedHeaders.Length - 1];
                        xCell.SetXMLAttributeValue(enMetaTags.tableLinkedHeaders, s);
                    }
                }
            }

            private static System.Random rGen = new System.Random((int)DateTime.Now.Ticks);
        }

        /// <summary>
        /// Builds and owns all CellInfo objects for one Word table, keyed by 1-based position,
        /// fills grids from them, validates the assignments and saves them back.
        /// </summary>
        internal class TableManager
        {
            #region Data
            /// <summary>
            /// Row and column counts of the Word table; LoadTable sizes every grid from them.
            /// </summary>
            public int Rows, Cols;
            public float TableWidth;

            /// <summary>
            /// Cache of fonts keyed by their attributes, so cells sharing a font share one Font
            /// object.
            /// </summary>
            private Dictionary<string, Font> UsedFonts = new Dictionary<string, Font>();
            public Font GetFont(string name, float size, bool bold, bool italic)
            {
                // The key joins every attribute, e.g. "Arial,11TrueFalse", so each distinct
                // combination creates exactly one Font.
                string id = name + "," + size + bold + italic;
                if (!UsedFonts.ContainsKey(id))
                {
                    UsedFonts[id] = new Font(name, size, bold ? italic ? FontStyle.Bold | FontStyle.Italic : FontStyle.Bold : FontStyle.Regular);
                }
                return UsedFonts[id];
            }

            /// <summary>
            /// Polled between cells in the constructor; once it is true the constructor returns
            /// early and CellsInfo stays partly filled.
            /// </summary>
            public bool Cancel = false;

            /// <summary>
            /// Raised by CellInfo.CellType and HeaderScope setters; OnPropertyChanged is always
            /// called with null arguments.
            /// </summary>
            public event PropertyChangedEventHandler PropertyChanged;
            public virtual void OnPropertyChanged(EventArgs e)
            {
                if (PropertyChanged != null) PropertyChanged(this, e);
            }

            /// <summary>
            /// Keyed by "row,col" with 1-based indices, e.g. "2,3"; positions for which
            /// TableInformation returns null get no entry.
            /// </summary>
            private readonly Dictionary<string, CellInfo> CellsInfo = new Dictionary<string, CellInfo>();

            public Font TableFont = null;
            #endregion

            /// <summary>
            /// Linear scan over every cell comparing IDs; returns null when none matches, which
            /// callers skip.
            /// </summary>
            public CellInfo GetCellInfoFromID(String ID)
            {
                foreach (CellInfo cellinfo in CellsInfo.Values)
                {
                    if (cellinfo.ID == ID)
                        return cellinfo;
                }
                return null;
            }

            public void SaveSetting()
            {
                foreach (CellInfo cellInfo in CellsInfo.Values)
                {
                    cellInfo.SaveSetting();
                }
            }

            /// <summary>
            /// Returns data cells (type Cell) that have no linked headers and no header above them
            /// in their column; an empty list means the check passed.
            /// </summary>
            public ArrayList ValidateTable()
            {
                ArrayList invalidCells = new ArrayList();

                foreach (CellInfo ci in CellsInfo.Values)
                {
                    if (ci.CellType == enCellType.Cell)
                    {
                        if (ci.LinkedHeaders == null || ci.LinkedHeaders.Length == 0)
                        {
                            bool headerCell = false;
                            // Starts at the row just above the cell's first UI cell and walks
                            // upward in the same grid column, stopping at the first header or a
                            // position covered by a header. A data cell at grid row 2 checks rows
                            // 1 and 0 and is reported only if neither is a header.
                            DataGridViewTextBoxCellEx topCell = ci.UICells[0];
                            int colIndex = topCell.ColumnIndex, rowIndex = topCell.RowIndex - 1;
                            while (!headerCell && rowIndex >= 0)
                            {
                                DataGridViewTextBoxCellEx tc = topCell.DataGridView[colIndex, rowIndex] as DataGridViewTextBoxCellEx;
                                if (tc.OwnerCell != null && tc.OwnerCell.CellType == enCellType.Header || tc.CellType == enCellType.Header)
                                {
                                    headerCell = true;
                                    break;
                                }
                                rowIndex--;
                            }
                            if (!headerCell)
                            {
                                invalidCells.Add(ci);
                            }
                        }
                    }

                }
                return invalidCells;
            }

            /// <summary>
            /// Returns data cells whose linked headers lie below or to the right of them; an empty
            /// list means the check passed.
            /// </summary>
            public ArrayList ValidateLinkedHeadersTable()
            {
                ArrayList invalidCells = new ArrayList();

                foreach (CellInfo ci in CellsInfo.Values)
                {
                    if (ci.CellType == enCellType.Cell)
                    {
                        if (ci.LinkedHeaders != null && ci.LinkedHeaders.Length > 0)
                        {
                            foreach (String id in ci.LinkedHeaders)
                            {
                                // Single needs exactly one cell with that ID. A header at (1,4)
                                // linked from a data cell at (2,3) has a larger column, so the
                                // data cell is reported; a cell is added once for each such
                                // header.
                                var ciLinkedHeader = CellsInfo.Values.Single(c => c.ID == id);
                                if (ciLinkedHeader.Row > ci.Row || ciLinkedHeader.Col > ci.Col)
                                {
                                    invalidCells.Add(ci);
                                }
                            }
                        }
                    }
                }
                return invalidCells;
            }

            /// <summary>
            /// Reads the table's size and font, computes the widest row, then creates a CellInfo
            /// for every cell and binds it to a found or newly created XML cell node.
            /// </summary>
            public TableManager(TableInformation ti, XmlNode xVerData)
            {
                Rows = ti.WordTable.Rows.Count;
                Cols = ti.WordTable.Columns.Count;
                try
                {
                    // Uses the first character's font for the whole table; Word reports Bold and
                    // Italic as -1 for true. Any failure falls back to a fixed 11-point font.
                    TableFont = new Font(ti.WordTable.Range.Characters[1].Font.Name, ti.WordTable.Range.Characters[1].Font.Size, ti.WordTable.Range.Characters[1].Font.Bold == -1 ? ti.WordTable.Range.Characters[1].Font.Italic == -1 ? FontStyle.Bold | FontStyle.Italic : FontStyle.Bold : FontStyle.Regular);
                }
                catch
                {
                    TableFont = new Font("Times New Roman", 11f);
                }
                TableWidth = 0;
                // First pass sums cell widths per row, counting widths of 99999 or more as 50, and
                // keeps the largest sum. Rows summing to 150 and 120 give TableWidth 150.
                for (int r = 1; r <= Rows; r++)
                {
                    if (Cancel) return;
                    float rw = 0;
                    for (int c = 1; c <= Cols; c++)
                    {
                        if (Cancel) return;
                        TableInformation.CellInformation ci = ti[r, c];
                        if (ci != null)
                        {
                            if (ci.Width < 99999.0f )
                                rw += ci.Width;
                            else
                                rw += 50f;
                        }
                    }
                    if (rw > TableWidth)
                        TableWidth = rw;
                }
                // Second pass creates the CellInfo objects, which need TableWidth from the first
                // pass to turn widths into percentages.
                for (int r = 1; r <= Rows; r++)
                {
                    if (Cancel) return;
                    for (int c = 1; c <= Cols; c++)
                    {
                        if (Cancel) return;
                        TableInformation.CellInformation ci = ti[r, c];
                        if (ci != null)
                        {
                            string cellID = r + "," + c;
                            CellInfo cell = new CellInfo(this, ci);
                            if (ci.Width < 99999.0f)
                                cell.Width = ci.Width / TableWidth * 100;
                            else
                                cell.Width = 50f / TableWidth * 100;
                            // Nodes are matched on a Range attribute holding "start,end" of the
                            // cell's Word range.
                            XmlNode xCell = xVerData.SelectSingleNode("descendant::cell[@Range='" +
                                ci.RangeStart + "," + ci.RangeEnd + "']");
                                
                            // A new node gets all three flags set to no and empty direction and
                            // linked headers, so it loads as a plain data cell with no links.
                            if (xCell == null)
                            {
                                XmlDocManager docManager = xVerData.OwnerDocument as XmlDocManager;
                                xCell = docManager.CreateNode(XmlNodeType.Element, "cell", "");
                                xCell.SetXMLAttributeValue(enMetaTags.tableCellRange, ci.RangeStart + "," + ci.RangeEnd);
                                xCell.SetXMLAttributeValue(enMetaTags.tableCellRow, r.ToString());
                                xCell.SetXMLAttributeValue(enMetaTags.tableCellCol, c.ToString());
                                xCell.SetXMLAttributeValue(enMetaTags.tableFooter, "no");
                                xCell.SetXMLAttributeValue(enMetaTags.tableCaption, "no");
                                xCell.SetXMLAttributeValue(enMetaTags.tableCell, "no");
                                xCell.SetXMLAttributeValue(enMetaTags.tableHeaderDirection, "");
                                xCell.SetXMLAttributeValue(enMetaTags.tableLinkedHeaders, "");
                                xVerData.AppendChild(xCell);
                            }
                            // Assigned after Width so the setter can load type, scope and links
                            // from the node before the cell is stored under its "r,c" key.
                            cell.xCell = xCell;
                            CellsInfo[cellID] = cell;
                        }
                    }
                }
            }

            /// <summary>
            /// Fills the given grid with one styled cell per CellInfo; can be called again for the
            /// same grid to rebuild it from the current CellInfo state.
            /// </summary>
            public void LoadTable(DataGridViewEx grid)
            {
                // Drops this grid's old UI cells from each CellInfo before the rebuild, so UICells
                // only lists cells of the new grid contents.
                foreach (CellInfo ci in CellsInfo.Values)
                {
                    for (int i = 0; i < ci.UICells.Count; i++)
                    {
                        DataGridViewTextBoxCellEx c = ci.UICells[i];
                        if (c.DataGridView == grid)
                            ci.UICells.RemoveAt(i);
                    }
                }

                // Columns are recreated from scratch, so previous column widths and cells are
                // discarded.
                grid.Columns.Clear();
                grid.Font = TableFont;
                for (int c = 0; c < Cols; c++)
                    grid.Columns.Add(new DataGridViewTextBoxColumnEx());
                grid.RowCount = Rows;

                for (int r = 1; r <= Rows; r++)
                {
                    for (int c = 1; c <= Cols; c++)
                    {
                        string cellID = r + "," + c;
                        if (CellsInfo.ContainsKey(cellID))
                        {
                            CellInfo ci = CellsInfo[cellID];

                            // Grid indices are 0-based, so table row r, column c is placed at grid
                            // column c-1, row r-1.
                            DataGridViewTextBoxCellEx uic = grid[ci.Col - 1, ci.Row - 1] as DataGridViewTextBoxCellEx;
                            uic.CellType = ci.CellType;
                            uic.HeaderScope = ci.HeaderScope;
                            uic.RowSpan = ci.RowSpan;
                            uic.LinkedHeaders = ci.LinkedHeaders != null && ci.LinkedHeaders.Length > 0;
                            uic.ColumnSpan = ci.ColSpan;
                            uic.Style.Font = ci.Font;
                            uic.Value = ci.Text;
                            // Tag links a grid cell back to its CellInfo; handlers read Tag, or
                            // OwnerCell.Tag for grid positions covered by a spanning cell.
                            uic.Tag = ci;

                            //Create UICells List
                            ci.UICells.Add(uic);
                            
                            // Only cells spanning one column set their column width: pixels =
                            // (grid width - 2) × percentage / 100, so a 602-pixel grid and 25
                            // percent give 150. A later cell in the same column overwrites the
                            // width.
                            if (ci.ColSpan == 1)
                            {
                                (uic.DataGridView.Columns[uic.ColumnIndex] as DataGridViewTextBoxColumnEx).PerWidth = ci.Width;
                                uic.DataGridView.Columns[uic.ColumnIndex].Width = (int)((uic.DataGridView.Width - 2) * ci.Width / 100);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Event type of TableManager.PropertyChanged, taking plain EventArgs.
        /// </summary>
        internal delegate void PropertyChangedEventHandler(object sender, EventArgs e);

        /// <summary>
        /// When Globals.IsProfessional is false, the context menus, the data grid panel, the
        /// assignment controls and OK are disabled, so the form can only be viewed and closed with
        /// Cancel.
        /// </summary>
        public frmComplexTable()
        {            
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            if (Globals.IsProfessional)
            {
                cmCellProp.Enabled = true;
                cmAssignHeaders.Enabled = true;
                panel2.Enabled = true;
                btnOK.Enabled = true;
                flowLayoutPanel2.Enabled = true;
            }
            else
            {
                cmCellProp.Enabled = false;
                cmAssignHeaders.Enabled = false;
                panel2.Enabled = false;
                btnOK.Enabled = false;
                flowLayoutPanel2.Enabled = false;
            }
        }

        /// <summary>
        /// Builds the TableManager from the Table and VerificationXmlNode values, which must both
        /// be set beforehand, and sets screen-reader descriptions for the view mode.
        /// </summary>
        public override void LoadData()
        {
            myTableManager = new TableManager(_table, _VerificationXmlNode);
            label1.AccessibleDescription = label1.Text + " Linked Headers for the Selected Cell in the Data Cells Grid.";
            label2.AccessibleDescription = label2.Text + " Click on Cell to view its Linked Headers.";
        }

        /// <summary>
        /// Shows a one-cell waiting message in grdCellProperties while LoadData runs, then hands
        /// over to the tab handler to fill the visible tab.
        /// </summary>
        public void frmComplexTable_Shown(object sender, EventArgs e)
        {
            //Add a placeholder column to grdCellProperties
            grdCellProperties.Columns.Add(new DataGridViewTextBoxColumnEx());
            // Update forces the message to paint before LoadData blocks the UI thread; clearing
            // the columns afterwards leaves Columns.Count at zero, which makes the tab handler
            // rebuild the grid.
            grdCellProperties.RowCount = 1;
            grdCellProperties.Columns[0].Width = grdCellProperties.Width - 5;
            grdCellProperties[0, 0].Value = "Loading... Please wait.";

            //Update the grid so we can show the waiting message.
            this.Update();

            //Load the data
            LoadData();

            //Remove the placeholder column
            grdCellProperties.Columns.Clear();
            
            //Rebind the tabControl because of the temporary clearing of grdCellProperties
            tabControl1_SelectedIndexChanged(null, null);
        }

        /// <summary>
        /// Sets the flag that the TableManager constructor polls between cells.
        /// </summary>
        public void Progress_CancelEvent(object sender, EventArgs e)
        {
            myTableManager.Cancel = true;
        }
        
        /// <summary>
        /// Closes without calling SaveSetting, so no change is written to the XML nodes.
        /// </summary>
        public void btnCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        /// <summary>
        /// Runs ValidateTable, then ValidateLinkedHeadersTable, and saves and closes only when both
        /// return nothing; on failure it highlights the offending cells and shows an error.
        /// </summary>
        public void btnOK_Click(object sender, EventArgs e)
        {
            ArrayList invalidCells = myTableManager.ValidateTable();
            if (invalidCells.Count > 0)
            {
                tabControl1.SelectedIndex = 0;
                // Switches to the first tab, clears its selection and selects each invalid cell
                // there, using the coordinates of its first UI cell that sits in a grid; all grids
                // share the table's layout, so those coordinates match.
                foreach (DataGridViewTextBoxCellEx ic in grdCellProperties.SelectedCells) ic.Selected = false;
                foreach (CellInfo ci in invalidCells)
                {
                    var icf = ci.UICells.Where(a => a.RowIndex >= 0 && a.ColumnIndex >= 0).First();
                    grdCellProperties[icf.ColumnIndex, icf.RowIndex].Selected = true;
                }
                TopMostMessageBoxEx.Show(ResourceManager.GetString("ERR_DATACELL_WITH_NO_HEADER"), "CommonLook Office", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            else
            {
                invalidCells = myTableManager.ValidateLinkedHeadersTable();
                if (invalidCells.Count > 0)
                {
                    tabControl1.SelectedIndex = 0;
                    foreach (DataGridViewTextBoxCellEx ic in grdCellProperties.SelectedCells) ic.Selected = false;
                    foreach (CellInfo ci in invalidCells)
                    {
                        var icf = ci.UICells.Where(a => a.RowIndex >= 0 && a.ColumnIndex >= 0).First();
                        grdCellProperties[icf.ColumnIndex, icf.RowIndex].Selected = true;
                    }
                    TopMostMessageBoxEx.Show(ResourceManager.GetString("ERR_INVALID_LINKED_HEADER"), "CommonLook Office", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
                else
                {
                    // Reached only when both checks returned empty lists; writes every CellInfo to
                    // its XML node before the OK result.
                    myTableManager.SaveSetting();
                    DialogResult = DialogResult.OK;
                    Close();
                }
            }
        }

        /// <summary>
        /// Set by every edit and cleared when a tab is rebuilt; starting true makes the first visit
        /// to each tab load its grids.
        /// </summary>
        bool bDataChanged = true;

        /// <summary>
        /// Rebuilds the grids of the selected tab when they are empty or bDataChanged is set; the
        /// Linked Headers tab also re-applies its view or assign mode every time it is shown.
        /// </summary>
        public void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (tabControl1.SelectedIndex == 0)
            {
                if (grdCellProperties.Columns.Count == 0 || bDataChanged)
                {
                    bDataChanged = false;
                    myTableManager.LoadTable(grdCellProperties);
                    grdCellProperties.SelectionChanged += grdCellProperties_SelectionChanged;
                    propertyGrid1.PropertyValueChanged += propertyGrid1_PropertyValueChanged;
                    myTableManager.PropertyChanged += myTableManager_PropertyChanged;

                    // Selects the top-left cell and pushes that selection into the property grid
                    // so it is never blank after a reload.
                    grdCellProperties[0, 0].Selected = true;
                    grdCellProperties_SelectionChanged(null, null);
                }
            }
            else
            {
                if (grdHeaders.Columns.Count == 0 || bDataChanged)
                {
                    bDataChanged = false;
                    myTableManager.LoadTable(grdHeaders);
                    myTableManager.LoadTable(grdData);

                    // Data cells are picked one by one, while header cells are picked as an
                    // ordered set whose order becomes the order of the linked header IDs.
                    grdData.SelectionModeEx = enSelectionMode.CellSelect;
                    grdHeaders.SelectionModeEx = enSelectionMode.CellsOrdered;

                    grdData.SelectionChanged += grdData_SelectionChanged;
                    grdHeaders.SelectionChanged += grdHeaders_SelectionChanged;
                }
                ChangeAssignMode();
            }
        }
        /// <summary>
        /// Keeps caption cells out of both selections, clears the data selection when the header
        /// grid is used in view mode, and numbers the selected headers.
        /// </summary>
        public void grdHeaders_SelectionChanged(object sender, EventArgs e)
        {
            foreach (DataGridViewTextBoxCellEx uic in grdData.SelectedCells)
            {
                if (uic.CellType == enCellType.Caption)
                    uic.Selected = false;
            }
            foreach (DataGridViewTextBoxCellEx uic in grdHeaders.SelectedCells)
            {
                if (uic.CellType == enCellType.Caption)
                    uic.Selected = false;
            }
            if (grdHeaders.Focused && rbViewHeaders.Checked)
            {
                foreach (DataGridViewTextBoxCellEx uic in grdData.SelectedCells) uic.Selected = false;
            }
            // The first selected cell enumerated gets Index equal to the count and the last gets
            // 1; AssignHeaders uses Index to order the stored IDs.
            int count = grdHeaders.SelectedCells.Count;
            foreach (DataGridViewTextBoxCellEx uic in grdHeaders.SelectedCells)
            {
                uic.Index = count--;
            }
        }
        
        /// <summary>
        /// Repaints each selected grid cell from its CellInfo after an edit in the property grid;
        /// the value itself already reached CellInfo through SetSettingValue.
        /// </summary>
        public void propertyGrid1_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
        {
            bDataChanged = true;
            foreach (DataGridViewTextBoxCellEx uic in grdCellProperties.SelectedCells)
            {
                if (uic.Tag == null && uic.OwnerCell == null)
                    continue;    
                CellInfo ci = ((uic.Tag != null ? uic.Tag : uic.OwnerCell.Tag) as CellInfo);
                // Caption is shown only where ValidCaption accepts the cell; otherwise the grid
                // cell is drawn as a data cell while CellInfo keeps Caption.
                uic.CellType = (ci.CellType == enCellType.Caption && !ValidCaption(uic)) ? enCellType.Cell : ci.CellType;
                uic.HeaderScope = ci.HeaderScope;
                grdCellProperties.InvalidateCell(uic);
            }
        }

        /// <summary>
        /// True only for exactly one selected cell in the first or last grid row that spans every
        /// column; with 4 columns, a cell in row 0 with ColSpan 4 qualifies. With no selection it
        /// returns false, because the count test fails before cell is used.
        /// </summary>
        private bool ValidCaption(DataGridViewTextBoxCellEx cell = null)
        {
            if (cell == null && grdCellProperties.SelectedCells.Count > 0)
                cell = grdCellProperties.SelectedCells[0] as DataGridViewTextBoxCellEx;

            return (grdCellProperties.SelectedCells.Count == 1 && (cell.RowIndex == 0 || cell.RowIndex == grdCellProperties.RowCount - 1) && (cell.Tag != null || cell.OwnerCell != null) && ((cell.Tag != null ? cell.Tag : cell.OwnerCell.Tag) as CellInfo).ColSpan == grdCellProperties.ColumnCount);
        }

        /// <summary>
        /// Enables Set as Caption for a valid caption selection and hands the PropertyBag of each
        /// selected cell to the property grid, resolving covered positions to their owner cell.
        /// </summary>
        public void grdCellProperties_SelectionChanged(object sender, EventArgs e)
        {
            if (tabControl1.SelectedIndex == 0)
            {
                setAsCaptionToolStripMenuItem.Enabled = ValidCaption();
                ArrayList sel = new ArrayList();
                foreach (DataGridViewTextBoxCellEx uic in grdCellProperties.SelectedCells)
                {
                    if (uic.Tag != null)
                        sel.Add((uic.Tag as CellInfo).Settings);
                    else if (uic.OwnerCell != null)
                        sel.Add((uic.OwnerCell.Tag as CellInfo).Settings);
                }
                // Several bags are passed at once so a property edit applies to every selected
                // cell; the call after it repaints the selection and sets bDataChanged.
                propertyGrid1.SelectedObjects = sel.ToArray();
                propertyGrid1_PropertyValueChanged(null, null);
            }
        }
        /// <summary>
        /// Refresh picks up the added or removed Header Scope spec; setting bDataChanged makes the
        /// other tab rebuild its grids when next shown.
        /// </summary>
        void myTableManager_PropertyChanged(object sender, EventArgs e)
        {
            propertyGrid1.Refresh();
            bDataChanged = true;
        }

        /// <summary>
        /// Context-menu items of grdCellProperties, created and wired in InitializeComponent.
        /// </summary>
        protected ToolStripMenuItem setAsHeaderCellsToolStripMenuItem;
        protected ToolStripMenuItem columnScopeToolStripMenuItem;
        protected ToolStripMenuItem rowScopeToolStripMenuItem;
        protected ToolStripMenuItem rowAndColumnScopToolStripMenuItem;
        protected ToolStripMenuItem setAsDataToolStripMenuItem;
        private ToolStripMenuItem setAsCaptionToolStripMenuItem;
        protected ToolStripMenuItem excludeToolStripMenuItem;

        /// <summary>
        /// For each selected cell, resolves its CellInfo through Tag or OwnerCell, makes it a
        /// column-scoped header and copies type and scope onto the grid cell; each CellInfo setter
        /// also raises PropertyChanged.
        /// </summary>
        public void columnScopeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bDataChanged = true;
            foreach (DataGridViewTextBoxCellEx uic in grdCellProperties.SelectedCells)
            {
                if (uic.Tag == null && uic.OwnerCell == null)
                    continue;    
                CellInfo ci = ((uic.Tag != null ? uic.Tag : uic.OwnerCell.Tag) as CellInfo);
                ci.CellType = enCellType.Header;
                ci.HeaderScope = enHeaderScope.Column;
                uic.CellType = ci.CellType;
                uic.HeaderScope = ci.HeaderScope;
                grdCellProperties.InvalidateCell(uic);
            }
        }

        /// <summary>
        /// Same steps as the Column item, with row scope.
        /// </summary>
        public void rowScopeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bDataChanged = true;
            foreach (DataGridViewTextBoxCellEx uic in grdCellProperties.SelectedCells)
            {
                if (uic.Tag == null && uic.OwnerCell == null)
                    continue;
                CellInfo ci = ((uic.Tag != null ? uic.Tag : uic.OwnerCell.Tag) as CellInfo);
                ci.CellType = enCellType.Header;
                ci.HeaderScope = enHeaderScope.Row;
                uic.CellType = ci.CellType;
                uic.HeaderScope = ci.HeaderScope;
                grdCellProperties.InvalidateCell(uic);
            }
        }

        /// <summary>
        /// Same steps as the Column item, with the Both scope for headers that apply to their row
        /// and column.
        /// </summary>
        public void rowAndColumnScopToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bDataChanged = true;
            foreach (DataGridViewTextBoxCellEx uic in grdCellProperties.SelectedCells)
            {
                if (uic.Tag == null && uic.OwnerCell == null)
                    continue;
                CellInfo ci = ((uic.Tag != null ? uic.Tag : uic.OwnerCell.Tag) as CellInfo);
                ci.CellType = enCellType.Header;
                ci.HeaderScope = enHeaderScope.Both;
                uic.CellType = ci.CellType;
                uic.HeaderScope = ci.HeaderScope;
                grdCellProperties.InvalidateCell(uic);
            }
        }
        
        /// <summary>
        /// Keeps caption cells out of both selections and, in view mode, shows the linked headers
        /// of the selected data cells as the header grid's selection.
        /// </summary>
        public void grdData_SelectionChanged(object sender, EventArgs e)
        {
            foreach (DataGridViewTextBoxCellEx uic in grdData.SelectedCells)
            {
                if (uic.CellType == enCellType.Caption)
                    uic.Selected = false;
            }
            foreach (DataGridViewTextBoxCellEx uic in grdHeaders.SelectedCells)
            {
                if (uic.CellType == enCellType.Caption)
                    uic.Selected = false;
            }

            // Runs only in view mode while the data grid has focus; when ChangeAssignMode calls
            // this with null, the links are redrawn only if the data grid holds focus.
            if (grdData.Focused && rbViewHeaders.Checked)
            {                
                foreach (DataGridViewTextBoxCellEx uic in grdHeaders.SelectedCells) uic.Selected = false;
                foreach (DataGridViewTextBoxCellEx uic in grdData.SelectedCells)
                {
                    if (uic.Tag == null && uic.OwnerCell == null)
                        continue;
                    CellInfo ci = ((uic.Tag != null ? uic.Tag : uic.OwnerCell.Tag) as CellInfo);
                    if (ci.LinkedHeaders != null)
                        for (int i = 0; i < ci.LinkedHeaders.Length; i++)
                        {
                            // IDs that no longer match any cell are skipped; each found header is
                            // selected at grid column Col-1, row Row-1.
                            CellInfo CI_headerCell = myTableManager.GetCellInfoFromID(ci.LinkedHeaders[i]);
                            if (CI_headerCell == null)
                                continue;
                            grdHeaders[CI_headerCell.Col - 1, CI_headerCell.Row - 1].Selected = true;
                        }
                }
            }
        }

        /// <summary>
        /// Turns the selected cells into data cells and resets their scope to Column, the default
        /// scope.
        /// </summary>
        public void setAsDataToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bDataChanged = true;
            foreach (DataGridViewTextBoxCellEx uic in grdCellProperties.SelectedCells)
            {
                if (uic.Tag == null && uic.OwnerCell == null)
                    continue;
                CellInfo ci = ((uic.Tag != null ? uic.Tag : uic.OwnerCell.Tag) as CellInfo);
                ci.CellType = enCellType.Cell;
                ci.HeaderScope = enHeaderScope.Column;
                uic.CellType = ci.CellType;
                uic.HeaderScope = ci.HeaderScope;
                grdCellProperties.InvalidateCell(uic);
            }
        }

        /// <summary>
        /// Marks the selected cells as Excluded with scope reset to Column; SaveSetting writes this
        /// as the footer flag.
        /// </summary>
        public void excludeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bDataChanged = true;
            foreach (DataGridViewTextBoxCellEx uic in grdCellProperties.SelectedCells)
            {
                if (uic.Tag == null && uic.OwnerCell == null)
                    continue;
                CellInfo ci = ((uic.Tag != null ? uic.Tag : uic.OwnerCell.Tag) as CellInfo);
                ci.CellType = enCellType.Excluded;
                ci.HeaderScope = enHeaderScope.Column;
                uic.CellType = ci.CellType;
                uic.HeaderScope = ci.HeaderScope;
                grdCellProperties.InvalidateCell(uic);
            }
        }

        /// <summary>
        /// Switches the Linked Headers tab between view and assign mode after clearing the header
        /// selection.
        /// </summary>
        private void ChangeAssignMode()
        {
            foreach (DataGridViewTextBoxCellEx ic in grdHeaders.SelectedCells) ic.Selected = false;
            foreach (DataGridViewTextBoxCellEx ic in grdHeaders.SelectedCells) ic.Selected = false;
            if (rbViewHeaders.Checked)
            {
                // View mode hides the assign button, puts the data grid in ReadOnly selection mode
                // and redraws the links of the selected data cell.
                btnAssignHeaders.Visible = false;
                grdHeaders.SelectionModeEx = enSelectionMode.CellsOrdered;
                grdData.ContextMenu = null;
                grdData.SelectionModeEx = enSelectionMode.ReadOnly;
                grdData_SelectionChanged(null, null);
            }
            else
            {
                // Assign mode shows the button, attaches the assign context menu and lets data
                // cells be selected.
                btnAssignHeaders.Visible = true;
                grdHeaders.SelectionModeEx = enSelectionMode.CellsOrdered;
                grdData.ContextMenuStrip = cmAssignHeaders;
                grdData.SelectionModeEx = enSelectionMode.CellSelect;
            }
        }
        
        /// <summary>
        /// Besides switching mode, updates the labels' accessible descriptions so screen readers
        /// describe what each grid does in the current mode.
        /// </summary>
        public void rbViewHeaders_CheckedChanged(object sender, EventArgs e)
        {
            ChangeAssignMode();
            if (rbViewHeaders.Checked)
            {
                label1.AccessibleDescription = label1.Text + " Linked Headers for the Selected Cell in the Data Cells Grid.";
                label2.AccessibleDescription = label2.Text + " Click on Cell to view its Linked Headers.";
            }
            else
            {
                label1.AccessibleDescription = label1.Text + " Select Header Cells in Order.";
                label2.AccessibleDescription = label2.Text + " Select Data Cells.";
            }
        }

        /// <summary>
        /// Links the ordered header selection to every selected data cell, refusing when any
        /// position is selected in both grids.
        /// </summary>
        private void AssignHeaders()
        {
            // The grids share one layout, so the same column and row index means the same table
            // cell is picked as header and data.
            foreach (DataGridViewTextBoxCellEx uic in grdHeaders.SelectedCells)
            {
                if (grdData[uic.ColumnIndex, uic.RowIndex].Selected)
                {
                    TopMostMessageBoxEx.Show(ResourceManager.GetString("ERR_CELL_SELECTED_AS_HEADER_AND_DATA"), "CommonLook Office", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
            }
            bDataChanged = true;
            // Builds the ID list ordered by each header's Index, padding with nulls so slot
            // Index-1 exists; headers numbered 2 and 1 store the Index-1 header's ID first.
            ArrayList ids = new ArrayList();
            foreach (DataGridViewTextBoxCellEx hc in grdHeaders.SelectedCells)
            {
                while (ids.Count < hc.Index) ids.Add(null);
                CellInfo ci = ((hc.Tag != null ? hc.Tag : hc.OwnerCell.Tag) as CellInfo);
                ids[hc.Index - 1] = ci.ID;

            }
            // Caption cells are skipped; each remaining data cell gets its own array copy that
            // replaces any earlier links, and the setter repaints its flag.
            foreach (DataGridViewTextBoxCellEx uic in grdData.SelectedCells)
            {
                if (uic.CellType == enCellType.Caption)
                    continue;
                CellInfo ci = ((uic.Tag != null ? uic.Tag : uic.OwnerCell.Tag) as CellInfo);
                ci.LinkedHeaders = ids.ToArray(typeof(string)) as string[];
            }
        }

        /// <summary>
        /// Click handler of the Assign Headers button and of the context-menu item wired to it in
        /// InitializeComponent.
        /// </summary>
        public void btnAssignHeaders_Click(object sender, EventArgs e)
        {
            AssignHeaders();
        }

        public void assignHeadersToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AssignHeaders();
        }

        public void rbAssignHeaders_CheckedChanged(object sender, EventArgs e)
        {
            ChangeAssignMode();
        }

        /// <summary>
        /// Removes every data cell's links and clears both selections; nothing reaches the XML
        /// until OK saves.
        /// </summary>
        public void btnReset_Click(object sender, EventArgs e)
        {
            bDataChanged = true;
            foreach (DataGridViewRow row in grdData.Rows)
            {
                foreach (DataGridViewTextBoxCellEx uic in row.Cells)
                {
                    // Only the owner position of a cell carries a Tag; null links make SaveSetting
                    // write an empty attribute.
                    if (uic.Tag != null)
                    {
                        (uic.Tag as CellInfo).LinkedHeaders = null;
                    }
                    uic.Selected = false;
                }
            }
            foreach (DataGridViewTextBoxCellEx ic in grdHeaders.SelectedCells) ic.Selected = false;
        }

        /// <summary>
        /// Shows a hint for the header grid that depends on the current mode; leaving the grid
        /// clears it.
        /// </summary>
        public void grdHeaders_MouseHover(object sender, EventArgs e)
        {
            if (rbViewHeaders.Checked)
                lblInfo.Text = "Linked Headers for the Selected Cell in the Data Cells Grid.";
            else
                lblInfo.Text = "Select Headers Cells in Order.";
        }

        /// <summary>
        /// Shows a hint for the data grid that depends on the current mode; leaving the grid clears
        /// it.
        /// </summary>
        public void grdData_MouseHover(object sender, EventArgs e)
        {
            if (rbViewHeaders.Checked)
                lblInfo.Text = "Click on Cell to view its Linked Headers.";
            else
                lblInfo.Text = "Select Data Cells.";
        }
        
        public void grdData_MouseLeave(object sender, EventArgs e)
        {
            lblInfo.Text = "";
        }

        public void grdHeaders_MouseLeave(object sender, EventArgs e)
        {
            lblInfo.Text = "";
        }

        /// <summary>
        /// Marks the selected cells as captions; the menu item is only enabled while ValidCaption
        /// accepts the current selection.
        /// </summary>
        private void setAsCaptionToolStripMenuItem_Click(object sender, EventArgs e)
        {
            bDataChanged = true;
            foreach (DataGridViewTextBoxCellEx uic in grdCellProperties.SelectedCells)
            {
                if (uic.Tag == null && uic.OwnerCell == null)
                    continue;
                CellInfo ci = ((uic.Tag != null ? uic.Tag : uic.OwnerCell.Tag) as CellInfo);
                ci.CellType = enCellType.Caption;
                ci.HeaderScope = enHeaderScope.Column;
                uic.CellType = ci.CellType;
                uic.HeaderScope = ci.HeaderScope;
                grdCellProperties.InvalidateCell(uic);
            }
        }
    }
}
