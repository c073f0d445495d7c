/*
 * Base for provider type mappings; it extends EF Core's RelationalTypeMapping with a primitive
 * kind and a size and exposes itself as a DbTypedExpression. Each EF Core cloning entry point is
 * routed to an abstract CloneWith method, so subclasses decide how a copy is built and must carry
 * kind and size across. A small extension class groups primitive kinds into integer and spatial
 * families.
 */
using System;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using static Microsoft.EntityFrameworkCore.Storage.RelationalTypeMapping;

namespace Devart.Common.Entity
{
  #pragma warning disable 1591

  internal abstract class PrimitiveTypeMapping : RelationalTypeMapping, DbTypedExpression
  {
    private int size;
    private PrimitiveTypeKind kind;

    /// <summary>
    /// Derives the kind from the CLR type through TypeHelpers.GetPrimitiveKind; for example, int?
    /// gives Int32 and an int-based enum gives Enum.
    /// </summary>
    protected PrimitiveTypeMapping(string storeType, Type clrType, int size)
      : base(storeType, clrType)
    {
      this.SetKind(TypeHelpers.GetPrimitiveKind(clrType));
      this.SetSize(size);
    }

    /// <summary>
    /// Takes the kind explicitly because it is not part of the EF Core parameters, letting clones
    /// keep the existing kind instead of recomputing it from the CLR type.
    /// </summary>
    protected PrimitiveTypeMapping(RelationalTypeMappingParameters parameters, PrimitiveTypeKind kind, int size)
      : base(parameters)
    {
      this.SetKind(kind);
      this.SetSize(size);
    }

    #region RelationalTypeMapping

    /// <summary>
    /// The nullable size from EF Core is passed straight to the subclass, which decides what a null
    /// size means.
    /// </summary>
    public override RelationalTypeMapping WithStoreTypeAndSize(string storeType, int? size)
    {
      return CloneWithStoreType(storeType, size);
    }

    public override CoreTypeMapping WithComposedConverter(ValueConverter converter, ValueComparer comparer = null, ValueComparer keyComparer = null, CoreTypeMapping elementMapping = null, Microsoft.EntityFrameworkCore.Storage.Json.JsonValueReaderWriter jsonValueReaderWriter = null)
    {
      return CloneWithConverter(converter, comparer, keyComparer, elementMapping, jsonValueReaderWriter);
    }

    public override RelationalTypeMapping Clone(in RelationalTypeMappingInfo? mappingInfo = null, Type clrType = null, ValueConverter converter = null, ValueComparer comparer = null, ValueComparer keyComparer = null, ValueComparer providerValueComparer = null, CoreTypeMapping elementMapping = null, Microsoft.EntityFrameworkCore.Storage.Json.JsonValueReaderWriter jsonValueReaderWriter = null, StoreTypePostfix? storeTypePostfix = null)
    {
      return base.Clone(in mappingInfo, clrType, converter, comparer, keyComparer, providerValueComparer, elementMapping, jsonValueReaderWriter, storeTypePostfix);
    }

    /// <summary>
    /// The base class calls this when it needs a copy; forwarding here makes every parameter-based
    /// clone come from the subclass.
    /// </summary>
    protected override RelationalTypeMapping Clone(RelationalTypeMappingParameters parameters)
    {
      return CloneWithParameters(parameters);
    }

    #endregion

    /// <summary>
    /// Size is a plain int with no range check; this returns whatever the constructor or a later
    /// SetSize call stored.
    /// </summary>
    public int GetSize() { return size; }
    public void SetSize(int size) { this.size = size; }

    public virtual PrimitiveTypeKind GetKind() { return kind; }
    public virtual void SetKind(PrimitiveTypeKind kind) { this.kind = kind; }

    protected abstract PrimitiveTypeMapping CloneWithParameters(RelationalTypeMappingParameters parameters);
    protected abstract PrimitiveTypeMapping CloneWithStoreType(string storeType, int? size);
    protected abstract PrimitiveTypeMapping CloneWithConverter(ValueConverter converter, ValueComparer comparer = null, ValueComparer keyComparer = null, CoreTypeMapping elementMapping = null, Microsoft.EntityFrameworkCore.Storage.Json.JsonValueReaderWriter jsonValueReaderWriter = null);
  }

  internal static class PrimitiveTypeKindExtensions
  {
    /// <summary>
    /// Only SByte, Byte, Int16, Int32 and Int64 count. Enum returns false even though enums are
    /// derived from integral CLR types.
    /// </summary>
    public static bool IsIntegerKind(this PrimitiveTypeKind kind)
    {
      return kind == PrimitiveTypeKind.Int32 || kind == PrimitiveTypeKind.Int64 || kind == PrimitiveTypeKind.Int16 || kind == PrimitiveTypeKind.Byte || kind == PrimitiveTypeKind.SByte;
    }

    public static bool IsSpatialKind(this PrimitiveTypeKind kind)
    {
      return kind == PrimitiveTypeKind.Geometry || kind == PrimitiveTypeKind.Geography;
    }
  }

  #pragma warning restore 1591
}
