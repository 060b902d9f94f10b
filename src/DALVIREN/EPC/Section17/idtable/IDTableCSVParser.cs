/*
 * Parses an ID table CSV file line by line. It reads the file keywords up to the first K-TableID
 * line. Then, for each table, it reads that table's K-TableID line, the table keywords up to the
 * first non-keyword line (the column header), and the data rows up to K-TableEnd. LineParser holds
 * the current line, the line number and the error count. Problems are sent to the error receiver
 * with the line number and parsing goes on, and Parse throws IDTableException at the end if any
 * error was counted.
 */
using System;
using System.Linq;
using System.Collections.Generic;

namespace DALVIREN.EPC.Section17.idtable
{
	using BufferedReader = com.dalviren.java.io.BufferedReader;
	using Reader = com.dalviren.java.io.Reader;
	using DelimLineTokenizer = DALVIREN.EPC.Csv.DelimLineTokenizer;
	using Pattern = com.dalviren.java.util.regex.Pattern;
	using Matcher = com.dalviren.java.util.regex.Matcher;

	internal class IDTableCSVParser
	{
		private static string[] FILE_REQUIRED_KEYWORDS = new string[] { "K-Version" };
		private static string[] FILE_OPTIONAL_KEYWORDS = new string[] { "K-Interpretation", "K-ISO15434", "K-AppPunc" };
		private static string COMMENT_KEYWORD = "K-Text";
		private static string TABLE_ID_KEYWORD = "K-TableID";
		private static string[] TABLE_REQUIRED_KEYWORDS = new string[] { "K-IDsize" };
		private static string[] TABLE_OPTIONAL_KEYWORDS = new string[] { "K-RootOID", "K-Interpretation", "K-ISO15434", "K-AppPunc", "K-Text" };
		private static string ID_VALUE_COLUMN_NAME = "IDvalue";
		private static string TABLE_END_KEYWORD = "K-TableEnd";

		/// <summary>
		/// Each step leaves lp.Line on the line the next step reads. Keyword parsing stops on the
		/// K-TableID or header line without consuming it, and NextNonBlank after a table body moves
		/// past K-TableEnd.
		/// </summary>
		public virtual IDTableFile Parse(Reader reader, ParserErrorReceiver errorReceiver)
		{
			LineParser lp = new LineParser(reader, errorReceiver);
			IDTableFile file = new IDTableFile();
			file.FileKeywords = lp.ParseKeywordsUntilKeyword(FILE_REQUIRED_KEYWORDS, FILE_OPTIONAL_KEYWORDS, TABLE_ID_KEYWORD);
			while (!lp.AtEOF())
			{
				Keyword tableID = lp.ParseKeyword();
				if (tableID == null)
				{
					lp.Error("Expected " + TABLE_ID_KEYWORD);
					break;
				}
				IDTableFile.Table table = new IDTableFile.Table(tableID.Value);
				table.TableKeywords = lp.ParseKeywordsUntilKeyword(TABLE_REQUIRED_KEYWORDS, TABLE_OPTIONAL_KEYWORDS, null);
				if (lp.AtEOF())
				{
					lp.Error("Missing ID Table body");
				}
				else
				{
					ParseTableBody(lp, table);
					file.AddTable(table);
					lp.NextNonBlank();
				}
			}
			if (lp.ErrorCount > 0)
			{
				throw new IDTableException("Errors parsing ID Table file");
			}
			return file;
		}
		/// <summary>
		/// Columns are matched to cells by position, and every row is added even when it had
		/// errors. If the file ends before K-TableEnd, ParseKeyword throws because the parser is at
		/// end of file.
		/// </summary>
		private void ParseTableBody(LineParser lp, IDTableFile.Table table)
		{
			IList<string> names = new List<string>();
			DelimLineTokenizer st = new DelimLineTokenizer(lp.Line, ',', '"');
			while (st.HasMoreTokens())
			{
				names.Add(st.NextToken());
			}
			if (!names.Contains(ID_VALUE_COLUMN_NAME))
			{
				lp.Error("ID Table lacks a " + ID_VALUE_COLUMN_NAME + " column");
				return;
			}
			if (ListHasDuplicates(names))
			{
				lp.Error("ID Table contains duplicate columns");
				return;
			}
			int lastID = -1;
			while (true)
			{
				lp.NextNonBlank();
				Keyword keyword = lp.ParseKeyword();
				if (keyword != null && keyword.Key.Equals(TABLE_END_KEYWORD))
				{
					if (!keyword.Value.Equals(table.TableID))
					{
						lp.Error("ID Table ends with incorrect table ID");
					}
					return;
				}
				IDTableFile.Entry entry = new IDTableFile.Entry();
				DelimLineTokenizer st2 = new DelimLineTokenizer(lp.Line, ',', '"');
				int i = 0;
				while (st2.HasMoreTokens())
				{
					if (i >= names.Count)
					{
						lp.Error("ID Table row has too many columns");
						break;
					}
					string column = names[i];
					string value = st2.NextToken();
					entry.AddColumnValue(column, value);
					if (column.Equals(ID_VALUE_COLUMN_NAME))
					{
						try
						{
							int id = System.Convert.ToInt32(value);
							entry.IDValue = id;
							// IDvalue must strictly increase: rows 3 and then 3 report an error,
							// and lastID still moves to the new value.
							if (id <= lastID)
							{
								lp.Error("ID Table row out of sequence: expected " + ID_VALUE_COLUMN_NAME + " " + id + " follows " + lastID);
							}
							lastID = id;
						}
						catch (Exception)
						{
							lp.Error("The value of the " + ID_VALUE_COLUMN_NAME + " is not a number");
						}
					}
					i++;
				}
				// A row whose IDValue is still negative after its cells are read is reported as
				// missing its ID.
				if (entry.IDValue < 0)
				{
					lp.Error("Missing ID value");
				}
				table.AddEntry(entry);
			}
		}
		/// <summary>
		/// True when a set built from the list is smaller than the list.
		/// </summary>
		private bool ListHasDuplicates<T>(IList<T> l)
		{
			return !(new com.dalviren.java.util.HashSet<T>(l).size() == l.Count);
		}

		private class LineParser
		{
			internal BufferedReader M_reader;
			internal ParserErrorReceiver M_errorReceiver;
			internal int M_lineno;
			internal bool M_eof;
			internal int M_errorCount;
			internal string M_line;
			/// <summary>
			/// Matches a whole cell of the form K-name = value, with optional spaces around the
			/// name and the '='; "K-IDsize = 90" gives key K-IDsize and value 90.
			/// </summary>
			internal static Pattern KEYWORD_REGEX = Pattern.compile("\\s*(K-[^= \t\n\u000C\r]+)\\s*=\\s*(.+)");
			public LineParser(Reader reader, ParserErrorReceiver errorReceiver)
			{
				M_reader = new BufferedReader(reader);
				M_errorReceiver = errorReceiver;
			}
			public virtual string Line
			{
				get
				{
					return M_line;
				}
			}
			public virtual int ErrorCount
			{
				get
				{
					return M_errorCount;
				}
			}
			public virtual bool AtEOF()
			{
				return M_eof;
			}
			/// <summary>
			/// Advances one line, counting it in M_lineno even when the read reaches end of file.
			/// </summary>
			public virtual bool Next()
			{
				if (M_eof)
				{
					return false;
				}
				M_line = TrimTrailingCommas(M_reader.readLine());
				M_lineno++;
				if (M_line == null)
				{
					M_eof = true;
					return false;
				}
				return true;
			}
			/// <summary>
			/// Removes trailing commas, so "a,b,,," becomes "a,b" and a line of only commas becomes
			/// empty, which counts as blank.
			/// </summary>
			internal virtual string TrimTrailingCommas(string s)
			{
				if (s == null)
				{
					return null;
				}
				int end = s.Length;
				for (; end > 0; end--)
				{
					if (s[end - 1] != ',')
					{
						break;
					}
				}
				return s.Substring(0, end);
			}
			public virtual bool NextNonBlank()
			{
				do
				{
					Next();
				} while (!M_eof && Blank);
				return !M_eof;
			}
			/// <summary>
			/// A line counts as blank at end of file, when it holds only whitespace, or when it is
			/// a K-Text comment line; NextNonBlank skips all three.
			/// </summary>
			internal virtual bool Blank
			{
				get
				{
					if (M_eof)
					{
						return true;
					}
					if (M_line.Trim().Length == 0)
					{
						return true;
					}
					Keyword keyword = ParseKeyword();
					if (keyword == null)
					{
						return false;
					}
					if (keyword.Key.Equals(COMMENT_KEYWORD))
					{
						return true;
					}
					return false;
				}
			}
			/// <summary>
			/// Looks only at the first comma-separated cell and returns null when that cell is not
			/// a keyword.
			/// </summary>
			public virtual Keyword ParseKeyword()
			{
				if (M_eof)
				{
					throw new Exception();
				}
				DelimLineTokenizer st = new DelimLineTokenizer(M_line, ',', '"');
				if (st.HasMoreTokens())
				{
					string token = st.NextToken();
					Matcher matcher = KEYWORD_REGEX.matcher(token);
					if (matcher.matches())
					{
						string key = matcher.group(1);
						string value = matcher.group(2);
						return new Keyword(key, value);
					}
					return null;
				}
				return null;
			}
			/// <summary>
			/// Reads keyword lines until a non-keyword line, stopKeyword or end of file, and leaves
			/// that line current. K-Text lines are skipped, and a repeated keyword keeps its first
			/// value. An unlisted keyword is reported and dropped, and each required keyword not
			/// seen is reported once at the end.
			/// </summary>
			public virtual IDictionary<string, string> ParseKeywordsUntilKeyword(string[] requiredKeywords, string[] optionalKeywords, string stopKeyword)
			{
				IDictionary<string, string> keywords = new Dictionary<string, string>();
				while (NextNonBlank())
				{
					Keyword keyword = ParseKeyword();
					if (keyword == null)
					{
						break;
					}
					if (stopKeyword != null && stopKeyword.Equals(keyword.Key))
					{
						break;
					}
					if (keyword.Key.Equals(COMMENT_KEYWORD))
					{
						continue;
					}
					if (keywords.ContainsKey(keyword.Key))
					{
						Error("Duplicate defintion for keyword " + keyword.Key);
						continue;
					}
					if (!ArrayContains(requiredKeywords, keyword.Key) && !ArrayContains(optionalKeywords, keyword.Key))
					{
						Error("Invalid keyword " + keyword.Key);
						continue;
					}
					keywords[keyword.Key] = keyword.Value;
				}
				foreach (string reqKeyword in requiredKeywords)
				{
					if (!keywords.ContainsKey(reqKeyword))
					{
						Error("Missing definition for keyword " + reqKeyword);
					}
				}
				return keywords;
			}
			internal virtual bool ArrayContains<T>(T[] array, T value)
			{
				foreach (T elem in array)
				{
					if (elem.Equals(value))
					{
						return true;
					}
				}
				return false;
			}
			/// <summary>
			/// Counts the error even when there is no receiver, so Parse still throws.
			/// </summary>
			internal virtual void Error(string message)
			{
				M_errorCount++;
				if (M_errorReceiver != null)
				{
					M_errorReceiver.Error(M_lineno, message);
				}
			}
		}

		private class Keyword
		{
			internal string M_key;
			internal string M_value;
			public Keyword(string key, string value)
			{
				M_key = key;
				M_value = value;
			}
			public virtual string Key
			{
				get
				{
					return M_key;
				}
			}
			public virtual string Value
			{
				get
				{
					return M_value;
				}
			}
		}

		internal interface ParserErrorReceiver
		{
			void Error(int lineno, string message);
		}
	}
}
