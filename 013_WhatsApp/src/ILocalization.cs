/*
 * Tells implementers the language changed, passing the new language's name.
 */
namespace WhatsApp
{
    public interface ILocalization
    {
        void OnLanguageChanged(string languageName);
    }
}
