/*
 * These tests check how the process-wide SQLiteEntityProviderConfig singleton changes the SQL the
 * provider generates. The assembly turns off test parallelization, so a setting one test changes
 * is not seen by a test running at the same time. Each instance captures two settings when it is
 * built, and Dispose restores them. It sets every other setting it touches to a fixed value. The
 * two small contexts give Book a table in schema "s" and a table name containing a dot, which the
 * workaround settings act on.
 */
using System;
using System.IO;
using System.Linq;
using Devart.Common.Entity;
using Devart.Data.SQLite;
using Devart.Data.SQLite.Entity.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Migrations.Operations;
using Xunit;

namespace Devart.Tests
{
    public class SettingsSchemaContext : LibraryContext
    {
        protected override void OnModelCreating(ModelBuilder model) => model.Entity<Book>().ToTable("Books", "s");
    }

    public class SettingsDotContext : LibraryContext
    {
        protected override void OnModelCreating(ModelBuilder model) => model.Entity<Book>().ToTable("Bo.oks");
    }

    /// <summary>The provider settings are process-wide: each test puts back the values it found.</summary>
    public class SettingsTests : IDisposable
    {
        private static readonly SQLiteEntityProviderConfig Config = SQLiteEntityProviderConfig.Instance;
        /// <summary>
        /// Field initializers run when xUnit builds the instance, before the test body changes
        /// anything.
        /// </summary>
        private readonly DeleteDatabaseBehaviour deleteBehaviour = Config.DatabaseScript.Schema.DeleteDatabaseBehaviour;
        private readonly bool ignoreDboSchemaName = Config.Workarounds.IgnoreDboSchemaName;

        public void Dispose()
        {
            // Enable is called because one test calls Disable, which also turns
            // MultilineStatements off.
            Config.SqlFormatting.Enable();
            Config.DatabaseScript.Schema.DeleteDatabaseBehaviour = deleteBehaviour;
            Config.DatabaseScript.Column.StringColumnCollation = SQLiteCollation.Default;
            Config.DatabaseScript.ForeignKey.Enabled = true;
            Config.DatabaseScript.ForeignKey.IndexCreation = true;
            Config.Workarounds.IgnoreSchemaName = false;
            Config.Workarounds.IgnoreDboSchemaName = ignoreDboSchemaName;
            Config.Workarounds.DisableQuoting = false;
            Config.Workarounds.ProviderManifestToken = null;
        }

        /// <summary>
        /// The commands come from the context's own migrations SQL generator, so they reflect the
        /// current settings. When no command is produced, the join of zero texts is "".
        /// </summary>
        private static string Sql(DbContext db, params MigrationOperation[] operations)
            => string.Join("\n", db.GetService<IMigrationsSqlGenerator>().Generate(operations).Select(c => c.CommandText));

        [Fact]
        public void SqlFormattingExtraSpacesChangesTheSeparatorsOfGeneratedSql()
        {
            using var db = new LibraryContext();
            var index = new CreateIndexOperation { Name = "IX_Both", Table = "Authors", Columns = new[] { "Name", "Id" } };
            // By default the column separator is a comma and a space. Turning ExtraSpaces off
            // leaves a bare comma.
            Assert.Contains("(Name, Id)", Sql(db, index));
            Config.SqlFormatting.ExtraSpaces = false;
            Assert.Contains("(Name,Id)", Sql(db, index));
            Config.SqlFormatting.Disable();
            Assert.False(Config.SqlFormatting.MultilineStatements);
        }

        [Fact]
        public void DatabaseScriptSettingsGovernIndexesForeignKeysCollationAndEnsureCreated()
        {
            // Only the index EF adds for the foreign key is dropped. IX_Books_Title comes from
            // LibraryContext's explicit HasIndex, so it stays.
            Config.DatabaseScript.ForeignKey.IndexCreation = false;
            Config.DatabaseScript.Column.StringColumnCollation = SQLiteCollation.NoCase;
            using (var db = new LibraryContext())
            {
                var script = db.Database.GenerateCreateScript();
                Assert.DoesNotContain("IX_Books_AuthorId", script);
                Assert.Contains("IX_Books_Title", script);
                Assert.Contains("Name text NULL COLLATE NOCASE", script);
            }

            // A foreign key added to an existing table is refused by SQLite's writer, unless
            // foreign keys are turned off: then the operation gives no SQL at all.
            using (var db = new LibraryContext())
            {
                var fk = new AddForeignKeyOperation { Name = "FK_X", Table = "Books", Columns = new[] { "AuthorId" }, PrincipalTable = "Authors", PrincipalColumns = new[] { "Id" } };
                Assert.Throws<NotSupportedException>(() => Sql(db, fk));
                Config.DatabaseScript.ForeignKey.Enabled = false;
                Assert.Equal("", Sql(db, fk));
            }

            // With an empty model and an empty file, EnsureCreated counts every object in the file
            // only under AllSchemaObjects, and finds nothing to keep it from creating.
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".db");
            // A new connection string builds a new internal service provider, so EF's warning
            // about creating too many is ignored.
            using (var empty = new DbContext(new DbContextOptionsBuilder().UseSQLite("Data Source=" + file).ConfigureWarnings(w => w.Ignore(CoreEventId.ManyServiceProvidersCreatedWarning)).Options))
            {
                Assert.False(empty.Database.EnsureCreated());
                Config.DatabaseScript.Schema.DeleteDatabaseBehaviour = DeleteDatabaseBehaviour.AllSchemaObjects;
                Assert.True(empty.Database.EnsureCreated());
            }
            // The pools are cleared first so the file is not held open when it is deleted.
            SQLiteConnection.ClearAllPools(true);
            File.Delete(file);
        }

        [Fact]
        public void WorkaroundsChangeIdentifiersAndTheManifest()
        {
            using (var db = new SettingsSchemaContext())
            {
                Assert.Contains("CREATE TABLE IF NOT EXISTS s.Books", db.Database.GenerateCreateScript());
                Config.Workarounds.IgnoreSchemaName = true;
                // With IgnoreSchemaName set, the "s." prefix is gone from the generated DDL.
                Assert.Contains("CREATE TABLE IF NOT EXISTS Books", db.Database.GenerateCreateScript());
            }
            using (var db = new SettingsDotContext())
            {
                Assert.Contains("FROM \"Bo.oks\"", db.Books.ToQueryString());
                Config.Workarounds.DisableQuoting = true;
                // With DisableQuoting set, the dotted name is no longer quoted, and its dot
                // becomes an underscore.
                Assert.Contains("FROM Bo_oks", db.Books.Where(b => b.Id > 1).ToQueryString());
            }

            // The manifest token selects a manifest of SQLite 3.20, which has no DROP COLUMN.
            var drop = new DropColumnOperation { Name = "Name", Table = "Authors" };
            using (var db = new LibraryContext())
                Assert.Contains("DROP Name", Sql(db, drop));
            Config.Workarounds.ProviderManifestToken = "SQLite,3.20";
            // The token reads back normalized, with a space after the comma.
            Assert.Equal("SQLite, 3.20", Config.Workarounds.ProviderManifestToken);
            using (var db = new LibraryContext())
                Assert.Contains("SQLite 3.20", Assert.Throws<NotSupportedException>(() => Sql(db, drop)).Message);
        }
    }
}
