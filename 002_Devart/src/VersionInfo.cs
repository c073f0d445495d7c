/// <summary>
/// Holds the assembly version string as a compile-time constant.
/// </summary>
internal static class VersionInfo
{
  public const string Version = "6.3.104.0";
}
