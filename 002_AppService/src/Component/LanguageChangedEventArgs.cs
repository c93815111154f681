using System;

namespace AppService.Component
{
    /// <summary>
    /// Carries the language now in force, raised after every pack has reloaded.
    /// </summary>
    public class LanguageChangedEventArgs : EventArgs
    {
        public LanguageChangedEventArgs(LanguageItemInfo newValue)
        {
            NewValue = newValue;
        }

        public LanguageItemInfo NewValue { get; private set; }
    }
}
