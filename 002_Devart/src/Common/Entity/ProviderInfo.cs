/*
 * Holds a provider name; only internal code can construct it, and the name starts null.
 */
namespace Devart.Common.Entity
{
	internal class ProviderInfo
	{
		private string _ProviderName;

		internal ProviderInfo()
		{
		}

		public string ProviderName
		{
			get
			{
				return this._ProviderName;
			}
			set
			{
				this._ProviderName = value;
			}
		}
	}
}
