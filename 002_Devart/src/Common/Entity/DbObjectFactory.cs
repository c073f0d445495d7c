/*
 * Each virtual method returns a new definition object from that type's static Create. A subclass
 * overrides only the methods it needs in order to return its own subtypes, as SQLiteObjectFactory
 * does for tables and columns. The protected constructor means instances come only from derived
 * classes.
 */
namespace Devart.Common.Entity
{
  /// <summary>
  /// Provides constructors for creation of DDL script objects.
  /// </summary>
  internal abstract class DbObjectFactory
  {
    internal const string ConstructorWarning = "Do not use this constructor explicitly. Use DbObjectFactory for creating an instance of this class.";

    /// <summary>
    /// This constructor is called by the platform internally.
    /// </summary>
    protected DbObjectFactory()
    {
    }

    /// <summary>
    /// Callers that go through a factory instance get the overriding subclass's type. Calling
    /// TableDefinition.Create directly would skip that choice.
    /// </summary>
    internal virtual TableDefinition CreateTable()
    {
      return TableDefinition.Create();
    }

    internal virtual TableColumn CreateColumn()
    {
      return TableColumn.Create();
    }

    internal virtual PrimaryKeyDefinition CreatePrimaryKey()
    {
      return PrimaryKeyDefinition.Create();
    }

    internal virtual ForeignKeyDefinition CreateForeignKey()
    {
      return ForeignKeyDefinition.Create();
    }

    internal virtual IndexDefinition CreateIndex()
    {
      return IndexDefinition.Create();
    }

    internal virtual SequenceDefinition CreateSequence()
    {
      return SequenceDefinition.Create();
    }

    internal virtual TriggerDefinition CreateTrigger()
    {
      return TriggerDefinition.Create();
    }
  }
}
