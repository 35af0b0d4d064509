<%@ Page Language="C#" Inherits="Welririx.Billing.AccountContactsSendToContacts" %>
<!DOCTYPE html>
<html>
<head><title>Send To</title><link rel="stylesheet" href="Styles.css" /></head>
<body>
  <form id="Form1" runat="server">
    <wx:GroupArea ID="GroupArea1" runat="server">
      <wx:GroupArea ID="gaTopContacts" runat="server" Title="SEND TO (LINE 1)">
        <table><tr>
          <td>
            <wx:Grid ID="gridTopLeftAccountContacts" runat="server" KeyColumn="gcTopLeftContactId" SelectionMode="Multi">
              <wx:GridColumn ID="gcLeftContactKey" runat="server" Hidden="true" />
              <wx:GridColumn ID="gcTopLeftContactId" runat="server" Hidden="true" />
              <wx:GridColumn ID="gcLeftOrder" runat="server" Hidden="true" />
              <wx:GridColumn ID="gcTopLeftContactFullName" runat="server" Caption="Account Contacts" />
            </wx:Grid>
          </td>
          <td>
            <wx:Button ID="btnMoveRight" runat="server" Text="Move Right" ClickEvent="OnClickTopContactsMoveRight" /><br />
            <wx:Button ID="btnMoveLeft" runat="server" Text="Move Left" ClickEvent="OnClickTopContactsMoveLeft" /><br />
            <wx:Button ID="btnClear" runat="server" Text="Clear" ClickEvent="OnClickTopClearContacts" />
            <wx:Button ID="btnTopRearrange" runat="server" Text="Rearrange" ClickEvent="OpenGridRearrangeWindow|gridTopRightAccountContacts" />
          </td>
          <td>
            <wx:Grid ID="gridTopRightAccountContacts" runat="server" KeyColumn="gcTopRightContactId" SelectionMode="Multi">
              <wx:GridColumn ID="gcTopRightContactId" runat="server" Hidden="true" />
              <wx:GridColumn ID="gcRightOrder" runat="server" Hidden="true" />
              <wx:GridColumn ID="gcTopRightContactFullName" runat="server" Caption="Send To" />
            </wx:Grid>
            <wx:UserControlContainer ID="uccTopRightGrid" runat="server" />
          </td>
        </tr></table>
        <p><wx:Label ID="lblLine1" runat="server" Text="Line 1" />
          <wx:EditBox ID="ebLine1Preview" runat="server" /></p>
      </wx:GroupArea>
      <wx:GroupArea ID="gaBottomContacts" runat="server" Title="CARE OF (LINE 2)">
        <table><tr>
          <td>
            <wx:Grid ID="gridBottomLeftAccountContacts" runat="server" KeyColumn="gcBottomLeftContactId" SelectionMode="Multi">
              <wx:GridColumn ID="gcBottomLeftContactId" runat="server" Hidden="true" />
              <wx:GridColumn ID="gcBottomLeftOrder" runat="server" Hidden="true" />
              <wx:GridColumn ID="gcBottomLeftContactFullName" runat="server" Caption="Account Contacts" />
            </wx:Grid>
          </td>
          <td>
            <wx:Button ID="btnMoveRightBottom" runat="server" Text="Move Right" ClickEvent="OnClickBottomContactsMoveRight" /><br />
            <wx:Button ID="btnMoveLeftBottom" runat="server" Text="Move Left" ClickEvent="OnClickBottomContactsMoveLeft" /><br />
            <wx:Button ID="btnClearBottom" runat="server" Text="Clear" ClickEvent="OnClickBottomClearContacts" />
            <wx:Button ID="btnBottomRearrange" runat="server" Text="Rearrange" ClickEvent="OpenGridRearrangeWindow|gridBottomRightAccountContacts" />
          </td>
          <td>
            <wx:Grid ID="gridBottomRightAccountContacts" runat="server" KeyColumn="gcBottomRightContactId" SelectionMode="Multi">
              <wx:GridColumn ID="gcBottomRightContactId" runat="server" Hidden="true" />
              <wx:GridColumn ID="gcBottomRightOrder" runat="server" Hidden="true" />
              <wx:GridColumn ID="gcBottomRightContactFullName" runat="server" Caption="Care Of" />
            </wx:Grid>
            <wx:UserControlContainer ID="uccBottomRightGrid" runat="server" />
          </td>
        </tr></table>
        <p><wx:CheckBox ID="chkCareOf" runat="server" Text="Care Of" ClickEvent="OnClickCareOfCheckBox" /></p>
        <p><wx:Label ID="lblLine2" runat="server" Text="Line 2" />
          <wx:EditBox ID="ebLine2Preview" runat="server" /></p>
      </wx:GroupArea>
    </wx:GroupArea>
    <wx:GroupArea ID="gaControls" runat="server">
      <wx:EditBox ID="ebEffective" runat="server" Caption="Effective Date" DataType="Date" Required="true" />
      <wx:EditBox ID="ebToDate" runat="server" Caption="To" DataType="Date" />
      <wx:EditBox ID="ebCopies" runat="server" Caption="Number of Copies" DataType="Integer" />
    </wx:GroupArea>
    <wx:NavigationBar ID="navBar" runat="server">
      <wx:Button ID="btnSave" runat="server" Text="Save" ClickEvent="OnClickSaveSendBillsToInfo" />
      <wx:Button ID="btnCancel" runat="server" Text="Cancel" ClickEvent="CloseModalView" />
    </wx:NavigationBar>
  </form>
</body>
</html>
