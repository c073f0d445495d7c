namespace Devart.Common.Entity
{
  /// <summary>
  /// Function call as the query translators build it: namespace, name and the flags that decide how
  /// the call is written.
  /// </summary>
  internal interface DbFunctionExpression : DbMutableFunction, DbTypedExpression
  {
    string NamespaceName { get; set; }
    bool IsAggregate { get; set; }
    bool IsBuiltIn { get; set; }
    bool NiladicTerminatedLike { get; set; }
    bool IsNiladic { get; set; }
    string FullName { get; }
  }
}
