/*
 * Holds a provider's Version and derives a name from it on demand: the first GetName call runs
 * ResolveName, which lets the subclass apply the version and then picks either its default name or
 * a version-specific one depending on the UseInvariantProviderManifestToken script option. The
 * name is cached afterwards, so later changes to that option do not alter it.
 */
using System;
using System.Linq.Expressions;
namespace Devart.Common.Entity
{
    internal abstract class ProviderVersionBase
    {
        private string name;
        public Version GetVersion()
        {
            return this.version;
        }
        private void SetVersion(Version value)
        {
            this.version = value;
        }
        private Version version;
        public string GetName()
        {
            if (this.name == null)
            {
                this.name = this.ResolveName(this.GetVersion());
            }
            return this.name;
        }
        public string GetVersionString()
        {
            // Versions with a major part of 999 or above yield an empty string; for example
            // version 3.2 yields "3.2".
            if (this.GetVersion().Major < MaxSupportedMajorVersion)
            {
                return this.GetVersion().ToString();
            }
            return string.Empty;
        }
		internal const int MaxSupportedMajorVersion = 999;
        protected abstract void ApplyVersion(Version version);

        protected abstract string GetVersionedName(Version version);
        
        protected abstract string GetDefaultName();

        protected ProviderVersionBase(Version version)
        {
            Guard.ThrowIfNull(version, "version");
            this.SetVersion(version);
        }

        private string ResolveName(Version version)
        {
            // ApplyVersion runs before either name method, so subclasses can rely on its effects
            // there.
            this.ApplyVersion(version);
            if (ServiceRegistry.GetScriptOptions().UseInvariantProviderManifestToken)
            {
                return this.GetDefaultName();
            }
            return this.GetVersionedName(version);
        }

        protected static NotSupportedException CreateNotSupportedException(string versions)
        {
            return new NotSupportedException("ADO.NET Entity Framework is supported for " + versions + ".");
        }
    }
}
