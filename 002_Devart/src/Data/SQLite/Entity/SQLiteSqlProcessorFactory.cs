/*
 * Supplies EF Core with SQLite SQL processors through the
 * IRelationalParameterBasedSqlProcessorFactory service. SqlProcessorFactoryBase keeps the
 * dependencies object it receives at construction. The SQLite subclass hands that same object to a
 * new SQLiteSqlProcessor on every Create call and forwards the useRelationalNulls flag unchanged.
 */
using System.Collections.Immutable;
using System.Data.Common;
using System.Data.Common.CommandTrees;
using System.Linq.Expressions;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using Devart.Common;
using Devart.Common.Entity;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.ChangeTracking.Internal;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Conventions;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Query;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Update;

      namespace Devart.Data.SQLite.Entity
      {
        internal class SQLiteSqlProcessorFactory : SqlProcessorFactoryBase
        {
          public SQLiteSqlProcessorFactory(RelationalParameterBasedSqlProcessorDependencies dependencies)
            : base(dependencies)
          {
          }

          public override RelationalParameterBasedSqlProcessor Create(
            bool useRelationalNulls)
          {
            // A new processor is built on each call; all of them share this factory's single
            // dependencies object.
            return new SQLiteSqlProcessor(this.GetDependencies(), useRelationalNulls);
          }
        }
      }

namespace Devart.Common.Entity
{
  internal abstract class SqlProcessorFactoryBase : IRelationalParameterBasedSqlProcessorFactory
  {
    /// <summary>
    /// Set once in the constructor through SetDependencies; nothing in this class writes it again.
    /// </summary>
    private RelationalParameterBasedSqlProcessorDependencies dependencies;

    /// <summary>
    /// Subclasses choose the concrete processor type; the base class only stores the dependencies
    /// that the processor needs.
    /// </summary>
    public abstract RelationalParameterBasedSqlProcessor Create(bool useRelationalNulls);

    protected SqlProcessorFactoryBase(
      RelationalParameterBasedSqlProcessorDependencies dependencies)
    {
      this.SetDependencies(dependencies);
    }

    /// <summary>
    /// Read-only access for subclasses; the setter stays private, so they cannot swap the
    /// dependencies after construction.
    /// </summary>
    protected RelationalParameterBasedSqlProcessorDependencies GetDependencies() => this.dependencies;

        private void SetDependencies(RelationalParameterBasedSqlProcessorDependencies value) => this.dependencies = value;
  }
}
