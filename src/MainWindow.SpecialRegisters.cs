/*
 * Stores the debugger's special-register settings as the user edits them. Radio buttons write
 * fixed codes into m_paramClass or m_sMotorParamCfg, and combo boxes write their selected index.
 * Numeric text boxes are checked on Enter or on focus loss before their byte is stored. After a
 * numeric value is stored, a matching Show method reads it back from m_sMotorParamCfg and draws a
 * derived voltage or speed into a TextBlock, so the store has to come before the display call. The
 * Enable and Checked helpers grey out or select pairs of controls, and the PLL/SMO and MFP
 * handlers use them to keep the EBW controls in step with each other.
 */
using Microsoft.Win32;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Markup;
using System.Text.RegularExpressions;

namespace FT8101Debugger
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /*ANGLE ALIGN*/
        private void radioBtn_RvsAlignEn1_Checked(object sender, RoutedEventArgs e)
        {
            // Sets the reverse alignment flag to 1; the display refresh that follows is passed the
            // stored RPD alignment flag, not the value just written.
            m_sMotorParamCfg.m_sIpdAlignCfg.byRvsAlignEn = 1;
            HandleAlignDisplay(m_sMotorParamCfg.m_sIpdAlignCfg.byRpdAlignEn);
        }
        /*
         * param: {string} text：input text
	     * return: 0：the char of text is all hexadecimal number characters
	     *         1：text contains non-hexadecimal characters
	    */
        private int IsIllegalHexadecimal(string text)
        {
            int result = 0;
            // The pattern matches as soon as any one character falls outside 0-9, A-F and a-f
            // (whitespace is already outside that set). So "1f" gives 0 and "1g" gives 1. An empty
            // string cannot satisfy the one-or-more group, so it counts as legal and returns 0.
            if (Regex.IsMatch(text, @"([^A-Fa-f0-9]|\s+?)+"))
                result = 1;
            return result;
        }
        /// <summary>
        /// Runs before the typed text reaches the box. Marking the event handled drops the
        /// composition, so only characters IsIllegalHexadecimal accepts get into the BA register
        /// box.
        /// </summary>
        private void textBox_RegBA_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {

            if (IsIllegalHexadecimal(e.Text) == 1)
            {
                TextBox textBox = sender as TextBox;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Same hex-only keystroke filter as the BA box, applied to the BB register box.
        /// </summary>
        private void textBox_RegBB_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (IsIllegalHexadecimal(e.Text) == 1)
            {
                TextBox textBox = sender as TextBox;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Same hex-only keystroke filter, applied to the BC register box.
        /// </summary>
        private void textBox_RegBC_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (IsIllegalHexadecimal(e.Text) == 1)
            {
                TextBox textBox = sender as TextBox;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Same hex-only keystroke filter, applied to the BD register box.
        /// </summary>
        private void textBox_RegBD_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (IsIllegalHexadecimal(e.Text) == 1)
            {
                TextBox textBox = sender as TextBox;
                e.Handled = true;
            }
        }


        //调试
        private void btn_CodeTest_Click(object sender, RoutedEventArgs e)
        {
            // Debug aid: shows the VSP divider code currently held by m_paramClass, so the
            // radio-button wiring can be checked by hand.
            byte value = m_paramClass.VspDivSel;
            MessageBox.Show("value:" + value.ToString());
        }

        /*VSP DIV SEL*/
        //vsp=1/2*vcc
        private void radioBtn_VspDivSel0_Checked(object sender, RoutedEventArgs e)
        {
            // Each radio handler in these groups writes its button's fixed code to one
            // m_paramClass property when that button becomes checked. The stored code therefore
            // follows the button most recently checked.
            m_paramClass.VspDivSel = 0;
        }
        //vsp=5/7*vcc
        private void radioBtn_VspDivSel1_Checked(object sender, RoutedEventArgs e)
        {
            m_paramClass.VspDivSel = 1;
        }

        /*UVLO SEL*/
        //uv rt=3.974;uv ft=3.629;ov rt=5.071;ov ft=4.575
        private void radioBtn_UvloSel0_Checked(object sender, RoutedEventArgs e)
        {
            m_paramClass.UvloSel = 0;
        }
        //uv rt=4.676;uv ft=4.207;ov rt=6.410;ov ft=6.091
        private void radioBtn_UvloSel1_Checked(object sender, RoutedEventArgs e)
        {
            m_paramClass.UvloSel = 1;
        }

        /*LTP HYS PD*/
        //hys=3.55uA
        private void radioBtn_LtpHysPd0_Checked(object sender, RoutedEventArgs e)
        {
            m_paramClass.LipHysPd = 0;
        }
        //hys=3.35uA
        private void radioBtn_LtpHysPd1_Checked(object sender, RoutedEventArgs e)
        {
            m_paramClass.LipHysPd = 1;
        }

        /*LCP HYS*/
        private void radioBtn_LcpHys0_Checked(object sender, RoutedEventArgs e)
        {
            m_paramClass.LcpHys = 0;
        }

        private void radioBtn_LcpHys1_Checked(object sender, RoutedEventArgs e)
        {
            m_paramClass.LcpHys = 1;
        }

        /*FG MOD*/
        private void radioBtn_FgMod0_Checked(object sender, RoutedEventArgs e)
        {
            m_paramClass.FgMod = 0;
        }
        //frequency= 1 / 1 ;under motor mode frequency = 1/16 FG
        private void radioBtn_FgMod1_Checked(object sender, RoutedEventArgs e)
        {
            m_paramClass.FgMod = 1;
        }

        /*FG PU*/
        //default resistor
        private void radioBtn_FgPu0_Checked(object sender, RoutedEventArgs e)
        {
            m_paramClass.FgPu = 0;
        }
        //20K ohm pull up
        private void radioBtn_FgPu1_Checked(object sender, RoutedEventArgs e)
        {
            m_paramClass.FgPu = 1;
        }

        /*CHARGE SEL */
        //charge time = 1us;Max boost charge time = 1us;rs detect pulse = 0.8us
        private void radioBtn_ChargeSel0_Checked(object sender, RoutedEventArgs e)
        {
            // ChargeSel takes four codes, 0 to 3, one per button, with each code lengthening the
            // times listed above it; the other radio groups here use only 0 and 1.
            m_paramClass.ChargeSel = 0;
        }
        //charge time = 1.2us;Max boost charge time = 1.2us;rs detect pulse = 1us
        private void radioBtn_ChargeSel1_Checked(object sender, RoutedEventArgs e)
        {
            m_paramClass.ChargeSel = 1;
        }
        //charge time = 1.5us;Max boost charge time = 1.5us;rs detect pulse = 1.2us
        private void radioBtn_ChargeSel2_Checked(object sender, RoutedEventArgs e)
        {
            m_paramClass.ChargeSel = 2;
        }
        //charge time = 2us;Max boost charge time = 2us;rs detect pulse = 1.5us
        private void radioBtn_ChargeSel3_Checked(object sender, RoutedEventArgs e)
        {
            m_paramClass.ChargeSel = 3;
        }

        /*THECOMP MD*/
        //normal operation:clk2 is gen derectly by sen
        private void radioBtn_ThecompMd0_Checked(object sender, RoutedEventArgs e)
        {
            m_paramClass.ThecompMd = 0;
        }
        //during motor start,device will force clk2 to gen;
        //during pwm dec mode, device will force clk1 to gen
        private void radioBtn_ThecompMd1_Checked(object sender, RoutedEventArgs e)
        {
            m_paramClass.ThecompMd = 1;
        }
        /*OTP DIS*/
        //normal operation:device will be latched and out bridges off when otp
        private void radioBtn_OtpDis0_Checked(object sender, RoutedEventArgs e)
        {
            m_paramClass.OtpDis = 0;
        }
        private void radioBtn_OtpDis1_Checked(object sender, RoutedEventArgs e)
        {
            m_paramClass.OtpDis = 1;
        }

        /*SLPDIS*/
        //source is slpdis pin
        private void comboBox_SlpDis_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The combo box's selected position is stored directly as the register code, so the
            // order of the items in the list defines the mapping: the first item is code 0.
            m_sMotorParamCfg.m_sOhterCfg.bySlpDis = (byte)comboBox_SlpDis.SelectedIndex;
        }

        /*OTPADJ*/
        private void comboBox_OtpAdj_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same index-as-code mapping, stored into the protection config's byOtpAdj.
            m_sMotorParamCfg.m_sProtectCfg.byOtpAdj = (byte)comboBox_OtpAdj.SelectedIndex;
        }

        /*LTPADJ*/
        private void comboBox_LtpAdj_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Same index-as-code mapping, stored into the protection config's byLtpAdj.
            m_sMotorParamCfg.m_sProtectCfg.byLtpAdj = (byte)comboBox_LtpAdj.SelectedIndex;
        }

        /*OCP DA*/
        private void textBox_OcpDa_LostFocus(object sender, RoutedEventArgs e)
        {
            // Checking runs both on focus loss and on Enter, so a value is committed whichever way
            // the user leaves the box.
            CheckOcpDaInputValid();
        }
        private void textBox_OcpDa_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                CheckOcpDaInputValid();
            }
        }
        /// <summary>
        /// Parses the box as a decimal byte, applies the OCP-mode limit, then writes a value to
        /// byOcpDa and refreshes the voltage readout on every path. Text that is empty,
        /// non-numeric, negative or above 255 makes byte.Parse throw, and the catch turns that into
        /// a message and sets the invalid flag.
        /// </summary>
        private void CheckOcpDaInputValid()
        {
            int isInvalidFlag = 0;
            byte value = 0;
            string tmp = textBox_OcpDa.Text;
            try
            {
                value = byte.Parse(tmp);
                // In OCP mode 0 only codes 0 to 29 pass; in mode 1 any byte that parsed is kept.
                // For example, 30 is rejected in mode 0 but stored in mode 1.
                if (radioBtn_OcpMod0.IsChecked == true)
                {
                    if (value > 29)
                    {
                        MessageBox.Show("please input decimal integer between 0 and 29,otherwise, it will trigger external LCP PI current limit.");
                        isInvalidFlag = 1;
                    }
                }
            }
            catch
            {
                MessageBox.Show("invalid value, please input decimal integer between 0 and 63.");
                isInvalidFlag = 1;
            }

            // On rejection, the box and the stored value fall back together: to the current
            // byOcpDa when m_byIsLoadDefault is 1, otherwise to 0. This way the text and the
            // stored field show the same number.
            if (isInvalidFlag != 0)
            {
                if (m_byIsLoadDefault == 1)
                    textBox_OcpDa.Text = m_sMotorParamCfg.m_sOtherParamS5Cfg.byOcpDa.ToString();
                else
                    textBox_OcpDa.Text = "0";
                value = (byte)(m_byIsLoadDefault == 1 ? m_sMotorParamCfg.m_sOtherParamS5Cfg.byOcpDa : 0);
            }
            // Written before ShowOcpDaVoltage because that method reads the stored field, not the
            // text box.
            m_sMotorParamCfg.m_sOtherParamS5Cfg.byOcpDa = value;
            ShowOcpDaVoltage();
        }

        /// <summary>
        /// Converts the stored OCP DA code to a threshold voltage as minimum + code × step. The
        /// minimum and step depend on which supply button (30, 40, 45 or 50 V) and which OCP mode
        /// button is checked. Example: 45 V, mode 0, code 10 gives 0.07 + 10 × 0.01758 = 0.2458,
        /// shown as "0.246". In mode 1 the same code gives 2.285 + 0.3516 = 2.637.
        /// </summary>
        public void ShowOcpDaVoltage()
        {

            byte val = m_sMotorParamCfg.m_sOtherParamS5Cfg.byOcpDa;
            double res = 0;
            double currMinVoltage = 0;
            double oneStepVoltage = 0;
            // The supply and mode checks are separate ifs, not else-ifs. If none of the supply or
            // mode buttons matches, res stays 0 and the readout shows 0.000.
            if (radioBtn_45V.IsChecked == true)
            {
                if (radioBtn_OcpMod0.IsChecked == true)
                {
                    currMinVoltage = 0.07;
                    oneStepVoltage = 0.01758;
                    res = currMinVoltage + val * oneStepVoltage;
                }
                if (radioBtn_OcpMod1.IsChecked == true)
                {
                    currMinVoltage = 2.285;
                    oneStepVoltage = 0.03516;
                    res = currMinVoltage + val * oneStepVoltage;
                }
            }
            if (radioBtn_50V.IsChecked == true)
            {
                if (radioBtn_OcpMod0.IsChecked == true)
                {
                    currMinVoltage = 0.078;
                    oneStepVoltage = 0.01953;
                    res = currMinVoltage + val * oneStepVoltage;
                }
                if (radioBtn_OcpMod1.IsChecked == true)
                {
                    currMinVoltage = 2.539;
                    oneStepVoltage = 0.03906;
                    res = currMinVoltage + val * oneStepVoltage;
                }
            }
            if (radioBtn_30V.IsChecked == true)
            {
                if (radioBtn_OcpMod0.IsChecked == true)
                {
                    currMinVoltage = 0.047;
                    oneStepVoltage = 0.01172;
                    res = currMinVoltage + val * oneStepVoltage;
                }
                if (radioBtn_OcpMod1.IsChecked == true)
                {
                    currMinVoltage = 1.523;
                    oneStepVoltage = 0.02344;
                    res = currMinVoltage + val * oneStepVoltage;
                }
            }
            if (radioBtn_40V.IsChecked == true)
            {
                if (radioBtn_OcpMod0.IsChecked == true)
                {
                    currMinVoltage = 0.063;
                    oneStepVoltage = 0.01563;
                    res = currMinVoltage + val * oneStepVoltage;
                }
                if (radioBtn_OcpMod1.IsChecked == true)
                {
                    currMinVoltage = 2.031;
                    oneStepVoltage = 0.03125;
                    res = currMinVoltage + val * oneStepVoltage;
                }
            }

            // The readout is one span of three runs: a gray label, the value in chocolate with
            // three decimals, and a gray unit.
            Span span = new Span() { FontSize = 10 };
            span.Inlines.Add(new Run("voltage: ") {
                Foreground = Brushes.Gray
            });
            span.Inlines.Add(new Run(res.ToString("0.000"))
            {
                Foreground = Brushes.Chocolate
            });
            span.Inlines.Add(new Run(" v")
            {
                Foreground = Brushes.Gray
            });


            // Cleared before adding, so each refresh replaces the previous readout instead of
            // appending to it.
            textBlock_OcpDa_Voltage.Inlines.Clear();
            textBlock_OcpDa_Voltage.Inlines.Add(span);


        }

        /*SPDBLK0*/
        private void textBox_SpdBlk0_LostFocus(object sender, RoutedEventArgs e)
        {
            CheckSpdBlk0InputValid();
        }
        private void textBox_SpdBlk0_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
                CheckSpdBlk0InputValid();
        }
        /// <summary>
        /// Parses the box as a decimal byte with no mode limit. If parsing fails (empty,
        /// non-numeric, negative or above 255), it shows the message and sets both the box and
        /// wSpdBlk0 to the current wSpdBlk0 when m_byIsLoadDefault is 1, otherwise to 0.
        /// </summary>
        private void CheckSpdBlk0InputValid()
        {
            int isInvalidFlag = 0;
            byte value = 0;
            string tmp = textBox_SpdBlk0.Text;
            try
            {
                value = byte.Parse(tmp);
                if (value > 255)
                {
                    MessageBox.Show("invalid value, please input decimal integer between 0 and 255.");
                    isInvalidFlag = 1;
                }
            }
            catch
            {
                MessageBox.Show("invalid value, please input decimal integer between 0 and 255.");
                isInvalidFlag = 1;
            }
            if (isInvalidFlag != 0)
            {
                if (m_byIsLoadDefault == 1)
                    textBox_SpdBlk0.Text = m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlk0.ToString();
                else
                    textBox_SpdBlk0.Text = "0";
                value = (byte)(m_byIsLoadDefault == 1 ? m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlk0 : 0);
            }
            // Stored before ShowSpdBlk0Speed, which reads wSpdBlk0 from the config.
            m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlk0 = value;
            ShowSpdBlk0Speed();
        }
        /// <summary>
        /// Shows the speed band for block 0 as two rpm figures: the in speed uses code + 1 and the
        /// out speed uses the code itself. Each one is code × 64 × wFreqBase / 32768 to get a
        /// frequency, then × 60 / byJiDuiShu to get rpm.
        /// </summary>
        public void ShowSpdBlk0Speed()
        {
            // Example: code 10 and wFreqBase 1000 give 11 × 64 × 1000 / 32768 = 21.484 here, and
            // 640000 / 32768 = 19.531 on the next line.
            double value1 = (m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlk0 + 1) * 64 * m_sMotorParamCfg.m_sFocParamCfg.wFreqBase / 32768.0;
            double value2 = (m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlk0) * 64 * m_sMotorParamCfg.m_sFocParamCfg.wFreqBase / 32768.0;
            // With byJiDuiShu 4 these become 21.484 × 15 = 322.27 and 19.531 × 15 = 292.97,
            // printed with no decimals as "322" and "293".
            double rpm1 = value1 * 60.0 / m_sMotorParamCfg.m_sMotorParamHwCfg.byJiDuiShu;
            double rpm2 = value2 * 60.0 / m_sMotorParamCfg.m_sMotorParamHwCfg.byJiDuiShu;

            Span span1 = new Span() { FontSize = 10 };
            Span span2 = new Span() { FontSize = 10 };
            Run run1 = new Run(rpm1.ToString("0"))
            {
                Foreground = Brushes.Chocolate
            };
            Run run2 = new Run(rpm2.ToString("0"))
            {
                Foreground = Brushes.Chocolate
            };
            span1.Inlines.Add(run1);
            span1.Inlines.Add(new Run(" rpm, ")
            {
                Foreground = Brushes.Gray
            });
            span2.Inlines.Add(run2);
            span2.Inlines.Add(new Run(" rpm")
            {
                Foreground = Brushes.Gray
            });

            // The first span, which ends in a comma, goes to the in-speed block and the second to
            // the out-speed block; each block's old inlines are cleared first.
            textBlock_SpdBlk0_InSpeed.Inlines.Clear();
            textBlock_SpdBlk0_InSpeed.Inlines.Add(span1);
            textBlock_SpdBlk0_OutSpeed.Inlines.Clear();
            textBlock_SpdBlk0_OutSpeed.Inlines.Add(span2);

        }

        /*SPDBLK1*/
        private void textBox_SpdBlk1_LostFocus(object sender, RoutedEventArgs e)
        {
            CheckSpdBlk1InputValid();
        }
        private void textBox_SpdBlk1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
                CheckSpdBlk1InputValid();
        }
        /// <summary>
        /// Same parse-and-fallback flow as block 0, applied to textBox_SpdBlk1 and wSpdBlk1.
        /// </summary>
        private void CheckSpdBlk1InputValid()
        {
            int isInvalidFlag = 0;
            byte value = 0;
            string tmp = textBox_SpdBlk1.Text;
            try
            {
                value = byte.Parse(tmp);
                if (value > 255)
                {
                    MessageBox.Show("invalid value, please input decimal integer between 0 and 255.");
                    isInvalidFlag = 1;
                }
            }
            catch
            {
                MessageBox.Show("invalid value, please input decimal integer between 0 and 255.");
                isInvalidFlag = 1;
            }
            if (isInvalidFlag != 0)
            {
                if (m_byIsLoadDefault == 1)
                    textBox_SpdBlk1.Text = m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlk1.ToString();
                else
                    textBox_SpdBlk1.Text = "0";
                value = (byte)(m_byIsLoadDefault == 1 ? m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlk1 : 0);
            }
            m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlk1 = value;
            ShowSpdBlk1Speed();
        }
        /// <summary>
        /// Same in/out rpm formula as ShowSpdBlk0Speed, fed by wSpdBlk1.
        /// </summary>
        public void ShowSpdBlk1Speed()
        {
            double value1 = (m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlk1 + 1) * 64 * m_sMotorParamCfg.m_sFocParamCfg.wFreqBase / 32768.0;
            double value2 = (m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlk1) * 64 * m_sMotorParamCfg.m_sFocParamCfg.wFreqBase / 32768.0;
            double rpm1 = value1 * 60.0 / m_sMotorParamCfg.m_sMotorParamHwCfg.byJiDuiShu;
            double rpm2 = value2 * 60.0 / m_sMotorParamCfg.m_sMotorParamHwCfg.byJiDuiShu;

            Span span1 = new Span() { FontSize = 10 };
            Span span2 = new Span() { FontSize = 10 };
            Run run1 = new Run(rpm1.ToString("0"))
            {
                Foreground = Brushes.Chocolate
            };
            Run run2 = new Run(rpm2.ToString("0"))
            {
                Foreground = Brushes.Chocolate
            };
            span1.Inlines.Add(run1);
            span1.Inlines.Add(new Run(" rpm, ")
            {
                Foreground = Brushes.Gray
            });
            span2.Inlines.Add(run2);
            span2.Inlines.Add(new Run(" rpm")
            {
                Foreground = Brushes.Gray
            });

            textBlock_SpdBlk1_InSpeed.Inlines.Clear();
            textBlock_SpdBlk1_InSpeed.Inlines.Add(span1);
            textBlock_SpdBlk1_OutSpeed.Inlines.Clear();
            textBlock_SpdBlk1_OutSpeed.Inlines.Add(span2);

        }

        /*SPDBLK2*/
        private void textBox_SpdBlk2_LostFocus(object sender, RoutedEventArgs e)
        {
            CheckSpdBlk2InputValid();
        }
        private void textBox_SpdBlk2_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
                CheckSpdBlk2InputValid();
        }
        /// <summary>
        /// Same parse-and-fallback flow as block 0, applied to textBox_SpdBlk2 and wSpdBlk2.
        /// </summary>
        private void CheckSpdBlk2InputValid()
        {
            int isInvalidFlag = 0;
            byte value = 0;
            string tmp = textBox_SpdBlk2.Text;
            try
            {
                value = byte.Parse(tmp);
                if (value > 255)
                {
                    MessageBox.Show("invalid value, please input decimal integer between 0 and 255.");
                    isInvalidFlag = 1;
                }
            }
            catch
            {
                MessageBox.Show("invalid value, please input decimal integer between 0 and 255.");
                isInvalidFlag = 1;
            }
            if (isInvalidFlag != 0)
            {
                if (m_byIsLoadDefault == 1)
                    textBox_SpdBlk2.Text = m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlk2.ToString();
                else
                    textBox_SpdBlk2.Text = "0";
                value = (byte)(m_byIsLoadDefault == 1 ? m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlk2 : 0);
            }
            m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlk2 = value;
            ShowSpdBlk2Speed();
        }
        /// <summary>
        /// Same in/out rpm formula as ShowSpdBlk0Speed, fed by wSpdBlk2.
        /// </summary>
        public void ShowSpdBlk2Speed()
        {
            double value1 = (m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlk2 + 1) * 64 * m_sMotorParamCfg.m_sFocParamCfg.wFreqBase / 32768.0;
            double value2 = (m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlk2) * 64 * m_sMotorParamCfg.m_sFocParamCfg.wFreqBase / 32768.0;
            double rpm1 = value1 * 60.0 / m_sMotorParamCfg.m_sMotorParamHwCfg.byJiDuiShu;
            double rpm2 = value2 * 60.0 / m_sMotorParamCfg.m_sMotorParamHwCfg.byJiDuiShu;

            Span span1 = new Span() { FontSize = 10 };
            Span span2 = new Span() { FontSize = 10 };
            Run run1 = new Run(rpm1.ToString("0"))
            {
                Foreground = Brushes.Chocolate
            };
            Run run2 = new Run(rpm2.ToString("0"))
            {
                Foreground = Brushes.Chocolate
            };
            span1.Inlines.Add(run1);
            span1.Inlines.Add(new Run(" rpm, ")
            {
                Foreground = Brushes.Gray
            });
            span2.Inlines.Add(run2);
            span2.Inlines.Add(new Run(" rpm")
            {
                Foreground = Brushes.Gray
            });

            textBlock_SpdBlk2_InSpeed.Inlines.Clear();
            textBlock_SpdBlk2_InSpeed.Inlines.Add(span1);
            textBlock_SpdBlk2_OutSpeed.Inlines.Clear();
            textBlock_SpdBlk2_OutSpeed.Inlines.Add(span2);

        }
        /*SPDBLKWID*/
        private void textBox_SpdBlkWid_LostFocus(object sender, RoutedEventArgs e)
        {
            CheckSpdBlkWidInputValid();
        }
        private void textBox_SpdBlkWid_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
                CheckSpdBlkWidInputValid();
        }
        /// <summary>
        /// Same flow, but the range is 0 to 15. Both a parse failure and a parsed value above 15
        /// show the message and fall back. For example, "16" parses but is rejected, while "-1"
        /// fails to parse.
        /// </summary>
        private void CheckSpdBlkWidInputValid()
        {
            int isInvalidFlag = 0;
            byte value = 0;
            string tmp = textBox_SpdBlkWid.Text;
            try
            {
                value = byte.Parse(tmp);
                if (value > 15)
                {
                    MessageBox.Show("invalid value, please input decimal integer between 0 and 15.");
                    isInvalidFlag = 1;
                }
            }
            catch
            {
                MessageBox.Show("invalid value, please input decimal integer between 0 and 15.");
                isInvalidFlag = 1;
            }
            if (isInvalidFlag != 0)
            {
                if (m_byIsLoadDefault == 1)
                    textBox_SpdBlkWid.Text = m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlkWid.ToString();
                else
                    textBox_SpdBlkWid.Text = "0";
                value = (byte)(m_byIsLoadDefault == 1 ? m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlkWid : 0);
            }
            m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlkWid = value;
            ShowSpdBlkWidSpeed();
        }
        /// <summary>
        /// Converts the width code with a factor of 32 instead of 64, and without the 60 /
        /// byJiDuiShu step used for the block speeds. Example: code 4 and wFreqBase 1000 give 4 ×
        /// 32 × 1000 / 32768 = 3.906, shown as "4".
        /// </summary>
        public void ShowSpdBlkWidSpeed()
        {
            double value = (m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlkWid) * 32 * m_sMotorParamCfg.m_sFocParamCfg.wFreqBase / 32768.0;

            Span span = new Span() { FontSize = 10 };

            span.Inlines.Add(new Run(value.ToString("0"))
            {
                Foreground = Brushes.Chocolate
            });
            span.Inlines.Add(new Run(" rpm")
            {
                Foreground = Brushes.Gray
            });

            textBlock_SpdBlkWid_Speed.Inlines.Clear();
            textBlock_SpdBlkWid_Speed.Inlines.Add(span);


        }

        /// <summary>
        /// The Enable helpers set IsEnabled on both buttons of a pair together. Some of them also
        /// dim their controls and recolor the matching label.
        /// </summary>
        private void EnableLock0(bool isEnabled)
        {
            radioBtn_Lock0Dis.IsEnabled = isEnabled;
            radioBtn_Lock0En.IsEnabled = isEnabled;
        }

        private void EnableLock1(bool isEnabled)
        {
            radioBtn_Lock1Dis.IsEnabled = isEnabled;
            radioBtn_Lock1En.IsEnabled = isEnabled;
        }

        private void EnableLock2(bool isEnabled)
        {
            radioBtn_Lock2Dis.IsEnabled = isEnabled;
            radioBtn_Lock2En.IsEnabled = isEnabled;
        }

        private void EnableLockMinSpeed(bool isEnabled)
        {
            textBox_LockMinSpeed.IsEnabled = isEnabled;
        }
        
        private void EnableHallForMd(bool isEnabled)
        {
            radioBtn_HallForMdDis.IsEnabled = isEnabled;
            radioBtn_HallForMDEn.IsEnabled = isEnabled;
        }
        /// <summary>
        /// Checks the enable button for 1 and the disable button for any other value, so 2 or 255
        /// both show as disabled.
        /// </summary>
        private void CheckedHallForMd(byte value)
        {
            if(value == 1)
                radioBtn_HallForMDEn.IsChecked = true;
            else
                radioBtn_HallForMdDis.IsChecked = true;
        }
        private void EnableHallStaMd(bool isEnabled)
        {
            radioBtn_HallStaMdDis.IsEnabled = isEnabled;
            radioBtn_HallStaMdEn.IsEnabled = isEnabled;
        }
        /// <summary>
        /// Besides the two buttons, recolors label_PllSmo through SetLabelForeground; unlike
        /// EnableSinAtan, it leaves opacity unchanged.
        /// </summary>
        private void EnablePllSmo(bool isEnabled)
        {
            radioButton_PllSmo_Dis.IsEnabled = isEnabled;
            radioButton_PllSmo_En.IsEnabled = isEnabled;
            SetLabelForeground(label_PllSmo, isEnabled);
        }

        private void EnableAoEn(bool isEnabled)
        {
            radioBtn_MfpDis.IsEnabled = isEnabled;
            radioBtn_MfpEn.IsEnabled = isEnabled;
            SetLabelForeground(label_AOEN, isEnabled);
        }

        /// <summary>
        /// A disabled box is set to half opacity so it looks greyed. The float literals widen to
        /// double without loss, since 1.0 and 0.5 are exact.
        /// </summary>
        private void EnableAOEK3(bool isEnabled)
        {
            textBox_MfpEk3.IsEnabled = isEnabled;
            double opacity = isEnabled ? 1.0f : 0.5f;
            textBox_MfpEk3.Opacity = opacity;

            SetLabelForeground(label_AOEK3, isEnabled);
        }
        private void EnableStaPll(bool isEnabled)
        {
            radioButton_StaPll_Dis.IsEnabled = isEnabled;
            radioButton_StaPll_En.IsEnabled = isEnabled;
        }
        /// <summary>
        /// Fades both Atan buttons as well as disabling them, and recolors label_SinAtan to match.
        /// </summary>
        private void EnableSinAtan(bool isEnabled)
        {
            radioButton_Atan_Dis.IsEnabled = isEnabled;
            radioButton_Atan_En.IsEnabled = isEnabled;
            double opacity = isEnabled ? 1.0f : 0.5f;
            radioButton_Atan_Dis.Opacity = opacity;
            radioButton_Atan_En.Opacity = opacity;

            SetLabelForeground(label_SinAtan, isEnabled);
        }
        /// <summary>
        /// Sets label_EBW.IsEnabled as well as its foreground color, so the label follows the box
        /// both ways.
        /// </summary>
        private void EnableEBW(bool isEnabled)
        {
            textBox_EBw.IsEnabled = isEnabled;
            label_EBW.IsEnabled = isEnabled;
            double opacity = isEnabled ? 1.0f : 0.5f;
            textBox_EBw.Opacity = opacity;

            SetLabelForeground(label_EBW, isEnabled);

        }

        /// <summary>
        /// Fades both the slider and txtBlock_EBwMode, but only the slider's IsEnabled changes, so
        /// the text block is faded but not disabled.
        /// </summary>
        private void EnableEBWMode(bool isEnabled)
        {
            slider_EBWMode.IsEnabled = isEnabled;
            double opacity = isEnabled ? 1.0f : 0.5f;
            slider_EBWMode.Opacity = opacity;
            txtBlock_EBwMode.Opacity = opacity;

            SetLabelForeground(label_EBWMode, isEnabled);

        }


        private void EnableEtcEn(bool isEnabled)
        {
            radioBtn_EtcEn0.IsEnabled = isEnabled;
            radioBtn_EtcEn1.IsEnabled = isEnabled;
        }
        /// <summary>
        /// Same rule as CheckedHallForMd: 1 checks radioBtn_EtcEn1, and any other value checks
        /// radioBtn_EtcEn0.
        /// </summary>
        private void CheckedEtcEn(byte value)
        {
            if(value == 1)
                radioBtn_EtcEn1.IsChecked = true;
            else
                radioBtn_EtcEn0.IsChecked = true;
        }
        
        private void EnableDirInv(bool isEnabled)
        {
            radioBtn_DirInv0.IsEnabled = isEnabled;
            radioBtn_DirInv1.IsEnabled = isEnabled;
        }
        private void EnableDirEn0(bool isEnabled)
        {
            radioBtn_DirEn00.IsEnabled = isEnabled;
            radioBtn_DirEn01.IsEnabled = isEnabled;
        }
        /// <summary>
        /// Same rule: 1 checks radioBtn_DirEn01, and any other value checks radioBtn_DirEn00.
        /// </summary>
        private void CheckedDirEn0(byte value)
        {
            if(value == 1)
                radioBtn_DirEn01.IsChecked = true;
            else
                radioBtn_DirEn00.IsChecked = true;
        }

        private void EnableAbnDis(bool isEnabled)
        {
            radioBtn_HallPllDis.IsEnabled = isEnabled;
            radioBtn_HallPllEn.IsEnabled = isEnabled;
        }

        /// <summary>
        /// The AbnDis value drives the HallPll buttons: 1 checks radioBtn_HallPllEn, and any other
        /// value checks radioBtn_HallPllDis.
        /// </summary>
        private void CheckedAbnDis(byte value)
        {
            if (value == 1)
                radioBtn_HallPllEn.IsChecked = true;
            else
                radioBtn_HallPllDis.IsChecked = true;
        }

        /// <summary>
        /// The enabled and disabled colors come from the CTRL_EN_COLOR and CTRL_DIS_COLOR members.
        /// </summary>
        private void SetLabelForeground(Label label, bool isEnabled)
        {
            label.Foreground = isEnabled ? CTRL_EN_COLOR : CTRL_DIS_COLOR;
        }

        /// <summary>
        /// Turning PLL/SMO off always re-enables the EBW mode slider. The EBW box is re-enabled
        /// only when MFP is explicitly unchecked (IsChecked == false), so a null state leaves the
        /// box as it was.
        /// </summary>
        private void radioButton_PllSmo_Dis_Checked(object sender, RoutedEventArgs e)
        {
            if (radioBtn_MfpEn.IsChecked == false)
                EnableEBW(true);

            EnableEBWMode(true);
        }

        /// <summary>
        /// Turning PLL/SMO on always disables the EBW mode slider. The EBW box stays enabled while
        /// StaPll is checked on, and is disabled otherwise.
        /// </summary>
        private void radioButton_PllSmo_En_Checked(object sender, RoutedEventArgs e)
        {
            if (radioButton_StaPll_En.IsChecked != true)
                EnableEBW(false);

            EnableEBWMode(false);
        }

        /// <summary>
        /// With MFP off, the EBW box and mode slider are re-enabled only if PLL/SMO is not checked
        /// on, which mirrors radioButton_PllSmo_En_Checked. AOEK3 is disabled and the PLL/SMO and
        /// SinAtan choices are enabled again on every call.
        /// </summary>
        private void radioBtn_MfpDis_Checked(object sender, RoutedEventArgs e)
        {
            if (radioButton_PllSmo_En.IsChecked != true)
            {
                EnableEBW(true);
                EnableEBWMode(true);
            }

            EnableAOEK3(false);
            EnablePllSmo(true);
            EnableSinAtan(true);
        }
    }
}
