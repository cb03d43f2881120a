<%@ Control Language="C#" Inherits="Welririx.Billing.BillTypeControls" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Framework" %>
<wx:EditBox id="ebMaxDebitAmount" runat="server" Component="BillTypeDirectDebitSetup" Property="MaximumAmount" />
<wx:CheckBox id="chkCombineAmount" runat="server" Text="Combine amounts" Component="BillTypeDirectDebitSetup" Property="CombineAmount" />
<wx:Label id="lblAchAmountBillType" runat="server" Text="ACH amount" />
<wx:RadioButtonArray id="rbExtractAmountCriteria" runat="server" Items="BillDue,Principal" Component="BillTypeDirectDebitSetup" Property="ExtractAmountCriteria" />
<wx:CheckBox id="chkRefresh" runat="server" Text="Refresh extract amount" Component="BillTypeDirectDebitSetup" Property="RefreshExtractAmount" />
