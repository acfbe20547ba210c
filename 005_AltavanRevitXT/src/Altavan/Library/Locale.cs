using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace Altavan.Library
{
    /// <summary>
    /// Translations from the language file. The file names its languages under
    /// doc/languages[@id="ID_LANGUAGES"], the one in use in the value of doc/languages[@id="DEF_OUT_LANG"],
    /// and holds the texts as doc/strings[@lang=language]/s elements: id is the key, the text the translation.
    /// A key without a translation, or any key before Init, comes back as it is.
    /// </summary>
    public static class Locale
    {
        static Dictionary<string, string> _texts = new Dictionary<string, string>();

        public static void Init(string file)
        {
            var texts = new Dictionary<string, string>();
            try
            {
                var doc = new XmlDocument { XmlResolver = null };
                doc.Load(file);
                var language = (doc.SelectSingleNode("doc/languages[@id=\"DEF_OUT_LANG\"]") as XmlElement)?.GetAttribute("value") ?? "";
                foreach (XmlElement s in doc.SelectNodes("doc/strings[@lang=\"" + language.Replace("\"", "") + "\"]/s"))
                {
                    var key = s.GetAttribute("id");
                    if (key.Length > 0 && !texts.ContainsKey(key))
                        texts.Add(key, s.InnerText);
                }
            }
            catch (Exception ex) when (ex is IOException || ex is XmlException || ex is UnauthorizedAccessException || ex is ArgumentException)
            {
                TalnenixLog.LogWarn("Language file not read: " + ex.Message);
            }
            _texts = texts;
        }

        public static string _T(this string key)
        {
            if (key == null) return null;
            string text;
            return _texts.TryGetValue(key, out text) ? text : key;
        }
    }
}
