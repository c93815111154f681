// Stand-in for the outside UI library TS.UI: a button of the main window's ribbon; a plain WPF button.
using System.Windows.Controls;

namespace TS.UI.Controls
{
    public class ImageButton : Button
    {
    }
}
