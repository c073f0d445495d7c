namespace Devart.Common.Entity
{
  /// <summary>
  /// Node or mapping that carries a primitive type kind and a size.
  /// </summary>
  internal interface DbTypedExpression
  {
    PrimitiveTypeKind GetKind();
    void SetKind(PrimitiveTypeKind value);
    int GetSize();
    void SetSize(int value);
  }
}
