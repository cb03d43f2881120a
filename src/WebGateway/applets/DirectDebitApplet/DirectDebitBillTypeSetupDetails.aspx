<%@ Page Language="C#" Inherits="Welririx.Billing.DirectDebitBillTypeSetupDetails" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Framework" %>
<html>
<body>
<form id="form1" runat="server">
    <wx:GroupArea id="gaBillTypeDirectDebitSetup" runat="server">
        <wx:TextTemplate id="ttOverrideLink" runat="server">
            <wx:Label id="lblOverrideLink" runat="server" Text="Override Default Bill Type Amount Details" Handler="OnClickLinkOverride" />
        </wx:TextTemplate>
        <wx:GroupArea id="uccBillTypeControls" runat="server" />
    </wx:GroupArea>
    <wx:NavigationBar id="navBillTypeDirectDebit" runat="server">
        <wx:Button id="btnSave" runat="server" Text="Save" Handler="OnSaveBillTypeDirectDebitSetup" />
        <wx:Button id="btnClear" runat="server" Text="Clear" Handler="ClearRule" />
    </wx:NavigationBar>
</form>
</body>
</html>
