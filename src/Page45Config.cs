/*
 * A WPF control with only an empty constructor, adding no behavior.
 */
using System.Windows.Controls;

namespace FT8101Debugger
{
    public class Page45Config : Control
    {
        public Page45Config()
        {
        }
    }
}
