// Stand-in for the outside UI library TS.UI: a window base that XAML names as root; a plain ModernWindow.
using TS.UI.Controls;

namespace TS.UI.Presentations
{
    public class BaseWindow : ModernWindow
    {
    }
}
