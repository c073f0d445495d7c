using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Devart.Data.SQLite;
using Microsoft.EntityFrameworkCore;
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
        public readonly string File = Path.Combine(Path.GetTempPath(), "devart-mig-" + Guid.NewGuid().ToString("N") + ".db");

        public DbSet<MigBlog> Blogs { get; set; }

        protected override void OnConfiguring(DbContextOptionsBuilder options)
            => options.UseSQLite("Data Source=" + File);

        public override void Dispose()
        {
            base.Dispose();
            SQLiteConnection.ClearAllPools(true);
            System.IO.File.Delete(File);
        }

        /// <summary>Runs the operations through the provider's generator and the migration executor.</summary>
        public void Run(params MigrationOperation[] operations)
        {
            var commands = this.GetService<IMigrationsSqlGenerator>().Generate(operations, this.GetService<IDesignTimeModel>().Model);
            this.GetService<IMigrationCommandExecutor>().ExecuteNonQuery(commands, this.GetService<IRelationalConnection>());
        }

        public string Sql(params MigrationOperation[] operations)
            => string.Concat(this.GetService<IMigrationsSqlGenerator>().Generate(operations, this.GetService<IDesignTimeModel>().Model).Select(c => c.CommandText));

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

    [DbContext(typeof(MigContext))]
    [Migration("20240101000000_Blogs")]
    public class MigBlogsMigration : Migration
    {
        protected override void Up(MigrationBuilder mb)
        {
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
            mb.InsertData("Blogs", new[] { "Id", "Name" }, new object[] { 1, "first" });
        }
    }

    public class MigrationTests
    {
        [Fact]
        public void MigrateAppliesThePendingMigrationsOnceAndRecordsThem()
        {
            using var db = new MigContext();
            db.Database.Migrate();
            db.Database.Migrate();

            Assert.Equal(new[] { "20240101000000_Blogs", "20240102000000_Posts" }, db.Database.GetAppliedMigrations());
            Assert.Empty(db.Database.GetPendingMigrations());
            Assert.Equal(2, db.Query("SELECT MigrationId FROM __EFMigrationsHistory").Count);
            var tables = db.Query("SELECT name FROM sqlite_master WHERE type = 'table'");
            Assert.Contains("Blogs", tables);
            Assert.Contains("Posts", tables);
            Assert.Equal("first", db.Blogs.Single().Name);
        }
    }
}
