/*
 * Gives keys and indexes a Names list that starts empty rather than null; the setter accepts any
 * replacement, null included.
 */
using System.Collections.Generic;

namespace Devart.Common.Entity
{
	internal abstract class NameListEntity : TypedEntity
	{
		private List<string> _Names;

		protected NameListEntity ()
		{
			this.Names = new List<string>();
		}

		public List<string> Names {
			get { return this._Names; }
			set { this._Names = value; }
		}
	}
}
