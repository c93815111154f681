/*
 * Lets the user pick a photo source, a time range and a size range, then on confirm joins the
 * choices with dashes and passes the result to FilterCommand. Radio Checked handlers keep the
 * instance fields in step with the selection, and custom ranges come from two digit-only text
 * boxes per group. Before the command runs, FilterGASend turns the checked radios into fixed
 * labels, sends them as a report and keeps them in static fields. LoadButton reads those static
 * fields to restore the last confirmed choice when the dialog is opened again with a non-empty
 * search key.
 */
using AppService.Component;
using AppService.Core;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using TS.UI.Controls;

namespace DeleteDataRecover.Dialogs
{
    /// <summary>
    /// Interaction logic for FilterDialog.xaml
    /// </summary>
    public partial class FilterDialog : ModernWindow
    {
        /// <summary>
        /// Bound by the owner and executed by Btn_Confirm_Click with the joined filter string; it
        /// must be set before the user confirms, since Execute is called on it directly.
        /// </summary>
        public static readonly DependencyProperty FilterCommandProperty = DependencyProperty.Register
            (
                "FilterCommand",
                typeof(ICommand),
                typeof(FilterDialog)
            );

        public ICommand FilterCommand
        {
            get { return (ICommand)GetValue(FilterCommandProperty); }
            set { SetValue(FilterCommandProperty, value); }
        }


        /// <summary>
        /// Instance fields holding the Tag of the checked source radio and the lower and upper
        /// bound strings of the time and size groups; the Checked handlers reset them and
        /// Btn_Confirm_Click joins them.
        /// </summary>
        private string strPicture = string.Empty;
        private static string photoStr = string.Empty;
        private string strTimeOne = string.Empty;
        private string strTimeTwo = string.Empty;
        private string strSizeOne = string.Empty;
        private string strSizeTwo = string.Empty;

        /// <summary>
        /// Static, so these labels outlive the dialog: FilterGASend writes them on confirm and
        /// LoadButton in a later instance reads them back to check the same radios.
        /// </summary>
        private static string timeStr = string.Empty;
        private static string sizeStr = string.Empty;

        /// <summary>
        /// Last confirmed custom bounds, also static; Btn_Confirm_Click clears them when either box
        /// was left empty, so LoadButton then falls back to the All option.
        /// </summary>
        private static string TimeOne = string.Empty;
        private static string TimeTwo = string.Empty;

        private static string SizeOne = string.Empty;
        private static string SizeTwo = string.Empty;


        /// <summary>
        /// Only tested for emptiness: empty shows the defaults, anything else restores the previous
        /// filter from the static fields.
        /// </summary>
        private string searchStr = string.Empty;
        public FilterDialog(string searchKey)
        {
            searchStr = searchKey;
            _gAManager = IoC.Get<IGAManager>();

            InitializeComponent();

          

        }

        private IGAManager _gAManager;
        /// <summary>
        /// Runs after InitializeComponent, so every named radio and text box exists when it is
        /// checked or filled here.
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

        /// <summary>
        /// Resets all three groups to All; the Checked handlers then set the matching fields back
        /// to the All tags.
        /// </summary>
        private void Btn_Normal_Click(object sender, RoutedEventArgs e)
        {
            rb_All.IsChecked = true;
            rb_TimeAll.IsChecked = true;
            rb_SizeAll.IsChecked = true;

        }
        private void Btn_Confirm_Click(object sender, RoutedEventArgs e)
        {

            // Custom bounds are read only when a custom radio is checked; otherwise the fields
            // keep the "0" and Tag values set by the Checked handlers.
            if (rb_TimeCustom.IsChecked == true)
            {
                if (!string.IsNullOrEmpty(tb_TimeOne.Text))
                {
                    strTimeOne = tb_TimeOne.Text;
                }

                if (!string.IsNullOrEmpty(tb_TimeTwo.Text))
                {
                    strTimeTwo = tb_TimeTwo.Text;
                }
                // If either box is empty the range is dropped: the upper bound becomes "All" and
                // the static bounds are cleared, while strTimeOne may still hold the one filled
                // box or "0". Example: boxes "3" and "" give strTimeOne "3" and strTimeTwo "All".
                if (string.IsNullOrEmpty(tb_TimeTwo.Text) || string.IsNullOrEmpty(tb_TimeOne.Text))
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

            if (rb_SizeCustom.IsChecked == true)
            {
                if (!string.IsNullOrEmpty(tb_SizeOne.Text))
                {
                    strSizeOne = tb_SizeOne.Text;
                }

                if (!string.IsNullOrEmpty(tb_SizeTwo.Text))
                {
                    strSizeTwo = tb_SizeTwo.Text;
                }

                // Same rule as the time range: one empty box turns the upper bound into "All" and
                // clears the static size bounds.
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

            // Five parts in a fixed order. Example: source tag P, custom time boxes "3" and "7",
            // and a size preset tagged S give "P-3-7-0-S".
            string filterstr = strPicture + "-" + strTimeOne + "-" + strTimeTwo + "-" + strSizeOne + "-" + strSizeTwo;

            // Runs before the command and Close, so the report and the static labels reflect the
            // controls as they stand at confirm time.
            FilterGASend();

            FilterCommand.Execute(filterstr);

            Close();
        }



        private void RadioButton_Checked(object sender, RoutedEventArgs e)
        {
            var rb = sender as RadioButton;
            if (rb != null)
            {
                // Stores the Tag of the source radio just checked; it becomes the first
                // dash-separated part of the filter string.
                strPicture = rb.Tag.ToString();



            }
        }

        private void RadioButtonTime_Checked(object sender, RoutedEventArgs e)
        {
            var rb = sender as RadioButton;
            if (rb != null)
            {
                // Presets set the lower bound to "0" and take the upper bound from the radio's
                // Tag.
                strTimeOne = "0";
                strTimeTwo = rb.Tag.ToString();

            }

            // The named field is null if this handler runs while InitializeComponent is still
            // applying checked states from XAML, so it is tested before use.
            if (rb_TimeCustom != null)
            {
                if (rb_TimeCustom.IsChecked == true)
                {
                    // Showing the custom panel starts it with empty boxes, which is why LoadButton
                    // must assign the texts only after checking rb_TimeCustom.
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
            var rb = sender as RadioButton;
            if (rb != null)
            {
                // Same scheme as the time group: presets give "0" and the Tag as bounds, and
                // checking the custom option empties both size boxes.
                strSizeOne = "0";
                strSizeTwo = rb.Tag.ToString();

            }

            if (rb_SizeCustom != null)
            {
                if (rb_SizeCustom.IsChecked == true)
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

        /// <summary>
        /// Rejects input when the box already holds exactly "0", when it already has 10 or more
        /// characters, or when the typed text contains any non-digit. Example: "0" then "5" is
        /// blocked, "12" then "a" is blocked, "12" then "3" passes.
        /// </summary>
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var tb = sender as TextBox;
            if (tb != null)
            {
                if (tb.Text != "0")
                {
                    if (tb.Text.Length < 10)
                    {
                        Regex re = new Regex("[^0-9]");//如果非 0-9 之间的数字则为true
                        e.Handled = re.IsMatch(e.Text);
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
        /// Each group falls through to its last else for the custom option. Example: all defaults
        /// give "Source_All/Time_All/Size_All", sent as action PhotoFilter under the FunctionUseDR
        /// category.
        /// </summary>
        private void FilterGASend()
        {
            if (rb_All.IsChecked == true)
            {
                photoStr = "Source_All";
            }
            else if (rb_Album.IsChecked == true)
            {
                photoStr = "Source_Album";
            }
            else if (rb_Viber.IsChecked == true)
            {
                photoStr = "Source_Viber";
            }
            else if (rb_Line.IsChecked == true)
            {
                photoStr = "Source_LINE";
            }
            else if (rb_Messenger.IsChecked == true)
            {
                photoStr = "Source_Messenger";
            }
            else if (rb_WeChat.IsChecked == true)
            {
                photoStr = "Source_WeChat";
            }
            else if (rb_Facebook.IsChecked == true)
            {
                photoStr = "Source_Facebook";
            }
            else if (rb_Twitter.IsChecked == true)
            {
                photoStr = "Source_Twitter";
            }
            else
            {
                photoStr = "Source_Other";
            }

            if (rb_TimeAll.IsChecked == true)
            {
                timeStr = "Time_All";
            }
            else if (rb_Time7.IsChecked == true)
            {
                timeStr = "Time_≤ Week";
            }
            else if (rb_Time30.IsChecked == true)
            {
                timeStr = "Time_≤ Month";
            }
            else if (rb_Time90.IsChecked == true)
            {
                timeStr = "Time_≤ 3 months";
            }
            else if (rb_TimeOther.IsChecked == true)
            {
                timeStr = "Time_Other";
            }
            else if (rb_TimeNo.IsChecked == true)
            {
                timeStr = "Time_No Date";
            }
            else
            {
                // The label holds the raw box texts even when one is empty, e.g.
                // "Time_Custom__to_7"; LoadButton copes by checking TimeOne and TimeTwo, which
                // Btn_Confirm_Click cleared in that case.
                timeStr = "Time_Custom_" + tb_TimeOne.Text + "_to_" + tb_TimeTwo.Text;
            }

            if (rb_SizeAll.IsChecked == true)
            {
                sizeStr = "Size_All";
            }
            else if (rb_Size10.IsChecked == true)
            {
                sizeStr = "Size_≤ 10KB";
            }
            else if (rb_Size1024.IsChecked == true)
            {
                sizeStr = "Size_≤ 1MB";
            }
            else if (rb_Size10240.IsChecked == true)
            {
                sizeStr = "Size_≤ 10MB";
            }
            else if (rb_SizeOther.IsChecked == true)
            {
                sizeStr = "Size_Other";
            }
            else
            {
                sizeStr = "Size_Custom_" + tb_SizeOne.Text + "_to_" + tb_SizeTwo.Text;
            }

            string filterstr = photoStr + "/" + timeStr + "/" + sizeStr;

            _gAManager.AsynSendGAReport("FunctionUseDR", "PhotoFilter", filterstr);
        }


        /// <summary>
        /// Inverse of FilterGASend, driven by the static labels; any unmatched source label,
        /// including the empty string before any confirm, checks rb_Other.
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
            else
            {
                /// Time_Custom_
                if (string.IsNullOrEmpty(TimeOne) && string.IsNullOrEmpty(TimeTwo))
                {
                    // Any time label not matched above lands here, including an empty one before
                    // any confirm; with both stored bounds empty the group goes back to All.
                    rb_TimeAll.IsChecked = true;
                }
                else
                {
                    // Checking first and assigning the texts second matters, because
                    // RadioButtonTime_Checked clears both boxes when the custom option becomes
                    // checked.
                    rb_TimeCustom.IsChecked = true;
                    tb_TimeOne.Text = TimeOne;
                    tb_TimeTwo.Text = TimeTwo;
                }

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
            else
            {
                if (string.IsNullOrEmpty(SizeOne) && string.IsNullOrEmpty(SizeTwo))
                {
                    rb_SizeAll.IsChecked = true;
                }
                else
                {
                    // Same order as the time group: check the custom option, then fill the boxes
                    // so the Checked handler does not wipe them.
                    rb_SizeCustom.IsChecked = true;
                    tb_SizeOne.Text = SizeOne;
                    tb_SizeTwo.Text = SizeTwo;
                }

            }

        }

        /// <summary>
        /// Space is stopped at key-down, in addition to the digit filter applied on text input.
        /// </summary>
        private void Tb_TimeOne_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
                e.Handled = true;
        }
    }
}
