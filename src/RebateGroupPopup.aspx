<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%-- The rebate group popup (RebateGroupPopupApplet): the groups to choose from. --%>
<!DOCTYPE html>
<html>
<head><title>Rebate Groups</title><link rel="stylesheet" href="Styles.css" /></head>
<body>
  <form id="form1" runat="server">
    <wx:Grid ID="gdRebateGroups" runat="server" KeyColumn="gcRebateGroupKey" SelectionMode="Single" DoubleClickEvent="OnClickSelect">
      <wx:GridColumn ID="gcRebateGroupKey" runat="server" Hidden="true" />
      <wx:GridColumn ID="gcRebateGroupCode" runat="server" Caption="Rebate Group" />
      <wx:GridColumn ID="gcDescription" runat="server" Caption="Description" />
      <wx:GridColumn ID="gcEffectiveDate" runat="server" Caption="Effective Date" />
    </wx:Grid>
    <wx:NavigationBar ID="nbRebateGroups" runat="server">
      <wx:Button ID="btnSelect" runat="server" Text="Select" ClickEvent="OnClickSelect" />
      <wx:Button ID="btnCancel" runat="server" Text="Cancel" ClickEvent="CloseModalView" />
    </wx:NavigationBar>
  </form>
</body>
</html>
