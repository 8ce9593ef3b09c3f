// Stand-in replacing DevExpress.Xpf.Grid (DevExpress can't be had here): the arguments of the grid view's events.
using System;
using DevExpress.Xpf.Bars;

namespace DevExpress.Xpf.Grid
{
    /// <summary>
    /// Where a grid menu opens: on a column header or on a row.
    /// </summary>
    public enum GridMenuType
    {
        Column,
        RowCell
    }

    public delegate void GridMenuEventHandler(object sender, GridMenuEventArgs e);

    /// <summary>
    /// Raised before a grid menu opens. Handled = true keeps it shut; the menu shows the items that the
    /// Customizations leave (none unless a handler adds some), and stays shut when there are none.
    /// </summary>
    public class GridMenuEventArgs : EventArgs
    {
        public GridMenuEventArgs(GridMenuType menuType)
        {
            MenuType = menuType;
            Customizations = new BarManagerActionCollection();
        }

        public GridMenuType MenuType { get; }

        public bool Handled { get; set; }

        public BarManagerActionCollection Customizations { get; }
    }

    public delegate void GridCellValidationEventHandler(object sender, GridCellValidationEventArgs e);

    /// <summary>
    /// Raised when an edited cell is about to be written back to its row. IsValid = false keeps the cell
    /// in edit mode, showing ErrorContent as its tool tip.
    /// </summary>
    public class GridCellValidationEventArgs : EventArgs
    {
        public GridCellValidationEventArgs(object row, GridColumn column, object value)
        {
            Row = row;
            Column = column;
            Value = value;
            IsValid = true;
        }

        public object Row { get; }

        public GridColumn Column { get; }

        /// <summary>
        /// The value entered.
        /// </summary>
        public object Value { get; }

        public bool IsValid { get; set; }

        public object ErrorContent { get; set; }
    }

    public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

    /// <summary>
    /// Raised after an edited cell has been written back to its row.
    /// </summary>
    public class CellValueChangedEventArgs : EventArgs
    {
    }
}
