/*
 * Turns function-call expressions into SQL text by writing into a command builder taken from the
 * generator. TranslateFunction is the entry point: for a DbFunctionExpression it tries the primary
 * handlers, then the secondary handlers, then the name map and the unsupported list, and after
 * that writes the name through AppendFunctionName and a parenthesized argument list. The derived
 * class supplies every lookup table through the abstract getters, which are asked for again on
 * each lookup. The static helpers are building blocks for those handlers, and each helper takes
 * the generator as a parameter rather than reading the stored field.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System;
using Microsoft.EntityFrameworkCore.Query.SqlExpressions;
using Microsoft.EntityFrameworkCore.Storage;

namespace Devart.Common.Entity
{
  internal abstract class EdmFunctionTranslator
  {
    /// <summary>
    /// Shared by every instance path; handlers receive this same generator through TryHandler.
    /// </summary>
    private SqlGeneratorBase generator;
    protected abstract Dictionary<string, string> GetFunctionNameMap();
    protected abstract Dictionary<string, FunctionHandler> GetPrimaryHandlers();
    protected abstract Dictionary<string, FunctionHandler> GetSecondaryHandlers();
    protected abstract Dictionary<string, string> GetFunctionAliasMap();
    protected abstract List<string> GetUnsupportedFunctionNames();
    protected abstract List<string> GetRestrictedFunctionNames();
    /// <summary>
    /// A handler that returns null does not end translation: TranslateFunction moves on to the next
    /// stage as if no handler had been found.
    /// </summary>
    protected delegate IRelationalCommandBuilder FunctionHandler(SqlGeneratorBase generator, DbMutableFunction function);

    protected EdmFunctionTranslator(SqlGeneratorBase generator)
    {
      this.generator = generator;
    }

    protected static IRelationalCommandBuilder GetCommandBuilder(SqlGeneratorBase generator)
    {
      return generator.GetCommandBuilder();
    }

    protected static IRelationalCommandBuilder TranslateWithArgumentCheck(SqlGeneratorBase generator, DbMutableFunction function, string name, params int[] argumentCounts)
    {
      ValidateArgumentCount(function, argumentCounts);
      return TranslateWithName(generator, function, name);
    }

    protected static void ValidateArgumentCount(DbMutableFunction function, params int[] argumentCounts)
    {
      // Callers must list at least one allowed count. For example, with counts {2, 3} and a
      // one-argument call, this throws with "(1)" in the message.
      if (argumentCounts == null || argumentCounts.Length == 0)
        throw new InvalidOperationException("Undefined empty arguments.");
      if (argumentCounts.Contains(function.Arguments.Count))
        return;
      throw new InvalidOperationException(string.Format("Unexpected count of arguments ({0}) in function expression '{1}'.", function.Arguments.Count, function.FunctionName));
    }

    protected static IRelationalCommandBuilder TranslateWithName(SqlGeneratorBase generator, DbMutableFunction function, string name)
    {
      return BuildFunctionCall(generator, function, name);
    }

    protected static IRelationalCommandBuilder TranslateWithUpperName(SqlGeneratorBase generator, DbMutableFunction function)
    {
      return BuildFunctionCall(generator, function, function.FunctionName.ToUpperInvariant());
    }

    private static IRelationalCommandBuilder BuildFunctionCall(SqlGeneratorBase generator, DbMutableFunction function, string name)
    {
      // VisitArgument passes each argument to generator.Visit and never uses the builder it is
      // given, so argument text reaches the output only through the generator's own writing.
      IRelationalCommandBuilder builder = GetCommandBuilder(generator);
      builder.Append(name);
      builder.Append("(");
      if (function.Arguments.Count > 0)
      {
        for (int index = 0; index < function.Arguments.Count; ++index)
        {
          // The separator goes before every argument except the first, so arguments a, b, c give
          // a, sep, b, sep, c.
          if (index > 0)
            builder.Append(ServiceRegistry.GetSqlFormatOptions().ArgumentSeparator);
          VisitArgument(function.Arguments[index], generator, builder);
        }
      }
      builder.Append(")");
      return builder;
    }

    internal IRelationalCommandBuilder TranslateFunction(DbMutableFunction function)
    {
      // Both branches inside the DbFunctionExpression block clear this flag, so the
      // AppendFunctionName call further down runs only for other function kinds.
      bool appendName = true;
      IRelationalCommandBuilder builder = GetCommandBuilder(this.generator);
      if (function is DbFunctionExpression edmFunction)
      {
        // Primary is checked first, so a name found in both handler tables uses the primary
        // handler unless that handler returns null.
        IRelationalCommandBuilder handled = this.TryPrimaryHandler(function);
        if (handled != null)
          return handled;
        handled = this.TrySecondaryHandler(function);
        if (handled != null)
          return handled;
        // A mapped name is written as it is, so the schema and alias logic in
        // AppendFunctionName is skipped for it.
        if (this.HasMappedName(function))
        {
          appendName = false;
          builder.Append(this.GetFunctionNameMap()[function.FunctionName]);
        }
        else if (this.IsUnsupported(function))
          throw this.CreateNotSupportedException(edmFunction);
        if (appendName)
        {
          appendName = false;
          this.AppendFunctionName(builder, function);
        }
        // A niladic function is written as its bare name with no parentheses. Any argument on it
        // is an error.
        if (edmFunction.IsNiladic)
        {
          if (function.Arguments.Count == 0)
            return builder;
          throw new InvalidOperationException(string.Format("Niladic function '{0}' cannot have parameters.", edmFunction.FullName));
        }
      }
      if (appendName)
        this.AppendFunctionName(builder, function);
      builder.Append("(");
      // Starting empty means no separator is written before the first argument. The separator
      // option is read again after each argument.
      string separator = string.Empty;
      foreach (SqlExpression argument in function.Arguments)
      {
        builder.Append(separator);
        VisitArgument(argument, this.generator, builder);
        separator = ServiceRegistry.GetSqlFormatOptions().ArgumentSeparator;
      }
      builder.Append(")");
      return builder;
    }

    internal void AppendFunctionName(IRelationalCommandBuilder builder, DbMutableFunction function)
    {
      // The IDatabaseSettings branch is taken first, even for an object that is also a
      // DbFunctionExpression.
      if (function is IDatabaseSettings settings)
      {
        // The qualifier is left out when the function schema is empty, when IgnoreSchemaName
        // is set, or when IgnoreDboSchemaName is set and the name equals the migrations default schema.
        if (!string.IsNullOrEmpty(settings.GetFunctionSchema()) && !ServiceRegistry.GetScriptOptions().IgnoreSchemaName && (!ServiceRegistry.GetScriptOptions().IgnoreDboSchemaName || !(settings.GetFunctionSchema() == MigrationsHistoryDefaults.DefaultSchema)))
        {
          // The schema always goes through Quote, while the function name below only goes through
          // QuoteIdentifierIfNeeded.
          builder.Append(this.generator.IdentifierQuoter().Quote(settings.GetFunctionSchema()));
          builder.Append(".");
        }
        builder.Append(this.generator.IdentifierQuoter().QuoteIdentifierIfNeeded(settings.FunctionName));
      }
      else
      {
        string name;
        // Built-in names are written unquoted. Aggregates prefer an alias, and only an aggregate
        // without an alias is checked against the restricted list. Non-built-in names are always
        // quoted.
        if (function is DbFunctionExpression edmFunction && edmFunction.IsBuiltIn)
        {
          if (edmFunction.IsAggregate)
          {
            string alias = this.GetAlias(function.FunctionName);
            if (!string.IsNullOrEmpty(alias))
            {
              name = alias;
            }
            else
            {
              if (this.IsRestricted(function.FunctionName))
                throw this.CreateNotSupportedException(edmFunction);
              name = function.FunctionName;
            }
          }
          else
            name = function.FunctionName;
        }
        else
          name = this.generator.IdentifierQuoter().Quote(function.FunctionName);
        builder.Append(name);
      }
    }

    protected NotSupportedException CreateNotSupportedException(DbFunctionExpression function)
    {
      return new NotSupportedException(string.Format("The EDM function '{0}' is not supported.", function.FullName));
    }

    private bool HasMappedName(DbMutableFunction function)
    {
      return this.GetFunctionNameMap().ContainsKey(function.FunctionName);
    }

    private string GetAlias(string name)
    {
      string alias;
      // A missing key leaves alias null, which the caller treats like an empty alias.
      this.GetFunctionAliasMap().TryGetValue(name, out alias);
      return alias;
    }

    private bool IsUnsupported(DbMutableFunction function)
    {
      return this.GetUnsupportedFunctionNames().Contains(function.FunctionName);
    }

    private bool IsRestricted(string name)
    {
      return this.GetRestrictedFunctionNames().Contains(name);
    }

    private IRelationalCommandBuilder TryPrimaryHandler(DbMutableFunction function)
    {
      return this.TryHandler(function, this.GetPrimaryHandlers());
    }

    private IRelationalCommandBuilder TrySecondaryHandler(DbMutableFunction function)
    {
      return this.TryHandler(function, this.GetSecondaryHandlers());
    }

    private IRelationalCommandBuilder TryHandler(DbMutableFunction function, Dictionary<string, FunctionHandler> handlers)
    {
      FunctionHandler handler = null;
      string name = function.FunctionName;
      // Returns null when the table has no entry for the name, and TranslateFunction uses that
      // null as its signal to go on.
      return !handlers.TryGetValue(name, out handler) ? null : handler(this.generator, function);
    }

    protected static void VisitArgument(SqlExpression argument, SqlGeneratorBase generator, IRelationalCommandBuilder builder)
    {
      generator.Visit(argument);
    }

    /// <summary>
    /// Builds one quoted literal from a run of arguments. Constants are visited inside the quotes:
    /// the first argument opens them and the last one closes them. A non-constant argument closes
    /// the literal, is joined in with the resolver's ConcatOperator, and then the literal is reopened.
    /// The caller has to mark the first and last arguments, or the quotes will not balance.
    /// </summary>
    protected static void AppendQuotedArgument(
      SqlExpression argument,
      IRelationalCommandBuilder builder,
      SqlGeneratorBase generator,
      DbMutableFunction function,
      bool isFirst = false,
      bool isLast = false)
    {
      // Example with isFirst on a constant "a", a column c in the middle, and isLast on a constant
      // "b": the output is 'a' op c op 'b'. Here op is ConcatOperator, and the column closes and
      // then reopens the literal. A lone non-constant marked both first and last is written with
      // no quotes at all.
      if (argument is SqlConstantExpression)
      {
        if (isFirst)
          builder.Append("'");
        VisitArgument(argument, generator, builder);
        if (isLast)
          builder.Append("'");
      }
      else
      {
        if (!isFirst)
        {
          builder.Append("'");
          builder.Append(ServiceRegistry.GetSqlFormatOptions().ConcatOperator);
        }
        VisitArgument(argument, generator, builder);
        if (isLast)
          return;
        builder.Append(ServiceRegistry.GetSqlFormatOptions().ConcatOperator);
        builder.Append("'");
      }
    }

    protected static SqlExpression BuildPathExpression(SqlExpression path, int size)
    {
      // A string constant path is folded at translation time. For example, "Name" becomes the
      // single constant "$.Name", with size 0.
      if (ExpressionHelpers.TryGetConstantValue(path, out object value) && value != null && value is string)
      {
        string member = (string) value;
        return ExpressionFactory.CreateConstant("$." + member, PrimitiveTypeKind.String, 0, typeof (string));
      }
      // For any other path, including a null constant, an Edm Concat call is built that prefixes
      // "$." at runtime. Here the caller's size is applied to the prefix constant.
      SqlConstantExpression prefix = ExpressionFactory.CreateConstant("$.", PrimitiveTypeKind.String, size, typeof (string));
      DbFunctionExpression concat = DbFunctionCallExpression.Create("Edm", "Concat", PrimitiveTypeKind.String, null, true);
      concat.Arguments.Add(prefix);
      concat.Arguments.Add(path);
      return (DbFunctionCallExpression) concat;
    }

    protected static IRelationalCommandBuilder TranslateLike(SqlGeneratorBase generator, DbMutableFunction function)
    {
      return TranslateWithOperator(generator, function, " LIKE ");
    }

    protected static IRelationalCommandBuilder TranslateILike(SqlGeneratorBase generator, DbMutableFunction function)
    {
      return TranslateWithOperator(generator, function, " ILIKE ");
    }

    protected static IRelationalCommandBuilder TranslateWithOperator(SqlGeneratorBase generator, DbMutableFunction function, string operatorText)
    {
      IRelationalCommandBuilder builder = GetCommandBuilder(generator);
      // Arguments 0 and 1 must exist. An ESCAPE clause is written only when there are exactly
      // three arguments and the third is not a null expression.
      VisitArgument(function.Arguments[0], generator, builder);
      builder.Append(operatorText);
      VisitArgument(function.Arguments[1], generator, builder);
      if (function.Arguments.Count == 3)
      {
        SqlExpression escape = function.Arguments[2];
        if (!ExpressionHelpers.IsOfKind(escape, DbExpressionKind.Null))
        {
          builder.Append(" ESCAPE ");
          VisitArgument(escape, generator, builder);
        }
      }
      return builder;
    }

    protected static DbTypedExpression GetArgumentType(SqlExpression argument, string functionName)
    {
      DbTypedExpression typed = ExpressionHelpers.GetTypeMapping(argument);
      // Only arguments with a spatial type mapping pass. A missing mapping throws the same
      // exception as a non-spatial one.
      if (typed == null || !PrimitiveTypeKindExtensions.IsSpatialKind(typed.GetKind()))
        throw new InvalidOperationException(string.Format("Unexpected argument type usage in Edm function '{0}'.", functionName));
      return typed;
    }
  }
}
