/*
 * Translates .NET method calls found in LINQ queries into SQL function expressions for EF Core's
 * query pipeline. Translate tries its strategies in order: type-specific name tables with an
 * attribute fallback, then Enum.HasFlag, then ToString-style conversions, then a subclass hook.
 * The first non-null result wins, and null leaves the call for other translators. Most mappings
 * produce a DbFunctionExpression whose arguments are the call target followed by the call
 * arguments, each given its default type mapping. Many mappings are gated by virtual Supports*
 * properties that default to false, and ExtendedMethodCallTranslator turns a subset of them on.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.EntityFrameworkCore.Query;
using Microsoft.EntityFrameworkCore.Query.SqlExpressions;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

namespace Devart.Common.Entity
{

  /// <summary>
  /// This class provides methods to translate LINQ-queries in SQL-queries.
  /// </summary>
  internal class EntityMethodCallTranslator : IMethodCallTranslator
  {
    /// <summary>
    /// Set by the constructor through SetSqlExpressionFactory. Every translation path reads it
    /// through the SqlExpressionFactory property.
    /// </summary>
    private ISqlExpressionFactory _sqlExpressionFactory;

    /// <summary>
    /// Initializes a new EntityMethodCallTranslator.
    /// </summary>
    /// <param name="sqlExpressionFactory">ISqlExpressionFactory</param>
    public EntityMethodCallTranslator(ISqlExpressionFactory sqlExpressionFactory)
    {
      SetSqlExpressionFactory(sqlExpressionFactory);
    }

    /// <summary>
    /// Translates specified instance method and it's arguments into SqlExpression.
    /// </summary>
    /// <param name="instance">Call target</param>
    /// <param name="method">Instance method information</param>
    /// <param name="arguments">Method call arguments</param>
    /// <param name="logger"></param>
    /// <returns>SqlExpression instance</returns>
    public SqlExpression Translate(SqlExpression instance, MethodInfo method, IReadOnlyList<SqlExpression> arguments, Microsoft.EntityFrameworkCore.Diagnostics.IDiagnosticsLogger<Microsoft.EntityFrameworkCore.DbLoggerCategory.Query> logger)
    {
      Type methodType = method.DeclaringType;
      MethodCallInfo methodDescriptor = new MethodCallInfo(instance, method, arguments);

      SqlExpression result = (SqlExpression)TranslateCommon(methodDescriptor);

      // HasFlag is declared on System.Enum, so this check catches it for any enum. TranslateCommon
      // already returned null for it, because its attribute fallback only looks at static methods.
      if (result == null && methodType == typeof(Enum))
        result = TranslateEnumMethod(methodDescriptor);

      if (result == null)
        result = TranslateMethodByOtherMethodName(methodDescriptor);

      // TranslateCustom runs last, so a subclass override cannot replace a mapping that an earlier
      // step already produced.
      if (result == null)
        result = TranslateCustom(methodDescriptor);

      return result;
    }

    /// <summary>
    /// Dispatches on the declaring type, not the instance type. Each listed type returns its own
    /// table's result directly, so a listed type with an unmatched method name yields null without
    /// trying the attribute fallback. MathF reaches the Math table only when SupportsMathF is true;
    /// otherwise it goes to the attribute fallback.
    /// </summary>
    private DbFunctionExpression TranslateCommon(MethodCallInfo methodDescriptor)
    {
      MethodInfo methodInfo = methodDescriptor.Method;
      Type methodType = methodInfo.DeclaringType;
      IReadOnlyList<SqlExpression> arguments = methodDescriptor.Arguments;

      if (methodType == typeof(string))
        return TranslateStringMethod(methodDescriptor, methodInfo, arguments);
      if (methodType == typeof(DateTime))
        return TranslateDateTimeMethod(methodDescriptor, methodInfo);
      if (methodType == typeof(Guid))
        return TranslateGuidMethod(methodDescriptor, methodInfo);
      if (methodType == typeof(Math))
        return TranslateMathMethod(methodDescriptor, methodInfo);
      if (methodType == typeof(MathF) && SupportsMathF)
        return TranslateMathMethod(methodDescriptor, methodInfo);
      if (methodType == typeof(System.Net.IPAddress))
        return TranslateIPAddressMethod(methodDescriptor, methodInfo);
      if (methodType == typeof(System.Net.NetworkInformation.PhysicalAddress))
        return TranslatePhysicalAddressMethod(methodDescriptor, methodInfo);

      return TranslateMethodByAttribute(methodDescriptor, methodInfo);
    }

    /// <summary>
    /// Matches by method name only, so every overload of a name maps to the same function, with its
    /// arguments passed through as they are. The only static method handled is IsNullOrWhiteSpace,
    /// gated by SupportsIsNullOrWhiteSpace.
    /// </summary>
    private DbFunctionExpression TranslateStringMethod(MethodCallInfo methodDescriptor, MethodInfo methodInfo, IReadOnlyList<SqlExpression> arguments)
    {
      if (methodInfo.IsStatic)
      {
        if (methodInfo.Name == nameof(string.IsNullOrWhiteSpace) && SupportsIsNullOrWhiteSpace)
          return TranslateDbFunction("IsNullOrWhiteSpace", methodDescriptor);
      }
      else
      {
        if (methodInfo.Name == nameof(string.ToLower))
          return TranslateDbFunction("ToLower", methodDescriptor);

        if (methodInfo.Name == nameof(string.ToUpper))
          return TranslateDbFunction("ToUpper", methodDescriptor);

        if (methodInfo.Name == nameof(string.TrimStart))
          return TranslateDbFunction("LTrim", methodDescriptor);

        if (methodInfo.Name == nameof(string.Trim))
          return TranslateDbFunction("Trim", methodDescriptor);

        if (methodInfo.Name == nameof(string.TrimEnd))
          return TranslateDbFunction("RTrim", methodDescriptor);

        if (methodInfo.Name == nameof(string.IndexOf))
        {
          // TranslateDbFunction puts the instance first, so s.IndexOf(x) arrives as (s, x), and
          // the swap gives (x, s) with the searched value first. The swap runs after the argument
          // type mappings are applied, so each mapping moves with its argument. Any further
          // arguments keep their positions.
          DbFunctionExpression dbFunction = TranslateDbFunction("IndexOf", methodDescriptor);
          SqlExpression temp = dbFunction.Arguments[0];
          dbFunction.Arguments[0] = dbFunction.Arguments[1];
          dbFunction.Arguments[1] = temp;
          return dbFunction;
        }

        if (methodInfo.Name == nameof(string.Substring))
          return TranslateDbFunction("Substring", methodDescriptor);

        if (methodInfo.Name == nameof(string.Replace))
          return TranslateDbFunction("Replace", methodDescriptor);

        if (methodInfo.Name == nameof(string.Concat))
          return TranslateDbFunction("Concat", methodDescriptor);

        if (methodInfo.Name == nameof(string.StartsWith))
          return TranslateDbFunction("StartsWith", methodDescriptor);

        if (methodInfo.Name == nameof(string.Contains))
          return TranslateDbFunction("Contains", methodDescriptor);

        if (methodInfo.Name == nameof(string.EndsWith))
          return TranslateDbFunction("EndsWith", methodDescriptor);

        // Arguments excludes the instance, so only two-argument instance overloads such as
        // Equals(string, StringComparison) match. A one-argument a.Equals(b) returns null here.
        if (methodInfo.Name == nameof(string.Equals) && arguments.Count == 2) /* instance signatures */
          return TranslateDbFunction("StringEquals", methodDescriptor);
      }
      return null;
    }

    protected virtual bool SupportsIsNullOrWhiteSpace
    {
      get { return false; }
    }

    /// <summary>
    /// Only the instance Add* methods are mapped, and their argument stays as given, so
    /// d.AddDays(n) becomes AddDays(d, n). Static members and every other instance method return
    /// null.
    /// </summary>
    private DbFunctionExpression TranslateDateTimeMethod(MethodCallInfo methodDescriptor, MethodInfo methodInfo)
    {
      if (!methodInfo.IsStatic)
      {
        if (methodInfo.Name == nameof(DateTime.AddYears))
          return TranslateDbFunction("AddYears", methodDescriptor);

        if (methodInfo.Name == nameof(DateTime.AddMonths))
          return TranslateDbFunction("AddMonths", methodDescriptor);

        if (methodInfo.Name == nameof(DateTime.AddDays))
          return TranslateDbFunction("AddDays", methodDescriptor);

        if (methodInfo.Name == nameof(DateTime.AddHours))
          return TranslateDbFunction("AddHours", methodDescriptor);

        if (methodInfo.Name == nameof(DateTime.AddMinutes))
          return TranslateDbFunction("AddMinutes", methodDescriptor);

        if (methodInfo.Name == nameof(DateTime.AddSeconds))
          return TranslateDbFunction("AddSeconds", methodDescriptor);

        if (methodInfo.Name == nameof(DateTime.AddMilliseconds))
          return TranslateDbFunction("AddMilliseconds", methodDescriptor);

        if (methodInfo.Name == nameof(DateTime.AddMicroseconds))
          return TranslateDbFunction("AddMicroseconds", methodDescriptor);
      }

      return null;
    }

    /// <summary>
    /// Only static Guid.NewGuid maps. The resulting function has no arguments, because there is
    /// neither an instance nor any call argument.
    /// </summary>
    private DbFunctionExpression TranslateGuidMethod(MethodCallInfo methodDescriptor, MethodInfo methodInfo)
    {
      if (methodInfo.IsStatic && methodInfo.Name == nameof(Guid.NewGuid))
        return TranslateDbFunction("NewGuid", methodDescriptor);

      return null;
    }

    /// <summary>
    /// Serves both Math and MathF because the names match; for example, MathF.Sqrt has the same
    /// Name as Math.Sqrt. The first six names are always mapped, and each later one also needs its
    /// Supports* property. Max and Min use the qualified names Math.Max and Math.Min.
    /// </summary>
    private DbFunctionExpression TranslateMathMethod(MethodCallInfo methodDescriptor, MethodInfo methodInfo)
    {
      if (methodInfo.Name == nameof(Math.Abs))
        return TranslateDbFunction("Abs", methodDescriptor);

      if (methodInfo.Name == nameof(Math.Round))
        return TranslateDbFunction("Round", methodDescriptor);

      if (methodInfo.Name == nameof(Math.Truncate))
        return TranslateDbFunction("Truncate", methodDescriptor);

      if (methodInfo.Name == nameof(Math.Floor))
        return TranslateDbFunction("Floor", methodDescriptor);

      if (methodInfo.Name == nameof(Math.Ceiling))
        return TranslateDbFunction("Ceiling", methodDescriptor);

      if (methodInfo.Name == nameof(Math.Pow))
        return TranslateDbFunction("Power", methodDescriptor);

      if (methodInfo.Name == nameof(Math.Max) && SupportsMathMax)
        return TranslateDbFunction("Math.Max", methodDescriptor);

      if (methodInfo.Name == nameof(Math.Min) && SupportsMathMin)
        return TranslateDbFunction("Math.Min", methodDescriptor);

      if (methodInfo.Name == nameof(Math.Sqrt) && SupportsMathSqrt)
        return TranslateDbFunction("Sqrt", methodDescriptor);

      if (methodInfo.Name == nameof(Math.Log) && SupportsMathLog)
        return TranslateDbFunction("Log", methodDescriptor);

      if (methodInfo.Name == nameof(Math.Log2) && SupportsMathLog2)
        return TranslateDbFunction("Log2", methodDescriptor);

      if (methodInfo.Name == nameof(Math.Log10) && SupportsMathLog10)
        return TranslateDbFunction("Log10", methodDescriptor);

      if (methodInfo.Name == nameof(Math.Sin) && SupportsMathSin)
        return TranslateDbFunction("Sin", methodDescriptor);

      if (methodInfo.Name == nameof(Math.Cos) && SupportsMathCos)
        return TranslateDbFunction("Cos", methodDescriptor);

      if (methodInfo.Name == nameof(Math.Tan) && SupportsMathTan)
        return TranslateDbFunction("Tan", methodDescriptor);

      if (methodInfo.Name == nameof(Math.Asin) && SupportsMathAsin)
        return TranslateDbFunction("Asin", methodDescriptor);

      if (methodInfo.Name == nameof(Math.Acos) && SupportsMathAcos)
        return TranslateDbFunction("Acos", methodDescriptor);

      if (methodInfo.Name == nameof(Math.Atan) && SupportsMathAtan)
        return TranslateDbFunction("Atan", methodDescriptor);

      if (methodInfo.Name == nameof(Math.Atan2) && SupportsMathAtan2)
        return TranslateDbFunction("Atan2", methodDescriptor);

      if (methodInfo.Name == nameof(Math.Sinh) && SupportsMathSinh)
        return TranslateDbFunction("SinH", methodDescriptor);

      if (methodInfo.Name == nameof(Math.Cosh) && SupportsMathCosh)
        return TranslateDbFunction("CosH", methodDescriptor);

      if (methodInfo.Name == nameof(Math.Tanh) && SupportsMathTanh)
        return TranslateDbFunction("TanH", methodDescriptor);

      return null;
    }

    /// <summary>
    /// Every Supports* property in this class returns false. A subclass overrides the ones it can
    /// translate, and an unsupported call returns null so another translator may handle it.
    /// </summary>
    protected virtual bool SupportsMathF
    {
      get { return false; }
    }

    protected virtual bool SupportsMathMax
    {
      get { return false; }
    }

    protected virtual bool SupportsMathMin
    {
      get { return false; }
    }

    protected virtual bool SupportsMathSqrt
    {
      get { return false; }
    }

    protected virtual bool SupportsMathLog
    {
      get { return false; }
    }

    protected virtual bool SupportsMathLog2
    {
      get { return false; }
    }

    protected virtual bool SupportsMathLog10
    {
      get { return false; }
    }

    protected virtual bool SupportsMathSin
    {
      get { return false; }
    }

    protected virtual bool SupportsMathCos
    {
      get { return false; }
    }

    protected virtual bool SupportsMathTan
    {
      get { return false; }
    }

    protected virtual bool SupportsMathAsin
    {
      get { return false; }
    }

    protected virtual bool SupportsMathAcos
    {
      get { return false; }
    }

    protected virtual bool SupportsMathAtan
    {
      get { return false; }
    }

    protected virtual bool SupportsMathAtan2
    {
      get { return false; }
    }

    protected virtual bool SupportsMathSinh
    {
      get { return false; }
    }

    protected virtual bool SupportsMathCosh
    {
      get { return false; }
    }

    protected virtual bool SupportsMathTanh
    {
      get { return false; }
    }

    private DbFunctionExpression TranslateIPAddressMethod(MethodCallInfo methodDescriptor, MethodInfo methodInfo)
    {
      // IPAddress.Parse is mapped only when the method is static and SupportsIPAddressParse is
      // true.
      if (methodInfo.IsStatic && methodInfo.Name == nameof(System.Net.IPAddress.Parse) && SupportsIPAddressParse)
        return TranslateDbFunction("IPAddress.Parse", methodDescriptor);

      return null;
    }

    protected virtual bool SupportsIPAddressParse
    {
      get { return false; }
    }

    private DbFunctionExpression TranslatePhysicalAddressMethod(MethodCallInfo methodDescriptor, MethodInfo methodInfo)
    {
      if (methodInfo.IsStatic && methodInfo.Name == nameof(System.Net.NetworkInformation.PhysicalAddress.Parse) && SupportsPhysicalAddressParse)
        return TranslateDbFunction("PhysicalAddress.Parse", methodDescriptor);

      return null;
    }

    protected virtual bool SupportsPhysicalAddressParse
    {
      get { return false; }
    }

    /// <summary>
    /// Rewrites flags.HasFlag(f) as (flags &amp; f) = f. For example, flags 6 with flag 4 gives 6
    /// &amp; 4 = 4, which equals 4, so the predicate is true. The same flag expression object
    /// appears in both the AND and the comparison. Other Enum methods, and HasFlag with any
    /// argument count other than one, return null.
    /// </summary>
    private SqlExpression TranslateEnumMethod(MethodCallInfo methodDescriptor)
    {
      if (methodDescriptor.Method.Name == nameof(Enum.HasFlag) && methodDescriptor.Arguments.Count == 1)
      {
        // Default mappings are applied before the constant check, so AdjustSqlConstant can test
        // the flag's TypeMapping.
        SqlExpression enumExpression = SqlExpressionFactory.ApplyDefaultTypeMapping(methodDescriptor.Instance);
        SqlExpression flagExpression = SqlExpressionFactory.ApplyDefaultTypeMapping(methodDescriptor.Arguments[0]);

        SqlConstantExpression flagConstantExpression = flagExpression as SqlConstantExpression;
        if (flagConstantExpression != null)
          flagExpression = AdjustSqlConstant(flagConstantExpression);

        PrimitiveTypeKind resultType = TypeHelpers.GetPrimitiveKind(methodDescriptor.GetReturnType());
        DbFunctionExpression bitwiseAnd = DbFunctionCallExpression.Create(EdmFunctionNames.Namespace, EdmFunctionNames.BitwiseAnd, resultType, null, true);
        bitwiseAnd.Arguments.Add(enumExpression);
        bitwiseAnd.Arguments.Add(flagExpression);

        return SqlExpressionFactory.Equal((SqlExpression)bitwiseAnd, flagExpression);
      }
      return null;
    }

    /// <summary>
    /// Replaces an enum-valued constant with a constant of its underlying numeric type; for
    /// example, an int-backed enum value 4 becomes int 4, whose mapping is composed with the enum
    /// converter. A converter is found only when the constant already has a type mapping. It is a
    /// fresh EnumToNumberConverter when the mapping has none, or the mapping's own converter when
    /// that is an EnumToNumberConverter. In every other case (a non-enum type, a null value, no
    /// mapping or another converter) the constant is returned unchanged.
    /// </summary>
    private SqlConstantExpression AdjustSqlConstant(SqlConstantExpression constant)
    {
      object constantValue = constant.Value;
      Type constantType = TypeHelpers.GetNonNullableType(constant.Type);
      if (TypeHelpers.IsEnumType(constantType) && constantValue != null && TypeHelpers.IsEnumType(constantValue.GetType()))
      {
        var underlyingType = constantType.GetEnumUnderlyingType();
        ValueConverter converter = null;
        if (constant.TypeMapping != null)
        {
          Type enumConverter = typeof(EnumToNumberConverter<,>);
          if (constant.TypeMapping.Converter == null)
          {
            // Activator is needed because the enum type is only known at run time. The single null
            // argument fills the converter constructor's mapping-hints parameter.
            converter = (ValueConverter)Activator.CreateInstance(enumConverter.MakeGenericType(constantType, underlyingType), new object[] { null });
          }
          else
          {
            Type typeMappingConverterType = constant.TypeMapping.Converter.GetType();
            if (typeMappingConverterType.IsGenericType)
            {
              Type typeMappingConverterClosedTypeDefinition = typeMappingConverterType.GetGenericTypeDefinition();
              // Comparing open generic definitions accepts the converter for any enum and number
              // pair.
              if (enumConverter == typeMappingConverterClosedTypeDefinition)
                converter = constant.TypeMapping.Converter;
            }
          }
        }

        if (converter != null)
        {
          // The cast requires the factory to be a RelationalSqlExpressionFactory; otherwise it
          // throws InvalidCastException.
          var newTypeMapping = ((RelationalSqlExpressionFactory)SqlExpressionFactory).FindTypeMapping(underlyingType);
          newTypeMapping = (RelationalTypeMapping)newTypeMapping.WithComposedConverter(converter);
          var convertedValue = converter.ConvertToProvider(constantValue);
          return SqlExpressionFactory.Constant(convertedValue, newTypeMapping);
        }
      }
      return constant;
    }

    /// <summary>
    /// Translates conversions to text into a conversion to string with the string type mapping.
    /// This covers a parameterless ToString declared on a numeric type, DateTime or DateTimeOffset,
    /// or called on an IPAddress or PhysicalAddress instance, plus one-argument Convert.ToString.
    /// For example, x.ToString() on an int becomes a conversion of x to string. Other ToString
    /// forms return null.
    /// </summary>
    private SqlExpression TranslateMethodByOtherMethodName(MethodCallInfo methodDescriptor)
    {
      if (methodDescriptor.Method.Name == nameof(MethodBase.ToString))
      {
        Type methodDeclaringType = methodDescriptor.Method.DeclaringType;
        if (methodDescriptor.Arguments.Count == 0)
        {
          // The declaring-type tests run first, so GetInstanceType, which needs a non-null
          // Instance, is reached only when they fail.
          if (TypeHelpers.IsNumeric(methodDeclaringType) || methodDeclaringType == typeof(DateTime) || methodDeclaringType == typeof(DateTimeOffset) ||
            methodDescriptor.GetInstanceType() == typeof(System.Net.IPAddress) || methodDescriptor.GetInstanceType() == typeof(System.Net.NetworkInformation.PhysicalAddress))
            return SqlExpressionFactory.Convert(methodDescriptor.Instance, typeof(string), (RelationalTypeMapping)TypeMappingSource.ResolveMapping(typeof(string)));
        }

        // Convert.ToString is static, so the value to convert is Arguments[0] rather than
        // Instance. Overloads with more arguments return null.
        if (methodDeclaringType == typeof(Convert) && methodDescriptor.Arguments.Count == 1)
          return SqlExpressionFactory.Convert(methodDescriptor.Arguments[0], typeof(string), (RelationalTypeMapping)TypeMappingSource.ResolveMapping(typeof(string)));
      }
      return null;
    }

    /// <summary>
    /// Override point for provider-specific methods. It is called only after every built-in step
    /// has returned null.
    /// </summary>
    protected virtual SqlExpression TranslateCustom(MethodCallInfo methodDescriptor)
    {
      return null;
    }

    /// <summary>
    /// A static method carrying SqlFunctionAttribute maps to a function with the attribute's Name
    /// in the attribute's Namespace instead of Edm. Instance methods are never looked up.
    /// </summary>
    private DbFunctionExpression TranslateMethodByAttribute(MethodCallInfo methodDescriptor, MethodInfo methodInfo)
    {
      if (methodInfo.IsStatic)
      {
        SqlFunctionAttribute sqlFunctionAttribute = methodInfo.GetCustomAttribute(typeof(SqlFunctionAttribute)) as SqlFunctionAttribute;
        if (sqlFunctionAttribute != null)
        {
          string functionName = sqlFunctionAttribute.Name;
          return this.TranslateDbFunction(functionName, methodDescriptor, sqlFunctionAttribute.Namespace);
        }
      }
      return null;
    }

    /// <summary>
    /// Creates and populates DbFunctionExpression
    /// </summary>
    /// <param name="functionName"></param>
    /// <param name="methodDescriptor"></param>
    /// <param name="nameSpace"></param>
    /// <returns>SqlExpression instance</returns>
    protected DbFunctionExpression TranslateDbFunction(string functionName, MethodCallInfo methodDescriptor, string nameSpace = EdmFunctionNames.Namespace)
    {
      // Builds the function node shared by every mapping. Enum and Dictionary return kinds also
      // pass the CLR return type, while other kinds pass null. The instance, when present, becomes
      // argument 0, followed by the call arguments in order, and the virtual populate step then
      // runs over all of them. For example, s.Substring(1, 2) gives Substring(s, 1, 2).
      PrimitiveTypeKind returnPrimitiveType = TypeHelpers.GetPrimitiveKind(methodDescriptor.GetReturnType());
      DbFunctionExpression functionExpression = (returnPrimitiveType == PrimitiveTypeKind.Enum || returnPrimitiveType == PrimitiveTypeKind.Dictionary)
        ? DbFunctionCallExpression.Create(nameSpace, functionName, returnPrimitiveType, methodDescriptor.GetReturnType(), true)
        : DbFunctionCallExpression.Create(nameSpace, functionName, returnPrimitiveType, null, true);

      if (methodDescriptor.Instance != null)
        functionExpression.Arguments.Add(methodDescriptor.Instance);
      functionExpression.Arguments.AddRange(methodDescriptor.Arguments);

      PopulateDbFunctionExpressionArguments(functionExpression, functionName, methodDescriptor);

      return functionExpression;
    }

    /// <summary>
    /// By default, gives each argument its default type mapping in place. Overrides also receive
    /// the function name. The IndexOf branch swaps arguments after this runs, so an override sees
    /// IndexOf arguments in instance-first order.
    /// </summary>
    protected virtual void PopulateDbFunctionExpressionArguments(DbFunctionExpression functionExpression, string functionName, MethodCallInfo methodDescriptor)
    {
      for (int i = 0; i < functionExpression.Arguments.Count; i++)
        functionExpression.Arguments[i] = SqlExpressionFactory.ApplyDefaultTypeMapping(functionExpression.Arguments[i]);
    }

    private static Exception CreateNotSupportedException(MethodInfo method)
    {
      return new NotSupportedException(String.Format("{0} method '{1}' is not supported in LINQ to Entities.", method.DeclaringType.FullName, method.Name));
    }

    protected ISqlExpressionFactory SqlExpressionFactory
    {
      get { return _sqlExpressionFactory; }
    }

    protected void SetSqlExpressionFactory(ISqlExpressionFactory value)
    {
      _sqlExpressionFactory = value;
    }

    /// <summary>
    /// Reaches the type mapping source through the factory, so it also requires a
    /// RelationalSqlExpressionFactory. The ToString conversions use it to resolve the string
    /// mapping.
    /// </summary>
    protected DevartTypeMappingSource TypeMappingSource
    {
      get { return ((RelationalSqlExpressionFactory)this.SqlExpressionFactory).TypeMappingSource; }
    }

    /// <summary>
    /// Bundles a call's target, method and arguments. Because it is a struct passed by value, the
    /// type that GetInstanceType caches lasts only within the copy it was called on.
    /// </summary>
    protected struct MethodCallInfo
    {
      private Type _instanceType;
      public SqlExpression Instance;
      public MethodInfo Method;
      public IReadOnlyList<SqlExpression> Arguments;

      public MethodCallInfo(SqlExpression instance, MethodInfo method, IReadOnlyList<SqlExpression> arguments)
      {
        Instance = instance;
        Method = method;
        Arguments = arguments;
        _instanceType = null;
      }

      public Type GetReturnType()
      {
        return Method.ReturnType;
      }

      /// <summary>
      /// Strips Nullable, so an int? target reports int. Requires a non-null Instance.
      /// </summary>
      public Type GetInstanceType()
      {
        if (_instanceType == null)
          _instanceType = TypeHelpers.GetNonNullableType(Instance.Type);

        return _instanceType;
      }
    }
  }

  /// <summary>
  /// Member translator whose overrides turn on its base class's Today, DayOfWeek and Ticks support
  /// flags.
  /// </summary>
  internal class BasicMemberTranslator : MemberTranslator
  {
    public BasicMemberTranslator(ISqlExpressionFactory sqlExpressionFactory)
      : base(sqlExpressionFactory)
    {
    }

    protected override bool SupportsTodayFunction
    {
      get { return true; }
    }

    protected override bool SupportsDayOfWeek
    {
      get { return true; }
    }

    protected override bool SupportsTicks
    {
      get { return true; }
    }

  }

  /// <summary>
  /// Enables IsNullOrWhiteSpace, MathF routing, Max, Min, Sqrt, Log, Log10, Sin, Cos, Tan, Asin,
  /// Acos and Atan. Log2, Atan2, the hyperbolic functions and the address parsers stay off.
  /// </summary>
  internal class ExtendedMethodCallTranslator : EntityMethodCallTranslator
  {
    public ExtendedMethodCallTranslator(ISqlExpressionFactory sqlExpressionFactory)
      : base(sqlExpressionFactory)
    {
    }

    protected override bool SupportsIsNullOrWhiteSpace
    {
      get { return true; }
    }

    protected override bool SupportsMathF
    {
      get { return true; }
    }

    protected override bool SupportsMathMax
    {
      get { return true; }
    }

    protected override bool SupportsMathMin
    {
      get { return true; }
    }

    protected override bool SupportsMathSqrt
    {
      get { return true; }
    }

    protected override bool SupportsMathLog
    {
      get { return true; }
    }

    protected override bool SupportsMathLog10
    {
      get { return true; }
    }

    protected override bool SupportsMathSin
    {
      get { return true; }
    }

    protected override bool SupportsMathCos
    {
      get { return true; }
    }

    protected override bool SupportsMathTan
    {
      get { return true; }
    }

    protected override bool SupportsMathAsin
    {
      get { return true; }
    }

    protected override bool SupportsMathAcos
    {
      get { return true; }
    }

    protected override bool SupportsMathAtan
    {
      get { return true; }
    }

  }
}
