/*
 * Looks up display text by id from a tab-separated resource, loading it on the first Get. The
 * header row names languages, and the column matching AppLanguage.Language is read. The first
 * column is the id, and backslash-n sequences become line breaks; an unknown id comes back
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityGame.App
{
	/// <summary>
	/// テキスト表(TextData.tsv)
	/// </summary>
	public static class TextData
	{
		private static Dictionary<string, string> _Table;

		/// <summary>AppLanguage の言語のテキスト、ないIDはそのまま</summary>
		public static string Get(string id)
		{
			if (_Table == null)
			{
				Load();
			}
			return _Table.TryGetValue(id, out var text) ? text : id;
		}

		private static void Load()
		{
			using var reader = new StreamReader(typeof(TextData).Assembly.GetManifestResourceStream("TextData.tsv"));
			var rows = reader.ReadToEnd().Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(x => x.TrimEnd('\r').Split('\t')).ToList();
			var column = Array.IndexOf(rows[0], AppLanguage.Language.ToString());
			_Table = rows.Skip(1).ToDictionary(x => x[0], x => x[column].Replace("\\n", "\n"));
		}
	}
}
