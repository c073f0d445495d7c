using System;
using System.Collections.Generic;

namespace Devart.Common.Entity
{
	/// <summary>
	/// Named object with a list of names, an optional schema and key names, plus source, target and
	/// prefix names for INameMappings.
	/// </summary>
	internal class EntityDefinition : NameListEntity, INameMappings
	{
		private string _Schema;
		/// <summary>
		/// Starts as null; callers must assign a list before adding to it.
		/// </summary>
		private List<string> _KeyNames;
		private ForeignKeyAction _PrimaryKey;
		private ForeignKeyAction _ForeignKey;
		private string _SourceName;
		private string _TargetName;
		private string _Prefix;

		protected EntityDefinition()
		{
		}

		/// <summary>
		/// The constructor is protected, so instances come only from this method or from
		/// subclasses.
		/// </summary>
		[Obsolete("Do not use this constructor explicitly. Use DbObjectFactory for creating an instance of this class.")]
		public static EntityDefinition Create()
		{
			return new EntityDefinition();
		}

		public string Schema
		{
			get
			{
				return this._Schema;
			}
			set
			{
				this._Schema = value;
			}
		}

		public List<string> KeyNames
		{
			get
			{
				return this._KeyNames;
			}
			set
			{
				this._KeyNames = value;
			}
		}

		public ForeignKeyAction PrimaryKey
		{
			get
			{
				return this._PrimaryKey;
			}
			set
			{
				this._PrimaryKey = value;
			}
		}

		public ForeignKeyAction ForeignKey
		{
			get
			{
				return this._ForeignKey;
			}
			set
			{
				this._ForeignKey = value;
			}
		}

		/// <summary>
		/// The source, target and prefix names are plain get and set pairs with no checks; null is
		/// stored as given.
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
