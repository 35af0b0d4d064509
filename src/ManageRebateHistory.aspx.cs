/*
 * Code-behind for the rebate history page. It declares the controls for a contact ID, fiscal year
 * and rebate group filter labels, a rebate transaction grid, rebate and rollover totals, and an
 * adjustment link. Page_Load is empty, so the page does nothing on load.
 */
using Welririx.UI.Web.Controls;
using System;

namespace Welririx.Billing {

	public class ManageRebateHistory : Page {
		protected System.Web.UI.HtmlControls.HtmlForm frmRebateHistory;
		protected GroupArea gaRebateHistory;
		protected EditBox ebContactID;
		protected GroupArea gaFiscalYear;
		protected Label lblShowAllByFiscalYear;
		protected Label lblShowCurrentFiscalYear;
		protected Label lblShowByFiscalYear;
		protected GroupArea gaRebateGroup;
		protected Label lblShowAllByRebateGroup;
		protected Label lblShowByRebateGroup;
		protected Grid gdRebateTransaction;
		protected EditBox ebRebateTotal;
		protected EditBox ebRolloverTotal;
		protected Label lblAddAdjustmentRollover;

		protected void Page_Load(object sender, EventArgs e) {

		}
	}
}
