namespace Devart.Common.Entity
{
	/// <summary>
	/// Base for column-targeted SQL actions. Options and TableName stay null until assigned.
	/// </summary>
	internal abstract class ColumnBase : SqlActionBase
	{
		private TableColumn _Options;
		private string _TableName;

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
