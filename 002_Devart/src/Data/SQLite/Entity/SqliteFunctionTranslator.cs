/*
 * Turns canonical function calls in a query expression tree into SQLite SQL text. A static
 * constructor fills shared tables once per process: simple renames, handlers that write a whole
 * SQL fragment, operator-style handlers, one alias and a list of unsupported names. The protected
 * Get* overrides hand these tables to the EdmFunctionTranslator base. Each handler gets a command
 * builder from GetCommandBuilder and appends literal SQL. Argument subexpressions are written
 * through VisitArgument, and separators and operators are taken from
 * ServiceRegistry.GetSqlFormatOptions rather than hard-coded.
 */
#nullable enable

using System;
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore.Query.SqlExpressions;
using Microsoft.EntityFrameworkCore.Storage;
using Devart.Common.Entity;
using System.Globalization;
using Devart.Data.SQLite;

namespace Devart.Data.SQLite.Entity
{
  internal class SqliteFunctionTranslator : EdmFunctionTranslator 
  {
    internal SqliteFunctionTranslator(SqliteSqlGenerator sqlGenerator)
      : base(sqlGenerator)
    {
    }

    /// <summary>
    /// Canonical name to emitted SQL function name; targets may repeat, for example
    /// GeometryFromBinary and GeographyFromBinary both become GeomFromWKB, and ContainsCondition
    /// and SpatialContains both become Contains.
    /// </summary>
    static Dictionary<string, string> _SqlFunctionNameMap = new Dictionary<string, string>();
    /// <summary>
    /// Canonical name to a handler that writes the complete SQL for the call, used where a plain
    /// rename cannot express argument order, extra constants or CASE logic.
    /// </summary>
    static Dictionary<string, FunctionHandler> _SqlFunctionMap = new Dictionary<string, FunctionHandler>();
    /// <summary>
    /// Operator-style handlers keyed by lowercase names: "like" and the full-text MATCH name.
    /// </summary>
    static Dictionary<string, FunctionHandler> _SqlOperatorFunctionMap = new Dictionary<string, FunctionHandler>();
    /// <summary>
    /// Maps BigCount onto the ordinary count aggregate.
    /// </summary>
    static Dictionary<string, string> _FunctionAliasMap = new Dictionary<string, string>();
    
    /// <summary>
    /// Canonical names listed here as not supported by this translator; only the six sub-day Diff*
    /// functions are added.
    /// </summary>
    static List<string> _UnsupportedFunctionNames = new List<string>();
    /// <summary>
    /// Nothing is added to this list in the static constructor, so GetRestrictedFunctionNames
    /// returns an empty list.
    /// </summary>
    static List<string> _RestrictedFunctionNames = new List<string>();

    /// <summary>
    /// Runs once before the first use of the type. Dictionary.Add throws on a repeated key, so
    /// adding a name already present in the same table makes type initialization fail and the
    /// translator unusable.
    /// </summary>
    static SqliteFunctionTranslator()
    {
      _FunctionAliasMap.Add("BigCount","count");
      _SqlFunctionNameMap.Add("ToLower", "ToLower");
      _SqlFunctionNameMap.Add("ToUpper", "ToUpper");
      _SqlFunctionNameMap.Add("Substring", "substr");
      _SqlFunctionMap.Add("CurrentDateTime", new FunctionHandler(GetCurrentDateTime));
      _SqlFunctionMap.Add("CurrentUtcDateTime", new FunctionHandler(GetUtcDateTime));
      _SqlFunctionMap.Add("Concat", new FunctionHandler(GetConcat));
      _SqlFunctionMap.Add("Left", new FunctionHandler(GetLeft));
      _SqlFunctionMap.Add("Right", new FunctionHandler(GetRight));

      _SqlFunctionMap.Add("Year", new FunctionHandler(GetYear));
      _SqlFunctionMap.Add("Month", new FunctionHandler(GetMonth));
      _SqlFunctionMap.Add("Day", new FunctionHandler(GetDay));
      _SqlFunctionMap.Add("Hour", new FunctionHandler(GetHour));
      _SqlFunctionMap.Add("Minute", new FunctionHandler(GetMinute));
      _SqlFunctionMap.Add("Second", new FunctionHandler(GetSecond));
      // SQLite's date() keeps only the YYYY-MM-DD part, which drops the time of day.
      _SqlFunctionNameMap.Add("TruncateTime", "date");
      _SqlFunctionMap.Add("DayOfYear", new FunctionHandler(GetDayOfYear));
      _SqlFunctionMap.Add("StartsWith", new FunctionHandler(GetStartsWith));
      _SqlFunctionMap.Add("Contains", new FunctionHandler(GetContains));
      _SqlFunctionMap.Add("EndsWith", new FunctionHandler(GetEndsWith));
      _SqlFunctionMap.Add("Truncate", new FunctionHandler(GetTruncate));
      _UnsupportedFunctionNames.Add("DiffHours");
      _UnsupportedFunctionNames.Add("DiffMinutes");
      _UnsupportedFunctionNames.Add("DiffSeconds");
      _UnsupportedFunctionNames.Add("DiffMilliseconds");
      _UnsupportedFunctionNames.Add("DiffMicroseconds");
      _UnsupportedFunctionNames.Add("DiffNanoseconds");

      // The condition forms are renamed to the same SQL function names that GetContains,
      // GetStartsWith and GetEndsWith write.
      _SqlFunctionNameMap.Add("ContainsCondition", "Contains");
      _SqlFunctionNameMap.Add("StartsWithCondition", "StartsWith");
      _SqlFunctionNameMap.Add("EndsWithCondition", "EndsWith");

      _SqlFunctionMap.Add("IsNullOrWhiteSpace", new FunctionHandler(GetIsNullOrWhiteSpace));
      _SqlFunctionMap.Add("DayOfWeek", new FunctionHandler(GetDayOfWeek));
      _SqlFunctionMap.Add("Ticks", new FunctionHandler(GetTicks));
      _SqlFunctionMap.Add("Today", new FunctionHandler(GetToday));

      // These two keys carry the "Math." prefix, unlike the other entries.
      _SqlFunctionMap.Add("Math.Max", new FunctionHandler(GetMathMax));
      _SqlFunctionMap.Add("Math.Min", new FunctionHandler(GetMathMin));

      _SqlFunctionNameMap.Add("Sqrt", "Sqrt");
      _SqlFunctionNameMap.Add("Log", "Log");
      _SqlFunctionNameMap.Add("Log10", "Log10");
      _SqlFunctionNameMap.Add("Sin", "Sin");
      _SqlFunctionNameMap.Add("Cos", "Cos");
      _SqlFunctionNameMap.Add("Tan", "Tan");
      _SqlFunctionNameMap.Add("Asin", "Asin");
      _SqlFunctionNameMap.Add("Acos", "Acos");
      _SqlFunctionNameMap.Add("Atan", "Atan");

      _SqlOperatorFunctionMap.Add("like", new FunctionHandler(TranslateLike));
      _SqlOperatorFunctionMap.Add(FtsAuxiliaryNames.Match, new FunctionHandler(GetMatchFts3Predicate));

      _SqlFunctionNameMap.Add("AsText", "AsText");
      _SqlFunctionNameMap.Add("AsExtendedText", "AsEWKT");
      _SqlFunctionNameMap.Add("AsBinary", "AsBinary");
      _SqlFunctionNameMap.Add("AsGml", "AsGml");
      _SqlFunctionNameMap.Add("GeometryFromBinary", "GeomFromWKB");
      _SqlFunctionNameMap.Add("GeometryFromText", "GeomFromText");
      _SqlFunctionNameMap.Add("GeographyFromBinary", "GeomFromWKB");
      _SqlFunctionNameMap.Add("GeographyFromText", "GeomFromText");
      _SqlFunctionNameMap.Add("GeometryFromGml", "GeomFromGML");
      _SqlFunctionNameMap.Add("GeographyFromGml", "GeomFromGML");
      _SqlFunctionNameMap.Add("SpatialFromExtendedText", "GeomFromEWKT");
      _SqlFunctionNameMap.Add("CoordinateSystemId", "SRID");
      _SqlFunctionMap.Add("SpatialTypeName", new FunctionHandler(GetSpatialTypeName));
      // Longitude and Latitude share X and Y with the planar coordinate names, so geography and
      // geometry read the same SQL functions.
      _SqlFunctionNameMap.Add("XCoordinate", "X");
      _SqlFunctionNameMap.Add("Longitude", "X");
      _SqlFunctionNameMap.Add("YCoordinate", "Y");
      _SqlFunctionNameMap.Add("Latitude", "Y");
      _SqlFunctionNameMap.Add("Elevation", "Z");
      _SqlFunctionNameMap.Add("Measure", "M");
      _SqlFunctionNameMap.Add("SpatialDimension", "Dimension");
      _SqlFunctionNameMap.Add("IsValidGeometry", "IsValid");
      _SqlFunctionNameMap.Add("IsSimpleGeometry", "IsSimple");
      _SqlFunctionNameMap.Add("Area", "Area");
      _SqlFunctionNameMap.Add("SpatialLength", "GLength");
      _SqlFunctionNameMap.Add("IsClosedSpatial", "IsClosed");
      _SqlFunctionNameMap.Add("IsEmptySpatial", "IsEmpty");
      _SqlFunctionNameMap.Add("IsRing", "IsRing");
      _SqlFunctionNameMap.Add("SpatialEnvelope", "Envelope");
      _SqlFunctionNameMap.Add("SpatialElementCount", "NumGeometries");
      // The three *At functions need handlers instead of renames because their index argument is
      // shifted by one.
      _SqlFunctionMap.Add("SpatialElementAt", new FunctionHandler(GetSpatialElementAt));
      _SqlFunctionNameMap.Add("PointCount", "NumPoints");
      _SqlFunctionMap.Add("PointAt", new FunctionHandler(GetPointAt));
      _SqlFunctionNameMap.Add("StartPoint", "StartPoint");
      _SqlFunctionNameMap.Add("EndPoint", "EndPoint");
      _SqlFunctionNameMap.Add("SpatialBuffer", "Buffer");
      _SqlFunctionNameMap.Add("Centroid", "Centroid");
      _SqlFunctionNameMap.Add("PointOnSurface", "PointOnSurface");
      _SqlFunctionNameMap.Add("SpatialConvexHull", "ConvexHull");
      _SqlFunctionNameMap.Add("SpatialBoundary", "Boundary");
      _SqlFunctionNameMap.Add("ExteriorRing", "ExteriorRing");
      _SqlFunctionNameMap.Add("InteriorRingCount", "NumInteriorRing");
      _SqlFunctionMap.Add("InteriorRingAt", new FunctionHandler(GetInteriorRingAt));
      _SqlFunctionNameMap.Add("Distance", "Distance");
      _SqlFunctionNameMap.Add("SpatialIntersection", "Intersection");
      _SqlFunctionNameMap.Add("SpatialIntersects", "Intersects");
      _SqlFunctionNameMap.Add("SpatialUnion", "GUnion");
      _SqlFunctionNameMap.Add("SpatialDifference", "Difference");
      _SqlFunctionNameMap.Add("SpatialSymmetricDifference", "SymDifference");
      _SqlFunctionNameMap.Add("SpatialEquals", "Equals");
      _SqlFunctionNameMap.Add("SpatialDisjoint", "Disjoint");
      _SqlFunctionNameMap.Add("SpatialContains", "Contains");
      _SqlFunctionNameMap.Add("SpatialTouches", "Touches");
      _SqlFunctionNameMap.Add("SpatialOverlaps", "Overlaps");
      _SqlFunctionNameMap.Add("SpatialWithin", "Within");
      _SqlFunctionNameMap.Add("SpatialRelate", "Relate");
      _SqlFunctionNameMap.Add("SpatialCrosses", "Crosses");
    }

    /// <summary>
    /// Each override returns the shared static instance rather than a copy, so any change made
    /// through it affects every translator.
    /// </summary>
    protected override Dictionary<string, string> GetFunctionNameMap()
    {
      return _SqlFunctionNameMap;
    }

    protected override Dictionary<string, FunctionHandler> GetPrimaryHandlers()
    {
      return _SqlFunctionMap;
    }

    protected override Dictionary<string, FunctionHandler> GetSecondaryHandlers()
    {
      return _SqlOperatorFunctionMap;
    }    

    protected override Dictionary<string, string> GetFunctionAliasMap()
    {
      return _FunctionAliasMap;
    }

    protected override List<string> GetUnsupportedFunctionNames()
    {
      return _UnsupportedFunctionNames;
    }

    protected override List<string> GetRestrictedFunctionNames()
    {
      return _RestrictedFunctionNames;
    }

    /// <summary>
    /// Ignores the call's arguments and uses SQLite's 'localtime' modifier to turn the current UTC
    /// time into the server's local time.
    /// </summary>
    private static IRelationalCommandBuilder GetCurrentDateTime(SqlGeneratorBase context, DbMutableFunction function)
    {
      IRelationalCommandBuilder tsql = GetCommandBuilder(context);
      tsql.Append("datetime('now','localtime')");
      return tsql;
    }
    /// <summary>
    /// Without a modifier, SQLite's datetime('now') yields UTC, which distinguishes this from
    /// GetCurrentDateTime.
    /// </summary>
    private static IRelationalCommandBuilder GetUtcDateTime(SqlGeneratorBase context, DbMutableFunction function)
    {
      IRelationalCommandBuilder tsql = GetCommandBuilder(context);
      tsql.Append("datetime('now')");
      return tsql;
    }
    private static IRelationalCommandBuilder GetYear(SqlGeneratorBase context, DbMutableFunction function)
    {
      return GetDateFunction("Y", context, function.Arguments[0]);
    }

    private static IRelationalCommandBuilder GetMonth(SqlGeneratorBase context, DbMutableFunction function)
    {
      return GetDateFunction("m", context, function.Arguments[0]);
    }

    private static IRelationalCommandBuilder GetDay(SqlGeneratorBase context, DbMutableFunction function)
    {
      return GetDateFunction("d", context, function.Arguments[0]);
    }

    private static IRelationalCommandBuilder GetHour(SqlGeneratorBase context, DbMutableFunction function)
    {
      return GetDateFunction("H", context, function.Arguments[0]);
    }

    private static IRelationalCommandBuilder GetMinute(SqlGeneratorBase context, DbMutableFunction function)
    {
      // strftime codes are case sensitive: "M" is minutes, while GetMonth uses "m" for the month.
      return GetDateFunction("M", context, function.Arguments[0]);
    }

    private static IRelationalCommandBuilder GetSecond(SqlGeneratorBase context, DbMutableFunction function)
    {
      return GetDateFunction("S", context, function.Arguments[0]);
    }

    /// <summary>
    /// Writes strftime('%&lt;format&gt;', &lt;date&gt;) followed by a multiplication by 1. strftime
    /// returns text, and the multiplication turns it into a number: for GetMonth on '2020-03-05',
    /// strftime gives '03' and '03' * 1 gives 3. Only Arguments[0] is read, so the call must have
    /// at least one argument.
    /// </summary>
    private static IRelationalCommandBuilder GetDateFunction(string format, SqlGeneratorBase context, SqlExpression date)
    {
      IRelationalCommandBuilder tsql = GetCommandBuilder(context);

      tsql.Append("strftime('%");
      tsql.Append(format);
      tsql.Append("'");
      tsql.Append(ServiceRegistry.GetSqlFormatOptions().ArgumentSeparator);
          
      VisitArgument(date, context, tsql);

      tsql.Append(")");

      // The "* 1" is not bracketed together with strftime, so it takes part in the surrounding
      // expression at multiplication precedence.
      tsql.Append(ServiceRegistry.GetSqlFormatOptions().MultiplyOperator);
      tsql.Append("1");

      return tsql;
    }

    /// <summary>
    /// Joins exactly the first two arguments with the concatenation operator; the call must have at
    /// least two arguments.
    /// </summary>
    private static IRelationalCommandBuilder GetConcat(SqlGeneratorBase context, DbMutableFunction function)
    {
      IRelationalCommandBuilder tsql = GetCommandBuilder(context);

      VisitArgument(function.Arguments[0], context, tsql);
      tsql.Append(ServiceRegistry.GetSqlFormatOptions().ConcatOperator);
      VisitArgument(function.Arguments[1], context, tsql);

      return tsql;
    }

    /// <summary>
    /// SQLite substr positions start at 1, so substr(s, 1, n) takes the first n characters:
    /// Left('abcdef', 3) becomes substr('abcdef', 1, 3), which gives 'abc'.
    /// </summary>
    private static IRelationalCommandBuilder GetLeft(SqlGeneratorBase context, DbMutableFunction function)
    {
	    IRelationalCommandBuilder tsql = GetCommandBuilder(context);

	    tsql.Append("substr(");

      VisitArgument(function.Arguments[0], context, tsql);
      tsql.Append(ServiceRegistry.GetSqlFormatOptions().ArgumentSeparator);

      tsql.Append("1");
      tsql.Append(ServiceRegistry.GetSqlFormatOptions().ArgumentSeparator);

      VisitArgument(function.Arguments[1], context, tsql);
      tsql.Append(")");

      return tsql;
    }

    /// <summary>
    /// Emits CASE WHEN LENGTH(s) &gt; (n) THEN SUBSTR(s, -(n), n) ELSE s END. A negative start
    /// counts from the end, so Right('abcdef', 2) gives SUBSTR('abcdef', -2, 2), which is 'ef'.
    /// When n is at least the length, the whole string is returned unchanged. The string appears
    /// three times and the count appears three times in the SQL.
    /// </summary>
    private static IRelationalCommandBuilder GetRight(SqlGeneratorBase context, DbMutableFunction function)
    {
      IRelationalCommandBuilder tsql = GetCommandBuilder(context);

      tsql.Append("(CASE WHEN LENGTH(");
      VisitArgument(function.Arguments[0], context, tsql);
      tsql.Append(")");
      tsql.Append(ServiceRegistry.GetSqlFormatOptions().GreaterOperator);
      tsql.Append("(");
      VisitArgument(function.Arguments[1], context, tsql);
      tsql.Append(") THEN ");

      tsql.Append("SUBSTR(");
      VisitArgument(function.Arguments[0], context, tsql);
      tsql.Append(ServiceRegistry.GetSqlFormatOptions().ArgumentSeparator);
      // Brackets around the count make the minus negate a whole expression such as a + b, not only
      // its first term.
      tsql.Append("-(");
      VisitArgument(function.Arguments[1], context, tsql);
      tsql.Append(")");
      tsql.Append(ServiceRegistry.GetSqlFormatOptions().ArgumentSeparator);
      VisitArgument(function.Arguments[1], context, tsql);
      tsql.Append(")");

      tsql.Append(" ELSE ");
      VisitArgument(function.Arguments[0], context, tsql);
      tsql.Append(" END)");
      
      return tsql;
    }
    
    private static IRelationalCommandBuilder GetDayOfYear(SqlGeneratorBase context, DbMutableFunction function)
    {
      return GetDateFunction("j", context, function.Arguments[0]);
    }

    /// <summary>
    /// The SQL call receives the arguments in reverse order, second then first; GetContains and
    /// GetEndsWith swap them the same way.
    /// </summary>
    private static IRelationalCommandBuilder GetStartsWith(SqlGeneratorBase context, DbMutableFunction function)
    {
      IRelationalCommandBuilder tsql = GetCommandBuilder(context);

      tsql.Append("StartsWith(");
      VisitArgument(function.Arguments[1], context, tsql);
      tsql.Append(ServiceRegistry.GetSqlFormatOptions().ArgumentSeparator);
      VisitArgument(function.Arguments[0], context, tsql);
      tsql.Append(")");

      return tsql;
    }

    private static IRelationalCommandBuilder GetContains(SqlGeneratorBase context, DbMutableFunction function)
    {
      IRelationalCommandBuilder tsql = GetCommandBuilder(context);

      tsql.Append("Contains(");
      VisitArgument(function.Arguments[1], context, tsql);
      tsql.Append(ServiceRegistry.GetSqlFormatOptions().ArgumentSeparator);
      VisitArgument(function.Arguments[0], context, tsql);
      tsql.Append(")");

      return tsql;
    }

    private static IRelationalCommandBuilder GetEndsWith(SqlGeneratorBase context, DbMutableFunction function)
    {
      IRelationalCommandBuilder tsql = GetCommandBuilder(context);

      tsql.Append("EndsWith(");
      VisitArgument(function.Arguments[1], context, tsql);
      tsql.Append(ServiceRegistry.GetSqlFormatOptions().ArgumentSeparator);
      VisitArgument(function.Arguments[0], context, tsql);
      tsql.Append(")");

      return tsql;
    }

    /// <summary>
    /// Always writes two arguments to Truncate: the value and a digit count, which defaults to 0
    /// when the call has one argument, so Truncate(x) becomes Truncate(x, 0).
    /// </summary>
    private static IRelationalCommandBuilder GetTruncate(SqlGeneratorBase context, DbMutableFunction function)
    {
      IRelationalCommandBuilder tsql = GetCommandBuilder(context);

      tsql.Append("Truncate(");
      VisitArgument(function.Arguments[0], context, tsql);
      if (function.Arguments.Count > 1)
      {
        tsql.Append(ServiceRegistry.GetSqlFormatOptions().ArgumentSeparator);
        VisitArgument(function.Arguments[1], context, tsql);
      }
      else
      {
        tsql.Append(ServiceRegistry.GetSqlFormatOptions().ArgumentSeparator);
        tsql.Append("0");
      }
      
      tsql.Append(")");

      return tsql;
    }

    /// <summary>
    /// Produces "(&lt;arg&gt; IS NULL OR trim(&lt;arg&gt;) = '')". The argument is emitted twice; the
    /// brackets keep a NOT or AND around the call applying to the whole test.
    /// </summary>
    private static IRelationalCommandBuilder GetIsNullOrWhiteSpace(SqlGeneratorBase context, DbMutableFunction function)
    {
      IRelationalCommandBuilder tsql = GetCommandBuilder(context);
      
      tsql.Append("(");
      VisitArgument(function.Arguments[0], context, tsql);
      // SQLite's one-argument trim strips space characters from both ends, so a value of '   '
      // compares equal to ''.
      tsql.Append(" IS NULL OR trim(");
      VisitArgument(function.Arguments[0], context, tsql);
      tsql.Append(")");
      tsql.Append(ServiceRegistry.GetSqlFormatOptions().EqualOperator);
      tsql.Append("'')");

      return tsql;
    }

    /// <summary>
    /// In SQLite, %w gives 0 to 6 with Sunday as 0, converted to a number by GetDateFunction.
    /// </summary>
    private static IRelationalCommandBuilder GetDayOfWeek(SqlGeneratorBase context, DbMutableFunction function)
    {
      return GetDateFunction("w", context, function.Arguments[0]);
    }

    /// <summary>
    /// Emits (julianday(d) - 1721425.5) * TicksPerDay. julianday gives a fractional day count, and
    /// the result is that count less the constant, scaled to ticks. A difference of 1.5 days gives
    /// 1.5 * 864000000000, which is 1296000000000.
    /// </summary>
    private static IRelationalCommandBuilder GetTicks(SqlGeneratorBase context, DbMutableFunction function)
    {
      IRelationalCommandBuilder tsql = GetCommandBuilder(context);
      tsql.Append("(julianday(");
      VisitArgument(function.Arguments[0], context, tsql);
      tsql.Append(")");
      tsql.Append(ServiceRegistry.GetSqlFormatOptions().MinusOperator);
      tsql.Append("1721425.5)");
      tsql.Append(ServiceRegistry.GetSqlFormatOptions().MultiplyOperator);
      // The invariant culture keeps the digits of the tick constant independent of the current
      // culture's number format.
      tsql.Append(TimeSpan.TicksPerDay.ToString(CultureInfo.InvariantCulture));
      return tsql;
    }

    /// <summary>
    /// 'localtime' is applied before 'start of day', so the result is local midnight rather than
    /// UTC midnight. It is formatted as text with %f giving seconds to three decimals, so the time
    /// reads 00:00:00.000.
    /// </summary>
    private static IRelationalCommandBuilder GetToday(SqlGeneratorBase context, DbMutableFunction function)
    {
      IRelationalCommandBuilder tsql = GetCommandBuilder(context);
      tsql.Append("strftime('%Y-%m-%d %H:%M:%f', 'now', 'localtime', 'start of day')");
      return tsql;
    }

    /// <summary>
    /// SQLite's multi-argument max is the scalar form, not the aggregate, and yields NULL if any
    /// argument is NULL.
    /// </summary>
    private static IRelationalCommandBuilder GetMathMax(SqlGeneratorBase context, DbMutableFunction function)
    {
      IRelationalCommandBuilder tsql = GetCommandBuilder(context);

      tsql.Append("max(");
      VisitArgument(function.Arguments[0], context, tsql);
      tsql.Append(ServiceRegistry.GetSqlFormatOptions().ArgumentSeparator);
      VisitArgument(function.Arguments[1], context, tsql);
      tsql.Append(")");

      return tsql;
    }
    /// <summary>
    /// Like max, the two-argument scalar min yields NULL if either argument is NULL.
    /// </summary>
    private static IRelationalCommandBuilder GetMathMin(SqlGeneratorBase context, DbMutableFunction function)
    {
      IRelationalCommandBuilder tsql = GetCommandBuilder(context);

      tsql.Append("min(");
      VisitArgument(function.Arguments[0], context, tsql);
      tsql.Append(ServiceRegistry.GetSqlFormatOptions().ArgumentSeparator);
      VisitArgument(function.Arguments[1], context, tsql);
      tsql.Append(")");

      return tsql;
    }

    /// <summary>
    /// Writes "&lt;arg0&gt; MATCH &lt;arg1&gt;" without brackets, so it is placed as a bare
    /// predicate in the surrounding SQL.
    /// </summary>
    private static IRelationalCommandBuilder GetMatchFts3Predicate(SqlGeneratorBase context, DbMutableFunction function)
    {
      IRelationalCommandBuilder tsql = GetCommandBuilder(context);

      VisitArgument(function.Arguments[0], context, tsql);
      tsql.Append(" MATCH ");
      VisitArgument(function.Arguments[1], context, tsql);

      return tsql;
    }

    /// <summary>
    /// Turns the upper-case result of GeometryType into the mixed-case type name that callers
    /// expect through a CASE lookup.
    /// </summary>
    private static IRelationalCommandBuilder GetSpatialTypeName(SqlGeneratorBase context, DbMutableFunction function)
    {
      IRelationalCommandBuilder tsql = GetCommandBuilder(context);

      tsql.Append("CASE RTRIM(GeometryType(");
      VisitArgument(function.Arguments[0], context, tsql);
      tsql.Append(")");

      tsql.Append(ServiceRegistry.GetSqlFormatOptions().ArgumentSeparator);
      // RTRIM with ' ZM' removes any trailing spaces, Z and M characters, so 'LINESTRING ZM'
      // becomes 'LINESTRING' and is reported as 'LineString'; none of the listed base names end in
      // those characters.
      tsql.Append("' ZM')").AppendLine();
      tsql.Append("  WHEN 'POINT' THEN 'Point'").AppendLine();
      tsql.Append("  WHEN 'LINESTRING' THEN 'LineString'").AppendLine();
      tsql.Append("  WHEN 'POLYGON' THEN 'Polygon'").AppendLine();
      tsql.Append("  WHEN 'MULTIPOINT' THEN 'MultiPoint'").AppendLine();
      tsql.Append("  WHEN 'MULTILINESTRING' THEN 'MultiLineString'").AppendLine();
      tsql.Append("  WHEN 'MULTIPOLYGON' THEN 'MultiPolygon'").AppendLine();
      tsql.Append("  WHEN 'GEOMETRYCOLLECTION' THEN 'GeometryCollection'").AppendLine();
      // The CASE has no ELSE, so any type name not listed yields NULL.
      tsql.Append("END");

      return tsql;
    }

    /// <summary>
    /// Adds one to the index argument, writing GeometryN(g, i + 1), so an index of 0 is sent as 0 +
    /// 1; the addition is not bracketed around the index expression.
    /// </summary>
    private static IRelationalCommandBuilder GetSpatialElementAt(SqlGeneratorBase context, DbMutableFunction function)
    {
      IRelationalCommandBuilder tsql = GetCommandBuilder(context);

      tsql.Append("GeometryN(");
      VisitArgument(function.Arguments[0], context, tsql);
      tsql.Append(ServiceRegistry.GetSqlFormatOptions().ArgumentSeparator);
      VisitArgument(function.Arguments[1], context, tsql);
      tsql.Append(ServiceRegistry.GetSqlFormatOptions().AdditionOperator);
      tsql.Append("1)");

      return tsql;
    }

    /// <summary>
    /// Same one-step index shift as GetSpatialElementAt, applied to PointN.
    /// </summary>
    private static IRelationalCommandBuilder GetPointAt(SqlGeneratorBase context, DbMutableFunction function)
    {
      IRelationalCommandBuilder tsql = GetCommandBuilder(context);

      tsql.Append("PointN(");
      VisitArgument(function.Arguments[0], context, tsql);
      tsql.Append(ServiceRegistry.GetSqlFormatOptions().ArgumentSeparator);
      VisitArgument(function.Arguments[1], context, tsql);
      tsql.Append(ServiceRegistry.GetSqlFormatOptions().AdditionOperator);
      tsql.Append("1)");

      return tsql;
    }

    /// <summary>
    /// Same one-step index shift as GetSpatialElementAt, applied to InteriorRingN.
    /// </summary>
    private static IRelationalCommandBuilder GetInteriorRingAt(SqlGeneratorBase context, DbMutableFunction function)
    {
      IRelationalCommandBuilder tsql = GetCommandBuilder(context);

      tsql.Append("InteriorRingN(");
      VisitArgument(function.Arguments[0], context, tsql);
      tsql.Append(ServiceRegistry.GetSqlFormatOptions().ArgumentSeparator);
      VisitArgument(function.Arguments[1], context, tsql);
      tsql.Append(ServiceRegistry.GetSqlFormatOptions().AdditionOperator);
      tsql.Append("1)");

      return tsql;
    }
  }
}
