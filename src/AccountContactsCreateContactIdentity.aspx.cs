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
	/// The Code class for the AccountContactsCreateContactIdentity.aspx
	/// </summary>
	public class AccountContactsCreateContactIdentity : Page
	{
		/// <summary>
		/// Each field is bound by name to the control with the same ID in the markup, so renaming a
		/// field without the control leaves it null at run time.
		/// </summary>
		protected EditBox ebMI;
		protected EditBox ebTitle;
		protected EditBox ebIDType;
		protected EditBox ebIDNumber;
		protected EditBox ebBirthDate;
		protected EditBox ebStateTax;
		protected EditBox ebFederalTaxID;
		protected NavigationBar nbCreateCID;
		protected Label lblMessage;
		protected GroupArea gaMessage;
		protected Button btnPrevious;
		protected Button btnDone;
		protected EditBox ebLastName;
		protected EditBox ebFirstName;
		protected Label lblCreateIdentityMessage;
		protected GroupArea GroupArea1;

		/// <summary>
		/// This handler holds no logic; the page only lays out the identity fields and the Previous
		/// and Done buttons.
		/// </summary>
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
		/// InitializeComponent runs before base.OnInit so the Load handler is attached before the
		/// page starts raising its lifecycle events.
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
