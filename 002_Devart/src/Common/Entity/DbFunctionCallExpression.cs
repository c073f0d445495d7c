/*
 * Represents a SQL function call node. Its function metadata (schema, aggregate, built-in, niladic
 * and niladic-terminated flags) is kept in private fields behind explicit DbFunctionExpression
 * members. The Function property views the node through that interface, so the class reads and
 * writes its own metadata there. The protected constructor chains to the full one, which records
 * the built-in and niladic flags, and then sets the schema and return kind. When visited, a
 * translator-capable visitor receives the whole node; any other visitor rewrites the arguments in
 * place.
 */
#region Using directives

using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection.Emit;

using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Internal;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Query;
using Microsoft.EntityFrameworkCore.Query.SqlExpressions;
using Microsoft.EntityFrameworkCore.Storage;

#endregion

namespace Devart.Common.Entity
{
  internal class DbFunctionCallExpression : FunctionExpressionBase, DbFunctionExpression, DbMutableFunction, DbTypedExpression
  {
    /// <summary>
    /// Backing store for the explicit DbFunctionExpression.NamespaceName; FullName puts it in front
    /// of the function name.
    /// </summary>
    private string _schema;
    private bool _isAggregate;
    private bool _isBuiltIn;
    private bool _niladicTerminatedLike;
    private bool _isNiladic;

    /// <summary>
    /// NamespaceName is set after the chained constructor, which always clears it to null.
    /// </summary>
    protected DbFunctionCallExpression(string schema, string name, PrimitiveTypeKind returnType,
      Type returnClrType = null, bool nullable = true)
      : this(name, false, null, true, nullable, null, returnClrType ?? TypeHelpers.GetClrType(returnType), null)
    {
      this.Function.NamespaceName = schema;
      // Records the primitive return kind on the node, which is typed through DbTypedExpression.
      this.Function.SetKind(returnType);
    }
    public DbFunctionCallExpression(string name, bool isNiladic, IEnumerable<SqlExpression> arguments, bool isBuiltIn,
      Type type, RelationalTypeMapping typeMapping)
      : this(name, isNiladic, arguments, isBuiltIn, true, null, type, typeMapping)
    {
    }

    public DbFunctionCallExpression(string name, bool isNiladic, IEnumerable<SqlExpression> arguments, bool isBuiltIn,
      bool nullable, IEnumerable<bool> argumentsPropagateNullability, Type type, RelationalTypeMapping typeMapping)
      : base(null, name, arguments, nullable, argumentsPropagateNullability, type, typeMapping)
    {
      this.Function.NamespaceName = null;
      this.Function.IsBuiltIn = isBuiltIn;
      this.Function.IsNiladic = isNiladic;
    }

    /// <summary>
    /// Factory that exposes the protected schema-aware constructor and returns the node typed as
    /// the interface.
    /// </summary>
    public static DbFunctionExpression Create(string schema, string name, PrimitiveTypeKind returnType,
      Type returnClrType = null, bool nullable = true)
    {
      return new DbFunctionCallExpression(schema, name, returnType, returnClrType, nullable);
    }

    string DbFunctionExpression.NamespaceName
    {
      get { return _schema; }
      set { _schema = value; }
    }

    bool DbFunctionExpression.IsAggregate
    {
      get { return _isAggregate; }
      set { _isAggregate = value; }
    }

    bool DbFunctionExpression.IsBuiltIn
    {
      get { return _isBuiltIn; }
      set { _isBuiltIn = value; }
    }

    bool DbFunctionExpression.NiladicTerminatedLike
    {
      get { return _niladicTerminatedLike; }
      set { _niladicTerminatedLike = value; }
    }

    bool DbFunctionExpression.IsNiladic
    {
      get { return _isNiladic; }
      set { _isNiladic = value; }
    }

    string DbFunctionExpression.FullName
    {
      get { return FullName; }
    }

    /// <summary>
    /// Both overrides read the explicit-interface backing fields, so the flags written through
    /// Function in the constructor are what base-typed callers see.
    /// </summary>
    public override bool IsBuiltIn { get { return this.Function.IsBuiltIn; } }
    public override bool IsNiladic { get { return this.Function.IsNiladic; } }

    /// <summary>
    /// With no namespace this yields ".name"; callers that need a bare name must check NamespaceName first.
    /// </summary>
    public string FullName
    {
      get { return this.Function.NamespaceName + "." + this.Function.FunctionName; }
    }

    /// <summary>
    /// Returns this typed as DbFunctionExpression, which is the only way to reach the explicit
    /// interface members from inside the class.
    /// </summary>
    private DbFunctionExpression Function
    {
      get { return this; }
    }

    protected override Expression Accept(ExpressionVisitor visitor)
    {
      Guard.ThrowIfNull(visitor, "visitor");
      // A visitor that implements IExpressionTranslator takes over the whole node, and its result
      // replaces it; other visitors go through base.Accept.
      IExpressionTranslator translator = visitor as IExpressionTranslator;
      if (translator != null)
      {
        return translator.Translate(this);
      }
      return base.Accept(visitor);
    }

    protected override Expression VisitChildren(ExpressionVisitor visitor)
    {
      // Writes each visited argument back at its own index and returns this same instance, so the
      // node is changed in place rather than copied when an argument changes.
      for (int i = 0; i < this.Function.Arguments.Count; i++)
      {
        SqlExpression argument = this.Function.Arguments[i];
        this.Function.Arguments[i] = (SqlExpression)visitor.Visit(argument);
      }

      return this;
    }
  }
}
