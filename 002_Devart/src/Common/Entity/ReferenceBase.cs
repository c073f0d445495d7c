namespace Devart.Common.Entity
{
	/// <summary>
	/// Base for actions that point at another table's column. Both names stay null until assigned,
	/// and nothing checks them.
	/// </summary>
	internal abstract class ReferenceBase : SqlActionBase
	{
		private string _ReferencedTable;
		private string _ReferencedColumn;

		protected ReferenceBase(ActionTarget target) : base(target)
		{
		}

		public string ReferencedTable
		{
			get
			{
				return this._ReferencedTable;
			}
			set
			{
				this._ReferencedTable = value;
			}
		}

		public string ReferencedColumn
		{
			get
			{
				return this._ReferencedColumn;
			}
			set
			{
				this._ReferencedColumn = value;
			}
		}
	}
}
