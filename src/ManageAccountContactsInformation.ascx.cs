using System;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.Billing {
	/// <summary>
	/// User control hosting the account contacts grid; it adds no behaviour of its own.
	/// </summary>
	public class ManageAccountContactsInformation : System.Web.UI.UserControl {

		protected Grid gdAccountContacts;

		private void Page_Load(object sender, System.EventArgs e) {

		}

		/// <summary>
		/// Wires the load handler before the base init runs.
		/// </summary>
		override protected void OnInit(EventArgs e) {
			// CODEGEN: This call is required by the ASP.NET Web Form Designer.
			InitializeComponent();
			base.OnInit(e);
		}
		
		/// <summary>
		///		Required method for Designer support - do not modify
		///		the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
         this.Load += new System.EventHandler( this.Page_Load );
      }
	}
}
