/*
 * A placeholder primitive mapping whose store type is "default_" followed by the CLR type name.
 * Every clone method returns the same instance, so configuring it with parameters, a store type or
 * a converter never produces a new mapping. SetKind can swap the CLR type it reports.
 */
using System;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.Json;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

namespace Devart.Common.Entity
{
  internal class DefaultTypeMapping : PrimitiveTypeMapping
  {
    /// <summary>
    /// Null until SetKind stores a type; ClrType then falls back to the base type.
    /// </summary>
    Type _type;

    public DefaultTypeMapping(Type type)
      : base("default_" + type.Name, type, 0)
    {
    }

    protected override PrimitiveTypeMapping CloneWithParameters(RelationalTypeMapping.RelationalTypeMappingParameters parameters) { return this; }

    protected override PrimitiveTypeMapping CloneWithStoreType(string storeType, int? size) { return this; }

    protected override PrimitiveTypeMapping CloneWithConverter(
      ValueConverter? converter,
      ValueComparer? keyComparer = null,
      ValueComparer? providerValueComparer = null,
      CoreTypeMapping? elementMapping = null,
      JsonValueReaderWriter? jsonValueReaderWriter = null)
    {
      return this;
    }

    public override PrimitiveTypeKind GetKind() => base.GetKind();

    public override void SetKind(PrimitiveTypeKind value)
    {
      // Does nothing when the kind is unchanged.
      if (base.GetKind() == value)
        return;

      switch (value)
      {
        // Enum and Dictionary leave the reported CLR type as it was.
        case PrimitiveTypeKind.Enum:
        case PrimitiveTypeKind.Dictionary:
          break;

        default:
          Type type = TypeHelpers.GetClrType(value);

          // The current type is kept when its non-nullable form already matches, so int? stays
          // int? when the new kind maps to int.
          if (_type == null || TypeHelpers.GetNonNullableType(_type) != type)
            _type = type;
          break;
      }

      base.SetKind(value);
    }

    public override Type ClrType => _type ?? base.ClrType;
  }
}
