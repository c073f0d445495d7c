// Stand-in for the ADO.NET SQLite provider's command, over Microsoft.Data.Sqlite.
using System;
using System.Data;
using System.Data.Common;
using Devart.Common;
using Microsoft.Data.Sqlite;

namespace Devart.Data.SQLite
{
  /// <summary>
  /// Each execution builds a Microsoft.Data.Sqlite command from this command's text and parameters
  /// and runs it on the connection's open database.
  /// </summary>
  public class SQLiteCommand : DbCommandBase, ICloneable
  {
    private readonly SQLiteParameterCollection parameters = new SQLiteParameterCollection();
    private DbConnection connection;
    private DbTransaction transaction;

    protected override DbConnection DbConnection
    {
      get => this.connection;
      set => this.connection = value;
    }

    /// <summary>
    /// Kept only to be handed back: the transaction actually used is the one pending on the
    /// connection, since callers may pass it wrapped in a transaction type of their own.
    /// </summary>
    protected override DbTransaction DbTransaction
    {
      get => this.transaction;
      set => this.transaction = value;
    }

    protected override DbParameterCollection DbParameterCollection => this.parameters;

    protected override DbParameter CreateDbParameter()
    {
      return new SQLiteParameter();
    }

    protected override IDisposable InternalPrepare(bool implicitPrepare, int startRecord, int maxRecords)
    {
      SQLiteConnection owner = (SQLiteConnection) this.connection;
      string sql = this.CommandType == CommandType.StoredProcedure ? this.CreateStoredProcSql(this.CommandText) : this.CommandText;
      SqliteCommand command = owner.Inner.CreateCommand();
      command.CommandText = sql;
      command.CommandTimeout = this.CommandTimeout;
      command.Transaction = owner.ActiveTransaction;
      foreach (SQLiteParameter parameter in this.parameters)
        command.Parameters.Add(parameter.ToSqliteParameter(owner.BinaryGuid));
      if (!implicitPrepare)
        command.Prepare();
      return command;
    }

    protected override DbDataReader InternalExecute(CommandBehavior behavior, IDisposable stmt, int startRecord, int maxRecords)
    {
      SqliteCommand command = (SqliteCommand) stmt;
      return new SQLiteDataReader(command.ExecuteReader(behavior), command);
    }

    // Microsoft.Data.Sqlite keeps its own list of open commands and readers, so there is nothing
    // to register here.
    protected override void AddCommand()
    {
    }

    protected override void RemoveCommand()
    {
    }

    protected override void AddDataReader(DbDataReader reader)
    {
    }

    protected override void ClearParameters()
    {
      this.parameters.Clear();
    }

    // Microsoft.Data.Sqlite binds parameters by the names found in the SQL itself.
    protected override void ParseSqlParameters(string sql)
    {
    }

    protected override string CreateStoredProcSql(string name)
    {
      throw new NotSupportedException("SQLite has no stored procedures.");
    }

    protected override void DescribeProcedure(string name)
    {
      throw new NotSupportedException("SQLite has no stored procedures.");
    }

    protected override ILocalFailoverManager LocalFailoverManager => null;

    public object Clone()
    {
      SQLiteCommand command = new SQLiteCommand
      {
        Connection = this.connection,
        CommandText = this.CommandText,
        CommandTimeout = this.CommandTimeout,
        CommandType = this.CommandType
      };
      foreach (SQLiteParameter parameter in this.parameters)
        command.parameters.Add(parameter.Clone());
      return command;
    }
  }
}
