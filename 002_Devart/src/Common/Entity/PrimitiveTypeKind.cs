/*
 * Classifies value kinds for function expressions. Simple types use 0 to 17 and special kinds
 * start at 1001. TranslateDbFunction passes the CLR return type along only for Enum and
 * Dictionary.
 */
using System;
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore.Metadata;

namespace Devart.Common.Entity
{
  internal enum PrimitiveTypeKind
  {
    Default = 0,
    Binary = 1,
    Boolean = 2,
    Byte = 3,
    DateTime = 4,
    Decimal = 5,
    Double = 6,
    Guid = 7,
    Single = 8,
    SByte = 9,
    Int16 = 10,
    Int32 = 11,
    Int64 = 12,
    String = 13,
    Time = 14,
    DateTimeOffset = 15,
    Geometry = 16,
    Geography = 17,
    CollectionType = 1001,
    Enum = 1002,
    EnumAsString = 1003,
    IPAddress = 1004,
    PhysicalAddress = 1005,
    Dictionary = 1006,
    ProviderSpecific = 1007
  }
}
