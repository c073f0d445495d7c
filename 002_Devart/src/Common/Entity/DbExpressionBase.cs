/*
 * Base for provider-specific LINQ expression nodes. Each node reports ExpressionType.Extension and
 * uses its own runtime class as its Type. It carries a DbExpressionKind tag that subclasses may
 * change through ChangeKind and that callers test with IsKind or IsAnyKind.
 */
namespace Devart.Common.Entity
{
	using System;
	using System.Linq.Expressions;

	/// <summary>
	/// Base class for expression nodes that are not native to System.Linq.Expressions.
	/// </summary>
	abstract class DbExpressionBase : Expression
	{
		private DbExpressionKind kind;

		public DbExpressionBase(DbExpressionKind kind)
		{
			this.kind = kind;
		}

		public DbExpressionKind GetKind()
		{
			return kind;
		}

		protected void ChangeKind(DbExpressionKind kind)
		{
			this.kind = kind;
		}

		public bool IsKind(DbExpressionKind kind)
		{
			return GetKind() == kind;
		}

		/// <summary>
		/// An empty kinds array returns false.
		/// </summary>
		public bool IsAnyKind(params DbExpressionKind[] kinds)
		{
			foreach (var kind in kinds)
				if (GetKind() == kind)
					return true;
			return false;
		}

		public override ExpressionType NodeType
		{
			get { return ExpressionType.Extension; }
		}
        
		public override Type Type
		{
			get { return GetType(); }
		}
	}
}
