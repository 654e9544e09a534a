/*
 * Asks for a password and, depending on which of two fixed values it matches, opens one of two
 * special-setting dialogs modally. Both dialogs receive the main window's motor parameter
 * configuration. Their PassValuesEvent feeds back through ReceiveValues into that configuration's
 * special register settings. The OK button and the Enter key both go through HandleOK.
 */
using System.Windows;
using System.Windows.Input;

namespace FT8101Debugger
{
    /// <summary>
    /// LoginWindow.xaml 的交互逻辑
    /// </summary>
    public partial class LoginWindow : Window
    {
        private MainWindow m_mainWindow;
        public MainWindow mainWindow
        {
            get { return m_mainWindow; }
            set { m_mainWindow = value; }
        }
              
        public LoginWindow()
        {
            InitializeComponent();

            // The cast requires the application's main window to be a MainWindow; this reference
            // is used later to read and write its motor parameter configuration.
            mainWindow = (MainWindow)Application.Current.MainWindow;
            System.Windows.Input.FocusManager.SetFocusedElement(this, passwordBox_Super);
            passwordBox_Super.SelectAll();
            passwordBox_Super.Focus();
        }

        private void btn_OK_Click(object sender, RoutedEventArgs e)
        {         
            HandleOK();
        }

        /// <summary>
        /// Returns 0 when a dialog was opened, 1 for a wrong password (the box is then cleared for
        /// a retry), and 2 for empty input. Input is trimmed first, so an entry of only spaces
        /// counts as empty.
        /// </summary>
        private int HandleOK()
        {
            int iRet = 0;
            passwordBox_Super.Password = passwordBox_Super.Password.Trim();            
            string strPass = "fT8101";
            if (passwordBox_Super.Password.Length > 0)
            {
                if(passwordBox_Super.Password == "fT81018101")
                {
                    SpecialSettingWindow sf = new SpecialSettingWindow();
                    sf.m_sSpecialParamCfg = this.mainWindow.m_sMotorParamCfg;
                    SpecialSettingWindow frmSpecialSetting = sf;

                    frmSpecialSetting.PassValuesEvent += ReceiveValues;

                    // Hiding first keeps the login out of sight while the modal dialog runs; Close
                    // runs only after ShowDialog returns.
                    this.Visibility = Visibility.Hidden;
                    frmSpecialSetting.ShowDialog();
                    this.Close();
                }
                else if(passwordBox_Super.Password == strPass) 
                {
                    SpecialSettingWindowReformat sf = new SpecialSettingWindowReformat();
                    sf.m_sSpecialParamCfg = this.mainWindow.m_sMotorParamCfg;
                    SpecialSettingWindowReformat frmSpecialSetting = sf;

                    frmSpecialSetting.PassValuesEvent += ReceiveValues;

                    this.Visibility = Visibility.Hidden;
                    frmSpecialSetting.ShowDialog();
                    this.Close();
                }
                else
                {
                    MessageBox.Show("Error password，please input correct password！");
                    passwordBox_Super.Password = "";
                    iRet = 1;
                }
            }
            else
            {
                MessageBox.Show("The input string should not be empty！");
                iRet = 2;
            }  
            return iRet;
        }
        /// <summary>
        /// 特殊寄存器值对接
        /// </summary>
        /// <param name="sender">传递值事件</param>
        /// <param name="e">传递值事件参数</param>
        private void ReceiveValues(object sender, PassValuesEventArgs e)
        {
            // Replaces the special register settings on the main window's motor configuration with
            // the ones the dialog sends.
            this.mainWindow.m_sMotorParamCfg.m_eSpecialRegCfg = e.SpecialParamCfg;
        }

        private void btn_Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
        private void ShowModalDialog(bool bShow)
        {
        }

        private void passwordBox_Super_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                HandleOK();
            }
        }
    }
}
