<%@ Control Language="C#" Inherits="Welririx.Billing.DirectDebitExceptions" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Framework" %>
<wx:GroupArea id="gaExceptions" runat="server">
    <wx:DropDownBox id="ddbAccountStatus" runat="server" SelectedText="Active">
        <wx:DropDownItem runat="server" Text="Active" Value="Active" />
        <wx:DropDownItem runat="server" Text="Inactive" Value="Inactive" />
        <wx:DropDownItem runat="server" Text="Final" Value="Final" />
        <wx:DropDownItem runat="server" Text="Closed" Value="Closed" />
    </wx:DropDownBox>
    <wx:Button id="btnLoadExceptions" runat="server" Text="Load" Handler="OnClickLoadExceptions" />
    <wx:Grid id="gdExceptions" runat="server">
        <wx:GridColumn id="ACCTNO" runat="server" />
        <wx:GridColumn id="ACCTSTAT" runat="server" />
        <wx:GridColumn id="BLNGSTAT" runat="server" />
        <wx:GridColumn id="DIRECTDEBITCYCLENUMBER" runat="server" />
    </wx:Grid>
</wx:GroupArea>
