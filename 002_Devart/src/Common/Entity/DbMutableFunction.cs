using System.Collections.Generic;
using Microsoft.EntityFrameworkCore.Query.SqlExpressions;

namespace Devart.Common.Entity
{
  /// <summary>
  /// Function call node whose name, instance and argument list can be changed in place.
  /// </summary>
  internal interface DbMutableFunction
  {
    string g();
    void b(string value);
    List<SqlExpression> h();
    SqlExpression Instance { get; }
    void a(SqlExpression value);
  }
}
