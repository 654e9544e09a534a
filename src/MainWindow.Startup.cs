using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

namespace FT8101Debugger
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Starts the program once the window is up: the config of the last run (or the built-in
        /// defaults), its display for the chosen mode, the derived displays, a first device scan,
        /// and m_isInitialized last, so Window_Closing saves only a started program.
        /// </summary>
        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // Window_Closing saves the config to FTClosedConfig.pfd and remembers it here.
            string strLastConfig = FT8101Debugger.Properties.Settings.Default.CurrentConfig;
            ClearUIContent();
            if (File.Exists(strLastConfig) && 0 == OpenSpecifyConfig(strLastConfig))
                UpdateUserConfigToUI();
            else
                LoadDefaultConfig();

            checkBox_SimulateComm.IsChecked = false;
            if (commonConfigSetting.m_byLogEn == 1)
            {
                checkBox_SimulateComm.IsChecked = true;
            }
            // Consumes m_bReload: a start-up choice that differs from the last run loads the
            // defaults.
            CircuitTypeParamDisplay(m_i16SensorMode, m_byCircuitType);
            HandleLcpDaValue();

            HandleLACurveShow();
            ShowOvpThrText();
            ShowUvpThrText();
            ShowOcpDaVoltage();
            ShowSpdBlk0Speed();
            ShowSpdBlk1Speed();
            ShowSpdBlk2Speed();
            ShowSpdBlkWidSpeed();
            InitDownloadHShow(checkBox_EnableWritingMode.IsChecked == true);
            InitOnOffConfig(checkBox_EnNewOnOffTest.IsChecked == true);
            InitTabControl((byte)tabControl1.SelectedIndex);

            // Read ID and Write ID stay disabled until a debugger is found, as a removal leaves them.
            btn_ReadID.IsEnabled = false;
            btn_WriteID.IsEnabled = false;
            // A debugger already plugged in sends no WM_DEVICECHANGE, so scan once as WndProc does.
            try
            {
                if (DllDebuggerAPI.DLL_GPL32DownloaderEnumerateDevices())
                {
                    if (DllDebuggerAPI.DLL_GPL32DownloaderGetDeviceCount() > 0)
                        i32Flag = 0x1;
                    else
                        i32Flag = 0x2;
                    EnumDevice();
                    i32Flag = 0x0;
                }
            }
            catch (Exception exMsg)
            {
                System.Windows.MessageBox.Show(exMsg.Message);
            }

            m_isInitialized = true;
        }

        private void btn_WinMin_Click(object sender, RoutedEventArgs e)
        {
            WindowState = WindowState.Minimized;
        }

        private void btn_WinMax_Click(object sender, RoutedEventArgs e)
        {
            WindowState = (WindowState == WindowState.Maximized) ? WindowState.Normal : WindowState.Maximized;
        }

        private void btn_WinClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void checkBox_AutoExitMsgBox_Click(object sender, RoutedEventArgs e)
        {
            m_isExitMsgBoxAuto = checkBox_AutoExitMsgBox.IsChecked == true;
        }

        /// <summary>
        /// The window is created once and edits m_sMotorParamCfg itself; its Closing only hides it,
        /// so each later opening refreshes it from the current values (its Loaded does the first).
        /// </summary>
        private void btn_advancedOptions_Click(object sender, RoutedEventArgs e)
        {
            if (adWindow == null)
            {
                adWindow = new AdvancedWindow();
                adWindow.m_sMotorParamCfg = m_sMotorParamCfg;
            }
            else
                adWindow.InitUIComponent();
            adWindow.Show();
            adWindow.Activate();
        }

        /// <summary>
        /// Binds the slider's Value two-way to the Text of a TextBlock or TextBox, as
        /// AdvancedWindow.xaml binds slider_EFreQAcc to textBlock_EFreQAcc.
        /// </summary>
        private static void BindSliderText(Slider slider, FrameworkElement text)
        {
            slider.SetBinding(RangeBase.ValueProperty, new Binding("Text") { Source = text, Mode = BindingMode.TwoWay });
        }

    }//class MainWindow
}//namespace
