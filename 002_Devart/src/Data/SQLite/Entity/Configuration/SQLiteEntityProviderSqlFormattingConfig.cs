using System;
using System.ComponentModel;
using Devart.Common.Entity;

#nullable disable

namespace Devart.Data.SQLite.Entity.Configuration
{
  /// <summary>
  /// .NET Framework Data Provider for SQLite specific SQL formatting options.
  /// </summary>
  /// <example>
  /// This sample shows how to set up needed settings.
  /// <code>
  /// void SetupSqlFormatting()
  ///   {
  ///     //...
  ///     SQLiteEntityProviderConfig.Instance.SQLFormattingConfig.Enable();
  ///     //...
  ///   }
  /// </code>
  /// <code lang="VB.NET">
  ///Sub SetupSqlFormatting()
  ///    '...
  ///    SQLiteEntityProviderConfig.Instance.SQLFormattingConfig.Enable()
  ///    '...
  ///End Sub
  /// </code>
  /// </example>
  public class SQLiteEntityProviderSqlFormattingConfig
  {
    internal SQLiteEntityProviderSqlFormattingConfig()
    {
    }

    /// <summary>
    /// If this property enabled generated SQL statements will be formatted
    /// by inserting extra spaces so the statements will look more pretty.
    /// </summary>
    public bool ExtraSpaces
    {
      get { return ServiceRegistry.GetSqlFormatOptions().SpacedOperators; }
      set { ServiceRegistry.GetSqlFormatOptions().SpacedOperators = value; }
    }

    /// <summary>
    /// If this property is enabled generated SQL statements will be formatted
    /// by replacing whitespace characters with line-feed and tab characters.
    /// </summary>
    public bool MultilineStatements
    {
      get { return ServiceRegistry.GetSqlFormatOptions().MultilineStatements; }
      set { ServiceRegistry.GetSqlFormatOptions().MultilineStatements = value; }
    }

    /// <summary>
    /// If this property is enabled generated SQL statements would be indented.
    /// </summary>
    public bool Indenting
    {
      get { return ServiceRegistry.GetSqlFormatOptions().Indenting; }
      set { ServiceRegistry.GetSqlFormatOptions().Indenting = value; }
    }

    /// <summary>
    /// If this property is enabled generated SQL statements would be indented.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never), Obsolete("Use 'Indenting' option.")]
    public bool Identation
    {
      get { return Indenting; }
      set { Indenting = value; }
    }

    /// <summary>
    /// If this property is enabled column lists will be stacked in generated SQL statements.
    /// </summary>
    public bool ColumnListStacking
    {
      get { return ServiceRegistry.GetSqlFormatOptions().ColumnListStacking; }
      set { ServiceRegistry.GetSqlFormatOptions().ColumnListStacking = value; }
    }

    /// <summary>
    /// Enables pretty looking format of entity sql
    /// </summary>
    public void Enable()
    {
      ServiceRegistry.GetSqlFormatOptions().EnableAll();
    }

    /// <summary>
    /// Disables pretty looking format of entity sql
    /// </summary>
    public void Disable()
    {
      ServiceRegistry.GetSqlFormatOptions().DisableAll();
    }
  }
}
