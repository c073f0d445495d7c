/*
 * Declares one abstract handler for each statement kind: schema, table, column, key, index,
 * sequence, trigger, raw SQL, comment and data statements. Every concrete visitor must implement
 * them all, so adding a statement kind here means adding a method to each non-abstract derived
 * class.
 */
namespace Devart.Common.Entity
{
  internal abstract class DdlStatementVisitor
  {
    public abstract void VisitCreateSchema(CreateSchemaStatement action);
    public abstract void VisitDropSchema(DropSchemaStatement action);
    /// <summary>
    /// As IdentifierLengthValidator reads them, the create statement carries a whole
    /// TableDefinition, while the drop statement carries only an object name.
    /// </summary>
    public abstract void VisitCreateTable(CreateTableStatement action);
    public abstract void VisitDropTable(DropTableStatement action);
    public abstract void VisitRenameTable(RenameTableStatement action);
    /// <summary>
    /// The move statement carries old and new schema names together with the table name.
    /// </summary>
    public abstract void VisitMoveTable(MoveTableStatement action);
    public abstract void VisitAddColumn(AddColumnStatement action);
    public abstract void VisitAlterColumn(AlterColumnStatement action);
    public abstract void VisitDropColumn(DropColumnStatement action);
    public abstract void VisitRenameColumn(RenameColumnStatement action);
    public abstract void VisitAddPrimaryKey(AddPrimaryKeyStatement action);
    public abstract void VisitDropPrimaryKey(DropPrimaryKeyStatement action);
    public abstract void VisitAddForeignKey(AddForeignKeyStatement action);
    public abstract void VisitDropForeignKey(DropForeignKeyStatement action);
    public abstract void VisitAddIndex(AddIndexStatement action);
    public abstract void VisitDropIndex(DropIndexStatement action);
    public abstract void VisitRenameIndex(RenameIndexStatement action);
    public abstract void VisitCreateSequence(CreateSequenceStatement action);
    public abstract void VisitAlterSequence(AlterSequenceStatement action);
    public abstract void VisitRestartSequence(RestartSequenceStatement action);
    public abstract void VisitDropSequence(DropSequenceStatement action);
    public abstract void VisitCreateTrigger(CreateTriggerStatement action);
    public abstract void VisitDropTrigger(DropTriggerStatement action);
    /// <summary>
    /// The raw SQL and comment statements are distinct from each other, but the validator
    /// handles both by doing nothing.
    /// </summary>
    public abstract void VisitRawSql(RawSqlStatement action);
    public abstract void VisitComment(CommentStatement action);
    /// <summary>
    /// Insert, update and delete of data rows, on the table named by ReferenceName.
    /// </summary>
    public abstract void VisitInsertData(InsertDataStatement action);
    public abstract void VisitUpdateData(UpdateDataStatement action);
    public abstract void VisitDeleteData(DeleteDataStatement action);

    /// <summary>
    /// The constructor is protected, so instances exist only through derived visitors.
    /// </summary>
    protected DdlStatementVisitor()
    {
    }
  }
}
