<%@ Page Language="C#" Inherits="Welririx.Billing.ManageRebateHistory" %>
<!DOCTYPE html>
<html>
<head><title>Rebate History</title><link rel="stylesheet" href="Styles.css" /></head>
<body>
  <form id="frmRebateHistory" runat="server">
    <wx:GroupArea ID="gaRebateHistory" runat="server" Title="REBATE HISTORY">
      <wx:EditBox ID="ebContactID" runat="server" Caption="Contact" ReadOnly="true" />
      <wx:GroupArea ID="gaFiscalYear" runat="server" Title="Fiscal Year">
        <wx:Label ID="lblShowByCurrentFiscalYear" runat="server" Text="Show Current Fiscal Year" InfoViewer="OnClickShowByCurrentFiscalYear" CssClass="HtmlLink" />
        <wx:EditBox ID="ebShowByFiscalYear" runat="server" Caption="Fiscal Year" DataType="Integer" HasPopupButton="true" PopupEvent="OnClickSelectFiscalYear" />
        <wx:Label ID="lblShowByFiscalYear" runat="server" Text="Show by Fiscal Year" InfoViewer="OnClickShowByFiscalYear" CssClass="HtmlLink" />
        <wx:Label ID="lblShowAllByFiscalYear" runat="server" Text="Show All Fiscal Years" InfoViewer="OnClickShowAllByFiscalYear" CssClass="HtmlLink" />
      </wx:GroupArea>
      <wx:GroupArea ID="gaRebateGroup" runat="server" Title="Rebate Group">
        <wx:EditBox ID="ebShowByRebateGroup" runat="server" Caption="Rebate Group" HasPopupButton="true" PopupEvent="OnClickPopupRebateGroup" />
        <wx:Label ID="lblShowByRebateGroup" runat="server" Text="Show by Rebate Group" InfoViewer="OnClickShowByRebateGroup" CssClass="HtmlLink" />
        <wx:Label ID="lblShowAllByRebateGroup" runat="server" Text="Show All Rebate Groups" InfoViewer="OnClickShowAllByRebateGroup" CssClass="HtmlLink" />
      </wx:GroupArea>
      <wx:Grid ID="gdRebateTransactions" runat="server" KeyColumn="gcRebateTransactionKey" SelectionMode="None">
        <wx:GridColumn ID="gcRebateTransactionKey" runat="server" Hidden="true" />
        <wx:GridColumn ID="gcBillKey" runat="server" Hidden="true" />
        <wx:GridColumn ID="gcAccountKey" runat="server" Hidden="true" />
        <wx:GridColumn ID="gcFromDate" runat="server" Caption="From" />
        <wx:GridColumn ID="gcToDate" runat="server" Caption="To" />
        <wx:GridColumn ID="gcRebateGroup" runat="server" Caption="Rebate Group" />
        <wx:GridColumn ID="gcRebate" runat="server" Caption="Rebate" Format="0.00" />
        <wx:GridColumn ID="gcRollover" runat="server" Caption="Rollover" Format="0.00" />
        <wx:GridColumn ID="gcBillNo" runat="server" Caption="Bill No" />
        <wx:GridColumn ID="gcLineItem" runat="server" Caption="Line Item" />
        <wx:GridColumn ID="gcTransactionNo" runat="server" Caption="Transaction No" />
        <wx:GridColumn ID="gcAccountNo" runat="server" Caption="Account No" />
        <wx:GridColumn ID="gcComments" runat="server" Caption="Comments" />
        <wx:GridColumn ID="gcBillRunNo" runat="server" Caption="Bill Run No" />
      </wx:Grid>
      <wx:EditBox ID="ebRebateTotal" runat="server" Caption="Rebate Total" ReadOnly="true" />
      <wx:EditBox ID="ebRolloverTotal" runat="server" Caption="Rollover Total" ReadOnly="true" />
      <wx:Label ID="lblAddAdjustmentRollover" runat="server" Text="Add Adjustment/Rollover" InfoViewer="OnClickAddAdjustmentRollover" CssClass="HtmlLink" />
    </wx:GroupArea>
    <wx:NavigationBar ID="nbRebateHistory" runat="server">
      <wx:Button ID="btnClose" runat="server" Text="Close" ClickEvent="CloseModalView" />
    </wx:NavigationBar>
  </form>
</body>
</html>
