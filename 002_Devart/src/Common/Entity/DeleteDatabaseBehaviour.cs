using System.ComponentModel;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore.Query.SqlExpressions;

namespace Devart.Common.Entity
{
  /// <summary>
  /// Deletion options.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public enum DeleteDatabaseBehaviour
  {
    /// <summary>
    /// Delete only model objects.
    /// </summary>
    ModelObjectsOnly,
    /// <summary>
    /// Delete all schema objects.
    /// </summary>
    AllSchemaObjects,
    /// <summary>
    /// Delete schema.
    /// </summary>
    Schema,
    /// <summary>
    /// Delete database.
    /// </summary>
    Database
  }

  /// <summary>
  /// Options for how a null value is handled on insert: insert it as null, use a default where one
  /// applies, or omit it.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public enum InsertNullBehaviour
  {
    InsertNull,
    InsertDefaultOrNull,
    InsertDefaultOrOmit,
    Omit
  }
}
