/*
 * Code-behind for a user control with minimum and maximum debit amount boxes, combine and refresh
 * check boxes, a label and two radio buttons inside one group area. The fields bind markup
 * controls by ID, and Page_Load does nothing.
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
    /// Summary description for DirectDebitAmount.
    /// </summary>
    public class DirectDebitAmount : UserControl
    {	
        #region Declarations

        protected Welririx.UI.Web.Controls.GroupArea gaAmountDetails;
        protected Welririx.UI.Web.Controls.EditBox ebMinDebitAmount;
        protected Welririx.UI.Web.Controls.EditBox ebMaxDebitAmount;
        protected Welririx.UI.Web.Controls.CheckBox chkCombineAmount;
        protected Welririx.UI.Web.Controls.Label lblAchAmount;
        /// <summary>
        /// This control uses two separate RadioButton fields, where BillTypeControls declares one
        /// RadioButtonArray, rbExtractAmountCriteria.
        /// </summary>
        protected Welririx.UI.Web.Controls.RadioButton rbBillDueAmount;
        protected Welririx.UI.Web.Controls.RadioButton rbPrincipleDueAmount;
        protected Welririx.UI.Web.Controls.CheckBox chkRefresh;

        #endregion

        protected void Page_Load(object sender, System.EventArgs e)
        {
        }
	}
}
