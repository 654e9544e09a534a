/*
 * Validates two hardware parameter text boxes, keeps a few radio and checkbox choices in
 * m_sMotorParamCfg, and runs the efuse download and verify sequence. btn_WriteEfuse_Click suspends
 * the read thread and stops the motor. It then sends a chain of DllDebuggerAPI pass-through
 * commands to read back a block, erase, and write three blocks taken from m_byWEfuseBitArr or
 * m_byREfuseBitArr, depending on m_byWriteBufSrcMode. It then verifies by CRC, sets
 * m_wDownloadFlag and starts Downloadtimer, whose tick paints the PASS/FAIL indicator from that
 * flag. Bit2Byte and Byte2Bit convert between one-bit-per-entry arrays and packed bytes for the
 * logging and admin-read buffers.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using System.Threading;
using System.Windows.Threading;
using System.Windows.Media.Animation;
using System.Windows.Markup;

namespace FT8101Debugger
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Checks the text on leaving the box: it must parse as a float in 0.001 to 2.0. byTemp
        /// counts failures, so either an out-of-range value or a parse exception shows the same
        /// message and leads to a restore of the text.
        /// </summary>
        private void textBox_CaiYandDianZu_LostFocus(object sender, RoutedEventArgs e)
        {
            string str = textBox_CaiYandDianZu.Text;
            int byTemp = 0;
            bool bRet;
            try
            {
                // float.Parse throws on empty or non-numeric text, which the catch treats like an
                // out-of-range value. For example, "2.5" fails the range test and "abc" throws.
                float fTemp = float.Parse(str);
                bRet = fTemp < 0.001F || fTemp > 2.0F;
                if (bRet)
                {
                    MessageBox.Show("invalid value, please input float data between 0.001 and 2.000.");
                    ++byTemp;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("invalid value, please input float data between 0.001 and 2.000.");
                ++byTemp;
            }

            // Valid input returns here and leaves the typed text in the box; this handler does not
            // copy it into m_sMotorParamCfg.
            bRet = byTemp == 0; if (bRet) return;

            // On invalid input, a value of 1 in m_byIsLoadDefault restores the stored config
            // value; otherwise the text comes from the window resource keyed
            // "TextBox_CaiYandDianZu".
            bRet = m_byIsLoadDefault == 1;
            if (bRet) textBox_CaiYandDianZu.Text = m_sMotorParamCfg.m_sMotorParamHwCfg.fCaiYangDDianZu.ToString();
            else textBox_CaiYandDianZu.Text = (string)this.FindResource("TextBox_CaiYandDianZu");
        }

        /// <summary>
        /// Same validation pattern with a range of 1 to 200. Unlike the handler above, it always
        /// goes on to store the box's text into fRV and refresh the threshold displays.
        /// </summary>
        private void textBox_RV_LostFocus(object sender, RoutedEventArgs e)
        {
            string str = textBox_RV.Text;
            int byTemp = 0;
            bool bRet;
            try
            {
                float fTemp = float.Parse(str);
                bRet = fTemp < 1.0F || fTemp > 200.0F;
                if (bRet)
                {
                    MessageBox.Show("invalid value, please input data between 1 and 200.");
                    ++byTemp;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("invalid value, please input data between 1 and 200.");
                ++byTemp;
            }

            bRet = byTemp == 0;
            if (!bRet)
            {
                // Restores the text from the config or from the "TextBox_RV" resource, so the
                // float.Parse below reads a previously accepted value rather than the rejected
                // input.
                bRet = m_byIsLoadDefault == 1;
                if (bRet) textBox_RV.Text = m_sMotorParamCfg.m_sMotorParamHwCfg.fRV.ToString();
                else textBox_RV.Text = (string)this.FindResource("TextBox_RV");
            }

            // fRV must be updated before the three display calls, because they read it from the
            // config.
            m_sMotorParamCfg.m_sMotorParamHwCfg.fRV = float.Parse(textBox_RV.Text);
            ShowOvpThrText();
            ShowUvpThrText();
            HandleOuvpThrDisplay();
        }

        private void HandleOuvpThrDisplay()
        {
            // Threshold labels scale fRV by fixed factors, with the second factor twice the first.
            // For fRV = 16: 0.0703125 × 16 = 1.125 gives "1.125 V", and 0.140625 × 16 = 2.25 gives
            // "2.250 V".
            radioBtn_OuvpThr0.Content = (0.0703125 * m_sMotorParamCfg.m_sMotorParamHwCfg.fRV).ToString("0.000 V");
            radioBtn_OuvpThr1.Content = (0.140625 * m_sMotorParamCfg.m_sMotorParamHwCfg.fRV).ToString("0.000 V");
        }

        /// <summary>
        /// The VdcAdj radio pair stores its choice as a flag: the "12" button writes 0 and the "65"
        /// button writes 1.
        /// </summary>
        private void radioButton_VdcAdj12_Checked(object sender, RoutedEventArgs e)
        {
            m_sMotorParamCfg.m_sMotorParamHwCfg.byVdcAdj = 0;
        }

        private void radioButton_VdcAdj65_Checked(object sender, RoutedEventArgs e)
        {
            m_sMotorParamCfg.m_sMotorParamHwCfg.byVdcAdj = 1;
        }
        
        private void checkBox_EnNewOnOffTest_Click(object sender, RoutedEventArgs e)
        {
            bool bRet;
            // IsChecked is a nullable bool, so comparing with true treats the indeterminate state
            // as unchecked.
            bRet = checkBox_EnNewOnOffTest.IsChecked == true;
            if (bRet)
            {
                m_sMotorParamCfg.m_sOnOffTestCfg.byOnOffTestEn = 1;
            } else 
            {
                m_sMotorParamCfg.m_sOnOffTestCfg.byOnOffTestEn = 0;
            }
            
            // InitOnOffConfig gets the same checked state that was just stored as 1 or 0 in
            // byOnOffTestEn.
            InitOnOffConfig(bRet);
        }

        /// <summary>
        /// Polls m_wDownloadFlag, which the write handler sets. A value of 1 shows green PASS and
        /// stops the timer after blocking the UI thread for 200 ms. A value of 2 shows red FAIL and
        /// stops the timer. A value of 0 changes nothing.
        /// </summary>
        private void Downloadtimer_Tick(object sender, EventArgs e)
        {
            bool bRet;
            bRet = m_wDownloadFlag == 1;
            if (bRet)
            {
                Thread.Sleep(200);
                OutputDebugString("1");
                Color clr = Color.FromRgb(0, 255, 0);
                Brush bHalf = new SolidColorBrush(clr);
                ellipse_Verify.Background = bHalf;
                ellipse_Verify.BorderBrush = bHalf;

                label_VerifyStatus.Content = "PASS";
                // Stopping the timer ends polling until btn_WriteEfuse_Click starts it again after
                // the next download.
                btn_Verify.IsEnabled = true;
                Downloadtimer.Stop();
            }
            else
            {
                bRet = m_wDownloadFlag == 2;
                if (bRet)
                {
                    OutputDebugString("2");
                    ellipse_Verify.Background = System.Windows.Media.Brushes.Red;
                    ellipse_Verify.BorderBrush = System.Windows.Media.Brushes.Red;

                    label_VerifyStatus.Content = "FAIL";
                    btn_Verify.IsEnabled = true;
                    Downloadtimer.Stop();
                }
            }
        }

        private void btn_WriteEfuse_Click(object sender, RoutedEventArgs e)
        {
            // Greys the verify indicator first so the previous PASS/FAIL colour does not persist
            // while a new run is in progress.
            ellipse_Verify.Background = System.Windows.Media.Brushes.LightGray;
            ellipse_Verify.BorderBrush = System.Windows.Media.Brushes.LightGray;
            string sCodeFileName;
            // 128 is both the start index in the bit buffer and the address sent for the first
            // cflash block.
            ushort wLeng = 128;
            bool bRet;
            // An enabled btn_ReadID and a non-empty I2C address are the only checks used here to
            // decide that a device is connected.
            bRet = this.btn_ReadID.IsEnabled && (this.textBox_SetI2CAddr.Text.Length != 0);
            if (!bRet)
            {
                MessageBox.Show("please connect device...", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK);
                return;
            }
            // VerifyClientID returns false to abort; this handler shows no message of its own in
            // that case.
            bRet = VerifyClientID();
            if (!bRet)
            {
                return;
            }
            sCodeFileName = textBox_CodeFile.Text;
            // Only the path text is checked for being non-empty; the file named there is not read
            // in this method.
            bRet = sCodeFileName.Length == 0;
            if (bRet)
            {
                MessageBox.Show("code file is empty, please generate or open first.");
                return;
            } 

            int retVal = 0;            
            // The read thread is suspended before any adapter traffic, and every return below
            // resumes it.
            SurspendReadThread();         
            // A non-zero result from StopMotorFlow aborts the write before any efuse traffic.
            retVal = StopMotorFlow(); 
            bRet = retVal != 0;
            if (bRet)
            {
                RestoreReadThread(); 
                return;
            }
            ClearWriteEfuseStatus();
            // The flag is reset to 0 so that a running Downloadtimer tick paints nothing until
            // this run sets it to 1 or 2.
            m_wDownloadFlag = 0;
            // The status bar is rebuilt in a fixed order: 0 "Device:", 1 "downloading...", 2
            // "Elaps Time:", 3 the time text, 4 the ellipse, 5 the device label, 6 the progress
            // bar. Later code fetches items 3 and 6 with GetItemAt and casts them, so changing the
            // order breaks those casts.
            statusBar1.Items.Clear();
            TextBlock txblock4 = new TextBlock();
            txblock4.Text = "Device:";
            txblock4.Width = 50;
            txblock4.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            statusBar1.Items.Add(txblock4);
            TextBlock txblock = new TextBlock();
            txblock.Text = "downloading...";
            txblock.Width = 80;
            txblock.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            txblock.VerticalAlignment = System.Windows.VerticalAlignment.Stretch;
            statusBar1.Items.Add(txblock);

            TextBlock txblock2 = new TextBlock();
            txblock2.Text = "Elaps Time:";
            txblock2.Width = 80;
            statusBar1.Items.Add(txblock2);
            TextBlock txblock3 = new TextBlock();
            txblock3.Text = "00:00:00";
            txblock3.Width = 80;
            statusBar1.Items.Add(txblock3);
            
            Ellipse el2 = new Ellipse();
            el2.HorizontalAlignment = System.Windows.HorizontalAlignment.Right;
            el2.VerticalAlignment = System.Windows.VerticalAlignment.Center;
            el2.Width = 12;
            el2.Height = 12;
            el2.Fill = flagEllipse.Background;
            statusBar1.Items.Add(el2);
            TextBlock textBoxDev = new TextBlock();
            textBoxDev.Text = (lblMessage.Content).ToString();
            textBoxDev.Width = 80;
            statusBar1.Items.Add(textBoxDev);

            ProgressBar pb = new ProgressBar();
            pb.Width = 480;
            pb.Height = 20;
            // DoubleAnimation with only a target animates from the bar's current value to 20 over
            // one second.
            pb.BeginAnimation(ProgressBar.ValueProperty, new DoubleAnimation(20, new Duration(TimeSpan.FromSeconds(1))));
            ToolTip tt = new System.Windows.Controls.ToolTip();
            tt.Content = "write efs: 20%";
            pb.ToolTip = tt;
            statusBar1.Items.Add(pb);

            dtBeginTime = System.DateTime.Now; //record start time
            int iTmp1C4 = 0;
            int iTmp1C5 = 0;
            int iErrCode = 0;
            // This local sPreReg hides the field this.sPreReg. The count of 34 is set on the
            // field, while the loop uses that count to zero the first 34 entries of the local
            // 384-entry arrays.
            DllDebuggerAPI.S_PreReg sPreReg = new DllDebuggerAPI.S_PreReg();
            sPreReg.adwRegAdd = new uint[384];
            sPreReg.adwRegVal = new uint[384];
            this.sPreReg.byRegisterNum = 29 + 5;
            for (iTmp1C4 = 0; iTmp1C4 < this.sPreReg.byRegisterNum; iTmp1C4++)
            {
                sPreReg.adwRegAdd[iTmp1C4] = 0;
                sPreReg.adwRegVal[iTmp1C4] = 0;
            }
            ProgressBar pb2 = new ProgressBar();
            pb2 = (ProgressBar)this.statusBar1.Items.GetItemAt(6);
            pb2.BeginAnimation(ProgressBar.ValueProperty, new DoubleAnimation(60, new Duration(TimeSpan.FromSeconds(1))));
            ToolTip tt2 = new System.Windows.Controls.ToolTip();
            tt2.Content = "writing efs:60%";
            pb2.ToolTip = tt2;
            statusBar1.Items.Refresh();

            //Read Intf Byte and Bank
            byte byBank = 2;byte byIntf = 1;bool bRet2 = DllDebuggerAPI.DLL_GPLB32SetOptType(byIntf, byBank);
            sPreReg.byRegisterNum = 1;
            sPreReg.adwRegAdd[0] = 0xf4;
            sPreReg.adwRegVal[0] = 0x00;
            iErrCode = DllDebuggerAPI.DLL_FT8215CmdPassThrough(0, ref sPreReg);
            byte byInterfaceByte = (byte)sPreReg.adwRegVal[0];
            //End Intf Byte
            byIntf = 5;byBank = 5;
            // Interface 5, bank 5 is the selection used for the block read below, and it is the
            // only selection whose boolean result aborts the write.
            bRet2 = DllDebuggerAPI.DLL_GPLB32SetOptType(byIntf, byBank);
            if (!bRet2)
            {
                RestoreReadThread();
                return;
            }

            // The block is 110 bytes long; the data read back is also stored 0x380 (896) entries
            // further on in the buffer.
            int iTmp14F = 110;
            int iTmp151 = 0x380;
            //Read Bkflash
            sPreReg.byRegisterNum = 1;
            sPreReg.adwRegAdd[0] = 0x00;
            sPreReg.adwRegVal[0] = (uint)iTmp14F;
            iErrCode = DllDebuggerAPI.DLL_FT8215CmdPassThrough(0, ref sPreReg);
            if (iErrCode != 0)
            {
                MessageBox.Show("read bflash Fail...");
                RestoreReadThread();
                return;
            }
            // Mode 1 fills the write buffer and mode 2 fills the read buffer; any other mode
            // leaves both untouched. For iTmp1C5 = 5, entries 5 and 901 both get adwRegVal[6], so
            // the target buffer needs at least 1006 entries.
            bRet = this.m_byWriteBufSrcMode == 0x01;
            if (bRet)
            {
                for (iTmp1C5 = 0; iTmp1C5 < iTmp14F; iTmp1C5++)
                {
                    m_byWEfuseBitArr[iTmp1C5] = (byte)sPreReg.adwRegVal[iTmp1C5 + 1];
                    m_byWEfuseBitArr[iTmp1C5 + iTmp151] = (byte)sPreReg.adwRegVal[iTmp1C5 + 1];
                }                    
            }
            else
            {
                bRet = this.m_byWriteBufSrcMode == 0x02;
                if (bRet)
                {
                    for (iTmp1C5 = 0; iTmp1C5 < iTmp14F; iTmp1C5++)
                    {
                        m_byREfuseBitArr[iTmp1C5] = (byte)sPreReg.adwRegVal[iTmp1C5 + 1];
                        m_byREfuseBitArr[iTmp1C5 + iTmp151] = (byte)sPreReg.adwRegVal[iTmp1C5 + 1];
                    }
                }
            }            
            //Read ByteIntf
            byBank = 2;byIntf = 1;bRet2 = DllDebuggerAPI.DLL_GPLB32SetOptType(byIntf, byBank);
            sPreReg.byRegisterNum = 1;
            sPreReg.adwRegAdd[0] = 0xf4;
            sPreReg.adwRegVal[0] = 0x00;
            iErrCode = DllDebuggerAPI.DLL_FT8215CmdPassThrough(0, ref sPreReg);
            byInterfaceByte = (byte)sPreReg.adwRegVal[0];
            // When bit 5 (0x20) of the byte read from register 0xf4 is set, the same byte is
            // written back to 0xf4 with the write command.
            if ((byInterfaceByte & (1 << 5)) == (1 << 5))
            {
                byBank = 2;byIntf = 1;
                bRet2 = DllDebuggerAPI.DLL_GPLB32SetOptType(byIntf, byBank);
                sPreReg.byRegisterNum = 1;
                sPreReg.adwRegAdd[0] = 0xf4;
                sPreReg.adwRegVal[0] = byInterfaceByte;
                iErrCode = DllDebuggerAPI.DLL_FT8215CmdPassThrough(1, ref sPreReg);
            }
            //Chip Erase
            byIntf = 40;byBank = 5;bRet2 = DllDebuggerAPI.DLL_GPLB32SetOptType(byIntf, byBank);
            sPreReg.adwRegAdd[0] = 0x00;
            sPreReg.adwRegVal[0] = (uint)iTmp14F;
            iErrCode = DllDebuggerAPI.DLL_FT8215CmdPassThrough(1, ref sPreReg);
            if (iErrCode != 0)
            {
                MessageBox.Show("chip erase flash Fail...");
                RestoreReadThread();
                return;
            }
            //WriteByteIntf
            byBank = 2;byIntf = 1;bRet2 = DllDebuggerAPI.DLL_GPLB32SetOptType(byIntf, byBank);
            sPreReg.byRegisterNum = 1;
            sPreReg.adwRegAdd[0] = 0xf4;
            sPreReg.adwRegVal[0] = 0x00;
            iErrCode = DllDebuggerAPI.DLL_FT8215CmdPassThrough(0, ref sPreReg);
            byInterfaceByte = (byte)sPreReg.adwRegVal[0];
            if ((byInterfaceByte & (1 << 5)) == (1 << 5))
            {
                byBank = 2;byIntf = 1;bRet2 = DllDebuggerAPI.DLL_GPLB32SetOptType(byIntf, byBank);
                sPreReg.byRegisterNum = 1;
                sPreReg.adwRegAdd[0] = 0xf4;
                sPreReg.adwRegVal[0] = byInterfaceByte;
                iErrCode = DllDebuggerAPI.DLL_FT8215CmdPassThrough(1, ref sPreReg);
            }

            //Write Bkflash
            byIntf = 0x85;byBank = 5;bRet2 = DllDebuggerAPI.DLL_GPLB32SetOptType(byIntf, byBank);
            sPreReg.adwRegAdd[0] = (uint)iTmp151;
            sPreReg.adwRegVal[0] = (uint)iTmp14F;
            bRet = this.m_byWriteBufSrcMode == 0x01;
            if (bRet)
            {
                for (iTmp1C5 = 0; iTmp1C5 < iTmp14F; iTmp1C5++)
                    sPreReg.adwRegVal[iTmp1C5 + 1] = m_byWEfuseBitArr[iTmp1C5];
            }
            else
            {
                bRet = this.m_byWriteBufSrcMode == 0x02;
                if (bRet)
                {
                    for (iTmp1C5 = 0; iTmp1C5 < iTmp14F; iTmp1C5++)
                        sPreReg.adwRegVal[iTmp1C5 + 1] = m_byREfuseBitArr[iTmp1C5];
                }
            }
            iErrCode = DllDebuggerAPI.DLL_FT8215CmdPassThrough(1, ref sPreReg);
            if (iErrCode != 0)
            {
                MessageBox.Show("write bkflash Fail...");
                RestoreReadThread();
                return;
            }
            //Read ByteIntf
            byBank = 2;byIntf = 1;bRet2 = DllDebuggerAPI.DLL_GPLB32SetOptType(byIntf, byBank);
            sPreReg.byRegisterNum = 1;
            sPreReg.adwRegAdd[0] = 0xf4;
            sPreReg.adwRegVal[0] = 0x00;
            iErrCode = DllDebuggerAPI.DLL_FT8215CmdPassThrough(0, ref sPreReg);
            byInterfaceByte = (byte)sPreReg.adwRegVal[0];

            //Write Cfalash, statement the real_start[in cflash] and real_size[in cflash]
            byIntf = 0x85; byBank = 5; bRet2 = DllDebuggerAPI.DLL_GPLB32SetOptType(byIntf, byBank);
            // The two cflash writes each send 374 entries, which needs 375 of the 384 slots. The
            // first sends buffer indexes 128 to 501 to address 128. The second sends indexes 502
            // to 875 to address 128 + 374 = 502, which still ends below the 896 mirror copy.
            ushort wCflashLen = 374;
            sPreReg.adwRegAdd[0] = wLeng;
            sPreReg.adwRegVal[0] = wCflashLen;
            bRet = this.m_byWriteBufSrcMode == 0x01;
            if (bRet)
            {
                for (iTmp1C5 = 0; iTmp1C5 < wCflashLen; iTmp1C5++)
                    sPreReg.adwRegVal[iTmp1C5 + 1] = m_byWEfuseBitArr[iTmp1C5 + wLeng];
            }
            else
            {
                bRet = this.m_byWriteBufSrcMode == 0x02;
                if (bRet)
                {
                    for (iTmp1C5 = 0; iTmp1C5 < wCflashLen; iTmp1C5++)
                        sPreReg.adwRegVal[iTmp1C5 + 1] = m_byREfuseBitArr[iTmp1C5 + wLeng];
                }
            }
            iErrCode = DllDebuggerAPI.DLL_FT8215CmdPassThrough(1, ref sPreReg);
            if (iErrCode != 0)
            {
                MessageBox.Show("write cflash1 Fail...");
                RestoreReadThread();
                return;
            }
            //Write Cfglash, statement the real_start[in cfglash] and real_size[in cfglash]
            sPreReg.adwRegAdd[0] = (uint)wLeng + (uint)wCflashLen;
            sPreReg.adwRegVal[0] = wCflashLen;
            bRet = this.m_byWriteBufSrcMode == 0x01;
            if (bRet)
            {
                for (iTmp1C5 = 0; iTmp1C5 < wCflashLen; iTmp1C5++)
                    sPreReg.adwRegVal[iTmp1C5 + 1] = m_byWEfuseBitArr[iTmp1C5 + wLeng + wCflashLen];
            }
            else
            {
                bRet = this.m_byWriteBufSrcMode == 0x02;
                if (bRet)
                {
                    for (iTmp1C5 = 0; iTmp1C5 < wCflashLen; iTmp1C5++)
                        sPreReg.adwRegVal[iTmp1C5 + 1] = m_byREfuseBitArr[iTmp1C5 + wLeng + wCflashLen];
                }
            }
            iErrCode = DllDebuggerAPI.DLL_FT8215CmdPassThrough(1, ref sPreReg);
            if (iErrCode != 0)
            {
                MessageBox.Show("write cflash2 Fail...");
                RestoreReadThread();
                return;
            }
            //End cflash and cfglash
            System.Threading.Thread.Sleep(10);
            // With simulated communication checked, 58 is stored as the count and the selected bit
            // buffer is packed into sPreRReg by Bit2Byte before LogWriteEfuseToTxt runs.
            bRet = this.checkBox_SimulateComm.IsChecked == true;
            if (bRet)
            {
                sPreRReg.byRegisterNum = 29 + 29;
                bRet = this.m_byWriteBufSrcMode == 0x01;
                if (bRet) Bit2Byte(sPreRReg.byRegisterNum, m_byWEfuseBitArr);
                else
                {
                    bRet = this.m_byWriteBufSrcMode == 0x02;
                    if (bRet) Bit2Byte(sPreRReg.byRegisterNum, m_byREfuseBitArr);
                }
                LogWriteEfuseToTxt();
            }
            dtEndTime = System.DateTime.Now;
            // TimeSpan.ToString gives "hh:mm:ss.fffffff", so the first 11 characters keep
            // hundredths of a second. For example, "00:00:01.2345678" becomes "00:00:01.23".
            TimeSpan Elaps = dtEndTime.Subtract(dtBeginTime);
            string strElaps = Elaps.ToString();
            string strClock = strElaps.Substring(0, 11);
            TextBlock textBoxEpsTime = new TextBlock();
            textBoxEpsTime.Text = strClock;

            // Item 3 is the "00:00:00" text block created above; its text is replaced with the
            // elapsed time.
            textBoxEpsTime = (TextBlock)this.statusBar1.Items.GetItemAt(3);
            textBoxEpsTime.Text = strClock;

            statusBar1.Items.Refresh();

            ProgressBar pb2_2 = new ProgressBar();
            pb2_2 = (ProgressBar)this.statusBar1.Items.GetItemAt(6);
            pb2_2.BeginAnimation(ProgressBar.ValueProperty, new DoubleAnimation(80, new Duration(TimeSpan.FromSeconds(1))));
            ToolTip tt2_2 = new System.Windows.Controls.ToolTip();
            tt2_2.Content = "downloading:80%";
            pb2_2.ToolTip = tt2_2;
            statusBar1.Items.Refresh();

            // A read-back failure returns before the flag, counters and timer are touched, so the
            // indicator stays grey for this run.
            iErrCode = HandleVerifyFlow();
            if (iErrCode != 0)
            {
                MessageBox.Show("read efuse fail");
                RestoreReadThread();
                return;
            }
            // A non-zero CRC compare counts as a failure and sets the flag to 2. A zero result
            // counts as a pass, sets the flag to 1 and moves the bar to 100%.
            bRet = CompreCrcVal(m_wTgtSrcVal) != 0;
            if (bRet)
            {
                m_dwFailCnt++;
                textBox_FailedCnt.Text = m_dwFailCnt.ToString();
                m_wDownloadFlag = 2;
            }
            else
            {
                m_dwPassCnt++;
                m_wDownloadFlag = 1;
                textBox_PassedCnt.Text = m_dwPassCnt.ToString();

                pb2_2 = (ProgressBar)this.statusBar1.Items.GetItemAt(6);
                pb2_2.BeginAnimation(ProgressBar.ValueProperty, new DoubleAnimation(100, new Duration(TimeSpan.FromSeconds(1))));
                tt2_2 = new System.Windows.Controls.ToolTip();
                tt2_2.Content = "downloading:100%";
                pb2_2.ToolTip = tt2_2;
                statusBar1.Items.Refresh();
            }
            // The total is recomputed from the two counters rather than incremented, so it always
            // equals their sum.
            m_dwTotalCnt = m_dwPassCnt + m_dwFailCnt;
            textBox_TotalCnt.Text = m_dwTotalCnt.ToString();
            //End Download.
            byIntf = 0x01; byBank = 0x05;bRet2 = DllDebuggerAPI.DLL_GPLB32SetOptType(byIntf, byBank);
            sPreReg.byRegisterNum = 1;
            sPreReg.adwRegAdd[0] = 0x00;
            sPreReg.adwRegVal[0] = 0x00;
            iErrCode = DllDebuggerAPI.DLL_FT8215CmdPassThrough(7, ref sPreReg);
            // The timer is started only if it is not already running. Its tick then reads the flag
            // set above, paints the result and stops itself.
            bRet = Downloadtimer.IsEnabled == false;
            if (bRet)
            {
                Downloadtimer.Start();
            }
            RestoreReadThread();
        }

        /// <summary>
        /// Packs one-bit-per-entry data into 40 bytes in sPreRReg. The first 8 bytes come from
        /// buffer index 0 and get addresses 0x80 to 0x87; 32 more come from index 128 and get 0x88
        /// to 0xA7. Each output byte takes eight consecutive entries, least significant bit first.
        /// </summary>
        private int Bit2Byte(ushort wByteNum, byte[] byDataBuf)
        {
            byte byChunkLen = 8;
            byte byOutChkLen = 8 + 24;
            int iTmp1DB = 0;
            int iTmp1DC = 0;
            int iTmp1DD = 0;
            for (iTmp1DB = 0; iTmp1DB < byChunkLen; iTmp1DB++)
            {
                sPreRReg.adwRegVal[iTmp1DB] = 0;
                sPreRReg.adwRegAdd[iTmp1DB] = 0;
                // The source offset skips 6 entries after every two bytes: for i = 0, 1, 2, 3, 4
                // it gives 0, 8, 22, 30, 44. The highest index read is 128 + 248 + 90 + 7 = 473.
                iTmp1DC = (iTmp1DB * 8 + 6 * (iTmp1DB / 2));
                for (iTmp1DD = 0; iTmp1DD < 8; iTmp1DD++)
                {
                    // Each entry is expected to be 0 or 1. Entry d is shifted left by d, so
                    // entries 1,0,1,0,0,0,0,0 pack to 0x05.
                    sPreRReg.adwRegVal[iTmp1DB] |= (byte)(byDataBuf[iTmp1DC + iTmp1DD] << iTmp1DD);
                }
                sPreRReg.adwRegAdd[iTmp1DB] = (byte)(0x80 + iTmp1DB);
            }
            iTmp1DB = 0;
            iTmp1DC = 0;
            iTmp1DD = 0;
            for (iTmp1DB = 0; iTmp1DB < byOutChkLen; iTmp1DB++)
            {
                sPreRReg.adwRegVal[iTmp1DB + byChunkLen] = 0;
                sPreRReg.adwRegAdd[iTmp1DB + byChunkLen] = 0;
                iTmp1DC = (iTmp1DB * 8 + 6 * (iTmp1DB / 2));
                for (iTmp1DD = 0; iTmp1DD < 8; iTmp1DD++)
                {
                    sPreRReg.adwRegVal[iTmp1DB + byChunkLen] |= (byte)(byDataBuf[128 + iTmp1DC + iTmp1DD] << iTmp1DD);
                }
                sPreRReg.adwRegAdd[iTmp1DB + byChunkLen] = (byte)(0x80 + 8 + iTmp1DB);
            }
            return 0;
        }

        /// <summary>
        /// Unpacks wBitNum bytes into m_byAdminREfuseBitArr with eight contiguous entries per byte
        /// and no gaps, so it does not reverse Bit2Byte's stride. For example, byte 0x05 gives
        /// entries 1,0,1,0,0,0,0,0, and the target needs wBitNum × 8 entries.
        /// </summary>
        private int Byte2Bit(ushort wBitNum, byte[] byDataBuf)
        {
            int iTmp1DF = 0;
            int iTmp1E0 = 0;

            for (iTmp1DF = 0; iTmp1DF < wBitNum; iTmp1DF++)
            {
                for (iTmp1E0 = 0; iTmp1E0 < 8; iTmp1E0++)
                {
                    m_byAdminREfuseBitArr[iTmp1DF * 8 + iTmp1E0] = (byte)((byDataBuf[iTmp1DF] >> iTmp1E0) & (byte)0x01u);
                }
            }

            return 0;
        }
    }
}
