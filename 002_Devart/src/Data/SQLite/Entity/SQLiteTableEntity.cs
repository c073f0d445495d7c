/*
 * Adds a TableType and a Tokenizer to TableDefinition, both at their default values until set;
 * creating one still runs the base constructor, which reads provider settings.
 */
namespace Devart.Data.SQLite.Entity
{
	internal class SQLiteTableEntity : Devart.Common.Entity.TableDefinition
	{
		private SQLiteTableType _TableType;
		private SQLiteFtsTokenizer _Tokenizer;

		public SQLiteTableEntity()
		{
		}

		public SQLiteTableType TableType
		{
			get
			{
				return this._TableType;
			}
			set
			{
				this._TableType = value;
			}
		}

		public SQLiteFtsTokenizer Tokenizer
		{
			get
			{
				return this._Tokenizer;
			}
			set
			{
				this._Tokenizer = value;
			}
		}
	}
}
