/*
 * Extends EF Core's QuerySqlGenerator with behaviour shared by provider-specific generators, and
 * also acts as IExpressionTranslator for function, schema-table and column-reference nodes. The
 * constructor stores the type mapping source and then runs the abstract factories, so a derived
 * class supplies the literal formatter, identifier quoter and function translator while the base
 * is still being built. Non-null constants are written inline through the literal formatter. IN
 * lists are passed through the item's value converter. A DELETE sets a flag that makes columns and
 * tables print as bare delimited names.
 */
using Microsoft.EntityFrameworkCore.Query;
using Microsoft.EntityFrameworkCore.Query.SqlExpressions;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Text;

namespace Devart.Common.Entity
{
	internal abstract class SqlGeneratorBase : QuerySqlGenerator, IExpressionTranslator
	{
		private IRelationalTypeMappingSource typeMappingSource;

		private bool isDeleting;

		protected EdmFunctionTranslator FunctionTranslator;

		private ProviderVersionBase storage;

		private LiteralGenerator literalFormatter;

		private IdentifierQuoterBase identifierQuoter;

		/// <summary>
		/// Initialize calls the derived factory methods before any derived constructor body runs,
		/// so those overrides must not depend on fields the derived class sets itself.
		/// </summary>
		protected SqlGeneratorBase(QuerySqlGeneratorDependencies dependencies, IRelationalTypeMappingSource typeMappingSource, ProviderVersionBase storage)
			: base(dependencies)
		{
			SetTypeMappingSource(typeMappingSource);
			Initialize(storage);
		}

		/// <summary>
		/// Called for every Convert unary node; the implementation writes the operand wrapped in a
		/// provider-specific cast.
		/// </summary>
		protected abstract void AppendTypedValue(IRelationalCommandBuilder builder, object operand, DbTypedExpression typeMapping);

		protected abstract LiteralGenerator CreateValueFormatter();

		protected abstract IdentifierQuoterBase CreateIdentifierQuoter();

		protected abstract EdmFunctionTranslator CreateFunctionTranslator();

		protected override Expression VisitSqlConstant(SqlConstantExpression constantExpr)
		{
			Guard.ThrowIfNull(constantExpr, "constantExpr");
			// Null constants go to the virtual AppendNullConstant so a derived class can change
			// how NULL is written; every other value becomes literal text rather than a parameter.
			if (constantExpr.Value == null)
			{
				AppendNullConstant(constantExpr);
			}
			else
			{
				Sql.Append(LiteralFormatter().GenerateConstant(constantExpr));
			}
			return constantExpr;
		}

		protected virtual Expression AppendNullConstant(SqlConstantExpression constantExpr)
		{
			Sql.Append("NULL");
			return constantExpr;
		}

		protected override Expression VisitSqlUnary(SqlUnaryExpression sqlUnaryExpr)
		{
			if (sqlUnaryExpr.OperatorType == ExpressionType.Convert)
			{
				// The explicit cast requires the Convert node's type mapping to be a
				// DbTypedExpression; any other mapping type throws InvalidCastException.
				AppendTypedValue(Sql, sqlUnaryExpr.Operand, (DbTypedExpression)sqlUnaryExpr.TypeMapping);
				return sqlUnaryExpr;
			}
			return base.VisitSqlUnary(sqlUnaryExpr);
		}

		internal void ProcessOrdering(OrderingExpression ordering)
		{
			VisitOrdering(ordering);
		}

		protected override Expression VisitSelect(SelectExpression selectExpression)
		{
			return base.VisitSelect(selectExpression);
		}

		protected override Expression VisitProjection(ProjectionExpression projectionExpression)
		{
			// A CASE projection is wrapped in parentheses and, when it has an alias, followed by
			// the separator and the delimited alias in place of the base projection output.
			if (projectionExpression.Expression is CaseExpression expression)
			{
				Sql.Append("(");
				Visit(expression);
				Sql.Append(")");
				if (!string.IsNullOrEmpty(projectionExpression.Alias))
				{
					Sql.Append(AliasSeparator);
					Sql.Append(GenerationHelper().DelimitIdentifier(projectionExpression.Alias));
				}
				return projectionExpression;
			}
			return base.VisitProjection(projectionExpression);
		}

		protected override void GenerateIn(InExpression inExpr, bool negated)
		{
			Expression expression = ConvertInValues(inExpr);
			if (expression is InExpression inExpression)
			{
				base.GenerateIn(inExpression, negated);
				return;
			}
			// An override of ConvertInValues may return something other than an InExpression; that
			// result is visited inside parentheses.
			Sql.Append("(");
			Visit(expression);
			Sql.Append(")");
		}

		/// <summary>
		/// Rewrites the list only when it has values and the item, with casts stripped, has a
		/// PrimitiveTypeMapping with a converter; otherwise inExpr comes back unchanged. Every
		/// value must be a SqlConstantExpression, and the list must be non-empty because the first
		/// value's type mapping is reused for each new constant. For an enum model type, the
		/// integral value 2 becomes that enum's value 2 before ConvertToProvider runs.
		/// </summary>
		protected virtual Expression ConvertInValues(InExpression inExpr)
		{
			if (inExpr.Values != null)
			{
				SqlExpression sqlExpression = ExpressionHelpers.StripSqlCasts(inExpr.Item);
				if (sqlExpression != null)
				{
					ValueConverter converter = (sqlExpression.TypeMapping as PrimitiveTypeMapping)?.Converter;
					if (converter != null)
					{
						SqlConstantExpression first = (SqlConstantExpression)inExpr.Values.First();
						// Each value goes through the item's converter so the list matches the
						// stored form; nulls become NULL constants and integral values for enum models become
						// enum values first.
						List<SqlConstantExpression> list = inExpr.Values.Select((SqlExpression v) => ((SqlConstantExpression)v).Value).Select(delegate(object v)
						{
							if (v == null)
							{
								return new SqlConstantExpression(Expression.Constant(null), first.TypeMapping);
							}
							if (TypeHelpers.IsEnumType(converter.ModelClrType) && TypeHelpers.IsIntegral(v.GetType()))
							{
								v = Enum.ToObject(converter.ModelClrType, v);
							}
							v = converter.ConvertToProvider(v);
							return new SqlConstantExpression(Expression.Constant(v), first.TypeMapping);
						}).ToList();
						// The node is rebuilt around the same item with the converted constants as
						// its value list.
						return inExpr.Update(inExpr.Item, null, list, null);
					}
				}
			}
			return inExpr;
		}

		protected override void GenerateOrderings(SelectExpression selectExpression)
		{
			if (selectExpression.Orderings.Any())
			{
				IEnumerable<OrderingExpression> enumerable = selectExpression.Orderings;
				// Without LIMIT or OFFSET, orderings by a constant or a parameter are removed
				// because they do not change the row order; under paging they are kept. If every
				// ordering is removed, no ORDER BY is written at all.
				if (selectExpression.Limit == null && selectExpression.Offset == null)
				{
					List<OrderingExpression> list = enumerable.ToList();
					list.RemoveAll((OrderingExpression o) => ExpressionHelpers.IsOfAnyKind(o.Expression, new[] { DbExpressionKind.Constant, DbExpressionKind.ParameterReference }));
					enumerable = list;
				}
				if (enumerable.Any())
				{
					Sql.AppendLine().Append("ORDER BY ");
					bool isFirst = true;
					foreach (OrderingExpression item in enumerable)
					{
						if (isFirst)
						{
							isFirst = false;
						}
						else
						{
							// The separator comes from the global format options rather than a
							// hard-coded comma.
							Sql.Append(ServiceRegistry.GetSqlFormatOptions().ArgumentSeparator);
						}
						Visit(item);
					}
				}
			}
		}

		protected override Expression VisitDelete(DeleteExpression deleteExpr)
		{
			// The flag is cleared in finally so that an exception during DELETE generation does
			// not leave later column and table visits in delete mode.
			IsDeleting(true);
			try
			{
				return base.VisitDelete(deleteExpr);
			}
			finally
			{
				IsDeleting(false);
			}
		}

		protected override Expression VisitColumn(ColumnExpression columnExpr)
		{
			// In delete mode only the delimited column name is written, with no table alias
			// prefix.
			if (IsDeleting())
			{
				Sql.Append(GenerationHelper().DelimitIdentifier(columnExpr.Name));
				return columnExpr;
			}
			return base.VisitColumn(columnExpr);
		}

		protected override Expression VisitTable(TableExpression tableExpr)
		{
			// In delete mode only the delimited table name is written, with no schema or alias.
			if (IsDeleting())
			{
				Sql.Append(GenerationHelper().DelimitIdentifier(tableExpr.Name));
				return tableExpr;
			}
			return base.VisitTable(tableExpr);
		}

		Expression IExpressionTranslator.Translate(FunctionExpressionBase function)
		{
			// Translate writes nothing itself; all output for the function is left to the
			// translator the derived class created.
			FunctionTranslator.TranslateFunction(function);
			return function;
		}

		Expression IExpressionTranslator.Translate(SchemaTableExpression table)
		{
			Sql.Append(GenerationHelper().DelimitIdentifier(table.GetTableName(), table.GetSchema()));
			return table;
		}

		Expression IExpressionTranslator.Translate(ColumnReferenceExpression column)
		{
			// The alias prefix is written only when the alias is non-empty, so alias t with column
			// Id gives the delimited t, a dot, then the delimited Id.
			if (!string.IsNullOrEmpty(column.GetTableAlias()))
			{
				Sql.Append(GenerationHelper().DelimitIdentifier(column.GetTableAlias()));
				Sql.Append(".");
			}
			Sql.Append(GenerationHelper().DelimitIdentifier(column.GetColumnName()));
			return column;
		}

		public IRelationalCommandBuilder GetCommandBuilder()
		{
			return Sql;
		}

		protected ISqlGenerationHelper GenerationHelper()
		{
			return Dependencies.SqlGenerationHelper;
		}

		public override IRelationalCommand GetCommand(Expression selectExpr)
		{
			return base.GetCommand(selectExpr);
		}

		protected IRelationalTypeMappingSource TypeMappingSource()
		{
			return typeMappingSource;
		}

		private void SetTypeMappingSource(IRelationalTypeMappingSource value)
		{
			typeMappingSource = value;
		}

		protected bool IsDeleting()
		{
			return isDeleting;
		}

		protected void IsDeleting(bool value)
		{
			isDeleting = value;
		}

		private void Initialize(ProviderVersionBase providerStorage)
		{
			// The storage is set before the factories run because they may read it, as the SQLite
			// formatter factory does through Manifest.
			Guard.ThrowIfNull(providerStorage, "storage");
			SetStorage(providerStorage);
			SetLiteralFormatter(CreateValueFormatter());
			SetIdentifierQuoter(CreateIdentifierQuoter());
			FunctionTranslator = CreateFunctionTranslator();
		}

		/// <summary>
		/// Embedded single quotes are doubled and the result is wrapped in quotes, so it's becomes
		/// 'it''s'.
		/// </summary>
		public static string QuoteString(string value)
		{
			return "'" + value.Replace("'", "''") + "'";
		}

		/// <summary>
		/// After casts are stripped and a projection is unwrapped, constants, parameter references,
		/// properties and SQL fragments need no parentheses; any other kind does.
		/// </summary>
		protected virtual bool NeedsParentheses(Expression expression)
		{
			Expression stripped = ExpressionHelpers.StripCasts(expression);
			if (stripped is ProjectionExpression projectionExpression)
			{
				stripped = projectionExpression.Expression;
			}
			return !ExpressionHelpers.IsOfAnyKind(stripped, new[] { DbExpressionKind.Constant, DbExpressionKind.ParameterReference, DbExpressionKind.Property, DbExpressionKind.Sql });
		}

		/// <summary>
		/// The builder argument is not used; the operand is always written to this generator's own
		/// Sql builder.
		/// </summary>
		protected void VisitOperand(IRelationalCommandBuilder builder, object operand)
		{
			Visit((Expression)operand);
		}

		protected IRelationalCommandBuilder GetSql()
		{
			return Sql;
		}

		/// <summary>
		/// As with VisitOperand, the builder argument is ignored and the output goes to Sql.
		/// </summary>
		protected void VisitExpression(Expression expression, IRelationalCommandBuilder builder)
		{
			Visit(expression);
		}

		public virtual int GetMaxParameterCount()
		{
			return -1;
		}

		internal ProviderVersionBase Storage()
		{
			return storage;
		}

		private void SetStorage(ProviderVersionBase value)
		{
			storage = value;
		}

		internal LiteralGenerator LiteralFormatter()
		{
			return literalFormatter;
		}

		private void SetLiteralFormatter(LiteralGenerator value)
		{
			literalFormatter = value;
		}

		public IdentifierQuoterBase IdentifierQuoter()
		{
			return identifierQuoter;
		}

		private void SetIdentifierQuoter(IdentifierQuoterBase value)
		{
			identifierQuoter = value;
		}
	}
}
