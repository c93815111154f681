using System.Globalization;

namespace AppService.Component
{
    /// <summary>
    /// A language pack: Name is its file name (for example "fr" or "zhcn"), Culture the specific
    /// culture it stands for (fr-FR, zh-CN).
    /// </summary>
    public class LanguageItemInfo
    {
        public LanguageItemInfo(string name)
        {
            Name = name;
            Culture = CultureInfo.CreateSpecificCulture(name.StartsWith("zh") ? "zh-" + name.Substring(2).ToUpperInvariant() : name);
        }

        public string Name { get; private set; }

        public CultureInfo Culture { get; private set; }
    }
}
