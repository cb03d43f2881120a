// Stand-in for the Welririx framework (Welririx.Data): the connection to the SQLite database named by one setting.
namespace Welririx.Data
{
    using System;
    using Mono.Data.Sqlite;

    public static class Database
    {
        /// <summary>The database file: the WELRIRIX_DATABASE environment variable, else DirectDebit.db in the current folder.</summary>
        public static string FileName = Environment.GetEnvironmentVariable("WELRIRIX_DATABASE") ?? "DirectDebit.db";

        public static SqliteConnection Open()
        {
            SqliteConnection l_connection = new SqliteConnection("Data Source=" + FileName);
            l_connection.Open();
            return l_connection;
        }

        /// <summary>Runs a script of statements, such as a schema.</summary>
        public static void Execute(string p_sScript)
        {
            using (SqliteConnection l_connection = Open())
            using (SqliteCommand l_command = new SqliteCommand(p_sScript, l_connection))
            {
                l_command.ExecuteNonQuery();
            }
        }
    }
}
