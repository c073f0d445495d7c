// Stand-in for the ADO.NET SQLite provider's data reader and data table, over Microsoft.Data.Sqlite.
using System;
using System.Collections;
using System.Data;
using Devart.Common;
using Microsoft.Data.Sqlite;

namespace Devart.Data.SQLite
{
  /// <summary>Reads through a Microsoft.Data.Sqlite reader; closing it also ends the statement that made it.</summary>
  public class SQLiteDataReader : DbDataReaderBase
  {
    private readonly SqliteDataReader reader;
    private readonly SqliteCommand command;

    internal SQLiteDataReader(SqliteDataReader reader, SqliteCommand command)
    {
      this.reader = reader;
      this.command = command;
    }

    public override object this[int ordinal] => this.reader[ordinal];

    public override object this[string name] => this.reader[name];

    public override int Depth => this.reader.Depth;

    public override int FieldCount => this.reader.FieldCount;

    public override bool HasRows => this.reader.HasRows;

    public override bool IsClosed => this.reader.IsClosed;

    public override int RecordsAffected => this.reader.RecordsAffected;

    public override bool Read() => this.reader.Read();

    public override bool NextResult() => this.reader.NextResult();

    public override bool GetBoolean(int ordinal) => this.reader.GetBoolean(ordinal);

    public override byte GetByte(int ordinal) => this.reader.GetByte(ordinal);

    public override long GetBytes(int ordinal, long dataOffset, byte[] buffer, int bufferOffset, int length) => this.reader.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);

    public override char GetChar(int ordinal) => this.reader.GetChar(ordinal);

    public override long GetChars(int ordinal, long dataOffset, char[] buffer, int bufferOffset, int length) => this.reader.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);

    public override string GetDataTypeName(int ordinal) => this.reader.GetDataTypeName(ordinal);

    public override DateTime GetDateTime(int ordinal) => this.reader.GetDateTime(ordinal);

    public override DateTimeOffset GetDateTimeOffset(int ordinal) => this.reader.GetDateTimeOffset(ordinal);

    public TimeSpan GetTimeSpan(int ordinal) => this.reader.GetTimeSpan(ordinal);

    public override decimal GetDecimal(int ordinal) => this.reader.GetDecimal(ordinal);

    public override double GetDouble(int ordinal) => this.reader.GetDouble(ordinal);

    public override Type GetFieldType(int ordinal) => this.reader.GetFieldType(ordinal);

    public override float GetFloat(int ordinal) => this.reader.GetFloat(ordinal);

    public override Guid GetGuid(int ordinal) => this.reader.GetGuid(ordinal);

    public override short GetInt16(int ordinal) => this.reader.GetInt16(ordinal);

    public override int GetInt32(int ordinal) => this.reader.GetInt32(ordinal);

    public override long GetInt64(int ordinal) => this.reader.GetInt64(ordinal);

    public override string GetName(int ordinal) => this.reader.GetName(ordinal);

    public override int GetOrdinal(string name) => this.reader.GetOrdinal(name);

    public override string GetString(int ordinal) => this.reader.GetString(ordinal);

    public override object GetValue(int ordinal) => this.reader.GetValue(ordinal);

    public override int GetValues(object[] values) => this.reader.GetValues(values);

    public override T GetFieldValue<T>(int ordinal) => this.reader.GetFieldValue<T>(ordinal);

    public override bool IsDBNull(int ordinal) => this.reader.IsDBNull(ordinal);

    public override DataTable GetSchemaTable() => this.reader.GetSchemaTable();

    public override IEnumerator GetEnumerator() => ((IEnumerable) this.reader).GetEnumerator();

    public override void Close()
    {
      this.reader.Close();
      this.command.Dispose();
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
        this.Close();
      base.Dispose(disposing);
    }
  }

  public class SQLiteDataTable : DbDataTable
  {
  }
}
