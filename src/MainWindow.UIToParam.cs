/*
 * Moves the motor settings between the window's controls and m_sMotorParamCfg and m_paramClass.
 * ConverUIToParam reads every control back into those two objects. Init2DefaultConfig fills them
 * with defaults, and ClearUIContent empties the appended combo lists without changing the
 * parameters. The remaining helpers set slider ranges, choose which controls are enabled for a
 * mode, and write derived captions from the stored parameters. Inside ConverUIToParam the order
 * matters: wFreqBase and byControlMode are stored before the later steps that read them back from
 * m_sMotorParamCfg, and m_byPreCtrlMode carries the curve mode last set by
 * HandleCurveCfgSpeedDisplay.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace FT8101Debugger
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Static speed per slider position 0 to 7, one row per frequency-base level. Each entry
        /// gives back its own position through GetStaticSpeed, so position i packs code i.
        /// </summary>
        private static readonly double[][] s_dStaticSpeedTable =
        {
            new double[] { 28, 24, 20, 16, 8, 4, 2, 1 },
            new double[] { 100, 64, 32, 16, 8, 4, 2, 1 },
            new double[] { 0.5, 0.25, 0.167, 0.077, 8, 4, 2, 1 },
        };

        /// <summary>
        /// Reads every settings control back into m_sMotorParamCfg and m_paramClass: the inverse of
        /// HandleParamDisplay, HandleSet6ParamDisplay and m_clsDlgItemSet45.HandleParamDisplay. A
        /// radio group with no checked button leaves its field as it was. Sliders whose value the
        /// display does not set are read from their captions.
        /// </summary>
        private void ConverUIToParam()
        {
            //MOTOR
            m_sMotorParamCfg.m_sMotorParamHwCfg.byJiDuiShu = byte.Parse(textBox_JiDuiShu.Text);
            // Each Parse throws on text that is not a number or is out of range for the target
            // type. The method then stops partway, and the fields written before it keep their new
            // values.
            m_sMotorParamCfg.m_sMotorParamHwCfg.fDianZu = float.Parse(textBox_DianZu.Text);
            m_sMotorParamCfg.m_sMotorParamHwCfg.fDianGan = float.Parse(textBox_DianGan.Text);
            m_sMotorParamCfg.m_sMotorParamHwCfg.fFanDianDongShi = float.Parse(textBox_FanDianDongShi.Text);
            m_sMotorParamCfg.m_sMotorParamHwCfg.fCaiYangDDianZu = float.Parse(textBox_CaiYandDianZu.Text);
            // A combo with no selection has SelectedIndex -1, which the byte cast turns into 255.
            // That is the same no-selection value ClearUIContent puts back.
            m_sMotorParamCfg.m_sMotorParamHwCfg.byFanDaBeiShu = (byte)comboBox_FanDaBeiShu.SelectedIndex;
            m_sMotorParamCfg.m_sMotorParamHwCfg.fRV = float.Parse(textBox_RV.Text);
            // Buttons are given in code order, so the first checked button stores 0 and the second
            // stores 1.
            ReadRadio(ref m_sMotorParamCfg.m_sMotorParamHwCfg.byVdcAdj, radioButton_VdcAdj12, radioButton_VdcAdj65);

            //FOC
            byte bySMPMode = m_sMotorParamCfg.m_sFocParamCfg.bySMPMode;
            // Stored modes 2 and 3 both show as item 1, so they are kept unless another item was
            // chosen.
            int smpIndex = (bySMPMode == 2 || bySMPMode == 3) ? 1 : bySMPMode;
            // Example: with 3 stored, the combo shows item 1, so leaving it on 1 keeps 3. Choosing
            // item 0 stores 0.
            if (comboBox_SMPMode.SelectedIndex != smpIndex)
                m_sMotorParamCfg.m_sFocParamCfg.bySMPMode = (byte)comboBox_SMPMode.SelectedIndex;
            // These enable pairs list the disabled button first, so "Dis" reads as 0 and "En" as
            // 1.
            ReadRadio(ref m_sMotorParamCfg.m_sFocParamCfg.byPllSmoEn, radioButton_PllSmo_Dis, radioButton_PllSmo_En);
            ReadRadio(ref m_sMotorParamCfg.m_sFocParamCfg.byStaPllEn, radioButton_StaPll_Dis, radioButton_StaPll_En);
            // The combo index is stored directly as the code, with no mapping table between them.
            m_sMotorParamCfg.m_sFocParamCfg.bySeg7En = (byte)cmb_SegEn.SelectedIndex;
            ReadRadio(ref m_sMotorParamCfg.m_sFocParamCfg.byAtanEn, radioButton_Atan_Dis, radioButton_Atan_En);
            // This must come before the static speed step below, because GetFreqBaseLevel reads
            // wFreqBase from m_sMotorParamCfg rather than from the slider. The slider's double
            // value is truncated to ushort.
            m_sMotorParamCfg.m_sFocParamCfg.wFreqBase = (ushort)slider_BaseFreq.Value;
            // These values come from the captions beside their sliders, as the summary notes, so
            // the caption text must hold a plain number of the target type.
            m_sMotorParamCfg.m_sFocParamCfg.bySampleTime = byte.Parse(txtBlock_SampleTime.Text);
            m_sMotorParamCfg.m_sFocParamCfg.bySpdBw = byte.Parse(txtBlock_SpdBw.Text);
            m_sMotorParamCfg.m_sFocParamCfg.byEbwMode = byte.Parse(txtBlock_EBwMode.Text);
            m_sMotorParamCfg.m_sFocParamCfg.fLeadAngleSet = float.Parse(txtBlock_LeadAngle.Text);
            m_sMotorParamCfg.m_sFocParamCfg.byEkNum = byte.Parse(txtBlock_EKNum.Text);
            m_sMotorParamCfg.m_sFocParamCfg.byTSMIN = byte.Parse(txtBlock_TSMIN.Text);
            m_sMotorParamCfg.m_sFocParamCfg.fDTSEL = float.Parse(txtBlock_DTSEL.Text);
            m_sMotorParamCfg.m_sFocParamCfg.byKSILDE = byte.Parse(txtBlock_KSILDE.Text);
            // This is parsed as ushort, so text outside 0 to 65535 throws.
            m_sMotorParamCfg.m_sFocParamCfg.wEbw = ushort.Parse(textBox_EBw.Text);
            m_sMotorParamCfg.m_sFocParamCfg.fAtoBw = float.Parse(textBox_AtoBw.Text);
            // The MFP settings live in the hall lead-angle section, even though they are shown
            // with the FOC settings.
            ReadRadio(ref m_sMotorParamCfg.m_sHallLAMfpCfg.byMfpEn, radioBtn_MfpDis, radioBtn_MfpEn);
            m_sMotorParamCfg.m_sHallLAMfpCfg.fMfpEk3 = float.Parse(textBox_MfpEk3.Text);

            //LRPD
            m_sMotorParamCfg.m_sIpdAlignCfg.byRpdAlignEn = (byte)comboBox_RPDAlign.SelectedIndex;
            // The slider positions are cast straight to byte, so the slider range must stay within
            // 0 to 255.
            m_sMotorParamCfg.m_sIpdAlignCfg.byAlignDuty = (byte)slider_AlignDuty.Value;
            m_sMotorParamCfg.m_sIpdAlignCfg.byAlignTime = (byte)slider_AlignTime.Value;
            // The code is the button's position, not its label: the 6us button stores 0 and the
            // 4us button stores 1.
            ReadRadio(ref m_sMotorParamCfg.m_sIpdAlignCfg.byRPD10, radioBtn_RPD10_6us, radioBtn_RPD10_4us);
            ReadRadio(ref m_sMotorParamCfg.m_sIpdAlignCfg.byRPD11, radioBtn_RPD11_2us, radioBtn_RPD11_4us);
            // The RPD12 value is read from the caption beside its slider, not from the slider
            // itself.
            m_sMotorParamCfg.m_sIpdAlignCfg.byRPD123_2 = byte.Parse(textBlock_RPD12.Text);
            ReadRadio(ref m_sMotorParamCfg.m_sIpdAlignCfg.byRPD20, radioBtn_RPD20_6us, radioBtn_RPD20_4us);
            ReadRadio(ref m_sMotorParamCfg.m_sIpdAlignCfg.byRvsAlignEn, radioBtn_RvsAlignEn0, radioBtn_RvsAlignEn1);
            // As with RPD12, RPD21 is read from its caption.
            m_sMotorParamCfg.m_sIpdAlignCfg.byRPD21 = byte.Parse(textBlock_RPD21.Text);

            //STARTCFG
            m_sMotorParamCfg.m_sStartCfg.byControlMode = (byte)comboBox_ContrlMode.SelectedIndex;
            m_sMotorParamCfg.m_sStartCfg.fStartCurrent = float.Parse(textBox_StartCurrent.Text);
            m_sMotorParamCfg.m_sStartCfg.byFocEfreqAccx = byte.Parse(textBlock_EFreQAcc.Text);
            m_sMotorParamCfg.m_sStartCfg.fFocEfreqMinx = float.Parse(textBlock_EFreQMin.Text);
            // Four buttons give codes 0 to 3 in argument order, so the 0x button stores 3, not 0.
            ReadRadio(ref m_sMotorParamCfg.m_sStartCfg.byCloSpeed, radioButton_CloSpeed_1x, radioButton_CloSpeed_2x, radioButton_CloSpeed_4x, radioButton_CloSpeed_0x);
            // The hold codes follow the button order: 1x is 0, 2x is 1, 4x is 2 and 8x is 3.
            ReadRadio(ref m_sMotorParamCfg.m_sStartCfg.byFocEfreqHold, radioButton_EFreQHold_1x, radioButton_EFreQHold_2x, radioButton_EFreQHold_4x, radioButton_EFreQHold_8x);
            // These hall start values sit under STARTCFG but are written into m_sHallParamCfg,
            // read from captions.
            m_sMotorParamCfg.m_sHallParamCfg.byHallStartDuty = byte.Parse(textBolck_startDuty.Text);
            m_sMotorParamCfg.m_sHallParamCfg.byHaDu = byte.Parse(textblock_hall_duty.Text);
            m_sMotorParamCfg.m_sHallParamCfg.byHaTi = byte.Parse(textblock_hall_time.Text);
            m_sMotorParamCfg.m_sHallParamCfg.byHallAlignSpeed = byte.Parse(textblock_hall_align_speed.Text);

            //RUNCFG
            ReadRadio(ref m_sMotorParamCfg.m_sRunCfg.byStaIncTime, radioButton_StaIncTime_1s, radioButton_StaIncTime_2s, radioButton_StaIncTime_4s, radioButton_StaIncTime_6s);
            m_sMotorParamCfg.m_sRunCfg.byStbInc = byte.Parse(textBlock_StbInc.Text);
            m_sMotorParamCfg.m_sRunCfg.byStaInc = byte.Parse(textBlock_StaInc.Text);
            // The four loop gains are parsed with the current culture, which is the same culture
            // ToString uses when filling the boxes.
            m_sMotorParamCfg.m_sRunCfg.fDqKp = Single.Parse(textBox_DQKp.Text);
            m_sMotorParamCfg.m_sRunCfg.fDqKi = Single.Parse(textBox_DQKi.Text);
            m_sMotorParamCfg.m_sRunCfg.fWKp = Single.Parse(textBox_WKp.Text);
            m_sMotorParamCfg.m_sRunCfg.fWKi = Single.Parse(textBox_WKi.Text);
            // Snapping to ticks keeps slider values whole, so the byte cast does not cut off a
            // fraction.
            m_sMotorParamCfg.m_sRunCfg.byTBlock = (byte)slider_tblock.Value;
            // Each of these four enable pairs stores 0 for the first button and 1 for the second.
            ReadRadio(ref m_sMotorParamCfg.m_sRunCfg.byGliBlkEn, radioBtn_GliBlkEn0, radioBtn_GliBlkEn1);
            ReadRadio(ref m_sMotorParamCfg.m_sRunCfg.byLowSpdEn, radioBtn_LowSpdEn0, radioBtn_LowSpdEn1);
            ReadRadio(ref m_sMotorParamCfg.m_sRunCfg.byPwmFltEn, radioBtn_PwmFltEn0, radioBtn_PwmFltEn1);
            ReadRadio(ref m_sMotorParamCfg.m_sRunCfg.byItripSrc, radioBtn_ItripSrc0, radioBtn_ItripSrc1);

            //WINDHANDLE
            m_sMotorParamCfg.m_sWindHandleCfg.byRsdMode = (byte)comboBox_RSDMode.SelectedIndex;
            // The row is the frequency-base level and the column is the slider position. Example:
            // wFreqBase 500 gives level 0, and position 3 gives 16. With wFreqBase 250, position 3
            // gives 0.077. The slider must stay within 0 to 7 to index a row.
            m_sMotorParamCfg.m_sWindHandleCfg.dStaticSpeed = s_dStaticSpeedTable[GetFreqBaseLevel()][(int)slider_StaticSpeed.Value];
            m_sMotorParamCfg.m_sWindHandleCfg.byRsdBrakeEn = (byte)comboBox_RsdBrakeEn.SelectedIndex;
            // The codes follow the button order: 1x is 0 up to 8x is 3.
            ReadRadio(ref m_sMotorParamCfg.m_sWindHandleCfg.byForwardStaSpeed, radioBtn_ForwardStaSpeed_1x, radioBtn_ForwardStaSpeed_2x, radioBtn_ForwardStaSpeed_4x, radioBtn_ForwardStaSpeed_8x);
            // The reverse-brake speed code is the raw slider position;
            // DisplayReverseBrakeSpeedText shows it in rpm.
            m_sMotorParamCfg.m_sWindHandleCfg.byRevBrakeSpeed = (byte)slider_ReverseBrakeSpeed.Value;
            // The ISD filter choice sits on the wind-handling tab but is stored in
            // m_sOtherParamS5Cfg.
            ReadRadio(ref m_sMotorParamCfg.m_sOtherParamS5Cfg.byIsdFltSel, radioBtn_IsdFltSel0, radioBtn_IsdFltSel1, radioBtn_IsdFltSel2, radioBtn_IsdFltSel3);

            //PROTECTCFG
            m_sMotorParamCfg.m_sProtectCfg.byFaultRecovTimes = (byte)comboBox_FaultRestoreTimes.SelectedIndex;
            // The three lock protections and the loss-phase protection each store 0 for the "Dis"
            // button and 1 for the "En" button.
            ReadRadio(ref m_sMotorParamCfg.m_sProtectCfg.byLock0, radioBtn_Lock0Dis, radioBtn_Lock0En);
            ReadRadio(ref m_sMotorParamCfg.m_sProtectCfg.byLock1, radioBtn_Lock1Dis, radioBtn_Lock1En);
            ReadRadio(ref m_sMotorParamCfg.m_sProtectCfg.byLock2, radioBtn_Lock2Dis, radioBtn_Lock2En);
            ReadRadio(ref m_sMotorParamCfg.m_sProtectCfg.byLossPhaseEn, radioBtn_LossPhaseDis, radioBtn_LossPhaseEn);
            // In the hall modes CheckHallMDSelectionChange disables this box, and
            // ShowLockMinSpeedValue fills it with a computed speed that is still parsed here.
            m_sMotorParamCfg.m_sProtectCfg.wLockMinSpeed = UInt32.Parse(textBox_LockMinSpeed.Text);
            m_sMotorParamCfg.m_sProtectCfg.wLocMaxSpeed = UInt32.Parse(textBox_LockMaxSpeed.Text);
            m_sMotorParamCfg.m_sProtectCfg.fLpNorhCurrent = float.Parse(textBox_LPNorhCur.Text);
            m_sMotorParamCfg.m_sProtectCfg.byLockEmfThd = byte.Parse(textBlock_LockEmfThd.Text);
            // The lock EMF is read as a decimal value, while the EMF threshold on the line above
            // comes from a caption.
            m_sMotorParamCfg.m_sProtectCfg.fLockEmf = float.Parse(TextBox_LockEmf.Text);
            // The over-temperature and LTP adjustments are combo indices.
            m_sMotorParamCfg.m_sProtectCfg.byOtpAdj = (byte)comboBox_OtpAdj.SelectedIndex;
            m_sMotorParamCfg.m_sProtectCfg.byLtpAdj = (byte)comboBox_LtpAdj.SelectedIndex;

            //OTHERCFG
            // bySpdCtrlMd follows the combo through comboBox_SpdCtrlMD_SelectionChanged, so a mode
            // forced for one download stays. The hysteresis pair belongs to byPwmOnoffhysClk in
            // speed control mode 3, as in the display.
            if (comboBox_SpdCtrlMD.SelectedIndex == 3)
                ReadRadio(ref m_sMotorParamCfg.m_sRunCfg.byPwmOnoffhysClk, radioButton_PwmOnOffhys0, radioButton_PwmOnOffhys1);
            else
                ReadRadio(ref m_sMotorParamCfg.m_sRunCfg.byPwmOnoffhys, radioButton_PwmOnOffhys0, radioButton_PwmOnOffhys1);
            // The quick-start flag uses the usual disabled-first pair.
            ReadRadio(ref m_sMotorParamCfg.m_sOhterCfg.byQuickSta, radioBtn_QuickStaDis, radioBtn_QuickStaEn);
            // The FG divider, multiplier and read-mode codes are combo indices in list order.
            m_sMotorParamCfg.m_sOhterCfg.byStartClk = (byte)comboBox_StartClk.SelectedIndex;
            m_sMotorParamCfg.m_sOhterCfg.byFgDiv = (byte)comboBox_FgDiv.SelectedIndex;
            m_sMotorParamCfg.m_sOhterCfg.byFgMul = (byte)comboBox_FgMul.SelectedIndex;
            m_sMotorParamCfg.m_sOhterCfg.byFgRdMd = (byte)comboBox_FgRdMd.SelectedIndex;
            ReadRadio(ref m_sMotorParamCfg.m_sOhterCfg.byFgIdleSet, radioBtn_FgIdleSetDis, radioBtn_FgIdleSetEn);
            // A sleep combo with no selection stores 255.
            m_sMotorParamCfg.m_sOhterCfg.bySlpDis = (byte)comboBox_SlpDis.SelectedIndex;

            //EXTENDCFG
            m_sMotorParamCfg.m_sExtendCfg.bySpeedVSet = (byte)comboBox_SpeedVSet.SelectedIndex;
            // The voltage codes follow the argument order, not the voltage: 4.5V is 0, 5.0V is 1,
            // 3.0V is 2 and 4.0V is 3.
            ReadRadio(ref m_sMotorParamCfg.m_sExtendCfg.byVRefSel, radioBtn_45V, radioBtn_50V, radioBtn_30V, radioBtn_40V);
            // Parsed as UInt32, so a negative or fractional entry throws.
            m_sMotorParamCfg.m_sExtendCfg.wLimitSpeed = UInt32.Parse(textBox_LimitSpeed.Text);
            // The register boxes hold hexadecimal text, so "1F" stores 31. Values above FF throw
            // OverflowException.
            m_sMotorParamCfg.m_sExtendCfg.byAddr_BC = Convert.ToByte(textBox_RegBC.Text, 16);
            m_sMotorParamCfg.m_sExtendCfg.byAddr_BD = Convert.ToByte(textBox_RegBD.Text, 16);
            // FG time codes follow the button order, 0.4s through 1.6s giving 0 to 3.
            ReadRadio(ref m_sMotorParamCfg.m_sExtendCfg.byFgTimeSel, radioBtn_04s, radioBtn_08s, radioBtn_12s, radioBtn_16s);

            //CURVE: the min/max boxes hold the fields of the current control mode
            switch (m_sMotorParamCfg.m_sStartCfg.byControlMode)
            {
                // Mode 0 reads the boxes as duty values in percent.
                case 0:
                    m_sMotorParamCfg.m_sTargetSpdCurve.fMinSpeedVol = float.Parse(textBox_MinSpeed.Text);
                    m_sMotorParamCfg.m_sTargetSpdCurve.fMaxSpeedVol = float.Parse(textBox_MaxSpeed.Text);
                    break;
                // Mode 1 reads the boxes as currents in amps.
                case 1:
                    m_sMotorParamCfg.m_sTargetSpdCurve.fMinCurrent = float.Parse(textBox_MinSpeed.Text);
                    m_sMotorParamCfg.m_sTargetSpdCurve.fMaxCurrent = float.Parse(textBox_MaxSpeed.Text);
                    break;
                // Mode 2 reads the boxes as speeds: the minimum must fit a ushort, while the
                // maximum is parsed as uint.
                case 2:
                    m_sMotorParamCfg.m_sTargetSpdCurve.wMinSpeed = ushort.Parse(textBox_MinSpeed.Text);
                    m_sMotorParamCfg.m_sTargetSpdCurve.wMaxSpeed = uint.Parse(textBox_MaxSpeed.Text);
                    break;
                // Mode 3, and any other code including 255 from an empty combo, reads the boxes as
                // powers.
                default:
                    m_sMotorParamCfg.m_sTargetSpdCurve.fMinPower = float.Parse(textBox_MinSpeed.Text);
                    m_sMotorParamCfg.m_sTargetSpdCurve.fMaxPower = float.Parse(textBox_MaxSpeed.Text);
                    break;
            }
            // m_byPreCtrlMode is the mode HandleCurveCfgSpeedDisplay last used to fill the boxes,
            // which can differ from the byControlMode chosen above.
            m_sMotorParamCfg.m_sTargetSpdCurve.byPreCtrlMode = m_byPreCtrlMode;
            // The X maximum is the slider position, which Init2DefaultConfig sets to 127 by
            // default.
            m_sMotorParamCfg.m_sTargetSpdCurve.byX_Max = (byte)slider_XMax.Value;
            m_sMotorParamCfg.m_sTargetSpdCurve.byXON0 = byte.Parse(textBox_XON0.Text);
            m_sMotorParamCfg.m_sTargetSpdCurve.byX_ON = byte.Parse(textBox_XON.Text);

            //USER
            m_sMotorParamCfg.m_sUserStatusInfoCfg.bySpdCtrl = byte.Parse(textBox_SpdCtrl.Text);
            // The debug mode follows the order of its four buttons, 0 to 3.
            ReadRadio(ref m_sMotorParamCfg.m_sUserStatusInfoCfg.byDbgMd, radioBtn_dbgmd0, radioBtn_dbgmd1, radioBtn_dbgmd2, radioBtn_dbgmd3);
            ReadRadio(ref m_sMotorParamCfg.m_sUserStatusInfoCfg.byMotorDir, radioBtn_MotorDirDis, radioBtn_MotorDirEn);
            ReadRadio(ref m_sMotorParamCfg.m_sUserStatusInfoCfg.byPwmEn, radioBtn_PwmDis, radioBtn_PwmEn);
            // The two debug output selections are combo indices.
            m_sMotorParamCfg.m_sUserStatusInfoCfg.byFDS0 = (byte)comboBox_FocDebug12.SelectedIndex;
            m_sMotorParamCfg.m_sUserStatusInfoCfg.byFDS1 = (byte)comboBox_FocDebug34.SelectedIndex;
            // The slave ID and UID1 boxes hold hexadecimal text, as the register boxes do.
            m_sMotorParamCfg.m_sUserStatusInfoCfg.bySlaveId = Convert.ToByte(textBox_SlvID.Text, 16);
            m_sMotorParamCfg.m_sUserStatusInfoCfg.UID1 = Convert.ToByte(textBox_UID1.Text, 16);

            //ONOFF TEST
            m_sMotorParamCfg.m_sOnOffTestCfg.byStartDuty = Convert.ToByte(textBox_StartDuty.Text, 10);
            m_sMotorParamCfg.m_sOnOffTestCfg.byStartDuration = Convert.ToByte(textBox_StartDurationTime.Text, 10);
            m_sMotorParamCfg.m_sOnOffTestCfg.byStopDuty = Convert.ToByte(textBox_StopDuty.Text, 10);
            m_sMotorParamCfg.m_sOnOffTestCfg.byStopDuration = Convert.ToByte(textBox_StopDurationTime.Text, 10);
            // The cycle count is a ushort, which limits it to 0 to 65535.
            m_sMotorParamCfg.m_sOnOffTestCfg.wTotalSetCnt = Convert.ToUInt16(textBox_TotalOnOffCnt.Text, 10);
            // IsChecked is a nullable bool, so an unchecked or indeterminate box stores 0.
            m_sMotorParamCfg.m_sOnOffTestCfg.byOnOffTestEn = (byte)(checkBox_EnNewOnOffTest.IsChecked == true ? 1 : 0);
            m_sMotorParamCfg.m_sOnOffTestCfg.byDirSwitch = (byte)(checkBox_DirSwitch.IsChecked == true ? 1 : 0);

            //HALL
            byte byCCModel = (byte)comboBox_HallMode.SelectedIndex;
            // Same index-to-mode mapping as comboBox_HallMode_SelectionChanged.
            if (m_i16SensorMode == 2)
                m_sMotorParamCfg.m_sHallParamCfg.byHallMd = (byte)((byCCModel > 1) ? (byCCModel * 2) - 1 : byCCModel);
            else
                m_sMotorParamCfg.m_sHallParamCfg.byHallMd = (byte)((byCCModel == 3) ? 7 : ((byCCModel == 2) ? 5 : byCCModel));
            // The three buttons stand for codes 0, 1 and 3, with no code 2. A button's position
            // would not give its code, so this is an explicit chain rather than ReadRadio, and
            // with none checked the code is left unchanged.
            if (radioBtn_HallComMd0.IsChecked == true) m_sMotorParamCfg.m_sHallParamCfg.byHallComMd = 0;
            else if (radioBtn_HallComMd1.IsChecked == true) m_sMotorParamCfg.m_sHallParamCfg.byHallComMd = 1;
            else if (radioBtn_HallComMd3.IsChecked == true) m_sMotorParamCfg.m_sHallParamCfg.byHallComMd = 3;
            // The three hall inversion flags each store 0 for "Dis" and 1 for "En".
            ReadRadio(ref m_sMotorParamCfg.m_sHallParamCfg.byHall0RevEn, radioBtn_Hall0RevDis, radioBtn_Hall0RevEn);
            ReadRadio(ref m_sMotorParamCfg.m_sHallParamCfg.byHall1RevEn, radioBtn_Hall1RevDis, radioBtn_Hall1RevEn);
            ReadRadio(ref m_sMotorParamCfg.m_sHallParamCfg.byHall2RevEn, radioBtn_Hall2RevDis, radioBtn_Hall2RevEn);
            m_sMotorParamCfg.m_sHallParamCfg.byHallFgMd = (byte)comboBox_HallFgMd.SelectedIndex;
            // The hall option pairs below are what CalculateParam packs in the hall modes.
            // CheckHallMDSelectionChange enables them only when the hall mode's low three bits are
            // not zero.
            ReadRadio(ref m_sMotorParamCfg.m_sHallParamCfg.byHallForMd, radioBtn_HallForMdDis, radioBtn_HallForMDEn);
            ReadRadio(ref m_sMotorParamCfg.m_sHallParamCfg.byHallStaMd, radioBtn_HallStaMdDis, radioBtn_HallStaMdEn);
            ReadRadio(ref m_sMotorParamCfg.m_sHallParamCfg.byHallCorMd, radioBtn_HallCorMdDis, radioBtn_HallCorMdEn);
            ReadRadio(ref m_sMotorParamCfg.m_sHallParamCfg.byHallPllEn, radioBtn_HallPllDis, radioBtn_HallPllEn);
            ReadRadio(ref m_sMotorParamCfg.m_sHallParamCfg.byHallLockSwi, radioBtn_HallLockSwiDis, radioBtn_HallLockSwiEn);
            ReadRadio(ref m_sMotorParamCfg.m_sHallParamCfg.byHallStaOp, radioBtn_HallStaOpDis, radioBtn_HallStaOpEn);
            ReadRadio(ref m_sMotorParamCfg.m_sHallParamCfg.byHallCalMd, radioBtn_HallCalMdDis, radioBtn_HallCallMdEn);
            ReadRadio(ref m_sMotorParamCfg.m_sHallParamCfg.byHallSvMd, radioBtn_HallSvMdDis, radioBtn_HallSvMdEn);
            ReadRadio(ref m_sMotorParamCfg.m_sHallParamCfg.byHallLockExt, radioBtn_HallLockExtDis, radioBtn_HallLockExtEn);
            ReadRadio(ref m_sMotorParamCfg.m_sHallParamCfg.byHallLimSel, radioBtn_HallLimSel0, radioBtn_HallLimSel1);
            ReadRadio(ref m_sMotorParamCfg.m_sHallParamCfg.byHallRsv1, radioBtn_HallRsv1_0, radioBtn_HallRsv1_1);
            // The hall pull-up flag sits with the hall options on screen but is stored in
            // m_sHallLAMfpCfg.
            ReadRadio(ref m_sMotorParamCfg.m_sHallLAMfpCfg.byHallPu, radioBtn_HallPu0, radioBtn_HallPu1);
            // The hall lock selection keeps the slider value as a float. ShowLockMinSpeedValue
            // turns it into a code through GetHallLockSelByIdx.
            m_sMotorParamCfg.m_sHallParamCfg.fHallLockSel = (float)slider_HallLockSel.Value;
            m_sMotorParamCfg.m_sHallParamCfg.byHallSwiMd = (byte)slider_HallSwiMd.Value;
            // The nine lead-angle points are the slider positions cast to byte.
            m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA0 = (byte)slider_HallLa0.Value;
            m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA125 = (byte)slider_HallLa125.Value;
            m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA250 = (byte)slider_HallLa250.Value;
            m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA375 = (byte)slider_HallLa375.Value;
            m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA500 = (byte)slider_HallLa500.Value;
            m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA625 = (byte)slider_HallLa625.Value;
            m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA750 = (byte)slider_HallLa750.Value;
            m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA875 = (byte)slider_HallLa875.Value;
            m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA999 = (byte)slider_HallLa999.Value;

            //PROTECTION TAB
            m_sMotorParamCfg.m_sOtherParamS5Cfg.byLimitEn = (byte)com_LimitEn.SelectedIndex;
            m_sMotorParamCfg.m_sOtherParamS5Cfg.byLimitITrip = (byte)slider_LimitITrip.Value;
            m_sMotorParamCfg.m_sOtherParamS5Cfg.byLimitSel = (byte)slider_LimitSel.Value;
            ReadRadio(ref m_sMotorParamCfg.m_sOtherParamS5Cfg.byITripEn, radioBtn_ITripEn0, radioBtn_ITripEn1);
            ReadRadio(ref m_sMotorParamCfg.m_sOtherParamS5Cfg.byOcpDis, radioBtn_OcpDis0, radioBtn_OcpDis1);
            // Three buttons give the codes 0 to 2 for the OCP mode.
            ReadRadio(ref m_sMotorParamCfg.m_sOtherParamS5Cfg.byOcpMod, radioBtn_OcpMod0, radioBtn_OcpMod1, radioBtn_OcpMod2);
            ReadRadio(ref m_sMotorParamCfg.m_sOtherParamS5Cfg.byOcpSel, radioBtn_OcpSel0, radioBtn_OcpSel1, radioBtn_OcpSel2, radioBtn_OcpSel3);
            // The OUVP threshold pair is stored in m_sHallLAMfpCfg, not in m_sOtherParamS5Cfg with
            // the other protections.
            ReadRadio(ref m_sMotorParamCfg.m_sHallLAMfpCfg.byOuvpThr, radioBtn_OuvpThr0, radioBtn_OuvpThr1);
            m_sMotorParamCfg.m_sOtherParamS5Cfg.byOvpThr = (byte)slider_OvpThr.Value;
            m_sMotorParamCfg.m_sOtherParamS5Cfg.byUvpThr = (byte)slider_UvpThr.Value;
            m_sMotorParamCfg.m_sOtherParamS5Cfg.byOcpDa = byte.Parse(textBox_OcpDa.Text);
            // The speed block fields are wider than a byte, but byte.Parse limits their text to 0
            // to 255.
            m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlk0 = byte.Parse(textBox_SpdBlk0.Text);
            m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlk1 = byte.Parse(textBox_SpdBlk1.Text);
            m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlk2 = byte.Parse(textBox_SpdBlk2.Text);
            m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlkWid = byte.Parse(textBox_SpdBlkWid.Text);
            // The compensation selection is the slider position.
            m_sMotorParamCfg.m_sOtherParamS5Cfg.byTheCompSel = (byte)slider_TheCompSel.Value;
            // Init2DefaultConfig defaults this comparator mode to 8, so the combo list needs at
            // least nine items for that default to show.
            m_sMotorParamCfg.m_sOtherParamS5Cfg.byCmp0ModSel = (byte)comboBox_CmpModeSel.SelectedIndex;
            ReadRadio(ref m_sMotorParamCfg.m_sOtherParamS5Cfg.byITripRe, radioBtn_IripRe0, radioBtn_IripRe1);
            ReadRadio(ref m_sMotorParamCfg.m_sOtherParamS5Cfg.byEtcEn, radioBtn_EtcEn0, radioBtn_EtcEn1);
            // The carrier selection is stored in m_sHallLAMfpCfg, with codes 0 to 3 in button
            // order.
            ReadRadio(ref m_sMotorParamCfg.m_sHallLAMfpCfg.byCarrierSel, radioBtn_CarrierSel0, radioBtn_CarrierSel1, radioBtn_CarrierSel2, radioBtn_CarrierSel3);
            ReadRadio(ref m_sMotorParamCfg.m_sOtherParamS5Cfg.byMcOffSel, radioBtn_McOffSel0, radioBtn_McOffSel1, radioBtn_McOffSel2, radioBtn_McOffSel3);
            ReadRadio(ref m_sMotorParamCfg.m_sOtherParamS5Cfg.byPwrFltSel, radioBtn_PwrFltSel0, radioBtn_PwrFltSel1, radioBtn_PwrFltSel2, radioBtn_PwrFltSel3);
            // The comparator hysteresis codes follow the four buttons in order.
            ReadRadio(ref m_sMotorParamCfg.m_sOtherParamS5Cfg.byCmp0Hys, radioBtn_Cmp0Phy0, radioBtn_Cmp0Phy1, radioBtn_Cmp0Phy2, radioBtn_Cmp0Phy3);
            ReadRadio(ref m_sMotorParamCfg.m_sOtherParamS5Cfg.byDirInv, radioBtn_DirInv0, radioBtn_DirInv1);
            ReadRadio(ref m_sMotorParamCfg.m_sOtherParamS5Cfg.byDirEn0, radioBtn_DirEn00, radioBtn_DirEn01);
            ReadRadio(ref m_sMotorParamCfg.m_sOtherParamS5Cfg.byUdcUqEn, radioBtn_UdcUqEn0, radioBtn_UdcUqEn1);
            ReadRadio(ref m_sMotorParamCfg.m_sOtherParamS5Cfg.byUdcBwEn, radioBtn_udcBwDis, radioBtn_udcBwEn);
            // The bandwidth code comes from the slider, while the value from textBox_udcBW on the
            // next line is a float parsed into fludcDianGan.
            m_sMotorParamCfg.m_sOtherParamS5Cfg.byUdcBw = (byte)slider_udcBW.Value;
            m_sMotorParamCfg.m_sOtherParamS5Cfg.fludcDianGan = float.Parse(textBox_udcBW.Text);
            // The RDS pull-up pair is stored in m_sHallLAMfpCfg.
            ReadRadio(ref m_sMotorParamCfg.m_sHallLAMfpCfg.byRdsPu, radioBtn_RdsPu0, radioBtn_RdsPu1);

            //SET6 (m_paramClass)
            if (radioBtn_FgMod0.IsChecked == true) m_paramClass.FgMod = 0;
            else if (radioBtn_FgMod1.IsChecked == true) m_paramClass.FgMod = 1;
            // As with the other m_paramClass radio pairs, a pair with neither button checked
            // leaves its value unchanged.
            if (radioBtn_FgPu0.IsChecked == true) m_paramClass.FgPu = 0;
            else if (radioBtn_FgPu1.IsChecked == true) m_paramClass.FgPu = 1;
            if (radioBtn_ThecompMd0.IsChecked == true) m_paramClass.ThecompMd = 0;
            else if (radioBtn_ThecompMd1.IsChecked == true) m_paramClass.ThecompMd = 1;
            // The OTP disable flag is 0 for its first button and 1 for its second.
            if (radioBtn_OtpDis0.IsChecked == true) m_paramClass.OtpDis = 0;
            else if (radioBtn_OtpDis1.IsChecked == true) m_paramClass.OtpDis = 1;
            // The four SET6 selections are combo indices. Init2DefaultConfig's defaults, for
            // example LtpSel 3 and ChargeSel 2, are positions in these lists.
            m_paramClass.LtpSel = (byte)comboBox_LtpSel.SelectedIndex;
            m_paramClass.LcpSel = (byte)comboBox_LcpSel.SelectedIndex;
            m_paramClass.ChargeSel = (byte)comboBox_chargesel.SelectedIndex;
            m_paramClass.LowSpdSel = (byte)cmb_LowSpdSel.SelectedIndex;
            // LcpDa is decimal text here, even though its default is written 0x3F, which is 63.
            m_paramClass.LcpDa = byte.Parse(textBox_LcpDa.Text);

            //REGISTER TAB
            m_sMotorParamCfg.m_sExtendCfg.byAddr_A8 = Convert.ToByte(textBox_A8.Text, 16);
            m_sMotorParamCfg.m_sExtendCfg.byAddr_A9 = Convert.ToByte(textBox_A9.Text, 16);
            m_sMotorParamCfg.m_sExtendCfg.byAddr_AA = Convert.ToByte(textBox_AA.Text, 16);
            m_sMotorParamCfg.m_sExtendCfg.byAddr_AB = Convert.ToByte(textBox_AB.Text, 16);
            m_sMotorParamCfg.m_sExtendCfg.byAddr_AC = Convert.ToByte(textBox_AC.Text, 16);
            m_sMotorParamCfg.m_sExtendCfg.byAddr_AD = Convert.ToByte(textBox_AD.Text, 16);
            m_sMotorParamCfg.m_sExtendCfg.byAddr_AE = Convert.ToByte(textBox_AE.Text, 16);
            m_sMotorParamCfg.m_sExtendCfg.byAddr_AF = Convert.ToByte(textBox_AF.Text, 16);
            m_sMotorParamCfg.m_sExtendCfg.byAddr_B0 = Convert.ToByte(textBox_B0.Text, 16);
            m_sMotorParamCfg.m_sExtendCfg.byAddr_B1 = Convert.ToByte(textBox_B1.Text, 16);
            m_sMotorParamCfg.m_sExtendCfg.byAddr_B2 = Convert.ToByte(textBox_B2.Text, 16);
            m_sMotorParamCfg.m_sExtendCfg.byAddr_B3 = Convert.ToByte(textBox_B3.Text, 16);
            m_sMotorParamCfg.m_sExtendCfg.byAddr_B4 = Convert.ToByte(textBox_B4.Text, 16);
            m_sMotorParamCfg.m_sExtendCfg.byAddr_B5 = Convert.ToByte(textBox_B5.Text, 16);
            m_sMotorParamCfg.m_sExtendCfg.byAddr_B6 = Convert.ToByte(textBox_B6.Text, 16);
            m_sMotorParamCfg.m_sExtendCfg.byAddr_B7 = Convert.ToByte(textBox_B7.Text, 16);
            m_sMotorParamCfg.m_sExtendCfg.byAddr_94 = Convert.ToByte(textBox_94.Text, 16);
            // fMpf_K3 is the one decimal float among the hex register boxes.
            m_sMotorParamCfg.m_sExtendCfg.fMpf_K3 = float.Parse(textBox_mpf_k3.Text);
            m_sMotorParamCfg.m_sExtendCfg.byAddr_B8 = Convert.ToByte(textBox_B8.Text, 16);
            m_sMotorParamCfg.m_sExtendCfg.byAddr_B9 = Convert.ToByte(textBox_B9.Text, 16);
            m_sMotorParamCfg.m_sExtendCfg.byAddr_BA = Convert.ToByte(textBox_BA.Text, 16);
            m_sMotorParamCfg.m_sExtendCfg.byAddr_BB = Convert.ToByte(textBox_BB.Text, 16);
            // The BC and BD registers are read on the extend settings above rather than in this
            // list.
            m_sMotorParamCfg.m_sExtendCfg.byAddr_BE = Convert.ToByte(textBox_BE.Text, 16);
            m_sMotorParamCfg.m_sExtendCfg.byAddr_BF = Convert.ToByte(textBox_BF.Text, 16);
            m_sMotorParamCfg.m_sExtendCfg.byAddr_97 = Convert.ToByte(textBox_97.Text, 16);
            m_sMotorParamCfg.m_sExtendCfg.byAddr_98 = Convert.ToByte(textBox_98.Text, 16);
            m_sMotorParamCfg.m_sExtendCfg.byAddr_99 = Convert.ToByte(textBox_99.Text, 16);
            m_sMotorParamCfg.m_sExtendCfg.byAddr_9A = Convert.ToByte(textBox_9A.Text, 16);
            m_sMotorParamCfg.m_sExtendCfg.byAddr_9B = Convert.ToByte(textBox_9B.Text, 16);
            m_sMotorParamCfg.m_sExtendCfg.byAddr_A1 = Convert.ToByte(textBox_A1.Text, 16);
            m_sMotorParamCfg.m_sExtendCfg.byAddr_A2 = Convert.ToByte(textBox_A2.Text, 16);
        }

        /// <summary>
        /// Fills m_sMotorParamCfg and m_paramClass with the built-in defaults. Values that have a
        /// default text in the application resources are parsed from it the way their validators
        /// parse the boxes; the special register set is left as it is.
        /// </summary>
        private void Init2DefaultConfig()
        {
            // A new instance replaces the whole section, so every field not assigned below keeps
            // the value the new instance starts with.
            m_sMotorParamCfg.m_sHallParamCfg = new ParamStructureDef.S_HallParamCfg();
            // Hall mode 1 has a non-zero low three bits, so CheckHallMDSelectionChange treats the
            // default as a hall mode.
            m_sMotorParamCfg.m_sHallParamCfg.byHallMd = 1;

            m_sMotorParamCfg.m_sHallLAMfpCfg = new ParamStructureDef.S_HallLeadAngelMfpCfg();

            m_sMotorParamCfg.m_sOtherParamS5Cfg = new ParamStructureDef.S_OhterParamS5Cfg();
            // These are the non-zero defaults of the S5 section; every other field of it keeps its
            // initial value.
            m_sMotorParamCfg.m_sOtherParamS5Cfg.byPwrFltSel = 1;
            m_sMotorParamCfg.m_sOtherParamS5Cfg.byITripRe = 1;
            m_sMotorParamCfg.m_sOtherParamS5Cfg.byDirEn0 = 1;
            // The comparator mode 8 is stored as the combo index ConverUIToParam reads back.
            m_sMotorParamCfg.m_sOtherParamS5Cfg.byCmp0ModSel = 8;

            m_sMotorParamCfg.m_sMotorParamHwCfg = new ParamStructureDef.S_MotorParamHwCfg();
            // FindResource throws when the key is missing, and the string cast requires each
            // default resource to be a string. Each parse uses the current culture.
            m_sMotorParamCfg.m_sMotorParamHwCfg.byJiDuiShu = byte.Parse((string)this.FindResource("TextBox_JiDuiShu"));
            m_sMotorParamCfg.m_sMotorParamHwCfg.fDianZu = float.Parse((string)this.FindResource("TextBox_DianZu"));
            m_sMotorParamCfg.m_sMotorParamHwCfg.fDianGan = float.Parse((string)this.FindResource("TextBox_DianGan"));
            m_sMotorParamCfg.m_sMotorParamHwCfg.fFanDianDongShi = float.Parse((string)this.FindResource("TextBox_FanDianDongShi"));
            m_sMotorParamCfg.m_sMotorParamHwCfg.fCaiYangDDianZu = float.Parse((string)this.FindResource("TextBox_CaiYandDianZu"));
            m_sMotorParamCfg.m_sMotorParamHwCfg.fRV = float.Parse((string)this.FindResource("TextBox_RV"));
            // This must come after fDianGan is parsed, because it copies the parsed inductance
            // into fludcDianGan.
            m_sMotorParamCfg.m_sOtherParamS5Cfg.fludcDianGan = m_sMotorParamCfg.m_sMotorParamHwCfg.fDianGan;

            m_sMotorParamCfg.m_sFocParamCfg = new ParamStructureDef.S_FocParamCfg();
            m_sMotorParamCfg.m_sFocParamCfg.byAtanEn = 1;
            // A frequency base of 500 gives level 0 in GetFreqBaseLevel, which matches the table
            // row used for dStaticSpeed below.
            m_sMotorParamCfg.m_sFocParamCfg.wFreqBase = 500;
            m_sMotorParamCfg.m_sFocParamCfg.fDTSEL = 1.0f;
            // The EBW default is parsed as a ushort, the same type ConverUIToParam uses for
            // textBox_EBw.
            m_sMotorParamCfg.m_sFocParamCfg.wEbw = ushort.Parse((string)this.FindResource("Cfg_FocEbwTxtBox"));
            m_sMotorParamCfg.m_sFocParamCfg.fAtoBw = float.Parse((string)this.FindResource("Cfg_FocAtoBw"));

            m_sMotorParamCfg.m_sIpdAlignCfg = new ParamStructureDef.S_RpdAlignCfg();
            // An align duty of 1 must lie inside slider_AlignDuty's range for the display to show
            // it.
            m_sMotorParamCfg.m_sIpdAlignCfg.byAlignDuty = 1;

            m_sMotorParamCfg.m_sStartCfg = new ParamStructureDef.S_StartCfg();
            // The start current default comes from resources, while the other start fields keep
            // their initial values.
            m_sMotorParamCfg.m_sStartCfg.fStartCurrent = float.Parse((string)this.FindResource("Cfg_StartCurrent"));

            m_sMotorParamCfg.m_sRunCfg = new ParamStructureDef.S_RunCfg();
            // The only fixed run default is byStbInc 2; the four loop gains come from resources.
            m_sMotorParamCfg.m_sRunCfg.byStbInc = 2;
            m_sMotorParamCfg.m_sRunCfg.fDqKp = Single.Parse((string)this.FindResource("Cfg_RunDQKP"));
            m_sMotorParamCfg.m_sRunCfg.fDqKi = Single.Parse((string)this.FindResource("Cfg_RunDQKI"));
            m_sMotorParamCfg.m_sRunCfg.fWKp = Single.Parse((string)this.FindResource("Cfg_RunWKP"));
            m_sMotorParamCfg.m_sRunCfg.fWKi = Single.Parse((string)this.FindResource("Cfg_RunWKI"));

            m_sMotorParamCfg.m_sExtendCfg = new ParamStructureDef.S_ExtendParamCfg();
            // The limit speed default is parsed as UInt32, matching textBox_LimitSpeed.
            m_sMotorParamCfg.m_sExtendCfg.wLimitSpeed = UInt32.Parse((string)this.FindResource("Cfg_RunLimitSpeed"));

            m_sMotorParamCfg.m_sTargetSpdCurve = new ParamStructureDef.S_TargetSpeedCurveCfg();
            // The default is parsed as UInt16 and then narrowed to byte, so only the low eight
            // bits are kept: 300 would become 44.
            m_sMotorParamCfg.m_sTargetSpdCurve.byXON0 = (byte)UInt16.Parse((string)this.FindResource("Cfg_CurveCfgXON0Def"));
            m_sMotorParamCfg.m_sTargetSpdCurve.byX_ON = (byte)UInt16.Parse((string)this.FindResource("Cfg_CurveCfgXONDef"));
            // 127 is the X maximum default.
            m_sMotorParamCfg.m_sTargetSpdCurve.byX_Max = 127;
            // All four control modes' curve end points get defaults, so whichever mode
            // HandleCurveCfgSpeedDisplay shows has values to show.
            m_sMotorParamCfg.m_sTargetSpdCurve.fMaxSpeedVol = 100;
            m_sMotorParamCfg.m_sTargetSpdCurve.fMinCurrent = float.Parse((string)this.FindResource("Cfg_RunMinCurrent"));
            m_sMotorParamCfg.m_sTargetSpdCurve.fMaxCurrent = float.Parse((string)this.FindResource("Cfg_RunMaxCurrent"));
            m_sMotorParamCfg.m_sTargetSpdCurve.wMinSpeed = ushort.Parse((string)this.FindResource("Cfg_RunMinSpeed"));
            m_sMotorParamCfg.m_sTargetSpdCurve.wMaxSpeed = uint.Parse((string)this.FindResource("Cfg_RunMaxSpeed"));
            m_sMotorParamCfg.m_sTargetSpdCurve.fMinPower = float.Parse((string)this.FindResource("Cfg_RunMinPower"));
            m_sMotorParamCfg.m_sTargetSpdCurve.fMaxPower = float.Parse((string)this.FindResource("Cfg_RunMaxPower"));

            m_sMotorParamCfg.m_sOhterCfg = new ParamStructureDef.S_OtherCfg();
            // bySpdCtrlMd starts at 1; after that comboBox_SpdCtrlMD_SelectionChanged keeps it in
            // step with the combo.
            m_sMotorParamCfg.m_sOhterCfg.bySpdCtrlMd = 1;

            m_sMotorParamCfg.m_sProtectCfg = new ParamStructureDef.S_ProtectCfg();
            // The lock speeds are parsed as UInt32, the same type ConverUIToParam uses.
            m_sMotorParamCfg.m_sProtectCfg.wLockMinSpeed = UInt32.Parse((string)this.FindResource("Cfg_PtLockMinSpeed"));
            m_sMotorParamCfg.m_sProtectCfg.wLocMaxSpeed = UInt32.Parse((string)this.FindResource("Cfg_PtLockMaxSpeed"));
            m_sMotorParamCfg.m_sProtectCfg.fLpNorhCurrent = float.Parse((string)this.FindResource("Cfg_PtLPNorhCurrent"));
            // The lock EMF default is 4.0.
            m_sMotorParamCfg.m_sProtectCfg.fLockEmf = 4.0f;

            m_sMotorParamCfg.m_sOnOffTestCfg = new ParamStructureDef.S_OnOffTestCfg();
            // The on/off test starts with duty 50, durations of 5 and 100 cycles, and a stop duty
            // left at its initial value.
            m_sMotorParamCfg.m_sOnOffTestCfg.byStartDuty = 50;
            m_sMotorParamCfg.m_sOnOffTestCfg.byStartDuration = 5;
            m_sMotorParamCfg.m_sOnOffTestCfg.byStopDuration = 5;
            m_sMotorParamCfg.m_sOnOffTestCfg.wTotalSetCnt = 100;

            m_sMotorParamCfg.m_sWindHandleCfg = new ParamStructureDef.S_WindHandleCfg();
            // With the hall mode above, RSD mode 1 is the one comboBox_RSDMode_SelectionChanged
            // accepts.
            m_sMotorParamCfg.m_sWindHandleCfg.byRsdMode = 1;
            // Row 0, position 0 of the table gives 28. UpdateStatisSpeedSliderValue finds 28 at
            // position 0 of that row.
            m_sMotorParamCfg.m_sWindHandleCfg.dStaticSpeed = s_dStaticSpeedTable[0][0];

            m_sMotorParamCfg.m_sUserStatusInfoCfg = new ParamStructureDef.S_UserStatusInfoCtrlCfg();
            // The slave ID resource is hexadecimal text, read like textBox_SlvID.
            m_sMotorParamCfg.m_sUserStatusInfoCfg.bySlaveId = Convert.ToByte((string)this.FindResource("Cfg_UserCfgSlvID"), 16);
            m_sMotorParamCfg.m_sUserStatusInfoCfg.bySpdCtrl = byte.Parse((string)this.FindResource("Cfg_UserCfgSpdCtrlDef"));

            // The m_paramClass defaults are plain values, not resources. LtpSel, ChargeSel and
            // LowSpdSel are combo positions.
            m_paramClass.FgMod = 0;
            m_paramClass.FgPu = 0;
            m_paramClass.ThecompMd = 0;
            m_paramClass.OtpDis = 0;
            m_paramClass.UvloSel = 0;
            m_paramClass.LtpSel = 3;
            m_paramClass.LcpSel = 0;
            m_paramClass.ChargeSel = 2;
            m_paramClass.LowSpdSel = 3;
            // 0x3F is 63.
            m_paramClass.LcpDa = 0x3F;
        }

        /// <summary>
        /// Empties the lists HandleParamDisplay fills by appending, so a reload does not double
        /// them. The parameters stay as they were: what the emptied lists' handlers store (255 for
        /// no selection) is put back, and the RSD handler, which warns about an empty list, is
        /// not called.
        /// </summary>
        private void ClearUIContent()
        {
            // Clearing a combo that has a selection raises its SelectionChanged, and those
            // handlers write into the parameters. Every public instance field of m_sMotorParamCfg
            // is therefore captured first and restored after the clears.
            System.Reflection.FieldInfo[] sections = typeof(ParamStructureDef).GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
            object[] values = Array.ConvertAll(sections, section => section.GetValue(m_sMotorParamCfg));
            // The RSD handler is detached so that emptying its list does not raise its warning. It
            // is attached again once all the lists are clear.
            comboBox_RSDMode.SelectionChanged -= comboBox_RSDMode_SelectionChanged;
            comboBox_FanDaBeiShu.Items.Clear();
            comboBox_SMPMode.Items.Clear();
            comboBox_RPDAlign.Items.Clear();
            comboBox_ContrlMode.Items.Clear();
            comboBox_RSDMode.Items.Clear();
            comboBox_RsdBrakeEn.Items.Clear();
            comboBox_FaultRestoreTimes.Items.Clear();
            comboBox_SpdCtrlMD.Items.Clear();
            comboBox_StartClk.Items.Clear();
            comboBox_FgDiv.Items.Clear();
            comboBox_FgMul.Items.Clear();
            comboBox_FgRdMd.Items.Clear();
            comboBox_SpeedVSet.Items.Clear();
            comboBox_OtpAdj.Items.Clear();
            comboBox_LtpAdj.Items.Clear();
            comboBox_SlpDis.Items.Clear();
            comboBox_FocDebug12.Items.Clear();
            comboBox_FocDebug34.Items.Clear();
            // Re-attaching here means later selections made by HandleParamDisplay reach the RSD
            // handler again.
            comboBox_RSDMode.SelectionChanged += comboBox_RSDMode_SelectionChanged;
            for (int i = 0; i < sections.Length; i++)
            {
                // Restoring the fields in the same order they were read puts back whatever the
                // handlers changed while the lists were cleared.
                sections[i].SetValue(m_sMotorParamCfg, values[i]);
            }
        }

        /// <summary>
        /// The resource must be a DoubleCollection, or the cast throws.
        /// </summary>
        private void InitSliderTicks(Slider slider, string strResourceKey)
        {
            InitSliderTicks(slider, (DoubleCollection)this.FindResource(strResourceKey));
        }

        /// <summary>
        /// The ticks are the slider's only positions: the first and last tick become its range.
        /// </summary>
        private void InitSliderTicks(Slider slider, DoubleCollection ticks)
        {
            // The collection needs at least one entry and must be in ascending order, because its
            // first and last entries become Minimum and Maximum. For example, ticks {1, 2, 4, 8}
            // give the range 1 to 8 with only those four stops.
            slider.Ticks = ticks;
            slider.Minimum = ticks[0];
            slider.Maximum = ticks[ticks.Count - 1];
            slider.IsSnapToTickEnabled = true;
        }

        /// <summary>
        /// With snapping and a tick frequency, the stops are dMin plus multiples of dTickFrequency.
        /// For example, 0, 7 and 1 give the positions 0 to 7.
        /// </summary>
        private void InitSliderTicks(Slider slider, double dMin, double dMax, double dTickFrequency)
        {
            slider.Minimum = dMin;
            slider.Maximum = dMax;
            slider.TickFrequency = dTickFrequency;
            slider.IsSnapToTickEnabled = true;
        }

        /// <summary>
        /// Level of the static speed table for the current frequency base: 1 from 2000 up, 2 up to
        /// 250, 0 in between.
        /// </summary>
        private int GetFreqBaseLevel()
        {
            // Example: 2000 or more returns 1, 250 or less returns 2, and 500 or 1000 returns 0.
            // The first test wins, so the checks do not overlap.
            ushort wFreqBase = m_sMotorParamCfg.m_sFocParamCfg.wFreqBase;
            if (wFreqBase >= 2000)
                return 1;
            if (wFreqBase <= 250)
                return 2;
            return 0;
        }

        /// <summary>
        /// Puts slider_StaticSpeed on the position whose table value is dStaticSpeed. A value not
        /// in the table gives position 0, the code GetStaticSpeed packs for it.
        /// </summary>
        private void UpdateStatisSpeedSliderValue(byte byFreqBaseLevel, double dStaticSpeed)
        {
            // IndexOf compares doubles exactly, so a stored speed such as 0.167 must equal the
            // table entry exactly to be found. Example: level 2 with 0.077 gives position 3.
            int pos = Array.IndexOf(s_dStaticSpeedTable[byFreqBaseLevel], dStaticSpeed);
            slider_StaticSpeed.Value = (pos < 0) ? 0 : pos;
        }

        /// <summary>
        /// Shows the reverse-brake code of the slider with its speed: one step is 64 * wFreqBase /
        /// 32768 Hz, as for the speed blocks, shown in rpm for the pole pairs. Code 5, 500 Hz and 4
        /// pole pairs give "5 (73 rpm)".
        /// </summary>
        private void DisplayReverseBrakeSpeedText()
        {
            byte byCode = (byte)slider_ReverseBrakeSpeed.Value;
            // Example: code 10 at 2000 gives 10 * 64 * 2000 / 32768 = 39.0625 Hz. With 2 pole
            // pairs that is 1171.875 rpm, shown as "10 (1172 rpm)".
            double dHz = byCode * 64 * m_sMotorParamCfg.m_sFocParamCfg.wFreqBase / 32768.0;
            // With byJiDuiShu 0, the double division does not throw: it gives infinity, or NaN
            // when the code is 0.
            double dRpm = dHz * 60.0 / m_sMotorParamCfg.m_sMotorParamHwCfg.byJiDuiShu;
            textBlock_ReverseBrakeSpeed.Text = byCode.ToString() + " (" + dRpm.ToString("0") + " rpm)";
        }

        /// <summary>
        /// In the hall modes the hall lock selection takes the place of the lock minimum speed code
        /// (bytes index + 12 of CalculateParam), whose speed is code * speed base / 64. That speed
        /// is shown in the lock minimum speed box.
        /// </summary>
        private void ShowLockMinSpeedValue()
        {
            // The three bases start from zero, so the speed shown below depends only on what
            // CacluCurrenAndSpeedBase leaves in m_fMotorSpeedBase.
            m_fMotorVoltageBase = 0;
            m_fMotorCurrentBase = 0;
            m_fMotorSpeedBase = 0;

            CacluCurrenAndSpeedBase();

            int code = m_clsDlgItemSet45.GetHallLockSelByIdx(m_sMotorParamCfg.m_sHallParamCfg.fHallLockSel);
            // Example: code 32 with a speed base of 1000 gives 32 * 1000 / 64 = 500. The uint cast
            // drops any fraction.
            textBox_LockMinSpeed.Text = ((uint)(code * m_fMotorSpeedBase / 64)).ToString();
        }

        /// <summary>
        /// Hall mode 0 packs the lock speed fields, the other modes pack the hall options instead
        /// (CalculateParam), so only the matching controls stay enabled.
        /// </summary>
        private void CheckHallMDSelectionChange()
        {
            // Only the low three bits decide the mode: 5 counts as a hall mode, while 8 or 0 do
            // not.
            bool isHall = (m_sMotorParamCfg.m_sHallParamCfg.byHallMd & 7) != 0;

            // The lock speed and Lock1/Lock2 controls are enabled only outside the hall modes, the
            // opposite of the hall-only controls below.
            EnableLockMinSpeed(!isHall);
            EnableLock1(!isHall);
            EnableLock2(!isHall);
            EnableHallForMd(isHall);
            // HallSvMd enabled keeps the start mode locked (radioBtn_HallSvMdEn_Checked).
            EnableHallStaMd(isHall && radioBtn_HallSvMdEn.IsChecked != true);
            // The ABN and direction-inversion options are enabled only in the hall modes, like the
            // hall forward mode.
            EnableAbnDis(isHall);
            EnableDirInv(isHall);
            if (isHall)
            {
                // In a hall mode the lock minimum speed box is disabled and shows the speed
                // derived from the hall lock selection instead of the user's entry.
                ShowLockMinSpeedValue();
            }
            else
            {
                // Outside the hall modes, the hall forward mode and ABN options are set to their
                // first choice.
                CheckedHallForMd(0);
                CheckedAbnDis(0);
            }
        }

        /// <summary>
        /// Enables the alignment controls the mode uses (CalculateParam): modes 0 and 1 align
        /// duty and time, 2 and 3 RPD10, RPD11 and RPD12, 4 RPD20, RPD21 and RPD12.
        /// </summary>
        internal void HandleAlignDisplay(byte byRpdAlignEn)
        {
            // Example: 3 enables the RPD1 group and RPD12. Codes above 4, including 255 from an
            // empty combo, enable none of the groups.
            bool isAlign = byRpdAlignEn <= 1;
            bool isRpd1 = byRpdAlignEn == 2 || byRpdAlignEn == 3;
            bool isRpd2 = byRpdAlignEn == 4;

            // The align duty and time controls, with their labels and captions, are enabled only
            // for codes 0 and 1.
            label50.IsEnabled = isAlign;
            slider_AlignDuty.IsEnabled = isAlign;
            textBlock_AlignDuty.IsEnabled = isAlign;
            duty_param.IsEnabled = isAlign;
            label51.IsEnabled = isAlign;
            slider_AlignTime.IsEnabled = isAlign;
            textBlock_AlignTime.IsEnabled = isAlign;
            align_time_param.IsEnabled = isAlign;

            // RPD10 and RPD11 are enabled only for codes 2 and 3.
            label52.IsEnabled = isRpd1;
            radioBtn_RPD10_6us.IsEnabled = isRpd1;
            radioBtn_RPD10_4us.IsEnabled = isRpd1;
            label53.IsEnabled = isRpd1;
            radioBtn_RPD11_2us.IsEnabled = isRpd1;
            radioBtn_RPD11_4us.IsEnabled = isRpd1;

            // RPD12 is shared by both RPD groups, so it is enabled for codes 2 to 4.
            label54.IsEnabled = isRpd1 || isRpd2;
            slider_RPD12.IsEnabled = isRpd1 || isRpd2;
            textBlock_RPD12.IsEnabled = isRpd1 || isRpd2;

            // RPD20 and RPD21 are enabled only for code 4.
            label55.IsEnabled = isRpd2;
            radioBtn_RPD20_6us.IsEnabled = isRpd2;
            radioBtn_RPD20_4us.IsEnabled = isRpd2;
            label56.IsEnabled = isRpd2;
            slider_RPD21.IsEnabled = isRpd2;
            textBlock_RPD21.IsEnabled = isRpd2;
        }

        /// <summary>
        /// Shows in the min/max boxes the curve end points of the control mode: 0 duty in %, 1
        /// current in A, 2 speed in rpm, 3 power in W. The mode is remembered as the previous one.
        /// </summary>
        private void HandleCurveCfgSpeedDisplay(byte byControlMode)
        {
            // The values are formatted so that ConverUIToParam can parse them back for the same
            // mode. Duty and speed use plain ToString, while current and power use three decimals,
            // so 1.5 shows as "1.500".
            switch (byControlMode)
            {
                case 0:
                    label_MinSpeed.Content = "Min Duty(%)";
                    label_MaxSpeed.Content = "Max Duty(%)";
                    textBox_MinSpeed.Text = m_sMotorParamCfg.m_sTargetSpdCurve.fMinSpeedVol.ToString();
                    textBox_MaxSpeed.Text = m_sMotorParamCfg.m_sTargetSpdCurve.fMaxSpeedVol.ToString();
                    break;
                case 1:
                    label_MinSpeed.Content = "Min Current(A)";
                    label_MaxSpeed.Content = "Max Current(A)";
                    textBox_MinSpeed.Text = m_sMotorParamCfg.m_sTargetSpdCurve.fMinCurrent.ToString("0.000");
                    textBox_MaxSpeed.Text = m_sMotorParamCfg.m_sTargetSpdCurve.fMaxCurrent.ToString("0.000");
                    break;
                case 2:
                    label_MinSpeed.Content = "Min Speed(rpm)";
                    label_MaxSpeed.Content = "Max Speed(rpm)";
                    textBox_MinSpeed.Text = m_sMotorParamCfg.m_sTargetSpdCurve.wMinSpeed.ToString();
                    textBox_MaxSpeed.Text = m_sMotorParamCfg.m_sTargetSpdCurve.wMaxSpeed.ToString();
                    break;
                // Code 3 and any other value, including 255, show power.
                default:
                    label_MinSpeed.Content = "Min Power(W)";
                    label_MaxSpeed.Content = "Max Power(W)";
                    textBox_MinSpeed.Text = m_sMotorParamCfg.m_sTargetSpdCurve.fMinPower.ToString("0.000");
                    textBox_MaxSpeed.Text = m_sMotorParamCfg.m_sTargetSpdCurve.fMaxPower.ToString("0.000");
                    break;
            }
            // m_byPreCtrlMode is the value ConverUIToParam writes into byPreCtrlMode, so both
            // records name the mode whose values are now in the boxes.
            m_byPreCtrlMode = byControlMode;
            m_sMotorParamCfg.m_sTargetSpdCurve.byPreCtrlMode = byControlMode;
        }

        /// <summary>
        /// Stores the position of the checked button (0 for the first). With none checked the value
        /// is left as it was.
        /// </summary>
        private static void ReadRadio(ref byte value, params RadioButton[] buttons)
        {
            // The position follows the argument order. If more than one button is checked, the
            // first wins. For example, with only the third of four buttons checked the value
            // becomes 2.
            for (int i = 0; i < buttons.Length; i++)
            {
                if (buttons[i].IsChecked == true)
                {
                    value = (byte)i;
                    return;
                }
            }
        }
    }
}
