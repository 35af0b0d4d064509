<%@ Control Language="C#" Inherits="Welririx.Billing.ManageAccountContactsInformation" %>
<wx:Grid ID="gdAccountContacts" runat="server" KeyColumn="gcAccountContactID" SelectionMode="None"
    EditEvent="OnClickAccountContactUpdate" DoubleClickEvent="OnClickAccountContactUpdate" DeleteEvent="OnClickAccountContactDelete">
  <wx:GridColumn ID="gcContactName" runat="server" Caption="Name" />
  <wx:GridColumn ID="gcAccountContactCapacity" runat="server" Caption="Capacity" />
  <wx:GridColumn ID="gcAccountContactCapacityFrom" runat="server" Caption="From" />
  <wx:GridColumn ID="gcAccountContactCapacityTo" runat="server" Caption="To" />
</wx:Grid>
