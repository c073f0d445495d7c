/*
 * Declares internal contracts. Two interfaces expose settings as get/set method pairs: a function
 * schema, schema name, enabled flag and default schema, and name mappings with source, target and
 * prefix. A translator has one Translate overload per expression kind. An EF Core singleton
 * options type returns provider version options.
 */
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore.Infrastructure;

namespace Devart.Common.Entity
{
  internal interface IDatabaseSettings : DbMutableFunction, DbTypedExpression
  {
    string GetFunctionSchema();
    void SetFunctionSchema(string value);
    string GetSchemaName();
    void SetSchemaName(string value);
    bool GetIsEnabled();
    void SetIsEnabled(bool value);
    string GetDefaultSchema();
    void SetDefaultSchema(string value);
  }

  internal interface IExpressionTranslator
  {
    Expression Translate(FunctionExpressionBase expression);
    Expression Translate(SchemaTableExpression expression);
    Expression Translate(ColumnReferenceExpression expression);
  }

  internal interface IProviderOptionsSource : ISingletonOptions
  {
    ProviderVersionBase GetProviderOptions();
  }

  internal interface INameMappings
  {
    string GetSourceName();
    void SetSourceName(string value);
    string GetTargetName();
    void SetTargetName(string value);
    string GetPrefix();
    void SetPrefix(string value);
  }
}
