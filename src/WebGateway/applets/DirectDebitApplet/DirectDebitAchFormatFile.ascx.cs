/*
 * Code-behind for a user control holding a group area and two edit boxes, ebAChFormatFile and
 * ebOutputDirectory. The fields only bind the markup controls with matching IDs, and Page_Load is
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

    /// <summary>
    /// Summary description for DirectDebitAchFormatFile.
    /// </summary>
    public class DirectDebitAchFormatFile : UserControl
    {	
        #region Declarations

        protected Welririx.UI.Web.Controls.GroupArea gaAchFormatFiles;
        protected Welririx.UI.Web.Controls.EditBox ebAChFormatFile;
        protected Welririx.UI.Web.Controls.EditBox ebOutputDirectory ;

        #endregion

        protected void Page_Load(object sender, System.EventArgs e)
        {
        }	
    }
}
