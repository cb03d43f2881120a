/*
 * Holds one direct debit setup and moves it between memory and the DirectDebitSetup table through
 * BillingData. LoadByKey and DirectDebitSetupCollection.Load both hand each row to Read, which
 * fills every field and marks the setup loaded. Add and Update both go through Save, which sends
 * the fields in the order of m_COLUMNS. The three Validate methods only inspect the fields in
 * memory and report through their ref parameters, and Save calls none of them, so they must run
 * before Add or Update to keep bad values out of the table. Database failures come back as Error
 * results, not exceptions.
 */
namespace Welririx.Billing
{
    #region Using Directives

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.IO;
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.Data.Utilities;

    #endregion

    /// <summary>
    /// The direct debit setup of the billing system, stored in the DirectDebitSetup table.
    /// </summary>
    public class DirectDebitSetup : IDirectDebitSetup
    {
        #region Declarations

        /// <summary>The highest number of cycles.</summary>
        private const int m_MAXCycles = 4;

        /// <summary>The highest day of a cycle.</summary>
        private const int m_MAXCycleDay = 28;

        /// <summary>The columns that Add and Update write, in the order of the values in <see cref="Save"/>.</summary>
        private static readonly string[] m_COLUMNS =
        {
            "DirectDebitNumberOfCycles", "DirectDebitCycle1Day", "DirectDebitCycle2Day", "DirectDebitCycle3Day",
            "DirectDebitCycle4Day", "IsPrenote", "PrenoteNumberOfDays", "MinimumAmount", "MaximumAmount",
            "ExtractAmountCriteria", "CombineAmount", "RefreshExtractAmount", "ACHFormatFile", "ACHOutputDirectory"
        };

        /// <summary>
        /// Save passes this field by ref to BillingData.Save, so a successful Add overwrites it
        /// with the new row id.
        /// </summary>
        private int m_iDirectDebitSetupKey = NullDefault.IntDefault;
        private int m_iDirectDebitNumberOfCycles = NullDefault.IntDefault;
        private int m_iDirectDebitCycle1Day = NullDefault.IntDefault;
        private int m_iDirectDebitCycle2Day = NullDefault.IntDefault;
        private int m_iDirectDebitCycle3Day = NullDefault.IntDefault;
        private int m_iDirectDebitCycle4Day = NullDefault.IntDefault;
        /// <summary>
        /// Set by Read and by a successful Add, and never cleared, not even by Clear; an Update on
        /// its own does not set it.
        /// </summary>
        private bool m_bIsLoaded = NullDefault.BoolDefault;
        private bool m_bIsPrenote = NullDefault.BoolDefault;
        private int m_iPrenoteNumberOfDays = NullDefault.IntDefault;
        private decimal m_dMinimumAmount = NullDefault.DecimalDefault;
        private decimal m_dMaximumAmount = NullDefault.DecimalDefault;
        private string m_sExtractAmountCriteria = NullDefault.StringDefault;
        private bool m_bCombineAmount = NullDefault.BoolDefault;
        private bool m_bRefreshExtractAmount = NullDefault.BoolDefault;
        private string m_sACHFormatFile = NullDefault.StringDefault;
        private string m_sACHOutputDirectory = NullDefault.StringDefault;

        #endregion

        #region Properties

        /// <summary>
        /// Setting the key before LoadByKey or Update picks the row those methods read or write;
        /// Add ignores it, because the key is not among the inserted columns, and replaces it with
        /// the new row id.
        /// </summary>
        public int DirectDebitSetupKey { get { return m_iDirectDebitSetupKey; } set { m_iDirectDebitSetupKey = value; } }
        public int DirectDebitNumberOfCycles { get { return m_iDirectDebitNumberOfCycles; } set { m_iDirectDebitNumberOfCycles = value; } }
        public int DirectDebitCycle1Day { get { return m_iDirectDebitCycle1Day; } set { m_iDirectDebitCycle1Day = value; } }
        public int DirectDebitCycle2Day { get { return m_iDirectDebitCycle2Day; } set { m_iDirectDebitCycle2Day = value; } }
        public int DirectDebitCycle3Day { get { return m_iDirectDebitCycle3Day; } set { m_iDirectDebitCycle3Day = value; } }
        public int DirectDebitCycle4Day { get { return m_iDirectDebitCycle4Day; } set { m_iDirectDebitCycle4Day = value; } }

        /// <summary>True once the setup has been read from or written to the database.</summary>
        public bool IsLoaded { get { return m_bIsLoaded; } }

        public bool IsPrenote { get { return m_bIsPrenote; } set { m_bIsPrenote = value; } }
        public int PrenoteNumberOfDays { get { return m_iPrenoteNumberOfDays; } set { m_iPrenoteNumberOfDays = value; } }
        public decimal MinimumAmount { get { return m_dMinimumAmount; } set { m_dMinimumAmount = value; } }
        public decimal MaximumAmount { get { return m_dMaximumAmount; } set { m_dMaximumAmount = value; } }

        /// <summary>"BillDue" or "Principal".</summary>
        public string ExtractAmountCriteria { get { return m_sExtractAmountCriteria; } set { m_sExtractAmountCriteria = Converter.CastToString(value); } }

        public bool CombineAmount { get { return m_bCombineAmount; } set { m_bCombineAmount = value; } }
        public bool RefreshExtractAmount { get { return m_bRefreshExtractAmount; } set { m_bRefreshExtractAmount = value; } }
        public string ACHFormatFile { get { return m_sACHFormatFile; } set { m_sACHFormatFile = Converter.CastToString(value); } }
        public string ACHOutputDirectory { get { return m_sACHOutputDirectory; } set { m_sACHOutputDirectory = Converter.CastToString(value); } }

        #endregion

        #region Public methods

        /// <summary>
        /// Loads the setup of DirectDebitSetupKey; no row gives a success marked "no data found".
        /// </summary>
        public Result LoadByKey()
        {
            Result result = Result.Success;
            // With no matching row, every field and IsLoaded stay as they were and a NoDataFound
            // result carrying the key in its message is added; a database error adds an Error
            // result instead.
            result += BillingData.Query(this, "Could not load the direct debit setup.", "No direct debit setup with key " + m_iDirectDebitSetupKey + ".",
                "SELECT * FROM DirectDebitSetup WHERE DirectDebitSetupKey = @p0", Read, m_iDirectDebitSetupKey);
            return result;
        }

        /// <summary>
        /// Inserts the setup and takes its new key.
        /// </summary>
        public Result Add()
        {
            // The database assigns the key, since m_COLUMNS leaves it out, and Save stores it back
            // into this object.
            return Save(true);
        }

        /// <summary>
        /// Writes the values to the row of DirectDebitSetupKey.
        /// </summary>
        public Result Update()
        {
            // Writes all fourteen m_COLUMNS to the row whose key matches; if no row has that key,
            // nothing changes and the result is still success.
            return Save(false);
        }

        /// <summary>
        /// Puts the values back to their defaults; the key and IsLoaded stay, so a later save updates the same setup.
        /// </summary>
        public Result Clear()
        {
            // Touches no database and always returns success.
            Result result = Result.Success;
            m_iDirectDebitNumberOfCycles = NullDefault.IntDefault;
            m_iDirectDebitCycle1Day = NullDefault.IntDefault;
            m_iDirectDebitCycle2Day = NullDefault.IntDefault;
            m_iDirectDebitCycle3Day = NullDefault.IntDefault;
            m_iDirectDebitCycle4Day = NullDefault.IntDefault;
            m_bIsPrenote = NullDefault.BoolDefault;
            m_iPrenoteNumberOfDays = NullDefault.IntDefault;
            m_dMinimumAmount = NullDefault.DecimalDefault;
            m_dMaximumAmount = NullDefault.DecimalDefault;
            m_sExtractAmountCriteria = NullDefault.StringDefault;
            m_bCombineAmount = NullDefault.BoolDefault;
            m_bRefreshExtractAmount = NullDefault.BoolDefault;
            m_sACHFormatFile = NullDefault.StringDefault;
            m_sACHOutputDirectory = NullDefault.StringDefault;
            return result;
        }

        /// <summary>
        /// "INVALIDAMOUNT" when an amount is negative or the minimum is above the maximum.
        /// </summary>
        public Result ValidateAmount(ref string p_sReturnResult, ref bool p_bGoodToGo)
        {
            Result result = Result.Success;
            // Example: minimum 100 and maximum 50 fail; equal amounts, or both amounts zero, pass.
            p_bGoodToGo = m_dMinimumAmount >= 0 && m_dMaximumAmount >= 0 && m_dMinimumAmount <= m_dMaximumAmount;
            p_sReturnResult = p_bGoodToGo ? NullDefault.StringDefault : "INVALIDAMOUNT";
            return result;
        }

        /// <summary>
        /// "INVALIDCYCLES" when the number of cycles is outside 0..4, or a day of those cycles is outside 1..28 or repeated.
        /// </summary>
        public Result ValidateCycles(ref string p_sReturnResult, ref bool p_bGoodToGo)
        {
            Result result = Result.Success;
            // m_MAXCycles must not exceed four, the length of this array, or the loop below would
            // index past its end.
            int[] l_days = { m_iDirectDebitCycle1Day, m_iDirectDebitCycle2Day, m_iDirectDebitCycle3Day, m_iDirectDebitCycle4Day };
            // A count outside 0..m_MAXCycles fails at once and skips the day loop; a count of 0
            // passes with no day checked.
            p_bGoodToGo = m_iDirectDebitNumberOfCycles >= 0 && m_iDirectDebitNumberOfCycles <= m_MAXCycles;
            // Only the first DirectDebitNumberOfCycles days are checked, so values left in unused
            // day fields are ignored; the loop stops at the first bad day because p_bGoodToGo is
            // part of its condition.
            for (int l_iCycle = 0; p_bGoodToGo && l_iCycle < m_iDirectDebitNumberOfCycles; l_iCycle++)
            {
                // IndexOf searches only the days before l_iCycle. Example: two cycles on days 5
                // and 5; at index 0 the search covers no elements and returns -1, at index 1 it
                // finds the 5 at index 0, so the setup fails as a repeated day.
                p_bGoodToGo = l_days[l_iCycle] >= 1 && l_days[l_iCycle] <= m_MAXCycleDay &&
                    Array.IndexOf(l_days, l_days[l_iCycle], 0, l_iCycle) < 0;
            }
            p_sReturnResult = p_bGoodToGo ? NullDefault.StringDefault : "INVALIDCYCLES";
            return result;
        }

        /// <summary>
        /// "FILEDOESNOTEXIST" when ACHFormatFile is no existing file, else "DIRECTORYDOESNOTEXIST" when ACHOutputDirectory is no existing folder.
        /// </summary>
        public Result ValidateAchFormatFile(ref string p_sReturnResult, ref bool p_bGoodToGo)
        {
            Result result = Result.Success;
            // The file is checked first, so when both paths are missing only FILEDOESNOTEXIST is
            // reported; the output folder is checked only once the file exists.
            p_sReturnResult = !File.Exists(m_sACHFormatFile) ? "FILEDOESNOTEXIST"
                : !Directory.Exists(m_sACHOutputDirectory) ? "DIRECTORYDOESNOTEXIST" : NullDefault.StringDefault;
            // The flag is derived from the message, so the two ref values always agree.
            p_bGoodToGo = p_sReturnResult == NullDefault.StringDefault;
            return result;
        }

        /// <summary>
        /// The accounts on direct debit with the given account status, by account number:
        /// Tables[0] with ACCTNO, ACCTSTAT, BLNGSTAT, DIRECTDEBITCYCLENUMBER.
        /// </summary>
        public Result LoadExceptionAccounts(string p_sAccountStatus, ref DataSet p_dsAccounts)
        {
            Result result = Result.Success;
            // p_dsAccounts is replaced with a new DataSet only when the query succeeds; on failure
            // the caller's DataSet is left as it was. None of the setup's own fields feed the
            // query, only the status filter.
            result += BillingData.Fill(this, "Could not load the exception accounts.",
                "SELECT AccountNumber AS ACCTNO, AccountStatus AS ACCTSTAT, BillingStatus AS BLNGSTAT, " +
                "DirectDebitCycleNumber AS DIRECTDEBITCYCLENUMBER FROM Account " +
                "WHERE AccountStatus = @p0 AND DirectDebitCycleNumber IS NOT NULL ORDER BY AccountNumber",
                ref p_dsAccounts, Converter.CastToString(p_sAccountStatus));
            return result;
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Takes the values of a DirectDebitSetup row.
        /// </summary>
        internal void Read(IDataRecord p_Record)
        {
            // Used by LoadByKey and by DirectDebitSetupCollection.Load; the key is overwritten
            // too, so every field comes from the record.
            m_iDirectDebitSetupKey = Converter.CastToInt(p_Record["DirectDebitSetupKey"]);
            m_iDirectDebitNumberOfCycles = Converter.CastToInt(p_Record["DirectDebitNumberOfCycles"]);
            m_iDirectDebitCycle1Day = Converter.CastToInt(p_Record["DirectDebitCycle1Day"]);
            m_iDirectDebitCycle2Day = Converter.CastToInt(p_Record["DirectDebitCycle2Day"]);
            m_iDirectDebitCycle3Day = Converter.CastToInt(p_Record["DirectDebitCycle3Day"]);
            m_iDirectDebitCycle4Day = Converter.CastToInt(p_Record["DirectDebitCycle4Day"]);
            // Flags are stored as 'Y'/'N' text (ToFlag in Save) and read back through
            // BillingData.ToBoolean.
            m_bIsPrenote = BillingData.ToBoolean(p_Record["IsPrenote"]);
            m_iPrenoteNumberOfDays = Converter.CastToInt(p_Record["PrenoteNumberOfDays"]);
            // ToDecimal turns a NULL amount into NullDefault.DecimalDefault instead of failing.
            m_dMinimumAmount = BillingData.ToDecimal(p_Record["MinimumAmount"]);
            m_dMaximumAmount = BillingData.ToDecimal(p_Record["MaximumAmount"]);
            m_sExtractAmountCriteria = Converter.CastToString(p_Record["ExtractAmountCriteria"]);
            m_bCombineAmount = BillingData.ToBoolean(p_Record["CombineAmount"]);
            m_bRefreshExtractAmount = BillingData.ToBoolean(p_Record["RefreshExtractAmount"]);
            m_sACHFormatFile = Converter.CastToString(p_Record["ACHFormatFile"]);
            m_sACHOutputDirectory = Converter.CastToString(p_Record["ACHOutputDirectory"]);
            // Reached only after every column has been read; a missing column throws earlier,
            // leaving the fields before it already overwritten, and Query turns that into an Error
            // result.
            m_bIsLoaded = true;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Inserts the values as a new row (taking its key) or updates the row of DirectDebitSetupKey.
        /// </summary>
        private Result Save(bool p_bAdd)
        {
            Result result = Result.Success;
            // The order must match m_COLUMNS one for one, because BillingData.Save binds the i-th
            // value to @pi for the i-th column; booleans go in as 'Y'/'N' through ToFlag.
            object[] l_values =
            {
                m_iDirectDebitNumberOfCycles, m_iDirectDebitCycle1Day, m_iDirectDebitCycle2Day, m_iDirectDebitCycle3Day,
                m_iDirectDebitCycle4Day, BillingData.ToFlag(m_bIsPrenote), m_iPrenoteNumberOfDays, m_dMinimumAmount, m_dMaximumAmount,
                m_sExtractAmountCriteria, BillingData.ToFlag(m_bCombineAmount), BillingData.ToFlag(m_bRefreshExtractAmount),
                m_sACHFormatFile, m_sACHOutputDirectory
            };
            // On Add the key comes back from last_insert_rowid(); on Update the key is bound as
            // @p14, after the fourteen column values, and is written back unchanged.
            result += BillingData.Save(this, "Could not save the direct debit setup.", "DirectDebitSetup", "DirectDebitSetupKey",
                m_COLUMNS, l_values, ref m_iDirectDebitSetupKey, p_bAdd);
            // Only an Add marks the setup loaded; if the insert throws, IsLoaded and the key keep
            // their old values.
            if (p_bAdd && result.IsSuccess)
            {
                m_bIsLoaded = true;
            }
            return result;
        }

        #endregion
    }

    /// <summary>
    /// All the direct debit setups, by key.
    /// </summary>
    public class DirectDebitSetupCollection : IDirectDebitSetupCollection
    {
        #region Declarations

        /// <summary>
        /// Filled only by Load, in key order, with DirectDebitSetup objects behind the interface.
        /// </summary>
        private readonly List<IDirectDebitSetup> m_Items = new List<IDirectDebitSetup>();

        #endregion

        #region Properties

        /// <summary>
        /// The index is the position in key order, not DirectDebitSetupKey; an index outside
        /// 0..count-1 throws from the List.
        /// </summary>
        public IDirectDebitSetup this[int p_iIndex] { get { return m_Items[p_iIndex]; } }

        #endregion

        #region Public methods

        /// <summary>
        /// Loads every setup; no rows give a success marked "no data found".
        /// </summary>
        public Result Load()
        {
            Result result = Result.Success;
            // Cleared first so repeated loads do not stack duplicates; if the query fails part
            // way, the setups read before the failure stay in the list.
            m_Items.Clear();
            // No rows give success marked NoDataFound and leave the list empty.
            result += BillingData.Query(this, "Could not load the direct debit setups.", "No direct debit setup found.",
                "SELECT * FROM DirectDebitSetup ORDER BY DirectDebitSetupKey", l_record =>
                {
                    DirectDebitSetup l_ddSetup = new DirectDebitSetup();
                    l_ddSetup.Read(l_record);
                    m_Items.Add(l_ddSetup);
                });
            return result;
        }

        /// <summary>
        /// Enumerates the loaded setups in key order as plain objects, so callers cast each one to
        /// IDirectDebitSetup.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return m_Items.GetEnumerator();
        }

        #endregion
    }
}
