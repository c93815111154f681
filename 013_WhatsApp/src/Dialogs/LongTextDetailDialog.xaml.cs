/*
 * Shows a long text in a dialog. The text key is taken from the window's Tag when the content
 * control loads, and the copy button puts the displayed text on the clipboard.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using WhatsApp.Helper;


namespace WhatsApp.Dialogs
{
    /// <summary>
    /// LongTextDetailDialog.xaml 的交互逻辑
    /// </summary>
    public partial class LongTextDetailDialog : BaseDialogEx
    {
        public LongTextDetailDialog()
        {
            InitializeComponent();
        }

        private void Tb_content_Loaded(object sender, RoutedEventArgs e)
        {
            if (Tag != null)
                tb_content.Key = Tag.ToString();
        }

        private void Btn_copy_Click(object sender, RoutedEventArgs e)
        {
            Clipboard.SetDataObject(tb_content.DisplayText);
        }


    }
}
