using System.Collections.Generic;
using Microsoft.EntityFrameworkCore.Query.SqlExpressions;

namespace Devart.Common.Entity
{
  /// <summary>
  /// Function call node whose name, instance and argument list can be changed in place.
  /// </summary>
  internal interface DbMutableFunction
  {
    string FunctionName { get; set; }
    List<SqlExpression> Arguments { get; }
    SqlExpression Instance { get; set; }
  }
}
