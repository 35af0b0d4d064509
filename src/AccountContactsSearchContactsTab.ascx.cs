/*
 * Declares the controls of the contact search tab and holds no logic of its own. These are a
 * contacts grid, a group area, and edit boxes for first and last name, city, state, zip, day and
 * evening phone, email and ebSearchLst4. OnInit attaches the empty Page_Load handler to Load
 * before running the base initialization.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.HtmlControls;

using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.ServerApplication;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Billing
{
    /// <summary>
    ///		Summary description for AccountContactsSearchContactsTab.
    /// </summary>
    public abstract class AccountContactsSearchContactsTab : UserControl
    {

        #region Instance Variables

        /// <summary>
        /// ASP.NET fills these protected fields with the markup controls whose IDs match their
        /// names, so renaming one here needs the same change in the markup.
        /// </summary>
        protected Grid grdContacts;
        protected EditBox ebSearchLastName;
        protected EditBox ebSearchCity;
        protected EditBox ebSearchState;
        protected EditBox ebSearchZip;
        protected EditBox ebSearchDayPhone;
        protected EditBox ebSearchEvePhone;
        protected EditBox ebSearchEmail;
        protected EditBox ebSearchFirstName;
        protected EditBox ebSearchLst4;
        protected GroupArea GroupArea1;

        #endregion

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
