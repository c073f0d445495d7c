/*
 * Relational model validator for SQLite that adds no rules of its own; every check comes from
 * RelationalModelValidator.
 */
namespace Devart.Data.SQLite.Entity {
  using Microsoft.EntityFrameworkCore.Infrastructure;

  class SQLiteModelValidator : RelationalModelValidator {
    public SQLiteModelValidator(ModelValidatorDependencies dependencies, RelationalModelValidatorDependencies relationalDependencies)
      : base(dependencies, relationalDependencies) {
    }
  }
}
