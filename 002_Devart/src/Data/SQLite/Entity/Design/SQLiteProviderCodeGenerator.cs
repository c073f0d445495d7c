/*
 * Generates the UseSQLite call for a scaffolded context, passing either the connection string
 * alone or the connection string plus the provider options wrapped in a lambda with parameter x.
 */
using Microsoft.EntityFrameworkCore.Design;
using Microsoft.EntityFrameworkCore.Scaffolding;

namespace Devart.Data.SQLite.Entity.Design
{
  internal class SQLiteProviderCodeGenerator : ProviderCodeGenerator
  {
    public SQLiteProviderCodeGenerator(ProviderCodeGeneratorDependencies dependencies) 
      : base(dependencies)
    {}

    public override MethodCallCodeFragment GenerateUseProvider(string connectionString, MethodCallCodeFragment providerOptions)
    {
      return new MethodCallCodeFragment("UseSQLite", 
        providerOptions == null ? new object[] { connectionString } : new object[] { connectionString, new NestedClosureCodeFragment("x", providerOptions) });
    }
  }
}
