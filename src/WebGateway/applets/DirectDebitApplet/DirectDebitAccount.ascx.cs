/*
 * Code-behind for a user control holding a group area, a prenote check box and an edit box for
 * prenote days. The fields bind the markup controls with matching IDs; no code here reads or sets
 * them, and Page_Load is empty.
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
    using Welririx.Core.UI.Web;

	#endregion

    /// <summary>
    /// Summary description for DirectDebitAccount.
    /// </summary>
    public class DirectDebitAccount : UserControl
    {	
        #region Declarations

        protected Welririx.UI.Web.Controls.GroupArea gaAccount;
        protected Welririx.UI.Web.Controls.CheckBox chkPrenote;
        protected Welririx.UI.Web.Controls.EditBox ebDaysForPrenote;

        #endregion

        protected void Page_Load(object sender, System.EventArgs e)
        {
        }
	}
}
