// Stand-in for I2 Localization (I2.Loc): language sources read from I2's CSV layout
// (Key,Type,Desc,<language>...), the LocalizationManager with its closest-language choice and
// first-language fallback, and LocalizationReader. The default source is loaded lazily from the
// TextAsset at Resources path "I2Languages" (src/Resources/I2Languages.csv).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;

namespace I2.Loc
{
    public enum eSpreadsheetUpdateMode { None, Replace, Merge, AddNewTerms }

    public class LanguageData { public string Name, Code; }
    public class TermData { public string Term, Type, Description; public string[] Languages = new string[0]; }

    public class LanguageSource
    {
        public List<LanguageData> mLanguages = new List<LanguageData>();
        public List<TermData> mTerms = new List<TermData>();

        public List<string> GetLanguages() { return mLanguages.Select(l => l.Name).ToList(); }
        public int GetLanguageIndex(string name) { return mLanguages.FindIndex(l => l.Name == name); }
        public TermData GetTermData(string term) { return mTerms.FirstOrDefault(t => t.Term == term); }

        // Returns "" when the import worked, else the error.
        public string Import_CSV(string Category, string CSVstring, eSpreadsheetUpdateMode UpdateMode = eSpreadsheetUpdateMode.Replace)
        {
            if (UpdateMode == eSpreadsheetUpdateMode.None) return "";
            var rows = LocalizationReader.ReadCSV(CSVstring ?? "");
            if (rows.Count == 0 || rows[0].Length == 0 || !rows[0][0].Trim().Equals("Key", StringComparison.OrdinalIgnoreCase))
                return "Bad Spreadsheet Format.\nFirst columns should be 'Key', 'Type' and 'Desc'";
            var header = rows[0];
            int first = 1;
            while (first < header.Length && first < 3 && (header[first].Trim() == "Type" || header[first].Trim() == "Desc")) first++;
            if (UpdateMode == eSpreadsheetUpdateMode.Replace) { mLanguages.Clear(); mTerms.Clear(); }
            var columns = new int[header.Length];
            for (int c = first; c < header.Length; c++)
            {
                string name = header[c].Trim(), code = "";
                int b = name.IndexOf(" [", StringComparison.Ordinal);
                if (b > 0 && name.EndsWith("]")) { code = name.Substring(b + 2, name.Length - b - 3); name = name.Substring(0, b); }
                int index = GetLanguageIndex(name);
                if (index < 0)
                {
                    mLanguages.Add(new LanguageData { Name = name, Code = code });
                    index = mLanguages.Count - 1;
                    foreach (var t in mTerms) Array.Resize(ref t.Languages, mLanguages.Count);
                }
                columns[c] = index;
            }
            foreach (var row in rows.Skip(1))
            {
                if (row.Length == 0 || string.IsNullOrEmpty(row[0])) continue;
                string key = string.IsNullOrEmpty(Category) ? row[0] : Category + "/" + row[0];
                var term = GetTermData(key);
                if (term != null && UpdateMode == eSpreadsheetUpdateMode.AddNewTerms) continue;
                if (term == null) { term = new TermData { Term = key, Type = "Text", Languages = new string[mLanguages.Count] }; mTerms.Add(term); }
                if (first > 1 && row.Length > 1) term.Type = row[1];
                if (first > 2 && row.Length > 2) term.Description = row[2];
                for (int c = first; c < header.Length && c < row.Length; c++) term.Languages[columns[c]] = row[c];
            }
            return "";
        }
    }

    public static class LocalizationReader
    {
        public static string ReadCSVfile(string Path, Encoding encoding) { return File.ReadAllText(Path, encoding); }

        // Splits CSV text into rows of fields: quoted fields may hold commas, doubled quotes and newlines.
        public static List<string[]> ReadCSV(string Text, char Separator = ',')
        {
            var rows = new List<string[]>();
            var row = new List<string>();
            var field = new StringBuilder();
            bool quoted = false, any = false;
            int i = Text.Length > 0 && Text[0] == '\uFEFF' ? 1 : 0;
            for (; i < Text.Length; i++)
            {
                char ch = Text[i];
                if (quoted)
                {
                    if (ch != '"') field.Append(ch);
                    else if (i + 1 < Text.Length && Text[i + 1] == '"') { field.Append('"'); i++; }
                    else quoted = false;
                }
                else if (ch == '"') { quoted = true; any = true; }
                else if (ch == Separator) { row.Add(field.ToString()); field.Clear(); any = true; }
                else if (ch == '\r' || ch == '\n')
                {
                    if (ch == '\r' && i + 1 < Text.Length && Text[i + 1] == '\n') i++;
                    if (any || field.Length > 0) { row.Add(field.ToString()); rows.Add(row.ToArray()); }
                    row.Clear(); field.Clear(); any = false;
                }
                else field.Append(ch);
            }
            if (any || field.Length > 0) { row.Add(field.ToString()); rows.Add(row.ToArray()); }
            return rows;
        }
    }

    public static class LocalizationManager
    {
        public static string ResourcePath = "I2Languages";
        static readonly List<LanguageSource> sources = new List<LanguageSource>();
        static bool initialized;
        static string current = "";
        static readonly HashSet<string> missing = new HashSet<string>();


        static void Init()
        {
            if (initialized) return;
            initialized = true;
            var source = new LanguageSource();
            // This stub reads a CSV TextAsset, whereas I2 loads its I2Languages source from
            // Resources as a language source asset.
            var csv = Resources.Load(ResourcePath) as TextAsset;
            if (csv != null) source.Import_CSV(string.Empty, csv.text, eSpreadsheetUpdateMode.Replace);
            else Debug.LogWarning("I2 Localization: no language source at Resources/" + ResourcePath);
            sources.Add(source);
            current = Closest(Application.systemLanguage.ToString()) ?? GetAllLanguages().FirstOrDefault() ?? "";
        }

        public static List<LanguageSource> Sources { get { Init(); return sources; } }

        public static List<string> GetAllLanguages() { Init(); return sources.SelectMany(s => s.GetLanguages()).Distinct().ToList(); }

        // Setting a language the sources lack picks the closest one ("German" finds
        // "German (Standard)"), else keeps the current language.
        public static string CurrentLanguage
        {
            get { Init(); return current; }
            set
            {
                Init();
                var found = Closest(value);
                if (found == null || found == current) return;
                current = found;
                LocalizeAll();
            }
        }

        static string BaseName(string name)
        {
            int p = name.IndexOf('(');
            return (p >= 0 ? name.Substring(0, p) : name).Trim();
        }
        static string Closest(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            var all = sources.SelectMany(s => s.mLanguages).ToList();
            var hit = all.FirstOrDefault(l => l.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
                ?? all.FirstOrDefault(l => BaseName(l.Name).Equals(BaseName(name), StringComparison.OrdinalIgnoreCase))
                ?? all.FirstOrDefault(l => !string.IsNullOrEmpty(l.Code) && l.Code.Equals(name, StringComparison.OrdinalIgnoreCase));
            return hit == null ? null : hit.Name;
        }

        // The term's text in the current language, else in the source's first language; "" for an unknown term.
        public static string GetTranslation(string Term)
        {
            Init();
            foreach (var s in sources)
            {
                var t = s.GetTermData(Term);
                if (t == null) continue;
                int i = s.GetLanguageIndex(current);
                var text = i >= 0 && i < t.Languages.Length ? t.Languages[i] : null;
                if (string.IsNullOrEmpty(text) && t.Languages.Length > 0) text = t.Languages[0];
                return text ?? "";
            }
            if (!string.IsNullOrEmpty(Term) && missing.Add(Term)) Debug.LogWarning("I2 Localization: term '" + Term + "' not found");
            return "";
        }
        public static string GetTermTranslation(string Term) { return GetTranslation(Term); }

        /// <summary>
        /// This stub has an empty body, so setting CurrentLanguage refreshes no on-screen text by
        /// itself. In I2 this call re-localizes every Localize component and raises
        /// OnLocalizeEvent.
        /// </summary>
        public static void LocalizeAll() { }
    }
}
