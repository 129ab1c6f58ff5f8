using System.Data;
using System.Globalization;
using Microsoft.Extensions.Configuration;
using MySqlConnector;

namespace FenveDex.Core.Utility;

public class Sql
{
    /// <summary>
    /// Read on every call. The ! only silences the nullable warning, so a missing connection string
    /// is not caught here.
    /// </summary>
    public static string ConnectionString => Env.Config.GetConnectionString("zenvevik-fenvedex")!;

    /// <summary>
    /// Executes a SQL query and invokes the provided callback for each row in the result set.
    /// </summary>
    /// <param name="action">Action to call for each row read from the query</param>
    /// <param name="sql">SQL query to execute</param>
    /// <param name="parameters">Parameters for the query, either values to use or MySqlParameter instances</param>
    public static void ExecuteReader(Action<MySqlDataReader> action, string sql, params object[] parameters)
    {
        using (var conn = new MySqlConnection(ConnectionString))
        {
            using (var cmd = new MySqlCommand(sql, conn))
            {
                conn.Open();
                // Must run before executing: with raw values it rewrites CommandText, replacing
                // {0}, {1} and so on with @p0, @p1.
                PopulateCommand(cmd, sql, parameters);

                using (var reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // The reader is disposed once the loop ends, so the callback must copy
                        // what it needs rather than keep the reader.
                        action(reader);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Executes a SQL query that returns no results
    /// </summary>
    /// <param name="sql">SQL query to execute</param>
    /// <param name="parameters">Parameters for the query, either values to use or MySqlParameter instances</param>
    public static void ExecuteNonQuery(string sql, params object[] parameters)
    {
        using (var conn = new MySqlConnection(ConnectionString))
        {
            using (var cmd = new MySqlCommand(sql, conn))
            {
                conn.Open();
                PopulateCommand(cmd, sql, parameters);
                cmd.ExecuteNonQuery();
            }
        }
    }

    /// <summary>
    /// Executes a SQL query where one value is returned
    /// </summary>
    /// <typeparam name="T">The type to return</typeparam>
    /// <param name="sql">SQL query to execute</param>
    /// <param name="parameters">Parameters for the query, either values to use or MySqlParameter instances</param>
    /// <returns>The object, converted to the requested type if necessary, that was returned by the query</returns>
    public static T ExecuteScalar<T>(string sql, params object[] parameters)
    {
        object? value = ExecuteScalar(sql, parameters);
        // No row and SQL NULL both give default(T), so an int result of 0 cannot tell an empty
        // result from a real zero.
        if (value == null || Convert.IsDBNull(value))
        {
            return default(T)!;
        }

        if (value is T)
        {
            return (T)value;
        }

        // Covers cases such as COUNT(*) coming back as long while T is int; out-of-range values
        // throw OverflowException.
        return (T)Convert.ChangeType(value, typeof(T));
    }

    /// <summary>
    /// Executes a SQL query where one value is returned
    /// </summary>
    /// <param name="sql">SQL query to execute</param>
    /// <param name="parameters">Parameters for the query, either values to use or MySqlParameter instances</param>
    /// <returns>The object returned by the query</returns>
    public static object ExecuteScalar(string sql, params object[] parameters)
    {
        using (var conn = new MySqlConnection(ConnectionString))
        {
            using (var cmd = new MySqlCommand(sql, conn))
            {
                conn.Open();
                PopulateCommand(cmd, sql, parameters);
                return cmd.ExecuteScalar()!;
            }
        }
    }

    private static void PopulateCommand(MySqlCommand? cmd, string sql, object[] parameters)
    {
        // sql is treated as a composite format string only when raw values are passed, and then
        // literal braces must be doubled. For example, ("... WHERE id = {0}", 5) runs "... WHERE
        // id = @p0" with p0 = 5.
        if (parameters != null && parameters.Length != 0)
        {
            MySqlParameter[] sqlParameters = new MySqlParameter[parameters.Length];
            // Parameters must be all MySqlParameter or all raw values, and a mix throws. Zero
            // parameters leave the text untouched.
            if (parameters.All(p => p is MySqlParameter))
            {
                for (int i = 0; i < parameters.Length; i++)
                {
                    cmd!.Parameters.Add((MySqlParameter)parameters[i]);
                }
            }
            else if (parameters.Any(p => p is MySqlParameter))
            {
                throw new InvalidOperationException("Can't mix MySqlParameters & raw objects in SQL query");
            }
            else
            {
                string[] paramNames = new string[parameters.Length];
                for (int i = 0; i < parameters.Length; i++)
                {
                    string name = string.Format(CultureInfo.InvariantCulture, "p{0}", i);
                    // Null becomes DBNull so it is sent as SQL NULL.
                    sqlParameters[i] = cmd!.Parameters.AddWithValue(name, parameters[i] ?? DBNull.Value);
                    paramNames[i] = "@" + name;
                }

                cmd!.CommandText = string.Format(
                    CultureInfo.InvariantCulture,
                    sql, paramNames);
            }
        }
    }
}
