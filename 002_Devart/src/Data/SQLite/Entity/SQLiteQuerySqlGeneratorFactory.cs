/*
 * Creates a new SqliteSqlGenerator for every Create call. Each one receives the stored
 * dependencies, the type mapper and the manifest the type mapper reports at that moment.
 */
namespace Devart.Data.SQLite.Entity {
  using Devart.Common.Entity;
  using Microsoft.EntityFrameworkCore.Query;
  using Microsoft.EntityFrameworkCore.Storage;

  class SQLiteQuerySqlGeneratorFactory : IQuerySqlGeneratorFactory {
    #region Constructors

    public SQLiteQuerySqlGeneratorFactory(QuerySqlGeneratorDependencies dependencies, IRelationalTypeMappingSource typeMapper) {
      Guard.ThrowIfNull(dependencies, "dependencies");
      Guard.ThrowIfNull(typeMapper, "typeMapper");

      _dependencies = dependencies;
      // Any IRelationalTypeMappingSource other than SQLiteTypeMappingSource makes this cast throw
      // when the factory is constructed.
      _typeMapper = (SQLiteTypeMappingSource)typeMapper;
    }

    #endregion Constructors

    #region IQuerySqlGeneratorFactory Members

    public QuerySqlGenerator Create() {
      // The manifest is fetched again on each call instead of being cached in this factory.
      return new SqliteSqlGenerator(_dependencies, _typeMapper, _typeMapper.GetStorage());
    }

    #endregion IQuerySqlGeneratorFactory Members

    #region Fields

    QuerySqlGeneratorDependencies _dependencies;
    SQLiteTypeMappingSource _typeMapper;

    #endregion Fields
  }
}
