namespace Devart.Common.Entity
{
  /// <summary>
  /// The constructor overrides the field defaults. DataExtents, Dependency and OtherObjects start
  /// true; ObjectTree and ChangeTracking start false.
  /// </summary>
  internal class DdlOptions
  {
    #region Fields

    private bool _objectTreeUndone = false;
    private bool _dataExtentsUndone = false;
    private bool _dependencyUndone = false;
    private bool _otherObjectsUndone = false;
    private bool _changeTrackingUndone = false;

    #endregion
    #region Constructors

    public DdlOptions()
    {
      ObjectTreeUndone = false;

      DataExtentsUndone = true;

      DependencyUndone = true;

      ChangeTrackingUndone = false;

      OtherObjectsUndone = true;
    }

    #endregion
    #region Methods

    public bool ObjectTreeUndone
    {
      get { return _objectTreeUndone; }
      set { _objectTreeUndone = value; }
    }

    public bool DataExtentsUndone
    {
      get { return _dataExtentsUndone; }
      set { _dataExtentsUndone = value; }
    }

    public bool DependencyUndone
    {
      get { return _dependencyUndone; }
      set { _dependencyUndone = value; }
    }

    public bool OtherObjectsUndone
    {
      get { return _otherObjectsUndone; }
      set { _otherObjectsUndone = value; }
    }

    public bool ChangeTrackingUndone
    {
      get { return _changeTrackingUndone; }
      set { _changeTrackingUndone = value; }
    }
    #endregion

  }
}
