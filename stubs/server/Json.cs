// Part of the stand-in for the carrier's content server: reads its catalogue data file and writes
// its replies. The app decodes every reply as UTF-7, where '+' starts an escape and only ASCII
// passes, so replies are ASCII only with '+' and every non-ASCII character as \uXXXX.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Web.Script.Serialization;

namespace com.lanmevel.wm.server
{
	internal static class Json
	{
		/// <summary>
		/// Objects come back as Dictionary&lt;string, object&gt;, arrays as object[].
		/// </summary>
		public static Dictionary<string, object> parse(string text)
		{
			return (Dictionary<string, object>)new JavaScriptSerializer().DeserializeObject(text);
		}

		public static string write(object value)
		{
			StringBuilder result = new StringBuilder();
			write(result, value);
			return result.ToString();
		}

		private static void write(StringBuilder result, object value)
		{
			if (value == null)
			{
				result.Append("null");
			}
			else if (value is string)
			{
				writeString(result, (string)value);
			}
			else if (value is bool)
			{
				result.Append((bool)value ? "true" : "false");
			}
			else if (value is IDictionary<string, object>)
			{
				string separator = "{";
				foreach (KeyValuePair<string, object> pair in (IDictionary<string, object>)value)
				{
					result.Append(separator);
					writeString(result, pair.Key);
					result.Append(':');
					write(result, pair.Value);
					separator = ",";
				}
				result.Append(separator == "{" ? "{}" : "}");
			}
			else if (value is IEnumerable)
			{
				string separator = "[";
				foreach (object element in (IEnumerable)value)
				{
					result.Append(separator);
					write(result, element);
					separator = ",";
				}
				result.Append(separator == "[" ? "[]" : "]");
			}
			else
			{
				result.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
			}
		}

		private static void writeString(StringBuilder result, string s)
		{
			result.Append('"');
			foreach (char c in s)
			{
				if (c == '"' || c == '\\')
				{
					result.Append('\\').Append(c);
				}
				else if (c < ' ' || c > '~' || c == '+')
				{
					result.Append("\\u").Append(((int)c).ToString("x4"));
				}
				else
				{
					result.Append(c);
				}
			}
			result.Append('"');
		}
	}
}
