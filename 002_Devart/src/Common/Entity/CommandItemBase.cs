namespace Devart.Common.Entity
{
  /// <summary>
  /// Adds the sequence settings, which stay null until Sequence is set.
  /// </summary>
  internal abstract class CommandItemBase : SqlActionBase
  {
    private SequenceDefinition sequence;

    protected CommandItemBase(ActionTarget target)
      : base(target)
    {
    }

    public SequenceDefinition Sequence
    {
      get { return sequence; }
      set { sequence = value; }
    }
  }
}
