/*
 * Holds the lowercase function names for full-text search; Match keys the translator's MATCH
 * handler.
 */
namespace Devart.Data.SQLite.Entity
{
  internal static class FtsAuxiliaryNames
  {
    internal static string Match = "match";
    internal static string Offsets = "offsets";
    internal static string MatchInfo = "matchinfo";
    internal static string Snippet = "snippet";
  }
}
