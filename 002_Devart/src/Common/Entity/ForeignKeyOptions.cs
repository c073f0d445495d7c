namespace Devart.Common.Entity
{
  /// <summary>
  /// Foreign-key settings: constraints enabled and an index per foreign key. Both flags start
  /// true. The constructor sets them again to the same values as the field initializers.
  /// </summary>
  internal class ForeignKeyOptions
  {
    private bool _enabled = true;
    private bool _indexCreation = true;

    public ForeignKeyOptions()
    {
      Enabled = true;
      IndexCreation = true;
    }

    public bool Enabled
    {
      get { return _enabled; }
      set { _enabled = value; }
    }

    public bool IndexCreation
    {
      get { return _indexCreation; }
      set { _indexCreation = value; }
    }
  }
}
