<%@ Page Language="C#" Inherits="Welririx.Billing.ManageAccountContacts" %>
<!DOCTYPE html>
<html>
<head><title>Account Contacts</title><link rel="stylesheet" href="Styles.css" /></head>
<body>
  <form id="form1" runat="server">
    <wx:GroupArea ID="gaAccountInformation" runat="server" Title="ACCOUNT INFORMATION">
      <wx:EditBox ID="ebAccountInformationAccountNumber" runat="server" Caption="Account Number" Binding="Account.AccountNumber" ReadOnly="true" />
      <wx:EditBox ID="ebAccountInformationAddress" runat="server" Caption="Service Address" ReadOnly="true" />
    </wx:GroupArea>
    <wx:GroupArea ID="gaAccountContacts" runat="server" Title="ACCOUNT CONTACTS">
      <wx:UserControlContainer ID="uccAccountContacts" runat="server" />
      <wx:Label ID="lblAccountInformationHistoricContacts" runat="server" Text="Show Historical Contacts" InfoViewer="OnClickShowHistoricContacts" CssClass="HtmlLink" />
      <wx:Button ID="button3" runat="server" Text="Add" ClickEvent="OnClickAccountContactAdd" />
      <wx:Button ID="button4" runat="server" Text="Add" Visible="false" />
      <wx:GridColumn ID="gcAccountContactID" runat="server" Hidden="true" />
      <wx:UserControlContainer ID="uccRecipients" runat="server" />
    </wx:GroupArea>
    <wx:NavigationBar ID="nbAccountContacts" runat="server">
      <wx:Button ID="button1" runat="server" Text="Done" ClickEvent="OnClickAccountContactInformationDone" />
      <wx:Button ID="button2" runat="server" Text="Cancel" ClickEvent="OnClickCancelContact" />
    </wx:NavigationBar>
  </form>
</body>
</html>
