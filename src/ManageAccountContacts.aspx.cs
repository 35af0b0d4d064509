namespace Welririx.Billing
{
    using System;
    using System.Web;
    using System.Web.Security;
    using System.Web.UI;
    using System.Web.UI.HtmlControls;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;

    public partial class ManageAccountContacts : Welririx.UI.Web.Controls.Page
    {
        private void Page_Load(object sender, EventArgs e)
        {

        }
        #region Web Form Designer generated code
        /// <summary>
        /// Attaches Page_Load to Load through InitializeComponent before base.OnInit runs; the
        /// handler is empty, so the page adds no load-time work of its own.
        /// </summary>
        protected override void OnInit(EventArgs e)
        {
            //
            // CODEGEN: This call is required by the ASP.NET Web Form Designer.
            //
            InitializeComponent();
            base.OnInit(e);
        }

        /// <summary>
        ///		Required method for Designer support - do not modify
        ///		the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Load += new System.EventHandler(this.Page_Load);
        }
        #endregion

    }
}
