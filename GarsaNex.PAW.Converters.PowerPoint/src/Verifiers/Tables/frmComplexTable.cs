/*
 * Lets the user review and correct how one PowerPoint table's cells are classified (data, header
 * with row, column or both scope, caption, or excluded) and which header cells each data cell is
 * linked to. TableManager wraps each non-null cell of the table in a CellInfo, keyed by CellID,
 * which keeps the editable state in memory. The form shows that state in the Cell Properties grid
 * with a PropertyGrid, and in the header and data grids of the Linked Headers tab. Every edit sets
 * bDataChanged so a tab reloads its grids when it is next selected. The Table setter must run
 * before the form loads, and nothing reaches the PPCell objects until OK passes both validations
 * and calls SaveSetting.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using GarsaNex.PAW.Common;

namespace GarsaNex.PAW.Converters.PowerPoint.Verifiers.Tables
{
	public class frmComplexTable : Form
	{
		/// <summary>
		/// Signature of TableManager.PropertyChanged; the form's handler refreshes the property
		/// grid and marks the data as changed.
		/// </summary>
		internal delegate void PropertyChangedEventHandler(object sender, EventArgs e);

		/// <summary>
		/// Editable mirror of one PPCell. It exposes its type and scope through a PropertyBag for
		/// the PropertyGrid and tracks the grid cells that display it, so changes can be redrawn.
		/// Changes reach the PPCell only in SaveSetting.
		/// </summary>
		internal class CellInfo
		{
			private PPUtility.PPCell _cell;

			/// <summary>
			/// Stays null unless the cell's font differs from the table font; a null style font
			/// lets the grid cell use the grid font, which LoadTable sets to TableFont.
			/// </summary>
			private Font font;

			/// <summary>
			/// One entry per grid cell bound to this CellInfo across the loaded grids; LoadTable
			/// adds entries, the LinkedHeaders setter redraws them, and validation picks one of
			/// them to locate the cell on screen.
			/// </summary>
			public List<DataGridViewTextBoxCellEx> UICells = new List<DataGridViewTextBoxCellEx>();

			public string Text;

			private TableManager Table;

			/// <summary>
			/// Header CellIDs in the order they were assigned, split from the comma-separated
			/// PPCell.LinkedHeaders string.
			/// </summary>
			private string[] _LinkedHeaders;

			/// <summary>
			/// Values are not stored in the bag; GetSettingValue and SetSettingValue route every
			/// read and write to CellType and HeaderScope.
			/// </summary>
			public PropertyBag Settings = new PropertyBag();

			private enCellType m_CellType = enCellType.Data;

			private enHeaderScope m_HeaderScope = enHeaderScope.Column;

			public enCellType CellType
			{
				get
				{
					return m_CellType;
				}
				set
				{
					m_CellType = value;
					// The constructor adds Cell Type first, so an existing Header Scope spec sits
					// at a later index; removing it before a possible re-add keeps the scope
					// option listed only for header cells, and never twice.
					if (Settings.Properties.IndexOf("Header Scope") > 0)
					{
						Settings.Properties.Remove("Header Scope");
					}
					if (m_CellType == enCellType.Header)
					{
						Settings.Properties.Add(new PropertySpec("Header Scope", "HeaderScope", typeof(enHeaderScope), "General", "Select Header Scope.", !Globals.IsProfessional));
					}
					// The form's handler sets bDataChanged, so the grids rebuild with the new type
					// on the next tab switch.
					Table.OnPropertyChanged(null);
				}
			}

			public enHeaderScope HeaderScope
			{
				get
				{
					return m_HeaderScope;
				}
				set
				{
					m_HeaderScope = value;
					Table.OnPropertyChanged(null);
				}
			}

			public PPUtility.PPCell Cell => _cell;

			public Font Font => font;

			/// <summary>
			/// Null and an empty array both clear the marker flag on every bound grid cell; each
			/// cell that is attached to a grid is invalidated so the marker repaints at once.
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
					foreach (DataGridViewTextBoxCellEx uICell in UICells)
					{
						uICell.LinkedHeaders = (_LinkedHeaders != null && _LinkedHeaders.Length != 0);
						if (uICell.DataGridView != null)
						{
							uICell.DataGridView.InvalidateCell(uICell);
						}
					}
				}
			}

			public CellInfo(TableManager table, PPUtility.PPCell cell)
			{
				Table = table;
				_cell = cell;
				Settings.Properties.Add(new PropertySpec("Cell Type", "CellType", typeof(enCellType), "General", "Select Cell Type or Exclude it from Table.", !Globals.IsProfessional));
				if (_cell.Header)
				{
					Settings.Properties.Add(new PropertySpec("Header Scope", "HeaderScope", typeof(enHeaderScope), "General", "Select Header Scope.", !Globals.IsProfessional));
				}
				Settings.GetValue += GetSettingValue;
				Settings.SetValue += SetSettingValue;
				// Precedence is Caption, then Exclude, then Header, then Data; for example a cell
				// flagged both Caption and Header loads as Caption.
				m_CellType = (_cell.Caption ? enCellType.Caption : (_cell.Exclude ? enCellType.Exclude : ((!_cell.Header) ? enCellType.Data : enCellType.Header)));
				// Only the exact strings "Column" and "Both" are recognised; any other value,
				// including null, loads as Row.
				m_HeaderScope = ((_cell.Scope == "Column") ? enHeaderScope.Column : ((_cell.Scope == "Both") ? enHeaderScope.Both : enHeaderScope.Row));
				if (_cell.LinkedHeaders != null && _cell.LinkedHeaders.Length > 0)
				{
					_LinkedHeaders = _cell.LinkedHeaders.Split(',');
				}
				try
				{
					// A per-cell font is built only when one of name, size, bold or italic differs
					// from the table font; if this throws, font stays null and the table font is
					// used.
					if (_cell.FontName != table.TableFont.Name || _cell.FontSize != table.TableFont.Size || _cell.FontBold != table.TableFont.Bold || _cell.FontItalic != table.TableFont.Italic)
					{
						font = table.GetFont(_cell.FontName, _cell.FontSize, _cell.FontBold, _cell.FontItalic);
					}
				}
				catch
				{
				}
				try
				{
					string text = _cell.Text;
					// Strips a trailing "\r\a" pair, for example "Q1\r\a" becomes "Q1" and "\r\a"
					// alone becomes an empty string; if the text is null the exception is
					// swallowed and Text stays null.
					if (text.Length >= 2 && text[text.Length - 1] == '\a' && text[text.Length - 2] == '\r')
					{
						text = ((text.Length != 2) ? text.Substring(0, text.Length - 2) : "");
					}
					Text = text;
				}
				catch
				{
				}
			}

			/// <summary>
			/// Callback for the PropertyBag's reads; internal names other than CellType and
			/// HeaderScope leave e.Value unchanged.
			/// </summary>
			protected void GetSettingValue(object sender, PropertySpecEventArgs e)
			{
				string internalName = e.Property.InternalName;
				if (!(internalName == "CellType"))
				{
					if (internalName == "HeaderScope")
					{
						e.Value = HeaderScope;
					}
				}
				else
				{
					e.Value = CellType;
				}
			}

			/// <summary>
			/// Writes go through the property setters, so a type change also rebuilds the Header
			/// Scope spec and raises PropertyChanged.
			/// </summary>
			protected void SetSettingValue(object sender, PropertySpecEventArgs e)
			{
				string internalName = e.Property.InternalName;
				if (!(internalName == "CellType"))
				{
					if (internalName == "HeaderScope")
					{
						HeaderScope = (enHeaderScope)e.Value;
					}
				}
				else
				{
					CellType = (enCellType)e.Value;
				}
			}

			/// <summary>
			/// Writes the edited state back to the PPCell: exactly one of Header, Caption or
			/// Exclude is set, or none for data. Scope is written only for headers, so a non-header
			/// keeps its previous Scope string. Linked headers are joined with commas, for example
			/// {"A","B"} becomes "A,B"; null or empty becomes "".
			/// </summary>
			public void SaveSetting()
			{
				switch (CellType)
				{
				case enCellType.Data:
					_cell.Header = false;
					_cell.Exclude = false;
					_cell.Caption = false;
					break;
				case enCellType.Header:
					_cell.Header = true;
					_cell.Exclude = false;
					_cell.Caption = false;
					switch (HeaderScope)
					{
					case enHeaderScope.Row:
						_cell.Scope = "Row";
						break;
					case enHeaderScope.Column:
						_cell.Scope = "Column";
						break;
					case enHeaderScope.Both:
						_cell.Scope = "Both";
						break;
					}
					break;
				case enCellType.Caption:
					_cell.Header = false;
					_cell.Exclude = false;
					_cell.Caption = true;
					break;
				case enCellType.Exclude:
					_cell.Header = false;
					_cell.Caption = false;
					_cell.Exclude = true;
					break;
				}
				if (LinkedHeaders == null || LinkedHeaders.Length == 0)
				{
					_cell.LinkedHeaders = "";
					return;
				}
				string text = "";
				for (int i = 0; i < LinkedHeaders.Length - 1; i++)
				{
					text = text + LinkedHeaders[i] + ",";
				}
				text += LinkedHeaders[LinkedHeaders.Length - 1];
				_cell.LinkedHeaders = text;
			}
		}

		/// <summary>
		/// Owns the CellInfo set for one table, the table font and a shared font cache. It loads
		/// any grid from that set, validates header assignments and saves every cell back.
		/// </summary>
		internal class TableManager
		{
			private PPUtility.PPTable _table;

			/// <summary>
			/// Cache used by GetFont so cells with equal font settings share one Font instance.
			/// </summary>
			private Hashtable UsedFonts = new Hashtable();

			private Dictionary<string, CellInfo> CellsInfo = new Dictionary<string, CellInfo>();

			/// <summary>
			/// The constructor's loops check this between cells and stop building CellInfo objects
			/// once it is true; Progress_CancelEvent sets it.
			/// </summary>
			public bool Cancel = false;

			public Font TableFont;

			/// <summary>
			/// Looks up a cell by 1-based position using the key row_col_TableID, and returns null
			/// when no CellInfo has that ID.
			/// </summary>
			private CellInfo this[int row, int col]
			{
				get
				{
					string key = row + "_" + col + "_" + _table.TableID;
					return CellsInfo.TryGetValue(key, out var value) ? value : null;
				}
			}

			public TableManager(PPUtility.PPTable ti)
			{
				_table = ti;
				try
				{
					// Bold and italic map onto FontStyle flags; if the Font cannot be created,
					// Times New Roman at 11 points is used instead.
					TableFont = new Font(ti.FontName, ti.FontSize, ti.FontBold ? (ti.FontItalic ? (FontStyle.Bold | FontStyle.Italic) : FontStyle.Bold) : (ti.FontItalic ? FontStyle.Italic : FontStyle.Regular));
				}
				catch
				{
					TableFont = new Font("Times New Roman", 11f);
				}
				// Table positions are 1-based; null cells are skipped, and a later cell with the
				// same CellID replaces an earlier one in the dictionary.
				for (int i = 1; i <= ti.Rows; i++)
				{
					if (Cancel)
					{
						break;
					}
					for (int j = 1; j <= ti.Cols; j++)
					{
						if (Cancel)
						{
							break;
						}
						PPUtility.PPCell pPCell = ti[i, j];
						if (pPCell != null)
						{
							CellInfo info = new CellInfo(this, pPCell);
							CellsInfo[info.Cell.CellID] = info;
						}
					}
				}
			}

			public Font GetFont(string name, float size, bool bold, bool italic)
			{
				// The key concatenates the name, the size and both flags, for example ("Arial",
				// 12, true, false) gives "Arial,12TrueFalse"; the first request creates the Font
				// and later ones return the cached instance.
				string key = name + "," + size + bold + italic;
				return (UsedFonts[key] as Font) ?? (UsedFonts[key] = new Font(name, size, bold ? (italic ? (FontStyle.Bold | FontStyle.Italic) : FontStyle.Bold) : (italic ? FontStyle.Italic : FontStyle.Regular))) as Font;
			}

			/// <summary>
			/// Rebuilds a grid from the CellInfo set: drops bindings to this grid, recreates one
			/// column per table column and one row per table row, then binds each CellInfo to the
			/// grid cell at (Col-1, Row-1). The cell's Tag holds the CellInfo, which every form
			/// handler uses to get from a grid cell back to its data.
			/// </summary>
			public void LoadTable(DataGridViewEx grid)
			{
				foreach (CellInfo value2 in CellsInfo.Values)
				{
					for (int i = 0; i < value2.UICells.Count; i++)
					{
						if (value2.UICells[i].DataGridView == grid)
						{
							value2.UICells.RemoveAt(i);
						}
					}
				}
				grid.Columns.Clear();
				grid.Font = TableFont;
				for (int j = 0; j < _table.Cols; j++)
				{
					grid.Columns.Add(new DataGridViewTextBoxColumnEx());
				}
				grid.RowCount = _table.Rows;
				for (int k = 1; k <= _table.Rows; k++)
				{
					for (int l = 1; l <= _table.Cols; l++)
					{
						CellInfo cellInfo = this[k, l];
						if (cellInfo != null)
						{
							// The cast relies on the columns being DataGridViewTextBoxColumnEx,
							// added just above.
							DataGridViewTextBoxCellEx dataGridViewTextBoxCellEx = grid[cellInfo.Cell.Col - 1, cellInfo.Cell.Row - 1] as DataGridViewTextBoxCellEx;
							dataGridViewTextBoxCellEx.CellType = cellInfo.CellType;
							dataGridViewTextBoxCellEx.HeaderScope = cellInfo.HeaderScope;
							dataGridViewTextBoxCellEx.RowSpan = cellInfo.Cell.RowSpan;
							dataGridViewTextBoxCellEx.LinkedHeaders = (cellInfo.LinkedHeaders != null && cellInfo.LinkedHeaders.Length != 0);
							dataGridViewTextBoxCellEx.ColumnSpan = cellInfo.Cell.ColSpan;
							dataGridViewTextBoxCellEx.Style.Font = cellInfo.Font;
							dataGridViewTextBoxCellEx.Value = cellInfo.Text;
							dataGridViewTextBoxCellEx.Tag = cellInfo;
							cellInfo.UICells.Add(dataGridViewTextBoxCellEx);
							// The column width is the cell's width times its column span, divided
							// by the table width, times the grid width less 2; cells later in the
							// same column overwrite the width set by earlier ones.
							dataGridViewTextBoxCellEx.DataGridView.Columns[dataGridViewTextBoxCellEx.ColumnIndex].Width = (int)(cellInfo.Cell.Width * cellInfo.Cell.ColSpan / _table.Width * (dataGridViewTextBoxCellEx.DataGridView.Width - 2));
						}
					}
				}
			}

			public event PropertyChangedEventHandler PropertyChanged;

			public virtual void OnPropertyChanged(EventArgs e)
			{
				if (this.PropertyChanged != null)
				{
					this.PropertyChanged(this, e);
				}
			}

			/// <summary>
			/// Returns null for an ID that has no CellInfo.
			/// </summary>
			public CellInfo GetCellInfoFromID(string id)
			{
				return (!CellsInfo.TryGetValue(id, out CellInfo value)) ? null : value;
			}

			public void SaveSetting()
			{
				foreach (CellInfo value in CellsInfo.Values)
				{
					value.SaveSetting();
				}
			}

			/// <summary>
			/// Collects data cells that have no linked headers and no header above them in the same
			/// column. For each one it takes the first bound grid cell with row and column indexes
			/// above 0, so cells in the first row or column are never reported. It then walks
			/// upward; for a cell at grid column 2, row 3 it checks rows 2, 1 and 0. A cell counts
			/// as a header when it or its OwnerCell has the Header type.
			/// </summary>
			public ArrayList ValidateTable()
			{
				ArrayList arrayList = new ArrayList();
				foreach (CellInfo item in from a in CellsInfo.Values
					where a.CellType != enCellType.Caption && a.CellType == enCellType.Data
					select a)
				{
					if (item.LinkedHeaders != null && item.LinkedHeaders.Length != 0)
					{
						continue;
					}
					bool flag = false;
					if (!((from DataGridViewTextBoxCellEx a in item.UICells
						where a.RowIndex > 0 && a.ColumnIndex > 0
						select a).FirstOrDefault() is DataGridViewTextBoxCellEx dataGridViewTextBoxCellEx))
					{
						continue;
					}
					int columnIndex = dataGridViewTextBoxCellEx.ColumnIndex;
					for (int num = dataGridViewTextBoxCellEx.RowIndex - 1; !flag && num >= 0; num--)
					{
						if (!(dataGridViewTextBoxCellEx.DataGridView[columnIndex, num] is DataGridViewTextBoxCellEx dataGridViewTextBoxCellEx2))
						{
							continue;
						}
						if ((dataGridViewTextBoxCellEx2.OwnerCell != null && dataGridViewTextBoxCellEx2.OwnerCell.CellType == enCellType.Header) || dataGridViewTextBoxCellEx2.CellType == enCellType.Header)
						{
							flag = true;
						}
					}
					if (!flag)
					{
						arrayList.Add(item);
					}
				}
				return arrayList;
			}

			/// <summary>
			/// Collects data cells with linked headers where any header lies below or to the right
			/// of the cell. Each ID is split on '_' and its first two parts are read as row and
			/// column; for a cell at row 2, column 3, a header ID starting "4_1" is flagged because
			/// 4 &gt; 2. A cell is added once per offending header.
			/// </summary>
			public ArrayList ValidateLinkedHeadersTable()
			{
				ArrayList arrayList = new ArrayList();
				foreach (CellInfo item in from a in CellsInfo.Values
					where a.CellType == enCellType.Data && a.LinkedHeaders != null && a.LinkedHeaders.Length != 0
					select a)
				{
					string[] linkedHeaders = item.LinkedHeaders;
					foreach (string text in linkedHeaders)
					{
						string[] array2 = text.Split('_');
						int num = int.Parse(array2[0]);
						int num2 = int.Parse(array2[1]);
						if (num > item.Cell.Row || num2 > item.Cell.Col)
						{
							arrayList.Add(item);
						}
					}
				}
				return arrayList;
			}
		}

		/// <summary>
		/// Null until LoadData runs during Load; the tab handler returns early while it is null.
		/// </summary>
		private TableManager myTableManager;

		private PPUtility.PPTable _table;

		/// <summary>
		/// Starts true so the first visit to each tab loads its grids; edits set it, and a tab
		/// reload clears it.
		/// </summary>
		private bool bDataChanged = true;

		protected Panel panel1;

		protected DataGridViewEx grdHeaders;

		protected DataGridViewEx grdData;

		protected TextBox label1;

		protected TabPage tabPage2;

		protected TableLayoutPanel tableLayoutPanel1;

		protected TableLayoutPanel tcCont;

		protected TextBox label2;

		protected Panel panel2;

		protected TableLayoutPanel tableLayoutPanel3;

		protected FlowLayoutPanel flowLayoutPanel2;

		protected RadioButton rbViewHeaders;

		protected RadioButton rbAssignHeaders;

		protected Button btnAssignHeaders;

		protected Button btnReset;

		protected Label lblInfo;

		protected ContextMenuStrip cmAssignHeaders;

		private System.ComponentModel.IContainer components;

		protected ToolStripMenuItem assignHeadersToolStripMenuItem;

		protected ToolStripMenuItem excludeToolStripMenuItem;

		protected ToolStripMenuItem setAsDataToolStripMenuItem;

		protected ToolStripMenuItem rowAndColumnScopToolStripMenuItem;

		protected Button btnCancel;

		protected Button btnOK;

		protected FlowLayoutPanel flowLayoutPanel1;

		protected TabControl tabControl1;

		protected TabPage tabPage1;

		protected TableLayoutPanel tableLayoutPanel2;

		protected PropertyGrid propertyGrid1;

		protected Panel panGrdProp;

		protected DataGridViewEx grdCellProperties;

		protected ContextMenuStrip cmCellProp;

		protected ToolStripMenuItem setAsHeaderCellsToolStripMenuItem;

		protected ToolStripMenuItem columnScopeToolStripMenuItem;

		protected ToolStripMenuItem rowScopeToolStripMenuItem;

		protected TableLayoutPanel tcMain;

		private ToolStripMenuItem setAsCaptionToolStripMenuItem;

		/// <summary>
		/// Must be assigned before the form loads, because LoadData builds the TableManager from
		/// this table.
		/// </summary>
		public PPUtility.PPTable Table
		{
			set
			{
				_table = value;
			}
		}

		/// <summary>
		/// With Globals.IsProfessional false, the context menus, the data-grid panel, the OK button
		/// and the mode controls are disabled.
		/// </summary>
		public frmComplexTable()
		{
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

		public void LoadData()
		{
			myTableManager = new TableManager(_table);
		}

		/// <summary>
		/// Shows a placeholder row, forces a repaint with Update before the blocking LoadData, then
		/// clears the placeholder and loads the current tab through the tab handler.
		/// </summary>
		public void frmComplexTable_Load(object sender, EventArgs e)
		{
			grdCellProperties.Columns.Add(new DataGridViewTextBoxColumnEx());
			grdCellProperties.RowCount = 1;
			grdCellProperties.Columns[0].Width = grdCellProperties.Width - 5;
			grdCellProperties[0, 0].Value = "Loading... Please wait.";
			Update();
			LoadData();
			grdCellProperties.Columns.Clear();
			tabControl1_SelectedIndexChanged(null, null);
		}

		public void frmComplexTable_Shown(object sender, EventArgs e)
		{
		}

		public void Progress_CancelEvent(object sender, EventArgs e)
		{
			myTableManager.Cancel = true;
		}

		public void btnCancel_Click(object sender, EventArgs e)
		{
			DialogResult = DialogResult.Cancel;
			Close();
		}

		/// <summary>
		/// Runs ValidateTable first and ValidateLinkedHeadersTable only if it passes. On failure it
		/// switches to the Cell Properties tab, replaces the selection with the offending cells and
		/// shows an error, leaving the dialog open. Only when both pass are settings saved and the
		/// dialog closed with OK.
		/// </summary>
		public void btnOK_Click(object sender, EventArgs e)
		{
			ArrayList arrayList = myTableManager.ValidateTable();
			if (arrayList.Count > 0)
			{
				tabControl1.SelectedIndex = 0;
				foreach (DataGridViewTextBoxCellEx selectedCell in grdCellProperties.SelectedCells)
				{
					selectedCell.Selected = false;
				}
				foreach (CellInfo item in arrayList)
				{
					DataGridViewTextBoxCellEx dataGridViewTextBoxCellEx = item.UICells.Where((DataGridViewTextBoxCellEx a) => a.RowIndex >= 0 && a.ColumnIndex >= 0).First<DataGridViewTextBoxCellEx>();
					grdCellProperties[dataGridViewTextBoxCellEx.ColumnIndex, dataGridViewTextBoxCellEx.RowIndex].Selected = true;
				}
				TopMostMessageBoxEx.Show(ResourceManager.GetString("ERR_DATACELL_WITH_NO_HEADER"), "CommonLook Office", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			arrayList = myTableManager.ValidateLinkedHeadersTable();
			if (arrayList.Count > 0)
			{
				tabControl1.SelectedIndex = 0;
				foreach (DataGridViewTextBoxCellEx selectedCell2 in grdCellProperties.SelectedCells)
				{
					selectedCell2.Selected = false;
				}
				foreach (CellInfo item2 in arrayList)
				{
					DataGridViewTextBoxCellEx dataGridViewTextBoxCellEx2 = item2.UICells.Where((DataGridViewTextBoxCellEx a) => a.RowIndex >= 0 && a.ColumnIndex >= 0).First<DataGridViewTextBoxCellEx>();
					grdCellProperties[dataGridViewTextBoxCellEx2.ColumnIndex, dataGridViewTextBoxCellEx2.RowIndex].Selected = true;
				}
				TopMostMessageBoxEx.Show(ResourceManager.GetString("ERR_INVALID_LINKED_HEADER"), "CommonLook Office", MessageBoxButtons.OK, MessageBoxIcon.Hand);
				return;
			}
			myTableManager.SaveSetting();
			DialogResult = DialogResult.OK;
			Close();
		}

		/// <summary>
		/// Reloads the selected tab only when its grid is empty or data changed. The first tab then
		/// selects cell (0,0) and calls the selection handler so the property grid is filled. The
		/// second tab loads both grids and then applies the current view or assign mode.
		/// </summary>
		public void tabControl1_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (myTableManager == null)
			{
				return;
			}
			if (tabControl1.SelectedIndex == 0)
			{
				if (grdCellProperties.Columns.Count == 0 || bDataChanged)
				{
					bDataChanged = false;
					myTableManager.LoadTable(grdCellProperties);
					grdCellProperties.SelectionChanged += grdCellProperties_SelectionChanged;
					propertyGrid1.PropertyValueChanged += propertyGrid1_PropertyValueChanged;
					myTableManager.PropertyChanged += myTableManager_PropertyChanged;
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
					grdData.SelectionModeEx = enSelectionMode.CellSelect;
					grdHeaders.SelectionModeEx = enSelectionMode.RangeSelect;
					grdData.SelectionChanged += grdData_SelectionChanged;
					grdHeaders.SelectionChanged += grdHeaders_SelectionChanged;
				}
				ChangeAssignMode();
			}
		}

		/// <summary>
		/// Caption cells are removed from the selection in both grids. In view mode, clicking into
		/// the header grid clears the data selection. The selected header cells are then numbered
		/// from the selection count down to 1 in SelectedCells order; for three cells that gives 3,
		/// 2, 1. AssignHeaders uses these numbers as the header order.
		/// </summary>
		public void grdHeaders_SelectionChanged(object sender, EventArgs e)
		{
			foreach (DataGridViewTextBoxCellEx selectedCell in grdData.SelectedCells)
			{
				if (selectedCell.CellType == enCellType.Caption)
				{
					selectedCell.Selected = false;
				}
			}
			foreach (DataGridViewTextBoxCellEx selectedCell2 in grdHeaders.SelectedCells)
			{
				if (selectedCell2.CellType == enCellType.Caption)
				{
					selectedCell2.Selected = false;
				}
			}
			if (grdHeaders.Focused && rbViewHeaders.Checked)
			{
				foreach (DataGridViewTextBoxCellEx selectedCell3 in grdData.SelectedCells)
				{
					selectedCell3.Selected = false;
				}
			}
			int num = grdHeaders.SelectedCells.Count;
			foreach (DataGridViewTextBoxCellEx selectedCell4 in grdHeaders.SelectedCells)
			{
				selectedCell4.Index = num--;
			}
		}

		/// <summary>
		/// True only for a single selected cell in the first or last grid row whose CellInfo spans
		/// every column; in a 4-column grid, a row-0 cell with ColSpan 4 qualifies and one with
		/// ColSpan 3 does not. Covered cells use their OwnerCell's CellInfo, and with no argument
		/// the first selected cell is checked.
		/// </summary>
		private bool ValidCaption(DataGridViewTextBoxCellEx cell = null)
		{
			if (cell == null && grdCellProperties.SelectedCells.Count > 0)
			{
				cell = (grdCellProperties.SelectedCells[0] as DataGridViewTextBoxCellEx);
			}
			if (grdCellProperties.SelectedCells.Count == 1 && (cell.RowIndex == 0 || cell.RowIndex == grdCellProperties.RowCount - 1) && (cell.Tag != null || cell.OwnerCell != null))
			{
				return ((cell.Tag != null) ? (cell.Tag as CellInfo) : (cell.OwnerCell.Tag as CellInfo)).Cell.ColSpan == grdCellProperties.ColumnCount;
			}
			return false;
		}

		public void propertyGrid1_PropertyValueChanged(object s, PropertyValueChangedEventArgs e)
		{
			bDataChanged = true;
			foreach (DataGridViewTextBoxCellEx selectedCell in grdCellProperties.SelectedCells)
			{
				if (selectedCell.Tag != null || selectedCell.OwnerCell != null)
				{
					CellInfo cellInfo = ((selectedCell.Tag != null) ? (selectedCell.Tag as CellInfo) : (selectedCell.OwnerCell.Tag as CellInfo));
					// A Caption chosen in the property grid is demoted to Data for any selected
					// cell that fails ValidCaption, and the CellInfo is updated to match.
					selectedCell.CellType = ((cellInfo.CellType == enCellType.Caption && !ValidCaption(selectedCell)) ? enCellType.Data : cellInfo.CellType);
					cellInfo.CellType = selectedCell.CellType;
					selectedCell.HeaderScope = cellInfo.HeaderScope;
					grdCellProperties.InvalidateCell(selectedCell);
				}
			}
		}

		/// <summary>
		/// Enables Set as Caption only when ValidCaption holds, and hands the Settings of every
		/// selected cell to the property grid, using the owner's Settings for covered cells, so one
		/// edit applies to all of them.
		/// </summary>
		public void grdCellProperties_SelectionChanged(object sender, EventArgs e)
		{
			if (tabControl1.SelectedIndex == 0)
			{
				setAsCaptionToolStripMenuItem.Enabled = ValidCaption();
				ArrayList arrayList = new ArrayList();
				foreach (DataGridViewTextBoxCellEx selectedCell in grdCellProperties.SelectedCells)
				{
					if (selectedCell.Tag != null)
					{
						arrayList.Add((selectedCell.Tag as CellInfo).Settings);
					}
					else if (selectedCell.OwnerCell != null)
					{
						arrayList.Add((selectedCell.OwnerCell.Tag as CellInfo).Settings);
					}
				}
				propertyGrid1.SelectedObjects = arrayList.ToArray();
				propertyGrid1.Refresh();
			}
		}

		private void myTableManager_PropertyChanged(object sender, EventArgs e)
		{
			propertyGrid1.Refresh();
			bDataChanged = true;
		}

		/// <summary>
		/// Makes each selected cell a column-scope header; unlike the other menu handlers, it
		/// repaints every grid cell rather than only the selected ones.
		/// </summary>
		public void columnScopeToolStripMenuItem_Click(object sender, EventArgs e)
		{
			bDataChanged = true;
			foreach (DataGridViewTextBoxCellEx selectedCell in grdCellProperties.SelectedCells)
			{
				if (selectedCell.Tag != null || selectedCell.OwnerCell != null)
				{
					CellInfo cellInfo = ((selectedCell.Tag != null) ? (selectedCell.Tag as CellInfo) : (selectedCell.OwnerCell.Tag as CellInfo));
					cellInfo.CellType = enCellType.Header;
					cellInfo.HeaderScope = enHeaderScope.Column;
					selectedCell.CellType = cellInfo.CellType;
					selectedCell.HeaderScope = cellInfo.HeaderScope;
				}
			}
			InvalidateAllCells();
		}

		private void InvalidateAllCells()
		{
			for (int i = 0; i < grdCellProperties.RowCount; i++)
			{
				for (int j = 0; j < grdCellProperties.ColumnCount; j++)
				{
					grdCellProperties.InvalidateCell(grdCellProperties[j, i]);
				}
			}
		}

		public void rowScopeToolStripMenuItem_Click(object sender, EventArgs e)
		{
			bDataChanged = true;
			foreach (DataGridViewTextBoxCellEx selectedCell in grdCellProperties.SelectedCells)
			{
				if (selectedCell.Tag != null || selectedCell.OwnerCell != null)
				{
					CellInfo cellInfo = ((selectedCell.Tag != null) ? (selectedCell.Tag as CellInfo) : (selectedCell.OwnerCell.Tag as CellInfo));
					cellInfo.CellType = enCellType.Header;
					cellInfo.HeaderScope = enHeaderScope.Row;
					selectedCell.CellType = cellInfo.CellType;
					selectedCell.HeaderScope = cellInfo.HeaderScope;
					grdCellProperties.InvalidateCell(selectedCell);
				}
			}
		}

		public void rowAndColumnScopToolStripMenuItem_Click(object sender, EventArgs e)
		{
			bDataChanged = true;
			foreach (DataGridViewTextBoxCellEx selectedCell in grdCellProperties.SelectedCells)
			{
				if (selectedCell.Tag != null || selectedCell.OwnerCell != null)
				{
					CellInfo cellInfo = ((selectedCell.Tag != null) ? (selectedCell.Tag as CellInfo) : (selectedCell.OwnerCell.Tag as CellInfo));
					cellInfo.CellType = enCellType.Header;
					cellInfo.HeaderScope = enHeaderScope.Both;
					selectedCell.CellType = cellInfo.CellType;
					selectedCell.HeaderScope = cellInfo.HeaderScope;
					grdCellProperties.InvalidateCell(selectedCell);
				}
			}
		}

		/// <summary>
		/// Drops caption cells from the selection in both grids. In view mode, with focus on the
		/// data grid, it replaces the header selection with the linked headers of each selected
		/// data cell. Each header is located by its CellInfo's 1-based Row and Col.
		/// </summary>
		public void grdData_SelectionChanged(object sender, EventArgs e)
		{
			foreach (DataGridViewTextBoxCellEx selectedCell in grdData.SelectedCells)
			{
				if (selectedCell.CellType == enCellType.Caption)
				{
					selectedCell.Selected = false;
				}
			}
			foreach (DataGridViewTextBoxCellEx selectedCell2 in grdHeaders.SelectedCells)
			{
				if (selectedCell2.CellType == enCellType.Caption)
				{
					selectedCell2.Selected = false;
				}
			}
			if (grdData.Focused && rbViewHeaders.Checked)
			{
				foreach (DataGridViewTextBoxCellEx selectedCell3 in grdHeaders.SelectedCells)
				{
					selectedCell3.Selected = false;
				}
				foreach (DataGridViewTextBoxCellEx selectedCell4 in grdData.SelectedCells)
				{
					if (selectedCell4.Tag == null && selectedCell4.OwnerCell == null)
					{
						continue;
					}
					CellInfo cellInfo = ((selectedCell4.Tag != null) ? (selectedCell4.Tag as CellInfo) : (selectedCell4.OwnerCell.Tag as CellInfo));
					if (cellInfo.LinkedHeaders == null)
					{
						continue;
					}
					for (int i = 0; i < cellInfo.LinkedHeaders.Length; i++)
					{
						CellInfo cellInfoFromID = myTableManager.GetCellInfoFromID(cellInfo.LinkedHeaders[i]);
						grdHeaders[cellInfoFromID.Cell.Col - 1, cellInfoFromID.Cell.Row - 1].Selected = true;
					}
				}
			}
		}

		public void setAsDataToolStripMenuItem_Click(object sender, EventArgs e)
		{
			bDataChanged = true;
			foreach (DataGridViewTextBoxCellEx selectedCell in grdCellProperties.SelectedCells)
			{
				if (selectedCell.Tag != null || selectedCell.OwnerCell != null)
				{
					CellInfo cellInfo = ((selectedCell.Tag != null) ? (selectedCell.Tag as CellInfo) : (selectedCell.OwnerCell.Tag as CellInfo));
					cellInfo.CellType = enCellType.Data;
					cellInfo.HeaderScope = enHeaderScope.Column;
					selectedCell.CellType = cellInfo.CellType;
					selectedCell.HeaderScope = cellInfo.HeaderScope;
					grdCellProperties.InvalidateCell(selectedCell);
				}
			}
		}

		public void excludeToolStripMenuItem_Click(object sender, EventArgs e)
		{
			bDataChanged = true;
			foreach (DataGridViewTextBoxCellEx selectedCell in grdCellProperties.SelectedCells)
			{
				if (selectedCell.Tag != null || selectedCell.OwnerCell != null)
				{
					CellInfo cellInfo = ((selectedCell.Tag != null) ? (selectedCell.Tag as CellInfo) : (selectedCell.OwnerCell.Tag as CellInfo));
					cellInfo.CellType = enCellType.Exclude;
					cellInfo.HeaderScope = enHeaderScope.Column;
					selectedCell.CellType = cellInfo.CellType;
					selectedCell.HeaderScope = cellInfo.HeaderScope;
					grdCellProperties.InvalidateCell(selectedCell);
				}
			}
		}

		/// <summary>
		/// Clears the header selection, then configures the data grid for the checked mode. View
		/// mode hides the Assign button, detaches the context menu and shows the current data
		/// cell's links. Assign mode shows the button, attaches cmAssignHeaders and uses plain cell
		/// selection.
		/// </summary>
		private void ChangeAssignMode()
		{
			foreach (DataGridViewTextBoxCellEx selectedCell in grdHeaders.SelectedCells)
			{
				selectedCell.Selected = false;
			}
			foreach (DataGridViewTextBoxCellEx selectedCell2 in grdHeaders.SelectedCells)
			{
				selectedCell2.Selected = false;
			}
			if (rbViewHeaders.Checked)
			{
				btnAssignHeaders.Visible = false;
				grdHeaders.SelectionModeEx = enSelectionMode.RangeSelect;
				grdData.ContextMenu = null;
				grdData.SelectionModeEx = enSelectionMode.UsuallyCellSelect;
				grdData_SelectionChanged(null, null);
			}
			else
			{
				btnAssignHeaders.Visible = true;
				grdHeaders.SelectionModeEx = enSelectionMode.RangeSelect;
				grdData.ContextMenuStrip = cmAssignHeaders;
				grdData.SelectionModeEx = enSelectionMode.CellSelect;
			}
		}

		public void rbViewHeaders_CheckedChanged(object sender, EventArgs e)
		{
			ChangeAssignMode();
		}

		/// <summary>
		/// Refuses to assign if any selected header position is also selected in the data grid.
		/// Otherwise each header's CellID is placed at position Index-1, padding with nulls as
		/// needed; headers numbered 2 and 1 give [header 1, header 2]. Every selected non-caption
		/// data cell then receives its own copy of that array.
		/// </summary>
		private void AssignHeaders()
		{
			foreach (DataGridViewTextBoxCellEx selectedCell in grdHeaders.SelectedCells)
			{
				if (grdData[selectedCell.ColumnIndex, selectedCell.RowIndex].Selected)
				{
					TopMostMessageBoxEx.Show(ResourceManager.GetString("ERR_CELL_SELECTED_AS_HEADER_AND_DATA"), "CommonLook Office", MessageBoxButtons.OK, MessageBoxIcon.Hand);
					return;
				}
			}
			bDataChanged = true;
			ArrayList arrayList = new ArrayList();
			foreach (DataGridViewTextBoxCellEx selectedCell2 in grdHeaders.SelectedCells)
			{
				while (arrayList.Count < selectedCell2.Index)
				{
					arrayList.Add(null);
				}
				CellInfo cellInfo = (selectedCell2.Tag != null) ? (selectedCell2.Tag as CellInfo) : (selectedCell2.OwnerCell.Tag as CellInfo);
				arrayList[selectedCell2.Index - 1] = cellInfo.Cell.CellID;
			}
			foreach (DataGridViewTextBoxCellEx selectedCell3 in grdData.SelectedCells)
			{
				if (selectedCell3.CellType != enCellType.Caption)
				{
					((selectedCell3.Tag != null) ? (selectedCell3.Tag as CellInfo) : (selectedCell3.OwnerCell.Tag as CellInfo)).LinkedHeaders = (string[])arrayList.ToArray(typeof(string));
				}
			}
		}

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
		/// Clears linked headers for every data-grid cell that carries a CellInfo in its Tag, and
		/// clears the selection in both grids.
		/// </summary>
		public void btnReset_Click(object sender, EventArgs e)
		{
			bDataChanged = true;
			foreach (DataGridViewRow row in grdData.Rows)
			{
				foreach (DataGridViewTextBoxCellEx cell in row.Cells)
				{
					if (cell.Tag != null)
					{
						(cell.Tag as CellInfo).LinkedHeaders = null;
					}
					cell.Selected = false;
				}
			}
			foreach (DataGridViewTextBoxCellEx selectedCell in grdHeaders.SelectedCells)
			{
				selectedCell.Selected = false;
			}
		}

		/// <summary>
		/// In view mode the hint describes the shown links; in assign mode it asks the user to pick
		/// headers in order, which matches the numbering in grdHeaders_SelectionChanged.
		/// </summary>
		public void grdHeaders_MouseHover(object sender, EventArgs e)
		{
			if (rbViewHeaders.Checked)
			{
				lblInfo.Text = "Linked Headers for the Selected Cell in the Data Cells Grid.";
			}
			else
			{
				lblInfo.Text = "Select Headers Cells in Order.";
			}
		}

		public void grdData_MouseHover(object sender, EventArgs e)
		{
			if (rbViewHeaders.Checked)
			{
				lblInfo.Text = "Click on Cell to view its Linked Headers.";
			}
			else
			{
				lblInfo.Text = "Select Data Cells.";
			}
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
		/// Applies Caption to the selected cells without checking ValidCaption itself; the menu
		/// item is enabled only when grdCellProperties_SelectionChanged finds ValidCaption true.
		/// </summary>
		private void setAsCaptionToolStripMenuItem_Click(object sender, EventArgs e)
		{
			bDataChanged = true;
			foreach (DataGridViewTextBoxCellEx selectedCell in grdCellProperties.SelectedCells)
			{
				if (selectedCell.Tag != null || selectedCell.OwnerCell != null)
				{
					CellInfo cellInfo = ((selectedCell.Tag != null) ? (selectedCell.Tag as CellInfo) : (selectedCell.OwnerCell.Tag as CellInfo));
					cellInfo.CellType = enCellType.Caption;
					cellInfo.HeaderScope = enHeaderScope.Column;
					selectedCell.CellType = cellInfo.CellType;
					selectedCell.HeaderScope = cellInfo.HeaderScope;
					grdCellProperties.InvalidateCell(selectedCell);
				}
			}
		}

		/// <summary>
		/// Builds the controls and their layout. It wires the Load, Shown, selection, hover and
		/// click handlers; both the Assign Headers button and the context-menu item call
		/// btnAssignHeaders_Click.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.panel1 = new System.Windows.Forms.Panel();
			this.grdHeaders = new GarsaNex.PAW.Common.DataGridViewEx();
			this.grdData = new GarsaNex.PAW.Common.DataGridViewEx();
			this.label1 = new System.Windows.Forms.TextBox();
			this.tabPage2 = new System.Windows.Forms.TabPage();
			this.tableLayoutPanel1 = new System.Windows.Forms.TableLayoutPanel();
			this.tcCont = new System.Windows.Forms.TableLayoutPanel();
			this.label2 = new System.Windows.Forms.TextBox();
			this.panel2 = new System.Windows.Forms.Panel();
			this.tableLayoutPanel3 = new System.Windows.Forms.TableLayoutPanel();
			this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
			this.rbViewHeaders = new System.Windows.Forms.RadioButton();
			this.rbAssignHeaders = new System.Windows.Forms.RadioButton();
			this.btnAssignHeaders = new System.Windows.Forms.Button();
			this.btnReset = new System.Windows.Forms.Button();
			this.lblInfo = new System.Windows.Forms.Label();
			this.cmAssignHeaders = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.assignHeadersToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.excludeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.setAsDataToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.rowAndColumnScopToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnOK = new System.Windows.Forms.Button();
			this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.tabPage1 = new System.Windows.Forms.TabPage();
			this.tableLayoutPanel2 = new System.Windows.Forms.TableLayoutPanel();
			this.propertyGrid1 = new System.Windows.Forms.PropertyGrid();
			this.panGrdProp = new System.Windows.Forms.Panel();
			this.grdCellProperties = new GarsaNex.PAW.Common.DataGridViewEx();
			this.cmCellProp = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.setAsHeaderCellsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.columnScopeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.rowScopeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.setAsCaptionToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.tcMain = new System.Windows.Forms.TableLayoutPanel();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.grdHeaders)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.grdData)).BeginInit();
			this.tabPage2.SuspendLayout();
			this.tableLayoutPanel1.SuspendLayout();
			this.tcCont.SuspendLayout();
			this.panel2.SuspendLayout();
			this.tableLayoutPanel3.SuspendLayout();
			this.flowLayoutPanel2.SuspendLayout();
			this.cmAssignHeaders.SuspendLayout();
			this.flowLayoutPanel1.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.tabPage1.SuspendLayout();
			this.tableLayoutPanel2.SuspendLayout();
			this.panGrdProp.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.grdCellProperties)).BeginInit();
			this.cmCellProp.SuspendLayout();
			this.tcMain.SuspendLayout();
			this.SuspendLayout();
			// 
			// panel1
			// 
			this.panel1.BackColor = System.Drawing.SystemColors.AppWorkspace;
			this.panel1.Controls.Add(this.grdHeaders);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel1.Location = new System.Drawing.Point(2, 21);
			this.panel1.Margin = new System.Windows.Forms.Padding(0);
			this.panel1.Name = "panel1";
			this.panel1.Padding = new System.Windows.Forms.Padding(10);
			this.panel1.Size = new System.Drawing.Size(357, 316);
			this.panel1.TabIndex = 1;
			// 
			// grdHeaders
			// 
			this.grdHeaders.AllowUserToAddRows = false;
			this.grdHeaders.AllowUserToDeleteRows = false;
			this.grdHeaders.AllowUserToResizeColumns = false;
			this.grdHeaders.AllowUserToResizeRows = false;
			this.grdHeaders.BackgroundColor = System.Drawing.SystemColors.Control;
			this.grdHeaders.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.grdHeaders.ColumnHeadersVisible = false;
			this.grdHeaders.Dock = System.Windows.Forms.DockStyle.Fill;
			this.grdHeaders.Location = new System.Drawing.Point(10, 10);
			this.grdHeaders.Name = "grdHeaders";
			this.grdHeaders.ReadOnly = true;
			this.grdHeaders.RowHeadersVisible = false;
			this.grdHeaders.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
			this.grdHeaders.SelectionModeEx = GarsaNex.PAW.Common.enSelectionMode.MultiRangeSelect;
			this.grdHeaders.ShowCellErrors = false;
			this.grdHeaders.ShowCellToolTips = false;
			this.grdHeaders.ShowEditingIcon = false;
			this.grdHeaders.ShowRowErrors = false;
			this.grdHeaders.Size = new System.Drawing.Size(337, 296);
			this.grdHeaders.StandardTab = true;
			this.grdHeaders.TabIndex = 0;
			this.grdHeaders.SelectionChanged += new System.EventHandler(this.grdHeaders_SelectionChanged);
			this.grdHeaders.MouseLeave += new System.EventHandler(this.grdHeaders_MouseLeave);
			this.grdHeaders.MouseHover += new System.EventHandler(this.grdHeaders_MouseHover);
			// 
			// grdData
			// 
			this.grdData.AllowUserToAddRows = false;
			this.grdData.AllowUserToDeleteRows = false;
			this.grdData.AllowUserToResizeColumns = false;
			this.grdData.AllowUserToResizeRows = false;
			this.grdData.BackgroundColor = System.Drawing.SystemColors.Control;
			this.grdData.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.grdData.ColumnHeadersVisible = false;
			this.grdData.Dock = System.Windows.Forms.DockStyle.Fill;
			this.grdData.Location = new System.Drawing.Point(10, 10);
			this.grdData.Name = "grdData";
			this.grdData.ReadOnly = true;
			this.grdData.RowHeadersVisible = false;
			this.grdData.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
			this.grdData.SelectionModeEx = GarsaNex.PAW.Common.enSelectionMode.MultiRangeSelect;
			this.grdData.ShowCellErrors = false;
			this.grdData.ShowCellToolTips = false;
			this.grdData.ShowEditingIcon = false;
			this.grdData.ShowRowErrors = false;
			this.grdData.Size = new System.Drawing.Size(337, 296);
			this.grdData.StandardTab = true;
			this.grdData.TabIndex = 0;
			this.grdData.SelectionChanged += new System.EventHandler(this.grdData_SelectionChanged);
			this.grdData.MouseLeave += new System.EventHandler(this.grdData_MouseLeave);
			this.grdData.MouseHover += new System.EventHandler(this.grdData_MouseHover);
			// 
			// label1
			// 
			this.label1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.label1.Location = new System.Drawing.Point(5, 5);
			this.label1.Name = "label1";
			this.label1.ReadOnly = true;
			this.label1.Size = new System.Drawing.Size(351, 22);
			this.label1.TabIndex = 0;
			this.label1.Text = "&Header Cells";
			// 
			// tabPage2
			// 
			this.tabPage2.Controls.Add(this.tableLayoutPanel1);
			this.tabPage2.Location = new System.Drawing.Point(4, 25);
			this.tabPage2.Name = "tabPage2";
			this.tabPage2.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage2.Size = new System.Drawing.Size(726, 405);
			this.tabPage2.TabIndex = 1;
			this.tabPage2.Text = "Linked Headers";
			this.tabPage2.UseVisualStyleBackColor = true;
			// 
			// tableLayoutPanel1
			// 
			this.tableLayoutPanel1.ColumnCount = 1;
			this.tableLayoutPanel1.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel1.Controls.Add(this.tcCont, 0, 0);
			this.tableLayoutPanel1.Controls.Add(this.tableLayoutPanel3, 0, 1);
			this.tableLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel1.Location = new System.Drawing.Point(3, 3);
			this.tableLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
			this.tableLayoutPanel1.Name = "tableLayoutPanel1";
			this.tableLayoutPanel1.RowCount = 2;
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 85.03401F));
			this.tableLayoutPanel1.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 14.96599F));
			this.tableLayoutPanel1.Size = new System.Drawing.Size(720, 399);
			this.tableLayoutPanel1.TabIndex = 0;
			// 
			// tcCont
			// 
			this.tcCont.AutoScroll = true;
			this.tcCont.CellBorderStyle = System.Windows.Forms.TableLayoutPanelCellBorderStyle.Inset;
			this.tcCont.ColumnCount = 2;
			this.tcCont.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tcCont.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tcCont.Controls.Add(this.label2, 1, 0);
			this.tcCont.Controls.Add(this.label1, 0, 0);
			this.tcCont.Controls.Add(this.panel1, 0, 1);
			this.tcCont.Controls.Add(this.panel2, 1, 1);
			this.tcCont.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tcCont.Location = new System.Drawing.Point(0, 0);
			this.tcCont.Margin = new System.Windows.Forms.Padding(0);
			this.tcCont.Name = "tcCont";
			this.tcCont.RowCount = 2;
			this.tcCont.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 17F));
			this.tcCont.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tcCont.Size = new System.Drawing.Size(720, 339);
			this.tcCont.TabIndex = 0;
			// 
			// label2
			// 
			this.label2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.label2.Location = new System.Drawing.Point(364, 5);
			this.label2.Name = "label2";
			this.label2.ReadOnly = true;
			this.label2.Size = new System.Drawing.Size(351, 22);
			this.label2.TabIndex = 2;
			this.label2.Text = "&Data Cells";
			// 
			// panel2
			// 
			this.panel2.BackColor = System.Drawing.SystemColors.AppWorkspace;
			this.panel2.Controls.Add(this.grdData);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel2.Location = new System.Drawing.Point(361, 21);
			this.panel2.Margin = new System.Windows.Forms.Padding(0);
			this.panel2.Name = "panel2";
			this.panel2.Padding = new System.Windows.Forms.Padding(10);
			this.panel2.Size = new System.Drawing.Size(357, 316);
			this.panel2.TabIndex = 3;
			// 
			// tableLayoutPanel3
			// 
			this.tableLayoutPanel3.AutoSize = true;
			this.tableLayoutPanel3.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.tableLayoutPanel3.ColumnCount = 1;
			this.tableLayoutPanel3.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 50F));
			this.tableLayoutPanel3.Controls.Add(this.flowLayoutPanel2, 0, 0);
			this.tableLayoutPanel3.Controls.Add(this.lblInfo, 0, 1);
			this.tableLayoutPanel3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel3.Location = new System.Drawing.Point(0, 339);
			this.tableLayoutPanel3.Margin = new System.Windows.Forms.Padding(0);
			this.tableLayoutPanel3.Name = "tableLayoutPanel3";
			this.tableLayoutPanel3.RowCount = 2;
			this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 55.35714F));
			this.tableLayoutPanel3.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 44.64286F));
			this.tableLayoutPanel3.Size = new System.Drawing.Size(720, 60);
			this.tableLayoutPanel3.TabIndex = 3;
			// 
			// flowLayoutPanel2
			// 
			this.flowLayoutPanel2.AutoSize = true;
			this.flowLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.flowLayoutPanel2.Controls.Add(this.rbViewHeaders);
			this.flowLayoutPanel2.Controls.Add(this.rbAssignHeaders);
			this.flowLayoutPanel2.Controls.Add(this.btnAssignHeaders);
			this.flowLayoutPanel2.Controls.Add(this.btnReset);
			this.flowLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.flowLayoutPanel2.Location = new System.Drawing.Point(0, 0);
			this.flowLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
			this.flowLayoutPanel2.Name = "flowLayoutPanel2";
			this.flowLayoutPanel2.Size = new System.Drawing.Size(720, 33);
			this.flowLayoutPanel2.TabIndex = 0;
			// 
			// rbViewHeaders
			// 
			this.rbViewHeaders.AutoSize = true;
			this.rbViewHeaders.Checked = true;
			this.rbViewHeaders.Location = new System.Drawing.Point(5, 5);
			this.rbViewHeaders.Margin = new System.Windows.Forms.Padding(5, 5, 3, 3);
			this.rbViewHeaders.Name = "rbViewHeaders";
			this.rbViewHeaders.Size = new System.Drawing.Size(116, 21);
			this.rbViewHeaders.TabIndex = 0;
			this.rbViewHeaders.TabStop = true;
			this.rbViewHeaders.Text = "View Headers";
			this.rbViewHeaders.UseVisualStyleBackColor = true;
			this.rbViewHeaders.CheckedChanged += new System.EventHandler(this.rbViewHeaders_CheckedChanged);
			// 
			// rbAssignHeaders
			// 
			this.rbAssignHeaders.AutoSize = true;
			this.rbAssignHeaders.Location = new System.Drawing.Point(127, 5);
			this.rbAssignHeaders.Margin = new System.Windows.Forms.Padding(3, 5, 3, 3);
			this.rbAssignHeaders.Name = "rbAssignHeaders";
			this.rbAssignHeaders.Size = new System.Drawing.Size(129, 21);
			this.rbAssignHeaders.TabIndex = 1;
			this.rbAssignHeaders.Text = "Assign Headers";
			this.rbAssignHeaders.UseVisualStyleBackColor = true;
			this.rbAssignHeaders.CheckedChanged += new System.EventHandler(this.rbAssignHeaders_CheckedChanged);
			// 
			// btnAssignHeaders
			// 
			this.btnAssignHeaders.AutoSize = true;
			this.btnAssignHeaders.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.btnAssignHeaders.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnAssignHeaders.Location = new System.Drawing.Point(262, 3);
			this.btnAssignHeaders.Name = "btnAssignHeaders";
			this.btnAssignHeaders.Size = new System.Drawing.Size(120, 29);
			this.btnAssignHeaders.TabIndex = 2;
			this.btnAssignHeaders.Text = "Assign Headers";
			this.btnAssignHeaders.UseVisualStyleBackColor = true;
			this.btnAssignHeaders.Click += new System.EventHandler(this.btnAssignHeaders_Click);
			// 
			// btnReset
			// 
			this.btnReset.AutoSize = true;
			this.btnReset.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
			this.btnReset.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnReset.Location = new System.Drawing.Point(388, 3);
			this.btnReset.Name = "btnReset";
			this.btnReset.Size = new System.Drawing.Size(57, 29);
			this.btnReset.TabIndex = 3;
			this.btnReset.Text = "Reset";
			this.btnReset.UseVisualStyleBackColor = true;
			this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
			// 
			// lblInfo
			// 
			this.lblInfo.AutoSize = true;
			this.lblInfo.BackColor = System.Drawing.SystemColors.Info;
			this.lblInfo.Dock = System.Windows.Forms.DockStyle.Fill;
			this.lblInfo.Location = new System.Drawing.Point(3, 36);
			this.lblInfo.Margin = new System.Windows.Forms.Padding(3, 3, 3, 0);
			this.lblInfo.Name = "lblInfo";
			this.lblInfo.Size = new System.Drawing.Size(714, 24);
			this.lblInfo.TabIndex = 1;
			// 
			// cmAssignHeaders
			// 
			this.cmAssignHeaders.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.assignHeadersToolStripMenuItem});
			this.cmAssignHeaders.Name = "cmAssignHeaders";
			this.cmAssignHeaders.Size = new System.Drawing.Size(181, 28);
			// 
			// assignHeadersToolStripMenuItem
			// 
			this.assignHeadersToolStripMenuItem.Name = "assignHeadersToolStripMenuItem";
			this.assignHeadersToolStripMenuItem.Size = new System.Drawing.Size(180, 24);
			this.assignHeadersToolStripMenuItem.Text = "Assign Headers";
			this.assignHeadersToolStripMenuItem.Click += new System.EventHandler(this.btnAssignHeaders_Click);
			// 
			// excludeToolStripMenuItem
			// 
			this.excludeToolStripMenuItem.Name = "excludeToolStripMenuItem";
			this.excludeToolStripMenuItem.Size = new System.Drawing.Size(206, 24);
			this.excludeToolStripMenuItem.Text = "Exclude from Table";
			this.excludeToolStripMenuItem.Click += new System.EventHandler(this.excludeToolStripMenuItem_Click);
			// 
			// setAsDataToolStripMenuItem
			// 
			this.setAsDataToolStripMenuItem.Name = "setAsDataToolStripMenuItem";
			this.setAsDataToolStripMenuItem.Size = new System.Drawing.Size(206, 24);
			this.setAsDataToolStripMenuItem.Text = "Set as Data";
			this.setAsDataToolStripMenuItem.Click += new System.EventHandler(this.setAsDataToolStripMenuItem_Click);
			// 
			// rowAndColumnScopToolStripMenuItem
			// 
			this.rowAndColumnScopToolStripMenuItem.Name = "rowAndColumnScopToolStripMenuItem";
			this.rowAndColumnScopToolStripMenuItem.Size = new System.Drawing.Size(191, 24);
			this.rowAndColumnScopToolStripMenuItem.Text = "Row and Column";
			this.rowAndColumnScopToolStripMenuItem.Click += new System.EventHandler(this.rowAndColumnScopToolStripMenuItem_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnCancel.Location = new System.Drawing.Point(636, 3);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(95, 23);
			this.btnCancel.TabIndex = 1;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnOK
			// 
			this.btnOK.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnOK.Location = new System.Drawing.Point(535, 3);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(95, 23);
			this.btnOK.TabIndex = 0;
			this.btnOK.Text = "&OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// flowLayoutPanel1
			// 
			this.flowLayoutPanel1.Controls.Add(this.btnCancel);
			this.flowLayoutPanel1.Controls.Add(this.btnOK);
			this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.RightToLeft;
			this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 434);
			this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
			this.flowLayoutPanel1.Name = "flowLayoutPanel1";
			this.flowLayoutPanel1.Size = new System.Drawing.Size(734, 28);
			this.flowLayoutPanel1.TabIndex = 1;
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.tabPage1);
			this.tabControl1.Controls.Add(this.tabPage2);
			this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl1.Location = new System.Drawing.Point(0, 0);
			this.tabControl1.Margin = new System.Windows.Forms.Padding(0);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(734, 434);
			this.tabControl1.TabIndex = 0;
			this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
			// 
			// tabPage1
			// 
			this.tabPage1.Controls.Add(this.tableLayoutPanel2);
			this.tabPage1.Location = new System.Drawing.Point(4, 25);
			this.tabPage1.Name = "tabPage1";
			this.tabPage1.Padding = new System.Windows.Forms.Padding(3);
			this.tabPage1.Size = new System.Drawing.Size(726, 405);
			this.tabPage1.TabIndex = 0;
			this.tabPage1.Text = "Cell Properties";
			this.tabPage1.UseVisualStyleBackColor = true;
			// 
			// tableLayoutPanel2
			// 
			this.tableLayoutPanel2.ColumnCount = 1;
			this.tableLayoutPanel2.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel2.Controls.Add(this.propertyGrid1, 0, 1);
			this.tableLayoutPanel2.Controls.Add(this.panGrdProp, 0, 0);
			this.tableLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tableLayoutPanel2.Location = new System.Drawing.Point(3, 3);
			this.tableLayoutPanel2.Margin = new System.Windows.Forms.Padding(0);
			this.tableLayoutPanel2.Name = "tableLayoutPanel2";
			this.tableLayoutPanel2.RowCount = 2;
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tableLayoutPanel2.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 111F));
			this.tableLayoutPanel2.Size = new System.Drawing.Size(720, 399);
			this.tableLayoutPanel2.TabIndex = 0;
			// 
			// propertyGrid1
			// 
			this.propertyGrid1.BackColor = System.Drawing.SystemColors.AppWorkspace;
			this.propertyGrid1.CommandsBackColor = System.Drawing.SystemColors.AppWorkspace;
			this.propertyGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.propertyGrid1.HelpBackColor = System.Drawing.SystemColors.Info;
			this.propertyGrid1.LineColor = System.Drawing.SystemColors.ScrollBar;
			this.propertyGrid1.Location = new System.Drawing.Point(3, 291);
			this.propertyGrid1.Name = "propertyGrid1";
			this.propertyGrid1.PropertySort = System.Windows.Forms.PropertySort.NoSort;
			this.propertyGrid1.Size = new System.Drawing.Size(714, 105);
			this.propertyGrid1.TabIndex = 1;
			this.propertyGrid1.ToolbarVisible = false;
			this.propertyGrid1.PropertyValueChanged += new System.Windows.Forms.PropertyValueChangedEventHandler(this.propertyGrid1_PropertyValueChanged);
			// 
			// panGrdProp
			// 
			this.panGrdProp.BackColor = System.Drawing.SystemColors.AppWorkspace;
			this.panGrdProp.Controls.Add(this.grdCellProperties);
			this.panGrdProp.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panGrdProp.Location = new System.Drawing.Point(0, 0);
			this.panGrdProp.Margin = new System.Windows.Forms.Padding(0);
			this.panGrdProp.Name = "panGrdProp";
			this.panGrdProp.Padding = new System.Windows.Forms.Padding(10);
			this.panGrdProp.Size = new System.Drawing.Size(720, 288);
			this.panGrdProp.TabIndex = 0;
			// 
			// grdCellProperties
			// 
			this.grdCellProperties.AllowUserToAddRows = false;
			this.grdCellProperties.AllowUserToDeleteRows = false;
			this.grdCellProperties.AllowUserToResizeColumns = false;
			this.grdCellProperties.AllowUserToResizeRows = false;
			this.grdCellProperties.BackgroundColor = System.Drawing.SystemColors.Control;
			this.grdCellProperties.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.grdCellProperties.ColumnHeadersVisible = false;
			this.grdCellProperties.ContextMenuStrip = this.cmCellProp;
			this.grdCellProperties.Dock = System.Windows.Forms.DockStyle.Fill;
			this.grdCellProperties.Location = new System.Drawing.Point(10, 10);
			this.grdCellProperties.Name = "grdCellProperties";
			this.grdCellProperties.ReadOnly = true;
			this.grdCellProperties.RowHeadersVisible = false;
			this.grdCellProperties.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
			this.grdCellProperties.SelectionModeEx = GarsaNex.PAW.Common.enSelectionMode.MultiRangeSelect;
			this.grdCellProperties.ShowCellErrors = false;
			this.grdCellProperties.ShowCellToolTips = false;
			this.grdCellProperties.ShowEditingIcon = false;
			this.grdCellProperties.ShowRowErrors = false;
			this.grdCellProperties.Size = new System.Drawing.Size(700, 268);
			this.grdCellProperties.StandardTab = true;
			this.grdCellProperties.TabIndex = 0;
			this.grdCellProperties.SelectionChanged += new System.EventHandler(this.grdCellProperties_SelectionChanged);
			// 
			// cmCellProp
			// 
			this.cmCellProp.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.setAsHeaderCellsToolStripMenuItem,
            this.setAsDataToolStripMenuItem,
            this.setAsCaptionToolStripMenuItem,
            this.excludeToolStripMenuItem});
			this.cmCellProp.Name = "cmCellProp";
			this.cmCellProp.Size = new System.Drawing.Size(207, 100);
			// 
			// setAsHeaderCellsToolStripMenuItem
			// 
			this.setAsHeaderCellsToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.columnScopeToolStripMenuItem,
            this.rowScopeToolStripMenuItem,
            this.rowAndColumnScopToolStripMenuItem});
			this.setAsHeaderCellsToolStripMenuItem.Name = "setAsHeaderCellsToolStripMenuItem";
			this.setAsHeaderCellsToolStripMenuItem.Size = new System.Drawing.Size(206, 24);
			this.setAsHeaderCellsToolStripMenuItem.Text = "Set as Header";
			// 
			// columnScopeToolStripMenuItem
			// 
			this.columnScopeToolStripMenuItem.Name = "columnScopeToolStripMenuItem";
			this.columnScopeToolStripMenuItem.Size = new System.Drawing.Size(191, 24);
			this.columnScopeToolStripMenuItem.Text = "Column";
			this.columnScopeToolStripMenuItem.Click += new System.EventHandler(this.columnScopeToolStripMenuItem_Click);
			// 
			// rowScopeToolStripMenuItem
			// 
			this.rowScopeToolStripMenuItem.Name = "rowScopeToolStripMenuItem";
			this.rowScopeToolStripMenuItem.Size = new System.Drawing.Size(191, 24);
			this.rowScopeToolStripMenuItem.Text = "Row";
			this.rowScopeToolStripMenuItem.Click += new System.EventHandler(this.rowScopeToolStripMenuItem_Click);
			// 
			// setAsCaptionToolStripMenuItem
			// 
			this.setAsCaptionToolStripMenuItem.Name = "setAsCaptionToolStripMenuItem";
			this.setAsCaptionToolStripMenuItem.Size = new System.Drawing.Size(206, 24);
			this.setAsCaptionToolStripMenuItem.Text = "Set as Caption";
			this.setAsCaptionToolStripMenuItem.Click += new System.EventHandler(this.setAsCaptionToolStripMenuItem_Click);
			// 
			// tcMain
			// 
			this.tcMain.BackColor = System.Drawing.SystemColors.Control;
			this.tcMain.ColumnCount = 1;
			this.tcMain.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
			this.tcMain.Controls.Add(this.flowLayoutPanel1, 0, 1);
			this.tcMain.Controls.Add(this.tabControl1, 0, 0);
			this.tcMain.Cursor = System.Windows.Forms.Cursors.Default;
			this.tcMain.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tcMain.Location = new System.Drawing.Point(0, 0);
			this.tcMain.Margin = new System.Windows.Forms.Padding(0);
			this.tcMain.Name = "tcMain";
			this.tcMain.RowCount = 2;
			this.tcMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 73.96022F));
			this.tcMain.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 28F));
			this.tcMain.Size = new System.Drawing.Size(734, 462);
			this.tcMain.TabIndex = 3;
			// 
			// frmComplexTable
			// 
			this.ClientSize = new System.Drawing.Size(734, 462);
			this.Controls.Add(this.tcMain);
			this.Name = "frmComplexTable";
			this.Load += new System.EventHandler(this.frmComplexTable_Load);
			this.Shown += new System.EventHandler(this.frmComplexTable_Shown);
			this.panel1.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.grdHeaders)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.grdData)).EndInit();
			this.tabPage2.ResumeLayout(false);
			this.tableLayoutPanel1.ResumeLayout(false);
			this.tableLayoutPanel1.PerformLayout();
			this.tcCont.ResumeLayout(false);
			this.tcCont.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.tableLayoutPanel3.ResumeLayout(false);
			this.tableLayoutPanel3.PerformLayout();
			this.flowLayoutPanel2.ResumeLayout(false);
			this.flowLayoutPanel2.PerformLayout();
			this.cmAssignHeaders.ResumeLayout(false);
			this.flowLayoutPanel1.ResumeLayout(false);
			this.tabControl1.ResumeLayout(false);
			this.tabPage1.ResumeLayout(false);
			this.tableLayoutPanel2.ResumeLayout(false);
			this.panGrdProp.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.grdCellProperties)).EndInit();
			this.cmCellProp.ResumeLayout(false);
			this.tcMain.ResumeLayout(false);
			this.ResumeLayout(false);

		}
	}
}
