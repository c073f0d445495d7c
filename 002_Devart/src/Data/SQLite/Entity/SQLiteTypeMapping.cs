/*
 * Maps a CLR type to a SQLite store type and keeps a SQLiteType as an integer type id.
 * GetSqliteType casts GetSize back to SQLiteType, and the clone methods pass GetSize and GetKind
 * where the constructor takes them, so clones keep the same type. Provider-specific parameter
 * settings are applied in CreateParameter through the shared SQLiteParameterBuilder instead of in
 * ConfigureParameter.
 */
using System;
using System.Data;
using System.Data.Common;
using Devart.Common;
using Devart.Common.Entity;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.Json;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

namespace Devart.Data.SQLite.Entity
{
  internal class SQLiteTypeMapping : PrimitiveTypeMapping
  {
    /// <summary>
    /// Converts the enum to its integer value and forwards it to the int constructor.
    /// </summary>
    public SQLiteTypeMapping(string storeType, Type clrType, SQLiteType sqliteType)
      : this(storeType, clrType, (int)sqliteType)
    {
    }

    public SQLiteTypeMapping(string storeType, Type clrType, int typeId)
      : base(storeType, clrType, typeId)
    {
    }

    protected SQLiteTypeMapping(RelationalTypeMappingParameters parameters, PrimitiveTypeKind kind, int typeId)
      : base(parameters, kind, typeId)
    {
    }

    public override DbParameter CreateParameter(DbCommand command, string name, object value, bool? nullable = null, ParameterDirection direction = ParameterDirection.Input)
    {
      // The base creates the parameter first, and it must be a DbParameterBase or the cast throws.
      // The builder then binds settings taken from this mapping.
      DbParameterBase parameter = (DbParameterBase)base.CreateParameter(command, name, value, nullable, direction);
      SQLiteParameterBuilder.Shared.BindParameter(parameter, this);
      return parameter;
    }

    protected override void ConfigureParameter(DbParameter baseParameter)
    {
    }

    protected override PrimitiveTypeMapping CloneWithStoreType(string storeType, int? size)
    {
      return new SQLiteTypeMapping(StoreType, ClrType, GetSize());
    }

    protected override PrimitiveTypeMapping CloneWithConverter(ValueConverter converter, ValueComparer comparer = null, ValueComparer keyComparer = null, CoreTypeMapping elementMapping = null, JsonValueReaderWriter jsonValueReaderWriter = null)
    {
      // The new converter is composed onto the existing parameters, keeping the same kind and type
      // id.
      return new SQLiteTypeMapping(Parameters.WithComposedConverter(converter, comparer, keyComparer, elementMapping, jsonValueReaderWriter), GetKind(), GetSize());
    }

    protected override PrimitiveTypeMapping CloneWithParameters(RelationalTypeMappingParameters parameters)
    {
      return new SQLiteTypeMapping(parameters, GetKind(), GetSize());
    }

    public SQLiteType GetSqliteType()
    {
      return (SQLiteType)GetSize();
    }
  }
}
