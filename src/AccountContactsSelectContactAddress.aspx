<%@ Page Language="C#" Inherits="Welririx.Billing.AccountContactsSelectContactAddress" %>
<!DOCTYPE html>
<html>
<head><title>Select Address</title><link rel="stylesheet" href="Styles.css" /></head>
<body>
  <form id="form1" runat="server">
    <p><wx:Label ID="lblSelectAddress" runat="server" Text="Select an address." /></p>
    <wx:Grid ID="gridSelectAddress" runat="server" KeyColumn="gcSelectAddressContactKey" SelectionMode="Single">
      <wx:GridColumn ID="gcSelectAddressContactKey" runat="server" Hidden="true" />
      <wx:GridColumn ID="gcSelectAddressFullName" runat="server" Caption="Name" />
      <wx:GridColumn ID="gcSelectAddressString" runat="server" Caption="Address" />
    </wx:Grid>
    <wx:NavigationBar ID="navBar" runat="server">
      <wx:Button ID="button1" runat="server" Text="OK" ClickEvent="OnClickSaveSelectedAddress" />
      <wx:Button ID="btnCancel" runat="server" Text="Cancel" ClickEvent="CloseModalView" />
    </wx:NavigationBar>
  </form>
</body>
</html>
