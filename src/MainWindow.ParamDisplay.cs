/*
 * Copies the motor configuration held in m_sMotorParamCfg into the window's controls, one way from
 * model to screen. Numbers become text in text boxes and text blocks. Combo boxes are filled with
 * localized strings from window resources and then selected by the stored byte. Radio-button
 * groups are picked by comparing a byte with 0, 1 or 2. Sliders get their tick sets from
 * InitSliderTicks. Along the way it hides some hall controls, moves others to new grid rows, and
 * hands parts of the work to helpers such as HandleAlignDisplay, HandleCurveCfgSpeedDisplay,
 * HandleSet6ParamDisplay and Current2Duty.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;
using System.IO.Ports;
using System.Windows.Shell;
using NPOI.SS.UserModel;

//note:程序里面更新的数据，从编译器更新到模型，模型再更新到界面上

namespace FT8101Debugger
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {

        /// <summary>
        /// Fills the parameter pages from m_sMotorParamCfg and always returns 0. Combo box items
        /// are appended to whatever each list already holds, and the stored byte is used directly
        /// as the position in that list, so item order must match the byte encoding.
        /// </summary>
        private int HandleParamDisplay()
        {
            // Integer and float fields use the default ToString, so floats follow the current
            // culture's decimal separator.
            textBox_JiDuiShu.Text = m_sMotorParamCfg.m_sMotorParamHwCfg.byJiDuiShu.ToString();
            textBox_DianZu.Text = m_sMotorParamCfg.m_sMotorParamHwCfg.fDianZu.ToString();
            // "F07" prints exactly seven decimal places, for example 0.0012 becomes "0.0012000";
            // the resistance beside it uses the shorter default format.
            textBox_DianGan.Text = m_sMotorParamCfg.m_sMotorParamHwCfg.fDianGan.ToString("F07");
            textBox_FanDianDongShi.Text = m_sMotorParamCfg.m_sMotorParamHwCfg.fFanDianDongShi.ToString("F07");
            textBox_CaiYandDianZu.Text = m_sMotorParamCfg.m_sMotorParamHwCfg.fCaiYangDDianZu.ToString();

            // FindResource throws if the key is absent, and the string cast throws if the resource
            // isn't a string, so every key added here must exist as a string resource.
            comboBox_FanDaBeiShu.Items.Add((string)this.FindResource("FanDaBeiShu1"));
            comboBox_FanDaBeiShu.Items.Add((string)this.FindResource("FanDaBeiShu2"));
            comboBox_FanDaBeiShu.Items.Add((string)this.FindResource("FanDaBeiShu3"));
            comboBox_FanDaBeiShu.Items.Add((string)this.FindResource("FanDaBeiShu4"));
            // byFanDaBeiShu is the list position, so 0 selects the first of the four strings added
            // above.
            comboBox_FanDaBeiShu.SelectedIndex = m_sMotorParamCfg.m_sMotorParamHwCfg.byFanDaBeiShu;
            textBox_RV.Text = m_sMotorParamCfg.m_sMotorParamHwCfg.fRV.ToString();

            // The over/under-voltage threshold controls are filled by their own helper, in the
            // middle of the hardware page.
            HandleOuvpThrDisplay();

            //BUS
            if (m_sMotorParamCfg.m_sMotorParamHwCfg.byVdcAdj == 0)
            {
                // Only zero selects the 12 option; any nonzero byVdcAdj selects the 65 option.
                this.radioButton_VdcAdj12.IsChecked = true;
            }
            else
            {
                this.radioButton_VdcAdj65.IsChecked = true;
            }

            //FOC
            comboBox_SMPMode.Items.Add((string)this.FindResource("Cfg_FocSmpMode0"));
            // Only two entries are listed, so the stored modes 2 and 3 are folded onto list
            // positions below.
            comboBox_SMPMode.Items.Add((string)this.FindResource("Cfg_FocSmpMode1"));//no smo 2
            // Trace of the remap: stored 2 gives 2-1=1, stored 3 gives 3-2=1, so both show the
            // second entry; stored 0 and 1 pass through unchanged as 0 and 1.
            if (m_sMotorParamCfg.m_sFocParamCfg.bySMPMode == 2)
            {
                comboBox_SMPMode.SelectedIndex = m_sMotorParamCfg.m_sFocParamCfg.bySMPMode - 1;
            }
            else if (m_sMotorParamCfg.m_sFocParamCfg.bySMPMode == 3)
            {
                comboBox_SMPMode.SelectedIndex = m_sMotorParamCfg.m_sFocParamCfg.bySMPMode - 2;
            }
            else
                comboBox_SMPMode.SelectedIndex = m_sMotorParamCfg.m_sFocParamCfg.bySMPMode;

            // The enable flags here follow one rule: zero checks the "Dis" button and any other
            // value checks the "En" button.
            if (m_sMotorParamCfg.m_sFocParamCfg.byPllSmoEn == 0)
            {
                this.radioButton_PllSmo_Dis.IsChecked = true;
            }
            else
            {
                this.radioButton_PllSmo_En.IsChecked = true;
            }

            if (m_sMotorParamCfg.m_sFocParamCfg.byStaPllEn == 0)
            {
                this.radioButton_StaPll_Dis.IsChecked = true;
            }
            else
            {
                this.radioButton_StaPll_En.IsChecked = true;
            }
            // cmb_SegEn is not filled in this method; bySeg7En selects among the items it already
            // has.
            cmb_SegEn.SelectedIndex = m_sMotorParamCfg.m_sFocParamCfg.bySeg7En;

            if (m_sMotorParamCfg.m_sFocParamCfg.byAtanEn == 0)
            {
                this.radioButton_Atan_Dis.IsChecked = true;
            }
            else
            {
                this.radioButton_Atan_En.IsChecked = true;
            }
            // rsrc is reused as the resource key for each slider's tick set, and tmpValue16 is
            // reused later for the on/off test counts.
            string rsrc;
            ushort tmpValue16;

            rsrc = "Cfg_FocFreqBase";
            tmpValue16 = m_sMotorParamCfg.m_sFocParamCfg.wFreqBase;
            // Ticks are set up before the value is assigned. Base frequency is one of the few
            // sliders whose Value is set here; most of the sliders below only have their companion
            // text filled.
            InitSliderTicks(this.slider_BaseFreq, rsrc);
            slider_BaseFreq.Value = tmpValue16;

            rsrc = "Cfg_FocSampleTime";
            InitSliderTicks(this.slider_SampleTime, rsrc);
            // Only the text block gets bySampleTime; the slider position itself is not changed by
            // this method.
            this.txtBlock_SampleTime.Text = m_sMotorParamCfg.m_sFocParamCfg.bySampleTime.ToString();

            rsrc = "Cfg_FocSPDBw";
            InitSliderTicks(this.slider_SPDBw, rsrc);
            this.txtBlock_SpdBw.Text = m_sMotorParamCfg.m_sFocParamCfg.bySpdBw.ToString();

            rsrc = "Cfg_FocEBwMode";
            InitSliderTicks(this.slider_EBWMode, rsrc);
            this.txtBlock_EBwMode.Text = m_sMotorParamCfg.m_sFocParamCfg.byEbwMode.ToString();

            rsrc = "Cfg_FocLeadAngleSet";
            InitSliderTicks(this.slider_LeadAngle, rsrc);
            this.txtBlock_LeadAngle.Text = m_sMotorParamCfg.m_sFocParamCfg.fLeadAngleSet.ToString();

            rsrc = "Cfg_FocEknum";
            InitSliderTicks(this.slider_EKNum, rsrc);
            this.txtBlock_EKNum.Text = m_sMotorParamCfg.m_sFocParamCfg.byEkNum.ToString();
            // TSMIN has no tick setup of its own and is only written as text.
            this.txtBlock_TSMIN.Text = m_sMotorParamCfg.m_sFocParamCfg.byTSMIN.ToString();

            rsrc = "Cfg_FocDTSEL";
            InitSliderTicks(this.slider_DTSEL, rsrc);
            this.txtBlock_DTSEL.Text = m_sMotorParamCfg.m_sFocParamCfg.fDTSEL.ToString();
            // KSILDE shares the DTSEL block but, like TSMIN, is only shown as text.
            this.txtBlock_KSILDE.Text = m_sMotorParamCfg.m_sFocParamCfg.byKSILDE.ToString();

            // wEbw and fAtoBw go to editable text boxes rather than text blocks.
            textBox_EBw.Text = m_sMotorParamCfg.m_sFocParamCfg.wEbw.ToString();
            textBox_AtoBw.Text = m_sMotorParamCfg.m_sFocParamCfg.fAtoBw.ToString();

            //LRPD
            comboBox_RPDAlign.Items.Add((string)this.FindResource("Cfg_AlignIPDEn0"));
            comboBox_RPDAlign.Items.Add((string)this.FindResource("Cfg_AlignIPDEn1"));
            comboBox_RPDAlign.Items.Add((string)this.FindResource("Cfg_AlignIPDEn2"));
            comboBox_RPDAlign.Items.Add((string)this.FindResource("Cfg_AlignIPDEn3"));
            comboBox_RPDAlign.Items.Add((string)this.FindResource("Cfg_AlignIPDEn4"));
            // Five align modes are listed; the same byRpdAlignEn is passed to HandleAlignDisplay
            // once the rest of the align controls are set.
            comboBox_RPDAlign.SelectedIndex = m_sMotorParamCfg.m_sIpdAlignCfg.byRpdAlignEn;

            // value is a scratch byte reused for align duty, align time and later the PWM
            // hysteresis flag.
            byte value;
            value = m_sMotorParamCfg.m_sIpdAlignCfg.byAlignDuty;
            slider_AlignDuty.Value = value;
            // The slider gets the raw byte first, then HandleAlignDutyDisplay builds the text
            // shown for that byte.
            HandleAlignDutyDisplay(value);

            value = m_sMotorParamCfg.m_sIpdAlignCfg.byAlignTime;
            slider_AlignTime.Value = value;

            // Align time follows the same order: raw byte into the slider, then its own display
            // helper.
            HandleAlignTimeDisplay(value);

            if (m_sMotorParamCfg.m_sIpdAlignCfg.byRPD10 == 0)
            {
                // byRPD10 of zero shows 6us; any other value shows 4us.
                radioBtn_RPD10_6us.IsChecked = true;
            }
            else
            {
                radioBtn_RPD10_4us.IsChecked = true;
            }

            if (m_sMotorParamCfg.m_sIpdAlignCfg.byRPD11 == 0)
            {
                // byRPD11 of zero shows 2us, any other value 4us; the order of the two choices
                // differs from RPD10.
                radioBtn_RPD11_2us.IsChecked = true;
            }
            else
            {
                radioBtn_RPD11_4us.IsChecked = true;
            }

            // textBlock_RPD12 is filled from the field byRPD123_2.
            textBlock_RPD12.Text = m_sMotorParamCfg.m_sIpdAlignCfg.byRPD123_2.ToString();

            if (m_sMotorParamCfg.m_sIpdAlignCfg.byRPD20 == 0)
            {
                // byRPD20 follows the RPD10 pattern: zero shows 6us, nonzero 4us.
                radioBtn_RPD20_6us.IsChecked = true;
            }
            else
            {
                radioBtn_RPD20_4us.IsChecked = true;
            }

            if (m_sMotorParamCfg.m_sIpdAlignCfg.byRvsAlignEn == 0)
            {
                radioBtn_RvsAlignEn0.IsChecked = true;
            }
            else
            {
                radioBtn_RvsAlignEn1.IsChecked = true;
            }

            textBlock_RPD21.Text = m_sMotorParamCfg.m_sIpdAlignCfg.byRPD21.ToString();


            // Runs after every align control has its value, with the mode selected at the start of
            // this block.
            HandleAlignDisplay(m_sMotorParamCfg.m_sIpdAlignCfg.byRpdAlignEn);

            //STARTCFG
            comboBox_ContrlMode.Items.Add((string)this.FindResource("Cfg_RunControlMode0"));
            comboBox_ContrlMode.Items.Add((string)this.FindResource("Cfg_RunControlMode1"));
            comboBox_ContrlMode.Items.Add((string)this.FindResource("Cfg_RunControlMode2"));
            comboBox_ContrlMode.Items.Add((string)this.FindResource("Cfg_RunControlMode3"));
            // The same byControlMode is read again near the end to drive the speed-curve display.
            comboBox_ContrlMode.SelectedIndex = m_sMotorParamCfg.m_sStartCfg.byControlMode;

            // fStartCurrent is shown with the default float format.
            textBox_StartCurrent.Text = m_sMotorParamCfg.m_sStartCfg.fStartCurrent.ToString();

            rsrc = "Cfg_StartEfreqAcc";
            InitSliderTicks(this.slider_EFreQAcc, rsrc);
            this.textBlock_EFreQAcc.Text = m_sMotorParamCfg.m_sStartCfg.byFocEfreqAccx.ToString();

            rsrc = "Cfg_StartEfreqMin";
            InitSliderTicks(this.slider_EFreQMin, rsrc);
            this.textBlock_EFreQMin.Text = m_sMotorParamCfg.m_sStartCfg.fFocEfreqMinx.ToString();

            // The start-duty slider gets a fixed 0..31 range directly instead of resource ticks,
            // and only its text block receives a value.
            slider_startduty.Maximum = 31.0;
            slider_startduty.Minimum = 0.0;

            // This duty comes from the hall parameter block, not the start block.
            this.textBolck_startDuty.Text = m_sMotorParamCfg.m_sHallParamCfg.byHallStartDuty.ToString();
            slider_duty.Minimum = 0;
            slider_duty.Maximum = 31;
            // Hall duty, hall time and hall align speed each show their byte as text; their
            // sliders are given 0..31 bounds but no Value here.
            this.textblock_hall_duty.Text = m_sMotorParamCfg.m_sHallParamCfg.byHaDu.ToString();

            slider_time.Minimum = 0;
            slider_time.Maximum = 31;
            this.textblock_hall_time.Text = m_sMotorParamCfg.m_sHallParamCfg.byHaTi.ToString();

            slider_hall_align_speed.Maximum = 0;
            slider_hall_align_speed.Maximum = 31;
            this.textblock_hall_align_speed.Text = m_sMotorParamCfg.m_sHallParamCfg.byHallAlignSpeed.ToString();

            // The guard keeps repeated calls from adding rows without end: a grid that starts with
            // 7 rows reaches 10 on the first call and gets no more rows after that.
            if (this.spd_ctrl_grid.RowDefinitions.Count != 10)
            {
                this.spd_ctrl_grid.RowDefinitions.Add(new RowDefinition());
                this.spd_ctrl_grid.RowDefinitions.Add(new RowDefinition());
                this.spd_ctrl_grid.RowDefinitions.Add(new RowDefinition());
            }
            //note:隐藏霍尔相关处理
            this.label121.Visibility = Visibility.Hidden;
            // The hidden hall controls keep their space in the layout (Hidden, not Collapsed); the
            // Grid.Row moves below put the visible rows in order.
            this.radioBtn_HallForMdDis.Visibility = Visibility.Hidden;
            this.radioBtn_HallForMDEn.Visibility = Visibility.Hidden;
            this.label129.Visibility = Visibility.Hidden;
            this.radioBtn_HallCalMdDis.Visibility = Visibility.Hidden;
            this.radioBtn_HallCallMdEn.Visibility = Visibility.Hidden;
            this.label_HallPu.Visibility = Visibility.Hidden;
            this.radioBtn_HallPu0.Visibility = Visibility.Hidden;
            this.radioBtn_HallPu1.Visibility = Visibility.Hidden;

            // SetValue on Grid.RowProperty has the same effect as Grid.SetRow; the label130 and
            // label1301 groups move into rows 2 and 3.
            this.label130.SetValue(Grid.RowProperty, 2);
            this.radioBtn_HallSvMdDis.SetValue(Grid.RowProperty, 2);
            this.radioBtn_HallSvMdEn.SetValue(Grid.RowProperty, 2);
            this.label1301.SetValue(Grid.RowProperty, 3);
            this.radioBtn_HallLockExtEn.SetValue(Grid.RowProperty, 3);
            this.radioBtn_HallLockExtDis.SetValue(Grid.RowProperty, 3);
            
            // The label122 to label126 groups are placed in rows 0 through 4, one row per group,
            // with the label, its buttons or slider, and its text block sharing a row.
            this.label122.SetValue(Grid.RowProperty, 0);
            this.radioBtn_HallStaMdDis.SetValue(Grid.RowProperty, 0);
            this.radioBtn_HallStaMdEn.SetValue(Grid.RowProperty, 0);
            this.label123.SetValue(Grid.RowProperty, 1);
            this.radioBtn_HallCorMdDis.SetValue(Grid.RowProperty, 1);
            this.radioBtn_HallCorMdEn.SetValue(Grid.RowProperty, 1);
            this.label124.SetValue(Grid.RowProperty, 2);
            this.radioBtn_HallPllDis.SetValue(Grid.RowProperty, 2);
            this.radioBtn_HallPllEn.SetValue(Grid.RowProperty, 2);
            this.label125.SetValue(Grid.RowProperty, 3);
            this.slider_HallLockSel.SetValue(Grid.RowProperty, 3);
            this.textBlock_HallLockSel.SetValue(Grid.RowProperty, 3);
            this.label126.SetValue(Grid.RowProperty, 4);
            this.slider_HallSwiMd.SetValue(Grid.RowProperty, 4);
            this.textBlock_HallSwiMd.SetValue(Grid.RowProperty, 4);

            if (m_sMotorParamCfg.m_sStartCfg.byCloSpeed == 0)
            {
                // byCloSpeed 0, 1 and 2 map to 1x, 2x and 4x; any other value, for example 3,
                // checks the 0x button.
                this.radioButton_CloSpeed_1x.IsChecked = true;
            }
            else if (m_sMotorParamCfg.m_sStartCfg.byCloSpeed == 1)
            {
                this.radioButton_CloSpeed_2x.IsChecked = true;
            }
            else if (m_sMotorParamCfg.m_sStartCfg.byCloSpeed == 2)
            {
                this.radioButton_CloSpeed_4x.IsChecked = true;
            }
            else
            {
                this.radioButton_CloSpeed_0x.IsChecked = true;
            }

            if (m_sMotorParamCfg.m_sStartCfg.byFocEfreqHold == 0)
            {
                // byFocEfreqHold 0, 1 and 2 map to 1x, 2x and 4x; anything larger shows 8x.
                this.radioButton_EFreQHold_1x.IsChecked = true;
            }
            else if (m_sMotorParamCfg.m_sStartCfg.byFocEfreqHold == 1)
            {
                this.radioButton_EFreQHold_2x.IsChecked = true;
            }
            else if (m_sMotorParamCfg.m_sStartCfg.byFocEfreqHold == 2)
            {
                this.radioButton_EFreQHold_4x.IsChecked = true;
            }
            else
            {
                this.radioButton_EFreQHold_8x.IsChecked = true;
            }

            //RUNCFG
            if (m_sMotorParamCfg.m_sRunCfg.byStaIncTime == 0)
            {
                // byStaIncTime 0, 1 and 2 show 1s, 2s and 4s; any other value shows 6s.
                this.radioButton_StaIncTime_1s.IsChecked = true;
            }
            else if (m_sMotorParamCfg.m_sRunCfg.byStaIncTime == 1)
            {
                this.radioButton_StaIncTime_2s.IsChecked = true;
            }
            else if (m_sMotorParamCfg.m_sRunCfg.byStaIncTime == 2)
            {
                this.radioButton_StaIncTime_4s.IsChecked = true;
            }
            else
            {
                this.radioButton_StaIncTime_6s.IsChecked = true;
            }


            rsrc = "Cfg_RunStbInc";
            InitSliderTicks(this.slider_StbInc, rsrc);
            // Values below 2 are displayed as "2": stored 0 or 1 both show "2", stored 5 shows
            // "5". The model itself is not changed.
            this.textBlock_StbInc.Text = (m_sMotorParamCfg.m_sRunCfg.byStbInc < 2) ? "2" : m_sMotorParamCfg.m_sRunCfg.byStbInc.ToString();

            rsrc = "Cfg_RunStaInc";
            InitSliderTicks(this.slider_StaInc, rsrc);
            this.textBlock_StaInc.Text = m_sMotorParamCfg.m_sRunCfg.byStaInc.ToString();

            // The current-loop and speed-loop gains are written as default-format text.
            this.textBox_DQKp.Text = m_sMotorParamCfg.m_sRunCfg.fDqKp.ToString();
            this.textBox_DQKi.Text = m_sMotorParamCfg.m_sRunCfg.fDqKi.ToString();

            this.textBox_WKp.Text = m_sMotorParamCfg.m_sRunCfg.fWKp.ToString();
            this.textBox_WKi.Text = m_sMotorParamCfg.m_sRunCfg.fWKi.ToString();

            // bySpdCtrlMd chooses which stored hysteresis flag is shown. Mode 3 reads the Clk
            // variant, and every other mode reads byPwmOnoffhys. Both feed the same radio pair.
            byte index = m_sMotorParamCfg.m_sOhterCfg.bySpdCtrlMd;
            if (index == 3)//debug mode
            {
                value = m_sMotorParamCfg.m_sRunCfg.byPwmOnoffhysClk;
            }
            else//free mode
            {
                value = m_sMotorParamCfg.m_sRunCfg.byPwmOnoffhys;
            }
            if (value == 0)
            {
                this.radioButton_PwmOnOffhys0.IsChecked = true;
            }
            else
            {
                this.radioButton_PwmOnOffhys1.IsChecked = true;
            }
            rsrc = "Cfg_RunTblock";
            InitSliderTicks(this.slider_tblock, rsrc);
            // The block-time slider takes the byte directly and has no companion text set here.
            slider_tblock.Value = m_sMotorParamCfg.m_sRunCfg.byTBlock;

            if (m_sMotorParamCfg.m_sRunCfg.byGliBlkEn == 0)
            {
                // This and the three groups after it follow the zero-means-first-button rule.
                this.radioBtn_GliBlkEn0.IsChecked = true;
            }
            else
            {
                this.radioBtn_GliBlkEn1.IsChecked = true;
            }

            if (m_sMotorParamCfg.m_sRunCfg.byLowSpdEn == 0)
            {
                this.radioBtn_LowSpdEn0.IsChecked = true;
            }
            else
            {
                this.radioBtn_LowSpdEn1.IsChecked = true;
            }

            if (m_sMotorParamCfg.m_sRunCfg.byPwmFltEn == 0)
            {
                this.radioBtn_PwmFltEn0.IsChecked = true;
            }
            else
            {
                this.radioBtn_PwmFltEn1.IsChecked = true;
            }

            if (m_sMotorParamCfg.m_sRunCfg.byItripSrc == 0)
            {
                this.radioBtn_ItripSrc0.IsChecked = true;
            }
            else
            {
                this.radioBtn_ItripSrc1.IsChecked = true;
            }

            //WINDHANDLE

            comboBox_RSDMode.Items.Add((string)this.FindResource("Cfg_WindRSDMode0"));
            comboBox_RSDMode.Items.Add((string)this.FindResource("Cfg_WindRSDMode1"));
            // Two restart modes are listed, so only byRsdMode 0 or 1 has an item.
            comboBox_RSDMode.SelectedIndex = m_sMotorParamCfg.m_sWindHandleCfg.byRsdMode;

            // Eight ticks at 0..7 are built by hand and passed to the InitSliderTicks overload
            // that takes a DoubleCollection instead of a resource key.
            DoubleCollection staticSpeedItems = new DoubleCollection();
            staticSpeedItems.Add(0);
            staticSpeedItems.Add(1);
            staticSpeedItems.Add(2);
            staticSpeedItems.Add(3);
            staticSpeedItems.Add(4);
            staticSpeedItems.Add(5);
            staticSpeedItems.Add(6);
            staticSpeedItems.Add(7);
            DoubleCollection sliderStaticSpeedTicks = staticSpeedItems;
            this.InitSliderTicks(this.slider_StaticSpeed, sliderStaticSpeedTicks);
            // The text shows dStaticSpeed as stored. The slider is then placed by
            // UpdateStatisSpeedSliderValue, which gets the frequency-base level narrowed to a
            // byte.
            textBlock_StaticSpeed.Text = this.m_sMotorParamCfg.m_sWindHandleCfg.dStaticSpeed.ToString();
            int freqBaseLevel = GetFreqBaseLevel();
            UpdateStatisSpeedSliderValue((byte)freqBaseLevel, this.m_sMotorParamCfg.m_sWindHandleCfg.dStaticSpeed);

            comboBox_RsdBrakeEn.Items.Add((string)this.FindResource("Cfg_UserEnable0"));
            comboBox_RsdBrakeEn.Items.Add((string)this.FindResource("Cfg_UserEnable1"));
            // The same two enable strings are reused later for the sleep-disable list.
            comboBox_RsdBrakeEn.SelectedIndex = m_sMotorParamCfg.m_sWindHandleCfg.byRsdBrakeEn;

            if (m_sMotorParamCfg.m_sWindHandleCfg.byForwardStaSpeed == 0)
            {
                // byForwardStaSpeed 0, 1 and 2 show 1x, 2x and 4x; any other value shows 8x.
                this.radioBtn_ForwardStaSpeed_1x.IsChecked = true;
            }
            else if (m_sMotorParamCfg.m_sWindHandleCfg.byForwardStaSpeed == 1)
            {
                this.radioBtn_ForwardStaSpeed_2x.IsChecked = true;
            }
            else if (m_sMotorParamCfg.m_sWindHandleCfg.byForwardStaSpeed == 2)
            {
                this.radioBtn_ForwardStaSpeed_4x.IsChecked = true;
            }
            else
            {
                this.radioBtn_ForwardStaSpeed_8x.IsChecked = true;
            }

            rsrc = "Cfg_WindRevBrakeSpeed";
            InitSliderTicks(this.slider_ReverseBrakeSpeed, rsrc);
            // The reverse-brake speed byte sets both the slider and its text block.
            // DisplayReverseBrakeSpeedText then runs after both are set.
            slider_ReverseBrakeSpeed.Value = m_sMotorParamCfg.m_sWindHandleCfg.byRevBrakeSpeed;

            textBlock_ReverseBrakeSpeed.Text = m_sMotorParamCfg.m_sWindHandleCfg.byRevBrakeSpeed.ToString();

            DisplayReverseBrakeSpeedText();

            //PROTECTCFG
            comboBox_FaultRestoreTimes.Items.Add((string)this.FindResource("Cfg_PtFaultRestoreTimes0"));
            comboBox_FaultRestoreTimes.Items.Add((string)this.FindResource("Cfg_PtFaultRestoreTimes1"));
            comboBox_FaultRestoreTimes.Items.Add((string)this.FindResource("Cfg_PtFaultRestoreTimes2"));
            comboBox_FaultRestoreTimes.Items.Add((string)this.FindResource("Cfg_PtFaultRestoreTimes3"));
            // Four restore-count choices; byFaultRecovTimes is the list position.
            comboBox_FaultRestoreTimes.SelectedIndex = m_sMotorParamCfg.m_sProtectCfg.byFaultRecovTimes;

            if (m_sMotorParamCfg.m_sProtectCfg.byLock0 == 0)
            {
                // The three lock flags and the phase-loss flag each map zero to "Dis" and nonzero
                // to "En".
                this.radioBtn_Lock0Dis.IsChecked = true;
            }
            else
            {
                this.radioBtn_Lock0En.IsChecked = true;
            }

            if (m_sMotorParamCfg.m_sProtectCfg.byLock1 == 0)
            {
                this.radioBtn_Lock1Dis.IsChecked = true;
            }
            else
            {
                this.radioBtn_Lock1En.IsChecked = true;
            }

            if (m_sMotorParamCfg.m_sProtectCfg.byLock2 == 0)
            {
                this.radioBtn_Lock2Dis.IsChecked = true;
            }
            else
            {
                this.radioBtn_Lock2En.IsChecked = true;
            }

            if (m_sMotorParamCfg.m_sProtectCfg.byLossPhaseEn == 0)
            {
                this.radioBtn_LossPhaseDis.IsChecked = true;
            }
            else
            {
                this.radioBtn_LossPhaseEn.IsChecked = true;
            }

            this.textBox_LockMinSpeed.Text = m_sMotorParamCfg.m_sProtectCfg.wLockMinSpeed.ToString();
            // The max speed comes from the field spelled wLocMaxSpeed; both speeds print as plain
            // integers.
            this.textBox_LockMaxSpeed.Text = m_sMotorParamCfg.m_sProtectCfg.wLocMaxSpeed.ToString();
            this.textBox_LPNorhCur.Text = m_sMotorParamCfg.m_sProtectCfg.fLpNorhCurrent.ToString();

            rsrc = "Cfg_PtLockEmfThd";
            InitSliderTicks(this.slider_LockEmfThd, rsrc);
            this.textBlock_LockEmfThd.Text = m_sMotorParamCfg.m_sProtectCfg.byLockEmfThd.ToString();

            rsrc = "Cfg_PtLockEmf";
            InitSliderTicks(this.slider_LockEmf, rsrc);
            // Lock EMF goes into a TextBox, unlike the threshold above, which goes into a
            // TextBlock.
            this.TextBox_LockEmf.Text = m_sMotorParamCfg.m_sProtectCfg.fLockEmf.ToString();

            //OTHERCFG
            comboBox_SpdCtrlMD.Items.Add((string)this.FindResource("Cfg_OtherSpdCtrlMD0"));
            comboBox_SpdCtrlMD.Items.Add((string)this.FindResource("Cfg_OtherSpdCtrlMD1"));
            comboBox_SpdCtrlMD.Items.Add((string)this.FindResource("Cfg_OtherSpdCtrlMD2"));
            // The fourth speed-control entry is added only when m_i16SensorMode is 2. In other
            // sensor modes the list has three items, and a stored bySpdCtrlMd of 3 has no matching
            // entry.
            if (this.m_i16SensorMode == 2)
            {
                comboBox_SpdCtrlMD.Items.Add((string)this.FindResource("Cfg_OtherSpdCtrlMD3"));
            }
            comboBox_SpdCtrlMD.SelectedIndex = m_sMotorParamCfg.m_sOhterCfg.bySpdCtrlMd;

            // byQuickSta of zero checks the disable button.
            if (m_sMotorParamCfg.m_sOhterCfg.byQuickSta == 0)
            {
                this.radioBtn_QuickStaDis.IsChecked = true;
            }
            else
            {
                this.radioBtn_QuickStaEn.IsChecked = true;
            }

            comboBox_StartClk.Items.Add((string)this.FindResource("Cfg_OtherStartClk0"));
            comboBox_StartClk.Items.Add((string)this.FindResource("Cfg_OtherStartClk1"));
            comboBox_StartClk.Items.Add((string)this.FindResource("Cfg_OtherStartClk2"));
            comboBox_StartClk.Items.Add((string)this.FindResource("Cfg_OtherStartClk3"));
            // The start-clock, FG divider, FG multiplier and FG read-mode lists each hold four
            // entries indexed by their stored byte.
            comboBox_StartClk.SelectedIndex = m_sMotorParamCfg.m_sOhterCfg.byStartClk;

            comboBox_FgDiv.Items.Add((string)this.FindResource("Cfg_OtherFGDiv0"));
            comboBox_FgDiv.Items.Add((string)this.FindResource("Cfg_OtherFGDiv1"));
            comboBox_FgDiv.Items.Add((string)this.FindResource("Cfg_OtherFGDiv2"));
            comboBox_FgDiv.Items.Add((string)this.FindResource("Cfg_OtherFGDiv3"));
            comboBox_FgDiv.SelectedIndex = m_sMotorParamCfg.m_sOhterCfg.byFgDiv;

            comboBox_FgMul.Items.Add((string)this.FindResource("Cfg_OtherFGMul0"));
            comboBox_FgMul.Items.Add((string)this.FindResource("Cfg_OtherFGMul1"));
            comboBox_FgMul.Items.Add((string)this.FindResource("Cfg_OtherFGMul2"));
            comboBox_FgMul.Items.Add((string)this.FindResource("Cfg_OtherFGMul3"));
            comboBox_FgMul.SelectedIndex = m_sMotorParamCfg.m_sOhterCfg.byFgMul;

            comboBox_FgRdMd.Items.Add((string)this.FindResource("Cfg_OtherFgRdMd0"));
            comboBox_FgRdMd.Items.Add((string)this.FindResource("Cfg_OtherFgRdMd1"));
            comboBox_FgRdMd.Items.Add((string)this.FindResource("Cfg_OtherFgRdMd2"));
            comboBox_FgRdMd.Items.Add((string)this.FindResource("Cfg_OtherFgRdMd3"));
            comboBox_FgRdMd.SelectedIndex = m_sMotorParamCfg.m_sOhterCfg.byFgRdMd;

            if (m_sMotorParamCfg.m_sOhterCfg.byFgIdleSet == 0)
            {
                this.radioBtn_FgIdleSetDis.IsChecked = true;
            }
            else
            {
                this.radioBtn_FgIdleSetEn.IsChecked = true;
            }

            comboBox_SpeedVSet.Items.Add((string)this.FindResource("Cfg_ExtendCfgSpeedVSet0"));
            comboBox_SpeedVSet.Items.Add((string)this.FindResource("Cfg_ExtendCfgSpeedVSet1"));
            comboBox_SpeedVSet.Items.Add((string)this.FindResource("Cfg_ExtendCfgSpeedVSet2"));
            comboBox_SpeedVSet.Items.Add((string)this.FindResource("Cfg_ExtendCfgSpeedVSet3"));
            // bySpeedVSet comes from the extend block, although it sits among the other-config
            // controls.
            comboBox_SpeedVSet.SelectedIndex = m_sMotorParamCfg.m_sExtendCfg.bySpeedVSet;

            //EXTENDCFG
            if (m_sMotorParamCfg.m_sExtendCfg.byVRefSel == 0)
            {
                // byVRefSel 0, 1 and 2 show 45V, 50V and 30V; any other value shows 40V. The
                // buttons are not in ascending voltage order.
                this.radioBtn_45V.IsChecked = true;
            }
            else if (m_sMotorParamCfg.m_sExtendCfg.byVRefSel == 1)
            {
                this.radioBtn_50V.IsChecked = true;
            }
            else if (m_sMotorParamCfg.m_sExtendCfg.byVRefSel == 2)
            {
                this.radioBtn_30V.IsChecked = true;
            }
            else
            {
                this.radioBtn_40V.IsChecked = true;
            }

            this.textBox_LimitSpeed.Text = m_sMotorParamCfg.m_sExtendCfg.wLimitSpeed.ToString();
            // "X02" gives two uppercase hex digits with no prefix, for example 11 shows "0B"; the
            // slave ID further down adds "0x".
            this.textBox_RegBC.Text = m_sMotorParamCfg.m_sExtendCfg.byAddr_BC.ToString("X02");
            this.textBox_RegBD.Text = m_sMotorParamCfg.m_sExtendCfg.byAddr_BD.ToString("X02");

            if (m_sMotorParamCfg.m_sExtendCfg.byFgTimeSel == 0)
            {
                // byFgTimeSel 0, 1 and 2 show 0.4s, 0.8s and 1.2s by button name; any other value
                // shows 1.6s.
                this.radioBtn_04s.IsChecked = true;
            }
            else if (m_sMotorParamCfg.m_sExtendCfg.byFgTimeSel == 1)
            {
                this.radioBtn_08s.IsChecked = true;
            }
            else if (m_sMotorParamCfg.m_sExtendCfg.byFgTimeSel == 2)
            {
                this.radioBtn_12s.IsChecked = true;
            }
            else
            {
                this.radioBtn_16s.IsChecked = true;
            }

            byte mode = m_sMotorParamCfg.m_sStartCfg.byControlMode;
            // m_byPreCtrlMode is loaded from the target-speed curve before
            // HandleCurveCfgSpeedDisplay runs with the current control mode.
            this.m_byPreCtrlMode = m_sMotorParamCfg.m_sTargetSpdCurve.byPreCtrlMode;
            HandleCurveCfgSpeedDisplay(mode);
            // X max gets a numeric range of 0 to 127 in steps of 1 rather than resource ticks,
            // then takes byX_Max as its value.
            this.InitSliderTicks(this.slider_XMax, 0.0, 127.0, 1);
            this.InitSliderTicks(this.slider_XMax, 0.0, 127.0, 1);
            this.slider_XMax.Value = m_sMotorParamCfg.m_sTargetSpdCurve.byX_Max;

            rsrc = "Cfg_CurveCfgXON0";
            InitSliderTicks(this.slider_XON0, rsrc);
            // XON0 and XON get resource ticks, but their values go only to text boxes.
            this.textBox_XON0.Text = m_sMotorParamCfg.m_sTargetSpdCurve.byXON0.ToString();

            rsrc = "Cfg_CurveCfgXON";
            InitSliderTicks(this.slider_XON, rsrc);
            this.textBox_XON.Text = m_sMotorParamCfg.m_sTargetSpdCurve.byX_ON.ToString();

            // 控制方式作用曲线
            this.HandleCtrlModeCurveShow();

            // Four temperature steps are generated: over-temperature 115, 120, 125 and 130℃, and
            // the other list 90, 95, 100 and 105℃.
            int otpTemp = 0;
            int ltp = 0;
            for (int i = 0; i < 4; i++)
            {
                 otpTemp = 115 + 5 * i;
                 ltp = 90 + 5 * i;
                comboBox_OtpAdj.Items.Add(otpTemp.ToString() + "℃");
                comboBox_LtpAdj.Items.Add(ltp.ToString() + "℃");
            }
            // Each stored byte picks a step, for example byOtpAdj 2 shows "125℃" and byLtpAdj 0
            // shows "90℃".
            comboBox_OtpAdj.SelectedIndex = m_sMotorParamCfg.m_sProtectCfg.byOtpAdj;
            comboBox_LtpAdj.SelectedIndex = m_sMotorParamCfg.m_sProtectCfg.byLtpAdj;

            comboBox_SlpDis.Items.Add((string)this.FindResource("Cfg_UserEnable0"));
            comboBox_SlpDis.Items.Add((string)this.FindResource("Cfg_UserEnable1"));
            // bySlpDis uses the same two enable strings as the brake-enable list.
            comboBox_SlpDis.SelectedIndex = m_sMotorParamCfg.m_sOhterCfg.bySlpDis;

            // The controls owned by m_clsDlgItemSet45 are filled by its own HandleParamDisplay at
            // this point in the sequence.
            m_clsDlgItemSet45.HandleParamDisplay();

            rsrc = "Cfg_UserCfgSpdCtrl";
            InitSliderTicks(this.slider_SpdCtrl, rsrc);
            // bySpdCtrl shows in a text box next to a resource-ticked slider that is not moved
            // here.
            this.textBox_SpdCtrl.Text = m_sMotorParamCfg.m_sUserStatusInfoCfg.bySpdCtrl.ToString();

            if (m_sMotorParamCfg.m_sUserStatusInfoCfg.byDbgMd == 0)
            {
                // byDbgMd 0, 1 and 2 check dbgmd0 to dbgmd2; any other value checks dbgmd3.
                this.radioBtn_dbgmd0.IsChecked = true;
            }
            else if (m_sMotorParamCfg.m_sUserStatusInfoCfg.byDbgMd == 1)
            {
                this.radioBtn_dbgmd1.IsChecked = true;
            }
            else if (m_sMotorParamCfg.m_sUserStatusInfoCfg.byDbgMd == 2)
            {
                this.radioBtn_dbgmd2.IsChecked = true;
            }
            else
            {
                this.radioBtn_dbgmd3.IsChecked = true;
            }

            if (m_sMotorParamCfg.m_sUserStatusInfoCfg.byMotorDir == 0)
            {
                // Motor direction and PWM enable follow the zero-means-"Dis" rule.
                this.radioBtn_MotorDirDis.IsChecked = true;
            }
            else
            {
                this.radioBtn_MotorDirEn.IsChecked = true;
            }

            if (m_sMotorParamCfg.m_sUserStatusInfoCfg.byPwmEn == 0)
            {
                this.radioBtn_PwmDis.IsChecked = true;
            }
            else
            {
                this.radioBtn_PwmEn.IsChecked = true;
            }

            comboBox_FocDebug12.Items.Add((string)this.FindResource("Cfg_UserCfgFDS000"));
            comboBox_FocDebug12.Items.Add((string)this.FindResource("Cfg_UserCfgFDS001"));
            comboBox_FocDebug12.Items.Add((string)this.FindResource("Cfg_UserCfgFDS010"));
            comboBox_FocDebug12.Items.Add((string)this.FindResource("Cfg_UserCfgFDS011"));
            comboBox_FocDebug12.Items.Add((string)this.FindResource("Cfg_UserCfgFDS0100"));
            comboBox_FocDebug12.Items.Add((string)this.FindResource("Cfg_UserCfgFDS0101"));
            // The first debug selector lists six choices and the second lists five; byFDS0 and
            // byFDS1 are positions in those lists.
            comboBox_FocDebug12.SelectedIndex = m_sMotorParamCfg.m_sUserStatusInfoCfg.byFDS0;

            comboBox_FocDebug34.Items.Add((string)this.FindResource("Cfg_UserCfgFDS100"));
            comboBox_FocDebug34.Items.Add((string)this.FindResource("Cfg_UserCfgFDS101"));
            comboBox_FocDebug34.Items.Add((string)this.FindResource("Cfg_UserCfgFDS110"));
            comboBox_FocDebug34.Items.Add((string)this.FindResource("Cfg_UserCfgFDS111"));
            comboBox_FocDebug34.Items.Add((string)this.FindResource("Cfg_UserCfgFDS1100"));
            comboBox_FocDebug34.SelectedIndex = m_sMotorParamCfg.m_sUserStatusInfoCfg.byFDS1;

            byte tmpvalue = m_sMotorParamCfg.m_sUserStatusInfoCfg.bySlaveId;

            // Shown as "0x" plus two hex digits, for example 11 gives "0x0B".
            string tmpStr = String.Format("0x{0:X2}", tmpvalue);
            this.textBox_SlvID.Text = tmpStr;

            tmpvalue = m_sMotorParamCfg.m_sUserStatusInfoCfg.UID1;

            string strAddr = String.Format("0x{0:X2}", tmpvalue);
            this.textBox_UID1.Text = strAddr;
            // The same UID1 string fills both the UID box and the set-chip-ID box.
            this.textBox_SetChipID.Text = strAddr;

            tmpvalue = m_sMotorParamCfg.m_sOnOffTestCfg.byStartDuty;
            // The on/off test durations and duties are written as decimal bytes.
            this.textBox_StartDuty.Text = tmpvalue.ToString();
            tmpvalue = m_sMotorParamCfg.m_sOnOffTestCfg.byStartDuration;
            this.textBox_StartDurationTime.Text = tmpvalue.ToString();
            tmpvalue = m_sMotorParamCfg.m_sOnOffTestCfg.byStopDuty;
            this.textBox_StopDuty.Text = tmpvalue.ToString();
            tmpvalue = m_sMotorParamCfg.m_sOnOffTestCfg.byStopDuration;
            this.textBox_StopDurationTime.Text = tmpvalue.ToString();

            tmpValue16 = m_sMotorParamCfg.m_sOnOffTestCfg.wTotalSetCnt;
            // Only the total count comes from the model; the done and fail counters are shown as 0
            // on every call.
            this.textBox_TotalOnOffCnt.Text = tmpValue16.ToString();
            tmpValue16 = 0;
            this.textBox_DoneCnt.Text = tmpValue16.ToString();
            tmpValue16 = 0;
            this.textBox_FailCnt.Text = tmpValue16.ToString();

            // The remaining parameter group is filled by its own helper after everything above.
            this.HandleSet6ParamDisplay();

            // Runs last, after every text box above has its value.
            this.Current2Duty();
            return 0;
        }
    }
}
