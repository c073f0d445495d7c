/*
 * Declares typed C# signatures for SQLite scalar functions so that they can be written inside LINQ
 * to Entities queries. Each public static method carries a SqlFunction attribute that holds the
 * provider namespace "Devart.Data.SQLite" and the SQL function name. Its body only throws the
 * NotSupportedException that CreateLinqOnlyException builds. A call placed inside a query's
 * expression tree is stored as a MethodCallExpression and is never executed, so the body matters
 * only when code calls the method directly. Overloads exist for each CLR type because C# needs a
 * separate signature per argument type, while the SQL name stays the same across them.
 */
using System;
using System.Collections.Immutable;
using System.Data.Common;
using System.Data.Common.CommandTrees;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using Devart.Common;
using Devart.Common.Entity;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.ChangeTracking.Internal;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Conventions;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Query;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Update;

namespace Devart.Data.SQLite.Entity
{
    /// <summary>
    /// Holds no state and is never instantiated by its own code; its only use is as a set of static
    /// method signatures whose attributes name the SQL function to emit.
    /// </summary>
    public class SQLiteFunctions
    {
    /// <summary>
    /// The namespace and function-name pair in the attribute is the only data that links this
    /// method to SQL; renaming the C# method does not change the SQL name.
    /// </summary>
    [SqlFunction("Devart.Data.SQLite", "like")]
    public static bool Like(string value, string pattern)
    {
        // This runs only when the method is called as ordinary .NET code; inside an expression
        // tree the call is recorded, not invoked.
        throw CreateLinqOnlyException();
    }

    /// <summary>
    /// The third argument is the escape character, which lets a literal '%' or '_' in the pattern
    /// match itself instead of acting as a wildcard.
    /// </summary>
    [SqlFunction("Devart.Data.SQLite", "like")]
    public static bool Like(string value, string pattern, string escape)
    {
        throw CreateLinqOnlyException();
    }

    /// <summary>
    /// SQLite counts characters for text and bytes for a blob, and returns NULL for NULL input;
    /// long? covers SQLite's 64-bit integers and that NULL.
    /// </summary>
    [SqlFunction("Devart.Data.SQLite", "length")]
    public static long? Length(string arg) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "lower")]
    public static string Lower(string arg) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "upper")]
    public static string Upper(string arg) => throw CreateLinqOnlyException();

    /// <summary>
    /// With one argument, leading spaces are removed.
    /// </summary>
    [SqlFunction("Devart.Data.SQLite", "ltrim")]
    public static string Ltrim(string arg) => throw CreateLinqOnlyException();

    /// <summary>
    /// The second argument is a set of characters to strip, not a prefix: ltrim('xxyabc', 'xy')
    /// gives 'abc'.
    /// </summary>
    [SqlFunction("Devart.Data.SQLite", "ltrim")]
    public static string Ltrim(string arg1, string arg2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "rtrim")]
    public static string Rtrim(string arg) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "rtrim")]
    public static string Rtrim(string arg1, string arg2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "trim")]
    public static string Trim(string arg) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "trim")]
    public static string Trim(string arg1, string arg2) => throw CreateLinqOnlyException();

    /// <summary>
    /// These two-argument min and max overloads map to SQLite's scalar forms, which compare their
    /// arguments (not rows) and yield NULL if any argument is NULL.
    /// </summary>
    [SqlFunction("Devart.Data.SQLite", "min")]
    public static string Min(string arg1, string arg2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "max")]
    public static string Max(string arg1, string arg2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "quote")]
    public static string Quote(string arg) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "replace")]
    public static string Replace(string arg1, string arg2, string arg3) => throw CreateLinqOnlyException();

    /// <summary>
    /// Positions are 1-based and the tail runs to the end: substr('hello', 2) gives 'ello'.
    /// </summary>
    [SqlFunction("Devart.Data.SQLite", "substr")]
    public static string Substr(string arg1, long? arg2) => throw CreateLinqOnlyException();

    /// <summary>
    /// The third argument is a length: substr('hello', 2, 3) gives 'ell'.
    /// </summary>
    [SqlFunction("Devart.Data.SQLite", "substr")]
    public static string Substr(string arg1, long? arg2, long? arg3) => throw CreateLinqOnlyException();

    /// <summary>
    /// All six abs overloads share one SQL name and differ only in CLR type, so overload resolution
    /// in C# picks the result type the query sees.
    /// </summary>
    [SqlFunction("Devart.Data.SQLite", "abs")]
    public static short? Abs(short? arg) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "abs")]
    public static int? Abs(int? arg) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "abs")]
    public static long? Abs(long? arg) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "abs")]
    public static double? Abs(double? arg) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "abs")]
    public static float? Abs(float? arg) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "abs")]
    public static decimal? Abs(decimal? arg) => throw CreateLinqOnlyException();

    /// <summary>
    /// Numeric max and min mirror the string pair above, one overload per nullable numeric type,
    /// all naming the same SQL function.
    /// </summary>
    [SqlFunction("Devart.Data.SQLite", "max")]
    public static byte? Max(byte? arg1, byte? arg2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "max")]
    public static short? Max(short? arg1, short? arg2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "max")]
    public static int? Max(int? arg1, int? arg2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "max")]
    public static long? Max(long? arg1, long? arg2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "max")]
    public static double? Max(double? arg1, double? arg2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "max")]
    public static float? Max(float? arg1, float? arg2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "max")]
    public static decimal? Max(decimal? arg1, decimal? arg2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "min")]
    public static byte? Min(byte? arg1, byte? arg2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "min")]
    public static short? Min(short? arg1, short? arg2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "min")]
    public static int? Min(int? arg1, int? arg2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "min")]
    public static long? Min(long? arg1, long? arg2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "min")]
    public static double? Min(double? arg1, double? arg2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "min")]
    public static float? Min(float? arg1, float? arg2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "min")]
    public static decimal? Min(decimal? arg1, decimal? arg2) => throw CreateLinqOnlyException();

    /// <summary>
    /// SQLite's random() yields a signed 64-bit integer, which is why the result is long? and not
    /// int?.
    /// </summary>
    [SqlFunction("Devart.Data.SQLite", "random")]
    public static long? Random() => throw CreateLinqOnlyException();

    /// <summary>
    /// Without a digits argument SQLite rounds to zero decimal places, so round(2.5) gives 3.0.
    /// </summary>
    [SqlFunction("Devart.Data.SQLite", "round")]
    public static double? Round(double? arg) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "round")]
    public static decimal? Round(decimal? arg) => throw CreateLinqOnlyException();

    /// <summary>
    /// Only the decimal form takes a digit count: round(2.567, 2) gives 2.57.
    /// </summary>
    [SqlFunction("Devart.Data.SQLite", "round")]
    public static decimal? Round(decimal? arg, int? s) => throw CreateLinqOnlyException();

    /// <summary>
    /// Returns the rowid of the latest successful insert on the same database connection.
    /// </summary>
    [SqlFunction("Devart.Data.SQLite", "last_insert_rowid")]
    public static long? LastInsertRowid() => throw CreateLinqOnlyException();

    /// <summary>
    /// Yields a blob of n random bytes; zeroblob below yields n zero bytes.
    /// </summary>
    [SqlFunction("Devart.Data.SQLite", "randomblob")]
    public static byte[] Randomblob(int? n) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "zeroblob")]
    public static byte[] Zeroblob(int? n) => throw CreateLinqOnlyException();

    /// <summary>
    /// hex reads its argument as a blob, so numbers are converted to their text form first: hex(10)
    /// gives '3130', not 'A'. The overloads for each CLR type exist only so that any column type
    /// can be passed.
    /// </summary>
    [SqlFunction("Devart.Data.SQLite", "hex")]
    public static string Hex(byte? arg) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "hex")]
    public static string Hex(short? arg) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "hex")]
    public static string Hex(int? arg) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "hex")]
    public static string Hex(long? arg) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "hex")]
    public static string Hex(string arg) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "hex")]
    public static string Hex(byte[] arg) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "hex")]
    public static string Hex(DateTime? arg) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "hex")]
    public static string Hex(Guid? arg) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "hex")]
    public static string Hex(bool? arg) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "hex")]
    public static string Hex(decimal? arg) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "hex")]
    public static string Hex(double? arg) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "hex")]
    public static string Hex(float? arg) => throw CreateLinqOnlyException();

    /// <summary>
    /// The first argument is a time value and each later argument is a modifier applied left to
    /// right, for example date('now', 'start of month'); the four overloads allow up to three
    /// modifiers. time and datetime below follow the same layout.
    /// </summary>
    [SqlFunction("Devart.Data.SQLite", "date")]
    public static string Date(string ts1) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "date")]
    public static string Date(string ts1, string ts2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "date")]
    public static string Date(string ts1, string ts2, string ts3) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "date")]
    public static string Date(string ts1, string ts2, string ts3, string ts4) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "time")]
    public static string Time(string ts1) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "time")]
    public static string Time(string ts1, string ts2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "time")]
    public static string Time(string ts1, string ts2, string ts3) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "time")]
    public static string Time(string ts1, string ts2, string ts3, string ts4) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "datetime")]
    public static string Datetime(string ts1) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "datetime")]
    public static string Datetime(string ts1, string ts2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "datetime")]
    public static string Datetime(string ts1, string ts2, string ts3) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "datetime")]
    public static string Datetime(string ts1, string ts2, string ts3, string ts4) => throw CreateLinqOnlyException();

    /// <summary>
    /// Returns the fractional day number as double?, again with an optional modifier as the second
    /// argument.
    /// </summary>
    [SqlFunction("Devart.Data.SQLite", "julianday")]
    public static double? Julianday(string ts1) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "julianday")]
    public static double? Julianday(string ts1, string ts2) => throw CreateLinqOnlyException();

    /// <summary>
    /// Unlike date and time, the first argument is the format string and the time value comes
    /// second: strftime('%Y', 'now').
    /// </summary>
    [SqlFunction("Devart.Data.SQLite", "strftime")]
    public static string Strftime(string ts1, string ts2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "strftime")]
    public static string Strftime(string ts1, string ts2, string ts3) => throw CreateLinqOnlyException();

    /// <summary>
    /// With two arguments coalesce returns the first that is not NULL, which is the same result as
    /// ifnull below; both are offered under their own SQL names.
    /// </summary>
    [SqlFunction("Devart.Data.SQLite", "coalesce")]
    public static byte? Coalesce(byte? arg1, byte? arg2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "coalesce")]
    public static short? Coalesce(short? arg1, short? arg2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "coalesce")]
    public static int? Coalesce(int? arg1, int? arg2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "coalesce")]
    public static long? Coalesce(long? arg1, long? arg2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "coalesce")]
    public static string Coalesce(string arg1, string arg2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "coalesce")]
    public static byte[] Coalesce(byte[] arg1, byte[] arg2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "coalesce")]
    public static DateTime? Coalesce(DateTime? arg1, DateTime? arg2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "coalesce")]
    public static Guid? Coalesce(Guid? arg1, Guid? arg2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "coalesce")]
    public static bool? Coalesce(bool? arg1, bool? arg2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "coalesce")]
    public static decimal? Coalesce(decimal? arg1, decimal? arg2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "coalesce")]
    public static double? Coalesce(double? arg1, double? arg2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "coalesce")]
    public static float? Coalesce(float? arg1, float? arg2) => throw CreateLinqOnlyException();

    /// <summary>
    /// ifnull takes exactly two arguments in SQLite, so every overload here has two.
    /// </summary>
    [SqlFunction("Devart.Data.SQLite", "ifnull")]
    public static byte? Ifnull(byte? arg1, byte? arg2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "ifnull")]
    public static short? Ifnull(short? arg1, short? arg2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "ifnull")]
    public static int? Ifnull(int? arg1, int? arg2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "ifnull")]
    public static long? Ifnull(long? arg1, long? arg2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "ifnull")]
    public static string Ifnull(string arg1, string arg2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "ifnull")]
    public static byte[] Ifnull(byte[] arg1, byte[] arg2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "ifnull")]
    public static DateTime? Ifnull(DateTime? arg1, DateTime? arg2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "ifnull")]
    public static Guid? Ifnull(Guid? arg1, Guid? arg2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "ifnull")]
    public static bool? Ifnull(bool? arg1, bool? arg2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "ifnull")]
    public static decimal? Ifnull(decimal? arg1, decimal? arg2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "ifnull")]
    public static double? Ifnull(double? arg1, double? arg2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "ifnull")]
    public static float? Ifnull(float? arg1, float? arg2) => throw CreateLinqOnlyException();

    /// <summary>
    /// nullif gives NULL when both arguments are equal and otherwise the first one: nullif(5, 5) is
    /// NULL, nullif(5, 3) is 5.
    /// </summary>
    [SqlFunction("Devart.Data.SQLite", "nullif")]
    public static byte? Nullif(byte? arg1, byte? arg2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "nullif")]
    public static short? Nullif(short? arg1, short? arg2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "nullif")]
    public static int? Nullif(int? arg1, int? arg2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "nullif")]
    public static long? Nullif(long? arg1, long? arg2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "nullif")]
    public static string Nullif(string arg1, string arg2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "nullif")]
    public static byte[] Nullif(byte[] arg1, byte[] arg2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "nullif")]
    public static DateTime? Nullif(DateTime? arg1, DateTime? arg2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "nullif")]
    public static Guid? Nullif(Guid? arg1, Guid? arg2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "nullif")]
    public static bool? Nullif(bool? arg1, bool? arg2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "nullif")]
    public static decimal? Nullif(decimal? arg1, decimal? arg2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "nullif")]
    public static double? Nullif(double? arg1, double? arg2) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "nullif")]
    public static float? Nullif(float? arg1, float? arg2) => throw CreateLinqOnlyException();

    /// <summary>
    /// Reports the version string of the SQLite engine that runs the query, not of this library.
    /// </summary>
    [SqlFunction("Devart.Data.SQLite", "sqlite_version")]
    public static string SqliteVersion() => throw CreateLinqOnlyException();

    /// <summary>
    /// typeof returns the storage class of the value as SQLite holds it ('null', 'integer', 'real',
    /// 'text' or 'blob'), which can differ from the CLR parameter type.
    /// </summary>
    [SqlFunction("Devart.Data.SQLite", "typeof")]
    public static string Typeof(byte? arg1) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "typeof")]
    public static string Typeof(short? arg1) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "typeof")]
    public static string Typeof(int? arg1) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "typeof")]
    public static string Typeof(long? arg1) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "typeof")]
    public static string Typeof(string arg1) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "typeof")]
    public static string Typeof(byte[] arg1) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "typeof")]
    public static string Typeof(DateTime? arg1) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "typeof")]
    public static string Typeof(Guid? arg1) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "typeof")]
    public static string Typeof(bool? arg1) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "typeof")]
    public static string Typeof(decimal? arg1) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "typeof")]
    public static string Typeof(double? arg1) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "typeof")]
    public static string Typeof(float? arg1) => throw CreateLinqOnlyException();

    /// <summary>
    /// The format applies to the single value: printf('%5.2f', 3.14159) gives ' 3.14'.
    /// </summary>
    [SqlFunction("Devart.Data.SQLite", "printf")]
    public static string Printf(string format, string value) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "printf")]
    public static string Printf(string format, int? value) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "printf")]
    public static string Printf(string format, long? value) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "printf")]
    public static string Printf(string format, double? value) => throw CreateLinqOnlyException();

    [SqlFunction("Devart.Data.SQLite", "printf")]
    public static string Printf(string format, decimal? value) => throw CreateLinqOnlyException();

    /// <summary>
    /// Returns the exception instead of throwing it, so every member can write "throw
    /// CreateLinqOnlyException()"; a throw expression fits any return type, which lets one helper
    /// serve all the expression-bodied members.
    /// </summary>
    private static NotSupportedException CreateLinqOnlyException() => new NotSupportedException("This function can only be invoked from LINQ to Entities.");
  }
      }

      namespace Devart.Common.Entity
      {
        /// <summary>
        /// Restricts the attribute to methods; because AllowMultiple is left at its default of
        /// false, each method can name only one SQL function.
        /// </summary>
        [AttributeUsage(AttributeTargets.Method)]
        internal class SqlFunctionAttribute : Attribute
        {
          /// <summary>
          /// Backing field for Name, the SQL function name to emit.
          /// </summary>
          private string name;
          private string namespaceName;

          /// <summary>
          /// The parameter order is namespace first and then function name, matching every usage
          /// above; swapping the arguments would silently store the wrong values.
          /// </summary>
          public SqlFunctionAttribute(string namespaceName, string functionName)
          {
            // Assigns through the public setters, so the constructor and any named-argument setter
            // in an attribute usage go through the same code.
            this.Name = functionName;
            this.Namespace = namespaceName;
          }

          public string Name
          {
            get => this.name;
            set => this.name = value;
          }

          public string Namespace
          {
            get => this.namespaceName;
            set => this.namespaceName = value;
          }
        }
      }
