<%@ Page Language="C#" Inherits="Welririx.Billing.AccountContactsVerifyEntitlement" %>
<!DOCTYPE html>
<html>
<head><title>Verify Entitlement</title><link rel="stylesheet" href="Styles.css" /></head>
<body>
  <form id="form1" runat="server">
    <wx:GroupArea ID="gaVerifyEntitlement" runat="server" Title="VERIFY ENTITLEMENT NUMBER">
      <wx:EditBox ID="ebVerifiedDate" runat="server" Caption="Verified Date" Binding="EntitlementContact.VerifiedDate" DataType="Date" Required="true" />
    </wx:GroupArea>
    <wx:NavigationBar ID="navbarVerifyEntitlement" runat="server">
      <wx:Button ID="btnSave" runat="server" Text="Save" ClickEvent="OnSaveClick" />
      <wx:Button ID="btnClose" runat="server" Text="Close" ClickEvent="CloseModalView" />
    </wx:NavigationBar>
  </form>
</body>
</html>
