using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.HtmlControls;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Billing
{
	/// <summary>
	/// The Code Behind for the AccountContactsCreateContactIdentityTabPane.aspx Page
	/// </summary>
	public class AccountContactsCreateContactIdentityTabPane : Page
	{
		/// <summary>
		/// Fields bound by ID to the tab pane, its tabs and the navigation buttons in the markup;
		/// tbContactSearch is a TabPage inside the pane.
		/// </summary>
		protected TabPane tbContactDetail;
		protected GroupArea gaContactDetailTab;
		protected NavigationBar nbContactDetail;
		protected Button btnPrevious;
		protected Button btnDone;
		protected Button btnSave;
		protected Button btnCancel;
		protected TabPage tbContactSearch;
		protected Button btnSearch;

		private void Page_Load(object sender, System.EventArgs e)
		{
			//
			// This function is called every time the page is invoked.
			// Shared initialization code goes here.
			// Put code that should only run once in InitialLoad to improve performance.
			//
		}

		#region Web Form Designer generated code
		/// <summary>
		/// Attaches Page_Load before base.OnInit runs; moving the call after it would leave the
		/// handler unwired.
		/// </summary>
		override protected void OnInit(EventArgs e)
		{
			//
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			//
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);

		}
		#endregion
	}
}
