<%@ Control Language="C#" Inherits="Welririx.Billing.DirectDebitAmount" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Framework" %>
<wx:GroupArea id="gaAmountDetails" runat="server">
    <wx:EditBox id="ebMinDebitAmount" runat="server" Component="DirectDebitSetUp" Property="MinimumAmount" />
    <wx:EditBox id="ebMaxDebitAmount" runat="server" Component="DirectDebitSetUp" Property="MaximumAmount" />
    <wx:CheckBox id="chkCombineAmount" runat="server" Text="Combine amounts" Component="DirectDebitSetUp" Property="CombineAmount" />
    <wx:CheckBox id="chkRefresh" runat="server" Text="Refresh extract amount" Component="DirectDebitSetUp" Property="RefreshExtractAmount" />
    <wx:Label id="lblAchAmount" runat="server" Text="ACH amount" />
    <wx:RadioButton id="rbBillDueAmount" runat="server" GroupName="AchAmount" Text="Bill due amount" />
    <wx:RadioButton id="rbPrincipleDueAmount" runat="server" GroupName="AchAmount" Text="Principal due amount" />
</wx:GroupArea>
