using System;
namespace Devart.Common.Entity
{
	/// <summary>
	/// Holds per-column flags and texts. Identifier hides the one on NamedBase, so code that sees
	/// this object as a NamedBase reads and writes a separate field.
	/// </summary>
	internal class TableColumn : NamedBase
	{
		private bool _IsNullable;
		private bool _IsUnique;
		private bool _IsIndexed;
		private bool _IsAutoIncrement;
		private string _Name;
		private string _Caption;
		private string _Description;
		private string _DefaultValue;
		private string _Comment;
		private string _Identifier;

		protected TableColumn()
		{
		}

		/// <summary>
		/// Creation goes through this factory method because the constructor is protected. The
		/// Obsolete attribute warns any direct caller.
		/// </summary>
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

		public bool IsUnique
		{
			get
			{
				return this._IsUnique;
			}
			set
			{
				this._IsUnique = value;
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

		public string Name
		{
			get
			{
				return this._Name;
			}
			set
			{
				this._Name = value;
			}
		}

		public string Caption
		{
			get
			{
				return this._Caption;
			}
			set
			{
				this._Caption = value;
			}
		}

		public string Description
		{
			get
			{
				return this._Description;
			}
			set
			{
				this._Description = value;
			}
		}

		public string DefaultValue
		{
			get
			{
				return this._DefaultValue;
			}
			set
			{
				this._DefaultValue = value;
			}
		}

		public string Comment
		{
			get
			{
				return this._Comment;
			}
			set
			{
				this._Comment = value;
			}
		}

		/// <summary>
		/// 'new' hides NamedBase.Identifier rather than overriding it, so the value you get depends
		/// on the static type of the reference.
		/// </summary>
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
