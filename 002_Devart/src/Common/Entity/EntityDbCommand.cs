/*
 * Supplies the pieces an Entity Framework Core relational provider builds on: a command object
 * that only carries text, parameters, connection and transaction and refuses its execution hooks,
 * a factory for InvalidOperationException messages about unexpected values, a RelationalConnection
 * base that decides whether it owns the underlying connection, and a transaction wrapper that ties
 * an inner transaction to the provider connection. RelationalConnectionBase.UseTransaction creates
 * a WrappedTransaction over its DbConnection, and its Dispose disposes that connection only when
 * the options did not supply one.
 */
using System;
using System.Data;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Storage;

namespace Devart.Common.Entity
{
  /// <summary>
  /// ExecuteNonQuery returns 1 and Prepare does nothing, neither touching a database, while each
  /// preparation or execution hook throws NotSupportedException, so the inherited reader and scalar
  /// paths fail at InternalPrepare.
  /// </summary>
  internal class EntityDbCommand : DbCommandBase, ICloneable
  {
    private DbParameterList parameters;
    /// <summary>
    /// Created once by the static constructor and returned by GetInstance; it is mutable, so text
    /// or parameters set on it are seen by every caller.
    /// </summary>
    private static EntityDbCommand instance;
    private System.Data.Common.DbConnection connection;
    private System.Data.Common.DbTransaction transaction;

    public EntityDbCommand()
    {
      this.parameters = new DbParameterList();
    }

    static EntityDbCommand()
    {
      EntityDbCommand.SetInstance(new EntityDbCommand());
    }

    internal static EntityDbCommand GetInstance()
    {
      return EntityDbCommand.instance;
    }

    private static void SetInstance(EntityDbCommand value)
    {
      EntityDbCommand.instance = value;
    }

    public DbParameterList GetParameterCollection()
    {
      return this.parameters;
    }

    protected override System.Data.Common.DbParameterCollection DbParameterCollection => this.parameters;

    /// <summary>
    /// Reports one affected row without running CommandText.
    /// </summary>
    public override int ExecuteNonQuery()
    {
      return 1;
    }

    public override void Prepare()
    {
    }

    protected override void AddCommand()
    {
      throw new NotSupportedException();
    }

    protected override void AddDataReader(System.Data.Common.DbDataReader reader)
    {
      throw new NotSupportedException();
    }

    protected override void ClearParameters()
    {
      throw new NotSupportedException();
    }

    protected override string CreateStoredProcSql(string name)
    {
      throw new NotSupportedException();
    }

    protected override void DescribeProcedure(string name)
    {
      throw new NotSupportedException();
    }

    protected override System.Data.Common.DbDataReader InternalExecute(
      CommandBehavior behavior,
      IDisposable stmt,
      int startRecord,
      int maxRecords)
    {
      throw new NotSupportedException();
    }

    protected override IDisposable InternalPrepare(
      bool implicitPrepare,
      int startRecord,
      int maxRecords)
    {
      throw new NotSupportedException();
    }

    protected override ILocalFailoverManager LocalFailoverManager => throw new NotSupportedException();

    protected override void ParseSqlParameters(string sql)
    {
      throw new NotSupportedException();
    }

    protected override void RemoveCommand()
    {
      throw new NotSupportedException();
    }

    protected override System.Data.Common.DbParameter CreateDbParameter()
    {
      throw new NotSupportedException();
    }

    protected override System.Data.Common.DbConnection DbConnection
    {
      get
      {
        return this.connection;
      }
      set
      {
        this.connection = value;
      }
    }

    protected override System.Data.Common.DbTransaction DbTransaction
    {
      get
      {
        return this.transaction;
      }
      set
      {
        this.transaction = value;
      }
    }

    /// <summary>
    /// Copies only CommandText and the parameters; connection, transaction, timeout and command
    /// type keep their defaults. Each parameter must implement ICloneable, or the cast throws
    /// InvalidCastException.
    /// </summary>
    public object Clone()
    {
      EntityDbCommand command = new EntityDbCommand()
      {
        CommandText = this.CommandText
      };
      foreach (System.Data.Common.DbParameter parameter in this.GetParameterCollection())
        command.GetParameterCollection().Add(((ICloneable) parameter).Clone());
      return command;
    }
  }

  /// <summary>
  /// Each overload only builds an InvalidOperationException naming the unexpected value; callers
  /// throw what it returns, as in the default branch of the SQLite reader's switch.
  /// </summary>
  internal static class ExceptionFactory
  {
    internal static Exception CreateException(DbExpressionKind kind)
    {
      return new InvalidOperationException(string.Format("Unexpected expression kind '{0}'.", kind));
    }

    internal static Exception CreateException(
      DbCommandTreeKind kind)
    {
      return new InvalidOperationException(string.Format("Unexpected command tree kind '{0}'.", kind));
    }

    internal static Exception CreateException(LikeType likeType)
    {
      return new InvalidOperationException(string.Format("Unexpected like type '{0}'.", likeType));
    }

    internal static Exception CreateException(
      PrimitiveTypeKind kind)
    {
      return new InvalidOperationException(string.Format("Unexpected primitive type kind '{0}'.", kind));
    }

    internal static Exception CreateException(
      DbTypedExpression expression)
    {
      // The message carries the expression's GetKind and GetSize values.
      return new InvalidOperationException(string.Format("Unexpected type usage: PrimitiveTypeKind '{0}', DatabaseSpecificType: '{1}'.", expression.GetKind(), expression.GetSize()));
    }
  }

  internal abstract class RelationalConnectionBase : RelationalConnection
  {
    private bool isExternalConnection;

    /// <summary>
    /// ConfigureFromOptions calls the abstract GetOptionsExtension before any derived constructor
    /// body has run, so overrides must not depend on fields that a derived constructor sets.
    /// </summary>
    public RelationalConnectionBase(RelationalConnectionDependencies dependencies)
      : base(dependencies)
    {
      this.ConfigureFromOptions(dependencies.ContextOptions);
    }

    protected abstract RelationalOptionsExtension GetOptionsExtension(
      IDbContextOptions options);

    private void ConfigureFromOptions(IDbContextOptions options)
    {
      RelationalOptionsExtension relationalOptions = this.GetOptionsExtension(options);
      // Without a matching extension, isExternalConnection stays false and Dispose will dispose
      // the connection.
      if (relationalOptions == null)
        return;
      this.ConfigureFromExtension(relationalOptions);
    }

    protected virtual void ConfigureFromExtension(RelationalOptionsExtension extension)
    {
      // A Connection object in the options means the caller owns that connection.
      this.isExternalConnection = extension.Connection != null;
    }

    public override IDbContextTransaction UseTransaction(
      System.Data.Common.DbTransaction internalTransaction)
    {
      // A raw transaction is wrapped so that it reports the provider connection; DbConnection must
      // implement IConnectionProvider or the cast throws. Null is passed through so the base
      // clears the current transaction.
      if (internalTransaction != null)
      {
        WrappedTransaction transaction = new WrappedTransaction((IConnectionProvider) this.DbConnection, internalTransaction);
        return base.UseTransaction(transaction);
      }
      return base.UseTransaction(null);
    }

    public override void Dispose()
    {
      // Disposes the provider connection only when the options did not supply it, then lets the
      // base release its own state.
      if (!this.isExternalConnection)
        ((IConnectionProvider) this.DbConnection).Dispose();
      base.Dispose();
    }

    public override System.Data.Common.DbConnection DbConnection => base.DbConnection;
  }

  /// <summary>
  /// Forwards IsolationLevel, Commit and Rollback to the inner transaction and reports the provider
  /// as its connection.
  /// </summary>
  internal class WrappedTransaction : System.Data.Common.DbTransaction, IDisposable
  {
    private IConnectionProvider connection;
    private System.Data.Common.DbTransaction internalTransaction;

    public WrappedTransaction(
      IConnectionProvider connection,
      System.Data.Common.DbTransaction internalTransaction)
    {
      Guard.ThrowIfNull(connection, nameof (connection));
      Guard.ThrowIfNull(internalTransaction, nameof (internalTransaction));
      this.connection = connection;
      this.SetInternalTransaction(internalTransaction);
    }

    public override IsolationLevel IsolationLevel => this.GetInternalTransaction().IsolationLevel;

    protected override System.Data.Common.DbConnection DbConnection => (System.Data.Common.DbConnection) this.connection;

    public override void Commit()
    {
      this.GetInternalTransaction().Commit();
    }

    public override void Rollback()
    {
      this.GetInternalTransaction().Rollback();
    }

    /// <summary>
    /// Hides the base Dispose; because the class lists IDisposable again, using blocks and
    /// IDisposable calls reach this method, but a call through a DbTransaction reference does not.
    /// Afterwards both references are null, so Commit, Rollback and IsolationLevel throw
    /// NullReferenceException.
    /// </summary>
    public new void Dispose()
    {
      base.Dispose();
      this.connection = null;
      this.SetInternalTransaction(null);
    }

    public System.Data.Common.DbTransaction GetInternalTransaction()
    {
      return this.internalTransaction;
    }

    private void SetInternalTransaction(System.Data.Common.DbTransaction value)
    {
      this.internalTransaction = value;
    }
  }
}
