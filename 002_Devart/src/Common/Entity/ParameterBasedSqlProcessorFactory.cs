/*
 * Keeps the dependencies given to its constructor and passes them to a new
 * ParameterBasedSqlProcessor on every Create call. Each processor is configured with the caller's
 * useRelationalNulls flag.
 */
using Microsoft.EntityFrameworkCore.Query;

namespace Devart.Common.Entity
{
  internal class ParameterBasedSqlProcessorFactory : IRelationalParameterBasedSqlProcessorFactory
  {
    private RelationalParameterBasedSqlProcessorDependencies _dependencies;

    public ParameterBasedSqlProcessorFactory(RelationalParameterBasedSqlProcessorDependencies dependencies)
    {
      // Rejecting null here means Create never passes null dependencies to a processor.
      Guard.ThrowIfNull(dependencies, "dependencies");
      SetDependencies(dependencies);
    }

    /// <summary>
    /// A new processor is created on each call; none are cached or shared.
    /// </summary>
    public virtual RelationalParameterBasedSqlProcessor Create(bool useRelationalNulls)
      => new ParameterBasedSqlProcessor(GetDependencies(), useRelationalNulls);

    protected RelationalParameterBasedSqlProcessorDependencies GetDependencies() => _dependencies;

    private void SetDependencies(RelationalParameterBasedSqlProcessorDependencies dependencies) => _dependencies = dependencies;
  }
}
