<%@ Control Language="C#" Inherits="Welririx.Billing.AccountContactsSeasonalInformationTab" %>
<wx:GroupArea ID="gaAccountContactsSeasonal" runat="server" Title="SEASONAL ADDRESS">
  <wx:EditBox ID="ebSeasonalAddressLine1" runat="server" Caption="Address Line 1" Binding="AccountContact.Contact.SeasonalAddressLine1" />
  <wx:EditBox ID="ebSeasonalAddressLine2" runat="server" Caption="Address Line 2" Binding="AccountContact.Contact.SeasonalAddressLine2" />
  <br />
  <wx:EditBox ID="ebSeasonalCity" runat="server" Caption="City" Binding="AccountContact.Contact.SeasonalCity" />
  <wx:EditBox ID="ebSeasonalState" runat="server" Caption="State" Binding="AccountContact.Contact.SeasonalState" />
  <wx:EditBox ID="ebSeasonalZip" runat="server" Caption="Zip" Binding="AccountContact.Contact.SeasonalPostalCode" />
  <wx:EditBox ID="ebSeasonalCountry" runat="server" Caption="Country" Binding="AccountContact.Contact.SeasonalCountry" />
  <wx:EditBox ID="ebSeasonalDayPhone" runat="server" Visible="false" />
  <wx:EditBox ID="ebSeasonalEveningPhone" runat="server" Visible="false" />
  <wx:EditBox ID="ebSeasonalFax" runat="server" Visible="false" />
  <br />
  <wx:EditBox ID="ebSeasonalFromDate" runat="server" Caption="From (MM/DD)" ChangeEvent="OnChangeSeasonalEffectiveFromDate" />
  <wx:EditBox ID="ebSeasonalToDate" runat="server" Caption="To (MM/DD)" ChangeEvent="OnChangeSeasonalEffectiveToDate" />
</wx:GroupArea>
