/*
 * Gathers a table's columns, key, foreign keys and unique constraints, plus the source, target and
 * prefix names used for name mapping. Construction is the one step that reaches outside the
 * object: it asks ServiceRegistry for provider settings, so those must be available before any
 * instance, SQLite subclass included, is created.
 */
using System;
using System.Collections.Generic;

namespace Devart.Common.Entity
{
	/// <summary>
	/// Table schema. Columns always starts as an empty list. ForeignKeys, UniqueConstraints and Key stay null
	/// until they are assigned.
	/// </summary>
	internal class TableDefinition : NamedBase, INameMappings
	{
		private List<TableColumn> _Columns;
		private PrimaryKeyDefinition _Key;
		private List<ForeignKeyDefinition> _ForeignKeys;
		private List<IndexDefinition> _UniqueConstraints;
		private string _SourceName;
		private string _TargetName;
		private string _Prefix;
		/// <summary>
		/// Backs the Identifier that hides NamedBase's; a reference typed as NamedBase reads the
		/// other, separate field.
		/// </summary>
		private string _Identifier;

		protected TableDefinition()
		{
			this.Columns = new List<TableColumn>();
			// This Identifier starts as the provider's TableExtraSyntax, not as a table name.
			this.Identifier = ServiceRegistry.GetProviderSettings().TableExtraSyntax;
		}

		[Obsolete("Do not use this constructor explicitly. Use DbObjectFactory for creating an instance of this class.")]
		public static TableDefinition Create()
		{
			return new TableDefinition();
		}

		public List<TableColumn> Columns
		{
			get
			{
				return this._Columns;
			}
			// Private setter: callers add or remove columns but cannot swap the list or set it to
			// null.
			private set
			{
				this._Columns = value;
			}
		}

		public  PrimaryKeyDefinition Key
		{
			get
			{
				return this._Key;
			}
			set
			{
				this._Key = value;
			}
		}

		public List<ForeignKeyDefinition> ForeignKeys
		{
			get
			{
				return this._ForeignKeys;
			}
			set
			{
				this._ForeignKeys = value;
			}
		}

		public List<IndexDefinition> UniqueConstraints
		{
			get
			{
				return this._UniqueConstraints;
			}
			set
			{
				this._UniqueConstraints = value;
			}
		}

		public string GetSourceName()
		{
			return this._SourceName;
		}

		public void SetSourceName(string value)
		{
			this._SourceName = value;
		}

		public string GetTargetName()
		{
			return this._TargetName;
		}

		public void SetTargetName(string value)
		{
			this._TargetName = value;
		}

		public string GetPrefix()
		{
			return this._Prefix;
		}

		public void SetPrefix(string value)
		{
			this._Prefix = value;
		}

		public new string Identifier
		{
			get
			{
				return this._Identifier;
			}
			set
			{
				this._Identifier = value;
			}
		}
	}
}
