/*
 * Rewrites EF Core SQL expression trees before they run. String method calls become LIKE, IndexOf,
 * Substring or equality forms. Enum constants and parameters get numeric or converter-based
 * mappings, integral And/Or become bitwise function calls, and spatial values are wrapped in
 * provider conversion functions. The base ExpressionRewriter drives the visit, and VisitSqlBinary
 * and VisitMethodCall hand work to private helpers that often edit function argument lists in
 * place. Two pieces of state are shared during a visit: the select nesting depth, which limits
 * projection wrapping to the outermost select, and a flag that stops spatial wrapping inside unary
 * null tests.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using Devart.Common.Entity;
using Microsoft.EntityFrameworkCore.Query;
using Microsoft.EntityFrameworkCore.Query.SqlExpressions;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

namespace System.Data.Common.CommandTrees
{
	/// <summary>
	/// Converts SqlExpression trees to SqlExpression trees for execution by the database.
	/// </summary>
	internal abstract class SqlTreeRewriter : ExpressionRewriter
	{
		/// <summary>
		/// The depth of nested SelectExpressions visited.
		/// </summary>
		private int _selectDepth;

		/// <summary>
		/// Indicates whether an expression currently being visited is used in an unary equality comparison.
		/// </summary>
		private bool _inUnaryEqualityComparison;

		private Dictionary<string, string> AggregateMapping = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase)
		{
			{ "Count", "Count" },
			{ "Sum", "Sum" },
			{ "Min", "Min" },
			{ "Max", "Max" },
			{ "Avg", "Avg" }
		};

		/// <summary>
		/// Gets the namespace of the provider functions.
		/// </summary>
		protected abstract string FunctionNamespace { get; }

		/// <summary>
		/// Gets the factory used to create SQL expressions.
		/// </summary>
		protected RelationalSqlExpressionFactory ExpressionFactory { get; private set; }

		/// <summary>
		/// Gets the type mapping source.
		/// </summary>
		public DevartTypeMappingSource TypeMappingSource { get; private set; }

		/// <summary>
		/// Gets or sets the kind of the command tree being translated.
		/// </summary>
		public DbCommandTreeKind CommandTreeKind { get; set; }

		protected bool IsEnabled { get; private set; }

		/// <summary>
		/// Initializes a new <see cref="SqlTreeRewriter"/>.
		/// </summary>
		/// <param name="typeMappingSource">The type mapping source.</param>
		/// <param name="sqlExpressionFactory">The factory used to create SQL expressions.</param>
		protected SqlTreeRewriter(DevartTypeMappingSource typeMappingSource, ISqlExpressionFactory sqlExpressionFactory) : this(typeMappingSource)
		{
			// The cast accepts only a RelationalSqlExpressionFactory; any other
			// ISqlExpressionFactory throws InvalidCastException here. This line runs after the
			// chained constructor has finished, so ExpressionFactory is still null while
			// Initialize executes.
			ExpressionFactory = (RelationalSqlExpressionFactory)sqlExpressionFactory;
		}

		/// <summary>
		/// Sets TypeMappingSource before calling the Initialize hook, so an override of Initialize
		/// may read TypeMappingSource but not ExpressionFactory.
		/// </summary>
		private SqlTreeRewriter(DevartTypeMappingSource typeMappingSource)
		{
			TypeMappingSource = typeMappingSource;
			Initialize();
		}

		/// <summary>
		/// Hook called once from the base constructor, before any derived constructor body runs, so
		/// derived fields are not yet set when it executes; the base version does nothing.
		/// </summary>
		protected virtual void Initialize()
		{
		}

		/// <inheritdoc/>
		protected override Expression VisitSelect(SelectExpression selectExpression)
		{
			// Counts how many SelectExpressions enclose the node being visited. The finally block
			// restores the count even when the visit throws, so IsOuterSelect stays correct for
			// later visits.
			++_selectDepth;
			try
			{
				return base.VisitSelect(selectExpression);
			}
			finally
			{
				--_selectDepth;
			}
		}

		/// <summary>
		/// True for the top-level select (depth 1) and outside any select (depth 0); a subquery
		/// projection sees depth 2 or more, so VisitProjection applies spatial wrapping only to the
		/// outermost result columns.
		/// </summary>
		protected bool IsOuterSelect => _selectDepth <= 1;

		/// <summary>
		/// Leaves resultExpression untouched; its only effect is HasStringPredicate renaming string
		/// functions under a logical operator, and the return value reports whether any was
		/// renamed.
		/// </summary>
		protected bool TryVisitLogicalBinary(SqlBinaryExpression sqlBinaryExpression, ref Expression resultExpression)
		{
			return HasStringPredicate(sqlBinaryExpression);
		}

		internal static bool HasStringPredicate(SqlBinaryExpression sqlBinaryExpression)
		{
			// The non-short-circuit | makes both operands get renamed even when the left one
			// already matched. Example: StartsWith(a,b) OR EndsWith(c,d) renames the calls to
			// StartsWithCondition and EndsWithCondition and returns true; an operand that is not a
			// DbFunctionExpression arrives as null and yields false.
			return (sqlBinaryExpression.NodeType == ExpressionType.And || sqlBinaryExpression.NodeType == ExpressionType.AndAlso || sqlBinaryExpression.NodeType == ExpressionType.Or || sqlBinaryExpression.NodeType == ExpressionType.OrElse)
				&& (MarkStringPredicate(sqlBinaryExpression.Left as DbFunctionExpression) | MarkStringPredicate(sqlBinaryExpression.Right as DbFunctionExpression));
		}

		/// <summary>
		/// Modifies a <see cref="DbFunctionExpression"/> that is a condition expression.
		/// </summary>
		/// <param name="methodExpression"></param>
		/// <returns></returns>
		protected static bool MarkStringPredicate(DbFunctionExpression methodExpression)
		{
			// The rename edits the function in place through a DbMutableFunction cast and applies
			// only to Edm functions with these three names. A renamed call no longer matches the
			// names TryVisitStringMethod and TryVisitStrCompMethod test, so it is not turned into
			// LIKE later.
			if (methodExpression is null)
				return false;

			if (methodExpression.NamespaceName == "Edm")
			{
				switch (methodExpression.FunctionName)
				{
					case "StartsWith":
						((DbMutableFunction)methodExpression).FunctionName = "StartsWithCondition";
						return true;
					case "Contains":
						((DbMutableFunction)methodExpression).FunctionName = "ContainsCondition";
						return true;
					case "EndsWith":
						((DbMutableFunction)methodExpression).FunctionName = "EndsWithCondition";
						return true;
				}
			}

			return false;
		}

		protected static bool ShouldSkipCanonical(DbFunctionCallExpression function)
		{
			return false;
		}

		private bool TryVisitStringMethod(DbFunctionExpression methodExpression, ref Expression resultExpression)
		{
			// Only two-argument Edm calls become LIKE, with argument 0 as the matched text and
			// argument 1 as the searched-for value. A call that still carries a StringComparison
			// argument has three and is skipped, which is why TryVisitFunction strips that
			// argument first.
			if (methodExpression.NamespaceName == "Edm" && methodExpression.Arguments.Count == 2)
			{
				switch (methodExpression.FunctionName)
				{
					case "StartsWith":
						resultExpression = VisitLike(methodExpression.Arguments[0], methodExpression.Arguments[1], LikeType.StartsWith);
						return true;
					case "Contains":
						resultExpression = VisitLike(methodExpression.Arguments[0], methodExpression.Arguments[1], LikeType.Contains);
						return true;
					case "EndsWith":
						resultExpression = VisitLike(methodExpression.Arguments[0], methodExpression.Arguments[1], LikeType.EndsWith);
						return true;
				}
			}

			return false;
		}

		/// <summary>
		/// Recognises (x = '' [AND x IS NOT NULL]) OR (s IS NOT NULL AND (x IS NOT NULL AND
		/// StartsWith(s, x))), also with EndsWith, and returns just the StartsWith or EndsWith
		/// call. Any mismatch in shape returns false with resultExpression null, and VisitSqlBinary
		/// then visits the original node normally.
		/// </summary>
		private bool TryVisitStrCompCondition(SqlBinaryExpression sqlBinaryExpression, out Expression resultExpression)
		{
			resultExpression = null;

			if (!ExpressionHelpers.IsOfKind(sqlBinaryExpression, DbExpressionKind.Or))
				return false;

			var leftBinary = sqlBinaryExpression.Left as SqlBinaryExpression;
			if (leftBinary is null)
				return false;

			SqlExpression rightCondition = null;
			SqlBinaryExpression first;
			// In the optional AND form, the left side must end in IS NOT NULL, and its operand
			// must later name the same value as x.
			if (ExpressionHelpers.IsOfKind(leftBinary, DbExpressionKind.And))
			{
				if (!ExpressionHelpers.IsOfKind(leftBinary.Right, DbExpressionKind.IsNotNull))
					return false;

				first = leftBinary.Left as SqlBinaryExpression;
				rightCondition = ((SqlUnaryExpression)leftBinary.Right).Operand;
			}
			else
			{
				first = sqlBinaryExpression.Left as SqlBinaryExpression;
			}

			// The empty-string test must compare a non-constant on the left with the constant ''
			// on the right; the swapped form '' = x does not match.
			if (first is null
				|| !ExpressionHelpers.IsOfKind(first, DbExpressionKind.Equals)
				|| ExpressionHelpers.IsOfKind(first.Left, DbExpressionKind.Constant)
				|| !ExpressionHelpers.TryGetStringConstant(first.Right, out var firstRightValue)
				|| firstRightValue != string.Empty)
				return false;

			SqlExpression expr = first.Left;

			if (rightCondition != null)
			{
				string exprText;
				string rightConditionText;
				// Two operands match when both are parameters with the same name; otherwise they
				// match only when Equals reports them equal.
				if (!(ExpressionHelpers.TryGetParameterName(expr, out exprText) && ExpressionHelpers.TryGetParameterName(rightCondition, out rightConditionText) && exprText == rightConditionText))
					if (!expr.Equals(rightCondition)) return false;
			}

			var second = sqlBinaryExpression.Right as SqlBinaryExpression;
			if (second is null || !ExpressionHelpers.IsOfKind(second, DbExpressionKind.And) || !ExpressionHelpers.IsOfKind(second.Left, DbExpressionKind.IsNotNull))
				return false;

			var secondLeftCondition = ((SqlUnaryExpression)second.Left).Operand;

			var rightAnd = second.Right as SqlBinaryExpression;
			if (rightAnd == null || !ExpressionHelpers.IsOfKind(rightAnd, DbExpressionKind.And) || !ExpressionHelpers.IsOfKind(rightAnd.Left, DbExpressionKind.IsNotNull))
				return false;

			var rightAndLeftCondition = ((SqlUnaryExpression)rightAnd.Left).Operand;
			var rightAndRight = rightAnd.Right as DbFunctionCallExpression;
			if (rightAndRight is null || (rightAndRight.Name != "StartsWith" && rightAndRight.Name != "EndsWith") || rightAndRight.Arguments.Count < 2)
				return false;

			// x, the inner IS NOT NULL operand and the call's second argument must all be one
			// parameter name. If any of them is not a parameter or the names differ, both Equals
			// checks below must pass instead.
			if (!ExpressionHelpers.TryGetParameterName(expr, out var exprStr) || !ExpressionHelpers.TryGetParameterName(rightAndLeftCondition, out var rightAndLeftConditionStr) || !ExpressionHelpers.TryGetParameterName(rightAndRight.Arguments[1], out var rightAndRightText) || exprStr != rightAndLeftConditionStr || exprStr != rightAndRightText)
			{
				if (!rightAndLeftCondition.Equals(expr)) return false;
				if (!rightAndLeftCondition.Equals(rightAndRight.Arguments[1])) return false;
			}

			// The outer IS NOT NULL must guard the searched string, the call's first argument, and
			// this is checked with Equals only.
			if (!secondLeftCondition.Equals(rightAndRight.Arguments[0]))
				return false;

			// The returned call is the existing node, not a copy; VisitSqlBinary visits it again
			// so that VisitMethodCall turns it into a LIKE.
			resultExpression = rightAndRight;
			return true;
		}

		/// <summary>
		/// For Equals and NotEquals only, converts enum constants on either side to provider
		/// numbers through VisitConstant. The node is rebuilt only when a side actually changed;
		/// otherwise the same instance is returned.
		/// </summary>
		private SqlBinaryExpression VisitEnumConstantComparison(SqlBinaryExpression sqlBinaryExpression)
		{
			if (!ExpressionHelpers.IsOfAnyKind(sqlBinaryExpression, new[] { DbExpressionKind.Equals, DbExpressionKind.NotEquals }))
				return sqlBinaryExpression;

			SqlExpression leftBinaryOperand = sqlBinaryExpression.Left;
			SqlExpression rightBinaryOperand = sqlBinaryExpression.Right;

			if (leftBinaryOperand is SqlConstantExpression constant)
				leftBinaryOperand = VisitConstant(constant);

			if (rightBinaryOperand is SqlConstantExpression rightConstant)
				rightBinaryOperand = VisitConstant(rightConstant);

			if (!ReferenceEquals(sqlBinaryExpression.Left, leftBinaryOperand) || !ReferenceEquals(sqlBinaryExpression.Right, rightBinaryOperand))
				sqlBinaryExpression = sqlBinaryExpression.Update(leftBinaryOperand, rightBinaryOperand);

			return sqlBinaryExpression;
		}

		/// <inheritdoc/>
		protected override Expression VisitProjection(ProjectionExpression sourceExpr)
		{
			// The base visit runs first, so children are already rewritten. A converted constant
			// projection is returned at once and skips the spatial wrap step.
			var result = base.VisitProjection(sourceExpr);
			if (result is ProjectionExpression projection)
			{
				if (projection.Expression is SqlConstantExpression projectionConstantExpression)
				{
					var visitedExpression = VisitConstant(projectionConstantExpression);
					if (!ReferenceEquals(visitedExpression, projectionConstantExpression))
						return projection.Update(visitedExpression);
				}

				if (IsOuterSelect)
				{
					var spatialProjectionExpression = WrapSpatialProjection(projection);
					if (!ReferenceEquals(spatialProjectionExpression, projection))
						return spatialProjectionExpression;
				}
			}

			return result;
		}

		/// <inheritdoc/>
		protected override Expression VisitCase(CaseExpression sourceExpr)
		{
			// After the children are visited, enum constants in WHEN results and ELSE are
			// replaced. WHEN clauses are replaced inside the existing list through a
			// List<CaseWhenClause> cast, so the same node is returned unless ELSE changes; in that
			// case Update builds a new node that carries the edited clauses.
			var result = base.VisitCase(sourceExpr);

			if (result is CaseExpression caseExpr)
			{
				for (int i = 0; i < caseExpr.WhenClauses.Count; i++)
				{
					var whenClause = caseExpr.WhenClauses[i];
					if (whenClause.Result is SqlConstantExpression whenConstExpr)
					{
						var visitedExpression = VisitConstant(whenConstExpr);
						if (!ReferenceEquals(visitedExpression, whenConstExpr))
							((List<CaseWhenClause>)caseExpr.WhenClauses)[i] = new CaseWhenClause(whenClause.Test, visitedExpression);
					}
				}

				if (caseExpr.ElseResult is SqlConstantExpression elseResult)
				{
					var visitedExpression = VisitConstant(elseResult);
					if (!ReferenceEquals(visitedExpression, elseResult))
						return caseExpr.Update(caseExpr.Operand, caseExpr.WhenClauses, visitedExpression);
				}
			}

			return result;
		}

		/// <inheritdoc/>
		protected override Expression VisitConditional(ConditionalExpression node)
		{
			// Both branches are checked in turn. The second Update starts from the node the first
			// produced, so a change to IfTrue is kept when IfFalse also changes.
			var result = base.VisitConditional(node);
			if (result is ConditionalExpression conditional)
			{
				if (conditional.IfTrue is SqlConstantExpression whenConstExpr)
				{
					var visitedExpression = VisitConstant(whenConstExpr);
					if (!ReferenceEquals(visitedExpression, whenConstExpr))
						conditional = conditional.Update(conditional.Test, visitedExpression, conditional.IfFalse);
				}

				if (conditional.IfFalse is SqlConstantExpression elseResult)
				{
					var visitedExpression = VisitConstant(elseResult);
					if (!ReferenceEquals(visitedExpression, elseResult))
						conditional = conditional.Update(conditional.Test, conditional.IfTrue, visitedExpression);
				}

				result = conditional;
			}

			return result;
		}

		/// <summary>
		/// Turns an enum constant into its numeric provider value, using a converter only when the
		/// constant has a type mapping. With no converter on the mapping, an EnumToNumberConverter
		/// for the enum and its underlying type is built; an existing EnumToNumberConverter is
		/// reused; any other converter leaves the constant as is. Nullable enum types qualify
		/// through GetNonNullableType, but a null value or a value that is not an enum instance
		/// returns the input unchanged.
		/// </summary>
		private SqlConstantExpression VisitConstant(SqlConstantExpression sqlConstantExpression)
		{
			var value = sqlConstantExpression.Value;
			var clrType = TypeHelpers.GetNonNullableType(sqlConstantExpression.Type);

			if (TypeHelpers.IsEnumType(clrType) && value != null && TypeHelpers.IsEnumType(value.GetType()))
			{
				var underlyingType = clrType.GetEnumUnderlyingType();

				ValueConverter converter = null;
				if (sqlConstantExpression.TypeMapping != null)
				{
					var templateType = typeof(EnumToNumberConverter<,>);
					if (sqlConstantExpression.TypeMapping.Converter is null)
					{
						// EnumToNumberConverter takes converter mapping hints; the object array
						// holding one null supplies that single constructor argument as null.
						converter = (ValueConverter)Activator.CreateInstance(templateType.MakeGenericType(clrType, underlyingType), new object[] { null });
					}
					else
					{
						var converterType = sqlConstantExpression.TypeMapping.Converter.GetType();
						if (converterType.IsGenericType)
						{
							var converterTypeDefinition = converterType.GetGenericTypeDefinition();
							if (templateType == converterTypeDefinition)
								converter = sqlConstantExpression.TypeMapping.Converter;
						}
					}
				}

				if (converter != null)
				{
					// The mapping of the underlying numeric type is composed with the converter so
					// the new constant renders as a number. Example: an enum member whose
					// underlying int value is 3 becomes the constant 3 with the int mapping.
					RelationalTypeMapping baseTypeMapping = ExpressionFactory.FindTypeMapping(underlyingType);
					var enumTypeMapping = (RelationalTypeMapping)baseTypeMapping.WithComposedConverter(converter);

					var convertedValue = converter.ConvertToProvider(value);
					return ExpressionFactory.Constant(convertedValue, enumTypeMapping);
				}
			}

			return sqlConstantExpression;
		}

		/// <summary>
		/// A StringComparison argument is stripped or applied first, and any Edm Contains,
		/// StartsWith or EndsWith then goes to TryVisitStringMethod to become a LIKE. Otherwise the
		/// IndexOf, StringEquals and Substring handlers are tried in that order, and the
		/// short-circuit || stops at the first that matches.
		/// </summary>
		private bool TryVisitFunction(DbFunctionCallExpression function, ref Expression resultExpression)
		{
			DbFunctionExpression methodExpression = function;
			if (TryVisitStrCompMethod(methodExpression, ref resultExpression))
			{
				// resultExpression still holds the call passed in by VisitMethodCall, so this test
				// succeeds for that caller and the stripped two-argument call is turned into a
				// LIKE.
				if (resultExpression is DbFunctionCallExpression methodExpr)
					TryVisitStringMethod(methodExpr, ref resultExpression);

				return true;
			}
			else
			{
				return TryVisitStringMethod(methodExpression, ref resultExpression) || VisitIndexOfMethod(methodExpression, ref resultExpression) || VisitStringEqualsMethod(methodExpression, ref resultExpression) || VisitSubstringMethod(methodExpression, ref resultExpression);
			}
		}

		/// <summary>
		/// Returns true for every Edm Contains, StartsWith or EndsWith, even when nothing changes.
		/// It throws NotSupportedException for fewer than two or more than three arguments, and
		/// when a third argument is not a constant StringComparison.
		/// </summary>
		private bool TryVisitStrCompMethod(DbFunctionExpression methodExpression, ref Expression resultExpression)
		{
			if (methodExpression.NamespaceName != "Edm" || (methodExpression.FunctionName != "Contains" && methodExpression.FunctionName != "StartsWith" && methodExpression.FunctionName != "EndsWith"))
			{
				return false;
			}

			if (methodExpression.Arguments.Count < 2 || methodExpression.Arguments.Count > 3)
				throw new NotSupportedException($"Unsupported overload of {methodExpression.FunctionName}() method.");

			var firstArgument = methodExpression.Arguments.First();

			if (methodExpression.Arguments.Count == 3)
			{
				var strCompArgument = methodExpression.Arguments.Last();
				if (!(strCompArgument.Type == typeof(StringComparison) || strCompArgument.Type == typeof(StringComparison?)))
					throw new NotSupportedException($"Unsupported overload of {methodExpression.FunctionName}() method.");

				StringComparison stringComparison;
				if (ExpressionHelpers.TryGetConstantValue(strCompArgument, out var constantValue) && constantValue is StringComparison comparison)
					stringComparison = comparison;
				else
					throw new NotSupportedException($"Unsupported overload of {methodExpression.FunctionName}() method.");

				// Ignore-case comparisons wrap the text and the value in the same case function;
				// the other comparison kinds add nothing. In both cases the comparison argument is
				// then removed, leaving the two-argument form that TryVisitStringMethod accepts.
				switch (stringComparison)
				{
					case StringComparison.CurrentCultureIgnoreCase:
					case StringComparison.InvariantCultureIgnoreCase:
					case StringComparison.OrdinalIgnoreCase:
						bool toUpper = ShouldUseToUpper(firstArgument, methodExpression.Arguments[1]);
						methodExpression.Arguments[0] = ApplyCaseFunction(methodExpression.Arguments[0], toUpper);
						methodExpression.Arguments[1] = ApplyCaseFunction(methodExpression.Arguments[1], toUpper);
						break;
					default:
						break;
				}

				methodExpression.Arguments.Remove(strCompArgument);
			}

			return true;
		}

		/// <summary>
		/// Rewrites IndexOf(value, [start], [count], [comparison]) on the text in argument 1 into a
		/// one-based SQL position search, then subtracts one. Between two and five arguments are
		/// accepted, and the types of the trailing arguments decide the overload; anything else
		/// throws NotSupportedException.
		/// </summary>
		private bool VisitIndexOfMethod(DbFunctionExpression methodExpression, ref Expression resultExpression)
		{
			if (!(methodExpression.NamespaceName == "Edm" && methodExpression.FunctionName == "IndexOf"))
				return false;

			if (methodExpression.Arguments.Count < 2 || methodExpression.Arguments.Count > 5)
				throw new NotSupportedException();

			var firstArgument = methodExpression.Arguments.First();

			var lastMethodArg = methodExpression.Arguments.Last();
			SqlExpression startPositionArgument = null;
			SqlExpression countArgument = null;
			SqlExpression strCompArgument = null;

			// With three arguments, the last one is either the start index or the comparison, and
			// its type tells them apart.
			if (methodExpression.Arguments.Count == 3)
			{
				if (lastMethodArg.Type == typeof(int) || lastMethodArg.Type == typeof(int?))
					startPositionArgument = lastMethodArg;
				else if (lastMethodArg.Type == typeof(StringComparison) || lastMethodArg.Type == typeof(StringComparison?))
					strCompArgument = lastMethodArg;
				else throw new NotSupportedException();
			}
			else if (methodExpression.Arguments.Count == 4)
			{
				// With four arguments, the third must be the start index, and the last is either
				// the count or the comparison.
				if (lastMethodArg.Type == typeof(int) || lastMethodArg.Type == typeof(int?))
					countArgument = lastMethodArg;
				else if (lastMethodArg.Type == typeof(StringComparison) || lastMethodArg.Type == typeof(StringComparison?))
					strCompArgument = lastMethodArg;
				else throw new NotSupportedException();

				startPositionArgument = methodExpression.Arguments[2];
				if (startPositionArgument.Type != typeof(int) && startPositionArgument.Type != typeof(int?))
					throw new NotSupportedException();
			}
			else if (methodExpression.Arguments.Count == 5)
			{
				startPositionArgument = methodExpression.Arguments[2];
				countArgument = methodExpression.Arguments[3];
				strCompArgument = lastMethodArg;

				if (!(startPositionArgument.Type == typeof(int) || startPositionArgument.Type == typeof(int?))
					|| !(countArgument.Type == typeof(int) || countArgument.Type == typeof(int?))
					|| !(strCompArgument.Type == typeof(StringComparison) || strCompArgument.Type == typeof(StringComparison?)))
					throw new NotSupportedException();
			}

			if (startPositionArgument != null)
			{
				var substrFunction = DbFunctionCallExpression.Create("Edm", "Substring", PrimitiveTypeKind.String, null,  /*isBuiltIn*/ true);

				// The searched text is the second argument; the value to find comes first.
				substrFunction.Arguments.Add(methodExpression.Arguments[1]);
				var constOne = ExpressionFactory.Constant(1, null);
				// The zero-based .NET start index becomes the one-based SQL Substring start: a
				// start of 3 becomes 4. The IndexOf result is relative to this substring, so the
				// start is added back to a found position below.
				var startPosition = ExpressionFactory.Add(startPositionArgument, constOne, null);
				substrFunction.Arguments.Add(startPosition);

				if (methodExpression.Arguments[1] is DbTypedExpression typedArgument)
					substrFunction.SetSize(typedArgument.GetSize());

				methodExpression.Arguments[1] = (DbFunctionCallExpression)substrFunction;
			}

			// The count window is cut from argument 1 as it now stands. When a start was given,
			// that argument already holds the start-based substring, so the window covers count
			// characters beginning at start.
			if (countArgument != null)
			{
				var constOne = ExpressionFactory.Constant(1, null);
				var substrFunction = DbFunctionCallExpression.Create("Edm", "Substring", PrimitiveTypeKind.String, null,  /*isBuiltIn*/ true);

				substrFunction.Arguments.Add(methodExpression.Arguments[1]);
				substrFunction.Arguments.Add(constOne);
				substrFunction.Arguments.Add(countArgument);

				if (methodExpression.Arguments[1] is DbTypedExpression typedArgument)
					substrFunction.SetSize(typedArgument.GetSize());

				methodExpression.Arguments[1] = (DbFunctionCallExpression)substrFunction;
			}

			// The case functions wrap the already trimmed text, so upper- or lower-casing applies
			// to the substring rather than to the whole text.
			if (strCompArgument != null)
			{
				StringComparison stringComparison;
				if (ExpressionHelpers.TryGetConstantValue(strCompArgument, out var constantValue) && constantValue is StringComparison comparison)
					stringComparison = comparison;
				else
					throw new NotSupportedException();

				switch (stringComparison)
				{
					case StringComparison.CurrentCultureIgnoreCase:
					case StringComparison.InvariantCultureIgnoreCase:
					case StringComparison.OrdinalIgnoreCase:
						bool toUpper = ShouldUseToUpper(firstArgument, methodExpression.Arguments[1]);
						methodExpression.Arguments[0] = ApplyCaseFunction(methodExpression.Arguments[0], toUpper);
						methodExpression.Arguments[1] = ApplyCaseFunction(methodExpression.Arguments[1], toUpper);
						break;
					default:
						break;
				}
			}

			// cleanup
			if (strCompArgument != null)
				methodExpression.Arguments.Remove(strCompArgument);

			// Removal is by element, so each extra argument is taken out whatever its position,
			// leaving only the value and the text for the SQL call.
			if (countArgument != null)
				methodExpression.Arguments.Remove(countArgument);

			if (startPositionArgument != null)
				methodExpression.Arguments.Remove(startPositionArgument);

			// SQL positions are one-based, with 0 meaning not found, so subtracting 1 gives the
			// .NET result: a match at position 1 gives 0 and a miss gives -1. Example with a
			// start: text 'abcabc', value 'c' and start 3 search 'abc', find position 3, and
			// return 3 - 1 + 3 = 5.
			resultExpression = ExpressionFactory.Subtract((DbFunctionCallExpression)methodExpression, ExpressionFactory.Constant(1, null), null);
			// With a start index a found position counts within the substring, so the start is
			// added to it; not found stays -1.
			if (startPositionArgument != null)
				resultExpression = ExpressionFactory.Case(new[] { new CaseWhenClause(ExpressionFactory.Equal((DbFunctionCallExpression)methodExpression, ExpressionFactory.Constant(0, null)), ExpressionFactory.Constant(-1, null)) }, ExpressionFactory.Add((SqlExpression)resultExpression, startPositionArgument, null));

			return true;
		}

		/// <summary>
		/// String.Equals becomes a plain = comparison and accepts only two or three arguments, the
		/// third being a constant StringComparison. Ignore-case comparisons wrap both sides in
		/// ToUpper, or in ToLower when either side already calls ToLower.
		/// </summary>
		private bool VisitStringEqualsMethod(DbFunctionExpression methodExpression, ref Expression resultExpression)
		{
			if (!(methodExpression.NamespaceName == "Edm" && methodExpression.FunctionName == "StringEquals"))
				return false;

			if (methodExpression.Arguments.Count < 2 || methodExpression.Arguments.Count > 3)
				throw new NotSupportedException("Unsupported overload of String.Equals() method.");

			SqlExpression leftOperand = methodExpression.Arguments[0];
			SqlExpression rightOperand = methodExpression.Arguments[1];

			if (methodExpression.Arguments.Count == 3)
			{
				Expression strCompArgument = methodExpression.Arguments.Last();
				if (!(strCompArgument.Type == typeof(StringComparison) || strCompArgument.Type == typeof(StringComparison?)))
					throw new NotSupportedException("Unsupported overload of String.Equals() method.");

				StringComparison stringComparison;
				if (ExpressionHelpers.TryGetConstantValue(strCompArgument, out var constantValue) && constantValue is StringComparison comparison)
					stringComparison = comparison;
				else
					throw new NotSupportedException("Unsupported overload of String.Equals() method.");

				switch (stringComparison)
				{
					case StringComparison.CurrentCultureIgnoreCase:
					case StringComparison.InvariantCultureIgnoreCase:
					case StringComparison.OrdinalIgnoreCase:
						bool toUpper = ShouldUseToUpper(leftOperand, rightOperand);
						leftOperand = ApplyCaseFunction(leftOperand, toUpper);
						rightOperand = ApplyCaseFunction(rightOperand, toUpper);
						break;
					default:
						break;
				}
			}

			resultExpression = ExpressionFactory.Equal(leftOperand, rightOperand);
			return true;
		}

		/// <summary>
		/// Only the start index is shifted, and any length argument stays as it is. Example:
		/// Substring(s, 2) becomes Substring(s, 2 + 1), which is the third character in both
		/// numberings. The call is edited in place and returned as the result.
		/// </summary>
		private bool VisitSubstringMethod(DbFunctionExpression methodExpression, ref Expression resultExpression)
		{
			if (!(methodExpression.NamespaceName == "Edm" && methodExpression.FunctionName == "Substring"))
				return false;

			var startPositionArgument = methodExpression.Arguments[1];
			var constOne = ExpressionFactory.Constant(1, null);

			var startPosition = ExpressionFactory.Add(startPositionArgument, constOne, null);

			methodExpression.Arguments[1] = startPosition;

			resultExpression = (Expression)methodExpression;

			return true;
		}

		/// <summary>
		/// For comparisons and Coalesce, gives a constant or parameter the converter-bearing type
		/// mapping of the other operand. Convert wrappers are looked through first, and a wrapper
		/// that only adds or removes nullability counts as absent. The left converter is tried
		/// first, the right one only when the left has none, and with no converter on either side
		/// the node comes back unchanged.
		/// </summary>
		private SqlBinaryExpression VisitBinaryComparison(SqlBinaryExpression sqlBinaryExpression)
		{
			if (!ExpressionHelpers.IsOfAnyKind(sqlBinaryExpression, new[] { DbExpressionKind.Equals, DbExpressionKind.NotEquals, DbExpressionKind.GreaterThan, DbExpressionKind.GreaterThanOrEquals, DbExpressionKind.LessThan, DbExpressionKind.LessThanOrEquals, DbExpressionKind.Coalesce }))
				return sqlBinaryExpression;

			var leftBinaryOperand = sqlBinaryExpression.Left;
			var rightBinaryOperand = sqlBinaryExpression.Right;

			SqlUnaryExpression leftSqlUnaryExpression = leftBinaryOperand as SqlUnaryExpression;
			if (leftSqlUnaryExpression != null && leftSqlUnaryExpression.NodeType == ExpressionType.Convert)
			{
				leftBinaryOperand = leftSqlUnaryExpression.Operand;
				if (TypeHelpers.GetNonNullableType(leftBinaryOperand.Type) == TypeHelpers.GetNonNullableType(leftSqlUnaryExpression.Type))
					leftSqlUnaryExpression = null;
			}
			else
				leftSqlUnaryExpression = null;

			SqlUnaryExpression rightSqlUnaryExpression = rightBinaryOperand as SqlUnaryExpression;
			if (rightSqlUnaryExpression != null && rightSqlUnaryExpression.NodeType == ExpressionType.Convert)
			{
				rightBinaryOperand = rightSqlUnaryExpression.Operand;
				if (TypeHelpers.GetNonNullableType(rightBinaryOperand.Type) == TypeHelpers.GetNonNullableType(rightSqlUnaryExpression.Type))
					rightSqlUnaryExpression = null;
			}
			else
				rightSqlUnaryExpression = null;

			Expression resultExpression = null;

			ValueConverter valueConverter = GetOperandConverter(leftBinaryOperand, out var typeMapping);

			SqlUnaryExpression enumSqlUnaryExpression = null, otherSqlUnaryExpression = null;

			// With a converter on the left, only a parameter or constant on the right is
			// rewritten; any other right side leaves resultExpression null, and the node is
			// returned as is.
			if (valueConverter != null)
			{
				if (rightBinaryOperand is SqlParameterExpression || rightBinaryOperand is SqlConstantExpression)
				{
					resultExpression = rightBinaryOperand;
					enumSqlUnaryExpression = rightSqlUnaryExpression;
					otherSqlUnaryExpression = leftSqlUnaryExpression;
				}
			}
			else
			{
				valueConverter = GetOperandConverter(rightBinaryOperand, out typeMapping);
				if (valueConverter == null)
					return sqlBinaryExpression;

				if (leftBinaryOperand is SqlParameterExpression || leftBinaryOperand is SqlConstantExpression)
				{
					resultExpression = leftBinaryOperand;
					enumSqlUnaryExpression = leftSqlUnaryExpression;
					otherSqlUnaryExpression = rightSqlUnaryExpression;
				}
			}

			if (resultExpression != null)
			{
				var processedExpression = (SqlExpression)ProcessEnumExpression(valueConverter, typeMapping, resultExpression, enumSqlUnaryExpression, otherSqlUnaryExpression);
				if (processedExpression != null)
				{
					// The unwrapped operand is compared by reference, and Update replaces the
					// whole side, so a Convert that wrapped the processed operand is dropped from
					// the result.
					if (resultExpression == leftBinaryOperand)
						return sqlBinaryExpression.Update(processedExpression, sqlBinaryExpression.Right);
					if (resultExpression == rightBinaryOperand)
					{
						return sqlBinaryExpression.Update(sqlBinaryExpression.Left, processedExpression);
					}
				}
			}

			return sqlBinaryExpression;
		}

		/// <summary>
		/// A parameter simply takes the mapping. A constant's value goes through the converter only
		/// when neither side had a type-changing Convert, and an integral value for an enum model
		/// type is first made into that enum. Example: constant 2 compared with a column whose
		/// converter models an enum becomes Enum.ToObject(enumType, 2), then that enum's provider
		/// value. Otherwise the constant keeps its value and only gains the mapping.
		/// </summary>
		private Expression ProcessEnumExpression(ValueConverter converter, PrimitiveTypeMapping enumTypeMapping, Expression expression, SqlUnaryExpression enumSqlUnaryExpression, SqlUnaryExpression otherSqlUnaryExpression)
		{
			SqlParameterExpression sqlParameterExpression = expression as SqlParameterExpression;
			SqlConstantExpression sqlConstantExpression = expression as SqlConstantExpression;
			if (sqlParameterExpression == null && sqlConstantExpression == null)
				return null;

			if (sqlParameterExpression != null)
			{
				return sqlParameterExpression.ApplyTypeMapping(enumTypeMapping);
			}

			var value = sqlConstantExpression.Value;
			if (value != null && enumSqlUnaryExpression == null && otherSqlUnaryExpression == null)
			{
				if (TypeHelpers.IsEnumType(converter.ModelClrType) && TypeHelpers.IsIntegral(value.GetType()))
					value = Enum.ToObject(converter.ModelClrType, value);

				return ExpressionFactory.Constant(converter.ConvertToProvider(value), enumTypeMapping);
			}

			return sqlConstantExpression.ApplyTypeMapping(enumTypeMapping);
		}

		/// <summary>
		/// Returns the converter of a SQL operand whose mapping is a PrimitiveTypeMapping and sets
		/// typeMapping alongside. A null operand, a non-SQL operand or one without a converter
		/// yields a null converter.
		/// </summary>
		private ValueConverter GetOperandConverter(Expression binaryOperand, out PrimitiveTypeMapping typeMapping)
		{
			typeMapping = null;
			if (binaryOperand is null)
				return null;

			if (binaryOperand is SqlExpression sqlExpression)
			{
				typeMapping = sqlExpression.TypeMapping as PrimitiveTypeMapping;
				return typeMapping?.Converter;
			}

			return null;
		}

		/// <summary>
		/// Wraps a spatial result column in the function named by ExtendedTextFunctionName: a
		/// non-built-in Edm function that takes the column as its single argument and keeps its CLR
		/// type and mapping. Nothing happens when SupportsSpatialWrap is false, when the column has
		/// no mapping, or when its kind is not spatial.
		/// </summary>
		private ProjectionExpression WrapSpatialProjection(ProjectionExpression projectionExpression)
		{
			if (!SupportsSpatialWrap)
				return projectionExpression;

			var spatialCandidate = projectionExpression.Expression;

			if (spatialCandidate.TypeMapping == null)
				return projectionExpression;

			var typeMapping = ExpressionHelpers.GetTypeMapping(spatialCandidate);

			if (typeMapping == null)
				return projectionExpression;

			if (PrimitiveTypeKindExtensions.IsSpatialKind(typeMapping.GetKind()))
			{
				var asExtendedText = (DbFunctionExpression)ExpressionFactory.CreateNiladicFunction(ExtendedTextFunctionName, spatialCandidate.Type, spatialCandidate.TypeMapping);
				asExtendedText.IsBuiltIn = false;
				asExtendedText.NamespaceName = "Edm";
				asExtendedText.Arguments.Add(spatialCandidate);
				return projectionExpression.Update((SqlExpression)asExtendedText);
			}
			
			return projectionExpression;
		}

		/// <inheritdoc/>
		protected override Expression VisitSqlUnary(SqlUnaryExpression unaryExpr)
		{
			// EF Core represents IS NULL and IS NOT NULL as unary Equal and NotEqual. While such a
			// node's operand is visited, spatial constants and parameters stay unwrapped, so the
			// null test sees the raw value. The flag is false for every other unary operator and
			// is cleared in the finally block.
			_inUnaryEqualityComparison = unaryExpr.OperatorType == ExpressionType.Equal || unaryExpr.OperatorType == ExpressionType.NotEqual;
			try
			{
				return base.VisitSqlUnary(unaryExpr);
			}
			finally
			{
				_inUnaryEqualityComparison = false;
			}
		}

		/// <inheritdoc/>
		protected override Expression VisitSqlConstant(SqlConstantExpression sourceConstantExpression)
		{
			// A spatial constant outside a unary null test is wrapped in its provider conversion
			// function when SupportsSpatialWrap is on; VisitSqlParameter applies the same rule to
			// parameters.
			Expression result = base.VisitSqlConstant(sourceConstantExpression);
			if (!_inUnaryEqualityComparison)
				if (result is SqlConstantExpression constantExpression)
					if (SupportsSpatialWrap && PrimitiveTypeKindExtensions.IsSpatialKind(ExpressionHelpers.GetTypeMapping(result).GetKind()))
						return ToSpatialProviderFunction(constantExpression);

			return result;
		}

		/// <inheritdoc/>
		protected override Expression VisitSqlParameter(SqlParameterExpression sourceParameterExpression)
		{
			Expression parameterExpressionResult = base.VisitSqlParameter(sourceParameterExpression);
			if (!_inUnaryEqualityComparison)
				if (parameterExpressionResult is SqlParameterExpression parameterExpression)
					if (SupportsSpatialWrap && PrimitiveTypeKindExtensions.IsSpatialKind(ExpressionHelpers.GetTypeMapping(parameterExpressionResult).GetKind()))
						return ToSpatialProviderFunction(parameterExpression);

			return parameterExpressionResult;
		}

		/// <summary>
		/// Wraps a spatial value in the function that converts it to the provider format.
		/// </summary>
		/// <param name="sqlExpression">The <see cref="SqlExpression"/> to wrap.</param>
		protected Expression ToSpatialProviderFunction(SqlExpression sqlExpression)
		{
			// Picks the conversion function from the transformation. Simple uses the plain
			// function, ValueSrid adds the value's SRID, TransformSrid adds the configured
			// transform SRID, and GeometryConversion uses GeometryConversionFunctionName. An SRID
			// of 0 or -1 falls back to the plain function with no second argument.
			var typeMapping = ExpressionHelpers.GetTypeMapping(sqlExpression);
			var valueTransformation = GetValueTransformationFor(typeMapping, isElementOverload: false);
			
			string functionName;
			SqlExpression extendedSRID;
			switch (valueTransformation)
			{
				case SpatialTransformation.Simple:
					functionName = EntitySpatialServices.Default.SimpleValueToProviderValueEdmFunction;
					extendedSRID = null;
					break;

				case SpatialTransformation.ValueSrid:
					// A constant's SRID is read from its value, and a null value counts as 0. Any
					// other expression is treated as a parameter, so an expression of a different
					// kind throws InvalidCastException at the cast below.
					if (ExpressionHelpers.IsOfKind(sqlExpression, DbExpressionKind.Constant))
					{
						var constExpr = (SqlConstantExpression)sqlExpression;
						int srid = 0;
						if (constExpr.Value != null)
							srid = SpatialValueHelpers.GetSrid(constExpr.Value);

						if (srid == 0 || srid == -1)
						{
							functionName = EntitySpatialServices.Default.SimpleValueToProviderValueEdmFunction;
							extendedSRID = null;
						}
						else
						{
							functionName = EntitySpatialServices.Default.ExtendedValueToProviderValueEdmFunction;
							extendedSRID = ExpressionFactory.Constant(srid, null);
						}
					}
					else
					{
						functionName = EntitySpatialServices.Default.ExtendedValueToProviderValueEdmFunction;

						// The SRID travels in a companion int? parameter named after the spatial
						// one, so parameter p0 gets p0_srid. Its int mapping drops precision and
						// scale and gets an explicit size.
						var parameterName = ((SqlParameterExpression)sqlExpression).Name + "_srid";
						var intTypeMapping = (PrimitiveTypeMapping)ExpressionFactory.FindTypeMapping(typeof(int));

						intTypeMapping = (PrimitiveTypeMapping)intTypeMapping.WithPrecisionAndScale(null, null);
						intTypeMapping.SetSize(8002);
						
						extendedSRID = ExpressionFactory.CreateSqlParameter(parameterName, typeof(int?), intTypeMapping);
					}
					break;

				case SpatialTransformation.TransformSrid:

					int transformSRID;
					// Geometry and Geography each use their own configured transform SRID; any
					// other kind throws InvalidOperationException.
					switch (typeMapping.GetKind())
					{
						case PrimitiveTypeKind.Geometry:
							transformSRID = ServiceRegistry.GetSpatialSettings().GetGeometryTransformSRIDValue();
							break;

						case PrimitiveTypeKind.Geography:
							transformSRID = ServiceRegistry.GetSpatialSettings().GetGeographyTransformSRIDValue();
							break;

						default:
							throw new InvalidOperationException();
					}

					if (transformSRID == 0 || transformSRID == -1)
					{
						functionName = EntitySpatialServices.Default.SimpleValueToProviderValueEdmFunction;
						extendedSRID = null;
					}
					else
					{
						functionName = EntitySpatialServices.Default.ExtendedValueToProviderValueEdmFunction;
						extendedSRID = ExpressionFactory.Constant(transformSRID, null);
					}

					break;

				case SpatialTransformation.GeometryConversion:
					functionName = GeometryConversionFunctionName;
					extendedSRID = null;
					break;

				default:
					throw new InvalidOperationException();
			}

			// The wrapper is a non-built-in Edm function with the value's CLR type and mapping,
			// and it takes the value plus, when one was chosen, the SRID expression.
			var spatialWrappingFunction = (DbFunctionExpression)ExpressionFactory.CreateNiladicFunction(functionName, sqlExpression.Type, sqlExpression.TypeMapping);
			spatialWrappingFunction.IsBuiltIn = false;
			spatialWrappingFunction.NamespaceName = "Edm";
			spatialWrappingFunction.Arguments.Add(sqlExpression);

			if (extendedSRID != null)
				spatialWrappingFunction.Arguments.Add(extendedSRID);

			return (Expression)spatialWrappingFunction;
		}

		/// <summary>
		/// In forced mode, non-element use always gets GeometryConversion. Otherwise the starting
		/// choice is ValueSrid, which becomes TransformSrid when the spatial settings force a
		/// transform for the value's kind.
		/// </summary>
		private SpatialTransformation GetValueTransformationFor(DbTypedExpression geometryOperand, bool isElementOverload)
		{
			var valueTransformation = SpatialValueTransformation;

			if (!isElementOverload && IsSpatialForced)
				return SpatialTransformation.GeometryConversion;

			// Only ValueSrid (or GeometryConversion for element overloads) becomes TransformSrid when the
			// settings force a transform SRID. Non-spatial kinds throw.
			if (valueTransformation == SpatialTransformation.ValueSrid || (isElementOverload && valueTransformation == SpatialTransformation.GeometryConversion))
				switch (geometryOperand.GetKind())
				{
					case PrimitiveTypeKind.Geometry:
						if (ServiceRegistry.GetSpatialSettings().ForceSpatialTransformToGeometryTransformSRID())
							valueTransformation = SpatialTransformation.TransformSrid;
						break;

					case PrimitiveTypeKind.Geography:
						if (ServiceRegistry.GetSpatialSettings().ForceSpatialTransformToGeographyTransformSRID())
							valueTransformation = SpatialTransformation.TransformSrid;
						break;

					default:
						throw new InvalidOperationException();
				}

			return valueTransformation;
		}

		/// <summary>
		/// Gets whether spatial values are wrapped in conversion functions.
		/// </summary>
		protected virtual bool SupportsSpatialWrap => false;

		/// <summary>
		/// Gets the name of the database function used to read spatial values as extended text.
		/// </summary>
		protected virtual string ExtendedTextFunctionName => "AsExtendedText";

		/// <summary>
		/// Gets the method of value transformation to be used when transforming spatial values to provider format.
		/// </summary>
		private SpatialTransformation SpatialValueTransformation
		{
			get
			{
				if (IsSpatialForced)
					return SpatialTransformation.GeometryConversion;
				else
					return SpatialTransformation.ValueSrid;
			}
		}

		/// <summary>
		/// Gets whether spatial values are always converted with the geometry conversion function.
		/// </summary>
		protected virtual bool IsSpatialForced => false;

		/// <summary>
		/// Gets the name of the database function.
		/// </summary>
		protected virtual string GeometryConversionFunctionName => "GeometryFromText";

		/// <inheritdoc/>
		protected override Expression VisitSqlBinary(SqlBinaryExpression sqlBinaryExpression)
		{
			// The empty-string-or-prefix pattern is tested before any child is visited. When it
			// matches, the remaining StartsWith or EndsWith call is visited in place of the whole
			// OR, which routes it through VisitMethodCall so it becomes a LIKE.
			if (TryVisitStrCompCondition(sqlBinaryExpression, out var resultExpression))
				return Visit(resultExpression);

			// Children are visited before the operator is examined, so the operand types tested
			// below are the types after rewriting.
			sqlBinaryExpression = (SqlBinaryExpression)base.VisitSqlBinary(sqlBinaryExpression);

			// Integral & and | become BitwiseAnd/BitwiseOr function calls. Boolean & and | fall
			// through to RewriteSqlBinary and become AndAlso/OrElse.
			if (sqlBinaryExpression.OperatorType == ExpressionType.And
				|| sqlBinaryExpression.OperatorType == ExpressionType.Or
				)
				if (TypeHelpers.IsIntegral(sqlBinaryExpression.Left.Type) && TypeHelpers.IsIntegral(sqlBinaryExpression.Right.Type))
				{
					string functionName = sqlBinaryExpression.OperatorType == ExpressionType.And
						? "BitwiseAnd"
						: "BitwiseOr";

					return ExpressionFactory.CreateFunction(
						functionName,
						new SqlExpression[] { sqlBinaryExpression.Left, sqlBinaryExpression.Right },
						sqlBinaryExpression.Type,
						sqlBinaryExpression.TypeMapping);
				}
			return RewriteSqlBinary(sqlBinaryExpression);
		}

		/// <summary>
		/// Visit binary or compare expression
		/// </summary>
		/// <param name="sqlBinaryExpression"> The expression to visit.</param>
		/// <returns>visit expression.</returns>
		protected virtual Expression RewriteSqlBinary(SqlBinaryExpression sqlBinaryExpression)
		{
			// An equality with a constant or parameter on the left and anything else on the right
			// is swapped, so @p = t.Col becomes t.Col = @p. Two literals, or two non-literals,
			// keep their order.
			if (ExpressionHelpers.IsOfAnyKind(sqlBinaryExpression, new[]
				{
					DbExpressionKind.Equals,
					DbExpressionKind.NotEquals
				})
				&& ExpressionHelpers.IsOfAnyKind(sqlBinaryExpression.Left, new[]
				{
					DbExpressionKind.Constant,
					DbExpressionKind.ParameterReference
				})
				&& !ExpressionHelpers.IsOfAnyKind(sqlBinaryExpression.Right, new[]
				{
					DbExpressionKind.Constant,
					DbExpressionKind.ParameterReference
				})
				)
			{
				//swap binary opertors left-right
				sqlBinaryExpression = (sqlBinaryExpression.Update(sqlBinaryExpression.Right, sqlBinaryExpression.Left));
			}

			// When both operands are bool or bool?, And and Or become AndAlso and OrElse. Integral
			// operands reach this point from VisitSqlBinary only as bitwise function calls, never
			// as And or Or.
			if (sqlBinaryExpression.OperatorType == ExpressionType.And
				|| sqlBinaryExpression.OperatorType == ExpressionType.Or
				)
			{
				if (sqlBinaryExpression.Left.Type == typeof(bool)
					|| sqlBinaryExpression.Left.Type == typeof(bool?)
					)
				{
					if (sqlBinaryExpression.Right.Type == typeof(bool)
						|| sqlBinaryExpression.Right.Type == typeof(bool?)
						)
					{
						if (sqlBinaryExpression.OperatorType == ExpressionType.And)
							sqlBinaryExpression = ExpressionFactory.AndAlso(sqlBinaryExpression.Left, sqlBinaryExpression.Right);
						else
							sqlBinaryExpression = ExpressionFactory.OrElse(sqlBinaryExpression.Left, sqlBinaryExpression.Right);
					}
				}
			}

			// The order is fixed: converter mappings from VisitBinaryComparison, then enum
			// constants, then case folding. The ref parameter carries the folded node back, and
			// the local resultExpression is not read afterwards.
			sqlBinaryExpression = VisitBinaryComparison(sqlBinaryExpression);
			sqlBinaryExpression = VisitEnumConstantComparison(sqlBinaryExpression);
			Expression resultExpression = null;
			ApplyCaseInsensitiveComparison(ref sqlBinaryExpression, ref resultExpression);

			return sqlBinaryExpression;
		}

		/// <summary>
		/// Applies ToUpper or ToLower to the match and the pattern of a <see cref="LikeExpression"/>.
		/// </summary>
		/// <param name="likeExpression">The expression to visit.</param>
		/// <returns>The visited expression.</returns>
		protected virtual LikeExpression VisitLike(LikeExpression likeExpression)
		{
			// Match and pattern get the same case function, so a ToLower already present on either
			// side makes both sides lowercase.
			SqlExpression visitedMatch = likeExpression.Match;
			SqlExpression visitedPattern = likeExpression.Pattern;

			var toUpper = ShouldUseToUpper(visitedMatch, visitedPattern);

			visitedMatch = ApplyCaseFunction(visitedMatch, toUpper);
			visitedPattern = ApplyCaseFunction(visitedPattern, toUpper);

			return likeExpression.Update(visitedMatch, visitedPattern, likeExpression.EscapeChar);
		}

		/// <summary>
		/// Verifies whether the given expression represents the ToLower method.
		/// If it represents a ToLower method, the return value indicates that ToLower is applied to the arguments instead of ToUpper.
		/// </summary>
		/// <param name="left">left side in binary expression</param>
		/// <param name="right">right side in binary expression</param>
		/// <returns>result</returns>
		protected bool ShouldUseToUpper(Expression left, Expression right)
		{
			// Returns false when either side already calls ToLower, so the other side is lowered
			// to match it. Otherwise both sides are upper-cased, because ApplyCaseFunction treats true
			// as ToUpper.
			if (ExpressionHelpers.IsOfKind(left, DbExpressionKind.Function))
			{
				var leftFunction = left as DbFunctionExpression;
				if (leftFunction != null && leftFunction.NamespaceName == "Edm" && leftFunction.FunctionName == "ToLower")
					return false;
			}

			if (ExpressionHelpers.IsOfKind(right, DbExpressionKind.Function))
			{
				var rightFunction = right as DbFunctionExpression;
				if (rightFunction != null && rightFunction.NamespaceName == "Edm" && rightFunction.FunctionName == "ToLower")
					return false;
			}

			return true;
		}

		protected void ApplyCaseInsensitiveComparison(ref SqlBinaryExpression sqlBinaryExpression, ref Expression resultExpression)
		{
			// Case folding applies only to query trees with the CaseInsensitiveComparison option
			// on, only to = and <>, and only when both sides have string type mappings; a missing
			// mapping leaves the node unchanged. Example: t.Name = @p becomes ToUpper(t.Name) =
			// ToUpper(@p).
			if (CommandTreeKind != DbCommandTreeKind.Query)
				return;

			if (!ServiceRegistry.GetFeatureOptions().GetCaseInsensitiveComparison())
				return;

			if (!ExpressionHelpers.IsOfAnyKind(sqlBinaryExpression, new[] { DbExpressionKind.Equals, DbExpressionKind.NotEquals }))
				return;

			var leftMapping = ExpressionHelpers.GetTypeMapping(sqlBinaryExpression.Left);
			var rightMapping = ExpressionHelpers.GetTypeMapping(sqlBinaryExpression.Right);

			if (leftMapping == null || rightMapping == null)
				return;

			if (leftMapping.GetKind() != PrimitiveTypeKind.String || rightMapping.GetKind() != PrimitiveTypeKind.String)
				return;

			bool toUpper = ShouldUseToUpper(sqlBinaryExpression.Left, sqlBinaryExpression.Right);

			var visitedLeftOperand = ApplyCaseFunction(sqlBinaryExpression.Left, toUpper);
			var visitedRightOperand = ApplyCaseFunction(sqlBinaryExpression.Right, toUpper);

			sqlBinaryExpression = sqlBinaryExpression.Update(visitedLeftOperand, visitedRightOperand);

			resultExpression = sqlBinaryExpression;
		}

		/// <summary>
		/// An operand that already calls the requested case function is returned as is, so nothing
		/// is wrapped twice. For example, ToUpper(x) with toUpper true stays ToUpper(x), but with
		/// false it becomes ToLower(ToUpper(x)). The new call copies the operand's size when the
		/// operand is a DbTypedExpression.
		/// </summary>
		protected DbFunctionCallExpression ApplyCaseFunction(Expression expression, bool toUpper)
		{
			// Passing true yields ToUpper and false yields ToLower, and ShouldUseToUpper returns
			// false when either side already calls ToLower.
			string caseFunctionName = toUpper ? "ToUpper" : "ToLower";
			if (ExpressionHelpers.IsOfKind(expression, DbExpressionKind.Function))
			{
				var functionExpression = expression as DbFunctionExpression;
				if (functionExpression != null && functionExpression.NamespaceName == "Edm" && functionExpression.FunctionName == caseFunctionName)
					return (DbFunctionCallExpression)functionExpression;
			}

			var caseFunction = DbFunctionCallExpression.Create("Edm", caseFunctionName, PrimitiveTypeKind.String, null, /*isBuiltIn*/ true);
			caseFunction.Arguments.Add((SqlExpression)expression);

			var typedExpression = expression as DbTypedExpression;
			if (typedExpression != null)
				caseFunction.SetSize(typedExpression.GetSize());

			return (DbFunctionCallExpression)caseFunction;
		}

		/// <inheritdoc/>
		protected override Expression VisitMethodCall(FunctionExpressionBase functionExpression)
		{
			// Each argument is visited, and only changed ones are written back through
			// functionVisited. Then only DbFunctionCallExpression nodes are offered to the string
			// and index handlers. The handler's true or false result is ignored, and visitResult
			// is returned either way, rewritten or still the function.
			DbMutableFunction functionVisited = functionExpression;

			for (var i = 0; i < functionExpression.Arguments.Count; i++)
			{
				var arg = functionExpression.Arguments[i];
				var visitedArg = (SqlExpression)Visit(arg);

				if (!ReferenceEquals(arg, visitedArg))
					functionVisited.Arguments[i] = visitedArg;
			}

			Expression visitResult = functionExpression;

			if (visitResult is DbFunctionCallExpression methodExpression)
			{
				TryVisitFunction(methodExpression, ref visitResult);
				return visitResult;
			}

			return visitResult;
		}

		/// <summary>
		/// Translates a StartsWith, Contains or EndsWith call to a <see cref="LikeExpression"/>.
		/// </summary>
		protected virtual LikeExpression VisitLike(Expression left, Expression right, LikeType likeType)
		{
			// Builds a LIKE for StartsWith, Contains or EndsWith. A non-empty string constant is
			// escaped and given its wildcards at translation time. Any other value, including a
			// null or empty constant, is escaped and wrapped at run time by SQL Replace and Concat
			// calls.
			Expression escapeArg = null;
			var pattern = (SqlExpression)right;
			// Unless NoEscapeLike is set, '%', '_' and '\' in the value are escaped with '\' and
			// the LIKE gets ESCAPE '\', so they match only themselves.
			bool escapeValue = !ServiceRegistry.GetFeatureOptions().GetNoEscapeLike();
			if (ExpressionHelpers.IsOfKind(pattern, DbExpressionKind.Constant))
			{
				var constantExpression = (SqlConstantExpression)pattern;
				var strValue = constantExpression.Value as string;
				if (!string.IsNullOrEmpty(strValue))
				{
					// The backslash is doubled first, so the backslashes added for % and _ are not
					// doubled again. Example: Contains with '50%_off' gives the pattern
					// '%50\%\_off%' with ESCAPE '\'. A value containing none of these characters
					// gets no ESCAPE clause.
					if (escapeValue && strValue.IndexOfAny(new[] { '%', '_', '\\' }) >= 0)
					{
						strValue = strValue.Replace("\\", "\\\\").Replace("%", "\\%").Replace("_", "\\_");
						escapeArg = ExpressionFactory.Constant("\\", TypeMappingSource.GetStringMapping());
					}
					switch (likeType)
					{
						case LikeType.StartsWith:
							strValue = strValue + "%";
							break;
						case LikeType.Contains:
							strValue = "%" + strValue + "%";
							break;
						case LikeType.EndsWith:
							strValue = "%" + strValue;
							break;
					}

					// The pattern takes the match side's type mapping when there is one, so both
					// LIKE operands share a mapping; otherwise it gets the default string mapping.
					constantExpression = left is SqlExpression sqlExpression && sqlExpression.TypeMapping != null
						? ExpressionFactory.Constant(strValue, sqlExpression.TypeMapping)
						: ExpressionFactory.Constant(strValue, TypeMappingSource.GetStringMapping());
					pattern = constantExpression;

					return VisitLike(left, pattern, escapeArg);
				}
			}

			if (pattern.TypeMapping == null)
				pattern = ExpressionFactory.ApplyTypeMapping(pattern, TypeMappingSource.GetStringMapping());

			if (escapeValue)
			{
				// The Replace calls nest with the backslash innermost, so it is escaped before %
				// and _, as in the constant path. This path always adds ESCAPE '\' when escaping
				// is on, whatever the value contains.
				foreach (var wildcard in new[] { "\\", "%", "_" })
				{
					var replaceMethod = DbFunctionCallExpression.Create("Edm", "Replace", PrimitiveTypeKind.String, null, /*isBuiltIn*/ true);
					replaceMethod.Arguments.Add(pattern);
					replaceMethod.Arguments.Add(ExpressionFactory.Constant(wildcard, TypeMappingSource.GetStringMapping()));
					replaceMethod.Arguments.Add(ExpressionFactory.Constant("\\" + wildcard, TypeMappingSource.GetStringMapping()));
					pattern = (DbFunctionCallExpression)replaceMethod;
				}
				escapeArg = ExpressionFactory.Constant("\\", TypeMappingSource.GetStringMapping());
			}

			var concatMethod = DbFunctionCallExpression.Create("Edm", "Concat", PrimitiveTypeKind.String, null, /*isBuiltIn*/ true);
			var percentConstant = ExpressionFactory.Constant("%", TypeMappingSource.GetStringMapping());

			// Each Concat here takes two arguments, so Contains nests one Concat inside another to
			// build '%' + value + '%'.
			switch (likeType)
			{
				case LikeType.StartsWith:
					concatMethod.Arguments.Add(pattern);
					concatMethod.Arguments.Add(percentConstant);
					break;
				case LikeType.Contains:
					concatMethod.Arguments.Add(percentConstant);
					var innerConcatMethod = DbFunctionCallExpression.Create("Edm", "Concat", PrimitiveTypeKind.String, null, /*isBuiltIn*/ true);
					innerConcatMethod.Arguments.Add(pattern);
					innerConcatMethod.Arguments.Add(percentConstant);
					concatMethod.Arguments.Add((DbFunctionCallExpression)innerConcatMethod);
					break;
				case LikeType.EndsWith:
					concatMethod.Arguments.Add(percentConstant);
					concatMethod.Arguments.Add(pattern);
					break;
			}

			return VisitLike(left, (DbFunctionCallExpression)concatMethod, escapeArg);
		}

		/// <summary>
		/// Creates a <see cref="LikeExpression"/> from its match, pattern and escape character.
		/// </summary>
		protected virtual LikeExpression VisitLike(Expression matchExpression, Expression patternExpression, Expression escapeChar)
		{
			// The steps run in a fixed order: build the LIKE, apply the VisitCaseSensitivity hook,
			// optionally fold case, and finally drop the escape character when NoEscapeLike is
			// set. That option also turns off escaping in the caller, so no escaped pattern loses
			// its ESCAPE clause.
			var likeExpression = ExpressionFactory.Like((SqlExpression)matchExpression, (SqlExpression)patternExpression, (SqlExpression)escapeChar);

			likeExpression = VisitCaseSensitivity(likeExpression);
			if (ServiceRegistry.GetFeatureOptions().GetCaseInsensitiveLike())
				likeExpression = VisitLike(likeExpression);

			if (ServiceRegistry.GetFeatureOptions().GetNoEscapeLike())
				likeExpression = likeExpression.Update(likeExpression.Match, likeExpression.Pattern, null);

			return likeExpression;
		}

		/// <summary>
		/// Hook for derived rewriters to adjust case handling of a LIKE; the base returns it
		/// unchanged.
		/// </summary>
		protected virtual LikeExpression VisitCaseSensitivity(LikeExpression likeExpression)
		{
			return likeExpression;
		}

		/// <summary>
		/// Verifies whether the both of the expressions represent a valid string operands.
		/// </summary>
		/// <param name="left">left side in binary expression</param>
		/// <param name="right">right side in binary expression</param>
		/// <returns>result</returns>
		protected DbTypedExpression GetStringOperand(Expression left, Expression right)
		{
			// Returns the right operand's mapping when both sides have string mappings, and null
			// when either mapping is missing or not a string.
			if (!IsStringOperand(ExpressionHelpers.GetTypeMapping(left)) || !IsStringOperand(ExpressionHelpers.GetTypeMapping(right)))
				return null;

			return ExpressionHelpers.GetTypeMapping(right);
		}

		/// <summary>
		/// Verifies whether the given operand is a valid string operand.
		/// </summary>
		/// <param name="operand">The operand to check.</param>
		/// <returns>result</returns>
		protected bool IsStringOperand(DbTypedExpression operand)
		{
			if (operand == null)
				return false;

			if (operand.GetKind() != PrimitiveTypeKind.String)
				return false;

			return true;
		}

		/// <summary>
		/// Verifies whether the both of the expressions represent a valid blob operands.
		/// </summary>
		/// <param name="left">left side in binary expression</param>
		/// <param name="right">right side in binary expression</param>
		/// <returns>result</returns>
		protected DbTypedExpression GetBinaryOperand(Expression left, Expression right)
		{
			// Returns the right operand's mapping when both sides have binary mappings, and null
			// when either mapping is missing or not binary.
			if (!IsBinaryOperand(ExpressionHelpers.GetTypeMapping(left)) || !IsBinaryOperand(ExpressionHelpers.GetTypeMapping(right)))
				return null;

			return ExpressionHelpers.GetTypeMapping(right);
		}

		/// <summary>
		/// Verifies whether the given operand is a valid blob operand.
		/// </summary>
		/// <param name="operand">The operand to check.</param>
		/// <returns>result</returns>
		protected bool IsBinaryOperand(DbTypedExpression operand)
		{
			if (operand == null)
				return false;

			if (operand.GetKind() != PrimitiveTypeKind.Binary)
				return false;

			return true;
		}

		protected ProviderVersionBase GetProviderManifest()
		{
			return TypeMappingSource.GetStorage();
		}
	}
}
