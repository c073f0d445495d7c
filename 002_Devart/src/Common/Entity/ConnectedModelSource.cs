/*
 * Wraps Entity Framework Core's model source so that every GetModel call returns the base model
 * unchanged. Before returning, it asks the subclass whether its hook has already run and calls
 * InitializeModelCache when it has not.
 */
namespace Devart.Common.Entity {
  using System.Diagnostics.CodeAnalysis;
  using Microsoft.EntityFrameworkCore;
  using Microsoft.EntityFrameworkCore.Infrastructure;
  using Microsoft.EntityFrameworkCore.Metadata;

  internal abstract class ConnectedModelSource : ModelSource {
    protected abstract bool IsModelCached();
    protected abstract void InitializeModelCache();

    public ConnectedModelSource(ModelSourceDependencies dependencies)
      : base(dependencies) {
    }

    public override IModel GetModel(DbContext context, ModelCreationDependencies modelCreationDependencies, bool designTime) {
      var model = base.GetModel(context, modelCreationDependencies, designTime);

      // The check runs only after the base call succeeds, so an exception while building the model
      // skips the hook.
      if (!IsModelCached())
      {
        InitializeModelCache();
      }

      return model;
    }
  }
}
