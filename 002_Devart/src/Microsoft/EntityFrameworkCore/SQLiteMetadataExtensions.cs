using Microsoft.EntityFrameworkCore.Metadata;
using Microsoft.EntityFrameworkCore.Metadata.Internal;

namespace Microsoft.EntityFrameworkCore
{
	/// <summary>
	/// Extension methods for <see cref="IModel" /> and related items.
	/// </summary>
	public static class SQLiteMetadataExtensions
	{
		/// <summary>
		/// Gets the SRID (Spatial Reference Identifier) for the given property.
		/// </summary>
		/// <param name="property">The property.</param>
		/// <returns>The SRID, or <c>null</c> if none has been set.</returns>
		public static int? GetSrid(this IProperty property)
			=> (int?)property["Devart.Data.SQLite:Srid"];

		/// <summary>
		/// Sets the SRID (Spatial Reference Identifier) for the property.
		/// </summary>
		/// <param name="property">The property.</param>
		/// <param name="srid">The SRID to set.</param>
		public static void SetSrid(this IMutableProperty property, int? srid)
			=> property.SetOrRemoveAnnotation("Devart.Data.SQLite:Srid", srid);
	}
}
