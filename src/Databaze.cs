/*
 * Runs one SQL statement against PostgreSQL per call, on a fresh connection opened from the
 * connection string "KS". Text, Zapis and Tabulka each pass Proved a delegate that reads the
 * command's result in its own way. Proved binds the extra arguments and opens the connection, then
 * disposes the connection and command once the delegate returns or throws.
 */
using System;
using System.Configuration;
using System.Data;
using Npgsql;

namespace AlriDor.Obecne
{
    /// <summary>
    /// Přístup k databázi PostgreSQL (connection string "KS"); parametry se v SQL píší @p0, @p1, …
    /// </summary>
    internal static class Databaze
    {
        /// <summary>První hodnota výsledku jako text, null když není.</summary>
        public static string Text(string sql, params object[] hodnoty)
        {
            // ExecuteScalar gives the first column of the first row. An SQL NULL comes back as
            // DBNull and a number is not a string, so both give null, the same as no row.
            return Proved(sql, hodnoty, c => c.ExecuteScalar() as string);
        }

        public static void Zapis(string sql, params object[] hodnoty)
        {
            Proved(sql, hodnoty, c => c.ExecuteNonQuery());
        }

        public static DataTable Tabulka(string sql, params object[] hodnoty)
        {
            return Proved(sql, hodnoty, c =>
            {
                DataTable t = new DataTable();
                new NpgsqlDataAdapter(c).Fill(t);
                return t;
            });
        }

        private static T Proved<T>(string sql, object[] hodnoty, Func<NpgsqlCommand, T> akce)
        {
            using (var con = new NpgsqlConnection(ConfigurationManager.ConnectionStrings["KS"].ConnectionString))
            using (var cmd = new NpgsqlCommand(sql, con))
            {
                // Arguments bind by position: Text(sql, 5, "x") sets @p0 = 5 and @p1 = "x". A null
                // argument is sent as DBNull so that it reaches SQL as NULL.
                for (int i = 0; i < hodnoty.Length; i++)
                    cmd.Parameters.AddWithValue("p" + i, hodnoty[i] ?? DBNull.Value);
                con.Open();
                // The delegate runs inside the using blocks, so Tabulka's DataTable is filled
                // before the connection is closed.
                return akce(cmd);
            }
        }
    }
}
