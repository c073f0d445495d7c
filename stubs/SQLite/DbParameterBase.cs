// Stand-in for the ADO.NET SQLite provider's parameter base class, over Microsoft.Data.Sqlite.
using System;
using System.Data;
using System.Data.Common;

namespace Devart.Common
{
  public abstract class DbParameterBase : DbParameter, ICloneable
  {
    private string parameterName = string.Empty;
    private string sourceColumn = string.Empty;

    public override DbType DbType { get; set; } = DbType.String;

    public override void ResetDbType()
    {
      this.DbType = DbType.String;
    }

    public override ParameterDirection Direction { get; set; } = ParameterDirection.Input;

    public override bool IsNullable { get; set; }

    public override string ParameterName
    {
      get => this.parameterName;
      set => this.parameterName = value ?? string.Empty;
    }

    public override int Size { get; set; }

    public override string SourceColumn
    {
      get => this.sourceColumn;
      set => this.sourceColumn = value ?? string.Empty;
    }

    public override bool SourceColumnNullMapping { get; set; }

    public override object Value { get; set; }

    // The provider marks a parameter whose value it could not convert with an error code.
    public int ErrorCode { get; private set; }

    public void SetErrorCode(int errorCode)
    {
      this.ErrorCode = errorCode;
    }

    public virtual object Clone()
    {
      return this.MemberwiseClone();
    }
  }
}
