/*
 * Keeps obsolete, editor-hidden calls that name the foreign-key constraint of a one-to-many
 * relationship. The non-generic method null-checks both the builder and the name, then sets the
 * constraint name on the foreign key metadata.
 */
using System;
using Devart.Common.Entity;
using Microsoft.EntityFrameworkCore.Metadata.Builders;

namespace Microsoft.EntityFrameworkCore
{
	public static class SQLiteReferenceCollectionBuilderExtensions
	{
		[Obsolete("Use HasConstraintName() method instead.")]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public static ReferenceCollectionBuilder ForSQLiteHasConstraintName(this ReferenceCollectionBuilder builder, String name)
		{
			Guard.ThrowIfNull(builder, nameof(builder));
			Guard.ThrowIfNull(name, nameof(name));

			builder.Metadata.SetConstraintName(name);

			return builder;
		}

		[Obsolete("Use HasConstraintName() method instead.")]
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public static ReferenceCollectionBuilder<TEntity, TReferencedEntity> ForSQLiteHasConstraintName<TEntity, TReferencedEntity>(this ReferenceCollectionBuilder<TEntity, TReferencedEntity> builder, String name)
			where TEntity : class
			where TReferencedEntity : class
		{
			// Casts to the non-generic builder, delegates, and casts the same instance back so
			// that generic chaining continues.
			return (ReferenceCollectionBuilder<TEntity, TReferencedEntity>)ForSQLiteHasConstraintName((ReferenceCollectionBuilder)builder, name);
		}
	}
}
