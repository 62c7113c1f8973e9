// Stand-in for NGUI's Localization: the CSV table in Resources "Localization" (KEY,English,Japanese, one key a line).
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
    static string[] languages;                          // the header's columns after KEY
    static Dictionary<string, string[]> table;          // key -> one value per language
    static string mLanguage;

    // Defaults to the table's first language.
    public static string language
    {
        get
        {
            if (mLanguage == null)
            {
                Load();
                mLanguage = languages != null && languages.Length > 0 ? languages[0] : "English";
            }
            return mLanguage;
        }
        set
        {
            mLanguage = value;
            foreach (UILocalize loc in Object.FindObjectsOfType<UILocalize>()) loc.OnLocalize();
        }
    }

    // The value in the current language; the key itself where there is none.
    public static string Get(string key)
    {
        Load();
        string[] row;
        if (table == null || key == null || !table.TryGetValue(key, out row)) return key;
        int i = System.Array.IndexOf(languages, language);
        return i >= 0 && i < row.Length && row[i] != "" ? row[i] : key;
    }

    static void Load()
    {
        if (table != null) return;
        TextAsset asset = Resources.Load("Localization") as TextAsset;
        if (asset == null) return;
        List<List<string>> rows = ParseCsv(asset.text);
        if (rows.Count == 0) return;
        languages = rows[0].GetRange(1, rows[0].Count - 1).ToArray();
        table = new Dictionary<string, string[]>();
        for (int r = 1; r < rows.Count; r++)
        {
            List<string> row = rows[r];
            if (row[0] == "") continue;
            string[] values = new string[row.Count - 1];
            for (int i = 1; i < row.Count; i++) values[i - 1] = row[i].Replace("\\n", "\n");
            table[row[0]] = values;
        }
    }

    // Fields are split by commas; a double-quoted field may hold commas, line breaks and "" for a quote.
    static List<List<string>> ParseCsv(string text)
    {
        List<List<string>> rows = new List<List<string>>();
        List<string> row = new List<string>();
        StringBuilder field = new StringBuilder();
        bool quoted = false;
        for (int i = 0; i < text.Length; i++)
        {
            char c = text[i];
            if (quoted)
            {
                if (c != '"') field.Append(c);
                else if (i + 1 < text.Length && text[i + 1] == '"') { field.Append('"'); i++; }
                else quoted = false;
            }
            else if (c == '"') quoted = true;
            else if (c == ',') { row.Add(field.ToString()); field.Length = 0; }
            else if (c == '\n')
            {
                row.Add(field.ToString()); field.Length = 0;
                rows.Add(row); row = new List<string>();
            }
            else if (c != '\r') field.Append(c);
        }
        if (field.Length > 0 || row.Count > 0) { row.Add(field.ToString()); rows.Add(row); }
        return rows;
    }
}
