namespace Devart.Common.Entity
{
	/// <summary>
	/// Base for column-targeted SQL actions. Options and DisplayName stay null until assigned.
	/// </summary>
	internal abstract class ColumnBase : SqlActionBase
	{
		private TableColumn _Options;
		private string _DisplayName;

		protected ColumnBase(ActionTarget target) : base(target)
		{
		}

		public TableColumn Options
		{
			get
			{
				return this._Options;
			}
			set
			{
				this._Options = value;
			}
		}

		public string DisplayName
		{
			get
			{
				return this._DisplayName;
			}
			set
			{
				this._DisplayName = value;
			}
		}
	}
}
