/*
 * A mutable description of one table column: its name, CLR and store types, nullability, identity
 * and key flags, length, default value or default SQL, computed-column SQL, stored flag and
 * annotations. It has no behavior beyond its get/set properties. The nullable fields IsNullable,
 * MaxLength and IsStored let a caller leave a setting unstated, which stays distinct from false or
 * zero.
 */
using System;
using System.Collections.Generic;
using Devart.Common;
using Devart.Common.Entity;
using Devart.Common.Entity.Migrations;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Microsoft.EntityFrameworkCore.Update;

namespace Devart.Common.Entity.Migrations
{
  internal class ColumnDefinition
  {
    private string columnName;

    private Type clrType;
    /// <summary>
    /// PrimitiveKind isn't derived from ClrType here; each one is set independently by the caller.
    /// </summary>
    private PrimitiveTypeKind primitiveKind;

    private string storeType;
    private bool isIdentity;

    private bool? isNullable;

    private bool isKey;

    private int? maxLength;
    private object defaultValue;
    private string defaultSql;
    private string computedColumnSql;
    /// <summary>
    /// Null means stored status was not stated.
    /// </summary>
    private bool? isStored;
    /// <summary>
    /// The constructor doesn't set this, so Annotations reads as null until a caller assigns it,
    /// and readers must handle that.
    /// </summary>
    private IEnumerable<Annotation> annotations;

    public ColumnDefinition()
    {
      // IsKey starts false, and because its setter is private, only code inside this class can
      // change it.
      this.isKey = false;
    }

    public string ColumnName
    {
      get { return columnName; }
      set { columnName = value; }
    }

    public Type ClrType
    {
      get { return clrType; }
      set { clrType = value; }
    }

    public PrimitiveTypeKind PrimitiveKind
    {
      get { return primitiveKind; }
      set { primitiveKind = value; }
    }

    public string StoreType
    {
      get { return storeType; }
      set { storeType = value; }
    }

    public bool? IsNullable
    {
      get { return isNullable; }
      set { isNullable = value; }
    }

    public bool IsIdentity
    {
      get { return isIdentity; }
      set { isIdentity = value; }
    }

    public bool IsKey
    {
      get { return isKey; }
      private set { isKey = value; }
    }

    public int? MaxLength
    {
      get { return maxLength; }
      set { maxLength = value; }
    }

    public object DefaultValue
    {
      get { return defaultValue; }
      set { defaultValue = value; }
    }

    public string DefaultSql
    {
      get { return defaultSql; }
      set { defaultSql = value; }
    }

    public string ComputedColumnSql
    {
      get { return computedColumnSql; }
      set { computedColumnSql = value; }
    }

    public bool? IsStored
    {
      get { return isStored; }
      set { isStored = value; }
    }

    public IEnumerable<Annotation> Annotations
    {
      get { return annotations; }
      set { annotations = value; }
    }
  }
}
