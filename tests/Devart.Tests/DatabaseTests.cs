/*
 * Checks the SQLite provider's database lifecycle and connection handling. The tests cover
 * creating and deleting the database file, and the boolean results that report whether there was
 * any work to do. They also cover wrapping an open SQLiteConnection the caller owns, and the
 * errors raised for a connection of another type or for a context that has no connection at all.
 */
using System;
using System.IO;
using Devart.Data.SQLite;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Xunit;

namespace Devart.Tests
{
    public class DatabaseTests
    {
        [Fact]
        public void EnsureCreatedMakesTheFileAndTablesAndEnsureDeletedRemovesIt()
        {
            using var db = new LibraryContext();
            Assert.True(db.Database.IsSQLite());
            Assert.True(db.Database.EnsureCreated());
            Assert.True(File.Exists(db.File));
            Assert.True(db.Database.CanConnect());

            // The connection is opened explicitly so the command below runs on it. It is closed
            // again before EnsureDeleted removes the file.
            db.Database.OpenConnection();
            using (var cmd = db.Database.GetSQLiteConnection().CreateCommand())
            {
                // group_concat returns one comma-joined string of all table and index names, so
                // the Contains checks below are substring tests on that single value.
                cmd.CommandText = "SELECT group_concat(name) FROM sqlite_master WHERE type IN ('table', 'index') ORDER BY name";
                var names = (string)cmd.ExecuteScalar();
                Assert.Contains("Authors", names);
                Assert.Contains("Books", names);
                Assert.Contains("IX_Books_Title", names);
            }
            db.Database.CloseConnection();

            Assert.Contains("CREATE TABLE", db.Database.GenerateCreateScript());
            Assert.True(db.Database.EnsureDeleted());
            Assert.False(File.Exists(db.File));
        }

        [Fact]
        public void EnsureCreatedAndEnsureDeletedReportWhenThereIsNothingToDo()
        {
            using var db = new LibraryContext();
            Assert.True(db.Database.EnsureCreated());
            // The file already exists, so the second EnsureCreated creates nothing and returns
            // false. Likewise, the second EnsureDeleted finds no file.
            Assert.False(db.Database.EnsureCreated());
            Assert.True(db.Database.EnsureDeleted());
            Assert.False(db.Database.EnsureDeleted());
        }

        [Fact]
        public void UseSQLiteTakesAnOpenSQLiteConnectionAndRefusesOtherConnections()
        {
            // A GUID in the name keeps this database apart from the files of other tests.
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".db");
            using (var connection = new SQLiteConnection("Data Source=" + file))
            {
                connection.Open();
                var options = new DbContextOptionsBuilder().UseSQLite(connection).ConfigureWarnings(w => w.Ignore(CoreEventId.ManyServiceProvidersCreatedWarning)).Options;
                using var db = new DbContext(options);
                Assert.Same(connection, db.Database.GetSQLiteConnection());
                Assert.True(db.Database.CanConnect());
            }
            // Clearing the pools after the connection is disposed releases any pooled handle on
            // the file before it is deleted.
            SQLiteConnection.ClearAllPools(true);
            File.Delete(file);

            // A connection from another ADO.NET provider is refused by UseSQLite itself, before
            // any context is built.
            var other = new Microsoft.Data.Sqlite.SqliteConnection();
            var ex = Assert.Throws<InvalidOperationException>(() => new DbContextOptionsBuilder().UseSQLite(other));
            Assert.Contains("Unexpected connection type", ex.Message);
        }

        [Fact]
        public void AContextWithoutAConnectionIsRefusedOnTheProvidersOfAnother()
        {
            using var db = new LibraryContext();
            Assert.True(db.Database.EnsureCreated());
            // These options carry only the other context's internal services and no connection or
            // connection string, so the failure appears at the first use of the database.
            var options = new DbContextOptionsBuilder().UseInternalServiceProvider(db.GetInfrastructure()).Options;
            using var other = new DbContext(options);
            var ex = Assert.Throws<InvalidOperationException>(() => other.Database.CanConnect());
            Assert.Equal("No connection or connection string.", ex.Message);
        }
    }
}
