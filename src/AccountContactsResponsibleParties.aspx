<%@ Page Language="C#" Inherits="Welririx.Billing.AccountContactsResponsibleParties" %>
<!DOCTYPE html>
<html>
<head><title>Responsible Party</title><link rel="stylesheet" href="Styles.css" /></head>
<body>
  <form id="Form1" runat="server">
    <wx:GroupArea ID="gaConcatenateContacts" runat="server" Title="RESPONSIBLE PARTY CONTACTS">
      <table><tr>
        <td>
          <wx:Grid ID="gridLeftAccountContacts" runat="server" KeyColumn="gcLeftContactId" SelectionMode="Multi">
            <wx:GridColumn ID="gcLeftContactKey" runat="server" Hidden="true" />
            <wx:GridColumn ID="gcLeftContactId" runat="server" Hidden="true" />
            <wx:GridColumn ID="gcLeftOrder" runat="server" Hidden="true" />
            <wx:GridColumn ID="gcLeftContactFullName" runat="server" Caption="Account Contacts" />
          </wx:Grid>
        </td>
        <td>
          <wx:Button ID="btnMoveRight" runat="server" Text="Move Right" ClickEvent="OnClickContactsMoveRight" /><br />
          <wx:Button ID="btnMoveLeft" runat="server" Text="Move Left" ClickEvent="OnClickContactsMoveLeft" /><br />
          <wx:Button ID="btnClear" runat="server" Text="Clear" ClickEvent="OnClickClearContacts" />
        </td>
        <td>
          <wx:Grid ID="gridRightAccountContacts" runat="server" KeyColumn="gcRightContactId" SelectionMode="Multi">
            <wx:GridColumn ID="gcRightContactId" runat="server" Hidden="true" />
            <wx:GridColumn ID="gcRightOrder" runat="server" Hidden="true" />
            <wx:GridColumn ID="gcRightContactFullName" runat="server" Caption="Responsible Party" />
          </wx:Grid>
          <wx:UserControlContainer ID="uccRearrange" runat="server">
            <wx:Button ID="btnRearrange" runat="server" Text="Rearrange" ClickEvent="OpenGridRearrangeWindow|gridRightAccountContacts" />
          </wx:UserControlContainer>
        </td>
      </tr></table>
      <p><wx:Label ID="lblLine1" runat="server" Text="Name" />
        <wx:EditBox ID="ebLine1Preview" runat="server" /></p>
      <p><wx:EditBox ID="ebEffective" runat="server" Caption="Effective Date" DataType="Date" Required="true" /></p>
    </wx:GroupArea>
    <wx:NavigationBar ID="navBar" runat="server">
      <wx:Button ID="btnSave" runat="server" Text="Save" ClickEvent="OnClickSaveResponsiblePartyInfo" />
      <wx:Button ID="btnCancel" runat="server" Text="Cancel" ClickEvent="CloseModalView" />
    </wx:NavigationBar>
  </form>
</body>
</html>
