/*
 * Collects keys, each with a list of values, and renders them as one SQL condition string.
 * AddKeys, AddKeyValue and AddSchemaMarker fill the shared keyGroups dictionary and clear IsEmpty.
 * BuildCondition then walks every key and joins one parenthesised group per key with OR.
 * Subclasses shape the output in three ways: GetMarkerValue supplies the marker value,
 * includeKeyColumn decides whether the key column is written, and PreferLowerCase and
 * ForceUpperCase set the case of quoted literals. NormalizeKey reads those case flags together
 * with the script options.
 */
namespace Devart.Common.Entity {
    using System.Collections.Generic;
    using System;
    using System.Linq;
    using System.Text;

    internal abstract class KeyConditionBuilder {
        /// <summary>
        /// Maps each key to its distinct values. A key added through AddKeys starts with an empty
        /// list, and the empty string stands for a null key.
        /// </summary>
        protected Dictionary<string, List<string>> keyGroups = new Dictionary<string, List<string>>();
        /// <summary>
        /// When false, BuildCondition writes only the value-column part of each group and leaves
        /// the key column out.
        /// </summary>
        protected bool includeKeyColumn = true;

        protected KeyConditionBuilder() {
            this.IsEmpty = true;
        }

        /// <summary>
        /// Every key from one call shares a single value list, so a value later added to one of
        /// them through AddKeyValue appears under all of them. Dictionary.Add throws
        /// ArgumentException if a key is already present.
        /// </summary>
        public void AddKeys(List<string> keys) {
            this.IsEmpty = false;
            List<string> values = new List<string>();
            foreach (string key in keys) {
                keyGroups.Add(key, values);
            }
        }

        public void AddKeyValue(string key, string value) {
            this.IsEmpty = false;
            // When UseExplicitDefaultName holds and the history table is handled, the history table name is swapped for
            // its base name before it is stored.
            if (ServiceRegistry.GetScriptOptions().UseExplicitDefaultName && MigrationsHistoryDefaults.HandlesHistoryTable && value == MigrationsHistoryDefaults.HistoryTableName) {
                value = MigrationsHistoryDefaults.HistoryTableBaseName;
            }
            // A null key is stored under the empty string, which BuildCondition then renders as
            // keyColumn = ''.
            if (key == null) {
                key = string.Empty;
            }
            // Duplicate values for a key are dropped, so adding ("main", "Orders") twice leaves
            // one entry.
            if (!keyGroups.Keys.Contains(key)) {
                keyGroups.Add(key, new List<string>());
            }
            List<string> values = keyGroups[key];
            if (!values.Contains(value)) {
                values.Add(value);
            }
        }

        /// <summary>
        /// The marker key gets an empty value list. Calling this twice throws, because AddKeys uses
        /// Dictionary.Add.
        /// </summary>
        public void AddSchemaMarker() {
            this.AddKeys(new List<string> {
                CurrentSchemaMarker
            });
        }

        public string BuildCondition(string keyColumn) {
            return this.BuildCondition(keyColumn, default(string));
        }

        /// <summary>
        /// Example with keys main→[Orders, Items] and temp→[X], UseExplicitDefaultName off and
        /// ForceUpperCase false: BuildCondition("schema", "name") yields ((schema = 'main' AND name
        /// IN ('Orders'&lt;sep&gt;'Items')) then a new line and OR (schema = 'temp' AND name =
        /// 'X')). Here &lt;sep&gt; is ArgumentSeparator. A single key gets no outer parentheses,
        /// and no keys at all give an empty string.
        /// </summary>
        public virtual string BuildCondition(string keyColumn, string valueColumn) {
            StringBuilder condition = new StringBuilder();
            bool first = true;
            List<string> keys = keyGroups.Keys.ToList();
            bool grouped = keys.Count > 1;
            if (grouped) {
                condition.Append("(");
            }
            foreach (string key in keys) {
                if (first) {
                    first = false;
                }
                else {
                    condition.Append("\n    OR ");
                }
                condition.Append("(");
                if (includeKeyColumn) {
                    // The marker is matched by string value. It is written unquoted as whatever
                    // GetMarkerValue returns, with no normalization or escaping.
                    if (key == CurrentSchemaMarker) {
                        condition.AppendFormat("{0} = {1}", keyColumn, GetMarkerValue());
                    }
                    else {
                        string normalizedKey = NormalizeKey(key);
                        // Embedded apostrophes are doubled after normalization, so a key O'Neil
                        // becomes 'O''Neil' when its case is left unchanged.
                        condition.AppendFormat("{0} = '{1}'", keyColumn, normalizedKey?.Replace("'", "''"));
                    }
                    if (valueColumn != null) {
                        condition.Append(" AND ");
                    }
                }
                if (valueColumn != null) {
                    List<string> values = keyGroups[key];
                    // A key with no values, such as one from AddKeys, falls into the IN branch and
                    // yields valueColumn IN ().
                    if (values.Count == 1) {
                        string value = values[0];
                        string normalizedValue = NormalizeKey(value);
                        condition.AppendFormat("{0} = '{1}'", valueColumn, normalizedValue?.Replace("'", "''"));
                    }
                    else
                    {
                        condition.AppendFormat("{0} IN (", valueColumn);
                        bool firstValue = true;
                        foreach (string item in values) {
                            string normalizedItem = NormalizeKey(item);
                            if (firstValue) {
                                firstValue = false;
                            }
                            else {
                                condition.Append(ServiceRegistry.GetSqlFormatOptions().ArgumentSeparator);
                            }
                            condition.AppendFormat("'{0}'", normalizedItem?.Replace("'", "''"));
                        }
                        condition.Append(")");
                    }
                }
                condition.Append(")");
            }
            if (grouped) {
                condition.Append(")");
            }
            return condition.ToString();
        }
        
        /// <summary>
        /// ForceUpperCase takes precedence over every other rule. Without UseExplicitDefaultName the key is returned
        /// unchanged; with it, PreferLowerCase picks the case. A null key throws here.
        /// </summary>
        protected string NormalizeKey(string key) {
            if (this.ForceUpperCase) {
                return key.ToUpperInvariant();
            }
            if (!ServiceRegistry.GetScriptOptions().UseExplicitDefaultName) {
                return key;
            }
            if (PreferLowerCase) {
                return key.ToLowerInvariant();
            }
            return key.ToUpperInvariant();
        }

        internal abstract string GetMarkerValue();

        /// <summary>
        /// BuildCondition compares keys against the current value of this field to pick the marker
        /// branch.
        /// </summary>
        public static string CurrentSchemaMarker = "Current SCHEMA {C353AD3D-7207-416E-A4C4-7FE3BEE0E887}";

        /// <summary>
        /// NormalizeKey consults this only when UseExplicitDefaultName holds and ForceUpperCase is
        /// false.
        /// </summary>
        protected virtual bool PreferLowerCase {
            get {
                return true;
            }
        }

        protected virtual bool ForceUpperCase {
            get {
                return false;
            }
        }
        
        private bool isEmpty;

        /// <summary>
        /// IsEmpty starts out true and becomes false as soon as any key or value is added. Nothing
        /// shown here sets it back to true.
        /// </summary>
        public bool IsEmpty {
            get {
                return isEmpty;
            }
            private set {
                isEmpty = value;
            }
        }
    }
}
