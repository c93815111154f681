/*
 * Static helper for WPF dialogs. It creates each dialog owned by and centred on the main window
 * and merges a shared set of resource dictionaries into it. Dialogs opened with a token are kept
 * in a static dictionary so they can be found or closed by that token while they are open.
 * SetResourceDictionary has to be called before any dialog is built or shown, because the merge
 * loop reads an array that starts out null.
 */
using System;
using System.Collections.Generic;
using System.Windows;

namespace AppService.Component
{
    /// <summary>
    /// Dialog Windows 管理器
    /// 一般用于对标题类转递和处理，
    /// </summary>
    public class WindowManager
    {
        /// <summary>
        /// Token-keyed registry of open dialogs; entries are added only by
        /// ShowDialog&lt;T&gt;(token, dataContext) and removed by that dialog's Closed handler.
        /// </summary>
        protected static Dictionary<string, Window> dialogs = new Dictionary<string, Window>();

        public static void SetResourceDictionary(ResourceDictionary[] resourceDictionary)
        {
            ResourceDictionary = resourceDictionary;
        }

        public static void SetWindow(Window win)
        {
            MergedDictionaries(win);
        }

        public static void ShowDialog(Window w)
        {
            MergedDictionaries(w);
            w.ShowDialog();
        }

        /// <summary>
        /// The same dictionary instances are merged into every window, so changes to one of them
        /// show up in every dialog that uses it.
        /// </summary>
        private static void MergedDictionaries(Window w)
        {
            foreach (var u in ResourceDictionary)
            {
                w.Resources.MergedDictionaries.Add(u);
            }
        }

        public static void ShowDialog<T>() where T : Window
        {
            // Passes a new empty object, so the dialog's DataContext is set to it rather than left
            // unset.
            ShowDialog<T>(new object());
        }

        public static void ShowDialog<T>(string token) where T : Window
        {
            // A null data context leaves the dialog's DataContext unchanged.
            ShowDialog<T>(token, null);
        }



        public static void ShowDialog<T>(string token, object dataContext) where T : Window
        {
            // A token still in use throws before any window is created, so two open dialogs can
            // never share a token.
            if (dialogs.ContainsKey(token))
            {
                throw new Exception("Please change another token!");
            }
            //
            var win = GetDialog<T>();

            if (dataContext != null)
            {
                win.DataContext = dataContext;
            }

            // Registered before the blocking ShowDialog, so the token is freed on close and can be
            // used again.
            win.Closed += (p, q) =>
            {
                if (dialogs.ContainsKey(token))
                    dialogs.Remove(token);
            };

            // Added before ShowDialog, which blocks until the window closes, so GetDialog and
            // CloseDialog can reach the dialog while it is open.
            dialogs.Add(token, win);

            win.ShowDialog();

        }


        public static void ShowDialog<T>(object dataContext) where T : Window
        {

            Window win = GetDialog<T>();

            if (dataContext != null)
            {
                win.DataContext = dataContext;
            }

            win.ShowDialog();

        }

        public static Window GetDialog<T>() where T : Window
        {
            // Activator.CreateInstance<T> needs a public parameterless constructor on T.
            T win = Activator.CreateInstance<T>();

            win.ShowInTaskbar = false;
            win.Owner = Application.Current.MainWindow;
            win.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            MergedDictionaries(win);
            return win;
        }

        /// <summary>
        /// Returns null for a token that was never registered or whose dialog has already closed.
        /// </summary>
        public static Window GetDialog(string token)
        {
            if (dialogs.ContainsKey(token))
            {
                return dialogs[token];
            }

            return null;
        }

        public static void CloseDialog(string token)
        {
            if (dialogs.ContainsKey(token))
            {
                // Closing raises Closed, which removes the entry; an unknown token is ignored.
                dialogs[token].Close();
            }
        }
        /// <summary>
        /// Null until SetResourceDictionary is called.
        /// </summary>
        private static ResourceDictionary[] ResourceDictionary = null;
    }
};
