<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%-- Stand-in view of the platform's search window: the search applet's layout (a user control) with the search navigation bar. --%>
<!DOCTYPE html>
<html>
<head><title>Search</title><link rel="stylesheet" href="Styles.css" /></head>
<body>
  <form id="form1" runat="server">
    <wx:UserControlContainer ID="uccSearch" runat="server" />
    <wx:NavigationBar ID="SearchDefaultNavBar" runat="server">
      <wx:Button ID="SearchSearchButton" runat="server" Text="Search" ClickEvent="Search" />
      <wx:Button ID="SearchClearButton" runat="server" Text="Clear" Visible="false" />
      <wx:Button ID="SearchSelectButton" runat="server" Text="Select" ClickEvent="OnClickSearchSelect" />
      <wx:Button ID="SearchCancelButton" runat="server" Text="Cancel" ClickEvent="CloseModalView" />
    </wx:NavigationBar>
  </form>
</body>
</html>
