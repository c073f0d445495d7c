// Stand-in for the ADO.NET SQLite provider's parameter base class, over Microsoft.Data.Sqlite.
using System;
using System.Data;
using System.Data.Common;

namespace Devart.Common
{
  public abstract class DbParameterBase : DbParameter, ICloneable
  {
    private DbType? dbType;
    private string parameterName = string.Empty;
    private string sourceColumn = string.Empty;

    /// <summary>String until set; whether it was set is kept, so an unset type is left to the value.</summary>
    public override DbType DbType
    {
      get => this.dbType ?? DbType.String;
      set => this.dbType = value;
    }

    protected bool IsDbTypeSet => this.dbType.HasValue;

    public override void ResetDbType()
    {
      this.dbType = null;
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

    public virtual object Clone()
    {
      return this.MemberwiseClone();
    }
  }
}
