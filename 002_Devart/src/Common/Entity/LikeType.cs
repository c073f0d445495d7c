/*
 * Enumerates LIKE pattern kinds; the values are sequential, not bit flags.
 */
using Microsoft.EntityFrameworkCore.Metadata;

namespace Devart.Common.Entity
{
  internal enum LikeType
  {
    None = 0x00,
    StartsWith = 0x01,
    Contains = 0x02,
    EndsWith = 0x03,
  }
}
