/*
 * Converts EF Core index, unique-constraint, primary-key and foreign-key operations into the
 * provider's data objects for migration SQL. Each converter copies the name and writes the table
 * as "schema.table" when a schema is given. Index and unique-constraint names get that prefix only
 * while the provider's schema setting is off. The create and add index converters reject
 * operations that have no columns.
 */
using System;
using Microsoft.EntityFrameworkCore.Migrations.Operations;

namespace Devart.Common.Entity.Migrations
{
  internal static class MigrationOperationExtensions
  {
    public static IndexData ToIndexData(this CreateIndexOperation operation)
    {
      IndexData createIndexOperation = new IndexData();
      // With the schema setting on, the name stays bare: schema "s" and name "IX" give "IX". With
      // it off the result is "s.IX", and a null or empty schema leaves "IX".
      if (ServiceRegistry.GetProviderSettings().Schema.GetEnabled())
        createIndexOperation.SetName(operation.Name);
      else
        createIndexOperation.SetName(!String.IsNullOrEmpty(operation.Schema)
          ? operation.Schema + "." + operation.Name
          : operation.Name);

      // SetTable stores the table; schema "s" with table "T" gives "s.T".
      createIndexOperation.SetTable(!String.IsNullOrEmpty(operation.Schema)
          ? operation.Schema + "." + operation.Table
          : operation.Table);
      
      // A null array and an empty array both throw, so an IndexData returned here always carries
      // at least one column.
      if (operation.Columns == null || operation.Columns.Length == 0)
        throw new InvalidOperationException("No columns was specified for CreateIndexOperation.");

      createIndexOperation.SetColumns(operation.Columns);
      return createIndexOperation;
    }

    /// <summary>
    /// Returns the same IndexData shape as ToIndexData, so a unique constraint travels as an index
    /// with a column list.
    /// </summary>
    public static IndexData ToUniqueConstraintData(this AddUniqueConstraintOperation operation)
    {
      IndexData createIndexOperation = new IndexData();
      if (ServiceRegistry.GetProviderSettings().Schema.GetEnabled())
        createIndexOperation.SetName(operation.Name);
      else
        createIndexOperation.SetName(!String.IsNullOrEmpty(operation.Schema)
          ? operation.Schema + "." + operation.Name
          : operation.Name);

      createIndexOperation.SetTable(!String.IsNullOrEmpty(operation.Schema)
          ? operation.Schema + "." + operation.Table
          : operation.Table);

      if (operation.Columns == null || operation.Columns.Length == 0)
        throw new InvalidOperationException("No columns was specified for AddUniqueConstraintOperation.");

      createIndexOperation.SetColumns(operation.Columns);
      return createIndexOperation;
    }

    /// <summary>
    /// The drop converters copy no columns, so the column list of the result stays null.
    /// </summary>
    public static IndexData ToDropIndexData(this DropIndexOperation operation)
    {
      IndexData dropIndexOperation = new IndexData();
      if (ServiceRegistry.GetProviderSettings().Schema.GetEnabled())
        dropIndexOperation.SetName(operation.Name);
      else
        dropIndexOperation.SetName(!String.IsNullOrEmpty(operation.Schema) ? operation.Schema + "." + operation.Name : operation.Name);

      dropIndexOperation.SetTable(!String.IsNullOrEmpty(operation.Schema) ? operation.Schema + "." + operation.Table : operation.Table);

      return dropIndexOperation;
    }

    public static IndexData ToDropUniqueConstraintData(this DropUniqueConstraintOperation operation)
    {
      IndexData dropUniqueConstraintOperation = new IndexData();
      if (ServiceRegistry.GetProviderSettings().Schema.GetEnabled())
        dropUniqueConstraintOperation.SetName(operation.Name);
      else
        dropUniqueConstraintOperation.SetName(!String.IsNullOrEmpty(operation.Schema) ? operation.Schema + "." + operation.Name : operation.Name);

      dropUniqueConstraintOperation.SetTable(!String.IsNullOrEmpty(operation.Schema) ? operation.Schema + "." + operation.Table : operation.Table);

      return dropUniqueConstraintOperation;
    }

    /// <summary>
    /// Primary-key names are copied exactly as given, without the schema prefix that index names
    /// can get, and no columns are carried.
    /// </summary>
    public static PrimaryKeyOperationData ToPrimaryKeyData(this AddPrimaryKeyOperation operation)
    {
      PrimaryKeyOperationData addPrimaryKeyOperation = new PrimaryKeyOperationData();
      addPrimaryKeyOperation.SetName(operation.Name);
      addPrimaryKeyOperation.SetTable(!string.IsNullOrEmpty(operation.Schema) ? operation.Schema + "." + operation.Table : operation.Table);

      return addPrimaryKeyOperation;
    }

    public static PrimaryKeyOperationData ToDropPrimaryKeyData(this DropPrimaryKeyOperation operation)
    {
      PrimaryKeyOperationData addPrimaryKeyOperation = new PrimaryKeyOperationData();
      addPrimaryKeyOperation.SetName(operation.Name);
      addPrimaryKeyOperation.SetTable(!string.IsNullOrEmpty(operation.Schema) ? operation.Schema + "." + operation.Table : operation.Table);

      return addPrimaryKeyOperation;
    }

    /// <summary>
    /// The principal table is qualified by the principal schema on its own terms. For example,
    /// schema "a" with table "Orders", plus an empty principal schema with table "Customers", gives
    /// "a.Orders" and "Customers".
    /// </summary>
    public static ForeignKeyData ToForeignKeyData(this AddForeignKeyOperation operation)
    {
      ForeignKeyData addPrimaryKeyOperation = new ForeignKeyData();
      addPrimaryKeyOperation.SetName(operation.Name);
      addPrimaryKeyOperation.SetColumns(operation.Columns);
      addPrimaryKeyOperation.SetTable(!string.IsNullOrEmpty(operation.Schema) ? operation.Schema + "." + operation.Table : operation.Table);
      addPrimaryKeyOperation.SetPrincipalTable(!string.IsNullOrEmpty(operation.PrincipalSchema) ? operation.PrincipalSchema + "." + operation.PrincipalTable : operation.PrincipalTable);
      return addPrimaryKeyOperation;
    }

    public static ForeignKeyData ToDropForeignKeyData(this DropForeignKeyOperation operation)
    {
      ForeignKeyData dropForeignKeyOperation = new ForeignKeyData();
      dropForeignKeyOperation.SetName(operation.Name);
      // A drop needs only the constraint name and the table, so the columns and the principal
      // table are set to null explicitly.
      dropForeignKeyOperation.SetColumns(null);
      dropForeignKeyOperation.SetTable(!string.IsNullOrEmpty(operation.Schema) ? operation.Schema + "." + operation.Table : operation.Table);
      dropForeignKeyOperation.SetPrincipalTable(null);
      return dropForeignKeyOperation;
    }
  }
}
