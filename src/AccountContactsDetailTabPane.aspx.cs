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
	/// The Code Behind for the AccountContactsDetailTabPane.aspx Page
	/// </summary>
	public class AccountContactsDetailTabPane : Page
	{
		/// <summary>
		/// Fields bound by ID to the detail tab pane, its buttons and the message area in the
		/// markup.
		/// </summary>
		protected Label lblMessage;
		protected TabPane tbContactDetail;
		protected GroupArea gaContactDetailTab;
		protected NavigationBar nbContactDetail;
		protected Button btnPrevious;
		protected Button btnDone;
		protected Button btnSave;
		protected Button btnCancel;
		protected GroupArea gaMessage;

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
		/// InitializeComponent must come before base.OnInit so the Load event is already hooked
		/// when the page lifecycle starts.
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
