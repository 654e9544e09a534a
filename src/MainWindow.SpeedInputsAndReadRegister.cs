/*
 * Converts mouse positions over the control-mode curve grid into an X value and a Y read from the
 * curve table, checks the min/max run-limit text boxes and a few tuning text boxes, and reads a
 * block of registers through DllDebuggerAPI. gridCLCurve_MouseMove takes its pixel ranges and
 * scaling from byControlMode in m_sMotorParamCfg and gets its Y from ConvertToCurveY, which walks
 * m_fTableCurveXList and m_fTableCurveYList. The min/max validators write accepted values into
 * m_sMotorParamCfg.m_sTargetSpdCurve, and their key and focus handlers redraw the curve only on
 * success. Rejected input is replaced by the configured value when m_byIsLoadDefault is 1, and
 * otherwise by a fixed text or a resource default. ReadRegister pauses the read thread, reads 35
 * registers and then 4 more into m_byREfuseArr and sPreReg, and shows its progress in statusBar1.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using Microsoft.Win32;
using NPOI.XSSF.UserModel;
using NPOI.HSSF.UserModel;

namespace FT8101Debugger
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Replaces whatever gridCLCurve holds with one new DrawPolyLine whose DataSource is a
        /// newly created, empty PointCollection, drawn with yellow curve and axis pens and gray
        /// dashes. Clearing the grid first keeps repeated calls from stacking curve controls. The
        /// only return gives 0.
        /// </summary>
        int HandleCtrlModeCurveShowNew()
        {
            #region 控制模式曲线
            PointCollection polyLinePointCollection = new PointCollection();
            ctrlsLib.DrawPolyLine CtrlModeCurve = new ctrlsLib.DrawPolyLine
            {
                DataSource = polyLinePointCollection,
                XUnit = "%",
                YUnit = "°",
                PolyPen = new Pen(Brushes.Yellow, 1),
                DashPen = new Pen(Brushes.LightGray, 1),
                AxisPen = new Pen(Brushes.Yellow, 1),
                TextColor = Brushes.LightBlue,
                Padding = new Thickness(50, 0, 0, 20),
            };
            gridCLCurve.Children.Clear();
            gridCLCurve.Children.Add(CtrlModeCurve);
            #endregion
            return 0;
        }

        private double ConvertToCurveY(double wMouseX, double dbMouseY)
        {
            // Stays 0 when no segment matches, for example when X lies beyond the last table X.
            double dbCurveY = 0;
            int i = 0;
            // The lookup below runs on these copies, taken after the rescale of
            // m_fTableCurveXList, so every move sees the same X values.
            float[] fCurveXArr = new float[m_fTableCurveXList.Count];
            float[] fCurveYArr = new float[m_fTableCurveYList.Count];

            // With comboBox_SpdCtrlMD at index 0 and comboBox_ContrlMode at index 2, the first
            // seven X entries are rescaled in place to percent of the seventh, so the list needs
            // at least seven entries here. The divisor changes only when j reaches 6, after the
            // other six are done: {0,10,20,30,40,50,60} becomes
            // {0,16.67,33.33,50,66.67,83.33,100}. A later call divides by 100 and multiplies by
            // 100, which leaves the list as it is.
            if ((comboBox_SpdCtrlMD.SelectedIndex == 0) && (comboBox_ContrlMode.SelectedIndex == 2))
            {
                for (int j = 0; j < 7; j++)
                    m_fTableCurveXList[j] = m_fTableCurveXList[j] / m_fTableCurveXList[6] * 100f;
            }
            // The loop reads Y at the same indexes as X, so the Y list must be at least as long as
            // the X list.
            m_fTableCurveXList.CopyTo(fCurveXArr, 0);
            m_fTableCurveYList.CopyTo(fCurveYArr, 0);

            // Checks each segment from X[i] to X[i+1], left to right. An exact hit on either end
            // returns that end's Y, and an X above the right end moves on to the next segment.
            // Anything else, including an X left of the first point, is passed to PointYAtOneLine
            // together with the segment's two points. Example: with X {0,50,100} and Y {0,40,80},
            // X=50 hits X[1] on the first pass and gives 40, while X=75 skips the first segment
            // and goes to PointYAtOneLine with (50,40) and (100,80).
            for (i = 0; i < fCurveXArr.Length - 1; i++)
            {
                // Equality is tested after casting to float, the table's own type, so a double
                // that rounds to a stored float counts as a hit.
                if ((float)wMouseX == fCurveXArr[i])
                {
                    dbCurveY = fCurveYArr[i];
                    break;
                }
                if ((float)wMouseX == fCurveXArr[i + 1])
                {
                    dbCurveY = fCurveYArr[i + 1];
                    break;
                }
                if ((float)wMouseX > fCurveXArr[i + 1])
                    continue;

                dbCurveY = PointYAtOneLine(new Point(fCurveXArr[i], fCurveYArr[i]), new Point(fCurveXArr[i + 1], fCurveYArr[i + 1]), wMouseX);
                break;
            }
            return dbCurveY;
        }

        /// <summary>
        /// Shows the X value and the curve Y under the mouse in labelPWM and labelRPM. Each
        /// control-mode branch range-checks the pixel X, clamps the pixel Y, maps X to a value in
        /// its unit and asks ConvertToCurveY for the Y at that X. Positions outside the X range
        /// show NC in modes 0 and 1 and zeros in the other modes.
        /// </summary>
        private void gridCLCurve_MouseMove(object sender, MouseEventArgs e)
        {
            ushort dutyMIN = 0;
            // The branch choice and the CLOCK label come from m_sMotorParamCfg, while the V or %
            // unit in modes 0 and 1 comes from comboBox_SpdCtrlMD.
            byte byCtrlMode = m_sMotorParamCfg.m_sStartCfg.byControlMode;
            byte bySpdCtrlMD = m_sMotorParamCfg.m_sOhterCfg.bySpdCtrlMd;
            byte byPwmOffDis = m_sMotorParamCfg.m_sOhterCfg.byPwmOffDis;
            uint wRunMaxSpeed = m_sMotorParamCfg.m_sTargetSpdCurve.wMaxSpeed;
            float fMaxCurrent = m_sMotorParamCfg.m_sTargetSpdCurve.fMaxCurrent;
            float fMaxSpeedVol = m_sMotorParamCfg.m_sTargetSpdCurve.fMaxSpeedVol;
            float fMaxPower = m_sMotorParamCfg.m_sTargetSpdCurve.fMaxPower;
            // flXMax is the right pixel bound for X in modes 0 and 1, and flYMax is the smallest
            // pixel Y kept before scaling.
            float xMaxX = flXMax;
            float yMaxY = flYMax;

            if (byCtrlMode == 0)
                dutyMIN = 5;
            else
            {
                if (byPwmOffDis == 1)
                    dutyMIN = 5;
                else
                    dutyMIN = 6;
            }

            NormalDrawingElement8215ClsLp NormalElement8215 = new NormalDrawingElement8215ClsLp();
            Point mouseP = new Point(0, 0);
            mouseP = e.GetPosition(gridCLCurve);
            double x = mouseP.X;
            double y = mouseP.Y;
            ushort dutyValue = 0;
            ushort spdValue = 0;
            string PWM_Text = "";
            string Y_Text = "";
            string PWM_Label = "";
            string LabelText = "";

            // Mode 0: the plot starts 35 px from the left. With the combo at index 0, the fraction
            // across the plot is scaled by 4.5*10/7 and shown in V; otherwise it is scaled by 100
            // and shown in %. Example with flXMax 435 and x 235: the fraction is 0.5, which gives
            // 3.21 V or 50 %.
            if (byCtrlMode == 0)
            {
                if ((x >= 35) && (x <= xMaxX))
                {
                    if (comboBox_SpdCtrlMD.SelectedIndex == 0)
                    {
                        double ff = ((x - 35) / (xMaxX - 35f));
                        x = (((ff * 4.5) * 10) / 7);
                    }
                    else
                    {
                        double ff = ((x - 35) / (xMaxX - 35F));
                        x = ((ff) * 100);
                    }
                    x = System.Math.Round(x, 2);

                    // Pixel Y is clamped to flYMax..287 and scaled against fMaxSpeedVol, so y
                    // 163.5 gives half of fMaxSpeedVol. The shown value is the table Y at x from
                    // ConvertToCurveY, rounded to two places.
                    if (y < yMaxY)
                        y = yMaxY;
                    if (y > 287)
                        y = 287;

                    y = (1 - (y - 20) / 287) * fMaxSpeedVol;
                    y = System.Math.Round(ConvertToCurveY(x, y), 2);
                    PWM_Text = x.ToString();
                    Y_Text = y.ToString();
                }
                else
                {
                    PWM_Text = "NC";
                    Y_Text = "NC";
                }

                // bySpdCtrlMD 3 in the config switches the X label to CLOCK with no unit;
                // otherwise the combo picks V or %.
                if (bySpdCtrlMD == 3)
                {
                    PWM_Label = "CLOCK: " + PWM_Text;
                }
                else
                {
                    if (comboBox_SpdCtrlMD.SelectedIndex == 0)
                        PWM_Label = "PWM: " + PWM_Text + " V";
                    else
                        PWM_Label = "PWM: " + PWM_Text + " %";
                }
                LabelText = "OutDuty: " + Y_Text + " %";
            }
            else if (byCtrlMode == 1)
            {
                // Mode 1 repeats the mode 0 mapping with a 40 px left edge, scales Y against
                // fMaxCurrent and rounds the curve value to three places. Outside the X range,
                // both the X text and the CUR label show NC.
                if ((x >= 40) && (x <= xMaxX))
                {
                    if (comboBox_SpdCtrlMD.SelectedIndex == 0)
                    {
                        double ff = ((x - 40) / (xMaxX - 40F));
                        x = ((ff * 4.5) * 10) / 7;
                    }
                    else
                    {
                        x = ((x - 40) / (xMaxX - 40F)) * 100;
                    }
                    x = System.Math.Round(x, 2);

                    if (y < yMaxY)
                        y = yMaxY;
                    if (y > 287)
                        y = 287;                
                    y = (1 - (y - 20) / 287) * fMaxCurrent;

                    y = System.Math.Round(ConvertToCurveY(x, y), 3);
                    PWM_Text = x.ToString();
                    Y_Text = y.ToString();
                    LabelText = "CUR: " + Y_Text;
                }
                else
                {
                    PWM_Text = "NC";
                    Y_Text = "NC";

                    if (byCtrlMode == 1)
                    {
                        LabelText = "CUR: " + Y_Text;
                    }
                }
                // Same label rule as in mode 0.
                if (bySpdCtrlMD == 3)
                {
                    PWM_Label = "CLOCK: " + PWM_Text;
                }
                else
                {
                    if (comboBox_SpdCtrlMD.SelectedIndex == 0)
                        PWM_Label = "PWM: " + PWM_Text + " V";
                    else
                        PWM_Label = "PWM: " + PWM_Text + " %";
                }
            }
            else if (byCtrlMode == 3)
            {
                #region 控制模式3
                // Mode 3 uses a fixed 50..435 px X range divided by 383, so the right edge maps to
                // about 100.5, and the cast to ushort truncates to a whole percent: x 241.5 gives
                // 191.5/383*100 = 50. The curve lookup uses that truncated duty rather than the
                // fractional x. Pixel Y is clamped to 35..193, so y 114 scales to half of
                // fMaxPower.
                if ((x >= 50) && (x <= 435))
                {
                    x = ((x - 50) / 383F) * 100;

                    dutyValue = (ushort)x;
                    if (y < 35)
                        y = 35;
                    if (y > 193)
                        y = 193;
                    y = (1 - (y - 35) / 158) * fMaxPower;
                    y = System.Math.Round(ConvertToCurveY(dutyValue, y), 3);
                }
                else
                {
                    dutyValue = 0;
                    y = 0;
                }
                PWM_Text = dutyValue.ToString();
                // Power is always shown with three decimals, including the 0.000 shown outside the
                // range.
                Y_Text = y.ToString("0.000");
                if (bySpdCtrlMD == 3)
                {
                    PWM_Label = "CLOCK: " + dutyValue.ToString();
                }
                else
                {
                    PWM_Label = "PWM: " + dutyValue.ToString() + " %";
                }
                LabelText = "POWER: " + Y_Text + " W";//功率
                #endregion 
            }
            else
            {
                #region 控制模式4
                // Every control mode other than 0, 1 and 3 lands here and shows speed. It uses the
                // same fixed pixel mapping as mode 3 and scales Y against wRunMaxSpeed. The table
                // value at the whole-percent duty is rounded to an integer and cast to ushort for
                // the RPM label.
                if ((x >= 50) && (x <= 435))
                {
                    x = ((x - 50) / 383F) * 100;

                    dutyValue = (ushort)x;
                    int yMin = dutyMIN;
                    if (y < 35)
                        y = 35;
                    if (y > 193)
                        y = 193;
                    y = ((1 - (y - 35) / 158) * wRunMaxSpeed);
                    y = System.Math.Round(ConvertToCurveY(dutyValue, y), 0);
                    spdValue = (ushort)y;

                }
                else
                {
                    dutyValue = 0;
                    spdValue = 0;
                }
                PWM_Text = dutyValue.ToString();
                Y_Text = spdValue.ToString();
                if (bySpdCtrlMD == 3)
                {
                    PWM_Label = "CLOCK: " + dutyValue.ToString();
                }
                else
                {
                    PWM_Label = "PWM: " + dutyValue.ToString() + " %";
                }
                LabelText = "RPM: " + Y_Text;
                #endregion
            }
            // Both labels are written on every move, so leaving the plot area replaces the last
            // reading with NC or zeros.
            labelPWM.Content = PWM_Label;
            labelRPM.Content = LabelText;
        }

        /// <summary>
        /// Returns 1 when dCurrent lies outside dMin..dMax and 0 otherwise; both bounds count as
        /// valid.
        /// </summary>
        public int CheckValueValid(double dMin, double dMax, double dCurrent)
        {
            if ((dCurrent < dMin) || (dCurrent > dMax))
            {
                string str = "invalid value, please input floating number between " + dMin + " and " + dMax;
                return 1;
            }
            else
                return 0;
        }


        /// <summary>
        /// Integer form of the same check: wCurrent is widened to int for the comparison, and
        /// values equal to iMin or iMax return 0.
        /// </summary>
        public int CheckValueValid(int iMin, int iMax, ushort wCurrent)
        {
            if ((wCurrent < iMin) || (wCurrent > iMax))
            {
                string str = "invalid value, please input decimal integer between " + iMin + " and " + iMax;
                return 1;
            }
            else
                return 0;
        }

        /// <summary>
        /// Enter commits the minimum: CheckSpeedMinValidationNew validates and stores the value,
        /// and the curve is redrawn only when that call returns 0. Other keys are ignored here.
        /// </summary>
        private void textBox_MinSpeed_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                int iRets = 0;

                iRets = CheckSpeedMinValidationNew();

                if (iRets == 0)
                    HandleCtrlModeCurveShow();
            }
        }

        /// <summary>
        /// Leaving the box runs the same check, so a value typed without pressing Enter is still
        /// validated and stored, and a value already committed with Enter is checked again.
        /// </summary>
        private void textBox_MinSpeed_LostFocus(object sender, RoutedEventArgs e)
        {
            {
                int iRets = 0;

                iRets = CheckSpeedMinValidationNew();
                if (iRets == 0)
                    HandleCtrlModeCurveShow();
            }
        }
        /// <summary>
        /// 更新 2020/3/1
        /// </summary>
        /// <returns></returns>
        private int CheckSpeedMinValidationNew()
        {
            // Validates textBox_MinSpeed according to the control mode. It returns 0 when it
            // stored the value, or 1 when it showed a message and restored the box. Modes 0, 1 and
            // 2 check a voltage, a current and a speed; every other mode checks a power. On
            // failure, the box gets the configured value when m_byIsLoadDefault is 1, and
            // otherwise a fixed text or a resource string. The configuration changes only on
            // success.
            byte byCt1Mode = m_sMotorParamCfg.m_sStartCfg.byControlMode;

            // The three base fields are zeroed before CacluCurrenAndSpeedBase runs. The limits
            // below are half the current base and half the speed base, and the speed limit is
            // truncated to uint: a speed base of 3000.7 gives 1500.
            m_fMotorVoltageBase = 0;
            m_fMotorCurrentBase = 0;
            m_fMotorSpeedBase = 0;
            CacluCurrenAndSpeedBase();
            int iRets = 0;
            float dMax = m_fMotorCurrentBase / 2;
            uint wMax = (uint)(m_fMotorSpeedBase / 2);
            string strText = textBox_MinSpeed.Text;

            // Mode 0 fixes the limit at 50 and rejects values above it. float.Parse follows the
            // current culture, and text it cannot parse lands in the catch with the same message.
            if (byCt1Mode == 0)
            {
                float fMinVoltage = 0;
                dMax = 50;
                try
                {
                    fMinVoltage = float.Parse(strText);
                    if (fMinVoltage > dMax)
                    {
                        MessageBox.Show("invalid value, please input data between 0 and " + dMax.ToString());
                        iRets = 1;
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show("invalid value, please input data between 0 and " + dMax.ToString());
                    iRets = 1;
                }
                if (iRets != 0)
                {
                    if (m_byIsLoadDefault == 1)
                        textBox_MinSpeed.Text = m_sMotorParamCfg.m_sTargetSpdCurve.fMinSpeedVol.ToString();
                    else
                        textBox_MinSpeed.Text = "0";
                }
                else
                    m_sMotorParamCfg.m_sTargetSpdCurve.fMinSpeedVol = fMinVoltage;
            }
            else if (byCt1Mode == 1)
            {
                // Mode 1 checks only that the text parses as a float. No range is applied, and
                // half the current base appears only in the error text.
                float fMinCurrent = 0;
                try
                {
                    fMinCurrent = float.Parse(strText);
                }
                catch (Exception)
                {
                    MessageBox.Show("invalid value, please input float data between 0.0 and " + dMax.ToString());
                    iRets = 1;
                }

                if (iRets != 0)
                {
                    if (m_byIsLoadDefault == 1)
                        textBox_MinSpeed.Text = m_sMotorParamCfg.m_sTargetSpdCurve.fMinCurrent.ToString();
                    else
                        textBox_MinSpeed.Text = (string)this.FindResource("Cfg_RunMinCurrent");
                }
                else
                    m_sMotorParamCfg.m_sTargetSpdCurve.fMinCurrent = fMinCurrent;

            }
            else if (byCt1Mode == 2)
            {
                // Mode 2 parses a ushort, so negative text or values above 65535 fail in the
                // parser and reach the catch. Parsed values above half the speed base are also
                // rejected.
                ushort wMinRunSpd = 0;
                try
                {
                    wMinRunSpd = ushort.Parse(strText);
                    if (wMinRunSpd > wMax)
                    {
                        MessageBox.Show("invalid value, please input decimal integer between 0 and " + wMax.ToString());
                        iRets = 1;
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show("invalid value, please input decimal integer between 0 and " + wMax.ToString());
                    iRets = 1;
                }
                if (iRets != 0)
                {
                    if (m_byIsLoadDefault == 1)
                        textBox_MinSpeed.Text = m_sMotorParamCfg.m_sTargetSpdCurve.wMinSpeed.ToString();
                    else
                        textBox_MinSpeed.Text = (string)this.FindResource("Cfg_RunMinSpeed");
                }
                else
                    m_sMotorParamCfg.m_sTargetSpdCurve.wMinSpeed = wMinRunSpd;

            }
            else
            {
                // Every remaining mode treats the text as a power percentage and accepts 0 through
                // 100 inclusive.
                float fMinPower = 0;
                try
                {
                    fMinPower = float.Parse(strText);
                    dMax = 100;
                    if ((fMinPower > dMax) || (fMinPower < 0))
                    {
                        MessageBox.Show("invalid value, please input float data between 0.0 and " + dMax.ToString());
                        iRets = 1;
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show("invalid value, please input float data between 0.0 and " + dMax.ToString());
                    iRets = 1;
                }
                if (iRets != 0)
                {
                    if (m_byIsLoadDefault == 1)
                        textBox_MinSpeed.Text = m_sMotorParamCfg.m_sTargetSpdCurve.fMinPower.ToString("0.000");
                    else
                        textBox_MinSpeed.Text = (string)this.FindResource("Cfg_RunMinPower");
                }
                else
                    m_sMotorParamCfg.m_sTargetSpdCurve.fMinPower = fMinPower;
            }
            return iRets;
        }

        /// <summary>
        /// 接口废弃
        /// </summary>
        /// <returns></returns>
        private int CheckSpeedMinValidation()
        {
            // Returns 0 without reading any input.
            int iRets = 0;
            return iRets;
        }

        /// <summary>
        /// Mirrors the minimum-speed Enter handler, using CheckSpeedMaxValidationNew.
        /// </summary>
        private void textBox_MaxSpeed_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                int iRets = 0;

                iRets = CheckSpeedMaxValidationNew();

                if (iRets == 0)
                    HandleCtrlModeCurveShow();
            }
        }

        /// <summary>
        /// Mirrors the minimum-speed focus handler, so the maximum is also checked and stored when
        /// focus leaves.
        /// </summary>
        private void textBox_MaxSpeed_LostFocus(object sender, RoutedEventArgs e)
        {
            {
                int iRets = 0;

                iRets = CheckSpeedMaxValidationNew();
                if (iRets == 0)
                    HandleCtrlModeCurveShow();
            }
        }

        /// <summary>
        /// 更新 2020/3/2
        /// </summary>
        /// <returns></returns>
        private int CheckSpeedMaxValidationNew()
        {
            // Maximum-side counterpart of CheckSpeedMinValidationNew, with the same return codes
            // and restore rules but different limits. Voltage may go up to 100, current is
            // unchecked beyond parsing, speed may go up to the full speed base truncated to uint,
            // and power must be at least 0 with no upper limit.
            byte byCt1Mode = m_sMotorParamCfg.m_sStartCfg.byControlMode;

            m_fMotorVoltageBase = 0;
            m_fMotorCurrentBase = 0;
            m_fMotorSpeedBase = 0;
            CacluCurrenAndSpeedBase();
            int iRets = 0;
            float dMax = m_fMotorCurrentBase;
            uint wMax = (uint)m_fMotorSpeedBase;
            string strText = textBox_MaxSpeed.Text;

            if (byCt1Mode == 0)
            {
                float fMaxVoltage = 0;
                dMax = 100;
                try
                {
                    fMaxVoltage = float.Parse(strText);
                    if (fMaxVoltage > dMax)
                    {
                        MessageBox.Show("invalid value, please input data between 0 and " + dMax.ToString());
                        iRets = 1;
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show("invalid value, please input data between 0 and " + dMax.ToString());
                    iRets = 1;
                }
                if (iRets != 0)
                {
                    if (m_byIsLoadDefault == 1)
                        textBox_MaxSpeed.Text = m_sMotorParamCfg.m_sTargetSpdCurve.fMaxSpeedVol.ToString();
                    else
                        textBox_MaxSpeed.Text = "0";
                }
                else
                    m_sMotorParamCfg.m_sTargetSpdCurve.fMaxSpeedVol = fMaxVoltage;
            }
            else if (byCt1Mode == 1)
            {
                float fMaxCrr = 0;
                try
                {
                    fMaxCrr = float.Parse(strText);
                }
                catch (Exception)
                {
                    MessageBox.Show("invalid value, please input float data between 0.0 and " + dMax.ToString());
                    iRets = 1;
                }

                if (iRets != 0)
                {
                    if (m_byIsLoadDefault == 1)
                        textBox_MaxSpeed.Text = m_sMotorParamCfg.m_sTargetSpdCurve.fMaxCurrent.ToString("0.000");
                    else
                        textBox_MaxSpeed.Text = (string)this.FindResource("Cfg_RunMaxCurrent");
                }
                else
                    m_sMotorParamCfg.m_sTargetSpdCurve.fMaxCurrent = fMaxCrr;

            }
            else if (byCt1Mode == 2)
            {
                uint wMaxRunSpd = 0;
                try
                {
                    // Because this parses as uint rather than ushort, values above 65535 are
                    // accepted when the speed base allows them.
                    wMaxRunSpd = uint.Parse(strText);
                    if (wMaxRunSpd > wMax)
                    {
                        MessageBox.Show("invalid value, please input decimal integer between 0 and " + wMax.ToString());
                        iRets = 1;
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show("invalid value, please input decimal integer between 0 and " + wMax.ToString());
                    iRets = 1;
                }
                if (iRets != 0)
                {
                    if (m_byIsLoadDefault == 1)
                        textBox_MaxSpeed.Text = m_sMotorParamCfg.m_sTargetSpdCurve.wMaxSpeed.ToString();
                    else
                        textBox_MaxSpeed.Text = (string)this.FindResource("Cfg_RunMaxSpeed");
                }
                else
                    m_sMotorParamCfg.m_sTargetSpdCurve.wMaxSpeed = wMaxRunSpd;

            }
            else
            {
                float fMaxPower = 0;
                try
                {
                    fMaxPower = float.Parse(strText);
                    if (fMaxPower < 0)
                    {
                        MessageBox.Show("invalid value, please input float data  >= 0.0  ");
                        iRets = 1;
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show("invalid value, please input float data between 0.0 and " + dMax.ToString());
                    iRets = 1;
                }
                if (iRets != 0)
                {
                    if (m_byIsLoadDefault == 1)
                        textBox_MaxSpeed.Text = m_sMotorParamCfg.m_sTargetSpdCurve.fMaxPower.ToString("0.000");
                    else
                        textBox_MaxSpeed.Text = (string)this.FindResource("Cfg_RunMaxPower");
                }
                else
                    m_sMotorParamCfg.m_sTargetSpdCurve.fMaxPower = fMaxPower;
            }
            return iRets;
        }

        /// <summary>
        /// 接口废弃
        /// </summary>
        /// <returns></returns>
        private int CheckSpeedMaxValidation()
        {
            int iRets = 0;
            return iRets;
        }

        /// <summary>
        /// Reads 35 registers at addresses from 0x85 upward, then 4 more at 0x04, 0x06, 0x02 and
        /// 0x03, and copies the values into m_byREfuseArr[0..38]. It returns 0 on success and 2
        /// when DLL_GPLB32SetOptType fails. Otherwise it returns the nonzero pass-through or comm
        /// status code, the scan result, or FT8215_CMD_FAIL when status 1 persists after a rescan.
        /// The status bar shows elapsed time and progress at 20, 40 and 100 as the steps finish.
        /// </summary>
        public int ReadRegister()
        {
            int iResult = 0;
            // Polling is paused while this method drives the adapter, and every return below
            // resumes it.
            SurspendReadThread();
            // The status bar is rebuilt on each call. Later steps fetch items by position, so this
            // add order must keep the time text at index 3 and the progress bar at index 6.
            statusBar1.Items.Clear();

            TextBlock tb1 = new TextBlock();
            tb1.Text = "Device:";
            tb1.Width = 50;
            tb1.HorizontalAlignment = HorizontalAlignment.Left;
            statusBar1.Items.Add(tb1);

            TextBlock tb2 = new TextBlock();
            tb2.Text = "reading reg...";
            tb2.Width = 80;
            tb2.HorizontalAlignment = HorizontalAlignment.Left;
            tb2.VerticalAlignment = VerticalAlignment.Stretch;
            statusBar1.Items.Add(tb2);



            TextBlock tb3 = new TextBlock();
            tb3.Text = "Elaps Time:";
            tb3.Width = 80;
            statusBar1.Items.Add(tb3);

            TextBlock tb4 = new TextBlock();
            tb4.Text = "00:00:00";
            tb4.Width = 80;
            statusBar1.Items.Add(tb4);

            Ellipse eDevIcon = new Ellipse();
            eDevIcon.HorizontalAlignment = HorizontalAlignment.Right;
            eDevIcon.VerticalAlignment = VerticalAlignment.Center;
            eDevIcon.Width = 12;
            eDevIcon.Height = 12;
            // The dot copies flagEllipse's background and the next text copies lblMessage, both as
            // they are at call time.
            eDevIcon.Fill = flagEllipse.Background;
            statusBar1.Items.Add(eDevIcon);

            TextBlock st = new TextBlock();
            st.Text = lblMessage.Content.ToString();
            st.Width = 80;
            statusBar1.Items.Add(st);

            // A new ProgressBar ranges over 0..100 by default, so the animation targets 20, 40 and
            // 100 read directly as percent.
            ProgressBar pbr = new ProgressBar();
            pbr.Width = 480;
            pbr.Height = 20;
            Duration duration = new Duration(TimeSpan.FromSeconds(1)); //瞬间加载
            System.Windows.Media.Animation.DoubleAnimation doubleanimation =
                     new System.Windows.Media.Animation.DoubleAnimation(20, duration);
            pbr.BeginAnimation(System.Windows.Controls.Primitives.RangeBase.ValueProperty, doubleanimation);
            ToolTip tp = new ToolTip();
            tp.Content = "reading efs: 20%";
            pbr.ToolTip = tp;
            statusBar1.Items.Add(pbr);

            dtBeginTime = DateTime.Now;                             //ReadRegisterk开始时间

            int i = 0;
            // Addresses run from 0x85 through 0xA7, one per slot, and every value is cleared
            // before the read.
            sPreReg.byRegisterNum = 35;

            for (i = 0; i < sPreReg.byRegisterNum; i++)//35个寄存器读取
            {
                sPreReg.adwRegAdd[i] = (byte)(0x85 + i);
                sPreReg.adwRegVal[i] = 0;
            }
            byte byPortNum = 4;
            byte byPortSet = 0x13;//全推挽
            // The port type is set before any read; if the call returns false, the method returns
            // 2 without reading.
            bool blRets = DllDebuggerAPI.DLL_GPLB32SetOptType(byPortNum, byPortSet);

            if (!blRets)                                        //设置GPLB读寄存器，端口和属性
            {
                RestoreReadThread();
                iResult = 2;
                return iResult;
            }
            else
            {
                // Up to three passes. Any nonzero pass-through or comm status result returns at
                // once. The loop ends as soon as m_byCommunicationStatus is not 1. On the second
                // pass with status 1 the I2C address is rescanned. If the status is still 1
                // afterwards, a failure is returned before any register value is copied.
                for (i = 0; i < 3; i++)
                {
                    iResult = DllDebuggerAPI.DLL_GPLB32CmdPassThrough(0, ref sPreReg);//读取
                    if (iResult != 0)                            //0:操作成功，3： 值设置错误，其他：操作错误
                    {
                        RestoreReadThread();
                        return iResult;
                    }
                    // iResult is 0 at this point, so the OR leaves exactly the result of
                    // GetCommStatus.
                    iResult |= GetCommStatus();

                    if (iResult != 0)
                    {
                        RestoreReadThread();
                        MessageBox.Show("usb communication fail.");
                        return iResult;
                    }

                    // A status of 1 on the first pass just repeats the read. A status of 1 on the
                    // third pass ends the loop, and the values from that read are copied below.
                    if (m_byCommunicationStatus == 1)
                    {
                        if (i == 1)  //3次读取1次重新扫描
                        {
                            iResult = ScanI2CAddrDevID();

                            if (iResult != 0)
                            {
                                RestoreReadThread();
                                MessageBox.Show("usb communication fail.");
                                return iResult;
                            }
                            if (m_byCommunicationStatus == 1)
                            {
                                RestoreReadThread();
                                return (int)E_CMD_OP_STATE.FT8215_CMD_FAIL;
                            }
                        }
                    }
                    else
                        break;
                }

                // Each of the 35 read values is truncated to a byte and stored in m_byREfuseArr at
                // the same index.
                uint dwEfuseValue = 0;
                sPreReg.byRegisterNum = 35;
                for (i = 0; i < sPreReg.byRegisterNum; i++)
                {
                    if (i <= 34)
                    {
                        dwEfuseValue = (byte)sPreReg.adwRegAdd[i];
                        m_byREfuseArr[i] = (byte)sPreReg.adwRegVal[i];
                    }
                    else
                    {
                        dwEfuseValue = (byte)sPreReg.adwRegAdd[i];
                        m_byREfuseArr[i] = (byte)sPreReg.adwRegVal[i];
                    }
                }

                ProgressBar pb2 = new ProgressBar();
                // Moves the progress bar to 40 once the first block is stored.
                pb2 = (ProgressBar)statusBar1.Items.GetItemAt(6);
                Duration duration1 = new Duration(TimeSpan.FromSeconds(1)); //瞬间加载
                System.Windows.Media.Animation.DoubleAnimation doubleanimation1 = new System.Windows.Media.Animation.DoubleAnimation(40, duration1);
                pb2.BeginAnimation(System.Windows.Controls.Primitives.RangeBase.ValueProperty, doubleanimation1);
                ToolTip tp1 = new ToolTip();
                tp1.Content = "reading:40%";
                pb2.ToolTip = tp1;
                statusBar1.Items.Refresh();

                              
                // sPreReg's count grows to 39, and slots 35 to 38 are filled below with the ccfg
                // addresses and values, so sPreReg describes the full register set after this
                // call.
                sPreCcfgReg.byRegisterNum = 4;                                     //再读取ccfg4个字节
                sPreReg.byRegisterNum = (ushort)(sPreReg.byRegisterNum + sPreCcfgReg.byRegisterNum);
                for (i = 0; i < sPreCcfgReg.byRegisterNum; i++)
                {
                    if (i == 0)
                        sPreCcfgReg.adwRegAdd[i] = 0x04;
                    else if (i == 1)
                        sPreCcfgReg.adwRegAdd[i] = 0x06;
                    else if (i == 2)
                        sPreCcfgReg.adwRegAdd[i] = 0x02;
                    else
                        sPreCcfgReg.adwRegAdd[i] = 0x03;
                    sPreCcfgReg.adwRegVal[i] = 0;
                }

                byPortNum = 4;
                byPortSet = 0x13;//全推挽

                // The port type is set again before the second read. A failure here returns 2
                // after the first block is already in m_byREfuseArr.
                blRets = DllDebuggerAPI.DLL_GPLB32SetOptType(byPortNum, byPortSet);
                if (!blRets)
                {
                    RestoreReadThread();
                    iResult = 2;
                    return iResult;
                }
                else
                {
                    // The ccfg block gets a single attempt, with no comm-status check or rescan.
                    iResult = DllDebuggerAPI.DLL_GPLB32CmdPassThrough(0, ref sPreCcfgReg);
                    // This return skips the status bar completion.
                    if (iResult != 0)
                    {
                        RestoreReadThread();
                        return iResult;
                    }


                    // Appends the four ccfg results at indexes 35 to 38 of both m_byREfuseArr and
                    // sPreReg, so both arrays must hold at least 39 entries.
                    for (i = 0; i < sPreCcfgReg.byRegisterNum; i++)
                    {
                        dwEfuseValue = (byte)sPreCcfgReg.adwRegAdd[i];
                        m_byREfuseArr[i + 35] = (byte)sPreCcfgReg.adwRegVal[i];
                        sPreReg.adwRegAdd[i + 35] = dwEfuseValue;
                        sPreReg.adwRegVal[i + 35] = (byte)sPreCcfgReg.adwRegVal[i];
                    }

                    Thread.Sleep(10);

                    // Elapsed time runs from dtBeginTime, set before the first port setup, so it
                    // includes the retries, any rescan and the 10 ms sleep.
                    dtEndTime = DateTime.Now;
                    TimeSpan tmSpan = dtEndTime.Subtract(dtBeginTime);  //总共时间
                    string strTime = tmSpan.ToString();
                    // For a span under a day, TimeSpan.ToString gives hh:mm:ss followed by a
                    // seven-digit fraction. Keeping the first 11 characters leaves two fraction
                    // digits, so 00:00:01.2345678 becomes 00:00:01.23.
                    string TimeShow = strTime.Substring(0, 11);         //ReadRegisterk总时间显示
                    TextBlock tb5 = new TextBlock();
                    tb5.Text = TimeShow;
                    // Item 3 is the 00:00:00 text added at the start, so the elapsed time is
                    // written onto that element.
                    tb5 = (TextBlock)statusBar1.Items.GetItemAt(3);
                    tb5.Text = TimeShow;
                    statusBar1.Items.Refresh();

                    ProgressBar pb3 = new ProgressBar();
                    pb3 = (ProgressBar)statusBar1.Items.GetItemAt(6);
                    Duration duration2 = new Duration(TimeSpan.FromSeconds(1)); //瞬间加载
                    System.Windows.Media.Animation.DoubleAnimation doubleanimation2 =
                                 new System.Windows.Media.Animation.DoubleAnimation(100, duration2);
                    pb3.BeginAnimation(System.Windows.Controls.Primitives.RangeBase.ValueProperty, doubleanimation2);
                    ToolTip tp2 = new ToolTip();
                    tp2.Content = "100%, read register completely";
                    pb3.ToolTip = tp2;
                    statusBar1.Items.Refresh();

                    // The log is written after the progress bar is set to 100 and before polling
                    // resumes; iResult is 0 here.
                    LogReadDataToTxt();

                    RestoreReadThread();
                    return iResult;
                }
            }
        }

        /// <summary>
        /// Checks that textBox_EBw holds a whole number from 0 to 32768. ushort.Parse rejects
        /// negatives and text above 65535, and the explicit test rejects 32769 and up. Invalid text
        /// is replaced by wEbw from the configuration when m_byIsLoadDefault is 1, and otherwise by
        /// the Cfg_FocEbwTxtBox resource. A valid value stays in the box, and this handler writes
        /// nothing to m_sMotorParamCfg.
        /// </summary>
        private void textBox_EBw_LostFocus(object sender, RoutedEventArgs e)
        {
            {
                int iRets = 0;

                string strText = textBox_EBw.Text;
                try
                {
                    ushort wMinTemp = ushort.Parse(strText);

                    if (wMinTemp > 32768)
                    {
                        MessageBox.Show("invalid value, please input decimal integer between 0 and 32768.");
                        iRets = 1;
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show("invalid value, please input decimal integer between 0 and 32768.");
                    iRets = 1;
                }
                if (iRets != 0)
                {
                    if (m_byIsLoadDefault == 1)
                        textBox_EBw.Text = m_sMotorParamCfg.m_sFocParamCfg.wEbw.ToString();
                    else
                        textBox_EBw.Text = (string)this.FindResource("Cfg_FocEbwTxtBox");
                }
            }
        }

        /// <summary>
        /// Same pattern using byte.Parse, which limits the text to 0..255, plus a test that rejects
        /// 201 and up. On failure the box is restored from fAtoBw or the Cfg_FocAtoBw resource, and
        /// nothing is stored on success.
        /// </summary>
        private void textBox_AtoBw_LostFocus(object sender, RoutedEventArgs e)
        {
            {
                int iRets = 0;

                string strText = textBox_AtoBw.Text;
                try
                {
                    byte wTemp = byte.Parse(strText);

                    if (wTemp > 200)
                    {
                        MessageBox.Show("invalid value, please input decimal integer between 0 and 200.");
                        iRets = 1;
                    }
                }
                catch (Exception)
                {
                    MessageBox.Show("invalid value, please input decimal integer between 0 and 200.");
                    iRets = 1;
                }
                if (iRets != 0)
                {
                    if (m_byIsLoadDefault == 1)
                        textBox_AtoBw.Text = m_sMotorParamCfg.m_sFocParamCfg.fAtoBw.ToString();
                    else
                        textBox_AtoBw.Text = (string)this.FindResource("Cfg_FocAtoBw");
                }
            }

        }

        /// <summary>
        /// Accepts floats from 0.001 to 20 inclusive. Anything else, including text that does not
        /// parse, shows the message and restores fStartCurrent or the Cfg_StartCurrent resource. A
        /// valid value stays in the box without being written to the configuration.
        /// </summary>
        private void textBox_StartCurrent_LostFocus(object sender, RoutedEventArgs e)
        {
            string strText = textBox_StartCurrent.Text;
            int iRets = 0;
            try
            {
                float wTemp = float.Parse(strText);
                if (wTemp < 0.001 || wTemp > 20)
                {
                    MessageBox.Show("invalid value, please input float data between 0.001 and 20.000.");
                    iRets = 1;
                }
            }
            catch (Exception)
            {
                MessageBox.Show("invalid value, please input float data between 0.001 and 20.000.");
                iRets = 1;
            }
            if (iRets != 0)
            {
                if (m_byIsLoadDefault == 1)
                    textBox_StartCurrent.Text = m_sMotorParamCfg.m_sStartCfg.fStartCurrent.ToString();
                else
                    textBox_StartCurrent.Text = (string)this.FindResource("Cfg_StartCurrent");
            }
        }

    }
}
