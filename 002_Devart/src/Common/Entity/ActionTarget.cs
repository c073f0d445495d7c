namespace Devart.Common.Entity
{
  /// <summary>
  /// Tag of a migration step (SqlActionBase.Target): which DDL statement the step stands for.
  /// </summary>
  internal enum ActionTarget
  {
    AddColumn,
    CreateSchema,
    DropSchema,
    CreateTable,
    DropTable,
    RenameTable,
    MoveTable,
    CreateTrigger,
    DeleteData,
    InsertData,
    UpdateData,
    AlterColumn,
    DropColumn,
    RenameColumn,
    AddPrimaryKey,
    DropPrimaryKey,
    AddForeignKey,
    DropForeignKey,
    AddUniqueConstraint,
    DropUniqueConstraint,
    AddIndex,
    DropIndex,
    RenameIndex,
    DropSequence,
    DropTrigger,
    CreateSequence,
    AlterSequence,
    RestartSequence,
    RawSql,
    Comment
  }
}
