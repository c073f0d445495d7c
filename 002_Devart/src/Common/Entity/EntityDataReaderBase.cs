/*
 * Wraps another ADO.NET data reader and forwards most typed getters to it unchanged, while
 * GetValue, GetValues and ToDataTable go through the abstract ReadColumnValue so a subclass can
 * convert each column according to its column mapping. GetFieldType also prefers the mapping's
 * primitive kind over the inner reader's own type. Read adds one synthetic row when the statement
 * returned no rows but affected some, and GetInt32(0) then reports the affected count. ToDataTable
 * builds its columns from the mappings and then consumes the remaining rows through Read, so rows
 * already read are not included and a set reached by NextResult has no mappings left.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Net;
using System.Net.NetworkInformation;

namespace Devart.Common.Entity
{
  /// <summary>
  /// Base class for database-specific data reader wrappers.
  /// </summary>
  internal abstract class EntityDataReaderBase : System.Data.Common.DbDataReader
  {
    /// <summary>
    /// The wrapped reader; set by the constructor and nulled by Dispose, after which IsClosed is
    /// true and RecordsAffected is -1.
    /// </summary>
    protected System.Data.Common.DbDataReader innerReader;
    
    /// <summary>
    /// One entry per result column, indexed by ordinal. A null list or a null entry makes
    /// GetFieldType fall back to the inner reader, while ToDataTable rejects both; NextResult
    /// clears the list.
    /// </summary>
    protected List<DbTypedExpression> columnMappings;
    
    internal List<DbTypedExpression> GetColumnMappings()
    {
      return this.columnMappings;
    }
    
    /// <summary>
    /// Null until the first Read; true only while the synthetic affected-rows row is current, which
    /// is what makes GetInt32(0) return RecordsAffected.
    /// </summary>
    private bool? hasRecordsAffected;
    private int recordsAffectedCount = -1;

    private EntityDataReaderBase()
    {
    }

    /// <summary>
    /// The inner reader is required; the mapping list may be null.
    /// </summary>
    protected EntityDataReaderBase(System.Data.Common.DbDataReader reader, List<DbTypedExpression> columnMappings)
    {
      Guard.ThrowIfNull(reader, nameof (reader));
      this.innerReader = reader;
      this.columnMappings = columnMappings;
    }

    internal object GetRawValue(int ordinal)
    {
      return this.innerReader.GetValue(ordinal);
    }

    protected abstract object ReadColumnValue(int ordinal);

    protected abstract DbDataTable CreateDataTable();

    public override void Close()
    {
      // Returns early when already closed or disposed, which also avoids dereferencing a null
      // innerReader after Dispose.
      if (this.IsClosed)
        return;
      this.innerReader.Close();
    }

    public override bool GetBoolean(int ordinal)
    {
      return this.innerReader.GetBoolean(ordinal);
    }

    public override byte GetByte(int ordinal)
    {
      return this.innerReader.GetByte(ordinal);
    }

    public override long GetBytes(
      int ordinal,
      long dataOffset,
      byte[] buffer,
      int bufferOffset,
      int length)
    {
      return this.innerReader.GetBytes(ordinal, dataOffset, buffer, bufferOffset, length);
    }

    public override char GetChar(int ordinal)
    {
      return this.innerReader.GetChar(ordinal);
    }

    public override long GetChars(
      int ordinal,
      long dataOffset,
      char[] buffer,
      int bufferOffset,
      int length)
    {
      return this.innerReader.GetChars(ordinal, dataOffset, buffer, bufferOffset, length);
    }

    public override string GetDataTypeName(int ordinal)
    {
      return this.innerReader.GetDataTypeName(ordinal);
    }

    public override DateTime GetDateTime(int ordinal)
    {
      return this.innerReader.GetDateTime(ordinal);
    }

    public override decimal GetDecimal(int ordinal)
    {
      return this.innerReader.GetDecimal(ordinal);
    }

    public override double GetDouble(int ordinal)
    {
      return this.innerReader.GetDouble(ordinal);
    }

    public override IEnumerator GetEnumerator()
    {
      return this.innerReader.GetEnumerator();
    }

    /// <summary>
    /// Resolved from the column mapping when one exists, so the reported type can differ from the
    /// inner reader's storage type.
    /// </summary>
    public override Type GetFieldType(int ordinal)
    {
      return this.GetTypeForOrdinal(ordinal);
    }

    public override float GetFloat(int ordinal)
    {
      return this.innerReader.GetFloat(ordinal);
    }

    public override Guid GetGuid(int ordinal)
    {
      return this.innerReader.GetGuid(ordinal);
    }

    public override short GetInt16(int ordinal)
    {
      return this.innerReader.GetInt16(ordinal);
    }

    public override int GetInt32(int ordinal)
    {
      // On the synthetic row produced by Read, column 0 carries the affected-row count: after an
      // UPDATE touching 3 rows with no result set, Read returns true once and GetInt32(0) returns
      // 3.
      if (ordinal == 0 && this.hasRecordsAffected.GetValueOrDefault())
        return this.RecordsAffected;
      return this.innerReader.GetInt32(ordinal);
    }

    public override long GetInt64(int ordinal)
    {
      return this.innerReader.GetInt64(ordinal);
    }

    public override string GetName(int ordinal)
    {
      return this.innerReader.GetName(ordinal);
    }

    public override int GetOrdinal(string name)
    {
      return this.innerReader.GetOrdinal(name);
    }

    public override string GetString(int ordinal)
    {
      return this.innerReader.GetString(ordinal);
    }

    /// <summary>
    /// Unlike the typed getters, this goes through the subclass conversion, so it may return a
    /// different CLR type than the inner reader's GetValue.
    /// </summary>
    public override object GetValue(int ordinal)
    {
      return this.ReadColumnValue(ordinal);
    }

    public override int GetValues(object[] values)
    {
      // Fills at most FieldCount slots: with a 5-element array and 3 columns, slots 0 to 2 are
      // filled, 3 and 4 are left untouched, and 3 is returned.
      int count = values.Length;
      if (count > this.innerReader.FieldCount)
        count = this.innerReader.FieldCount;
      for (int ordinal = 0; ordinal < count; ++ordinal)
        values[ordinal] = this.ReadColumnValue(ordinal);
      return count;
    }

    public override bool IsDBNull(int ordinal)
    {
      return this.innerReader.IsDBNull(ordinal);
    }

    public override bool NextResult()
    {
      // The mappings describe only the first result set; clearing them makes later sets fall back
      // to the inner reader's types and values.
      this.columnMappings = null;
      return this.innerReader.NextResult();
    }

    /// <summary>
    /// The first call decides whether a synthetic row is needed: if the inner reader has a row, the
    /// flag becomes false and reading proceeds normally; if not, it returns true only when
    /// RecordsAffected is positive. Every later call clears the flag, so GetInt32(0) stops
    /// reporting the count, and then delegates to the inner reader.
    /// </summary>
    public override bool Read()
    {
      if (!this.hasRecordsAffected.HasValue)
      {
        if (this.innerReader.Read())
        {
          this.hasRecordsAffected = new bool?(false);
          return true;
        }
        this.hasRecordsAffected = new bool?(this.RecordsAffected > 0);
        return this.hasRecordsAffected.Value;
      }
      this.hasRecordsAffected = new bool?(false);
      if (this.recordsAffectedCount > 0)
      {
        --this.recordsAffectedCount;
        if (this.recordsAffectedCount == 0)
          return false;
      }
      return this.innerReader.Read();
    }

    public override object this[string name] => this.innerReader[name];

    public override object this[int ordinal] => this.innerReader[ordinal];

    public override int Depth => this.innerReader.Depth;

    public override int FieldCount => this.innerReader.FieldCount;

    public override bool HasRows => this.innerReader.HasRows;

    /// <summary>
    /// A disposed wrapper, whose innerReader is null, counts as closed.
    /// </summary>
    public override bool IsClosed => this.innerReader == null || this.innerReader.IsClosed;

    public override int RecordsAffected
    {
      get
      {
        if (this.innerReader != null)
          return this.innerReader.RecordsAffected;
        return -1;
      }
    }

    protected override void Dispose(bool disposing)
    {
      base.Dispose(disposing);
      // Only a disposing call releases the inner reader; nulling the fields makes a second Dispose
      // skip it and makes IsClosed report true.
      if (!disposing || this.innerReader == null)
        return;
      this.innerReader.Dispose();
      this.innerReader = null;
      this.columnMappings = null;
    }

    private Type GetTypeForOrdinal(int ordinal)
    {
      if (this.columnMappings != null)
      {
        // Indexes the list directly, so a list shorter than FieldCount throws for the higher
        // ordinals; a null entry falls back to the inner reader.
        DbTypedExpression typeMapping = this.columnMappings[ordinal];
        if (typeMapping != null)
          return TypeHelpers.GetClrType(typeMapping.GetKind());
      }
      return this.innerReader.GetFieldType(ordinal);
    }

    public DbDataTable ToDataTable()
    {
      DbDataTable table = this.CreateDataTable();
      // The schema must be built first: FillData assigns values by ordinal into the columns
      // created here.
      this.FillSchema(table);
      this.FillData(table);
      return table;
    }

    /// <summary>
    /// Rejects a reader without columns, without mappings, or with a count mismatch: 2 mappings for
    /// 3 columns gives "2 mapped columns expected, but 3 found." Each column takes its name from
    /// the reader and its DataType from the mapping's kind, and a null entry throws after its
    /// column was already added.
    /// </summary>
    private void FillSchema(DbDataTable table)
    {
      if (this.FieldCount == 0)
        throw new InvalidOperationException("Empty column list.");
      if (this.columnMappings == null)
        throw new InvalidOperationException("Empty type mappings.");
      if (this.FieldCount != this.columnMappings.Count)
        throw new InvalidOperationException(string.Format("{0} mapped columns expected, but {1} found.", this.columnMappings.Count, this.FieldCount));
      for (int ordinal = 0; ordinal < this.FieldCount; ++ordinal)
      {
        DataColumn column = table.Columns.Add(this.GetName(ordinal));
        DbTypedExpression typeMapping = this.columnMappings[ordinal];
        if (typeMapping == null)
          throw new InvalidOperationException("Undefined column mapping.");
        column.DataType = TypeHelpers.GetClrType(typeMapping.GetKind());
      }
    }

    private void FillData(DbDataTable table)
    {
      // With no rows the table keeps only its schema; otherwise rows are read through this.Read
      // from the reader's current position, and each value goes through ReadColumnValue.
      if (!this.HasRows)
        return;
      while (this.Read())
      {
        DataRow row = table.NewRow();
        for (int ordinal = 0; ordinal < this.FieldCount; ++ordinal)
        {
          row[ordinal] = this.ReadColumnValue(ordinal);
        }
        table.Rows.Add(row);
      }
    }

    /// <summary>
    /// Dispatches on TypeHelpers.GetNonNullableType(typeof(T)); each listed type goes through this
    /// class's getters or virtual helpers, so the GetInt32 affected-count case and subclass parsing
    /// apply. Types with no branch are left to the inner reader's GetFieldValue.
    /// </summary>
    public override T GetFieldValue<T>(int ordinal)
    {
      Type type = TypeHelpers.GetNonNullableType(typeof (T));
      if (type == typeof (string))
        return (T) (object) this.GetString(ordinal);
      if (type == typeof (int))
        return (T) (object) this.GetInt32(ordinal);
      if (type == typeof (long))
        return (T) (object) this.GetInt64(ordinal);
      if (type == typeof (short))
        return (T) (object) this.GetInt16(ordinal);
      // sbyte, like the unsigned types below, is read as Int64 and narrowed by an explicit cast;
      // in an unchecked context a stored 300 becomes 44.
      if (type == typeof (sbyte))
        return (T) (object) (sbyte) this.GetInt64(ordinal);
      if (type == typeof (Decimal))
        return (T) (object) this.GetDecimal(ordinal);
      if (type == typeof (double))
        return (T) (object) this.GetDouble(ordinal);
      if (type == typeof (float))
        return (T) (object) this.GetFloat(ordinal);
      if (type == typeof (DateTime))
        return (T) (object) this.GetDateTime(ordinal);
      if (type == typeof (DateTimeOffset))
        return (T) (object) this.GetDateTimeOffsetValue(ordinal);
      if (type == typeof (TimeSpan))
        return (T) (object) this.GetTimeSpanValue(ordinal);
      if (type == typeof (Guid))
        return (T) (object) this.GetGuid(ordinal);
      if (type == typeof (bool))
        return (T) (object) this.GetBoolean(ordinal);
      if (type == typeof (byte[]))
        return (T) (object) this.GetByteArrayValue(ordinal);
      if (type == typeof (byte))
        return (T) (object) this.GetByte(ordinal);
      if (type == typeof (ushort))
        return (T) (object) (ushort) this.GetInt64(ordinal);
      if (type == typeof (uint))
        return (T) (object) (uint) this.GetInt64(ordinal);
      if (type == typeof (ulong))
        return (T) (object) (ulong) this.GetInt64(ordinal);
      if (type == typeof (char))
        return (T) (object) this.GetChar(ordinal);
      // Enums of any underlying type are built from the Int64 value with Enum.ToObject.
      if (TypeHelpers.IsEnumType(type))
        return (T) Enum.ToObject(type, this.GetInt64(ordinal));
      if (type == typeof (IPAddress))
        return (T) (object) this.GetIPAddressValue(ordinal);
      if (type == typeof (PhysicalAddress))
        return (T) (object) this.GetPhysicalAddressValue(ordinal);
      return this.innerReader.GetFieldValue<T>(ordinal);
    }

    /// <summary>
    /// A Guid value is converted with Guid.ToByteArray; anything else must already be a byte[], so
    /// a DBNull value or any other type fails the cast.
    /// </summary>
    protected virtual byte[] GetByteArrayValue(int ordinal)
    {
      object value = this.GetValue(ordinal);
      return !(value is Guid) ? (byte[]) value : ((Guid) value).ToByteArray();
    }

    /// <summary>
    /// These base helpers read the column as text and parse it, throwing FormatException on text
    /// they cannot parse; subclasses override them where the provider has native getters.
    /// </summary>
    protected virtual TimeSpan GetTimeSpanValue(int ordinal)
    {
      return TimeSpan.Parse(this.GetString(ordinal));
    }

    protected virtual DateTimeOffset GetDateTimeOffsetValue(int ordinal)
    {
      return DateTimeOffset.Parse(this.GetString(ordinal));
    }

    protected virtual IPAddress GetIPAddressValue(int ordinal)
    {
      return IPAddress.Parse(this.GetString(ordinal));
    }

    protected virtual PhysicalAddress GetPhysicalAddressValue(int ordinal)
    {
      return PhysicalAddress.Parse(this.GetString(ordinal));
    }
  }
}
