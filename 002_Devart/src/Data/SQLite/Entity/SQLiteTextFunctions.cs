/*
 * Declares query-only C# signatures for SQLite full-text search functions, together with the
 * factory that builds schema and data statement objects. SQLiteTextFunctions uses the same scheme
 * as SQLiteFunctions: each method is tagged with SqlFunction and throws if it is executed
 * directly. DbActionFactory returns each statement kind through a virtual method, and
 * SQLiteDbActionFactory exposes one shared instance of it with no overrides. The statements' own
 * Create methods are marked Obsolete, so direct construction outside the factory draws a compiler
 * warning.
 */
using System;
using System.Collections.Immutable;
using System.Data.Common;
using System.Data.Common.CommandTrees;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection.Emit;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;
using Devart.Common;
using Devart.Common.Entity;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.ChangeTracking;
using Microsoft.EntityFrameworkCore.ChangeTracking.Internal;
using Microsoft.EntityFrameworkCore.Diagnostics;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Conventions;
using Microsoft.EntityFrameworkCore.Metadata.Internal;
using Microsoft.EntityFrameworkCore.Migrations;
using Microsoft.EntityFrameworkCore.Query;
using Microsoft.EntityFrameworkCore.Storage;
using Microsoft.EntityFrameworkCore.Update;

      namespace Devart.Data.SQLite.Entity
{
      public class SQLiteTextFunctions
  {
    /// <summary>
    /// The first argument is the full-text column or table that the query string is matched
    /// against.
    /// </summary>
    [SqlFunction("Devart.Data.SQLite", "match")]
    public static bool Match(string ftsColumn, string query)
    {
      throw SQLiteTextFunctions.CreateLinqOnlyException();
    }

    /// <summary>
    /// Returns a text list of match positions for the current row, so it only makes sense in a
    /// query that also uses match.
    /// </summary>
    [SqlFunction("Devart.Data.SQLite", "offsets")]
    public static string Offsets(string ftsColumn)
    {
      throw SQLiteTextFunctions.CreateLinqOnlyException();
    }

    /// <summary>
    /// Returns raw binary match statistics as byte[]; the caller must decode the blob itself.
    /// </summary>
    [SqlFunction("Devart.Data.SQLite", "matchinfo")]
    public static byte[] MatchInfo(string ftsColumn)
    {
      throw SQLiteTextFunctions.CreateLinqOnlyException();
    }

    /// <summary>
    /// The snippet overloads add optional arguments strictly left to right; to set a later one,
    /// such as numberOfTokens, every earlier argument must also be supplied.
    /// </summary>
    [SqlFunction("Devart.Data.SQLite", "snippet")]
    public static string Snippet(string ftsColumn)
    {
      throw SQLiteTextFunctions.CreateLinqOnlyException();
    }

    [SqlFunction("Devart.Data.SQLite", "snippet")]
    public static string Snippet(string ftsColumn, string startMatchText)
    {
      throw SQLiteTextFunctions.CreateLinqOnlyException();
    }

    [SqlFunction("Devart.Data.SQLite", "snippet")]
    public static string Snippet(string ftsColumn, string startMatchText, string endMatchText)
    {
      throw SQLiteTextFunctions.CreateLinqOnlyException();
    }

    [SqlFunction("Devart.Data.SQLite", "snippet")]
    public static string Snippet(string ftsColumn, string startMatchText, string endMatchText, string ellipsesText)
    {
      throw SQLiteTextFunctions.CreateLinqOnlyException();
    }

    /// <summary>
    /// columnNumber picks which column the excerpt is drawn from.
    /// </summary>
    [SqlFunction("Devart.Data.SQLite", "snippet")]
    public static string Snippet(
      string ftsColumn,
      string startMatchText,
      string endMatchText,
      string ellipsesText,
      int? columnNumber)
    {
      throw SQLiteTextFunctions.CreateLinqOnlyException();
    }

    /// <summary>
    /// numberOfTokens bounds the size of the returned excerpt.
    /// </summary>
    [SqlFunction("Devart.Data.SQLite", "snippet")]
    public static string Snippet(
      string ftsColumn,
      string startMatchText,
      string endMatchText,
      string ellipsesText,
      int? columnNumber,
      int? numberOfTokens)
    {
      throw SQLiteTextFunctions.CreateLinqOnlyException();
    }

    /// <summary>
    /// This is a private copy of the helper in SQLiteFunctions, with the same message; neither
    /// class uses the other's copy.
    /// </summary>
    private static NotSupportedException CreateLinqOnlyException() => new NotSupportedException("This function can only be invoked from LINQ to Entities.");
  }

  /// <summary>
  /// Adds no overrides, so every statement it builds is the base DbActionFactory type.
  /// </summary>
  internal class SQLiteDbActionFactory : DbActionFactory
  {
    /// <summary>
    /// Private, so Instance is the only way code outside the class can get this factory.
    /// </summary>
    private SQLiteDbActionFactory()
    {
    }

    /// <summary>
    /// A single shared instance is created when the class is first used and then reused by all
    /// callers.
    /// </summary>
    internal static SQLiteDbActionFactory Instance = new SQLiteDbActionFactory();
  }
      }

 namespace Devart.Common.Entity
 {
  /// <summary>
  /// Builds SQL statement elements. Each method is virtual so a provider subclass can swap in its
  /// own element type.
  /// </summary>
  internal abstract class DbActionFactory
  {
    /// <summary>
    /// This constant is the text of the Obsolete attribute on the statement Create methods, so a
    /// direct call to them outside the factory produces this compiler warning.
    /// </summary>
    internal const string ObsoleteMessage = "Do not use this constructor explicitly. Use DbActionFactory for creating an instance of this class.";

    protected DbActionFactory()
    {
    }

    /// <summary>
    /// Each Create method below delegates to the statement's static Create, which a subclass can
    /// replace by overriding this method.
    /// </summary>
    public virtual AddColumnStatement CreateAddColumnStatement() => AddColumnStatement.Create();

    public virtual AlterColumnStatement CreateAlterColumnStatement() => AlterColumnStatement.Create();

    public virtual DropColumnStatement CreateDropColumnStatement() => DropColumnStatement.Create();

    public virtual RenameColumnStatement CreateRenameColumnStatement() => RenameColumnStatement.Create();

    public virtual CreateTableStatement CreateCreateTableStatement() => CreateTableStatement.Create();

    public virtual DropTableStatement CreateDropTableStatement() => DropTableStatement.Create();

    public virtual RenameTableStatement CreateRenameTableStatement() => RenameTableStatement.Create();

    public virtual MoveTableStatement CreateMoveTableStatement() => MoveTableStatement.Create();

    public virtual AddPrimaryKeyStatement CreateAddPrimaryKeyStatement() => AddPrimaryKeyStatement.Create();

    public virtual DropPrimaryKeyStatement CreateDropPrimaryKeyStatement() => DropPrimaryKeyStatement.Create();

    public virtual AddForeignKeyStatement CreateAddForeignKeyStatement() => AddForeignKeyStatement.Create();

    public virtual DropForeignKeyStatement CreateDropForeignKeyStatement() => DropForeignKeyStatement.Create();

    public virtual AddIndexStatement CreateAddIndexStatement() => AddIndexStatement.Create();

    public virtual DropIndexStatement CreateDropIndexStatement() => DropIndexStatement.Create();

    public virtual RenameIndexStatement CreateRenameIndexStatement() => RenameIndexStatement.Create();

    public virtual CreateSchemaStatement CreateCreateSchemaStatement() => CreateSchemaStatement.Create();

    public virtual DropSchemaStatement CreateDropSchemaStatement() => DropSchemaStatement.Create();

    public virtual CreateSequenceStatement CreateCreateSequenceStatement() => CreateSequenceStatement.Create();

    public virtual AlterSequenceStatement CreateAlterSequenceStatement() => AlterSequenceStatement.Create();

    public virtual RestartSequenceStatement CreateRestartSequenceStatement() => RestartSequenceStatement.Create();

    public virtual DropSequenceStatement CreateDropSequenceStatement() => DropSequenceStatement.Create();

    public virtual CreateTriggerStatement CreateCreateTriggerStatement() => CreateTriggerStatement.Create();

    public virtual DropTriggerStatement CreateDropTriggerStatement() => DropTriggerStatement.Create();

    /// <summary>
    /// Raw SQL and comment statements are built with new rather than a static Create, so they carry
    /// no Obsolete warning.
    /// </summary>
    public virtual RawSqlStatement CreateRawSqlStatement() => new RawSqlStatement();

    public virtual CommentStatement CreateCommentStatement() => new CommentStatement();

    public virtual InsertDataStatement CreateInsertDataStatement() => InsertDataStatement.Create();

    public virtual UpdateDataStatement CreateUpdateDataStatement() => UpdateDataStatement.Create();

    public virtual DeleteDataStatement CreateDeleteDataStatement() => DeleteDataStatement.Create();
  }

  /// <summary>
  /// One DDL statement kind; its ActionTarget value tells visitors and callers which operation it
  /// represents.
  /// </summary>
  internal class AddColumnStatement : ColumnBase
  {
    /// <summary>
    /// Protected, so instances come only from Create or from subclasses.
    /// </summary>
    protected AddColumnStatement()
      : base(ActionTarget.AddColumn)
    {
    }

    /// <summary>
    /// The factory is the intended caller; a direct call compiles but triggers the obsolete
    /// warning.
    /// </summary>
    [Obsolete(DbActionFactory.ObsoleteMessage)]
    public static AddColumnStatement Create() => new AddColumnStatement();

    /// <summary>
    /// Double dispatch: the statement calls back the visitor method for its own kind, so the
    /// visitor needs no type checks.
    /// </summary>
    public override void Visit(DdlStatementVisitor visitor)
    {
      visitor.VisitAddColumn(this);
    }
  }
 }
