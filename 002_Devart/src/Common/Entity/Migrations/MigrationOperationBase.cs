/*
 * Base for migration operation data, holding a name and an omit-schema flag that the constructor
 * sets to true and only this class can change.
 */
namespace Devart.Common.Entity.Migrations
{
  internal abstract class MigrationOperationBase
  {
    private string name;
    private bool omitSchema;

    protected MigrationOperationBase()
    {
      SetOmitSchema(true);
    }

    public string GetName()
    {
      return name;
    }

    public void SetName(string value)
    {
      name = value;
    }

    public bool GetOmitSchema()
    {
      return omitSchema;
    }

    private void SetOmitSchema(bool value)
    {
      omitSchema = value;
    }
  }
}
