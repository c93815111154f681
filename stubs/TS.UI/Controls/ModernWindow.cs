// Stand-in for the outside UI library TS.UI: the window that the program's dialogs and windows
// derive from; a plain WPF window.
using System.Windows;

namespace TS.UI.Controls
{
    public class ModernWindow : Window
    {
    }
}
