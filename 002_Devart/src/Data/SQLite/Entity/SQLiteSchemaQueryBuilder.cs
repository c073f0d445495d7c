namespace Devart.Data.SQLite.Entity {
    using System;

    using Devart.Data;
    using Devart.Common;
    using Devart.Common.Entity;

    /// <summary>
    /// Builds value-only conditions, because the key column is left out of the output.
    /// </summary>
    internal class SQLiteSchemaQueryBuilder : KeyConditionBuilder {
        public SQLiteSchemaQueryBuilder() {
            includeKeyColumn = false;
        }

        internal override string GetMarkerValue() {
            return "";
        }

        /// <summary>
        /// Returns a complete condition on valueColumn, with no key column.
        /// </summary>
        public string BuildValueCondition(string valueColumn) {
            return BuildCondition(String.Empty, valueColumn);
        }
    }
}
