<%@ Control Language="C#" Inherits="Welririx.Billing.AccountContactsInformationTab" %>
<wx:GroupArea ID="gaAccountContacts" runat="server" Title="CONTACT INFORMATION">
  <wx:Label ID="lblClearContactDetails" runat="server" Text="Clear" InfoViewer="OnClickClearContactDetails" CssClass="HtmlLink" />
  <br />
  <wx:EditBox ID="ebLastName" runat="server" Caption="Last Name" Binding="AccountContact.Contact.Identity.LastName" Required="true"
      HasPopupButton="true" PopupEvent="OnClickContactSearchPopup" />
  <wx:EditBox ID="ebFirstName" runat="server" Caption="First Name" Binding="AccountContact.Contact.Identity.FirstName" />
  <wx:EditBox ID="ebMI" runat="server" Caption="MI" Binding="AccountContact.Contact.Identity.MiddleName" />
  <wx:EditBox ID="ebTitle" runat="server" Caption="Title" Binding="AccountContact.Contact.Identity.Title" />
  <br />
  <wx:EditBox ID="ebAddressLine1" runat="server" Caption="Address Line 1" Binding="AccountContact.Contact.AddressLine1" />
  <wx:EditBox ID="ebAddressLine2" runat="server" Caption="Address Line 2" Binding="AccountContact.Contact.AddressLine2" />
  <br />
  <wx:EditBox ID="ebCity" runat="server" Caption="City" Binding="AccountContact.Contact.City" />
  <wx:EditBox ID="ebState" runat="server" Caption="State" Binding="AccountContact.Contact.State" />
  <wx:EditBox ID="ebZip" runat="server" Caption="Zip" Binding="AccountContact.Contact.PostalCode" />
  <wx:EditBox ID="ebCountry" runat="server" Caption="Country" Binding="AccountContact.Contact.Country" />
  <br />
  <wx:EditBox ID="ebDayPhone" runat="server" Caption="Day Phone" Binding="AccountContact.Contact.DayPhone" />
  <wx:EditBox ID="ebEveningPhone" runat="server" Caption="Evening Phone" Binding="AccountContact.Contact.EveningPhone" />
  <wx:EditBox ID="ebemail" runat="server" Caption="E-mail" Binding="AccountContact.Contact.EMailAddress" />
  <wx:EditBox ID="ebFax" runat="server" Visible="false" />
  <wx:EditBox ID="ebMobile" runat="server" Visible="false" />
  <wx:EditBox ID="ebPager" runat="server" Visible="false" />
  <wx:EditBox ID="ebPagerPin" runat="server" Visible="false" />
  <wx:EditBox ID="ebcontactType" runat="server" Visible="false" />
  <br />
  <wx:EditBox ID="ebCapacity" runat="server" Caption="Capacity" Binding="AccountContact.Capacity.Code" Required="true" />
  <wx:EditBox ID="ebCapacityFromDate" runat="server" Caption="From" Binding="AccountContact.CapacityFromDateTime" DataType="Date" />
  <wx:EditBox ID="ebCapacityToDate" runat="server" Caption="To" Binding="AccountContact.CapacityToDateTime" DataType="Date" />
</wx:GroupArea>
