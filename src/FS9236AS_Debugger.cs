/*
 * Holds the debugger's device definitions and writes tables out as CSV. CDevListItemData groups
 * enums for fault flags, memory operations and areas, worker states and motor states, along with
 * the serial device name and a worker state exposed through DevWorkState. CSVHelper's two-argument
 * constructor creates the file with a header row and remembers its name. Each later
 * ExportDataTable2CSV call appends a table's rows to that file, so that constructor must run
 * first.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.IO;
using System.Windows;

namespace FT8101Debugger
{
    public class CDevListItemData
    {
        /// <summary>
        /// Each value is a separate bit (1, 2, 4 up to 0x20), so several faults can be ORed into
        /// one value and tested with a mask; for example 2 | 8 gives 10.
        /// </summary>
        public enum FAULT_STATE
        {
            FS_DUZHAN = 1,
            FS_LOSSPHASE = 2,
            FS_UNDERVOL = 4,
            FS_OVERVOL = 8,
            FS_OVERTMEP = 0x0010,                          /*!< Over temperature */
            FS_OVERCURRENT = 0x0020,                       /*!< Over current */
        }

        /// <summary>
        /// Members are numbered explicitly and out of declaration order, so the numbers matter and
        /// reordering members leaves their values unchanged.
        /// </summary>
        public enum E_MEMOPT
        {
            eMemOpt_Unkonwn = 0x00,       /*!< 内存操作，未知命令 */
            eMemOpt_PIN_MON = 0x01,       /*!< 内存操作，引脚监控 */
            eMemOpt_TESTER = 0x02,       /*!< 内存操作，测试 */
            eMemOpt_BCFG = 19,      /*!< 内存操作，ISP前设定 */
            eMemOpt_CCFG = 4,      /*!< 内存操作，清除CCFG */
            eMemOpt_BMTP = 5,       /*!< 内存操作，编程后验证MTP内容 */
            eMemOpt_CMTP = 6,       /*!< 内存操作，清除MTP */
            eMemOpt_OnlyPrePrg = 39,    /*!< 内存操作，仅预编程 */
            eMemOpt_OnlyChipErase = 40,    /*!< 内存操作，仅擦MTP */
            eMemOpt_OnlyWrite = 133,   /*!< 内存操作，仅编程MTP */
            eMemOpt_Addr = 48,      /*!< 内存操作，发送地址信息 */
            eMemOpt_Data = 49,      /*!< 内存操作，发送数据信息 */
            eMemOpt_Reset = 50,      /*!< 内存操作，芯片复位 */
        };
        public enum E_MEMACC
        {
            eMemAcc_AREA_DATA = 1, /*!< 内存区域，数据MTP */
            eMemAcc_AREA_IDATA = 2, /*!< 内存区域，内部RAM */
            eMemAcc_AREA_XDATA = 19, /*!< 内存区域，外部RAM */
            eMemAcc_AREA_SFR = 4, /*!< 内存区域，特殊功能寄存器 */
            eMemAcc_AREA_CODE = 5, /*!< 内存区域，代码MTP */
        };

        public string m_strDevSN;//uart device name
        /// <summary>
        /// Members after WS_IDLE take consecutive values 1 through 5 in declaration order, so
        /// inserting a member shifts every later value.
        /// </summary>
        public enum WORKER_STATE
        {
            WS_IDLE = 0,
            WS_READY,
            WS_DOINGTASK,
            WS_ENDEDTASK,
            WS_DOWAIT,
            WS_WAITRESETTYPE
        };
        /// <summary>
        /// DevWorkState reads and writes this field with no checks, so any transition between
        /// states is allowed.
        /// </summary>
        WORKER_STATE m_WorkerState = WORKER_STATE.WS_IDLE;
        public WORKER_STATE DevWorkState
        {
            get
            {
                return m_WorkerState;
            }
            set
            {
                this.m_WorkerState = value;
            }
        }
        public enum MOTOR_STATE
        {
            MS_IDLE = 0,
            MS_INITIAL = 1,
            MS_ISD = 2,
            MS_START = 3,
            MS_RUN = 4,
            MS_BRAKE = 5,
            MS_ALIGN = 6,
            MS_FAULT = 7,
            MS_SLEEP = 8,
            MS_IPD = 9,
        }
    }

    public class CSVHelper
    {
        /// <summary>
        /// Set only by the two-argument constructor. It stays null after the parameterless one,
        /// which makes ExportDataTable2CSV refuse and return 1.
        /// </summary>
        private string m_fileName;
        public CSVHelper() { }

        //创建CSV文件
        public CSVHelper(string fileName, string[] columnHeaders)
        {
            // The file is started afresh with the header, and the stream closed here. Each export
            // reopens the file in append mode, so rows follow the header.
            FileStream fileStream = new FileStream(fileName, FileMode.Create, FileAccess.ReadWrite, FileShare.ReadWrite);
            StreamWriter writer0 = new StreamWriter(fileStream);
            var firstLine = String.Join(",", columnHeaders);
            writer0.WriteLine(firstLine);
            writer0.Flush();
            writer0.Close();
            fileStream.Close();
            m_fileName = fileName;
        }
        /// <summary>
        /// Returns 0 after appending every row, or 1 after a warning box when no file name is set.
        /// Column names are not written here, and an empty table appends nothing but still opens
        /// the file.
        /// </summary>
        public int ExportDataTable2CSV(DataTable table)
        {
            if (m_fileName == null || m_fileName == "")
            {
                MessageBox.Show("The *.csv file name is empty!", "FileNameIsNull", MessageBoxButton.OK, MessageBoxImage.Warning);
                return 1;
            }
            else
            {
                // Append also creates the file if it was deleted since construction, and then no
                // header precedes the rows.
                FileStream fileStream = new FileStream(m_fileName, FileMode.Append, FileAccess.Write, FileShare.ReadWrite);
                StreamWriter writer0 = new StreamWriter(fileStream);
                int RowCount = table.Rows.Count;
                for (int i = 0; i < RowCount; i++)
                {
                    DataRow dataRow = table.Rows[i];
                    int ColCount = dataRow.ItemArray.Count();
                    StringBuilder oneLine = new StringBuilder();
                    for (int j = 0; j < ColCount; j++)
                    {
                        // Commas go only between fields, so a row with 3 columns gets 2 commas. A
                        // DBNull cell is written as an empty field. A field holding a comma or a
                        // quote is quoted, its quotes doubled, as CSV does.
                        string strField = dataRow[j].ToString();
                        if (strField.Contains(",") || strField.Contains("\""))
                        {
                            // For example, a"b,c is written as "a""b,c".
                            strField = "\"" + strField.Replace("\"", "\"\"") + "\"";
                        }
                        if (j == 0)
                        {
                            oneLine.Append(strField);
                        }
                        else
                        {
                            oneLine.AppendFormat(",{0}", strField);
                        }
                    }
                    writer0.WriteLine(oneLine.ToString());
                }
                writer0.Flush();
                writer0.Close();
                fileStream.Close();
                return 0;
            }
        }
    }
}
