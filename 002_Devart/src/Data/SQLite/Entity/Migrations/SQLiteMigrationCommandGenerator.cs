using System;
using Devart.Common.Entity;
using Devart.Common.Entity.Migrations;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Metadata;

namespace Devart.Data.SQLite.Entity.Migrations
{
  /// <summary>
  /// Pairs the shared migration pipeline with this provider's statement generator and DDL writer, both
  /// built for the given provider version.
  /// </summary>
  internal class SQLiteMigrationCommandGenerator : MigrationSqlGeneratorBase
  {
    internal SQLiteMigrationCommandGenerator(IModel model, MigrationsSqlGeneratorDependencies migrationDependencies, DateTime dateTimeNow)
      : base(model, migrationDependencies, dateTimeNow)
    {
    }

    protected override SqlMigrationWriter CreateDdlWriter(ProviderVersionBase providerVersion)
    {
      // The cast requires the version object passed into GenerateCommands to be an SQLiteProviderManifest;
      // any other type throws InvalidCastException here.
      return new SQLiteMigrationSqlGenerator((SQLiteProviderManifest)providerVersion);
    }

    protected override MigrationSqlGenerator CreateStatementGenerator(ProviderVersionBase providerVersion)
    {
      // Passes the model, type mappings and current migration date captured by the base class, so
      // the generator stamps SQL with the date from the previous run.
      return new SQLiteMigrationStatementGenerator((SQLiteProviderManifest)providerVersion, GetModel(), GetTypeMappingSource(), GetMigrationDate());
    }
  }
}
