/*
 * Keeps an obsolete, editor-hidden key-naming call that null-checks the builder, sets the name on
 * the key metadata, and returns the same builder.
 */
using System;
using Devart.Common.Entity;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Microsoft.EntityFrameworkCore
{
	public static class SQLiteKeyBuilderExtensions
	{
		[Obsolete("Use HasName() method instead.")]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public static KeyBuilder ForSQLiteHasName(this KeyBuilder builder, string name)
		{
			Guard.ThrowIfNull(builder, "builder");

			builder.Metadata.SetName(name);

			return builder;
		}
	}
}
