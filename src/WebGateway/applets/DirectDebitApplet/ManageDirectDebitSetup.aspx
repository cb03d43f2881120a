<%@ Page Language="C#" AutoEventWireup="false" Inherits="Welririx.Billing.ManageDirectDebitSetup" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Framework" %>
<html>
<body>
<form id="form1" runat="server">
    <wx:TabPane id="tpDirectDebit" runat="server">
        <wx:Tab id="tabCycle" runat="server" Text="Cycle Setup" Handler="OnClickCycle" />
        <wx:Tab id="tabAmount" runat="server" Text="Amount Setup" Handler="OnClickAmount" />
        <wx:Tab id="tabAchFormatFile" runat="server" Text="ACH Format File Setup" Handler="OnClickAchFormatFile" />
        <wx:Tab id="tabAccount" runat="server" Text="Account Setup" Handler="OnClickAccount" />
        <wx:Tab id="tabExceptions" runat="server" Text="Exceptions" Handler="OnClickExceptions" />
        <wx:Tab id="tabBillType" runat="server" Text="Bill Type Setup" Handler="OnClickBillType" />
    </wx:TabPane>
    <wx:NavigationBar id="navDirectDebit" runat="server">
        <wx:Button id="btnSave" runat="server" Text="Save" Handler="OnSaveDirectDebitSetup" />
        <wx:Button id="btnClear" runat="server" Text="Clear" Handler="DefaultClearRule" />
    </wx:NavigationBar>
</form>
</body>
</html>
