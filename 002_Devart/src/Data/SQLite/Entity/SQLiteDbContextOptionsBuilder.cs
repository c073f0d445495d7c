/*
 * Wraps a DbContextOptionsBuilder for fluent SQLite configuration; the generic arguments make
 * inherited relational settings return this builder type and store them in SQLiteOptionsExtension.
 */
namespace Devart.Data.SQLite.Entity
{
  using Microsoft.EntityFrameworkCore;
  using Microsoft.EntityFrameworkCore.Infrastructure;
  using Devart.Common.Entity;
  using System.Runtime.CompilerServices;
  using Microsoft.Extensions.DependencyInjection;
  using System.Data.Common;
  using System.Linq.Expressions;

  public class SQLiteDbContextOptionsBuilder : RelationalDbContextOptionsBuilder<SQLiteDbContextOptionsBuilder, SQLiteOptionsExtension>
  {
    public SQLiteDbContextOptionsBuilder(DbContextOptionsBuilder optionsBuilder)
      : base(optionsBuilder) {}
  }
}
