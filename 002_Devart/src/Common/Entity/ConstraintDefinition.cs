using System;
namespace Devart.Common.Entity
{
	/// <summary>
	/// A named constraint over a list of names. IsEnabled defaults to false, so new constraints
	/// start disabled unless it is set.
	/// </summary>
	internal class ConstraintDefinition : NameListEntity
	{
		private bool _IsEnabled;
		private string _Identifier;

		protected ConstraintDefinition()
		{
		}

		[Obsolete("Do not use this constructor explicitly. Use DbObjectFactory for creating an instance of this class.")]
		public static ConstraintDefinition Create()
		{
			return new ConstraintDefinition();
		}

		public bool IsEnabled
		{
			get
			{
				return this._IsEnabled;
			}
			set
			{
				this._IsEnabled = value;
			}
		}

		/// <summary>
		/// Hides the Identifier of TypedEntity and NamedBase; each level keeps its own field.
		/// </summary>
		public new string Identifier
		{
			get
			{
				return this._Identifier;
			}
			set
			{
				this._Identifier = value;
			}
		}
	}
}
