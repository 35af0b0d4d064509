using System;
using System.Web;
using System.Web.UI.HtmlControls;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;

namespace Welririx.Billing
{
	/// <summary>
	///	The Code class for the AccountContactsEntitlementTab.aspx
	/// </summary>
	public class AccountContactsEntitlementTab : System.Web.UI.UserControl
	{
		/// <summary>
		/// Each field maps by ID to a control in the markup; the labels act as the verify, modify
		/// and clear links for the entitlement number and expiry.
		/// </summary>
		protected GroupArea gaAccountContactsEntitlement;
		protected EditBox ebEntitlementNumber;
		protected Label lblVerifyEntitlementNumber;
		protected Label lblEntitlementNumberVerifiedOn;
		protected Label lblModifyEntitlementNumber;
		protected Label lblClearEntitlementNumber;
		protected EditBox ebEntitlementType;
		protected EditBox ebEffectiveDate;
		protected Label lblExpire;
		protected Label lblExpiredOn;
		protected Label lblModifyExpire;
		protected Label lblClearExpire;
		protected EditBox ebEntitlementPercentage;
		protected Label lblShowRebateHistory;
		protected Grid grdEntitlement;
		protected GridColumn gcFieldName;
		protected GridColumn gcValue;

		/// <summary>
		/// With no OnInit here, this handler relies on the markup's automatic event wiring to be
		/// called.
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
