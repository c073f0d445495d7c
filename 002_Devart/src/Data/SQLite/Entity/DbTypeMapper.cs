#nullable enable

using Devart.Common.Entity;

namespace Devart.Data.SQLite.Entity
{
  class DbTypeMapper
  {
    /// <summary>
    /// Maps by exact, case-sensitive match on the store type name. Any unlisted name returns null,
    /// so callers must handle a null result.
    /// </summary>
    public static string MapToSqliteType(string storeType)
    {
      string edmType = null;

      switch(storeType)
      {
        case "int":
          edmType = "int32";
          break;
        case "int64":
          edmType = "integer";
          break;
        case "int16":
          edmType = "smallint";
          break;
        case "timestamp":
        case "datetime without time zone":
          edmType = "datetime";
          break;
        case "bytea":
          edmType = "blob";
          break;
        case "bool":
          edmType = "boolean";
          break;
        // Both float and double map to real, SQLite's only floating-point storage class.
        case "float":
        case "double":
          edmType = "real";
          break;
      }

      return  edmType;
    }
  }
}
