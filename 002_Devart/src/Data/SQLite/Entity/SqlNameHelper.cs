/*
 * Static helpers that quote and unquote SQLite identifiers through SQLiteUtils and map type name
 * aliases onto a fixed set of SQLite type names.
 */
namespace Devart.Data.SQLite.Entity {
    using System;

    using Devart.Data;
    using Devart.Common;
    using Devart.Common.Entity;

    internal static class SqlNameHelper {

        /// <summary>
        /// When UseExplicitDefaultName holds, quoting is checked against the lower-cased name. If quoting is needed
        /// the quoted lower-case form is returned; otherwise the original name is returned with its
        /// case intact.
        /// </summary>
        public static string QuoteIdentifier(string name) {
            if (ServiceRegistry.GetScriptOptions().UseExplicitDefaultName) {
                string lowerName = name.ToLowerInvariant();
                string quoted = SQLiteUtils.QuoteIfNeed(lowerName);
                if (quoted != lowerName) {
                    return quoted;
                }
                return name;
            }
            else {
                return SQLiteUtils.QuoteIfNeed(name);
            }
        }

        public static string UnquoteName(string name) {
            return SQLiteUtils.UnQuoteName(name);
        }

        /// <summary>
        /// Aliases are matched after ToLower, which uses the current culture. Unknown names come
        /// back lower-cased: BIGINT gives integer, while Decimal gives decimal. A null typeName
        /// throws.
        /// </summary>
        public static string MapTypeName(string typeName) {
            switch (typeName.ToLower()) {
                case "bit":
                case "yesno":
                case "logical":
                case "bool":
                    return "boolean";
                
                case "int64":
                case "integer":
                case "long":
                case "bigint":
                case "autoincrement":
                case "identity":
                    return "integer";
                
                // float maps to double, while the other groups collapse their aliases onto
                // boolean, integer and guid.
                case "float":
                    return "double";
                
                case "uniqueidentifier":
                    return "guid";
                
                default:
                    return typeName.ToLower();
            }
        }
    }
}
