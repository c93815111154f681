// Stand-in for the outside UI library TS.UI: the button sets and results of its message dialogs
// (same names and values as the WPF message box enums).
namespace TS.UI.Controls
{
    public enum MessageBoxButton
    {
        OK = 0,
        OKCancel = 1,
        YesNoCancel = 3,
        YesNo = 4
    }

    public enum MessageBoxResult
    {
        None = 0,
        OK = 1,
        Cancel = 2,
        Yes = 6,
        No = 7
    }
}
