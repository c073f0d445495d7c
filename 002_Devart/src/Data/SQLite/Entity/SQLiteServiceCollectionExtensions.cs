/*
 * Registers the Devart SQLite provider's services for EF Core through a relational services
 * builder and returns the same collection. Each TryAdd registers a service only when it has no
 * registration yet, so anything added earlier keeps priority. TryAddCoreServices runs last and
 * fills each remaining service with EF's relational defaults. A feature option picks which query
 * post-processing hook gets registered.
 */
using Devart.Common.Entity;
using Devart.Data.SQLite.Entity.Migrations;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Conventions.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Query;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Update;
using Microsoft.Extensions.DependencyInjection;

namespace Devart.Data.SQLite.Entity
{
  internal static class SQLiteServiceCollectionExtensions
  {
    public static IServiceCollection AddEntityFrameworkSqlite(this IServiceCollection services)
    {
      Guard.ThrowIfNull(services, "services");

      EntityFrameworkRelationalServicesBuilder builder = new EntityFrameworkRelationalServicesBuilder(services);
      // When the query postprocessor option is on, a translation postprocessor factory is added;
      // otherwise the parameter-based SQL processor factory is added. Only one of the two is
      // registered here.
      if (ServiceRegistry.GetFeatureOptions().GetUseQueryPostprocessor())
        builder.TryAdd<IQueryTranslationPostprocessorFactory, SQLiteQueryTranslationPostprocessorFactory>();
      else
        builder.TryAdd<IRelationalParameterBasedSqlProcessorFactory, SQLiteSqlProcessorFactory>();

      builder.TryAdd<IRelationalTransactionFactory, TransactionFactory>();
      builder.TryAdd<IRelationalAnnotationProvider, SQLiteAnnotationProvider>();
      builder.TryAdd<LoggingDefinitions, SQLiteLoggingDefinitions>()
        .TryAdd<IMemberTranslatorProvider, SqlMemberTranslatorProvider>()
        .TryAdd<IMethodCallTranslatorProvider, SqlMethodCallTranslatorProvider>()
        .TryAdd<ISqlExpressionFactory, RelationalSqlExpressionFactory>()
        .TryAdd<IProviderConventionSetBuilder, SQLiteConventionSetBuilder>();
      builder.TryAdd<IRelationalTypeMappingSource, SQLiteTypeMappingSource>();
      builder.TryAdd<IDatabaseProvider, DatabaseProvider<SQLiteOptionsExtension>>()
        .TryAdd<Microsoft.EntityFrameworkCore.ValueGeneration.IValueGeneratorSelector, ValueGeneratorSelector>()
        .TryAdd<Microsoft.EntityFrameworkCore.ValueGeneration.IValueGeneratorCache, SQLiteValueGeneratorCache>()
        .TryAdd<ISqlGenerationHelper, SQLiteSqlGenerationHelper>()
        .TryAdd<IModelSource, SQLiteModelSource>()
        .TryAdd<IMigrationsAnnotationProvider, AnnotationProvider>()
        .TryAdd<IModelValidator, SQLiteModelValidator>()
        .TryAdd<IUpdateSqlGenerator, SqliteUpdateSqlGenerator>()
        .TryAdd<IModificationCommandBatchFactory, SqliteBatchFactory>()
        .TryAdd<IRelationalConnection, SQLiteRelationalConnection>()
        .TryAdd<IMigrationsSqlGenerator, SQLiteEntityMigrationSqlGenerator>()
        .TryAdd<IRelationalDatabaseCreator, SQLiteDatabaseCreator>()
        .TryAdd<IHistoryRepository, SQLiteHistoryRepository>()
        .TryAdd<IQuerySqlGeneratorFactory, SQLiteQuerySqlGeneratorFactory>()
        .TryAdd<ISingletonOptions, IProviderOptionsSource>(provider => provider.GetService<IProviderOptionsSource>())
        .TryAddProviderSpecificServices(map => map.TryAddSingleton<IProviderOptionsSource, SQLiteSingletonOptions>());
      // This must come after the provider registrations, because the core defaults also use
      // try-add and would otherwise take those slots first.
      builder.TryAddCoreServices();

      return services;
    }
  }
}
