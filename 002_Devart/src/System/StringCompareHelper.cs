/*
 * Compares two strings, optionally ignoring case, and returns a negative, zero or positive result.
 */
namespace System
{
  using System.Runtime.CompilerServices;
  using System.Diagnostics.CodeAnalysis;
  using System.Globalization;

  internal static class StringCompareHelper
  {
    public static int CompareStrings(string strA, string strB, bool ignoreCase, CultureInfo culture)
    {
      // The culture argument is not used, so this overload compares under the current culture.
      return string.Compare(strA, strB, ignoreCase);
    }
  }
}
