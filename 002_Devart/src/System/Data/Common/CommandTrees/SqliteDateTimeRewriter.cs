/*
 * Extends the shared SQL tree rewriter so that comparisons between a DateTime column and a
 * DateTime parameter or constant are made on text. Both sides are wrapped in strftime calls with
 * one fixed format, and the comparison node is then updated with the wrapped operands. The base
 * rewrite runs first, and the date check runs only when it hands back a binary node; any other
 * result passes through untouched.
 */
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore.Query;
using Devart.Common.Entity;
using Microsoft.EntityFrameworkCore.Query.SqlExpressions;
using System;

namespace System.Data.Common.CommandTrees
{
    internal class SqliteDateTimeRewriter : SqlTreeRewriter
    {
        public SqliteDateTimeRewriter(DevartTypeMappingSource typeMappingSource, ISqlExpressionFactory sqlExpressionFactory) : base(typeMappingSource, sqlExpressionFactory)
        {
        }
        #region Overrides
        protected override Expression RewriteSqlBinary(SqlBinaryExpression binaryExpression)
        {
            Expression result = base.RewriteSqlBinary(binaryExpression);            
            
            if (result is SqlBinaryExpression)
                binaryExpression = (SqlBinaryExpression)result;
            else
                return result;

            if (binaryExpression == result)
            {
                this.RewriteDateTimeComparison(binaryExpression, ref result);
            }            
            return result;
        }
        #endregion
        private void RewriteDateTimeComparison(SqlBinaryExpression binaryExpression, ref Expression result)
        {
            // Only the six equality and ordering comparisons qualify, with a property on the left
            // and a parameter or constant on the right; the reversed operand order is left
            // unchanged.
            if (!ExpressionHelpers.IsOfAnyKind(binaryExpression, new DbExpressionKind[] { DbExpressionKind.Equals, DbExpressionKind.NotEquals, DbExpressionKind.GreaterThan, DbExpressionKind.GreaterThanOrEquals, DbExpressionKind.LessThan, DbExpressionKind.LessThanOrEquals }))
            {
                return;
            }

            if (!ExpressionHelpers.IsOfAnyKind(binaryExpression.Left, new DbExpressionKind[2] { DbExpressionKind.Property, DbExpressionKind.PropertyAlias }))
            {
                return;
            }

            if (!ExpressionHelpers.IsOfAnyKind(binaryExpression.Right, new DbExpressionKind[2] { DbExpressionKind.ParameterReference, DbExpressionKind.Constant }))
            {
                return;
            }

            DbTypedExpression left = ExpressionHelpers.GetTypeMapping(binaryExpression.Left);
            DbTypedExpression right = ExpressionHelpers.GetTypeMapping(binaryExpression.Right);
            // Both sides must report the DateTime kind through their type mapping; a missing
            // mapping on either side skips the rewrite.
            if (left == null || right == null || left.GetKind() != PrimitiveTypeKind.DateTime || right.GetKind() != PrimitiveTypeKind.DateTime)
            {
                return;
            }
            DbFunctionExpression leftStrftime = CreateStrftimeFunction();
            leftStrftime.Arguments.Add(binaryExpression.Left);

            DbFunctionExpression rightStrftime = CreateStrftimeFunction();
            rightStrftime.Arguments.Add(binaryExpression.Right);
            // Example: Created > @p becomes strftime('%Y-%m-%d %H:%M:%S.%f', Created) >
            // strftime('%Y-%m-%d %H:%M:%S.%f', @p), so both values are compared as formatted text.
            result = binaryExpression.Update((SqlExpression)leftStrftime, (SqlExpression)rightStrftime);
        }

        private DbFunctionExpression CreateStrftimeFunction()
        {
            DbFunctionExpression function = DbFunctionCallExpression.Create(FunctionNamespace, "strftime", PrimitiveTypeKind.String, null, true);
            function.IsBuiltIn = false;
            // The format string is added first so that the operand appended by the caller becomes
            // the second argument, matching strftime(format, value).
            function.Arguments.Add(Devart.Common.Entity.ExpressionFactory.CreateConstant("%Y-%m-%d %H:%M:%S.%f", PrimitiveTypeKind.String, 0, typeof(string)));
            return function;
        }

        protected override string FunctionNamespace
        {
            get
            {
                return "Devart.Data.SQLite";
            }
        }
    }
}
