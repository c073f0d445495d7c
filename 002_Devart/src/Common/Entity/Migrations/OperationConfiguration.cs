/*
 * Abstract base for per-operation configuration holders. Its overrides of the object members only
 * delegate to the base implementations, so equality stays reference equality and ToString gives
 * the default type name, while EditorBrowsable(Never) hides them from IntelliSense.
 */
using Microsoft.EntityFrameworkCore.Infrastructure;
using System;


namespace Devart.Common.Entity.Migrations
{
	/// <summary>
	/// This class contains the configuration of operation.
	/// </summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public abstract class OperationConfiguration
	{
		protected OperationConfiguration() { }

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public override bool Equals(object obj)
		{
			return base.Equals(obj);
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Declared with new because object.GetType is not virtual, so a call made through an
		/// object reference bypasses this member.
		/// </summary>
		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public new Type GetType()
		{
			return base.GetType();
		}

		[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
		public override string ToString()
		{
			return base.ToString();
		}
	}
}
