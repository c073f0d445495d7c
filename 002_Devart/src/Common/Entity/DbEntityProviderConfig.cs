/*
 * Base for the public provider configuration classes that hides the inherited object members from
 * IntelliSense by re-declaring them with EditorBrowsable(Never), each one still using the base
 * behaviour.
 */
using System;
using System.ComponentModel;

namespace Devart.Common.Entity
{
  [EditorBrowsable(EditorBrowsableState.Never)]
  public abstract class DbEntityProviderConfig
  {
    protected DbEntityProviderConfig()
    {
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override bool Equals(object obj)
    {
      return base.Equals(obj);
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override int GetHashCode()
    {
      return base.GetHashCode();
    }

    [EditorBrowsable(EditorBrowsableState.Never)]
    public override string ToString()
    {
      return base.ToString();
    }

    /// <summary>
    /// GetType is not virtual, so "new" hides it instead of overriding it, and the runtime type is
    /// still returned.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public new Type GetType()
    {
      return base.GetType();
    }
  }
}
