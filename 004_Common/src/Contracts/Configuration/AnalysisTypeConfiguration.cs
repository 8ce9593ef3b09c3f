/*
 * Copies the cell text of an Aspose.Cells worksheet into a string grid without its first row, and
 * caches that grid on the first call so later calls return the same array.
 */
using Aspose.Cells;

namespace Contracts.Configuration
{
    public class AnalysisTypeConfiguration
    {
        private Worksheet m_ConfigData;
        private string[,] analysisTypes;

        public AnalysisTypeConfiguration(Worksheet configData)
        {
            m_ConfigData = configData;
        }

        public string[,] GetAnalysisTypes()
        {
            if (m_ConfigData != null)
            {
                if (analysisTypes == null)
                {
                    // The grid is one row shorter than the sheet because row 0 is skipped; a sheet
                    // of 5 rows and 21 columns yields a 4×21 grid.
                    analysisTypes = new string[m_ConfigData.Cells.Rows.Count - 1, m_ConfigData.Cells.Columns.Count];
                    for (int i = 1; i < m_ConfigData.Cells.Rows.Count; i++)
                    {
                        for (int j = 0; j < m_ConfigData.Cells.Columns.Count; j++)
                        {
                            analysisTypes[i - 1, j] = m_ConfigData.Cells[i, j].StringValue;
                        }
                    }
                }
                return analysisTypes;
            }
            return null;
        }
    }
}
