/*
 * Stand-in for the maker's localization library, which is not to be had. It reads every language
 * file in the Languages folder beside the program: a Language element whose Name attribute names
 * the language and whose Text children map an Id attribute to a text. A text missing in the current
 * language is taken from the default language.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;

namespace Piigab.Wpf.Localization
{
    public static class ResourceLanguageHandler
    {
        private static Dictionary<string, Dictionary<int, string>> languages = new Dictionary<string, Dictionary<int, string>>();
        private static string defaultLanguage;
        private static string currentLanguage;

        public static List<string> AvailableLanguages { get; } = new List<string>();

        public static void InitLanguageHandler(string defaultLanguage)
        {
            languages.Clear();
            AvailableLanguages.Clear();
            string folder = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Languages");
            if (Directory.Exists(folder))
            {
                foreach (string file in Directory.GetFiles(folder, "*.xml"))
                {
                    XElement language = XDocument.Load(file).Root;
                    Dictionary<int, string> texts = new Dictionary<int, string>();
                    foreach (XElement text in language.Elements("Text"))
                        texts[(int)text.Attribute("Id")] = text.Value;
                    string name = (string)language.Attribute("Name");
                    languages[name] = texts;
                    AvailableLanguages.Add(name);
                }
            }
            ResourceLanguageHandler.defaultLanguage = defaultLanguage;
            currentLanguage = defaultLanguage;
        }

        public static string getValue(int id)
        {
            string text;
            if (TryGetText(currentLanguage, id, out text) || TryGetText(defaultLanguage, id, out text))
                return text;
            return string.Empty;
        }

        public static string getCurrentLanguage()
        {
            return currentLanguage;
        }

        internal static void SetCurrentLanguage(string name)
        {
            if (name != null && languages.ContainsKey(name))
                currentLanguage = name;
        }

        private static bool TryGetText(string language, int id, out string text)
        {
            Dictionary<int, string> texts;
            text = null;
            return language != null && languages.TryGetValue(language, out texts) && texts.TryGetValue(id, out text);
        }
    }
}
