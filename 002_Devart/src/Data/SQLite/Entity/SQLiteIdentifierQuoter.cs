/*
 * Quotes SQLite identifiers: full quoting goes to SqlNameHelper and conditional quoting to
 * SQLiteUtils. The private constructor leaves Instance as the only object.
 */
using Devart.Data.SQLite.Entity.Configuration;
using Devart.Common;
using Devart.Common.Entity;

namespace Devart.Data.SQLite.Entity
{
    internal class SQLiteIdentifierQuoter : IdentifierQuoterBase
    {
        internal static SQLiteIdentifierQuoter Instance = new SQLiteIdentifierQuoter();

        private SQLiteIdentifierQuoter()
            : base()
        {
        }

        internal override string QuoteIdentifier(string name)
        {
            return SqlNameHelper.QuoteIdentifier(name);
        }

        internal override string QuoteIdentifierIfNeeded(string name)
        {
            return SQLiteUtils.QuoteIfNeed(name);
        }
    }
}
