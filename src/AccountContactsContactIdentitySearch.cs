namespace Welririx.Billing
{
	using System;
	using System.Web.UI;
	using Welririx.UI.Web.Controls;
    using Welririx.UI.Web;

	/// <summary>
	/// Page shell for searching contact identities by last name, first name and date of birth; the
	/// fields match markup control IDs.
	/// </summary>
	public class AccountContactsContactIdentitySearch : Welririx.UI.Web.Controls.Page
	{
		protected Welririx.UI.Web.Controls.Label lblSpecification;
		protected NavigationBar nbSelectCID;
		protected EditBox ebDOB;
		protected EditBox ebLastName;
		protected EditBox ebFirstName;
		protected Welririx.UI.Web.Controls.Button button1;
		protected Welririx.UI.Web.Controls.Button button2;
		protected GroupArea gaSelectCID;

		private void Page_Load(object sender, EventArgs e)
		{
		}

		#region Web Form Designer generated code
		/// <summary>
		/// InitializeComponent wires Page_Load and must come before base.OnInit so the handler is
		/// attached before Load fires.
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
