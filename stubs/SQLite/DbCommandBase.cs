// Stand-in for the ADO.NET SQLite provider's command base class, over Microsoft.Data.Sqlite.
using System;
using System.Data;
using System.Data.Common;

namespace Devart.Common
{
  /// <summary>
  /// Runs a command in steps that subclasses supply: prepare a statement, execute it into a reader.
  /// Cloning is left to the subclasses (ICloneable), since one of them declares its own Clone.
  /// </summary>
  public abstract class DbCommandBase : DbCommand
  {
    private string commandText = string.Empty;
    private int commandTimeout = 30;
    private CommandType commandType = CommandType.Text;
    private bool designTimeVisible = true;
    private UpdateRowSource updatedRowSource = UpdateRowSource.Both;

    public override string CommandText
    {
      get => this.commandText;
      set => this.commandText = value ?? string.Empty;
    }

    public override int CommandTimeout
    {
      get => this.commandTimeout;
      set => this.commandTimeout = value;
    }

    public override CommandType CommandType
    {
      get => this.commandType;
      set => this.commandType = value;
    }

    public override bool DesignTimeVisible
    {
      get => this.designTimeVisible;
      set => this.designTimeVisible = value;
    }

    public override UpdateRowSource UpdatedRowSource
    {
      get => this.updatedRowSource;
      set => this.updatedRowSource = value;
    }

    protected abstract void AddCommand();

    protected abstract void RemoveCommand();

    protected abstract void AddDataReader(DbDataReader reader);

    protected abstract void ClearParameters();

    protected abstract string CreateStoredProcSql(string name);

    protected abstract void DescribeProcedure(string name);

    protected abstract void ParseSqlParameters(string sql);

    protected abstract IDisposable InternalPrepare(bool implicitPrepare, int startRecord, int maxRecords);

    protected abstract DbDataReader InternalExecute(CommandBehavior behavior, IDisposable stmt, int startRecord, int maxRecords);

    protected abstract ILocalFailoverManager LocalFailoverManager { get; }

    protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
    {
      IDisposable stmt = this.InternalPrepare(true, 0, -1);
      this.AddCommand();
      try
      {
        DbDataReader reader = this.InternalExecute(behavior, stmt, 0, -1);
        this.AddDataReader(reader);
        return reader;
      }
      catch
      {
        stmt.Dispose();
        this.RemoveCommand();
        throw;
      }
    }

    public override int ExecuteNonQuery()
    {
      DbDataReader reader = this.ExecuteDbDataReader(CommandBehavior.Default);
      reader.Dispose();
      return reader.RecordsAffected;
    }

    public override object ExecuteScalar()
    {
      using (DbDataReader reader = this.ExecuteDbDataReader(CommandBehavior.Default))
        return reader.Read() ? reader.GetValue(0) : null;
    }

    /// <summary>Compiles the statement now, so errors in the SQL show before execution.</summary>
    public override void Prepare()
    {
      this.InternalPrepare(false, 0, -1).Dispose();
    }

    public override void Cancel()
    {
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
        this.RemoveCommand();
      base.Dispose(disposing);
    }
  }

  /// <summary>Reopens a lost connection during execution; a local file needs none.</summary>
  public interface ILocalFailoverManager
  {
  }
}
