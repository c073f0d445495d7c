/*
 * Finds a property's value converter. It checks the property first, then the Converter of the
 * first annotation whose value is a PrimitiveTypeMapping. It returns null when neither has one,
 * which makes HasValueConverter false.
 */
using System;
using System.Linq;
using Devart.Common;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;

namespace Devart.Common.Entity
{
  internal static class PropertyConverterExtensions
  {
    public static bool HasValueConverter(this IProperty property)
    {
      return property.FindValueConverter() != null;
    }

    public static ValueConverter FindValueConverter(this IProperty property)
    {
      ValueConverter res = property.GetValueConverter();
      if (res == null)
        res = ((PrimitiveTypeMapping)property.GetAnnotations().FirstOrDefault(annotation => annotation.Value is PrimitiveTypeMapping)?.Value)?.Converter;

      return res;
    }
  }
}
