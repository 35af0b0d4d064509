<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%-- Stand-in view of the platform's generic search window (GenericSearchApplet): the rows to choose from. --%>
<!DOCTYPE html>
<html>
<head><title>Search</title><link rel="stylesheet" href="Styles.css" /></head>
<body>
  <form id="form1" runat="server">
    <wx:Grid ID="grdGenericSearch" runat="server" KeyColumn="gcKey" SelectionMode="Single" DoubleClickEvent="OnClickSelect">
      <wx:GridColumn ID="gcKey" runat="server" Hidden="true" />
      <wx:GridColumn ID="gcCode" runat="server" Caption="Code" />
      <wx:GridColumn ID="gcDescription" runat="server" Caption="Description" />
    </wx:Grid>
    <wx:NavigationBar ID="nbGenericSearch" runat="server">
      <wx:Button ID="btnSelect" runat="server" Text="Select" ClickEvent="OnClickSelect" />
      <wx:Button ID="btnCancel" runat="server" Text="Cancel" ClickEvent="CloseModalView" />
    </wx:NavigationBar>
  </form>
</body>
</html>
