/*
 * Checks how two process-wide query options change the SQL that EF generates for a string equality
 * and a StartsWith, and that the case-folded equality finds a row stored with different case.
 */
using System;
using System.Linq;
using Devart.Data.SQLite.Entity.Configuration;
using Microsoft.EntityFrameworkCore;
using Xunit;

namespace Devart.Tests
{
    /// <summary>A context of its own: each instance has its own file, so EF compiles its queries anew.</summary>
    public class QueryOptionsContext : LibraryContext
    {
    }

    /// <summary>The query options are process-wide: Dispose puts the defaults back.</summary>
    public class QueryOptionsTests : IDisposable
    {
        private static readonly SQLiteEntityProviderQueryConfig Options = SQLiteEntityProviderConfig.Instance.QueryOptions;

        public void Dispose()
        {
            Options.CaseInsensitiveComparison = false;
            Options.CaseInsensitiveLike = false;
        }

        private static string Sql()
        {
            using var db = new QueryOptionsContext();
            return db.Authors.Where(a => a.Name == "x" || a.Name.StartsWith("b")).ToQueryString();
        }

        [Fact]
        public void CaseInsensitiveOptionsFoldBothSidesOfStringComparisonsAndLike()
        {
            // With both options off, values are compared as stored. Each option then wraps only
            // its own kind of comparison in ToUpper, on both sides.
            Assert.EndsWith("WHERE a.Name = 'x' OR (a.Name LIKE 'b%')", Sql());
            Options.CaseInsensitiveComparison = true;
            Assert.EndsWith("WHERE ToUpper(a.Name) = ToUpper('x') OR (a.Name LIKE 'b%')", Sql());
            Options.CaseInsensitiveLike = true;
            Assert.EndsWith("WHERE ToUpper(a.Name) = ToUpper('x') OR (ToUpper(a.Name) LIKE ToUpper('b%'))", Sql());

            using var db = new QueryOptionsContext();
            db.Database.EnsureCreated();
            db.Authors.Add(new Author { Name = "bernd" });
            db.SaveChanges();
            // The row is stored as 'bernd' but still matches 'BERND', because both sides are
            // upper-cased.
            Assert.Equal(1, db.Authors.Count(a => a.Name == "BERND"));
        }
    }
}
