/*
 * Keeps an obsolete, editor-hidden index-naming call that null-checks the builder, sets the
 * database name on the index metadata, and returns that builder.
 */
using System;
using Devart.Common.Entity;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Microsoft.EntityFrameworkCore
{
	public static class SQLiteIndexBuilderExtensions
	{
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		[Obsolete("Use HasName() method instead.")]
		public static IndexBuilder ForSQLiteHasName(this IndexBuilder builder, string name)
		{
			Guard.ThrowIfNull(builder, nameof(builder));

			builder.Metadata.SetDatabaseName(name);

			return builder;
		}
	}
}
