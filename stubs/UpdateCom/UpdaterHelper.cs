// Stand-in for the maker's updater library UpdateCom: there is no update server, so no update is
// ever found (both checks return false) and nothing is downloaded.
using System.Globalization;
using System.Windows;

namespace UpdateCom.Helpers
{
    public static class UpdaterHelper
    {
        public static bool CheckUpdateWithAutoCheck(CultureInfo culture, int pid, Window owner) => false;

        public static bool CheckUpdateWithMenu(CultureInfo culture, int pid, Window owner) => false;
    }
}
