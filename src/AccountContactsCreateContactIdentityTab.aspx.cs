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
	///	The Code class for the AccountContactsCreateContactIdentityTab.aspx
	/// </summary>
	public class AccountContactsCreateContactIdentityTab : System.Web.UI.UserControl
	{
		/// <summary>
		/// These fields must match the control IDs in the markup, including lower-case names such
		/// as ebcontactType and ebemail, or they stay null.
		/// </summary>
		protected EditBox ebcontactType;
		protected EditBox ebemail;
		protected EditBox ebMobile;
		protected EditBox ebPagerPin;
		protected EditBox ebPager;
		protected EditBox ebFax;
		protected EditBox ebDayPhone;
		protected EditBox ebCountry;
		protected EditBox ebZip;
		protected EditBox ebState;
		protected EditBox ebCity;
		protected EditBox ebAddressLine2;
		protected EditBox ebAddressLine1;
		protected EditBox ebTitle;
		protected EditBox ebMI;
		protected EditBox ebFirstName;
		protected EditBox ebLastName;
		protected EditBox ebEveningPhone;
		protected EditBox ebCapacity;
		protected EditBox ebCapacityFromDate;
		protected EditBox ebCapacityToDate;
		/// <summary>
		/// Editbox1 to Editbox4 are still bound by ID, so removing one needs the matching control
		/// removed from the markup too.
		/// </summary>
		protected EditBox Editbox1;
		protected EditBox Editbox2;
		protected EditBox Editbox3;
		protected EditBox Editbox4;
		protected EditBox ebIDType;
		protected EditBox ebIDNumber;
		protected EditBox ebBirthDate;
		protected EditBox ebFederalTaxID;
		protected EditBox ebStateTax;
		protected GroupArea GroupArea1;
		protected GroupArea gaAccountContacts;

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
		/// The handler has to be attached in InitializeComponent before base.OnInit, otherwise
		/// Page_Load is never wired up for this control.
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
