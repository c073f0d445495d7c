/*
 * Holds the batch-update switches and batch size as plain fields behind get/set pairs, with no
 * checks on any value. The constructor sets the defaults: disabled, batch size 30, synchronous,
 * non-transactional and validated.
 */
namespace Devart.Common.Entity
{
  internal class BatchUpdateSettings
  {
    private bool enabled;
    private int batchSize;
    private bool asynchronous;
    private bool transactional;
    private bool validated;

    public BatchUpdateSettings()
    {
      SetEnabled(false);
      // Any int is stored as given, including zero or a negative number; nothing here limits the
      // batch size.
      SetBatchSize(30);
      SetAsynchronous(false);
      SetTransactional(false);
      SetValidated(true);
    }

    public bool GetEnabled()
    {
      return enabled;
    }

    public void SetEnabled(bool value)
    {
      enabled = value;
    }

    public int GetBatchSize()
    {
      return batchSize;
    }

    public void SetBatchSize(int value)
    {
      batchSize = value;
    }

    public bool GetAsynchronous()
    {
      return asynchronous;
    }

    public void SetAsynchronous(bool value)
    {
      asynchronous = value;
    }

    public bool GetTransactional()
    {
      return transactional;
    }

    public void SetTransactional(bool value)
    {
      transactional = value;
    }

    public bool GetValidated()
    {
      return validated;
    }

    public void SetValidated(bool value)
    {
      validated = value;
    }
  }
}
