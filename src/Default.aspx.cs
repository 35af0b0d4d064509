using System;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;

namespace Welririx.Billing
{
	/// <summary>
	/// The start page: ?AccountKey=N creates ManageAccountContactsApplet through the platform, calls its
	/// InitView(N) and shows the window it opened; with &amp;ContactsForBulkAccounts=M it calls
	/// InitView(N, true, true, true, M), the first-time bulk creation mode when M is above 0. When the
	/// applet closes, the browser comes back here and the page says how it closed.
	/// </summary>
	public class Default : System.Web.UI.Page
	{
		protected Label lblStatus;
		protected TextBox tbAccountKey;

		protected void Page_Load(object sender, EventArgs e)
		{
			AppletHost host = AppletHost.Current;
			if (!IsPostBack && Request.QueryString["AccountKey"] != null)
			{
				Open(Request.QueryString["AccountKey"], Request.QueryString["ContactsForBulkAccounts"]);
				return;
			}
			if (!IsPostBack && host.Closed)
			{
				string values = string.Join(", ", Array.ConvertAll(host.ClosedWith ?? new object[0], Converter.CastToString));
				lblStatus.Text = Server.HtmlEncode("Account contacts closed " + (host.ClosedOk ? "with " + values : "without saving") + ".");
				host.Closed = false;
			}
		}

		protected void OnClickOpen(object sender, EventArgs e)
		{
			Open(tbAccountKey.Text, null);
		}

		void Open(string accountKey, string contactsForBulkAccounts)
		{
			AppletHost host = AppletHost.Current;
			host.Reset();
			Result result = host.Start("Welririx.Billing.ManageAccountContactsApplet", new CurrentUser(), null, contactsForBulkAccounts == null
				? new object[] { Converter.CastToInt(accountKey) }
				: new object[] { Converter.CastToInt(accountKey), true, true, true, Converter.CastToInt(contactsForBulkAccounts) });
			if (result.IsSuccess && host.Top != null)
				Response.Redirect(host.CurrentUrl, false);
			else if (result.IsSuccess)
				lblStatus.Text = "Account contacts closed.";
			else
				lblStatus.Text = Server.HtmlEncode(result.Message);
		}
	}
}
