/*
 * Code-behind for the page that holds the rebate transaction entry form. Its protected fields hold
 * the group area, edit boxes, comments box, navigation bar and buttons, and the class adds no
 * logic of its own.
 */
namespace Welririx.Billing
{
	using System;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;


	public class AccountContactsAddRebateTransaction : Welririx.UI.Web.Controls.Page
	{
		protected System.Web.UI.HtmlControls.HtmlForm form1;
		protected Welririx.UI.Web.Controls.GroupArea gaRebateTransaction;
		protected Welririx.UI.Web.Controls.EditBox ebContactID;
		protected Welririx.UI.Web.Controls.EditBox ebRolloverDate;
		protected Welririx.UI.Web.Controls.EditBox ebRebateGroup;
		protected Welririx.UI.Web.Controls.EditBox ebAdjustedBy;
		protected Welririx.UI.Web.Controls.EditBox ebRolloverAmount;
		protected Welririx.UI.Web.Controls.HTMLComments htmlcRebateTransComments;
		protected Welririx.UI.Web.Controls.Label lblComments;
		protected Welririx.UI.Web.Controls.NavigationBar nbRebateTransaction;
		protected Welririx.UI.Web.Controls.Button btnSave;
		protected Welririx.UI.Web.Controls.Button btnSpacer;
		protected Welririx.UI.Web.Controls.Button btnClose;


		/// <summary>
		/// Empty handler. The protected fields above are bound by ASP.NET to the markup controls
		/// with the same IDs, which is how the applet's FindControl("ebContactID") reaches the
		/// contact box.
		/// </summary>
		protected void Page_Load(object sender, System.EventArgs e)
		{

		}
	}
}
