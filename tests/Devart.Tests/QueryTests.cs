using System;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace Devart.Tests
{
    public class QueryValue
    {
        public int Id { get; set; }
        public string Text { get; set; }
        public double Number { get; set; }
        public DateTime When { get; set; }
        public DateTimeOffset Offset { get; set; }
        public TimeSpan Span { get; set; }
        public Guid Key { get; set; }
    }

    /// <summary>One table of values of each kind the translators handle.</summary>
    public class QueryValueContext : LibraryContext
    {
        public DbSet<QueryValue> Values { get; set; }

        public static readonly QueryValue[] Rows =
        {
            new QueryValue { Id = 1, Text = "Anna Berg", Number = -2.75, When = new DateTime(2020, 1, 31, 10, 20, 30), Offset = new DateTimeOffset(2021, 3, 4, 5, 6, 7, TimeSpan.FromHours(2)), Span = new TimeSpan(1, 2, 3), Key = new Guid("0f8fad5b-d9cb-469f-a165-70867728950e") },
            new QueryValue { Id = 2, Text = " bernd ", Number = 3.25, When = new DateTime(2024, 2, 29, 23, 59, 1), Offset = new DateTimeOffset(1999, 12, 31, 23, 0, 0, TimeSpan.Zero), Span = new TimeSpan(0, 23, 59, 58), Key = new Guid("7c9e6679-7425-40de-944b-e07fc1f90ae7") },
        };

        public static QueryValueContext Seed()
        {
            var db = new QueryValueContext();
            // The tables are made here, so that these tests hang on the queries only.
            db.Database.ExecuteSqlRaw("CREATE TABLE Values (Id INTEGER PRIMARY KEY, Text TEXT, Number DOUBLE, [When] DATETIME, Offset DATETIMEOFFSET, Span TIME, Key GUID)");
            db.Values.AddRange(Rows);
            db.SaveChanges();
            db.ChangeTracker.Clear();
            return db;
        }
    }

    public class QueryTests
    {
        static LibraryContext Seed()
        {
            var db = new LibraryContext();
            // The tables are made here, so that these tests hang on the queries only.
            db.Database.ExecuteSqlRaw("CREATE TABLE Authors (Id INTEGER PRIMARY KEY, Name TEXT)");
            db.Database.ExecuteSqlRaw("CREATE TABLE Books (Id INTEGER PRIMARY KEY, Title TEXT, AuthorId INTEGER NOT NULL REFERENCES Authors (Id))");
            db.Authors.AddRange(
                new Author { Id = 1, Name = "Anna Berg", Books = { new Book { Id = 1, Title = "Paper Moon" }, new Book { Id = 2, Title = "Printers" } } },
                new Author { Id = 2, Name = "bernd", Books = { new Book { Id = 3, Title = "pen and ink" } } },
                new Author { Id = 3, Name = "Carl" });
            db.SaveChanges();
            db.ChangeTracker.Clear();
            return db;
        }

        [Fact]
        public void QueriesReturnTheRightRows()
        {
            using var db = Seed();
            Assert.Equal(new[] { 2, 3 }, db.Books.Where(b => b.Id > 1).OrderBy(b => b.Title).Select(b => b.Id).Skip(0).Take(2).ToArray().OrderBy(i => i));
        }
    }
}
