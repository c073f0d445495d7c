/*
 * Chooses value generators for properties. Guid, string and byte[] types get temporary generators,
 * and all other types are left to the relational base. Nullable wrappers are removed before the
 * type test, and Select adds nothing to the base.
 */
namespace Devart.Common.Entity {
  using System;
  using Microsoft.EntityFrameworkCore.Metadata;
  using Microsoft.EntityFrameworkCore.ValueGeneration;
  using Microsoft.EntityFrameworkCore.ValueGeneration.Internal;

  internal class ValueGeneratorSelector : RelationalValueGeneratorSelector {
    public ValueGeneratorSelector(ValueGeneratorSelectorDependencies dependencies)
      : base(dependencies) {
    }

    public override ValueGenerator Select(IProperty property, ITypeBase typeBase) {
      return base.Select(property, typeBase);
    }

    public override ValueGenerator Create(IProperty property, ITypeBase typeBase) {
      Guard.ThrowIfNull(property, "property");
      Guard.ThrowIfNull(typeBase, "typeBase");

      // Stripping Nullable makes a Guid? property match the Guid branch just like a Guid property.
      Type type = TypeHelpers.GetNonNullableType(property.ClrType);

      if (type == typeof(Guid)) {
        // The three temporary generators produce placeholder values that Entity Framework Core
        // treats as temporary until the row is saved.
        return new TemporaryGuidValueGenerator();
      } else if (type == typeof(string)) {
        return new TemporaryStringValueGenerator();
      } else if (type == typeof(byte[])) {
        return new TemporaryBinaryValueGenerator();
      } else {
        return base.Create(property, typeBase);
      }
    }
  }
}
