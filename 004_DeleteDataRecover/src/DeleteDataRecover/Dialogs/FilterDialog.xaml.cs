/*
 * Builds a photo filter from three radio-button groups (source, time range, size range), where
 * custom time and size ranges come from digit-only text boxes. Checked handlers copy each chosen
 * button's Tag into instance strings. On confirm, custom box values override those strings, and
 * the five parts are joined with dashes and passed to FilterCommand. Confirm also sends an
 * analytics report, then the dialog closes. The labels from that report and the custom range
 * values live in static fields, so they outlive the dialog. When a later instance opens with a
 * non-empty search key, LoadButton uses them to restore the previous choice.
 */
using AppService.Component;
using AppService.Core;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Input;
using TS.UI.Controls;

namespace DeleteDataRecover.Dialogs
{
    /// <summary>
    /// FilterDialog.xaml 的交互逻辑
    /// </summary>
    public partial class FilterDialog : ModernWindow
    {
        private IGAManager _gAManager;
        /// <summary>
        /// A null or empty searchKey makes the Loaded handler reset every group to All instead of
        /// restoring the last confirmed selection.
        /// </summary>
        public FilterDialog(string searchKey)
        {
            searchStr = searchKey;
            _gAManager = IoC.Get<IGAManager>();
            InitializeComponent();
        }

        /// <summary>
        /// Receives the joined filter string on confirm and is called without a null check, so the
        /// owner must set it before the user confirms.
        /// </summary>
        public static readonly DependencyProperty FilterCommandProperty =
             DependencyProperty.Register("FilterCommand", typeof(ICommand), typeof(FilterDialog), new PropertyMetadata(null));

        public ICommand FilterCommand
        {
            get { return (ICommand)GetValue(FilterCommandProperty); }
            set { SetValue(FilterCommandProperty, value); }
        }

        /// <summary>
        /// Per-dialog parts of the filter string: source tag, time range start and end, and size
        /// range start and end. They are filled by the Checked handlers and overwritten by custom
        /// box text on confirm.
        /// </summary>
        private string strPicture = string.Empty;
        private string strTimeOne = string.Empty;
        private string strTimeTwo = string.Empty;
        private string strSizeOne = string.Empty;
        private string strSizeTwo = string.Empty;
        /// <summary>
        /// Static, so these values survive after the dialog closes. The three labels are written
        /// only by FilterGASend, and the four range values only by Btn_Confirm_Click.
        /// </summary>
        private static string photoStr = string.Empty;
        private static string timeStr = string.Empty;
        private static string sizeStr = string.Empty;
        private static string TimeOne = string.Empty;
        private static string TimeTwo = string.Empty;
        private static string SizeOne = string.Empty;
        private static string SizeTwo = string.Empty;
        private string searchStr = string.Empty;
        /// <summary>
        /// Restores the previous choice only when a search key was given; otherwise the dialog
        /// starts from defaults.
        /// </summary>
        private void ModernWindow_Loaded(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(searchStr))
            {
                rb_All.IsChecked = true;
                rb_TimeAll.IsChecked = true;
                rb_SizeAll.IsChecked = true;
            }
            else
            {
                LoadButton();
            }
        }

        private void Btn_Normal_Click(object sender, RoutedEventArgs e)
        {
            // Resets each group to All without applying the filter or closing the dialog.
            rb_All.IsChecked = true;
            rb_TimeAll.IsChecked = true;
            rb_SizeAll.IsChecked = true;
        }

        private void Btn_Confirm_Click(object sender, RoutedEventArgs e)
        {
            string strfilter;
            // A custom time range applies only when both boxes have text. For example, with 5 in
            // the first box and the second empty, strTimeOne becomes 5, but strTimeTwo is forced
            // to All and the remembered TimeOne and TimeTwo are cleared.
            if ((bool)rb_TimeCustom.IsChecked)
            {
                if (!string.IsNullOrEmpty(tb_TimeOne.Text))
                {
                    strTimeOne = tb_TimeOne.Text;
                }
                if (!string.IsNullOrEmpty(tb_TimeTwo.Text))
                {
                    strTimeTwo = tb_TimeTwo.Text;
                }
                if (string.IsNullOrEmpty(tb_TimeOne.Text) || string.IsNullOrEmpty(tb_TimeTwo.Text))
                {
                    strTimeTwo = "All";
                    TimeOne = string.Empty;
                    TimeTwo = string.Empty;
                }
                else
                {
                    TimeOne = tb_TimeOne.Text;
                    TimeTwo = tb_TimeTwo.Text;
                }
            }
            // Same rule for size: both boxes must be filled. Otherwise strSizeTwo becomes All and
            // the remembered custom size is cleared.
            if ((bool)rb_SizeCustom.IsChecked)
            {
                if (!string.IsNullOrEmpty(tb_SizeOne.Text))
                {
                    strSizeOne = tb_SizeOne.Text;
                }
                if (!string.IsNullOrEmpty(tb_SizeTwo.Text))
                {
                    strSizeTwo = tb_SizeTwo.Text;
                }
                if (string.IsNullOrEmpty(tb_SizeTwo.Text) || string.IsNullOrEmpty(tb_SizeOne.Text))
                {
                    strSizeTwo = "All";
                    SizeOne = string.Empty;
                    SizeTwo = string.Empty;
                }
                else
                {
                    SizeOne = tb_SizeOne.Text;
                    SizeTwo = tb_SizeTwo.Text;
                }
            }
            // Example: source tag P, a time preset with tag T and a custom size of 10 to 50 give
            // P-0-T-10-50. A part never set stays empty, which leaves two dashes side by side.
            strfilter = strPicture + "-" + strTimeOne + "-" + strTimeTwo + "-" + strSizeOne + "-" + strSizeTwo;
            // Besides reporting, this stores the labels LoadButton compares on the next open, so
            // it must run on every confirm and before Close.
            FilterGASend();
            FilterCommand.Execute(strfilter);
            this.Close();
        }

        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            if (sender is System.Windows.Controls.RadioButton picture)
            {
                // The checked source button's Tag becomes the first part of the filter string.
                strPicture = picture.Tag.ToString();
            }
        }

        private void RadioButtonTime_Checked(object sender, RoutedEventArgs e)
        {
            // Every time button, including the custom one, sets the range 0 to its Tag. For the
            // custom button, confirm later replaces these values when both boxes are filled.
            if (sender is System.Windows.Controls.RadioButton radioButton)
            {
                strTimeOne = "0";
                strTimeTwo = radioButton.Tag.ToString();
            }
            // Guards against calls made before rb_TimeCustom is assigned. Showing the custom panel
            // empties both boxes, so reselecting custom never keeps stale text.
            if (rb_TimeCustom != null)
            {
                if ((bool)rb_TimeCustom.IsChecked)
                {
                    gd_Time.Visibility = Visibility.Visible;
                    tb_TimeOne.Text = "";
                    tb_TimeTwo.Text = "";
                }
                else
                {
                    gd_Time.Visibility = Visibility.Collapsed;
                }
            }
        }

        private void RadioButtonSize_Checked(object sender, RoutedEventArgs e)
        {
            // Mirrors the time handler: a preset sets the size range 0 to its Tag, and selecting
            // custom shows an emptied size panel.
            if (sender is System.Windows.Controls.RadioButton radioButton)
            {
                strSizeOne = "0";
                strSizeTwo = radioButton.Tag.ToString();
            }
            if (rb_SizeCustom != null)
            {
                if ((bool)rb_SizeCustom.IsChecked)
                {
                    gd_Size.Visibility = Visibility.Visible;
                    tb_SizeOne.Text = "";
                    tb_SizeTwo.Text = "";
                }
                else
                {
                    gd_Size.Visibility = Visibility.Collapsed;
                }
            }

        }

        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Allows only digits while the box holds fewer than 10 characters. A box holding
            // exactly 0 refuses all further input, so a lone 0 cannot be extended. For example,
            // after 123 the key 4 is accepted and a is rejected; after ten digits nothing more is
            // accepted.
            if (sender is System.Windows.Controls.TextBox tb)
            {
                if (tb.Text != "0")
                {
                    if (tb.Text.Length < 10)
                    {
                        Regex re = new Regex("[^0-9]");
                        e.Handled = re.IsMatch(e.Text);//这里不允许输入“字母”
                    }
                    else
                    {
                        e.Handled = true;
                    }
                }
                else
                {
                    e.Handled = true;
                }
            }
        }

        /// <summary>
        /// Maps the checked button in each group to a label, joins the labels as source/time/size
        /// and sends them as an analytics event. The labels stay in the static fields, so each text
        /// here must match a comparison in LoadButton.
        /// </summary>
        private void FilterGASend()
        {
            if ((bool)rb_All.IsChecked)
            {
                photoStr = "Source_All";
            }
            else if ((bool)rb_Album.IsChecked)
            {
                photoStr = "Source_Album";
            }
            else if ((bool)rb_Viber.IsChecked)
            {
                photoStr = "Source_Viber";
            }
            else if ((bool)rb_Line.IsChecked)
            {
                photoStr = "Source_LINE";
            }
            else if ((bool)rb_Messenger.IsChecked)
            {
                photoStr = "Source_Messenger";
            }
            else if ((bool)rb_WeChat.IsChecked)
            {
                photoStr = "Source_WeChat";
            }
            else if ((bool)rb_Facebook.IsChecked)
            {
                photoStr = "Source_Facebook";
            }
            else if ((bool)rb_Twitter.IsChecked)
            {
                photoStr = "Source_Twitter";
            }
            else
            {
                // Any source button not tested above, such as rb_Other, lands here.
                photoStr = "Source_Other";
            }

            if ((bool)rb_TimeAll.IsChecked)
            {
                timeStr = "Time_All";
            }
            else if ((bool)rb_Time7.IsChecked)
            {
                timeStr = "Time_≤ Week";
            }
            else if ((bool)rb_Time30.IsChecked)
            {
                timeStr = "Time_≤ Month";
            }
            else if ((bool)rb_Time90.IsChecked)
            {
                timeStr = "Time_≤ 3 months";
            }
            else if ((bool)rb_TimeOther.IsChecked)
            {
                timeStr = "Time_Other";
            }
            else if ((bool)rb_TimeNo.IsChecked)
            {
                timeStr = "Time_No Date";
            }
            else
            {
                // Custom time records the raw box text, e.g. Time_Custom_3_to_9. LoadButton
                // matches no label of this form and uses TimeOne and TimeTwo instead.
                timeStr = "Time_Custom_" + tb_TimeOne.Text + "_to_" + tb_TimeTwo.Text;
            }
            if ((bool)rb_SizeAll.IsChecked)
            {
                sizeStr = "Size_All";
            }
            else if ((bool)rb_Size10.IsChecked)
            {
                sizeStr = "Size_≤ 10KB";
            }
            else if ((bool)rb_Size1024.IsChecked)
            {
                sizeStr = "Size_≤ 1MB";
            }
            else if ((bool)rb_Size10240.IsChecked)
            {
                sizeStr = "Size_≤ 10MB";
            }
            else if ((bool)rb_SizeOther.IsChecked)
            {
                sizeStr = "Size_Other";
            }
            else
            {
                sizeStr = "Size_Custom_" + tb_SizeOne.Text + "_to_" + tb_SizeTwo.Text;
            }
            // Example: all defaults give Source_All/Time_All/Size_All.
            string gaString = photoStr + "/" + timeStr + "/" + sizeStr;

            _gAManager.AsynSendGAReport("FunctionUseDR", "PhotoFilter", gaString);
        }

        /// <summary>
        /// Reverses FilterGASend by checking the button whose label was stored. A label that
        /// matches no source button selects rb_Other.
        /// </summary>
        private void LoadButton()
        {
            if (photoStr == "Source_All")
            {
                rb_All.IsChecked = true;
            }
            else if (photoStr == "Source_Album")
            {
                rb_Album.IsChecked = true;
            }
            else if (photoStr == "Source_Viber")
            {
                rb_Viber.IsChecked = true;
            }
            else if (photoStr == "Source_LINE")
            {
                rb_Line.IsChecked = true;
            }
            else if (photoStr == "Source_Messenger")
            {
                rb_Messenger.IsChecked = true;
            }
            else if (photoStr == "Source_WeChat")
            {
                rb_WeChat.IsChecked = true;
            }
            else if (photoStr == "Source_Facebook")
            {
                rb_Facebook.IsChecked = true;
            }
            else if (photoStr == "Source_Twitter")
            {
                rb_Twitter.IsChecked = true;
            }
            else
            {
                rb_Other.IsChecked = true;
            }
            if (timeStr == "Time_All")
            {
                rb_TimeAll.IsChecked = true;
            }
            else if (timeStr == "Time_≤ Week")
            {
                rb_Time7.IsChecked = true;
            }
            else if (timeStr == "Time_≤ Month")
            {
                rb_Time30.IsChecked = true;
            }
            else if (timeStr == "Time_≤ 3 months")
            {
                rb_Time90.IsChecked = true;
            }
            else if (timeStr == "Time_Other")
            {
                rb_TimeOther.IsChecked = true;
            }
            else if (timeStr == "Time_No Date")
            {
                rb_TimeNo.IsChecked = true;
            }
            else if (string.IsNullOrEmpty(TimeOne) && string.IsNullOrEmpty(TimeTwo))
            {
                rb_TimeAll.IsChecked = true;
            }
            else
            {
                // The button is checked before the boxes are filled because
                // RadioButtonTime_Checked empties them when custom is selected. Setting the text
                // first would lose the restored values.
                rb_TimeCustom.IsChecked = true;
                tb_TimeOne.Text = TimeOne;
                tb_TimeTwo.Text = TimeTwo;
            }
            if (sizeStr == "Size_All")
            {
                rb_SizeAll.IsChecked = true;
            }
            else if (sizeStr == "Size_≤ 10KB")
            {
                rb_Size10.IsChecked = true;
            }
            else if (sizeStr == "Size_≤ 1MB")
            {
                rb_Size1024.IsChecked = true;
            }
            else if (sizeStr == "Size_≤ 10MB")
            {
                rb_Size10240.IsChecked = true;
            }
            else if (sizeStr == "Size_Other")
            {
                rb_SizeOther.IsChecked = true;
            }
            else if (string.IsNullOrEmpty(SizeOne) && string.IsNullOrEmpty(SizeTwo))
            {
                rb_SizeAll.IsChecked = true;
            }
            else
            {
                rb_SizeCustom.IsChecked = true;
                tb_SizeOne.Text = SizeOne;
                tb_SizeTwo.Text = SizeTwo;
            }
        }

        /// <summary>
        /// A space does not reach PreviewTextInput in a WPF TextBox, so the digit filter there
        /// cannot stop it; it is blocked here on key down.
        /// </summary>
        private void Tb_TimeOne_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }
    }
}
