/*
 * Builds EVDERIA.mdb in the Evderia folder by copying the empty database from the output folder.
 * It runs SQL against that file through the Mono SQLite provider.
 */
using System;
using System.IO;
using EVDERIA.Common;
using Mono.Data.Sqlite;

namespace NoahSync4.Tests
{
    /// <summary>An EVDERIA.mdb made from the shipped empty database, with rows put in directly.</summary>
    static class NoahDatabase
    {
        public static void CreateEmpty()
        {
            // Overwriting is allowed, so each call resets the database to empty.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, Config.EVDERIA_EMPTY_MDB),
                Path.Combine(Config.EvderiaFolderFullPath, Config.EVDERIA_MDB), true);
        }

        public static object Sql(string sql)
        {
            using (SqliteConnection cn = new SqliteConnection("Data Source=" + Path.Combine(Config.EvderiaFolderFullPath, Config.EVDERIA_MDB)))
            {
                cn.Open();
                using (SqliteCommand cmd = new SqliteCommand(sql, cn))
                {
                    // ExecuteScalar gives the first column of the first row, which is null for an
                    // insert.
                    return cmd.ExecuteScalar();
                }
            }
        }
    }
}
