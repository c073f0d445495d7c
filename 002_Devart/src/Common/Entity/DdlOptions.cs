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
    private bool _removeSchemaFromDefaultConstraintName = false;
    private bool _addTableNameInDefaultIndexName = false;
    private bool _shortenNames = false;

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

    /// <summary>
    /// Code-First naming: the schema prefix is removed from primary and foreign key names.
    /// </summary>
    public bool GetRemoveSchemaFromDefaultConstraintName() { return _removeSchemaFromDefaultConstraintName; }
    public void SetRemoveSchemaFromDefaultConstraintName(bool value) { _removeSchemaFromDefaultConstraintName = value; }

    /// <summary>
    /// Code-First naming: index names are re-split and their schema part escaped again.
    /// </summary>
    public bool GetAddTableNameInDefaultIndexName() { return _addTableNameInDefaultIndexName; }
    public void SetAddTableNameInDefaultIndexName(bool value) { _addTableNameInDefaultIndexName = value; }

    /// <summary>
    /// Shortens object names with a hash instead of truncating them. No public setting writes it.
    /// </summary>
    public bool ShortenNames
    {
      get { return _shortenNames; }
      set { _shortenNames = value; }
    }
    #endregion

  }
}
