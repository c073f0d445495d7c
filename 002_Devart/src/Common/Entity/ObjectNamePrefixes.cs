/*
 * Holds the fixed prefixes and suffixes used for default key, index, sequence and trigger names.
 * These are writable static fields, so any assignment affects every later reader.
 */
namespace Devart.Common.Entity
{
  internal static class ObjectNamePrefixes
  {
    #region Static Fields

    public static string PrimaryKeyPrefix = "PK_";
    public static string ForeignKeyPrefix = "FK_";
    public static string ForeignKeySuffix = "_FK";
    public static string IndexPrefix = "IX_";
    public static string SequencePrefix = "SEQ_";
    public static string SequenceSuffix = "_SEQ";
    public static string TriggerPrefix = "TRG_";
    public static string TriggerSuffix = "_TRG";
    public static string InsertTriggerSuffix = "_INS_TRG";

    #endregion
  }
}
