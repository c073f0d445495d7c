/*
 * These tests create SQLite schemas in a temporary file and check what EF Core's design-time
 * services read back from it and generate from it. xUnit builds a new instance for each test, so
 * every test gets its own file and its own service provider, with the provider's design-time
 * services registered. Run writes DDL into the file. Read turns the file into a DatabaseModel, and
 * Scaffold turns it into generated C# code. Dispose clears the connection pools before deleting
 * the file.
 */
using System;
using System.IO;
using System.Linq;
using Devart.Data.SQLite;
using Devart.Data.SQLite.Entity.Design;
using Microsoft.EntityFrameworkCore.Design;
using Microsoft.EntityFrameworkCore.Scaffolding;
using Microsoft.EntityFrameworkCore.Scaffolding.Metadata;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Devart.Tests
{
    public class ScaffoldingTests : IDisposable
    {
        /// <summary>
        /// The "N" format gives 32 hex digits with no hyphens, so each instance's file name is
        /// unique.
        /// </summary>
        private readonly string file = Path.Combine(Path.GetTempPath(), "devart-scaffold-" + Guid.NewGuid().ToString("N") + ".db");
        private readonly IServiceProvider services;

        public ScaffoldingTests()
        {
            // The generic EF design-time services go in first, then the provider adds its SQLite
            // ones to the same collection, before a single provider is built from both.
            var collection = new ServiceCollection().AddEntityFrameworkDesignTimeServices();
            new SQLiteDesignTimeServices().ConfigureDesignTimeServices(collection);
            services = collection.BuildServiceProvider();
        }

        /// <summary>
        /// Run, Read and Scaffold all share this connection string, and the generated context is
        /// expected to contain it word for word.
        /// </summary>
        private string Db => "Data Source=" + file;

        private void Run(string sql)
        {
            using var connection = new SQLiteConnection(Db);
            connection.Open();
            using var command = connection.CreateCommand();
            command.CommandText = sql;
            // The whole batch goes through one ExecuteNonQuery, so Library's two CREATE TABLE
            // statements, plus any view appended to them, run in a single call.
            command.ExecuteNonQuery();
        }

        /// <summary>
        /// The table list filters the model, and an empty list reads every table and view, as the
        /// first test shows. The empty second array gives no schema filter.
        /// </summary>
        private DatabaseModel Read(params string[] tables)
            => services.GetRequiredService<IDatabaseModelFactory>().Create(Db, new DatabaseModelFactoryOptions(tables, new string[0]));

        /// <summary>
        /// Default factory options give no table filter, so every table in the file is scaffolded.
        /// </summary>
        private ScaffoldedModel Scaffold()
            => services.GetRequiredService<IReverseEngineerScaffolder>().ScaffoldModel(Db,
                new DatabaseModelFactoryOptions(), new ModelReverseEngineerOptions(),
                new ModelCodeGenerationOptions { ContextName = "LibraryDb", ModelNamespace = "Lib", ContextNamespace = "Lib", Language = "C#" });

        /// <summary>
        /// Authors has a NOT NULL sized varchar and a quoted default. Books has a cascading foreign
        /// key to it.
        /// </summary>
        private const string Library =
            "CREATE TABLE Authors (Id INTEGER PRIMARY KEY, Name VARCHAR(50) NOT NULL, Country TEXT DEFAULT 'NZ');" +
            "CREATE TABLE Books (Id INTEGER PRIMARY KEY, Title TEXT, AuthorId INTEGER NOT NULL REFERENCES Authors (Id) ON DELETE CASCADE);";

        [Fact]
        public void ReadsTablesColumnsAndForeignKeysOfAnExistingFile()
        {
            Run(Library + "CREATE VIEW Titles AS SELECT Title FROM Books;");
            var model = Read();

            // Views come back in Tables too, and the names are sorted so the check does not depend
            // on the order they are read in.
            Assert.Equal(new[] { "Authors", "Books", "Titles" }, model.Tables.Select(t => t.Name).OrderBy(n => n));
            Assert.Equal("Title", Assert.IsType<DatabaseView>(model.Tables.Single(t => t.Name == "Titles")).Columns.Single().Name);
            var authors = model.Tables.Single(t => t.Name == "Authors");
            var name = authors.Columns.Single(c => c.Name == "Name");
            // The store type keeps only the base name, without the (50) length.
            Assert.Equal("varchar", name.StoreType);
            Assert.False(name.IsNullable);
            // The default is kept as SQL text, quotes included.
            Assert.Equal("'NZ'", authors.Columns.Single(c => c.Name == "Country").DefaultValueSql);
            Assert.Equal("Id", authors.PrimaryKey.Columns.Single().Name);

            var key = model.Tables.Single(t => t.Name == "Books").ForeignKeys.Single();
            // The principal is the same object as the Authors table in the model, not a copy.
            Assert.Same(authors, key.PrincipalTable);
            Assert.Equal("AuthorId", key.Columns.Single().Name);
            Assert.Equal("Id", key.PrincipalColumns.Single().Name);
        }

        [Fact]
        public void AnIntForeignKeyToTheProvidersRowidKeyTakesTheKeysType()
        {
            // The DDL the provider writes for an int identity key and an int foreign key.
            Run("CREATE TABLE Suppliers (Id integer PRIMARY KEY AUTOINCREMENT NOT NULL);" +
                "CREATE TABLE Items (Id integer PRIMARY KEY AUTOINCREMENT NOT NULL, SupplierId int32 NOT NULL, FOREIGN KEY (SupplierId) REFERENCES Suppliers (Id));");

            // SupplierId is declared int32 but comes out as long, taking the type of the INTEGER
            // PRIMARY KEY it references. The Items table becomes the file Item.cs.
            Assert.Contains("public long SupplierId { get; set; }", Scaffold().AdditionalFiles.Single(f => f.Path == "Item.cs").Code);
        }

        [Fact]
        public void ReadsOnlyTheTablesAskedFor()
        {
            Run(Library);
            var model = Read("Books");

            Assert.Equal("Books", model.Tables.Single().Name);
            // Books' foreign key is dropped because its principal, Authors, was not read.
            Assert.Empty(model.Tables.Single().ForeignKeys);
        }

        [Fact]
        public void ReadsACompositeKeyInItsOrder()
        {
            Run("CREATE TABLE Lines (Line INTEGER, OrderNo INTEGER, Qty INTEGER, PRIMARY KEY (OrderNo, Line))");

            // The columns are declared as Line, OrderNo, but the key follows the PRIMARY KEY
            // clause: OrderNo, then Line.
            Assert.Equal(new[] { "OrderNo", "Line" }, Read().Tables.Single().PrimaryKey.Columns.Select(c => c.Name));
        }

        [Fact]
        public void ReadsAUniqueIndex()
        {
            Run("CREATE TABLE Tags (Id INTEGER PRIMARY KEY, Label TEXT, Kind TEXT); CREATE UNIQUE INDEX UX_Tags_Label ON Tags (Label)");

            var index = Read().Tables.Single().Indexes.Single();
            Assert.Equal("UX_Tags_Label", index.Name);
            Assert.True(index.IsUnique);
            Assert.Equal("Label", index.Columns.Single().Name);
        }

        [Fact]
        public void ScaffoldsAContextThatUsesSQLite()
        {
            Run(Library);
            var scaffolded = Scaffold();

            Assert.Contains("optionsBuilder.UseSQLite(\"" + Db + "\")", scaffolded.ContextFile.Code);
            // Only the two entity files are generated besides the context, with singular names.
            Assert.Equal(new[] { "Author.cs", "Book.cs" }, scaffolded.AdditionalFiles.Select(f => f.Path).OrderBy(p => p));
        }

        public void Dispose()
        {
            // Clearing the pools first means no pooled connection still holds the file when it is
            // deleted.
            SQLiteConnection.ClearAllPools(true);
            File.Delete(file);
        }
    }
}
