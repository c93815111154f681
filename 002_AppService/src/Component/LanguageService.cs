using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;

namespace AppService.Component
{
    /// <summary>
    /// Loads the language dictionaries (Languages/&lt;name&gt;.xaml) of each registered root, or
    /// of the application when the root is null, and swaps them all when the language changes.
    /// </summary>
    [Export(typeof(ILanguageService))]
    public class LanguageService : ILanguageService
    {
        private class Pack
        {
            public FrameworkElement Root;
            public IList<Uri> Uris;
            public ResourceDictionary Current;
        }

        private readonly List<Pack> _packs = new List<Pack>();
        private string _registerKey;

        public event EventHandler<LanguageChangedEventArgs> LanguageChangedEvent;

        public LanguageItemInfo CurrentInfo { get; private set; }

        public void SetLanguageRegisterKey(string registerKey)
        {
            _registerKey = registerKey;
        }

        public string GetRegisterLanguageName()
        {
            if (_registerKey == null)
                return null;
            using (var key = Registry.CurrentUser.OpenSubKey(_registerKey))
                return key?.GetValue("Language") as string;
        }

        /// <summary>
        /// The first call picks the language (the registered one, else English).
        /// </summary>
        public void Init(FrameworkElement root, IList<Uri> uris)
        {
            if (_packs.Any(p => p.Root == root))
                return;
            if (CurrentInfo == null)
                CurrentInfo = new LanguageItemInfo(GetRegisterLanguageName() ?? "en");
            var pack = new Pack { Root = root, Uris = uris };
            _packs.Add(pack);
            Load(pack);
        }

        public void ChangeLanguage(string name)
        {
            CurrentInfo = new LanguageItemInfo(name);
            foreach (var pack in _packs)
                Load(pack);
            if (_registerKey != null)
                using (var key = Registry.CurrentUser.CreateSubKey(_registerKey))
                    key.SetValue("Language", name);
            LanguageChangedEvent?.Invoke(this, new LanguageChangedEventArgs(CurrentInfo));
        }

        /// <summary>
        /// A pack without a file for the current language keeps the one it has.
        /// </summary>
        private void Load(Pack pack)
        {
            var uri = pack.Uris.FirstOrDefault(u => Path.GetFileNameWithoutExtension(u.OriginalString) == CurrentInfo.Name);
            if (uri == null)
                return;
            var dictionaries = (pack.Root?.Resources ?? Application.Current.Resources).MergedDictionaries;
            if (pack.Current != null)
                dictionaries.Remove(pack.Current);
            pack.Current = new ResourceDictionary { Source = uri };
            dictionaries.Add(pack.Current);
        }

        public string GetString(string key, FrameworkElement root)
        {
            return root?.TryFindResource(key) as string ?? GetString(key);
        }

        /// <summary>
        /// The key itself when no dictionary has it.
        /// </summary>
        public string GetString(string key)
        {
            foreach (var pack in _packs)
                if (pack.Current != null && pack.Current.Contains(key))
                    return pack.Current[key] as string;
            return Application.Current?.TryFindResource(key) as string ?? key;
        }

        public ResourceDictionary GetDefaultResourceDictionary(FrameworkElement root)
        {
            return _packs.FirstOrDefault(p => p.Root == root)?.Current;
        }

        /// <summary>
        /// Fresh copies of the current dictionaries that the assembly's own packs load.
        /// </summary>
        public ResourceDictionary[] GetDefaultResourceDictionarys(Assembly assembly)
        {
            var prefix = "/" + assembly.GetName().Name + ";component/";
            return _packs.Where(p => p.Current != null && p.Current.Source.OriginalString.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))
                .Select(p => p.Current.Source).Distinct()
                .Select(u => new ResourceDictionary { Source = u }).ToArray();
        }
    }
}
