<%@ Control Language="C#" Inherits="Welririx.Billing.AccountContactsSearchContacts" %>
<wx:SearchGridLayout ID="SearchGridLayout1" runat="server" Collection="Welririx.Resources.ContactCollection">
  <wx:Grid ID="gridContacts" runat="server" Binding="SearchResults" KeyColumn="gcContactKey" SelectionMode="Single"
      DoubleClickEvent="OnClickSearchSelect">
    <wx:GridColumn ID="gcContactKey" runat="server" Binding="ContactKey" Hidden="true" />
    <wx:GridColumn ID="gcLastName" runat="server" Caption="Last Name" Binding="Identity.LastName" />
    <wx:GridColumn ID="gcFirstName" runat="server" Caption="First Name" Binding="Identity.FirstName" />
    <wx:GridColumn ID="gcAddress" runat="server" Caption="Address" Binding="AddressLine1" />
    <wx:GridColumn ID="gcCity" runat="server" Caption="City" Binding="City" />
    <wx:GridColumn ID="gcState" runat="server" Caption="State" Binding="State" />
    <wx:GridColumn ID="gcZip" runat="server" Caption="Zip" Binding="PostalCode" />
    <wx:GridColumn ID="gcDayPhone" runat="server" Caption="Day Phone" Binding="DayPhone" />
  </wx:Grid>
</wx:SearchGridLayout>
