/*
 * Holds one piece of SQL text as a mutable string, which is null until it is set.
 */
namespace Devart.Common.Entity.Migrations
{
  internal class SqlFragment
  {
    private string text;

    public SqlFragment()
    {
    }

    public string GetText()
    {
      return text;
    }

    public void SetText(string value)
    {
      text = value;
    }
  }
}
