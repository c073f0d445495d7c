/*
 * Describes a SQLite target by its version and a GUID storage flag. GetVersionedName combines both
 * into one name, and two properties derive feature support from the version.
 */
namespace Devart.Data.SQLite.Entity {
    using System;
    using System.Data.Common;
    using System.Text;

    using Devart.Data;
    using Devart.Common;
    using Devart.Common.Entity;

    /// <summary>
    /// Version information for the SQLite dialect. The two Supports members report feature
    /// availability by version threshold.
    /// </summary>
    internal class SQLiteProviderManifest : ProviderVersionBase {
        private bool nonBinaryGuid;

        public SQLiteProviderManifest(Version version, bool nonBinaryGuid) : 
                base(version) {
            this.SetNonBinaryGuid(nonBinaryGuid);
        }

        protected override void ApplyVersion(Version version) {
        }
        
        protected override string GetVersionedName(Version version) {
            StringBuilder name = new StringBuilder();
            name.Append("SQLite");
            // A major version of 999 leaves the version out of the name. Example: version 3.25.0
            // with the flag set gives SQLite, 3.25.0;NonBinaryGuid.
            if (version.Major != 999) {
                name.Append(", ");
                name.Append(version.ToString());
            }
            if (GetNonBinaryGuid()) {
                name.Append(";");
                name.Append("NonBinaryGuid");
            }
            return name.ToString();
        }

        protected override string GetDefaultName() {
            return "SQLite";
        }

        public bool GetNonBinaryGuid() {
            return nonBinaryGuid;
        }

        private void SetNonBinaryGuid(bool value) {
            nonBinaryGuid = value;
        }

        public bool SupportsRenameColumn {
            // True from 3.25 onward and for any major version above 3: 3.24 gives false, while
            // 3.25 and 4.0 give true.
            get { return ((base.GetVersion().Major == 3) && (base.GetVersion().Minor >= 25)) || (base.GetVersion().Major > 3); }
        }

        public bool SupportsDropColumn {
            // Same pattern with a 3.35 threshold: 3.34 gives false and 3.35 gives true.
            get { return ((base.GetVersion().Major == 3) && (base.GetVersion().Minor >= 35)) || (base.GetVersion().Major > 3); }
        }
    }
}
