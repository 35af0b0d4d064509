<%@ Page Language="C#" Inherits="Welririx.Billing.AccountContactsDetailTabPane" %>
<!DOCTYPE html>
<html>
<head><title>Contact Information</title><link rel="stylesheet" href="Styles.css" /></head>
<body>
  <form id="form1" runat="server">
    <wx:GroupArea ID="gaMessage" runat="server">
      <wx:Label ID="lblMessage" runat="server" />
    </wx:GroupArea>
    <wx:GroupArea ID="gaContactDetailTab" runat="server">
      <wx:TabPane ID="tbContactDetail" runat="server">
        <wx:TabPage ID="tbContactInformation" runat="server" Title="Contact Information" ClickEvent="OnClickContactInformationTab" />
        <wx:TabPage ID="tbSeasonalInformation" runat="server" Title="Seasonal Information" ClickEvent="OnClickSeasonalInformationTab" />
        <wx:TabPage ID="tbComments" runat="server" Title="Comments" ClickEvent="OnClickCommentsTab" />
        <wx:TabPage ID="tbEntitlement" runat="server" Title="Entitlement" ClickEvent="OnClickEntitlementTab" />
      </wx:TabPane>
    </wx:GroupArea>
    <wx:NavigationBar ID="nbContactDetail" runat="server">
      <wx:Button ID="btnPrevious" runat="server" Text="Previous" />
      <wx:Button ID="btnNext" runat="server" Text="Next" />
      <wx:Button ID="btnDone" runat="server" Text="Done" />
      <wx:Button ID="btnSave" runat="server" Text="Save" ClickEvent="OnClickSaveContact" />
      <wx:Button ID="btnCancel" runat="server" Text="Cancel" ClickEvent="CloseModalView" />
      <wx:Button ID="btnClose" runat="server" Text="Close" Visible="false" />
    </wx:NavigationBar>
  </form>
</body>
</html>
