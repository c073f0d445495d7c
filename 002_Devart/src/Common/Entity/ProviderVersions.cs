/*
 * Holds fixed Version constants and reports the current and default provider versions. The static
 * constructor sets both to 7.0, and nothing in the class reassigns them afterwards.
 */
namespace Devart.Common.Entity
{
	using System;

	static class ProviderVersions
	{
		internal static readonly Version Version1_0 = new Version(1, 0);
		/// <summary>
		/// Version(4, 0) leaves build and revision undefined (-1), so it compares lower than
		/// Version4_0_0_208.
		/// </summary>
		internal static readonly Version Version4_0 = new Version(4, 0);
		internal static readonly Version Version4_0_0_208 = new Version(4, 0, 0, 208);

		internal static readonly Version Version4_2 = new Version(4, 2);
		internal static readonly Version Version4_5 = new Version(4, 5);
		internal static readonly Version Version6_0 = new Version(6, 0);
		internal static readonly Version Version7_0 = new Version(7, 0);

		internal static readonly Version Version256_0 = new Version(256, 0);

		private static readonly Version Version4_0_30319_17379 = new Version(4, 0, 30319, 17379);

		private static Version defaultVersion;
		private static Version currentVersion;

		/// <summary>
		/// Static readonly fields are initialized before this body runs, so Initialize can read
		/// Version7_0.
		/// </summary>
		static ProviderVersions()
		{
			Initialize();
		}

		private static void Initialize()
		{
			defaultVersion = Version7_0;
			currentVersion = Version7_0;
		}

		internal static Version GetCurrentVersion()
		{
			return currentVersion;
		}

		internal static Version GetDefaultVersion()
		{
			return defaultVersion;
		}
	}
}
