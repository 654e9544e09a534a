/*
 * Checks the two files the on/off test writes. An .xls fault record is built with NPOI through
 * ExcelHelper, and a CSV error log through CSVHelper. Each test uses a random temp file and
 * deletes it in finally. The Excel test writes through two separate helper instances to check
 * appending. The CSV test seeds an old log to check that it is replaced.
 */
using System.Data;
using System.IO;
using FT8101Debugger;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using Xunit;

namespace FT8101Debugger.Tests
{
    public class OnOffRecordTests
    {
        /// <summary>
        /// Builds a one-row table with only FailIdx and Status filled. Column order fixes the cell
        /// indexes read back later.
        /// </summary>
        private static DataTable Record(string failIdx, string status)
        {
            // the columns SaveAsExcel writes for each fault of the on/off test
            DataTable table = new DataTable();
            foreach (string col in new[] { "Date", "Time", "Body", "FailIdx", "RealCnt", "FaultCode", "Status", "Remark" })
                table.Columns.Add(col);
            DataRow row = table.NewRow();
            row["FailIdx"] = failIdx;
            row["Status"] = status;
            table.Rows.Add(row);
            return table;
        }

        [Fact]
        public void EachFaultIsAppendedBelowOneHeader()
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".xls");
            try
            {
                // Each helper is disposed before the next opens the file, so the second write has
                // to work on what the first saved to disk.
                using (ExcelHelper excelHelper = new ExcelHelper(file))
                    excelHelper.DataTableToExcel(Record("1", "FAIL"), 0, 1, "Sheet1", true, true);
                using (ExcelHelper excelHelper = new ExcelHelper(file))
                    excelHelper.DataTableToExcel(Record("2", "/"), 0, 1, "Sheet1", true, true);

                using (FileStream fs = File.OpenRead(file))
                {
                    ISheet sheet = new HSSFWorkbook(fs).GetSheet("Sheet1");
                    // LastRowNum is zero-based. A value of 2 means rows 0 to 2: one header and two
                    // faults, with no second header.
                    Assert.Equal(2, sheet.LastRowNum);
                    // Cells 3 and 6 are FailIdx and Status in the column order Record uses.
                    Assert.Equal("FailIdx", sheet.GetRow(0).GetCell(3).StringCellValue);
                    Assert.Equal("1", sheet.GetRow(1).GetCell(3).StringCellValue);
                    Assert.Equal("FAIL", sheet.GetRow(1).GetCell(6).StringCellValue);
                    Assert.Equal("2", sheet.GetRow(2).GetCell(3).StringCellValue);
                    Assert.Equal("/", sheet.GetRow(2).GetCell(6).StringCellValue);
                }
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void ErrorLogStartsAfreshWithItsHeader()
        {
            string file = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".csv");
            try
            {
                File.WriteAllText(file, "Time,ExeCnt,Desc,Fault Code\r\n01/02 03:04:05,7,Communication fail,3\r\n");
                // Only the constructor runs, and the object is discarded. The old data row must be
                // gone afterwards, leaving just the header line.
                new CSVHelper(file, new[] { "Time", "ExeCnt", "Desc", "Fault Code" });
                Assert.Equal(new[] { "Time,ExeCnt,Desc,Fault Code" }, File.ReadAllLines(file));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
