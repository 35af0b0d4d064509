<%@ Page Language="C#" Inherits="Welririx.Billing.AccountContactsAddRebateTransaction" %>
<!DOCTYPE html>
<html>
<head><title>Add Adjustment/Rollover</title><link rel="stylesheet" href="Styles.css" /></head>
<body>
  <form id="form1" runat="server">
    <wx:GroupArea ID="gaRebateTransaction" runat="server" Title="ADJUSTMENT/ROLLOVER">
      <wx:EditBox ID="ebContactID" runat="server" Caption="Contact" ReadOnly="true" />
      <wx:EditBox ID="ebAdjustedBy" runat="server" Caption="Adjusted By" Binding="RebateTransaction.TransactionBy.EmployeeID" ReadOnly="true" />
      <wx:EditBox ID="ebRebateGroup" runat="server" Caption="Rebate Group" Binding="RebateTransaction.RebateGroup" HasPopupButton="true" PopupEvent="OnClickPopupRebateGroup" />
      <wx:EditBox ID="ebRolloverDate" runat="server" Caption="Date" Binding="RebateTransaction.PeriodFromDate" DataType="Date" />
      <wx:EditBox ID="ebRolloverAmount" runat="server" Caption="Amount" Binding="RebateTransaction.RolloverAmount" DataType="Decimal" />
      <wx:Label ID="lblComments" runat="server" Text="Comments" />
      <wx:HTMLComments ID="htmlcRebateTransComments" runat="server" Binding="RebateTransaction.Comments" />
    </wx:GroupArea>
    <wx:NavigationBar ID="nbRebateTransaction" runat="server">
      <wx:Button ID="btnSave" runat="server" Text="Save" ClickEvent="OnSaveRebateTransaction" />
      <wx:Button ID="btnSpacer" runat="server" Text=" " Visible="false" />
      <wx:Button ID="btnClose" runat="server" Text="Close" ClickEvent="CloseModalView" />
    </wx:NavigationBar>
  </form>
</body>
</html>
