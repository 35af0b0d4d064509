<%@ Control Language="C#" Inherits="Welririx.Billing.AccountContactsEntitlementTab" %>
<wx:GroupArea ID="gaAccountContactsEntitlement" runat="server" Title="ENTITLEMENT">
  <wx:EditBox ID="ebEntitlementNumber" runat="server" Caption="Entitlement Number" Binding="EntitlementContact.EntitlementNumber" />
  <wx:Label ID="lblVerifyEntitlementNumber" runat="server" Text="Verify" InfoViewer="OnClickVerifyModifyEntitlementNumber" CssClass="HtmlLink" />
  <wx:Label ID="lblEntitlementNumberVerifiedOn" runat="server" />
  <wx:Label ID="lblModifyEntitlementNumber" runat="server" Text="Modify" InfoViewer="OnClickVerifyModifyEntitlementNumber" CssClass="HtmlLink" />
  <wx:Label ID="lblClearEntitlementNumber" runat="server" Text="Clear" InfoViewer="OnClickClearEntitlementNumber" CssClass="HtmlLink" />
  <br />
  <wx:EditBox ID="ebEntitlementType" runat="server" Caption="Entitlement Type" Binding="EntitlementContact.EntitlementType.Code"
      HasPopupButton="true" PopupEvent="OnClickEntitlementTypePopup" />
  <wx:EditBox ID="ebEffectiveDate" runat="server" Caption="Effective Date" Binding="EntitlementContact.EffectiveDate" DataType="Date" />
  <br />
  <wx:Label ID="lblExpire" runat="server" Text="Expire" InfoViewer="OnClickExpire" CssClass="HtmlLink" />
  <wx:Label ID="lblExpiredOn" runat="server" />
  <wx:Label ID="lblModifyExpire" runat="server" Text="Modify" InfoViewer="OnClickExpire" CssClass="HtmlLink" />
  <wx:Label ID="lblClearExpire" runat="server" Text="Clear Expire" InfoViewer="OnClickClearExpire" CssClass="HtmlLink" />
  <br />
  <wx:EditBox ID="ebEntitlementPercentage" runat="server" Caption="Entitlement Percentage" Binding="AccountContact.EntitlementPercentage" DataType="Integer" />
  <wx:Label ID="lblShowRebateHistory" runat="server" Text="Show Rebate History" InfoViewer="OnClickShowRebateHistory" CssClass="HtmlLink" />
  <wx:Grid ID="grdEntitlement" runat="server" KeyColumn="gcFieldName" SelectionMode="None" UpdateEvent="OnChangeRebateFormulaRecord">
    <wx:GridColumn ID="gcFieldName" runat="server" Caption="Rebate Formula" />
    <wx:GridColumn ID="gcValue" runat="server" Caption="Value" Editable="true" />
  </wx:Grid>
</wx:GroupArea>
