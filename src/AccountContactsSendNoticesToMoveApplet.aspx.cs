/*
 * Declares the controls of a two-section contact page, split into a top and a bottom group area,
 * and holds no logic of its own. Each section has a left and a right grid with buttons to move
 * entries right or left and to clear. Beside them sit two line previews with their labels, a
 * care-of check box, from and to date boxes, and a notices edit box. OnInit only attaches the
 * empty Page_Load handler to Load before the base initialization.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;


namespace Welririx.Billing
{
    /// <summary>
    /// Summary description for AccountContactsSendNoticesToMoveApplet.
    /// </summary>
    public class AccountContactsSendNoticesToMoveApplet : Welririx.UI.Web.Controls.Page
    {
        /// <summary>
        /// gcLeftContactKey, gcLeftOrder and gcRightOrder are the only grid columns declared here.
        /// They and every other field bind to markup controls with matching IDs, so a renamed ID
        /// must be changed in both places.
        /// </summary>
        protected Welririx.UI.Web.Controls.GridColumn		gcLeftContactKey;
        protected Welririx.UI.Web.Controls.NavigationBar	navBar;
        protected System.Web.UI.HtmlControls.HtmlForm	Form1;
        protected Welririx.UI.Web.Controls.Button			btnMoveRight;
        /// <summary>
        /// The field name btmMoveLeft must match the markup ID exactly as written for the button to
        /// be bound.
        /// </summary>
        protected Welririx.UI.Web.Controls.Button			btmMoveLeft;
        protected Welririx.UI.Web.Controls.Button			btnClear;
        protected Welririx.UI.Web.Controls.GridColumn		gcLeftOrder;
        protected Welririx.UI.Web.Controls.Button			btnSave;
        protected Welririx.UI.Web.Controls.EditBox		ebLine1Preview;
        protected Welririx.UI.Web.Controls.Grid			gridTopLeftAccountContacts;
        protected Welririx.UI.Web.Controls.Grid			gridTopRightAccountContacts;
        protected Welririx.UI.Web.Controls.Grid			gridBottomLeftAccountContacts;
        protected Welririx.UI.Web.Controls.Grid			gridBottomRightAccountContacts;
        protected Welririx.UI.Web.Controls.EditBox		ebLine2Preview;
        protected Welririx.UI.Web.Controls.CheckBox		chkCareOf;
        protected Welririx.UI.Web.Controls.EditBox		ebFromDate;
        protected Welririx.UI.Web.Controls.EditBox		ebToDate;
        protected Welririx.UI.Web.Controls.Button			btnMoveRightBottom;
        protected Welririx.UI.Web.Controls.Button			btnClearBottom;
        protected Welririx.UI.Web.Controls.Button			btnMoveLeftBottom;
        protected Welririx.UI.Web.Controls.GroupArea gaTopContacts;
        protected Welririx.UI.Web.Controls.GroupArea gaBottomContacts;
        protected Welririx.UI.Web.Controls.Label lblLine1;
        protected Welririx.UI.Web.Controls.Label lblLine2;
        protected Welririx.UI.Web.Controls.EditBox ebNotices;
        protected Welririx.UI.Web.Controls.GridColumn		gcRightOrder;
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
