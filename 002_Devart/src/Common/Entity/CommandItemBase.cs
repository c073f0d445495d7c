namespace Devart.Common.Entity
{
  /// <summary>
  /// The new Target hides the base Target and returns the sequence settings instead, which stay
  /// null until SetSettings is called.
  /// </summary>
  internal abstract class CommandItemBase : SqlActionBase
  {
    private SequenceDefinition settings;

    protected CommandItemBase(ActionTarget target)
      : base(target)
    {
    }

    public new SequenceDefinition Target
    {
      get { return settings; }
    }

    public void SetSettings(SequenceDefinition value)
    {
      settings = value;
    }
  }
}
