<%@ Control Language="C#" Inherits="Welririx.Billing.DirectDebitCycle" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Framework" %>
<wx:GroupArea id="gaDirectDebitCycleSetup" runat="server">
    <wx:DropDownBox id="ddbCycles" runat="server" Component="DirectDebitSetUp" Property="DirectDebitNumberOfCycles" Handler="HideShowCycles">
        <wx:DropDownItem id="dditem1" runat="server" Text="0" Value="0" />
        <wx:DropDownItem id="dditem2" runat="server" Text="1" Value="1" />
        <wx:DropDownItem id="dditem3" runat="server" Text="2" Value="2" />
        <wx:DropDownItem id="dditem4" runat="server" Text="3" Value="3" />
        <wx:DropDownItem id="dditem5" runat="server" Text="4" Value="4" />
    </wx:DropDownBox>
    <wx:Label id="lblZeroCycle" runat="server" Text="No direct debit cycle is set." />
    <wx:DropDownBox id="ddbCycle1" runat="server" Component="DirectDebitSetUp" Property="DirectDebitCycle1Day" />
    <wx:DropDownBox id="ddbCycle2" runat="server" Component="DirectDebitSetUp" Property="DirectDebitCycle2Day" />
    <wx:DropDownBox id="ddbCycle3" runat="server" Component="DirectDebitSetUp" Property="DirectDebitCycle3Day" />
    <wx:DropDownBox id="ddbCycle4" runat="server" Component="DirectDebitSetUp" Property="DirectDebitCycle4Day" />
</wx:GroupArea>
