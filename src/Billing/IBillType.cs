namespace Welririx.Billing
{
    #region Using Directives

    using System;
    using System.Collections;
    using Welririx.Core;

    #endregion

    public enum BillingFamily
    {
        bfUtilityBilling = 1,
        bfSundry,
        bfTax,
        bfCDR
    }

    /// <summary>
    /// A bill type: master data of the billing modules.
    /// </summary>
    public interface IBillType
    {
        int BillTypeKey { get; set; }
        BillingFamily BillingFamily { get; set; }
        string BillType { get; }
        DateTime EffectiveDate { get; }
        DateTime ExpireDate { get; }
    }

    public interface IBillTypeCollection : IEnumerable
    {
        int Count { get; }

        /// <summary>Loads the bill types of a family; mode 1 future, 2 expired, 3 current.</summary>
        Result LoadBillTypes(string p_sBillTypeName, BillingFamily p_eBillingFamily, int p_iMode);
    }
}
