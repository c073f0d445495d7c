/*
 * Maps a store type name to a SQLite column type name through a fixed switch; for example
 * "timestamp" and "datetime without time zone" both give "datetime". Any name not listed,
 * including different letter case, returns null.
 */
#nullable enable

using Devart.Common.Entity;

namespace Devart.Data.SQLite.Entity
{
  class DbTypeMapper
  {
    public static string MapToSqliteType(string storeType)
    {
      string sqliteType = null;

      switch(storeType)
      {
        case "int":
          sqliteType = "int32";
          break;
        case "int64":
          sqliteType = "integer";
          break;
        case "int16":
          sqliteType = "smallint";
          break;
        case "timestamp":
        case "datetime without time zone":
          sqliteType = "datetime";
          break;
        case "bytea":
          sqliteType = "blob";
          break;
        case "bool":
          sqliteType = "boolean";
          break;
        case "float":
        case "double":
          sqliteType = "real";
          break;
      }

      return  sqliteType;
    }
  }
}
