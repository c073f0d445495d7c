using System;
using Devart.Common.Entity;
using Devart.Common.Entity.Migrations;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Storage;

namespace Devart.Data.SQLite.Entity
{
  /// <summary>
  /// Type mapping source of the SQLite provider: maps CLR types to SQLite store types and back.
  /// Each mapping keeps, as its size, the SQLiteType storage class its parameters are bound with.
  /// </summary>
  internal class SQLiteTypeMappingSource : DevartTypeMappingSource
  {
    public SQLiteTypeMappingSource(TypeMappingSourceDependencies dependencies, RelationalTypeMappingSourceDependencies relationalDependencies, IProviderOptionsSource options)
      : base(dependencies, relationalDependencies, options.GetProviderOptions())
    {
    }

    /// <summary>
    /// The first store type of each line is what the CLR type is written as; the other names are
    /// read back as the same CLR type.
    /// </summary>
    protected override void InitializeMappings()
    {
      AddMappingWithAliases(typeof(long), "integer", "bigint", "int64");
      AddMappingWithAliases(typeof(int), "int32", "int");
      AddMappingWithAliases(typeof(short), "smallint", "int16");
      AddMappingWithAliases(typeof(byte), "tinyint");
      AddMappingAlias(typeof(sbyte), "tinyint");
      AddMappingWithAliases(typeof(bool), "boolean", "bit", "bool");
      AddMappingWithAliases(typeof(double), "double", "float");
      AddMappingWithAliases(typeof(float), "real");
      AddMappingWithAliases(typeof(decimal), "numeric", "decimal");
      AddMappingWithAliases(typeof(string), "text", "varchar", "nvarchar", "char", "nchar", "ntext", "clob");
      AddMappingWithAliases(typeof(byte[]), "blob", "binary", "varbinary");
      AddMappingWithAliases(typeof(DateTime), "datetime", "date", "timestamp");
      AddMappingWithAliases(typeof(DateTimeOffset), "datetimeoffset");
      AddMappingWithAliases(typeof(TimeSpan), "time");
      AddMappingWithAliases(typeof(Guid), "guid", "uniqueidentifier");
    }

    protected override PrimitiveTypeMapping CreateMapping(string storeType, Type clrType, int size)
    {
      return new SQLiteTypeMapping(storeType, clrType, size);
    }

    internal override string GetStoreTypeName(ColumnDefinition constraint, bool modelHasDefaultValue, string defaultValue)
    {
      // An identity column is written as SQLite's rowid alias, the column-level AUTOINCREMENT key.
      if (modelHasDefaultValue)
        return "integer PRIMARY KEY AUTOINCREMENT";
      return BuildStoreTypeName(constraint, modelHasDefaultValue, defaultValue);
    }

    /// <summary>
    /// Only a column type set on the property counts; null lets the CLR type decide.
    /// </summary>
    protected override string GetPropertyStoreType(IProperty property)
    {
      return (string)property.FindAnnotation(RelationalAnnotationNames.ColumnType)?.Value;
    }

    internal override int GetDefaultTypeId()
    {
      return (int)SQLiteType.Text;
    }

    /// <summary>
    /// The storage class follows SQLite's affinity rules for a declared type; GUIDs are text only
    /// when the connection stores them as text.
    /// </summary>
    internal override int GetTypeIdByName(string storeType)
    {
      string name = StripTypeFacets(storeType).ToLowerInvariant();
      if (name == "guid" || name == "uniqueidentifier")
        return (int)(GetStorage().GetNonBinaryGuid() ? SQLiteType.Text : SQLiteType.Blob);
      if (name.Contains("int") || name == "boolean" || name == "bit" || name == "bool")
        return (int)SQLiteType.Int64;
      if (name.Contains("char") || name.Contains("clob") || name.Contains("text"))
        return (int)SQLiteType.Text;
      if (name.Contains("blob") || name.Contains("binary"))
        return (int)SQLiteType.Blob;
      if (name.Contains("real") || name.Contains("floa") || name.Contains("doub"))
        return (int)SQLiteType.Double;
      return (int)SQLiteType.Text;
    }

    internal new SQLiteProviderManifest GetStorage()
    {
      return (SQLiteProviderManifest)base.GetStorage();
    }
  }
}
