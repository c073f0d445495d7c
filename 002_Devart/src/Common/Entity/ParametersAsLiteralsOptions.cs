/*
 * Abstract base carrying one flag for writing DML values as literals instead of parameters; the
 * flag stays false unless a caller sets it.
 */
namespace Devart.Common.Entity
{
  internal abstract class ParametersAsLiteralsOptions
  {
    private bool parametersAsLiterals;

    public ParametersAsLiteralsOptions()
    {
      SetParametersAsLiterals(false);
    }

    public bool GetParametersAsLiterals()
    {
      return parametersAsLiterals;
    }

    public void SetParametersAsLiterals(bool value)
    {
      parametersAsLiterals = value;
    }
  }
}
