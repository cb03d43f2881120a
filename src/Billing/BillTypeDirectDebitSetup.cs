namespace Welririx.Billing
{
    #region Using Directives

    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.Core.Data;
    using Welririx.Data.Utilities;

    #endregion

    /// <summary>
    /// The amount rules of one bill type, stored in the BillTypeDirectDebitSetup table.
    /// </summary>
    public class BillTypeDirectDebitSetup : IBillTypeDirectDebitSetup
    {
        #region Declarations

        /// <summary>The query of a setup row with its bill type, in the columns that <see cref="Read"/> takes.</summary>
        internal const string m_SELECT =
            "SELECT BillTypeDirectDebitSetup.BillTypeDirectDebitSetupKey AS BillTypeDirectDebitSetupKey, " +
            "BillTypeDirectDebitSetup.BillType AS BillTypeKey, BillTypeDirectDebitSetup.MaximumAmount AS MaximumAmount, " +
            "BillTypeDirectDebitSetup.ExtractAmountCriteria AS ExtractAmountCriteria, " +
            "BillTypeDirectDebitSetup.RefreshExtractAmount AS RefreshExtractAmount, BillTypeDirectDebitSetup.CombineAmount AS CombineAmount, " +
            "BillTypeDirectDebitSetup.UseDDSetupDefault AS UseDDSetupDefault, BillType.BillType AS BillTypeName, " +
            "BillType.BillingFamily AS BillingFamily, BillType.EffectiveDate AS EffectiveDate, BillType.ExpireDate AS ExpireDate " +
            "FROM BillTypeDirectDebitSetup LEFT JOIN BillType ON BillType.BillTypeKey = BillTypeDirectDebitSetup.BillType";

        /// <summary>The columns that Add and Update write, in the order of the values in <see cref="Save"/>.</summary>
        private static readonly string[] m_COLUMNS =
        {
            "BillType", "MaximumAmount", "ExtractAmountCriteria", "RefreshExtractAmount", "CombineAmount", "UseDDSetupDefault"
        };

        private int m_iBillTypeDirectDebitSetupKey = NullDefault.IntDefault;
        private BillType m_BillType = new BillType();
        private decimal m_dMaximumAmount = NullDefault.DecimalDefault;
        private string m_sExtractAmountCriteria = NullDefault.StringDefault;
        private bool m_bRefreshExtractAmount = NullDefault.BoolDefault;
        private bool m_bCombineAmount = NullDefault.BoolDefault;
        private bool m_bUseDDSetupDefault = NullDefault.BoolDefault;

        #endregion

        #region Properties

        public int BillTypeDirectDebitSetupKey { get { return m_iBillTypeDirectDebitSetupKey; } set { m_iBillTypeDirectDebitSetupKey = value; } }

        /// <summary>The bill type these rules are for; never null.</summary>
        public IBillType BillType { get { return m_BillType; } }

        public decimal MaximumAmount { get { return m_dMaximumAmount; } set { m_dMaximumAmount = value; } }
        public string ExtractAmountCriteria { get { return m_sExtractAmountCriteria; } set { m_sExtractAmountCriteria = Converter.CastToString(value); } }
        public bool RefreshExtractAmount { get { return m_bRefreshExtractAmount; } set { m_bRefreshExtractAmount = value; } }
        public bool CombineAmount { get { return m_bCombineAmount; } set { m_bCombineAmount = value; } }

        /// <summary>True when the bill type follows the amount rules of the direct debit setup.</summary>
        public bool UseDDSetupDefault { get { return m_bUseDDSetupDefault; } set { m_bUseDDSetupDefault = value; } }

        #endregion

        #region Public methods

        /// <summary>
        /// Clears the values, then loads the row of BillTypeDirectDebitSetupKey with its bill type;
        /// a key of 1 or less (new) or no row gives a success marked "no data found".
        /// </summary>
        public Result LoadByKey()
        {
            Result result = Result.Success;
            // The values are reset before the query so a no-data or failed load leaves defaults,
            // not the previous row's values; the key itself is kept.
            m_BillType = new BillType();
            m_dMaximumAmount = NullDefault.DecimalDefault;
            m_sExtractAmountCriteria = NullDefault.StringDefault;
            m_bRefreshExtractAmount = NullDefault.BoolDefault;
            m_bCombineAmount = NullDefault.BoolDefault;
            m_bUseDDSetupDefault = NullDefault.BoolDefault;
            string l_sNoData = "No bill type direct debit setup with key " + m_iBillTypeDirectDebitSetupKey + ".";
            // Keys of 1 or less are never queried; they mark a setup that is not stored yet.
            if (m_iBillTypeDirectDebitSetupKey > 1)
            {
                result += BillingData.Query(this, "Could not load the bill type direct debit setup.", l_sNoData,
                    m_SELECT + " WHERE BillTypeDirectDebitSetup.BillTypeDirectDebitSetupKey = @p0", Read, m_iBillTypeDirectDebitSetupKey);
            }
            else
            {
                result += new Result(this, BillingData.m_NODATAFound, ResultSeverity.NoDataFound, l_sNoData);
            }
            return result;
        }

        /// <summary>
        /// Inserts the rules and takes their new key.
        /// </summary>
        public Result Add()
        {
            return Save(true);
        }

        /// <summary>
        /// Writes the rules to the row of BillTypeDirectDebitSetupKey.
        /// </summary>
        public Result Update()
        {
            return Save(false);
        }

        /// <summary>
        /// Takes the key and every value of another setup, and its bill type read by key (so that its name is known).
        /// </summary>
        public Result CopyFrom(IBillTypeDirectDebitSetup p_objBillTypeDirectDebitSetup)
        {
            Result result = Result.Success;
            m_iBillTypeDirectDebitSetupKey = p_objBillTypeDirectDebitSetup.BillTypeDirectDebitSetupKey;
            m_dMaximumAmount = p_objBillTypeDirectDebitSetup.MaximumAmount;
            // Goes through the property so the text passes Converter.CastToString as on any set.
            ExtractAmountCriteria = p_objBillTypeDirectDebitSetup.ExtractAmountCriteria;
            m_bRefreshExtractAmount = p_objBillTypeDirectDebitSetup.RefreshExtractAmount;
            m_bCombineAmount = p_objBillTypeDirectDebitSetup.CombineAmount;
            m_bUseDDSetupDefault = p_objBillTypeDirectDebitSetup.UseDDSetupDefault;

            // A fresh bill type is loaded by key so that its name and dates come from the
            // database. It replaces the current one even when that load fails, and the load's
            // result is returned.
            BillType l_billType = new BillType();
            l_billType.BillTypeKey = p_objBillTypeDirectDebitSetup.BillType.BillTypeKey;
            l_billType.BillingFamily = p_objBillTypeDirectDebitSetup.BillType.BillingFamily;
            result += l_billType.LoadByKey();
            m_BillType = l_billType;
            return result;
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Takes the values of a row of <see cref="m_SELECT"/>.
        /// </summary>
        internal void Read(IDataRecord p_Record)
        {
            // Column names here are the aliases of m_SELECT.
            m_iBillTypeDirectDebitSetupKey = Converter.CastToInt(p_Record["BillTypeDirectDebitSetupKey"]);
            m_dMaximumAmount = BillingData.ToDecimal(p_Record["MaximumAmount"]);
            m_sExtractAmountCriteria = Converter.CastToString(p_Record["ExtractAmountCriteria"]);
            m_bRefreshExtractAmount = BillingData.ToBoolean(p_Record["RefreshExtractAmount"]);
            m_bCombineAmount = BillingData.ToBoolean(p_Record["CombineAmount"]);
            m_bUseDDSetupDefault = BillingData.ToBoolean(p_Record["UseDDSetupDefault"]);
            // The bill type takes its columns from the same record. Under the LEFT JOIN they are
            // null when no BillType row matches the key.
            m_BillType = new BillType();
            m_BillType.Read(p_Record);
        }

        /// <summary>
        /// Deletes the row of BillTypeDirectDebitSetupKey.
        /// </summary>
        internal Result Delete()
        {
            Result result = Result.Success;
            result += BillingData.Execute(this, "Could not delete the bill type direct debit setup.",
                "DELETE FROM BillTypeDirectDebitSetup WHERE BillTypeDirectDebitSetupKey = @p0", m_iBillTypeDirectDebitSetupKey);
            return result;
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Inserts the values as a new row (taking its key) or updates the row of BillTypeDirectDebitSetupKey.
        /// </summary>
        private Result Save(bool p_bAdd)
        {
            Result result = Result.Success;
            // The values must stay in the order of m_COLUMNS, since BillingData.Save pairs them by
            // position. The three booleans are stored in the form ToFlag gives.
            object[] l_values =
            {
                m_BillType.BillTypeKey, m_dMaximumAmount, m_sExtractAmountCriteria, BillingData.ToFlag(m_bRefreshExtractAmount),
                BillingData.ToFlag(m_bCombineAmount), BillingData.ToFlag(m_bUseDDSetupDefault)
            };
            // The key goes by ref: an add receives the new row's key into it, and an update uses
            // it to pick the row.
            result += BillingData.Save(this, "Could not save the bill type direct debit setup.", "BillTypeDirectDebitSetup",
                "BillTypeDirectDebitSetupKey", m_COLUMNS, l_values, ref m_iBillTypeDirectDebitSetupKey, p_bAdd);
            return result;
        }

        #endregion
    }

    /// <summary>
    /// Bill type direct debit setups with their bill types, by key.
    /// </summary>
    public class BillTypeDirectDebitSetupCollection : IBillTypeDirectDebitSetupCollection
    {
        #region Declarations

        private readonly List<IBillTypeDirectDebitSetup> m_Items = new List<IBillTypeDirectDebitSetup>();

        #endregion

        #region Properties

        public int Count { get { return m_Items.Count; } }

        public IBillTypeDirectDebitSetup this[int p_iIndex] { get { return m_Items[p_iIndex]; } }

        #endregion

        #region Public methods

        /// <summary>
        /// Loads every bill type direct debit setup.
        /// </summary>
        public Result Load()
        {
            // An empty operative collection adds no WHERE clause, so every setup is loaded.
            return Load(new DBOperativeCollection());
        }

        /// <summary>
        /// Loads the setups that meet every operative ("Table.Column" equal to the value).
        /// </summary>
        public Result Load(DBOperativeCollection p_Operatives)
        {
            Result result = Result.Success;
            // Cleared first so a reload never adds to earlier items, even when the query fails.
            m_Items.Clear();
            string l_sSql = BillTypeDirectDebitSetup.m_SELECT;
            List<object> l_values = new List<object>();
            // Every item must be an IDOperativeByCommonID, as the foreach cast throws on any other
            // type. Only equality is written, whatever comparison the operative holds.
            foreach (IDOperativeByCommonID l_operative in p_Operatives)
            {
                // Parameters are numbered by how many values are already taken, so two operatives
                // give " WHERE A = @p0 AND B = @p1", with the values added in the same order.
                l_sSql += (l_values.Count == 0 ? " WHERE " : " AND ") + l_operative.Column + " = @p" + l_values.Count;
                l_values.Add(l_operative.Value);
            }
            result += BillingData.Query(this, "Could not load the bill type direct debit setups.", null,
                l_sSql + " ORDER BY BillTypeDirectDebitSetup.BillTypeDirectDebitSetupKey", l_record =>
                {
                    BillTypeDirectDebitSetup l_btDDSetup = new BillTypeDirectDebitSetup();
                    l_btDDSetup.Read(l_record);
                    m_Items.Add(l_btDDSetup);
                }, l_values.ToArray());
            return result;
        }

        /// <summary>
        /// Saves the applet's gc… table: per row, ticked with key &lt;= 1 → add, ticked with key &gt; 1 → update unless on the
        /// default (the save has just given those the setup's rules, which the table may hold from before), not ticked with key &gt; 1 → delete.
        /// </summary>
        public Result ManageBillTypeDirectDebitSetup(DataTable p_dtBillTypeDirectDebitSetup)
        {
            Result result = Result.Success;
            // A null table saves nothing and still returns success.
            if (p_dtBillTypeDirectDebitSetup != null)
            {
                foreach (DataRow l_dr in p_dtBillTypeDirectDebitSetup.Rows)
                {
                    BillTypeDirectDebitSetup l_btDDSetup = new BillTypeDirectDebitSetup();
                    // Cells are read by the gc column names of the applet's table schema, so those
                    // names must stay in step.
                    l_btDDSetup.BillTypeDirectDebitSetupKey = Converter.CastToInt(l_dr["gcBillTypeDirectDebitSetupKey"]);
                    l_btDDSetup.BillType.BillTypeKey = Converter.CastToInt(l_dr["gcBillTypeKey"]);
                    l_btDDSetup.BillType.BillingFamily = (BillingFamily)Converter.CastToInt(l_dr["gcBillingFamily"]);
                    l_btDDSetup.MaximumAmount = BillingData.ToDecimal(l_dr["gcMaxAmount"]);
                    l_btDDSetup.ExtractAmountCriteria = Converter.CastToString(l_dr["gcExtractAmountCriteria"]);
                    l_btDDSetup.RefreshExtractAmount = BillingData.ToBoolean(l_dr["gcRefreshExtractAmount"]);
                    l_btDDSetup.CombineAmount = BillingData.ToBoolean(l_dr["gcCombineAmount"]);
                    l_btDDSetup.UseDDSetupDefault = BillingData.ToBoolean(l_dr["gcDefault"]);

                    bool l_bChecked = BillingData.ToBoolean(l_dr["gcCheckedStatus"]);
                    if (l_bChecked)
                    {
                        // A key of 1 or less marks a row not yet stored (the applet adds such rows
                        // with key 1), so a ticked one is inserted.
                        if (l_btDDSetup.BillTypeDirectDebitSetupKey <= 1)
                        {
                            result += l_btDDSetup.Add();
                        }
                        else if (!l_btDDSetup.UseDDSetupDefault)
                        {
                            result += l_btDDSetup.Update();
                        }
                    }
                    else if (l_btDDSetup.BillTypeDirectDebitSetupKey > 1)
                    {
                        result += l_btDDSetup.Delete();
                    }
                    // Stops at the first failure. Rows before it stay written and the rest are not
                    // tried.
                    if (!result.IsSuccess)
                    {
                        break;
                    }
                }
            }
            return result;
        }

        public IEnumerator GetEnumerator()
        {
            return m_Items.GetEnumerator();
        }

        #endregion
    }
}
