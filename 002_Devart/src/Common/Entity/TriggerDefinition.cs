using System;
namespace Devart.Common.Entity
{
	/// <summary>
	/// A trigger whose Identifier hides the one on NamedBase.
	/// </summary>
	internal class TriggerDefinition : TypedEntity
	{
		private string _Identifier;

		protected TriggerDefinition()
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbObjectFactory for creating an instance of this class.")]
		public static TriggerDefinition Create()
		{
			return new TriggerDefinition();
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
