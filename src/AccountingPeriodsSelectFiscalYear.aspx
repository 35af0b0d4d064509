<%@ Page Language="C#" Inherits="Welririx.UI.Web.Controls.Page" %>
<%-- Stand-in view of the Resources module's fiscal year selection (AccountingPeriodsSelectFiscalYearApplet, a stand-in): the fiscal years to choose from. --%>
<!DOCTYPE html>
<html>
<head><title>Fiscal Years</title><link rel="stylesheet" href="Styles.css" /></head>
<body>
  <form id="form1" runat="server">
    <wx:Grid ID="gdFiscalYears" runat="server" KeyColumn="gcFiscalYearKey" SelectionMode="Single" DoubleClickEvent="OnClickSelect">
      <wx:GridColumn ID="gcFiscalYearKey" runat="server" Hidden="true" />
      <wx:GridColumn ID="gcFiscalYear" runat="server" Caption="Fiscal Year" />
      <wx:GridColumn ID="gcStartDate" runat="server" Caption="Start Date" />
      <wx:GridColumn ID="gcEndDate" runat="server" Caption="End Date" />
      <wx:GridColumn ID="gcDescription" runat="server" Caption="Description" />
    </wx:Grid>
    <wx:NavigationBar ID="nbFiscalYears" runat="server">
      <wx:Button ID="btnSelect" runat="server" Text="Select" ClickEvent="OnClickSelect" />
      <wx:Button ID="btnCancel" runat="server" Text="Cancel" ClickEvent="CloseModalView" />
    </wx:NavigationBar>
  </form>
</body>
</html>
