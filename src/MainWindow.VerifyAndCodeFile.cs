/*
 * Verifies a connected device's flash against a code file, loads such files, and computes the
 * CRC16 used for the check. btn_Verify_Click gates on connection, client ID and a chosen file,
 * then pauses the read thread and stops the motor flow. It reads 0x6e bytes into whichever source
 * buffer m_byWriteBufSrcMode selects, then hands off to HandleVerifyFlow. HandleVerifyFlow fills
 * m_byAdminREfuseBitArr and sets m_wTgtSrcVal, and CompreCrcVal compares that with the CRC that
 * DoOpenOperation wrote into label_SrcCrc. The result reaches Downloadtimer through
 * m_wDownloadFlag: 2 on mismatch, 1 on match.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using System.Windows.Threading;      //线程
using Microsoft.Win32;               //openfiledialog
using System.IO;
using NPOI.HSSF.UserModel;



namespace FT8101Debugger
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : System.Windows.Window
    {
        /// <summary>
        /// Uses an enabled btn_ReadID plus a non-empty I2C address box as the sign that a device is
        /// connected; only then is VerifyClientID consulted.
        /// </summary>
        private void btn_Verify_Click(object sender, RoutedEventArgs e)
        {
            int i = 0;
            bool isEnable;
            // The check lives in the else branch: if either condition fails, a warning is shown
            // and nothing else runs.
            if (btn_ReadID.IsEnabled && textBox_SetI2CAddr.Text.Length != 0)
            {
            }
            else
            {
                MessageBox.Show("please connect device...", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // A false result from VerifyClientID returns without a message from this method.
            isEnable = VerifyClientID();
            if (!isEnable)
            {
                return;
            }

            String strTmp = textBox_CodeFile.Text;
            // Only the text length is checked; the reference CRC itself comes from label_SrcCrc,
            // filled when a file is opened.
            isEnable = (strTmp.Length==0);
            if (isEnable)
            {
                MessageBox.Show("code file is empty, please generate or open first.");
                return;
            }

            int nResult;
            OutputDebugString("38");

            // Any nonzero StopMotorFlow result aborts before the status bar is touched. Every
            // return below resumes the read thread suspended here.
            SurspendReadThread();
            nResult = StopMotorFlow();
            isEnable = (nResult!=0);
            if (isEnable)
            {
                RestoreReadThread();
                return ;
            }

            // Resets the verify indicator and shows 0x0000 as target CRC; flag 0 keeps the
            // download timer idle until this method sets 1 or 2 below.
            ClearWriteEfuseStatus();            
            m_wDownloadFlag = 0;


            System.Threading.Thread.Sleep(50);

            //处理写Cfg的进度条
            statusBar1.Items.Clear();
            TextBlock tb;
            tb = new TextBlock(); tb.Text = "Device:"; tb.Width = 50; tb.HorizontalAlignment = HorizontalAlignment.Left;
            statusBar1.Items.Add(tb);

            TextBlock tb1;
            tb1 = new TextBlock(); tb1.Text = "reading efuse..."; tb1.Width = 80; tb1.HorizontalAlignment = HorizontalAlignment.Left;
            tb1.VerticalAlignment = VerticalAlignment.Stretch; //垂直方向充满，主要是为了下边的设备图标显示正常
            statusBar1.Items.Add(tb1);

            TextBlock tb2;
            tb2 = new TextBlock(); tb2.Text = "Elaps Time:"; tb2.Width = 80;
            statusBar1.Items.Add(tb2);

            TextBlock tb3;
            tb3 = new TextBlock(); tb3.Text = "00:00:00"; tb3.Width = 80;
            statusBar1.Items.Add(tb3);

            Ellipse btnEllipse = new Ellipse();
            btnEllipse.HorizontalAlignment = HorizontalAlignment.Right;
            btnEllipse.VerticalAlignment = VerticalAlignment.Center;
            btnEllipse.Width = 12;
            btnEllipse.Height = 12;
            // The dot reuses the brush currently shown by flagEllipse, so it matches that
            // indicator's colour at this moment.
            btnEllipse.Fill = flagEllipse.Background;
            statusBar1.Items.Add(btnEllipse);

            TextBlock tb4;
            tb4 = new TextBlock(); tb4.Text = lblMessage.Content.ToString(); tb4.Width = 80;
            statusBar1.Items.Add(tb4);


            ProgressBar pb = new ProgressBar();
            pb.Width = 480; pb.Height = 20;
            Duration duration = new Duration(TimeSpan.FromSeconds(1));
            // Animates the bar from its current value to 20 over one second.
            DoubleAnimation db = new DoubleAnimation(20, duration);
            pb.BeginAnimation(ProgressBar.ValueProperty, db);

            System.Windows.Controls.ToolTip toolTip = new System.Windows.Controls.ToolTip();
            toolTip.Content = "reading: 20%";
            pb.ToolTip = toolTip;

            statusBar1.Items.Add(pb);

            //计算读efuse执行时间
            dtBeginTime = System.DateTime.Now;

            ProgressBar pb1 = new ProgressBar();
            // Index 6 is the bar pb added just above, so this restarts its animation toward 40.
            pb1 = (ProgressBar)(statusBar1.Items.GetItemAt(6));
            Duration duration1 = new Duration(TimeSpan.FromSeconds(1));
            DoubleAnimation db1 = new DoubleAnimation(40, duration1);
            pb1.BeginAnimation(ProgressBar.ValueProperty, db1);

            System.Windows.Controls.ToolTip toolTip1 = new System.Windows.Controls.ToolTip();
            toolTip1.Content = "reading efs:60%";
            pb1.ToolTip = toolTip1;

            statusBar1.Items.Refresh();

            //读efuse

            DllDebuggerAPI.S_PreReg preRegCfg = new DllDebuggerAPI.S_PreReg();
            // Both arrays have MAX_REG_NUM entries, which must be at least 50, the count the
            // clearing loop below uses; that count is stored in the shared sPreReg field, not in
            // preRegCfg.
            preRegCfg.adwRegAdd = new UInt32[DllDebuggerAPI.MAX_REG_NUM];
            preRegCfg.adwRegVal = new UInt32[DllDebuggerAPI.MAX_REG_NUM];
            //这里定义一个超过实际的值，是为了避免自定义下列配置空间过小的问题。
            sPreReg.byRegisterNum = 50;
            for (i = 0; i < sPreReg.byRegisterNum; i++)
            {
                preRegCfg.adwRegAdd[i] = 0;
                preRegCfg.adwRegVal[i] = 0;
            }

            byte byOptType = 2; //0-wr,1-rd, 2-rd normal continous, 3-wr normal continous,4-rd flash normal continuous, 5=rd flash, 6=wr admin data to flash
            byte byAfeMode = 1; //afe-pmu mode
            bool bResult = DllDebuggerAPI.DLL_GPLB32SetOptType(byAfeMode, byOptType);

            // One register at address 0xf4 is read under mode pair (1,2); the value comes back in
            // adwRegVal[0] and its low byte is kept as byDieRev.
            preRegCfg.byRegisterNum = 1;
            preRegCfg.adwRegAdd[0] = 0xf4;
            preRegCfg.adwRegVal[0] = 0;
            nResult = DllDebuggerAPI.DLL_FT8215CmdPassThrough(0, ref preRegCfg); //dwOptType,0- 16bit wr optvalue,1-16bit rd optvaule
            byte byDieRev = (byte)preRegCfg.adwRegVal[0];

            byAfeMode = 5; //afe-pmu mode
            byOptType = 5; //0-wr,1-rd, 2-rd normal continous, 3-wr normal continous,4-rd flash normal continuous, 5=rd flash, 6=wr admin data to flash
            // Switches to mode pair (5,5) for flash reads; on failure nResult becomes 2 and
            // control falls through to RestoreReadThread with no further status update.
            bResult = DllDebuggerAPI.DLL_GPLB32SetOptType(byAfeMode, byOptType);
            if (!bResult)
            {
                MessageBox.Show("read bflash Fail...");
                nResult = 2;
            }
            else
            {
                // For flash reads, adwRegAdd[0] carries the start address and adwRegVal[0] the
                // byte count (here 0x6e = 110). The returned bytes start at adwRegVal[1].
                ushort wReadAdd = 0x006e;
                // 896 equals 0x380, the tune address HandleVerifyFlow reads, so each byte is
                // mirrored at 0..109 and 896..1005.
                ushort wFlashOffset = 896;


                preRegCfg.adwRegAdd[0] = 0;
                preRegCfg.adwRegVal[0] = wReadAdd;
                nResult = DllDebuggerAPI.DLL_FT8215CmdPassThrough(0, ref preRegCfg); //dwOptType,0- 16bit wr optvalue,1-16bit rd optvaule
                if (nResult != 0)
                {
                    MessageBox.Show("read bflash Fail...");
                    RestoreReadThread();
                    return;
                }
                // Mode 1 fills the write buffer and mode 2, set by DoOpenOperation, fills the read
                // buffer. Any other mode copies nothing. Example: i = 0 stores adwRegVal[1] at
                // indexes 0 and 896.
                if (m_byWriteBufSrcMode == 1) //from config bin. ignore hit-0
                {
                    for (i = 0; i < wReadAdd; i++)
                    {
                        m_byWEfuseBitArr[i] = (byte)preRegCfg.adwRegVal[i+1]; //
                        m_byWEfuseBitArr[i + wFlashOffset] = (byte)preRegCfg.adwRegVal[i+1]; //
                    }
                }
                else if (m_byWriteBufSrcMode == 2)
                {
                    for (i = 0; i < wReadAdd; i++)
                    {

                        m_byREfuseBitArr[i] = (byte)preRegCfg.adwRegVal[i+1]; //
                        m_byREfuseBitArr[i + wFlashOffset] = (byte)preRegCfg.adwRegVal[i + 1]; //
                    }
                }
                // A nonzero result here follows the message HandleVerifyFlow has already shown, so
                // the user sees two boxes.
                nResult = HandleVerifyFlow();
                if (nResult != 0)
                {
                    MessageBox.Show("read efuse fail");
                    RestoreReadThread();
                    return;
                }

                // Flag 2 tells the download timer the CRCs differ; the timer is started only if it
                // is not already running.
                nResult = CompreCrcVal(m_wTgtSrcVal);
                if (nResult!=0)
                {
                    m_wDownloadFlag = 2;
                    if (!Downloadtimer.IsEnabled)
                        Downloadtimer.Start();
                    RestoreReadThread();
                    return ;
                }



                System.Threading.Thread.Sleep(10);//这个过程读很快，为了正常显示，延迟一下


                dtEndTime = System.DateTime.Now;
                // Elapsed time runs from dtBeginTime, set before the first flash read, to now.
                TimeSpan ts = dtEndTime.Subtract(dtBeginTime);

                string strTime = ts.ToString();
                // Example: 1.2345678 s gives "00:00:01.2345678", and the first 11 characters are
                // "00:00:01.23".
                string strTime1 = strTime.Substring(0, 11); //截取1位，不要毫秒

                TextBlock tbt;
                tbt = new TextBlock(); tbt.Text = strTime1;
                // Item 3 is the "00:00:00" block created above.
                tbt = (TextBlock)(statusBar1.Items.GetItemAt(3));
                tbt.Text = strTime1;
                statusBar1.Items.Refresh();


                ProgressBar pbt = new ProgressBar();
                // Item 6 is the same progress bar; it animates to 100 to mark completion.
                pbt = (ProgressBar)(statusBar1.Items.GetItemAt(6));
                Duration duration11 = new Duration(TimeSpan.FromSeconds(1));
                DoubleAnimation db11 = new DoubleAnimation(100, duration11);
                pbt.BeginAnimation(ProgressBar.ValueProperty, db11);

                System.Windows.Controls.ToolTip toolTip11 = new System.Windows.Controls.ToolTip();
                toolTip11.Content = "100%, read efuse completely";
                pbt.ToolTip = toolTip11;

                statusBar1.Items.Refresh();
                System.Threading.Thread.Sleep(100); //这个过程读很快，为了正常显示，延迟一下

                // Flag 1 means the CRCs matched and the timer-driven verify step can proceed.
                m_wDownloadFlag = 1; //start verify.
                if (!Downloadtimer.IsEnabled)
                   Downloadtimer.Start();

            }
            // Reached after success and after the (5,5) mode-setting failure; the other early
            // returns restore the thread themselves.
            RestoreReadThread();








        }

        /// <summary>
        /// Clears m_wTgtSrcVal and the admin buffer, then reads 0x6e bytes at 0 and 0x6e bytes at
        /// 0x380 under mode (5,5). It then reads 0x2ec bytes from 0x80 in two 374-byte parts under
        /// mode (6,5). The first failing pass-through returns its code; otherwise it returns 0 with
        /// m_wTgtSrcVal set. The admin buffer must hold at least 0x380 + 0x6e = 1006 bytes.
        /// </summary>
        public int HandleVerifyFlow()
        {

            int nReturn = 0;

            m_wTgtSrcVal = 0;

            int i;


            DllDebuggerAPI.S_PreReg preRegCfg = new DllDebuggerAPI.S_PreReg();
            preRegCfg.adwRegAdd = new UInt32[DllDebuggerAPI.MAX_REG_NUM];
            preRegCfg.adwRegVal = new UInt32[DllDebuggerAPI.MAX_REG_NUM];
            // 68 request entries are cleared; adwRegAdd[0] and adwRegVal[0] are overwritten before
            // each read.
            preRegCfg.byRegisterNum = 68;
            for (i = 0; i < preRegCfg.byRegisterNum; i++)
            {
                preRegCfg.adwRegAdd[i] = 0;
                preRegCfg.adwRegVal[i] = 0;
            }

            for (i = 0; i < DllDebuggerAPI.MAX_EFUSE_NUM; i++)
            {
                m_byAdminREfuseBitArr[i] = 0;
            }

            int bufIndex;
            ushort wCalcBse, wCrcInitValue, wTuneCfgAddr, nValueLen, nCalcLen, wTmpBitOffset;
            bool bResult;
            byte byMtpType, byMtpTypeMode;
            string strTmp;

            wCalcBse = 0x80;
            wCrcInitValue = CRC_SEED;
            wTuneCfgAddr = 0x380;
            wTmpBitOffset = 0x0;

            nReturn = 0;

            //fast read bits in flash



            nValueLen = 0x6e;//ITD布局Tune-0~63*4+9=265,TMT布局，0x68+2 = 0x6a + 2 = TK2(0~4) =6c + 1 + 1 = TK3(0~4) = 6e, 104-265 , 105-266
            // 0x2ec = 748 bytes, the span covered by the CRC starting at 0x80.
            nCalcLen = 0x2ec;

            byMtpType = 5;
            byMtpTypeMode = 0x5; // 0-wr,1-rd, 2-rd normal continous, 3-wr normal continous,4-rd flash normal continuous, 5=rd flash, 6=wr admin data to flash

            bResult = DllDebuggerAPI.DLL_GPLB32SetOptType(byMtpType, byMtpTypeMode);

            preRegCfg.adwRegAdd[0] = 0x0000;
            preRegCfg.adwRegVal[0] = nValueLen;
            nReturn = DllDebuggerAPI.DLL_FT8215CmdPassThrough(0, ref preRegCfg); //dwOptType,0- 16bit wr optvalue,1-16bit rd optvaule
            if (nReturn != 0)
            {
                MessageBox.Show("read abflash Fail...");
                return nReturn;
            }


            /*tune数据0-0x68参与计算*/
            for (bufIndex = 0; bufIndex < nValueLen; bufIndex++)
            {
                // Fills admin bytes 0..109; these lie below 0x80 and so are not part of the CRC.
                m_byAdminREfuseBitArr[bufIndex] = (byte)preRegCfg.adwRegVal[bufIndex + 1]; //算flash的是从1开始存放的 
            }





            preRegCfg.adwRegAdd[0] = wTuneCfgAddr;
            preRegCfg.adwRegVal[0] = nValueLen;
            nReturn = DllDebuggerAPI.DLL_FT8215CmdPassThrough(0, ref preRegCfg); //dwOptType,0- 16bit wr optvalue,1-16bit rd optvaule
            if (nReturn != 0)
            {
                MessageBox.Show("read bkflash Fail...");
                return nReturn;
            }


            // Mismatches only format a text into strTmp; nReturn is unchanged, so the caller's CRC
            // comparison is the only pass/fail test.
            if (m_byWriteBufSrcMode == 1)
            {
                for (bufIndex = 0; bufIndex < nValueLen; bufIndex++)
                {
                    if (m_byWEfuseBitArr[wTmpBitOffset + bufIndex] != preRegCfg.adwRegVal[bufIndex + 1])
                    {
                        strTmp = "rbkgloc:" + bufIndex.ToString() + "gsrc:" + m_byWEfuseBitArr[wTmpBitOffset + bufIndex].ToString() + "gtgt:" + preRegCfg.adwRegVal[bufIndex+1].ToString();
                    }
                }
            }
            else if (m_byWriteBufSrcMode == 2)
            {
                for (bufIndex = 0; bufIndex < nValueLen; bufIndex++)
                {
                    if (m_byREfuseBitArr[wTmpBitOffset + bufIndex] != preRegCfg.adwRegVal[bufIndex + 1])
                    {
                        strTmp = "rbkoloc:" + bufIndex.ToString() + "osrc:" + m_byREfuseBitArr[wTmpBitOffset + bufIndex].ToString() + "otgt:" + preRegCfg.adwRegVal[bufIndex+1].ToString();
                    }
                }
            }

            for (bufIndex = 0; bufIndex < nValueLen; bufIndex++)
            {
                 // Stores the tune bytes at 0x380..0x3ED (896..1005), also outside the CRC range.
                 m_byAdminREfuseBitArr[wTuneCfgAddr+bufIndex] = (byte)preRegCfg.adwRegVal[bufIndex + 1]; //
            }

            byMtpType = 6;
            byMtpTypeMode = 5; // 0-wr,1-rd, 2-rd normal continous, 3-wr normal continous,4-rd flash normal continuous, 5=rd flash, 6=wr admin data to flash

            bResult = DllDebuggerAPI.DLL_GPLB32SetOptType(byMtpType, byMtpTypeMode);

            preRegCfg.adwRegAdd[0] = wCalcBse; //
            // 374 is half of 748, so the CRC region is fetched as two equal reads.
            ushort wTmpLen = 374;
            preRegCfg.adwRegVal[0] = wTmpLen;
            nReturn = DllDebuggerAPI.DLL_FT8215CmdPassThrough(0, ref preRegCfg); //dwOptType,0- 16bit wr optvalue,1-16bit rd optvaule
            if (nReturn != 0)
            {
                MessageBox.Show("read flash Fail...");
                return nReturn;
            }

            for (bufIndex = 0; bufIndex < wTmpLen; bufIndex++)
            {
                m_byAdminREfuseBitArr[wCalcBse + bufIndex] = (byte)preRegCfg.adwRegVal[bufIndex + 1];//算flash的是从1开始存放的 
            }

            if (m_byWriteBufSrcMode == 1)
            {
                for (bufIndex = 0; bufIndex < wTmpLen; bufIndex++)
                {
                    if (m_byWEfuseBitArr[wCalcBse + bufIndex] != preRegCfg.adwRegVal[bufIndex + 1])
                    {
                        strTmp = "rcgloc:" + bufIndex.ToString() + "gsrc:" + m_byWEfuseBitArr[wCalcBse + bufIndex].ToString() + "gtgt:" + preRegCfg.adwRegVal[bufIndex + 1].ToString();
                    }
                }
            }
            else if (m_byWriteBufSrcMode == 2)
            {
                for (bufIndex = 0; bufIndex < wTmpLen; bufIndex++)
                {
                    if (m_byREfuseBitArr[wCalcBse + bufIndex] != preRegCfg.adwRegVal[bufIndex + 1])
                    {
                        strTmp = "roloc:" + bufIndex.ToString() + "osrc:" + m_byREfuseBitArr[wCalcBse + bufIndex].ToString() + "otgt:" + preRegCfg.adwRegVal[bufIndex + 1].ToString();
                    }
                }
            }

            // The second part starts at 0x80 + 374 = 502 and covers 748 - 374 = 374 bytes, ending
            // at index 875.
            preRegCfg.adwRegAdd[0] = (uint)(wCalcBse + wTmpLen); //
            ushort nLeftLen = (ushort)(nCalcLen - wTmpLen);

            preRegCfg.adwRegVal[0] = nLeftLen;
            nReturn = DllDebuggerAPI.DLL_FT8215CmdPassThrough(0, ref preRegCfg); //dwOptType,0- 16bit wr optvalue,1-16bit rd optvaule
            if (nReturn != 0)
            {
                MessageBox.Show("read flash Fail...");
                return nReturn;
            }

            for (bufIndex = 0; bufIndex < nLeftLen; bufIndex++)
            {
                m_byAdminREfuseBitArr[wCalcBse + wTmpLen+ bufIndex] = (byte)preRegCfg.adwRegVal[bufIndex + 1];//算flash的是从1开始存放的 
            }

            if (m_byWriteBufSrcMode == 1)
            {
                for (bufIndex = 0; bufIndex < nLeftLen; bufIndex++)
                {
                    if (m_byWEfuseBitArr[wCalcBse + wTmpLen + bufIndex] != preRegCfg.adwRegVal[bufIndex + 1])
                    {
                        strTmp = "rcgloc:" + bufIndex.ToString() + "gsrc:" + m_byWEfuseBitArr[wCalcBse + bufIndex].ToString() + "gtgt:" + preRegCfg.adwRegVal[bufIndex + 1].ToString();
                    }
                }
            }
            else if (m_byWriteBufSrcMode == 2)
            {
                for (bufIndex = 0; bufIndex < nLeftLen; bufIndex++)
                {
                    if (m_byREfuseBitArr[wCalcBse+wTmpLen + bufIndex] != preRegCfg.adwRegVal[bufIndex + 1])
                    {
                        strTmp = "roloc:" + bufIndex.ToString() + "osrc:" + m_byREfuseBitArr[wCalcBse + bufIndex].ToString() + "otgt:" + preRegCfg.adwRegVal[bufIndex + 1].ToString();
                    }
                }
            }

            // CRC over admin bytes 128..875 seeded with CRC_SEED; DoOpenOperation uses the same
            // range and seed, so the two values are comparable.
            m_wTgtSrcVal = crc16(m_byAdminREfuseBitArr, wCalcBse, nCalcLen, wCrcInitValue); 

            return nReturn;
        }


        /// <summary>
        /// Writes the whole admin buffer, its full array length, to the given file, then calls
        /// LogReadEfueToTxt. The return value is the file-write result: 0 or 1.
        /// </summary>
        public int LogEfuse2Bin(string strUserFilePath)
        {
            int nResult = 0;
            UInt16 wLen = 0;
            wLen = m_wTgtSrcVal;
            nResult = WriteEfuse2Bin(true, m_byAdminREfuseBitArr, strUserFilePath);
            LogReadEfueToTxt();
            return nResult;
        }

        private int ClearWriteEfuseStatus()
        {
            // Greys the verify indicator and clears its label, so no pass/fail state from a
            // previous run remains visible.
            ellipse_Verify.Background = System.Windows.Media.Brushes.LightGray;
            ellipse_Verify.BorderBrush = System.Windows.Media.Brushes.LightGray;
            label_VerifyStatus.Content = "";

            UInt16 wTgtVal = 0;
            String strCrc = String.Format("0x{0:X4}", wTgtVal);
            label_TargetCrc.Content = strCrc;

            return 0;
        }
        /// <summary>
        /// Parses the source CRC label as hex; Convert.ToUInt16 with base 16 accepts a "0x" prefix,
        /// e.g. "0x1A2B". Returns 0 on match and 1 otherwise. The target label is updated in both
        /// cases.
        /// </summary>
        private int CompreCrcVal(UInt16 wCrcVal)
        {
            int nResult = 0;
            String strCrc = label_SrcCrc.Content.ToString();
            UInt16 wCrcSrcVal = Convert.ToUInt16(strCrc, 16);
            if (wCrcSrcVal ==  wCrcVal)
            {
                nResult = 0;
            }
            else
            {
                nResult = 1;
            }
            String strCrcTgt = String.Format("0x{0:X4}", wCrcVal);
            label_TargetCrc.Content = strCrcTgt;

            return nResult;
        }


        private void btn_Open_Click(object sender, RoutedEventArgs e)
        {
            OpenFileDialog fileDialog = new OpenFileDialog();
            // Starts in the UserConfigFile folder under the current working directory; a cancelled
            // dialog does nothing.
            fileDialog.InitialDirectory = Environment.CurrentDirectory + "\\UserConfigFile";
            fileDialog.Filter = "Bin files(*.Bin,*.bin)|*.Bin;*bin|All files (*.*)|*.*";
            fileDialog.FilterIndex = 1;
            fileDialog.RestoreDirectory = true;
            if (fileDialog.ShowDialog() == true)
            {

                String strFilePathName = fileDialog.FileName;

                DoOpenOperation(strFilePathName);


            }
        }


        /// <summary>
        /// Loads the file into m_byREfuseBitArr, then on success records the path, computes the
        /// source CRC and shows the bin's I2C address. Read errors (code 1) were already reported
        /// by WriteEfuse2Bin. The method returns 0 in every case.
        /// </summary>
        private int DoOpenOperation(String strTmp)
        {

            UInt16 wVa = 0;
            int nResult = 0;

            String strFilePathName = strTmp;


            // Result 2 means the file was not exactly 1280 bytes; the buffer is then left
            // unchanged.
            nResult = WriteEfuse2Bin(false, m_byREfuseBitArr, strFilePathName);//读文件到m_byREfuseBitArr
            if (nResult == 0)
            {

                textBox_CodeFile.Text = strFilePathName;
                textBox_CodeFile.ToolTip = strFilePathName;

                m_strWriteBinFile = strFilePathName;

                int nLayoutIndex = 7; //不使用layout检测了，版本号必须是7

                if (nLayoutIndex == 7)
                {
                    UInt16 wBase = 0x0080;
                    UInt16 wLength = 0x02ec;
                    UInt16 wCrcInitValue = CRC_SEED;
                    // Same range as HandleVerifyFlow: 0x2ec bytes from 0x80.
                    wVa = crc16(m_byREfuseBitArr, wBase, wLength, wCrcInitValue);

                    int nAddr = wBase;
                    // Bytes 0x81..0x87 are treated as single bits, with byte 0x80+k giving bit k;
                    // byte 0x80 itself is not used. Shifting right by one yields a 7-bit value.
                    // Example: 1 at 0x81 and 0 elsewhere gives 2, shown as 0x01. Bytes other than
                    // 0 or 1 spill into neighbouring bits.
                    Byte sAddrBit = (Byte)((m_byREfuseBitArr[nAddr + 7] << 7)
                   + (m_byREfuseBitArr[nAddr + 6] << 6)
                   + (m_byREfuseBitArr[nAddr + 5] << 5)
                   + (m_byREfuseBitArr[nAddr + 4] << 4)
                   + (m_byREfuseBitArr[nAddr + 3] << 3)
                   + (m_byREfuseBitArr[nAddr + 2] << 2)
                   + (m_byREfuseBitArr[nAddr + 1] << 1)
                   );
                    String strAddr = String.Format("0x{0:X2}", (sAddrBit>>1));
                    label_Bin_I2CAddr.Content = strAddr;
                }

                String strCrc = String.Format("0x{0:X4}", wVa);
                label_SrcCrc.Content = strCrc;

                // Mode 2 makes the verify path compare and store against m_byREfuseBitArr.
                m_byWriteBufSrcMode = 2; //open 文件的方式
            }
            else if (nResult == 2)
            {
                Downloadtimer.Stop();
                MessageBox.Show("invalid file length.");
            }


            return 0;
        }

        private void textBox_FailedCnt_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {

        }

        private void textBox_PassedCnt_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {

        }

        private void checkBox_EnableWritingMode_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // IsChecked is nullable; an indeterminate state leaves the controls untouched.
            bool? bResult = checkBox_EnableWritingMode.IsChecked; //获取选中值
            if (bResult.HasValue)
            {
                bool bChecked = (bool)checkBox_EnableWritingMode.IsChecked;
                InitDownloadHShow(bChecked);
            }
            else
            {
                return;
            }




        }

        private int InitDownloadHShow(bool bChecked)
        {
            // Enables the download controls together with the checkbox, so Verify and Write stay
            // clickable only in writing mode.
            btn_WriteEfuse.IsEnabled = bChecked;
            btn_Verify.IsEnabled = bChecked;
            textBox_TotalCnt.IsEnabled = bChecked;
            textBox_PassedCnt.IsEnabled = bChecked;
            textBox_FailedCnt.IsEnabled = bChecked;

            return 0;

        }


        /// <summary>
        /// MSB-first bitwise CRC-16 with POLY16 and seed u16shift, no reflection and no final XOR.
        /// Every 8 bits the next byte enters the high byte of data. The top bits of initial and
        /// data are XORed to decide whether the polynomial is applied after the shift. Length 0
        /// returns the seed; 748 bytes run 5984 bit steps over buf[wStartAddr..wStartAddr+747].
        /// </summary>
        private UInt16 crc16(byte[] buf, ushort wStartAddr, ushort length, ushort u16shift)
        {

            UInt16 initial = u16shift;
            UInt16 data = 0;
            UInt16 polynomial = POLY16;

            int byIndex = wStartAddr;

            for (int i = 0; i < length * 8; i++)
            {
                if (i % 8 == 0) data = (UInt16)(buf[byIndex++] << 8);
                UInt16 newinitial = (UInt16)(initial ^ data);
                initial <<= 1;
                data <<= 1;
                if ((newinitial & 0x8000) != 0) initial ^= polynomial;
            }

            return initial;

        }


        /// <summary>
        /// With bWriteFlag true, writes the whole buffer to the file. With it false, reads the file
        /// into the caller's buffer, which must hold 1280 bytes. Returns 0 on success, 2 for a
        /// wrong length and 1 for a null buffer or any exception, after showing its message.
        /// </summary>
        private int WriteEfuse2Bin(bool bWriteFlag, byte[] pbyDataBuf, string strFilePath)
        {
            int nResult = 0;

            String strFilePathName = strFilePath;
            if (bWriteFlag)
            {

                try
                {
                    if (pbyDataBuf == null)
                    {
                        MessageBox.Show("write buffer invalid.");
                        return 1;
                    }
                    // Create truncates an older, longer file, and using closes the file on any
                    // exception.
                    using (FileStream fileStream = new FileStream(strFilePathName, System.IO.FileMode.Create))
                    {
                        BinaryWriter streamWriter = new BinaryWriter(fileStream);

                        streamWriter.Write(pbyDataBuf);

                        streamWriter.Close();
                        fileStream.Close();
                    }
                    nResult = 0;
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    nResult = 1;
                }


            }
            else
            {


                try

                {

                    // A missing file throws in FileMode.Open and ends in the catch with result 1.
                    using (FileStream fileStream = new FileStream(strFilePathName, System.IO.FileMode.Open))
                    {
                        BinaryReader streamReader = new BinaryReader(fileStream);

                        // Only files of exactly 1280 bytes are accepted.
                        if (fileStream.Length == 1280)
                        {

                            // pbyReadBuf is the caller's own array, so the read lands directly in
                            // it.
                            byte[] pbyReadBuf = pbyDataBuf; //这里不能配置这个空间
                            int nReadLen = streamReader.Read(pbyReadBuf, 0, (int)fileStream.Length);
                            nResult = 0;
                        }
                        else
                            nResult = 2;
                        streamReader.Close();
                        fileStream.Close();
                    }


                }

                catch (Exception ex)
                {
                    MessageBox.Show(ex.Message);
                    nResult = 1;
                }

            }

            return nResult;
        }


        /// <summary>
        /// Runs InitParamBeforeDebug, then parses the slave-ID and UID1 boxes as hex bytes into
        /// m_sMotorParamCfg. Returns the InitParamBeforeDebug result. Empty text, non-hex text or
        /// values above 0xFF make Convert.ToByte throw, and nothing here catches it.
        /// </summary>
        private int CreateDebugOrDwnFile(byte byDebugMode)
        {
            int nResult = 0;
            nResult = InitParamBeforeDebug();

            String strTmp;
            byte byTmpVal;

            strTmp = textBox_SlvID.Text;
            byTmpVal = Convert.ToByte(strTmp, 16);
            m_sMotorParamCfg.m_sUserStatusInfoCfg.bySlaveId = byTmpVal;

            byte bySlvId = m_sMotorParamCfg.m_sUserStatusInfoCfg.bySlaveId;

            byte byUvloDis = m_sMotorParamCfg.m_eSpecialRegCfg.byUvloDis; //rsvd.

            strTmp = textBox_UID1.Text;
            byTmpVal = Convert.ToByte(strTmp, 16);

            m_sMotorParamCfg.m_sUserStatusInfoCfg.UID1 = byTmpVal;//0xa

            return nResult;



        }


        /**
 * calc ECC and ECC reserved bit
 * @param p_u8DataBegin, 428bit needed
 * @param u32Length, 456bit
 * @return ecc check value
 */


        private UInt16 calcECC(byte[] dwBuf, UInt16 i32Len)
        {

            // Each entry of dwBuf is one bit, arranged in 22-bit blocks from index 128: 16 data
            // bits, then 6 check bits at +16..+21. Each check bit is the parity of eight data
            // bits, and bits 18 and 19 are inverted. With 456 the loop runs for i = 128 + 22k
            // while i < 584, so 21 blocks, the last writing index 589. Returns 0 in every case.
            int givenNums = 128;

            for (int i = givenNums; i < i32Len + givenNums; i = i + 22)
            {
                dwBuf[16 + i] = (byte)((dwBuf[1 + i] ^ dwBuf[2 + i] ^ dwBuf[3 + i] ^ dwBuf[5 + i] ^ dwBuf[8 + i] ^ dwBuf[9 + i] ^ dwBuf[11 + i] ^ dwBuf[14 + i]) & 1);
                dwBuf[17 + i] = (byte)((dwBuf[0 + i] ^ dwBuf[1 + i] ^ dwBuf[2 + i] ^ dwBuf[4 + i] ^ dwBuf[6 + i] ^ dwBuf[8 + i] ^ dwBuf[10 + i] ^ dwBuf[12 + i]) & 1);
                dwBuf[18 + i] = (byte)((~(dwBuf[0 + i] ^ dwBuf[3 + i] ^ dwBuf[4 + i] ^ dwBuf[7 + i] ^ dwBuf[9 + i] ^ dwBuf[10 + i] ^ dwBuf[13 + i] ^ dwBuf[15 + i]) & 1));
                dwBuf[19 + i] = (byte)((~(dwBuf[0 + i] ^ dwBuf[1 + i] ^ dwBuf[5 + i] ^ dwBuf[6 + i] ^ dwBuf[7 + i] ^ dwBuf[11 + i] ^ dwBuf[12 + i] ^ dwBuf[13 + i]) & 1));
                dwBuf[20 + i] = (byte)((dwBuf[2 + i] ^ dwBuf[3 + i] ^ dwBuf[4 + i] ^ dwBuf[5 + i] ^ dwBuf[6 + i] ^ dwBuf[7 + i] ^ dwBuf[14 + i] ^ dwBuf[15 + i]) & 1);
                dwBuf[21 + i] = (byte)((dwBuf[8 + i] ^ dwBuf[9 + i] ^ dwBuf[10 + i] ^ dwBuf[11 + i] ^ dwBuf[12 + i] ^ dwBuf[13 + i] ^ dwBuf[14 + i] ^ dwBuf[15 + i]) & 1);
            }

            return 0;
        }

        private int ConvertRegByte2MtpBitBuf(byte byByteNum, DllDebuggerAPI.S_PreReg psPreReg)
        {
            int nStartBit;

            byte byBitStartPos = 128;

            for (int byByteIndex = 3; byByteIndex < 3 + byByteNum; byByteIndex++)
            {
                // Two data bytes fill a 22-bit block, so every second byte skips 6 check
                // positions: byte 0 starts at bit 0, 1 at 8, 2 at 22, 3 at 30. The gaps are where
                // calcECC writes.
                nStartBit = (byByteIndex - 3) * 8 + (byByteIndex - 3) / 2 * 6;
                for (int i = 0; i < 8; i++)
                {
                    // Only the low 8 bits of each register value are unpacked, least significant
                    // bit first, one bit per array entry, starting at entry 128 of
                    // m_byWEfuseBitArr.
                    m_byWEfuseBitArr[byBitStartPos + nStartBit + i] = (byte)((psPreReg.adwRegVal[byByteIndex]) >> i & 0x1);
                }
            }

            return 0;
        }
    }
}
