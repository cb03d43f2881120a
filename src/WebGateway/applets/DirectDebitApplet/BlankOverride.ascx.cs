/*
 * Empty user control that ClearRule and RenderBillTypeDirectDebitSetup swap into
 * uccBillTypeControls when a bill type follows the global defaults, so no amount fields appear.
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
    /// Summary description for BlankOverride.
    /// </summary>
    public class BlankOverride : UserControl
    {  
        #region Methods

        protected void Page_Load(object sender, System.EventArgs e)
        {		
        }
        #endregion        
    }
}
