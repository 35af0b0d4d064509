/*
 * User control that holds the account contacts comments box inside a group area. It adds no logic
 * beyond wiring the empty Page_Load to Load during OnInit.
 */
namespace Welririx.Billing
{
	using System;
	using System.Web;
	using System.Web.UI.WebControls;
	using System.Web.UI.HtmlControls;
	using Welririx.UI.Web.Controls;

	public class AccountContactsCommentsTab : System.Web.UI.UserControl
	{
		/// <summary>
		/// Bound by ASP.NET to the markup control with this ID.
		/// </summary>
		protected Welririx.UI.Web.Controls.HTMLComments cmtsAccountContacts;
		protected Welririx.UI.Web.Controls.GroupArea gaComments;

		private void Page_Load(object sender, System.EventArgs e)
		{
		}

		#region Web Form Designer generated code
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
	
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
