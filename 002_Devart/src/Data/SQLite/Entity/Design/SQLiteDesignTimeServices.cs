/*
 * Registers the SQLite scaffolding services for the EF Core design-time tools. The assembly
 * attribute names this class so the tools can find it.
 */
using Devart.Common.Entity;
using Devart.Data.SQLite.Entity.Design;
using Microsoft.EntityFrameworkCore.Design;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Scaffolding;
using Microsoft.Extensions.DependencyInjection;

[assembly: DesignTimeProviderServices("Devart.Data.SQLite.Entity.Design.SQLiteDesignTimeServices")]

namespace Devart.Data.SQLite.Entity.Design
{
    /// <summary>
    /// Registers the services used by the design-time tools.
    /// </summary>
    public class SQLiteDesignTimeServices : IDesignTimeServices
    {
      /// <summary>
      /// Registers design-time services to enable specific functionality.
      /// </summary>
      /// <param name="serviceCollection">The service collection.</param>
      public void ConfigureDesignTimeServices(IServiceCollection serviceCollection)
      {
        // TryAdd registers a service only when none is present yet, so earlier registrations win.
        // ISingletonOptions is resolved to whatever IProviderOptionsSource instance the provider
        // returns.
        var builder = new EntityFrameworkRelationalDesignServicesBuilder(serviceCollection)
            .TryAdd<IDatabaseModelFactory, SqliteDatabaseModelReader>()
            .TryAdd<LoggingDefinitions, SQLiteLoggingDefinitions>()
            .TryAdd<IProviderConfigurationCodeGenerator, SQLiteProviderCodeGenerator>()
            .TryAddProviderSpecificServices(map => map.TryAddScoped<IProviderOptionsSource, SQLiteDesignTimeOptions>())
            .TryAdd<IAnnotationCodeGenerator, AnnotationCodeGenerator>()
            .TryAdd<ISingletonOptions, IProviderOptionsSource>(p => p.GetService<IProviderOptionsSource>());

        // The runtime SQLite provider services are added before TryAddCoreServices fills in the
        // remaining core defaults.
        SQLiteServiceCollectionExtensions.AddEntityFrameworkSqlite(serviceCollection);

        builder.TryAddCoreServices();
      }
    }
}
