/*
 * Code-behind for a user control with a grid, gdExceptions, whose columns are ACCTNO, ACCTSTAT,
 * BLNGSTAT and DIRECTDEBITCYCLENUMBER. It also holds an account status drop-down box and the
 * button btnLoadExceptions. No handler is attached to that button here, and Page_Load is empty.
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
    using Welririx.Core.Business;
    using Welririx.Core.UI.Web;

    #endregion

    public class DirectDebitExceptions : UserControl
    {
        #region Declarations

        protected Welririx.UI.Web.Controls.GroupArea gaExceptions;
        protected Welririx.UI.Web.Controls.Grid gdExceptions;
        protected Welririx.UI.Web.Controls.GridColumn ACCTNO;
        protected Welririx.UI.Web.Controls.GridColumn ACCTSTAT;
        protected Welririx.UI.Web.Controls.GridColumn BLNGSTAT;
        protected Welririx.UI.Web.Controls.GridColumn DIRECTDEBITCYCLENUMBER;
        protected Welririx.UI.Web.Controls.DropDownBox ddbAccountStatus;
        protected Welririx.UI.Web.Controls.Button btnLoadExceptions;
        #endregion

        protected void Page_Load(object sender, System.EventArgs e)
        {
       }
    }
}
