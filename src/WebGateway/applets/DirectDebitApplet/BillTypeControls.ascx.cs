/*
 * Code-behind for the user control that RenderBillTypeDirectDebitSetup and OnClickLinkOverride
 * swap into uccBillTypeControls when a bill type sets its own direct debit amounts. Its protected
 * fields bind to the markup controls with the same IDs, and Page_Load is empty.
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
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.Core.Data;
    using Welririx.Core.UI.Web;

    #endregion

	public class BillTypeControls : UserControl
    {
        #region Declarations

        protected Welririx.UI.Web.Controls.EditBox ebMaxDebitAmount;
        protected Welririx.UI.Web.Controls.CheckBox chkCombineAmount;
        protected Welririx.UI.Web.Controls.Label lblAchAmountBillType;
        protected Welririx.UI.Web.Controls.RadioButtonArray rbExtractAmountCriteria;
        protected Welririx.UI.Web.Controls.CheckBox chkRefresh;

        #endregion

        protected void Page_Load(object sender, System.EventArgs e)
        {		
		}
	}
}
