/*
 * Builds SQL expression nodes for Entity Framework Core's relational query pipeline on top of the
 * library's SqlExpressionFactory, taking every type mapping from the provider mapping source
 * captured in the constructor. The function overloads and Create helpers map the instance
 * expression and pass each argument through ApplyDefaultTypeMapping. That method leaves mapped
 * expressions alone, strips conversions to object, and otherwise resolves a mapping from the
 * expression's CLR type. ApplyTypeMapping handles date-and-time-span addition and subtraction
 * itself before deferring to the base class. Parameter and projection nodes come from non-public
 * constructors found by reflection, so they depend on the constructor signatures of the running
 * library.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Microsoft.EntityFrameworkCore.Query;
using Microsoft.EntityFrameworkCore.Query.SqlExpressions;
using Microsoft.EntityFrameworkCore.Storage;

namespace Devart.Common.Entity
{
  internal class RelationalSqlExpressionFactory : SqlExpressionFactory, ITypeMappingSourceHolder
  {
    /// <summary>
    /// Filled by the first CreateProjection call and reused afterwards, so that reflection lookup
    /// runs once per factory instance.
    /// </summary>
    private ConstructorInfo projectionConstructor;
    private DevartTypeMappingSource typeMappingSource;

    public RelationalSqlExpressionFactory(SqlExpressionFactoryDependencies dependencies)
      : base(dependencies)
    {
      // The cast throws InvalidCastException if the dependencies carry a mapping source of any
      // other type, so this factory works only where that source is registered.
      this.TypeMappingSource = (DevartTypeMappingSource) dependencies.TypeMappingSource;
    }

    public override SqlConstantExpression Constant(object value, RelationalTypeMapping typeMapping = null)
    {
      // A caller-supplied mapping always wins. A null value keeps a null mapping because it has no
      // runtime type to resolve. For example, Constant(5) resolves the mapping for Int32.
      if (typeMapping == null && value != null)
      {
        typeMapping = this.TypeMappingSource.ResolveMapping(value.GetType());
      }

      return base.Constant(value, typeMapping);
    }

    public SqlParameterExpression CreateSqlParameter(string name, Type type, RelationalTypeMapping typeMapping = null)
    {
      Type expressionType = typeof (SqlParameterExpression);
      // Unlike CreateProjection, this lookup is not cached and runs on every call. It needs the
      // exact (string, Type, bool, RelationalTypeMapping) signature.
      ConstructorInfo constructor = expressionType.GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, new[]
      {
        typeof (string),
        typeof (Type),
        typeof (bool),
        typeof (RelationalTypeMapping)
      }, null);
      if (constructor == null)
      {
        throw new InvalidOperationException("Unexpected SqlParameterExpression implementation.");
      } else
      {
        // The SQL parameter name is the ToString text of a LINQ ParameterExpression built from
        // name and type, not the raw name string.
        ParameterExpression parameter = Expression.Parameter(type, name);
        return (SqlParameterExpression) constructor.Invoke(new object[]
        {
          parameter.ToString(),
          type,
          false,
          typeMapping
        });
      }
    }

    public ProjectionExpression CreateProjection(SqlExpression expression, string alias)
    {
      if (this.projectionConstructor == null)
      {
        // BindingFlags.NonPublic is required because the constructor is not public. A null result
        // means the running library has no constructor taking (SqlExpression, string).
        this.projectionConstructor = typeof (ProjectionExpression).GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, new[]
        {
          typeof (SqlExpression),
          typeof (string)
        }, null);
        if (this.projectionConstructor == null)
        {
          throw new InvalidOperationException("Unexpected ProjectionExpression implementation.");
        }
      }

      return (ProjectionExpression) this.projectionConstructor.Invoke(new object[]
      {
        expression,
        alias
      });
    }

    public override SqlFunctionExpression NiladicFunction(string name, bool nullable, Type returnType, RelationalTypeMapping typeMapping = null)
    {
      return new DbFunctionCallExpression(name, true, null, true, true, null, returnType, typeMapping);
    }

    public override SqlFunctionExpression NiladicFunction(SqlExpression instance, string name, bool nullable, bool instancePropagatesNullability, Type returnType, RelationalTypeMapping typeMapping = null)
    {
      // The target expression is mapped before wrapping, so an untyped instance still reaches SQL
      // generation with a mapping.
      instance = ApplyDefaultTypeMapping(instance);
      return new SqlFunctionCall(instance, null, name, true, null, nullable, instancePropagatesNullability, null, returnType, typeMapping);
    }

    public override SqlFunctionExpression NiladicFunction(string schema, string name, bool nullable, Type returnType, RelationalTypeMapping typeMapping = null)
    {
      return new SqlFunctionCall(schema, name, true, null, true, null, returnType, typeMapping);
    }

    public override SqlFunctionExpression Function(SqlExpression instance, string name, IEnumerable<SqlExpression> arguments, bool nullable, bool instancePropagatesNullability, IEnumerable<bool> argumentsPropagateNullability, Type returnType, RelationalTypeMapping typeMapping = null)
    {
      instance = ApplyDefaultTypeMapping(instance);
      // Null or empty argument lists pass through untouched. Any() enumerates the source once.
      // Select is deferred, so each mapping runs whenever the resulting sequence is enumerated.
      if (arguments != null && arguments.Any())
      {
        // Each overload has its own Map helper. Changing how one kind of function treats its
        // arguments means editing only that helper.
        arguments = arguments.Select(this.MapInstanceFunctionArgument);
      }

      return new SqlFunctionCall(instance, null, name, false, arguments, nullable, instancePropagatesNullability, argumentsPropagateNullability, returnType, typeMapping);
    }

    public override SqlFunctionExpression Function(string name, IEnumerable<SqlExpression> arguments, bool nullable, IEnumerable<bool> argumentsPropagateNullability, Type returnType, RelationalTypeMapping typeMapping = null)
    {
      if (arguments != null && arguments.Any())
      {
        arguments = arguments.Select(this.MapFunctionArgument);
      }

      // Plain named functions use DbFunctionCallExpression. Instance and schema-qualified calls
      // use SqlFunctionCall.
      return new DbFunctionCallExpression(name, false, arguments, true, nullable, argumentsPropagateNullability, returnType, typeMapping);
    }

    public override SqlFunctionExpression Function(string schema, string name, IEnumerable<SqlExpression> arguments, bool nullable, IEnumerable<bool> argumentsPropagateNullability, Type returnType, RelationalTypeMapping typeMapping = null)
    {
      if (arguments != null && arguments.Any())
      {
        arguments = arguments.Select(this.MapSchemaFunctionArgument);
      }

      return new SqlFunctionCall(schema, name, false, arguments, nullable, argumentsPropagateNullability, returnType, typeMapping);
    }

    /// <summary>
    /// The Create helpers take no nullability arguments, unlike the overridden Function overloads,
    /// and pass a different constructor argument list.
    /// </summary>
    public SqlFunctionExpression CreateFunction(string name, IEnumerable<SqlExpression> arguments, Type returnType, RelationalTypeMapping typeMapping = null)
    {
      if (arguments != null && arguments.Any())
      {
        arguments = arguments.Select(this.MapCustomFunctionArgument);
      }

      return new DbFunctionCallExpression(name, false, arguments, true, returnType, typeMapping);
    }

    public SqlFunctionExpression CreateSchemaFunction(string schema, string name, IEnumerable<SqlExpression> arguments, Type returnType, RelationalTypeMapping typeMapping = null)
    {
      if (arguments != null && arguments.Any())
      {
        arguments = arguments.Select(this.MapCustomSchemaFunctionArgument);
      }

      // The leading null is the missing instance expression, so the call is qualified only by
      // schema.
      return new SqlFunctionCall(null, schema, name, false, arguments, true, returnType, typeMapping);
    }

    public SqlFunctionExpression CreateInstanceFunction(SqlExpression instance, string name, IEnumerable<SqlExpression> arguments, Type returnType, RelationalTypeMapping typeMapping = null)
    {
      instance = ApplyDefaultTypeMapping(instance);
      if (arguments != null && arguments.Any())
      {
        arguments = arguments.Select(this.MapCustomInstanceFunctionArgument);
      }

      return new SqlFunctionCall(instance, null, name, false, arguments, true, returnType, typeMapping);
    }

    public SqlFunctionExpression CreateNiladicFunction(string name, Type returnType, RelationalTypeMapping typeMapping = null)
    {
      return new DbFunctionCallExpression(name, true, null, true, returnType, typeMapping);
    }

    public SqlFunctionExpression CreateNiladicSchemaFunction(string schema, string name, Type returnType, RelationalTypeMapping typeMapping = null)
    {
      return new SqlFunctionCall(null, schema, name, true, null, true, returnType, typeMapping);
    }

    public SqlFunctionExpression CreateNiladicInstanceFunction(SqlExpression instance, string name, Type returnType, RelationalTypeMapping typeMapping = null)
    {
      // Only the instance is mapped, because a niladic call has no arguments.
      return new SqlFunctionCall(ApplyDefaultTypeMapping(instance), null, name, true, null, true, returnType, typeMapping);
    }

    /// <summary>
    /// For example, an untyped expression of type Int32 gets the mapping ResolveMapping returns for
    /// Int32. Convert(x, object) yields x itself, without mapping x.
    /// </summary>
    public override SqlExpression ApplyDefaultTypeMapping(SqlExpression sqlExpression)
    {
      // An already-mapped expression returns as is, so calling this more than once is harmless.
      if (sqlExpression == null || sqlExpression.TypeMapping != null)
      {
        return sqlExpression;
      }

      SqlUnaryExpression unary = sqlExpression as SqlUnaryExpression;
      // An object-typed conversion has no SQL meaning, so the operand replaces it. The operand
      // keeps whatever mapping it has, possibly none.
      if (unary != null && unary.OperatorType == ExpressionType.Convert && unary.Type == typeof (object))
      {
        return unary.Operand;
      }

      PrimitiveTypeMapping mapping = this.TypeMappingSource.ResolveMapping(sqlExpression.Type);
      // This goes through the overridden ApplyTypeMapping below, so an untyped date-plus-span
      // binary also reaches the special case.
      return ApplyTypeMapping(sqlExpression, mapping);
    }

    /// <summary>
    /// For date and time arithmetic, the result follows the date operand and the typeMapping
    /// argument is not used. Every other expression goes to the base implementation.
    /// </summary>
    public override SqlExpression ApplyTypeMapping(SqlExpression sqlExpression, RelationalTypeMapping typeMapping)
    {
      SqlBinaryExpression binary = sqlExpression as SqlBinaryExpression;
      if (binary != null && (binary.OperatorType == ExpressionType.Add || binary.OperatorType == ExpressionType.Subtract))
      {
        // Nullable wrappers are removed only for this test. DateTime? + TimeSpan matches, and the
        // result keeps the nullable left.Type.
        Type leftType = TypeHelpers.GetNonNullableType(binary.Left.Type);
        Type rightType = TypeHelpers.GetNonNullableType(binary.Right.Type);
        // The test matches a date or offset on one side and a TimeSpan on the other, in either
        // order. Date minus date and span plus span fall through to the base class.
        if ((leftType == typeof (DateTime) || leftType == typeof (DateTimeOffset)) && rightType == typeof (TimeSpan) || leftType == typeof (TimeSpan) && (rightType == typeof (DateTime) || rightType == typeof (DateTimeOffset)))
        {
          SqlExpression left = ApplyDefaultTypeMapping(binary.Left);
          SqlExpression right = ApplyDefaultTypeMapping(binary.Right);
          // The date operand always supplies the mapping. In DateTime + TimeSpan, rightType is
          // TimeSpan, so the left side's mapping and type are used. In TimeSpan + DateTimeOffset,
          // the right side's are used.
          RelationalTypeMapping resultMapping = rightType == typeof (TimeSpan) ? left.TypeMapping : right.TypeMapping;
          if (resultMapping != null)
          {
            Type resultType = rightType == typeof (TimeSpan) ? left.Type : right.Type;
            return new SqlBinaryExpression(binary.OperatorType, left, right, resultType, resultMapping);
          }
          else
          {
            // With no mapping on the date side, the node is rebuilt with the mapped operands but
            // keeps its own type and mapping.
            return binary.Update(left, right);
          }
        }
      }

      return base.ApplyTypeMapping(sqlExpression, typeMapping);
    }

    public SqlExpression ApplyTypeMappingIfConstantOrParameter(SqlExpression expression, RelationalTypeMapping typeMapping)
    {
      // A null expression or null mapping returns the input unchanged, so callers can pass either
      // without checking.
      if (expression == null || typeMapping == null)
      {
        return expression;
      }
      else
      {
        SqlConstantExpression constant = expression as SqlConstantExpression;
        if (constant != null)
        {
          // The given mapping replaces any mapping the constant had, unlike
          // ApplyDefaultTypeMapping, which keeps existing mappings.
          return constant.ApplyTypeMapping(typeMapping);
        }
        else
        {
          SqlParameterExpression parameter = expression as SqlParameterExpression;
          // Expressions that are neither constants nor parameters, such as columns or function
          // calls, keep their mapping.
          return parameter == null ? expression : parameter.ApplyTypeMapping(typeMapping);
        }
      }
    }

    public RelationalTypeMapping FindTypeMapping(Type type)
    {
      // This uses FindMapping, whereas Constant and ApplyDefaultTypeMapping use ResolveMapping on
      // the same source.
      return this.TypeMappingSource.FindMapping(type);
    }

    public DevartTypeMappingSource TypeMappingSource
    {
      get
      {
        return this.typeMappingSource;
      }
      // Assigned only by the constructor, so one mapping source serves the factory's whole
      // lifetime.
      private set
      {
        this.typeMappingSource = value;
      }
    }

    /// <summary>
    /// All six Map helpers currently do the same thing. They exist separately so each function
    /// kind's argument handling can diverge.
    /// </summary>
    private SqlExpression MapInstanceFunctionArgument(SqlExpression argument)
    {
      return ApplyDefaultTypeMapping(argument);
    }

    private SqlExpression MapFunctionArgument(SqlExpression argument)
    {
      return ApplyDefaultTypeMapping(argument);
    }

    private SqlExpression MapSchemaFunctionArgument(SqlExpression argument)
    {
      return ApplyDefaultTypeMapping(argument);
    }

    private SqlExpression MapCustomFunctionArgument(SqlExpression argument)
    {
      return ApplyDefaultTypeMapping(argument);
    }

    private SqlExpression MapCustomSchemaFunctionArgument(SqlExpression argument)
    {
      return ApplyDefaultTypeMapping(argument);
    }

    private SqlExpression MapCustomInstanceFunctionArgument(SqlExpression argument)
    {
      return ApplyDefaultTypeMapping(argument);
    }
  }
}
