/*
 * Supplies the ConnectedModelSource hook: the check is ProviderTelemetry.IsChecked(2) and the
 * action is ProviderTelemetry.Check(2).
 */
namespace Devart.Data.SQLite.Entity {
  using Devart.Common.Entity;
  using Microsoft.EntityFrameworkCore.Infrastructure;

  internal class SQLiteModelSource : ConnectedModelSource {
    public SQLiteModelSource(ModelSourceDependencies dependencies)
      : base(dependencies) {
    }

    protected override bool IsModelCached() {
      // Both overrides must pass the same argument, or the check never sees the action's effect
      // and Check runs on every GetModel call.
      return ProviderTelemetry.IsChecked(2);
    }

    protected override void InitializeModelCache() {
      ProviderTelemetry.Check(2);
    }
  }
}
