namespace UltData_Android.Helper
{
    /// <summary>
    /// The module the user is in: currentModelName names it for the connection pages' reports,
    /// mainModuleName is the main window's module (set when a module opens) that the GA core-function
    /// name and the Google Drive checks of the modules read.
    /// </summary>
    public static class GetCurrentModelHelper
    {
        public static string currentModelName = string.Empty;

        public static string mainModuleName = string.Empty;
    }
}
