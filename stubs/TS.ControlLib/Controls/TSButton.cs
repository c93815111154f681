// Stand-in for the outside library TS.ControlLib: the library's button; a plain WPF button.
using System.Windows.Controls;

namespace TS.ControlLib.Controls
{
    public class TSButton : Button
    {
    }
}
