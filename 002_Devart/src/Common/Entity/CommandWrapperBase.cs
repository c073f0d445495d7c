/*
 * Wraps a provider command as a DbCommand so entity-layer code can run it. Connection,
 * transaction, text, timeout and parameter members are forwarded to the inner command, and all
 * execution goes through it. Derived classes supply the reader and cloning. The inner command is
 * held strongly until Dispose. After any execution it is then kept only through a weak reference,
 * so a reader opened earlier can still reach it while the wrapper no longer owns it. When no inner
 * command can be reached, property access falls back to EntityDbCommand.GetInstance.
 */
using System;
using System.ComponentModel;
using System.Data.Common;
using System.Transactions;
using System.Data;
using ES = Devart.Data.SQLite.Entity;
using SR = System.Resources;
using Devart.Common;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace Devart.Common.Entity
{
  internal abstract class CommandWrapperBase : DbCommand, ICloneable
  {
    /// <summary>
    /// Set by every Execute method. Dispose uses it to decide whether the inner command is disposed
    /// or only released to a weak reference.
    /// </summary>
    private bool commandExecuted;
    private DbCommandBase innerCommand;
    /// <summary>
    /// Assigned only in Dispose after execution; GetInnerCommand falls back to it once innerCommand
    /// is null.
    /// </summary>
    private WeakReference innerCommandReference;
    /// <summary>
    /// Handed to readers built by derived classes through GetTrackedParameters.
    /// </summary>
    private List<DbTypedExpression> trackedParameters;

    private CommandWrapperBase()
    {
    }

    protected CommandWrapperBase(DbCommandBase command)
    {
      this.SetInnerCommand(command);
    }

    protected abstract EntityDataReaderBase CreateReader(CommandBehavior behavior);

    public abstract object Clone();

    [SpecialName]
    public DbCommandBase GetInnerCommand()
    {
      if (this.innerCommand != null)
        return this.innerCommand;
      if (this.innerCommandReference != null && this.innerCommandReference.IsAlive)
        return this.innerCommandReference.Target as DbCommandBase;
      return null;
    }

    [SpecialName]
    private void SetInnerCommand(DbCommandBase command)
    {
      this.innerCommand = command;
    }

    [SpecialName]
    public List<DbTypedExpression> GetTrackedParameters()
    {
      return this.trackedParameters;
    }

    [SpecialName]
    private void SetTrackedParameters(List<DbTypedExpression> parameters)
    {
      this.trackedParameters = parameters;
    }

    private DbCommandBase GetCommandForExecution()
    {
      return this.GetInnerCommand();
    }

    private void OnExecuting()
    {
    }

    protected override DbDataReader ExecuteDbDataReader(CommandBehavior behavior)
    {
      try
      {
        this.OnExecuting();
        return this.CreateReader(behavior);
      }
      finally
      {
        // Marked executed whether or not the reader opened, so Dispose leaves the inner command to
        // a reader that still uses it.
        this.commandExecuted = true;
      }
    }

    public override object ExecuteScalar()
    {
      // The flag is set before the call, so a failing ExecuteScalar still counts as executed and
      // Dispose will not dispose the inner command.
      this.commandExecuted = true;
      this.OnExecuting();
      return this.GetInnerCommand().ExecuteScalar();
    }

    public override int ExecuteNonQuery()
    {
      // As in ExecuteScalar, the flag is set before the call, so even a failed run leaves the
      // inner command undisposed by this wrapper.
      this.commandExecuted = true;
      return this.GetCommandForExecution().ExecuteNonQuery();
    }
    public override void Cancel()
    {
      this.GetInnerCommand().Cancel();
    }
    public override void Prepare()
    {
      this.GetInnerCommand().Prepare();
    }

    protected override DbConnection DbConnection
    {
      get
      {
        return this.GetTargetCommand().Connection;
      }
      set
      {
        this.GetTargetCommand().Connection = value;
      }
    }
    protected override DbParameterCollection DbParameterCollection => this.GetTargetCommand().Parameters;
    protected override DbTransaction DbTransaction
    {
      get
      {
        return this.GetTargetCommand().Transaction;
      }
      set
      {
        this.GetTargetCommand().Transaction = value;
      }
    }

    public override bool DesignTimeVisible
    {
      get
      {
        return this.GetTargetCommand().DesignTimeVisible;
      }
      set
      {
        this.GetTargetCommand().DesignTimeVisible = value;
      }
    }

    public override UpdateRowSource UpdatedRowSource
    {
      get
      {
        return this.GetTargetCommand().UpdatedRowSource;
      }
      set
      {
        this.GetTargetCommand().UpdatedRowSource = value;
      }
    }

    public override string CommandText
    {
      get
      {
        return this.GetTargetCommand().CommandText;
      }
      set
      {
        this.GetTargetCommand().CommandText = value;
      }
    }
    public override int CommandTimeout
    {
      get
      {
        return this.GetTargetCommand().CommandTimeout;
      }
      set
      {
        this.GetTargetCommand().CommandTimeout = value;
      }
    }
    public override CommandType CommandType
    {
      get
      {
        return this.GetTargetCommand().CommandType;
      }
      set
      {
        this.GetTargetCommand().CommandType = value;
      }
    }
    /// <summary>
    /// Lets properties be read or set with no inner command instead of throwing; the fallback
    /// command receives any values written then.
    /// </summary>
    private DbCommand GetTargetCommand()
    {
      DbCommand currentCommand = this.GetInnerCommand();
      if (currentCommand != null)
        return currentCommand;
      return EntityDbCommand.GetInstance();
    }

    protected override void Dispose(bool disposing)
    {
      // Nothing is released when disposing is false. A null from GetInnerCommand covers both an
      // already disposed unexecuted wrapper and one whose weakly held command was collected.
      if (!(disposing && this.GetInnerCommand() != null))
        return;
      base.Dispose(disposing);
      if (this.commandExecuted)
      {
        // After execution a reader may still use the inner command, so only a weak reference is
        // kept and its disposal is left to that user.
        this.innerCommandReference = new WeakReference(this.innerCommand);
        this.SetInnerCommand(null);
      }
      else
      {
        // Never executed, so no reader holds the inner command and the wrapper disposes it itself.
        this.GetInnerCommand().Dispose();
        this.SetInnerCommand(null);
      }
    }
  }
}
