/*
 * Names the annotations this SQLite provider attaches to model elements, each prefixed with
 * ProviderPrefix, for example "Devart.Data.SQLite:Autoincrement".
 */
namespace Devart.Data.SQLite.Entity {
  internal class SQLiteAnnotationNames {
    public const string ProviderPrefix = "Devart.Data.SQLite:";
    public const string AutoincrementAnnotation = ProviderPrefix + "Autoincrement";
    public const string SridAnnotation = ProviderPrefix + "Srid";
  }
}
