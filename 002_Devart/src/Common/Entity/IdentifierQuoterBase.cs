/*
 * Base for identifier quoting; Quote forwards to the provider's QuoteIdentifier unless a subclass
 * overrides it.
 */
namespace Devart.Common.Entity
{
    internal abstract class IdentifierQuoterBase
    {
        // Methods
        internal virtual string Quote(string name)
        {
            return this.QuoteIdentifier(name);
        }

        internal abstract string QuoteIdentifier(string name);
        internal abstract string QuoteIdentifierIfNeeded(string name);
    }
}
