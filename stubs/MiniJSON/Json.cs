// Stands in for MiniJSON, the one-file JSON add-on: Json.Serialize and Json.Deserialize.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace MiniJSON
{
	public static class Json
	{
		// Objects become Dictionary<string, object>, arrays List<object>, whole numbers long, other numbers double.
		public static object Deserialize(string json)
		{
			if (json == null) return null;
			int i = 0;
			return Parse(json, ref i);
		}

		static char Next(string s, ref int i)
		{
			while (i < s.Length && char.IsWhiteSpace(s[i])) i++;
			return i < s.Length ? s[i] : '\0';
		}

		static object Parse(string s, ref int i)
		{
			char c = Next(s, ref i);
			if (c == '{')
			{
				Dictionary<string, object> d = new Dictionary<string, object>();
				for (i++; (c = Next(s, ref i)) != '}'; )
				{
					if (c == ',') { i++; continue; }
					string key = (string)Parse(s, ref i);
					Next(s, ref i);
					i++;
					d[key] = Parse(s, ref i);
				}
				i++;
				return d;
			}
			if (c == '[')
			{
				List<object> l = new List<object>();
				for (i++; (c = Next(s, ref i)) != ']'; )
				{
					if (c == ',') { i++; continue; }
					l.Add(Parse(s, ref i));
				}
				i++;
				return l;
			}
			if (c == '"') return ParseString(s, ref i);
			int start = i;
			while (i < s.Length && "{}[],: \t\r\n".IndexOf(s[i]) < 0) i++;
			string word = s.Substring(start, i - start);
			// A word that is not true, false, null or a number makes long.Parse or double.Parse
			// throw here, where MiniJSON returns null for an unknown token.
			if (word == "true") return true;
			if (word == "false") return false;
			if (word == "null") return null;
			if (word.IndexOfAny(new[] { '.', 'e', 'E' }) < 0) return long.Parse(word, CultureInfo.InvariantCulture);
			return double.Parse(word, CultureInfo.InvariantCulture);
		}

		static string ParseString(string s, ref int i)
		{
			StringBuilder sb = new StringBuilder();
			// A string with no closing quote runs past the end of the text and throws
			// IndexOutOfRangeException, where MiniJSON stops at the end of the text.
			for (i++; s[i] != '"'; i++)
			{
				if (s[i] != '\\') { sb.Append(s[i]); continue; }
				char e = s[++i];
				switch (e)
				{
					case 'b': sb.Append('\b'); break;
					case 'f': sb.Append('\f'); break;
					case 'n': sb.Append('\n'); break;
					case 'r': sb.Append('\r'); break;
					case 't': sb.Append('\t'); break;
					case 'u': sb.Append((char)Convert.ToInt32(s.Substring(i + 1, 4), 16)); i += 4; break;
					default: sb.Append(e); break;
				}
			}
			i++;
			return sb.ToString();
		}

		public static string Serialize(object obj)
		{
			StringBuilder sb = new StringBuilder();
			Write(obj, sb);
			return sb.ToString();
		}

		static void Write(object v, StringBuilder sb)
		{
			if (v == null) sb.Append("null");
			else if (v is string || v is char) WriteString(v.ToString(), sb);
			else if (v is bool) sb.Append((bool)v ? "true" : "false");
			else if (v is IDictionary)
			{
				sb.Append('{');
				bool first = true;
				foreach (DictionaryEntry e in (IDictionary)v)
				{
					if (!first) sb.Append(',');
					first = false;
					WriteString(e.Key.ToString(), sb);
					sb.Append(':');
					Write(e.Value, sb);
				}
				sb.Append('}');
			}
			else if (v is IList)
			{
				sb.Append('[');
				bool first = true;
				foreach (object o in (IList)v)
				{
					if (!first) sb.Append(',');
					first = false;
					Write(o, sb);
				}
				sb.Append(']');
			}
			else if (v is float) sb.Append(((float)v).ToString("R", CultureInfo.InvariantCulture));
			else if (v is double || v is decimal) sb.Append(Convert.ToDouble(v).ToString("R", CultureInfo.InvariantCulture));
			else if (v is int || v is long || v is short || v is byte || v is sbyte || v is uint || v is ulong || v is ushort)
				sb.Append(Convert.ToString(v, CultureInfo.InvariantCulture));
			else WriteString(v.ToString(), sb);
		}

		static void WriteString(string s, StringBuilder sb)
		{
			sb.Append('"');
			foreach (char c in s)
			{
				switch (c)
				{
					case '"': sb.Append("\\\""); break;
					case '\\': sb.Append("\\\\"); break;
					case '\b': sb.Append("\\b"); break;
					case '\f': sb.Append("\\f"); break;
					case '\n': sb.Append("\\n"); break;
					case '\r': sb.Append("\\r"); break;
					case '\t': sb.Append("\\t"); break;
					default:
						if (c < ' ' || c > '~') sb.Append("\\u").Append(((int)c).ToString("x4"));
						else sb.Append(c);
						break;
				}
			}
			sb.Append('"');
		}
	}
}
