/*
 * Turns names and constant values into SQL text for the EF Core relational pipeline.
 * SqlGenerationHelperBase prefixes parameter names and delimits identifiers, applying the schema
 * and quoting switches from the shared script options before passing each part to the provider's
 * IdentifierQuoterBase. LiteralGenerator renders SqlConstantExpression values: GenerateConstant
 * may first run the mapping's value converter, then GenerateTypedLiteral dispatches on the
 * primitive kind to a virtual formatter. Several of those formatters throw NotSupportedException
 * until a provider overrides them. The literal generator is created once in the constructor, and
 * subclasses reach it through GetValueLiteralGenerator.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Text;
using Microsoft.EntityFrameworkCore.Migrations.Operations;
using Microsoft.EntityFrameworkCore.Query.SqlExpressions;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion;
using Microsoft.EntityFrameworkCore.Storage.ValueConversion.Internal;

namespace Devart.Common.Entity
{
    internal abstract class SqlGenerationHelperBase : Microsoft.EntityFrameworkCore.Storage.RelationalSqlGenerationHelper
    {
        private LiteralGenerator valueLiteralGenerator;

        protected abstract IdentifierQuoterBase GetIdentifierQuoter();
        protected abstract LiteralGenerator CreateLiteralGenerator();

        protected SqlGenerationHelperBase(Microsoft.EntityFrameworkCore.Storage.RelationalSqlGenerationHelperDependencies dependencies)
            : base(dependencies)
        {
            // CreateLiteralGenerator is called from the base constructor, so an override runs
            // before the derived constructor body and cannot rely on state set there.
            SetValueLiteralGenerator(CreateLiteralGenerator());
        }

        /// <summary>
        /// Null, empty or whitespace names throw. A name that already starts with ':' is returned
        /// unchanged, whatever GetParameterPrefix returns. A leading underscore or digit gets an
        /// extra 'p': with the default prefix, '0' becomes ':p0', '_x' becomes ':p_x' and 'id'
        /// becomes ':id'.
        /// </summary>
        public override string GenerateParameterName(string name)
        {
            Guard.ThrowIfNullOrWhiteSpace(name, "name");
            char c = name[0];
            if (c == ':')
                return name;
            if (c == '_' || char.IsDigit(c))
                return GetParameterPrefix() + "p" + name;
            return GetParameterPrefix() + name;
        }

        public override void GenerateParameterName(StringBuilder builder, string name)
        {
            builder.Append(GenerateParameterName(name));
        }

        /// <summary>
        /// This prefix is used only for generated parameter names and is separate from the
        /// parameter builder's GetParameterPrefix.
        /// </summary>
        protected virtual string GetParameterPrefix() { return ":"; }

        public override string DelimitIdentifier(string identifier)
        {
            return DoDelimitIdentifier(identifier);
        }

        public override void DelimitIdentifier(StringBuilder builder, string identifier)
        {
            builder.Append(DoDelimitIdentifier(identifier));
        }

        /// <summary>
        /// With IgnoreSchemaName set, or with a null or empty schema, only the name is delimited.
        /// Otherwise schema and name are delimited separately and joined by a dot.
        /// </summary>
        public override string DelimitIdentifier(string name, string schema)
        {
            if (ServiceRegistry.GetScriptOptions().IgnoreSchemaName)
                schema = null;
            return String.IsNullOrEmpty(schema) ? DoDelimitIdentifier(name) : DoDelimitIdentifier(schema) + "." + DoDelimitIdentifier(name);
        }

        /// <summary>
        /// Follows the same rules as the string overload but writes straight into the builder.
        /// </summary>
        public override void DelimitIdentifier(StringBuilder builder, string name, string schema)
        {
            if (ServiceRegistry.GetScriptOptions().IgnoreSchemaName)
                schema = null;
            if (!String.IsNullOrEmpty(schema))
            {
                builder.Append(DoDelimitIdentifier(schema));
                builder.Append(".");
            }
            builder.Append(DoDelimitIdentifier(name));
        }

        /// <summary>
        /// With DisableQuoting on, dots become underscores, so 'a.b' is quoted as the single
        /// identifier 'a_b'. The result still goes through QuoteIdentifier.
        /// </summary>
        private string DoDelimitIdentifier(string identifier)
        {
            if (ServiceRegistry.GetScriptOptions().DisableQuoting && identifier.Contains('.'))
                identifier = identifier.Replace('.', '_');
            return GetIdentifierQuoter().QuoteIdentifier(identifier);
        }

        protected LiteralGenerator GetValueLiteralGenerator()
        {
            return valueLiteralGenerator;
        }

        private void SetValueLiteralGenerator(LiteralGenerator value)
        {
            valueLiteralGenerator = value;
        }
    }

    /// <summary>
    /// Date and time formatting has no default and must come from each provider; the other
    /// formatters are virtual defaults.
    /// </summary>
    internal abstract class LiteralGenerator
    {
        internal abstract string FormatDateTime(object value, int maxLength);
        internal abstract string FormatTime(object value, int maxLength);

        internal string GenerateConstant(SqlConstantExpression sqlConstantExpression)
        {
            object value = sqlConstantExpression.Value;

            DbTypedExpression typeMapping = sqlConstantExpression.TypeMapping as DbTypedExpression;
            ValueConverter converter = sqlConstantExpression.TypeMapping?.Converter;

            // The converter runs only when there is a value, a typed mapping and a converter. It
            // also applies only to String, Binary or Int32 kinds whose value is not already a
            // string, byte[] or int; for example, an enum mapped to a String column is first
            // converted to its provider value.
            if (value != null && typeMapping != null && converter != null)
            {
                if (typeMapping.GetKind() == PrimitiveTypeKind.String && !(value is string) ||
                    typeMapping.GetKind() == PrimitiveTypeKind.Binary && !(value is byte[]) ||
                    typeMapping.GetKind() == PrimitiveTypeKind.Int32 && !(value is int))
                    value = converter.ConvertToProvider(value);
            }

            // A typed mapping supplies the kind and passes its size as maxLength; otherwise the
            // kind is inferred from the CLR type and maxLength is 0.
            if (typeMapping != null)
                return GenerateTypedLiteral(value, typeMapping.GetKind(), typeMapping.GetSize());
            return GenerateLiteral(value);
        }

        internal string GenerateLiteral(object value)
        {
            // Null values throw here, so constants without a typed mapping must be non-null.
            Guard.ThrowIfNull(value, "value");

            var primitiveType = TypeHelpers.GetPrimitiveKind(value.GetType());
            return GenerateTypedLiteral(value, primitiveType, 0);
        }

        internal string GenerateTypedLiteral(object value, PrimitiveTypeKind primitiveTypeKind, int maxLength)
        {
            switch (primitiveTypeKind)
            {
                case PrimitiveTypeKind.String:
                    return FormatString(value, maxLength);

                case PrimitiveTypeKind.Int32:
                    return FormatInt32(value, maxLength);

                case PrimitiveTypeKind.Int64:
                    return FormatInt64(value, maxLength);

                case PrimitiveTypeKind.Double:
                    return FormatDouble(value, maxLength);

                case PrimitiveTypeKind.Decimal:
                    return FormatDecimal(value, maxLength);

                case PrimitiveTypeKind.DateTime:
                    return FormatDateTime(value, maxLength);

                case PrimitiveTypeKind.Int16:
                    return FormatInt16(value, maxLength);

                case PrimitiveTypeKind.SByte:
                    return FormatSByte(value, maxLength);

                case PrimitiveTypeKind.Byte:
                    return FormatByte(value, maxLength);

                case PrimitiveTypeKind.Single:
                    return FormatSingle(value, maxLength);

                case PrimitiveTypeKind.DateTimeOffset:
                    return FormatDateTimeOffset(value, maxLength);

                case PrimitiveTypeKind.Time:
                    return FormatTime(value, maxLength);

                case PrimitiveTypeKind.Binary:
                    return FormatBinary(value, maxLength);

                case PrimitiveTypeKind.Boolean:
                    return FormatBoolean(value, maxLength);

                case PrimitiveTypeKind.Guid:
                    return FormatGuid(value, maxLength);

                case PrimitiveTypeKind.Geometry:
                case PrimitiveTypeKind.Geography:
                    return GenerateSpatialLiteral(value, maxLength);

                // Enums are rendered as their Int64 value; EnumAsString uses ToString, which gives
                // the member name for a defined value.
                case PrimitiveTypeKind.Enum:
                    return FormatInt64(Convert.ToInt64(value), maxLength);

                case PrimitiveTypeKind.EnumAsString:
                    return FormatString(value.ToString(), maxLength);

                case PrimitiveTypeKind.IPAddress:
                    return FormatIPAddress(value, maxLength);

                case PrimitiveTypeKind.PhysicalAddress:
                    return FormatPhysicalAddress(value, maxLength);

                case PrimitiveTypeKind.Dictionary:
                    return FormatDictionary(value, maxLength);

                // Kinds without a case, such as ProviderSpecific, throw.
                default:
                    throw ExceptionFactory.CreateException(primitiveTypeKind);
            }
        }

        /// <summary>
        /// The integer formatters use plain ToString and ignore maxLength.
        /// </summary>
        internal virtual string FormatSByte(object value, int maxLength)
        {
            return value.ToString();
        }

        internal virtual string FormatByte(object value, int maxLength)
        {
            return value.ToString();
        }

        internal virtual string FormatInt16(object value, int maxLength)
        {
            return value.ToString();
        }

        internal virtual string FormatInt32(object value, int maxLength)
        {
            return value.ToString();
        }

        internal virtual string FormatInt64(object value, int maxLength)
        {
            return value.ToString();
        }

        /// <summary>
        /// The floating and decimal formatters use the invariant culture, so the decimal separator
        /// is always '.' whatever the thread culture. Each accepts a float, double or decimal and
        /// falls back to ToString for anything else.
        /// </summary>
        internal virtual string FormatSingle(object value, int maxLength)
        {
            if (value is float)
                return ((float)value).ToString(System.Globalization.CultureInfo.InvariantCulture);
            if (value is double)
                return ((double)value).ToString(System.Globalization.CultureInfo.InvariantCulture);
            if (value is decimal)
                return ((decimal)value).ToString(System.Globalization.CultureInfo.InvariantCulture);
            return value.ToString();
        }

        internal virtual string FormatDouble(object value, int maxLength)
        {
            if (value is double)
                return ((double)value).ToString(System.Globalization.CultureInfo.InvariantCulture);
            if (value is float)
                return ((float)value).ToString(System.Globalization.CultureInfo.InvariantCulture);
            if (value is decimal)
                return ((decimal)value).ToString(System.Globalization.CultureInfo.InvariantCulture);
            return value.ToString();
        }

        internal virtual string FormatDecimal(object value, int maxLength)
        {
            if (value is decimal)
                return ((decimal)value).ToString(System.Globalization.CultureInfo.InvariantCulture);
            if (value is double)
                return ((double)value).ToString(System.Globalization.CultureInfo.InvariantCulture);
            if (value is float)
                return ((float)value).ToString(System.Globalization.CultureInfo.InvariantCulture);
            return value.ToString();
        }

        /// <summary>
        /// The default throws NotSupportedException for DateTimeOffset here, and likewise for
        /// Binary, IPAddress, PhysicalAddress and Dictionary below.
        /// </summary>
        internal virtual string FormatDateTimeOffset(object value, int maxLength)
        {
            throw CreateUnsupportedLiteralException(PrimitiveTypeKind.DateTimeOffset);
        }

        internal virtual string FormatString(object value, int maxLength)
        {
            return QuoteStringLiteral(value as string);
        }

        internal virtual string FormatBinary(object value, int maxLength)
        {
            throw CreateUnsupportedLiteralException(PrimitiveTypeKind.Binary);
        }

        /// <summary>
        /// Booleans become 1 or 0; a non-bool value fails the cast.
        /// </summary>
        internal virtual string FormatBoolean(object value, int maxLength)
        {
            return (bool)value ? "1" : "0";
        }

        /// <summary>
        /// Renders the Guid's default hyphenated form as a quoted string; a non-Guid value fails
        /// the cast.
        /// </summary>
        internal virtual string FormatGuid(object value, int maxLength)
        {
            return QuoteStringLiteral(((Guid)value).ToString());
        }

        /// <summary>
        /// Expects the spatial service to return a string, which is then quoted; a non-string
        /// result fails the cast.
        /// </summary>
        private string GenerateSpatialLiteral(object value, int maxLength)
        {
            var spatialValue = SpatialValueHelpers.Normalize(value);
            var wkt = (string)EntitySpatialServices.Default.ConvertToDbValue(spatialValue);
            return QuoteStringLiteral(wkt);
        }

        internal virtual string FormatIPAddress(object value, int maxLength)
        {
            throw CreateUnsupportedLiteralException(PrimitiveTypeKind.IPAddress);
        }

        internal virtual string FormatPhysicalAddress(object value, int maxLength)
        {
            throw CreateUnsupportedLiteralException(PrimitiveTypeKind.PhysicalAddress);
        }

        internal virtual string FormatDictionary(object value, int maxLength)
        {
            throw CreateUnsupportedLiteralException(PrimitiveTypeKind.Dictionary);
        }

        private static char[] hexdigit = new char[] { '0', '1', '2', '3', '4', '5', '6', '7', '8', '9', 'A', 'B', 'C', 'D', 'E', 'F' };

        /// <summary>
        /// Writes two uppercase hex digits per byte, high nibble first: {0x0A, 0xFF} gives '0AFF'.
        /// No prefix or quotes are added.
        /// </summary>
        internal static string ToHexString(byte[] data)
        {
            StringBuilder sb = new StringBuilder(data.Length * 2);
            for (int i = 0; i < data.Length; i++)
            {
                sb.Append(hexdigit[(data[i] & 0xf0) >> 4]);
                sb.Append(hexdigit[data[i] & 0x0f]);
            }
            return sb.ToString();
        }

        protected string QuoteStringLiteral(string literal)
        {
            return SqlGeneratorBase.QuoteString(literal);
        }

        protected NotSupportedException CreateUnsupportedLiteralException(PrimitiveTypeKind kind)
        {
            return new NotSupportedException($"Unsupported literal primitive type kind '{kind}'.");
        }
    }
}
