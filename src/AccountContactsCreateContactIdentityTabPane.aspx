<%@ Page Language="C#" Inherits="Welririx.Billing.AccountContactsCreateContactIdentityTabPane" %>
<!DOCTYPE html>
<html>
<head><title>Contact Information</title><link rel="stylesheet" href="Styles.css" /></head>
<body>
  <form id="form1" runat="server">
    <wx:GroupArea ID="gaContactDetailTab" runat="server">
      <wx:TabPane ID="tbContactDetail" runat="server">
        <wx:TabPage ID="tbContactSearch" runat="server" Title="Search" ClickEvent="OnClickSearchTab" />
        <wx:TabPage ID="tbContactInformation" runat="server" Title="Contact Information" ClickEvent="OnClickContactInformationTab" />
        <wx:TabPage ID="tbSeasonalInformation" runat="server" Title="Seasonal Information" ClickEvent="OnClickSeasonalInformationTab" />
        <wx:TabPage ID="tbComments" runat="server" Title="Comments" ClickEvent="OnClickCommentsTab" />
        <wx:TabPage ID="tbEntitlement" runat="server" Title="Entitlement" ClickEvent="OnClickEntitlementTab" />
      </wx:TabPane>
    </wx:GroupArea>
    <wx:NavigationBar ID="nbContactDetail" runat="server">
      <wx:Button ID="btnPrevious" runat="server" Text="Previous" Visible="false" />
      <wx:Button ID="btnDone" runat="server" Text="Done" Visible="false" />
      <wx:Button ID="btnSearch" runat="server" Text="Search" ClickEvent="PerformSearch" />
      <wx:Button ID="btnSelect" runat="server" Text="Select" ClickEvent="OnClickSelectedContact" />
      <wx:Button ID="btnSave" runat="server" Text="Save" ClickEvent="OnClickSaveContact" />
      <wx:Button ID="btnCancel" runat="server" Text="Cancel" ClickEvent="CloseModalView" />
    </wx:NavigationBar>
  </form>
</body>
</html>
