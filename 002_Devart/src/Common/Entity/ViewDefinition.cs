using System;
namespace Devart.Common.Entity
{
	/// <summary>
	/// Name-list entity used as a table key. Its factory is named Identifier, not Create.
	/// </summary>
	internal class ViewDefinition : NameListEntity
	{
		protected ViewDefinition()
		{
		}

		/// <summary>
		/// 'static new' hides the inherited Identifier member. Calling ViewDefinition.Identifier()
		/// creates an object; it does not read a name.
		/// </summary>
		[Obsolete("Do not use this constructor explicitly. Use DbObjectFactory for creating an instance of this class.")]
		public static new ViewDefinition Identifier()
		{
			return new ViewDefinition();
		}
	}
}
