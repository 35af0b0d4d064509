<%@ Page Language="C#" %>
<%@ Import Namespace="Welririx.UI.Web" %>
<%@ Import Namespace="Welririx.Core.Business" %>
<script runat="server">
void Page_Load(object s, EventArgs e) {
  AppletHost host = AppletHost.Current; host.Reset();
  var r = host.Start("Welririx.Billing.ManageRebateHistoryApplet", new CurrentUser(), null, new object[] { int.Parse(Request.QueryString["k"] ?? "2") });
  if (r.IsSuccess) Response.Redirect(host.CurrentUrl, false); else Response.Write(Server.HtmlEncode(r.Message));
}
</script>
