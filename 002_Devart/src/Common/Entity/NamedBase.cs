/*
 * Holds one Identifier string, null until set; some subclasses hide it with a separate field.
 */
namespace Devart.Common.Entity
{
	internal class NamedBase
	{
		private string _Identifier;

		public NamedBase ()
		{
		}

		public  string Identifier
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
