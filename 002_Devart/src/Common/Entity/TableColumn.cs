/*
 * Describes one column as plain settings, with nothing validated or derived. Every flag starts
 * false and every text null, so a new column counts as not nullable, not identity, not indexed and
 * not auto-increment until those are set.
 */
using System;
namespace Devart.Common.Entity
{
	/// <summary>
	/// Holds per-column flags and texts; the column name is the Identifier on NamedBase.
	/// </summary>
	internal class TableColumn : NamedBase
	{
		private bool _IsNullable;
		private bool _IsIdentity;
		private bool _IsIndexed;
		private bool _IsAutoIncrement;
		/// <summary>
		/// StoreType and DefaultSql are free text; no member here checks or quotes them.
		/// </summary>
		private string _StoreType;
		private string _DefaultSql;
		/// <summary>
		/// The constraint names and check texts are independent strings; setting CheckExpression
		/// does not fill CheckConstraintName or CheckCondition.
		/// </summary>
		private string _NotNullConstraintName;
		private string _CheckConstraintName;
		private string _CheckExpression;
		private string _CheckCondition;

		/// <summary>
		/// Protected so outside code gets instances through Create, which is marked Obsolete to
		/// steer callers to DbObjectFactory.
		/// </summary>
		protected TableColumn()
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbObjectFactory for creating an instance of this class.")]
		public static TableColumn Create()
		{
			return new TableColumn();
		}

		public bool IsNullable
		{
			get
			{
				return this._IsNullable;
			}
			set
			{
				this._IsNullable = value;
			}
		}

		public bool IsIdentity
		{
			get
			{
				return this._IsIdentity;
			}
			set
			{
				this._IsIdentity = value;
			}
		}

		public bool IsIndexed
		{
			get
			{
				return this._IsIndexed;
			}
			set
			{
				this._IsIndexed = value;
			}
		}

		public bool IsAutoIncrement
		{
			get
			{
				return this._IsAutoIncrement;
			}
			set
			{
				this._IsAutoIncrement = value;
			}
		}

		public string StoreType
		{
			get
			{
				return this._StoreType;
			}
			set
			{
				this._StoreType = value;
			}
		}

		public string DefaultSql
		{
			get
			{
				return this._DefaultSql;
			}
			set
			{
				this._DefaultSql = value;
			}
		}

		public string NotNullConstraintName
		{
			get
			{
				return this._NotNullConstraintName;
			}
			set
			{
				this._NotNullConstraintName = value;
			}
		}

		public string CheckConstraintName
		{
			get
			{
				return this._CheckConstraintName;
			}
			set
			{
				this._CheckConstraintName = value;
			}
		}

		public string CheckExpression
		{
			get
			{
				return this._CheckExpression;
			}
			set
			{
				this._CheckExpression = value;
			}
		}

		public string CheckCondition
		{
			get
			{
				return this._CheckCondition;
			}
			set
			{
				this._CheckCondition = value;
			}
		}
	}
}
