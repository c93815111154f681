/*
 * Holds one call-log entry for display: name, number, two integer type codes, a numeric timestamp
 * next to a preformatted date string, duration and device name. IsChecked raises PropertyChanged
 * on every set.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;

namespace GoogleDataRecovery.Models
{
    public class CallsInfo : INotifyPropertyChanged
    {
        private Nullable<bool> isChecked = false;
        public Nullable<bool> IsChecked { get { return isChecked; }
            set { isChecked = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("IsChecked"));
            }
        }

        public string HeadImg { get; set; }

        public string Name { get; set; }

        public string Number { get; set; }

        public int Type { get; set; }

        /// <summary>
        /// Timestamp and Date are independent properties, and nothing here keeps them in step.
        /// </summary>
        public long Timestamp { get; set; }

        public string Date { get; set; }

        public int CallsType { get; set; }

        public string Duration { get; set; }

        public string DeviceName { get; set; }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
