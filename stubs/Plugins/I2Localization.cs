// Stand-in for the I2 Localization plug-in: LocalizationManager reads the project's term table
// (src/Resources/Localization.csv, copied beside the build output) and gives each term's text in
// the current language, a blank cell falling back to the first language.
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace I2.Loc {
	public static class LocalizationManager {
		static List<string> languages;
		static Dictionary<string, string[]> terms;
		static string current;

		public static string CurrentLanguage {
			get { Load(); return current; }
			set { Load(); current = value; }
		}

		// The term's text in the current language; null for a term the table lacks.
		public static string GetTermTranslation (string term) {
			Load();
			string[] row;
			if (term == null || !terms.TryGetValue(term, out row)) return null;
			int i = languages.IndexOf(current) + 1;
			string text = i > 0 && i < row.Length ? row[i] : "";
			return text != "" ? text : (row.Length > 1 ? row[1] : "");
		}

		static void Load () {
			if (terms != null) return;
			languages = new List<string>();
			terms = new Dictionary<string, string[]>();
			current = "";
			string path = System.AppContext.BaseDirectory + "Resources/Localization.csv";
			if (!File.Exists(path)) {
				UnityEngine.Debug.LogError("I2 Localization: no term table at " + path);
				return;
			}
			List<string[]> rows = ParseCsv(File.ReadAllText(path));
			if (rows.Count == 0) return;
			for (int i = 1; i < rows[0].Length; i++) languages.Add(rows[0][i]);
			if (languages.Count > 0) current = languages[0];
			for (int r = 1; r < rows.Count; r++)
				if (rows[r][0] != "") terms[rows[r][0]] = rows[r];
		}

		// RFC 4180: fields with commas, quotes or line breaks are quoted; "" inside quotes is a quote.
		static List<string[]> ParseCsv (string s) {
			var rows = new List<string[]>();
			var row = new List<string>();
			var field = new StringBuilder();
			bool quoted = false, any = false;
			for (int i = 0; i < s.Length; i++) {
				char c = s[i];
				if (quoted) {
					if (c != '"') field.Append(c);
					else if (i + 1 < s.Length && s[i + 1] == '"') { field.Append('"'); i++; }
					else quoted = false;
				} else if (c == '"') { quoted = true; any = true; }
				else if (c == ',') { row.Add(field.ToString()); field.Clear(); any = true; }
				else if (c == '\r' || c == '\n') {
					if (c == '\r' && i + 1 < s.Length && s[i + 1] == '\n') i++;
					if (any || field.Length > 0) { row.Add(field.ToString()); rows.Add(row.ToArray()); }
					row.Clear(); field.Clear(); any = false;
				} else field.Append(c);
			}
			if (any || field.Length > 0) { row.Add(field.ToString()); rows.Add(row.ToArray()); }
			return rows;
		}
	}
}
