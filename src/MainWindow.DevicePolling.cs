using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.ComponentModel;
using System.Windows.Media;
using System.Windows.Media.Animation;
using NPOI;
using NPOI.HSSF.UserModel;
using NPOI.XSSF.UserModel;
using NPOI.HSSF.Util;
using NPOI.SS.Util;
using System.Windows.Shapes;


namespace FT8101Debugger
{
    public partial class MainWindow : Window
    {
       

        /// <summary>
        /// Returns true only when the DLL accepts the unplug request for this serial on the hub and
        /// port held in m_wHubIndex and m_wPortIndex. The DLL's own failure cause is not passed on.
        /// </summary>
        private bool PulloutUSBDevice(string lpszDeviceSN)
        {
            if (!DllDebuggerAPI.DLL_GPL32DownloadPlugOutDevice(m_wHubIndex, m_wPortIndex, lpszDeviceSN))
            {
                return false;
            }
            return true;
        }

 

        private void timer_Tick(object sender, EventArgs e)
        {
            // Renders the fields PollDeviceStatus last decoded and never talks to the device
            // itself, so the display is only as fresh as the latest pass of that loop. The motor
            // status byte is shown as two hex digits, e.g. 7 as 0x07.
            textBox_MotorStatus.Text = "0x" + m_byMotorStatus.ToString("X2");
                StringBuilder strTemp = new StringBuilder();
                strTemp.Capacity = 30;
                GetMotorStatusByIndex(strTemp, m_byMotorStatus);
                lblMessage.Content = strTemp.ToString();
                TextBlock texxt = new TextBlock();
                // Slot 5 of the status bar must be a TextBlock, and slot 4 used below must be an
                // Ellipse. CompleteWork rebuilds the bar in that order, and these casts throw
                // InvalidCastException if the order changes.
                texxt = (TextBlock)statusBar1.Items.GetItemAt(5);
                texxt.Text = lblMessage.Content.ToString();
                statusBar1.Items.Refresh();
                // Only the low four bits are compared, so both 0x17 and 0x07 count as the fault
                // state 7.
                if ((m_byMotorStatus & 0xf) == 7)
                {
                    flagEllipse.Background = Brushes.Red;
                    flagEllipse.BorderBrush = Brushes.Red;
                    StringBuilder strTemp3 = new StringBuilder();
                    strTemp3.Capacity = 30;
                    // Both fault lookups receive the same builder, strTemp3, and its contents
                    // become the fail remark written below.
                    GetFaultStringByIndex(strTemp3, m_byFaultStatus);
                    textBox_FaultStatus.Text = m_byFaultStatus.ToString();
                    GetFaultStringByIndex2(strTemp3, m_byFaultStatus2);
                    textBox_FaultStatus2.Text = m_byFaultStatus2.ToString();
                    if (m_eBtnOptType == E_BtnOptType.eBtn_OPT_ON_OFF_TEST)
                    {
                        // With fault-stop enabled, any fault seen during the on/off test sets
                        // m_bCanceled, whatever the fault code.
                        if (m_bIsFaultStop)
                        {
                            m_bCanceled = true;
                        }
                        if (m_byFaultStatus != 0)
                        {
                            // A fault is counted once. m_byOldFaultVal holds the last counted
                            // code, so later ticks showing the same code add nothing until the
                            // fault byte reads 0 while the motor status is still 7 (see the else
                            // branch). With status 7 throughout, codes 4, 4, 0, 4 over four ticks
                            // count two failures.
                            if (m_byOldFaultVal != m_byFaultStatus)
                            {
                                m_sMotorParamCfg.m_sOnOffTestCfg.wFailCnt++;
                                UInt16 temp = m_sMotorParamCfg.m_sOnOffTestCfg.wFailCnt;
                                textBox_FailCnt.Text = temp.ToString();
                                // Keeps the executed-test count at the moment of failure in
                                // m_wFailRealCnt.
                                m_wFailRealCnt = m_sMotorParamCfg.m_sOnOffTestCfg.wExecutedCnt;
                                m_byOldFaultVal = m_byFaultStatus;
                                OutputDebugString("old_val" + m_byOldFaultVal);

                                Byte svalue = 0;
                                // Clears the speed-control byte before ExecuteDebugOperation runs.
                                // The failure is then saved by SaveAsExcel to m_strFilePath, with
                                // the fault text as m_strFailRemark.
                                m_sMotorParamCfg.m_sUserStatusInfoCfg.bySpdCtrl = svalue;
                                int ret = ExecuteDebugOperation();

                                string pathfile = m_strFilePath;
                                m_strFailRemark = strTemp3.ToString();
                                OutputDebugString(m_strFailRemark);
                                SaveAsExcel(pathfile);
                            }
                        }
                        else
                        {
                            // Forgetting the last code here lets the same fault count again when
                            // it reappears.
                            m_byOldFaultVal = 0;
                            OutputDebugString("clear old_val");
                        }

                    }
                }
                else
                {
                    // A nonzero speed outside the fault state turns the indicator green
                    // (0x73BE1D). At speed 0 the indicator keeps whatever color it already had.
                    if (m_wRunningSpeed != 0)
                    {
                        Color sirWarning = Color.FromRgb(0x73, 0xbe, 0x1d);
                        Brush sbrsh = new SolidColorBrush(sirWarning);
                        flagEllipse.Background = sbrsh;
                        flagEllipse.BorderBrush = sbrsh;
                    }

                    StringBuilder strTemp3 = new StringBuilder();
                    strTemp3.Capacity = 30;
                    GetFaultStringByIndex(strTemp3, m_byFaultStatus);
                    textBox_FaultStatus.Text = m_byFaultStatus.ToString();
                    GetFaultStringByIndex2(strTemp3, m_byFaultStatus2);
                }
                // Scales the raw speed by m_fMotorSpeedBase over 32768. For example, raw 16384
                // with a base of 3000 gives 16384 / 32768 × 3000 = 1500. The UInt32 cast truncates
                // any fraction toward zero.
                UInt32 wSpeed = (UInt32)(m_wRunningSpeed / 32768.0f * m_fMotorSpeedBase);
                Ellipse emalip = new Ellipse();
                // The status-bar ball in slot 4 copies the color flagEllipse was given above.
                emalip = (Ellipse)statusBar1.Items.GetItemAt(4);
                emalip.Fill = flagEllipse.Background;
                statusBar1.Items.Refresh();
                textBox_TargetSpeed.Text = wSpeed.ToString();

                // Every register is shown as four uppercase hex digits, e.g. 4660 as 0x1234.
                String hex1 = String.Format("0x{0:X4}", m_wTheta);
                textBox_THETA.Text = hex1;
                hex1 = String.Format("0x{0:X4}", m_wOmega);
                textBox_OMEGA.Text = hex1;
                hex1 = String.Format("0x{0:X4}", m_wUDCVal);
                textBox_UDC.Text = hex1;
                hex1 = String.Format("0x{0:X4}", m_wIPDPositionVal);
                textBox_IPDPOSITION.Text = hex1;
                hex1 = String.Format("0x{0:X4}", m_wWOUTVal);
                textBox_WOUT.Text = hex1;
                hex1 = String.Format("0x{0:X4}", m_wUQVal);
                textBox_UQ.Text = hex1;
                hex1 = String.Format("0x{0:X4}", m_wUDVal);
                textBox_UD.Text = hex1;
                hex1 = String.Format("0x{0:X4}", m_wIA_MaxVal);
                textBox_IA_MAX.Text = hex1;
                hex1 = String.Format("0x{0:X4}", m_wIB_MaxVal);
                textBox_IB_MAX.Text = hex1;
                hex1 = String.Format("0x{0:X4}", m_wIC_MaxVal);
                textBox_IC_MAX.Text = hex1;
                hex1 = String.Format("0x{0:X4}", m_wIA_ARefVal);
                textBox_IA_AREF.Text = hex1;
                hex1 = String.Format("0x{0:X4}", m_wIB_ARefVal);
                textBox_IB_AREF.Text = hex1;
                hex1 = String.Format("0x{0:X4}", m_wIC_ARefVal);
                textBox_IC_AREF.Text = hex1;
                hex1 = String.Format("0x{0:X4}", m_wEmfVal);
                textBox_EMF.Text = hex1;

                hex1 = String.Format("0x{0:X4}", m_wPwmReal);
                textBox_PWM_REAL.Text = hex1;
                hex1 = String.Format("0x{0:X4}", m_wIQFDBVal);
                textBox_IQFDB.Text = hex1;
                hex1 = String.Format("0x{0:X4}", m_wTimArrVal);
                textBox_tim_arr.Text = hex1;
                hex1 = String.Format("0x{0:X4}", m_wTrip);
                textBox_ITRIP.Text = hex1;
                hex1 = String.Format("0x{0:X4}", m_wPower);
                textBox_POWER.Text = hex1;
                hex1 = String.Format("0x{0:X4}", m_wHallOmega);
                textBox_HallOmega.Text = hex1;
                hex1 = String.Format("0x{0:X4}", m_wRsv);
                textBox_RSV.Text = hex1;
                hex1 = String.Format("0x{0:X4}", m_wSpdCtrl);
                textBox_StatusReg_SpdCtrl.Text = hex1;

                Int32 tempILimit = System.Convert.ToInt32(this.slider_LimitITrip.Value);
                // Shifting left by 8 multiplies the slider value by 256. A slider at 3 gives 768
                // (0x0300), which is compared against the raw WOUT and IQFDB words.
                tempILimit <<=0x08;
                Int32 tempWOut = System.Convert.ToInt32(this.m_wWOUTVal);
                Int32 tempIQFDB = System.Convert.ToInt32(m_wIQFDBVal);
                // Turns ellipse_lcp red only when the limit is enabled (combo index 1) and both
                // words have reached the limit. This method only ever sets it red and never
                // restores another color.
                if (tempWOut >= tempILimit && com_LimitEn.SelectedIndex == 1 && tempIQFDB >= tempILimit)
                {
                    ellipse_lcp.Background = Brushes.Red;
                    ellipse_lcp.BorderBrush = Brushes.Red;
                }

        }
        /// <summary>
        /// The worker's DoWork body. It returns -1 when cancelled, 2 when the read operation type
        /// cannot be selected, and 1 when a read or communication check fails. Each pass fills
        /// sByteArr and decodes it into the fields timer_Tick displays. The loop has no delay of
        /// its own except after a fault.
        /// </summary>
        private int PollDeviceStatus(object sender, DoWorkEventArgs e)
        {
            int ret = 0;
            // Clearing the fault counter keeps a fault from an earlier run from arming the
            // zero-speed check below.
            m_byFaultCnt = 0;
            DllDebuggerAPI.S_ByteArrayDef sByteArr = new DllDebuggerAPI.S_ByteArrayDef();
            sByteArr.byStatusBuf = new byte[64];
            Byte byMotor = 1;
            Byte byWriteRead = 2;//read
            // Selects operation type (1, 2) once, before the loop starts. If the DLL refuses it,
            // the method returns 2 without reading.
            bool brt = DllDebuggerAPI.DLL_GPLB32SetOptType(byMotor, byWriteRead);
            if (!brt)
            {
                ret = 2;
                return ret;
            }
            DllDebuggerAPI.S_PreReg sStatRead = new DllDebuggerAPI.S_PreReg();
            sStatRead.adwRegAdd = new UInt32[DllDebuggerAPI.MAX_REG_NUM];
            sStatRead.adwRegVal = new UInt32[DllDebuggerAPI.MAX_REG_NUM];
            ClearStatusReg();
            int ck = 0;
            // Ends on cancellation (-1) or a failed read (1). An exception ends the worker too, and
            // CompleteWork shows it.
            while (true)
            {
                OutputDebugString("While true\r\n");
                try
                {
                    if (this.bw.CancellationPending)
                    {
                        e.Cancel = true;
                        return -1;
                    }
                    UInt32 wFLen = 64;
                    // Uses the first serial in arrDeviceSN. With an empty list, a fixed default
                    // name is passed to the DLL instead.
                    int cnt = this.arrDeviceSN.Count;
                    string strDevSN;
                    if (0 != cnt)
                    { strDevSN = arrDeviceSN.First<string>(); }
                    else
                    { strDevSN = "Selmerel Device1"; }
                    // Reads happen only while _sTotalStepCnt is above zero. When
                    // SurspendReadThread has set it to 0, the pass skips the device, ret keeps its
                    // value from the previous pass, and the old buffer contents are decoded again.
                    if (DllDebuggerAPI._sTotalStepCnt > 0)
                    {
                        wFLen = 2;
                        // A 2-byte read (last argument 2) comes first. On success the two bytes
                        // form m_wSpdCtrl high byte first, e.g. 0x01, 0x2C gives 0x012C. On
                        // failure m_wSpdCtrl keeps its old value and ret is overwritten by the
                        // next read.
                        ret = DllDebuggerAPI.DLL_GPLB32DownloaderGetNandID(strDevSN, wFLen, ref sByteArr, 2);
                        if (0 == ret)
                        {
                            m_wSpdCtrl = (UInt16)(sByteArr.byStatusBuf[0] << 8);
                            m_wSpdCtrl |= sByteArr.byStatusBuf[1];
                        }
                        wFLen = 64;
                        // Makes up to three passes, each a 64-byte read followed by a
                        // communication check. A break here only leaves this retry loop; the ret
                        // test after the loop is what ends the while loop. A pass whose
                        // communication status is not 1 ends the retries with ret 0.
                        for (ck = 0; ck < 3; ck++)
                        {
                            ret = DllDebuggerAPI.DLL_GPLB32DownloaderGetNandID(strDevSN, wFLen, ref sByteArr, 50);
                            if (0 != ret)
                            {
                                // RestoreReadThread runs before the error is reported, so reads
                                // are re-enabled if SurspendReadThread had paused them.
                                RestoreReadThread();
                                // When m_isExitMsgBoxAuto is set, a timed box is shown. Otherwise
                                // a standard box blocks this worker thread until the user
                                // dismisses it.
                                if (m_isExitMsgBoxAuto) MessageBoxTimeoutA(IntPtr.Zero, "usb communication fail.", "", MB_OK, 0, AUTO_EXIT_MSG_BOX_TIME);
                                else System.Windows.MessageBox.Show("usb communication fail.");
                                ret = 1;
                                break;
                            }
                            m_byCommunicationStatus = 0;
                            sStatRead.byRegisterNum = 2;
                            sStatRead.adwRegVal[0] = 0;
                            sStatRead.adwRegVal[1] = 1;
                            // GetCommStatusCmd sets m_byCommunicationStatus, and the code below
                            // treats 1 as a failed link.
                            ret = GetCommStatusCmd();
                            if (0 != ret)
                            {
                                RestoreReadThread();
                                OutputDebugString("While--ret!=0--2\r\n");
                                if (m_isExitMsgBoxAuto) MessageBoxTimeoutA(IntPtr.Zero, "usb communication fail.", "", MB_OK, 0, AUTO_EXIT_MSG_BOX_TIME);
                                else System.Windows.MessageBox.Show("usb communication fail.");
                                ret = 1;
                                break;
                            }
                            if (m_byCommunicationStatus == 1)
                            {
                                // Status 1 on the first pass just retries. On the second pass,
                                // ScanI2CAddrDevID probes the target, and if status is still 1 the
                                // poll stops with ret 1. If status is 1 again on the third pass,
                                // the loop ends with ret 0 from GetCommStatusCmd and the buffer is
                                // decoded.
                                if (ck == 1)
                                {
                                    ret = ScanI2CAddrDevID();
                                    if (0 != ret)
                                    {
                                        if (m_isExitMsgBoxAuto) MessageBoxTimeoutA(IntPtr.Zero, "usb communication fail.", "", MB_OK, 0, AUTO_EXIT_MSG_BOX_TIME);
                                        else System.Windows.MessageBox.Show("usb communication fail.");
                                        ret = 1;
                                        break;
                                    }
                                    if (m_byCommunicationStatus == 1)
                                    {
                                        ret = 1;
                                        break;
                                    }
                                }
                            }
                            else break;
                        }
                    }

                    // ret 0 marks the pass as good (i32Test = 1). Any other value sets i32Test to
                    // 0 and leaves the while loop, so the method returns 1.
                    if (0 == ret)
                    {
                        ret = 0;
                        i32Test = 1;
                    }
                    else
                    {
                        OutputDebugString("While--ret!=0--3\r\n");
                        ret = 1;
                        i32Test = 0;
                         break;
                    }

                    // Decodes the 64-byte block. Byte 0 is the motor status, byte 1 the fault code
                    // and byte 48 the second fault code. Bytes 2–43 are 16-bit words stored high
                    // byte first, e.g. bytes 4 and 5 = 0x12, 0x34 give a running speed of 0x1234.
                    // m_wOmega is a copy of the running speed, not a separate field of the block.
                    m_byMotorStatus = sByteArr.byStatusBuf[0];
                    m_byFaultStatus = sByteArr.byStatusBuf[1];
                    m_byFaultStatus2 = sByteArr.byStatusBuf[48];
                    m_wRunningSpeed = sByteArr.byStatusBuf[4];
                    m_wRunningSpeed = (UInt16)((m_wRunningSpeed << 8) | sByteArr.byStatusBuf[5]);
                    m_wOmega = m_wRunningSpeed;
                    m_wTheta = sByteArr.byStatusBuf[2];
                    m_wTheta = (UInt16)((m_wTheta << 8) | sByteArr.byStatusBuf[3]);
                    m_wUDCVal = sByteArr.byStatusBuf[6];
                    m_wUDCVal = (UInt16)((m_wUDCVal << 8) | sByteArr.byStatusBuf[7]);
                    m_wIPDPositionVal = sByteArr.byStatusBuf[8];
                    m_wIPDPositionVal = (UInt16)((m_wIPDPositionVal << 8) | sByteArr.byStatusBuf[9]);
                    m_wWOUTVal = sByteArr.byStatusBuf[10];
                    m_wWOUTVal = (UInt16)((m_wWOUTVal << 8) | sByteArr.byStatusBuf[11]);
                    m_wUQVal = sByteArr.byStatusBuf[12];
                    m_wUQVal = (UInt16)((m_wUQVal << 8) | sByteArr.byStatusBuf[13]);
                    m_wUDVal = sByteArr.byStatusBuf[14];
                    m_wUDVal = (UInt16)((m_wUDVal << 8) | sByteArr.byStatusBuf[15]);
                    m_wIA_MaxVal = sByteArr.byStatusBuf[16];
                    m_wIA_MaxVal = (UInt16)((m_wIA_MaxVal << 8) | sByteArr.byStatusBuf[17]);
                    m_wIB_MaxVal = sByteArr.byStatusBuf[18];
                    m_wIB_MaxVal = (UInt16)((m_wIB_MaxVal << 8) | sByteArr.byStatusBuf[19]);
                    m_wIC_MaxVal = sByteArr.byStatusBuf[20];
                    m_wIC_MaxVal = (UInt16)((m_wIC_MaxVal << 8) | sByteArr.byStatusBuf[21]);
                    m_wIA_ARefVal = sByteArr.byStatusBuf[22];
                    m_wIA_ARefVal = (UInt16)((m_wIA_ARefVal << 8) | sByteArr.byStatusBuf[23]);
                    m_wIB_ARefVal = sByteArr.byStatusBuf[24];
                    m_wIB_ARefVal = (UInt16)((m_wIB_ARefVal << 8) | sByteArr.byStatusBuf[25]);
                    m_wIC_ARefVal = sByteArr.byStatusBuf[26];
                    m_wIC_ARefVal = (UInt16)((m_wIC_ARefVal << 8) | sByteArr.byStatusBuf[27]);
                    m_wEmfVal = sByteArr.byStatusBuf[28];
                    m_wEmfVal = (UInt16)((m_wEmfVal << 8) | sByteArr.byStatusBuf[29]);

                    m_wPwmReal = sByteArr.byStatusBuf[30];
                    m_wPwmReal = (UInt16)((m_wPwmReal << 8) | sByteArr.byStatusBuf[31]);
                    m_wIQFDBVal = sByteArr.byStatusBuf[32];
                    m_wIQFDBVal = (UInt16)((m_wIQFDBVal << 8) | sByteArr.byStatusBuf[33]);

                    m_wTimArrVal = sByteArr.byStatusBuf[34];
                    m_wTimArrVal = (UInt16)((m_wTimArrVal << 8) | sByteArr.byStatusBuf[35]);



                    m_wTrip = sByteArr.byStatusBuf[36];
                    m_wTrip = (UInt16)((m_wTrip << 8) | sByteArr.byStatusBuf[37]);
                    m_wPower = sByteArr.byStatusBuf[38];
                    m_wPower = (UInt16)((m_wPower << 8) | sByteArr.byStatusBuf[39]);
                    m_wHallOmega = sByteArr.byStatusBuf[40];
                    m_wHallOmega = (UInt16)((m_wHallOmega << 8) | sByteArr.byStatusBuf[41]);
                    m_wRsv = sByteArr.byStatusBuf[42];
                    m_wRsv = (UInt16)((m_wRsv << 8) | sByteArr.byStatusBuf[43]);

                    // m_byFaultCnt becomes 1 after a fault pass below, so a later zero speed sets
                    // ret to 1. That ends the loop only if the next pass skips the read, because a
                    // successful read resets ret to 0. The fault branch just below also resets it
                    // while the status is still 7.
                    if ((m_byFaultCnt == 1) && (m_wRunningSpeed == 0))
                    {
                        OutputDebugString("While--ret!=0--4\r\n");
                        ret = 1;
                    }
                    // Here the whole byte must equal 7, unlike the low-nibble test in timer_Tick.
                    // After a fault the loop sleeps 800 ms for fault codes 4 and 8 and 5000 ms for
                    // any other code, then records the code in m_byPreFaultCode.
                    if (m_byMotorStatus == 7)
                    {
                        OutputDebugString("While--ms fault\r\n");
                        ret = 0;
                        if (m_byFaultStatus == 4 || m_byFaultStatus == 8)
                        {
                            OutputDebugString("While--U/O vol\r\n");
                            System.Threading.Thread.Sleep(800);
                        }
                        else
                        {
                            System.Threading.Thread.Sleep(5000);
                        }
                        m_byFaultCnt = 1;
                        m_byPreFaultCode = m_byFaultStatus;
                    }
                }
                catch (Exception)
                {
                    throw;
                }
                finally { }
            }
            return ret;
        }

        public void CompleteWork(object sender, RunWorkerCompletedEventArgs e)
        {
            // Runs after the worker finishes. The time elapsed since dtBeginTime is cut to its
            // first 11 characters, e.g. 00:01:23.4567890 becomes 00:01:23.45.
            dtEndTime = DateTime.Now;
            TimeSpan ts = dtEndTime.Subtract(dtBeginTime);
            string strTimeSpan = ts.ToString();
            String sTime1 = strTimeSpan.Substring(0, 11);
            // An exception from the worker, rethrown by PollDeviceStatus, arrives here. This
            // branch leaves the status bar as it was.
            if (e.Error != null)
            {
                lblMessage.Content = ("ERROR");
                flagEllipse.Background = Brushes.Red;
                flagEllipse.BorderBrush = Brushes.Red;
                String result2 = String.Format("An error occurred: {0}", e.Error.Message);
                MessageBox.Show(result2);
            }
            else if (e.Cancelled)
            {
                // Cancellation (PollDeviceStatus setting e.Cancel and returning -1) shows PAUSE
                // with a blue indicator and detaches the flag animation.
                lblMessage.Content = ("PAUSE");
                Brush sbrsh = new SolidColorBrush(Color.FromRgb(1, 121, 186));
                flagEllipse.Background = sbrsh;
                flagEllipse.BorderBrush = sbrsh;
                if (null != myStoryboard)
                {
                    myStoryboard.Remove(flagEllipse);
                    myStoryboard = null;
                }
                // The bar is rebuilt in a fixed order: 0 "Device:", 1 state text, 2 "Elaps Time:",
                // 3 elapsed time, 4 the ball Ellipse, 5 the message TextBlock. timer_Tick casts
                // slots 4 and 5, so any new item must not shift them.
                statusBar1.Items.Clear();
                TextBlock textBlock = new TextBlock();
                textBlock.Text = "Device:";
                textBlock.Width = 50;
                statusBar1.Items.Add(textBlock);

                TextBlock progressText = new TextBlock();
                progressText.Text = "Pause...";

                progressText.Width = 70;
                statusBar1.Items.Add(progressText);
                TextBlock topElapsTime = new TextBlock();
                topElapsTime.Text = "Elaps Time:";
                topElapsTime.Width = 80;
                statusBar1.Items.Add(topElapsTime);
                TextBlock topWorkTime = new TextBlock();
                topWorkTime.Text = sTime1;
                topWorkTime.Width = 80;
                statusBar1.Items.Add(topWorkTime);
                Ellipse ball = new Ellipse();
                ball.HorizontalAlignment = HorizontalAlignment.Right;
                ball.VerticalAlignment = VerticalAlignment.Center;
                ball.Width = 12;
                ball.Height = 12;
                ball.Fill = flagEllipse.Background;
                da.AutoReverse = false;
                statusBar1.Items.Add(ball);
                TextBlock tmp = new TextBlock();
                tmp.Text = lblMessage.Content.ToString();
                statusBar1.Items.Add(tmp);
            }
            else
            {
                String result = String.Format("Result = {0}", e.Result);
                // e.Result is unboxed as int, so a null or non-int result throws here. 0 counts as
                // success (green, m_i32SuccCnt, m_dwOkFailFlag 0); any other value counts as
                // failure (red, m_i32FailCnt, m_dwOkFailFlag 1).
                if ((0 == (int)e.Result))
                {
                    da.AutoReverse = false;
                    Color sirWarning = Color.FromRgb(0, 0xFF, 0);
                    Brush sbrsh = new SolidColorBrush(sirWarning);
                    flagEllipse.Background = sbrsh;
                    flagEllipse.BorderBrush = sbrsh;
                    m_i32SuccCnt++;
                    m_dwOkFailFlag = 0;
                }
                else
                {
                    flagEllipse.BorderBrush = Brushes.Red;
                    flagEllipse.Background = Brushes.Red;
                    m_i32FailCnt++;
                    m_dwOkFailFlag = 1;
                }
                // Uses the same slot order as the pause branch, with "Stop..." as the state text.
                statusBar1.Items.Clear();
                TextBlock textBlock = new TextBlock();
                textBlock.Text = "Device:";
                textBlock.HorizontalAlignment = HorizontalAlignment.Left;
                textBlock.Width = 50;
                statusBar1.Items.Add(textBlock);

                TextBlock progressText = new TextBlock();
                progressText.Text = "Stop...";
                progressText.HorizontalAlignment = HorizontalAlignment.Left;
                progressText.VerticalAlignment = VerticalAlignment.Stretch;

                progressText.Width = 70;
                statusBar1.Items.Add(progressText);
                TextBlock topElapsTime = new TextBlock();
                topElapsTime.Text = "Elaps Time:";
                topElapsTime.Width = 80;
                statusBar1.Items.Add(topElapsTime);
                TextBlock topWorkTime = new TextBlock();
                topWorkTime.Text = sTime1;
                topWorkTime.Width = 80;
                statusBar1.Items.Add(topWorkTime);
                Ellipse ball = new Ellipse();
                ball.HorizontalAlignment = HorizontalAlignment.Right;
                ball.VerticalAlignment = VerticalAlignment.Center;
                ball.Width = 12;
                ball.Height = 12;
                ball.Fill = flagEllipse.Background;
                da.AutoReverse = false;
                statusBar1.Items.Add(ball);
                TextBlock tmp = new TextBlock();
                if ((0 == (int)e.Result))
                {
                    tmp.Text = lblMessage.Content.ToString();
                }
                else
                {
                    tmp.Text = (" ");
                }
                tmp.Width = 80;
                tmp.Text = lblMessage.Content.ToString();
                statusBar1.Items.Add(tmp);
                if (null != myStoryboard)
                {
                    myStoryboard.Remove(flagEllipse);
                    myStoryboard = null;
                }
                // On normal completion both the flag storyboard and the status-LED storyboard are
                // detached. The cancelled branch detaches only the flag storyboard.
                myStaustStoryboard.Remove(StatusLed);
                myStaustStoryboard = null;


            }
        }

        /// <summary>
        /// Builds one register byte from the slave ID in textBox_SlvID and the low bit of
        /// byUvloDis: (slave &lt;&lt; 1) + (bit &amp; 1). For slave 0x2A and bit 1 that is 0x54 + 1
        /// = 0x55. The Byte cast drops bit 8, so slave IDs of 0x80 and above lose their top bit.
        /// </summary>
        private int WriteChipIDReg()
        {
            int ret = 0;
            DllDebuggerAPI.S_PreReg sStatWrite = new DllDebuggerAPI.S_PreReg();
            sStatWrite.adwRegAdd = new UInt32[DllDebuggerAPI.MAX_REG_NUM];
            sStatWrite.adwRegVal = new UInt32[DllDebuggerAPI.MAX_REG_NUM];
            sStatWrite.byRegisterNum = 1;
            string hexSlvID = textBox_SlvID.Text;
            // Convert.ToByte with base 16 accepts text such as 2A or 0x2A. It throws
            // FormatException or OverflowException on bad text, and this method does not catch
            // either.
            Byte slvID = System.Convert.ToByte(hexSlvID, 16);
            m_sMotorParamCfg.m_sUserStatusInfoCfg.bySlaveId = slvID;

            Byte temp = m_sMotorParamCfg.m_sUserStatusInfoCfg.bySlaveId;
            Byte temp2 = m_sMotorParamCfg.m_eSpecialRegCfg.byUvloDis;
            sStatWrite.adwRegVal[1] = (Byte)((temp << 1) + (temp2 & 0x01));
            // The value goes in slot 1 with address 136 and is also copied to m_byREfuseArr[38]
            // before command 1 sends it. The DLL result is returned unchanged.
            sStatWrite.adwRegAdd[1] = 136;
            m_byREfuseArr[38] = (byte)sStatWrite.adwRegVal[1];
            ret = DllDebuggerAPI.DLL_GPLB32CmdPassThrough(1, ref sStatWrite);

            if (ret != 0)
            {
                return ret;
            }
            return ret;
        }
        /// <summary>
        /// Selects operation type (4, 5), then writes two registers through command 4. Address 54
        /// gets the new I2C address parsed from textBox_SetI2CAddr, and address 55 gets 5. Returns
        /// 2 if the type is refused, otherwise the DLL code.
        /// </summary>
        private int SetCurrentDevID()
        {
            int ret = 0;
            DllDebuggerAPI.S_PreReg sStatWrite = new DllDebuggerAPI.S_PreReg();
            sStatWrite.adwRegAdd = new UInt32[DllDebuggerAPI.MAX_REG_NUM];
            sStatWrite.adwRegVal = new UInt32[DllDebuggerAPI.MAX_REG_NUM];
            sStatWrite.byRegisterNum = 2;
            sStatWrite.adwRegAdd[0] = 54;
            string hexSlvID = textBox_SetI2CAddr.Text;
            Byte setSlaveID = System.Convert.ToByte(hexSlvID, 16);
            sStatWrite.adwRegVal[0] = setSlaveID;
            sStatWrite.adwRegAdd[1] = 55;
            sStatWrite.adwRegVal[1] = 5;
            Byte byMotor = 4;
            Byte byWriteRead = 5;//write
            bool brt = DllDebuggerAPI.DLL_GPLB32SetOptType(byMotor, byWriteRead);
            if (!brt)
            {
                ret = 2;
                return ret;
            }

            ret = DllDebuggerAPI.DLL_FT8215CmdPassThrough(4, ref sStatWrite);
            if (0 != ret)
            {
                return ret;
            }

            return ret;
        }
        /// <summary>
        /// Queries the link by sending values 4 and 1 through command 3 and reading the answer back
        /// from the same structure: slot 0 is the slave ID and slot 1 the communication status.
        /// m_byCommunicationStatus is zeroed first, so after any failure it reads 0. Returns 2 when
        /// the operation type is refused, otherwise the DLL code.
        /// </summary>
        private int GetCommStatusCmd()
        {
            int ret = 0;
            m_byCommunicationStatus = 0;
            DllDebuggerAPI.S_PreReg sStatWrite = new DllDebuggerAPI.S_PreReg();
            sStatWrite.adwRegAdd = new UInt32[DllDebuggerAPI.MAX_REG_NUM];
            sStatWrite.adwRegVal = new UInt32[DllDebuggerAPI.MAX_REG_NUM];
            sStatWrite.byRegisterNum = 2;
            Byte byMotor = 4;
            Byte byWriteRead = 5;//write
            bool brt = DllDebuggerAPI.DLL_GPLB32SetOptType(byMotor, byWriteRead);
            if (!brt)
            {
                ret = 2;
                return ret;
            }

            sStatWrite.adwRegVal[0] = 4;
            sStatWrite.adwRegVal[1] = 1;
            ret = DllDebuggerAPI.DLL_FT8215CmdPassThrough(3, ref sStatWrite);
            if (0 != ret)
            {
                return ret;
            }
            else
            {
                m_bySlaveId = (Byte)sStatWrite.adwRegVal[0];
                m_byCommunicationStatus = (Byte)sStatWrite.adwRegVal[1];
            }
            return ret;
        }


        /// <summary>
        /// Runs GetCommStatusCmd. Only when that succeeds with status 0 does it copy the reported
        /// slave ID into the config and show it in textBox_SetI2CAddr as two hex digits, e.g. 0x2A.
        /// </summary>
        private int GetCommStatus()
        {
            int ret = 0;
            m_byCommunicationStatus = 0;

            ret = GetCommStatusCmd();
            if (0 != ret)
            {
                return ret;
            }
            if (0 == m_byCommunicationStatus)
            {
                Byte byTmp = m_bySlaveId;
                m_sMotorParamCfg.m_sUserStatusInfoCfg.bySlaveId = (Byte)(byTmp & 0xff);
                String strTmp2 = String.Format("0x{0:X2}", m_sMotorParamCfg.m_sUserStatusInfoCfg.bySlaveId);
                textBox_SetI2CAddr.Text = strTmp2;
            }
            return ret;
        }

        /// <summary>
        /// Selects operation type (byVal, 5) using the caller's byte, then sends values 4 and 0
        /// through command 4. Returns 2 if that type is refused, otherwise the DLL code.
        /// </summary>
        private int SetVoltage55V(Byte byVal)
        {
            int ret = 0;
            DllDebuggerAPI.S_PreReg sStatWrite = new DllDebuggerAPI.S_PreReg();
            sStatWrite.byRegisterNum = 2;
            sStatWrite.adwRegAdd = new UInt32[DllDebuggerAPI.MAX_REG_NUM];
            sStatWrite.adwRegVal = new UInt32[DllDebuggerAPI.MAX_REG_NUM];
            Byte byMotor = byVal;
            Byte byWriteRead = 5;//write
            bool brt = DllDebuggerAPI.DLL_GPLB32SetOptType(byMotor, byWriteRead);
            if (!brt)
            {
                ret = 2;
                return ret;
            }

            sStatWrite.adwRegVal[0] = 4;
            sStatWrite.adwRegVal[1] = 0;
            ret = DllDebuggerAPI.DLL_FT8215CmdPassThrough(4, ref sStatWrite);
            if (0 != ret)
            {
                return ret;
            }
            return ret;
        }

        /// <summary>
        /// Probes the target by sending values 4 and 0 through command 3. isConnented is false on
        /// entry and becomes true only when the call succeeds and slot 1 reports any status other
        /// than 1. Status 1 is logged to CSV and shown, but the method still returns 0, so callers
        /// must check m_byCommunicationStatus afterwards, as PollDeviceStatus does.
        /// </summary>
        private int ScanI2CAddrDevID()
        {
            int ret = 0;
            isConnented = false;
            DllDebuggerAPI.S_PreReg sStatWrite = new DllDebuggerAPI.S_PreReg();
            sStatWrite.byRegisterNum = 2;
            sStatWrite.adwRegAdd = new UInt32[DllDebuggerAPI.MAX_REG_NUM];
            sStatWrite.adwRegVal = new UInt32[DllDebuggerAPI.MAX_REG_NUM];
            Byte byMotor = 4;
            Byte byWriteRead = 5;//write
            bool brt = DllDebuggerAPI.DLL_GPLB32SetOptType(byMotor, byWriteRead);
            if (!brt)
            {
                ret = 2;
                return ret;
            }

            sStatWrite.adwRegVal[0] = 4;
            sStatWrite.adwRegVal[1] = 0;
            ret = DllDebuggerAPI.DLL_FT8215CmdPassThrough(3, ref sStatWrite);
            if (0 != ret)
            {
                return ret;
            }
            byte dIC = 0;
            m_byCommunicationStatus = (Byte)sStatWrite.adwRegVal[1];
            if (m_byCommunicationStatus == 1)
            {
                string str1 = "Communication fail, Are you sure to connect the target?";
                RecordOnOffError2CSV(str1);
                // MessageBox.Show blocks the calling thread; when PollDeviceStatus is the caller,
                // that is the worker thread.
                System.Windows.MessageBox.Show(str1, "Scan DID");
                return ret;
            }

            dIC = (Byte)sStatWrite.adwRegVal[0];

            isConnented = true;
            isConnented = true;
            return ret;
        }

        /// <summary>
        /// Calls CancelBackWorker before any device command, then sends an empty command 4 under
        /// operation type (5, 5). If that succeeds, the I2C address box is reset to 0xFF, buttons
        /// are switched off through InitAllBtnDisplay(false), and command 7 is sent with register 0
        /// set to 0 under type (1, 5). A refused operation type or a failed command 4 skips the
        /// rest.
        /// </summary>
        private void btn_WriteID_Click(object sender, RoutedEventArgs e)
        {
            int ret = 0;
            CancelBackWorker();

            DllDebuggerAPI.S_PreReg sStatWrite = new DllDebuggerAPI.S_PreReg();
            sStatWrite.byRegisterNum = 1;
            sStatWrite.adwRegAdd = new UInt32[DllDebuggerAPI.MAX_REG_NUM];
            sStatWrite.adwRegVal = new UInt32[DllDebuggerAPI.MAX_REG_NUM];
            Byte byMotor = 5;
            Byte byWriteRead = 5;
            bool brt = DllDebuggerAPI.DLL_GPLB32SetOptType(byMotor, byWriteRead);
            if (!brt)
            {
                ret = 2;
            }
            else
            {
                m_byCommunicationStatus = 0;
                ret = DllDebuggerAPI.DLL_FT8215CmdPassThrough(4, ref sStatWrite);
                if (0 != ret)
                {
                    // A failed command 4 is recorded as communication status 1, and no message is
                    // shown for it.
                    m_byCommunicationStatus = 1;
                }
                else
                {
                    Byte SetI2CAddr = 0;
                    if (m_byCommunicationStatus == 1)
                    {
                        string temp11 = "Communication fail, Are you sure to connect the target?";
                        System.Windows.MessageBox.Show(temp11);
                    }
                    else
                    {
                        SetI2CAddr = 0xff;
                        String strTmp2 = String.Format("0x{0:X2}", SetI2CAddr);
                        textBox_SetI2CAddr.Text = strTmp2;
                        InitAllBtnDisplay(false);
                        byMotor = 1;
                        brt = DllDebuggerAPI.DLL_GPLB32SetOptType(byMotor, byWriteRead);

                        sStatWrite.byRegisterNum = 1;
                        sStatWrite.adwRegAdd[0] = 0;
                        sStatWrite.adwRegVal[0] = 0;

                        ret = DllDebuggerAPI.DLL_FT8215CmdPassThrough(7, ref sStatWrite);
                    }
                }
            }
        }

        /// <summary>
        /// Pauses the reads in PollDeviceStatus by clearing _sTotalStepCnt, but only when it is
        /// exactly 1. It also sets m_wMotorFlag so RestoreReadThread knows to turn reads back on,
        /// waits 20 ms, and returns 0 in every case.
        /// </summary>
        private int SurspendReadThread()
        {
            if (DllDebuggerAPI._sTotalStepCnt == 1)
            {
                DllDebuggerAPI._sTotalStepCnt = 0;
                m_wMotorFlag = 1;
                System.Threading.Thread.Sleep(20);
            }
            return 0;
        }
        /// <summary>
        /// Sets _sTotalStepCnt back to 1 whenever m_wMotorFlag is nonzero. This method does not
        /// clear the flag. Returns 0.
        /// </summary>
        private int RestoreReadThread()
        {
            if (m_wMotorFlag != 0)
                DllDebuggerAPI._sTotalStepCnt = 1;
            return 0;
        }
    }

}
