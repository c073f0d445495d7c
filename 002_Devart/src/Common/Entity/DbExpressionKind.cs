namespace Devart.Common.Entity
{
  /// <summary>
  /// Kind of a query expression node, as ExpressionKindMapper reports it for LINQ and SQL nodes.
  /// </summary>
  internal enum DbExpressionKind
  {
    All,
    Alias,
    And,
    Any,
    Case,
    Cast,
    Coalesce,
    Constant,
    Divide,
    Equals,
    Function,
    GreaterThan,
    GreaterThanOrEquals,
    IsNotNull,
    IsNull,
    LessThan,
    LessThanOrEquals,
    Like,
    Minus,
    Modulo,
    Multiply,
    NewInstance,
    Not,
    NotEquals,
    Null,
    Nullable,
    Or,
    ParameterReference,
    Plus,
    Property,
    PropertyAlias,
    Sql,
    UnaryMinus
  }
}
