/*
 * Creates an EF Core entity type named with a fresh GUID string, so each instance gets its own
 * name; the model must be a concrete Model, or the cast throws.
 */
using System;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Internal;

#nullable disable

namespace Devart.Common.Entity
{
  /// <summary>
  /// Entity Type for migrations.
  /// </summary>
  internal class SyntheticEntityType : EntityType
  {
    public SyntheticEntityType(IModel model)
      : base(Guid.NewGuid().ToString(), (Model)model, false, ConfigurationSource.Explicit)
    {
    }
  }
}
