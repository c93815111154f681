/*
 * Declares the handler signature for clear-searched-data events, taking a sender and
 * ClearUpSearchedDataEventArgs.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using WhatsApp.Models;
using WhatsApp.ViewModels;

namespace WhatsApp.Views.Content
{
    public delegate void ClearUpSearchedDataEvent(object sender, ClearUpSearchedDataEventArgs args);
}
