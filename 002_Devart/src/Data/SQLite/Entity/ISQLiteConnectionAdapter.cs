namespace Devart.Data.SQLite.Entity
{
  /// <summary>
  /// Connection handed to EF Core that gives access to the SQLiteConnection it wraps.
  /// </summary>
  internal interface ISQLiteConnectionAdapter
  {
    SQLiteConnection Connection { get; }
  }
}
