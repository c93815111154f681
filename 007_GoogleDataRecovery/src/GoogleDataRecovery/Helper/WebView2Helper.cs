/*
 * Detects whether the WebView2 runtime is usable and offers two ways to get it. One runs an
 * installer shipped beside the executable; the other starts a download address chosen by the OS
 * bitness. CheckWebView2 asks the WebView2 API for an available version and reads EdgeUpdate
 * registry entries only when that call throws. A separate check compares the OS version with 6.3.
 * Most methods reassign the static logger first, so logging works without creating an instance.
 */
using System;
using System.Diagnostics;
using System.IO;
using log4net;
using Microsoft.Win32;

namespace GoogleDataRecovery.Helper
{
	public class WebView2Helper
	{
		public WebView2Helper()
		{
			WebView2Helper.logger = LogManager.GetLogger("");
		}

		/// <summary>
		/// Returns true only for a non-blank version string. A blank result is logged and returns
		/// false without trying the registry.
		/// </summary>
		public static bool CheckWebView2()
		{
			try
			{
				WebView2Helper.logger = LogManager.GetLogger("");
				string availableBrowserVersionString = Microsoft.Web.WebView2.Core.CoreWebView2Environment.GetAvailableBrowserVersionString();
				WebView2Helper.logger.Info("GetAvailableBrowserVersionString WebView2 Version : " + availableBrowserVersionString);
				bool flag = !string.IsNullOrWhiteSpace(availableBrowserVersionString);
				if (flag)
				{
					return true;
				}
				WebView2Helper.logger.Info("Local PC installation WebView2 Version : " + availableBrowserVersionString);
			}
			catch (Exception ex)
			{
				WebView2Helper.logger.Error("CheckWebView2 Exception", ex);
				// Any exception from the version query falls back to the registry probe, whatever
				// its type.
				bool flag2 = WebView2Helper.CheckWebView2RegistryKey();
				return flag2;
			}
			return false;
		}

		private static bool CheckWebView2RegistryKey()
		{
			WebView2Helper.logger = LogManager.GetLogger("");
			int num = 0;
			bool is64BitOperatingSystem = Environment.Is64BitOperatingSystem;
			RegistryKey localMachine;
			RegistryKey registryKey;
			if (is64BitOperatingSystem)
			{
				localMachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
				// On a 64-bit OS the 64-bit registry view is opened and the WOW6432Node path is
				// read explicitly. On a 32-bit OS the plain path is read.
				registryKey = localMachine.OpenSubKey("SOFTWARE\\WOW6432Node\\Microsoft\\EdgeUpdate\\Clients\\{F3017226-FE2A-4295-8BDF-00C3A9A7E4C5}");
			}
			else
			{
				localMachine = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Default);
				registryKey = localMachine.OpenSubKey("SOFTWARE\\Microsoft\\EdgeUpdate\\Clients\\{F3017226-FE2A-4295-8BDF-00C3A9A7E4C5}");
			}
			bool flag = registryKey != null;
			if (flag)
			{
				object value = registryKey.GetValue("pv");
				num = value.ToString().Length;
			}
			// The per-user key is read second. When both keys exist, its pv length replaces the
			// machine value.
			RegistryKey currentUser = RegistryKey.OpenBaseKey(RegistryHive.CurrentUser, RegistryView.Default);
			RegistryKey registryKey2 = currentUser.OpenSubKey("Software\\Microsoft\\EdgeUpdate\\Clients\\{F3017226-FE2A-4295-8BDF-00C3A9A7E4C5}");
			bool flag2 = registryKey2 != null;
			if (flag2)
			{
				object value2 = registryKey2.GetValue("pv");
				num = value2.ToString().Length;
			}
			// Presence is judged by the length of the pv text: five characters or fewer gives
			// false, six or more gives true. With neither key present, num stays 0 and the result
			// is false.
			bool flag3 = num > 5;
			return flag3;
		}

		public static void InstallWebView2()
		{
			WebView2Helper.logger = LogManager.GetLogger("");
			// Expects the installer in the application base directory. Process.Start throws if the
			// file is not there.
			string path = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MicrosoftEdgeWebview2Setup.exe");
			Process process = new Process();
			process.StartInfo.FileName = path;
			process.StartInfo.Arguments = "/silent /install";
			WebView2Helper.logger.Info("InstallWebView2Path:" + process.StartInfo.Arguments.ToString());
			process.StartInfo.UseShellExecute = false;
			process.Start();
			// The calling thread blocks until the installer process exits.
			process.WaitForInputIdle();
			process.WaitForExit();
		}

		public static void WebInstallWebView2()
		{
			WebView2Helper.logger = LogManager.GetLogger("");
			string text = "https://msedge.sf.dl.delivery.mp.microsoft.com/filestreamingservice/files/b207780f-6a62-4f44-9b34-6d09e8376785/MicrosoftEdgeWebView2RuntimeInstallerX86.exe";
			// The x86 address is the default and is replaced by the x64 one on a 64-bit OS,
			// whether or not this process itself runs as 64-bit.
			bool is64BitOperatingSystem = Environment.Is64BitOperatingSystem;
			if (is64BitOperatingSystem)
			{
				text = "https://msedge.sf.dl.delivery.mp.microsoft.com/filestreamingservice/files/fc8c0a89-dfd1-44ec-b779-5ad1e0a91d7a/MicrosoftEdgeWebView2RuntimeInstallerX64.exe";
			}
			try
			{
				// Any failure to start is logged and swallowed. The caller gets no signal of
				// whether the start succeeded.
				Process.Start(text);
			}
			catch (Exception ex)
			{
				WebView2Helper.logger.Error("WebInstallWebView2 Exception", ex);
			}
		}

		public static bool GreaterThanWin8()
		{
			// Version compares major, then minor. For example, 6.2 returns false, while 6.3 or
			// 10.0 returns true.
			bool result = false;
			Version d = new Version(6, 3);
			Version version = Environment.OSVersion.Version;
			bool flag = version >= d;
			if (flag)
			{
				result = true;
			}
			return result;
		}

		private static log4net.ILog logger;
	}
}
