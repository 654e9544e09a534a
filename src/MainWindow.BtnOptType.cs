using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;

namespace FT8101Debugger
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Values 3 to 18 are not defined, so casting one of them yields an unnamed member.
        /// </summary>
        public enum E_BtnOptType
        {
            eBtn_OPT_DEBUG = 1,
            eBtn_OPT_STOP = 2,

            eBtn_OPT_ON_OFF_TEST = 19
        }

    }//class MainWindow
}//namespace
