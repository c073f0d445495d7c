/*
 * Represents a table column inside an EF Core SQL expression tree, carrying its name, the alias of
 * the owning table and type facts (kind and size) copied from a primitive type mapping.
 * CreateColumn looks up the mapping for a CLR type and hands it to the private constructor, which
 * records name and alias and copies kind and size. Visitors that implement IExpressionTranslator
 * receive the node through Accept, and other visitors fall back to the base behaviour.
 * VisitChildren returns the node unchanged because it holds no child expressions, and Print writes
 * the alias-prefixed text from GetQualifiedName.
 */
using System;
using System.Linq.Expressions;
using System.Text;
using Microsoft.EntityFrameworkCore.Query;
using Microsoft.EntityFrameworkCore.Query.SqlExpressions;
namespace Devart.Common.Entity
{
    internal class ColumnReferenceExpression : SqlExpression, DbTypedExpression
    {
        private PrimitiveTypeKind typeKind;
        private int length;
        private bool isNullable;
        private string columnName;
        private string tableAlias;
        private ColumnReferenceExpression(string name, TableExpressionBase table, PrimitiveTypeMapping typeMapping)
            : base(typeMapping.ClrType, typeMapping)
        {
            this.SetColumnName(name);
            // A null table leaves the alias null, so GetQualifiedName produces the bare column
            // name.
            this.SetTableAlias(table != null ? table.Alias : null);
            // Kind and size come from the mapping through its DbTypedExpression view; nullability
            // is not copied and stays false until SetIsNullable is called.
            this.CopyFrom((DbTypedExpression)typeMapping);
        }
        public static ColumnReferenceExpression CreateColumn(string name, Type clrType, DevartTypeMappingSource typeMappingSource, TableExpressionBase table)
        {
            // The cast throws InvalidCastException if FindMapping returns a mapping that is not a
            // PrimitiveTypeMapping.
            PrimitiveTypeMapping typeMapping = (PrimitiveTypeMapping)typeMappingSource.FindMapping(clrType);
            return new ColumnReferenceExpression(name, table, typeMapping);
        }
        private void CopyFrom(DbTypedExpression source)
        {
            Guard.ThrowIfNull(source, "source");
            this.SetKind(source.GetKind());
            this.SetSize(source.GetSize());
        }
        public PrimitiveTypeKind GetKind()
        {
            return this.typeKind;
        }
        public void SetKind(PrimitiveTypeKind value)
        {
            this.typeKind = value;
        }
        public int GetSize()
        {
            return this.length;
        }
        public void SetSize(int value)
        {
            this.length = value;
        }
        public bool GetIsNullable()
        {
            return this.isNullable;
        }
        public void SetIsNullable(bool value)
        {
            this.isNullable = value;
        }
        public string GetColumnName()
        {
            return this.columnName;
        }
        public void SetColumnName(string value)
        {
            this.columnName = value;
        }
        public string GetTableAlias()
        {
            return this.tableAlias;
        }
        public void SetTableAlias(string value)
        {
            this.tableAlias = value;
        }
        public string GetQualifiedName()
        {
            StringBuilder stringBuilder = new StringBuilder(100);
            string alias = GetTableAlias();
            // Example: alias "t0" and column "Id" give "t0.Id", while a null or empty alias gives
            // just "Id".
            if (!string.IsNullOrEmpty(alias))
            {
                stringBuilder.Append(alias);
                stringBuilder.Append('.');
            }
            stringBuilder.Append(GetColumnName());
            return stringBuilder.ToString();
        }

        #region Overridable members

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
            expressionPrinter.Append(this.GetQualifiedName());
        }

        #endregion
    }
}
