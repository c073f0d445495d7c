/*
 * Specializes the parameter builder for SQLite: it names parameters $1, $2 and so on, uses no name
 * prefix, binds DateTimeOffset values as SQLiteDateTime with a DateTime type, and does nothing for
 * SRIDs.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;

using Devart.Common;
using Devart.Common.Entity;

namespace Devart.Data.SQLite.Entity
{
    internal class SQLiteParameterBuilder : DbParameterBuilderBase
    {
        internal static SQLiteParameterBuilder Shared = new SQLiteParameterBuilder();

        public SQLiteParameterBuilder()
        {
        }

        public override string GetParameterPrefix()
        {
            return String.Empty;
        }

        protected override string NextParameterName()
        {
            // Uses pre-increment, so the first name is $1; unlike the base, it does not check for
            // names already in use.
            return "$" + (++parameterCounter);
        }

        protected override DbParameterBase CreateParameter()
        {
            return new SQLiteParameter();
        }

        /// <summary>
        /// Equivalent means the same SQLite type, direction, size, precision and scale, plus an
        /// equal value, and the first match wins. Every list entry must be a SQLiteParameter, or
        /// the cast throws.
        /// </summary>
        protected override DbParameterBase FindMatchingParameter(List<DbParameterBase> parameters, DbParameterBase parameter)
        {
            SQLiteParameter sqliteParameter = (SQLiteParameter)parameter;
            foreach (SQLiteParameter param in parameters)
            {
                if ((param.SQLiteType == sqliteParameter.SQLiteType) &&
                    (param.Direction == sqliteParameter.Direction) &&
                    (param.Size == sqliteParameter.Size) &&
                    (param.Precision == sqliteParameter.Precision) &&
                    (param.Scale == sqliteParameter.Scale) &&
                    (Object.Equals(param.Value, sqliteParameter.Value)))
                {
                    return param;
                }
            }
            return null;
        }

        /// <summary>
        /// Does not call the base, so Guids keep their value and DbType.Guid. A DateTimeOffset is
        /// split into its clock time and offset inside a SQLiteDateTime.
        /// </summary>
        protected override void ApplyParameterType(DbParameterBase param, object value, DbType sqlType, DbTypedExpression typeUsage)
        {
            if (typeUsage.GetKind() == PrimitiveTypeKind.DateTimeOffset)
            {
                if (value != null && value is DateTimeOffset)
                {
                    DateTimeOffset dateTimeOffset = (DateTimeOffset)param.Value;
                    param.Value = new SQLiteDateTime(dateTimeOffset.DateTime, dateTimeOffset.Offset);
                }
            }
            param.DbType = sqlType;
        }

        protected override DbType GetDateTimeOffsetDbType(DbParameterBase dbParameter, DbTypedExpression typeUsage)
        {
            // Returns DateTime without setting parameter.DbType; ApplyParameterType sets it
            // afterwards.
            return DbType.DateTime;
        }

        public override void ApplyIdentitySrid(IEnumerable<DbParameter> dbParameters, ProviderVersionBase provider)
        {
        }

        public override void ApplyDependentSrid(IEnumerable<DbParameter> dbParameters, ProviderVersionBase provider)
        {
        }
    }
}
