/*
 * Drives the provider's migrations SQL generator against temporary SQLite files. MigContext gives
 * each instance its own database file and adds three helpers: Sql generates SQL from migration
 * operations, Run generates and executes it, and Query reads the first column of a query. The two
 * Migration classes bound to MigContext are applied in order of their ids: first Blogs, then Posts
 * with a seeded blog, and several tests start from that state through Migrate. Other tests build
 * operations by hand to check table rebuilds, renames, index and data operations, full-text
 * tables, collations, model-building extensions and the messages for operations SQLite refuses.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Devart.Data.SQLite;
using Devart.Data.SQLite.Entity.Configuration;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Migrations.Operations;
using Microsoft.EntityFrameworkCore.Storage;
using Xunit;

namespace Devart.Tests
{
    public class MigBlog
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    /// <summary>A context over a temporary SQLite file whose migrations are the classes below.</summary>
    public class MigContext : DbContext
    {
        /// <summary>
        /// A GUID in the name gives every context instance a file of its own, which Dispose
        /// deletes.
        /// </summary>
        public readonly string File = Path.Combine(Path.GetTempPath(), "devart-mig-" + Guid.NewGuid().ToString("N") + ".db");

        public DbSet<MigBlog> Blogs { get; set; }

        protected override void OnConfiguring(DbContextOptionsBuilder options)
            => options.UseSQLite("Data Source=" + File).ConfigureWarnings(w => w.Ignore(CoreEventId.ManyServiceProvidersCreatedWarning));

        public override void Dispose()
        {
            base.Dispose();
            // Pools are cleared after the base dispose so that no pooled connection still holds
            // the file when it is deleted. Deleting a file that was never created does nothing.
            SQLiteConnection.ClearAllPools(true);
            System.IO.File.Delete(File);
        }

        /// <summary>Runs the operations through the provider's generator and the migration executor.</summary>
        public void Run(params MigrationOperation[] operations)
        {
            // The design-time model is passed so the generator can consult the model's tables
            // while writing SQL. The executor runs the commands on the context's own relational
            // connection, so later queries through this context see the changes.
            var commands = this.GetService<IMigrationsSqlGenerator>().Generate(operations, this.GetService<IDesignTimeModel>().Model);
            this.GetService<IMigrationCommandExecutor>().ExecuteNonQuery(commands, this.GetService<IRelationalConnection>());
        }

        /// <summary>
        /// This only generates SQL: the command texts are joined with no separator and nothing is
        /// executed, so a test can inspect the SQL before running it, or instead of running it.
        /// </summary>
        public string Sql(params MigrationOperation[] operations)
            => string.Concat(this.GetService<IMigrationsSqlGenerator>().Generate(operations, this.GetService<IDesignTimeModel>().Model).Select(c => c.CommandText));

        /// <summary>
        /// A statement without a result set just yields an empty list, which lets a test run a
        /// whole generated migration script through this method.
        /// </summary>
        public List<string> Query(string sql)
        {
            var result = new List<string>();
            Database.OpenConnection();
            using (var cmd = Database.GetSQLiteConnection().CreateCommand())
            {
                cmd.CommandText = sql;
                using var reader = cmd.ExecuteReader();
                while (reader.Read())
                    result.Add(Convert.ToString(reader.GetValue(0)));
            }
            Database.CloseConnection();
            return result;
        }
    }

    /// <summary>
    /// Migration ids are ordered as strings, so this migration runs before the Posts one.
    /// </summary>
    [DbContext(typeof(MigContext))]
    [Migration("20240101000000_Blogs")]
    public class MigBlogsMigration : Migration
    {
        protected override void Up(MigrationBuilder mb)
        {
            // The provider annotation marks Id as AUTOINCREMENT, which the script test looks for
            // in the generated CREATE TABLE.
            mb.CreateTable("Blogs", t => new
            {
                Id = t.Column<int>(nullable: false).Annotation("Devart.Data.SQLite:Autoincrement", true),
                Name = t.Column<string>(nullable: true)
            }, constraints: t => t.PrimaryKey("PK_Blogs", x => x.Id));
        }
    }

    [DbContext(typeof(MigContext))]
    [Migration("20240102000000_Posts")]
    public class MigPostsMigration : Migration
    {
        protected override void Up(MigrationBuilder mb)
        {
            // Posts references Blogs through a cascading foreign key, so it must be created after
            // the Blogs migration.
            mb.CreateTable("Posts", t => new
            {
                Id = t.Column<int>(nullable: false),
                BlogId = t.Column<int>(nullable: false),
                Title = t.Column<string>(nullable: false)
            }, constraints: t =>
            {
                t.PrimaryKey("PK_Posts", x => x.Id);
                t.UniqueConstraint("AK_Posts_Title", x => x.Title);
                t.ForeignKey("FK_Posts_Blogs", x => x.BlogId, "Blogs", "Id", onDelete: ReferentialAction.Cascade);
            });
            mb.CreateIndex("IX_Posts_BlogId", "Posts", "BlogId");
            // The seeded blog with Id 1 is the row later tests read back as 'first', and the post
            // inserted in the rebuild test references it.
            mb.InsertData("Blogs", new[] { "Id", "Name" }, new object[] { 1, "first" });
        }
    }

    public class MigNote
    {
        public int Id { get; set; }
        public string Text { get; set; }
        public int BlogId { get; set; }
        public MigBlog Blog { get; set; }
    }

    /// <summary>A model shaped only by the provider's model-building extensions.</summary>
    public class MigExtensionsContext : MigContext
    {
#pragma warning disable CS0618
        /// <summary>
        /// CS0618 is suppressed around the ForSQLite extension calls, which raise the
        /// obsolete-member warning. Each call renames or retypes one object, and the script test
        /// checks the results: table tbl_notes, column note_text of type clob with default 'none',
        /// and index IX_note_text.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder model)
        {
            var note = model.Entity<MigNote>().ForSQLiteToTable("tbl_notes");
            note.Property(n => n.Text).ForSQLiteHasColumnName("note_text").ForSQLiteHasColumnType("clob").ForSQLiteHasDefaultValueSql("'none'");
            note.HasIndex(n => n.Text).ForSQLiteHasName("IX_note_text");
            note.HasKey(n => n.Id).ForSQLiteHasName("PK_note");
            note.HasOne(n => n.Blog).WithMany().HasForeignKey(n => n.BlogId).ForSQLiteHasConstraintName("FK_note_blog");
        }
#pragma warning restore CS0618
    }

    /// <summary>Maps the blogs to SQLite's named main schema.</summary>
    public class MigMainSchemaContext : MigContext
    {
        /// <summary>
        /// The model names the schema 'main', so operations that carry Schema "main" refer to this
        /// same table.
        /// </summary>
        protected override void OnModelCreating(ModelBuilder model) => model.Entity<MigBlog>().ToTable("Blogs", "main");
    }

    public class MigrationTests
    {
        [Fact]
        public void MigrateAppliesThePendingMigrationsOnceAndRecordsThem()
        {
            using var db = new MigContext();
            db.Database.Migrate();
            // The second Migrate finds nothing pending, so the history table still holds exactly
            // two rows.
            db.Database.Migrate();

            Assert.Equal(new[] { "20240101000000_Blogs", "20240102000000_Posts" }, db.Database.GetAppliedMigrations());
            Assert.Empty(db.Database.GetPendingMigrations());
            Assert.Equal(2, db.Query("SELECT MigrationId FROM __EFMigrationsHistory").Count);
            var tables = db.Query("SELECT name FROM sqlite_master WHERE type = 'table'");
            Assert.Contains("Blogs", tables);
            Assert.Contains("Posts", tables);
            Assert.Equal("first", db.Blogs.Single().Name);
        }

        [Fact]
        public void CreateTableWritesTheKeysAndTheScriptRunsOnAnEmptyFile()
        {
            using var db = new MigContext();
            var migrator = db.GetService<IMigrator>();
            // With no arguments, the script goes from an empty database to the last migration.
            var script = migrator.GenerateScript();
            Assert.Contains("Id integer PRIMARY KEY AUTOINCREMENT NOT NULL", script);
            Assert.Contains("FOREIGN KEY (BlogId) REFERENCES Blogs (Id) ON DELETE CASCADE", script);
            Assert.Contains("UNIQUE (Title)", script);
            Assert.Contains("BEGIN TRANSACTION;", script);

            // Running the script on the still-empty file creates the tables, the history rows and
            // the seed, so nothing is pending afterwards.
            db.Query(script);
            Assert.Empty(db.Database.GetPendingMigrations());
            Assert.Equal("first", db.Blogs.Single().Name);

            // SQLite has no conditional blocks for per-migration guards.
            var ex = Assert.Throws<NotSupportedException>(() => migrator.GenerateScript(options: MigrationsSqlGenerationOptions.Idempotent));
            Assert.Contains("Idempotent migration script generation", ex.Message);
        }

        [Fact]
        public void AlterColumnRebuildsTheTableAndKeepsItsRowsAndTheRowsThatReferenceIt()
        {
            using var db = new MigContext();
            db.Database.Migrate();
            // This post references blog 1 under ON DELETE CASCADE, so losing it would show that
            // rebuilding Blogs deleted the referencing rows.
            db.Run(new SqlOperation { Sql = "INSERT INTO Posts (Id, BlogId, Title) VALUES (5, 1, 'post')" });

            // SQLite cannot change a column's definition in place, so the generator rebuilds Blogs
            // through a temporary table, whose name the next line looks for.
            var alter = new MigrationBuilder("SQLite").AlterColumn<string>("Name", "Blogs", maxLength: 20, nullable: true, oldNullable: true).GetInfrastructure();
            Assert.Contains("__ef_temporary_Blogs__", db.Sql(alter));
            db.Run(alter);

            Assert.Equal("first", db.Blogs.Single().Name);
            Assert.Equal(new[] { "post" }, db.Query("SELECT Title FROM Posts"));
            // The rebuilt table keeps the AUTOINCREMENT from its migration definition.
            Assert.Contains("AUTOINCREMENT", db.Query("SELECT sql FROM sqlite_master WHERE name = 'Blogs'").Single());
        }

        [Fact]
        public void RebuildStatementsUnderTheOldNameOfATableRenamedInTheSameMigrationRebuildItOnce()
        {
            using var db = new MigContext();
            // OldBlogs is made by raw SQL without a key or AUTOINCREMENT, so the AUTOINCREMENT
            // checked below can only come from the model's Blogs table when it is rebuilt.
            db.Run(new SqlOperation { Sql = "CREATE TABLE OldBlogs (Id integer NOT NULL, Name text NULL)" },
                new SqlOperation { Sql = "INSERT INTO OldBlogs (Id, Name) VALUES (1, 'first')" });
            var mb = new MigrationBuilder("SQLite");
            mb.AlterColumn<int>("Id", "OldBlogs", nullable: false);
            mb.AlterColumn<string>("Name", "OldBlogs", maxLength: 20, nullable: true, oldNullable: true);
            mb.RenameTable("OldBlogs", newName: "Blogs");
            // Both AlterColumn operations name the old table and the rename comes after them. The
            // generator has to turn this into a single rebuild under the new name that keeps the
            // one row.
            db.Run(mb.Operations.ToArray());

            Assert.Equal("first", db.Blogs.Single().Name);
            Assert.Contains("AUTOINCREMENT", db.Query("SELECT sql FROM sqlite_master WHERE name = 'Blogs'").Single());
        }

        [Fact]
        public void RebuildsOfATableInTheMainSchemaRunAndKeepItsRows()
        {
            using var db = new MigMainSchemaContext();
            db.Run(new SqlOperation { Sql = "CREATE TABLE Blogs (Id integer NOT NULL, Name text NULL)" },
                new SqlOperation { Sql = "INSERT INTO Blogs (Id, Name) VALUES (1, 'first')" });

            // The table is addressed through the 'main' schema, and its single row must survive
            // the rebuild.
            db.Run(new MigrationBuilder("SQLite").AlterColumn<string>("Name", "Blogs", schema: "main", maxLength: 20, nullable: true, oldNullable: true).GetInfrastructure());
            Assert.Equal("first", db.Blogs.Single().Name);

            // Adding a primary key also needs a rebuild. Afterwards, Id is declared PRIMARY KEY in
            // the stored table SQL and the row is still there.
            db.Run(new AddPrimaryKeyOperation { Schema = "main", Table = "Blogs", Name = "PK_Blogs", Columns = new[] { "Id" } });
            Assert.Equal("first", db.Blogs.Single().Name);
            Assert.Contains("Id integer PRIMARY KEY", db.Query("SELECT sql FROM sqlite_master WHERE name = 'Blogs'").Single());
        }

        [Fact]
        public void ColumnIndexTableAndDataOperationsRunOnSQLite()
        {
            using var db = new MigContext();
            db.Database.Migrate();
            var mb = new MigrationBuilder("SQLite");
            // Blogs already has a row, so the NOT NULL column needs a default; 3 fills it, and the
            // raw UPDATE at the end sets every Rank to 7.
            mb.AddColumn<int>("Rank", "Blogs", nullable: false, defaultValue: 3);
            mb.AddColumn<string>("Extra", "Blogs", nullable: true);
            // Extra is added, renamed and dropped in one batch, so the final table SQL must not
            // mention Extra at all.
            mb.RenameColumn("Extra", "Blogs", "Extra2");
            mb.DropColumn("Extra2", "Blogs");
            mb.CreateIndex("IX_Blogs_Rank", "Blogs", "Rank", unique: true);
            mb.DropIndex("IX_Blogs_Rank", "Blogs");
            mb.CreateIndex("IX_Blogs_Name", "Blogs", "Name");
            mb.InsertData("Blogs", new[] { "Id", "Name" }, new object[] { 2, "second" });
            mb.UpdateData("Blogs", "Id", 2, "Name", "changed");
            // Deleting blog 1 leaves only blog 2, by now named 'changed'.
            mb.DeleteData("Blogs", "Id", 1);
            // Posts is renamed and then dropped, which also removes IX_Posts_BlogId. With the
            // unique Rank index already dropped, only Blogs and IX_Blogs_Name remain for these
            // table names.
            mb.RenameTable("Posts", newName: "Articles");
            mb.DropTable("Articles");
            mb.Sql("UPDATE Blogs SET Rank = 7");
            db.Run(mb.Operations.ToArray());

            Assert.Equal(new[] { "changed" }, db.Query("SELECT Name FROM Blogs WHERE Rank = 7"));
            Assert.Equal(new[] { "Blogs", "IX_Blogs_Name" }, db.Query("SELECT name FROM sqlite_master WHERE tbl_name IN ('Blogs', 'Articles', 'Posts') ORDER BY name"));
            Assert.DoesNotContain("Extra", db.Query("SELECT sql FROM sqlite_master WHERE name = 'Blogs'").Single());
        }

        [Fact]
        public void OperationsSQLiteCannotDoAreRejectedWithTheirMessage()
        {
            using var db = new MigContext();
            var rename = Assert.Throws<NotSupportedException>(() => db.Sql(new RenameIndexOperation { Table = "Blogs", Name = "IX_A", NewName = "IX_B" }));
            Assert.Contains("Index renaming is not supported by SQLite", rename.Message);
            // A byte[] column with IsNullable false and no default cannot be added to an existing
            // table, and the message names it as Table.Column.
            var notNull = Assert.Throws<NotSupportedException>(() => db.Sql(new AddColumnOperation { Table = "Blogs", Name = "Code", ClrType = typeof(byte[]), IsNullable = false }));
            Assert.Contains("NOT NULL column (Blogs.Code)", notNull.Message);
        }

        [Fact]
        public void FtsTableFromAnnotationsCanBeSearchedWithMatch()
        {
            using var db = new MigContext();
            var create = new CreateTableOperation { Name = "Docs" };
            // As the expected DDL shows, the rowid column is left out of the fts4 column list;
            // only Body is written.
            create.Columns.Add(new AddColumnOperation { Table = "Docs", Name = "rowid", ClrType = typeof(long) });
            create.Columns.Add(new AddColumnOperation { Table = "Docs", Name = "Body", ClrType = typeof(string) });
            create.AddAnnotation("TableType", SQLiteTableType.Fts4);
            // The porter tokenizer stems words, so MATCH 'run' below finds 'dogs are running'.
            create.AddAnnotation("FtsTokenizer", SQLiteFtsTokenizer.Porter);
            Assert.Contains("CREATE VIRTUAL TABLE Docs USING fts4(Body, tokenize=porter)", db.Sql(create));
            db.Run(create,
                new InsertDataOperation { Table = "Docs", Columns = new[] { "Body" }, Values = new object[,] { { "dogs are running" }, { "cats sleep" } } });

            Assert.Equal(new[] { "dogs are running" }, db.Query("SELECT Body FROM Docs WHERE Docs MATCH 'run'"));
        }

        [Fact]
        public void CollationsFromAnnotationsAndFromTheProviderSettingApplyToStringColumns()
        {
            using var db = new MigContext();
            db.Database.Migrate();
            var nocase = new AddColumnOperation { Table = "Blogs", Name = "Tag", ClrType = typeof(string), IsNullable = true };
            nocase.AddAnnotation("Collation", SQLiteCollation.NoCase);
            var rtrim = new AddColumnOperation { Table = "Blogs", Name = "Code", ClrType = typeof(string), IsNullable = true };
            // A custom collation name is written as given; SQLite's built-in RTRIM ignores
            // trailing spaces.
            rtrim.AddAnnotation("CustomCollationName", "RTRIM");
            db.Run(nocase, rtrim, new SqlOperation { Sql = "UPDATE Blogs SET Tag = 'Red', Code = 'x'" });

            // A match needs both collations: NOCASE makes 'RED' equal 'Red', and RTRIM makes 'x
            // ' equal 'x'.
            Assert.Single(db.Query("SELECT Id FROM Blogs WHERE Tag = 'RED' AND Code = 'x   '"));

            // This setting is process-wide, so finally puts it back to Default even when the
            // assertion fails, leaving other tests' scripts unchanged.
            var column = SQLiteEntityProviderConfig.Instance.DatabaseScript.Column;
            column.StringColumnCollation = SQLiteCollation.NoCase;
            try
            {
                Assert.Contains("Name text NULL COLLATE NOCASE", db.Database.GenerateCreateScript());
            }
            finally
            {
                column.StringColumnCollation = SQLiteCollation.Default;
            }
        }

        [Fact]
        public void ModelBuildingExtensionsChangeTheDdl()
        {
            using var db = new MigExtensionsContext();
            var script = db.Database.GenerateCreateScript();
            Assert.Contains("CREATE TABLE IF NOT EXISTS tbl_notes", script);
            Assert.Contains("note_text clob DEFAULT 'none'", script);
            Assert.Contains("CREATE INDEX IX_note_text ON tbl_notes (note_text)", script);

            Assert.True(db.Database.EnsureCreated());
            // Text is left null, and since it has a default SQL value, the insert omits the column
            // and the database fills in 'none'.
            db.Add(new MigNote { Blog = new MigBlog { Name = "b" } });
            db.SaveChanges();
            Assert.Equal(new[] { "none" }, db.Query("SELECT note_text FROM tbl_notes"));
        }
    }
}
