using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web.Controls;

namespace Welririx.Billing
{
	/// <summary>
	///	The Code class for the AccountContactsCreateContactSearch.aspx
	/// </summary>
	public class AccountContactsCreateContactSearch : System.Web.UI.UserControl
	{
		/// <summary>
		/// Search criteria boxes and the results grid, each bound by ID to the markup; ebLastFour
		/// and ebEvePhone must keep these exact IDs.
		/// </summary>
		protected EditBox ebLastName;
		protected EditBox ebCity;
		protected EditBox ebState;
		protected EditBox ebZip;
		protected EditBox ebDayPhone;
		protected EditBox ebEmail;
		protected EditBox ebFirstName;
		protected Grid grdContacts;
		protected GroupArea GroupArea1;
		protected SearchGridLayout SearchGridLayout1;
		protected EditBox ebLastFour;
		protected EditBox ebEvePhone;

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
		/// The Load handler is attached in InitializeComponent before base.OnInit, because this
		/// control does not rely on automatic event wiring.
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
