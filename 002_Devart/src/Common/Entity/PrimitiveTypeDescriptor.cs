/*
 * Mutable holder of a primitive type kind and a size, exposed through get and set method pairs.
 * The constructor stores both through the setters. No value is checked, so a size of zero or a
 * negative size is kept as given.
 */
using System.Linq.Expressions;
using System.Text.Json;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Migrations.Operations;
using Microsoft.EntityFrameworkCore.Query.SqlExpressions;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Storage.Json;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion.Internal;
using Microsoft.EntityFrameworkCore.ValueGeneration;
using Microsoft.EntityFrameworkCore.ValueGeneration.Internal;

namespace Devart.Common.Entity
{
  internal class PrimitiveTypeDescriptor : DbTypedExpression
  {
    private PrimitiveTypeKind _typeKind;
    /// <summary>
    /// Only stored and returned; nothing here interprets the number.
    /// </summary>
    private int _size;

    public PrimitiveTypeDescriptor(PrimitiveTypeKind typeKind, int size)
    {
      SetKind(typeKind);
      SetSize(size);
    }

    public PrimitiveTypeKind GetKind() => _typeKind;

    public void SetKind(PrimitiveTypeKind value) => _typeKind = value;

    public int GetSize() => _size;

    public void SetSize(int value) => _size = value;
  }
}
