namespace Welririx.Billing
{
    #region Using Directives

    using System;
    using System.Data;
    using System.Globalization;
    using System.Linq;
    using Mono.Data.Sqlite;
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.Data;
    using Welririx.Data.Utilities;

    #endregion

    /// <summary>
    /// The database access of the billing components: statements with the values @p0, @p1, … in order,
    /// a failure giving an Error result with the message the caller names.
    /// </summary>
    internal static class BillingData
    {
        #region Declarations

        /// <summary>Result code of a failed database action.</summary>
        internal const long m_FAILEDDatabase = 1;

        /// <summary>Result code of a record that is not found.</summary>
        internal const long m_NODATAFound = 2;

        #endregion

        #region Internal methods

        /// <summary>
        /// Runs a query and hands each row to p_ReadRow; no row gives a success marked "no data found" with p_sNoData, unless it is null.
        /// </summary>
        internal static Result Query(object p_Source, string p_sFailure, string p_sNoData, string p_sSql, Action<IDataRecord> p_ReadRow,
            params object[] p_Values)
        {
            bool l_bFound = false;
            Result result = Run(p_Source, p_sFailure, p_sSql, p_Values, l_command =>
            {
                using (SqliteDataReader l_reader = l_command.ExecuteReader())
                {
                    while (l_reader.Read())
                    {
                        l_bFound = true;
                        p_ReadRow(l_reader);
                    }
                }
            });
            if (p_sNoData != null && result.IsSuccess && !l_bFound)
            {
                result += new Result(p_Source, m_NODATAFound, ResultSeverity.NoDataFound, p_sNoData);
            }
            return result;
        }

        /// <summary>
        /// Runs a query into a new DataSet, given to p_ds only when it succeeds.
        /// </summary>
        internal static Result Fill(object p_Source, string p_sFailure, string p_sSql, ref DataSet p_ds, params object[] p_Values)
        {
            DataSet l_ds = new DataSet();
            Result result = Run(p_Source, p_sFailure, p_sSql, p_Values, l_command =>
            {
                using (SqliteDataAdapter l_adapter = new SqliteDataAdapter(l_command))
                {
                    l_adapter.Fill(l_ds);
                }
            });
            if (result.IsSuccess)
            {
                p_ds = l_ds;
            }
            return result;
        }

        /// <summary>
        /// Runs a statement that reads nothing.
        /// </summary>
        internal static Result Execute(object p_Source, string p_sFailure, string p_sSql, params object[] p_Values)
        {
            return Run(p_Source, p_sFailure, p_sSql, p_Values, l_command => l_command.ExecuteNonQuery());
        }

        /// <summary>
        /// Inserts the values of the columns as a new row of the table, taking its key, or updates the row of p_iKey.
        /// </summary>
        internal static Result Save(object p_Source, string p_sFailure, string p_sTable, string p_sKeyColumn, string[] p_Columns,
            object[] p_Values, ref int p_iKey, bool p_bAdd)
        {
            string l_sSql = p_bAdd
                ? "INSERT INTO " + p_sTable + " (" + string.Join(", ", p_Columns) + ") VALUES (" +
                  string.Join(", ", p_Columns.Select((l_sColumn, l_iColumn) => "@p" + l_iColumn)) + "); SELECT last_insert_rowid();"
                : "UPDATE " + p_sTable + " SET " + string.Join(", ", p_Columns.Select((l_sColumn, l_iColumn) => l_sColumn + " = @p" + l_iColumn)) +
                  " WHERE " + p_sKeyColumn + " = @p" + p_Columns.Length;
            int l_iKey = p_iKey;
            object[] l_values = p_bAdd ? p_Values : p_Values.Concat(new object[] { p_iKey }).ToArray();
            Result result = Run(p_Source, p_sFailure, l_sSql, l_values, l_command =>
            {
                if (p_bAdd)
                {
                    l_iKey = Converter.CastToInt(l_command.ExecuteScalar());
                }
                else
                {
                    l_command.ExecuteNonQuery();
                }
            });
            p_iKey = l_iKey;
            return result;
        }

        /// <summary>A database value as a decimal (NULL → 0).</summary>
        internal static decimal ToDecimal(object p_Value)
        {
            return (p_Value == null || p_Value is DBNull) ? NullDefault.DecimalDefault : Convert.ToDecimal(p_Value, CultureInfo.InvariantCulture);
        }

        /// <summary>A 'Y' / 'N' database value (or a bool) as a bool.</summary>
        internal static bool ToBoolean(object p_Value)
        {
            return Converter.StringToBoolean(Converter.CastToString(p_Value));
        }

        /// <summary>A bool as it is stored: 'Y' / 'N'.</summary>
        internal static string ToFlag(bool p_bValue)
        {
            return p_bValue ? "Y" : "N";
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Opens the database, makes the command of p_sSql with the values as @p0, @p1, … and runs p_Run on it.
        /// </summary>
        private static Result Run(object p_Source, string p_sFailure, string p_sSql, object[] p_Values, Action<SqliteCommand> p_Run)
        {
            Result result = Result.Success;
            try
            {
                using (SqliteConnection l_connection = Database.Open())
                using (SqliteCommand l_command = new SqliteCommand(p_sSql, l_connection))
                {
                    for (int l_iValue = 0; l_iValue < p_Values.Length; l_iValue++)
                    {
                        l_command.Parameters.AddWithValue("@p" + l_iValue, p_Values[l_iValue]);
                    }
                    p_Run(l_command);
                }
            }
            catch (Exception ex)
            {
                result += new Result(p_Source, m_FAILEDDatabase, ResultSeverity.Error, p_sFailure, ex);
            }
            return result;
        }

        #endregion
    }
}
