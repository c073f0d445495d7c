/*
 * Holds a single enabled flag that starts as true and can be switched by callers.
 */
#nullable disable

namespace Devart.Common.Entity
{
  internal class SchemaOptions
  {
    private bool enabled;

    public SchemaOptions()
    {
      SetEnabled(true);
    }

    public bool GetEnabled()
    {
      return enabled;
    }

    public void SetEnabled(bool value)
    {
      enabled = value;
    }
  }
}
