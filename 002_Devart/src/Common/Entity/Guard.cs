/*
 * Argument checks that throw when a value is null, blank or empty; RequireNotNull runs the null
 * check and then returns the value, so it can be used inline in an expression.
 */
namespace Devart.Common.Entity
{
  using Microsoft.EntityFrameworkCore;
  using Microsoft.EntityFrameworkCore.Infrastructure;
  using Microsoft.Extensions.DependencyInjection;
  using System;
  using System.Collections.Concurrent;
  using System.Data.Common;
  using System.Runtime.CompilerServices;

  internal static class Guard
  {
    public static void ThrowIfNull(object value, string parameterName)
    {
      if (value == null)
        throw new ArgumentNullException(parameterName);
    }

    /// <summary>
    /// Whitespace-only text such as "  " counts as missing, and it raises ArgumentNullException
    /// just as null does.
    /// </summary>
    public static void ThrowIfNullOrWhiteSpace(string value, string parameterName)
    {
      if (string.IsNullOrWhiteSpace(value))
        throw new ArgumentNullException(parameterName);
    }

    /// <summary>
    /// Null passes this check and only a zero-length string throws; the name is passed as the
    /// exception message.
    /// </summary>
    public static void ThrowIfEmpty(string value, string parameterName)
    {
      if (value != null && value.Length == 0)
        throw new ArgumentException(parameterName);
    }

    public static T RequireNotNull<T>(T value, string parameterName)
    {
      Guard.ThrowIfNull(value, parameterName);
      return value;
    }
  }
}
