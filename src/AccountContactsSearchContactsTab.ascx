<%@ Control Language="C#" Inherits="Welririx.Billing.AccountContactsSearchContactsTab" %>
<wx:GroupArea ID="GroupArea1" runat="server" Title="SEARCH CONTACTS">
  <wx:EditBox ID="ebSearchLastName" runat="server" Caption="Last Name" />
  <wx:EditBox ID="ebSearchFirstName" runat="server" Caption="First Name" />
  <wx:EditBox ID="ebSearchLst4" runat="server" Caption="Last 4 of ID" />
  <br />
  <wx:EditBox ID="ebSearchCity" runat="server" Caption="City" />
  <wx:EditBox ID="ebSearchState" runat="server" Caption="State" />
  <wx:EditBox ID="ebSearchZip" runat="server" Caption="Zip" />
  <br />
  <wx:EditBox ID="ebSearchDayPhone" runat="server" Caption="Day Phone" />
  <wx:EditBox ID="ebSearchEvePhone" runat="server" Caption="Evening Phone" />
  <wx:EditBox ID="ebSearchEmail" runat="server" Caption="E-mail" />
</wx:GroupArea>
<wx:Grid ID="grdContacts" runat="server" Binding="Contacts" KeyColumn="gcContactKey" SelectionMode="Single"
    SelectEvent="onClickSelectRecord" DoubleClickEvent="OnClickSelectGrid">
  <wx:GridColumn ID="gcContactKey" runat="server" Binding="ContactKey" Hidden="true" />
  <wx:GridColumn ID="gcLastName" runat="server" Caption="Last Name" Binding="Identity.LastName" />
  <wx:GridColumn ID="gcFirstName" runat="server" Caption="First Name" Binding="Identity.FirstName" />
  <wx:GridColumn ID="gcAddress" runat="server" Caption="Address" Binding="AddressLine1" />
  <wx:GridColumn ID="gcCity" runat="server" Caption="City" Binding="City" />
  <wx:GridColumn ID="gcState" runat="server" Caption="State" Binding="State" />
  <wx:GridColumn ID="gcZip" runat="server" Caption="Zip" Binding="PostalCode" />
  <wx:GridColumn ID="gcDayPhone" runat="server" Caption="Day Phone" Binding="DayPhone" />
</wx:Grid>
