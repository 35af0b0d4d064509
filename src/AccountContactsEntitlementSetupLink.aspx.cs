using System;
using System.Web;
using System.Web.UI.HtmlControls;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;

namespace Welririx.Billing
{
	/// <summary>
	///	The Code class for the AccountContactsEntitlementSetupLink.aspx
	/// </summary>
	public class AccountContactsEntitlementSetupLink : System.Web.UI.UserControl
	{
		/// <summary>
		/// This field is bound by ID to the label in the markup that shows the setup information.
		/// </summary>
		protected Label lblSetupInformation;

		/// <summary>
		/// This handler is public to the page and is wired by name through the markup, not in
		/// OnInit.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{
			//
			// This function is called every time the page is invoked.
			// Shared initialization code goes here.
			// Put code that should only run once in InitialLoad to improve performance.
			//
		}
	}
}
