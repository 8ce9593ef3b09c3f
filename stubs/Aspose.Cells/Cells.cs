// Stand-in for Aspose.Cells Cells, Cell, RowCollection and ColumnCollection (Aspose.Cells is paid and can't be had here).
// Holds the values of one sheet as read by Workbook.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Aspose.Cells
{
    public class Cells
    {
        private readonly List<object[]> _rows;

        internal Cells(List<object[]> rows)
        {
            _rows = rows;
            int columns = 0;
            foreach (object[] row in rows)
            {
                for (int j = row.Length - 1; j >= columns; j--)
                {
                    if (row[j] != null && !(row[j] is DBNull))
                    {
                        columns = j + 1;
                    }
                }
            }
            Rows = new RowCollection(rows.Count);
            Columns = new ColumnCollection(columns);
        }

        public RowCollection Rows { get; private set; }

        public ColumnCollection Columns { get; private set; }

        public Cell this[int row, int column]
        {
            get
            {
                object value = row < _rows.Count && column < _rows[row].Length ? _rows[row][column] : null;
                return new Cell(value);
            }
        }
    }

    public class Cell
    {
        private readonly object _value;

        internal Cell(object value)
        {
            _value = value is DBNull ? null : value;
        }

        /// <summary>The value as text (empty for an empty cell).</summary>
        public string StringValue
        {
            get { return _value == null ? string.Empty : Convert.ToString(_value, CultureInfo.CurrentCulture); }
        }
    }

    public class RowCollection
    {
        internal RowCollection(int count)
        {
            Count = count;
        }

        public int Count { get; private set; }
    }

    public class ColumnCollection
    {
        internal ColumnCollection(int count)
        {
            Count = count;
        }

        public int Count { get; private set; }
    }
}
