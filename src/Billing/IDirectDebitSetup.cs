/*
 * Declares the direct debit setup contract that DirectDebitSetup and DirectDebitSetupCollection
 * implement: one setup's cycles, amounts, ACH paths and prenote settings, with load, add, update,
 * clear and three checks. Every operation returns a Result for its outcome, while the checks give
 * their verdict through ref parameters.
 */
namespace Welririx.Billing
{
    #region Using Directives

    using System.Collections;
    using System.Data;
    using Welririx.Core;

    #endregion

    /// <summary>
    /// The direct debit setup of the billing system: cycles, amount rules, ACH files and prenote.
    /// </summary>
    public interface IDirectDebitSetup
    {
        int DirectDebitSetupKey { get; set; }
        int DirectDebitNumberOfCycles { get; set; }
        int DirectDebitCycle1Day { get; set; }
        int DirectDebitCycle2Day { get; set; }
        int DirectDebitCycle3Day { get; set; }
        int DirectDebitCycle4Day { get; set; }
        /// <summary>
        /// Read-only: only loading or adding can set it.
        /// </summary>
        bool IsLoaded { get; }
        bool IsPrenote { get; set; }
        int PrenoteNumberOfDays { get; set; }
        decimal MinimumAmount { get; set; }
        decimal MaximumAmount { get; set; }
        string ExtractAmountCriteria { get; set; }
        bool CombineAmount { get; set; }
        bool RefreshExtractAmount { get; set; }
        string ACHFormatFile { get; set; }
        string ACHOutputDirectory { get; set; }

        Result LoadByKey();
        Result Add();
        Result Update();
        Result Clear();
        /// <summary>
        /// In DirectDebitSetup, each check returns success even when the values fail; the verdict
        /// is p_bGoodToGo, and p_sReturnResult holds the failure code.
        /// </summary>
        Result ValidateAmount(ref string p_sReturnResult, ref bool p_bGoodToGo);
        Result ValidateCycles(ref string p_sReturnResult, ref bool p_bGoodToGo);
        Result ValidateAchFormatFile(ref string p_sReturnResult, ref bool p_bGoodToGo);

        /// <summary>The accounts on direct debit with the given account status: ACCTNO, ACCTSTAT, BLNGSTAT, DIRECTDEBITCYCLENUMBER.</summary>
        Result LoadExceptionAccounts(string p_sAccountStatus, ref DataSet p_dsAccounts);
    }

    public interface IDirectDebitSetupCollection : IEnumerable
    {
        IDirectDebitSetup this[int p_iIndex] { get; }
        Result Load();
    }
}
