/*
 * Converts SQLite column values for the shared reader wrapper: each non-null value is read with
 * the typed getter that matches its column mapping's primitive kind, and time and offset values
 * fall back to the SQLite reader's own getters. It also makes ToDataTable produce an
 * SQLiteDataTable.
 */
using Devart.Common.Entity;
using Devart.Common;
using System;
using System.Collections.Generic;

namespace Devart.Data.SQLite.Entity
{
  internal class SQLiteEntityDataReader : EntityDataReaderBase
  {
    public SQLiteEntityDataReader(System.Data.Common.DbDataReader reader, List<DbTypedExpression> columnMappings)
      : base(reader, columnMappings)
    {
    }

    protected override object ReadColumnValue(int ordinal)
    {
      // DBNull is returned before the mapping is consulted, so the typed getters never see a null
      // column.
      if (this.innerReader.IsDBNull(ordinal))
        return DBNull.Value;
      if (this.columnMappings != null)
      {
        DbTypedExpression typeMapping = this.columnMappings[ordinal];
        if (typeMapping != null)
        {
          switch (typeMapping.GetKind())
          {
            case PrimitiveTypeKind.String:
              return this.innerReader.GetString(ordinal);
            case PrimitiveTypeKind.Int32:
              return this.innerReader.GetInt32(ordinal);
            case PrimitiveTypeKind.Int64:
              return this.innerReader.GetInt64(ordinal);
            case PrimitiveTypeKind.Double:
              return this.innerReader.GetDouble(ordinal);
            case PrimitiveTypeKind.Decimal:
              return this.innerReader.GetDecimal(ordinal);
            case PrimitiveTypeKind.DateTime:
              return this.innerReader.GetDateTime(ordinal);
            case PrimitiveTypeKind.Int16:
              return this.innerReader.GetInt16(ordinal);
            case PrimitiveTypeKind.SByte:
              // SByte is read as Int16 and narrowed by an explicit cast.
              return (sbyte) this.innerReader.GetInt16(ordinal);
            case PrimitiveTypeKind.Byte:
              return this.innerReader.GetByte(ordinal);
            case PrimitiveTypeKind.Single:
              return this.innerReader.GetFloat(ordinal);
            case PrimitiveTypeKind.Time:
              return this.GetTimeSpanValue(ordinal);
            case PrimitiveTypeKind.Guid:
              return this.innerReader.GetGuid(ordinal);
            case PrimitiveTypeKind.Boolean:
              return this.innerReader.GetBoolean(ordinal);
            case PrimitiveTypeKind.Binary:
              // Binary values come back as the inner reader's raw value, without conversion.
              return this.innerReader.GetValue(ordinal);
            case PrimitiveTypeKind.DateTimeOffset:
              return this.GetDateTimeOffsetValue(ordinal);
            // Any kind not listed above throws an InvalidOperationException naming that kind.
            default:
              throw ExceptionFactory.CreateException(typeMapping.GetKind());
          }
        }
      }
      // With no mapping list or a null entry, the inner reader's value is returned as is.
      return this.innerReader.GetValue(ordinal);
    }

    protected override TimeSpan GetTimeSpanValue(int ordinal)
    {
      TimeSpan result;
      // Text that TimeSpan.TryParse accepts, such as "01:30:00", becomes 1 hour 30 minutes;
      // otherwise the SQLite reader's GetTimeSpan decides.
      if (TimeSpan.TryParse(this.innerReader.GetString(ordinal), out result))
        return result;
      return this.GetSQLiteReader().GetTimeSpan(ordinal);
    }

    protected override DateTimeOffset GetDateTimeOffsetValue(int ordinal)
    {
      return this.GetSQLiteReader().GetDateTimeOffset(ordinal);
    }

    private SQLiteDataReader GetSQLiteReader()
    {
      // The cast throws InvalidCastException if the wrapped reader is not a SQLiteDataReader.
      return (SQLiteDataReader) this.innerReader;
    }

    public new SQLiteDataTable ToDataTable()
    {
      // The cast holds because CreateDataTable returns an SQLiteDataTable.
      return (SQLiteDataTable) base.ToDataTable();
    }

    protected override DbDataTable CreateDataTable()
    {
      return new SQLiteDataTable();
    }
  }
}
