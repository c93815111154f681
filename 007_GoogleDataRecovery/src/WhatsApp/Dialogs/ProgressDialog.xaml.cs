/*
 * Displays an operation's progress in a dialog through three dependency properties. ProgressValue,
 * a percentage from 0 to 100, drives the progress bar and a percent label through its change
 * callback. ExportValue is written as plain text to a second label. StopCommand is executed when
 * the dialog closes before the bar has reached exactly 100, including after the cancel button is
 * used.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WhatsApp.Dialogs
{
    /// <summary>
    /// ProgressDialog.xaml 的交互逻辑
    /// </summary>
    public partial class ProgressDialog : BaseDialog
    {
        public ProgressDialog()
        {
            this.InitializeComponent();
            // Applies the current language name to the dialog right after its XAML content is
            // loaded.
            this.OnLanguageChanged(WhatsApp.Helper.LanguageHelper.CurrentLanguageName);
        }

        #region dependency properties

        public System.Windows.Input.ICommand StopCommand
        {
            get { return (System.Windows.Input.ICommand)GetValue(StopCommandProperty); }
            set { SetValue(StopCommandProperty, value); }
        }

        #endregion

        public double ProgressValue
        {
            get { return (double)GetValue(ProgressValueProperty); }
            set { SetValue(ProgressValueProperty, value); }
        }

        public static readonly DependencyProperty StopCommandProperty
        = DependencyProperty.Register(
            "StopCommand",
            typeof(System.Windows.Input.ICommand),
            typeof(ProgressDialog),
            new PropertyMetadata(null));

        /// <summary>
        /// The default is 0.0; the change callback updates the controls only when the value
        /// actually changes.
        /// </summary>
        public static readonly DependencyProperty ProgressValueProperty
    = DependencyProperty.Register(
        "ProgressValue",
        typeof(double),
        typeof(ProgressDialog),
        new PropertyMetadata(0.0, new PropertyChangedCallback(OnProgressValueProperty)));

        public double ExportValue
        {
            get { return (double)GetValue(ExportValueProperty); }
            set { SetValue(ExportValueProperty, value); }
        }

        public static readonly DependencyProperty ExportValueProperty
    = DependencyProperty.Register(
        "ExportValue",
        typeof(double),
        typeof(ProgressDialog),
        new PropertyMetadata(0.0, new PropertyChangedCallback(OnExportValueProperty)));

        static void OnExportValueProperty(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ProgressDialog me = sender as ProgressDialog;
            if (me != null)
            {
                double num = (double)args.NewValue;
                // Uses the default ToString, so the value is shown unrounded in the current
                // culture.
                me.txt_export.Text = num.ToString();
            }
        }


        private void Btn_cancel_Click(object sender, RoutedEventArgs e)
        {
            // Cancel leaves DialogResult null; Close then raises Closed, which runs
            // BaseDialog_Closed.
            this.DialogResult = null;
            this.Close();
        }

        static void OnProgressValueProperty(DependencyObject sender, DependencyPropertyChangedEventArgs args)
        {
            ProgressDialog me = sender as ProgressDialog;
            if (me != null)
            {
                double num = (double)args.NewValue;
                me.pb_value.Value = num;
                // The value is a percentage, so it is divided by 100 for the P1 format; for
                // example, 45.5 becomes 0.455 and is shown as about 45.5% in the current culture.
                me.tb_value.Text = String.Format("{0:P1}", num / 100);
            }
        }

        private void BaseDialog_Closed(object sender, EventArgs e)
        {
            // Uses an exact comparison, so closing at 99.9 still executes StopCommand while 100
            // does not.
            if (this.pb_value.Value != 100)
            {
                if (this.StopCommand != null)
                {
                    // The command receives null as its parameter.
                    this.StopCommand.Execute(null);
                }
            }
        }
    }
}
