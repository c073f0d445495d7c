/*
 * Translates .NET member accesses in EF Core queries into calls to EDM functions. Translate first
 * dispatches on the member's declaring type (string, DateTime, DateTimeOffset, TimeSpan), then on
 * the member name. A member that matches nothing goes to the virtual TranslateFallback, which
 * returns null by default, leaving it untranslated here. Every match goes through
 * TranslateToEdmFunction, which builds the call, appends the translated instance and applies
 * default type mappings.
 */
namespace Devart.Common.Entity
{
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Query;
using Microsoft.EntityFrameworkCore.Query.SqlExpressions;

class MemberTranslator : IMemberTranslator
{
  public MemberTranslator(ISqlExpressionFactory sqlExpressionFactory)
  {
    SqlExpressionFactory = sqlExpressionFactory;
  }

  /// <inheritdoc />
  public SqlExpression Translate(SqlExpression instance, MemberInfo member, Type returnType, IDiagnosticsLogger<DbLoggerCategory.Query> logger)
  {
    var candidate = new MemberTranslationArgs(instance, member, returnType);

    // The type dispatch comes first and the fallback runs only when it returns null, so a subclass
    // cannot use TranslateFallback to replace a member already handled there.
    return (SqlExpression)TranslateByDeclaringType(candidate)
           ?? TranslateFallback(candidate);
  }

  protected virtual SqlExpression TranslateFallback(MemberTranslationArgs candidate)
  {
    return null;
  }

  private DbFunctionExpression TranslateByDeclaringType(MemberTranslationArgs candidate)
  {
    var member = candidate.Member;
    var declaringType = member.DeclaringType;

    // Declaring types are compared exactly, so a member declared on any other type returns null
    // here.
    if (declaringType == typeof(String))
      return TranslateString(candidate, member);
    if (declaringType == typeof(DateTime))
      return TranslateDateTime(candidate, member);
    if (declaringType == typeof(DateTimeOffset))
      return TranslateDateTimeOffset(candidate, member);
    if (declaringType == typeof(TimeSpan))
      return TranslateTimeSpan(candidate, member);
    return null;
  }

  private DbFunctionExpression TranslateString(MemberTranslationArgs candidate, MemberInfo member)
  {
    if (member.Name == "Length")
      return TranslateToEdmFunction("Length", candidate, true);
    return null;
  }

  private DbFunctionExpression TranslateDateTime(MemberTranslationArgs candidate, MemberInfo member)
  {
    // Static members such as Now have no instance, so the EDM call gets no argument and useValueOf
    // is false. Instance members such as Year pass true.
    if (member.Name == "Now")
      return TranslateToEdmFunction("CurrentDateTime", candidate, false);
    if (member.Name == "UtcNow")
      return TranslateToEdmFunction("CurrentUtcDateTime", candidate, false);
    if (member.Name == "Today" && SupportsTodayFunction)
      return TranslateToEdmFunction("Today", candidate, false);
    if (member.Name == "Date")
      return TranslateToEdmFunction("TruncateTime", candidate, true);
    if (member.Name == "Year")
      return TranslateToEdmFunction("Year", candidate, true);
    if (member.Name == "Month")
      return TranslateToEdmFunction("Month", candidate, true);
    if (member.Name == "Day")
      return TranslateToEdmFunction("Day", candidate, true);
    if (member.Name == "Hour")
      return TranslateToEdmFunction("Hour", candidate, true);
    if (member.Name == "Minute")
      return TranslateToEdmFunction("Minute", candidate, true);
    if (member.Name == "Second")
      return TranslateToEdmFunction("Second", candidate, true);
    if (member.Name == "Millisecond")
      return TranslateToEdmFunction("Millisecond", candidate, true);
    if (member.Name == "Microsecond")
      return TranslateToEdmFunction("Microsecond", candidate, true);
    if (member.Name == "DayOfYear")
      return TranslateToEdmFunction("DayOfYear", candidate, true);
    if (member.Name == "DayOfWeek" && SupportsDayOfWeek)
      return TranslateToEdmFunction("DayOfWeek", candidate, true);
    if (member.Name == "Ticks" && SupportsTicks)
      return TranslateToEdmFunction("Ticks", candidate, true);
    return null;
  }

  /// <summary>
  /// The three Supports flags default to false, which keeps Today, DayOfWeek and Ticks untranslated
  /// unless a subclass overrides them to true.
  /// </summary>
  protected virtual bool SupportsTodayFunction
  {
    get { return false; }
  }

  protected virtual bool SupportsDayOfWeek
  {
    get { return false; }
  }

  protected virtual bool SupportsTicks
  {
    get { return false; }
  }

  /// <summary>
  /// Covers fewer members than DateTime: UtcNow, DayOfWeek and Ticks are not translated for
  /// DateTimeOffset.
  /// </summary>
  private DbFunctionExpression TranslateDateTimeOffset(MemberTranslationArgs candidate, MemberInfo member)
  {
    if (member.Name == "Now")
      return TranslateToEdmFunction("CurrentDateTimeOffset", candidate, false);
    if (member.Name == "DayOfYear")
      return TranslateToEdmFunction("DayOfYear", candidate, true);
    if (member.Name == "Date")
      return TranslateToEdmFunction("TruncateTime", candidate, true);
    if (member.Name == "Year")
      return TranslateToEdmFunction("Year", candidate, true);
    if (member.Name == "Month")
      return TranslateToEdmFunction("Month", candidate, true);
    if (member.Name == "Day")
      return TranslateToEdmFunction("Day", candidate, true);
    if (member.Name == "Hour")
      return TranslateToEdmFunction("Hour", candidate, true);
    if (member.Name == "Minute")
      return TranslateToEdmFunction("Minute", candidate, true);
    if (member.Name == "Second")
      return TranslateToEdmFunction("Second", candidate, true);
    if (member.Name == "Millisecond")
      return TranslateToEdmFunction("Millisecond", candidate, true);
    if (member.Name == "Microsecond")
      return TranslateToEdmFunction("Microsecond", candidate, true);
    return null;
  }

  /// <summary>
  /// Only Hours, Minutes and Seconds are mapped, to Hour, Minute and Second, and they use the
  /// default useValueOf of true.
  /// </summary>
  private DbFunctionExpression TranslateTimeSpan(MemberTranslationArgs candidate, MemberInfo member)
  {
    if (member.Name == "Hours")
      return TranslateToEdmFunction("Hour", candidate);
    if (member.Name == "Minutes")
      return TranslateToEdmFunction("Minute", candidate);
    if (member.Name == "Seconds")
      return TranslateToEdmFunction("Second", candidate);
    return null;
  }

  /// <summary>
  /// For example, DateTime.Now gives Edm.CurrentDateTime with no arguments, while x.Year gives
  /// Edm.Year with the translated x as its added argument. The primitive kind of the CLR return
  /// type sets the call's result type.
  /// </summary>
  protected DbFunctionExpression TranslateToEdmFunction(string functionName, MemberTranslationArgs candidate, bool useValueOf = true)
  {
    var typeKind = TypeHelpers.GetPrimitiveKind(candidate.ReturnType);

    DbFunctionExpression call;
    switch (typeKind)
    {
      // Enum and Dictionary kinds also pass the CLR return type, since the kind alone names no
      // concrete type. Other kinds pass null.
      case PrimitiveTypeKind.Enum:
      case PrimitiveTypeKind.Dictionary:
        call = DbFunctionCallExpression.Create("Edm", functionName, typeKind, candidate.ReturnType, useValueOf);
        break;

      default:
        call = DbFunctionCallExpression.Create("Edm", functionName, typeKind, null, useValueOf);
        break;
    }
    if (candidate.Instance != null)
      call.Arguments.Add(candidate.Instance);
    // Walks every argument, including any that Create added, so each one gets a type mapping from
    // the factory.
    for (var i = 0; i < call.Arguments.Count; i++)
    {
      call.Arguments[i] = SqlExpressionFactory.ApplyDefaultTypeMapping(call.Arguments[i]);
    }
    return call;
  }

  /// <summary>
  /// Bundles the three Translate inputs so the dispatch helpers can pass a single value.
  /// </summary>
  protected struct MemberTranslationArgs
  {
    public SqlExpression Instance;
    public MemberInfo Member;
    public Type ReturnType;

    public MemberTranslationArgs(SqlExpression instance, MemberInfo member, Type returnType)
    {
      Instance = instance;
      Member = member;
      ReturnType = returnType;
    }
  }

  /// <summary>
  /// Set once in the constructor and used to type-map the arguments of every generated call.
  /// </summary>
  protected ISqlExpressionFactory SqlExpressionFactory { get; private set; }
}
}
