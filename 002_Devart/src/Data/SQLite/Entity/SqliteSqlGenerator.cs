/*
 * Specializes the shared generator for SQLite. Paging is written as LIMIT/OFFSET after the query
 * instead of TOP, string addition uses the configured concatenation operator, and Convert nodes
 * become CAST expressions with SQLite type names. The factory methods supply the SQLite literal
 * formatter, the shared identifier quoter and the function translator. The storage object passed
 * to the base class also serves as the SQLite provider manifest.
 */
using Devart.Common.Entity;
using Microsoft.EntityFrameworkCore.Query;
using Microsoft.EntityFrameworkCore.Query.SqlExpressions;
using Microsoft.EntityFrameworkCore.Storage;
using System.Linq.Expressions;

namespace Devart.Data.SQLite.Entity
{
	internal class SqliteSqlGenerator : SqlGeneratorBase
	{
		public SqliteSqlGenerator(QuerySqlGeneratorDependencies dependencies, IRelationalTypeMappingSource typeMappingSource, ProviderVersionBase storage)
			: base(dependencies, typeMappingSource, storage)
		{
		}

		/// <summary>
		/// Left empty so no TOP clause is ever written; row limits come only from
		/// GenerateLimitOffset.
		/// </summary>
		protected override void GenerateTop(SelectExpression selectExpression)
		{
		}

		protected override void GenerateLimitOffset(SelectExpression selectExpression)
		{
			Guard.ThrowIfNull(selectExpression, "selectExpression");
			// SQLite accepts OFFSET only after LIMIT, so an offset on its own gets LIMIT -1, which
			// SQLite treats as no limit: an offset of 10 alone gives LIMIT -1 OFFSET 10.
			if (selectExpression.Limit != null || selectExpression.Offset != null)
			{
				Sql.AppendLine();
				Sql.Append("LIMIT ");
				if (selectExpression.Limit != null)
				{
					Visit(selectExpression.Limit);
				}
				else
				{
					Sql.Append("-1");
				}
				if (selectExpression.Offset != null)
				{
					Sql.Append(" OFFSET ");
					Visit(selectExpression.Offset);
				}
			}
		}

		/// <summary>
		/// A string "+" is SQLite's concatenation operator.
		/// </summary>
		protected override string GetOperator(SqlBinaryExpression binaryExpression)
		{
			if (binaryExpression.OperatorType == ExpressionType.Add && binaryExpression.Type == typeof(string))
				return ServiceRegistry.GetSqlFormatOptions().ConcatOperator;
			return base.GetOperator(binaryExpression);
		}

		protected override void AppendTypedValue(IRelationalCommandBuilder builder, object operand, DbTypedExpression typeMapping)
		{
			// The kind picks the type name written after AS; for example, Int32 gives CAST(x AS
			// int32), and both Byte and SByte give TINYINT.
			PrimitiveTypeKind primitiveTypeKind = typeMapping.GetKind();
			string text = null;
			switch (primitiveTypeKind)
			{
			case PrimitiveTypeKind.Binary:
				text = "blob";
				break;
			case PrimitiveTypeKind.String:
				text = "text";
				break;
			case PrimitiveTypeKind.DateTime:
				text = "datetime";
				break;
			case PrimitiveTypeKind.Single:
				text = "real";
				break;
			case PrimitiveTypeKind.Double:
				text = "double";
				break;
			case PrimitiveTypeKind.Decimal:
				text = "numeric";
				break;
			case PrimitiveTypeKind.Byte:
			case PrimitiveTypeKind.SByte:
				text = "TINYINT";
				break;
			case PrimitiveTypeKind.Int16:
				text = "smallint";
				break;
			case PrimitiveTypeKind.Int32:
				text = "int32";
				break;
			case PrimitiveTypeKind.Int64:
				text = "bigint";
				break;
			case PrimitiveTypeKind.Boolean:
				text = "boolean";
				break;
			case PrimitiveTypeKind.Guid:
				text = "guid";
				break;
			}
			// The leading space keeps the CAST apart from whatever SQL was written just before it.
			builder.Append(" CAST(");
			VisitOperand(builder, operand);
			builder.Append(" AS ");
			builder.Append(text);
			builder.Append(")");
		}

		protected override LiteralGenerator CreateValueFormatter()
		{
			// Runs from the base constructor, after the storage is set, so Manifest already returns
			// the manifest.
			return new SqliteLiteralFormatter(Manifest());
		}

		protected override IdentifierQuoterBase CreateIdentifierQuoter()
		{
			// Every generator shares the single Instance rather than getting a new quoter.
			return SQLiteIdentifierQuoter.Instance;
		}

		protected override EdmFunctionTranslator CreateFunctionTranslator()
		{
			return new SqliteFunctionTranslator(this);
		}

		internal SQLiteProviderManifest Manifest()
		{
			// The storage passed to the constructor must be a SQLiteProviderManifest or this cast
			// throws.
			return (SQLiteProviderManifest)Storage();
		}
	}
}
