namespace Devart.Common.Entity
{
  /// <summary>
  /// Defines constant names of internal EF Code First tables.
  /// </summary>
  internal static class MigrationsHistoryDefaults
  {
    /// <summary>
    /// Names the EF Core migrations history table and the prefixes used to build history names.
    /// </summary>
    public static string FrameworkName = "EntityFramework";
    public static string DefaultSchema = "dbo";
    public static string DefaultSchemaPrefix = "dbo.";
    public static string HistoryTableName = "__EFMigrationsHistory";
    public static string HistoryTableBaseName = "EFMigrationsHistory__";

    /// <summary>
    /// Flags are set in the static constructor and cannot be changed from outside, because their
    /// setters are private.
    /// </summary>
    static MigrationsHistoryDefaults()
    {
      Initialize();
    }

    private static void Initialize()
    {
      HasSchema = true;
      HandlesHistoryTable = true;
      SupportsIfExists = true;
    }

    /// <summary>
    /// Fixed capabilities: no sequences and no triggers.
    /// </summary>
    internal static bool SupportsSequences()
    {
      return false;
    }

    internal static bool SupportsTriggers()
    {
      return false;
    }

    /// <summary>
    /// Calling it makes sure the static constructor has run; the result is not read.
    /// </summary>
    internal static bool EnsureInitialized()
    {
      return false;
    }

    public static bool HasSchema { get; private set; }

    public static bool HandlesHistoryTable { get; private set; }

    public static bool SupportsIfExists { get; private set; }
  }
}
