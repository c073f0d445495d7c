/*
 * Describes a sequence as plain settings on top of NamedBase's Identifier. Unset numeric fields
 * start at zero and IsCyclic at false, whereas MinValue and MaxValue are nullable so that null can
 * mean no bound given instead of a bound of zero.
 */
using System;
namespace Devart.Common.Entity
{
	internal class SequenceDefinition : NamedBase
	{
		private long _StartValue;
		private int _CacheSize;
		private bool _IsCyclic;
		private long? _MinValue;
		private long? _MaxValue;
		protected SequenceDefinition ()
		{
		}

		/// <summary>
		/// This is the only way to build one from outside; the Obsolete attribute points callers to
		/// DbObjectFactory.
		/// </summary>
		[Obsolete("Do not use this constructor explicitly. Use DbObjectFactory for creating an instance of this class.")]
		public static SequenceDefinition Create()
		{
			return new SequenceDefinition();
		}

		public long StartValue
		{
			get
			{
				return this._StartValue;
			}
			set
			{
				this._StartValue = value;
			}
		}

		public int CacheSize
		{
			get
			{
				return this._CacheSize;
			}
			set
			{
				this._CacheSize = value;
			}
		}

		public bool IsCyclic
		{
			get
			{
				return this._IsCyclic;
			}
			set
			{
				this._IsCyclic = value;
			}
		}

		public long? MinValue
		{
			get { return this._MinValue; }
			set { this._MinValue = value; }
		}

		public long? MaxValue
		{
			get { return this._MaxValue; }
			set { this._MaxValue = value; }
		}
	}
}
