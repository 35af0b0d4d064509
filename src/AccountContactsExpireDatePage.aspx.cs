using System;
using System.Web;
using System.Web.UI.HtmlControls;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Billing
{
	/// <summary>
	/// Summary description for AccountContactsExpireDatePage.
	/// </summary>
	public class AccountContactsExpireDatePage : Page
	{
		/// <summary>
		/// These fields are the controls that AccountContactsExpireReasonApplet finds by the IDs
		/// ebExpireDate and ebExpireReason, so the IDs must stay in step with its constants.
		/// </summary>
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected NavigationBar navbarExpireDate;
		protected Button btnSave;
		protected Button btnSpace;
		protected Button btnClose;
		protected GroupArea gaExpireDate;
		protected EditBox ebExpireDate;
		protected EditBox ebExpireReason;

		protected void Page_Load(object sender, System.EventArgs e)
		{
			// Put user code to initialize the page here
		}
	}
}
