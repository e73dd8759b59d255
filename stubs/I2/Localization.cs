// Stand-in for I2 Localization (I2.Loc): LocalizationManager and LocalizedString over one terms file,
// src/Resources/Localization/Terms.csv (first column the term, then a column per language, the header
// naming the languages). A term that is missing translates to the empty string, which the game checks for.
// The game's own I2.Loc declarations (I2_Fake/AudioSource.cs) are not declared here.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
    public static class LocalizationManager
    {
        private const string TermsPath = "Localization/Terms";
        private const string LanguagePrefKey = "I2 Language"; // where I2 keeps the chosen language

        private static List<string> m_languages;
        private static Dictionary<string, List<string>> m_terms;
        private static string m_currentLanguage;

        public static string CurrentLanguage
        {
            get
            {
                Initialize();
                return m_currentLanguage;
            }
            set
            {
                // As in I2, a language the terms do not have is ignored.
                if (HasLanguage(value))
                {
                    m_currentLanguage = value;
                    PlayerPrefs.SetString(LanguagePrefKey, value);
                }
            }
        }

        public static bool HasLanguage(string language, bool allowDiscardingRegion = true, bool initialize = true, bool skipDisabled = true)
        {
            Initialize();
            return m_languages.Contains(language);
        }

        public static string GetTranslation(string term)
        {
            Initialize();
            List<string> row;
            if (term == null || !m_terms.TryGetValue(term, out row))
            {
                return string.Empty;
            }
            string text = row[m_languages.IndexOf(m_currentLanguage)];
            // I2's default for an empty translation: fall back to the first language's.
            return text != string.Empty ? text : row[0];
        }

        private static void Initialize()
        {
            if (m_terms != null)
            {
                return;
            }
            List<List<string>> rows = ReadCsv(Resources.Load<TextAsset>(TermsPath).text);
            m_languages = rows[0].GetRange(1, rows[0].Count - 1);
            m_terms = new Dictionary<string, List<string>>();
            for (int i = 1; i < rows.Count; ++i)
            {
                List<string> row = rows[i].GetRange(1, rows[i].Count - 1);
                while (row.Count < m_languages.Count)
                {
                    row.Add(string.Empty);
                }
                m_terms[rows[i][0]] = row;
            }
            string saved = PlayerPrefs.GetString(LanguagePrefKey, string.Empty);
            m_currentLanguage = m_languages.Contains(saved) ? saved : m_languages[0];
        }

        // RFC 4180 CSV: fields may be quoted (holding commas, line breaks and "" for a quote); blank lines are skipped.
        private static List<List<string>> ReadCsv(string text)
        {
            List<List<string>> rows = new List<List<string>>();
            List<string> row = new List<string>();
            StringBuilder field = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < text.Length; ++i)
            {
                char c = text[i];
                if (quoted)
                {
                    if (c != '"')
                    {
                        field.Append(c);
                    }
                    else if (i + 1 < text.Length && text[i + 1] == '"')
                    {
                        field.Append('"');
                        ++i;
                    }
                    else
                    {
                        quoted = false;
                    }
                }
                else if (c == '"')
                {
                    quoted = true;
                }
                else if (c == ',')
                {
                    row.Add(field.ToString());
                    field.Clear();
                }
                else if (c == '\n')
                {
                    EndRow(rows, row, field);
                    row = new List<string>();
                }
                else if (c != '\r')
                {
                    field.Append(c);
                }
            }
            EndRow(rows, row, field);
            return rows;
        }

        private static void EndRow(List<List<string>> rows, List<string> row, StringBuilder field)
        {
            row.Add(field.ToString());
            field.Clear();
            if (row.Count > 1 || row[0] != string.Empty)
            {
                rows.Add(row);
            }
        }
    }

    public struct LocalizedString
    {
        public string mTerm;

        public static implicit operator string(LocalizedString s)
        {
            return s.ToString();
        }

        public static implicit operator LocalizedString(string term)
        {
            return new LocalizedString { mTerm = term };
        }

        public override string ToString()
        {
            return LocalizationManager.GetTranslation(mTerm);
        }
    }
}
