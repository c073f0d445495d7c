using System.Data.Common;
using Devart.Common.Entity;
using Devart.Data.SQLite.Entity;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.Extensions.DependencyInjection;

namespace Devart.Data.SQLite.Entity
{
	/// <summary>
	/// An option set for the <see cref="Devart.Data.SQLite.Entity.SQLiteDbContextOptionsBuilder" />.
	/// </summary>
	public class SQLiteOptionsExtension : EntityOptionsExtension
	{
		/// <summary>
		/// Copied by the copy constructor, so clones keep the same value.
		/// </summary>
		private bool _UseSpatiaLite;

		/// <summary>
		/// Initializes a new instance of the <see cref="Devart.Data.SQLite.Entity.SQLiteOptionsExtension" /> class.
		/// </summary>
		public SQLiteOptionsExtension()
		{
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="Devart.Data.SQLite.Entity.SQLiteOptionsExtension" /> class.
		/// </summary>
		/// <param name="copyFrom">The copyFrom.</param>
		public SQLiteOptionsExtension(SQLiteOptionsExtension copyFrom)
			: base(copyFrom)
		{
			// Every setting added to this class must be copied here too. Clone and UseSQLite both
			// build new instances through this constructor, and any field left out is lost.
			UseSpatiaLite = copyFrom.UseSpatiaLite;
		}

		internal bool UseSpatiaLite
		{
			get { return _UseSpatiaLite; }
			set { _UseSpatiaLite = value; }
		}

		/// <summary>
		/// Adds the services required to make use of the options.
		/// Providers must always call the same method on the base class in their implementation of this method.
		/// </summary>
		/// <param name="services">The collection to add services to.</param>
		public override void ApplyServices(IServiceCollection services)
		{
			Guard.ThrowIfNull(services, "services");

			SQLiteServiceCollectionExtensions.AddEntityFrameworkSqlite(services);
		}

		/// <summary>
		/// Clones this SQLite options extension.
		/// </summary>
		/// <returns>The clone.</returns>
		protected override RelationalOptionsExtension Clone()
		{
			return new SQLiteOptionsExtension(this);
		}

		/// <summary>
		/// Creates a new provider-specific options extension info.
		/// </summary>
		/// <returns>An extension info.</returns>
		protected override EntityOptionsExtension.EntityExtensionInfo CreateEntityExtensionInfo()
		{
			return new SQLiteExtensionInfo(this);
		}

		///<summary>
		///An extension info for SQLite options.
		///</summary>
		protected class SQLiteExtensionInfo : EntityExtensionInfo
		{
			/// <summary>
			/// Initializes a new instance of the <see cref="Devart.Data.SQLite.Entity.SQLiteOptionsExtension.SQLiteExtensionInfo" /> class.
			/// </summary>
			/// <param name="extension">The extension.</param>
			public SQLiteExtensionInfo(IDbContextOptionsExtension extension)
				: base(extension)
			{
			}

			/// <summary>
			/// Decides whether two option sets may share resources. They are equivalent only when
			/// both connections are SQLite adapters and the first has non-null ConnectionOptions
			/// equal to the second's. Two raw connections, or null options on the first, compare as
			/// different, so nothing is shared between them.
			/// </summary>
			protected override bool AreConnectionsEquivalent(DbConnection connection0, DbConnection connection1)
			{
				var ownAdapter = connection0 as ISQLiteConnectionAdapter;
				var otherAdapter = connection1 as ISQLiteConnectionAdapter;

				if (ownAdapter == null || otherAdapter == null)
					return false;

				var ownConnection = ownAdapter.Connection;
				var otherConnection = otherAdapter.Connection;

				if (ownConnection.ConnectionOptions != null &&
						ownConnection.ConnectionOptions.Equals(otherConnection.ConnectionOptions))
					return true;

				return false;
			}
		}
	}
}
