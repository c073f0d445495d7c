// Stand-in for the ADO.NET SQLite provider's data reader base class and data table, over Microsoft.Data.Sqlite.
using System;
using System.Data;
using System.Data.Common;

namespace Devart.Common
{
  public abstract class DbDataReaderBase : DbDataReader
  {
    public abstract DateTimeOffset GetDateTimeOffset(int ordinal);
  }

  public class DbDataTable : DataTable
  {
  }
}
