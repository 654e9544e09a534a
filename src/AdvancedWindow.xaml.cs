/*
 * Edits a set of advanced motor-control settings in a secondary window and keeps them in step with
 * the main window. Each radio handler writes its choice into the ParamStructureDef held in
 * m_sMotorParamCfg and checks the same-named radio button on the main window. Each text box is
 * validated on Enter, on focus loss and on close, stored into the config, copied into the main
 * window's matching box, and turned into rpm labels by its Show method. InitUIComponent fills the
 * controls when the window loads, and closing is cancelled in favour of hiding, so the same
 * instance and its values persist between showings.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace FT8101Debugger
{
    /// <summary>
    /// AdvancedWindow.xaml 的交互逻辑
    /// </summary>
    public partial class AdvancedWindow : Window
    {
        public AdvancedWindow()
        {
            InitializeComponent();
            // Resolves the owning main window once, before any handler can run; the cast throws if
            // the application's main window is some other Window type, and every handler below
            // dereferences mainWindow.
            mainWindow = (MainWindow)Application.Current.MainWindow;
        }

        private MainWindow m_mainWindow;
        public MainWindow mainWindow
        {
            get { return m_mainWindow; }
            set { m_mainWindow = value; }
        }

        /// <summary>
        /// Must be assigned before the window is first shown, since Window_Loaded reads it at once.
        /// Handlers write into this object directly and mirror the choice into the main window's
        /// control of the same name, which ConverUIToParam reads back.
        /// </summary>
        private ParamStructureDef m_motorParamCfg;
        public ParamStructureDef m_sMotorParamCfg
        {
            get { return m_motorParamCfg; }
            set { m_motorParamCfg = value; }
        }

        // 初始化控件的选择值
        public void InitUIComponent()
        {
            slider_EFreQAcc.Minimum = 0;
            slider_EFreQAcc.Maximum = 32;
            // Snapping to whole ticks keeps the bound text an integer from 0 to 32, which
            // Byte.Parse in Window_Closing accepts. The main window's slider stores its value only
            // through ConverUIToParam, so its text is the current one.
            textBlock_EFreQAcc.Text = mainWindow.textBlock_EFreQAcc.Text;

            // Setting IsChecked raises the Checked handlers below, so each choice is written back
            // to the config and the main window. For reverse alignment this also refreshes the main
            // window's display.
            if (m_sMotorParamCfg.m_sIpdAlignCfg.byRvsAlignEn == 0)
                radioBtn_RvsAlignEn0.IsChecked = true;
            else
                radioBtn_RvsAlignEn1.IsChecked = true;

            // The Hall choices are read from the main window's config rather than
            // m_sMotorParamCfg, and the Checked handlers then write them into m_sMotorParamCfg. A
            // button that is already checked raises no Checked event, so on a later fill an
            // unchanged choice is not written back again.
            if (mainWindow.m_sMotorParamCfg.m_sHallParamCfg.byHallCalMd == 0)
                radioBtn_HallCalMdDis.IsChecked = true;
            else
                radioBtn_HallCallMdEn.IsChecked = true;

            // The main window forces its hidden choice off in some modes without storing it.
            if (mainWindow.radioBtn_HallForMDEn.IsChecked != true)
                radioBtn_HallForMdDis.IsChecked = true;
            else
                radioBtn_HallForMDEn.IsChecked = true;

            if (mainWindow.m_sMotorParamCfg.m_sHallLAMfpCfg.byHallPu == 0)
                radioBtn_HallPu0.IsChecked = true;
            else
                radioBtn_HallPu1.IsChecked = true;

            // Each box gets the stored number as decimal text, but its Show method draws the rpm
            // labels from m_sMotorParamCfg, not from that text.
            textBox_SpdBlk0.Text = mainWindow.m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlk0.ToString();
            ShowSpdBlk0Speed();
            textBox_SpdBlk1.Text = mainWindow.m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlk1.ToString();
            ShowSpdBlk1Speed();
            textBox_SpdBlk2.Text = mainWindow.m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlk2.ToString();
            ShowSpdBlk2Speed();
            textBox_SpdBlkWid.Text = mainWindow.m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlkWid.ToString();
            ShowSpdBlkWidSpeed();
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // InitUIComponent is public, so a caller can also refill the controls after changing
            // the config while the window is hidden.
            InitUIComponent();
        }

        private void Window_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            // 保存勾选信息
            CheckSpdBlk0InputValid();
            // All four validators run here so text that was typed but never confirmed by Enter or
            // focus loss still reaches the config and the main window; invalid text raises its
            // message box at this point too.
            CheckSpdBlk1InputValid();
            CheckSpdBlk2InputValid();
            CheckSpdBlkWidInputValid();
            // The slider's text goes into the config and back into the main window's label, the
            // same label InitUIComponent copies from on opening.
            m_sMotorParamCfg.m_sStartCfg.byFocEfreqAccx = Byte.Parse(textBlock_EFreQAcc.Text);
            mainWindow.textBlock_EFreQAcc.Text = textBlock_EFreQAcc.Text;

            //窗口不关闭，只隐藏
            e.Cancel = true;
            // Cancelling and hiding keeps this instance alive so the owner can show it again with
            // its state; a Window that has really closed cannot be shown again.
            this.Visibility = Visibility.Hidden;
        }

        // 处理“逆向定位时先定位相位”点选事件
        private void radioBtn_RvsAlignEn0_Checked(object sender, RoutedEventArgs e)
        {
            m_sMotorParamCfg.m_sIpdAlignCfg.byRvsAlignEn = 0;
            mainWindow.radioBtn_RvsAlignEn0.IsChecked = true;
            // Called after both writes, so whatever the main window reads during this refresh
            // already holds the new reverse-alignment choice.
            mainWindow.HandleAlignDisplay(m_sMotorParamCfg.m_sIpdAlignCfg.byRpdAlignEn);
        }

        private void radioBtn_RvsAlignEn1_Checked(object sender, RoutedEventArgs e)
        {
            m_sMotorParamCfg.m_sIpdAlignCfg.byRvsAlignEn = 1;
            mainWindow.radioBtn_RvsAlignEn1.IsChecked = true;
            // Same order as the handler above: config first, main window button second, display
            // refresh last.
            mainWindow.HandleAlignDisplay(m_sMotorParamCfg.m_sIpdAlignCfg.byRpdAlignEn);
        }

        // 处理“霍尔方波辅助转换处理模式选择”单选框
        private void radioBtn_HallCalMdDis_Checked(object sender, RoutedEventArgs e)
        {
            m_sMotorParamCfg.m_sHallParamCfg.byHallCalMd = 0;
            // Each Hall handler writes 0 or 1 into the config and mirrors it to the main window's
            // like-named button; none of them refreshes any display.
            mainWindow.radioBtn_HallCalMdDis.IsChecked = true;
        }

        private void radioBtn_HallCallMdEn_Checked(object sender, RoutedEventArgs e)
        {
            m_sMotorParamCfg.m_sHallParamCfg.byHallCalMd = 1;
            mainWindow.radioBtn_HallCallMdEn.IsChecked = true;
        }

        // 处理“滤波强制启动开关”单选框
        private void radioBtn_HallForMdDis_Checked(object sender, RoutedEventArgs e)
        {
            m_sMotorParamCfg.m_sHallParamCfg.byHallForMd = 0;
            mainWindow.radioBtn_HallForMdDis.IsChecked = true;
        }

        private void radioBtn_HallForMDEn_Checked(object sender, RoutedEventArgs e)
        {
            m_sMotorParamCfg.m_sHallParamCfg.byHallForMd = 1;
            mainWindow.radioBtn_HallForMDEn.IsChecked = true;
        }

        // 处理“霍尔方波跟随时不同方波宽度”单选框
        private void radioBtn_HallPu0_Checked(object sender, RoutedEventArgs e)
        {
            m_sMotorParamCfg.m_sHallLAMfpCfg.byHallPu = 0;
            mainWindow.radioBtn_HallPu0.IsChecked = true;
        }

        private void radioBtn_HallPu1_Checked(object sender, RoutedEventArgs e)
        {
            m_sMotorParamCfg.m_sHallLAMfpCfg.byHallPu = 1;
            mainWindow.radioBtn_HallPu1.IsChecked = true;
        }

        // 限制速度检测值的输入：速度检查值0
        private void textBox_SpdBlk0_LostFocus(object sender, RoutedEventArgs e)
        {
            CheckSpdBlk0InputValid();
        }

        private void textBox_SpdBlk0_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Enter validates here; other keys reach the box unchanged. The later LostFocus
            // validates again, which is harmless because valid text parses to the same value and
            // invalid text has already been reset.
            if (e.Key == Key.Enter)
            {
                CheckSpdBlk0InputValid();
            }
        }
        /// <summary>
        /// Parses the box as a byte, falls back on error, stores the result in wSpdBlk0, copies it
        /// into the main window's box and redraws the rpm labels. Empty text counts as 0.
        /// Non-digits, a minus sign or a value over 255 make Byte.Parse throw; for example "300"
        /// raises an OverflowException, shows the message and, with defaults loaded, returns the
        /// box to the stored value.
        /// </summary>
        private void CheckSpdBlk0InputValid()
        {
            Int32 bHasException = 0;
            byte temp = 0;
            string input = textBox_SpdBlk0.Text;

            if (input.Length == 0)
            {
                input = "0";
            }
            try
            {
                temp = Byte.Parse(input);
                if (temp > 0xff)
                {
                    MessageBox.Show("invalid value, please input decimal integer between 0 and 255.");
                    bHasException = 1;
                }
            }
            catch
            {
                MessageBox.Show("invalid value, please input decimal integer between 0 and 255.");
                bHasException = 1;
            }
            // On bad input the box and the config keep the stored value once defaults are loaded,
            // otherwise 0.
            if (bHasException != 0)
            {
                if (mainWindow.m_byIsLoadDefault == 1)
                    textBox_SpdBlk0.Text = m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlk0.ToString();
                else
                    textBox_SpdBlk0.Text = "0";
                // The fallback value is cast to byte so it can share the single write-back path
                // below with a successful parse.
                temp = (byte)(mainWindow.m_byIsLoadDefault == 1 ? m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlk0 : 0);
            }
            // Reached on success and on failure alike, so the main window's box ends up matching
            // the config either way.
            m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlk0 = temp;
            mainWindow.textBox_SpdBlk0.Text = m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlk0.ToString();
            ShowSpdBlk0Speed();
        }

        // 换算并显示转速
        public void ShowSpdBlk0Speed()
        {
            // Shows the rpm range of one speed step: the in-speed uses step + 1 and the out-speed
            // uses the step itself. With wSpdBlk0 = 10, wFreqBase = 1024 and byJiDuiShu = 4, in is
            // 11*64*1024/32768 = 22, times 60/4 = 330 rpm, and out is 20 times 15 = 300 rpm. Both
            // are rounded by ToString("0"); a zero byJiDuiShu gives an infinite or NaN double, not
            // an exception.
            double speed_in = (m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlk0 + 1) * 64 * m_sMotorParamCfg.m_sFocParamCfg.wFreqBase / 32768.000;
            double speed_out = m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlk0 * 64 * m_sMotorParamCfg.m_sFocParamCfg.wFreqBase / 32768.000;
            speed_in = speed_in * 60.000 / m_sMotorParamCfg.m_sMotorParamHwCfg.byJiDuiShu;
            speed_out = speed_out * 60.000 / m_sMotorParamCfg.m_sMotorParamHwCfg.byJiDuiShu;

            Span SpdInSpan = new Span { FontSize = 10 };
            Span SpdOutSpan = new Span { FontSize = 10 };
            Run SpdInRun = new Run(speed_in.ToString("0")), SpdOutRun = new Run(speed_out.ToString("0"));
            SpdInRun.Foreground = Brushes.Chocolate;
            SpdOutRun.Foreground = Brushes.Chocolate;
            SpdInSpan.Inlines.Add(SpdInRun);
            SpdInSpan.Inlines.Add(new Run(" rpm, ") { Foreground = Brushes.Gray });
            SpdOutSpan.Inlines.Add(SpdOutRun);
            SpdOutSpan.Inlines.Add(new Run(" rpm") { Foreground = Brushes.Gray });

            // Clearing first replaces the previous spans, so repeated calls show one value instead
            // of piling up text.
            textBlock_SpdBlk0_InSpeed.Inlines.Clear();
            textBlock_SpdBlk0_InSpeed.Inlines.Add(SpdInSpan);
            textBlock_SpdBlk0_OutSpeed.Inlines.Clear();
            textBlock_SpdBlk0_OutSpeed.Inlines.Add(SpdOutSpan);
        }

        // 限制速度检测值的输入：速度检查值1
        private void textBox_SpdBlk1_LostFocus(object sender, RoutedEventArgs e)
        {
            CheckSpdBlk1InputValid();
        }

        private void textBox_SpdBlk1_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                CheckSpdBlk1InputValid();
            }
        }
        /// <summary>
        /// Same parse, fallback and write-back steps as the step-0 validator, applied to wSpdBlk1
        /// and its boxes; each copy writes a different field, so a change to one must be repeated
        /// in the others.
        /// </summary>
        private void CheckSpdBlk1InputValid()
        {
            Int32 bHasException = 0;
            byte temp = 0;
            string input = textBox_SpdBlk1.Text;

            if (input.Length == 0)
            {
                input = "0";
            }
            try
            {
                temp = Byte.Parse(input);
                if (temp > 0xff)
                {
                    MessageBox.Show("invalid value, please input decimal integer between 0 and 255.");
                    bHasException = 1;
                }
            }
            catch
            {
                MessageBox.Show("invalid value, please input decimal integer between 0 and 255.");
                bHasException = 1;
            }
            if (bHasException != 0)
            {
                if (mainWindow.m_byIsLoadDefault == 1)
                    textBox_SpdBlk1.Text = m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlk1.ToString();
                else
                    textBox_SpdBlk1.Text = "0";
                temp = (byte)(mainWindow.m_byIsLoadDefault == 1 ? m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlk1 : 0);
            }
            m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlk1 = temp;
            mainWindow.textBox_SpdBlk1.Text = m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlk1.ToString();
            // Redrawn after the store so the labels show the value just accepted or restored.
            ShowSpdBlk1Speed();
        }

        // 换算并显示转速
        public void ShowSpdBlk1Speed()
        {
            // Same conversion as for step 0, applied to wSpdBlk1: one step is 64*wFreqBase/32768
            // times 60 divided by byJiDuiShu.
            double speed_in = (m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlk1 + 1) * 64 * m_sMotorParamCfg.m_sFocParamCfg.wFreqBase / 32768.000;
            double speed_out = m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlk1 * 64 * m_sMotorParamCfg.m_sFocParamCfg.wFreqBase / 32768.000;
            speed_in = speed_in * 60.000 / m_sMotorParamCfg.m_sMotorParamHwCfg.byJiDuiShu;
            speed_out = speed_out * 60.000 / m_sMotorParamCfg.m_sMotorParamHwCfg.byJiDuiShu;

            Span SpdInSpan = new Span { FontSize = 10 };
            Span SpdOutSpan = new Span { FontSize = 10 };
            Run SpdInRun = new Run(speed_in.ToString("0")), SpdOutRun = new Run(speed_out.ToString("0"));
            SpdInRun.Foreground = Brushes.Chocolate;
            SpdOutRun.Foreground = Brushes.Chocolate;
            SpdInSpan.Inlines.Add(SpdInRun);
            SpdInSpan.Inlines.Add(new Run(" rpm, ") { Foreground = Brushes.Gray });
            SpdOutSpan.Inlines.Add(SpdOutRun);
            SpdOutSpan.Inlines.Add(new Run(" rpm") { Foreground = Brushes.Gray });

            textBlock_SpdBlk1_InSpeed.Inlines.Clear();
            textBlock_SpdBlk1_InSpeed.Inlines.Add(SpdInSpan);
            textBlock_SpdBlk1_OutSpeed.Inlines.Clear();
            textBlock_SpdBlk1_OutSpeed.Inlines.Add(SpdOutSpan);
        }

        // 限制速度检测值的输入：速度检查值2
        private void textBox_SpdBlk2_LostFocus(object sender, RoutedEventArgs e)
        {
            CheckSpdBlk2InputValid();
        }

        private void textBox_SpdBlk2_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                CheckSpdBlk2InputValid();
            }
        }
        /// <summary>
        /// Same parse, fallback and write-back steps as the step-0 validator, applied to wSpdBlk2
        /// and its boxes.
        /// </summary>
        private void CheckSpdBlk2InputValid()
        {
            Int32 bHasException = 0;
            byte temp = 0;
            string input = textBox_SpdBlk2.Text;

            if (input.Length == 0)
            {
                input = "0";
            }
            try
            {
                temp = Byte.Parse(input);
                if (temp > 0xff)
                {
                    MessageBox.Show("invalid value, please input decimal integer between 0 and 255.");
                    bHasException = 1;
                }
            }
            catch
            {
                MessageBox.Show("invalid value, please input decimal integer between 0 and 255.");
                bHasException = 1;
            }
            if (bHasException != 0)
            {
                if (mainWindow.m_byIsLoadDefault == 1)
                    textBox_SpdBlk2.Text = m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlk2.ToString();
                else
                    textBox_SpdBlk2.Text = "0";
                temp = (byte)(mainWindow.m_byIsLoadDefault == 1 ? m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlk2 : 0);
            }
            m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlk2 = temp;
            mainWindow.textBox_SpdBlk2.Text = m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlk2.ToString();
            ShowSpdBlk2Speed();
        }

        // 换算并显示转速
        public void ShowSpdBlk2Speed()
        {
            // Same conversion as for step 0, applied to wSpdBlk2.
            double speed_in = (m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlk2 + 1) * 64 * m_sMotorParamCfg.m_sFocParamCfg.wFreqBase / 32768.000;
            double speed_out = m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlk2 * 64 * m_sMotorParamCfg.m_sFocParamCfg.wFreqBase / 32768.000;
            speed_in = speed_in * 60.000 / m_sMotorParamCfg.m_sMotorParamHwCfg.byJiDuiShu;
            speed_out = speed_out * 60.000 / m_sMotorParamCfg.m_sMotorParamHwCfg.byJiDuiShu;

            Span SpdInSpan = new Span { FontSize = 10 };
            Span SpdOutSpan = new Span { FontSize = 10 };
            Run SpdInRun = new Run(speed_in.ToString("0")), SpdOutRun = new Run(speed_out.ToString("0"));
            SpdInRun.Foreground = Brushes.Chocolate;
            SpdOutRun.Foreground = Brushes.Chocolate;
            SpdInSpan.Inlines.Add(SpdInRun);
            SpdInSpan.Inlines.Add(new Run(" rpm, ") { Foreground = Brushes.Gray });
            SpdOutSpan.Inlines.Add(SpdOutRun);
            SpdOutSpan.Inlines.Add(new Run(" rpm") { Foreground = Brushes.Gray });

            textBlock_SpdBlk2_InSpeed.Inlines.Clear();
            textBlock_SpdBlk2_InSpeed.Inlines.Add(SpdInSpan);
            textBlock_SpdBlk2_OutSpeed.Inlines.Clear();
            textBlock_SpdBlk2_OutSpeed.Inlines.Add(SpdOutSpan);
        }

        // 限制速度检测值的输入：宽度限制值
        private void textBox_SpdBlkWid_LostFocus(object sender, RoutedEventArgs e)
        {
            CheckSpdBlkWidInputValid();
        }

        private void textBox_SpdBlkWid_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter)
            {
                CheckSpdBlkWidInputValid();
            }
        }
        /// <summary>
        /// Like the other validators but accepting only 0 to 15; for example "20" parses, fails the
        /// range check, shows the 0–15 message and reverts the box to the stored value or 0.
        /// </summary>
        private void CheckSpdBlkWidInputValid()
        {
            Int32 bHasException = 0;
            byte temp = 0;
            string input = textBox_SpdBlkWid.Text;

            if (input.Length == 0)
            {
                input = "0";
            }
            try
            {
                temp = Byte.Parse(input);
                // Values 16..255 parse but are rejected here. Values above 255 fail in Byte.Parse
                // instead.
                if (temp > 0xf)
                {
                    MessageBox.Show("invalid value, please input decimal integer between 0 and 15.");
                    bHasException = 1;
                    // This zero is replaced by the fallback below, which chooses between the
                    // stored value and 0.
                    temp = 0;
                }
            }
            catch
            {
                MessageBox.Show("invalid value, please input decimal integer between 0 and 15.");
                bHasException = 1;
            }
            if (bHasException != 0)
            {
                if (mainWindow.m_byIsLoadDefault == 1)
                    textBox_SpdBlkWid.Text = m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlkWid.ToString();
                else
                    textBox_SpdBlkWid.Text = "0";
                temp = (byte)(mainWindow.m_byIsLoadDefault == 1 ? m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlkWid : 0);
            }
            m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlkWid = temp;
            mainWindow.textBox_SpdBlkWid.Text = m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlkWid.ToString();
            ShowSpdBlkWidSpeed();
        }

        // 换算并显示转速
        public void ShowSpdBlkWidSpeed()
        {
            // The width uses 32 units per step with no 60 or byJiDuiShu factor: wSpdBlkWid = 5 and
            // wFreqBase = 1024 give 5*32*1024/32768 = 5 rpm.
            double speed_wid = m_sMotorParamCfg.m_sOtherParamS5Cfg.wSpdBlkWid * 32 * m_sMotorParamCfg.m_sFocParamCfg.wFreqBase / 32768.000;
            Span SpdInSpan = new Span { FontSize = 10 };
            Run SpdInRun = new Run(speed_wid.ToString("0"));
            SpdInRun.Foreground = Brushes.Chocolate;
            SpdInSpan.Inlines.Add(SpdInRun);
            SpdInSpan.Inlines.Add(new Run(" rpm") { Foreground = Brushes.Gray });

            // Only one label here, cleared before adding, so repeated calls keep a single value.
            textBlock_SpdBlkWid_Speed.Inlines.Clear();
            textBlock_SpdBlkWid_Speed.Inlines.Add(SpdInSpan);
        }
    }
}
