/*
 * Looks up display text by id from a per-language table in Resources/Localization. The table is
 * parsed lazily on the first lookup and parsed again whenever LanguageType differs from the
 * language it was built for.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZendaRa
{
    /// <summary>
    /// 本地化：中文系统显示中文，其它显示英文；文本表每行为 id=文本
    /// </summary>
    public static class LTLocalization
    {
        /// <summary>
        /// Chinese and Simplified Chinese systems use the Chinese table, and every other system
        /// language uses English; it can be changed at run time.
        /// </summary>
        public static SystemLanguage LanguageType =
            Application.systemLanguage == SystemLanguage.Chinese || Application.systemLanguage == SystemLanguage.ChineseSimplified
                ? SystemLanguage.Chinese
                : SystemLanguage.English;

        private static Dictionary<string, string> texts;
        private static SystemLanguage textsLanguage;

        public static string GetText(string id)
        {
            if (texts == null || textsLanguage != LanguageType)
            {
                textsLanguage = LanguageType;
                texts = new Dictionary<string, string>();
                // Lines are split on '\n', and a trailing '\r' is trimmed from each value below,
                // so both line endings work.
                foreach (string line in Resources.Load<TextAsset>("Localization/" + LanguageType).text.Split('\n'))
                {
                    int index = line.IndexOf('=');
                    // Splits at the first '=', so "13=a=b" maps "13" to "a=b"; lines without '='
                    // or starting with it are skipped, and a repeated id keeps its last value.
                    if (index > 0)
                    {
                        texts[line.Substring(0, index)] = line.Substring(index + 1).TrimEnd('\r');
                    }
                }
            }
            string text;
            // An unknown id is returned unchanged, so missing text shows its id.
            return texts.TryGetValue(id, out text) ? text : id;
        }
    }
}
