/*
 * Code-behind for a user control with two group areas. One holds amount, day and format edit
 * boxes, labels and a prenote check box; the other holds cycle drop-down boxes and their items.
 * The fields bind markup controls by ID, no code here reads them, and Page_Load is empty.
 */
namespace Welririx.Billing
{
    #region Using Directives

    using System;
    using System.Web;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;
    using Welririx.Core.UI.Web;

    #endregion

    /// <summary>
    /// DirectDebitCycle Class for general setup of the 
    /// Direct Debit Cycle functionality.
    /// </summary>
    public class DirectDebitCycle : UserControl
    {
        #region Declarations

        protected Welririx.UI.Web.Controls.GroupArea gaDirectDebitSetup;
        protected Welririx.UI.Web.Controls.Label lblMoneyValues;
        protected Welririx.UI.Web.Controls.EditBox ebMinimumAmount;
        protected Welririx.UI.Web.Controls.Label lblSuspensions;
        protected Welririx.UI.Web.Controls.EditBox ebMaximumDays;
        protected Welririx.UI.Web.Controls.Label lblFormatFiles;
        protected Welririx.UI.Web.Controls.EditBox ebACHFormat;
        protected Welririx.UI.Web.Controls.EditBox ebDaysToPrenote;
        protected Welririx.UI.Web.Controls.CheckBox chkEnablePrenote;
        protected Welririx.UI.Web.Controls.EditBox ebMaximumAmount;
        protected Welririx.UI.Web.Controls.EditBox ebMaximumNumber;
        protected Welririx.UI.Web.Controls.GroupArea gaDirectDebitCycleSetup;
        /// <summary>
        /// There are four numbered drop-down boxes plus ddbCycles. Their declaration order here (1,
        /// 4, 2, 3) has no effect, since fields bind to controls by ID and not by position.
        /// </summary>
        protected Welririx.UI.Web.Controls.DropDownBox ddbCycle1;
        protected Welririx.UI.Web.Controls.DropDownBox ddbCycle4;
        protected Welririx.UI.Web.Controls.DropDownBox ddbCycle2;
        protected Welririx.UI.Web.Controls.DropDownBox ddbCycle3;
        protected Welririx.UI.Web.Controls.DropDownBox ddbCycles;
        /// <summary>
        /// These five fields bind single DropDownItem controls from the markup rather than whole
        /// boxes.
        /// </summary>
        protected Welririx.UI.Web.Controls.DropDownItem dditem1;
        protected Welririx.UI.Web.Controls.DropDownItem dditem2;
        protected Welririx.UI.Web.Controls.DropDownItem dditem3;
        protected Welririx.UI.Web.Controls.DropDownItem dditem4;
        protected Welririx.UI.Web.Controls.DropDownItem dditem5;

        #endregion

        protected void Page_Load(object sender, System.EventArgs e)
        {
        }

    }
}
