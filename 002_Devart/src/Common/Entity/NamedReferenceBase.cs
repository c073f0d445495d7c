/*
 * Adds one ReferenceName string, null until assigned, to an action built for the given
 * ActionTarget.
 */
namespace Devart.Common.Entity
{
	internal abstract class NamedReferenceBase : SqlActionBase
	{
		private string _ReferenceName;

		protected NamedReferenceBase(ActionTarget target) : base(target)
		{
		}

		public string ReferenceName
		{
			get
			{
				return this._ReferenceName;
			}
			set
			{
				this._ReferenceName = value;
			}
		}
	}
}
