/*
 * Code-behind for the page that hosts the responsible-party selection form: two contact grids,
 * move, clear and save buttons, a preview name box and an effective date box. The applet's PageUrl
 * points at this page and fills and reads these controls by id; the page's own Load and
 * TextChanged handlers do nothing.
 */
#region " Namespace References "

using System;
using System.Web.SessionState;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
#endregion

namespace Welririx.Billing {
  /// <summary>
  /// Field names must match the control ids in the markup, because the applet finds controls by
  /// these strings (for example "btnMoveRight", "ebEffective").
  /// </summary>
  public class AccountContactsResponsibleParties : Welririx.UI.Web.Controls.Page {
		protected Welririx.UI.Web.Controls.GridColumn gcLeftContactKey;
		protected Welririx.UI.Web.Controls.Grid gridLeftAccountContacts;
		protected Welririx.UI.Web.Controls.GroupArea gaConcatenateContacts;
		protected Welririx.UI.Web.Controls.NavigationBar navBar;
		protected System.Web.UI.HtmlControls.HtmlForm Form1;
		protected Welririx.UI.Web.Controls.Button btnMoveRight;
		protected Welririx.UI.Web.Controls.Button btnClear;
		protected Welririx.UI.Web.Controls.GridColumn gcLeftOrder;
		protected Welririx.UI.Web.Controls.Button btnSave;
		protected Welririx.UI.Web.Controls.EditBox ebLine1Preview;
		protected Welririx.UI.Web.Controls.EditBox ebEffective;
		protected Welririx.UI.Web.Controls.Label lblLine1;
		protected Welririx.UI.Web.Controls.Grid gridRightAccountContacts;
		protected Welririx.UI.Web.Controls.UserControlContainer uccRearrange;
		protected Welririx.UI.Web.Controls.Button btnMoveLeft;
		protected Welririx.UI.Web.Controls.GridColumn gcRightOrder;

		#region " Web Form Designer Generated Code "
		private void Page_Load(object sender, System.EventArgs e) {

    }

    protected override void OnInit(EventArgs e) {
      // Handlers are attached before base.OnInit so they are in place when the base page raises
      // its init-time events.
      InitializeComponent();
      base.OnInit(e);
    }

    private void InitializeComponent() {    
      this.ebLine1Preview.TextChanged += new System.EventHandler(this.ebLine1Preview_TextChanged);
      this.Load += new System.EventHandler(this.Page_Load);
    }

    private void ebLine1Preview_TextChanged(object sender, System.EventArgs e) {

    }
		#endregion
    
	}
}
