/*
 * Carries one generated SQL text with two flags and a list of integer positions. The constructor
 * makes UsesAliases true and Positions an empty list; Positions cannot be replaced from outside,
 * only its contents changed.
 */
using System.Collections.Generic;

namespace Devart.Common.Entity
{
	internal class SqlStatement
	{
		private string _Sql;
		private bool _UsesAliases;
		private List<int> _Positions;

		public SqlStatement()
		{
			this.UsesAliases = true;
			this.Positions = new List<int>();
		}

		public string Sql
		{
			get
			{
				return this._Sql;
			}
			set
			{
				this._Sql = value;
			}
		}

		public bool UsesAliases
		{
			get
			{
				return this._UsesAliases;
			}
			set
			{
				this._UsesAliases = value;
			}
		}

		public List<int> Positions
		{
			get
			{
				return this._Positions;
			}
			private set
			{
				this._Positions = value;
			}
		}

		/// <summary>
		/// Set for a statement that has to run outside the migration transaction.
		/// </summary>
		public bool SuppressTransaction { get; set; }
	}
}
