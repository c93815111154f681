/*
 * Viewer for a long text passed through Tag: on load the text fills the content box, and the copy
 * button puts that box's text on the clipboard.
 */
using System.Windows;
using TS.UI.Controls;

namespace GoogleDataRecovery.Dialogs
{
    /// <summary>
    /// LongTextDetailDialog.xaml 的交互逻辑
    /// </summary>
    public partial class LongTextDetailDialog : ModernWindow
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
            // Without a Tag the box keeps its XAML defaults.
            if (Tag != null)
            {
                this.tb_content.Key = Tag.ToString();
                this.tb_content.Text = Tag.ToString();
            }
        }
    }
}
