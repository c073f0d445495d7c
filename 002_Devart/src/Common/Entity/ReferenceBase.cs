namespace Devart.Common.Entity
{
	/// <summary>
	/// Base for actions that rename (or move) something: they carry its old and its new name. Both
	/// names stay null until assigned, and nothing checks them.
	/// </summary>
	internal abstract class ReferenceBase : SqlActionBase
	{
		private string _OldName;
		private string _NewName;

		protected ReferenceBase(ActionTarget target) : base(target)
		{
		}

		public string OldName
		{
			get
			{
				return this._OldName;
			}
			set
			{
				this._OldName = value;
			}
		}

		public string NewName
		{
			get
			{
				return this._NewName;
			}
			set
			{
				this._NewName = value;
			}
		}
	}
}
