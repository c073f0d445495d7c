using System;
using System.Data.Common;

namespace Devart.Common.Entity
{
  /// <summary>
  /// Connection that wraps the provider's own connection and hands it out.
  /// </summary>
  internal interface IConnectionProvider : IDisposable
  {
    DbConnection GetInnerConnection();
  }
}
