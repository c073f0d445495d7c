using System;
using Devart.Common.Entity;

namespace Devart.Data.SQLite.Entity.Configuration
{
    /// <summary>
    ///   Provides access to some aspects of column creation script generation.
    /// </summary>
    public class SQLiteEntityProviderColumnConfig : DbEntityProviderConfig
    {
		private SQLiteCollation stringColumnCollation;
		private string stringColumnCustomCollationName;

		internal SQLiteEntityProviderColumnConfig()
		{
			// The defaults are the enum's Default member and an empty name, not null. Migration
			// steps for string columns start from these values.
			StringColumnCollation = SQLiteCollation.Default;
			StringColumnCustomCollationName = string.Empty;
		}

		/// <summary>
		/// String collation. The default value is <see cref="SQLiteCollation"/>.Default.
		/// </summary>
		public SQLiteCollation StringColumnCollation
		{
			get { return stringColumnCollation; }
			set { stringColumnCollation = value; }
		}

		/// <summary>
		/// String custom collation. The default value is <see cref="String.Empty"/>.
		/// </summary>
		public string StringColumnCustomCollationName
		{
			get { return stringColumnCustomCollationName; }
			set { stringColumnCustomCollationName = value; }
		}
	}
}
