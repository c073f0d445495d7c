// Stand-in for the ADO.NET SQLite provider's enums for collations and virtual (full-text) tables.
namespace Devart.Data.SQLite
{
  /// <summary>A column collation: Default writes none, the others are SQLite's built-in ones.</summary>
  public enum SQLiteCollation
  {
    Default,
    Binary,
    NoCase,
    RTrim
  }

  public enum SQLiteTableType
  {
    Default,
    Fts3,
    Fts4
  }

  public enum SQLiteFtsTokenizer
  {
    Default,
    Simple,
    Porter
  }
}
