// Stand-in for the ADO.NET SQLite provider's parameter and its type enum, over Microsoft.Data.Sqlite.
using Devart.Common;
using Microsoft.Data.Sqlite;

namespace Devart.Data.SQLite
{
  /// <summary>The SQLite storage classes, numbered as SQLite numbers them.</summary>
  public enum SQLiteType
  {
    Int64 = 1,
    Double = 2,
    Text = 3,
    Blob = 4
  }

  public class SQLiteParameter : DbParameterBase
  {
    public SQLiteParameter()
    {
    }

    /// <summary>The storage class to bind as; unset (0) leaves it to the value.</summary>
    public SQLiteType SQLiteType { get; set; }

    /// <summary>
    /// The value's own type decides how it is stored, unless SQLiteType is set. A SQLiteDateTime
    /// goes in as a DateTimeOffset; a Guid as 16 bytes, or as text when the connection does not
    /// store GUIDs as binary.
    /// </summary>
    internal SqliteParameter ToSqliteParameter(bool binaryGuid)
    {
      object value = this.Value is SQLiteDateTime dateTime ? dateTime.ToDateTimeOffset() : this.Value;
      SqliteParameter parameter = new SqliteParameter(this.ParameterName, value ?? System.DBNull.Value);
      if (this.SQLiteType != 0)
        parameter.SqliteType = (SqliteType) this.SQLiteType;
      if (value is System.Guid)
        parameter.SqliteType = binaryGuid ? SqliteType.Blob : SqliteType.Text;
      return parameter;
    }
  }
}
