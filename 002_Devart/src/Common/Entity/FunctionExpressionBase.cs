/*
 * Base for SQL function-call nodes whose name, instance and argument list can be changed after
 * construction through the DbMutableFunction view. Constructors turn a null argument list into an
 * empty one and a null nullability list into one true flag per argument before passing them to
 * SqlFunctionExpression, then store name, instance, CLR type and type mapping in their own fields,
 * which the overridden Name, Instance, Type and TypeMapping read. Kind and size are read and
 * written on the stored type mapping object rather than on the node. Update and ApplyTypeMapping
 * change this node in place and return it instead of building a copy.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using Devart.Data;
using Microsoft.EntityFrameworkCore.Query.SqlExpressions;
namespace Devart.Common.Entity
{
    internal abstract class FunctionExpressionBase : SqlFunctionExpression, DbMutableFunction, DbTypedExpression
    {
        #region Fields

        private string functionName;
        /// <summary>
        /// Backing value for the Instance override; it is what Update writes, so the override
        /// reflects later changes.
        /// </summary>
        private SqlExpression functionInstance;
        private Type clrType;
        private PrimitiveTypeMapping functionTypeMapping;
        /// <summary>
        /// Cached all-true flag list used once Arguments has changed length; it is rebuilt only
        /// when its count no longer matches.
        /// </summary>
        private System.Collections.Generic.IReadOnlyList<bool> argumentsPropagateNullability;

        #endregion

        #region Constructors

        public FunctionExpressionBase(string schema, string name, System.Collections.Generic.IEnumerable<SqlExpression> arguments, bool nullable
            , System.Collections.Generic.IEnumerable<bool> argumentsPropagateNullability, Type type, Microsoft.EntityFrameworkCore.Storage.RelationalTypeMapping typeMapping)
            : base(schema, name, NormalizeArguments(arguments), nullable, NormalizeNullability(arguments, argumentsPropagateNullability), type, typeMapping)
        {
            this.AsMutable().FunctionName = name;
            this.SetClrType(type);
            // With no mapping given, a default mapping is built from type, or from int when type
            // is null as well; a non-null mapping that is not a PrimitiveTypeMapping makes the
            // cast throw.
            this.SetTypeMapping((PrimitiveTypeMapping)typeMapping ?? ExpressionFactory.CreateTypeMapping(type ?? typeof(int)));
        }

        public FunctionExpressionBase(SqlExpression instance, string name, System.Collections.Generic.IEnumerable<SqlExpression> arguments, bool nullable
            , bool instancePropagatesNullability, System.Collections.Generic.IEnumerable<bool> argumentsPropagateNullability, Type type, Microsoft.EntityFrameworkCore.Storage.RelationalTypeMapping typeMapping)
            : base(instance, name, NormalizeArguments(arguments), nullable, instancePropagatesNullability, NormalizeNullability(arguments, argumentsPropagateNullability), type, typeMapping)
        {
            this.AsMutable().FunctionName = name;
            // The first constructor leaves this field null; here the instance is copied into the
            // mutable field that the Instance override reads.
            this.AsMutable().Instance = instance;
            this.SetClrType(type);
            this.SetTypeMapping((PrimitiveTypeMapping)typeMapping ?? ExpressionFactory.CreateTypeMapping(type ?? typeof(int)));
        }

        private static System.Collections.Generic.IEnumerable<SqlExpression> NormalizeArguments(System.Collections.Generic.IEnumerable<SqlExpression> arguments)
        {
            return arguments ?? new SqlExpression[0];
        }

        private static System.Collections.Generic.IEnumerable<bool> NormalizeNullability(System.Collections.Generic.IEnumerable<SqlExpression> arguments, System.Collections.Generic.IEnumerable<bool> argumentsPropagateNullability)
        {
            // Example: three arguments and no flags give [true, true, true].
            return argumentsPropagateNullability ?? NormalizeArguments(arguments).Select(_ => true);
        }

        #endregion

        #region Properties (interface)

        string DbMutableFunction.FunctionName
        {
            get { return this.functionName; }
            set { this.functionName = value; }
        }

        System.Collections.Generic.List<SqlExpression> DbMutableFunction.Arguments
        {
            // The cast assumes the base stores its arguments as a List; in-place edits through this
            // list change Arguments directly.
            get { return (System.Collections.Generic.List<SqlExpression>)base.Arguments; }
        }

        public override string Name { get { return this.AsMutable().FunctionName; } }

        SqlExpression DbMutableFunction.Instance
        {
            get { return this.functionInstance; }
            set { this.functionInstance = value; }
        }

        public override SqlExpression Instance { get { return this.AsMutable().Instance; } }
        
        #endregion
        
        #region Properties

        /// <summary>
        /// A null CLR type falls back to the mapping's ClrType.
        /// </summary>
        public override Type Type { get { return this.GetClrType() ?? this.GetTypeMapping().ClrType; } }

        public override Microsoft.EntityFrameworkCore.Storage.RelationalTypeMapping TypeMapping { get { return this.GetTypeMapping(); } }

        protected Type GetClrType()
        {
            return this.clrType;
        }

        protected void SetClrType(Type value)
        {
            this.clrType = value;
        }

        protected PrimitiveTypeMapping GetTypeMapping()
        {
            return this.functionTypeMapping;
        }

        protected void SetTypeMapping(PrimitiveTypeMapping value)
        {
            this.functionTypeMapping = value;
        }
        
        #endregion
        
        #region Members
        
        PrimitiveTypeKind DbTypedExpression.GetKind()
        {
            // Kind and size live on the type mapping, which the constructors always set to a
            // non-null value.
            return this.GetTypeMapping().GetKind();
        }

        void DbTypedExpression.SetKind(PrimitiveTypeKind value)
        {
            this.GetTypeMapping().SetKind(value);
        }

        int DbTypedExpression.GetSize()
        {
            return this.GetTypeMapping().GetSize();
        }

        void DbTypedExpression.SetSize(int value)
        {
            this.GetTypeMapping().SetSize(value);
        }
        #endregion
        #region Overrides
        /// <summary>
        /// Arguments can grow or shrink after construction, in place, so the base flag list may
        /// no longer match in length.
        /// </summary>
        public override System.Collections.Generic.IReadOnlyList<bool> ArgumentsPropagateNullability
        {
            get
            {
                System.Collections.Generic.IReadOnlyList<bool> value = base.ArgumentsPropagateNullability;
                // When lengths agree the base list is returned; otherwise a cached list of true
                // flags sized to the current Arguments is used, so after Update grows a
                // three-argument call to four arguments the result has four true flags.
                if (this.Arguments.Count != value.Count)
                {
                    if (this.argumentsPropagateNullability == null || this.Arguments.Count != this.argumentsPropagateNullability.Count)
                    {
                        this.argumentsPropagateNullability = NormalizeNullability(this.Arguments, null).ToList().AsReadOnly();
                    }
                    return this.argumentsPropagateNullability;
                }
                return value;
            }
        }
        #endregion
        #region Overridable members

        /// <summary>
        /// Casts this to the explicitly implemented interface so the class can reach its own
        /// DbMutableFunction members.
        /// </summary>
        private DbMutableFunction AsMutable()
        {
            return this;
        }
        
        #endregion

        #region Overrides

        protected override Expression Accept(ExpressionVisitor visitor)
        {
            Guard.ThrowIfNull(visitor, "visitor");
            IExpressionTranslator translator = visitor as IExpressionTranslator;
            if (translator != null)
            {
                return translator.Translate(this);
            }
            return base.Accept(visitor);
        }

        protected override Expression VisitChildren(ExpressionVisitor visitor)
        {
            // Returns this without visiting Arguments or Instance, so ordinary visitors do not
            // descend into the call's operands.
            return this;
        }
        
        public override SqlFunctionExpression ApplyTypeMapping(Microsoft.EntityFrameworkCore.Storage.RelationalTypeMapping typeMapping)
        {
            // Replaces the mapping in place; the returned node is the same object, so earlier
            // references see the new mapping too.
            this.SetTypeMapping((PrimitiveTypeMapping)typeMapping);
            return this;
        }

        public override SqlFunctionExpression Update(SqlExpression instance, System.Collections.Generic.IReadOnlyList<SqlExpression> arguments)
        {
            this.AsMutable().Instance = instance;
            // Arguments are replaced only when they differ element by element in order; the list
            // is cleared and refilled in place, keeping the same list object.
            if (!arguments.SequenceEqual(this.Arguments))
            {
                this.AsMutable().Arguments.Clear();
                this.AsMutable().Arguments.AddRange(arguments);
            }
            return this;
        }

        #endregion
    }
}
