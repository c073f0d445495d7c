/*
 * Provides static shortcuts for building EF Core SQL expression nodes: unary and binary predicates
 * typed as bool, constants with a default type mapping, and always-true or always-false conditions
 * made from integer comparisons. The unary and binary nodes built here pass null as their type
 * mapping, so their mappings stay unset at this point; only constants receive a
 * DefaultTypeMapping.
 */
using System.Linq.Expressions;
using System.Reflection;
using Microsoft.EntityFrameworkCore.Query.SqlExpressions;
using Microsoft.EntityFrameworkCore.Storage;

namespace Devart.Common.Entity
{
    internal static class ExpressionFactory
    {        
        public static SqlUnaryExpression CreateIsNull(SqlExpression operand)
        {
            return new SqlUnaryExpression(ExpressionType.Equal, operand, typeof(bool), null);
        }

        public static SqlUnaryExpression CreateNot(SqlExpression operand)
        {
            return new SqlUnaryExpression(ExpressionType.Not, operand, typeof(bool), null);
        }

        public static SqlBinaryExpression CreateEqual(SqlExpression left, SqlExpression right)
        {
            return CreateBinary(ExpressionType.Equal, left, right);
        }

        public static SqlBinaryExpression CreateNotEqual(SqlExpression left, SqlExpression right)
        {
            return CreateBinary(ExpressionType.NotEqual, left, right);
        }

        public static SqlBinaryExpression CreateAnd(SqlExpression left, SqlExpression right)
        {
            return new SqlBinaryExpression(ExpressionType.AndAlso, left, right, typeof(bool), null);
        }

        public static SqlBinaryExpression CreateOr(SqlExpression left, SqlExpression right)
        {
            return new SqlBinaryExpression(ExpressionType.OrElse, left, right, typeof(bool), null);
        }

        /// <summary>
        /// Each branch yields a node typed bool with a null type mapping, so binaryType alone
        /// selects the operator.
        /// </summary>
        public static SqlBinaryExpression CreateBinary(ExpressionType binaryType, SqlExpression left, SqlExpression right, bool liftToNull = false, MethodInfo method = null, LambdaExpression conversion = null)
        {
            if (binaryType == ExpressionType.Equal)
            {
                return new SqlBinaryExpression(ExpressionType.Equal, left, right, typeof(bool), null);
            }
            if (binaryType == ExpressionType.NotEqual)
            {
                return new SqlBinaryExpression(ExpressionType.NotEqual, left, right, typeof(bool), null);
            }
            return new SqlBinaryExpression(binaryType, left, right, typeof(bool), null);
        }
        
        /// <summary>
        /// The constant is typed with type and its mapping is a DefaultTypeMapping built from type
        /// alone, so value must be assignable to type or Expression.Constant throws.
        /// </summary>
        public static SqlConstantExpression CreateConstant(object value, PrimitiveTypeKind typeKind, int size, System.Type type)
        {
            ConstantExpression constant = Expression.Constant(value, type);
            DefaultTypeMapping typeMapping = new DefaultTypeMapping(type);
            return new SqlConstantExpression(constant, typeMapping);
        }
        
        public static PrimitiveTypeMapping CreateTypeMapping(System.Type type)
        {
            return new DefaultTypeMapping(type);
        }

        public static PrimitiveTypeMapping CreateTypeMappingFromKind(PrimitiveTypeKind typeKind)
        {
            // TypeHelpers.GetClrType turns the kind into a CLR type, from which a default mapping
            // is built.
            return new DefaultTypeMapping(TypeHelpers.GetClrType(typeKind));
        }
        
        public static SqlExpression CreateTrueCondition()
        {
            // Renders as the comparison 1 = 1, a predicate that holds for every row, for places
            // where SQL needs a condition rather than a literal true.
            return CreateEqual(CreateConstant(1, PrimitiveTypeKind.Int32, 0, typeof(int)), CreateConstant(1, PrimitiveTypeKind.Int32, 0, typeof(int)));
        }

        public static SqlExpression CreateFalseCondition()
        {
            // Compares 0 with 1, so the predicate matches no row.
            return CreateEqual(CreateConstant(0, PrimitiveTypeKind.Int32, 0, typeof(int)), CreateConstant(1, PrimitiveTypeKind.Int32, 0, typeof(int)));
        }
    }
}
