/*
 * Holds only a shared static counter, ReferenceCount, and no instance members.
 */
namespace Devart.Common.Entity
{
  internal abstract class ProviderRegistry
  {
    internal static int ReferenceCount;
  }
}
