/*
 * Uppercases only the first character of a string; null or empty input is returned unchanged.
 */
using System;

namespace Demat.Business.Extension
{
	public static class StringExtension
	{
		public static string FirstLetterToUpperCase(this string s)
		{
			if (string.IsNullOrEmpty(s))
			{
				return s;
			}
			var letters = s.ToCharArray();
			letters[0] = char.ToUpper(letters[0]);
			return new string(letters);
		}
	}
}
