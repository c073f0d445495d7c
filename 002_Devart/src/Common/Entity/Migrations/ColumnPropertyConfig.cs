/*
 * Builds an EF Core convention property from a column definition so migration code can treat a
 * column as a model property. The constructor first picks the CLR type through GetClrType, then
 * copies nullability, maximum length and identity as explicit settings, each only when the column
 * supplies it.
 */
using System;
using System.Reflection;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Conventions;
using Microsoft.EntityFrameworkCore.Metadata.Internal;

#nullable disable

namespace Devart.Common.Entity.Migrations
{
  /// <inheritdoc/>
  internal class ColumnPropertyConfig : ConventionalProperty
  {
    private ColumnDefinition column;

    /// <summary>
    /// Initializes a new instance of the <see cref="ColumnPropertyConfig" /> class.
    /// </summary>
    /// <param name="column">The column that this property is configured.</param>
    /// <param name="declaringEntityType">The entity type this property belongs to.</param>
    public ColumnPropertyConfig(ColumnDefinition column, Microsoft.EntityFrameworkCore.Metadata.Internal.EntityType declaringEntityType)
      : base(column.ColumnName, GetClrType(column), declaringEntityType, ConfigurationSource.Convention)
    {
      this.column = column;

      if (column.IsNullable.HasValue)
        SetIsNullable(column.IsNullable.Value, ConfigurationSource.Explicit);

      if (column.MaxLength.HasValue)
        SetMaxLength(column.MaxLength.Value, ConfigurationSource.Explicit);

      if (column.IsIdentity)
        SetValueGenerated(ValueGenerated.OnAdd, ConfigurationSource.Explicit);
    }

    /// <summary>
    /// Wraps a value type in Nullable&lt;T&gt; only when the column is marked nullable and the type
    /// is not already nullable. For example, int with IsNullable true gives int?, and int? stays
    /// int?. Int with IsNullable false or unset stays int, and reference types pass through
    /// unchanged.
    /// </summary>
    private static Type GetClrType(ColumnDefinition columnDataObject)
    {
      Type clrType = columnDataObject.ClrType;
      if (clrType.GetTypeInfo().IsValueType)
      {
        if (columnDataObject.IsNullable.HasValue)
        {
          if (columnDataObject.IsNullable.Value)
          {
            if (!(clrType.GetTypeInfo().IsGenericType && clrType.GetGenericTypeDefinition() == typeof(Nullable<>)))
            {
              clrType = typeof(Nullable<>).MakeGenericType(clrType);
            }
          }
        }
      }
      return clrType;
    }
  }
}
