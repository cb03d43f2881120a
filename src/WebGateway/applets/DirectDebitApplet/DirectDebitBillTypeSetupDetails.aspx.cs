/*
 * Code-behind for the page that DirectDebitBillTypeSetupApplet.PageUrl names and InitView opens in
 * a modal window. It declares the group area, navigation bar and form bound from the markup, and
 * Page_Load is empty.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.UI.Web;


namespace Welririx.Billing
{
	/// <summary>
	/// Summary description for DirectDebitBillTypeSetupDetails.
	/// </summary>
	public class DirectDebitBillTypeSetupDetails : Welririx.UI.Web.Controls.Page
	{
		#region Declarations
		protected Welririx.UI.Web.Controls.GroupArea gaBillTypeDirectDebitSetup;
		protected Welririx.UI.Web.Controls.NavigationBar navBillTypeDirectDebit;
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		#endregion

		protected void Page_Load(object sender, System.EventArgs e)
		{
		}
	}
}
