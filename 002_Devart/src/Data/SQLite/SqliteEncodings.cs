/*
 * Supplies the text encoding returned by Encoding.GetEncoding for code page 0, fetched again on
 * each call.
 */
namespace Devart.Data.SQLite
{
    internal static class SqliteEncodings
    {
        public static System.Text.Encoding GetDefaultEncoding()
        {
            return System.Text.Encoding.GetEncoding(0);
        }
    }
}
