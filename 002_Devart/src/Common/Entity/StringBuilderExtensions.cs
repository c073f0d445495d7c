/*
 * Joins items into a StringBuilder. Each element is written by func and followed by padding, and
 * after the loop one trailing padding is cut by shortening Length. So ['a', 'b'] appends 'a, b',
 * and an empty sequence appends nothing.
 */
namespace Devart.Common.Entity
{
using System;
using System.Collections.Generic;
using System.Text;

static class StringBuilderExtensions
{
  public static StringBuilder AppendJoined(this StringBuilder builder, IEnumerable<string> seq, string padding = ", ")
  {
    return AppendJoined<string>(builder, seq, (b, s) => b.Append(s), padding);
  }

  public static StringBuilder AppendJoined<T>(this StringBuilder builder, IEnumerable<T> seq, Action<StringBuilder, T> func, string padding)
  {
    bool hasElements = false;
    foreach (var elem in seq)
    {
      func(builder, elem);
      builder.Append(padding);
      hasElements = true;
    }
    if (hasElements)
      builder.Length -= padding.Length;
    return builder;
  }
}
}
