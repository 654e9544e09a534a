/*
 * Adjusts the main window's parameter controls to the motor's sensor mode and circuit type, and
 * looks up display text for a circuit type. The `sensorMode` value picks the branch: 0 repositions
 * controls in their grids, 1 hides and pins many controls, and 2 hides the hall-related controls
 * and tabs. A pending reload, flagged by `m_bReload`, runs before any of this, so the layout
 * changes land on freshly reset content. `GetCircuitTypeText` reads string resources whose keys
 * are built from the mode prefix and the circuit-type number.
 */
using Microsoft.Win32;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.TextFormatting;
using System.Windows.Threading;
using System.Xml.XPath;
using NPOI.HSSF.Util;
using NPOI.HSSF.UserModel;

namespace FT8101Debugger
{
    public partial class MainWindow : Window
	{
		/// <summary>
		/// Builds a resource key from a mode-specific prefix plus the decimal circuit type and
		/// returns the resource found by `FindResource`. Mode 1 uses the sensor prefix, mode 2 the
		/// sensorless prefix, and any other mode returns the initial empty text. A missing key
		/// makes `FindResource` throw, and a resource that is not a string fails the cast.
		/// </summary>
		public string GetCircuitTypeText(short sensorMode, byte CircuitType)
		{
			string contentText = "";

			if (sensorMode == 1)
			{
				// Example: `sensorMode` 1 with `CircuitType` 3 looks up the key
				// "SensorCircuitType3".
				contentText = (string)this.FindResource("SensorCircuitType" + CircuitType.ToString());
			}
			else if (sensorMode == 2)
			{
				contentText = (string)this.FindResource("SensorlessCircuitType" + CircuitType.ToString());
			}

			return contentText;
		}

		/// <summary>
		/// Rearranges and presets the parameter controls for the given mode, after running a
		/// pending reload. This method sets no control to `Visibility.Visible`, so controls hidden
		/// by mode 1 or 2 come back only if something else shows them again.
		/// </summary>
		private void CircuitTypeParamDisplay(short sensorMode, byte CircuitType)
		{
			// The reset and default load run before the mode-specific changes below, so those
			// changes are not overwritten by the defaults.
			if (m_bReload)
			{
				ClearUIContent();

				LoadDefaultConfig();

				// Clearing the flag makes later calls skip the reset until someone sets
				// `m_bReload` again.
				m_bReload = false;
			}

			// Mode 0 sets only grid placement, margins and sizes; it changes no visibility or
			// value.
			if (sensorMode == 0)
			{
				// `Grid.Row` is an attached property, so this moves the control within whatever
				// `Grid` is its parent.
				label_ksiled.SetValue(Grid.RowProperty, 8);
				slider_KSILDE.SetValue(Grid.RowProperty, 8);
				txtBlock_KSILDE.SetValue(Grid.RowProperty, 8);
				comboBox_FocDebug34.SetValue(Grid.RowProperty, 4);
				comboBox_FocDebug34.SetValue(Grid.ColumnProperty, 4);
				// The left margin shifts the combo box inside the cell it now shares with the
				// labels placed in row 4, column 4.
				comboBox_FocDebug34.Margin = new Thickness(80, 0, 0, 0);
				comboBox_FocDebug34.Width = 120;
				comboBox_FocDebug34.Height = 28;
				label92.SetValue(Grid.RowProperty, 4);
				label92.SetValue(Grid.ColumnProperty, 4);
				label91.SetValue(Grid.RowProperty, 4);
				comboBox_FocDebug12.SetValue(Grid.RowProperty, 4);
				label_OcpDis.SetValue(Grid.ColumnProperty, 2);
				// The column span of 2 with a 60-unit left margin lets the control start beside
				// its label in column 2 and extend into column 3.
				uniform_OcpDis.SetValue(Grid.ColumnProperty, 2);
				uniform_OcpDis.SetValue(Grid.ColumnSpanProperty, 2);
				uniform_OcpDis.Margin = new Thickness(60, 0, 0, 0);

				label_LcpDa.SetValue(Grid.RowProperty, 8);
				label_LcpDa.SetValue(Grid.ColumnProperty, 2);
				label_LcpDa.Margin = new Thickness(40, 0, 0, 0);
				textBox_LcpDa.SetValue(Grid.RowProperty, 8);
				textBox_LcpDa.SetValue(Grid.ColumnProperty, 3);
				label_OtpAdj.SetValue(Grid.RowProperty, 12);
				label_OtpAdj.SetValue(Grid.ColumnProperty, 2);
				comboBox_OtpAdj.SetValue(Grid.RowProperty, 12);
				comboBox_OtpAdj.SetValue(Grid.ColumnProperty, 2);
				comboBox_OtpAdj.SetValue(Grid.ColumnSpanProperty, 2);
				comboBox_OtpAdj.Margin = new Thickness(60, 0, 0, 0);
				label_LtpSel.SetValue(Grid.RowProperty, 15);
				label_LtpSel.SetValue(Grid.ColumnProperty, 2);
				comboBox_LtpSel.SetValue(Grid.RowProperty, 15);
				comboBox_LtpSel.SetValue(Grid.ColumnProperty, 2);
				comboBox_LtpSel.SetValue(Grid.ColumnSpanProperty, 2);
				comboBox_LtpSel.Margin = new Thickness(60, 0, 0, 0);

				// Over- and under-voltage rows are 13 and 14 here; mode 1 moves the same controls
				// to rows 9 and 10.
				label_OvpThr.SetValue(Grid.RowProperty, 13);
				slider_OvpThr.SetValue(Grid.RowProperty, 13);
				textBox_OvpThr.SetValue(Grid.RowProperty, 13);
				label_OvpThrUnit.SetValue(Grid.RowProperty, 13);
				label_UvpThr.SetValue(Grid.RowProperty, 14);
				slider_UvpThr.SetValue(Grid.RowProperty, 14);
				textBox_UvpThr.SetValue(Grid.RowProperty, 14);
				label_UvpThrUnit.SetValue(Grid.RowProperty, 14);

				// Rows 7 and 8 here; mode 1 collapses the PWM fault controls and moves the
				// bandwidth-enable pair into row 7.
				label_PwrFltSel.SetValue(Grid.RowProperty, 7);
				unifromgrid_pwmfltset.SetValue(Grid.RowProperty, 7);
				label_udcBW_en.SetValue(Grid.RowProperty, 8);
				uniform_BW_en.SetValue(Grid.RowProperty, 8);
 			}
			else if (sensorMode == 1) // 有感电机
			{
				// Mode 1: each setting is forced to a fixed value before its control is hidden or
				// disabled. The control therefore keeps that value rather than whatever the user
				// last chose.
				tabItem3.Visibility = Visibility.Collapsed;

				ParamDisplayInSensorMode(CircuitType);

				label90.Visibility = Visibility.Collapsed;
				radioBtn_PwmDis.Visibility = Visibility.Collapsed;
				radioBtn_PwmEn.Visibility = Visibility.Collapsed;

				label52.Visibility = Visibility.Collapsed;
				// Checking one radio button unchecks the others in its WPF group, so this fixes
				// the choice for that group.
				radioBtn_RPD10_6us.IsChecked = true;
				radioBtn_RPD10_6us.Visibility = Visibility.Collapsed;
				radioBtn_RPD10_4us.Visibility = Visibility.Collapsed;
				label53.Visibility = Visibility.Collapsed;
				radioBtn_RPD11_2us.IsChecked = true;
				radioBtn_RPD11_2us.Visibility = Visibility.Collapsed;
				radioBtn_RPD11_4us.Visibility = Visibility.Collapsed;
				label54.Visibility = Visibility.Collapsed;
				label55.Visibility = Visibility.Collapsed;
				label56.Visibility = Visibility.Collapsed;

				comboBox_RPDAlign.IsEnabled = false;
				comboBox_RPDAlign.Visibility = Visibility.Collapsed;
				comboBox_RPDAlign.SelectedIndex = 0;
				label49.Visibility = Visibility.Collapsed;
				label1287.Visibility = Visibility.Collapsed;
				uniformgrid_rvs_algin_en.Visibility = Visibility.Collapsed;

				label50.Visibility = Visibility.Collapsed;
				label51.Visibility = Visibility.Collapsed;
				// Slider values are coerced into the slider's Minimum to Maximum range, so the
				// stored value may differ if 1 lies outside it.
				slider_AlignDuty.Value = 1;
				groupBox_AligneCfg.Visibility = Visibility.Collapsed;
				slider_AlignDuty.Visibility = Visibility.Collapsed;
				textBlock_AlignDuty.Visibility = Visibility.Collapsed;
				duty_param.Visibility = Visibility.Collapsed;
				slider_AlignTime.Value = 0.2;
				slider_AlignTime.Visibility = Visibility.Collapsed;
				textBlock_AlignTime.Visibility = Visibility.Collapsed;
				align_time_param.Visibility = Visibility.Collapsed;

				label2001.Visibility = Visibility.Collapsed;
				slider_EFreQAcc.Visibility = Visibility.Collapsed;
				textBlock_EFreQAcc.Visibility = Visibility.Collapsed;
				// The zero margin pulls the group box into place now that the controls above it
				// are collapsed.
				groupBox_OtherConfig.Margin = new Thickness(0, 0, 0, 0);

				textBox_HaDu.Visibility = Visibility.Collapsed;
				slider_duty.Visibility = Visibility.Collapsed;
				textblock_hall_duty.Visibility = Visibility.Collapsed;
				textBox_HaDi.Visibility = Visibility.Collapsed;
				slider_time.Visibility = Visibility.Collapsed;
				textblock_hall_time.Visibility = Visibility.Collapsed;
				textBox_align_speed.Visibility = Visibility.Collapsed;
				slider_hall_align_speed.Visibility = Visibility.Collapsed;
				textblock_hall_align_speed.Visibility = Visibility.Collapsed;
				slider_RPD12.Value = 0;
				slider_RPD21.Visibility = Visibility.Collapsed;
				slider_RPD12.Visibility = Visibility.Collapsed;
				slider_RPD21.Value = 0;
				textBlock_RPD12.Visibility = Visibility.Collapsed;

				comboBox_SpeedVSet.SelectedIndex = 0;
				label_SpeedVSet.Visibility = Visibility.Collapsed;
				comboBox_SpeedVSet.Visibility = Visibility.Collapsed;

				comboBox_StartClk.SelectedIndex = 0;
				label_StartClk.Visibility = Visibility.Collapsed;
				comboBox_StartClk.Visibility = Visibility.Collapsed;

				label_ItripSrc.Visibility = Visibility.Collapsed;
				uniformgrid_itripsrc.Visibility = Visibility.Collapsed;
				label_LcpDa.Visibility = Visibility.Collapsed;
				textBox_LcpDa.Visibility = Visibility.Collapsed;

				label_rdrev.Visibility = Visibility.Collapsed;
				unifromgrid_ed_rev.Visibility = Visibility.Collapsed;
				// With the controls above collapsed, the FG pulse pair moves up to row 2.
				label_fg_pu.SetValue(Grid.RowProperty, 2);
				unifrom_fg_pu.SetValue(Grid.RowProperty, 2);

				label_CmpModeSel.Visibility = Visibility.Collapsed;
				comboBox_CmpModeSel.Visibility = Visibility.Collapsed;

				label_PwrFltSel.Visibility = Visibility.Collapsed;
				unifromgrid_pwmfltset.Visibility = Visibility.Collapsed;

				label_DirEn0.Visibility = Visibility.Collapsed;
				unifromgrid_diren0.Visibility = Visibility.Collapsed;

				// The bandwidth-enable pair takes row 7 and the bandwidth slider row takes row 8;
				// the PWM fault controls that used row 7 in mode 0 are collapsed above.
				label_udcBW_en.SetValue(Grid.RowProperty, 7);
				uniform_BW_en.SetValue(Grid.RowProperty, 7);
				label_udcBW.SetValue(Grid.RowProperty, 8);
				slider_udcBW.SetValue(Grid.RowProperty, 8);
				textBox_udcBW.SetValue(Grid.RowProperty, 8);
				textBlock_udcBW.SetValue(Grid.RowProperty, 8);

				radioBtn_OcpMod0.IsChecked = true;

				label_OcpMod.Visibility = Visibility.Collapsed;
				uniformgrid_ocpmod.Visibility = Visibility.Collapsed;
				label_OcpSel.SetValue(Grid.RowProperty, 7);
				uniformgrid_ocpsel.SetValue(Grid.RowProperty, 7);

				// These stay visible but locked, so the user sees the forced choice and cannot
				// change it.
				radioBtn_HallForMdDis.IsChecked = true;
				radioBtn_HallForMdDis.IsEnabled = false;
				radioBtn_HallForMDEn.IsEnabled = false;

				radioButton_Atan_En.IsChecked = true;

				radioButton_Atan_Dis.Visibility = Visibility.Collapsed;
				radioButton_Atan_En.Visibility = Visibility.Collapsed;
				label_SinAtan.Visibility = Visibility.Collapsed;

				// Moves the dock holding the bandwidth controls to row 6 of its parent grid.
				ebw_atobw_dock.SetValue(Grid.RowProperty, 6);


				label_DTSEL0.Visibility = Visibility.Collapsed;
				bullet_dt.Visibility = Visibility.Collapsed;
				slider_DTSEL.Value = 1;
				slider_DTSEL.IsEnabled = false;
				slider_DTSEL.Visibility = Visibility.Collapsed;

				// Writes the text "2300" into the box; it is stored as text, not as a number.
				textBox_LockMaxSpeed.Text = "2300";
				textBox_LockMaxSpeed.IsEnabled = false;
				textBox_LockMaxSpeed.Visibility = Visibility.Collapsed;
				lockmaxspeed.Visibility = Visibility.Collapsed;

				label_LimitEn.SetValue(Grid.RowProperty, 3);
				com_LimitEn.SetValue(Grid.RowProperty, 3);

				slider_LockEmf.Value = 4;
				slider_LockEmf.IsEnabled = false;
				lockemf.Visibility = Visibility.Collapsed;
				slider_LockEmf.Visibility = Visibility.Collapsed;
				TextBox_LockEmf.Visibility = Visibility.Collapsed;

				radioBtn_Lock1Dis.IsChecked = true;
				radioBtn_Lock1Dis.IsEnabled = false;
				radioBtn_Lock1En.IsEnabled = false;
				radioBtn_Lock1Dis.Visibility = Visibility.Collapsed;
				radioBtn_Lock1En.Visibility = Visibility.Collapsed;
				lock1.Visibility = Visibility.Collapsed;

				radioBtn_Lock2Dis.IsChecked = true;
				radioBtn_Lock2Dis.IsEnabled = false;
				radioBtn_Lock2En.IsEnabled = false;
				radioBtn_Lock2Dis.Visibility = Visibility.Collapsed;
				radioBtn_Lock2En.Visibility = Visibility.Collapsed;
				lock2.Visibility = Visibility.Collapsed;

                // `Hidden` keeps the controls' layout space, unlike `Collapsed`. This replaces the
                // earlier `Collapsed` setting on `label_DirEn0` with `Hidden`, while
                // `unifromgrid_diren0` stays collapsed.
                label_DirEn0.IsEnabled = false;
                label_DirEn0.Visibility = Visibility.Hidden;
                radioBtn_DirEn00.IsEnabled = false;
                radioBtn_DirEn00.Visibility = Visibility.Hidden;
                radioBtn_DirEn01.IsChecked = true;
                radioBtn_DirEn01.IsEnabled = false;
                radioBtn_DirEn01.Visibility = Visibility.Hidden;

                // Index 8 is the ninth item, so the combo box needs at least nine entries for this
                // to select one.
                comboBox_CmpModeSel.SelectedIndex = 8;
                comboBox_CmpModeSel.IsEnabled = false;
                comboBox_CmpModeSel.Visibility = Visibility.Collapsed;
                label_CmpModeSel.Visibility = Visibility.Collapsed;

				// The limit-enable label and combo sit in columns 0 and 1; the fixed 78-unit width
				// with left alignment keeps the combo from stretching across its cell.
				label_LimitEn.SetValue(Grid.ColumnProperty, 0);
				com_LimitEn.SetValue(Grid.ColumnProperty, 1);
				com_LimitEn.Width = 78;
				com_LimitEn.HorizontalAlignment = HorizontalAlignment.Left;

				label_LimitITrip.SetValue(Grid.RowProperty, 4);
				slider_LimitITrip.SetValue(Grid.RowProperty, 4);
				textBox_LimitITrip.SetValue(Grid.RowProperty, 4);

				label_OcpDis.SetValue(Grid.RowProperty, 5);
				uniform_OcpDis.SetValue(Grid.RowProperty, 5);
				label_OcpDa.SetValue(Grid.RowProperty, 6);
				textBox_OcpDa.SetValue(Grid.RowProperty, 6);
				textBlock_OcpDa_Voltage.SetValue(Grid.RowProperty, 6);

				label_OuvpThr.SetValue(Grid.RowProperty, 8);
				uniform_OuvpThr.SetValue(Grid.RowProperty, 8);

				// `label_LtpSel` and `comboBox_LtpSel` are placed again further down at row 13,
				// and that later assignment is the one that takes effect.
				label_LtpSel.SetValue(Grid.RowProperty, 15);
				comboBox_LtpSel.SetValue(Grid.RowProperty, 15);
				label_IripRe.Visibility = Visibility.Collapsed;
				uniformgrid_lcpen.Visibility = Visibility.Collapsed;

				label_LcpSel.Visibility = Visibility.Collapsed;
				comboBox_LcpSel.Visibility = Visibility.Collapsed;
				comboBox_LcpSel.SelectedIndex = 0;

				// The protection rows are packed in order: over-voltage 9, under-voltage 10, OTP
				// enable 11, OTP adjust 12, LTP select 13 and LTP adjust 14.
				label_OvpThr.SetValue(Grid.RowProperty, 9);
				slider_OvpThr.SetValue(Grid.RowProperty, 9);
				textBox_OvpThr.SetValue(Grid.RowProperty, 9);
				label_OvpThrUnit.SetValue(Grid.RowProperty, 9);
				label_UvpThr.SetValue(Grid.RowProperty, 10);
				slider_UvpThr.SetValue(Grid.RowProperty, 10);
				textBox_UvpThr.SetValue(Grid.RowProperty, 10);
				label_UvpThrUnit.SetValue(Grid.RowProperty, 10);

				label_OtpDis.SetValue(Grid.RowProperty, 11);
				uniform_OtpDis.SetValue(Grid.RowProperty, 11);

				label_OtpAdj.SetValue(Grid.RowProperty, 12);
				comboBox_OtpAdj.SetValue(Grid.RowProperty, 12);

				label_LtpSel.SetValue(Grid.RowProperty, 13);
				comboBox_LtpSel.SetValue(Grid.RowProperty, 13);

				label_LtpAdj.SetValue(Grid.RowProperty, 14);
				comboBox_LtpAdj.SetValue(Grid.RowProperty, 14);

				// The low-speed and pull-up groups are pinned to option 0 and disabled in the same
				// way as the settings above.
				radioBtn_LowSpdEn0.IsChecked = true;
				radioBtn_LowSpdEn0.IsEnabled = false;
				radioBtn_LowSpdEn1.IsEnabled = false;

				label_rdrev.Visibility = Visibility.Collapsed;
				unifromgrid_ed_rev.Visibility = Visibility.Collapsed;

				radioBtn_RdsPu0.IsChecked = true;
				radioBtn_RdsPu0.IsEnabled = false;
				radioBtn_RdsPu1.IsEnabled = false;

				label_RDSPU.Visibility = Visibility.Collapsed;
				unifromgrid_rdspu.Visibility = Visibility.Collapsed;

				// These two groups get a default choice but stay enabled and visible.
				radioBtn_45V.IsChecked = true;
				radioBtn_PwmFltEn0.IsChecked = true;

				// The XON0 controls are reset to 0 and hidden together with their unit and percent
				// labels.
				label_XON0.Visibility = Visibility.Collapsed;
				slider_XON0.Value = 0;
				slider_XON0.Visibility = Visibility.Collapsed;
				textBox_XON0.Visibility = Visibility.Collapsed;
				textBlock_XON0.Visibility = Visibility.Collapsed;
				label_XON0_Percent.Visibility = Visibility.Collapsed;

				// Disabling the group box disables every control inside it, because `IsEnabled`
				// propagates to child elements.
				groupBox_HallLeadAngle.IsEnabled = false;

				label_ThecompMd.Visibility = Visibility.Collapsed;
				unifromgrid_thecompmd.Visibility = Visibility.Collapsed;
				radioBtn_ThecompMd0.IsChecked = true;
			}
			else if (sensorMode == 2) // 无感电机
			{
				// Mode 2: hides two tabs, the hall status indicator and the hall duty, time and
				// align-speed controls, and passes the circuit type to the sensorless helper.
				tabItem3.Visibility = Visibility.Collapsed;
				ParamDisplayInSensorlessMode(CircuitType);

				tabItem7.Visibility = Visibility.Collapsed;
				ellipse_HallAbn.Visibility = Visibility.Collapsed;
				lavel_hall_abn.Visibility = Visibility.Collapsed;
				textBox_HaDu.Visibility = Visibility.Collapsed;
				textBox_HaDi.Visibility = Visibility.Collapsed;
				slider_duty.Visibility = Visibility.Collapsed;
				slider_time.Visibility = Visibility.Collapsed;
				textblock_hall_duty.Visibility = Visibility.Collapsed;
				textblock_hall_time.Visibility = Visibility.Collapsed;
				textBox_align_speed.Visibility = Visibility.Collapsed;
				slider_hall_align_speed.Visibility = Visibility.Collapsed;
				textblock_hall_align_speed.Visibility = Visibility.Collapsed;
			}
        }

		/// <summary>
		/// Called from the mode 1 branch of `CircuitTypeParamDisplay` with the circuit type passed
		/// through unchanged. Circuit types 0 to 6 each have a case, and other values match none of
		/// them.
		/// </summary>
		private void ParamDisplayInSensorMode(byte CircuitType)
		{
			switch (CircuitType)
			{
				case 0:
					break;
				case 1:
					break;
				case 2:
					break;
				case 3:
					break;
				case 4:
					break;
				case 5:
					break;
				case 6:
					break;

			}
		}
	}
}
