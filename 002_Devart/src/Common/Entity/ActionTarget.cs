namespace Devart.Common.Entity
{
  /// <summary>
  /// Tag of a migration step (SqlActionBase.Target): which DDL statement the step stands for.
  /// </summary>
  internal enum ActionTarget
  {
    Default,
    CreateSchema,
    DropSchema,
    CreateTable,
    DropTable,
    RenameTable,
    MoveTable,
    AlterTableSchema,
    AnalyzeTable,
    LockTable,
    UnlockTable,
    AlterColumn,
    DropColumn,
    RenameColumn,
    AddConstraint,
    DropConstraint,
    AddForeignKey,
    DropForeignKey,
    AddUniqueConstraint,
    DropUniqueConstraint,
    AddIndex,
    DropIndex,
    RenameIndex,
    DropSequence,
    DropTrigger,
    CreateSchemaElement,
    AlterSchemaElement,
    DropSchemaElement,
    NoOpStatement,
    IgnoredStatement
  }
}
