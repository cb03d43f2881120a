<%@ Control Language="C#" Inherits="Welririx.Billing.DirectDebitBillType" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Framework" %>
<wx:GroupArea id="gaBillType" runat="server">
    <wx:CheckBox id="chkShowFuture" runat="server" Text="Show future bill types" Handler="OnClickShowFutureBillType" />
    <wx:CheckBox id="chkShowExpire" runat="server" Text="Show expired bill types" Handler="OnClickShowExpiredBillType" />
</wx:GroupArea>
<wx:GroupArea id="gaBillTypeTree" runat="server">
    <wx:Tree id="trBillTypeTree" runat="server" />
</wx:GroupArea>
