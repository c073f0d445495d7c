// Stand-in for the functions the ADO.NET SQLite provider adds to each connection it opens, which
// the EF provider's SQL calls by name (ToUpper, IndexOf, AddDays, NewGuid, ...), over Microsoft.Data.Sqlite.
using System;
using System.Globalization;
using Microsoft.Data.Sqlite;

namespace Devart.Data.SQLite
{
  internal static class SQLiteFunctionRegistry
  {
    /// <summary>Dates are read and written as Microsoft.Data.Sqlite stores them.</summary>
    private const string DateFormat = "yyyy-MM-dd HH:mm:ss.FFFFFFF";

    /// <summary>The search functions take the pattern first and the text second; IndexOf is 1-based (0: not found).</summary>
    public static void Register(SqliteConnection connection, bool binaryGuid)
    {
      connection.CreateFunction("ToUpper", (string s) => s?.ToUpperInvariant(), true);
      connection.CreateFunction("ToLower", (string s) => s?.ToLowerInvariant(), true);
      connection.CreateFunction("StartsWith", (string p, string s) => p == null || s == null ? (bool?)null : s.StartsWith(p, StringComparison.Ordinal), true);
      connection.CreateFunction("EndsWith", (string p, string s) => p == null || s == null ? (bool?)null : s.EndsWith(p, StringComparison.Ordinal), true);
      connection.CreateFunction("Contains", (string p, string s) => p == null || s == null ? (bool?)null : s.Contains(p, StringComparison.Ordinal), true);
      connection.CreateFunction("IndexOf", (string p, string s) => p == null || s == null ? (int?)null : s.IndexOf(p, StringComparison.Ordinal) + 1, true);
      connection.CreateFunction("Truncate", (double? x, int? digits) => x == null ? (double?)null : Math.Truncate(x.Value * Math.Pow(10, digits ?? 0)) / Math.Pow(10, digits ?? 0), true);
      connection.CreateFunction("Log", (double? x) => x == null ? (double?)null : Math.Log(x.Value), true);
      connection.CreateFunction("NewGuid", () => binaryGuid ? (object)Guid.NewGuid().ToByteArray() : Guid.NewGuid().ToString().ToUpperInvariant(), false);
      connection.CreateFunction("Millisecond", (string d) => d == null ? (int?)null : Parse(d).Millisecond, true);
      connection.CreateFunction("Microsecond", (string d) => d == null ? (int?)null : Parse(d).Microsecond, true);
      connection.CreateFunction("AddYears", (string d, int? n) => Add(d, n, (t, v) => t.AddYears((int)v)), true);
      connection.CreateFunction("AddMonths", (string d, int? n) => Add(d, n, (t, v) => t.AddMonths((int)v)), true);
      connection.CreateFunction("AddDays", (string d, double? n) => Add(d, n, (t, v) => t.AddDays(v)), true);
      connection.CreateFunction("AddHours", (string d, double? n) => Add(d, n, (t, v) => t.AddHours(v)), true);
      connection.CreateFunction("AddMinutes", (string d, double? n) => Add(d, n, (t, v) => t.AddMinutes(v)), true);
      connection.CreateFunction("AddSeconds", (string d, double? n) => Add(d, n, (t, v) => t.AddSeconds(v)), true);
      connection.CreateFunction("AddMilliseconds", (string d, double? n) => Add(d, n, (t, v) => t.AddMilliseconds(v)), true);
      connection.CreateFunction("AddMicroseconds", (string d, double? n) => Add(d, n, (t, v) => t.AddMicroseconds(v)), true);
    }

    private static DateTime Parse(string d) => DateTime.Parse(d, CultureInfo.InvariantCulture, DateTimeStyles.None);

    private static string Add(string d, double? n, Func<DateTime, double, DateTime> add)
      => d == null || n == null ? null : add(Parse(d), n.Value).ToString(DateFormat, CultureInfo.InvariantCulture);
  }
}
