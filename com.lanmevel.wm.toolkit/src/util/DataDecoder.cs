/*
 * Parses tag-delimited text responses. A leading <status>n</status> yields an integer code, and
 * runs of <obj>…</obj> or <fd>…</fd> are split into the strings between their tags. Malformed
 * input raises an Exception.
 */
using System;
using System.Collections;

namespace com.lanmevel.wm.toolkit.util
{
	public class DataDecoder
	{
		public const int UNKNOWN = -1;
		public const int FAILED = 0;
		public const int SUCCESS = 1;
		public const int NO_DATA = 2;
		public const int DUPLICATE_DATA = 3;
		public const int TO_MANY = 4;

		public const String STATUS_START = "<status>";
		public const String STATUS_END = "</status>";
		public const String OBJ_START = "<obj>";
		public const String OBJ_END = "</obj>";
		public const String FD_START = "<fd>";
		public const String FD_END = "</fd>";

		private DataDecoder()
		{
		}

		public static int getStatus(String data)
		{
			if (data.StartsWith(STATUS_START))
			{
				// Int32.Parse throws on non-numeric content. A missing end tag makes the length
				// negative, so Substring throws.
				return Int32.Parse(data.Substring(STATUS_START.Length, data.IndexOf(STATUS_END) - STATUS_START.Length));
			}
			else
			{
				throw new Exception("Invalid format. Expected " + STATUS_START);
			}
		}

		public static String[] getObjects(String data)
		{
			int start = data.IndexOf(OBJ_START);
			if (start == -1)
			{
				throw new Exception("Missing " + OBJ_START);
			}
			return split(OBJ_START, OBJ_END, data.Substring(start));
		}

		public static String[] getFields(String data)
		{
			return split(FD_START, FD_END, data);
		}

		/// <summary>
		/// The data must be nothing but back-to-back start tag, content and end tag, and empty data
		/// gives an empty array. Example: "&lt;fd&gt;a&lt;/fd&gt;&lt;fd&gt;&lt;/fd&gt;" gives {"a",
		/// ""}. Content cannot contain the end tag, and stray text throws "Missing" with the
		/// position.
		/// </summary>
		public static String[] split(String tagStart, String tagEnd, String data)
		{
			ArrayList list = new ArrayList();
			int pos = 0;
			while (pos < data.Length)
			{
				if (data.Substring(pos).StartsWith(tagStart))
				{
					pos += tagStart.Length;
				}
				else
				{
					throw new Exception("Missing " + tagStart + "[" + pos + "]");
				}
				int endIndex = data.Substring(pos).IndexOf(tagEnd);
				String currentString = data.Substring(pos).Substring(0, endIndex);
				pos += currentString.Length;
				if (data.Substring(pos).StartsWith(tagEnd))
				{
					pos += tagEnd.Length;
				}
				else
				{
					throw new Exception("Missing " + tagEnd + "[" + pos + "]");
				}
				list.Add(currentString);
			}
			String[] strings = new String[list.Count];
			list.CopyTo(strings);
			return strings;
		}
	}
}
