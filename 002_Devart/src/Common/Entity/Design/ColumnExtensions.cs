using System;
using System.Data.Common;
using System.Linq;
using System.Runtime.CompilerServices;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Scaffolding;
using Microsoft.EntityFrameworkCore.Scaffolding.Metadata;
using Microsoft.Extensions.Logging;

namespace Devart.Common.Entity.Design
{
  /// <summary>
  /// Extension methods for the <see cref="DatabaseColumn"/> metadata representation element.
  /// </summary>
  internal static class ColumnExtensions
  {
    /// <summary>
    /// Only kept temporarily during loading, since NormalizePrimaryKeys removes it.
    /// </summary>
    private const string PrimaryKeyOrdinalAnnotation = "Devart:PrimaryKeyOrdinal";
    private const string MaxLengthAnnotation = "MaxLength";
    private const string PrecisionAnnotation = "Precision";
    private const string ScaleAnnotation = "Scale";

    #region StoreType

    /// <summary>
    /// Sets the store type of the column.
    /// </summary>
    /// <param name="self">The entity to extend.</param>
    /// <param name="storeType">The store type of the column.</param>
    public static void SetStoreType(this DatabaseColumn self, string storeType)
    {
      self.StoreType = storeType;
    }

    /// <summary>
    /// Returns the store type of the column.
    /// </summary>
    /// <param name="self">The entity to extend.</param>
    /// <returns>The store type of the column.</returns>
    public static string GetStoreType(this DatabaseColumn self)
    {
      return self.StoreType;
    }

    #endregion

    #region DefaultValueSql

    /// <summary>
    /// Sets a SQL fragment that evaluates to the default value for the column.
    /// </summary>
    /// <param name="self">The entity to extend.</param>
    /// <param name="defaultValueSql">A SQL fragment that evaluates to the default value for the column.</param>
    public static void SetDefaultValueSql(this DatabaseColumn self, string defaultValueSql)
    {
      self.DefaultValueSql = defaultValueSql;
    }

    /// <summary>
    /// Returns a SQL fragment that evaluates to the default value for the column.
    /// </summary>
    /// <param name="self">The entity to extend.</param>
    /// <returns>A SQL fragment that evaluates to the default value for the column.</returns>
    public static string GetDefaultValueSql(this DatabaseColumn self)
    {
      return self.DefaultValueSql;
    }

    #endregion

    /// <summary>
    /// Sets a value indicating the maximum length for data that can be stored in the column.
    /// </summary>
    /// <param name="self">The entity to extend.</param>
    /// <param name="maxLength">A value indicating the maximum length for data that can be stored in the column.</param>
    public static void SetMaxLength(this DatabaseColumn self, int maxLength)
    {
      self[MaxLengthAnnotation] = maxLength;
    }

    /// <summary>
    /// Returns a value indicating the maximum length for data that can be stored in the column.
    /// </summary>
    /// <param name="self">The entity to extend.</param>
    /// <returns>A value indicating the maximum length for data that can be stored in the column.</returns>
    public static int GetMaxLength(this DatabaseColumn self)
    {
      var annotation = self.FindAnnotation(MaxLengthAnnotation);

      // Zero means no length was recorded. The cast assumes the value was stored as an int by
      // SetMaxLength.
      return annotation == null ? 0 : (int)annotation.Value;
    }

    /// <summary>
    /// Removed a value indicating the maximum length for data that can be stored in the column.
    /// </summary>
    /// <param name="self">The entity to extend.</param>
    public static void RemoveMaxLength(this DatabaseColumn self)
    {
      if (self.FindAnnotation(MaxLengthAnnotation) != null)
        self.RemoveAnnotation(MaxLengthAnnotation);
    }

    /// <summary>
    /// Sets the maximum number of decimal digits (the precision) that is stored for values in the database table column.
    /// </summary>
    /// <param name="self">The entity to extend.</param>
    /// <param name="precision">The maximum number of decimal digits (the precision) that is stored for values in the database table column.</param>
    public static void SetPrecision(this DatabaseColumn self, int precision)
    {
      self[PrecisionAnnotation] = precision;
    }

    /// <summary>
    /// Sets the maximum number of decimal places (the scale) that is represented by values in the database table column.
    /// </summary>
    /// <param name="self">The entity to extend.</param>
    /// <param name="scale">The maximum number of decimal places (the scale) that is represented by values in the database table column.</param>
    public static void SetScale(this DatabaseColumn self, int scale)
    {
      self[ScaleAnnotation] = scale;
    }

    /// <summary>
    /// Accepts a primary key ordinal of the column without storing it.
    /// </summary>
    /// <param name="self">The entity to extend.</param>
    /// <param name="ordinal">The primary key ordinal of the column.</param>
    public static void IgnorePrimaryKeyOrdinal(this DatabaseColumn self, int ordinal)
    {
    }

    /// <summary>
    /// Sets the primary key ordinal of the column.
    /// </summary>
    /// <param name="self">The entity to extend.</param>
    /// <param name="ordinal">The primary key ordinal of the column.</param>
    public static void SetPrimaryKeyOrdinal(this DatabaseColumn self, int ordinal)
    {
      self.AddAnnotation(PrimaryKeyOrdinalAnnotation, ordinal);
    }

    /// <summary>
    /// Returns the primary key ordinal of the column.
    /// </summary>
    /// <param name="self">The entity to extend.</param>
    /// <returns>The primary key ordinal of the column.</returns>
    public static int GetPrimaryKeyOrdinal(this DatabaseColumn self)
    {
      // A stored ordinal wins; otherwise the position in the primary key counts, starting at 1,
      // for example the second key column gives 2. A column outside the key gives 0. Without a
      // stored ordinal the column's Table must be set, or reading its key throws.
      var annotation = self.FindAnnotation(PrimaryKeyOrdinalAnnotation);

      if (annotation != null)
        return Convert.ToInt32(annotation.Value);

      var table = self.Table;
      var primaryKey = table.PrimaryKey;

      if (primaryKey == null || primaryKey.Columns.Count == 0 || !primaryKey.Columns.Contains(self))
        return 0;

      return primaryKey.Columns.IndexOf(self) + 1;
    }

    /// <summary>
    /// Removes the primary key ordinal of the column.
    /// </summary>
    /// <param name="self">The entity to extend.</param>
    public static void RemovePrimaryKeyOrdinal(this DatabaseColumn self)
    {
      // Checked first so that removing an absent annotation is a harmless no-op.
      if (self.FindAnnotation(PrimaryKeyOrdinalAnnotation) != null)
        self.RemoveAnnotation(PrimaryKeyOrdinalAnnotation);
    }
  }
}
