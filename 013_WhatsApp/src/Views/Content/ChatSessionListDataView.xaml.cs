/*
 * Declares the handler signature for clearing searched data: a sender plus
 * ClearUpSearchedDataEventArgs, in the usual .NET event shape.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using System.Windows.Controls.Primitives;
using WhatsApp.Helper;
using WhatsApp.Models;
using Microsoft.Win32;
using System.Windows.Threading;
using AppLanguage = FastToolsWin.AppLanguage;
using System.Windows.Interop;
using FastToolsWin;
using System.Windows.Controls.Ribbon;
using System.Windows.Resources;
using System.Windows.Baml2006;
using IWshRuntimeLibrary;
using DataAnalyzer;


namespace WhatsApp.Views.Content
{
	public delegate void ClearUpSearchedDataEvent(object sender, ClearUpSearchedDataEventArgs args);
}
