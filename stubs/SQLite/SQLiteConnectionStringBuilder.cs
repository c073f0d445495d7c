// Stand-in for the ADO.NET SQLite provider's connection string builder, over Microsoft.Data.Sqlite.
using System;
using System.Data.Common;

namespace Devart.Data.SQLite
{
  public class SQLiteConnectionStringBuilder : DbConnectionStringBuilder
  {
    public SQLiteConnectionStringBuilder(string connectionString)
    {
      this.ConnectionString = connectionString;
    }

    public string DataSource
    {
      get => this.TryGetValue("Data Source", out object value) ? (string) value : string.Empty;
      set => this["Data Source"] = value;
    }

    /// <summary>When set, opening a missing database file is an error; otherwise the file is created.</summary>
    public bool FailIfMissing
    {
      get => this.GetBoolean("FailIfMissing", false);
      set => this["FailIfMissing"] = value;
    }

    /// <summary>When set (the default), GUIDs are stored as 16-byte blobs; otherwise as text.</summary>
    public bool BinaryGUID
    {
      get => this.GetBoolean("BinaryGUID", true);
      set => this["BinaryGUID"] = value;
    }

    private bool GetBoolean(string keyword, bool defaultValue)
    {
      return this.TryGetValue(keyword, out object value) ? Convert.ToBoolean(value) : defaultValue;
    }
  }
}
