using System.Drawing;
using System.Windows.Forms;

namespace GarsaNex.PAW.Common
{
    /// <summary>Role of a table cell in the complex-table editor.</summary>
    public enum enCellType { Cell, Header, Caption, Excluded, Data = Cell, Exclude = Excluded }

    /// <summary>Direction a header cell applies to.</summary>
    public enum enHeaderScope { Row, Column, Both }

    /// <summary>How a DataGridViewEx lets the user select cells.</summary>
    public enum enSelectionMode { Default, CellSelect, CellsOrdered, RangeSelect, MultiRangeSelect, UsuallyCellSelect, ReadOnly }

    /// <summary>Grid of table cells: spanned cells, cell roles drawn in colour, selection modes of the table editor.</summary>
    public class DataGridViewEx : DataGridView
    {
        private enSelectionMode _selectionModeEx = enSelectionMode.Default;

        public enSelectionMode SelectionModeEx
        {
            get { return _selectionModeEx; }
            set
            {
                _selectionModeEx = value;
                SelectionMode = DataGridViewSelectionMode.CellSelect;
                MultiSelect = value != enSelectionMode.CellSelect && value != enSelectionMode.UsuallyCellSelect;
                if (value == enSelectionMode.ReadOnly) ClearSelection();
            }
        }

        protected override void SetSelectedCellCore(int columnIndex, int rowIndex, bool selected)
        {
            // A read-only grid shows its cells without letting any be picked; a covered cell selects its owner.
            if (selected && _selectionModeEx == enSelectionMode.ReadOnly) return;
            var cell = rowIndex >= 0 && columnIndex >= 0 ? this[columnIndex, rowIndex] as DataGridViewTextBoxCellEx : null;
            if (cell != null && cell.OwnerCell != null && cell.OwnerCell != cell)
            {
                base.SetSelectedCellCore(cell.OwnerCell.ColumnIndex, cell.OwnerCell.RowIndex, selected);
                return;
            }
            base.SetSelectedCellCore(columnIndex, rowIndex, selected);
        }
    }

    /// <summary>Column of DataGridViewTextBoxCellEx cells; PerWidth is its share of the table width in percent.</summary>
    public class DataGridViewTextBoxColumnEx : DataGridViewTextBoxColumn
    {
        public DataGridViewTextBoxColumnEx()
        {
            CellTemplate = new DataGridViewTextBoxCellEx();
            SortMode = DataGridViewColumnSortMode.NotSortable;
        }

        public float PerWidth { get; set; }
    }

    /// <summary>A table cell: its role, header scope, span (covered cells point at their OwnerCell) and linked-header mark.</summary>
    public class DataGridViewTextBoxCellEx : DataGridViewTextBoxCell
    {
        private int _rowSpan = 1, _columnSpan = 1;

        public enCellType CellType { get; set; }
        public enHeaderScope HeaderScope { get; set; } = enHeaderScope.Column;
        /// <summary>True when the cell has headers linked to it.</summary>
        public bool LinkedHeaders { get; set; }
        /// <summary>The spanning cell that covers this one, or null.</summary>
        public DataGridViewTextBoxCellEx OwnerCell { get; set; }

        public int RowSpan
        {
            get { return _rowSpan; }
            set { _rowSpan = value < 1 ? 1 : value; Cover(); }
        }

        /// <summary>Position of a selected header in the linked-header order (1-based).</summary>
        public int Index { get; set; }

        public int ColumnSpan
        {
            get { return _columnSpan; }
            set { _columnSpan = value < 1 ? 1 : value; Cover(); }
        }

        private void Cover()
        {
            if (DataGridView == null || RowIndex < 0) return;
            for (int r = RowIndex; r < RowIndex + _rowSpan && r < DataGridView.RowCount; r++)
                for (int c = ColumnIndex; c < ColumnIndex + _columnSpan && c < DataGridView.ColumnCount; c++)
                {
                    var cell = DataGridView[c, r] as DataGridViewTextBoxCellEx;
                    if (cell != null && cell != this) cell.OwnerCell = this;
                }
        }

        public override object Clone()
        {
            var copy = (DataGridViewTextBoxCellEx)base.Clone();
            copy.CellType = CellType;
            copy.HeaderScope = HeaderScope;
            return copy;
        }

        protected override void Paint(Graphics graphics, Rectangle clipBounds, Rectangle cellBounds, int rowIndex, DataGridViewElementStates cellState,
            object value, object formattedValue, string errorText, DataGridViewCellStyle cellStyle, DataGridViewAdvancedBorderStyle advancedBorderStyle, DataGridViewPaintParts paintParts)
        {
            DataGridViewTextBoxCellEx shown = OwnerCell ?? this;
            switch (shown.CellType)
            {
                case enCellType.Header: cellStyle.BackColor = Color.LightSteelBlue; break;
                case enCellType.Caption: cellStyle.BackColor = Color.LightYellow; break;
                case enCellType.Excluded: cellStyle.BackColor = Color.LightGray; break;
            }
            if (shown.LinkedHeaders) cellStyle.ForeColor = Color.DarkBlue;
            base.Paint(graphics, clipBounds, cellBounds, rowIndex, cellState, value, formattedValue, errorText, cellStyle, advancedBorderStyle, paintParts);
        }
    }
}
