/*
 * Event handlers for the window's parameter page. Text boxes are checked when they lose focus.
 * Sliders, combo boxes and radio buttons write their values straight into fields of
 * m_sMotorParamCfg. Each text-box check follows one pattern: parse, compare with a range, show a
 * message on failure, then restore the box. The restored text comes from m_sMotorParamCfg when
 * m_byIsLoadDefault is 1, or from a named window resource otherwise; a valid entry stays in the
 * box and is not stored here. Speed and current limits are read from m_fMotorSpeedBase and
 * m_fMotorCurrentBase after CacluCurrenAndSpeedBase runs. The nine Hall lead-angle sliders redraw
 * a cumulative angle curve, which the mouse-move handler reads back by linear interpolation.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using NPOI.HSSF.UserModel;
using NPOI.SS.UserModel;

namespace FT8101Debugger
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Accepts a float from 0 to 4, both ends included, since only values strictly outside are
        /// rejected. Empty or non-numeric text makes Single.Parse throw; the catch shows the same
        /// message, so both failures end in one restore path.
        /// </summary>
        private void textBox_DQKp_LostFocus(object sender, RoutedEventArgs e)
        {
            string s = textBox_DQKp.Text;

            // Set to 1 by either failure path; only then is the box text replaced.
            int bGoon = 0;
            try
            {
                // Single.Parse(string) uses the current culture, so the decimal separator the user
                // must type follows the system settings.
                Single sVal = Single.Parse(s);
                if ((double)sVal < 0 || (double)sVal > 4)
                {
                    MessageBox.Show("invalid value, please input float data between 0.0 and 4.0");
                    bGoon = 1;
                }
            }
            catch (Exception ee)
            {
                MessageBox.Show("invalid value, please input float data between 0.0 and 4.0");
                bGoon = 1;
            }

            if (bGoon == 1)
            {
                // With defaults loaded, the box returns to the value held in the run config;
                // otherwise it gets the string resource named here, cast to string.
                if (m_byIsLoadDefault == 1)
                    textBox_DQKp.Text = m_sMotorParamCfg.m_sRunCfg.fDqKp.ToString();
                else
                    textBox_DQKp.Text = (string)this.FindResource("Cfg_RunDQKP");
            }
        }

        /// <summary>
        /// Same flow as the DQKp check with an upper limit of 0.5. For example, "0.5" passes and
        /// "0.51" is rejected and restored.
        /// </summary>
        private void textBox_DQKi_LostFocus(object sender, RoutedEventArgs e)
        {
            string s = textBox_DQKi.Text;

            int bGoon = 0;
            try
            {
                Single sVal = Single.Parse(s);
                if ((double)sVal < 0 || (double)sVal > 0.5)
                {
                    MessageBox.Show("invalid value, please input float data between 0.0 and 0.500");
                    bGoon = 1;
                }
            }
            catch (Exception ee)
            {
                MessageBox.Show("invalid value, please input float data between 0.0 and 0.500");
                bGoon = 1;
            }

            if (bGoon == 1)
            {
                // Restores from fDqKi in the run config or the Cfg_RunDQKI resource, matching the
                // other handlers.
                if (m_byIsLoadDefault == 1)
                    textBox_DQKi.Text = m_sMotorParamCfg.m_sRunCfg.fDqKi.ToString();
                else
                    textBox_DQKi.Text = (string)this.FindResource("Cfg_RunDQKI");
            }
        }
        
        /// <summary>
        /// Same 0 to 4 float check as DQKp, restoring from fWKp or the Cfg_RunWKP resource.
        /// </summary>
        private void textBox_WKp_LostFocus(object sender, RoutedEventArgs e)
        {
            string s = textBox_WKp.Text;

            int bGoon = 0;
            try
            {
                Single sVal = Single.Parse(s);
                if ((double)sVal < 0 || (double)sVal > 4)
                {
                    MessageBox.Show("invalid value, please input float data between 0.0 and 4.0");
                    bGoon = 1;
                }
            }
            catch (Exception ee)
            {
                MessageBox.Show("invalid value, please input float data between 0.0 and 4.0");
                bGoon = 1;
            }

            if (bGoon == 1)
            {
                if (m_byIsLoadDefault == 1)
                    textBox_WKp.Text = m_sMotorParamCfg.m_sRunCfg.fWKp.ToString();
                else
                    textBox_WKp.Text = (string)this.FindResource("Cfg_RunWKP");
            }
        }

        /// <summary>
        /// Same 0 to 0.5 float check as DQKi, restoring from fWKi or the Cfg_RunWKI resource.
        /// </summary>
        private void textBox_WKi_LostFocus(object sender, RoutedEventArgs e)
        {
            string s = textBox_WKi.Text;

            int bGoon = 0;
            try
            {
                Single sVal = Single.Parse(s);
                if ((double)sVal < 0 || (double)sVal > 0.5)
                {
                    MessageBox.Show("invalid value, please input float data between 0.0 and 0.500");
                    bGoon = 1;
                }
            }
            catch (Exception ee)
            {
                MessageBox.Show("invalid value, please input float data between 0.0 and 0.500");
                bGoon = 1;
            }

            if (bGoon == 1)
            {
                if (m_byIsLoadDefault == 1)
                    textBox_WKi.Text = m_sMotorParamCfg.m_sRunCfg.fWKi.ToString();
                else
                    textBox_WKi.Text = (string)this.FindResource("Cfg_RunWKI");
            }
        }
        
        /// <summary>
        /// The upper limit depends on the motor speed base and is recomputed on every focus loss,
        /// so the check reflects the current state of the other fields.
        /// </summary>
        private void textBox_LockMinSpeed_LostFocus(object sender, RoutedEventArgs e)
        {
            // The three base fields are cleared before CacluCurrenAndSpeedBase is called. The
            // limit below reads m_fMotorSpeedBase only after that call.
            m_fMotorVoltageBase = 0;
            m_fMotorCurrentBase = 0;
            m_fMotorSpeedBase = 0;

            CacluCurrenAndSpeedBase();

            int bGoon = 0;
            // The limit is a quarter of the speed base, truncated by the cast. For example, a base
            // of 3001 gives 750.25 and then 750.
            uint dwMaxVal = (uint)(m_fMotorSpeedBase / 4);

            string s = textBox_LockMinSpeed.Text;
            try
            {
                // UInt32.Parse rejects a minus sign, decimal digits and text, so the lower bound
                // of 0 is enforced by the catch rather than by a comparison.
                UInt32 dwVal = UInt32.Parse(s);
                if (dwVal > dwMaxVal)
                {
                    MessageBox.Show("invalid value, please input decimal integer between 0 and " + dwMaxVal.ToString());
                    bGoon = 1;
                }
            }
            catch (Exception ee)
            {
                MessageBox.Show("invalid value, please input decimal integer between 0 and " + dwMaxVal.ToString());
                bGoon = 1;
            }

            if (bGoon == 1)
            {
                if (m_byIsLoadDefault == 1)
                    textBox_LockMinSpeed.Text = m_sMotorParamCfg.m_sProtectCfg.wLockMinSpeed.ToString();
                else
                    textBox_LockMinSpeed.Text = (string)this.FindResource("Cfg_PtLockMinSpeed");
            }
        }

        /// <summary>
        /// Same integer check as the lock minimum speed, but the limit is the whole speed base,
        /// truncated. A base of 3000.9 allows up to 3000.
        /// </summary>
        private void textBox_LockMaxSpeed_LostFocus(object sender, RoutedEventArgs e)
        {
            m_fMotorVoltageBase = 0;
            m_fMotorCurrentBase = 0;
            m_fMotorSpeedBase = 0;

            CacluCurrenAndSpeedBase();

            int bGoon = 0;
            uint dwMaxVal = (uint)m_fMotorSpeedBase;

            string s = textBox_LockMaxSpeed.Text;
            try
            {
                UInt32 dwVal = UInt32.Parse(s);
                if (dwVal > dwMaxVal)
                {
                    MessageBox.Show("invalid value, please input decimal integer between 0 and " + dwMaxVal.ToString());
                    bGoon = 1;
                }
            }
            catch (Exception ee)
            {
                MessageBox.Show("invalid value, please input decimal integer between 0 and " + dwMaxVal.ToString());
                bGoon = 1;
            }

            if (bGoon == 1)
            {
                // Restores from the wLocMaxSpeed field of the protect config, or the
                // Cfg_PtLockMaxSpeed resource.
                if (m_byIsLoadDefault == 1)
                    textBox_LockMaxSpeed.Text = m_sMotorParamCfg.m_sProtectCfg.wLocMaxSpeed.ToString();
                else
                    textBox_LockMaxSpeed.Text = (string)this.FindResource("Cfg_PtLockMaxSpeed");
            }
        }
        
        /// <summary>
        /// Float check whose upper limit is half the current base. For example, a base of 10 allows
        /// 0.0 to 5.0; the message prints the limit with the float's own ToString formatting.
        /// </summary>
        private void textBox_LPNorhCur_LostFocus(object sender, RoutedEventArgs e)
        {
            m_fMotorVoltageBase = 0;
            m_fMotorCurrentBase = 0;
            m_fMotorSpeedBase = 0;

            CacluCurrenAndSpeedBase();

            int     bGoon = 0;

            // The limit is read after CacluCurrenAndSpeedBase has run on the cleared bases.
            float fMaxVal = m_fMotorCurrentBase / 2;

            string s = textBox_LPNorhCur.Text;
            try
            {
                float sVal = float.Parse(s);

                if (sVal < 0 || sVal > fMaxVal)
                {
                    MessageBox.Show("invalid value, please input float data between 0.0 and " + fMaxVal.ToString());
                    bGoon = 1;
                }
            }
            catch (Exception ee)
            {
                MessageBox.Show("invalid value, please input float data between 0.0 and " + fMaxVal.ToString());
                bGoon = 1;
            }

            if (bGoon == 1)
            {
                if (m_byIsLoadDefault == 1)
                    textBox_LPNorhCur.Text = m_sMotorParamCfg.m_sProtectCfg.fLpNorhCurrent.ToString();
                else
                    textBox_LPNorhCur.Text = (string)this.FindResource("Cfg_PtLPNorhCurrent");
            }
        }

        /// <summary>
        /// Integer check whose limit is one less than the truncated speed base. A base of 3000
        /// allows 0 to 2999, so entering the base itself is rejected.
        /// </summary>
        private void textBox_LimitSpeed_LostFocus(object sender, RoutedEventArgs e)
        {
            m_fMotorVoltageBase = 0;
            m_fMotorCurrentBase = 0;
            m_fMotorSpeedBase = 0;

            CacluCurrenAndSpeedBase();

            int     bGoon = 0;

            float fMaxSpd = m_fMotorCurrentBase;
            uint   dwMaxVal = (uint)m_fMotorSpeedBase;
            dwMaxVal--;

            string s = textBox_LimitSpeed.Text;
            try
            {
                // Parsed as UInt32, so negative or fractional text is caught as a parse failure.
                UInt32 sVal = UInt32.Parse(s);

                if (sVal > dwMaxVal)
                {
                    MessageBox.Show("invalid value, please input decimal integer between 0 and " + dwMaxVal.ToString());
                    bGoon = 1;
                }
            }
            catch (Exception ee)
            {
                MessageBox.Show("invalid value, please input decimal integer between 0 and " + dwMaxVal.ToString());
                bGoon = 1;
            }

            if (bGoon == 1)
            {
                // Restores from wLimitSpeed in the extend config, or the Cfg_RunLimitSpeed
                // resource.
                if (m_byIsLoadDefault == 1)
                    textBox_LimitSpeed.Text = m_sMotorParamCfg.m_sExtendCfg.wLimitSpeed.ToString();
                else
                    textBox_LimitSpeed.Text = (string)this.FindResource("Cfg_RunLimitSpeed");
            }
        }

        /// <summary>
        /// Accepts 0 to 31 (0x1f). Text above 65535 or below 0 fails UInt16.Parse and goes through
        /// the catch; 32 to 65535 is rejected by the comparison.
        /// </summary>
        private void textBox_XON0_LostFocus(object sender, RoutedEventArgs e)
        {
            int     bGoon = 0;
            string  s = textBox_XON0.Text;

            try
            {
                UInt16 wVal = UInt16.Parse(s);
                if (wVal > 0x1f)
                {
                    MessageBox.Show("invalid value, please input decimal integer between 0 and 31.");
                    bGoon = 1;
                }
            }
            catch (Exception ee)
            {
                MessageBox.Show("invalid value, please input decimal integer between 0 and 31.");
                bGoon = 1;
            }

            if (bGoon == 1)
            {
                // Restores from byXON0 of the target speed curve, or the Cfg_CurveCfgXON0Def
                // resource.
                if (m_byIsLoadDefault == 1)
                    textBox_XON0.Text = m_sMotorParamCfg.m_sTargetSpdCurve.byXON0.ToString();
                else
                    textBox_XON0.Text = (string)this.FindResource("Cfg_CurveCfgXON0Def");
            }
        }
        
        /// <summary>
        /// Same as the XON0 check with a limit of 63 (0x3f), restoring from byX_ON or the
        /// Cfg_CurveCfgXONDef resource.
        /// </summary>
        private void textBox_XON_LostFocus(object sender, RoutedEventArgs e)
        {
            int     bGoon = 0;
            string  s = textBox_XON.Text;

            try
            {
                UInt16 wVal = UInt16.Parse(s);
                if (wVal > 0x3f)
                {
                    MessageBox.Show("invalid value, please input decimal integer between 0 and 63.");
                    bGoon = 1;
                }
            }
            catch (Exception ee)
            {
                MessageBox.Show("invalid value, please input decimal integer between 0 and 63.");
                bGoon = 1;
            }

            if (bGoon == 1)
            {
                if (m_byIsLoadDefault == 1)
                    textBox_XON.Text = m_sMotorParamCfg.m_sTargetSpdCurve.byX_ON.ToString();
                else
                    textBox_XON.Text = (string)this.FindResource("Cfg_CurveCfgXONDef");
            }
        }

        private void textBox_WOutMax_LostFocus(object sender, RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Accepts 0 to 100. Values from 256 up fail byte.Parse and are caught, while 101 to 255
        /// parse and are rejected by the comparison.
        /// </summary>
        private void textBox_SpdCtrl_LostFocus(object sender, RoutedEventArgs e)
        {
            int     bGoon = 0;
            string  s = textBox_SpdCtrl.Text;

            try
            {
                byte bVal = byte.Parse(s);
                if (bVal > 100)
                {
                    MessageBox.Show("invalid value, please input decimal integer between 0 and 100.");
                    bGoon = 1;
                }
            }
            catch (Exception ee)
            {
                MessageBox.Show("invalid value, please input decimal integer between 0 and 100.");
                bGoon = 1;
            }

            if (bGoon == 1)
            {
                // Restores from bySpdCtrl of the user status config, or the Cfg_UserCfgSpdCtrlDef
                // resource.
                if (m_byIsLoadDefault == 1)
                    textBox_SpdCtrl.Text = m_sMotorParamCfg.m_sUserStatusInfoCfg.bySpdCtrl.ToString();
                else
                    textBox_SpdCtrl.Text = (string)this.FindResource("Cfg_UserCfgSpdCtrlDef");
            }
        }

        /// <summary>
        /// Reads the box state instead of assuming it is checked, so the same handler stores 0
        /// whenever the box is clear.
        /// </summary>
        private void checkBox_DirSwitch_Checked(object sender, RoutedEventArgs e)
        { 
            if (checkBox_DirSwitch.IsChecked == true) 
                m_sMotorParamCfg.m_sOnOffTestCfg.byDirSwitch = 1; 
            else 
                m_sMotorParamCfg.m_sOnOffTestCfg.byDirSwitch = 0;
        }

        /// <summary>
        /// Limits the RSD Mode choice according to the index of comboBox_HallMd. For indexes 1, 5
        /// and 7 only item 1 is allowed. Index 3 allows items 1 and 3, index 0 allows items 1, 2
        /// and 3, and any other index allows every item.
        /// </summary>
        private void comboBox_RSDMode_SelectionChanged(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
        {
            ComboBox    cmbBox = sender as ComboBox;
            // The cast to byte turns a SelectedIndex of -1 (no selection) into 255, which matches
            // none of the cases below.
            byte        bCCModel = (byte)comboBox_HallMd.SelectedIndex;
            string      strWarning;

            // Setting SelectedIndex raises SelectionChanged again. On that second pass the index
            // is 1, so the check passes and the handler ends without further changes.
            if (bCCModel == 1 || bCCModel == 5 || bCCModel == 7)
            {
                if (cmbBox.SelectedIndex != 1)
                {
                    cmbBox.SelectedIndex = 1;
                    return;
                }
            }

            // For example, with index 3 and item 2 chosen, the warning is shown and item 1 is
            // forced. The forced change re-enters this handler and passes every check.
            if (bCCModel == 3 && (cmbBox.SelectedIndex != 1 && cmbBox.SelectedIndex != 3))
            { 
                // The item named in the text is taken from the stored byRsdMode field, not from
                // the combo box's current selection.
                strWarning = "If hall_md equals 0, RSD Mode can only choose \"RSD1\" / \"RSD2\" / \"RSD3\" selection. But now RSD Mode is \"" + cmbBox.Items[m_sMotorParamCfg.m_sWindHandleCfg.byRsdMode].ToString() + "\". So change RSD Mode selection to \"RSD1\".";
                MessageBox.Show(strWarning, "Message", MessageBoxButton.OK, MessageBoxImage.Warning);
                cmbBox.SelectedIndex = 1;
            }

            // Item 0 is the only choice removed in this case. Choosing it shows the warning and
            // switches back to item 1.
            if (bCCModel == 0 && (cmbBox.SelectedIndex != 1 && cmbBox.SelectedIndex != 2 && cmbBox.SelectedIndex != 3))
            { 
                strWarning = "If hall_md equals 0, RSD Mode can only choose \"RSD1\" / \"RSD2\" / \"RSD3\" selection. But now RSD Mode is \"" + cmbBox.Items[m_sMotorParamCfg.m_sWindHandleCfg.byRsdMode].ToString() + "\". So change RSD Mode selection to \"RSD1\".";
                MessageBox.Show(strWarning, "Message", MessageBoxButton.OK, MessageBoxImage.Warning);
                cmbBox.SelectedIndex = 1;
            }
        }
        
        /// <summary>
        /// Stores the selected index directly as the brake-enable byte.
        /// </summary>
        private void comboBox_RsdBrakeEn_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_sMotorParamCfg.m_sWindHandleCfg.byRsdBrakeEn = (byte)comboBox_RsdBrakeEn.SelectedIndex;
        }

        /// <summary>
        /// The cast to byte truncates the slider's double value. For example, 37.8 is stored as 37.
        /// </summary>
        private void slider_AlignDuty_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            byte val = (byte)slider_AlignDuty.Value;

            m_sMotorParamCfg.m_sIpdAlignCfg.byAlignDuty = val;

            // The truncated value goes to HandleAlignDutyDisplay, the same value just stored in
            // the config.
            HandleAlignDutyDisplay(val);
        }

        /// <summary>
        /// Same truncation as the duty slider, storing into byAlignTime before
        /// HandleAlignTimeDisplay is called.
        /// </summary>
        private void slider_AlignTime_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            byte val = (byte)slider_AlignTime.Value;

            m_sMotorParamCfg.m_sIpdAlignCfg.byAlignTime = val;

            HandleAlignTimeDisplay(val);
        }

        /// <summary>
        /// Stored as a float without truncation.
        /// </summary>
        private void slider_HallLockSel_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            float val = (float)slider_HallLockSel.Value;

            m_sMotorParamCfg.m_sHallParamCfg.fHallLockSel = val;

            // ShowLockMinSpeedValue runs only while the lock minimum speed box is disabled. When
            // the box is enabled, it is not refreshed here.
            if (textBox_LockMinSpeed.IsEnabled != true)
                ShowLockMinSpeedValue();
        }

        /// <summary>
        /// The value is narrowed to UInt16 and then to byte before storing.
        /// </summary>
        private void slider_HallSwiMd_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UInt16 val = (UInt16)slider_HallSwiMd.Value;

            m_sMotorParamCfg.m_sHallParamCfg.byHallSwiMd = (byte)val;

            // The label text is looked up by the stored index through
            // m_clsDlgItemSet45.GetHallSwiStrByIdx.
            textBlock_HallSwiMd.Text = m_clsDlgItemSet45.GetHallSwiStrByIdx(m_sMotorParamCfg.m_sHallParamCfg.byHallSwiMd);
        }

        /// <summary>
        /// Each of the nine lead-angle sliders stores one point of the Hall lead-angle table and
        /// then redraws the whole curve.
        /// </summary>
        private void slider_HallLa0_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UInt16 val = (UInt16)slider_HallLa0.Value;

            m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA0 = (byte)val;

            HandleLACurveShow();
        }

        private void slider_HallLa125_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UInt16 val = (UInt16)slider_HallLa125.Value;

            m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA125 = (byte)val;

            HandleLACurveShow();
        }

        private void slider_HallLa250_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UInt16 val = (UInt16)slider_HallLa250.Value;

            m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA250 = (byte)val;

            HandleLACurveShow();
        }

        private void slider_HallLa375_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UInt16 val = (UInt16)slider_HallLa375.Value;

            m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA375 = (byte)val;

            HandleLACurveShow();
        }

        private void slider_HallLa500_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UInt16 val = (UInt16)slider_HallLa500.Value;

            m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA500 = (byte)val;

            HandleLACurveShow();
        }

        private void slider_HallLa625_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UInt16 val = (UInt16)slider_HallLa625.Value;

            m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA625 = (byte)val;

            HandleLACurveShow();
        }

        private void slider_HallLa750_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UInt16 val = (UInt16)slider_HallLa750.Value;

            m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA750 = (byte)val;

            HandleLACurveShow();
        }

        private void slider_HallLa875_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UInt16 val = (UInt16)slider_HallLa875.Value;

            m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA875 = (byte)val;

            HandleLACurveShow();
        }

        private void slider_HallLa999_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UInt16 val = (UInt16)slider_HallLa999.Value;

            m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA999 = (byte)val;

            HandleLACurveShow();
        }
        
        /// <summary>
        /// Builds and shows the lead-angle curve from the nine stored bytes. X runs from 0 to 100
        /// in steps of 12.5. Y is a running total of each byte scaled by 11.25/16, so every point
        /// depends on all points before it.
        /// </summary>
        private void HandleLACurveShow()
        {
            // Returns without drawing when the config object is not set.
            if (m_sMotorParamCfg == null)
                return;

            int j;
            int nCount = 9;

            float[] arSpd = new float[nCount];
            float[] arRv = new float[nCount];
            float[] arIncRv = new float[nCount];

            arRv[0] = m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA0;
            arRv[1] = m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA125;
            arRv[2] = m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA250;
            arRv[3] = m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA375;
            arRv[4] = m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA500;
            arRv[5] = m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA625;
            arRv[6] = m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA750;
            arRv[7] = m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA875;
            arRv[8] = m_sMotorParamCfg.m_sHallLAMfpCfg.byHallLA999;
            for (j = 0; j < nCount; j++)
            {
                // Gives X as 0, 12.5, 25 … 100 for the nine points.
                arSpd[j] = (Single)(j * 12.5);
                // Each raw byte becomes an angle step. For example, a value of 16 gives
                // 16/16*11.25 = 11.25.
                arIncRv[j] = (float)(arRv[j] / 16.0 * 11.25);
            }

            // The raw values are replaced by the running sum of the steps. The first point is its
            // own step, not 0. With every byte at 16, Y reads 11.25, 22.5 and so on up to 101.25
            // at X = 100.
            for (j = 0; j < arRv.Length; j++)
            {
                if (j == 0)
                    arRv[j] = arIncRv[j];
                else
                    arRv[j] = arRv[j - 1] + arIncRv[j];
            }

            PointCollection pointList = new PointCollection();

            for (j = 0; j < nCount; j++)
            {
                Point pt1 = new System.Windows.Point(arSpd[j], arRv[j]);
                pointList.Add(pt1);
            }

            // A new DrawPolyLine is created on every redraw and kept in m_hallLaCurveDpl, which
            // the mouse-move handler reads for screen positions.
            m_hallLaCurveDpl = new DrawPolyLine()
            {
                DataSource = pointList,
                XUnit = "%",
                YUnit = "°",
                PolyPen = new System.Windows.Media.Pen(System.Windows.Media.Brushes.Yellow, 1),
                DashPen = new System.Windows.Media.Pen(System.Windows.Media.Brushes.LightGray, 1),
                AxisPen = new System.Windows.Media.Pen(System.Windows.Media.Brushes.Yellow, 1),
                TextColor = System.Windows.Media.Brushes.LightBlue,
            };

            contentCtrl_HallLaCurve.Content = m_hallLaCurveDpl;

            // A clone of the data points is kept as m_hallLaCurveDataSource, so the mouse handler
            // can map screen X back to these data values.
            m_hallLaCurveDataSource = pointList.Clone();
        }

        /// <summary>
        /// Shows the curve value under the pointer. The segment containing the pointer's X is found
        /// in screen coordinates, then mapped to a data X and Y.
        /// </summary>
        private void grid_HallLACurve_MouseMove(object sender, MouseEventArgs e)
        {
            // Before the first curve is drawn there is nothing to read, so the handler returns.
            if (m_hallLaCurveDpl == null)
                return;

            Point pt = e.GetPosition(contentCtrl_HallLaCurve);

            // Screen points come from the drawn curve; data points come from the saved clone. Both
            // are indexed with the same i.
            PointCollection ptList = m_hallLaCurveDpl.GetCurvePoints();

            double valX = 0, valY = 0;

            int i;

            // Loops over segments, from point i to point i+1, and stops at the first one that
            // contains or touches the pointer's X.
            for (i = 0; i < (m_hallLaCurveDataSource.Count - 1); i++)
            {
                Point second = ptList[i];
                Point third = ptList[i + 1];

                // An exact hit on a vertex reports that vertex's data values without
                // interpolating.
                if (pt.X == second.X)
                {
                    valX = m_hallLaCurveDataSource[i].X;
                    valY = m_hallLaCurveDataSource[i].Y;
                    break;
                }
                else if (pt.X == third.X)
                {
                    valX = m_hallLaCurveDataSource[i + 1].X;
                    valY = m_hallLaCurveDataSource[i + 1].Y;
                    break;
                }
                else if (pt.X > second.X && pt.X < third.X) 
                {
                    // Both lengths are the segment's X spans, one in screen units and one in data
                    // units. Their ratio scales the pointer's horizontal offset from the segment
                    // start into a data X. Y is then read off the data segment at that X.
                    double real_distance = third.X - second.X;
                    double old_distance = m_hallLaCurveDataSource[i + 1].X - m_hallLaCurveDataSource[i].X;

                    // For example, with screen X 40 and 80 and data X 12.5 and 25, a pointer at 60
                    // gives 20/40*12.5 + 12.5 = 18.75.
                    valX = ((pt.X - second.X) / real_distance) * old_distance;
                    valX += m_hallLaCurveDataSource[i].X;
                    valY = PointYAtOneLine(m_hallLaCurveDataSource[i], m_hallLaCurveDataSource[i + 1], valX);
                    break;
                }
            }

            // If the pointer is left of the first point or right of the last, no segment matches
            // and the text shows X 0.0 and Y 0.000.
            textBlock_HallLaCurvePosition.Text = string.Format("X: {0:F1}, Y: {1:F3}", valX, valY);
        }

        //已知两点（第一个点pointf，第二个点points），一个x的值，求对应斜线上的另一个y（求该两点的斜率，设置一个y=kx+B,运算出来带入x的值即可得到一个本次C#求两点的间直线上已知x坐标值求对应的y坐标值！
        public double PointYAtOneLine(System.Windows.Point point1, System.Windows.Point point2, double x)
        {
            double y = 0;
            double k = 0;
            double B = 0;
            // When both points share an X, the slope would divide by zero, so the first point's Y
            // is returned instead.
            if (point1.X != point2.X)
            {
                k = (point2.Y - point1.Y) / (point2.X - point1.X);     //计算参数
                B = point1.Y - k * point1.X;                    //计算参数
                // For example, (0, 0) and (12.5, 11.25) give k = 0.9 and B = 0, so x = 6.25 yields
                // 5.625.
                y = k * x + B;
            }
            else
            {
                y = point1.Y;
            }
            return y;
        }

        private void textBox_MfpEk3_LostFocus(object sender, RoutedEventArgs e)
        {

        }

        private void slider_PwrAmpSel_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            
        }

        /// <summary>
        /// Stores the slider value, truncated to a byte, with no display update.
        /// </summary>
        private void slider_LimitSel_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            m_sMotorParamCfg.m_sOtherParamS5Cfg.byLimitSel = (byte)slider_LimitSel.Value;
        }

        private void slider_TsdSel_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {

        }
        
        /// <summary>
        /// Stores the threshold byte and then recomputes the voltage shown in its text box.
        /// </summary>
        private void slider_OvpThr_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UInt16 val = (UInt16)slider_OvpThr.Value;

            m_sMotorParamCfg.m_sOtherParamS5Cfg.byOvpThr = (byte)val;

            ShowOvpThrText();
        }

        /// <summary>
        /// Converts the stored over-voltage step into volts for display. The result depends on
        /// which voltage radio button is checked and on fRV from the hardware config.
        /// </summary>
        private void ShowOvpThrText()
        {
            byte    byOvpThr = m_sMotorParamCfg.m_sOtherParamS5Cfg.byOvpThr;
            float   fRV      = m_sMotorParamCfg.m_sMotorParamHwCfg.fRV;
            float   fAdcRefVol = GetAdcRefVoltage(m_sMotorParamCfg.m_sExtendCfg.byVRefSel);
            float   fVolt = 0;
            float   fOvpThr;

            // The first checked button decides the voltage, in the order 4.5, 5, 3, 4. If none is
            // checked, it stays 0 and the result is 0.
            if (radioBtn_45V.IsChecked == true)
                fVolt = (float)4.5;
            else if (radioBtn_50V.IsChecked == true)
                fVolt = 5;
            else if (radioBtn_30V.IsChecked == true)
                fVolt = 3;
            else if (radioBtn_40V.IsChecked == true)
                fVolt = 4;

            // A step of 0 displays 0. Any other step uses step + 1.
            if (byOvpThr == 0)
                fOvpThr = 0;
            else
            {
                // For example, at 5 V with step 15 and fRV 10, the result is 5 * 16 / 32 * 10 =
                // 25.000.
                fOvpThr = (float)(fVolt * (byOvpThr + 1) / 32 * fRV);
            }

            // Formatted with three decimal places.
            textBox_OvpThr.Text = fOvpThr.ToString("0.000");
        }
        
        /// <summary>
        /// Stores the under-voltage threshold byte and then refreshes its displayed voltage.
        /// </summary>
        private void slider_UvpThr_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UInt16 val = (UInt16)slider_UvpThr.Value;

            m_sMotorParamCfg.m_sOtherParamS5Cfg.byUvpThr = (byte)val;

            ShowUvpThrText();
        }

        /// <summary>
        /// Same conversion as the over-voltage display, but it uses the step itself without adding
        /// 1, and a step of 0 needs no special case.
        /// </summary>
        private void ShowUvpThrText()
        {
            byte    byUvpThr = m_sMotorParamCfg.m_sOtherParamS5Cfg.byUvpThr;
            float   fRV = m_sMotorParamCfg.m_sMotorParamHwCfg.fRV;
            float   fAdcRefVol = GetAdcRefVoltage(m_sMotorParamCfg.m_sExtendCfg.byVRefSel);
            float   fVolt = 0;  

            if (radioBtn_45V.IsChecked == true)
                fVolt = (float)4.5;
            else if (radioBtn_50V.IsChecked == true)
                fVolt = 5;
            else if (radioBtn_30V.IsChecked == true)
                fVolt = 3;
            else if (radioBtn_40V.IsChecked == true)
                fVolt = 4;

            // For example, at 5 V with step 8 and fRV 10, the result is 5 * 8 / 32 * 10 = 12.500.
            float fUvpThr = (float)(fVolt * byUvpThr / 32 * fRV);

            textBox_UvpThr.Text = fUvpThr.ToString("0.000");
        }

        /// <summary>
        /// Stores the slider value, narrowed to a byte, with no further effect.
        /// </summary>
        private void slider_TheCompSel_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UInt16 val = (UInt16)slider_TheCompSel.Value;

            m_sMotorParamCfg.m_sOtherParamS5Cfg.byTheCompSel = (byte)val;
        }

        /// <summary>
        /// Stores the trip value first. In sensor mode 2, with com_LimitEn at index 1, a value of 0
        /// is pushed back to 1.
        /// </summary>
        private void slider_LimitITrip_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
        {
            UInt16 val = (UInt16)slider_LimitITrip.Value;

            m_sMotorParamCfg.m_sOtherParamS5Cfg.byLimitITrip = (byte)val;

            if (m_i16SensorMode == 2) //An8853
            {
                if (com_LimitEn.SelectedIndex == 1)
                {
                    if (slider_LimitITrip.Value == 0)
                    {
                        // Changing the slider raises ValueChanged again, and that pass stores 1 in
                        // the config.
                        slider_LimitITrip.Value = 1;
                    }
                }
            }
        }

        /// <summary>
        /// Maps the combo index to the byHallMd code, and the two sensor modes map differently. In
        /// mode 2, an index above 1 becomes index*2-1, so 2 gives 3 and 3 gives 5. In the other
        /// mode, 3 gives 7 and 2 gives 5. Indexes 0 and 1 are stored unchanged in both.
        /// </summary>
        private void comboBox_HallMode_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (m_i16SensorMode == 2)  //An8853
            {
                byte    byCCModel = (byte)comboBox_HallMode.SelectedIndex;
                if (byCCModel > 1)
                {
                    m_sMotorParamCfg.m_sHallParamCfg.byHallMd = (byte)((byCCModel * 2) - 1);
                    // In mode 2, ShowLockMinSpeedValue runs for both indexes above 1, but in the
                    // other mode only for index 3.
                    ShowLockMinSpeedValue();
                }
                else
                {
                    m_sMotorParamCfg.m_sHallParamCfg.byHallMd = byCCModel;
                }
            }
            else //FS9230
            {
                byte byCCModel = (byte)comboBox_HallMode.SelectedIndex;
                if (byCCModel == 3)
                {
                    m_sMotorParamCfg.m_sHallParamCfg.byHallMd = 7;
                    ShowLockMinSpeedValue();
                }
                else if (byCCModel == 2)
                {
                    m_sMotorParamCfg.m_sHallParamCfg.byHallMd = 5;     
                }
                else
                {
                    m_sMotorParamCfg.m_sHallParamCfg.byHallMd = byCCModel;
                }
                // In the other mode only, CheckHallMDSelectionChange runs after every mapping,
                // with byHallMd already updated.
                CheckHallMDSelectionChange();
            }
        }

        /// <summary>
        /// Stores the selected index as the FG mode byte.
        /// </summary>
        private void comboBox_HallFgMd_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_sMotorParamCfg.m_sHallParamCfg.byHallFgMd = (byte)comboBox_HallFgMd.SelectedIndex;

            byte byHallFlMd = m_sMotorParamCfg.m_sHallParamCfg.byHallFgMd;
        }

        /// <summary>
        /// Stores the selected index as the comparator mode byte.
        /// </summary>
        private void comboBox_CmpModeSel_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            m_sMotorParamCfg.m_sOtherParamS5Cfg.byCmp0ModSel = (byte)comboBox_CmpModeSel.SelectedIndex;

            byte byCmpMode = m_sMotorParamCfg.m_sOtherParamS5Cfg.byCmp0ModSel;
        }

        /// <summary>
        /// Unlocks both Sta radio buttons and sets comboBox_LtpSel to item 3.
        /// </summary>
        private void radioBtn_HallSvMdDis_Checked(object sender, RoutedEventArgs e)
        {
            radioBtn_HallStaMdDis.IsEnabled = true;
            radioBtn_HallStaMdEn.IsEnabled = true;
            comboBox_LtpSel.SelectedIndex = 3;
        }

        /// <summary>
        /// The Sta choice is forced to Dis and then both buttons are disabled. It stays locked
        /// until the SvMd Dis handler re-enables them.
        /// </summary>
        private void radioBtn_HallSvMdEn_Checked(object sender, RoutedEventArgs e)
        {
            radioBtn_HallStaMdDis.IsChecked = true;
            radioBtn_HallStaMdDis.IsEnabled = false;
            radioBtn_HallStaMdEn.IsEnabled = false;
        }

        /// <summary>
        /// Clears the reverse-align flag, then calls HandleAlignDisplay with the current
        /// byRpdAlignEn value.
        /// </summary>
        private void radioBtn_RvsAlignEn0_Checked(object sender, RoutedEventArgs e)
        {
            m_sMotorParamCfg.m_sIpdAlignCfg.byRvsAlignEn = 0;
            HandleAlignDisplay(m_sMotorParamCfg.m_sIpdAlignCfg.byRpdAlignEn);
        }
    }
}
