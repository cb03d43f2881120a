<%@ Control Language="C#" Inherits="Welririx.Billing.DirectDebitAccount" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Framework" %>
<wx:GroupArea id="gaAccount" runat="server">
    <wx:CheckBox id="chkPrenote" runat="server" Text="Prenote" Component="DirectDebitSetUp" Property="IsPrenote" Handler="OnClickEnablePrenote" />
    <wx:EditBox id="ebDaysForPrenote" runat="server" Enabled="false" Component="DirectDebitSetUp" Property="PrenoteNumberOfDays" />
    <wx:EditBox id="ebPreNoteACHDays" runat="server" />
</wx:GroupArea>
