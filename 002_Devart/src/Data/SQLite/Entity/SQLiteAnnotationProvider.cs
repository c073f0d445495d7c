/*
 * Adds SQLite-specific annotations to each mapped column. The Autoincrement flag goes on a column
 * that is the sole primary-key property, generated on add, integral and without a value converter.
 * An Srid annotation is added whenever the property reports one.
 */
using System.Collections.Generic;
using System.Linq;
using Devart.Common.Entity;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;

namespace Devart.Data.SQLite.Entity {
  public class SQLiteAnnotationProvider : RelationalAnnotationProvider {
    public SQLiteAnnotationProvider(RelationalAnnotationProviderDependencies dependencies)
      : base(dependencies) {
    }

    public override IEnumerable<IAnnotation> For(IColumn column, bool designTime) {
      // Only the first property mapping is examined; a column with no mappings makes First throw
      // InvalidOperationException.
      var property = column.PropertyMappings.First().Property;
      var primaryKey = property.DeclaringEntityType.FindPrimaryKey();
      // For example, an int Id that alone forms the key and is ValueGenerated.OnAdd gets
      // Autoincrement = true. A composite key such as (OrderId, LineNo) gets no such annotation on
      // either column.
      if (primaryKey != null
          && primaryKey.Properties.Count == 1
          && primaryKey.Properties.First() == property
          && property.ValueGenerated == ValueGenerated.OnAdd
          && TypeHelpers.IsIntegral(property.ClrType)
          && !PropertyConverterExtensions.HasValueConverter(property)) {
        yield return new Annotation(
          SQLiteAnnotationNames.AutoincrementAnnotation,
          true);
      }
      int? srid = property.GetSrid();
      if (srid.HasValue) {
        yield return new Annotation(
          SQLiteAnnotationNames.SridAnnotation,
          srid);
      }
    }
  }
}
