namespace Devart.Common.Entity
{
	/// <summary>
	/// Adds the name of the table the entity (key, index or trigger) belongs to.
	/// </summary>
	internal abstract class TypedEntity : NamedBase
	{
		private string _TableName;

		public TypedEntity ()
		{
		}

		public string TableName
		{
			get
			{
				return this._TableName;
			}
			set
			{
				this._TableName = value;
			}
		}
	}
}
