/*
 * Supplies two classes: a DDL statement visitor whose every override is empty, and
 * DbParameterList, a DbParameterCollection backed by a private List<DbParameterBase>. Each untyped
 * collection member casts its argument to DbParameterBase, so another DbParameter type raises
 * InvalidCastException, while AddRange silently drops such items. Name-based members all go
 * through GetParameter(string), which finds the parameter by name.
 */
namespace Devart.Common.Entity
{
using System;

/// <summary>
/// Every Visit method is an empty override, so a statement type that a subclass does not override
/// is skipped rather than raising an error.
/// </summary>
abstract class DdlStatementVisitorBase : DdlStatementVisitor
{
  protected DdlStatementVisitorBase()
  {
  }

  public override void VisitCreateSchema(CreateSchemaStatement action)
  {
  }

  public override void VisitDropSchema(DropSchemaStatement action)
  {
  }

  public override void VisitCreateTable(CreateTableStatement action)
  {
  }

  public override void VisitDropTable(DropTableStatement action)
  {
  }

  public override void VisitRenameTable(RenameTableStatement action)
  {
  }

  public override void VisitMoveTable(MoveTableStatement action)
  {
  }

  public override void VisitAddColumn(AddColumnStatement action)
  {
  }

  public override void VisitAlterColumn(AlterColumnStatement action)
  {
  }

  public override void VisitDropColumn(DropColumnStatement action)
  {
  }

  public override void VisitRenameColumn(RenameColumnStatement action)
  {
  }

  public override void VisitAddPrimaryKey(AddPrimaryKeyStatement action)
  {
  }

  public override void VisitDropPrimaryKey(DropPrimaryKeyStatement action)
  {
  }

  public override void VisitAddForeignKey(AddForeignKeyStatement action)
  {
  }

  public override void VisitDropForeignKey(DropForeignKeyStatement action)
  {
  }

  public override void VisitAddIndex(AddIndexStatement action)
  {
  }

  public override void VisitDropIndex(DropIndexStatement action)
  {
  }

  public override void VisitCreateSequence(CreateSequenceStatement action)
  {
  }

  public override void VisitAlterSequence(AlterSequenceStatement action)
  {
  }

  public override void VisitRestartSequence(RestartSequenceStatement action)
  {
  }

  public override void VisitDropSequence(DropSequenceStatement action)
  {
  }

  public override void VisitCreateTrigger(CreateTriggerStatement action)
  {
  }

  public override void VisitDropTrigger(DropTriggerStatement action)
  {
  }

  public override void VisitRawSql(RawSqlStatement action)
  {
  }

  public override void VisitComment(CommentStatement action)
  {
  }

  public override void VisitInsertData(InsertDataStatement action)
  {
  }

  public override void VisitUpdateData(UpdateDataStatement action)
  {
  }

  public override void VisitDeleteData(DeleteDataStatement action)
  {
  }
}
}

namespace Devart.Common.Entity
{
using System;
using System.Transactions;
using System.Data.Common;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// A collection of command parameters.
/// </summary>
class DbParameterList : DbParameterCollection
{
  public void AddParameter(DbParameterBase parameter)
  {
    _parameters.Add(parameter);
  }

  public void AddParameters(IEnumerable<DbParameterBase> parameters)
  {
    _parameters.AddRange(parameters);
  }

  /// <summary>
  /// Returns the new item's position, which is Count - 1 after the append. With two parameters
  /// already held, the added one sits at index 2.
  /// </summary>
  public override int Add(object value)
  {
    var parameter = (DbParameterBase)value;
    AddParameter(parameter);
    return _parameters.Count - 1;
  }

  /// <summary>
  /// OfType keeps only DbParameterBase items, so nulls and other parameter types in values are
  /// skipped without error.
  /// </summary>
  public override void AddRange(Array values)
  {
    _parameters.AddRange(values.OfType<DbParameterBase>());
  }

  public override void Clear()
  {
    _parameters.Clear();
  }

  /// <summary>
  /// Names are compared with ==, so the match is ordinal and case-sensitive: 'Id' does not match
  /// 'ID'.
  /// </summary>
  public override bool Contains(string value)
  {
    return _parameters.Any(p => p.ParameterName == value);
  }

  public override bool Contains(object value)
  {
    var parameter = (DbParameterBase)value;
    return _parameters.Contains(parameter);
  }

  /// <summary>
  /// Copies a snapshot of all parameters into array, starting at index. Array.Copy throws if array
  /// has no room for Count items from there.
  /// </summary>
  public override void CopyTo(Array array, int index)
  {
    Array.Copy(_parameters.ToArray(), 0, array, index, _parameters.Count);
  }

  public override int Count
  {
    get { return _parameters.Count; }
  }

  public override System.Collections.IEnumerator GetEnumerator()
  {
    return _parameters.GetEnumerator();
  }

  /// <summary>
  /// Single throws InvalidOperationException when no parameter, or more than one, has this name.
  /// </summary>
  protected override DbParameter GetParameter(string parameterName)
  {
    return _parameters.Single(p => p.ParameterName == parameterName);
  }

  protected override DbParameter GetParameter(int index)
  {
    return _parameters[index];
  }

  /// <summary>
  /// Reuses the name lookup, so a missing or duplicated name throws instead of yielding -1. The
  /// found instance is then located with List.IndexOf.
  /// </summary>
  public override int IndexOf(string parameterName)
  {
    return _parameters.IndexOf((DbParameterBase)GetParameter(parameterName));
  }

  public override int IndexOf(object value)
  {
    var parameter = (DbParameterBase)value;
    return _parameters.IndexOf(parameter);
  }

  public override void Insert(int index, object value)
  {
    var parameter = (DbParameterBase)value;
    _parameters.Insert(index, parameter);
  }

  public override void Remove(object value)
  {
    var parameter = (DbParameterBase)value;
    _parameters.Remove(parameter);
  }

  /// <summary>
  /// Finds the position through IndexOf(string), so it throws in the same way on a missing or
  /// duplicated name.
  /// </summary>
  public override void RemoveAt(string parameterName)
  {
    _parameters.RemoveAt(IndexOf(parameterName));
  }

  public override void RemoveAt(int index)
  {
    _parameters.RemoveAt(index);
  }

  /// <summary>
  /// Replaces the entry in place and keeps its position. The new parameter's own name is not
  /// checked against parameterName.
  /// </summary>
  protected override void SetParameter(string parameterName, DbParameter value)
  {
    var parameter = (DbParameterBase)value;
    _parameters[IndexOf(parameterName)] = parameter;
  }

  protected override void SetParameter(int index, DbParameter value)
  {
    var parameter = (DbParameterBase)value;
    _parameters[index] = parameter;
  }

  public override object SyncRoot
  {
    get { return _syncRoot; }
  }

  /// <summary>
  /// The order of this list is the order exposed by the integer indexers and the enumerator.
  /// </summary>
  private List<DbParameterBase> _parameters = new List<DbParameterBase>();
  private object _syncRoot = new object();
}
}
