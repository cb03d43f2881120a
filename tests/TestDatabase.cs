// Database.FileName is static: the tests run one at a time.
[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Welririx.Billing.Tests
{
    #region Using Directives

    using System;
    using System.IO;
    using Mono.Data.Sqlite;
    using Welririx.Data;

    #endregion

    /// <summary>
    /// A fresh database per test: the schema of Billing/DirectDebit.sql and the master data a test inserts.
    /// </summary>
    public static class TestDatabase
    {
        #region Declarations

        /// <summary>The file of the previous database, deleted when the next one is made.</summary>
        private static string m_sLastFile;

        #endregion

        /// <summary>
        /// Points Database.FileName at a new temporary file holding the schema; returns the file name.
        /// </summary>
        public static string Create()
        {
            // Each file is deleted only when the next database is made, so the last test's file
            // remains.
            if (m_sLastFile != null)
            {
                File.Delete(m_sLastFile);
            }
            // A new Guid name keeps a fresh file from clashing with any earlier file left behind.
            m_sLastFile = Path.Combine(Path.GetTempPath(), "DirectDebitTest-" + Guid.NewGuid().ToString("N") + ".db");
            // FileName is static and is set before the schema runs, so the schema goes into the
            // new file.
            Database.FileName = m_sLastFile;
            Database.Execute(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Billing", "DirectDebit.sql")));
            return m_sLastFile;
        }

        /// <summary>
        /// Inserts a bill type; dates unset when null.
        /// </summary>
        public static void AddBillType(int p_iKey, string p_sName, BillingFamily p_eFamily, DateTime? p_dtEffective = null, DateTime? p_dtExpire = null)
        {
            // Dates are stored as yyyy-MM-dd text, and a null date becomes NULL through Execute.
            Execute("INSERT INTO BillType (BillTypeKey, BillType, BillingFamily, EffectiveDate, ExpireDate) VALUES (@p0, @p1, @p2, @p3, @p4)",
                p_iKey, p_sName, (int)p_eFamily, p_dtEffective?.ToString("yyyy-MM-dd"), p_dtExpire?.ToString("yyyy-MM-dd"));
        }

        /// <summary>
        /// Inserts an account; not on direct debit when the cycle is null.
        /// </summary>
        public static void AddAccount(string p_sNumber, string p_sStatus, string p_sBillingStatus, int? p_iDirectDebitCycle)
        {
            Execute("INSERT INTO Account (AccountNumber, AccountStatus, BillingStatus, DirectDebitCycleNumber) VALUES (@p0, @p1, @p2, @p3)",
                p_sNumber, p_sStatus, p_sBillingStatus, p_iDirectDebitCycle);
        }

        /// <summary>
        /// Runs a statement with the parameters @p0, @p1, … and returns its first value (e.g. a count).
        /// </summary>
        public static object Execute(string p_sSql, params object[] p_Values)
        {
            // A connection is opened for each call and disposed afterwards.
            using (SqliteConnection l_connection = Database.Open())
            using (SqliteCommand l_command = new SqliteCommand(p_sSql, l_connection))
            {
                for (int l_iValue = 0; l_iValue < p_Values.Length; l_iValue++)
                {
                    // ADO.NET sends SQL NULL only for DBNull.Value, so a null argument is mapped
                    // to it.
                    l_command.Parameters.AddWithValue("@p" + l_iValue, p_Values[l_iValue] ?? DBNull.Value);
                }
                // Only the first column of the first row comes back; SQLite returns COUNT(*) as a
                // long.
                return l_command.ExecuteScalar();
            }
        }
    }
}
