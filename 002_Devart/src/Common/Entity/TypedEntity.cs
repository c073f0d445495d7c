namespace Devart.Common.Entity
{
	/// <summary>
	/// Adds its own Identifier field, which hides the NamedBase one for every subclass.
	/// </summary>
	internal abstract class TypedEntity : NamedBase
	{
		private string _Identifier;

		public TypedEntity ()
		{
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
