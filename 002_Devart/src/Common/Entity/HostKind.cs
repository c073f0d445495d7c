namespace Devart.Common.Entity
{
  /// <summary>
  /// The tool that hosts the provider, worked out from the process name by HostEnvironmentDetector.
  /// None means not yet computed.
  /// </summary>
  internal enum HostKind
  {
    None,
    NotEF,
    VS,
    EntityDeveloper,
    EdmGen,
    EF6,
    EF6Tool,
    EF,
    dotnet,
    DesignTime
  }
}
