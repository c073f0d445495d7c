/*
 * Turns migration operations into commands by handing them to a new
 * SQLiteMigrationCommandGenerator on each Generate call, together with the provider manifest. A
 * history date stamp carries over between calls. It starts at DateTime.MinValue, each call passes
 * the current stamp to the new generator, and afterwards the stamp becomes that generator's
 * GetMigrationDate result. Output can therefore depend on which Generate calls came before on the
 * same instance.
 */
namespace Devart.Data.SQLite.Entity.Migrations {
  using System;
  using System.Collections.Generic;

  using Devart.Common.Entity;
  using Microsoft.EntityFrameworkCore.Infrastructure;
  using Microsoft.EntityFrameworkCore.Metadata;
  using Microsoft.EntityFrameworkCore.Migrations;
  using Microsoft.EntityFrameworkCore.Migrations.Operations;

  public class SQLiteEntityMigrationSqlGenerator : IMigrationsSqlGenerator {
    #region Constructors

    public SQLiteEntityMigrationSqlGenerator(MigrationsSqlGeneratorDependencies migrationDependencies) {
      Guard.ThrowIfNull(migrationDependencies, "migrationDependencies");
      _migrationDependencies = migrationDependencies;
      // DateTime.MinValue is the stamp the first generator receives before any migration date
      // exists.
      _historyDateStamp = DateTime.MinValue;
    }

    #endregion Constructors

    #region IMigrationsSqlGenerator Members

    public IReadOnlyList<MigrationCommand> Generate(IReadOnlyList<MigrationOperation> migrationOperations, IModel model = null, MigrationsSqlGenerationOptions options = MigrationsSqlGenerationOptions.Default) {
      SQLiteProviderManifest storage = GetStorage(null);
      SQLiteMigrationCommandGenerator commandGenerator = CreateCommandGenerator(model);
      IReadOnlyList<MigrationCommand> result = commandGenerator.GenerateCommands(migrationOperations, storage);
      // The stamp is updated only after GenerateCommands returns; if it throws, the previous stamp
      // is kept for the next call.
      _historyDateStamp = commandGenerator.GetMigrationDate();
      return result;
    }

    #endregion IMigrationsSqlGenerator Members

    #region Helpers

    /// <summary>
    /// The connectionString argument is ignored; the manifest comes from the type-mapping source,
    /// and the cast throws if that source is not a SQLiteTypeMappingSource.
    /// </summary>
    SQLiteProviderManifest GetStorage(string connectionString) {
      return ((SQLiteTypeMappingSource)_migrationDependencies.TypeMappingSource).GetStorage();
    }

    SQLiteMigrationCommandGenerator CreateCommandGenerator(IModel model) {
      return new SQLiteMigrationCommandGenerator(model, _migrationDependencies, _historyDateStamp);
    }

    #endregion Helpers

    #region Fields

    MigrationsSqlGeneratorDependencies _migrationDependencies;

    DateTime _historyDateStamp;

    #endregion Fields
  }
}
