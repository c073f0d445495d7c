// Stand-in for the ADO.NET SQLite provider's identifier helpers, over Microsoft.Data.Sqlite (its SQLite engine).
using System;
using System.Collections.Generic;

namespace Devart.Data.SQLite
{
  public static class SQLiteUtils
  {
    private static HashSet<string> keywords;

    /// <summary>
    /// Puts a name in double quotes (doubling quotes inside) unless it is a plain identifier:
    /// letters, digits and '_', not starting with a digit, and not an SQLite keyword.
    /// </summary>
    public static string QuoteIfNeed(string name)
    {
      if (IsPlainIdentifier(name))
        return name;
      return "\"" + name.Replace("\"", "\"\"") + "\"";
    }

    /// <summary>Takes off one pair of "", [], or `` quotes, undoubling quotes inside.</summary>
    public static string UnQuoteName(string name)
    {
      if (name == null || name.Length < 2)
        return name;
      char first = name[0];
      char last = name[name.Length - 1];
      string inner = name.Substring(1, name.Length - 2);
      if (first == '"' && last == '"')
        return inner.Replace("\"\"", "\"");
      if (first == '`' && last == '`')
        return inner.Replace("``", "`");
      if (first == '[' && last == ']')
        return inner;
      return name;
    }

    private static bool IsPlainIdentifier(string name)
    {
      if (string.IsNullOrEmpty(name) || char.IsDigit(name[0]))
        return false;
      foreach (char c in name)
      {
        if (!(c == '_' || char.IsAsciiLetterOrDigit(c)))
          return false;
      }
      return !GetKeywords().Contains(name);
    }

    /// <summary>The keywords are asked of the SQLite engine itself.</summary>
    private static HashSet<string> GetKeywords()
    {
      if (keywords == null)
      {
        SQLitePCL.Batteries_V2.Init();
        HashSet<string> set = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
        int count = SQLitePCL.raw.sqlite3_keyword_count();
        for (int i = 0; i < count; i++)
        {
          SQLitePCL.raw.sqlite3_keyword_name(i, out string keyword);
          set.Add(keyword);
        }
        keywords = set;
      }
      return keywords;
    }
  }
}
