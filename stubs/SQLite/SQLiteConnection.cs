// Stand-in for the ADO.NET SQLite provider's connection, over Microsoft.Data.Sqlite.
using System;
using System.Data;
using System.Data.Common;
using Microsoft.Data.Sqlite;

namespace Devart.Data.SQLite
{
  public class SQLiteConnection : DbConnection
  {
    private string connectionString = string.Empty;
    private SqliteConnection inner;
    private SqliteTransaction transaction;
    private bool binaryGuid;

    public SQLiteConnection()
    {
    }

    public SQLiteConnection(string connectionString)
    {
      this.ConnectionString = connectionString;
    }

    public static void ClearAllPools(bool waitForClose)
    {
      SqliteConnection.ClearAllPools();
    }

    public override string ConnectionString
    {
      get => this.connectionString;
      set => this.connectionString = value ?? string.Empty;
    }

    /// <summary>The settings that decide what the connection opens; equal for equal settings.</summary>
    public object ConnectionOptions => string.IsNullOrEmpty(this.connectionString) ? null : this.ToSqliteConnectionString();

    public override string Database => "main";

    public override string DataSource => new SQLiteConnectionStringBuilder(this.connectionString).DataSource;

    public override string ServerVersion => new SqliteConnection().ServerVersion;

    public override ConnectionState State => this.inner?.State ?? ConnectionState.Closed;

    /// <summary>The BinaryGUID setting the connection was opened with.</summary>
    internal bool BinaryGuid => this.binaryGuid;

    /// <summary>The open Microsoft.Data.Sqlite connection.</summary>
    internal SqliteConnection Inner => this.inner ?? throw new InvalidOperationException("Connection is not open.");

    /// <summary>The transaction begun on this connection while it is still pending, else null.</summary>
    internal SqliteTransaction ActiveTransaction => this.transaction?.Connection != null ? this.transaction : null;

    /// <summary>A missing file is created unless FailIfMissing is set.</summary>
    private string ToSqliteConnectionString()
    {
      SQLiteConnectionStringBuilder builder = new SQLiteConnectionStringBuilder(this.connectionString);
      return new SqliteConnectionStringBuilder
      {
        DataSource = builder.DataSource,
        Mode = builder.FailIfMissing ? SqliteOpenMode.ReadWrite : SqliteOpenMode.ReadWriteCreate
      }.ToString();
    }

    public override void Open()
    {
      if (this.State == ConnectionState.Open)
        return;
      this.inner = new SqliteConnection(this.ToSqliteConnectionString());
      this.inner.Open();
      this.binaryGuid = new SQLiteConnectionStringBuilder(this.connectionString).BinaryGUID;
      SQLiteFunctionRegistry.Register(this.inner, this.binaryGuid);
    }

    public override void Close()
    {
      if (this.inner == null)
        return;
      this.inner.Dispose();
      this.inner = null;
      this.transaction = null;
    }

    public override void ChangeDatabase(string databaseName)
    {
      this.Inner.ChangeDatabase(databaseName);
    }

    public void LoadExtension(string fileName)
    {
      this.Inner.LoadExtension(fileName);
    }

    protected override DbTransaction BeginDbTransaction(IsolationLevel isolationLevel)
    {
      this.transaction = this.Inner.BeginTransaction(isolationLevel);
      return this.transaction;
    }

    protected override DbCommand CreateDbCommand()
    {
      return new SQLiteCommand { Connection = this };
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
        this.Close();
      base.Dispose(disposing);
    }
  }
}
