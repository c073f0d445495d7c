using System.Collections.Generic;

namespace Devart.Common.Entity
{
  /// <summary>
  /// Process-wide set of numbered slots, each checked once when its event first happens (slot 2:
  /// a model was built and cached).
  /// </summary>
  internal static class ProviderTelemetry
  {
    private static readonly HashSet<int> checkedSlots = new HashSet<int>();

    public static bool IsChecked(int slot)
    {
      lock (checkedSlots)
        return checkedSlots.Contains(slot);
    }

    public static void Check(int slot)
    {
      lock (checkedSlots)
        checkedSlots.Add(slot);
    }
  }
}
