<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%-- Stand-in view of the platform's grid rearrange window (GridRearrangeApplet): the rows to put in order. --%>
<!DOCTYPE html>
<html>
<head><title>Rearrange</title><link rel="stylesheet" href="Styles.css" /></head>
<body>
  <form id="form1" runat="server">
    <wx:Grid ID="grdRearrange" runat="server" KeyColumn="gcRow" SelectionMode="Single">
      <wx:GridColumn ID="gcRow" runat="server" Hidden="true" />
      <wx:GridColumn ID="gcText" runat="server" Caption="Order" />
    </wx:Grid>
    <wx:NavigationBar ID="nbRearrange" runat="server">
      <wx:Button ID="btnMoveUp" runat="server" Text="Move Up" ClickEvent="OnClickMoveUp" />
      <wx:Button ID="btnMoveDown" runat="server" Text="Move Down" ClickEvent="OnClickMoveDown" />
      <wx:Button ID="btnOK" runat="server" Text="OK" ClickEvent="OnClickOK" />
      <wx:Button ID="btnCancel" runat="server" Text="Cancel" ClickEvent="CloseModalView" />
    </wx:NavigationBar>
  </form>
</body>
</html>
