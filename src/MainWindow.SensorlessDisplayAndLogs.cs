/*
 * Configures the FT8101 debugger's main window and logs register data to text files.
 * ParamDisplayInSensorlessMode hides the motor-testing tab and, for circuit type 0, pins a set of
 * register controls to fixed values, hides them, and moves the remaining controls into the freed
 * grid rows. Input handlers check the slave ID typed by the user and start the debug operation.
 * The log helpers copy a register snapshot (sPreReg, sPreRReg or m_byREfuseArr) into a new
 * S_PreReg and pass it to WriteArrayToTxt, which writes a fixed header and one "Reg[0xAA] = 0xVV"
 * line per register. ArrayToTxt, TxtToArray and ReadTxtToArray store a string array as
 * '|'-separated text and read it back.
 */
namespace FT8101Debugger
{
    using Microsoft.Win32;
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.IO;
    using Excel = NPOI.SS.UserModel;
    using HSSFExcel = NPOI.HSSF.UserModel;
    using System.Windows.Threading;
    using System.Windows.Shell;


    ///<summary>
    ///Interaction logic for MainWindow.xaml
    ///</summary>
    public partial class MainWindow : Window
	{
		#region Private Member Functions
        /// <summary>
        /// Rearranges the register-configuration tabs for sensorless mode. Every call hides the
        /// motor-testing tab. All other work happens only when CircuitType is 0: each control for a
        /// field that is not used is first set to a fixed value, then disabled and hidden, and the
        /// controls still in use are moved up into the emptied grid rows.
        /// </summary>
        private void ParamDisplayInSensorlessMode(byte CircuitType)
        {
            // A width of 0 collapses the tab header, so the user cannot click it, but the tab
            // still exists in tabControl1.
            tabItem7.Width = 0;//Motor Testing Menu(contains Motor testing, FOC variables)
            //Selects Register Cfg
            if (tabControl1.SelectedIndex == 0)
            {
                // If the collapsed tab at index 0 is still selected, the selection moves to index
                // 1 so that the page of a hidden tab does not stay on screen.
                tabControl1.SelectedIndex = 1;
            }
            // For any CircuitType other than 0, only the tab changes above take effect and every
            // register control keeps its current state.
            if (CircuitType == 0)//invalid dT = 0.5 us Mode first
            {
                #region Register Configuration Parameter
                //DTSEL0->DTSEL
                label_DTSEL0.IsEnabled = false;
                label_DTSEL0.Visibility = System.Windows.Visibility.Hidden;
                // The value is set before the slider is disabled and hidden, so the register field
                // keeps a known value (1 here) that the user can no longer change.
                slider_DTSEL.Value = 1;
                slider_DTSEL.IsEnabled = false;
                slider_DTSEL.Visibility = System.Windows.Visibility.Hidden;
                txtBlock_DTSEL.IsEnabled = false;
                txtBlock_DTSEL.Visibility = System.Windows.Visibility.Hidden;

                label_DTSEL.IsEnabled = false;
                label_DTSEL.Visibility = System.Windows.Visibility.Hidden;

                //RevReg0->RPDAlign
                comboBox_RPDAlign.Items.Remove((string)this.FindResource("Cfg_AlignIPDEn2"));
                // Items.Remove compares items with the strings from the resources by value, so the
                // combo box items must be exactly those resource strings for the removal to work.
                comboBox_RPDAlign.Items.Remove((string)this.FindResource("Cfg_AlignIPDEn3"));
                comboBox_RPDAlign.Items.Remove((string)this.FindResource("Cfg_AlignIPDEn4"));

                //RevReg0->RPD10
                label52.Visibility = System.Windows.Visibility.Hidden;
                label52.IsEnabled = false;
                // As with the sliders, the default option is checked before both radio buttons are
                // disabled and hidden, which fixes this bit at the 6 us choice.
                radioBtn_RPD10_6us.IsChecked = true;
                radioBtn_RPD10_6us.IsEnabled = false;
                radioBtn_RPD10_6us.Visibility = System.Windows.Visibility.Hidden;
                radioBtn_RPD10_4us.IsEnabled = false;
                radioBtn_RPD10_4us.Visibility = System.Windows.Visibility.Hidden;

                //RevReg0->RPD11
                label53.Visibility = System.Windows.Visibility.Hidden;
                label53.IsEnabled = false;
                radioBtn_RPD11_2us.IsChecked = true;
                radioBtn_RPD11_2us.IsEnabled = false;
                radioBtn_RPD11_2us.Visibility = System.Windows.Visibility.Hidden;
                radioBtn_RPD11_4us.IsEnabled = false;
                radioBtn_RPD11_4us.Visibility = System.Windows.Visibility.Hidden;

                //RevReg0->RPD12
                label54.Visibility = System.Windows.Visibility.Hidden;
                label54.IsEnabled = false;
                slider_RPD12.Value = 0;
                slider_RPD12.IsEnabled = false;
                slider_RPD12.Visibility = System.Windows.Visibility.Hidden;

                textBlock_RPD12.IsEnabled = false;
                textBlock_RPD12.Visibility = System.Windows.Visibility.Hidden;
                
                //RevReg0->RPD21
                label56.Visibility = System.Windows.Visibility.Hidden;
                label56.IsEnabled = false;
                slider_RPD21.Value = 0;
                slider_RPD21.IsEnabled = false;
                slider_RPD21.Visibility = System.Windows.Visibility.Hidden;
                textBlock_RPD21.IsEnabled = false;
                textBlock_RPD21.Visibility = System.Windows.Visibility.Hidden;

                //RevReg1->RdsPu0
                label_RDSPU.IsEnabled = false;
                label_RDSPU.Visibility = System.Windows.Visibility.Hidden;
                radioBtn_RdsPu0.IsChecked = true;
                radioBtn_RdsPu0.IsEnabled = false;
                radioBtn_RdsPu0.Visibility = System.Windows.Visibility.Hidden;
                radioBtn_RdsPu1.IsEnabled = false;
                radioBtn_RdsPu1.Visibility = System.Windows.Visibility.Hidden;

                //RevReg1->FgPu
                label_fg_pu.SetValue(Grid.RowProperty, 3);
                // The FgPu label and control move to row 3, filling a row left empty by the hidden
                // RPD and RdsPu controls.
                unifrom_fg_pu.SetValue(Grid.RowProperty, 3);

                //RevReg1->FGCloseDelaySet
                label_FGCloseDelaySet.SetValue(Grid.RowProperty, 4);
                unifromgrid_fgclosedelayset.SetValue(Grid.RowProperty, 4);

                //SpdCtrlMD
                comboBox_SpdCtrlMD.Items.Remove((string)this.FindResource("Cfg_OtherSpdCtrlMD3"));

                //RevReg1->StartClk
                label_StartClk.IsEnabled = false;
                label_StartClk.Visibility = System.Windows.Visibility.Hidden;
                // StartClk and SpeedVSet both fall back to their first combo box entry before they
                // are hidden.
                comboBox_StartClk.SelectedIndex = 0;
                comboBox_StartClk.IsEnabled = false;
                comboBox_StartClk.Visibility = System.Windows.Visibility.Hidden;

                //RevReg1->SpeedVSet
                label_SpeedVSet.IsEnabled = false;
                label_SpeedVSet.Visibility = System.Windows.Visibility.Hidden;
                comboBox_SpeedVSet.SelectedIndex = 0;
                comboBox_SpeedVSet.IsEnabled = false;
                comboBox_SpeedVSet.Visibility = System.Windows.Visibility.Hidden;

                //RevReg1->PwmFltEn
                label_pwmflt.IsEnabled = false;
                label_pwmflt.Visibility = System.Windows.Visibility.Hidden;
                radioBtn_PwmFltEn0.IsChecked = true;
                radioBtn_PwmFltEn0.IsEnabled = false;
                radioBtn_PwmFltEn0.Visibility = System.Windows.Visibility.Hidden;
                radioBtn_PwmFltEn1.IsEnabled = false;
                radioBtn_PwmFltEn1.Visibility = System.Windows.Visibility.Hidden;

                //RevReg1->ADC_VRef
                label_AdcVRef.IsEnabled = false;
                label_AdcVRef.Visibility = System.Windows.Visibility.Hidden;
                radioBtn_45V.IsChecked = true;
                radioBtn_45V.IsEnabled = false;
                radioBtn_45V.Visibility = System.Windows.Visibility.Hidden;
                radioBtn_50V.IsEnabled = false;
                radioBtn_50V.Visibility = System.Windows.Visibility.Hidden;
                radioBtn_30V.IsEnabled = false;
                radioBtn_30V.Visibility = System.Windows.Visibility.Hidden;
                radioBtn_40V.IsEnabled = false;
                radioBtn_40V.Visibility = System.Windows.Visibility.Hidden;

                //RevReg2->XON0
                label_XON0.IsEnabled = false;
                label_XON0.Visibility = System.Windows.Visibility.Hidden;
                slider_XON0.Value = 0;
                slider_XON0.IsEnabled = false;
                slider_XON0.Visibility = System.Windows.Visibility.Hidden;

                textBox_XON0.IsEnabled = false;
                textBox_XON0.Visibility = System.Windows.Visibility.Hidden;

                textBlock_XON0.IsEnabled = false;
                textBlock_XON0.Visibility = System.Windows.Visibility.Hidden;

                label_XON0_Percent.IsEnabled = false;
                label_XON0_Percent.Visibility = System.Windows.Visibility.Hidden;

                //RevReg4->ItripSrc
                label_ItripSrc.IsEnabled = false;
                label_ItripSrc.Visibility = System.Windows.Visibility.Hidden;
                radioBtn_ItripSrc0.Visibility = System.Windows.Visibility.Hidden;
                radioBtn_ItripSrc1.Visibility = System.Windows.Visibility.Hidden;

                //RevReg4->Ntcen
                label_ntc.IsEnabled = false;
                label_ntc.Visibility = System.Windows.Visibility.Hidden;
                radioBtn_EtcEn0.IsChecked = true;
                radioBtn_EtcEn0.IsEnabled = false;
                radioBtn_EtcEn0.Visibility = System.Windows.Visibility.Hidden;
                radioBtn_EtcEn1.IsEnabled = false;
                radioBtn_EtcEn1.Visibility = System.Windows.Visibility.Hidden;

                //RevReg4->IripRe
                label_IripRe.IsEnabled = false;
                label_IripRe.Visibility = System.Windows.Visibility.Hidden;
                radioBtn_IripRe0.IsEnabled = false;
                radioBtn_IripRe0.Visibility = System.Windows.Visibility.Hidden;
                radioBtn_IripRe1.IsChecked = true;
                radioBtn_IripRe1.IsEnabled = false;
                radioBtn_IripRe1.Visibility = System.Windows.Visibility.Hidden;

                //RevReg5->LcpDa
                label_LcpDa.IsEnabled = false;
                label_LcpDa.Visibility = System.Windows.Visibility.Hidden;
                // The text 63 and the model value 0x3F are the same number, so the hidden text box
                // and m_paramClass stay consistent.
                textBox_LcpDa.Text = "63";

                // The value is written straight into the parameter model, because the hidden,
                // disabled text box will not receive any input that could update it.
                m_paramClass.LcpDa = 0x3F;

                textBox_LcpDa.IsEnabled = false;
                textBox_LcpDa.Visibility = System.Windows.Visibility.Hidden;

                //RevReg5->CmpModeSel
                label_CmpModeSel.IsEnabled = false;
                label_CmpModeSel.Visibility = System.Windows.Visibility.Hidden;
                comboBox_CmpModeSel.SelectedIndex = 12;//real value 0x0C
                comboBox_CmpModeSel.IsEnabled = false;
                comboBox_CmpModeSel.Visibility = System.Windows.Visibility.Hidden;

                //RevReg5->LowSpdSel
                label_LowSpdSel.IsEnabled = false;
                label_LowSpdSel.Visibility = System.Windows.Visibility.Hidden;
                cmb_LowSpdSel.SelectedIndex = 3; //99% Vdc		
                cmb_LowSpdSel.IsEnabled = false;
                cmb_LowSpdSel.Visibility = System.Windows.Visibility.Hidden;

                //RevReg5->ThecompMd
                label_ThecompMd.IsEnabled = false;
                label_ThecompMd.Visibility = System.Windows.Visibility.Hidden;
                radioBtn_ThecompMd0.IsChecked = true;
                radioBtn_ThecompMd0.IsEnabled = false;
                radioBtn_ThecompMd0.Visibility = System.Windows.Visibility.Hidden;
                radioBtn_ThecompMd1.IsEnabled = false;
                radioBtn_ThecompMd1.Visibility = System.Windows.Visibility.Hidden;

                //RevReg5->OcpMod
                label_OcpMod.IsEnabled = false;
                label_OcpMod.Visibility = System.Windows.Visibility.Hidden;
                radioBtn_OcpMod0.IsChecked = true;
                radioBtn_OcpMod0.IsEnabled = false;
                radioBtn_OcpMod0.Visibility = System.Windows.Visibility.Hidden;
                radioBtn_OcpMod1.IsEnabled = false;
                radioBtn_OcpMod1.Visibility = System.Windows.Visibility.Hidden;
                radioBtn_OcpMod2.IsEnabled = false;
                radioBtn_OcpMod2.Visibility = System.Windows.Visibility.Hidden;

                //RevReg5->OcpSel
                label_OcpSel.SetValue(Grid.RowProperty, 13);
                // OcpSel moves to row 13, directly above OTPDis in row 14, closing the gap left by
                // the hidden LcpDa, CmpModeSel, LowSpdSel, ThecompMd and OcpMod rows.
                uniformgrid_ocpsel.SetValue(Grid.RowProperty, 13);

                //RevReg5->OTPDis
                label_OtpDis.SetValue(Grid.RowProperty, 14);
                uniform_OtpDis.SetValue(Grid.RowProperty, 14);

                //RevReg5->OTPAdj
                label_OtpAdj.SetValue(Grid.ColumnProperty, 2);
                // OTPAdj moves to column 2 of the same row as OTPDis, so the two fields sit side
                // by side on one line.
                comboBox_OtpAdj.SetValue(Grid.ColumnProperty, 2);
                comboBox_OtpAdj.SetValue(Grid.ColumnSpanProperty, 2);
                // The result is a left margin of 60, which pushes the combo box to the right of
                // its label that now shares the same column.
                comboBox_OtpAdj.Margin = new Thickness(0 + 60, 0, 0, 0);

                //RevReg6->LCPSel
                label_LcpSel.IsEnabled = false;
                label_LcpSel.Visibility = System.Windows.Visibility.Hidden;
                comboBox_LcpSel.SelectedIndex = 0;
                comboBox_LcpSel.IsEnabled = false;
                comboBox_LcpSel.Visibility = System.Windows.Visibility.Hidden;

                //RevReg6->PwrFltSel
                label_PwrFltSel.IsEnabled = false;
                label_PwrFltSel.Visibility = System.Windows.Visibility.Hidden;
                radioBtn_PwrFltSel0.IsEnabled = false;
                radioBtn_PwrFltSel0.Visibility = System.Windows.Visibility.Hidden;
                radioBtn_PwrFltSel1.IsChecked = true;
                radioBtn_PwrFltSel1.IsEnabled = false;
                radioBtn_PwrFltSel1.Visibility = System.Windows.Visibility.Hidden;
                radioBtn_PwrFltSel2.IsEnabled = false;
                radioBtn_PwrFltSel2.Visibility = System.Windows.Visibility.Hidden;
                radioBtn_PwrFltSel3.IsEnabled = false;
                radioBtn_PwrFltSel3.Visibility = System.Windows.Visibility.Hidden;

                //RevReg7->DirEn0
                label_DirEn0.IsEnabled = false;
                label_DirEn0.Visibility = System.Windows.Visibility.Hidden;
                radioBtn_DirEn00.IsEnabled = false;
                radioBtn_DirEn00.Visibility = System.Windows.Visibility.Hidden;
                radioBtn_DirEn01.IsChecked = true;
                radioBtn_DirEn01.IsEnabled = false;
                radioBtn_DirEn01.Visibility = System.Windows.Visibility.Hidden;

                //RevReg7->Chargesel
                label_chargesel.IsEnabled = false;
                label_chargesel.Visibility = System.Windows.Visibility.Hidden;
                comboBox_chargesel.SelectedIndex = 2; //0x257       
                comboBox_chargesel.IsEnabled = false;
                comboBox_chargesel.Visibility = System.Windows.Visibility.Hidden;

                label90.IsEnabled = false;
                label90.Visibility = System.Windows.Visibility.Hidden;
                radioBtn_PwmDis.IsChecked = true;
                radioBtn_PwmDis.IsEnabled = false;
                radioBtn_PwmDis.Visibility = System.Windows.Visibility.Hidden;
                radioBtn_PwmEn.IsEnabled = false;
                radioBtn_PwmEn.Visibility = System.Windows.Visibility.Hidden;

                //RevReg4->udcBWEn
                label_udcBW_en.SetValue(Grid.RowProperty, 7);
                uniform_BW_en.SetValue(Grid.RowProperty, 7);

                //RevReg4->udcBW
                label_udcBW.SetValue(Grid.RowProperty, 8);
                slider_udcBW.SetValue(Grid.RowProperty, 8);
                textBox_udcBW.SetValue(Grid.RowProperty, 8);
                textBlock_udcBW.SetValue(Grid.RowProperty, 8);

                // LimitEn moves to row 6 in columns 0 and 1. Its combo box is narrowed to 80 and
                // aligned left so it does not stretch across the wider column.
                label_LimitEn.SetValue(Grid.RowProperty, 6);
                label_LimitEn.SetValue(Grid.ColumnProperty, 0);
                com_LimitEn.SetValue(Grid.RowProperty,6);
                com_LimitEn.SetValue(Grid.ColumnProperty, 1);
                com_LimitEn.Width = 80;
                com_LimitEn.HorizontalAlignment = HorizontalAlignment.Left;

                // The three LimitITrip controls move together to row 7, one below LimitEn.
                label_LimitITrip.SetValue(Grid.RowProperty, 7);
                slider_LimitITrip.SetValue(Grid.RowProperty, 7);
                textBox_LimitITrip.SetValue(Grid.RowProperty,7);

                // LtpSel and LtpAdj take rows 15 and 16, below OTPDis and OTPAdj in row 14. The
                // OTPAdj row is set to 14 again here.
                label_LtpSel.SetValue(Grid.RowProperty, 15);
                comboBox_LtpSel.SetValue(Grid.RowProperty, 15);
                label_LtpAdj.SetValue(Grid.RowProperty, 16);
                comboBox_LtpAdj.SetValue(Grid.RowProperty, 16);
                label_OtpAdj.SetValue(Grid.RowProperty, 14);
                comboBox_OtpAdj.SetValue(Grid.RowProperty, 14);

                // The protection fields from OcpDis through UvpThr are placed in rows 8 to 12 in a
                // fixed sequence. Each label and its input, text box and unit label get the same
                // row.
                label_OcpDis.SetValue(Grid.RowProperty, 8);
                uniform_OcpDis.SetValue(Grid.RowProperty, 8);
                label_OcpDa.SetValue(Grid.RowProperty, 9);
                textBox_OcpDa.SetValue(Grid.RowProperty, 9);
                textBlock_OcpDa_Voltage.SetValue(Grid.RowProperty, 9);
                label_OuvpThr.SetValue(Grid.RowProperty, 10);
                uniform_OuvpThr.SetValue(Grid.RowProperty, 10);
                label_OvpThr.SetValue(Grid.RowProperty, 11);
                slider_OvpThr.SetValue(Grid.RowProperty, 11);
                textBox_OvpThr.SetValue(Grid.RowProperty, 11);
                label_OvpThrUnit.SetValue(Grid.RowProperty, 11);
                label_UvpThr.SetValue(Grid.RowProperty, 12);
                slider_UvpThr.SetValue(Grid.RowProperty, 12);
                textBox_UvpThr.SetValue(Grid.RowProperty, 12);
                label_UvpThrUnit.SetValue(Grid.RowProperty, 12);

                //Other->DirInv
                lb_DirInv.SetValue(Grid.RowProperty, 1);
                lb_DirInv.SetValue(Grid.ColumnProperty, 2);
                // DirInv moves into row 1 next to whatever occupies columns 0 and 1 of that row:
                // the label goes in column 2 and its control group in column 3.
                Ug_DirInv.SetValue(Grid.RowProperty,1);
                Ug_DirInv.SetValue(Grid.ColumnProperty, 3); 

                //Other->LimitSel
                lb_LimitSel.SetValue(Grid.RowProperty, 5);
                slider_LimitSel.SetValue(Grid.RowProperty, 5);
                textBlock_LimitSel.SetValue(Grid.RowProperty, 5);

                //Other->udcBWEn
                label_udcBW_en.SetValue(Grid.RowProperty, 6);
                // These assignments run after the earlier ones that used rows 7 and 8, so the
                // udcBW enable controls end up in row 6 and the udcBW controls in row 7.
                uniform_BW_en.SetValue(Grid.RowProperty, 6);
                //Other->udcBW
                label_udcBW.SetValue(Grid.RowProperty, 7);
                slider_udcBW.SetValue(Grid.RowProperty, 7);
                textBox_udcBW.SetValue(Grid.RowProperty, 7);
                textBlock_udcBW.SetValue(Grid.RowProperty, 7);

                // Other->spdblk0
                lb_spdblk0.SetValue(Grid.RowProperty, 8);
                wp_spdblk0.SetValue(Grid.RowProperty, 8);
                // Spanning two columns lets the speed-block option panel extend past the single
                // input column.
                wp_spdblk0.SetValue(Grid.ColumnSpanProperty, 2);

                // Other->spdblk1
                lb_spdblk1.SetValue(Grid.RowProperty, 9);
                wp_spdblk1.SetValue(Grid.RowProperty, 9);
                wp_spdblk1.SetValue(Grid.ColumnSpanProperty, 2);
                // Other->spdblk2
                lb_spdblk2.SetValue(Grid.RowProperty, 10);
                lb_spdblk2.SetValue(Grid.ColumnProperty, 0);
                wp_spdblk2.SetValue(Grid.RowProperty, 10);
                wp_spdblk2.SetValue(Grid.ColumnProperty, 1);
                wp_spdblk2.SetValue(Grid.ColumnSpanProperty, 2);
                // Other->spdblk_wid
                lb_spdblk_wid.SetValue(Grid.RowProperty, 8);
                // The width label shares row 8 with spdblk0. The left margin of 20 keeps its text
                // away from the neighbouring panel.
                lb_spdblk_wid.SetValue(Grid.ColumnSpanProperty, 2);
                lb_spdblk_wid.Margin = new Thickness(20, 0, 0, 0);


                wp_spdblk_wid.SetValue(Grid.RowProperty, 8);
                wp_spdblk_wid.SetValue(Grid.ColumnSpanProperty, 3);
                wp_spdblk_wid.SetValue(Grid.ColumnSpanProperty, 2);
                wp_spdblk_wid.Margin = new Thickness(20, 0, 0, 0);

                // Other->spdblkEn00
                lb_spdblk0.IsEnabled = true;
                // The speed-block rows are then shown and enabled explicitly, so they appear
                // whatever state they had before this call.
                lb_spdblk0.Visibility = System.Windows.Visibility.Visible;
                wp_spdblk0.IsEnabled = true;
                wp_spdblk0.Visibility = System.Windows.Visibility.Visible;

                //Other->spdblkEn01
                lb_spdblk1.IsEnabled = true;
                lb_spdblk1.Visibility = System.Windows.Visibility.Visible;
                wp_spdblk1.IsEnabled = true;
                wp_spdblk1.Visibility = System.Windows.Visibility.Visible;

                //Other->spdblkEn02
                lb_spdblk2.IsEnabled = true;
                lb_spdblk2.Visibility = System.Windows.Visibility.Visible;
                wp_spdblk2.IsEnabled = true;
                wp_spdblk2.Visibility = System.Windows.Visibility.Visible;

                //Other->spdblk_wid
                lb_spdblk_wid.IsEnabled = true;
                lb_spdblk_wid.Visibility = System.Windows.Visibility.Visible;
                wp_spdblk_wid.IsEnabled = true;
                wp_spdblk_wid.Visibility = System.Windows.Visibility.Visible;
                #endregion
            } 
        }


        /// <summary>
        /// Checks the slave ID when the text box loses focus. The text must parse as hexadecimal
        /// and lie in 0x00 to 0x7F. Valid text stays exactly as typed. Any invalid text shows a
        /// message and is replaced by a fallback.
        /// </summary>
        private void textBox_SlvID_LostFocus(object sender, RoutedEventArgs e)
        {
            int iFlg = 0;

            // During window closing the method returns at once, so losing focus while the window
            // shuts down does not open a message box.
            if (m_isWindowClosing) { return; }

            //upper computer Slave Device MTP ID
            string sSlaveId = textBox_SlvID.Text;
            try
            {
                // Base-16 parsing accepts text such as "7F" or "0x7F". Empty text, non-hex
                // characters, or values above 0xFF (for example "1A0") throw and fall into the
                // catch block below.
                byte byValue = Convert.ToByte(sSlaveId, 16);
                // Values from 0x80 to 0xFF parse as a byte but are outside the allowed range. For
                // example, "80" gives 0x80 and is rejected.
                if (byValue > 0x7F)
                {
                    System.Windows.MessageBox.Show("invalid value, please input hex format integer between 0x00 and 0x7F.");;
                    iFlg = 1;
                }
            }
            catch(Exception exc)
            {
                System.Windows.MessageBox.Show("invalid value, please input hex format integer between 0x00 and 0x7F.");;
                iFlg = 1;
            }

            // iFlg is 1 after either kind of failure, a parse exception or an out-of-range value,
            // and both cases restore the box in the same way.
            if (iFlg != 0)
            {
                // When configuration has been loaded, the stored slave ID is shown as two
                // uppercase hex digits. For example, 5 is shown as "0x05".
                if (m_byIsLoadDefault == 1)
                {
                    byte byValue = m_sMotorParamCfg.m_sUserStatusInfoCfg.bySlaveId;
                    string sTemp = string.Format("0x{0:X2}", byValue);
                    textBox_SlvID.Text = sTemp;
                }
                else
                {
                    // Otherwise the default text comes from the window resources. FindResource
                    // throws if that key does not exist.
                    textBox_SlvID.Text = (string)this.FindResource("Cfg_UserCfgSlvID");
                }
            }

        }

        /// <summary>
        /// The method body is empty, so leaving the UID1 box triggers no checks and changes
        /// nothing.
        /// </summary>
        private void textBox_UID1_LostFocus(object sender, RoutedEventArgs e)
        {
        }
        #endregion
        #region Debug
        /// <summary>
        /// Records that the debug button started the operation in m_eBtnOptType, then runs the
        /// debug sequence. The return code is kept in iRtn only.
        /// </summary>
        private void btnDebug_Click(object sender, RoutedEventArgs e)
        {
            int iRtn = 0;

            m_eBtnOptType = E_BtnOptType.eBtn_OPT_DEBUG;
            // m_eBtnOptType is set first, so code reached from ExecuteDebugOperation can see which
            // button started it.
            iRtn = ExecuteDebugOperation();


        }

        /// <summary>
        /// Runs ExecuteDebugOpt and returns its code, where 0 means success. Only on success does
        /// it set m_byDebugFlag and, in simulated-communication mode, write the register log.
        /// </summary>
        private int ExecuteDebugOperation()
        {
            int iRtn = 0;
            iRtn = ExecuteDebugOpt();
            // On a non-zero result, m_byDebugFlag is left unchanged and no log file is written.
            if (iRtn == 0)
            {
                m_byDebugFlag = 1;
                // IsChecked is a nullable bool, so comparing it with true treats the indeterminate
                // state (null) the same as unchecked.
                if (checkBox_SimulateComm.IsChecked == true)
                {
                    LogWriteDataToTxt();
                }
            }
            
            return iRtn;
        }

        /// <summary>
        /// Writes the current sPreReg register snapshot to log\logWriteReg.txt under the working
        /// directory. The data is copied into fresh arrays first and formatted by WriteArrayToTxt.
        /// </summary>
        private bool LogWriteDataToTxt()
        {
            bool bRtn = true;
            DllDebuggerAPI.S_PreReg sArrayReg;
            sArrayReg = new DllDebuggerAPI.S_PreReg();

            // Both arrays hold MAX_REG_NUM entries. sPreReg.byRegisterNum must not exceed that,
            // otherwise the copy loop throws outside any try block.
            sArrayReg.adwRegAdd = new UInt32[DllDebuggerAPI.MAX_REG_NUM];
            sArrayReg.adwRegVal = new UInt32[DllDebuggerAPI.MAX_REG_NUM];

            //write register configuration to log File;

            int i = 0;
            // Only the first byRegisterNum address/value pairs are copied. The remaining slots
            // stay 0 and WriteArrayToTxt never reads them.
            sArrayReg.byRegisterNum = sPreReg.byRegisterNum;
            {
                for (i = 0; i < sPreReg.byRegisterNum; ++i)
                {
                    sArrayReg.adwRegAdd[i] = sPreReg.adwRegAdd[i];
                    sArrayReg.adwRegVal[i] = sPreReg.adwRegVal[i];
                }
            }

            // The path is built from the current working directory, not the executable's folder.
            // FileMode.Create does not create folders, so a missing log folder makes
            // WriteArrayToTxt return false.
            string filePath = System.Environment.CurrentDirectory + "\\log\\logWriteReg.txt";
            WriteArrayToTxt(sArrayReg, filePath);

            // The method returns true whatever WriteArrayToTxt reports.
            return bRtn;
        }

        /// <summary>
        /// Public counterpart of LogWriteDataToTxt. It copies the same sPreReg snapshot, but writes
        /// it to logReadReg.txt, so each file holds whatever sPreReg contained at the time of the
        /// call.
        /// </summary>
        public bool LogReadDataToTxt()
        {
            bool bRtn = true;

            DllDebuggerAPI.S_PreReg sArrayReg;
            sArrayReg = new DllDebuggerAPI.S_PreReg();

            sArrayReg.adwRegAdd = new UInt32[DllDebuggerAPI.MAX_REG_NUM];
            sArrayReg.adwRegVal = new UInt32[DllDebuggerAPI.MAX_REG_NUM];

            //write register configuration to log File;

            int i = 0;
            // The same MAX_REG_NUM limit applies to sPreReg.byRegisterNum here as in
            // LogWriteDataToTxt.
            sArrayReg.byRegisterNum = sPreReg.byRegisterNum;
            {
                for (i = 0; i < sPreReg.byRegisterNum; ++i)
                {
                    sArrayReg.adwRegAdd[i] = 0;
                    sArrayReg.adwRegVal[i] = 0;
                    sArrayReg.adwRegAdd[i] = sPreReg.adwRegAdd[i];
                    sArrayReg.adwRegVal[i] = sPreReg.adwRegVal[i];
                }
            }

            string filePath =System.Environment.CurrentDirectory + "\\log\\logReadReg.txt";

            WriteArrayToTxt(sArrayReg, filePath);

            return bRtn;
        }



        /// <summary>
        /// Logs the eFuse write set. Addresses and values both come from sPreRReg, not sPreReg, and
        /// the result goes to logWriteEfuse.txt.
        /// </summary>
        private bool LogWriteEfuseToTxt()
        {
            bool bRtn = true;

            DllDebuggerAPI.S_PreReg sArrayReg;
            sArrayReg = new DllDebuggerAPI.S_PreReg();

            sArrayReg.adwRegAdd = new UInt32[DllDebuggerAPI.MAX_REG_NUM];
            sArrayReg.adwRegVal = new UInt32[DllDebuggerAPI.MAX_REG_NUM];


            //write register configuration to log File;

            int i = 0;
            // sPreRReg.byRegisterNum sets the count and must not exceed MAX_REG_NUM.
            sArrayReg.byRegisterNum = sPreRReg.byRegisterNum;
            {
                for (i = 0; i < sPreRReg.byRegisterNum; ++i)
                {
                    sArrayReg.adwRegAdd[i] = sPreRReg.adwRegAdd[i];
                    sArrayReg.adwRegVal[i] = sPreRReg.adwRegVal[i];
                }
            }

            string filePath = System.Environment.CurrentDirectory + "\\log\\logWriteEfuse.txt";

            WriteArrayToTxt(sArrayReg, filePath);

            return bRtn;
        }

        /// <summary>
        /// Logs eFuse readback data. Addresses come from sPreRReg, values come from m_byREfuseArr,
        /// and the result is written to logReadEfuse.txt.
        /// </summary>
        private bool LogReadEfueToTxt()
        {
            bool bRtn = true;

            DllDebuggerAPI.S_PreReg sArrayReg;
            sArrayReg = new DllDebuggerAPI.S_PreReg();

            sArrayReg.adwRegAdd = new UInt32[DllDebuggerAPI.MAX_REG_NUM];
            sArrayReg.adwRegVal = new UInt32[DllDebuggerAPI.MAX_REG_NUM];


            //write register configuration to log File;

            int i = 0;
            sArrayReg.byRegisterNum = sPreRReg.byRegisterNum;
            {
                for (i = 0; i < sPreRReg.byRegisterNum; ++i)
                {
                    sArrayReg.adwRegAdd[i] = sPreRReg.adwRegAdd[i];
                    // Entry i of m_byREfuseArr is paired with address i of sPreRReg. The array
                    // must therefore hold at least byRegisterNum bytes, and each byte widens to
                    // UInt32.
                    sArrayReg.adwRegVal[i] = m_byREfuseArr[i];
                }
            }

            string filePath = System.Environment.CurrentDirectory + "\\log\\logReadEfuse.txt";

            WriteArrayToTxt(sArrayReg, filePath);

            return bRtn;
        }

        /// <summary>
        /// Write the string array to a txt file
        /// </summary>
        /// <returns></returns>
        private bool ArrayToTxt(string[] array, string path)
        {
            // Null inputs return false before any file is touched. A null element inside the array
            // appends nothing but keeps its separator.
            if ((null == path) || (null == array)) { return false; }

            try
            {
                string txtContent = "";
                foreach (string line in array)
                {
                    // Each element is followed by '|'. For example, {"a","b"} builds "a|b|".
                    txtContent += line; txtContent += "|";
                }
                // Dropping the final character turns "a|b|" into "a|b". An empty array leaves an
                // empty string here, Substring(0, -1) throws, and the catch block returns false
                // without creating the file.
                txtContent = txtContent.Substring(0, txtContent.Length - 1);//Remove the last separate characters

                // FileMode.Create makes a new file or empties an existing one, so each call
                // replaces the earlier content.
                FileStream fileStream = new FileStream(path, FileMode.Create);//If the file exists, the file will be truncated.
                StreamWriter streamWriter = new StreamWriter(fileStream);
                streamWriter.Write(txtContent);


                streamWriter.Flush();
                streamWriter.Close();
                fileStream.Close();

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Read a txt file and write the content into an string array
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private string[] TxtToArray(string path)
        {
            // Reverses ArrayToTxt. The whole file is read and split on '|', so elements that
            // themselves contained '|' come back as several pieces.
            if (null == path) { return null; }

            try
            {
                string txtContent = "";

                StreamReader streamReader = new StreamReader(path);
                txtContent = streamReader.ReadToEnd();
                streamReader.Close();

                // An empty file gives a one-element array holding "". A missing or unreadable file
                // is caught and gives null.
                return txtContent.Split('|');   
            }
            catch (Exception ex)
            {
                return null;
            }
        }


        /// <summary>
        /// Formats a register snapshot as a text report: a fixed header, then one "Reg[0xAA] =
        /// 0xVV" line for each of the first byRegisterNum entries. Returns false for a null path or
        /// any I/O exception, and true once the file is written.
        /// </summary>
        private bool WriteArrayToTxt(DllDebuggerAPI.S_PreReg sPregParm, string path)
        {
            UInt32 dwAdd=0;
            UInt32 dwVal=0;
            string txtContent = "";
            string txtAdd = "";
            string txtVal = "";
            bool b = true;
            int i;
            byte byVal;
            string strtmp;
            FileStream fileStream;
            StreamWriter streamWriter;


            // Only the path is checked here. The caller must supply address and value arrays with
            // at least byRegisterNum entries.
            if (null == path) { return false; }

            try
            {
                // b starts as true and is cleared inside the block, so the header is added once,
                // ahead of all register lines.
                if (b == true)
                {
                    txtContent += "        SelroTec  Debugger WL  Info   \r\n";
                    txtContent += "----------------------------------------------------------------\r\n";
                    txtContent += "      Type      Value";
                    txtContent += "\r\n";
                    txtContent += "----------------------------------------------------------------\r\n";
                    b = false;
                }

                for (i = 0; i < sPregParm.byRegisterNum; i++)
                {
                    dwAdd = sPregParm.adwRegAdd[i];
                    dwVal = sPregParm.adwRegVal[i];
                    // Casting to byte keeps only the low 8 bits. For example, address 0x196 prints
                    // as Reg[0x96], and a value of 0x1A5 prints as 0xA5.
                    byVal = (byte)dwAdd;
                    
                    strtmp =string.Format("   Reg[0x{0:X2}]", byVal);

                    txtAdd = strtmp;//0x96

                    byVal = (byte)dwVal;
                    strtmp = string.Format(" 0x{0:X2}", byVal);

                    txtVal = strtmp;
                    txtContent += txtAdd;
                    txtContent += " = ";
                    txtContent += txtVal;
                    txtContent += "\r\n";
                }
                // Only the last character, the '\n' of the final "\r\n", is removed, so the text
                // ends in a bare '\r'. With zero registers this trims the header's last line
                // ending.
                txtContent = txtContent.Substring(0, txtContent.Length - 1);//Remove the last separate characters

                // Each call replaces the whole file, so the log holds only the most recent
                // snapshot.
                fileStream = new FileStream(path, FileMode.Create);//If the file exists, the file will be truncated.
                streamWriter = new StreamWriter(fileStream);
                streamWriter.Write(txtContent);
             
                streamWriter.Flush();
                streamWriter.Close();
                fileStream.Close();

                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }
        /// <summary>
        /// Read a txt file and write the content into an string array
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        private string[] ReadTxtToArray(string path)
        {
            // Behaves the same as TxtToArray: it returns null for a null path or a read failure,
            // and otherwise returns the file content split on '|'.
            if (null == path) { return null; }

            try
            {
                string txtContent = "";

                StreamReader streamReader = new StreamReader(path);
                txtContent = streamReader.ReadToEnd();
                streamReader.Close();

                // The file is split on '|', so it suits files made by ArrayToTxt, not the
                // line-based reports from WriteArrayToTxt.
                return txtContent.Split('|');
            }
            catch (Exception ex)
            {
                return null;
            }
        }
        #endregion
    }
}
