<%@ Page Language="C#" Inherits="Welririx.Billing.Default" %>
<!DOCTYPE html>
<html>
<head><title>Account Contacts</title><link rel="stylesheet" href="Styles.css" /></head>
<body>
  <form id="form1" runat="server">
    <h1>Account Contacts</h1>
    <asp:Label ID="lblStatus" runat="server" CssClass="wx-status" />
    <p>Open the contacts of account
      <asp:TextBox ID="tbAccountKey" runat="server" Columns="6" />
      <asp:Button ID="btnOpen" runat="server" Text="Open" OnClick="OnClickOpen" /></p>
  </form>
</body>
</html>
