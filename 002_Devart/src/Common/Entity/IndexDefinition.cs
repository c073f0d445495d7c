using System;
namespace Devart.Common.Entity
{
	/// <summary>
	/// A named index over a list of names. IsUnique defaults to false, so new indexes are not
	/// unique unless it is set.
	/// </summary>
	internal class IndexDefinition : NameListEntity
	{
		private bool _IsUnique;
		private string _Identifier;

		protected IndexDefinition()
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbObjectFactory for creating an instance of this class.")]
		public static IndexDefinition Create()
		{
			return new IndexDefinition();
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

		/// <summary>
		/// Hides the Identifier of NamedBase; each keeps its own field.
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
