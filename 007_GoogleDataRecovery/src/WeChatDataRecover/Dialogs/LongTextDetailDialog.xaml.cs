/*
 * Shows a long text passed in through Tag and lets the user copy it to the clipboard.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace WeChatDataRecover.Dialogs
{
    /// <summary>
    /// LongTextDetailDialog.xaml 的交互逻辑
    /// </summary>
    public partial class LongTextDetailDialog
    {
        public LongTextDetailDialog()
        {
            InitializeComponent();
        }

        private void Btn_copy_Click(object sender, RoutedEventArgs e)
        {
            Clipboard.SetDataObject(this.tb_content.Text);
        }

        private void Tb_content_Loaded(object sender, RoutedEventArgs e)
        {
            // Tag must be set before the text box loads; a null Tag leaves the box as it was.
            if (Tag != null)
            {
                this.tb_content.Key = Tag.ToString();
                this.tb_content.Text = Tag.ToString();
            }
        }
    }
}
