/*
 * Declares the contract for per-bill-type direct debit amount rules and a collection of them;
 * their amount members mirror those of IDirectDebitSetup, and each rule is tied to an IBillType.
 */
namespace Welririx.Billing
{
    #region Using Directives

    using System.Collections;
    using System.Data;
    using Welririx.Core;
    using Welririx.Core.Data;

    #endregion

    /// <summary>
    /// The amount rules of one bill type, overriding those of the direct debit setup.
    /// </summary>
    public interface IBillTypeDirectDebitSetup
    {
        int BillTypeDirectDebitSetupKey { get; set; }
        /// <summary>
        /// Get-only here, so the bill type of a rule cannot be changed through this interface.
        /// </summary>
        IBillType BillType { get; }
        decimal MaximumAmount { get; set; }
        string ExtractAmountCriteria { get; set; }
        bool RefreshExtractAmount { get; set; }
        bool CombineAmount { get; set; }
        bool UseDDSetupDefault { get; set; }

        Result LoadByKey();
        Result Add();
        Result Update();
        Result CopyFrom(IBillTypeDirectDebitSetup p_objBillTypeDirectDebitSetup);
    }

    public interface IBillTypeDirectDebitSetupCollection : IEnumerable
    {
        int Count { get; }
        IBillTypeDirectDebitSetup this[int p_iIndex] { get; }
        Result Load();
        Result Load(DBOperativeCollection p_Operatives);
        Result ManageBillTypeDirectDebitSetup(DataTable p_dtBillTypeDirectDebitSetup);
    }
}
