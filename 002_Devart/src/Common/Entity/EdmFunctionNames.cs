/*
 * Gathers constants that name query functions and spatial reference ids. EdmFunctionNames holds
 * canonical function names in the Edm namespace. The translator uses Namespace as its default
 * function namespace and BitwiseAnd for HasFlag, and many of its literal function names match
 * these values. SpatialReferenceIds keeps Default at 0 and Unknown at -1 beside the WGS84 id.
 * AggregateFunctionNames pairs descriptive identifiers with short stored names.
 */
using System;

namespace Devart.Common.Entity
{
  /// <summary>
  /// Specifies the Store Spatial Reference Identifier for Geometry and Geography Entity Data Model types.
  /// </summary>
  internal static class SpatialReferenceIds
  {
    /// <summary>
    /// Default value.
    /// </summary>
    public const int Default = 0;
    /// <summary>
    /// Id of the global coordinate system WGS84. World Geodetic System 1984, used in GPS.
    /// </summary>
    public const int Wgs84 = 4326;
    /// <summary>
    /// Stands for "unknown coordinate system".
    /// </summary>
    public const int Unknown = -1;
  }

  /// <summary>
  /// Defines constants for invariant function names.
  /// </summary>
  internal static class EdmFunctionNames
  {
    // The namespace that contains the invariant functions
    public const string Namespace = "Edm";
    // Math functions
    public const string Abs = "Abs";
    /// <summary>
    /// Round and Truncate are separate entries. The translator sends Math.Round and Math.Truncate,
    /// with all their arguments, to these names.
    /// </summary>
    public const string Round = "Round";
    public const string Truncate = "Truncate";
    public const string Floor = "Floor";
    public const string Ceiling = "Ceiling";
    /// <summary>
    /// Math.Pow is translated to this name, so the .NET and function names differ here.
    /// </summary>
    public const string Power = "Power";
    //
    // DateTime functions
    //
    public const string CurrentDateTime = "CurrentDateTime";
    public const string CurrentUtcDateTime = "CurrentUtcDateTime";
    public const string CurrentDateTimeOffset = "CurrentDateTimeOffset";
    /// <summary>
    /// The translator's DateTime table maps only the Add* instance methods, so no .NET call
    /// produces TruncateTime there.
    /// </summary>
    public const string TruncateTime = "TruncateTime";
    public const string Day = "Day";
    public const string Hour = "Hour";
    public const string Minute = "Minute";
    public const string Month = "Month";
    public const string Second = "Second";
    public const string Millisecond = "Millisecond";
    public const string Microsecond = "Microsecond";
    public const string Year = "Year";
    //
    // DateTime conversion functions
    //
    public const string CreateDateTime = "CreateDateTime";
    public const string CreateDateTimeOffset = "CreateDateTimeOffset";
    public const string CreateTime = "CreateTime";
    //
    // DateTimeOffset functions
    //
    public const string GetTotalOffsetMinutes = "GetTotalOffsetMinutes";
    //
    // DateTime and DateTimeOffset functions
    //
    public const string DiffYears = "DiffYears";
    public const string DiffMonths = "DiffMonths";
    public const string DiffDays = "DiffDays";
    public const string DiffHours = "DiffHours";
    public const string DiffMinutes = "DiffMinutes";
    public const string DiffSeconds = "DiffSeconds";
    public const string DiffNanoseconds = "DiffNanoseconds";
    public const string DiffMilliseconds = "DiffMilliseconds";
    public const string DiffMicroseconds = "DiffMicroseconds";
    /// <summary>
    /// These Add* names mirror DateTime's Add methods. The translator maps AddYears through
    /// AddMicroseconds to these values but never AddNanoseconds, a method DateTime does not have.
    /// </summary>
    public const string AddNanoseconds = "AddNanoseconds";
    public const string AddMicroseconds = "AddMicroseconds";
    public const string AddMilliseconds = "AddMilliseconds";
    public const string AddSeconds = "AddSeconds";
    public const string AddMinutes = "AddMinutes";
    public const string AddHours = "AddHours";
    public const string AddDays = "AddDays";
    public const string AddMonths = "AddMonths";
    public const string AddYears = "AddYears";
    public const string DayOfYear = "DayOfYear";
    //
    // Bitwise functions
    //
    public const string BitwiseAnd = "BitwiseAnd";
    /// <summary>
    /// BitwiseAnd above is what the HasFlag rewrite builds, with the enum value and the flag as its
    /// two arguments.
    /// </summary>
    public const string BitwiseNot = "BitwiseNot";
    public const string BitwiseOr = "BitwiseOr";
    public const string BitwiseXor = "BitwiseXor";
    //
    // Guid functions
    //
    public const string NewGuid = "NewGuid";
    // Primitive string functions
    public const string Concat = "Concat";
    public const string Contains = "Contains";
    public const string EndsWith = "EndsWith";
    public const string StringEquals = "StringEquals";
    /// <summary>
    /// IndexOf receives its arguments in swapped order: the searched value first, then the string.
    /// </summary>
    public const string IndexOf = "IndexOf";
    public const string Left = "Left";
    public const string Length = "Length";
    /// <summary>
    /// LTrim and RTrim receive string.TrimStart and TrimEnd, so the .NET and function names differ.
    /// </summary>
    public const string LTrim = "LTrim";
    public const string Replace = "Replace";
    public const string Reverse = "Reverse";
    public const string Right = "Right";
    public const string RTrim = "RTrim";
    public const string StartsWith = "StartsWith";
    public const string Substring = "Substring";
    public const string ToLower = "ToLower";
    public const string ToUpper = "ToUpper";
    public const string Trim = "Trim";
  }

  /// <summary>
  /// Defines constants for aggregate function names.
  /// </summary>
  internal static class AggregateFunctionNames
  {
    public const string Sum = "Sum";
    /// <summary>
    /// The stored names are short forms such as Min, Avg, StDev and VarP, so code must use these
    /// constants rather than the identifiers as text; Minimum becomes Min.
    /// </summary>
    public const string Minimum = "Min";
    public const string Maximum = "Max";
    public const string Average = "Avg";
    public const string Count = "Count";
    public const string BigCount = "BigCount";
    public const string StandardDeviation = "StDev";
    public const string PopulationStandardDeviation = "StDevP";
    public const string Variance = "Var";
    public const string PopulationVariance = "VarP";
  }
}
