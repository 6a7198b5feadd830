/*
 * Parses CSV text into a string grid indexed by column and then row, splitting rows on line feeds
 * and fields with a regular expression that accepts quoted fields.
 */
using System.Text.RegularExpressions;
using System.Linq;

struct CSVReader
{
	
		/// <summary>
		/// サイズが不定の2次元配列としてCSV全体を返す。ダブルクォーテーションで囲まれた改行等を保持できる
		/// </summary>
		/// <param name='csvText'>
		/// CSVファイルのテキスト情報
		/// </param>
		public static string[,] SplitCsvGrid(string csvText)
		{
				// Only '\n' separates rows; unquoted field matches leave out a trailing '\r'.
				string[] lines = csvText.Split("\n"[0]);
			
				// 横のサイズが最大の配列要素数になるはずなので探す
				int cols = 0;
				for (int i = 0; i < lines.Length; i++) {
						// A first pass over every row finds the widest one so the grid can be
						// sized before any cell is filled.
						string[] row = SplitCsvLine(lines [i]);
						cols = UnityEngine.Mathf.Max (cols, row.Length);
				}
			
				// There is one spare slot in each dimension, and cells past a row's field count
				// stay null; for example, a 3-field row in a 5-column file leaves x = 3 and 4
				// null.
				string[,] outputGrid = new string[cols + 1, lines.Length + 1];
				for (int y = 0; y < lines.Length; y++) {
					string[] row = SplitCsvLine (lines[y]);
					for (int x = 0; x < row.Length; x++) {
						outputGrid [x, y] = row [x];
						// Turns doubled quotes inside a field back into single quotes.
						outputGrid [x, y] = outputGrid [x, y].Replace ("\"\"", "\"");
				}
			}
			
				return outputGrid;
		}
	
		/// <summary>
		/// SplitCsvGridから呼ばれる。カンマ区切りの一行を配列として返す。
		/// </summary>
		/// <returns>
		/// The csv line.
		/// </returns>
		/// <param name='line'>
		/// Line.
		/// </param>
    public static string[] SplitCsvLine(string line)
    {
        //この正規表現だと、空のすべてのフィールドでマッチしてしまう
        return (from Match m in Regex.Matches( line, @"(((?<x>(?=[,\r\n]+))|""(?<x>([^""]|"""")+)""|(?<x>[^,\r\n]+)),?)",
                                              RegexOptions.ExplicitCapture)
                                              select m.Groups[ 1 ].Value).ToArray();
	}
}
