namespace Welririx.Billing
{
    #region Using Directives

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.Data.Utilities;

    #endregion

    /// <summary>
    /// A bill type, read from the BillType table (master data of the billing modules).
    /// </summary>
    public class BillType : IBillType
    {
        #region Declarations

        /// <summary>The format of the dates in the BillType table.</summary>
        internal const string m_DATEFormat = "yyyy-MM-dd";

        /// <summary>The query of the bill type columns that <see cref="Read"/> takes.</summary>
        internal const string m_SELECT =
            "SELECT BillTypeKey, BillType AS BillTypeName, BillingFamily, EffectiveDate, ExpireDate FROM BillType";

        private int m_iBillTypeKey = NullDefault.IntDefault;
        private BillingFamily m_eBillingFamily = (BillingFamily)NullDefault.IntDefault;
        private string m_sBillType = NullDefault.StringDefault;
        private DateTime m_dtEffectiveDate = NullDefault.DateTimeDefault;
        private DateTime m_dtExpireDate = NullDefault.DateTimeDefault;

        #endregion

        #region Properties

        public int BillTypeKey { get { return m_iBillTypeKey; } set { m_iBillTypeKey = value; } }
        public BillingFamily BillingFamily { get { return m_eBillingFamily; } set { m_eBillingFamily = value; } }

        /// <summary>The name of the bill type (a member cannot share its class's name, hence explicit).</summary>
        string IBillType.BillType { get { return m_sBillType; } }

        /// <summary>The first day of the bill type; DateTime.MinValue when unset.</summary>
        public DateTime EffectiveDate { get { return m_dtEffectiveDate; } }

        /// <summary>The day the bill type expires; DateTime.MinValue when unset.</summary>
        public DateTime ExpireDate { get { return m_dtExpireDate; } }

        #endregion

        #region Internal methods

        /// <summary>
        /// Reads the row of BillTypeKey; without a row the values stay as they are.
        /// </summary>
        internal Result LoadByKey()
        {
            Result result = Result.Success;
            result += BillingData.Query(this, "Could not load the bill type.", null, m_SELECT + " WHERE BillTypeKey = @p0", Read, m_iBillTypeKey);
            return result;
        }

        /// <summary>
        /// Takes the columns BillTypeKey, BillTypeName, BillingFamily, EffectiveDate and ExpireDate of a row.
        /// </summary>
        internal void Read(IDataRecord p_Record)
        {
            m_iBillTypeKey = Converter.CastToInt(p_Record["BillTypeKey"]);
            m_sBillType = Converter.CastToString(p_Record["BillTypeName"]);
            m_eBillingFamily = (BillingFamily)Converter.CastToInt(p_Record["BillingFamily"]);
            m_dtEffectiveDate = ToDate(p_Record["EffectiveDate"]);
            m_dtExpireDate = ToDate(p_Record["ExpireDate"]);
        }

        #endregion

        #region Private methods

        /// <summary>A 'yyyy-MM-dd' value as a date (NULL or empty → DateTime.MinValue).</summary>
        private static DateTime ToDate(object p_Value)
        {
            string l_sValue = Converter.CastToString(p_Value);
            return l_sValue == NullDefault.StringDefault ? NullDefault.DateTimeDefault
                : DateTime.ParseExact(l_sValue, m_DATEFormat, CultureInfo.InvariantCulture);
        }

        #endregion
    }

    /// <summary>
    /// The bill types of a billing family, by name.
    /// </summary>
    public class BillTypeCollection : IBillTypeCollection
    {
        #region Declarations

        /// <summary>The condition of an expired bill type (@p2 is today).</summary>
        private const string m_EXPIRED = "(ExpireDate IS NOT NULL AND ExpireDate < @p2)";

        /// <summary>The condition of a future bill type: not expired, and effective after today or unset.</summary>
        private const string m_FUTURE = "NOT " + m_EXPIRED + " AND (EffectiveDate IS NULL OR EffectiveDate > @p2)";

        /// <summary>The condition of a current bill type: neither expired nor future.</summary>
        private const string m_CURRENT = "NOT " + m_EXPIRED + " AND EffectiveDate <= @p2";

        private readonly List<IBillType> m_Items = new List<IBillType>();

        #endregion

        #region Properties

        public int Count { get { return m_Items.Count; } }

        #endregion

        #region Public methods

        /// <summary>
        /// Loads the bill types of a family whose name contains the filter ("" = all);
        /// mode 1 future, 2 expired, 3 current (as of ServerApplication.GetDateToday()).
        /// </summary>
        public Result LoadBillTypes(string p_sBillTypeName, BillingFamily p_eBillingFamily, int p_iMode)
        {
            Result result = Result.Success;
            m_Items.Clear();
            string l_sDates = p_iMode == 1 ? m_FUTURE : p_iMode == 2 ? m_EXPIRED : m_CURRENT;
            result += BillingData.Query(this, "Could not load the bill types.", null, BillType.m_SELECT +
                " WHERE BillingFamily = @p0 AND (@p1 = '' OR instr(BillType, @p1) > 0) AND " + l_sDates + " ORDER BY BillType, BillTypeKey", l_record =>
                {
                    BillType l_billType = new BillType();
                    l_billType.Read(l_record);
                    m_Items.Add(l_billType);
                }, (int)p_eBillingFamily, Converter.CastToString(p_sBillTypeName),
                ServerApplication.GetDateToday().ToString(BillType.m_DATEFormat, CultureInfo.InvariantCulture));
            return result;
        }

        public IEnumerator GetEnumerator()
        {
            return m_Items.GetEnumerator();
        }

        #endregion
    }
}
