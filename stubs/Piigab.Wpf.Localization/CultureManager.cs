/*
 * Stand-in for the maker's localization library, which is not to be had. Setting the current
 * language name makes that language current; a name that is not available leaves the current one.
 */
namespace Piigab.Wpf.Localization
{
    public static class CultureManager
    {
        public static string CurrentLanguageName
        {
            get { return ResourceLanguageHandler.getCurrentLanguage(); }
            set { ResourceLanguageHandler.SetCurrentLanguage(value); }
        }
    }
}
