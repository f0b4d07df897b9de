using System;

namespace Pritebex.DCWlan
{
	internal static class Utils
	{
		/// <summary>
		/// Finds the token "name=value" in a space-separated description and returns the value
		/// without its quotes, or null when the token is absent.
		/// </summary>
		internal static string SubStringNameValuePair(string s, string name, char sep)
		{
			if(string.IsNullOrEmpty(s))
				return null;

			string key = name + sep;
			int i = 0;
			while((i = s.IndexOf(key, i, StringComparison.Ordinal)) >= 0)
			{
				if(i == 0 || char.IsWhiteSpace(s[i - 1]))
					break;
				i += key.Length;
			}
			if(i < 0)
				return null;

			int start = i + key.Length;
			if(start < s.Length && (s[start] == '\'' || s[start] == '"'))
			{
				int close = s.IndexOf(s[start], start + 1);
				return (close < 0) ? s.Substring(start + 1) : s.Substring(start + 1, close - start - 1);
			}
			int end = start;
			while(end < s.Length && !char.IsWhiteSpace(s[end]))
				end++;
			return s.Substring(start, end - start);
		}
	}
}
