// Stands in for NGUI's Localization: the strings of each language, read from the CSV it is given.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	static Dictionary<string, string[]> mDictionary = new Dictionary<string, string[]>();
	static string[] mLanguages = new string[0];
	static int mIndex = -1;
	static string mLanguage;

	/// <summary>The languages of the CSV header, in column order.</summary>
	public static string[] knownLanguages { get { return mLanguages; } }

	/// <summary>Choosing a language tells every UI root OnLocalize.</summary>
	public static string language
	{
		get { return mLanguage; }
		set
		{
			mLanguage = value;
			mIndex = System.Array.IndexOf(mLanguages, value);
			foreach (UIRoot root in UIRoot.list)
				root.gameObject.BroadcastMessage("OnLocalize");
		}
	}

	public static bool LoadCSV(TextAsset asset, bool merge = false) { return LoadCSV(asset.bytes, merge); }

	/// <summary>
	/// Reads UTF-8 CSV whose header row is "KEY,lang1,lang2,..." and whose other rows are a key and its text in each
	/// language. Cells may be quoted ("" is a quote inside one) and then hold commas and line breaks. Without merge the
	/// strings loaded before are dropped. The chosen language stays; with none chosen yet, the first is.
	/// </summary>
	public static bool LoadCSV(byte[] bytes, bool merge = false)
	{
		if (bytes == null) return false;
		List<List<string>> rows = ParseCSV(Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF'));
		if (rows.Count == 0 || rows[0].Count < 2) return false;
		if (!merge) mDictionary.Clear();
		mLanguages = rows[0].GetRange(1, rows[0].Count - 1).ToArray();
		for (int i = 1; i < rows.Count; ++i)
		{
			if (rows[i][0].Length > 0) mDictionary[rows[i][0]] = rows[i].GetRange(1, rows[i].Count - 1).ToArray();
		}
		if (mLanguage == null) mLanguage = mLanguages[0];
		mIndex = System.Array.IndexOf(mLanguages, mLanguage);
		return true;
	}

	static List<List<string>> ParseCSV(string text)
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder cell = new StringBuilder();
		bool quoted = false;
		for (int i = 0; i < text.Length; ++i)
		{
			char c = text[i];
			if (quoted)
			{
				if (c != '"') cell.Append(c);
				else if (i + 1 < text.Length && text[i + 1] == '"') cell.Append(text[++i]);
				else quoted = false;
			}
			else if (c == '"') quoted = true;
			else if (c == ',')
			{
				row.Add(cell.ToString());
				cell.Length = 0;
			}
			else if (c == '\n' || c == '\r')
			{
				if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') ++i;
				row.Add(cell.ToString());
				cell.Length = 0;
				rows.Add(row);
				row = new List<string>();
			}
			else cell.Append(c);
		}
		if (cell.Length > 0 || row.Count > 0)
		{
			row.Add(cell.ToString());
			rows.Add(row);
		}
		return rows;
	}

	/// <summary>The key's text in the chosen language; the key itself when there is none.</summary>
	public static string Get(string key)
	{
		string[] vals;
		if (key != null && mIndex >= 0 && mDictionary.TryGetValue(key, out vals) && mIndex < vals.Length) return vals[mIndex];
		return key;
	}

	public static string Format(string key, params object[] parameters) { return string.Format(Get(key), parameters); }

	public static bool Exists(string key) { return key != null && mDictionary.ContainsKey(key); }
}
