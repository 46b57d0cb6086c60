/*
 * String helpers for mapping names to enum values, testing numeric, email, phone and URL formats,
 * and looking up column positions in a name-to-index map. Most checks return false for blank or
 * unparsable input instead of throwing. Both regex checks are limited by a 250 ms match timeout.
 */
using System;
using System.Text.RegularExpressions;
using System.Linq;
using System.Reflection;
using System.Collections.Generic;

namespace Work
{
	public static class StringExtensions
	{
		/// <summary>
		/// Matches str against the type's runtime fields by exact, case-sensitive name, e.g. "Red"
		/// matches a member Red but "red" does not; a non-enum T returns defaultValue at once.
		/// </summary>
		public static T ToEnum<T>(this string str, T defaultValue)
		{
			if (!typeof(T).GetTypeInfo().IsEnum)
				return defaultValue;
			foreach (FieldInfo fi in typeof(T).GetRuntimeFields())
			{
				if (fi.Name == str)
				{
					return (T)Convert.ChangeType(fi.GetValue(fi), typeof(T));
				}
			}
			// When T is an enum, defaultValue is a boxed value and never null, so an unmatched
			// name returns it.
			if (defaultValue != null)
				return defaultValue;
			throw new Exception();
		}

		public static T[] ToEnum<T>(this string[] arr, T defaultValue)
		{
			if (arr == null)
				return null;
			T[] newArr = new T[arr.Length];
			for (int i = 0; i < arr.Length; i++)
			{
				// Each element is trimmed first, so " Red " maps the same way as "Red".
				newArr[i] = arr[i].ToString().Trim().ToEnum<T>(defaultValue);
			}
			return newArr;
		}

		public static bool IsFloat(this string str)
		{
			try
			{
				// float.Parse uses the current culture's number format, so which decimal separator
				// is accepted depends on the device locale.
				float.Parse(str);
				return true;
			}
			catch
			{
				return false;
			}
		}

		public static bool IsNumeric(this string str)
		{
			try
			{
				// int.Parse rejects decimals and values outside the Int32 range, so "3.0" and
				// "3000000000" both give false.
				int.Parse(str);
				return true;
			}
			catch
			{
				return false;
			}
		}

		public static bool Contains(this string source, string toCheck, StringComparison comp)
		{
			// A null source makes the ?. chain null, and null >= 0 is false, so the result is
			// false.
			return source?.IndexOf(toCheck, comp) >= 0;
		}

		public static bool IsAnEmail(string input)
		{
			string MatchEmailPattern =
				@"\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\Z";
			// \A and \Z anchor the whole string, and IgnoreCase lets uppercase letters match the
			// lowercase classes.
			return Regex.IsMatch(input, MatchEmailPattern, RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));
		}

		public static bool IsPhoneNumber(string input)
		{
			if (string.IsNullOrWhiteSpace(input))
			{
				return false;
			}
			// Stripping spaces and hyphens turns "123-456 7890" into "1234567890", which matches;
			// one leading + is also allowed.
			input = input.Replace(" ", "").Replace("-", "");
			// Anchored, so the whole input must be the ten digits, e.g. "a1234567890b" does not match.
			return Regex.IsMatch(input, @"^\+?[0-9]{10}$", RegexOptions.IgnoreCase, TimeSpan.FromMilliseconds(250));
		}

		public static bool IsEmail(this string input)
		{
			return IsAnEmail(input);
		}

		public static bool IsUrl(this string input)
		{
			if (String.IsNullOrWhiteSpace(input))
			{
				return false;
			}

			try
			{
				// Prefixing before the check means a bare host name is tested as an absolute http
				// address.
				input = input.ToUrl();
				return Uri.IsWellFormedUriString(input, UriKind.RelativeOrAbsolute);
			}
			catch
			{
				return false;
			}
		}

		public static string ToUrl(this string url)
		{
			// "http" anywhere in the string counts, so "https" addresses pass through unchanged.
			if (url.Contains("http"))
			{
				return url;
			}

			return url.Insert(0, "http://");
		}

		public static int? GetPosition(this Dictionary<string, int> colmap, string colname)
		{
			// A null map or an unknown column both give null instead of a KeyNotFoundException.
			if (colmap == null || !colmap.ContainsKey(colname))
			{
				return null;
			}
			return colmap[colname];
		}

	}
}
