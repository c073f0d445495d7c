using System;
namespace Devart.Common.Entity
{
	/// <summary>
	/// A typed parameter whose Identifier hides the one on TypedEntity.
	/// </summary>
	internal class ParameterDefinition : TypedEntity
	{
		private string _Identifier;

		protected ParameterDefinition()
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbObjectFactory for creating an instance of this class.")]
		public static ParameterDefinition Create()
		{
			return new ParameterDefinition();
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
