/*
 * This part of the main window moves motor parameters between the on-screen controls, the window's
 * parameter structures (m_sMotorParamCfg and m_paramClass) and the settings object
 * commonConfigSetting, which reads and writes .pfd files. Opening a file loads it into
 * commonConfigSetting, checks its sensor mode and circuit type against the ones set through
 * SetSensorModeCircuitType, and copies it into the window's structures only when both match.
 * Saving goes the other way: ConverUIToParam reads the controls, UpdateUIDataToUserCfg copies into
 * commonConfigSetting, and SaveSpecifyConfig writes the file. Cached status-register fields and
 * fault bytes are turned into text boxes, a state name and red or grey indicators. Menu handlers
 * and Window_Closing drive these steps, and closing also saves the session to a fixed file and
 * stops the timers and the worker thread.
 */
using System;
using System.Diagnostics;
using System.Threading;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Microsoft.Win32;
using System.Text;
using System.Windows.Media;
using NPOI.HSSF.UserModel;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Controls.Primitives;
using System.Windows.Resources;
using System.Windows.Media.Animation;
using System.IO.Ports;
using System.Collections.Concurrent;
using NPOI.SS.Util;



namespace FT8101Debugger
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Turns the configured start current into a 5-bit start duty code. The duty fraction is
        /// the voltage the current develops across the sampling resistor, multiplied by the
        /// amplifier gain, divided by the ADC reference voltage. The start current is always echoed
        /// to its text box. The duty code is stored and shown only while radioBtn_HallStaOpDis is
        /// checked, which is the opposite of the case in which Duty2Current writes the current
        /// back.
        /// </summary>
        private void Current2Duty()
        {
            byte byRefSel = m_sMotorParamCfg.m_sExtendCfg.byVRefSel;
            float fVref = GetAdcRefVoltage(byRefSel);
            float fStartCurrent = m_sMotorParamCfg.m_sStartCfg.fStartCurrent;
            float fSampRes = m_sMotorParamCfg.m_sMotorParamHwCfg.fCaiYangDDianZu;
            byte byFanDaGain = m_sMotorParamCfg.m_sMotorParamHwCfg.byFanDaBeiShu;
            float fFanDaGain = GetAmpGain(byFanDaGain);
            textBox_StartCurrent.Text = m_sMotorParamCfg.m_sStartCfg.fStartCurrent.ToString();

            // With, for example, 1 A, a 0.05 Ω resistor, a gain of 10 and a 5 V reference, the
            // fraction is 1 × 0.05 × 10 / 5 = 0.1. A zero reference gives an infinite fraction,
            // because float division does not throw.
            float fDuty = (fStartCurrent * fSampRes * fFanDaGain) / fVref;
            uint dwQfmtDgree = GetQFamatVal(fDuty, 15);
            // This keeps bits 9 to 13 of the converted value, which is the value divided by 512,
            // truncated and held to five bits. A converted value of 3277 gives 3277 >> 9 = 6.
            // Values from 16384 upward wrap because of the 0x1F mask: 16384 >> 9 = 32, which masks
            // to 0.
            byte byHighBits = (byte)((dwQfmtDgree >> 9) & 0x1F);

            // IsChecked is a nullable bool, so comparing with true treats an indeterminate state
            // as unchecked.
            if (radioBtn_HallStaOpDis.IsChecked == true)
            {
                m_sMotorParamCfg.m_sHallParamCfg.byHallStartDuty = byHighBits;
                textBolck_startDuty.Text = m_sMotorParamCfg.m_sHallParamCfg.byHallStartDuty.ToString();
            }
        }

        /// <summary>
        /// Rebuilds the start current from the stored 5-bit duty code and writes it into
        /// m_sStartCfg. The code is put back at bit 9 and read as a fraction of 32768. The current
        /// is then that fraction × reference voltage / (sampling resistor × amplifier gain).
        /// </summary>
        private void Duty2Current()
        {
            // Writes only when the radio button is unchecked. An indeterminate (null) state
            // matches neither this test nor Current2Duty's, so neither method stores anything in
            // that state.
            if (radioBtn_HallStaOpDis.IsChecked == false)
            {
                byte byStartDuty = m_sMotorParamCfg.m_sHallParamCfg.byHallStartDuty;
                uint dwQfmtDgree = (uint)byStartDuty << 9;
                // For example, code 6 gives 6 << 9 = 3072, and 3072 / 32768 = 0.09375. With 5 V,
                // 0.05 Ω and a gain of 10, that is 0.9375 A. The code has a resolution of
                // 512/32768, or 1/64 of full scale, so currents between steps cannot survive the
                // round trip.
                float fDutyOfDCycle = dwQfmtDgree / (float)32768;
                byte byRefSel = m_sMotorParamCfg.m_sExtendCfg.byVRefSel;
                float fVref = GetAdcRefVoltage(byRefSel);
                float fSetCurrent = m_sMotorParamCfg.m_sStartCfg.fStartCurrent;
                float fSampleRes = m_sMotorParamCfg.m_sMotorParamHwCfg.fCaiYangDDianZu;
                byte byFangDaBeiShu = m_sMotorParamCfg.m_sMotorParamHwCfg.byFanDaBeiShu;
                float fFanDaGain = GetAmpGain(byFangDaBeiShu);
                // A zero resistor or gain makes the float result infinite, or NaN when the
                // fraction is also zero, rather than throwing.
                float f = ((fDutyOfDCycle * fVref) / (fSampleRes * fFanDaGain));
                m_sMotorParamCfg.m_sStartCfg.fStartCurrent = f;
            }

        }
        /// <summary>
        /// Shows six-parameter values from m_paramClass on screen. Each of the four flags checks
        /// the first radio button of its pair when the flag is zero, and the second for any other
        /// value. The four combo boxes take their stored codes directly as indices, and LcpDa goes
        /// to its text box as decimal text.
        /// </summary>
        private void HandleSet6ParamDisplay()
        {
            // Only zero versus non-zero matters here, so a stored 2 displays the same as a 1.
            bool cond = (m_paramClass.FgMod == 0) ? false : true;
            if (!cond) radioBtn_FgMod0.IsChecked = true;
            else radioBtn_FgMod1.IsChecked = true;

            cond = (m_paramClass.FgPu == 0) ? false : true;
            if (!cond) radioBtn_FgPu0.IsChecked = true;
            else radioBtn_FgPu1.IsChecked = true;

            cond = (m_paramClass.ThecompMd == 0) ? false : true;
            if (!cond) radioBtn_ThecompMd0.IsChecked = true;
            else radioBtn_ThecompMd1.IsChecked = true;

            cond = (m_paramClass.OtpDis == 0) ? false : true;
            if (!cond) radioBtn_OtpDis0.IsChecked = true;
            else radioBtn_OtpDis1.IsChecked = true;

            // The list positions are the stored codes.
            comboBox_LtpSel.SelectedIndex = m_paramClass.LtpSel;
            comboBox_LcpSel.SelectedIndex = m_paramClass.LcpSel;
            comboBox_chargesel.SelectedIndex = m_paramClass.ChargeSel;
            cmb_LowSpdSel.SelectedIndex = m_paramClass.LowSpdSel;
            textBox_LcpDa.Text = m_paramClass.LcpDa.ToString();
        }

        /**
         @brief 升级设备运行参数到界面显示
         @param 无
         @retval True:升级成功; False:升级失败
        */
        private bool UpdateUserConfigToUI()
        {
            // A value of 1 marks the parameters as coming from a configuration file;
            // LoadDefaultConfig sets 0 instead. The parameter controls are then refreshed and the
            // status registers shown. The method returns true on every path.
            m_byIsLoadDefault = 1;//导入配置文件
            HandleParamDisplay();
            InitStatusReg();
            return true;
        }

        /**
         @brief 清除状态寄存器
         @param 无
         @retval 返回值为0
        */
        private int ClearStatusReg()
        {
            // Resets the cached status-register fields only. Nothing on screen changes until
            // InitStatusReg is called. The method always returns 0.
            m_byMotorStatus = 0;
            m_byFaultStatus = 0;
            m_byFaultStatus2 = 0;
            m_wRunningSpeed = 0;
            m_wTheta = 0;
            m_wOmega = 0;
            m_wUDCVal = 0;
            m_wWOUTVal = 0;
            m_wUQVal = 0;
            m_wUDVal = 0;
            m_wIA_MaxVal = 0;
            m_wIB_MaxVal = 0;
            m_wIC_MaxVal = 0;
            m_wIA_ARefVal = 0;
            m_wIB_ARefVal = 0;
            m_wIC_ARefVal = 0;
            m_wEmfVal = 0;
            m_wPwmReal = 0;
            m_wIQFDBVal = 0;
            m_wTimArrVal = 0;
            m_wTrip = 0;
            m_wPower = 0;
            m_wHallOmega = 0;
            m_wRsv = 0;
            m_wIPDPositionVal = 0;
            return 0;
        }

        /**
         @brief 初始化故障指示灯
         @param 无
         @retval 无
        */
        private void InitStautsDisplay()
        {
            // Disables and greys all eight first-group fault indicators. GetFaultStringByIndex
            // calls this before lighting anything, so an indicator stays red only while its bit is
            // set in the latest fault byte.
            ellipse_DuZhan.IsEnabled = false;
            ellipse_LossPhase.IsEnabled = false;
            ellipse_OverVoltage.IsEnabled = false;
            ellipse_uvpsw.IsEnabled = false;
            ellipse_OverTemp.IsEnabled = false;
            ellipse_OverCurrent.IsEnabled = false;
            ellipse_IrefErr.IsEnabled = false;
            ellipse_HallAbn.IsEnabled = false;
            ellipse_DuZhan.Background = Brushes.LightGray;
            ellipse_DuZhan.BorderBrush = Brushes.LightGray;
            ellipse_LossPhase.Background = Brushes.LightGray;
            ellipse_LossPhase.BorderBrush = Brushes.LightGray;
            ellipse_OverVoltage.Background = Brushes.LightGray;
            ellipse_OverVoltage.BorderBrush = Brushes.LightGray;
            ellipse_uvpsw.Background = Brushes.LightGray;
            ellipse_uvpsw.BorderBrush = Brushes.LightGray;
            ellipse_OverTemp.Background = Brushes.LightGray;
            ellipse_OverTemp.BorderBrush = Brushes.LightGray;
            ellipse_OverCurrent.Background = Brushes.LightGray;
            ellipse_OverCurrent.BorderBrush = Brushes.LightGray;
            ellipse_IrefErr.Background = Brushes.LightGray;
            ellipse_IrefErr.BorderBrush = Brushes.LightGray;
            ellipse_HallAbn.Background = Brushes.LightGray;
            ellipse_HallAbn.BorderBrush = Brushes.LightGray;
        }

        /**
         @brief 初始化第二组故障指示灯
         @param 无
         @retval 无
        */
        private void InitStautsDisplay2()
        {
            // Disables and greys the three second-group indicators. GetFaultStringByIndex2 calls
            // this before lighting any of them.
            ellipse_lcp.IsEnabled = false;
            ellipse_ltp.IsEnabled = false;
            ellipse_UnderVoltage.IsEnabled = false;
            ellipse_lcp.Background = Brushes.LightGray;
            ellipse_lcp.BorderBrush = Brushes.LightGray;
            ellipse_ltp.Background = Brushes.LightGray;
            ellipse_ltp.BorderBrush = Brushes.LightGray;
            ellipse_UnderVoltage.Background = Brushes.LightGray;
            ellipse_UnderVoltage.BorderBrush = Brushes.LightGray;
        }

        /**
         @brief 故障信息的状态灯使能
         @param byVal:设置状态灯
         @retval 无
        */
        private void FaultLEDEnable(int byVal)
        {
            // Enables only the indicator for a bit index from 0 to 7 and disables the other seven;
            // any other value matches no case and leaves every state unchanged.
            // GetFaultStringByIndex calls this once per set bit, going from low to high. As a
            // result, only the indicator of the highest set bit is still enabled at the end, even
            // though every set bit's indicator is red.
            switch (byVal)
            {
                case 0:
                    ellipse_DuZhan.IsEnabled = true;
                    ellipse_LossPhase.IsEnabled = false;
                    ellipse_OverVoltage.IsEnabled = false;
                    ellipse_uvpsw.IsEnabled = false;
                    ellipse_OverTemp.IsEnabled = false;
                    ellipse_OverCurrent.IsEnabled = false;
                    ellipse_IrefErr.IsEnabled = false;
                    ellipse_HallAbn.IsEnabled = false;
                    break;
                case 1:
                    ellipse_DuZhan.IsEnabled = false;
                    ellipse_LossPhase.IsEnabled = true;
                    ellipse_OverVoltage.IsEnabled = false;
                    ellipse_uvpsw.IsEnabled = false;
                    ellipse_OverTemp.IsEnabled = false;
                    ellipse_OverCurrent.IsEnabled = false;
                    ellipse_IrefErr.IsEnabled = false;
                    ellipse_HallAbn.IsEnabled = false;

                    break;
                case 2:
                    ellipse_DuZhan.IsEnabled = false;
                    ellipse_LossPhase.IsEnabled = false;
                    ellipse_OverVoltage.IsEnabled = true;
                    ellipse_uvpsw.IsEnabled = false;
                    ellipse_OverTemp.IsEnabled = false;
                    ellipse_OverCurrent.IsEnabled = false;
                    ellipse_IrefErr.IsEnabled = false;
                    ellipse_HallAbn.IsEnabled = false;
                    break;
                case 3:
                    ellipse_DuZhan.IsEnabled = false;
                    ellipse_LossPhase.IsEnabled = false;
                    ellipse_OverVoltage.IsEnabled = false;
                    ellipse_uvpsw.IsEnabled = true;
                    ellipse_OverTemp.IsEnabled = false;
                    ellipse_OverCurrent.IsEnabled = false;
                    ellipse_IrefErr.IsEnabled = false;
                    ellipse_HallAbn.IsEnabled = false;
                    break;
                case 4:
                    ellipse_DuZhan.IsEnabled = false;
                    ellipse_LossPhase.IsEnabled = false;
                    ellipse_OverVoltage.IsEnabled = false;
                    ellipse_uvpsw.IsEnabled = false;
                    ellipse_OverTemp.IsEnabled = true;
                    ellipse_OverCurrent.IsEnabled = false;
                    ellipse_IrefErr.IsEnabled = false;
                    ellipse_HallAbn.IsEnabled = false;
                    break;
                case 5:
                    ellipse_DuZhan.IsEnabled = false;
                    ellipse_LossPhase.IsEnabled = false;
                    ellipse_OverVoltage.IsEnabled = false;
                    ellipse_uvpsw.IsEnabled = false;
                    ellipse_OverTemp.IsEnabled = false;
                    ellipse_OverCurrent.IsEnabled = true;
                    ellipse_IrefErr.IsEnabled = false;
                    ellipse_HallAbn.IsEnabled = false;
                    break;
                case 6:
                    ellipse_DuZhan.IsEnabled = false;
                    ellipse_LossPhase.IsEnabled = false;
                    ellipse_OverVoltage.IsEnabled = false;
                    ellipse_uvpsw.IsEnabled = false;
                    ellipse_OverTemp.IsEnabled = false;
                    ellipse_OverCurrent.IsEnabled = false;
                    ellipse_IrefErr.IsEnabled = true;
                    ellipse_HallAbn.IsEnabled = false;
                    break;
                case 7:
                    ellipse_DuZhan.IsEnabled = false;
                    ellipse_LossPhase.IsEnabled = false;
                    ellipse_OverVoltage.IsEnabled = false;
                    ellipse_uvpsw.IsEnabled = false;
                    ellipse_OverTemp.IsEnabled = false;
                    ellipse_OverCurrent.IsEnabled = false;
                    ellipse_IrefErr.IsEnabled = false;
                    ellipse_HallAbn.IsEnabled = true;
                    break;
            }
        }

        /**
         @brief 第二组故障信息的状态灯使能
         @param byVal: 设置状态灯
         @retval 无
        */
        private void FaultLEDEnable2(int byVal)
        {
            // A value of 0 enables only ellipse_UnderVoltage, 1 enables only ellipse_ltp, and 2
            // disables all three. ellipse_lcp is disabled in every case, and other values change
            // nothing.
            switch (byVal)
            {
                case 0:
                    ellipse_lcp.IsEnabled = false;
                    ellipse_ltp.IsEnabled = false;
                    ellipse_UnderVoltage.IsEnabled = true;
                    break;
                case 1:
                    ellipse_lcp.IsEnabled = false;
                    ellipse_ltp.IsEnabled = true;
                    ellipse_UnderVoltage.IsEnabled = false;
                    break;
                case 2:
                    ellipse_lcp.IsEnabled = false;
                    ellipse_ltp.IsEnabled = false;
                    ellipse_UnderVoltage.IsEnabled = false;
                    break;
            }
        }

        /**
         @brief 转换状态值为故障字符串
         @param strBuildTmp: 字符串
         @param byIndex: 状态值
         @retval True
        */
        private bool GetFaultStringByIndex(StringBuilder strBuildTmp, byte byIndex)
        {
            // Decodes the first fault byte bit by bit, starting from bit 0. For each set bit, it
            // appends a name to the caller's builder with no separator and turns that indicator
            // red. For example, 0x21 has bits 0 and 5 set, so "StallOCP" is appended and both
            // Stall and OverCurrent turn red, but only OverCurrent is left enabled. The method
            // returns true in every case.
            string strTmp = strBuildTmp.ToString();
            int i = 0;
            byte byIndexTmp = 0;
            // Resetting first makes cleared bits go grey. A zero byte returns here with every
            // indicator grey and the builder untouched.
            InitStautsDisplay();
            if (byIndex == 0)
            {
                return true;
            }
            else
            {
                for (i = 0; i < 8; i++)
                {
                    // 0x01 << i picks bit i, and the cast to byte loses nothing because i stays
                    // below 8.
                    byIndexTmp = (byte)(byIndex & (0x01 << i));
                    if (byIndexTmp > 0)
                    {
                        FaultLEDEnable(i);
                        switch (i)
                        {
                            case 0:
                                strTmp += "Stall";
                                strBuildTmp.Append("Stall");
                                ellipse_DuZhan.Background = Brushes.Red;
                                ellipse_DuZhan.BorderBrush = Brushes.Red;
                                // Raises the routed Click event on the indicator. Any Click
                                // handler attached to the indicator or to an element above it then
                                // runs as if the user had clicked it.
                                ellipse_DuZhan.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                                break;
                            case 1:
                                strTmp += "LossPhase";
                                strBuildTmp.Append("LossPhase");
                                ellipse_LossPhase.Background = Brushes.Red;
                                ellipse_LossPhase.BorderBrush = Brushes.Red;
                                ellipse_LossPhase.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                                break;
                            case 2:
                                strTmp += "OVOL";
                                strBuildTmp.Append("OVOL");
                                ellipse_OverVoltage.Background = Brushes.Red;
                                ellipse_OverVoltage.BorderBrush = Brushes.Red;
                                ellipse_OverVoltage.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                                break;
                            case 3:
                                strTmp += "UVPSW";
                                strBuildTmp.Append("UVPSW");
                                ellipse_uvpsw.Background = Brushes.Red;
                                ellipse_uvpsw.BorderBrush = Brushes.Red;
                                ellipse_uvpsw.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                                break;
                            case 4:
                                strTmp += "TSD";
                                strBuildTmp.Append("TSD");
                                ellipse_OverTemp.Background = Brushes.Red;
                                ellipse_OverTemp.BorderBrush = Brushes.Red;
                                ellipse_OverTemp.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                                break;
                            case 5:
                                strTmp += "OCP";
                                strBuildTmp.Append("OCP");
                                ellipse_OverCurrent.Background = Brushes.Red;
                                ellipse_OverCurrent.BorderBrush = Brushes.Red;
                                ellipse_OverCurrent.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                                break;
                            case 6:
                                strTmp += "IREF_ERR";
                                strBuildTmp.Append("IREF_ERR");
                                ellipse_IrefErr.Background = Brushes.Red;
                                ellipse_IrefErr.BorderBrush = Brushes.Red;
                                ellipse_IrefErr.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                                break;
                            case 7:
                                strTmp += "hall_abn";
                                strBuildTmp.Append("hall_abn");
                                ellipse_HallAbn.Background = Brushes.Red;
                                ellipse_HallAbn.BorderBrush = Brushes.Red;
                                ellipse_HallAbn.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                                break;
                        }
                    }
                }
            }
            return true;
        }

        /**
         @brief 转换状态值为第二组故障信息
         @param strBuildTmp: 字符串
         @param byIndex: 状态值
         @retval True
        */
        private bool GetFaultStringByIndex2(StringBuilder strBuildTmp, byte byIndex)
        {
            // Decodes the second fault byte the same way, but maps only two bits: bit 0 to "UVOL"
            // with ellipse_UnderVoltage, and bit 1 to "LTP" with ellipse_ltp. Bits 2 to 7 are
            // ignored. FaultLEDEnable2 is not called here, so the indicators stay disabled as
            // InitStautsDisplay2 left them. For example, 0x03 appends "UVOLLTP".
            string strTmp = strBuildTmp.ToString();
            int i = 0;
            byte byIndexTmp = 0;
            InitStautsDisplay2();
            if (byIndex == 0)
            {
                return true;
            }
            else
            {
                for (i = 0; i < 8; i++)
                {
                    byIndexTmp = (byte)(byIndex & (0x01 << i));
                    if (byIndexTmp > 0)
                    {
                        switch (i)
                        {
                            case 0:
                                strTmp += "UVOL";
                                strBuildTmp.Append("UVOL");
                                ellipse_UnderVoltage.Background = Brushes.Red;
                                ellipse_UnderVoltage.BorderBrush = Brushes.Red;
                                ellipse_UnderVoltage.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                                break;
                            case 1:
                                strTmp += "LTP";
                                strBuildTmp.Append("LTP");
                                ellipse_ltp.Background = Brushes.Red;
                                ellipse_ltp.BorderBrush = Brushes.Red;
                                ellipse_ltp.RaiseEvent(new RoutedEventArgs(System.Windows.Controls.Primitives.ButtonBase.ClickEvent));
                                break;
                        }
                    }
                }
            }
            return true;
        }

        /**
         @brief 转换状态值为电机状态字符串
         @param strBuildTmp: 字符串
         @param byIndex: 状态值
         @retval True
        */
        private bool GetMotorStatusByIndex(StringBuilder strBuildTmp, byte byIndex)
        {
            // Replaces the builder's content with the state name for the low four bits of the
            // status byte. strTmp1 starts as a copy of the builder's current text. Codes 10 to 15
            // match no case, so for them the builder ends up holding the same text it held before.
            // For example, 0x94 masks to 4 and gives "RUN". The method always returns true.
            string strTmp = strBuildTmp.ToString();
            string strTmp1 = strBuildTmp.ToString();
            // The upper four bits are discarded before matching, so they never change the name.
            byIndex &= 0x0F;

            switch (byIndex)
            {
                case 0:                //空闲:驱动器上电后，复位完成以后，若没有任何运行命令则进入此状态；
                    strTmp1 = "IDLE";
                    break;
                case 1:                //初始化状态
                    strTmp1 = "INITIAL";
                    break;
                case 2:                //堵转模式
                    strTmp1 = "RSD";
                    break;
                case 3:                //启动预定位，以及启动阶段
                    strTmp1 = "START";
                    break;
                case 4:                //正常运行阶段
                    strTmp1 = "RUN";
                    break;
                case 5:                //刹车阶段
                    strTmp1 = "BRAKE";
                    break;
                case 6:                //启动初始角预定位阶段
                    strTmp1 = "ALIGN";
                    break;
                case 7:                //故障模式
                    strTmp1 = "FAULT";
                    break;
                case 8:                //SLEEP
                    strTmp1 = "SLEEP";
                    break;
                case 9:                //RPD
                    strTmp1 = "RPD";
                    break;
            }
            // Removing the old length and then appending replaces the text rather than adding to
            // it.
            int nLen = strTmp.Length;
            if (nLen > 0)
                strBuildTmp.Remove(0, nLen);
            strBuildTmp.Append(strTmp1);

            return true;
        }

        /**
         @brief 初始化状态寄存器到界面
         @param 无
         @retval 无
        */
        private void InitStatusReg()
        {
            // Copies the cached status fields into their controls. The motor status is shown as
            // two-digit hex with a 0x prefix, both fault bytes and the running speed as plain
            // decimal, and every other register as hex padded to four digits. The state name goes
            // to lblMessage. The fault indicators are not touched here; the GetFaultStringByIndex
            // methods set them.
            StringBuilder strBuildTmp;
            string temp;

            textBox_MotorStatus.Text = "0x" + m_byMotorStatus.ToString("X2");
            textBox_FaultStatus.Text = m_byFaultStatus.ToString();
            textBox_FaultStatus2.Text = m_byFaultStatus2.ToString();
            strBuildTmp = new StringBuilder();
            strBuildTmp.Capacity = 30;
            GetMotorStatusByIndex(strBuildTmp, m_byMotorStatus);
            lblMessage.Content = strBuildTmp.ToString();

            textBox_TargetSpeed.Text = m_wRunningSpeed.ToString();
            // The X4 format pads with leading zeros to four uppercase hex digits, so 255 shows as
            // 0x00FF.
            temp = string.Format("0x{0:X4}", m_wTheta);
            textBox_THETA.Text = temp;
            temp = string.Format("0x{0:X4}", m_wOmega);
            textBox_OMEGA.Text = temp;
            temp = string.Format("0x{0:X4}", m_wUDCVal);
            textBox_UDC.Text = temp;
            temp = string.Format("0x{0:X4}", m_wWOUTVal);
            textBox_WOUT.Text = temp;
            temp = string.Format("0x{0:X4}", m_wUQVal);
            textBox_UQ.Text = temp;
            temp = string.Format("0x{0:X4}", m_wUDVal);
            textBox_UD.Text = temp;
            temp = string.Format("0x{0:X4}", m_wIA_MaxVal);
            textBox_IA_MAX.Text = temp;
            temp = string.Format("0x{0:X4}", m_wIB_MaxVal);
            textBox_IB_MAX.Text = temp;
            temp = string.Format("0x{0:X4}", m_wIC_MaxVal);
            textBox_IC_MAX.Text = temp;
            temp = string.Format("0x{0:X4}", m_wIA_ARefVal);
            textBox_IA_AREF.Text = temp;
            temp = string.Format("0x{0:X4}", m_wIB_ARefVal);
            textBox_IB_AREF.Text = temp;
            temp = string.Format("0x{0:X4}", m_wIC_ARefVal);
            textBox_IC_AREF.Text = temp;
            temp = string.Format("0x{0:X4}", m_wEmfVal);
            textBox_EMF.Text = temp;
            temp = string.Format("0x{0:X4}", m_wPwmReal);
            textBox_PWM_REAL.Text = temp;
            temp = string.Format("0x{0:X4}", m_wIQFDBVal);
            textBox_IQFDB.Text = temp;
            temp = string.Format("0x{0:X4}", m_wTimArrVal);
            textBox_tim_arr.Text = temp;
            temp = string.Format("0x{0:X4}", m_wTrip);
            textBox_ITRIP.Text = temp;
            temp = string.Format("0x{0:X4}", m_wPower);
            textBox_POWER.Text = temp;
            temp = string.Format("0x{0:X4}", m_wHallOmega);
            textBox_HallOmega.Text = temp;
            temp = string.Format("0x{0:X4}", m_wRsv);
            textBox_RSV.Text = temp;
            temp = string.Format("0x{0:X4}", m_wIPDPositionVal);
            textBox_IPDPOSITION.Text = temp;
            temp = string.Format("0x{0:X4}", m_wSpdCtrl);
            textBox_StatusReg_SpdCtrl.Text = temp;


        }

        /**
         @brief 下载默认参数
         @param 无
         @retval True:下载成功
        */
        private bool LoadDefaultConfig()
        {
            // A value of 0 marks the parameters as defaults. The order of the next steps matters:
            // the last step reads the controls back, so the parameter structures end up matching
            // exactly what HandleParamDisplay put on screen. The method returns true on every
            // path.
            m_byIsLoadDefault = 0;
            //配置默认参数到参数缓冲区
            Init2DefaultConfig();
            //显示速度模式参数
            HandleParamDisplay();
            //初始化状态寄存器
            InitStatusReg();
            //转换界面到参数结构体
            ConverUIToParam();
            return true;
        }

        public int SaveSpecifyConfig(string filename)
        {
            // Returns 1 when there is no settings object, and otherwise SaveConfig's own code,
            // with 0 meaning success. Only the contents of commonConfigSetting are written, so
            // callers run UpdateUIDataToUserCfg first, as Window_Closing and MenuSave_Click do.
            int nRet = 0;
            if (null == commonConfigSetting)
            {
                return 1;
            }
            string strFileName = filename;
            nRet = commonConfigSetting.SaveConfig(strFileName);
            if (0 != nRet)
            {
                return nRet;
            }
            return nRet;
        }

        public int OpenSpecifyConfig(string filename)
        {
            // Returns 1 when there is no settings object, 2 when the file's sensor mode or circuit
            // type differs from the window's, and 0 once the file has been copied in.
            if (null == commonConfigSetting)
            {
                return 1;
            }
            commonConfigSetting.LoadConfig(filename);
            // A file made for another sensor mode or circuit type is not taken over; the caller
            // shows the values commonConfigSetting now holds.
            if (commonConfigSetting.m_i16SensorMode != m_i16SensorMode || commonConfigSetting.m_byCircuitType != m_byCircuitType)
            {
                return 2;
            }
            // The sections copied here are the same ones UpdateUIDataToUserCfg copies the other
            // way. A new section must be added to both lists, or it will not survive a save
            // followed by an open.
            m_sMotorParamCfg.m_sAppStartupCfg = commonConfigSetting.m_sAppStartupCfg;
            m_sMotorParamCfg.m_sHallParamCfg = commonConfigSetting.m_sHallParamCfg;
            m_sMotorParamCfg.m_sHallLAMfpCfg = commonConfigSetting.m_sHallLAMfpCfg;
            m_sMotorParamCfg.m_sOtherParamS5Cfg = commonConfigSetting.m_sOtherParamS5Cfg;
            m_sMotorParamCfg.m_sMotorParamHwCfg = commonConfigSetting.m_sMotorParamHwCfg;
            m_sMotorParamCfg.m_sFocParamCfg = commonConfigSetting.m_sFocParamCfg;
            m_sMotorParamCfg.m_sIpdAlignCfg = commonConfigSetting.m_sIpdAlignCfg;
            m_sMotorParamCfg.m_sStartCfg = commonConfigSetting.m_sStartCfg;
            m_sMotorParamCfg.m_sRunCfg = commonConfigSetting.m_sRunCfg;
            m_sMotorParamCfg.m_eSpecialRegCfg = commonConfigSetting.m_eSpecialRegCfg;
            m_sMotorParamCfg.m_sExtendCfg = commonConfigSetting.m_sExtendCfg;
            m_sMotorParamCfg.m_sTargetSpdCurve = commonConfigSetting.m_sTargetSpdCurve;
            m_sMotorParamCfg.m_sOhterCfg = commonConfigSetting.m_sOhterCfg;
            m_sMotorParamCfg.m_sProtectCfg = commonConfigSetting.m_sProtectCfg;
            m_sMotorParamCfg.m_sOnOffTestCfg = commonConfigSetting.m_sOnOffTestCfg;
            m_sMotorParamCfg.m_sWindHandleCfg = commonConfigSetting.m_sWindHandleCfg;
            m_sMotorParamCfg.m_sUserStatusInfoCfg = commonConfigSetting.m_sUserStatusInfoCfg;
            // into the same m_paramClass, so what is bound to it stays bound
            foreach (System.Reflection.PropertyInfo property in typeof(ParamClassDef).GetProperties())
            {
                // GetProperties returns every public property of ParamClassDef. SetValue throws on
                // a property without a setter, so each public property of that type needs one.
                property.SetValue(m_paramClass, property.GetValue(commonConfigSetting.m_paramClass));
            }
            return 0;
        }

        /// <summary>
        /// The reverse of OpenSpecifyConfig: it copies the sensor mode, circuit type, every section
        /// and every ParamClassDef property from the window's state into commonConfigSetting, which
        /// must not be null here. It does not read any controls, so callers run ConverUIToParam
        /// first.
        /// </summary>
        private void UpdateUIDataToUserCfg()
        {
            // The sensor mode and circuit type chosen at start-up go with the parameters.
            m_sMotorParamCfg.m_sAppStartupCfg.i16SensorMode = m_i16SensorMode;
            m_sMotorParamCfg.m_sAppStartupCfg.byCircuitType = m_byCircuitType;
            commonConfigSetting.m_i16SensorMode = m_i16SensorMode;
            commonConfigSetting.m_byCircuitType = m_byCircuitType;
            commonConfigSetting.m_sAppStartupCfg = m_sMotorParamCfg.m_sAppStartupCfg;
            commonConfigSetting.m_sHallParamCfg = m_sMotorParamCfg.m_sHallParamCfg;
            commonConfigSetting.m_sHallLAMfpCfg = m_sMotorParamCfg.m_sHallLAMfpCfg;
            commonConfigSetting.m_sOtherParamS5Cfg = m_sMotorParamCfg.m_sOtherParamS5Cfg;
            commonConfigSetting.m_sMotorParamHwCfg = m_sMotorParamCfg.m_sMotorParamHwCfg;
            commonConfigSetting.m_sFocParamCfg = m_sMotorParamCfg.m_sFocParamCfg;
            commonConfigSetting.m_sIpdAlignCfg = m_sMotorParamCfg.m_sIpdAlignCfg;
            commonConfigSetting.m_sStartCfg = m_sMotorParamCfg.m_sStartCfg;
            commonConfigSetting.m_sRunCfg = m_sMotorParamCfg.m_sRunCfg;
            commonConfigSetting.m_eSpecialRegCfg = m_sMotorParamCfg.m_eSpecialRegCfg;
            commonConfigSetting.m_sExtendCfg = m_sMotorParamCfg.m_sExtendCfg;
            commonConfigSetting.m_sTargetSpdCurve = m_sMotorParamCfg.m_sTargetSpdCurve;
            commonConfigSetting.m_sOhterCfg = m_sMotorParamCfg.m_sOhterCfg;
            commonConfigSetting.m_sProtectCfg = m_sMotorParamCfg.m_sProtectCfg;
            commonConfigSetting.m_sOnOffTestCfg = m_sMotorParamCfg.m_sOnOffTestCfg;
            commonConfigSetting.m_sWindHandleCfg = m_sMotorParamCfg.m_sWindHandleCfg;
            commonConfigSetting.m_sUserStatusInfoCfg = m_sMotorParamCfg.m_sUserStatusInfoCfg;
            foreach (System.Reflection.PropertyInfo property in typeof(ParamClassDef).GetProperties())
            {
                property.SetValue(commonConfigSetting.m_paramClass, property.GetValue(m_paramClass));
            }
        }

        public void SetSensorModeCircuitType(short sensorMode, byte CircuitType, bool isInCommand)
        {
            // These values are what OpenSpecifyConfig compares each file against, and what
            // UpdateUIDataToUserCfg writes into every save.
            m_i16SensorMode = sensorMode;
            m_byCircuitType = CircuitType;
            m_isInCommand = isInCommand;
        }

        public void SetReloadFlag(bool reload)
        {
            // Stores m_bReload.
            m_bReload = reload;
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            try
            {
                // Saving and thread shutdown happen only once the window has finished
                // initializing. Otherwise closing just sets the flag and shuts the application
                // down.
                if (m_isInitialized)
                {
                    int nRet = 0;
                    string strTmp1;
                    string strLastConfig = FT8101Debugger.Properties.Settings.Default.CurrentConfig;
                    // Order: the controls are read into the parameter structures, copied into the
                    // settings object, and then Duty2Current recomputes the start current from the
                    // duty code when the hall start-duty radio button is unchecked.
                    ConverUIToParam();
                    UpdateUIDataToUserCfg();
                    Duty2Current();

                    // The logging flag follows the simulate-communication checkbox, exactly as in
                    // MenuSave_Click.
                    commonConfigSetting.m_byLogEn = 0;
                    if (checkBox_SimulateComm.IsChecked == true)
                    {
                        commonConfigSetting.m_byLogEn = 1;
                    }
                    // The session is saved under a fixed name in UserConfigFile below the current
                    // working directory. The CurrentConfig setting is updated and saved only when
                    // the write returns 0.
                    strTmp1 = Environment.CurrentDirectory + "\\UserConfigFile\\FTClosedConfig.pfd";
                    nRet = SaveSpecifyConfig(strTmp1);
                    if (0 == nRet)
                    {
                        FT8101Debugger.Properties.Settings.Default.CurrentConfig = strTmp1;
                        FT8101Debugger.Properties.Settings.Default.Save();
                    }
                    OnTimer.Stop();
                    OffTimer.Stop();

                    // Thread.Abort throws on a suspended thread, so the thread is first marked
                    // finished, its test count is zeroed, and it is resumed.
                    if (timeThread.ThreadState == System.Threading.ThreadState.Suspended)
                    {
                        m_bFinishedTest = true;
                        m_sMotorParamCfg.m_sOnOffTestCfg.wTotalSetCnt = 0;
                        timeThread.Resume();
                    }
                    timeThread.Abort();

                    // 确保线程完成任何未完成的操作
                    if (timeThread.IsAlive)
                        timeThread.Join();
                }
            }
            catch
            {

            }
            // Any exception raised above is swallowed, so this flag and the application shutdown
            // are reached on every path.
            m_isWindowClosing = true;
            System.Windows.Application.Current.Shutdown();
        }

        private void Window_KeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Keyboard.IsKeyDown reads the keyboard state at each key press. Holding LeftCtrl, F
            // and T together, pressed in any order, therefore opens the login window on the last
            // key. The right Ctrl key does not count.
            if (Keyboard.IsKeyDown(Key.LeftCtrl) && Keyboard.IsKeyDown(Key.F))
            {
                if (Keyboard.IsKeyDown(Key.T))
                {
                    LoginWindow login = new LoginWindow();
                    login.ShowDialog();
                    // ShowDialog blocks until the login window is dismissed, and Close is called
                    // only after that.
                    login.Close();
                }
            }
        }
        private void menuOpen_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            int nRet = 0;
            // The dialog starts in UserConfigFile. RestoreDirectory puts the working directory
            // back afterwards, which matters because other paths here are built from
            // Environment.CurrentDirectory.
            OpenFileDialog file = new OpenFileDialog
            {
                InitialDirectory = System.Environment.CurrentDirectory + "\\UserConfigFile",
                Filter = "pfd files(*.Pfd,*.pfd)|*.Pfd;*pfd|All files (*.*)|*.*",
                FilterIndex = 1,
                RestoreDirectory = true,
            };
            if (file.ShowDialog() == true)
            {
                nRet = OpenSpecifyConfig(file.FileName);
                // Any non-zero code shows the mismatch message. It compares the window's sensor
                // mode and circuit type with those the settings object read from the file.
                if (0 != nRet)
                {
                    string strCurrModel = GetSensorModeText(m_i16SensorMode);
                    string strCurrCircuitType = GetCircuitTypeText(m_i16SensorMode, m_byCircuitType);
                    string strFileModel = GetSensorModeText(commonConfigSetting.m_i16SensorMode);
                    string strFileCircuitType = GetCircuitTypeText(commonConfigSetting.m_i16SensorMode, commonConfigSetting.m_byCircuitType);

                    string strTip = "The sensor mode or circuit type is not match!\r\n\r\n" ;
                    strTip += string.Format("Current mode is \"{0:s}\", circuit type is \"{1:s}\".\r\n\r\n", strCurrModel, strCurrCircuitType);
                    strTip += string.Format("But, in config file, the mode is \"{0:s}\", circuit type is \"{1:s}\".", strFileModel, strFileCircuitType);

                    System.Windows.MessageBox.Show(strTip, "NOT MATCH", MessageBoxButton.OK, MessageBoxImage.Asterisk);

                    // Returning here leaves the parameters and the UI as they were, and skips
                    // the LcpDa override and the adWindow update.
                    return;
                }
                // On success, the controls are cleared and refilled from the parameters. The
                // checkbox is checked only when the file's log flag is exactly 1. The controls
                // specific to the circuit type are then shown.
                ClearUIContent();
                UpdateUserConfigToUI();

                checkBox_SimulateComm.IsChecked = false;
                if (commonConfigSetting.m_byLogEn == 1)
                {
                    checkBox_SimulateComm.IsChecked = true;
                }
                CircuitTypeParamDisplay(m_i16SensorMode, m_byCircuitType);
            }

            // This runs even when the file dialog is cancelled.
            HandleLcpDaValue();

            if (adWindow != null)
            {
                // The second window receives the same m_sMotorParamCfg and rebuilds its controls
                // from it.
                adWindow.m_sMotorParamCfg = m_sMotorParamCfg;
                adWindow.InitUIComponent();
            }
        }

        private void HandleLcpDaValue()
        {
            // When the second entry of com_LimitEn is selected, LcpDa is set to 63, whatever the
            // file or defaults held.
            if (com_LimitEn.SelectedIndex == 1)
            {
                m_paramClass.LcpDa = 63;
            }
        }
        private void MenuLoadDefaultCfg_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The box offers OK and Cancel, and only Cancel stops the load.
            if (System.Windows.MessageBox.Show("Loading Default Params!", "Warning", MessageBoxButton.OKCancel, MessageBoxImage.Warning) == MessageBoxResult.Cancel)
            {
                return;
            }
            LoadDefault();

            if (adWindow != null)
            {
                adWindow.m_sMotorParamCfg = m_sMotorParamCfg;
                adWindow.InitUIComponent();
            }

        }

        private void LoadDefault()
        {
            // Clears the controls, then tries Config.pfd in UserConfigFile\Config. If it is
            // accepted, it is shown like any opened file; otherwise the built-in defaults are
            // loaded. The circuit-type controls and the LcpDa rule are applied in both cases.
            ClearUIContent();
            string strPath = Environment.CurrentDirectory + "\\UserConfigFile\\Config\\Config.pfd";
            // Config.pfd holds the built-in defaults; when it is refused or missing, those are loaded.
            if (0 == OpenSpecifyConfig(strPath))
                UpdateUserConfigToUI();
            else
                LoadDefaultConfig();
            CircuitTypeParamDisplay(m_i16SensorMode, m_byCircuitType);

            HandleLcpDaValue();
        }

        private void MenuDebug_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            int nRet = 0;

            // The enabled state of btnDebug decides whether a device counts as connected. When it
            // is disabled, only a warning is shown.
            if (btnDebug.IsEnabled == false)
            {
                System.Windows.MessageBox.Show("please connect device...", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK);
            }
            else
            {
                // The operation type is set before ExecuteDebugOperation is called.
                m_eBtnOptType = E_BtnOptType.eBtn_OPT_DEBUG;
                nRet = ExecuteDebugOperation();
            }
        }

        private void MenuStop_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Here the enabled state of btnStartBw decides whether a device counts as connected;
            // the operation type is set before ExecuteStopOperation runs.
            if (btnStartBw.IsEnabled == false)
            {
                System.Windows.MessageBox.Show("please connect device...", "Warning", MessageBoxButton.OK, MessageBoxImage.Warning, MessageBoxResult.OK);
            }
            else
            {
                m_eBtnOptType = E_BtnOptType.eBtn_OPT_STOP;
                ExecuteStopOperation();
            }
        }

        private void menuAbout_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Builds the about text and shows it in a plain message box.
            string strTip = "FS9236AS2_3hallSensor_FOC_Debugger V1.0.9\r\n\r\n";
            strTip += "https://selmereltech.example\r\n\r\n";
            strTip += "All rights reserved. © 2024 Selmerel Tech.";

            System.Windows.MessageBox.Show(strTip, "About");
        }

        private void MenuSave_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            int conFlag = 0;
            var saveConfig = new SaveFileDialog
            {
                Filter = "pfd files(*.pfd)|*.pfd",
                FilterIndex = 1,
                RestoreDirectory = true
            };

            // The controls are read and the log flag is set before the dialog opens. Cancelling
            // therefore still updates the parameters and m_byLogEn from the screen; only the file
            // write waits for OK.
            ConverUIToParam();

            commonConfigSetting.m_byLogEn = 0;
            if (checkBox_SimulateComm.IsChecked == true)
            {
                commonConfigSetting.m_byLogEn = 1;
            }

            if (saveConfig.ShowDialog() == true)
            {
                UpdateUIDataToUserCfg();
                // As in Window_Closing, the start current is recomputed after the copy into the
                // settings object.
                Duty2Current();

                conFlag = SaveSpecifyConfig(saveConfig.FileName.ToString());
            }
        }
        public string GetSensorModeText(short sensorMode)
        {
            // Maps 1 to "Sensor" and 2 to "Sensorless"; 0 and every other value give "Full".
            // menuOpen_Click uses these names in its mismatch message.
            string str = "";
            switch (sensorMode)
            {
                case 1:
                    str = "Sensor";
                    break;
                case 2:
                    str = "Sensorless";
                    break;
                case 0:
                default:
                    str = "Full";
                    break;
            }
            return str;
        }

    }
	
}
