// Stand-in for the outside library TS.ControlLib: the library's text box; a plain WPF text box.
using System.Windows.Controls;

namespace TS.ControlLib.Controls
{
    public class TSTextBox : TextBox
    {
    }
}
