/*
 * Creates and shows modal WPF windows, merging the language service's default resource
 * dictionaries for the window type's assembly into each window before display. GetDialog<T> builds
 * an owned, centred window that is hidden from the taskbar. The token overloads also store the
 * open window in a static dictionary, so GetDialog(string) and CloseDialog can reach it, and its
 * Closed handler removes the entry.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using AppService.VVM.Interface;

namespace AppService.Component
{
    public class WindowManager
    {
        /// <summary>
        /// An entry exists from ShowDialog&lt;T&gt;(token, ...) until that window closes.
        /// </summary>
        protected static Dictionary<string, Window> dialogs = new Dictionary<string, Window>();

        public static void ShowDialog(Window w)
        {
            // Unlike GetDialog<T>, this overload leaves w's owner, startup position and taskbar
            // flag unchanged.
            var dictionarys = Components.LanSer.GetDefaultResourceDictionarys(w.GetType().Assembly);
            if (dictionarys!=null)
            foreach (var dic in dictionarys)
            {
                w.Resources.MergedDictionaries.Add(dic);
            }
            w.ShowDialog();
        }

        public static void ShowDialog<T>() where T : Window
        {
            // A fresh object always becomes the DataContext, since the object overload only skips
            // null.
            ShowDialog<T>(new object());//如不传入，则默认是新建一个对象
        }

        public static void ShowDialog<T>(string token) where T : Window
        {
            // Passing null leaves the DataContext unset.
            ShowDialog<T>(token, null);
        }

        public static void ShowDialog<T>(string token, object dataContext) where T : Window
        {
            // A token belongs to one open window at a time, so reusing it before that window
            // closes throws.
            if (dialogs.ContainsKey(token))
                throw new Exception("Please change another token!");
            var win = GetDialog<T>();
            if (dataContext != null)
                win.DataContext = dataContext;

            // Removing the entry on close frees the token for reuse, whichever way the window
            // closes.
            win.Closed += delegate
            {
                if (dialogs.ContainsKey(token))
                    dialogs.Remove(token);
            };

            dialogs.Add(token, win);
            // ShowDialog blocks until the window closes, and by then the Closed handler has
            // removed the token.
            win.ShowDialog();
        }

        public static void ShowDialog<T>(object dataContext) where T : Window
        {
            var win = GetDialog<T>();
            if (dataContext != null)
                win.DataContext = dataContext;
            win.ShowDialog();
        }

        /// <summary>
        /// 获取自定义消息窗口
        /// </summary>
        public static Window GetDialog<T>() where T : Window
        {
            T win = Activator.CreateInstance<T>();
            win.ShowInTaskbar = false;
            win.Owner = Application.Current.MainWindow;
            win.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            var dictionarys = Components.LanSer.GetDefaultResourceDictionarys(typeof(T).Assembly);
            if (dictionarys != null)
                foreach (var dic in dictionarys)
                {
                    win.Resources.MergedDictionaries.Add(dic);
                }
            return win;
        }

        public static Window GetDialog(string token)
        {
            if (dialogs.ContainsKey(token))
                return dialogs[token];
            // Returns null when no open window holds the token.
            return null;
        }
        public static void CloseDialog(string token)
        {
            // Close fires the Closed handler, which removes the token.
            if (dialogs.ContainsKey(token))
                dialogs[token].Close();
        }
    }
}
