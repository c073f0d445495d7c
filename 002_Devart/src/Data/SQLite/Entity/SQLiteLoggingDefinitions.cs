#pragma warning disable CS1591
using Microsoft.EntityFrameworkCore.Diagnostics;

namespace Devart.Data.SQLite.Entity
{
    /// <summary>
    /// Adds no definitions of its own; all logging definitions come from the relational base.
    /// </summary>
    public class SQLiteLoggingDefinitions : RelationalLoggingDefinitions
    {
        public SQLiteLoggingDefinitions()
        {
        }
    }
}
