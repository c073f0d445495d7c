/*
 * Controls how generated SQL is laid out: four layout switches plus the operator strings a writer
 * inserts. The operator strings cannot be set one by one; writing SpacedOperators regenerates all
 * of them together, and EnableAll or DisableAll drive all four switches through Reset. A new
 * instance starts with everything enabled, so operators come out padded with spaces.
 */
namespace Devart.Common.Entity
{
	internal class SqlFormatOptions
	{
		private bool _SpacedOperators;
		private bool _MultilineStatements;
		private bool _Indenting;
		private bool _ColumnListStacking;
		private string _ArgumentSeparator;
		private string _EqualOperator;
		private string _NotEqualOperator;
		private string _GreaterOperator;
		private string _GreaterOrEqualOperator;
		private string _LessOperator;
		private string _LessOrEqualOperator;
		private string _AdditionOperator;
		private string _MinusOperator;
		private string _MultiplyOperator;
		private string _DivideOperator;
		private string _ConcatOperator;
		private string _AssignOperator;

		/// <summary>
		/// EnableAll here sets SpacedOperators, which is what first fills the operator strings;
		/// without it they would all be null.
		/// </summary>
		public SqlFormatOptions()
		{
			this.EnableAll();
		}

		public bool SpacedOperators
		{
			get
			{
				return this._SpacedOperators;
			}
			set
			{
				this._SpacedOperators = value;
				// For example, SpacedOperators true gives ArgumentSeparator ", " and EqualOperator
				// " = ", so a condition reads a = b; false gives "," and "=", so it reads a=b.
				this.ArgumentSeparator = this._SpacedOperators ? ", " : ",";
				this.EqualOperator = this._SpacedOperators ? " = " : "=";
				this.NotEqualOperator = this._SpacedOperators ? " <> " : "<>";
				this.GreaterOperator = this._SpacedOperators ? " > " : ">";
				this.GreaterOrEqualOperator = this._SpacedOperators ? " >= " : ">=";
				this.LessOperator = this._SpacedOperators ? " < " : "<";
				this.LessOrEqualOperator = this._SpacedOperators ? " <= " : "<=";
				this.AdditionOperator = this._SpacedOperators ? " + " : "+";
				this.MinusOperator = this._SpacedOperators ? " - " : "-";
				this.MultiplyOperator = this._SpacedOperators ? " * " : "*";
				this.DivideOperator = this._SpacedOperators ? " / " : "/";
				this.ConcatOperator = this._SpacedOperators ? " || " : "||";
				// AssignOperator becomes " := " or ":=" depending on the flag; any new operator
				// property needs a line here or it stays null.
				this.AssignOperator = this._SpacedOperators ? " := " : ":=";
			}
		}
		/// <summary>
		/// Plain flag with no side effects, unlike SpacedOperators; within this class it is read
		/// only by RequiresQuoting.
		/// </summary>
		public bool MultilineStatements {
			get {
				return this._MultilineStatements;
			}
			set {
				this._MultilineStatements = value;
			}
		}
		public bool Indenting {
			get {
				return this._Indenting;
			}
			set {
				this._Indenting = value;
			}
		}
		public bool ColumnListStacking {
			get {
				return this._ColumnListStacking;
			}
			set {
				this._ColumnListStacking = value;
			}
		}

		/// <summary>
		/// True only when both multiline statements and indenting are on. Turning off
		/// either one turns this off.
		/// </summary>
		internal bool RequiresQuoting
		{
			get
			{
				return MultilineStatements && Indenting;
			}
		}

		/// <summary>
		/// Read by formatting code; the private setters mean only the SpacedOperators setter can
		/// change this and the other operator strings.
		/// </summary>
		internal string ArgumentSeparator
		{
			get
			{
				return _ArgumentSeparator;
			}

			private set
			{
				this._ArgumentSeparator = value;
			}
		}

		internal string EqualOperator
		{
			get
			{
				return _EqualOperator;
			}

			private set
			{
				this._EqualOperator = value;
			}
		}

		internal string NotEqualOperator
		{
			get
			{
				return _NotEqualOperator;
			}

			private set
			{
				this._NotEqualOperator = value;
			}
		}
		internal string GreaterOperator
		{
			get
			{
				return _GreaterOperator;
			}

			private set
			{
				this._GreaterOperator = value;
			}
		}

		internal string GreaterOrEqualOperator
		{
			get
			{
				return _GreaterOrEqualOperator;
			}

			private set
			{
				this._GreaterOrEqualOperator = value;
			}
		}
		internal string LessOperator
		{
			get
			{
				return _LessOperator;
			}

			private set
			{
				this._LessOperator = value;
			}
		}

		internal string LessOrEqualOperator
		{
			get
			{
				return _LessOrEqualOperator;
			}

			private set
			{
				this._LessOrEqualOperator = value;
			}
		}

		internal string AdditionOperator
		{
			get
			{
				return _AdditionOperator;
			}

			private set
			{
				this._AdditionOperator = value;
			}
		}

		internal string MinusOperator
		{
			get
			{
				return _MinusOperator;
			}

			private set
			{
				this._MinusOperator = value;
			}
		}

		internal string MultiplyOperator
		{
			get
			{
				return _MultiplyOperator;
			}

			private set
			{
				this._MultiplyOperator = value;
			}
		}

		internal string DivideOperator
		{
			get
			{
				return _DivideOperator;
			}

			private set
			{
				this._DivideOperator = value;
			}
		}

		internal string ConcatOperator
		{
			get
			{
				return _ConcatOperator;
			}

			private set
			{
				this._ConcatOperator = value;
			}
		}

		internal string AssignOperator
		{
			get
			{
				return _AssignOperator;
			}

			private set
			{
				this._AssignOperator = value;
			}
		}

		/// <summary>
		/// Restores every layout option to on, the same state the constructor creates.
		/// </summary>
		public void EnableAll()
		{
			this.Reset(true);
		}

		/// <summary>
		/// Turns every switch off, which also makes RequiresQuoting false and operators unpadded,
		/// e.g. "&lt;&gt;" instead of " &lt;&gt; ".
		/// </summary>
		public void DisableAll() 
		{ 
			this.Reset(false);
		}
		
		/// <summary>
		/// Sets all four switches to the same value; the order does not matter because none of
		/// these setters reads another switch.
		/// </summary>
		private void Reset(bool value)
		{
			this.MultilineStatements = value;
			this.SpacedOperators = value;
			this.Indenting = value;
			this.ColumnListStacking = value;
		}
	}
}
