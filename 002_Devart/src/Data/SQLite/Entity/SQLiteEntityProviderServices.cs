/*
 * Reading SQLiteEntityProviderConfig.Instance in the static constructor forces the configuration
 * singleton, and its design-time setup, to initialize before these services are first used.
 */
#region Using Directives
using System.Data.Common;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Infrastructure;

using Devart.Common;
using Devart.Common.Entity;
using Devart.Data.SQLite.Entity.Configuration;
#endregion

namespace Devart.Data.SQLite.Entity
{
    public sealed class SQLiteEntityProviderServices
    {
        static SQLiteEntityProviderServices()
        {
            SQLiteEntityProviderConfig config = SQLiteEntityProviderConfig.Instance;
        }

        public SQLiteEntityProviderServices()
        {
        }
    }
}
