/*
 * Extends property builders with an SRID setter and with obsolete, editor-hidden calls for column
 * name, column type and default SQL. Each non-generic method checks its arguments, writes straight
 * to the property metadata, and returns the same builder. Each generic overload casts to the
 * non-generic builder, delegates, and casts the result back. That cast is valid only because the
 * very same instance comes back.
 */
using System;
using Devart.Common.Entity;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Microsoft.EntityFrameworkCore
{
	public static class SQLitePropertyBuilderExtensions
	{
		public static PropertyBuilder HasSrid(this PropertyBuilder builder, int srid)
		{
			Guard.ThrowIfNull(builder, "builder");

			// SetSrid stores the value as a property annotation that GetSrid reads back; since a
			// plain int is passed, this path always sets the annotation and never removes it.
			builder.Metadata.SetSrid(srid);

			return builder;
		}

		public static PropertyBuilder<TProperty> HasSrid<TProperty>(this PropertyBuilder<TProperty> builder, int srid)
		{
			return (PropertyBuilder<TProperty>)HasSrid((PropertyBuilder)builder, srid);
		}

		[Obsolete("Use HasColumnName() method instead.")]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public static PropertyBuilder ForSQLiteHasColumnName(this PropertyBuilder builder, string name)
		{
			Guard.ThrowIfNull(builder, "builder");
			Guard.ThrowIfNull(name, "name");

			// A null name has already been rejected, so the metadata always receives a concrete
			// column name here.
			builder.Metadata.SetColumnName(name);

			return builder;
		}

		[Obsolete("Use HasColumnName() method instead.")]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public static PropertyBuilder<TProperty> ForSQLiteHasColumnName<TProperty>(this PropertyBuilder<TProperty> builder, string name)
		{
			return (PropertyBuilder<TProperty>)ForSQLiteHasColumnName((PropertyBuilder)builder, name);
		}

		[Obsolete("Use HasColumnType() method instead.")]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public static PropertyBuilder ForSqliteHasColumnType(this PropertyBuilder builder, string type)
		{
			Guard.ThrowIfNull(builder, nameof(builder));
			// The type goes through ThrowIfEmpty rather than ThrowIfNull, unlike the name and sql
			// arguments in the sibling methods.
			Guard.ThrowIfEmpty(type, nameof(type));

			builder.Metadata.SetColumnType(type);

			return builder;
		}

		[Obsolete("Use HasColumnType() method instead.")]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public static PropertyBuilder<TProperty> ForSQLiteHasColumnType<TProperty>(this PropertyBuilder<TProperty> builder, string type)
		{
			return (PropertyBuilder<TProperty>)ForSqliteHasColumnType((PropertyBuilder)builder, type);
		}

		[Obsolete("Use HasDefaultValueSql() method instead.")]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public static PropertyBuilder ForSQLiteHasDefaultValueSql(this PropertyBuilder builder, string sql)
		{
			Guard.ThrowIfNull(builder, nameof(builder));
			Guard.ThrowIfNull(sql, nameof(sql));

			// Marking the property as generated on add tells EF Core that the database supplies
			// its value on insert, which the default SQL then provides.
			builder.ValueGeneratedOnAdd();
			builder.Metadata.SetDefaultValueSql(sql);

			return builder;
		}

		[Obsolete("Use HasDefaultValueSql() method instead.")]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public static PropertyBuilder<TProperty> ForSQLiteHasDefaultValueSql<TProperty>(this PropertyBuilder<TProperty> builder, string sql)
		{
			return (PropertyBuilder<TProperty>)ForSQLiteHasDefaultValueSql((PropertyBuilder)builder, sql);
		}
	}
}
