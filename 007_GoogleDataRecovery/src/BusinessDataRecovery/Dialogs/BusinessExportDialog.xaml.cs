/*
 * Code-behind for an export progress window. Callers bind ProgressValue (a 0–100 percentage) and
 * ExportValue, and their change callbacks push the numbers straight into the named progress bar
 * and text blocks. Callers also bind StopCommand, which the window runs if it closes before the
 * bar reaches 100. Cancel only closes the window, so stopping always goes through the Closed
 * handler.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace BusinessDataRecovery.Dialogs
{
    public partial class BusinessExportDialog : TS.UI.Controls.ModernWindow
    {
        #region Dependency Properties
        /// <summary>
        /// Window_Closed executes this with a null argument when the export has not finished.
        /// </summary>
        public static readonly DependencyProperty StopCommandProperty = DependencyProperty.Register("StopCommand", typeof(ICommand), typeof(BusinessExportDialog), new PropertyMetadata(null));
        /// <summary>
        /// The default is 0.0, and the callback runs only when the value changes, so setting 0
        /// first leaves the initial display untouched.
        /// </summary>
        public static readonly DependencyProperty ProgressValueProperty = DependencyProperty.Register("ProgressValue", typeof(double), typeof(BusinessExportDialog), new PropertyMetadata(0.0, OnProgressValueProperty));
        public static readonly DependencyProperty ExportValueProperty = DependencyProperty.Register("ExportValue", typeof(double), typeof(BusinessExportDialog), new PropertyMetadata(0.0, OnExportValueProperty));
        #endregion

        #region Constructs
        public BusinessExportDialog()
        {
            InitializeComponent();
        }
        #endregion

        #region Properties
        public ICommand StopCommand
        {
            get { return (ICommand)GetValue(StopCommandProperty); }
            set { SetValue(StopCommandProperty, value); }
        }
        public double ProgressValue
        {
            get { return (double)GetValue(ProgressValueProperty); }
            set { SetValue(ProgressValueProperty, value); }
        }

        public double ExportValue
        {
            get { return (double)GetValue(ExportValueProperty); }
            set { SetValue(ExportValueProperty, value); }
        }
        #endregion

        #region Dependency Properties Callback
        private static void OnExportValueProperty(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var dialog = sender as BusinessExportDialog;
            if (dialog != null)
            {
                var newValue = (double)args.NewValue;
                // Default double formatting is used, so 12 shows as "12", with no scaling or
                // percent sign.
                dialog.txt_export.Text = newValue.ToString();
            }
        }

        private void Btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            this.DialogResult = null;
            // Closing raises Window_Closed, which runs StopCommand if the bar is below 100.
            this.Close();
        }

        private static void OnProgressValueProperty(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            var dialog = sender as BusinessExportDialog;
            if (dialog != null)
            {
                var newValue = (double)args.NewValue;
                dialog.pb_value.Value = newValue;
                // The percentage is divided by 100 for the P format: 45.5 becomes 0.455 and shows
                // as about 45.5%, with spacing that depends on culture.
                dialog.tb_value.Text = string.Format("{0:P1}", newValue / 100.0);
            }
        }

        private void Window_Closed(object sender, System.EventArgs e)
        {
            // Only exactly 100 counts as finished; 99.9 still runs the stop command, and a null
            // command is skipped.
            if (pb_value.Value != 100)
            {
                this.StopCommand?.Execute(null);
            }
        }
        #endregion
    }
}
