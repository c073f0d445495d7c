/*
 * Keeps an obsolete, editor-hidden table-naming call that writes the name straight onto the entity
 * type metadata and returns the same builder for chaining.
 */
using System;
using Devart.Common.Entity;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Microsoft.EntityFrameworkCore
{
	public static class SQLiteEntityTypeBuilderExtensions
	{
		[Obsolete("Use ToTable() method instead.")]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public static EntityTypeBuilder ForSQLiteToTable(this EntityTypeBuilder builder, string name)
		{
			Guard.ThrowIfNull(builder, nameof(builder));

			builder.Metadata.SetTableName(name);

			return builder;
		}

		[Obsolete("Use ToTable() method instead.")]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public static EntityTypeBuilder<TEntity> ForSQLiteToTable<TEntity>(this EntityTypeBuilder<TEntity> builder, string name)
			where TEntity : class
		{
			// The generic form casts to the non-generic builder and back, which works because the
			// same instance is returned, typed for chaining.
			return (EntityTypeBuilder<TEntity>)ForSQLiteToTable((EntityTypeBuilder)builder, name);
		}
	}
}
