using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Devart.Tests
{
    public class Author
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public List<Book> Books { get; set; } = new List<Book>();
    }

    public class Book
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public int AuthorId { get; set; }
        public Author Author { get; set; }
    }

    /// <summary>
    /// A context over a temporary SQLite file that is removed afterwards. The provider builds a
    /// service provider for each connection string, so the tests make more than EF warns about.
    /// </summary>
    public class LibraryContext : DbContext
    {
        public readonly string File = Path.Combine(Path.GetTempPath(), "devart-" + Guid.NewGuid().ToString("N") + ".db");

        public DbSet<Author> Authors { get; set; }
        public DbSet<Book> Books { get; set; }

        protected override void OnConfiguring(DbContextOptionsBuilder options)
            => options.UseSQLite("Data Source=" + File).ConfigureWarnings(w => w.Ignore(CoreEventId.ManyServiceProvidersCreatedWarning));

        protected override void OnModelCreating(ModelBuilder model)
            => model.Entity<Book>().HasIndex(b => b.Title);

        public override void Dispose()
        {
            base.Dispose();
            Devart.Data.SQLite.SQLiteConnection.ClearAllPools(true);
            System.IO.File.Delete(File);
        }
    }
}
