using System;
using System.Data;
using System.IO;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace FT8101Debugger
{
    /// <summary>
    /// Writes DataTables into one legacy .xls file (BIFF, NPOI HSSF). Each call reads the file if it
    /// exists, adds the rows and writes the whole workbook back.
    /// </summary>
    public class ExcelHelper : IDisposable
    {
        private string m_fileName;
        private IWorkbook m_workbook;

        public ExcelHelper(string fileName)
        {
            m_fileName = fileName;
        }

        /// <summary>
        /// Writes the rows of `data` into the sheet `sheetName` and returns the number of rows
        /// written. `headerRow` is the row index of the column names and `firstDataRow` the index of
        /// the first data row. With `isColumnWritten` the column names are written when the header
        /// row is still empty. With `isAppend` an existing file and sheet are kept and the rows go
        /// below the last used row; without it the file is written anew.
        /// </summary>
        public int DataTableToExcel(DataTable data, int headerRow, int firstDataRow, string sheetName, bool isColumnWritten, bool isAppend)
        {
            if (isAppend && File.Exists(m_fileName))
            {
                using (FileStream fs = new FileStream(m_fileName, FileMode.Open, FileAccess.Read))
                    m_workbook = new HSSFWorkbook(fs);
            }
            else
                m_workbook = new HSSFWorkbook();

            ISheet sheet = m_workbook.GetSheet(sheetName) ?? m_workbook.CreateSheet(sheetName);
            IRow row;
            if (isColumnWritten && sheet.GetRow(headerRow) == null)
            {
                row = sheet.CreateRow(headerRow);
                for (int j = 0; j < data.Columns.Count; j++)
                    row.CreateCell(j).SetCellValue(data.Columns[j].ColumnName);
            }

            int rowIdx = firstDataRow;
            if (sheet.LastRowNum >= rowIdx)
                rowIdx = sheet.LastRowNum + 1;
            for (int i = 0; i < data.Rows.Count; i++)
            {
                row = sheet.CreateRow(rowIdx + i);
                for (int j = 0; j < data.Columns.Count; j++)
                    row.CreateCell(j).SetCellValue(data.Rows[i][j].ToString());
            }

            using (FileStream fs = new FileStream(m_fileName, FileMode.Create, FileAccess.Write))
                m_workbook.Write(fs);
            return data.Rows.Count;
        }

        public void Dispose()
        {
            if (m_workbook != null)
            {
                m_workbook.Close();
                m_workbook = null;
            }
        }
    }
}
