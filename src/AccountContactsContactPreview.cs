namespace Welririx.Billing
{
	using System;
	using Welririx;
	using Welririx.UI.Web.Controls;

	/// <summary>
	/// Page shell for previewing contacts with previous, next, add another, done, clear and cancel
	/// buttons; the fields match markup control IDs, and the page itself does no work on load.
	/// </summary>
	public class AccountContactsContactPreview : Welririx.UI.Web.Controls.Page
	{
		protected Label lblResponsibleParty;
		protected Button btnPrevious;
		protected Button btnNext;
		protected Button btnAddAnother;
		protected Button btnDone;
		protected Button btnSpacer;
		protected Button btnClear;
		protected Button btnCancel;
		protected NavigationBar nbPreviewContacts;
		protected Label lblContactIdentity;
		protected Label lblContactAddress;
		protected GroupArea gaContactPreview;
		protected GroupArea GroupArea1;

		private void Page_Load(object sender, EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent wires Page_Load and runs before base.OnInit, as the designer
		/// expects.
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
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{    
			this.Load += new System.EventHandler(this.Page_Load);
		}
		#endregion
	}
}
