using System;
namespace Devart.Common.Entity
{
	/// <summary>
	/// Name-list entity used as a table key.
	/// </summary>
	internal class PrimaryKeyDefinition : NameListEntity
	{
		protected PrimaryKeyDefinition()
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbObjectFactory for creating an instance of this class.")]
		public static PrimaryKeyDefinition Create()
		{
			return new PrimaryKeyDefinition();
		}
	}
}
