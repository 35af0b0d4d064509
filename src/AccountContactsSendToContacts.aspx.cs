/*
 * Declares the controls of a two-section contact page laid out like the notices move page, with no
 * logic of its own. The top and bottom group areas each have a left and a right grid with move
 * right, move left, clear and rearrange buttons. The page also has line previews with labels, a
 * care-of check box, effective and to date boxes, and a copies box. OnInit attaches the empty
 * Page_Load handler to Load before base initialization.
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
    ///	Summary description for AccountContactsSendToContacts.
    /// </summary>
    public class AccountContactsSendToContacts : Welririx.UI.Web.Controls.Page
    {
        protected Welririx.UI.Web.Controls.GridColumn		gcLeftContactKey;
        protected Welririx.UI.Web.Controls.NavigationBar	navBar;
        protected System.Web.UI.HtmlControls.HtmlForm	Form1;
        protected Welririx.UI.Web.Controls.Button			btnMoveRight;
        protected Welririx.UI.Web.Controls.Button			btnClear;
        protected Welririx.UI.Web.Controls.GridColumn		gcLeftOrder;
        protected Welririx.UI.Web.Controls.Button			btnSave;
        protected Welririx.UI.Web.Controls.EditBox		ebLine1Preview;
        protected Welririx.UI.Web.Controls.EditBox		ebEffective;
        protected Welririx.UI.Web.Controls.Grid			gridTopLeftAccountContacts;
        protected Welririx.UI.Web.Controls.Grid			gridBottomLeftAccountContacts;
        protected Welririx.UI.Web.Controls.EditBox		ebLine2Preview;
        protected Welririx.UI.Web.Controls.CheckBox		chkCareOf;
        protected Welririx.UI.Web.Controls.Button			btnMoveRightBottom;
        protected Welririx.UI.Web.Controls.Button			btnMoveLeftBottom;
        protected Welririx.UI.Web.Controls.Button			btnClearBottom;
        protected Welririx.UI.Web.Controls.Label lblLine1;
        protected Welririx.UI.Web.Controls.GroupArea gaTopContacts;
        protected Welririx.UI.Web.Controls.GroupArea gaBottomContacts;
        protected Welririx.UI.Web.Controls.Label lblLine2;
        protected Welririx.UI.Web.Controls.EditBox ebToDate;
        protected Welririx.UI.Web.Controls.EditBox ebCopies;
        protected Welririx.UI.Web.Controls.Grid gridTopRightAccountContacts;
        protected Welririx.UI.Web.Controls.Grid gridBottomRightAccountContacts;
        protected Welririx.UI.Web.Controls.Button btnTopRearrange;
        protected Welririx.UI.Web.Controls.Button btnBottomRearrange;
        /// <summary>
        /// Besides the top-right and bottom-right grids, the page declares a UserControlContainer
        /// for each, and every one of these fields is bound only if the markup has a control with
        /// that ID.
        /// </summary>
        protected Welririx.UI.Web.Controls.UserControlContainer uccTopRightGrid;
        protected Welririx.UI.Web.Controls.UserControlContainer uccBottomRightGrid;
        /// <summary>
        /// GroupArea1 and gaControls are two more group areas besides the top and bottom ones.
        /// </summary>
        protected Welririx.UI.Web.Controls.GroupArea GroupArea1;
        protected Welririx.UI.Web.Controls.GroupArea gaControls;
        protected Welririx.UI.Web.Controls.Button btnMoveLeft;
        protected Welririx.UI.Web.Controls.GridColumn		gcRightOrder;
        #region Event Handlers

        private void Page_Load ( object sender, System.EventArgs e )
        {

        }

        #endregion

        #region Setup

        /// <summary>
        /// Page_Load is attached before base.OnInit runs, the same order the other pages here use.
        /// </summary>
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
