/*
 * Declares the controls of the modal address picker page that
 * AccountContactsSelectContactAddressApplet fills and reads. These are a contacts grid with three
 * columns, a prompt label, a button and a navigation bar, with an empty Page_Load wired in OnInit.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.ServerApplication;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;


namespace Welririx.Billing
{
    /// <summary>
    ///	Summary description for AccountContactsSelectContactAddress.
    /// </summary>
    public class AccountContactsSelectContactAddress : Welririx.UI.Web.Controls.Page
    {

        protected Welririx.UI.Web.Controls.Grid				gridSelectAddress;
        protected Welririx.UI.Web.Controls.Label				lblSelectAddress;
        /// <summary>
        /// These three column names equal the DataTable column names the applet builds, and the
        /// applet finds the grid and label by the IDs gridSelectAddress and lblSelectAddress.
        /// </summary>
        protected Welririx.UI.Web.Controls.GridColumn			gcSelectAddressContactKey;
        protected Welririx.UI.Web.Controls.GridColumn			gcSelectAddressFullName;
        protected Welririx.UI.Web.Controls.GridColumn			gcSelectAddressString;
        protected Welririx.UI.Web.Controls.Button				button1;
        protected Welririx.UI.Web.Controls.NavigationBar		navBar;
        #region Event Handlers

        private void Page_Load ( object sender, System.EventArgs e )
        {

        }

        #endregion

        #region Setup

        protected override void OnInit ( EventArgs e )
        {
            InitializeComponent();
            base.OnInit (e);
        }
		
        private void InitializeComponent ()
        {
            this.Load += new System.EventHandler (this.Page_Load);
        }

        #endregion
    }
}
