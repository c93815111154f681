/*
 * Shows a passed-in text in tb_content and copies that control's DisplayText to the clipboard from
 * the copy button.
 */
using System.Windows;
using TS.UI.Controls;

namespace DeleteDataRecover.Dialogs
{
    /// <summary>
    /// MoreTextDetailDialog.xaml 的交互逻辑
    /// </summary>
    public partial class MoreTextDetailDialog : ModernWindow
    {
        string strTxt = string.Empty;

        public MoreTextDetailDialog(string showTxt)
        {
            strTxt = showTxt;
            InitializeComponent();

        }

        private void Btn_copy_Click(object sender, RoutedEventArgs e)
        {
            Clipboard.SetDataObject(tb_content.DisplayText);
        }

        private void Tb_content_Loaded(object sender, RoutedEventArgs e)
        {
            // Key comes from the window's Tag when one is set; an empty constructor argument
            // leaves DisplayText as it was.
            if (Tag != null)
            {
                tb_content.Key = Tag.ToString();
            }
            if (!string.IsNullOrEmpty(strTxt))
            {
                tb_content.DisplayText = strTxt;
            }
        }
    }
}
