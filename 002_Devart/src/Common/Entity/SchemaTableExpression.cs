/*
 * Represents a database table, optionally schema-qualified, as an EF Core table expression with no
 * alias. Each constructor rejects a null, empty or whitespace name, and CreateWithAnnotations
 * rebuilds the node with the same name and schema when annotations change. Visitors implementing
 * IExpressionTranslator translate it directly, while others use the base handling, and
 * VisitChildren returns the node itself since it holds no child expressions.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore.Infrastructure;
using Microsoft.EntityFrameworkCore.Query;
using Microsoft.EntityFrameworkCore.Query.SqlExpressions;
namespace Devart.Common.Entity
{
    internal class SchemaTableExpression : TableExpressionBase
    {
        #region Fields

        private string schema;
        private string tableName;
        #endregion
        #region Constructors

        public SchemaTableExpression(string name)
            : this(name, null)
        {
        }

        public SchemaTableExpression(string name, string schema)
            : base(null)
        {
            Guard.ThrowIfNullOrWhiteSpace(name, "tableName");
            this.SetTableName(name);
            // Schema is not checked, so it may be null or empty.
            this.SetSchema(schema);
        }

        public SchemaTableExpression(string name, string schema, IEnumerable<IAnnotation> annotations)
            : base(null, annotations)
        {
            Guard.ThrowIfNullOrWhiteSpace(name, "tableName");
            this.SetTableName(name);
            this.SetSchema(schema);
        }
        #endregion


        #region Properties (interface)

        public string GetSchema()
        {
            return schema;
        }

        public void SetSchema(string value)
        {
            schema = value;
        }

        public string GetTableName()
        {
            return tableName;
        }

        public void SetTableName(string value)
        {
            tableName = value;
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
            return this;
        }
        
        protected override void Print(ExpressionPrinter expressionPrinter)
        {
            // Example: schema "main" and table "Users" print as main.Users followed by any
            // annotations; a null or empty schema prints only Users.
            if (!string.IsNullOrEmpty(this.GetSchema()))
            {
                expressionPrinter.Append(this.GetSchema()).Append(".");
            }
            expressionPrinter.Append(this.GetTableName());
            PrintAnnotations(expressionPrinter);
        }

        protected override TableExpressionBase CreateWithAnnotations(IEnumerable<IAnnotation> annotations)
        {
            // Only name, schema and the supplied annotations carry over to the new node.
            return new SchemaTableExpression(this.GetTableName(), this.GetSchema(), annotations);
        }
        #endregion
    }
}
