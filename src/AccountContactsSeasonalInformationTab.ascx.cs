/*
 * Declares the controls of the seasonal information tab and has no logic of its own. Inside one
 * group area it holds edit boxes for a seasonal address, day and evening phones, fax, and a from
 * and to date range. OnInit wires the empty Page_Load handler to Load and then calls the base
 * OnInit, so code later added to Page_Load runs during the control's Load event.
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
    ///	Summary description for AccountContactsSeasonalInformationTab.
    /// </summary>
    public class AccountContactsSeasonalInformationTab : UserControl
    {
        #region Instance Variables

        /// <summary>
        /// Each field is bound only if the markup has a control whose ID matches the field name
        /// exactly.
        /// </summary>
        protected EditBox ebSeasonalAddressLine1;
        protected EditBox ebSeasonalAddressLine2;
        protected EditBox ebSeasonalCity;
        protected EditBox ebSeasonalState;
        protected EditBox ebSeasonalZip;
        protected EditBox ebSeasonalCountry;
        protected EditBox ebSeasonalDayPhone;
        protected EditBox ebSeasonalEveningPhone;
        protected EditBox ebSeasonalFax;
        protected EditBox ebSeasonalFromDate;
        protected EditBox ebSeasonalToDate;
        protected GroupArea gaAccountContactsSeasonal;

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
