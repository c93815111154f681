/*
 * Hook that receives the new language name when the language changes.
 */
namespace WhatsApp
{
    public interface ILocalization
    {
        //多语言切换
        void OnLanguageChanged(string languageName);
    }
}
