// Stand-in for Aspose.Cells Workbook, WorksheetCollection and Worksheet (Aspose.Cells is paid and can't be had here).
// Reads the cell values of an .xlsx file through ExcelDataReader.
using ExcelDataReader;
using System.Collections.Generic;
using System.IO;

namespace Aspose.Cells
{
    public class Workbook
    {
        private readonly WorksheetCollection _worksheets = new WorksheetCollection();

        public Workbook(string file)
        {
            using (FileStream stream = File.Open(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (IExcelDataReader reader = ExcelReaderFactory.CreateReader(stream))
            {
                do
                {
                    List<object[]> rows = new List<object[]>();
                    while (reader.Read())
                    {
                        object[] row = new object[reader.FieldCount];
                        for (int i = 0; i < row.Length; i++)
                        {
                            row[i] = reader.GetValue(i);
                        }
                        rows.Add(row);
                    }
                    // Every sheet becomes a Worksheet of raw cell values only; unlike
                    // Aspose.Cells, sheet names, formulas and styles are not kept.
                    _worksheets.Add(new Worksheet(new Cells(rows)));
                }
                while (reader.NextResult());
            }
        }

        public WorksheetCollection Worksheets
        {
            get { return _worksheets; }
        }
    }

    public class WorksheetCollection : List<Worksheet>
    {
    }

    public class Worksheet
    {
        internal Worksheet(Cells cells)
        {
            Cells = cells;
        }

        public Cells Cells { get; private set; }
    }
}
