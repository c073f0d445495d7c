/*
 * An SQL function call node that carries its own schema and database settings. IDatabaseSettings
 * is implemented explicitly, so those members are reached only through the Settings cast. The
 * public constructors record the schema argument as the function schema, and Schema returns it.
 * Visiting hands the whole node to an IExpressionTranslator when the visitor is one, and otherwise
 * uses base visiting. Arguments are rewritten in place.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore.Storage;

namespace Devart.Common.Entity
{
  internal sealed class SqlFunctionCall : FunctionExpressionBase, IDatabaseSettings, DbMutableFunction, DbTypedExpression
  {
    private string _functionSchema;
    private string _schemaName;
    private bool _isEnabled;
    private string _defaultSchema;

    /// <summary>
    /// Forwards to the full constructor with nullability and propagation both fixed to true and no
    /// per-argument propagation flags.
    /// </summary>
    public SqlFunctionCall(Microsoft.EntityFrameworkCore.Query.SqlExpressions.SqlExpression instance, string schema, string functionName, bool nameIsFullText, IEnumerable<Microsoft.EntityFrameworkCore.Query.SqlExpressions.SqlExpression> arguments, bool nullable, Type type, RelationalTypeMapping typeMapping)
      : this(instance, schema, functionName, nameIsFullText, arguments, true, true, null, type, typeMapping)
    {
    }

    public SqlFunctionCall(Microsoft.EntityFrameworkCore.Query.SqlExpressions.SqlExpression instance, string schema, string functionName, bool nameIsFullText, IEnumerable<Microsoft.EntityFrameworkCore.Query.SqlExpressions.SqlExpression> arguments, bool nullable, bool propagateNullability, IEnumerable<bool> argumentsPropagateNullability, Type type, RelationalTypeMapping typeMapping)
      : base(instance, functionName, arguments, nullable, propagateNullability, argumentsPropagateNullability, type, typeMapping)
    {
      // The schema argument is stored as the function schema, and Schema returns it.
      Settings.SetFunctionSchema(schema);
    }

    /// <summary>
    /// The instance-less form passes the schema to the base as well as recording it as the function
    /// schema.
    /// </summary>
    public SqlFunctionCall(string schema, string functionName, bool nameIsFullText, IEnumerable<Microsoft.EntityFrameworkCore.Query.SqlExpressions.SqlExpression> arguments, bool nullable, IEnumerable<bool> argumentsPropagateNullability, Type type, RelationalTypeMapping typeMapping)
      : base(schema, functionName, arguments, nullable, argumentsPropagateNullability, type, typeMapping)
    {
      Settings.SetFunctionSchema(schema);
    }

    /// <summary>
    /// Placeholder node named "NonInitializedFunction", typed object, with no arguments, schema or
    /// type mapping.
    /// </summary>
    private SqlFunctionCall() : this(null, "NonInitializedFunction", false, null, true, null, typeof(object), null)
    {
    }

    /// <summary>
    /// Hides the base member with new. Each call returns a separate placeholder, so settings
    /// written through one result never affect another.
    /// </summary>
    public static new IDatabaseSettings GetTypeMapping()
    {
      return new SqlFunctionCall();
    }

    /// <summary>
    /// The settings fields start as null or false until set through these members.
    /// </summary>
    string IDatabaseSettings.GetFunctionSchema() => _functionSchema;

    void IDatabaseSettings.SetFunctionSchema(string value) => _functionSchema = value;

    string IDatabaseSettings.GetSchemaName() => _schemaName;

    void IDatabaseSettings.SetSchemaName(string value) => _schemaName = value;

    bool IDatabaseSettings.GetIsEnabled() => _isEnabled;

    void IDatabaseSettings.SetIsEnabled(bool value) => _isEnabled = value;

    string IDatabaseSettings.GetDefaultSchema() => _defaultSchema;

    void IDatabaseSettings.SetDefaultSchema(string value) => _defaultSchema = value;

    /// <summary>
    /// Casting this to the interface is the only way to call the explicitly implemented members.
    /// </summary>
    private IDatabaseSettings Settings => this;

    public override string Schema => Settings.GetFunctionSchema();

    protected override Expression Accept(ExpressionVisitor visitor)
    {
      Guard.ThrowIfNull(visitor, nameof (visitor));

      // A translator receives the entire node and decides its replacement. Any other visitor gets
      // the base behaviour.
      return visitor is IExpressionTranslator translator
        ? translator.Translate(this)
        : base.Accept(visitor);
    }

    protected override Expression VisitChildren(ExpressionVisitor visitor)
    {
      // Each argument is replaced by the visitor's result, cast back to SqlExpression; the cast
      // throws if the visitor returns a non-SQL expression.
      for (int index = 0; index < Settings.Arguments.Count; ++index)
      {
        var argument =  Settings.Arguments[index];
        Settings.Arguments[index] = (Microsoft.EntityFrameworkCore.Query.SqlExpressions.SqlExpression)visitor.Visit(argument);
      }

      // The same instance is returned even when arguments changed, so a caller comparing
      // references sees no change.
      return this;
    }
  }
}
