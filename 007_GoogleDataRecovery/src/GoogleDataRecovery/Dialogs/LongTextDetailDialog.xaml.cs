/*
 * Shows a long text taken from the window's Tag and lets the user copy it to the clipboard.
 */
using System.Windows;

namespace GoogleDataRecovery.Dialogs
{
    /// <summary>
    /// LongTextDetailDialog.xaml 的交互逻辑
    /// </summary>
    public partial class LongTextDetailDialog : TS.UI.Controls.ModernWindow
    {
        public LongTextDetailDialog()
        {
            InitializeComponent();
        }

        private void Btn_copy_Click(object sender, RoutedEventArgs e)
        {
            Clipboard.SetDataObject(tb_content.Text);
        }

        private void Tb_content_Loaded(object sender, RoutedEventArgs e)
        {
            // Tag must be set before the text box loads; a null Tag leaves the box as the XAML
            // defines it.
            if (this.Tag != null)
            {
                this.tb_content.Key = this.Tag.ToString();
                this.tb_content.Text = this.Tag.ToString();
            }
        }
    }
}
