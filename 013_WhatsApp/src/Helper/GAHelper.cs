/*
 * Declares a public class that has no members.
 */
using AppService.Command;
using AppService.Component;
using AppService.GoogleAnalytics;
using System.Timers;
using System.Windows;
namespace WhatsApp.Helper
{
    public class GAHelper
    {
    }
}
