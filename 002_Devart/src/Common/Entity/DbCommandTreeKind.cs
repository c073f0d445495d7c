namespace Devart.Common.Entity
{
  /// <summary>
  /// Identifies a set of options that are used to create a command tree kind.
  /// </summary>
  internal enum DbCommandTreeKind
  {
    /// <summary>
    /// Lists the kinds of command tree that can be built.
    /// </summary>
    Query,
    Update,
    Insert,
    Delete,
    Function
  }
}
