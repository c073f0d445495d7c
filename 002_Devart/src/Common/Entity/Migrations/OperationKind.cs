namespace Devart.Common.Entity.Migrations
{
  /// <summary>
  /// One value per migration operation type; each name equals the operation's class name, so
  /// AnnotationExtensions.GetOperationKind can parse it from operation.GetType().Name.
  /// </summary>
  internal enum OperationKind
  {
    AddColumnOperation,
    AddForeignKeyOperation,
    AddPrimaryKeyOperation,
    AddUniqueConstraintOperation,
    AlterColumnOperation,
    AlterSequenceOperation,
    CreateIndexOperation,
    CreateSequenceOperation,
    CreateTableOperation,
    DeleteDataOperation,
    DropColumnOperation,
    DropForeignKeyOperation,
    DropIndexOperation,
    DropPrimaryKeyOperation,
    DropSchemaOperation,
    DropSequenceOperation,
    DropTableOperation,
    DropUniqueConstraintOperation,
    EnsureSchemaOperation,
    InsertDataOperation,
    RenameColumnOperation,
    RenameIndexOperation,
    RenameTableOperation,
    RestartSequenceOperation,
    SqlOperation,
    UpdateDataOperation
  }
}
