/*
 * Adds method-style get and set accessors for a scaffolded DatabaseTable's Schema property. They
 * read and write the property directly, with no checks or conversion.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.Extensions.DependencyInjection;

namespace Devart.Common.Entity.Design
{
  internal static class DatabaseTableExtensions
  {
    public static void SetSchema(this Microsoft.EntityFrameworkCore.Scaffolding.Metadata.DatabaseTable databaseTable, string value)
    {
      databaseTable.Schema = value;
    }

    public static string GetSchema(this Microsoft.EntityFrameworkCore.Scaffolding.Metadata.DatabaseTable databaseTable)
    {
      return databaseTable.Schema;
    }
  }
}
