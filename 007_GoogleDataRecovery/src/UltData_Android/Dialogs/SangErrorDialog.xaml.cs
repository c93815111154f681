using System.Windows;
using System.Windows.Controls;
using AppService.Core;
using UltData_Android.Helper;
using UltData_Android.ViewModels;

namespace UltData_Android.Dialogs
{
    /// <summary>
    /// SangErrorDialog.xaml 的交互逻辑
    /// </summary>
    public partial class SangErrorDialog : BaseWindow
    {
        /// <summary>
        /// Created on Loaded rather than in the constructor, so bindings get their view model only
        /// once the window exists.
        /// </summary>
        SangErrorDialogVM _vm = null;
        public SangErrorDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The window loaded event.
        /// </summary>
        /// <param name="sender">The event sender.</param>
        /// <param name="e">The event data.</param>
        private void MetroWindow_Loaded(object sender, RoutedEventArgs e)
        {
            this._vm = new SangErrorDialogVM();

            // Setting DataContext here replaces any context given before the window loaded.
            this.DataContext = this._vm;
        }

        /// <summary>
        /// 关闭窗口
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SangCloseClick(object sender, RoutedEventArgs e)
        {
            this.Close();
        }

    }
}
