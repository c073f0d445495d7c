// Stand-in for the ADO.NET SQLite provider's parameter collection, over Microsoft.Data.Sqlite.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;

namespace Devart.Data.SQLite
{
  public class SQLiteParameterCollection : DbParameterCollection
  {
    private readonly List<SQLiteParameter> items = new List<SQLiteParameter>();

    public override int Count => this.items.Count;

    public override object SyncRoot => ((ICollection) this.items).SyncRoot;

    public override int Add(object value)
    {
      this.items.Add((SQLiteParameter) value);
      return this.items.Count - 1;
    }

    public override void AddRange(Array values)
    {
      foreach (object value in values)
        this.Add(value);
    }

    public override void Clear() => this.items.Clear();

    public override bool Contains(object value) => this.items.Contains(value as SQLiteParameter);

    public override bool Contains(string value) => this.IndexOf(value) >= 0;

    public override void CopyTo(Array array, int index) => ((ICollection) this.items).CopyTo(array, index);

    public override IEnumerator GetEnumerator() => this.items.GetEnumerator();

    public override int IndexOf(object value) => this.items.IndexOf(value as SQLiteParameter);

    public override int IndexOf(string parameterName) => this.items.FindIndex(p => p.ParameterName == parameterName);

    public override void Insert(int index, object value) => this.items.Insert(index, (SQLiteParameter) value);

    public override void Remove(object value) => this.items.Remove((SQLiteParameter) value);

    public override void RemoveAt(int index) => this.items.RemoveAt(index);

    public override void RemoveAt(string parameterName) => this.RemoveAt(this.IndexOf(parameterName));

    protected override DbParameter GetParameter(int index) => this.items[index];

    protected override DbParameter GetParameter(string parameterName) => this.items[this.IndexOf(parameterName)];

    protected override void SetParameter(int index, DbParameter value) => this.items[index] = (SQLiteParameter) value;

    protected override void SetParameter(string parameterName, DbParameter value) => this.items[this.IndexOf(parameterName)] = (SQLiteParameter) value;
  }
}
