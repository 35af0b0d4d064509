<%@ Control Language="C#" Inherits="Welririx.Billing.AccountContactsEntitlementSetupLink" %>
<wx:Label ID="lblSetupInformation" runat="server" Text="Set up entitlement information" InfoViewer="OnClickSetupEntitlement" CssClass="HtmlLink" />
