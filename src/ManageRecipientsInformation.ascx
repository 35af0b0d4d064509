<%@ Control Language="C#" %>
<wx:GroupArea ID="gaAccountContactsMain" runat="server" />
