// Stand-in for the ADO.NET SQLite provider's date-time value with offset, over Microsoft.Data.Sqlite.
using System;

namespace Devart.Data.SQLite
{
  /// <summary>A local date and time with its offset from UTC, bound as a DateTimeOffset.</summary>
  public readonly struct SQLiteDateTime
  {
    private readonly DateTime dateTime;
    private readonly TimeSpan offset;

    public SQLiteDateTime(DateTime dateTime, TimeSpan offset)
    {
      this.dateTime = dateTime;
      this.offset = offset;
    }

    internal DateTimeOffset ToDateTimeOffset() => new DateTimeOffset(this.dateTime, this.offset);
  }
}
