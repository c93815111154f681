/*
 * A window that closes itself whenever LookBuyDialogHelper raises CloseDevDialogEvent, whatever
 * bool the event carries.
 */
using System.Windows;
using System.Windows.Controls;
using TS.UI.Controls;
using UltData_Android.Functions.DeleteDataRecover.Helper;

namespace DeleteDataRecover.Dialogs
{
    /// <summary>
    /// Interaction logic for RecoverToDev.xaml
    /// </summary>
    public partial class RecoverToDev : ModernWindow
    {
        public RecoverToDev()
        {
            InitializeComponent();
            // Removing the handler before adding it keeps one subscription. Unsubscribing on
            // Closed stops the static event from holding the closed window or calling Close on it
            // again.
            LookBuyDialogHelper.CloseDevDialogEvent -= GetCloseStatu;
            LookBuyDialogHelper.CloseDevDialogEvent += GetCloseStatu;
            Closed += (s, a) => LookBuyDialogHelper.CloseDevDialogEvent -= GetCloseStatu;
        }

        private void GetCloseStatu(object sender, bool e)
        {
            this.Close();
        }
    }
}
