/*
 * Builds and types provider parameters for generated commands. BindParameter first calls
 * ResolveDbType, which maps the expression's primitive kind to a DbType through a switch and
 * per-kind virtual hooks. It then calls ApplyParameterType, which may rewrite the value before it
 * sets the final DbType. Parameters collect in one list; when parameter reuse is on at
 * construction, a second index groups them by DbType, so FindExistingParameter can pass a
 * candidate list to the provider's FindMatchingParameter. Static helpers convert spatial values
 * and copy SRIDs from a parameter to its companion, whose name adds the _srid suffix.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Linq;

namespace Devart.Common.Entity
{
    internal abstract class DbParameterBuilderBase
    {
        /// <summary>
        /// A companion parameter carries the SRID of the parameter whose name it extends with this
        /// suffix; ApplyDependentSpatialSrid strips the suffix to find that source.
        /// </summary>
        internal const string SridParameterSuffix = "_srid";
        /// <summary>
        /// Error codes are stored on the parameter instead of throwing: ConvertSpatialValue sets
        /// 8001 when the normalized value is null, and NormalizeSpatialValue sets 8002 when it is
        /// null or DBNull.
        /// </summary>
        internal const int NullSridErrorCode = 8001;
        internal const int DbNullSridErrorCode = 8002;

        /// <summary>
        /// Counter behind generated names; it is protected so a provider's own naming scheme can
        /// advance it.
        /// </summary>
        protected int parameterCounter;
        private List<DbParameterBase> parameters;
        /// <summary>
        /// Holds the same parameter objects grouped by DbType; it stays null unless parameter reuse
        /// was enabled when the builder was constructed.
        /// </summary>
        private Dictionary<DbType, List<DbParameterBase>> parametersByType;

        protected abstract DbParameterBase FindMatchingParameter(List<DbParameterBase> parameters, DbParameterBase parameter);
        protected abstract DbParameterBase CreateParameter();
        public abstract void ApplyIdentitySrid(IEnumerable<DbParameter> dbParameters, ProviderVersionBase provider);
        public abstract void ApplyDependentSrid(IEnumerable<DbParameter> dbParameters, ProviderVersionBase provider);

        public DbParameterBuilderBase()
        {
            SetParameters(new List<DbParameterBase>());
            // The reuse option is read once here, but AddParameter reads it again, so the index
            // must already exist whenever the option is on while parameters are being added.
            if (ServiceRegistry.GetGeneratorOptions().GetReuseParameters())
            {
                SetParametersByType(new Dictionary<DbType, List<DbParameterBase>>());
            }
        }

        public List<DbParameterBase> Parameters
        {
            get
            {
                return parameters;
            }
        }

        private void SetParameters(List<DbParameterBase> value)
        {
            parameters = value;
        }

        public virtual string GetParameterPrefix()
        {
            return ":";
        }

        private Dictionary<DbType, List<DbParameterBase>> GetParametersByType()
        {
            return parametersByType;
        }

        private void SetParametersByType(Dictionary<DbType, List<DbParameterBase>> value)
        {
            parametersByType = value;
        }

        /// <summary>
        /// With reuse on, the parameter is filed under its DbType at the time of adding, so it
        /// should already carry its final type; a later DbType change leaves it in the old group.
        /// </summary>
        private void AddParameter(DbParameterBase parameter)
        {
            if (ServiceRegistry.GetGeneratorOptions().GetReuseParameters())
            {
                List<DbParameterBase> sameType;
                if (!GetParametersByType().TryGetValue(parameter.DbType, out sameType))
                {
                    sameType = new List<DbParameterBase>();
                    GetParametersByType().Add(parameter.DbType, sameType);
                }
                sameType.Add(parameter);
            }
            Parameters.Add(parameter);
        }

        /// <summary>
        /// Returns null when no parameter of that DbType exists yet; otherwise the provider decides
        /// which same-typed parameter, if any, is equivalent. It needs the index, so it only works
        /// when reuse was enabled at construction.
        /// </summary>
        private DbParameterBase FindExistingParameter(DbParameterBase parameter)
        {
            List<DbParameterBase> sameType;
            if (!GetParametersByType().TryGetValue(parameter.DbType, out sameType))
                return null;
            return FindMatchingParameter(sameType, parameter);
        }

        protected virtual string NextParameterName()
        {
            string name;
            do
            {
                // Produces p0, p1 and so on, skipping names already in Parameters: with the
                // counter at 0 and an existing p0, the loop tries p0, then returns p1 and leaves
                // the counter at 2. The invariant culture keeps the digits plain.
                name = "p" + parameterCounter.ToString(CultureInfo.InvariantCulture);
                parameterCounter++;
            }
            while (Parameters.Any(p => p.ParameterName == name));
            return name;
        }

        internal void BindParameter(DbParameterBase parameter, DbTypedExpression typeUsage)
        {
            // Type resolution may already set parameter.DbType; ApplyParameterType then receives
            // the resolved type and can override both the type and the value.
            DbType dbType = ResolveDbType(parameter, typeUsage);
            ApplyParameterType(parameter, parameter.Value, dbType, typeUsage);
        }

        protected virtual void ApplyParameterType(DbParameterBase param, object value, DbType sqlType, DbTypedExpression typeUsage)
        {
            // Guids are sent as text: a Guid value is replaced by its string form and the type
            // becomes AnsiString. A non-Guid value is left unchanged but is still typed
            // AnsiString.
            if (sqlType == DbType.Guid)
            {
                if (value != null && value is Guid)
                    param.Value = ((Guid)value).ToString();
                param.DbType = DbType.AnsiString;
                return;
            }
            param.DbType = sqlType;
        }

        protected DbType ResolveDbType(DbParameterBase parameter, DbTypedExpression typeUsage)
        {
            if (parameter == null)
                throw new ArgumentNullException(nameof(parameter));
            if (typeUsage == null)
                throw new ArgumentNullException(nameof(typeUsage));

            // Every bound parameter is forced to input direction.
            parameter.Direction = ParameterDirection.Input;
            // DateTime2 serves as a sentinel because no branch below maps to it. A kind with no
            // case, or a hook that returns DateTime2, reaches the throw after the switch.
            DbType dbType = DbType.DateTime2;
            switch (typeUsage.GetKind())
            {
                case PrimitiveTypeKind.String:
                    dbType = DbType.String;
                    parameter.DbType = dbType;
                    break;
                case PrimitiveTypeKind.Int32:
                    dbType = DbType.Int32;
                    parameter.DbType = dbType;
                    break;
                case PrimitiveTypeKind.Int64:
                    dbType = DbType.Int64;
                    parameter.DbType = dbType;
                    break;
                case PrimitiveTypeKind.Double:
                    dbType = DbType.Double;
                    parameter.DbType = dbType;
                    break;
                case PrimitiveTypeKind.Decimal:
                    dbType = DbType.Decimal;
                    parameter.DbType = dbType;
                    break;
                case PrimitiveTypeKind.DateTime:
                    dbType = DbType.DateTime;
                    parameter.DbType = dbType;
                    break;
                case PrimitiveTypeKind.Int16:
                    dbType = DbType.Int16;
                    parameter.DbType = dbType;
                    break;
                // Kinds routed to virtual hooks let a provider choose another type; the base hooks
                // set parameter.DbType themselves.
                case PrimitiveTypeKind.Byte:
                    dbType = GetByteDbType(parameter, typeUsage);
                    break;
                case PrimitiveTypeKind.SByte:
                    dbType = GetSByteDbType(parameter, typeUsage);
                    break;
                case PrimitiveTypeKind.Single:
                    dbType = DbType.Single;
                    parameter.DbType = dbType;
                    break;
                case PrimitiveTypeKind.Time:
                    dbType = DbType.Time;
                    parameter.DbType = dbType;
                    break;
                case PrimitiveTypeKind.Binary:
                    dbType = DbType.Binary;
                    parameter.DbType = dbType;
                    break;
                case PrimitiveTypeKind.Boolean:
                    dbType = DbType.Boolean;
                    parameter.DbType = dbType;
                    break;
                case PrimitiveTypeKind.Guid:
                    dbType = GetGuidDbType(parameter, typeUsage);
                    break;
                case PrimitiveTypeKind.DateTimeOffset:
                    dbType = GetDateTimeOffsetDbType(parameter, typeUsage);
                    break;
                // Spatial kinds only return the spatial service's DbType and do not set
                // parameter.DbType here; ApplyParameterType sets it afterwards.
                case PrimitiveTypeKind.Geometry:
                case PrimitiveTypeKind.Geography:
                    dbType = EntitySpatialServices.Default.DbType;
                    break;
                case PrimitiveTypeKind.IPAddress:
                    dbType = GetIPAddressDbType(parameter, typeUsage);
                    break;
                case PrimitiveTypeKind.PhysicalAddress:
                    dbType = GetPhysicalAddressDbType(parameter, typeUsage);
                    break;
                case PrimitiveTypeKind.Dictionary:
                    dbType = GetDictionaryDbType(parameter, typeUsage);
                    break;
                case PrimitiveTypeKind.ProviderSpecific:
                    dbType = GetProviderSpecificDbType(parameter, typeUsage);
                    break;
            }
            if (dbType == DbType.DateTime2)
                throw ExceptionFactory.CreateException(typeUsage);
            return dbType;
        }

        protected virtual DbType GetGuidDbType(DbParameterBase dbParameter, DbTypedExpression typeUsage)
        {
            dbParameter.DbType = DbType.Guid;
            return dbParameter.DbType;
        }

        protected virtual DbType GetByteDbType(DbParameterBase dbParameter, DbTypedExpression typeUsage)
        {
            dbParameter.DbType = DbType.Byte;
            return dbParameter.DbType;
        }

        protected virtual DbType GetSByteDbType(DbParameterBase dbParameter, DbTypedExpression typeUsage)
        {
            dbParameter.DbType = DbType.SByte;
            return dbParameter.DbType;
        }

        protected virtual DbType GetDateTimeOffsetDbType(DbParameterBase dbParameter, DbTypedExpression typeUsage)
        {
            dbParameter.DbType = DbType.DateTimeOffset;
            return dbParameter.DbType;
        }

        /// <summary>
        /// By default, network addresses and dictionaries are bound as strings.
        /// </summary>
        protected virtual DbType GetIPAddressDbType(DbParameterBase dbParameter, DbTypedExpression typeUsage)
        {
            dbParameter.DbType = DbType.String;
            return dbParameter.DbType;
        }

        protected virtual DbType GetPhysicalAddressDbType(DbParameterBase dbParameter, DbTypedExpression typeUsage)
        {
            dbParameter.DbType = DbType.String;
            return dbParameter.DbType;
        }

        protected virtual DbType GetDictionaryDbType(DbParameterBase dbParameter, DbTypedExpression typeUsage)
        {
            dbParameter.DbType = DbType.String;
            return dbParameter.DbType;
        }

        /// <summary>
        /// Keeps whatever DbType the parameter already carries; if that is DateTime2, ResolveDbType
        /// treats it as unresolved and throws.
        /// </summary>
        protected virtual DbType GetProviderSpecificDbType(DbParameterBase dbParameter, DbTypedExpression typeUsage)
        {
            return dbParameter.DbType;
        }

        /// <summary>
        /// When the normalized value is null, the parameter keeps its value and type and only
        /// records error 8001. Otherwise the value is converted by the spatial service and typed
        /// with that service's DbType.
        /// </summary>
        protected static void ConvertSpatialValue(DbParameter parameter)
        {
            object spatialValue = SpatialValueHelpers.Normalize(parameter.Value);
            if (spatialValue == null)
            {
                ((DbParameterBase)parameter).SetErrorCode(NullSridErrorCode);
                return;
            }
            parameter.Value = EntitySpatialServices.Default.ConvertToDbValue(spatialValue);
            parameter.DbType = EntitySpatialServices.Default.DbType;
        }

        /// <summary>
        /// Replaces a spatial value with its SRID, which is read from the original value rather
        /// than the normalized one. Null or DBNull after normalization records 8002 and leaves the
        /// value untouched.
        /// </summary>
        protected static void NormalizeSpatialValue(DbParameter parameter)
        {
            object spatialValue = SpatialValueHelpers.Normalize(parameter.Value);
            if (spatialValue == null || spatialValue == DBNull.Value)
            {
                ((DbParameterBase)parameter).SetErrorCode(DbNullSridErrorCode);
                return;
            }
            parameter.Value = SpatialValueHelpers.GetSrid(parameter.Value);
        }

        /// <summary>
        /// Performs the same conversion as ConvertSpatialValue, but without the null check or the
        /// error code.
        /// </summary>
        internal static void ApplySpatialValue(DbParameter parameter)
        {
            object spatialValue = SpatialValueHelpers.Normalize(parameter.Value);
            parameter.Value = EntitySpatialServices.Default.ConvertToDbValue(spatialValue);
            parameter.DbType = EntitySpatialServices.Default.DbType;
        }

        internal static void ApplyDependentSpatialSrid(DbParameter parameter, IEnumerable<DbParameter> dbParameters)
        {
            if (!parameter.ParameterName.EndsWith(SridParameterSuffix))
                throw new InvalidOperationException(string.Format("Invalid DependentSpatialSrid parameter name '{0}'.", parameter.ParameterName));

            // Example: for 'p3_srid' the 6-character suffix is removed, giving 'p3', and the first
            // parameter named exactly 'p3' becomes the source.
            string sourceName = parameter.ParameterName.Remove(parameter.ParameterName.Length - SridParameterSuffix.Length);
            DbParameter source = null;
            foreach (DbParameter candidate in dbParameters)
            {
                if (candidate.ParameterName == sourceName)
                {
                    source = candidate;
                    break;
                }
            }
            if (source == null)
                throw new InvalidOperationException(string.Format("Invalid source in DependentSpatialSrid parameter '{0}'.", parameter.ParameterName));

            int srid = SpatialValueHelpers.GetSrid(source.Value);
            // SRIDs of 0 and -1 are not copied, so the companion keeps the value it already had.
            if (srid != 0 && srid != -1)
                parameter.Value = srid;
        }
    }
}
