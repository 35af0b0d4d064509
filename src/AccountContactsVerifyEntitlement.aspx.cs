/*
 * Code-behind for the verify-entitlement dialog page; Page_Load is empty, so no server-side setup
 * happens on load.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace Welririx.Billing
{
    public partial class AccountContactsVerifyEntitlement : Welririx.UI.Web.Controls.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
        }   
    }
}
