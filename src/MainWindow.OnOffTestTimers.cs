/*
 * Runs a motor on/off cycle test in one of two ways and exports a summary to Excel. In the first,
 * DispatcherThread loops on a worker thread and waits on m_bStartFlag and m_bStopFlag, which
 * timer_OnTick and timer_OffTick flip when OnTimer and OffTimer fire. In the second,
 * OnOffTimer_Tick switches bySpdCtrl between start and stop duty, and readTimer_Tick samples speed
 * during each on phase to log a PASS or FAIL record. Both paths share m_sMotorParamCfg, whose
 * counts, duties and durations they read and update, and each sends the chosen speed with
 * ExecuteDebugOperation.
 */
using System;
using System.Windows;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Windows.Threading;
using NPOI.XSSF.UserModel;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;
using System.Data;

namespace FT8101Debugger
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Loops forever and polls shared flags, so it must run off the UI thread. Each cycle
        /// starts OnTimer, spins until timer_OnTick clears m_bStartFlag, then starts OffTimer and
        /// spins until timer_OffTick clears m_bStopFlag.
        /// </summary>
        public void DispatcherThread()
        {
            while (true)
            {
                byte bInitFlag = 0;
                byte bStopFlag = 0;
                // The total is read once per outer pass, so a change to wTotalSetCnt only takes
                // effect after the current run of cycles ends.
                ushort wTotalCnt = m_sMotorParamCfg.m_sOnOffTestCfg.wTotalSetCnt;
                int i = 0;
                for (i = 0; i < wTotalCnt; i++)
                {
                    if (m_bFinishedTest || m_bCanceled)
                        break;
                    OutputDebugString("begin onoff..\r\n");
                    // The bInitFlag guard makes OnTimer start only once per cycle, even though
                    // this loop repeats without sleeping.
                    while (true)
                    {
                        // Written as i+1 on every spin, so a cycle counts as executed as soon as
                        // its on phase begins. During the third cycle it reads 3.
                        m_sMotorParamCfg.m_sOnOffTestCfg.wExecutedCnt = (ushort)(i + 1);
                        if (bInitFlag == 0x00)
                        {
                            bInitFlag = 0x01;
                            OnTimer.Start();
                            bStopFlag = 0x00;
                        }
                        if (!m_bStartFlag)
                        {
                            OnTimer.Stop();
                            break;
                        }
                    }
                    if (m_bFinishedTest || m_bCanceled)
                        break;
                    // Mirrors the on-phase wait, exiting when timer_OffTick clears m_bStopFlag.
                    // Resetting bInitFlag here lets the next cycle start OnTimer again.
                    while (true)
                    {
                        if (bStopFlag == 0x00)
                        {
                            bStopFlag = 0x01;
                            OffTimer.Start();
                            bInitFlag = 0x00;
                        }
                        if (!m_bStopFlag)
                        {
                            OffTimer.Stop();
                            break;
                        }
                    }
                    // The text box belongs to the UI dispatcher, so the count update is queued
                    // with BeginInvoke. This thread does not wait for it to run.
                    textBox_DoneCnt.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(UpdateCnt));
                    Thread.Sleep(100);
                }
                // i equals wTotalCnt only when the for loop ran to its end without a break, so a
                // cancel does not mark the test finished. With a total of 0, it is marked finished
                // at once.
                if (wTotalCnt == i)
                {
                    m_bFinishedTest = true;
                    OutputDebugString("finished\r\n");
                }
                // While m_bFinishedTest stays set, each outer pass breaks out of the for loop
                // immediately, so the thread only idles here in 100 ms steps.
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Runs on the UI thread. Once the executed count reaches the total or the finished flag is
        /// set, it restores the on/off display, disables btnDebug and sends the stop duty once
        /// more, which leaves the motor at stop speed.
        /// </summary>
        private void UpdateCnt()
        {
            ushort wCnt = m_sMotorParamCfg.m_sOnOffTestCfg.wExecutedCnt;
            if (wCnt == m_sMotorParamCfg.m_sOnOffTestCfg.wTotalSetCnt || m_bFinishedTest)
            {
                bool bEnable = true;
                HandleOnoffDisplay(bEnable);
                btnDebug.IsEnabled = !bEnable;
                byte bySpd = m_sMotorParamCfg.m_sOnOffTestCfg.byStopDuty;
                m_sMotorParamCfg.m_sUserStatusInfoCfg.bySpdCtrl = bySpd;
                int iRet = ExecuteDebugOperation();
            }
            textBox_DoneCnt.Text = wCnt.ToString();
        }

        /// <summary>
        /// Ends the on phase by loading the stop duty and sending it unless the test is canceled.
        /// The flags are set last, so DispatcherThread only leaves its on-phase wait after that
        /// send.
        /// </summary>
        private void timer_OnTick(object sender, System.EventArgs e)
        {
            byte bySpd = m_sMotorParamCfg.m_sOnOffTestCfg.byStopDuty;
            m_sMotorParamCfg.m_sUserStatusInfoCfg.bySpdCtrl = bySpd;
            CancelBackWorker();
            int iRet = 0;
            if (!m_bCanceled)
                iRet = ExecuteDebugOperation();
            // The direction flips only when the config switch is 0x01 and the checkbox is checked.
            // Because the flip follows the send, it applies from the next ExecuteDebugOperation.
            // Any value other than 0x01 becomes 0x01.
            byte byDirSwitchS = m_sMotorParamCfg.m_sOnOffTestCfg.byDirSwitch;
            byte byMotorDirS = m_sMotorParamCfg.m_sUserStatusInfoCfg.byMotorDir;
            if (byDirSwitchS == 0x01 && checkBox_DirSwitch.IsChecked == true)
            {
                if (byMotorDirS == 0x01)
                    m_sMotorParamCfg.m_sUserStatusInfoCfg.byMotorDir = 0x00;
                else
                    m_sMotorParamCfg.m_sUserStatusInfoCfg.byMotorDir = 0x01;
            }
            m_bStartFlag = false;
            m_bStopFlag = true;
            OutputDebugString("start");
        }
        /// <summary>
        /// Ends the off phase by clearing the stored fault and loading the start duty. The duty is
        /// sent only while the test is neither canceled nor at its last count: with a total of 10
        /// and 10 executed, nothing is sent and the stop duty stays.
        /// </summary>
        private void timer_OffTick(object sender, System.EventArgs e)
        {
            int iRet = 0;
            m_byOldFaultVal = 0;
            byte bySpd = m_sMotorParamCfg.m_sOnOffTestCfg.byStartDuty;
            m_sMotorParamCfg.m_sUserStatusInfoCfg.bySpdCtrl = bySpd;
            bw.CancelAsync();
            bool bEnable = true;
            bEnable = m_bCanceled || m_sMotorParamCfg.m_sOnOffTestCfg.wExecutedCnt == m_sMotorParamCfg.m_sOnOffTestCfg.wTotalSetCnt;
            if (!bEnable)
                iRet = ExecuteDebugOperation();

            // Setting the start flag and clearing the stop flag releases DispatcherThread's
            // off-phase wait.
            m_bStartFlag = true;
            m_bStopFlag = false;
            OutputDebugString("stop");
            OutputDebugString(textBox_DoneCnt.Text);
        }

        /// <summary>
        /// Each tick either ends the timer-driven test or runs one phase chosen by m_bStartFlag. It
        /// then sends the resulting bySpdCtrl with ExecuteDebugOperation.
        /// </summary>
        private void OnOffTimer_Tick(object sender, System.EventArgs e)
        {
            try
            {
                // The test ends once the executed count reaches the total, m_bStopFlag is set or
                // the test is canceled. If this block throws, the exception is shown and the tick
                // goes on to the phase code.
                if (!(m_sMotorParamCfg.m_sOnOffTestCfg.wExecutedCnt < m_sMotorParamCfg.m_sOnOffTestCfg.wTotalSetCnt && !m_bStopFlag && !m_bCanceled))
                {
                    OutputDebugString("OnOff test stop------");
                    dtFinalTime = DateTime.Now;
                    btn_OnOffTest.Content = "Test";
                    HandleOnoffDisplay(true);
                    OnOffTimer.Stop();
                    if (m_bCanceled)
                        MessageBox.Show("On off test stopped!", "Stop", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    else
                        MessageBox.Show("On off test finished!", "Finish", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    return;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString(), "Exception");
            }
            int iRet = 0;
            int iCnt = 0;
            // A false m_bStartFlag selects the off branch (case 0), and a true one selects the on
            // branch (case 1).
            if (!m_bStartFlag)
                iCnt = 0;
            else
                iCnt = 1;
            switch (iCnt)
            {
                case 0:
                    OutputDebugString("Off time start------");
                    DateTime tNow1 = DateTime.Now;
                    // Only dtFinalTime moves by the stop duration. OnOffTimer.Interval keeps the
                    // value set in the on branch.
                    dtFinalTime = tNow1.AddSeconds(m_sMotorParamCfg.m_sOnOffTestCfg.byStopDuration);
                    m_bStartFlag = false;
                    // If the read timer is still running when the off phase begins, no verdict was
                    // reached during the on phase. The speed and elapsed time at that moment are
                    // then logged as a FAIL, like the cycle count below.
                    if (readTimer.IsEnabled)
                    {
                        readTimer.Stop();
                        readTimer.IsEnabled = false;
                        TimeSpan ts3 = tNow1.Subtract(dtBeginOnTestTime);
                        // Raw speed is scaled with 32767 as full scale. A raw value of 16384 with
                        // a base of 3000 gives 1500.05 after rounding to two places.
                        double dSpeed2 = m_wRunningSpeed / 32767f * m_fMotorSpeedBase;
                        dSpeed2 = Math.Round(dSpeed2, 2);
                        m_OnOffTestRecordS.strStatus = "FAIL";
                        m_OnOffTestRecordS.byPassStatus = 0x00;
                        m_OnOffTestRecordS.dtBeginTime = dtBeginOnTestTime;
                        m_OnOffTestRecordS.dtEndTime = tNow1;
                        m_OnOffTestRecordS.dCurSpeed = dSpeed2;
                        m_OnOffTestRecordS.dTimeInterval = Math.Round(ts3.TotalSeconds, 2);
                        m_OnOffTestTotalList.Add(m_OnOffTestRecordS);
                    }
                    m_sMotorParamCfg.m_sUserStatusInfoCfg.bySpdCtrl = m_sMotorParamCfg.m_sOnOffTestCfg.byStopDuty;
                    // The executed count rises once per off phase. The fail count is executed
                    // minus passes, so 7 executed and 5 passes give 2.
                    m_sMotorParamCfg.m_sOnOffTestCfg.wExecutedCnt += 1;
                    m_sMotorParamCfg.m_sOnOffTestCfg.wFailCnt = (ushort)(m_sMotorParamCfg.m_sOnOffTestCfg.wExecutedCnt - m_sMotorParamCfg.m_sOnOffTestCfg.wPassCnt);
                    OutputDebugString("exeCnt:" + m_sMotorParamCfg.m_sOnOffTestCfg.wExecutedCnt);
                    break;
                case 1:
                    OutputDebugString("On time start------");
                    dtBeginOnTestTime = DateTime.Now;
                    m_bStartFlag = true;
                    m_sMotorParamCfg.m_sUserStatusInfoCfg.bySpdCtrl = m_sMotorParamCfg.m_sOnOffTestCfg.byStartDuty;
                    // The next tick comes after the start duration, for example 5 s, which ends
                    // this on phase. Meanwhile readTimer samples speed.
                    OnOffTimer.Interval = TimeSpan.FromSeconds(m_sMotorParamCfg.m_sOnOffTestCfg.byStartDuration);
                    readTimer.IsEnabled = true;
                    readTimer.Start();
                    break;
            }
            iRet = ExecuteDebugOperation();
        }

        /// <summary>
        /// Gives at most one verdict per on phase, because it stops itself after writing any
        /// record. OnOffTimer_Tick's case 0 therefore adds its FAIL only when no verdict was
        /// written.
        /// </summary>
        private void readTimer_Tick(object sender, System.EventArgs e)
        {
            DateTime dtBeginReadSpdTime = DateTime.Now;
            TimeSpan ts2 = dtBeginReadSpdTime.Subtract(dtBeginOnTestTime);
            double dSpeed = m_wRunningSpeed / 32767f * m_fMotorSpeedBase;
            dSpeed = Math.Round(dSpeed, 2);
            if (dSpeed >= m_sMotorParamCfg.m_sOnOffTestCfg.dTgtSpeed)
            {
                ParamStructureDef.S_OnOffTestRecordCfg recordTest = new ParamStructureDef.S_OnOffTestRecordCfg();
                recordTest.dtBeginTime = dtBeginOnTestTime;
                recordTest.dtEndTime = dtBeginReadSpdTime;
                recordTest.dCurSpeed = dSpeed;
                recordTest.dTimeInterval = Math.Round(ts2.TotalSeconds, 2);
                OutputDebugString("speed:" + dSpeed + " time:" + ts2.TotalSeconds);
                // A PASS needs the target to be reached inside the inclusive detect window. With a
                // window of 0.5 to 3, reaching it at 2.1 s passes, while 0.3 s or 3.4 s fails.
                // Only a PASS raises wPassCnt.
                if (ts2.TotalSeconds >= m_sMotorParamCfg.m_sOnOffTestCfg.dMinDetectTime && ts2.TotalSeconds <= m_sMotorParamCfg.m_sOnOffTestCfg.dMaxDetectTime)
                {
                    m_sMotorParamCfg.m_sOnOffTestCfg.wPassCnt += 1;
                    recordTest.strStatus = "PASS";
                    recordTest.byPassStatus = 0x01;
                    m_OnOffTestTotalList.Add(recordTest);
                    m_OnOffTestRecordS = recordTest;
                    OutputDebugString("current speed " + dSpeed + " >= " + m_sMotorParamCfg.m_sOnOffTestCfg.dTgtSpeed + ", pass cnt:" + m_sMotorParamCfg.m_sOnOffTestCfg.wPassCnt);
                }
                else
                {
                    recordTest.strStatus = "FAIL";
                    recordTest.byPassStatus = 0x00;
                    m_OnOffTestTotalList.Add(recordTest);
                    m_OnOffTestRecordS = recordTest;
                }
                readTimer.Stop();
                readTimer.IsEnabled = false;
                return;
            }
            // If the target is still not reached once the start duration has elapsed, a FAIL is
            // logged with the current speed.
            if (ts2.TotalSeconds >= m_sMotorParamCfg.m_sOnOffTestCfg.byStartDuration)
            {
                OutputDebugString("speed:" + dSpeed + " time:" + ts2.TotalSeconds);
                ParamStructureDef.S_OnOffTestRecordCfg recordTest = new ParamStructureDef.S_OnOffTestRecordCfg();
                recordTest.dtBeginTime = dtBeginOnTestTime;
                recordTest.dtEndTime = dtBeginReadSpdTime;
                recordTest.dTimeInterval = Math.Round(ts2.TotalSeconds, 2);
                // When rounding lands exactly on the duration, the logged interval is raised so it
                // stays strictly above it: 5.00 with a duration of 5 becomes 5.01.
                if (recordTest.dTimeInterval == m_sMotorParamCfg.m_sOnOffTestCfg.byStartDuration)
                    recordTest.dTimeInterval = recordTest.dTimeInterval + 0.01;
                recordTest.dCurSpeed = dSpeed;
                recordTest.strStatus = "FAIL";
                recordTest.byPassStatus = 0x00;
                m_OnOffTestTotalList.Add(recordTest);
                m_OnOffTestRecordS = recordTest;
                readTimer.Stop();
                readTimer.IsEnabled = false;
            }
        }

        #region 保存结果到excel
        /// <summary>
        /// Builds a one-row table from the current fail count, m_wFailRealCnt, the last fault code
        /// and the remark, then writes it through ExcelHelper.
        /// </summary>
        public void SaveAsExcel(string strFileName)
        {
            //DataTable Columns:日期	时间	body	Fail	RealCnt	Fault code	结果	备注
            DataTable dataTable = new DataTable();
            dataTable.Columns.Add("Date");
            dataTable.Columns.Add("Time");
            dataTable.Columns.Add("Body");
            dataTable.Columns.Add("FailIdx");
            dataTable.Columns.Add("RealCnt");
            dataTable.Columns.Add("FaultCode");
            dataTable.Columns.Add("Status");
            dataTable.Columns.Add("Remark");

            DataRow row;
            DateTime dateTime = DateTime.Now;
            int iLength = 0;
            row = dataTable.NewRow();
            row["Date"] = dateTime.ToString("yyyy/MM/dd");
            row["Time"] = dateTime.ToString("HH:mm:ss");
            row["Body"] = "Sensorless";
            iLength = m_sMotorParamCfg.m_sOnOffTestCfg.wFailCnt;
            row["FailIdx"] = iLength;
            iLength = m_wFailRealCnt;
            row["RealCnt"] = iLength;
            row["FaultCode"] = m_byOldFaultVal;
            // The status is FAIL only when a fault code is stored, and "/" otherwise.
            // timer_OffTick resets m_byOldFaultVal to 0 in every off phase.
            if (m_byOldFaultVal != 0)
                row["Status"] = "FAIL";
            else
                row["Status"] = "/";
            row["Remark"] = m_strFailRemark;
            string strTmp = m_byOldFaultVal.ToString() + "_" + m_strFailRemark;
            OutputDebugString(strTmp);
            dataTable.Rows.Add(row);
            // ExcelHelper is disposed as soon as the table has been written to Sheet1.
            using (ExcelHelper excelHelper = new ExcelHelper(strFileName))
            {
                excelHelper.DataTableToExcel(dataTable, 0, 1, "Sheet1", true, true);
            }
        }
        #endregion
    }
}
