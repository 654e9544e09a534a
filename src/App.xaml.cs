/*
 * Runs the program as a single instance. A second copy signals a named event and exits. The first
 * copy records the command-line arguments, creates the main window and shows a modal start-up
 * dialog. If the dialog returns true, it passes the dialog's choices and the -incmd value to the
 * main window and shows it. A startup failure is reported in a message box and ends the process. A
 * later exception on the UI dispatcher is logged to a file and marked handled, so the program
 * keeps running.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Threading;
using System.IO;
using System.Runtime.InteropServices;
using System.Diagnostics;


namespace FT8101Debugger
{
    /// <summary>
    /// App.xaml 的交互逻辑
    /// </summary>
    public partial class App : Application
    {
        private const int GWL_STYLE = -16;
        private const int SW_SHOWNOACTIVATE = 4;
        private const long WS_MINIMIZE = 0x20000000L;

        /// <summary>
        /// Every startup argument in order, including the value that follows -incmd; it is filled
        /// only by the first instance.
        /// </summary>
        public List<string> appArgsList = new List<string>();

        /// <summary>
        /// Creates or opens a named event; the second instance only sets it and never waits on it.
        /// </summary>
        [DllImport("kernel32.dll")]
        private static extern IntPtr CreateEvent(IntPtr lpEventAttributes, bool bManualReset, bool binitialState, string lpName);

        [DllImport("user32.dll")]
        private static extern long GetWindowLong(
          IntPtr hWnd,
          int nIndex
        );

        [DllImport("user32.dll")]
        private static extern long SendMessage(
            IntPtr hWnd,
            int wMsg,
            int wParam,
            int lParam
        );

        [DllImport("kernel32.dll")]
        private static extern bool SetEvent(IntPtr lpHandle);


        [DllImport("user32.dll")]
        private static extern bool SetForegroundWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        private static extern bool ShowWindow(
          IntPtr hWnd,
          uint nCmdShow
        );

        /// <summary>
        /// Sends text to an attached debugger's output; without a debugger or viewer listening,
        /// nothing is seen.
        /// </summary>
        [DllImport("Kernel32.dll", CharSet = CharSet.Auto)]
        public static extern void OutputDebugString(string message);

        protected override void OnStartup(StartupEventArgs e)
        {
            try
            {
                // Matches processes by this executable's process name, and the current process
                // counts too, so more than one means another instance is running. Another program
                // with the same file name also counts.
                bool ret = (System.Diagnostics.Process.GetProcessesByName(System.Diagnostics.Process.GetCurrentProcess().ProcessName).Length > 1);

                if (ret == false)
                {
                    //增加启动参数处理
                    bool bInCmd = false;

                    if (e.Args != null)
                    {
                        for (int i = 0; i < e.Args.Length; i++)
                        {
                            appArgsList.Add(e.Args[i]);

                            // A -incmd flag takes the next argument as its value. For example,
                            // args "-incmd true x" store all three, set bInCmd to true and skip
                            // index 1. bool.Parse accepts only true or false in any case, so any
                            // other value throws and lands in the catch below. A trailing -incmd
                            // with no value is only stored.
                            if (e.Args[i] == "-incmd" && i + 1 < e.Args.Length)
                            {
                                bInCmd = bool.Parse(e.Args[i + 1]);
                                appArgsList.Add(e.Args[i + 1]);
                                i++;
                            }
                        }
                    }

                    // Created before the start-up window, so it stays Application.MainWindow, which
                    // ParamStructureDef, LoginWindow and AdvancedWindow cast.
                    MainWindow mainWindow = new MainWindow();
                    this.MainWindow = mainWindow;

                    // Closing the start-up dialog must not end the program; closing it without a
                    // choice does.
                    this.ShutdownMode = ShutdownMode.OnExplicitShutdown;
                    MyStartupWindow startupWindow = new MyStartupWindow();
                    if (startupWindow.ShowDialog() != true)
                    {
                        this.Shutdown();
                        return;
                    }
                    // From here on, closing the main window ends the process.
                    this.ShutdownMode = ShutdownMode.OnMainWindowClose;

                    //需要传递给主窗体响应相应的变量
                    mainWindow.SetSensorModeCircuitType(startupWindow.GetSensorMode(), startupWindow.GetCircuitType(), bInCmd);
                    mainWindow.SetReloadFlag(startupWindow.GetReloadFlag());

                    // The window is shown before base.OnStartup, so Startup handlers run with it
                    // already visible.
                    mainWindow.Show();
                    base.OnStartup(e);

                }
                else
                {
                    string lpName = "FT8101Debugger";
                    // Auto-reset and initially unsignalled; setting it at once releases anything
                    // waiting on the same name.
                    IntPtr hObject = CreateEvent(IntPtr.Zero, false, false, lpName);
                    SetEvent(hObject);
                    Environment.Exit(0);
                    System.Windows.Application.Current.Shutdown();
                    return;
                }
            }
            catch (Exception except)
            {
                // 初始化启动出现异常并且处理时异常
                while (true)
                {
                    // A default message box has only an OK button, so this loop normally ends
                    // after one showing.
                    MessageBoxResult result = MessageBox.Show("OnStartUp: " + except.ToString());
                    if (result == MessageBoxResult.OK || result == MessageBoxResult.Yes)
                    {
                        break;
                    }
                }

                Environment.Exit(0);
                System.Windows.Application.Current.Shutdown();
                return;
            }
        }



        /// <summary>
        /// Appends a timestamp and the full exception text to log\ErrInfo.log under the current
        /// working directory, not the executable's folder. It then echoes the message to the
        /// debugger and shows it. Append mode creates the file but not the log folder, so the
        /// folder must already exist or the writer throws inside this handler.
        /// </summary>
        private void Application_DispatcherUnhandledException(object sender, DispatcherUnhandledExceptionEventArgs e)
        {

            string logPath = System.Environment.CurrentDirectory + @"\log\ErrInfo.log";
            StreamWriter sw = new StreamWriter(logPath, true);
            sw.WriteLine("Time:" + DateTime.Now.ToString());
            sw.WriteLine(e.Exception.ToString());
            sw.Close();

            OutputDebugString("Exception:" + e.Exception.Message);

            MessageBox.Show(e.Exception.ToString(), "Exception");

            // Marking the exception handled keeps the application alive instead of letting it
            // terminate.
            e.Handled = true;
        }
    }
}
