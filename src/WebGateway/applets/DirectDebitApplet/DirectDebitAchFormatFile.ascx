<%@ Control Language="C#" Inherits="Welririx.Billing.DirectDebitAchFormatFile" %>
<%@ Register TagPrefix="wx" Namespace="Welririx.UI.Web.Controls" Assembly="Welririx.Framework" %>
<wx:GroupArea id="gaAchFormatFiles" runat="server">
    <wx:EditBox id="ebAChFormatFile" runat="server" Component="DirectDebitSetUp" Property="ACHFormatFile" />
    <wx:Button id="btnBrowseAchFormatFile" runat="server" Text="Browse" Handler="OnClickACHFormatFile" />
    <wx:EditBox id="ebOutputDirectory" runat="server" Component="DirectDebitSetUp" Property="ACHOutputDirectory" />
    <wx:Button id="btnBrowseOutputDirectory" runat="server" Text="Browse" Handler="OnClickOutputDirectory" />
</wx:GroupArea>
