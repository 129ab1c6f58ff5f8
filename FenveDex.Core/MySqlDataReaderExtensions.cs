/*
 * An extension for MySqlConnector readers that reads a string column by name and returns null for
 * SQL NULL instead of throwing.
 */
using MySqlConnector;
using System;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace FenveDex.Core
{
    public static class MySqlDataReaderExtensions
    {
        /// <summary>
        /// Converts DBNull to null
        /// </summary>
        /// <param name="rs"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        public static string? GetStringSafe(this MySqlDataReader rs, string name)
        {
            // The ordinal lookup lets the NULL check run first, because GetString throws on a NULL
            // value.
            if (rs.IsDBNull(rs.GetOrdinal(name)))
            {
                return null;
            }
            else
            {
                return rs.GetString(name);
            }
        }
    }
}
