/*
 * Phone entry control with a searchable country-code popup. On load it binds the list to every
 * country code and, if IsAutoFill is set, picks the country that matches the current region and
 * splits FullTelphone into code and local number. Picking a country updates Code and re-splits
 * FullTelphone, while typing in the number box keeps PhoneNumber in step with the trimmed text.
 * SelectedCountryModel remembers the choice, so reopening the popup scrolls back to it.
 */
using GoogleDataRecovery.Helper;
using GoogleDataRecovery.Models;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Windows.Controls;
using System.Windows.Input;

namespace UltData_Android.Functions.GoogleDataRecovery.Controls
{
    public partial class CountryTelCtrl : UserControl
    {
        /// <summary>
        /// PhoneNumber holds the number without its country code and defaults to empty.
        /// </summary>
        public static readonly System.Windows.DependencyProperty
            PhoneNumberProperty = System.Windows.DependencyProperty.Register(
                "PhoneNumber",
                typeof(string),
                typeof(CountryTelCtrl),
                new System.Windows.PropertyMetadata(""));

        /// <summary>
        /// FullTelphone is the number with the country-code digits in front; its empty default is
        /// treated as no number entered.
        /// </summary>
        public static readonly System.Windows.DependencyProperty
            FullTelphoneProperty = System.Windows.DependencyProperty.Register(
                "FullTelphone",
                typeof(string),
                typeof(CountryTelCtrl),
                new System.Windows.PropertyMetadata(""));

        /// <summary>
        /// Read only in the Loaded handler, so it must be set before the control loads to have any
        /// effect.
        /// </summary>
        public static readonly System.Windows.DependencyProperty
            IsAutoFillProperty = System.Windows.DependencyProperty.Register(
                "IsAutoFill",
                typeof(bool),
                typeof(CountryTelCtrl),
                new System.Windows.PropertyMetadata(false));
        /// <summary>
        /// Code stores the selected country's dialing code with '+' removed, so "+86" becomes "86".
        /// </summary>
        public static readonly System.Windows.DependencyProperty
            CodeProperty = System.Windows.DependencyProperty.Register(
                "Code",
                typeof(string),
                typeof(CountryTelCtrl),
                new System.Windows.PropertyMetadata(""));

        /// <summary>
        /// Country last chosen by the user or by auto-fill; null when auto-fill found no match or
        /// the full number did not start with the matched code.
        /// </summary>
        CountryCode SelectedCountryModel;
        public CountryTelCtrl()
        {
            InitializeComponent();
            this.Loaded += CountryTelCtrl_Loaded;
        }

        private void CountryTelCtrl_Loaded(object sender,System.Windows.RoutedEventArgs e)
        {
            // Wraps the list in its default collection view; searching later replaces this source
            // with a filtered view.
            lb.ItemsSource = System.Windows.Data.CollectionViewSource.GetDefaultView(CountryCode.AllCountryCodes);
            if (this.IsAutoFill)
            {
                AutoFillTel();
            }
        }

        public String PhoneNumber
        {
            get { return (String)GetValue(PhoneNumberProperty); }
            set { SetValue(PhoneNumberProperty, value); }
        }

        public string FullTelphone
        {
            set
            {
                SetValue(FullTelphoneProperty, value);
            }
            get { return (string)GetValue(FullTelphoneProperty); }
        }
        public bool IsAutoFill
        {
            set
            {
                SetValue(IsAutoFillProperty, value);
            }
            get { return (bool)GetValue(IsAutoFillProperty); }
        }
       

        public string Code
        {
            set
            {
                SetValue(CodeProperty, value);
            }
            get { return (string)GetValue(CodeProperty); }
        }

        

        private void AutoFillTel()
        {
            var regionInfo = System.Globalization.RegionInfo.CurrentRegion;

            if (regionInfo == null)
            {
                return;
            }

            var regionNm = regionInfo.Name;

            var nativename = regionInfo.NativeName; // 国家名（原生语言）
            var englishName = regionInfo.EnglishName; // 国家名（英文）
            var display = regionInfo.DisplayName;

            // The first country wins whose Name equals the upper-cased region name, or whose
            // English or local name equals any of the region's English, native or display names,
            // ignoring case.
            CountryCode model = CountryCode.AllCountryCodes.FirstOrDefault(x => x.Name == regionNm.ToUpper() || x.EnglishName.Equals(englishName,StringComparison.CurrentCultureIgnoreCase) || x.EnglishName.Equals(nativename, StringComparison.CurrentCultureIgnoreCase) || x.EnglishName.Equals(display, StringComparison.CurrentCultureIgnoreCase) || x.LocalName.Equals(display, StringComparison.CurrentCultureIgnoreCase) || x.LocalName.Equals(nativename, StringComparison.CurrentCultureIgnoreCase) || x.LocalName.Equals(englishName, StringComparison.CurrentCultureIgnoreCase));

            if (model != null)
            {
                string phoneCode = model.Code.Replace("+", "");
                // Example: Code "+86" gives phoneCode "86", so FullTelphone "8612345" splits into
                // PhoneNumber "12345", and the country box shows the local name followed by
                // "(+86)".
                if (FullTelphone.StartsWith(phoneCode)) //全号码
                {
                    int codeLength = phoneCode.Length;
                    SelectedCountryModel = model;
                    PhoneNumber = FullTelphone.Substring(codeLength);
                    this.txtPhoneNum.Text =PhoneNumber;
                    txtCountry.Text = model.LocalName + " (" + model.Code + ")";
                    Code =model.Code.Replace("+", "");
                }
                else if (string.IsNullOrEmpty(FullTelphone))
                {
                    SelectedCountryModel = model;
                    txtCountry.Text = model.LocalName + " (" + model.Code + ")";
                    Code = model.Code.Replace("+", "");
                }
                else
                {
                    // A full number that does not begin with the region's code leaves no country
                    // selected and the text boxes untouched.
                    SelectedCountryModel = null;
                }
            }
            else
            {
                SelectedCountryModel = null;
            }
            // The hint shows only while the country box is empty.
            tbTip.Visibility = string.IsNullOrEmpty(txtCountry.Text) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
        }

        private void Lb_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var selectedModel = lb.SelectedItem as CountryCode;

            if (selectedModel != null)
            {
                SelectedCountryModel = selectedModel;
                this.txtCountry.Text =selectedModel.LocalName+" (" +selectedModel.Code+")";
                this.Code = selectedModel.Code.Replace("+","");
                // Re-splitting starts from FullTelphone, not from what was typed: FullTelphone
                // "4412345" with code "44" gives "12345", but with code "86" the number box is
                // cleared.
                if (!string.IsNullOrEmpty(FullTelphone))//若已输入了电话号码 ，则需重新处理
                {
                    if (FullTelphone.StartsWith(this.Code))
                    {
                        int codeLength = this.Code.Length;
                        SelectedCountryModel = selectedModel;
                        PhoneNumber = FullTelphone.Substring(codeLength);
                        this.txtPhoneNum.Text = PhoneNumber;
                    }
                    else
                    {
                        PhoneNumber = "";
                        this.txtPhoneNum.Text = "";
                    }
                }
            }
            tbTip.Visibility = string.IsNullOrEmpty(txtCountry.Text) ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
            // The popup closes on every selection change, even when the new selection is empty.
            popup.IsOpen = false;
        }

        private void TxtSearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            var text = this.txtSearch.Text;
            List<CountryCode> models = null;
            if (!string.IsNullOrEmpty(text))
            {
                // Local names match case-insensitively by substring and codes by plain substring,
                // so typing "86" finds "+86"; empty text restores the full list.
                models = CountryCode.AllCountryCodes.Where(x => x.LocalName.ToLower().Contains(text.ToLower()) || x.Code.Contains(text)).ToList();
            }
            else
            {
                models = CountryCode.AllCountryCodes;
            }
            lb.ItemsSource = System.Windows.Data.CollectionViewSource.GetDefaultView(models);

            // The popup opens on every edit, so the filtered list is always visible while
            // searching.
            popup.IsOpen = true;

        }

        private void Popup_Opened(object sender, EventArgs e)
        {
            // Each time the popup opens, the list scrolls to the current selection if there is
            // one.
            var selecteItem = lb.SelectedValue;
            if (selecteItem != null)
            {
                lb.ScrollIntoView(selecteItem);
            }

        }

        private void BtnSelectContryCode_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            popup.IsOpen = true;
            if(SelectedCountryModel != null)
            {
                lb.ScrollIntoView(SelectedCountryModel);
            }
        }

        private void TxtPhoneNum_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Trimmed text is compared first, so adding only surrounding spaces does not rewrite
            // PhoneNumber.
            if (this.txtPhoneNum.Text.Trim() != PhoneNumber)
            {
                PhoneNumber = this.txtPhoneNum.Text.Trim();
            }
        }

        private void TxtPhoneNum_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Typed text holding any character other than digits, '.' or '-' is rejected, because
            // Handled true stops it from reaching the box.
            e.Handled = System.Text.RegularExpressions.Regex.IsMatch(e.Text, "[^0-9.-]+");
        }
    }
}
