/*
 * Runs a motor-controller debug session from the main window. InitParamBeforeDebug turns UI
 * settings into a 62-entry register table. ExecuteDebugOpt suspends the read thread, writes that
 * table to each listed device in two pass-through batches with retries, clears an override bit,
 * then starts polling and blink animations and resumes the read thread. The on/off test handlers
 * parse durations, duties and a count, set the on and off timer intervals and start a shared time
 * thread. The stop path zeroes speed control, cancels polling and resets button states. LostFocus
 * and KeyDown handlers range-check motor text boxes and put back a stored or resource value on bad
 * input.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace FT8101Debugger
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Returns 1 when CalculateParam fails, else 0. On success sPreReg holds 62 address/value
        /// pairs, and ExecuteDebugOpt later writes them in two batches of 57 and 5.
        /// </summary>
        private int InitParamBeforeDebug()
        {
            // bySpdCtrl and byMotorDir are saved before ConverUIToParam, because that call
            // rewrites them from the UI.
            byte bySpdCtrl = 0;
            byte byMotorDir = 0;

            bySpdCtrl    = m_sMotorParamCfg.m_sUserStatusInfoCfg.bySpdCtrl;
            byMotorDir   = m_sMotorParamCfg.m_sUserStatusInfoCfg.byMotorDir;

            ConverUIToParam();

            // By De Morgan this is true when byOnOffTestEn is 1 or the operation is stop. A speed
            // value the caller set beforehand survives the UI conversion, such as the start duty
            // for an on/off test or 0 for stop. Direction is restored only when the
            // direction-switch box is checked.
            if (!((m_sMotorParamCfg.m_sOnOffTestCfg.byOnOffTestEn != 1) && (m_eBtnOptType != E_BtnOptType.eBtn_OPT_STOP))) //on-off test debug or pressed stop button, restore original values
            {
                m_sMotorParamCfg.m_sUserStatusInfoCfg.bySpdCtrl = bySpdCtrl;
                if (checkBox_DirSwitch.IsChecked == true)
                    m_sMotorParamCfg.m_sUserStatusInfoCfg.byMotorDir = byMotorDir;
            }

            bool bCalRes = false;
            // Return code 1 is what ExecuteDebugOpt compares against eRES_OK to abort before any
            // UI or device work.
            bCalRes = CalculateParam();
            if (bCalRes != true)
                return 1;

            //efuse address range 0x85~0xbd
            int i = 0;
            // Indices 0–56 map to addresses 0x85 + i, so index 56 lands on 0xBD (57 entries).
            // Indices 57–61 map to 0x04, 0x06, 0x02, 0x03 and 0xF2. Each value comes from
            // m_byEfuseArr at the same index, so that array and both sPreReg arrays need at least
            // 62 elements.
            sPreReg.byRegisterNum = 62;
            byte byRegAddr = 0;
            for (i = 0; i < sPreReg.byRegisterNum; ++i)
            {
                if (i <= 56)
                {
                    sPreReg.adwRegAdd[i] = (uint)(0x85 + i);
                    sPreReg.adwRegVal[i] = m_byEfuseArr[i];
                }
                else
                {
                    if (i == 57)   byRegAddr = 0x04;
                    else if (i == 58)   byRegAddr = 0x06;
                    else if (i == 59)   byRegAddr = 0x02;
                    else if (i == 60)   byRegAddr = 0x03;
                    else byRegAddr = 0xf2;

                    sPreReg.adwRegAdd[i] = byRegAddr;
                    sPreReg.adwRegVal[i] = m_byEfuseArr[i];
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns eRES_OK on success. Otherwise it returns InitParamBeforeDebug's failure code,
        /// eRES_DEBUGGING when a device is not ready, eRES_CREATE_TASK_FAIL, a communication code,
        /// or FT8215_CMD_FAIL. Every exit after SurspendReadThread calls RestoreReadThread first.
        /// </summary>
        private int ExecuteDebugOpt()
        {
            int nRes = (int)E_RES_TYPE.eRES_OK;
            bool bRes = false;

            //Initialize parameter for current operation
            nRes = InitParamBeforeDebug();
            if (nRes != (int)E_RES_TYPE.eRES_OK)
                return nRes;

            //Initializeate UI element
            statusBar1.Items.Clear();
            // Seven status bar items are added in a fixed order. The progress bar must stay
            // seventh, because later steps fetch it with GetItemAt(6).
            TextBlock tbDevice = new TextBlock();//First added
            tbDevice.Text = "Device:";
            tbDevice.Width = 50;
            tbDevice.HorizontalAlignment = HorizontalAlignment.Left;            
            statusBar1.Items.Add(tbDevice);

            TextBlock tbOpt = new TextBlock();                //second added
            tbOpt.Text = "Debugging...";
            tbOpt.Width = 80;
            tbOpt.HorizontalAlignment = HorizontalAlignment.Left;
            tbOpt.VerticalAlignment = VerticalAlignment.Stretch;            
            statusBar1.Items.Add(tbOpt);

            TextBlock tbTimeSpend = new TextBlock();    //third added
            tbTimeSpend.Text = "Elaps Time:";
            tbTimeSpend.Width = 80;
            statusBar1.Items.Add(tbTimeSpend);

            TextBlock tbElapseTimeVal = new TextBlock();   //fourth added
            tbElapseTimeVal.Text = "00:00:00";
            tbElapseTimeVal.Width = 80;
            statusBar1.Items.Add(tbElapseTimeVal);

            Ellipse CommEllipse = new Ellipse();            //fifth added
            CommEllipse.HorizontalAlignment = HorizontalAlignment.Right;
            CommEllipse.VerticalAlignment = VerticalAlignment.Center;
            CommEllipse.Width = 12;
            CommEllipse.Height = 12;
            CommEllipse.Fill = System.Windows.Media.Brushes.YellowGreen;
            statusBar1.Items.Add(CommEllipse);

            TextBlock tbFaultStatus = new TextBlock();  //sixth added
            StringBuilder errFaultDescStr = new StringBuilder();
            errFaultDescStr.Capacity = 30;
            // Index 4 fills errFaultDescStr with a status text for the fault field before any
            // device work. The same builder is then passed to the fault-string calls below.
            GetMotorStatusByIndex(errFaultDescStr, 4); //normal
            tbFaultStatus.Text = errFaultDescStr.ToString();
            tbFaultStatus.Width = 80;
            statusBar1.Items.Add(tbFaultStatus);

            ProgressBar pb = new ProgressBar();             //seventh added
            pb.Width = 480;
            pb.Height = 20;
            var duration = new Duration(TimeSpan.FromSeconds(1));
            // Animates the bar from its current value to 20 over one second. Later steps animate
            // it to 70, 90 and 100.
            var doubleanimation = new DoubleAnimation(20, duration);
            pb.BeginAnimation(RangeBase.ValueProperty, doubleanimation);
            ToolTip tip = new ToolTip();
            tip.Content = "downloading: 20%";
            pb.ToolTip = tip;            
            statusBar1.Items.Add(pb);
            // Both fault bytes are zeroed and shown as 0 in their text boxes before the write, and
            // are zeroed again just before polling starts.
            m_byFaultStatus = 0;
            m_byFaultStatus2 = 0;
            textBox_FaultStatus.Text = m_byFaultStatus.ToString();
            GetFaultStringByIndex(errFaultDescStr, m_byFaultStatus);
            m_byFaultStatus2 = 0;
            textBox_FaultStatus2.Text = m_byFaultStatus2.ToString();
            GetFaultStringByIndex2(errFaultDescStr, m_byFaultStatus2);

            //Turn off Read-thread
            const byte WriteOpt = 1;
            // Register writes start only after the read thread is suspended, and every return below
            // resumes it.
            SurspendReadThread();

            //Start Write-Thread
            int i = 0;
            // This value is the argument later passed to RunWorkerAsync.
            i32OptVal = 0;
            // Devices are handled in list order. A device in WS_ENDEDTASK is reset to WS_READY.
            // Any other non-ready state aborts the whole call with eRES_DEBUGGING, even if earlier
            // devices were already written.
            for (i = 0; i < m_DevList.Count; ++i)
            {
                string strDevSN = m_DevList.ElementAt(i).m_strDevSN;
                if (m_DevList.ElementAt(i).DevWorkState == CDevListItemData.WORKER_STATE.WS_ENDEDTASK)
                    m_DevList.ElementAt(i).DevWorkState = CDevListItemData.WORKER_STATE.WS_READY;

                if (m_DevList.ElementAt(i).DevWorkState != CDevListItemData.WORKER_STATE.WS_READY)
                {
                    RestoreReadThread();
                    return (int)E_RES_TYPE.eRES_DEBUGGING;
                }

                m_dwOkFailFlag = 0;
                // The ok/fail flag and the begin time are reset for each device.
                dtBeginTime = DateTime.Now;

                nRes = SetCurrentDevID();
                byte slaveAddr = 0x04;
                byte command = 0x13;
                // Slave 0x04 with command 0x13 is selected before reading back the first
                // registers. A false result breaks the loop, so the call returns
                // eRES_CREATE_TASK_FAIL after the read thread is resumed.
                bRes = DllDebuggerAPI.DLL_GPLB32SetOptType(slaveAddr, command);
                if (bRes == false)
                {
                    nRes = (int)E_RES_TYPE.eRES_CREATE_TASK_FAIL;
                    break;
                }

                //get MOTOR_RUN_MODE, and then modify motor run mode
                sPreCcfgReg.byRegisterNum = 3;
                // Copies the first three addresses of sPreReg (0x85, 0x86, 0x87) with zeroed
                // values. Operation 0 then fills adwRegVal with the values read from the device.
                for (int registerIndex = 0; registerIndex < sPreCcfgReg.byRegisterNum; ++registerIndex)
                {
                    sPreCcfgReg.adwRegAdd[registerIndex] = sPreReg.adwRegAdd[registerIndex];
                    sPreCcfgReg.adwRegVal[registerIndex] = 0;
                }

                nRes = DllDebuggerAPI.DLL_FT8215CmdPassThrough(0, ref sPreCcfgReg);
                if (nRes != 0)
                {
                    nRes = (int)E_RES_TYPE.eRES_CREATE_TASK_FAIL;
                    break;
                }
                byte readRegRestore = (byte)sPreCcfgReg.adwRegVal[0];
                readRegRestore = (byte)(readRegRestore & 0x3f);                
                // Keeps the top two computed bits and takes the low six from the device. Worked
                // example: computed 0xA5 and device 0x3C give (0xA5 & 0xC0) | (0x3C & 0x3F) = 0x80
                // | 0x3C = 0xBC.
                sPreReg.adwRegVal[0] = (byte)(sPreReg.adwRegVal[0] & 0xc0 | readRegRestore );

                readRegRestore = (byte)sPreCcfgReg.adwRegVal[1];
                readRegRestore = (byte)(readRegRestore & 0xb7);
                // The computed byte is kept whole and device bits are ORed in, except bits 3 and
                // 6, which 0xB7 drops. Device bits can only add set bits here.
                sPreReg.adwRegVal[1] = (byte)(sPreReg.adwRegVal[1] & 0xff | readRegRestore);

                readRegRestore = (byte)sPreCcfgReg.adwRegVal[2];
                readRegRestore = (byte)(readRegRestore & 0xff);
                // Both masks are 0xFF, so the result is the plain OR of the computed and read
                // bytes.
                sPreReg.adwRegVal[2] = (byte)(sPreReg.adwRegVal[2] & 0xff | readRegRestore);

                //Send cmds to relative device
                int downloadCount = 0;
                // The first batch writes only the 57 entries at 0x85–0xBD. The five trailing
                // registers go in the second batch below.
                sPreReg.byRegisterNum = 57;
                // Up to three attempts. A transport or comm-status error shows a message. In new
                // on/off test mode that error retries; otherwise it returns at once. An
                // SCL-low/SDA-high timeout retries, and on the second attempt an I2C address scan
                // runs first. Any other result leaves the loop through the break.
                for (downloadCount = 0; downloadCount < 3; ++downloadCount)
                {
                    nRes = DllDebuggerAPI.DLL_FT8215CmdPassThrough(WriteOpt, ref sPreReg);
                    nRes |= GetCommStatus();
                    if (nRes != (int)E_RES_TYPE.eRES_OK)
                    {
                        string strMsg = "usb communication fail";
                        if (m_isExitMsgBoxAuto == true)
                            MessageBoxTimeoutA(IntPtr.Zero, strMsg, "EDO", MB_OK, 0, AUTO_EXIT_MSG_BOX_TIME);
                        else
                            MessageBox.Show(strMsg, "EDO");

                        if (checkBox_EnNewOnOffTest.IsChecked == true)
                            continue;

                        RestoreReadThread();
                        return nRes;
                    }

                    if (m_byCommunicationStatus == (byte)E_COMM_ST.IIC_SCL_L_SDA_H_TIME_OUT)
                    {
                        if (downloadCount == 1)
                        {
                            nRes = ScanI2CAddrDevID();
                            if (nRes != (int)E_RES_TYPE.eRES_OK)
                            {
                                string strMsg = "usb communication fail";
                                if (m_isExitMsgBoxAuto == true)
                                    MessageBoxTimeoutA(IntPtr.Zero, strMsg, "EDO Scan", MB_OK, 0, AUTO_EXIT_MSG_BOX_TIME);
                                else
                                    MessageBox.Show(strMsg, "EDO Scan", MessageBoxButton.OK);

                                RestoreReadThread();
                                return nRes;
                            }

                            if (m_byCommunicationStatus == (byte)E_COMM_ST.IIC_SCL_L_SDA_H_TIME_OUT) //can't communicate with processor, display err msg
                            {
                                // The scan has shown its message; this returns a failure and
                                // skips the rest of the write and the worker start.
                                RestoreReadThread();
                                return (int)E_CMD_OP_STATE.FT8215_CMD_FAIL;
                            }
                        }

                        continue;
                    }

                    break;
                }

                // downloadCount reaches 3 only when all three attempts ended in continue. In
                // on/off test mode that sets m_bCanceled, while the remaining steps still run.
                if ((checkBox_EnNewOnOffTest.IsChecked == true) && (downloadCount == 3))
                {
                    m_bCanceled = true;
                }

                pb = (ProgressBar)statusBar1.Items.GetItemAt(6);
                duration = new Duration(TimeSpan.FromSeconds(1));
                doubleanimation = new DoubleAnimation(70, duration);
                pb.BeginAnimation(RangeBase.ValueProperty, doubleanimation);
                tip = new ToolTip();
                tip.Content = "downloading:70%";
                pb.ToolTip = tip;
                statusBar1.Items.Refresh();
                
                // The second batch takes indices 57–61 (addresses 0x04, 0x06, 0x02, 0x03, 0xF2)
                // with their computed values. sPreReg.byRegisterNum goes back to 57 + 5 = 62.
                sPreCcfgReg.byRegisterNum = 5;
                sPreReg.byRegisterNum = 57;
                sPreReg.byRegisterNum += sPreCcfgReg.byRegisterNum;
                for (int registerIndex = 0; registerIndex < sPreCcfgReg.byRegisterNum; ++registerIndex)
                {
                    sPreCcfgReg.adwRegAdd[registerIndex] = sPreReg.adwRegAdd[57 + registerIndex];
                    sPreCcfgReg.adwRegVal[registerIndex] = sPreReg.adwRegVal[57 + registerIndex];
                }

                slaveAddr = 0x01;
                command = 0x02;
                // Slave 0x01 with command 0x02 is selected before the second batch and the
                // override access. A false result ends the loop with eRES_CREATE_TASK_FAIL.
                bRes = DllDebuggerAPI.DLL_GPLB32SetOptType(slaveAddr, command);
                if (bRes == false)
                {
                    nRes = (int)E_RES_TYPE.eRES_CREATE_TASK_FAIL;
                    break;
                }

                // When bw is already busy, the step count is zeroed and the thread waits 10 ms
                // before the same write. A write failure breaks out, and nRes is returned after
                // the read thread is resumed.
                if (!bw.IsBusy)
                {
                    nRes = DllDebuggerAPI.DLL_FT8215CmdPassThrough(WriteOpt, ref sPreCcfgReg);
                }
                else
                {
                    DllDebuggerAPI._sTotalStepCnt = 0;
                    System.Threading.Thread.Sleep(10);

                    nRes = DllDebuggerAPI.DLL_FT8215CmdPassThrough(WriteOpt, ref sPreCcfgReg);
                }
                if (nRes != (int)E_RES_TYPE.eRES_OK)
                    break;

                pb = (ProgressBar)statusBar1.Items.GetItemAt(6);
                duration = new Duration(TimeSpan.FromSeconds(1));
                doubleanimation = new DoubleAnimation(90, duration);
                pb.BeginAnimation(RangeBase.ValueProperty, doubleanimation);
                tip = new ToolTip();
                tip.Content = "downloading:90%";
                pb.ToolTip = tip;
                statusBar1.Items.Refresh();

                // Clear Override Register
                byte byOverrideEnVal = 1;
                byte bySpdCtrlMd = m_sMotorParamCfg.m_sOhterCfg.bySpdCtrlMd ;
                // In any speed-control mode other than 2, register 0x04 is read, bit 0 is cleared
                // and the byte is written back. Example: a read of 0x05 writes 0x04. In mode 2 the
                // register is left untouched.
                if (bySpdCtrlMd != 2) 
                {
                    sPreCcfgReg.byRegisterNum = 1;
                    sPreCcfgReg.adwRegAdd[0] = 0x04; // override
                    sPreCcfgReg.adwRegVal[0] = 0;

                    byOverrideEnVal = 0;
                    slaveAddr = 0x01;
                    command = 0x02;
                    bRes = DllDebuggerAPI.DLL_GPLB32SetOptType(slaveAddr, command);

                    nRes = DllDebuggerAPI.DLL_FT8215CmdPassThrough(0, ref sPreCcfgReg);
                    byOverrideEnVal = (byte)sPreCcfgReg.adwRegVal[0];
                    sPreCcfgReg.adwRegVal[0] = (uint)(byOverrideEnVal & 0xfe);

                    // A failed read is not written back; it takes the failure path below.
                    if (nRes == (int)E_RES_TYPE.eRES_OK)
                        nRes = DllDebuggerAPI.DLL_FT8215CmdPassThrough(WriteOpt, ref sPreCcfgReg);
                    if (nRes != (int)E_RES_TYPE.eRES_OK)
                    {
                        MessageBox.Show("clear override fail..");
                        RestoreReadThread();
                        return (int)E_CMD_OP_STATE.FT8215_CMD_FAIL;
                    }
                }

                pb = (ProgressBar)statusBar1.Items.GetItemAt(6);
                duration = new Duration(TimeSpan.FromSeconds(1));
                doubleanimation = new DoubleAnimation(100, duration);
                pb.BeginAnimation(RangeBase.ValueProperty, doubleanimation);
                tip = new ToolTip();
                tip.Content = "100%, write register completely";
                pb.ToolTip = tip;
                statusBar1.Items.Refresh();

                // Fault bytes are zeroed and the step count set to 1 before polling starts. The
                // timer and worker start only when bw is not already busy, so a running poll is
                // reused.
                m_byFaultStatus = 0;
                m_byFaultStatus2 = 0;
                DllDebuggerAPI._sTotalStepCnt = 1;
                if (!bw.IsBusy)
                {
                    timer.Start();
                    bw.RunWorkerAsync(i32OptVal);
                }

                // RGB (115, 190, 29) paints the flag ellipse green while the session runs.
                Color circleColor = Color.FromRgb(115, 190, 29);
                SolidColorBrush colorBrush = new SolidColorBrush(circleColor);
                flagEllipse.Background = colorBrush;
                flagEllipse.BorderBrush = colorBrush;
                lblMessage.Content = "Running...";
                // A nonzero idle time sets the start-delay flag to 1. A zero idle time leaves the
                // flag at its earlier value.
                if (m_sMotorParamCfg.m_sOtherParamS5Cfg.byIdleTime != 0) 
                  m_byStartTimeDelay = 1;

                //test storyboard
                da = new System.Windows.Media.Animation.DoubleAnimation(1, 0, new Duration(TimeSpan.FromSeconds(0.5)));
                da.Name = "ani";
                da.AutoReverse = true;
                da.RepeatBehavior = System.Windows.Media.Animation.RepeatBehavior.Forever;
                myStoryboard = new System.Windows.Media.Animation.Storyboard();
                myStoryboard.Children.Add(da);
                System.Windows.Media.Animation.Storyboard.SetTargetName(da, flagEllipse.Name);
                System.Windows.Media.Animation.Storyboard.SetTargetProperty(da, new System.Windows.PropertyPath(UIElement.OpacityProperty));
                myStoryboard.Begin(flagEllipse, System.Windows.Media.Animation.HandoffBehavior.SnapshotAndReplace, true);

                // A second blink with the same timing is kept in daStatusLed and
                // myStaustStoryboard, with StatusLed as its target name.
                daStatusLed = new System.Windows.Media.Animation.DoubleAnimation(1, 0, new Duration(TimeSpan.FromSeconds(0.5)));
                daStatusLed.Name = "ani";
                daStatusLed.AutoReverse = true;
                daStatusLed.RepeatBehavior = System.Windows.Media.Animation.RepeatBehavior.Forever;
                myStaustStoryboard = new System.Windows.Media.Animation.Storyboard();
                myStaustStoryboard.Children.Add(daStatusLed);
                System.Windows.Media.Animation.Storyboard.SetTargetName(daStatusLed, StatusLed.Name);
                System.Windows.Media.Animation.Storyboard.SetTargetProperty(daStatusLed, new System.Windows.PropertyPath(UIElement.OpacityProperty));
                myStaustStoryboard.Begin(CommEllipse, System.Windows.Media.Animation.HandoffBehavior.SnapshotAndReplace, true);
            }

            // Reached after every device has been handled or after a break. nRes holds the last
            // step's result.
            RestoreReadThread();
            return nRes;
        }
        

        /// <summary>
        /// Appends one row per call. The columns are a MM/dd HH:mm:ss timestamp, the executed
        /// on/off count, the given text and m_byFaultStatus. The helper is built once with the log
        /// path and title; later calls reuse it.
        /// </summary>
        public void RecordOnOffError2CSV(string errorInfo)
        {
            string filePath = AppDomain.CurrentDomain.BaseDirectory + "log\\OnOffErrorInfo.csv";

            String[] title = { "Time", "ExeCnt", "Desc","Fault Code" };
            // A one-row DataTable carries the four column values to ExportDataTable2CSV. The
            // column names must match the title array passed to the helper.
            System.Data.DataTable dt = new System.Data.DataTable();
            System.Data.DataRow newRow = dt.NewRow();
            foreach (String columnName in title)
            {
                dt.Columns.Add(columnName);
            }

            newRow["Time"] = DateTime.Now.ToString("MM/dd HH:mm:ss");
            newRow["ExeCnt"] = m_sMotorParamCfg.m_sOnOffTestCfg.wExecutedCnt;
            newRow["Desc"] = errorInfo;
            newRow["Fault Code"] = m_byFaultStatus;
            dt.Rows.Add(newRow);

            if (null == g_csvHelper)
            {
                g_csvHelper = new CSVHelper(filePath, title); //初始时新建一个CSV文件，每次启动工具调用一次(只会记录Debug过程中出现的报错)
            }
            g_csvHelper.ExportDataTable2CSV(dt);
        }

        /// <summary>
        /// Zeroes the step count, asks bw to cancel, stops the timer, and removes the blink
        /// animation from flagEllipse. It then blocks the calling thread for 200 ms.
        /// </summary>
        private void CancelBackWorker()
        {
            DllDebuggerAPI._sTotalStepCnt = 0;
            // CancelAsync only raises a cancellation request. The polling in PollDeviceStatus has
            // to check it to stop.
            bw.CancelAsync();
            timer.Stop();

            if (myStoryboard != null)
            {
                myStoryboard.Remove(flagEllipse);
                myStoryboard = null;
            }
            System.Threading.Thread.Sleep(200);
        }
        private void bw_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {

        }

        /// <summary>
        /// Runs PollDeviceStatus on the worker thread and stores its return value in e.Result for
        /// the completion handler.
        /// </summary>
        private void bw_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker worker = sender as BackgroundWorker;
            e.Result = PollDeviceStatus(worker, e);
        }

        /// <summary>
        /// This button acts as the stop control. The operation type is set to stop first, so
        /// InitParamBeforeDebug keeps the zero speed that ExecuteStopOperation assigns.
        /// </summary>
        private void btnStartBw_Click(object sender, RoutedEventArgs e)
        {
            m_eBtnOptType = E_BtnOptType.eBtn_OPT_STOP;
            ExecuteStopOperation();
        }
        /// <summary>
        /// Sets speed control to 0, runs the debug operation, then cancels polling. Button states
        /// are set by whether the on/off test is enabled. Always returns true and leaves
        /// m_bCanceled set and both start/stop flags cleared.
        /// </summary>
        private bool ExecuteStopOperation()
        {
            byte val = 0;
            m_sMotorParamCfg.m_sUserStatusInfoCfg.bySpdCtrl = val;
            int nRes = ExecuteDebugOperation();

            DllDebuggerAPI._sTotalStepCnt = 0;
            CancelBackWorker();
            timer.Stop();

            bool bIsBtnEnable = true;
            byte byOnOffTestEn = m_sMotorParamCfg.m_sOnOffTestCfg.byOnOffTestEn;
            // In on/off mode the settings controls come back and Debug stays disabled. Otherwise
            // the on/off button is disabled and Debug and Stop are enabled.
            if (byOnOffTestEn == 1) //stop onoff test debug
            {
                HandleOnoffDisplay(bIsBtnEnable);
                btnDebug.IsEnabled = !bIsBtnEnable;
            }
            else
            {
                btn_OnOffTest.IsEnabled = !bIsBtnEnable;
                btnDebug.IsEnabled = bIsBtnEnable;
                btnStartBw.IsEnabled = bIsBtnEnable;
            }
            m_bCanceled = true;
            m_bStartFlag = false;
            m_bStopFlag = false;

            return true;
        }

        /// <summary>
        /// Enables or disables the on/off inputs and buttons, then mirrors the check state into
        /// byOnOffTestEn as 1 or 0.
        /// </summary>
        private void checkBox_EnOnOffTest_Click(object sender, RoutedEventArgs e)
        {
          bool bChecked = checkBox_EnNewOnOffTest.IsChecked == true;
          InitOnOffConfig(bChecked);

          if (bChecked) m_sMotorParamCfg.m_sOnOffTestCfg.byOnOffTestEn = 1;
          else m_sMotorParamCfg.m_sOnOffTestCfg.byOnOffTestEn = 0;
        }

        /// <summary>
        /// The five on/off text boxes follow bChecked. The on/off button is enabled only when a
        /// device was found and bChecked is true. In that case Debug and Stop are disabled;
        /// otherwise both follow m_bFindDev. Always returns true.
        /// </summary>
        private bool InitOnOffConfig(bool bChecked)
        {
            textBox_StartDuty.IsEnabled = bChecked;
            textBox_StopDuty.IsEnabled = bChecked;
            textBox_StartDurationTime.IsEnabled = bChecked;
            textBox_StopDurationTime.IsEnabled = bChecked;
            textBox_TotalOnOffCnt.IsEnabled = bChecked;

            bool bFindDevFlag = m_bFindDev;
            if (bFindDevFlag && bChecked) //disable debug button and enable onoff test button
            {
                btn_OnOffTest.IsEnabled = true;
                btnDebug.IsEnabled = false;
                btnStartBw.IsEnabled = false;
            }
            else
            {
                btn_OnOffTest.IsEnabled = false;
                btnDebug.IsEnabled = m_bFindDev;
                btnStartBw.IsEnabled = m_bFindDev;
            }

            return true;
        }

        //bCtrlShow is false means debugging is started
        private bool HandleOnoffDisplay(bool bCtrlShow)
        {
            // With bCtrlShow false at test start, the inputs and checkbox lock, Stop is enabled
            // and Debug is disabled. Passing true reverses this. The button pair is touched only
            // while byOnOffTestEn is 1.
            byte byOnOffEn;

            if (checkBox_EnNewOnOffTest.IsChecked == true) //NEW_ON_OFF_EN
            {
               InitOnOffConfig(bCtrlShow);
            }
            checkBox_EnNewOnOffTest.IsEnabled = bCtrlShow;
            byOnOffEn = m_sMotorParamCfg.m_sOnOffTestCfg.byOnOffTestEn;
            if (byOnOffEn == 1) //NEW_ON_OFF
            {                
                btnStartBw.IsEnabled = !bCtrlShow;
                btnDebug.IsEnabled = bCtrlShow;
            }            
            return true;
        }

        private void btn_OnOffTest_Click(object sender, RoutedEventArgs e)
        {
            // The on/off test starts only while the new on/off checkbox is checked.
            if (checkBox_EnNewOnOffTest.IsChecked == true) btn_OnOffTest_Display_Click(sender, e);
        }

        private void btn_OnOffTest_Display_Click(object sender, RoutedEventArgs e)
        {
            byte spdCtrlVal = 0;
            spdCtrlVal = m_sMotorParamCfg.m_sUserStatusInfoCfg.bySpdCtrl;

            DateTime temp_now = DateTime.Now;
            string curTime = temp_now.ToString("yyyy_MM_dd_HH_mm_ss");
            // The log path uses the current working directory, not the application base directory
            // that RecordOnOffError2CSV uses.
            m_strFilePath = Environment.CurrentDirectory + "\\log\\Sensorless_" + curTime + ".xls";

            bool bIsBtnEnabled = false;
            // Controls are locked before parsing. The catch block below unlocks them again if any
            // entry fails.
            HandleOnoffDisplay(bIsBtnEnabled);
            byte byStartDutyVal = 0;
            m_eBtnOptType = E_BtnOptType.eBtn_OPT_ON_OFF_TEST;

            string strStartDutyVal = textBox_StartDuty.Text;
            UInt16 wStartDutyVal = 0;
            try
            {
                // Convert.ToByte with base 10 throws on non-decimal text or on values outside
                // 0–255. Fields parsed before a failing one keep their new values. Example: "300"
                // as stop duration fails after start duty, stop duty and start duration are
                // already stored.
                byStartDutyVal = Convert.ToByte(strStartDutyVal, 10);
                m_sMotorParamCfg.m_sOnOffTestCfg.byStartDuty = byStartDutyVal;

                strStartDutyVal = textBox_StopDuty.Text;
                byStartDutyVal = Convert.ToByte(strStartDutyVal, 10);
                m_sMotorParamCfg.m_sOnOffTestCfg.byStopDuty = byStartDutyVal;

                strStartDutyVal = textBox_StartDurationTime.Text;
                byStartDutyVal = Convert.ToByte(strStartDutyVal, 10);
                m_sMotorParamCfg.m_sOnOffTestCfg.byStartDuration = byStartDutyVal;

                strStartDutyVal = textBox_StopDurationTime.Text;
                byStartDutyVal = Convert.ToByte(strStartDutyVal, 10);
                m_sMotorParamCfg.m_sOnOffTestCfg.byStopDuration = byStartDutyVal;

                strStartDutyVal = textBox_TotalOnOffCnt.Text;
                // The total count goes through ToUInt16, so it accepts 0–65535.
                wStartDutyVal = Convert.ToUInt16(strStartDutyVal, 10);
                m_sMotorParamCfg.m_sOnOffTestCfg.wTotalSetCnt = wStartDutyVal;
            }
            catch (Exception)
            {
                // A bad entry starts no test, and the controls come back.
                MessageBox.Show("invalid value, please input decimal integer between 0 and 255 (total count: 0 to 65535).");
                HandleOnoffDisplay(true);
                return;
            }

            // Executed and failed counts are reset and shown as 0 before the run.
            m_sMotorParamCfg.m_sOnOffTestCfg.wExecutedCnt = 0;
            m_sMotorParamCfg.m_sOnOffTestCfg.wFailCnt = 0;
            wStartDutyVal = m_sMotorParamCfg.m_sOnOffTestCfg.wExecutedCnt;
            textBox_DoneCnt.Text = wStartDutyVal.ToString();
            wStartDutyVal = m_sMotorParamCfg.m_sOnOffTestCfg.wFailCnt;
            textBox_FailCnt.Text = wStartDutyVal.ToString();
            byte byStartDuration = m_sMotorParamCfg.m_sOnOffTestCfg.byStartDuration;
            byte byStopDuration = m_sMotorParamCfg.m_sOnOffTestCfg.byStopDuration;
            // Both intervals are whole seconds from byte fields, so each lies between 0 and 255 s.
            OnTimer.Interval = TimeSpan.FromSeconds(byStartDuration);
            OffTimer.Interval = TimeSpan.FromSeconds(byStopDuration);

            int iRes = 0;
            // The start duty is placed in bySpdCtrl before the debug operation. With byOnOffTestEn
            // at 1, InitParamBeforeDebug puts this value back after the UI conversion.
            m_sMotorParamCfg.m_sUserStatusInfoCfg.bySpdCtrl = m_sMotorParamCfg.m_sOnOffTestCfg.byStartDuty;
            iRes = ExecuteDebugOperation();

            if (checkBox_SimulateComm.IsChecked == true)
            {
                LogWriteDataToTxt();
            }

            OutputDebugString("begin onoff test..\r\n");
            m_bFinishedTest = false;
            m_bCanceled = false;
            m_bStartFlag = true;
            m_bStopFlag = false;

            // A Thread object can be started only once. Later runs leave the running thread alone
            // and change only the flags set above.
            if (timeThread.ThreadState == System.Threading.ThreadState.Unstarted)
                timeThread.Start();
        }

        /// <summary>
        /// Returns 0 when the text parses as a byte in 1–20, else 1 after showing a message.
        /// Examples: "25" fails the range check, and "abc" or "300" throws. On failure the box gets
        /// the stored value when defaults were loaded, or otherwise the TextBox_JiDuiShu resource
        /// string.
        /// </summary>
        private int CheckJiDuiShuValidation()
        {
            int retStatus = 0;
            string strJiDuiShu = textBox_JiDuiShu.Text;

            const byte BYTE_JIDUI_MAX = 20;
            byte byJiDuiShu;
            try
            {
                byJiDuiShu = byte.Parse(strJiDuiShu);
                if(byJiDuiShu < 1 || byJiDuiShu > BYTE_JIDUI_MAX)
                {
                    MessageBox.Show("invalid value, please input decimal integer between 1 and 20.");
                    retStatus = 1;
                }
            }
            catch (System.Exception)
            {
                MessageBox.Show("invalid value, please input decimal integer between 1 and 20.");
                retStatus = 1;
            }

            if (retStatus != (int)E_RES_TYPE.eRES_OK)
            {
                if (m_byIsLoadDefault == (byte)E_YES_NO.eYES)
                    textBox_JiDuiShu.Text = m_sMotorParamCfg.m_sMotorParamHwCfg.byJiDuiShu.ToString();
                else
                    textBox_JiDuiShu.Text = (string)this.FindResource("TextBox_JiDuiShu");
            }
            return retStatus;
        }

        private void textBox_JiDuiShu_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Only Enter triggers validation. The value is stored only after it passes.
            if (e.Key == Key.Return)
            {
                int retStatus = (int)E_RES_TYPE.eRES_OK;
                retStatus = CheckJiDuiShuValidation();
                if (retStatus != (int)E_RES_TYPE.eRES_OK)
                    return;

                bool bRetFlag = false;
                // Stores the value, then refreshes the lock-minimum-speed display only while that
                // box is disabled, then refreshes the reverse-brake speed text.
                HandleJiDuiShuShow();
                bRetFlag = textBox_LockMinSpeed.IsEnabled;
                if (bRetFlag != true)
                    ShowLockMinSpeedValue();

                DisplayReverseBrakeSpeedText();
            }
        }

        private void textBox_JiDuiShu_LostFocus(object sender, RoutedEventArgs e)
        {
            uint retStatus = 0;
            // Runs the same validation and refresh sequence as the Enter key, but on focus loss.
            retStatus = (uint)CheckJiDuiShuValidation();
            if (retStatus != (uint)E_RES_TYPE.eRES_OK)
                return;

            bool bRetFlag = false;
            HandleJiDuiShuShow();
            bRetFlag = textBox_LockMinSpeed.IsEnabled;
            if (bRetFlag != true)
                ShowLockMinSpeedValue();
            DisplayReverseBrakeSpeedText();            
        }

        private int HandleJiDuiShuShow()
        {
            // Byte.Parse can throw on bad text. Both callers run CheckJiDuiShuValidation first, so
            // the text here is already a valid 1–20 value.
            byte byJiDuiShu = Byte.Parse(textBox_JiDuiShu.Text);
            m_sMotorParamCfg.m_sMotorParamHwCfg.byJiDuiShu = byJiDuiShu;

            return (int)E_RES_TYPE.eRES_OK;
        }

        private void textBox_DianZu_LostFocus(object sender, RoutedEventArgs e)
        {
            int retStatus = (int)E_RES_TYPE.eRES_OK;
            string strDianZu = textBox_DianZu.Text;
            try
            {
                // Values below 0 or above 200 are rejected. float.Parse follows the current
                // culture's decimal separator.
                float fDianZu = float.Parse(strDianZu);
                // Both bounds are inclusive, so 0 and 200 are accepted. A valid value stays in the
                // box; this handler does not write it into m_sMotorParamCfg.
                if(fDianZu < 0.0 || fDianZu > 200.0)
                {
                    MessageBox.Show("invalid value, please input float between 0.0 and 200.00");
                    retStatus = 1;
                }                
            }
            catch (System.Exception)
            {
                MessageBox.Show("invalid value, please input float between 0.0 and 200.00.");
                retStatus = 1;
            }

            // On rejection the box gets fDianZu when defaults were loaded, or otherwise the
            // TextBox_DianZu resource string.
            if (retStatus != (int)E_RES_TYPE.eRES_OK)
            {
                if (m_byIsLoadDefault == (byte)E_YES_NO.eYES)
                    textBox_DianZu.Text = m_sMotorParamCfg.m_sMotorParamHwCfg.fDianZu.ToString();
                else
                    textBox_DianZu.Text = (string)this.FindResource("TextBox_DianZu");
            }
        }

        private void textBox_DianGan_LostFocus(object sender, RoutedEventArgs e)
        {
            string strDianGan = textBox_DianGan.Text;
            int retStatus = (int)E_RES_TYPE.eRES_OK;

            try
            {
                // float.Parse follows the current culture. Accepted values run from 0 to 1
                // inclusive, and a valid value is only left in the box.
                float fDianGan = float.Parse(strDianGan);
                if (fDianGan < 0.00000 || fDianGan > 1.00000)
                {
                    MessageBox.Show("invalid value, please input float data between 0.00000 and 1.00000.");
                    retStatus = 1;
                }
            }
            catch (System.Exception)
            {
                MessageBox.Show("invalid value, please input float data between 0.00000 and 1.00000.");
                retStatus = 1;
            }

            // On rejection the box gets fDianGan when defaults were loaded, or otherwise the
            // TextBox_DianGan resource.
            if (retStatus != (int)E_RES_TYPE.eRES_OK)
            {
                if (m_byIsLoadDefault == (byte)E_YES_NO.eYES)
                    textBox_DianGan.Text = m_sMotorParamCfg.m_sMotorParamHwCfg.fDianGan.ToString();
                else
                    textBox_DianGan.Text = (string)this.FindResource("TextBox_DianGan");
            }
        }

        private void textBox_FanDianDongShi_LostFocus(object sender, RoutedEventArgs e)
        {
            string strFanDianDongShi = textBox_FanDianDongShi.Text;
            int retStatus = (int)E_RES_TYPE.eRES_OK;

            try
            {
                // Accepted values run from 0 to 100 inclusive. Out-of-range numbers and unparsable
                // text both take the restore path below.
                float fFanDianDongShi = float.Parse(strFanDianDongShi);
                if (fFanDianDongShi < 0.0 || fFanDianDongShi > 100.000)
                {
                    MessageBox.Show("invalid value, please input float data between 0.0000 and 100.0000.");
                    retStatus = 1;
                }
            }
            catch (System.Exception)
            {
                MessageBox.Show("invalid value, please input float data between 0.0000 and 100.0000.");
                retStatus = 1;
            }

            // On rejection the box gets fFanDianDongShi when defaults were loaded, or otherwise
            // the TextBox_FanDianDongShi resource.
            if (retStatus != (int)E_RES_TYPE.eRES_OK)
            {
                if (m_byIsLoadDefault == (byte)E_YES_NO.eYES)
                    textBox_FanDianDongShi.Text = m_sMotorParamCfg.m_sMotorParamHwCfg.fFanDianDongShi.ToString();
                else
                    textBox_FanDianDongShi.Text = (string)this.FindResource("TextBox_FanDianDongShi");
            }
        }
    }
}
