/*
 * Reaches the program's PostgreSQL database directly, outside the form, so tests can seed, read
 * and count rows of tblSonicTagsField. Every call opens and disposes its own connection, and
 * values go in as parameters named p0, p1 and so on in argument order.
 */
using System;
using System.Collections.Generic;
using Npgsql;

namespace SonicTagIntegrator.Tests
{
    /// <summary>
    /// Direct access to the test rows (FullID starting with "T-") in the program's database.
    /// </summary>
    public static class Db
    {
        /// <summary>
        /// Folder where the program writes export files and reads master_list.csv.
        /// </summary>
        public const string DataDir = @"C:\GarvaRio, Inc.\Sonic\Data\";

        private static NpgsqlConnection Open()
        {
            // Host is SONIC_PGHOST or else the local socket folder; the database name is fixed and
            // the user is the login name.
            var conn = new NpgsqlConnection(new NpgsqlConnectionStringBuilder
            {
                Host = Environment.GetEnvironmentVariable("SONIC_PGHOST") ?? "/var/run/postgresql",
                Database = "SonicTagData65k",
                Username = Environment.UserName
            }.ConnectionString);
            conn.Open();
            return conn;
        }

        public static void Exec(string sql, params object[] values)
        {
            using (NpgsqlConnection conn = Open())
            using (var cmd = new NpgsqlCommand(sql, conn))
            {
                // The i-th value becomes p plus i, so the SQL refers to them as @p0, @p1 and
                // onward.
                for (int i = 0; i < values.Length; i++) cmd.Parameters.AddWithValue("p" + i, values[i]);
                cmd.ExecuteNonQuery();
            }
        }

        public static void Clear()
        {
            // ILIKE matches T- and t- alike, since tests add both.
            Exec("DELETE FROM tblSonicTagsField WHERE FullID ILIKE 't-%'");
        }

        /// <summary>A new tag row with only Code and FullID.</summary>
        public static void AddTag(string code, string fullId)
        {
            Exec("INSERT INTO tblSonicTagsField (Code, FullID) VALUES (@p0, @p1)", code, fullId);
        }

        /// <summary>The row of that code, column names in lower case, nulls as "".</summary>
        public static Dictionary<string, string> Row(string code)
        {
            using (NpgsqlConnection conn = Open())
            using (var cmd = new NpgsqlCommand("SELECT * FROM tblSonicTagsField WHERE Code = @p0", conn))
            {
                cmd.Parameters.AddWithValue("p0", code);
                using (NpgsqlDataReader r = cmd.ExecuteReader())
                {
                    // Null for an unknown code; callers index the result directly.
                    if (!r.Read()) return null;
                    var row = new Dictionary<string, string>();
                    // Keys come out lower case because PostgreSQL folds unquoted names; DBNull
                    // converts to an empty string.
                    for (int i = 0; i < r.FieldCount; i++) row[r.GetName(i)] = Convert.ToString(r[i]);
                    return row;
                }
            }
        }

        public static long Count()
        {
            using (NpgsqlConnection conn = Open())
            using (var cmd = new NpgsqlCommand("SELECT count(*) FROM tblSonicTagsField", conn))
                return (long)cmd.ExecuteScalar();
        }

        /// <summary>MMddyy, as the export file names carry it.</summary>
        public static string Today { get { return DateTime.Now.ToString("MMddyy"); } }
    }
}
