/*
 * Turns Entity Framework Core migration operations into provider-neutral statement objects.
 * Subclasses supply identifier escaping and the factories that build tables, columns, keys,
 * indexes and statements. Generate recreates those factories, clears the shared Commands list and
 * sends each operation through GenerateCommand, which picks a Generate* method by operation kind
 * and appends its result. After every operation is handled, Generate runs the optional identifier
 * length validator and the completion hook, then returns a copy of the list. Naming helpers split
 * names of the form schema.name into at most two escaped parts, optionally drop the schema, and
 * rejoin them. The factory-backed properties are set only when Generate starts, so the Generate*
 * helpers rely on a Generate call being in progress.
 */
namespace Devart.Common.Entity.Migrations
{
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using Microsoft.EntityFrameworkCore;
	using Microsoft.EntityFrameworkCore.Infrastructure;
	using Microsoft.EntityFrameworkCore.Metadata;
	using Microsoft.EntityFrameworkCore.Migrations;
	using Microsoft.EntityFrameworkCore.Migrations.Operations;
	using Microsoft.EntityFrameworkCore.Storage;

	/// <summary>
	/// Abstract base for the provider generators: the subclass decides how identifiers are escaped
	/// and which concrete factories, settings and validator are used.
	/// </summary>
	internal abstract class MigrationSqlGenerator
	{
		/// <summary>
		/// Read by SetColumnAttributeProperties to resolve store types, and cast to
		/// DevartTypeMappingSource for NameFormatter, so it must be that type or
		/// RefreshMigrationBuilders throws InvalidCastException.
		/// </summary>
		private IRelationalTypeMappingSource _typeMappingSource;
		/// <summary>
		/// Created lazily for the first column that has no matching model property, then reused by
		/// this instance across all later columns and Generate calls.
		/// </summary>
		private SyntheticEntityType _syntheticEntityType;

		/// <summary>
		/// Escapes a single name part; used for column names, escaped schemas and index, key and
		/// constraint names.
		/// </summary>
		protected abstract string EscapeIdentifier(string name);
		/// <summary>
		/// Applied by SplitName to each part of a dotted name, and to the column lists of dropped
		/// indexes and foreign keys.
		/// </summary>
		protected abstract string EscapeTableIdentifier(string name);
		/// <summary>
		/// Called again on every Generate, so each call gets fresh factory instances from these
		/// methods.
		/// </summary>
		protected abstract LiteralGenerator CreateLiteralGenerator();
		protected abstract OptionsBase CreateGeneratorSettings();
		protected abstract DbObjectFactory CreateBuilderFactory();
		protected abstract DbActionFactory CreateStatementFactory();
		protected abstract IdentifierLengthValidator CreateIdentifierLengthValidator();

		/// <summary>
		/// Only stores its inputs; the factories stay null until Generate runs, and the Commands
		/// list is created once here and reused by every later call.
		/// </summary>
		internal MigrationSqlGenerator(ProviderVersionBase options, IModel model, IRelationalTypeMappingSource typeMappingSource, DateTime timestamp)
		{
			Model = model;
			_typeMappingSource = typeMappingSource;
			Options = options;
			Timestamp = timestamp;
			Commands = new List<SqlActionBase>();
		}

		/// <summary>
		/// New instances are created on each Generate call, so no builder or settings object
		/// carries state over from an earlier call.
		/// </summary>
		private void RefreshMigrationBuilders()
		{
			NameFormatter = (DevartTypeMappingSource)_typeMappingSource;
			Literals = CreateLiteralGenerator();
			Settings = CreateGeneratorSettings();
			Builders = CreateBuilderFactory();
			Statements = CreateStatementFactory();
			LengthValidator = CreateIdentifierLengthValidator();
		}

		/// <summary>
		/// Handles operations strictly in input order, so each command sits at the same position as
		/// its operation, apart from operations that produce nothing.
		/// </summary>
		internal List<SqlActionBase> Generate(IEnumerable<MigrationOperation> operations)
		{
			RefreshMigrationBuilders();

			ResetMigrationCommands();
			// Snapshot used to detect whether any Generate* method changed Timestamp; the base
			// methods never do, so with them the timestamp given to the constructor is replaced by
			// DateTime.Now after the loop.
			DateTime beforeGenerate = Timestamp;

			foreach (MigrationOperation operation in operations)
				GenerateCommand(operation);

			if (beforeGenerate == Timestamp)
				Timestamp = DateTime.Now;

			// Runs the identifier length validator over every command only after all of them
			// exist, because it may need to see the full set.
			if (LengthValidator != null)
			{
				// Visits follow command order; when CreateIdentifierLengthValidator returns null,
				// this validation step is skipped entirely.
				foreach (SqlActionBase cmd in Commands)
					cmd.Visit(LengthValidator);
			}
			// Runs after validation, while Commands is still complete, and before the copy below,
			// so anything an override adds here is included in the result.
			OnGenerationCompleted();
			// Returns a copy, so the Clear at the start of the next Generate does not empty the
			// list already given to the caller.
			return Commands.ToList();
		}

		protected virtual void OnGenerationCompleted()
		{
		}

		private void ResetMigrationCommands()
		{
			Commands.Clear();
		}

		/// <summary>
		/// Chooses the branch from the kind given by AnnotationExtensions.GetOperationKind, not
		/// from the runtime type, and then casts to the matching operation class. Only the
		/// CreateTable and EnsureSchema branches skip a null result; the base GenerateEnsureSchema
		/// always returns null, so schema operations add no command.
		/// </summary>
		protected virtual void GenerateCommand(MigrationOperation operation)
		{
			OperationKind operationKind = AnnotationExtensions.GetOperationKind(operation);
			SqlActionBase command;

			switch (operationKind)
			{
				case OperationKind.CreateTableOperation:
					command = GenerateCreateTable((CreateTableOperation)operation);
					if (command == null)
						return;
					break;
				case OperationKind.DropTableOperation:
					command = GenerateDropTable((DropTableOperation)operation);
					break;
				case OperationKind.RenameTableOperation:
					command = GenerateRenameTable((RenameTableOperation)operation);
					break;
				case OperationKind.AddColumnOperation:
					command = GenerateAddColumn((AddColumnOperation)operation);
					break;
				case OperationKind.AlterColumnOperation:
					command = GenerateAlterColumn((AlterColumnOperation)operation);
					break;
				case OperationKind.RenameColumnOperation:
					command = GenerateRenameColumn((RenameColumnOperation)operation);
					break;
				case OperationKind.DropColumnOperation:
					command = GenerateDropColumn((DropColumnOperation)operation);
					break;
				case OperationKind.CreateIndexOperation:
					command = GenerateCreateIndex((CreateIndexOperation)operation);
					break;
				case OperationKind.DropIndexOperation:
					command = GenerateDropIndex((DropIndexOperation)operation);
					break;
				case OperationKind.RenameIndexOperation:
					// Goes through a private wrapper that does the cast, while the overridable
					// work stays in GenerateRenameIndex.
					command = GenerateRenameIndexOperation(operation);
					break;
				case OperationKind.AddUniqueConstraintOperation:
					command = GenerateAddUniqueConstraint((AddUniqueConstraintOperation)operation);
					break;
				case OperationKind.DropUniqueConstraintOperation:
					command = GenerateDropUniqueConstraint((DropUniqueConstraintOperation)operation);
					break;
				case OperationKind.AddPrimaryKeyOperation:
					command = GenerateAddPrimaryKey((AddPrimaryKeyOperation)operation);
					break;
				case OperationKind.DropPrimaryKeyOperation:
					command = GenerateDropPrimaryKey((DropPrimaryKeyOperation)operation);
					break;
				case OperationKind.AddForeignKeyOperation:
					// Foreign key operations are dropped without error while provider settings
					// disable foreign keys. The check runs once per operation. GenerateCreateTable
					// calls GenerateAddForeignKey directly, so foreign keys declared inside a new
					// table bypass this check.
					if (!ServiceRegistry.GetProviderSettings().ForeignKeys.Enabled)
						return;
					command = GenerateAddForeignKey((AddForeignKeyOperation)operation);
					break;
				case OperationKind.DropForeignKeyOperation:
					if (!ServiceRegistry.GetProviderSettings().ForeignKeys.Enabled)
						return;
					command = GenerateDropForeignKey((DropForeignKeyOperation)operation);
					break;
				case OperationKind.CreateSequenceOperation:
					command = GenerateCreateSequence((CreateSequenceOperation)operation);
					break;
				case OperationKind.AlterSequenceOperation:
					command = GenerateAlterSequence((AlterSequenceOperation)operation);
					break;
				case OperationKind.RestartSequenceOperation:
					command = GenerateRestartSequence((RestartSequenceOperation)operation);
					break;
				case OperationKind.DropSequenceOperation:
					command = GenerateDropSequence((DropSequenceOperation)operation);
					break;
				case OperationKind.SqlOperation:
					command = GenerateSql((SqlOperation)operation);
					break;
				case OperationKind.EnsureSchemaOperation:
					command = GenerateEnsureSchema((EnsureSchemaOperation)operation);
					if (command == null)
						return;
					break;
				case OperationKind.DropSchemaOperation:
					command = GenerateDropSchema((DropSchemaOperation)operation);
					break;
				case OperationKind.InsertDataOperation:
					command = GenerateInsertData((InsertDataOperation)operation);
					break;
				case OperationKind.UpdateDataOperation:
					command = GenerateUpdateData((UpdateDataOperation)operation);
					break;
				case OperationKind.DeleteDataOperation:
					command = GenerateDeleteData((DeleteDataOperation)operation);
					break;
				// An unknown kind throws and aborts Generate; commands already added stay in
				// Commands until the next call clears it.
				default:
					throw new InvalidOperationException(string.Format("Unsupported migration operation '{0}'.",
						operationKind.ToString()));
			}
			Commands.Add(command);
		}

		/// <summary>
		/// Builds one CreateTableStatement carrying the columns, the primary key, the foreign keys
		/// and the unique constraints. Foreign keys and unique constraints are taken from the
		/// definitions the Add* generators produce, so they emit no separate commands.
		/// </summary>
		protected virtual SqlActionBase GenerateCreateTable(CreateTableOperation operation)
		{
			TableDefinition tableMetadata = Builders.CreateTable();

			// Joins schema and name only so FormatTableName can split them again, which applies
			// the display and history-table rules on a single path.
			string sTableName = (!string.IsNullOrEmpty(operation.Schema) ? operation.Schema + "." + operation.Name : operation.Name);
			((NamedBase)tableMetadata).Identifier = FormatTableName(sTableName, tableMetadata);

			List<string> identityColumns;
			// A primary key object is attached only when at least one key column exists; an empty
			// key leaves tableMetadata.Key unset.
			if (operation.PrimaryKey != null && operation.PrimaryKey.Columns.Count() > 0)
			{
				PrimaryKeyDefinition constraint = Builders.CreatePrimaryKey();

				// With OmitSchema set the constraint gets no Identifier and is left unnamed.
				if (!MigrationOperationExtensions.ToPrimaryKeyData(operation.PrimaryKey).GetOmitSchema())
					constraint.Identifier = CreateConstraintName(MigrationOperationExtensions.ToPrimaryKeyData(operation.PrimaryKey));

				// Takes the already quoted identifier, so the key and the table always show the
				// same formatted name.
				constraint.TableName = ((NamedBase)tableMetadata).Identifier;

				foreach (string column in operation.PrimaryKey.Columns)
					((NameListEntity)constraint).Names.Add(EscapeIdentifier(column));
				tableMetadata.Key = constraint;
			}

			// Stays null until the first counted identity column, so the check below is skipped
			// when there are none.
			identityColumns = null;
			foreach (AddColumnOperation addColumnOperation in operation.Columns)
			{
				ColumnDefinition column = CreateColumnModel(addColumnOperation);

				bool inPrimaryKey = false;
				if (operation.PrimaryKey != null)
				{
					// Uses exact, case-sensitive comparison with the key's column names.
					inPrimaryKey = operation.PrimaryKey.Columns.Any(s => s == addColumnOperation.Name);
				}

				// column.IsIdentity was set by BuildColumnModel from value generation on add or
				// from the identity annotation; IsIdentityColumn then narrows it by key membership
				// and type.
				bool columnIsIdentity = IsIdentityColumn(inPrimaryKey, column.IsIdentity, column.PrimitiveKind);

				// Identity columns are collected only when the settings do not allow several.
				// Only in that mode does the check below reject more than one identity column.
				if (columnIsIdentity && !Settings.GetAllowMultipleIdentityColumns())
				{
					if (identityColumns == null)
						identityColumns = new List<string>();
					identityColumns.Add(addColumnOperation.Name);
				}

				// Not built for copying, so a NOT NULL column gets no fallback zero default here.
				TableColumn command = CreateColumnDefinition(column, inPrimaryKey, columnIsIdentity, false, false);
				tableMetadata.Columns.Add(command);
			}

			// For example, int columns Id and Seq that are both identity, with multiple identity
			// columns not allowed, raise an error listing "Id", "Seq".
			if (identityColumns != null && identityColumns.Count > 1)
				throw new InvalidOperationException(string.Format("The table {0} can have only one identity column. The list of identity columns: \"{1}\".",
					((NamedBase)tableMetadata).Identifier, string.Join("\", \"", identityColumns.ToArray())));

			if (operation.ForeignKeys != null && operation.ForeignKeys.Count > 0)
			{
				// Sized to the operation's foreign key count; this list is created only when the
				// count is positive.
				tableMetadata.ForeignKeys = new List<ForeignKeyDefinition>(operation.ForeignKeys.Count);
				foreach (AddForeignKeyOperation foreignKey in operation.ForeignKeys)
				{
					// These casts rely on GenerateAddForeignKey and GenerateAddUniqueConstraint
					// returning AddForeignKeyStatement and AddIndexStatement. An override that returns another
					// type fails here.
					AddForeignKeyStatement command = (AddForeignKeyStatement)GenerateAddForeignKey(foreignKey);
					// Only the ForeignKey definition is kept and the statement wrapper is dropped,
					// so the key is emitted inside CREATE TABLE rather than as a separate command.
					tableMetadata.ForeignKeys.Add(command.ForeignKey);
				}
			}

			if (operation.UniqueConstraints != null && operation.UniqueConstraints.Count > 0)
			{
				tableMetadata.UniqueConstraints = new List<IndexDefinition>(operation.UniqueConstraints.Count);
				foreach (AddUniqueConstraintOperation constraint in operation.UniqueConstraints)
				{
					AddIndexStatement command = (AddIndexStatement)GenerateAddUniqueConstraint(constraint);
					tableMetadata.UniqueConstraints.Add(command.Index);
				}
			}

			CreateTableStatement dmlCommand = Statements.CreateCreateTableStatement();
			dmlCommand.Table = tableMetadata;
			return dmlCommand;
		}

		/// <summary>
		/// Returns true only for database-generated 16-, 32- or 64-bit integer columns that are in
		/// the primary key, or any such column when triggers are enabled. For example, a generated
		/// long column outside the key counts only with triggers on, and a generated Guid key never
		/// counts.
		/// </summary>
		private bool IsIdentityColumn(bool inPrimaryKey, bool isDatabaseGenerated, PrimitiveTypeKind columnTypeKind)
		{
			if (isDatabaseGenerated)
			{
				if (inPrimaryKey || Settings.GetTriggersEnabled())
					return columnTypeKind == PrimitiveTypeKind.Int32 || columnTypeKind == PrimitiveTypeKind.Int64 || columnTypeKind == PrimitiveTypeKind.Int16;
			}
			return false;
		}

		/// <summary>
		/// Passes the statement as the name-mapping target and applies the history-table
		/// substitution in FormatTableName.
		/// </summary>
		protected virtual SqlActionBase GenerateDropTable(DropTableOperation operation)
		{
			DropTableStatement dmlCommand = Statements.CreateDropTableStatement();
			string tableName = !string.IsNullOrEmpty(operation.Schema) ? operation.Schema + "." + operation.Name : operation.Name;
			dmlCommand.ObjectName = FormatTableName(tableName, dmlCommand);
			return dmlCommand;
		}

		/// <summary>
		/// Uses ParseQualifiedName for both names, so no history-table substitution and no name
		/// mapping take place; a schema move appears as a different schema part in NewName.
		/// </summary>
		protected virtual SqlActionBase GenerateRenameTable(RenameTableOperation operation)
		{
			RenameTableStatement dmlCommand = Statements.CreateRenameTableStatement();

			string tableName = !string.IsNullOrEmpty(operation.Schema) ? operation.Schema + "." + operation.Name : operation.Name;
			string newTableName = !string.IsNullOrEmpty(operation.NewSchema) ? operation.NewSchema + "." + operation.NewName : operation.NewName;

			dmlCommand.OldName = ParseQualifiedName(tableName);
			dmlCommand.NewName = ParseQualifiedName(newTableName);
			return dmlCommand;
		}

		/// <summary>
		/// columnForCopy is true here, so a NOT NULL, non-identity, non-key column without its own
		/// default gets a zero-like default, for example the typed literal 0 for an int column, and
		/// existing rows can be filled.
		/// </summary>
		protected virtual SqlActionBase GenerateAddColumn(AddColumnOperation operation)
		{
			AddColumnStatement dmlCommand = Statements.CreateAddColumnStatement();
			string tableName = !string.IsNullOrEmpty(operation.Schema) ? operation.Schema + "." + operation.Table : operation.Table;
			dmlCommand.TableName = FormatTableName(tableName, null);

			dmlCommand.Options = CreateColumnDefinition(CreateColumnModel(operation),
				false, false, true, false);
			return dmlCommand;
		}

		protected virtual SqlActionBase GenerateAlterColumn(AlterColumnOperation operation)
		{
			// The altered column is built with forCopy off, so it never receives the fallback
			// zero-like default.
			AlterColumnStatement dmlCommand = Statements.CreateAlterColumnStatement();

			string tableName = !string.IsNullOrEmpty(operation.Schema) ? operation.Schema + "." + operation.Table : operation.Table;
			dmlCommand.TableName = FormatTableName(tableName, null);

			((ColumnBase)dmlCommand).Options = CreateColumnDefinition(CreateAlteredColumnModel(operation),
					false, false, false, true);

			if (operation.OldColumn != null)
			{
				ColumnDefinition oldColumn = BuildColumnModel(operation.OldColumn, operation.Schema, operation.Table, operation.Name, true);
				dmlCommand.Options = CreateColumnDefinition(oldColumn,
					false, false, false, true);
			}
			return dmlCommand;
		}

		/// <summary>
		/// The column name is only escaped, not split, so a dot in it stays part of the name.
		/// </summary>
		protected virtual SqlActionBase GenerateDropColumn(DropColumnOperation operation)
		{
			DropColumnStatement dmlCommand = Statements.CreateDropColumnStatement();
			string tableName = !string.IsNullOrEmpty(operation.Schema) ? operation.Schema + "." + operation.Table : operation.Table;
			dmlCommand.TableName = FormatTableName(tableName, null);

			((NamedAction)dmlCommand).ObjectName = EscapeIdentifier(operation.Name);
			return dmlCommand;
		}

		/// <summary>
		/// The table name goes through ParseQualifiedName, and the old and new column names are
		/// escaped one part each.
		/// </summary>
		protected virtual SqlActionBase GenerateRenameColumn(RenameColumnOperation operation)
		{
			RenameColumnStatement dmlCommand = Statements.CreateRenameColumnStatement();
			string tableName = !string.IsNullOrEmpty(operation.Schema) ? operation.Schema + "." + operation.Table : operation.Table;
			dmlCommand.TableName = ParseQualifiedName(tableName);
			dmlCommand.OldName = EscapeIdentifier(operation.Name);
			dmlCommand.NewName = EscapeIdentifier(operation.NewName);
			return dmlCommand;
		}

		/// <summary>
		/// The flags are copied as the code does. IsAutoIncrement
		/// takes IsKey, and GetColumnDefaultSql reads these flags later.
		/// </summary>
		protected virtual TableColumn CreateColumnDefinition(ColumnDefinition columnAttributes,
			bool inPrimaryKey, bool identity, bool columnForCopy, bool ignoreStoreComputedFlag)
		{
			TableColumn columnCommand = Builders.CreateColumn();
			columnCommand.Identifier = EscapeIdentifier(columnAttributes.ColumnName);
			// An unknown nullability from the operation is treated as nullable.
			columnCommand.IsNullable = columnAttributes.IsNullable ?? true;
			columnCommand.IsIdentity = columnAttributes.IsIdentity;
			columnCommand.IsAutoIncrement = columnAttributes.IsKey;
			columnCommand.StoreType = GetColumnStoreType(columnAttributes, inPrimaryKey, identity, columnAttributes.StoreType);
			columnCommand.DefaultSql = GetColumnDefaultSql(columnCommand, columnAttributes, inPrimaryKey, columnForCopy);
			columnCommand.IsIndexed = false;

			return columnCommand;
		}

		/// <summary>
		/// Picks the default in this order: explicit SQL text, then a typed literal of
		/// DefaultValue, then, only for copy columns that are NOT NULL, non-identity, non-indexed
		/// and non-autoincrement, a zero-like literal. Otherwise it returns null and no DEFAULT is
		/// emitted.
		/// </summary>
		protected virtual string GetColumnDefaultSql(TableColumn column, ColumnDefinition columnAttr,
			bool inPrimaryKey, bool forCopy)
		{
			if (columnAttr.DefaultSql != null)
				return columnAttr.DefaultSql;
			PrimitiveTypeKind kind = ToPrimitiveKind(columnAttr.PrimitiveKind);
			// The base GetColumnLength returns 0, so the literal generator gets precision 0 unless
			// a subclass overrides it.
			int precision = GetColumnLength(columnAttr);
			if (columnAttr.DefaultValue != null)
				return GenerateDefaultValueLiteral(column, kind, precision, columnAttr.DefaultValue);
			if (forCopy && !column.IsNullable && !column.IsIdentity && !column.IsIndexed && !column.IsAutoIncrement)
				return GetDefaultValueLiteral(column, kind, precision);
			return null;
		}

		protected virtual string GenerateDefaultValueLiteral(TableColumn column, PrimitiveTypeKind kind, int precision, object value)
		{
			return Literals.GenerateTypedLiteral(value, kind, precision);
		}

		/// <summary>
		/// Gives a neutral value per type: 0 for numeric kinds, an empty string, false, the minimum
		/// date and offset, a zero time span or an empty Guid. Any kind not listed returns null, so
		/// such a column gets no fallback default.
		/// </summary>
		protected virtual string GetDefaultValueLiteral(TableColumn column, PrimitiveTypeKind kind, int precision)
		{
			switch (kind)
			{
				case PrimitiveTypeKind.Byte:
				case PrimitiveTypeKind.Decimal:
				case PrimitiveTypeKind.Double:
				case PrimitiveTypeKind.Single:
				case PrimitiveTypeKind.SByte:
				case PrimitiveTypeKind.Int16:
				case PrimitiveTypeKind.Int32:
				case PrimitiveTypeKind.Int64:
					return Literals.GenerateTypedLiteral(0, kind, precision);
				case PrimitiveTypeKind.String:
					return Literals.GenerateTypedLiteral(string.Empty, kind, precision);
				case PrimitiveTypeKind.Boolean:
					return Literals.GenerateTypedLiteral(false, kind, precision);
				case PrimitiveTypeKind.DateTime:
					return Literals.GenerateTypedLiteral(DateTime.MinValue, kind, precision);
				case PrimitiveTypeKind.DateTimeOffset:
					return Literals.GenerateTypedLiteral(DateTimeOffset.MinValue, kind, precision);
				case PrimitiveTypeKind.Time:
					return Literals.GenerateTypedLiteral(TimeSpan.Zero, kind, precision);
				case PrimitiveTypeKind.Guid:
					return Literals.GenerateTypedLiteral(Guid.Empty, kind, precision);
				default:
					return null;
			}
		}

		protected virtual int GetColumnLength(ColumnDefinition column)
		{
			return 0;
		}

		/// <summary>
		/// inPrimaryKey is passed along for overrides; the base version lets NameFormatter decide
		/// from the column, the identity flag and the given store type.
		/// </summary>
		protected virtual string GetColumnStoreType(
			ColumnDefinition columnAttributes, bool inPrimaryKey, bool identity, string storeType)
		{
			return NameFormatter.GetStoreTypeName(columnAttributes, identity, storeType);
		}

		protected static PrimitiveTypeKind ToPrimitiveKind(PrimitiveTypeKind typeKind)
		{
			return typeKind;
		}

		protected ColumnDefinition CreateColumnModel(AddColumnOperation operation)
		{
			return BuildColumnModel(operation, operation.Schema, operation.Table, operation.Name, false);
		}

		protected ColumnDefinition CreateAlteredColumnModel(AlterColumnOperation operation)
		{
			return BuildColumnModel(operation, operation.Schema, operation.Table, operation.Name, false);
		}

		/// <summary>
		/// Copies the operation's column facts. SetColumnAttributeProperties then fills the store
		/// type and identity from the model, and the annotation check runs last. Each later step
		/// can only set IsIdentity to true, never clear it.
		/// </summary>
		protected ColumnDefinition BuildColumnModel(ColumnOperation operation, string schema, string table, string name, bool autodetectStoreType = false)
		{
			ColumnDefinition result = new ColumnDefinition();
			result.ColumnName = name;
			result.ClrType = operation.ClrType;
			// PrimitiveKind comes from the CLR type alone; it drives identity eligibility and
			// default literal generation.
			result.PrimitiveKind = TypeHelpers.GetPrimitiveKind(operation.ClrType);
			result.StoreType = operation.ColumnType;
			result.IsNullable = operation.IsNullable;
			result.MaxLength = operation.MaxLength;
			result.DefaultValue = operation.DefaultValue;
			result.DefaultSql = operation.DefaultValueSql;
			result.ComputedColumnSql = operation.ComputedColumnSql;
			result.IsStored = operation.IsStored;
			result.Annotations = operation.GetAnnotations();

			SetColumnAttributeProperties(result, schema, table, name, autodetectStoreType);
			ApplyIdentityAnnotation(result);
			return result;
		}

		private void ApplyIdentityAnnotation(ColumnDefinition columnAttributes)
		{
			// Does nothing unless a subclass returns a non-empty annotation name; the annotation's
			// value must be a boolean true to mark the column as identity.
			if (columnAttributes.Annotations != null && columnAttributes.Annotations.Any() && !string.IsNullOrEmpty(GetIdentityAnnotationName()))
			{
				Annotation identityMarker = columnAttributes.Annotations.FirstOrDefault(PropertyNameFilter);
				if (identityMarker != null && identityMarker.Value != null && identityMarker.Value is bool && (bool)identityMarker.Value)
				{
					columnAttributes.IsIdentity = true;
				}
			}
		}

		/// <summary>
		/// The base returns null, which turns off annotation-based identity detection.
		/// </summary>
		protected virtual string GetIdentityAnnotationName()
		{
			return null;
		}

		private void SetColumnAttributeProperties(ColumnDefinition columnAttributes, string schema,
			string table, string name, bool autodetectStoreType)
		{
			// With autodetectStoreType true, which is how old columns are built, the model lookup
			// is skipped and the synthetic property is always used.
			IProperty property = autodetectStoreType
				? null
				: GetPropertyNullable(schema, table, name);

			// A column with no mapped model property gets a ColumnPropertyConfig on the shared
			// synthetic entity type, so the type mapping source still has a property to work with.
			if (property == null)
			{
				if (_syntheticEntityType == null)
					_syntheticEntityType = new SyntheticEntityType(Model);
				property = new ColumnPropertyConfig(columnAttributes, _syntheticEntityType);
			}

			// An operation without a column type takes the store type from the mapping source.
			if (string.IsNullOrEmpty(columnAttributes.StoreType))
			{
				RelationalTypeMapping mapping;
				if (property != null)
					mapping = _typeMappingSource.GetMapping(property);
				else
					mapping = _typeMappingSource.GetMapping(columnAttributes.ClrType);

				columnAttributes.StoreType = mapping.StoreType;
			}
			else if (property != null)
			{
				// When the given store type is a case-insensitive prefix of the mapped one, the
				// mapped type replaces it. For example, "varchar" given and "varchar(100)" mapped
				// gives "varchar(100)"; an exact match or an unrelated name is kept as given.
				RelationalTypeMapping mapping = _typeMappingSource.GetMapping(property);
				string internalName = mapping.StoreType.ToLowerInvariant();
				string columnAttributeName = columnAttributes.StoreType.ToLowerInvariant();
				if (internalName != columnAttributeName && internalName.StartsWith(columnAttributeName))
					columnAttributes.StoreType = mapping.StoreType;
			}

			// Value generation on add marks the column as identity; IsIdentityColumn later decides
			// whether that leads to an identity column.
			if (property != null && property.ValueGenerated == ValueGenerated.OnAdd)
				columnAttributes.IsIdentity = true;
		}

		/// <summary>
		/// Searches all entity types mapped to the table and returns the first property whose
		/// column name matches exactly, so when several types share one table the first match wins.
		/// </summary>
		private IProperty GetPropertyNullable(string schema, string table, string name)
		{
			var entities = EntityTypes(schema, table);
			if (entities == null || !entities.Any())
				return null;
			return
				entities.SelectMany(entityType => entityType.GetProperties())
					.FirstOrDefault(property => property.GetColumnName() == name);
		}

		/// <summary>
		/// Schema and table are compared with ==, so a null schema matches only entity types whose
		/// schema is also null. It returns null, not an empty sequence, when there is no model.
		/// </summary>
		private IEnumerable<IEntityType> EntityTypes(string schema, string table)
		{
			if (Model == null)
				return null;
			return
				Model.GetEntityTypes().Where(
					entityType => entityType.GetSchema() == schema && entityType.GetTableName() == table);
		}

		protected virtual SqlActionBase GenerateCreateIndex(CreateIndexOperation operation)
		{
			IndexData indexData = MigrationOperationExtensions.ToIndexData(operation);
			return BuildIndex(indexData, operation.IsUnique);
		}

		/// <summary>
		/// Unique constraints are built as unique indexes, which is why GenerateCreateTable casts
		/// the result to AddIndexStatement.
		/// </summary>
		protected virtual SqlActionBase GenerateAddUniqueConstraint(AddUniqueConstraintOperation operation)
		{
			IndexData indexData = MigrationOperationExtensions.ToUniqueConstraintData(operation);
			return BuildIndex(indexData, true);
		}

		/// <summary>
		/// With qualified index table names, the index keeps the table's schema. Otherwise only the escaped
		/// bare table name is used.
		/// </summary>
		private AddIndexStatement BuildIndex(IndexData indexData, bool isUnique)
		{
			IndexDefinition createdIndexMetadata = Builders.CreateIndex();
			((NamedBase)createdIndexMetadata).Identifier = CreateIndexName(indexData, false);
			if (Settings.GetQualifyIndexTableName())
			{
				createdIndexMetadata.TableName = ParseQualifiedName(indexData.GetTable());
			}
			else
			{
				string schema, tableName;
				// The schema part is discarded here; only the bare table name is escaped.
				SplitNameForDisplay(indexData.GetTable(), out schema, out tableName);

				createdIndexMetadata.TableName = EscapeIdentifier(tableName);
			}
			createdIndexMetadata.IsUnique = isUnique;
			// Column order follows the operation, and each column is escaped with
			// EscapeIdentifier.
			createdIndexMetadata.Names = indexData.GetColumns().Select(EscapeIdentifier).ToList<string>();

			AddIndexStatement result = Statements.CreateAddIndexStatement();
			result.Index = createdIndexMetadata;
			return result;
		}

		/// <summary>
		/// The column list uses EscapeTableIdentifier rather than EscapeIdentifier, and it is set
		/// only when the drop data carries columns.
		/// </summary>
		protected virtual SqlActionBase GenerateDropIndex(DropIndexOperation operation)
		{
			IndexData metadataBuilder = MigrationOperationExtensions.ToDropIndexData(operation);
			DropIndexStatement dropIndexMetadata = DropIndexMetadata(metadataBuilder);
			if (metadataBuilder.GetColumns() != null)
				dropIndexMetadata.Columns = metadataBuilder.GetColumns().Select(EscapeTableIdentifier).ToList<string>();
			return dropIndexMetadata;
		}

		/// <summary>
		/// Shares the naming path with index drops but never sets a column list.
		/// </summary>
		protected virtual SqlActionBase GenerateDropUniqueConstraint(DropUniqueConstraintOperation operation)
		{
			IndexData metadataBuilder = MigrationOperationExtensions.ToDropUniqueConstraintData(operation);
			return DropIndexMetadata(metadataBuilder);
		}

		/// <summary>
		/// Records the table names on the statement through FormatTableName and builds the name
		/// with forDropIndex true, so DroppedIndexNameTakesTableSchema applies.
		/// </summary>
		private DropIndexStatement DropIndexMetadata(IndexData metadataBuilder)
		{
			DropIndexStatement dropIndexMetadata = Statements.CreateDropIndexStatement();
			dropIndexMetadata.TableName = FormatTableName(metadataBuilder.GetTable(), dropIndexMetadata);

			((NamedAction)dropIndexMetadata).ObjectName = CreateIndexName(metadataBuilder, true);
			return dropIndexMetadata;
		}

		private SqlActionBase GenerateRenameIndexOperation(MigrationOperation operation)
		{
			return GenerateRenameIndex((RenameIndexOperation)operation);
		}

		protected virtual SqlActionBase GenerateRenameIndex(RenameIndexOperation operation)
		{
			RenameIndexStatement renameIndexMetadata = Statements.CreateRenameIndexStatement();
			string tableName = !string.IsNullOrEmpty(operation.Schema) ? operation.Schema + "." + operation.Table : operation.Table;
			bool explicitName = true;

			string indexName;
			// With schema support on, the index name stays bare; otherwise the schema is put in
			// front so CreateIndexName can split it off and carry it along.
			if (ServiceRegistry.GetProviderSettings().Schema.GetEnabled())
			{
				indexName = operation.Name;
			}
			else
			{
				indexName = !string.IsNullOrEmpty(operation.Schema) ? operation.Schema + "." + operation.Name : operation.Name;
			}

			renameIndexMetadata.TableName = ParseQualifiedName(tableName);
			// explicitName is true for both names, so both go through the same shortening when
			// shortening is enabled.
			renameIndexMetadata.OldName = CreateIndexName(indexName, tableName, explicitName, false);
			renameIndexMetadata.NewName = CreateIndexName(operation.NewName, tableName, explicitName, false);
			return renameIndexMetadata;
		}

		/// <summary>
		/// The data's OmitSchema flag is passed as explicitName, so only names whose schema is
		/// omitted go through shortening.
		/// </summary>
		private string CreateIndexName(IndexData metadataBuilder, bool forDropIndex)
		{
			return CreateIndexName(metadataBuilder.GetName(), metadataBuilder.GetTable(), metadataBuilder.GetOmitSchema(), forDropIndex);
		}

		/// <summary>
		/// Splits the index name, optionally shortens and re-escapes it, optionally re-escapes its
		/// schema, and finally may put the table's schema in front. For example, with index IX_A,
		/// table sales.T and schema inheritance on, the result is the escaped schema sales, a dot,
		/// and IX_A.
		/// </summary>
		private string CreateIndexName(string indexName, string tableName, bool explicitName, bool forDropIndex)
		{
			string schema;
			string table;
			// schema receives the escaped schema of the index name or null; table receives the
			// bare index name part, not a table name.
			string result = ExtractName(indexName, out schema, out table);

			if (explicitName)
			{
				// The result differs from the input only when the DDL option ShortenNames is on
				// and the name exceeds the index length limit; only then is the result rebuilt.
				string newIndexName = ShortenObjectName(ObjectNamePrefixes.IndexPrefix, table, Settings.GetMaxIndexNameLength());

				if (newIndexName != table)
				{
					table = newIndexName;

					if (string.IsNullOrEmpty(schema))
						result = EscapeIdentifier(newIndexName);
					else
						result = schema + "." + EscapeIdentifier(newIndexName);
				}
			}

			// Splits the name again and re-escapes its schema part, dropping it when the display
			// rules say so.
			if (ServiceRegistry.GetDdlOptions().GetAddTableNameInDefaultIndexName())
			{
				string schemaName, strName;
				SplitNameForDisplay(result, out schemaName, out strName);
				if (!string.IsNullOrEmpty(schemaName))
					result = JoinQualifiedName(EscapeIdentifier(schemaName), strName);
				else
					result = strName;
			}

			// The && operator binds tighter than ||. The schema is inherited from the table when
			// either forDropIndex is false and IndexNameTakesTableSchema is on, or forDropIndex is
			// true and DroppedIndexNameTakesTableSchema is on.
			if (!forDropIndex && Settings.GetIndexNameTakesTableSchema() || forDropIndex && Settings.GetDroppedIndexNameTakesTableSchema())
			{
				string tableSchema, tableNameWithoutSchema;
				SplitNameForDisplay(tableName, out tableSchema, out tableNameWithoutSchema);
				// Inheritance happens only when the table has a schema and the index name has
				// none, so an explicit index schema is never replaced.
				if (!string.IsNullOrEmpty(tableSchema))
				{
					string newSchema, newTableName;
					SplitNameForDisplay(result, out newSchema, out newTableName);
					if (string.IsNullOrEmpty(newSchema))
					{
						if (result.EndsWith(newTableName))
							result = JoinQualifiedName(EscapeIdentifier(tableSchema), newTableName);
						else
							result = JoinQualifiedName(EscapeIdentifier(tableSchema), EscapeIdentifier(newTableName));
					}
				}
			}
			return result;
		}

		/// <summary>
		/// Unlike the inline key in GenerateCreateTable, this key always gets a constraint name,
		/// whatever OmitSchema says.
		/// </summary>
		protected virtual SqlActionBase GenerateAddPrimaryKey(AddPrimaryKeyOperation operation)
		{
			PrimaryKeyDefinition primaryKeyMetadata = Builders.CreatePrimaryKey();
			primaryKeyMetadata.TableName = FormatTableName(JoinQualifiedName(operation.Schema, operation.Table), null);
			primaryKeyMetadata.Identifier = CreateConstraintName(MigrationOperationExtensions.ToPrimaryKeyData(operation));
			primaryKeyMetadata.Names = operation.Columns.Select(EscapeIdentifier).ToList<string>();
			AddPrimaryKeyStatement requestMetadata = Statements.CreateAddPrimaryKeyStatement();
			requestMetadata.PrimaryKey = primaryKeyMetadata;
			return requestMetadata;
		}

		/// <summary>
		/// Formats the bare table first; when the statement reports no source name afterwards, the
		/// operation has a schema, and the table contains no dot, the table is formatted again with
		/// the schema in front.
		/// </summary>
		protected virtual SqlActionBase GenerateDropPrimaryKey(DropPrimaryKeyOperation operation)
		{
			PrimaryKeyOperationData keyMetadataBuilder = MigrationOperationExtensions.ToDropPrimaryKeyData(operation);
			DropPrimaryKeyStatement dropPrimaryKeyMetadata = Statements.CreateDropPrimaryKeyStatement();
			dropPrimaryKeyMetadata.OmitSchema = keyMetadataBuilder.GetOmitSchema();
			((NamedAction)dropPrimaryKeyMetadata).ObjectName = CreateConstraintName(keyMetadataBuilder);
			dropPrimaryKeyMetadata.TableName = FormatTableName(operation.Table, dropPrimaryKeyMetadata);
			if (string.IsNullOrEmpty(dropPrimaryKeyMetadata.GetSourceName())
				&& !string.IsNullOrEmpty(operation.Schema) && !operation.Table.Contains('.'))
				dropPrimaryKeyMetadata.TableName = FormatTableName(operation.Schema + "." + operation.Table, dropPrimaryKeyMetadata);
			return dropPrimaryKeyMetadata;
		}

		/// <summary>
		/// The schema prefix is removed when RemoveSchemaFromDefaultConstraintName is on. The name
		/// is then shortened by the limit in the settings and escaped last.
		/// </summary>
		private string CreateConstraintName(PrimaryKeyOperationData keyData)
		{
			string result = keyData.GetName();

			// For example, with table sales.Orders, name PK_sales.Orders and an
			// EscapeTableIdentifier that leaves sales unchanged, removing "sales." gives PK_Orders
			// before shortening.
			if (keyData.GetOmitSchema() && ServiceRegistry.GetDdlOptions().GetRemoveSchemaFromDefaultConstraintName() && keyData.GetTable().Contains('.') && result.Contains(keyData.GetTable()))
				result = ExtractNameWithoutTableName(keyData.GetTable(), result);

			result = ShortenObjectName(ObjectNamePrefixes.PrimaryKeyPrefix, result, Settings.GetMaxConstraintNameLength());
			return EscapeIdentifier(result);
		}

		/// <summary>
		/// The dependent table goes through ParseQualifiedName without name mapping; the principal
		/// table is qualified or bare depending on the QualifyPrincipalTableName setting.
		/// </summary>
		protected virtual SqlActionBase GenerateAddForeignKey(AddForeignKeyOperation operation)
		{
			ForeignKeyData metadataBuilder = MigrationOperationExtensions.ToForeignKeyData(operation);
			ForeignKeyDefinition items = Builders.CreateForeignKey();
			items.TableName = ParseQualifiedName(metadataBuilder.GetTable());
			items.Identifier = CreateConstraintName(metadataBuilder);
			if (metadataBuilder.GetColumns() != null)
				((NameListEntity)items).Names = metadataBuilder.GetColumns().Select(s => EscapeIdentifier(s)).ToList<string>();
			if (Settings.GetQualifyPrincipalTableName())
			{
				items.PrincipalTable = ParseQualifiedName(metadataBuilder.GetPrincipalTable());
			}
			else
			{
				string schema, tableName;
				SplitNameForDisplay(metadataBuilder.GetPrincipalTable(), out schema, out tableName);
				items.PrincipalTable = EscapeIdentifier(tableName);
			}
			items.PrincipalColumns = operation.PrincipalColumns.Select(EscapeIdentifier).ToList<string>();
			items.OnDelete = GetReferentialAction(operation);
			AddForeignKeyStatement result = Statements.CreateAddForeignKeyStatement();
			result.ForeignKey = items;
			return result;
		}

		/// <summary>
		/// Maps each EF Core referential action to the matching ForeignKeyAction; any other value
		/// becomes NoAction.
		/// </summary>
		protected virtual ForeignKeyAction GetReferentialAction(AddForeignKeyOperation operation)
		{
			switch (operation.OnDelete)
			{
				case ReferentialAction.NoAction:
					return ForeignKeyAction.NoAction;
				case ReferentialAction.Cascade:
					return ForeignKeyAction.Cascade;
				case ReferentialAction.Restrict:
					return ForeignKeyAction.Restrict;
				case ReferentialAction.SetNull:
					return ForeignKeyAction.SetNull;
				case ReferentialAction.SetDefault:
					return ForeignKeyAction.SetDefault;
				default:
					return ForeignKeyAction.NoAction;
			}
		}

		/// <summary>
		/// Records names on the statement through FormatTableName; dropped columns use
		/// EscapeTableIdentifier, as index drops do.
		/// </summary>
		protected virtual SqlActionBase GenerateDropForeignKey(DropForeignKeyOperation operation)
		{
			ForeignKeyData metadataBuilder = MigrationOperationExtensions.ToDropForeignKeyData(operation);
			DropForeignKeyStatement dropForeignKeyMetadata = Statements.CreateDropForeignKeyStatement();
			dropForeignKeyMetadata.OmitSchema = metadataBuilder.GetOmitSchema();
			dropForeignKeyMetadata.TableName = FormatTableName(metadataBuilder.GetTable(), dropForeignKeyMetadata);
			((NamedAction)dropForeignKeyMetadata).ObjectName = CreateConstraintName(metadataBuilder);
			if (metadataBuilder.GetColumns() != null)
				dropForeignKeyMetadata.Columns = metadataBuilder.GetColumns().Select(EscapeTableIdentifier).ToList<string>();
			return dropForeignKeyMetadata;
		}

		/// <summary>
		/// Removes the schema prefix of both the dependent and the principal table when each is
		/// qualified and appears in the name, then shortens with the foreign key prefix and
		/// escapes.
		/// </summary>
		private string CreateConstraintName(ForeignKeyData metadataBuilder)
		{
			string name = metadataBuilder.GetName();

			if (metadataBuilder.GetOmitSchema() && ServiceRegistry.GetDdlOptions().GetRemoveSchemaFromDefaultConstraintName())
			{
				// SplitName throws on names with more than one dot, so this step runs only for
				// two-part names.
				if (metadataBuilder.GetTable().Contains('.') && name.Contains(metadataBuilder.GetTable()))
					name = ExtractNameWithoutTableName(metadataBuilder.GetTable(), name);
				if (!string.IsNullOrEmpty(metadataBuilder.GetPrincipalTable())
					&& metadataBuilder.GetPrincipalTable().Contains('.')
					&& name.Contains(metadataBuilder.GetPrincipalTable()))
					name = ExtractNameWithoutTableName(metadataBuilder.GetPrincipalTable(), name);
			}

			name = ShortenObjectName(ObjectNamePrefixes.ForeignKeyPrefix, name, Settings.GetMaxConstraintNameLength());
			return EscapeIdentifier(name);
		}

		/// <summary>
		/// FormatQualifiedName turns off the history-table substitution and records no name
		/// mapping.
		/// </summary>
		protected virtual SqlActionBase GenerateCreateSequence(CreateSequenceOperation operation)
		{
			SequenceDefinition sequenceMetadata = Builders.CreateSequence();
			((NamedBase)sequenceMetadata).Identifier = FormatQualifiedName(operation.Schema, operation.Name);
			sequenceMetadata.StartValue = operation.StartValue;
			sequenceMetadata.CacheSize = operation.IncrementBy;
			sequenceMetadata.IsCyclic = operation.IsCyclic;
			sequenceMetadata.MinValue = operation.MinValue;
			sequenceMetadata.MaxValue = operation.MaxValue;
			CreateSequenceStatement requestMetadata = Statements.CreateCreateSequenceStatement();
			requestMetadata.Sequence = sequenceMetadata;
			return requestMetadata;
		}

		protected virtual SqlActionBase GenerateAlterSequence(AlterSequenceOperation operation)
		{
			SequenceDefinition sequenceMetadata = Builders.CreateSequence();
			((NamedBase)sequenceMetadata).Identifier = FormatQualifiedName(operation.Schema, operation.Name);
			sequenceMetadata.CacheSize = operation.IncrementBy;
			sequenceMetadata.IsCyclic = operation.IsCyclic;
			sequenceMetadata.MinValue = operation.MinValue;
			sequenceMetadata.MaxValue = operation.MaxValue;
			AlterSequenceStatement requestMetadata = Statements.CreateAlterSequenceStatement();
			requestMetadata.Sequence = sequenceMetadata;
			return requestMetadata;
		}

		/// <summary>
		/// A missing start value becomes 0 through GetValueOrDefault.
		/// </summary>
		protected virtual SqlActionBase GenerateRestartSequence(RestartSequenceOperation operation)
		{
			SequenceDefinition sequenceMetadata = Builders.CreateSequence();
			((NamedBase)sequenceMetadata).Identifier = FormatQualifiedName(operation.Schema, operation.Name);
			sequenceMetadata.StartValue = operation.StartValue.GetValueOrDefault();
			RestartSequenceStatement requestMetadata = Statements.CreateRestartSequenceStatement();
			requestMetadata.Sequence = sequenceMetadata;
			return requestMetadata;
		}

		protected virtual SqlActionBase GenerateDropSequence(DropSequenceOperation operation)
		{
			DropSequenceStatement dropSequenceMetadata = Statements.CreateDropSequenceStatement();
			dropSequenceMetadata.ObjectName = FormatQualifiedName(operation.Schema, operation.Name);
			return dropSequenceMetadata;
		}

		/// <summary>
		/// The SQL text is passed through unchanged; only the transaction suppression flag is
		/// forwarded.
		/// </summary>
		protected virtual SqlActionBase GenerateSql(SqlOperation operation)
		{
			RawSqlStatement scriptMetadata = Statements.CreateRawSqlStatement();
			scriptMetadata.Sql = operation.Sql;
			scriptMetadata.SuppressTransaction(operation.SuppressTransaction);
			return scriptMetadata;
		}

		/// <summary>
		/// Returning null makes GenerateCommand add nothing for schema creation unless a subclass
		/// overrides this.
		/// </summary>
		protected virtual SqlActionBase GenerateEnsureSchema(EnsureSchemaOperation operation)
		{
			return null;
		}

		/// <summary>
		/// Any DropSchema operation aborts Generate unless a subclass overrides this.
		/// </summary>
		protected virtual SqlActionBase GenerateDropSchema(DropSchemaOperation operation)
		{
			throw new InvalidOperationException("Unsupported migration operation 'DropSchema'.");
		}

		protected virtual SqlActionBase GenerateInsertData(InsertDataOperation operation)
		{
			// Rejects a blank table and a values array with zero rows or zero columns before any
			// statement is created.
			if (string.IsNullOrWhiteSpace(operation.Table))
				throw new InvalidOperationException("Empty Table argument of InsertData operation.");
			if (operation.Values == null || operation.Values.GetLength(0) == 0 || operation.Values.GetLength(1) == 0)
				throw new InvalidOperationException("Empty Values argument of InsertData operation.");

			InsertDataStatement dmlCommand = Statements.CreateInsertDataStatement();

			string tableName;
			((NamedReferenceBase)dmlCommand).ReferenceName = QuoteTableName(operation.Schema, operation.Table, out tableName);

			// Columns are optional here, unlike in UpdateData, so a statement may carry values
			// only.
			if (operation.Columns != null)
			{
				dmlCommand.Columns = Quote(operation.Columns);
			}

			dmlCommand.Values = Quote(operation.Values);
			return dmlCommand;
		}

		/// <summary>
		/// Requires a table, key columns, key values, columns and values, and the same number of
		/// rows in Values and KeyValues. For example, Values of object[2,3] with KeyValues of
		/// object[3,1] throws.
		/// </summary>
		protected virtual SqlActionBase GenerateUpdateData(UpdateDataOperation operation)
		{
			if (string.IsNullOrWhiteSpace(operation.Table))
				throw new InvalidOperationException("Empty Table argument of UpdateData operation.");
			if (operation.KeyColumns == null || operation.KeyColumns.Length == 0)
				throw new InvalidOperationException("Empty KeyColumns argument of UpdateData operation.");
			if (operation.KeyValues == null || operation.KeyValues.GetLength(0) == 0 || operation.KeyValues.GetLength(1) == 0)
				throw new InvalidOperationException("Empty KeyValues argument of UpdateData operation.");
			if (operation.Columns == null || operation.Columns.Length == 0)
				throw new InvalidOperationException("Empty Columns argument of UpdateData operation.");
			if (operation.Values == null || operation.Values.GetLength(0) == 0 || operation.Values.GetLength(1) == 0)
				throw new InvalidOperationException("Empty Values argument of UpdateData operation.");
			if (operation.Values.GetLength(0) != operation.KeyValues.GetLength(0))
				throw new InvalidOperationException($"The length of the first array dimension is different for Values (object[{operation.Values.GetLength(0)},{operation.Values.GetLength(1)}]) and KeyValues (object[{operation.KeyValues.GetLength(0)},{operation.KeyValues.GetLength(1)}]) arguments of UpdateData operation. They must have the same length of the first dimension.");

			UpdateDataStatement dmlCommand = Statements.CreateUpdateDataStatement();

			string tableName;
			((NamedReferenceBase)dmlCommand).ReferenceName = QuoteTableName(operation.Schema, operation.Table, out tableName);
			dmlCommand.Columns = Quote(operation.Columns);
			dmlCommand.KeyColumns = Quote(operation.KeyColumns);
			dmlCommand.Values = Quote(operation.Values);
			dmlCommand.KeyValues = Quote(operation.KeyValues);
			return dmlCommand;
		}

		/// <summary>
		/// Requires a table, key columns and non-empty key values; all row values are turned into
		/// literals.
		/// </summary>
		protected virtual SqlActionBase GenerateDeleteData(DeleteDataOperation operation)
		{
			if (string.IsNullOrWhiteSpace(operation.Table))
				throw new InvalidOperationException("Empty Table argument of DeleteData operation.");
			if (operation.KeyColumns == null || operation.KeyColumns.Length == 0)
				throw new InvalidOperationException("Empty KeyColumns argument of DeleteData operation.");
			if (operation.KeyValues == null || operation.KeyValues.GetLength(0) == 0 || operation.KeyValues.GetLength(1) == 0)
				throw new InvalidOperationException("Empty KeyValues argument of DeleteData operation.");

			DeleteDataStatement dmlCommand = Statements.CreateDeleteDataStatement();

			string tableName;
			((NamedReferenceBase)dmlCommand).ReferenceName = QuoteTableName(operation.Schema, operation.Table, out tableName);
			dmlCommand.KeyColumns = Quote(operation.KeyColumns);
			dmlCommand.KeyValues = Quote(operation.KeyValues);
			return dmlCommand;
		}

		/// <summary>
		/// Treats each entry as an identifier and escapes it; it is not a value literal.
		/// </summary>
		private string[] Quote(string[] arguments)
		{
			return arguments.Select(EscapeIdentifier).ToArray();
		}

		/// <summary>
		/// Keeps the two-dimensional shape, so row i, column j of the output is the literal for the
		/// same cell of the input.
		/// </summary>
		private string[,] Quote(object[,] multiValues)
		{
			string[,] result = new string[multiValues.GetLength(0), multiValues.GetLength(1)];
			for (int i = 0; i < multiValues.GetLength(0); i++)
			{
				for (int j = 0; j < multiValues.GetLength(1); j++)
				{
					object value = multiValues[i, j];
					result[i, j] = Quote(value);
				}
			}
			return result;
		}

		/// <summary>
		/// Null and DBNull both become the bare keyword NULL; any other value goes to the untyped
		/// GenerateLiteral, unlike defaults, which use the typed form.
		/// </summary>
		private string Quote(object value)
		{
			if (value == null ||
				value == DBNull.Value)
				return "NULL";

			return Literals.GenerateLiteral(value);
		}

		/// <summary>
		/// Splits with the display rules and returns the escaped, rejoined name; the separate parts
		/// are discarded.
		/// </summary>
		protected string ParseQualifiedName(string fullName)
		{
			string schemaName, strName;
			return ExtractName(fullName, out schemaName, out strName);
		}

		/// <summary>
		/// Entry point for table names that may be the migrations history table; replacement is
		/// turned on.
		/// </summary>
		protected string FormatTableName(string fullName, INameMappings request)
		{
			return FormatTableName(fullName, request, true);
		}

		protected string FormatQualifiedName(string schema, string name)
		{
			string fullName = JoinQualifiedName(schema, name);
			return FormatTableName(fullName, null, false);
		}

		/// <summary>
		/// Splits with the display rules, swaps the history table name for its base name when the
		/// script options ask for explicit default names and the defaults handle that table, then
		/// escapes and joins. The swap compares the split name part, after EscapeTableIdentifier.
		/// </summary>
		private string FormatTableName(string fullName, INameMappings request, bool replaceHistoryTable)
		{
			string withoutQuoting, schema, clearTableName;
			SplitNameForDisplay(fullName, out schema, out clearTableName);
			if (replaceHistoryTable && ServiceRegistry.GetScriptOptions().UseExplicitDefaultName && MigrationsHistoryDefaults.HandlesHistoryTable && clearTableName == MigrationsHistoryDefaults.HistoryTableName)
			{
				clearTableName = MigrationsHistoryDefaults.HistoryTableBaseName;
			}

			string result = QuoteTableName(schema, clearTableName, out withoutQuoting);
			if (request != null)
			{
				// The mapping receives the EscapeIdentifier form of the schema, or null, as source
				// name; the split schema as target name; and the bare table name after any history
				// swap as prefix.
				request.SetSourceName(withoutQuoting);
				request.SetTargetName(schema);
				request.SetPrefix(clearTableName);
			}
			return result;
		}

		/// <summary>
		/// Returns the escaped full name; quotedSchema gets the escaped schema or null, and name
		/// gets the bare name part.
		/// </summary>
		private string ExtractName(string fullName, out string quotedSchema, out string name)
		{
			string schema;
			SplitNameForDisplay(fullName, out schema, out name);
			return QuoteTableName(schema, name, out quotedSchema);
		}

		/// <summary>
		/// withoutQuoting receives the escaped schema, not the table, and is null when there is no
		/// schema.
		/// </summary>
		private string QuoteTableName(string schema, string clearTableName, out string withoutQuoting)
		{
			if (!string.IsNullOrEmpty(schema))
			{
				withoutQuoting = EscapeIdentifier(schema);
			}
			else
			{
				withoutQuoting = null;
			}
			return JoinQualifiedName(withoutQuoting, EscapeIdentifier(clearTableName));
		}

		/// <summary>
		/// For example, (s, t) gives s.t, (null, t) gives t, and (s, empty) gives an empty string,
		/// because the schema is dropped when the name is empty.
		/// </summary>
		protected string JoinQualifiedName(string schema, string clearTableName)
		{
			if (string.IsNullOrEmpty(clearTableName))
				return string.Empty;

			if (string.IsNullOrEmpty(schema))
				return clearTableName;
			return schema + "." + clearTableName;
		}

		/// <summary>
		/// Splits a name and then drops the schema when the script options ignore schema
		/// names, or when it asks to remove the default schema and the schema equals the default
		/// one. Callers that pass the result on must allow for a null schema.
		/// </summary>
		protected void SplitNameForDisplay(string fullName, out string schema, out string table)
		{
			SplitName(fullName, out schema, out table);

			// && binds tighter than ||, so IgnoreSchemaName alone drops any schema, while
			// IgnoreDboSchemaName drops only a schema equal to the default.
			if (ServiceRegistry.GetScriptOptions().IgnoreSchemaName ||
				ServiceRegistry.GetScriptOptions().IgnoreDboSchemaName && schema == MigrationsHistoryDefaults.DefaultSchema)
				schema = null;
		}

		/// <summary>
		/// For example, sales.Orders yields schema sales and name Orders, each passed through
		/// EscapeTableIdentifier; a name without a dot yields a null schema. A null or empty name
		/// is returned unescaped. Three or more parts, or a leading or trailing dot, throw.
		/// </summary>
		protected void SplitName(string fullName, out string schema, out string name)
		{
			schema = null;
			name = fullName;

			if (string.IsNullOrEmpty(fullName))
				return;

			int dotPos = fullName.IndexOf('.');
			if (dotPos < 0)
			{
				name = EscapeTableIdentifier(fullName);
				return;
			}
			int lastDotPos = fullName.LastIndexOf('.');
			if (dotPos != lastDotPos)
				throw new InvalidOperationException(string.Format("The multi-part identifier '{0}' could not be used. Use two-part identifier instead.", fullName));

			if (dotPos == 0 || dotPos == fullName.Length - 1)
				throw new InvalidOperationException(string.Format("Invalid multi-part identifier '{0}'.", fullName));

			schema = EscapeTableIdentifier(fullName.Substring(0, dotPos));
			name = EscapeTableIdentifier(fullName.Substring(dotPos + 1, fullName.Length - dotPos - 1));
		}

		/// <summary>
		/// Callers pass only names containing a dot, so schema is set here; Replace removes every
		/// occurrence of that schema followed by a dot.
		/// </summary>
		private string ExtractNameWithoutTableName(string tableName, string constraintName)
		{
			string schema, clearTableName;
			SplitName(tableName, out schema, out clearTableName);
			return constraintName.Replace(schema + ".", string.Empty);
		}

		/// <summary>
		/// When ShortenNames is off, the name is returned unchanged whatever its length.
		/// </summary>
		protected string ShortenObjectName(string prefix, string name, int maxLength)
		{
			if (ServiceRegistry.GetDdlOptions().ShortenNames)
				return EntityDatabaseCreator.ShortenName(prefix, name, maxLength);
			return name;
		}

		/// <summary>
		/// Set by the constructor and replaced by DateTime.Now after a Generate call during which
		/// it did not change.
		/// </summary>
		internal DateTime Timestamp { get; set; }

		internal bool HasPendingIdentity { get; set; }

		protected bool OperationKindResolver { get; private set; }

		protected bool AllowIdentityColumns { get; private set; }

		/// <summary>
		/// Cleared at the start of every Generate; GenerateCommand appends one entry per operation
		/// that produced a command.
		/// </summary>
		protected List<SqlActionBase> Commands { get; private set; }

		protected ProviderVersionBase Options { get; private set; }

		protected LiteralGenerator Literals { get; private set; }

		protected DevartTypeMappingSource NameFormatter { get; private set; }

		protected OptionsBase Settings { get; private set; }

		protected DbObjectFactory Builders { get; private set; }

		protected DbActionFactory Statements { get; private set; }

		/// <summary>
		/// May be null, in which case Generate skips validation.
		/// </summary>
		protected IdentifierLengthValidator LengthValidator { get; private set; }

		protected IModel Model { get; private set; }

		/// <summary>
		/// Reads the name from the provider options on each access.
		/// </summary>
		protected string DefaultSchema
		{
			get
			{
				return Options.GetName();
			}
		}

		/// <summary>
		/// Used as the FirstOrDefault predicate; it calls GetIdentityAnnotationName for each
		/// annotation and compares names exactly.
		/// </summary>
		private bool PropertyNameFilter(Annotation annotation)
		{
			return annotation.Name == GetIdentityAnnotationName();
		}
	}
} // Devart.Common.Entity.Migrations
