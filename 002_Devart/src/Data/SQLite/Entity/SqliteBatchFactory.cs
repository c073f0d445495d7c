/*
 * Creates update batches for SQLite. Each Create call returns a new RowCountCheckingBatch built on
 * the one dependency set checked for null at construction.
 */
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Update;
using Devart.Common.Entity;

namespace Devart.Data.SQLite.Entity
{
  internal class SqliteBatchFactory: IModificationCommandBatchFactory
  {
    private ModificationCommandBatchFactoryDependencies dependencies;

    public SqliteBatchFactory(ModificationCommandBatchFactoryDependencies dependencies)
    {
      Guard.ThrowIfNull(dependencies, "dependencies");
      this.dependencies = dependencies;
    }

    public ModificationCommandBatch Create()
    {
      return new RowCountCheckingBatch(dependencies);
    }
  }
}
