/*
 * Supplies SQLite-specific SQL fragments to the shared update generator. It uses the last inserted
 * row id for identity conditions and CHANGES() for row-count checks and affected-count queries.
 * Sequence operations are refused.
 */
using System;
using System.Collections.Concurrent;
using System.Data.Common;
using System.Globalization;
using System.Linq;
using System.Text;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Update;
using Devart.Common.Entity;

namespace Devart.Data.SQLite.Entity
{
  internal class SqliteUpdateSqlGenerator : UpdateSqlGeneratorBase
  {
    public SqliteUpdateSqlGenerator(UpdateSqlGeneratorDependencies dependencies, IRelationalTypeMappingSource typeMappingSource)
      : base(dependencies, typeMappingSource)
    {
    }

    protected override void AppendIdentityWhereCondition(StringBuilder builder, IColumnModification columnModification)
    {
      Guard.ThrowIfNull(builder, "builder");
      Guard.ThrowIfNull(columnModification, "columnModification");
      PrimitiveTypeKind kind = TypeHelpers.GetPrimitiveKind(columnModification.Property.ClrType);
      builder.Append(this.SqlGenerationHelper.DelimitIdentifier(columnModification.ColumnName));
      builder.Append(ServiceRegistry.GetSqlFormatOptions().EqualOperator);
      // For every kind the SQLite GetIdentityFunction yields LAST_INSERT_ROWID(), so the condition
      // reads: column, equal operator, LAST_INSERT_ROWID().
      builder.Append(this.GetIdentityFunction(kind));
    }

    protected override void AppendRowsAffectedWhereCondition(StringBuilder builder, int expectedRowsAffected)
    {
      Guard.ThrowIfNull(builder, "builder");
      builder.Append("CHANGES()");
      builder.Append(ServiceRegistry.GetSqlFormatOptions().EqualOperator);
      // Formatted with invariant culture so the digits do not depend on the current culture; for 1
      // the text is CHANGES(), the equal operator, then 1.
      builder.Append(expectedRowsAffected.ToString((IFormatProvider) CultureInfo.InvariantCulture));
    }

    protected override ResultSetMapping AppendSelectAffectedCountCommand(StringBuilder builder, string name, string schema, int commandPosition)
    {
      Guard.ThrowIfNull(builder, "builder");
      Guard.ThrowIfEmpty(name, "name");
      // Always the same statement ending its own line; name only passes the empty check, and
      // position does not change the output.
      builder.AppendLine("SELECT CHANGES();");
      return ResultSetMapping.LastInResultSet | ResultSetMapping.ResultSetWithRowsAffectedOnly;
    }

    public override string GenerateNextSequenceValueOperation(string name, string schema)
    {
      throw new NotSupportedException("SQLite does not support sequences.");
    }

    protected override string GetIdentityFunction(PrimitiveTypeKind kind)
    {
      return "LAST_INSERT_ROWID()";
    }

    /// <summary>
    /// Hides the base accessor and casts the stored dialect, so the storage from the mapping source
    /// must be a SQLiteProviderManifest or the cast throws.
    /// </summary>
    internal new SQLiteProviderManifest GetDialect()
    {
      return (SQLiteProviderManifest) base.GetDialect();
    }
  }
}
