/*
 * Code-behind for a user control with chkShowFuture and chkShowExpire in one group area and a bill
 * type tree in a second group area. The fields only bind markup controls by ID, and Page_Load is
 * empty.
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

    public class DirectDebitBillType : UserControl
    {
        #region Declarations

        protected Welririx.UI.Web.Controls.GroupArea gaBillType;
        protected Welririx.UI.Web.Controls.CheckBox chkShowFuture;
        protected Welririx.UI.Web.Controls.CheckBox chkShowExpire;
        protected Welririx.UI.Web.Controls.GroupArea gaBillTypeTree;
        protected Welririx.UI.Web.Controls.Tree trBillTypeTree;

        #endregion

        protected void Page_Load(object sender, System.EventArgs e)
        {
        }
    }
}
