/*
 * Runs LINQ queries against a seeded SQLite file and compares the results with expected rows or
 * with the same lambdas run in memory. QueryContext.Seed creates the tables by raw SQL and adds
 * three authors with their books, the two QueryValue rows and two full-text documents. It then
 * clears the tracker so every query reads the database. SameAsInMemory runs the compiled selector
 * over Rows and the original expression over the Values table, so each translated string, math,
 * date, offset, span and Guid member must give .NET's result.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Devart.Data.SQLite.Entity;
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

    /// <summary>A row of a full-text (fts4) table.</summary>
    public class QueryDoc
    {
        public long Id { get; set; }
        public string Body { get; set; }
    }

    /// <summary>The library, a table of values of each kind the translators handle, and a full-text table.</summary>
    public class QueryContext : LibraryContext
    {
        public DbSet<QueryValue> Values { get; set; }
        public DbSet<QueryDoc> Docs { get; set; }

        /// <summary>
        /// The rows are chosen for edge cases: row 2's Text has a leading and a trailing space for
        /// the trim and whitespace tests, its date is a leap day, and the numbers are negative and
        /// .5 for rounding.
        /// </summary>
        public static readonly QueryValue[] Rows =
        {
            new QueryValue { Id = 1, Text = "Anna Berg", Number = -2.75, When = new DateTime(2020, 1, 31, 10, 20, 30), Offset = new DateTimeOffset(2021, 3, 4, 5, 6, 7, TimeSpan.FromHours(2)), Span = new TimeSpan(1, 2, 3), Key = new Guid("0f8fad5b-d9cb-469f-a165-70867728950e") },
            new QueryValue { Id = 2, Text = " bernd ", Number = 3.5, When = new DateTime(2024, 2, 29, 23, 59, 1), Offset = new DateTimeOffset(1999, 12, 31, 23, 0, 0, TimeSpan.Zero), Span = new TimeSpan(0, 23, 59, 58), Key = new Guid("7c9e6679-7425-40de-944b-e07fc1f90ae7") },
        };

        protected override void OnModelCreating(ModelBuilder model)
        {
            base.OnModelCreating(model);
            // The full-text table's implicit rowid serves as the entity key.
            model.Entity<QueryDoc>().ToTable("Docs").Property(d => d.Id).HasColumnName("rowid");
        }

        public static QueryContext Seed()
        {
            var db = new QueryContext();
            // The tables are made here, so that these tests hang on the queries only.
            db.Database.ExecuteSqlRaw("CREATE TABLE Authors (Id INTEGER PRIMARY KEY, Name TEXT)");
            db.Database.ExecuteSqlRaw("CREATE TABLE Books (Id INTEGER PRIMARY KEY, Title TEXT, AuthorId INTEGER NOT NULL REFERENCES Authors (Id))");
            // Values and When are quoted because they are SQL keywords.
            db.Database.ExecuteSqlRaw("CREATE TABLE \"Values\" (Id INTEGER PRIMARY KEY, Text TEXT, Number DOUBLE, \"When\" DATETIME, Offset DATETIMEOFFSET, Span TIME, Key GUID)");
            db.Database.ExecuteSqlRaw("CREATE VIRTUAL TABLE Docs USING fts4(Body)");
            db.Authors.AddRange(
                new Author { Id = 1, Name = "Anna Berg", Books = { new Book { Id = 1, Title = "Paper Moon" }, new Book { Id = 2, Title = "Printers" } } },
                new Author { Id = 2, Name = "bernd", Books = { new Book { Id = 3, Title = "pen and ink" } } },
                new Author { Id = 3, Name = "Carl" });
            db.Values.AddRange(Rows);
            db.SaveChanges();
            db.Database.ExecuteSqlRaw("INSERT INTO Docs (Body) VALUES ({0}), ({1})", "paper moon", "printers and pens");
            // Clearing the tracker makes queries read rows back from the file instead of returning
            // the instances just added. The caller owns the returned context and disposes it.
            db.ChangeTracker.Clear();
            return db;
        }
    }

    /// <summary>The library with relational null semantics and book titles stored through a value converter.</summary>
    public class ConvertedTitleContext : LibraryContext
    {
        protected override void OnConfiguring(DbContextOptionsBuilder options)
        {
            base.OnConfiguring(options);
            // Relational null semantics are turned on here for the IN-list test that contains a
            // null element.
            options.UseSQLite("Data Source=" + File, o => o.UseRelationalNulls());
        }

        protected override void OnModelCreating(ModelBuilder model)
        {
            base.OnModelCreating(model);
            // Titles are stored upper-cased and read back unchanged, so 'Paper Moon' is saved as
            // 'PAPER MOON'.
            model.Entity<Book>().Property(b => b.Title).HasConversion(t => t.ToUpperInvariant(), t => t);
        }
    }

    public class QueryTests
    {
        /// <summary>The query run on SQLite gives what the same code gives in memory on the same rows.</summary>
        static void SameAsInMemory<T>(QueryContext db, Expression<Func<QueryValue, T>> select)
            => Assert.Equal(QueryContext.Rows.Select(select.Compile()), db.Values.OrderBy(v => v.Id).Select(select).ToList());

        [Fact]
        public void QueriesReturnTheRightRows()
        {
            using var db = QueryContext.Seed();
            // Titles compare by byte value, so 'pen and ink' (lower-case p) sorts after
            // 'Printers', and the descending order gives Ids 3 then 2.
            Assert.Equal(new[] { 3, 2 }, db.Books.Where(b => b.Id > 1).OrderByDescending(b => b.Title).Select(b => b.Id).ToArray());
            Assert.Equal(new[] { "Printers" }, db.Books.OrderBy(b => b.Id).Skip(1).Take(1).Select(b => b.Title).ToArray());
            // The books have Ids 1, 2 and 3, two of them by author 1, which gives count 2, sum 6,
            // min 1, max 3 and average 2.0.
            Assert.Equal((2, 6, 1, 3, 2.0), (db.Books.Count(b => b.AuthorId == 1), db.Books.Sum(b => b.Id), db.Books.Min(b => b.Id), db.Books.Max(b => b.Id), db.Books.Average(b => b.Id)));
            Assert.Equal("1:2 2:1", string.Join(" ", db.Books.GroupBy(b => b.AuthorId).Select(g => new { g.Key, Count = g.Count() }).OrderBy(g => g.Key).ToList().Select(g => g.Key + ":" + g.Count)));
            // StartsWith is case-sensitive, so of the joined strings only 'bernd/pen and ink' is
            // kept; the two 'Anna Berg/...' strings are not.
            Assert.Equal(new[] { "bernd/pen and ink" }, db.Books.Join(db.Authors, b => b.AuthorId, a => a.Id, (b, a) => a.Name + "/" + b.Title).Where(s => s.StartsWith("b")).ToArray());
            // Carl has no books, so Include gives him an empty collection, and the counts are 2,
            // 1, 0.
            Assert.Equal(new[] { 2, 1, 0 }, db.Authors.Include(a => a.Books).OrderBy(a => a.Id).ToList().Select(a => a.Books.Count));
            Assert.Equal("Anna Berg", db.Books.Include(b => b.Author).Single(b => b.Id == 2).Author.Name);
        }

        [Fact]
        public void StringMembersGiveTheInMemoryResults()
        {
            using var db = QueryContext.Seed();
            SameAsInMemory(db, v => new { Upper = v.Text.ToUpper(), Lower = v.Text.ToLower(), Concat = v.Text + "!", v.Text.Length });
            // IndexOf("z") gives -1 on both rows, so a not-found result must come back as -1.
            SameAsInMemory(db, v => new { A = v.Text.Contains("er"), B = v.Text.StartsWith("An"), C = v.Text.EndsWith("d "), D = v.Text.IndexOf("e"), E = v.Text.IndexOf("z") });
            SameAsInMemory(db, v => new { A = v.Text.Substring(1, 3), B = v.Text.Substring(2), C = v.Text.Trim(), D = v.Text.TrimStart(), E = v.Text.TrimEnd(), F = v.Text.Replace("n", "N") });
            SameAsInMemory(db, v => new { A = string.IsNullOrWhiteSpace(v.Text), B = v.Text.Equals("ANNA BERG", StringComparison.OrdinalIgnoreCase) });
            // Row 2 starts with a space, so IsNullOrWhiteSpace of its first character is true; for
            // row 1 it is false.
            SameAsInMemory(db, v => new { A = !string.IsNullOrWhiteSpace(v.Text.Substring(0, 1)), B = v.Id == 1 && string.IsNullOrWhiteSpace(v.Text.Substring(0, 1)) });
            SameAsInMemory(db, v => new { A = v.Text.IndexOf("e", 2), B = v.Text.IndexOf("n", 2, 3), C = v.Text.IndexOf("A", 1) });
        }

        [Fact]
        public void StartsWithContainsAndEndsWithMatchWildcardsInTheValueLiterally()
        {
            using var db = QueryContext.Seed();
            var value = "n_a";
            // Each value would match if read as a LIKE pattern but not literally. For example,
            // 'Anna' contains 'nna', which 'n_a' matches, and ' bernd ' ends in 'd ', which '_ '
            // matches, so all four results must be false. D passes the value as a captured
            // variable rather than a constant.
            SameAsInMemory(db, v => new { A = v.Text.Contains("n_a"), B = v.Text.StartsWith("An%"), C = v.Text.EndsWith("_ "), D = v.Text.Contains(value) });
        }

        [Fact]
        public void InListWithANullGoesThroughTheColumnsConverter()
        {
            using var db = new ConvertedTitleContext();
            db.Database.EnsureCreated();
            db.Authors.Add(new Author { Name = "Anna Berg", Books = { new Book { Title = "Paper Moon" }, new Book { Title = "Printers" } } });
            db.SaveChanges();
            // The list values go through the converter, so 'Paper Moon' is compared as 'PAPER
            // MOON', while the null and 'Pens' match nothing.
            Assert.Equal(new[] { "PAPER MOON" }, db.Books.Where(b => new[] { "Paper Moon", null, "Pens" }.Contains(b.Title)).Select(b => b.Title).ToArray());
        }

        [Fact]
        public void MathMembersGiveTheInMemoryResults()
        {
            using var db = QueryContext.Seed();
            // Round follows .NET's round-to-even rule, so -2.75 gives -3 and 3.5 gives 4, while
            // Truncate gives -2 and 3.
            SameAsInMemory(db, v => new { A = Math.Abs(v.Number), B = Math.Round(v.Number), C = Math.Floor(v.Number), D = Math.Ceiling(v.Number), E = Math.Truncate(v.Number) });
            SameAsInMemory(db, v => new { A = Math.Pow(v.Number, 2), B = Math.Max(v.Number, 0), C = Math.Min(v.Number, 0), D = Math.Sqrt(v.Id), E = Math.Log(v.Id + 1), F = Math.Log10(v.Id * 10) });
        }

        [Fact]
        public void DateTimeOffsetTimeSpanAndGuidMembersGiveTheInMemoryResults()
        {
            using var db = QueryContext.Seed();
            SameAsInMemory(db, v => new { v.When.Year, v.When.Month, v.When.Day, v.When.Hour, v.When.Minute, v.When.Second, v.When.Millisecond, v.When.Date, v.When.DayOfYear, v.When.DayOfWeek, v.When.Ticks });
            // As in .NET, AddYears(1) on 29 February 2024 must give 28 February 2025, and
            // AddMonths(1) on 31 January 2020 must give 29 February. AddMinutes(50) on row 2
            // crosses into the next day.
            SameAsInMemory(db, v => new { A = v.When.AddDays(3), B = v.When.AddMonths(1), C = v.When.AddYears(1), D = v.When.AddHours(5), E = v.When.AddMinutes(50), F = v.When.AddSeconds(40) });
            SameAsInMemory(db, v => new { v.Offset.Year, v.Offset.Month, v.Offset.Day, v.Offset.Date, v.Offset.DayOfYear, v.Span.Hours, v.Span.Minutes, v.Span.Seconds });
            // Guid.NewGuid() differs from both keys, so C is true on both rows.
            SameAsInMemory(db, v => new { A = v.When > new DateTime(2021, 1, 1), B = v.Key == new Guid("7c9e6679-7425-40de-944b-e07fc1f90ae7"), C = Guid.NewGuid() != v.Key });
        }

        [Fact]
        public void SQLiteFunctionsRunAsTheSQLiteFunctionsOfTheirNamesAndThrowOutsideAQuery()
        {
            using var db = QueryContext.Seed();
            var row = db.Values.Where(v => v.Id == 1).Select(v => new
            {
                Like = SQLiteFunctions.Like(v.Text, "%BERG"), Lower = SQLiteFunctions.Lower(v.Text), Upper = SQLiteFunctions.Upper(v.Text),
                Substr = SQLiteFunctions.Substr(v.Text, 2, 3), Replace = SQLiteFunctions.Replace(v.Text, "n", "N"),
                Hex = SQLiteFunctions.Hex(v.Text), Date = SQLiteFunctions.Date("2020-01-31 10:20:30", "+" + v.Id + " day")
            }).Single();
            // SQLite's substr counts from 1, so (2, 3) on 'Anna Berg' gives 'nna'. LIKE matches
            // '%BERG' regardless of case. Date adds Id (1) days to 31 January, giving 2020-02-01.
            Assert.Equal(new { Like = true, Lower = "anna berg", Upper = "ANNA BERG", Substr = "nna", Replace = "ANNa Berg", Hex = "416E6E612042657267", Date = "2020-02-01" }, row);
            // The Julian day of 2000-01-01 18:00 is 2451545.25, and the one added day gives
            // 2451546.25.
            Assert.Equal(2451546.25, (double?)db.Values.Where(v => v.Id == 1).Select(v => SQLiteFunctions.Julianday("2000-01-01 18:00:00", "+" + v.Id + " day")).Single());
            // Only 'paper moon' contains the word moon.
            Assert.Equal(new[] { "paper moon" }, db.Docs.Where(d => SQLiteTextFunctions.Match(d.Body, "moon")).Select(d => d.Body).ToArray());
            // Called outside a query, these mappings throw instead of computing a value.
            Assert.Throws<NotSupportedException>(() => SQLiteFunctions.Upper("a"));
            Assert.Throws<NotSupportedException>(() => SQLiteTextFunctions.Match("a", "a"));
        }
    }
}
