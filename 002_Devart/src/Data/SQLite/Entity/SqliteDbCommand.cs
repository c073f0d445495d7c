/*
 * Wraps a SQLite provider command for the entity layer. It produces SQLite entity readers that
 * receive the tracked parameters, and it clones the inner command together with the provider
 * manifest.
 */
using System;
using System.Data.Common;
using System.Transactions;
using System.Data;
using Devart.Common;

namespace Devart.Data.SQLite.Entity
{
  internal class SqliteDbCommand : Devart.Common.Entity.CommandWrapperBase
  {
    private SQLiteProviderManifest manifest;

    public SqliteDbCommand(DbCommandBase command, SQLiteProviderManifest manifest)
      : base(command)
    {
      this.manifest = manifest;
    }

    protected override Devart.Common.Entity.EntityDataReaderBase CreateReader(CommandBehavior behavior)
    {
      return new SQLiteEntityDataReader(this.GetInnerCommand().ExecuteReader(behavior), this.GetTrackedParameters());
    }

    public override object Clone()
    {
      ICloneable command = this.GetInnerCommand() as ICloneable;
      // Cloning needs an inner command that implements ICloneable; otherwise, including when none
      // can be reached, it throws.
      if (command == null)
        throw new InvalidOperationException("Clonable command waiting.");
      return new SqliteDbCommand((DbCommandBase) command.Clone(), this.manifest);
    }

    protected override DbParameter CreateDbParameter()
    {
      // Parameters are created by the inner command, so they are of its provider's type.
      return this.GetInnerCommand().CreateParameter();
    }
  }
}
