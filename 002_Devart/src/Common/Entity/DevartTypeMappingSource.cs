/*
 * Serves an EF Core relational provider's type mappings from two tables built once at
 * construction. One table maps CLR types to mappings; the other maps store type names to mappings,
 * with names compared case-insensitively. A subclass fills both in InitializeMappings through the
 * Add* helpers and supplies the CreateMapping factory, store type naming and type ids. The base
 * resolves properties, names, CLR types and primitive kinds against these tables, asks the
 * registered type mapping plugins when a table misses, and composes value converters when a
 * property's CLR type differs from its mapping's. Static helpers split store type strings into
 * name, size, precision and suffix.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Net;
using System.Net.NetworkInformation;

using Devart.Common.Entity.Migrations;

using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Query.SqlExpressions;
using Microsoft.EntityFrameworkCore.Storage.Json;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;


using Microsoft.EntityFrameworkCore.Storage;

#endregion


namespace Devart.Common.Entity
{
  internal abstract class DevartTypeMappingSource : RelationalTypeMappingSource
  {
    #region Fields

    /// <summary>
    /// Cached by GetStringMapping after its first call.
    /// </summary>
    private PrimitiveTypeMapping stringMapping;
    /// <summary>
    /// Keyed by non-nullable, non-enum CLR type, because FindMapping(Type) strips both before
    /// looking up.
    /// </summary>
    protected Dictionary<Type, RelationalTypeMapping> ClrTypeMappings;
    private ProviderVersionBase storage;
    /// <summary>
    /// Case-insensitive, so 'VARCHAR' and 'varchar' reach the same entry; keys are whole names, and
    /// no facet parsing happens on lookup.
    /// </summary>
    protected Dictionary<string, RelationalTypeMapping> StoreTypeMappings;

    #endregion

    public DevartTypeMappingSource(TypeMappingSourceDependencies dependencies, RelationalTypeMappingSourceDependencies relationalDependencies, ProviderVersionBase storage)
      : base(dependencies, relationalDependencies)
    {
      Guard.ThrowIfNull(storage, "storage");
      this.SetStorage(storage);
      // The tables must exist before InitializeMappings runs, because the Add* helpers it calls
      // write into them.
      ClrTypeMappings = new Dictionary<Type, RelationalTypeMapping>();
      StoreTypeMappings = new Dictionary<string, RelationalTypeMapping>(StringComparer.OrdinalIgnoreCase);
      this.InitializeMappings();
    }

    protected abstract void InitializeMappings();

    /// <summary>
    /// Registers one mapping under both the CLR type and the store name. Each alias gets its own
    /// separately created mapping, stored under the alias name in the store table only, so a CLR
    /// lookup returns the storeType mapping. Dictionary.Add throws ArgumentException on a repeated
    /// key, including an alias that differs only in case from a name already added.
    /// </summary>
    protected void AddMappingWithAliases(Type clrType, string storeType, params string[] aliases)
    {
      RelationalTypeMapping typeMapping = CreateTypeMapping(storeType, clrType);

      ClrTypeMappings.Add(clrType, typeMapping);
      StoreTypeMappings.Add(storeType, typeMapping);

      foreach (string alias in aliases)
      {
        typeMapping = CreateTypeMapping(alias, clrType);
        StoreTypeMappings.Add(alias, typeMapping);
      }
    }

    /// <summary>
    /// The primary mapping and each extra mapping are indexed by their own ClrType, but only the
    /// primary can be reached by storeType; a repeated CLR type throws ArgumentException.
    /// </summary>
    protected void AddConvertedMapping(string storeType, RelationalTypeMapping typeMapping, params RelationalTypeMapping[] types)
    {
      ClrTypeMappings.Add(typeMapping.ClrType, typeMapping);
      foreach (RelationalTypeMapping type in types)
      {
        ClrTypeMappings.Add(type.ClrType, type);
      }
      StoreTypeMappings.Add(storeType, typeMapping);
    }

    /// <summary>
    /// The store name must already be registered, or the indexer throws KeyNotFoundException; the
    /// CLR type then shares that existing mapping object.
    /// </summary>
    protected void AddMappingAlias(Type clrType, string storeType)
    {
      RelationalTypeMapping typeMapping = StoreTypeMappings[storeType];
      ClrTypeMappings.Add(clrType, typeMapping);
    }

    private RelationalTypeMapping CreateTypeMapping(string storeType, Type clrType)
    {
      // The id from GetTypeIdByName goes into CreateMapping's size argument, so mappings built
      // here carry that id rather than a column length.
      int size = GetTypeIdByName(storeType);
      return this.CreateMapping(storeType, clrType, size);
    }

    protected abstract PrimitiveTypeMapping CreateMapping(string storeType, Type clrType, int size);

    internal abstract string GetStoreTypeName(ColumnDefinition column, bool modelHasDefaultValue, string defaultValue);

    protected abstract string GetPropertyStoreType(IProperty property);

    internal PrimitiveTypeMapping GetStringMapping()
    {
      // The first call searches by String kind and the GetDefaultTypeId value and keeps the
      // result; later calls return the cached mapping without searching again.
      if (stringMapping == null)
      {
        stringMapping = GetMappingForPrimitive(PrimitiveTypeKind.String, GetDefaultTypeId());
      }
      return stringMapping;
    }

    public PrimitiveTypeMapping GetMapping(IProperty property)
    {
      return (PrimitiveTypeMapping)FindMapping(property);
    }

    public override CoreTypeMapping FindMapping(IProperty property)
    {
      // Resolution order: the property's explicit store type, else its first principal's; then a
      // name lookup; then plugins; then CLR-type fallbacks; and finally converter composition.
      string storeType = GetPropertyStoreType(property);

      ValueConverter valueConverter = property.GetValueConverter();

      if (storeType == null)
      {
        // A foreign key with no store type of its own takes the principal key's store type, and
        // also the principal's converter when it has none.
        IProperty principalProperty = property.FindFirstPrincipal();

        if (principalProperty != null)
        {
          storeType = GetPropertyStoreType(principalProperty);
          if (valueConverter == null)
          {
            valueConverter = principalProperty.GetValueConverter();
          }
        }
      }

      RelationalTypeMapping result = null;
      if (storeType != null)
      {
        result = FindMapping(storeType);
      }

      // The provider type is used both to query plugins and for the CLR-type fallbacks further
      // down.
      Type providerType = GetProviderType(property);
      RelationalTypeMapping pluginMapping = FindPluginMapping(property, providerType, storeType);
      if (pluginMapping != null)
      {
        if (result == null)
        {
          result = pluginMapping;
        }
        else
        {
          // Compared in lower case. With the default IsStoreTypeMatch, a column type 'varchar' and
          // a plugin type 'varchar(50)' differ and the plugin name starts with the column name, so
          // the plugin mapping wins.
          string columnType = result.StoreType.ToLowerInvariant();
          string pluginStoreType = pluginMapping.StoreType.ToLowerInvariant();
          if (columnType != pluginStoreType && IsStoreTypeMatch(pluginStoreType, columnType))
          {
            result = pluginMapping;
          }
          else
          {
            // Otherwise the plugin replaces the table mapping only when the provider type differs
            // from the mapping's ClrType and ShouldReplaceMapping agrees; the default
            // ShouldReplaceMapping returns false.
            if (providerType != result.ClrType && ShouldReplaceMapping(result, pluginMapping))
              result = pluginMapping;
          }
        }
      }
      // The nullable wrapper is removed so that int? is compared as int below.
      Type clrType = TypeHelpers.GetNonNullableType(property.ClrType);

      if (valueConverter == null)
      {
        // An enum with no mapping yet falls back to the provider type. Because FindMapping(Type)
        // reduces an enum to its underlying type, an int-based enum gets the int mapping. That
        // mapping's ClrType then differs from the enum, which triggers the converter selection
        // below.
        if (TypeHelpers.IsEnumType(clrType) && result == null)
        {
          result = GetMappingForClrType(providerType);
        }

        if (result != null && clrType != result.ClrType)
        {
          // Takes the first converter the selector offers from the property type to the mapping's
          // type; if none is offered, the mapping is used without conversion.
          IEnumerable<ValueConverterInfo> valueConverterInfos = Dependencies.ValueConverterSelector.Select(clrType, result.ClrType);
          if (valueConverterInfos.Any())
          {
            valueConverter = valueConverterInfos.First().Create();
          }
        }
      }

      // Uri, IPAddress and PhysicalAddress are turned into strings only when a subclass enables
      // them and nothing earlier produced a mapping or a converter.
      if (IsUriSupported() || IsNetworkAddressSupported())
      {
        if (result == null && valueConverter == null)
        {
          if (IsUriSupported() && clrType == typeof(Uri) ||
            IsNetworkAddressSupported() && clrType == typeof(IPAddress) ||
            IsNetworkAddressSupported() && clrType == typeof(PhysicalAddress))
          {
            IEnumerable<ValueConverterInfo> valueConverterInfos = Dependencies.ValueConverterSelector.Select(clrType, typeof(string));
            if (valueConverterInfos.Any())
            {
              valueConverter = valueConverterInfos.First().Create();
              // A size hint on the converter leads to a sized string mapping looked up through
              // FindMapping(in mappingInfo), marked non-Unicode for IP and physical addresses;
              // without a hint, the plain string CLR mapping is used.
              if (valueConverter.MappingHints?.Size != null)
              {
                bool? unicode = null;
                if (clrType == typeof(IPAddress) || IsNetworkAddressSupported() && clrType == typeof(PhysicalAddress))
                {
                  unicode = false;
                }
                RelationalTypeMappingInfo mappingInfo = new RelationalTypeMappingInfo(
                    typeof(string),
                    null,
                    null,
                    null,
                    false,
                    unicode,
                    valueConverter.MappingHints.Size,
                    null,
                    null,
                    null,
                    null,
                    null,
                    false
                    );
                result = FindMapping(in mappingInfo);
              }
              else
                result = GetMappingForClrType(typeof(string));
            }
          }
        }
      }

      // Last resort: the mapping for the provider CLR type from GetProviderType.
      if (result == null)
      {
        result = GetMappingForClrType(providerType);
      }

      if (valueConverter != null)
      {
        // The converter is composed onto the chosen mapping, so values pass between the property
        // type and the mapping's type.
        result = (RelationalTypeMapping)result.WithComposedConverter(valueConverter);
      }

      return result;
    }

    protected virtual bool IsUriSupported()
    {
      return false;
    }

    protected virtual bool IsNetworkAddressSupported()
    {
      return false;
    }

    /// <summary>
    /// Default prefix test: the first name must start with the second. FindMapping(IProperty)
    /// lowercases both names before calling this.
    /// </summary>
    protected virtual bool IsStoreTypeMatch(string storeTypeName, string otherStoreTypeName)
    {
      return storeTypeName.StartsWith(otherStoreTypeName);
    }

    protected virtual bool ShouldReplaceMapping(RelationalTypeMapping currentMapping, RelationalTypeMapping otherMapping)
    {
      return false;
    }

    protected virtual RelationalTypeMapping FindPluginMapping(IProperty property, Type clrType, string storeType)
    {
      // Each plugin receives mapping info built from the property; the first plugin, in the order
      // Plugins enumerates, that returns a mapping wins.
      foreach (IRelationalTypeMappingSourcePlugin plugin in RelationalDependencies.Plugins)
      {
        RelationalTypeMappingInfo mappingInfo = new RelationalTypeMappingInfo(property);
        RelationalTypeMapping mapping = plugin.FindMapping(in mappingInfo);

        if (mapping != null)
        {
          return mapping;
        }
      }

      return null;
    }

    public PrimitiveTypeMapping GetMappingByName(string typeName)
    {
      return (PrimitiveTypeMapping)FindMapping(typeName);
    }

    public override RelationalTypeMapping FindMapping(string typeName)
    {
      // An exact, case-insensitive match in the store table comes first. 'varchar(20)' hits only
      // if it was registered with that exact text; otherwise the plugins are asked, with the full
      // name as both the store name and the base name.
      if (StoreTypeMappings.TryGetValue(typeName, out var mapping))
        return (PrimitiveTypeMapping)mapping;

      foreach (IRelationalTypeMappingSourcePlugin plugin in RelationalDependencies.Plugins)
      {
        RelationalTypeMappingInfo mappingInfo = new RelationalTypeMappingInfo(typeName, typeName, null, null, null, null);
        RelationalTypeMapping pluginMapping = plugin.FindMapping(in mappingInfo);
        if (pluginMapping != null)
        {
          return pluginMapping;
        }
      }

      return null;
    }

    protected virtual PrimitiveTypeMapping GetDefaultMapping(Type clrType, RelationalTypeMappingInfo? mappingInfo)
    {
      return GetMappingForClrType(clrType);
    }

    public PrimitiveTypeMapping GetMappingForClrType(Type clrType)
    {
      return (PrimitiveTypeMapping)FindMapping(clrType);
    }

    public override RelationalTypeMapping FindMapping(Type clrType)
    {
      // Both the nullable and the enum wrappers are stripped, so int?, an int-based enum and int
      // share one table entry; plugins are asked only on a miss.
      clrType = TypeHelpers.GetNonNullableType(clrType);
      clrType = TypeHelpers.GetUnderlyingEnumType(clrType);
      if (ClrTypeMappings.TryGetValue(clrType, out RelationalTypeMapping mapping))
        return mapping;

      foreach (IRelationalTypeMappingSourcePlugin plugin in RelationalDependencies.Plugins)
      {
        RelationalTypeMappingInfo mappingInfo = new RelationalTypeMappingInfo(clrType, null, null, null, false, null, null, null, null, null, null, null, false);
        RelationalTypeMapping pluginMapping = plugin.FindMapping(in mappingInfo);
        if (pluginMapping != null)
        {
          return pluginMapping;
        }
      }

      return null;
    }

    /// <summary>
    /// Strings go to the cached mapping from GetStringMapping instead of the CLR table entry for
    /// string.
    /// </summary>
    public PrimitiveTypeMapping ResolveMapping(Type clrType)
    {
      clrType = TypeHelpers.GetNonNullableType(clrType);
      if (clrType == typeof(string))
      {
        return GetStringMapping();
      }
      return (PrimitiveTypeMapping)FindMapping(clrType);
    }

    public PrimitiveTypeMapping GetMappingForEdmType(DbTypedExpression expression)
    {
      return FindMappingForKind(expression, expression.GetKind(), expression.GetSize());
    }

    public PrimitiveTypeMapping GetMappingForPrimitive(PrimitiveTypeKind kind, int size)
    {
      return FindMappingForKind(null, kind, size);
    }

    private PrimitiveTypeMapping FindMappingForKind(DbTypedExpression expression, PrimitiveTypeKind kind, int size)
    {
      // Scans the store table linearly for the first mapping with a matching kind and a GetSize()
      // equal to size, in the dictionary's enumeration order. Aliases are separate entries, so
      // when several match, which one is found depends on that order.
      PrimitiveTypeMapping mapping = StoreTypeMappings.Values
        .Cast<PrimitiveTypeMapping>()
        .Where(m => m.GetKind() == kind && m.GetSize() == size)
        .FirstOrDefault();
      if (mapping == null)
      {
        // On a miss, the CLR type comes from the expression when it is an Expression, otherwise
        // from the kind, and is resolved through the CLR table.
        Expression typedExpression = expression as Expression;
        Type clrType = typedExpression != null ? typedExpression.Type : TypeHelpers.GetClrType(kind);
        mapping = GetMappingForClrType(clrType);
      }
      return mapping;
    }

    public override RelationalTypeMapping FindMapping(Type type, string storeTypeName, bool keyOrIndex = false, bool? unicode = default, int? size = default, bool? rowVersion = default, bool? fixedLength = default, int? precision = default, int? scale = default)
    {
      return base.FindMapping(type, storeTypeName, keyOrIndex, unicode, size, rowVersion, fixedLength, precision, scale);
    }

    /// <summary>
    /// Order: the store name in the info, then GetDefaultMapping for its CLR type (which subclasses
    /// can override to use the info's facets), and then the base implementation.
    /// </summary>
    protected override RelationalTypeMapping FindMapping(in RelationalTypeMappingInfo mappingInfo)
    {
      RelationalTypeMapping mapping = null;
      if (!string.IsNullOrEmpty(mappingInfo.StoreTypeName))
      {
        mapping = GetMappingByName(mappingInfo.StoreTypeName);
      }

      if (mapping == null)
      {
        if (mappingInfo.ClrType != null)
        {
          mapping = GetDefaultMapping(mappingInfo.ClrType, mappingInfo);
        }
        if (mapping == null)
        {
          mapping = base.FindMapping(in mappingInfo);
        }
      }

      return mapping;
    }

    private Type GetProviderType(IProperty property)
    {
      // The property's value converter decides the provider type first; without one, the
      // property's provider CLR type is used, and then its own CLR type.
      Type providerType = PropertyConverterExtensions.FindValueConverter(property)?.ProviderClrType;
      if (providerType == null)
      {
        providerType = property.GetProviderClrType() ?? property.ClrType;
      }

      return providerType;
    }

    protected virtual bool IsSizedStoreType(string storeType)
    {
      return false;
    }

    #region FindMapping from ADO.NET

    /// <summary>
    /// Name only: 'varchar(20)' gives 'varchar'. Without parseSize, no size or suffix is read.
    /// </summary>
    protected static string StripTypeFacets(string storeType)
    {
      return ParseStoreTypeFacets(storeType, out _, false, false, null, false, out _, out _);
    }

    /// <summary>
    /// Size without splitting on a comma: 'varchar(20)' gives 20, while 'numeric(10,2)' gives no
    /// size because '10,2' does not parse as an int.
    /// </summary>
    protected static string ParseStoreTypeSize(string storeType, out int? size)
    {
      return ParseStoreTypeFacets(storeType, out _, false, false, null, true, out size, out _);
    }

    protected static string ParseStoreTypePrecision(string storeType, out int? size, out int? precision)
    {
      return ParseStoreTypeFacets(storeType, out _, true, false, null, true, out size, out precision);
    }

    /// <summary>
    /// Splits "name(size[,precision])suffix" into its parts. Example with parseSize and
    /// parsePrecision: "numeric(10,2)" gives "numeric", size 10, precision 2; "varchar(20
    /// char)" drops "char" and gives size 20. Values that don't parse stay null, and no paren at
    /// position 1 or later leaves the whole string as the name.
    /// </summary>
    protected static string ParseStoreTypeFacets(string storeType, out string suffix, bool parsePrecision, bool parseSecondGroup, string[] additionalStoreNames, bool parseSize, out int? size, out int? precision)
    {
      string typeName = storeType;
      suffix = null;
      size = default;
      precision = default;

      if (!string.IsNullOrEmpty(storeType))
      {
        // Requiring an index above zero treats a string that starts with '(' as a name with no
        // facets.
        int openingParenIndex = storeType.IndexOf("(");
        if (openingParenIndex > 0)
        {
          typeName = storeType.Substring(0, openingParenIndex).Trim();
          // Names listed in additionalStoreNames get their suffix read even when parseSize is
          // false.
          if (parseSize || additionalStoreNames != null && additionalStoreNames.Contains(typeName))
          {
            int closingParenIndex = storeType.IndexOf(")", openingParenIndex);
            if (closingParenIndex > openingParenIndex)
            {
              // By default the suffix runs to the last character; a second paren group moves that
              // end to just before the group.
              int suffixStartIndex = storeType.Length - 1;
              if (parseSize)
              {
                string content = storeType.Substring(openingParenIndex + 1, closingParenIndex - openingParenIndex - 1).Trim();

                if (parsePrecision)
                {
                  int commaIndex = content.IndexOf(",");
                  // The comma needs text on both sides. 'numeric(10,)' skips this split and falls
                  // through to the plain-size parse, which fails on the comma and leaves size
                  // null.
                  if (commaIndex > 0 && commaIndex < content.Length - 1)
                  {
                    string maxLengthString = content.Substring(0, commaIndex).Trim();
                    string precisionString = content.Substring(commaIndex + 1).Trim();
                    if (int.TryParse(maxLengthString, out int maxLength))
                    {
                      size = maxLength;
                    }

                    if (int.TryParse(precisionString, out int parsedPrecision))
                    {
                      precision = parsedPrecision;
                    }
                  }
                }

                if (!size.HasValue)
                {
                  // '20 char' loses its 'char' unit before parsing and gives 20; only a trailing
                  // lower-case 'char' is removed.
                  if (content.EndsWith("char"))
                  {
                    int charSuffixStart = content.Length - "char".Length;
                    content = content.Substring(0, charSuffixStart).Trim();
                  }

                  if (int.TryParse(content, out int maxLength))
                  {
                    size = maxLength;
                  }
                }
              }

              // A second group is read only when the comma form gave no precision. Example:
              // 'interval day(2) to second(6)' gives the name 'interval day', size 2, precision 6
              // and suffix 'to second'.
              if (parseSecondGroup && !precision.HasValue)
              {
                int squareOpeningIndex = storeType.IndexOf("(", closingParenIndex);
                if (squareOpeningIndex > 0)
                {
                  suffixStartIndex = squareOpeningIndex - 1;
                  if (parseSize)
                  {
                    int squareClosingIndex = storeType.IndexOf(")", squareOpeningIndex);
                    if (squareClosingIndex > squareOpeningIndex
                        && int.TryParse(storeType.Substring(squareOpeningIndex + 1, squareClosingIndex - squareOpeningIndex - 1).Trim(), out int squarePrecision))
                    {
                      precision = squarePrecision;
                    }
                  }
                }
              }

              // The suffix is the trimmed text from just after the first ')' to suffixStartIndex:
              // 'int(10) unsigned' gives 'unsigned'.
              int suffixStart = closingParenIndex + 1;
              if (suffixStart < suffixStartIndex)
              {
                suffix = storeType.Substring(suffixStart, suffixStartIndex - suffixStart + 1).Trim();
              }
            }
          }
        }
      }

      return typeName;
    }

    /// <summary>
    /// Returns an empty string for a null column. A length is appended only for string or
    /// binary kinds, when the name has no parenthesis yet, the length is positive and the subclass
    /// marks the type as sized: "varchar" with 100 becomes "varchar(100)".
    /// </summary>
    protected virtual string BuildStoreTypeName(ColumnDefinition column, bool providerTypeHasPrecisionAndScale, string defaultTypeName)
    {
      string columnType = string.Empty;
      if (column == null)
      {
        return columnType;
      }

      columnType = column.StoreType;

      PrimitiveTypeKind typeKind = column.PrimitiveKind;

      // A non-empty defaultTypeName replaces the column's own StoreType before any length is
      // added.
      if (!string.IsNullOrEmpty(defaultTypeName))
      {
        columnType = defaultTypeName;
      }

      if (typeKind == PrimitiveTypeKind.Binary || typeKind == PrimitiveTypeKind.String)
      {
        if (!string.IsNullOrEmpty(columnType) && !columnType.Contains("("))
        {
          int? maxLength = column.MaxLength;

          if (maxLength.HasValue)
          {
            int length = maxLength.GetValueOrDefault();

            if (length > 0 && IsSizedStoreType(columnType))
            {
              return columnType + "(" + length.ToString(CultureInfo.InvariantCulture) + ")";
            }
          }
        }
      }

      return columnType;
    }

    /// <summary>
    /// Appends the maximum length when one is given, so 'nvarchar' with 50 becomes 'nvarchar(50)';
    /// length is passed as CreateMapping's size argument.
    /// </summary>
    protected PrimitiveTypeMapping CreateStringMapping(string baseTypeName, bool fixedLength, bool unicode, int? maxLength, int length)
    {
      if (maxLength.HasValue)
      {
        baseTypeName = baseTypeName + "(" + maxLength.Value.ToString(CultureInfo.InvariantCulture) + ")";
      }

      return CreateMapping(baseTypeName, typeof(string), length);

    }

    protected virtual PrimitiveTypeMapping CreateDateTimeMapping(string baseTypeName, byte? precision, int length)
      => CreateMapping(baseTypeName, typeof(DateTime), length);

    protected virtual PrimitiveTypeMapping CreateDateTimeOffsetMapping(string baseTypeName, byte? precision, int length)
      => CreateMapping(baseTypeName, typeof(DateTimeOffset), length);

    /// <summary>
    /// Same naming rule as strings: 'varbinary' with 16 becomes 'varbinary(16)', mapped to byte[].
    /// </summary>
    protected PrimitiveTypeMapping CreateBinaryMapping(string baseTypeName, bool fixedLength, int? maxLength, int length)
    {
      if (maxLength.HasValue)
      {
        baseTypeName = baseTypeName + "(" + maxLength.Value.ToString(CultureInfo.InvariantCulture) + ")";
      }

      return CreateMapping(baseTypeName, typeof(byte[]), length);

    }

    /// <summary>
    /// Precision 18 with scale 4 gives 'decimal(18,4)', and precision alone gives 'decimal(18)'; a
    /// scale without a precision adds nothing.
    /// </summary>
    protected PrimitiveTypeMapping CreateDecimalMapping(string baseTypeName, byte? precision, byte? scale, int length)
    {
      if (precision.HasValue)
      {
        if (scale.HasValue)
        {
          baseTypeName = baseTypeName + "(" + precision.Value.ToString(CultureInfo.InvariantCulture) + "," + scale.Value.ToString(CultureInfo.InvariantCulture) + ")";
        }
        else
        {
          baseTypeName = baseTypeName + "(" + precision.Value.ToString(CultureInfo.InvariantCulture) + ")";
        }
      }

      return CreateMapping(baseTypeName, typeof(decimal), length);

    }

    /// <summary>
    /// Only builds the exception; the caller must throw it.
    /// </summary>
    protected static NotSupportedException CreateUnsupportedTypeException(string type)
    {
      return new NotSupportedException(string.Format("The underlying provider does not support the type '{0}'.", type));
    }

    #endregion

    #region Properties

    internal ProviderVersionBase GetStorage()
    {
      return storage;
    }

    #endregion Properties

    #region Private Properties DotConnect

    private void SetStorage(ProviderVersionBase storage)
    {
      this.storage = storage;
    }

    /// <summary>
    /// Delegates to the provider version object that was passed to the constructor.
    /// </summary>
    internal string GetStorageName()
    {
      return GetStorage().GetName();
    }

    #endregion Private Properties DotConnect

    #region Sizes

    /// <summary>
    /// The base returns ProviderRegistry.ReferenceCount here and in GetTypeIdByName for every name.
    /// GetStringMapping searches with this value, so overrides must keep it in line with the ids
    /// given when mappings are created.
    /// </summary>
    internal virtual int GetDefaultTypeId()
    {
      return ProviderRegistry.ReferenceCount;
    }

    internal virtual int GetTypeIdByName(string storeType)
    {
      return ProviderRegistry.ReferenceCount;
    }

    /// <summary>
    /// The base reports the Default kind together with the name's id; subclasses can override it to
    /// report a real kind.
    /// </summary>
    internal virtual int GetTypeIdAndKind(string storeType, out PrimitiveTypeKind typeKind)
    {
      typeKind = PrimitiveTypeKind.Default;
      return GetTypeIdByName(storeType);
    }
    #endregion Sizes
  }
}
