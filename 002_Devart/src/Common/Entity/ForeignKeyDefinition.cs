/*
 * Carries one foreign key as plain data: the inherited Names list holds the referencing columns
 * and TableName the owning table, while the principal side and the two referential actions sit in
 * their own fields. Nothing validates or cross-checks them; Names starts empty, but PrincipalTable
 * and PrincipalColumns stay null until assigned.
 */
using System;
using System.Collections.Generic;

namespace Devart.Common.Entity
{
	/// <summary>
	/// Named foreign key with its column names, the principal table and columns, the ON DELETE and
	/// ON UPDATE actions, plus source, target and prefix names for INameMappings.
	/// </summary>
	internal class ForeignKeyDefinition : NameListEntity, INameMappings
	{
		private string _PrincipalTable;
		private List<string> _PrincipalColumns;
		private ForeignKeyAction _OnUpdate;
		private ForeignKeyAction _OnDelete;
		private string _SourceName;
		private string _TargetName;
		private string _Prefix;

		/// <summary>
		/// Protected so that instances come from Create, whose Obsolete attribute steers callers to
		/// DbObjectFactory instead.
		/// </summary>
		protected ForeignKeyDefinition()
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbObjectFactory for creating an instance of this class.")]
		public static ForeignKeyDefinition Create()
		{
			return new ForeignKeyDefinition();
		}

		public string PrincipalTable
		{
			get
			{
				return this._PrincipalTable;
			}
			set
			{
				this._PrincipalTable = value;
			}
		}

		public List<string> PrincipalColumns
		{
			get
			{
				return this._PrincipalColumns;
			}
			set
			{
				this._PrincipalColumns = value;
			}
		}

		/// <summary>
		/// OnUpdate and OnDelete hold the enum's default value until set.
		/// </summary>
		public ForeignKeyAction OnUpdate
		{
			get
			{
				return this._OnUpdate;
			}
			set
			{
				this._OnUpdate = value;
			}
		}

		public ForeignKeyAction OnDelete
		{
			get
			{
				return this._OnDelete;
			}
			set
			{
				this._OnDelete = value;
			}
		}

		/// <summary>
		/// The source, target and prefix names use Get/Set method pairs rather than properties;
		/// each one just stores or returns its field.
		/// </summary>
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
	}
}
