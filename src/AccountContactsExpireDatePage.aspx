<%@ Page Language="C#" Inherits="Welririx.Billing.AccountContactsExpireDatePage" %>
<!DOCTYPE html>
<html>
<head><title>Expire Entitlement</title><link rel="stylesheet" href="Styles.css" /></head>
<body>
  <form id="form1" runat="server">
    <wx:GroupArea ID="gaExpireDate" runat="server" Title="EXPIRE ENTITLEMENT">
      <wx:EditBox ID="ebExpireDate" runat="server" Caption="Expire Date" Binding="EntitlementContact.ExpireDate" DataType="Date" Required="true" />
      <wx:EditBox ID="ebExpireReason" runat="server" Caption="Expire Reason" Binding="EntitlementContact.EntitlementExpireReason.Code" Required="true" />
    </wx:GroupArea>
    <wx:NavigationBar ID="navbarExpireDate" runat="server">
      <wx:Button ID="btnSave" runat="server" Text="Save" ClickEvent="OnSaveClick" CausesValidation="true" />
      <wx:Button ID="btnSpace" runat="server" Text=" " Visible="false" />
      <wx:Button ID="btnClose" runat="server" Text="Close" ClickEvent="CloseModalView" />
    </wx:NavigationBar>
  </form>
</body>
</html>
