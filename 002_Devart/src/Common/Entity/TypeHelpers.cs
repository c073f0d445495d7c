/*
 * Two pieces of type infrastructure. EntitySpatialServices is the plug-in point for a spatial
 * library: a subclass is registered once through SetDefault. Code such as TypeHelpers.GetClrType
 * and SpatialValueHelpers.GetSrid reaches it through Default, which throws until one is
 * registered. TypeHelpers strips Nullable<T> from a CLR type, sorts it into numeric groups and
 * PrimitiveTypeKind values, and maps most kinds back to CLR types; PrimitiveTypeMapping uses
 * GetPrimitiveKind to derive its kind.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.ComponentModel;
using System.Data;
using System.Net;
using System.Net.NetworkInformation;
using System.Reflection;

namespace Devart.Common.Entity
{
  #pragma warning disable 1591

  [EditorBrowsable(EditorBrowsableState.Never)]
  public abstract class EntitySpatialServices
  {
    /// <summary>
    /// A single process-wide instance shared by all callers; each SetDefault call replaces it
    /// rather than merging with it.
    /// </summary>
    private static EntitySpatialServices defaultServices;

    internal abstract string SpatialServiceName { get; }

    internal abstract bool SqlTransformationNeeded { get; }

    internal abstract DbType DbType { get; }

    internal abstract bool UseWkbComparison { get; }

    public abstract Type GeographyType { get; }

    public abstract Type GeometryType { get; }

    public abstract int GetSridFromProviderValue(object providerValue);

    public abstract bool IsAllowedClrType(Type type);

    protected abstract bool ProviderValueTypeSupported(object providerValue);

    internal abstract SpatialTransformation SridValueHandling { get; }

    static EntitySpatialServices() { }

    /// <summary>
    /// Throws NotSupportedException rather than returning null, so callers that can run without
    /// spatial support should test HasDefault first.
    /// </summary>
    internal static EntitySpatialServices Default
    {
      get
      {
        if (defaultServices == null)
          throw new NotSupportedException("NetTopologySuite spatial service is not registered.");
        return defaultServices;
      }
    }

    /// <summary>
    /// Overwrites any earlier registration; passing null clears it, after which HasDefault is false
    /// and Default throws again.
    /// </summary>
    public static void SetDefault(EntitySpatialServices spatialServices)
    {
      defaultServices = spatialServices;
    }

    internal static bool HasDefault { get { return defaultServices != null; } }

    internal virtual string FromProviderValueAsSimpleValueEdmFunction { get { return null; } }

    /// <summary>
    /// Falls back to the simple-value function name unless overridden, so a subclass that sets only
    /// the simple name gets it for both; both start as null.
    /// </summary>
    internal virtual string FromProviderValueAsExtendedValueEdmFunction { get { return this.FromProviderValueAsSimpleValueEdmFunction; } }

    internal virtual string SimpleValueToProviderValueEdmFunction { get { return null; } }

    internal virtual string ExtendedValueToProviderValueEdmFunction { get { return this.SimpleValueToProviderValueEdmFunction; } }

    /// <summary>
    /// Public wrapper that lets outside code call the protected, subclass-defined support test.
    /// </summary>
    public bool IsAllowedProviderValue(object providerValue)
    {
      return ProviderValueTypeSupported(providerValue);
    }

    /// <summary>
    /// Null detection goes through the virtual ProviderValueTypeIsNull, so a subclass can also
    /// treat its own empty values as null.
    /// </summary>
    protected void ThrowIfProviderValueIsNull(object providerValue)
    {
      if (ProviderValueTypeIsNull(providerValue))
        throw new ArgumentNullException("providerValue");
    }

    protected virtual bool ProviderValueTypeIsNull(object providerValue)
    {
      return providerValue == null;
    }

    protected virtual void CheckProviderValueType(object providerValue)
    {
      if (!ProviderValueTypeSupported(providerValue))
        throw new InvalidOperationException(string.Format("{0} provider value checking failed. Unexpected provider value type '{1}'.", SpatialServiceName, providerValue.GetType().FullName));
    }

    /// <summary>
    /// By default the value passes through unchanged; subclasses override this when the provider
    /// needs a different form.
    /// </summary>
    protected internal virtual object ConvertToDbValue(object spatialValue)
    {
      return spatialValue;
    }

    protected internal virtual bool SupportsNativeExtendedValue { get { return false; } }
  }

  internal static class TypeHelpers
  {
    /// <summary>
    /// Returns T for Nullable&lt;T&gt; and the type itself otherwise; for example, int? gives int
    /// and string gives string.
    /// </summary>
    public static Type GetNonNullableType(Type type)
    {
      Type underlyingType = Nullable.GetUnderlyingType(type);
      if (underlyingType != null)
        return underlyingType;

      return type;
    }

    public static bool IsEnumType(Type type)
    {
      return type.GetTypeInfo().IsEnum;
    }

    /// <summary>
    /// Non-enum types come back unchanged, so this can be applied to any type.
    /// </summary>
    public static Type GetUnderlyingEnumType(Type type)
    {
      if (type.GetTypeInfo().IsEnum)
        return type.GetEnumUnderlyingType();
      return type;
    }

    public static TypeCode GetTypeCodeOf(Type type)
    {
      return Type.GetTypeCode(type);
    }

    /// <summary>
    /// Type.GetTypeCode reports an enum by its underlying integral type, so enums count as integral
    /// here; char and bool do not.
    /// </summary>
    public static bool IsIntegral(Type type)
    {
      switch (GetTypeCodeOf(GetNonNullableType(type)))
      {
        case TypeCode.SByte:
        case TypeCode.Byte:
        case TypeCode.Int16:
        case TypeCode.UInt16:
        case TypeCode.Int32:
        case TypeCode.UInt32:
        case TypeCode.Int64:
        case TypeCode.UInt64:
          return true;
        default:
          return false;
      }
    }

    /// <summary>
    /// The same integral set plus Single, Double and Decimal, with enums again counted through
    /// their underlying type.
    /// </summary>
    public static bool IsNumeric(Type type)
    {
      switch (GetTypeCodeOf(GetNonNullableType(type)))
      {
        case TypeCode.SByte:
        case TypeCode.Byte:
        case TypeCode.Int16:
        case TypeCode.UInt16:
        case TypeCode.Int32:
        case TypeCode.UInt32:
        case TypeCode.Int64:
        case TypeCode.UInt64:
        case TypeCode.Single:
        case TypeCode.Double:
        case TypeCode.Decimal:
          return true;
        default:
          return false;
      }
    }

    public static PrimitiveTypeKind GetPrimitiveKind(Type type)
    {
      type = GetNonNullableType(type);
      TypeCode typeCode = Type.GetTypeCode(type);

      // This first pass catches enums, which GetTypeCode reports as their underlying type. Only
      // enums backed by sbyte, byte, short, int or long become Enum. Unsigned integers, and enums
      // based on them, fall through and end as Default, because the next switch has no unsigned
      // cases.
      switch (typeCode)
      {
        case TypeCode.SByte:
        case TypeCode.Byte:
        case TypeCode.Int16:
        case TypeCode.Int32:
        case TypeCode.Int64:
          if (type.GetTypeInfo().IsEnum)
            return PrimitiveTypeKind.Enum;
          break;
      }

      switch (typeCode)
      {
        case TypeCode.String:
          return PrimitiveTypeKind.String;
        case TypeCode.SByte:
          return PrimitiveTypeKind.SByte;
        case TypeCode.Byte:
          return PrimitiveTypeKind.Byte;
        case TypeCode.Int16:
          return PrimitiveTypeKind.Int16;
        case TypeCode.Int32:
          return PrimitiveTypeKind.Int32;
        case TypeCode.Int64:
          return PrimitiveTypeKind.Int64;
        case TypeCode.Single:
          return PrimitiveTypeKind.Single;
        case TypeCode.Double:
          return PrimitiveTypeKind.Double;
        case TypeCode.Decimal:
          return PrimitiveTypeKind.Decimal;
        case TypeCode.DateTime:
          return PrimitiveTypeKind.DateTime;
        case TypeCode.Boolean:
          return PrimitiveTypeKind.Boolean;
        // char maps to String, so a round trip through GetClrType yields string, not char.
        case TypeCode.Char:
          return PrimitiveTypeKind.String;
      }

      if (type == typeof(TimeSpan))
        return PrimitiveTypeKind.Time;

      if (type == typeof(DateTimeOffset))
        return PrimitiveTypeKind.DateTimeOffset;

      if (type == typeof(Guid))
        return PrimitiveTypeKind.Guid;

      if (type == typeof(byte[]))
        return PrimitiveTypeKind.Binary;
      
      if (type == typeof(IPAddress))
        return PrimitiveTypeKind.IPAddress;

      if (type == typeof(PhysicalAddress))
        return PrimitiveTypeKind.PhysicalAddress;

      // Only the four named dictionary definitions qualify, whatever their type arguments; for
      // example, Dictionary<string,int> gives Dictionary, while other generic collections fall
      // through to Default.
      if (type.IsGenericType)
      {
        Type genericDefinition = type.GetGenericTypeDefinition();

        if (genericDefinition == typeof(Dictionary<,>) ||
            genericDefinition == typeof(SortedDictionary<,>) ||
            genericDefinition == typeof(ImmutableDictionary<,>) ||
            genericDefinition == typeof(ImmutableSortedDictionary<,>))
        {
          return PrimitiveTypeKind.Dictionary;
        }
      }

      return PrimitiveTypeKind.Default;
    }

    /// <summary>
    /// Geometry and Geography come from the registered spatial services and throw
    /// NotSupportedException when none is registered. Enum, Dictionary, Default and any other
    /// unlisted kind reach the default branch and throw the exception built by ExceptionFactory.
    /// </summary>
    public static Type GetClrType(PrimitiveTypeKind kind)
    {
      switch (kind)
      {
        case PrimitiveTypeKind.String:
          return typeof(string);
        case PrimitiveTypeKind.Int32:
          return typeof(int);
        case PrimitiveTypeKind.Int64:
          return typeof(long);
        case PrimitiveTypeKind.Double:
          return typeof(double);
        case PrimitiveTypeKind.Decimal:
          return typeof(decimal);
        case PrimitiveTypeKind.DateTime:
          return typeof(DateTime);
        case PrimitiveTypeKind.Int16:
          return typeof(short);
        case PrimitiveTypeKind.SByte:
          return typeof(sbyte);
        case PrimitiveTypeKind.Byte:
          return typeof(byte);
        case PrimitiveTypeKind.Single:
          return typeof(float);
        case PrimitiveTypeKind.DateTimeOffset:
          return typeof(DateTimeOffset);
        case PrimitiveTypeKind.Time:
          return typeof(TimeSpan);
        case PrimitiveTypeKind.Binary:
          return typeof(byte[]);
        case PrimitiveTypeKind.Boolean:
          return typeof(bool);
        case PrimitiveTypeKind.Guid:
          return typeof(Guid);
        case PrimitiveTypeKind.Geometry:
          return EntitySpatialServices.Default.GeometryType;
        case PrimitiveTypeKind.Geography:
          return EntitySpatialServices.Default.GeographyType;
        case PrimitiveTypeKind.IPAddress:
          return typeof(IPAddress);
        case PrimitiveTypeKind.PhysicalAddress:
          return typeof(PhysicalAddress);
        default:
          throw ExceptionFactory.CreateException(kind);
      }
    }
  }

  #pragma warning restore 1591
}
