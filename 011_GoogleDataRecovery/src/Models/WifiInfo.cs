/*
 * Holds one saved Wi-Fi network entry for display, with all its fields as strings, plus a
 * checkable IsChecked that raises PropertyChanged on every set.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;

namespace GoogleDataRecovery.Models
{
    public class WifiInfo : INotifyPropertyChanged
    {
        private Nullable<bool> isChecked = false;
        public Nullable<bool> IsChecked { get { return isChecked; }
            set { isChecked = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsChecked"));
            }
        }

        public string SSID { get; set; }

        public string Key { get; set; }

        public string Encryption { get; set; }

        public string Account { get; set; }

        public string AccountPassword { get; set; }

        /// <summary>
        /// Priority is a string, so ordinal sorting compares text: "10" comes before "9".
        /// </summary>
        public string Priority { get; set; }

        public string DeviceName { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
