<%@ Control Language="C#" Inherits="Welririx.Billing.AccountContactsCommentsTab" %>
<wx:GroupArea ID="gaComments" runat="server" Title="COMMENTS">
  <wx:HTMLComments ID="cmtsAccountContacts" runat="server" Binding="AccountContact.Contact.Comments" />
</wx:GroupArea>
