/*
 * Checks SaveChanges on SQLite: inserts, updates and deletes of related rows, keys generated for
 * several new rows in one save, and a concurrency token changed meanwhile. It also covers
 * transaction rollback and commit, and round trips of each mapped CLR type, including nulls and
 * defaults. SaveContext adds two entity types to the library model, and each test creates its
 * tables with EnsureCreated.
 */
using System;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace Devart.Tests
{
    public class SaveValues
    {
        public int Id { get; set; }
        public string Text { get; set; }
        public long Long { get; set; }
        public bool Flag { get; set; }
        public double Double { get; set; }
        public decimal Decimal { get; set; }
        public DateTime Date { get; set; }
        public DateTimeOffset Offset { get; set; }
        public TimeSpan Time { get; set; }
        public Guid Guid { get; set; }
        public byte[] Bytes { get; set; }
        public int? NullableInt { get; set; }
        public DateTime? NullableDate { get; set; }
    }

    public class SaveVersioned
    {
        public int Id { get; set; }
        /// <summary>
        /// Name is compared in the WHERE clause of each update, so a row changed elsewhere makes
        /// the update affect no rows.
        /// </summary>
        [ConcurrencyCheck]
        public string Name { get; set; }
    }

    public class SaveContext : LibraryContext
    {
        public DbSet<SaveValues> Values { get; set; }
        public DbSet<SaveVersioned> Versioned { get; set; }
    }

    public class SaveChangesTests
    {
        [Fact]
        public void SaveChangesInsertsUpdatesAndDeletesRelatedRows()
        {
            using var db = new SaveContext();
            db.Database.EnsureCreated();
            var author = new Author { Name = "Anna", Books = { new Book { Title = "One" }, new Book { Title = "Two" } } };
            db.Authors.Add(author);
            db.SaveChanges();

            author.Name = "Anne";
            // Removing book One from the tracked author deletes its row on the next save, together
            // with the rename.
            db.Books.Remove(author.Books[0]);
            db.SaveChanges();

            // Clearing the tracker makes the read come from the database instead of from the
            // tracked instances.
            db.ChangeTracker.Clear();
            var read = db.Authors.Include(a => a.Books).Single();
            Assert.Equal("Anne", read.Name);
            Assert.Equal("Two", Assert.Single(read.Books).Title);
        }

        [Fact]
        public void SeveralAddedRowsAllGetTheirGeneratedKeys()
        {
            using var db = new SaveContext();
            db.Database.EnsureCreated();
            var authors = Enumerable.Range(0, 3).Select(i => new Author { Name = "A" + i }).ToList();
            db.Authors.AddRange(authors);
            db.SaveChanges();

            // On an empty table the keys come out as 1, 2 and 3, and each key is written back to
            // its instance.
            Assert.Equal(new[] { 1, 2, 3 }, authors.Select(a => a.Id));
            db.ChangeTracker.Clear();
            Assert.Equal("A2", db.Authors.Find(3).Name);
        }

        [Fact]
        public void AConcurrencyTokenChangedMeanwhileThrows()
        {
            using var db = new SaveContext();
            db.Database.EnsureCreated();
            var row = new SaveVersioned { Name = "old" };
            db.Versioned.Add(row);
            db.SaveChanges();
            // The raw update bypasses the tracker, which still holds 'old' as the original Name.
            db.Database.ExecuteSqlRaw("UPDATE Versioned SET Name = 'other'");

            row.Name = "new";
            Assert.Throws<DbUpdateConcurrencyException>(() => db.SaveChanges());
        }

        [Fact]
        public void RollbackDiscardsAndCommitKeepsTheChanges()
        {
            using var db = new SaveContext();
            db.Database.EnsureCreated();
            using (var tx = db.Database.BeginTransaction())
            {
                db.Authors.Add(new Author { Name = "gone" });
                db.SaveChanges();
                // Rolling back removes the inserted row from the file even though SaveChanges
                // succeeded, so the tracker is cleared before the next transaction.
                tx.Rollback();
            }
            db.ChangeTracker.Clear();
            using (var tx = db.Database.BeginTransaction())
            {
                db.Authors.Add(new Author { Name = "kept" });
                db.SaveChanges();
                tx.Commit();
            }
            db.ChangeTracker.Clear();
            Assert.Equal("kept", db.Authors.Single().Name);
        }

        [Fact]
        public void ValuesOfTheMappedTypesComeBackEqual()
        {
            // The values are chosen at edges: non-ASCII text, long.MaxValue, a decimal with four
            // places, a leap-day date with milliseconds, an offset of +2 hours, and bytes that
            // include 0 and 255.
            var full = new SaveValues
            {
                Text = "Grüße", Long = long.MaxValue, Flag = true, Double = 0.1, Decimal = 12345.6789m,
                Date = new DateTime(2024, 2, 29, 13, 14, 15, 123), Offset = new DateTimeOffset(2024, 1, 2, 3, 4, 5, TimeSpan.FromHours(2)),
                Time = new TimeSpan(1, 2, 3, 4), Guid = Guid.NewGuid(), Bytes = new byte[] { 0, 1, 255 },
                NullableInt = 7, NullableDate = new DateTime(2000, 1, 1),
            };
            // The all-default row checks nulls for Text, Bytes and the nullable members, and
            // default values for all the others.
            var empty = new SaveValues();
            using var db = new SaveContext();
            db.Database.EnsureCreated();
            db.Values.AddRange(full, empty);
            db.SaveChanges();
            db.ChangeTracker.Clear();

            // Ordered by Id, the rows come back in the order they were added: full first, then
            // empty.
            var rows = db.Values.OrderBy(v => v.Id).ToList();
            foreach (var (expected, actual) in new[] { full, empty }.Zip(rows))
            {
                Assert.Equal(expected.Text, actual.Text);
                Assert.Equal(expected.Long, actual.Long);
                Assert.Equal(expected.Flag, actual.Flag);
                Assert.Equal(expected.Double, actual.Double);
                Assert.Equal(expected.Decimal, actual.Decimal);
                Assert.Equal(expected.Date, actual.Date);
                Assert.Equal(expected.Offset, actual.Offset);
                // DateTimeOffset equality compares only the instant, so the offset itself is
                // checked separately.
                Assert.Equal(expected.Offset.Offset, actual.Offset.Offset);
                Assert.Equal(expected.Time, actual.Time);
                Assert.Equal(expected.Guid, actual.Guid);
                Assert.Equal(expected.Bytes, actual.Bytes);
                Assert.Equal(expected.NullableInt, actual.NullableInt);
                Assert.Equal(expected.NullableDate, actual.NullableDate);
            }
        }
    }
}
