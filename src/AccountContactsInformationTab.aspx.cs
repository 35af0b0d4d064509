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
	///	The Code class for the AccountContactsInformationTab.aspx
	/// </summary>
	public class AccountContactsInformationTab : System.Web.UI.UserControl
	{
		/// <summary>
		/// These fields must match the control IDs in the markup, or they stay null at run time.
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
		/// InitializeComponent must run before base.OnInit so the Load handler is in place for this
		/// control's lifecycle.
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
