using System;

namespace Devart.Common.Entity
{
  [Flags]
  internal enum ColumnFlags
  {
    None = 0,
    Nullable = 1,
    Key = 2,
    /// <summary>
    /// This value equals Nullable | Key, which is 1 | 2.
    /// </summary>
    NullableKey = 3
  }

  internal enum ForeignKeyAction
  {
    None = 0,
    NoAction = 1,
    Cascade = 2,
    Restrict = 3,
    SetNull = 4,
    SetDefault = 5
  }

  internal enum SpatialTransformation
  {
    /// <summary>
    /// The numbering starts at 1, so a default value of 0 does not match any named transformation.
    /// </summary>
    Simple = 1,
    ValueSrid = 2,
    TransformSrid = 3,
    GeometryConversion = 4
  }
}
