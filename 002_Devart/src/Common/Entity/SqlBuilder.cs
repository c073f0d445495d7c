/*
 * Collects SQL text in a StringBuilder through chainable Append calls and hands it out as an
 * SqlStatement. Build copies the current text into the statement's Sql and returns the same
 * statement object on each call until Reset replaces both the builder and the statement.
 */
namespace Devart.Common.Entity
{
	internal class SqlBuilder
	{
		private System.Text.StringBuilder _Builder;
		private SqlStatement _Statement;
		public SqlBuilder()
		{
			this.Reset();
		}

		public SqlStatement Build
		{
			get
			{
				this._Statement.Sql = _Builder.ToString();
				return this._Statement;
			}
		}

		public SqlBuilder Append (string str)
		{
			this._Builder.Append(str);
			return this;
		}

		public SqlBuilder AppendChar (char ch)
		{
			this._Builder.Append(ch);
			return this;
		}

		public SqlBuilder AppendNewLine ()
		{
			return AppendLine ("");
		}

		public virtual SqlBuilder AppendLine (string str)
		{
			this._Builder.AppendLine(str);
			return this;
		}

		public SqlBuilder AppendFormat(string format, params object[] args)
		{
			this._Builder.AppendFormat(format, args);
			return this;
		}

		public void ReplaceText (string oldStr, string newStr)
		{
			this._Builder.Replace(oldStr, newStr);
		}

		/// <summary>
		/// Also runs from the constructor, so an override of Reset or CreateResult executes before
		/// a subclass constructor body has set its fields.
		/// </summary>
		public virtual void Reset()
		{
			this._Builder = new System.Text.StringBuilder();
			this._Statement = CreateResult();
		}

		public override string ToString()
		{
			return this._Builder.ToString();
		}

		protected virtual SqlStatement CreateResult()
		{
			return new SqlStatement();
		}
	}
}
