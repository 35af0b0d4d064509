/*
 * Sets up the search applet behind the contact lookup control. PageUrl joins the inherited
 * PagePath with a fixed .ascx name. InitView hands that URL and the caller's filter collection to
 * the base SearchApplet. InitialLoad lets the base class load first and only then hides the search
 * and clear buttons on the default navigation bar. Every step adds its outcome into one Result
 * with +=, so a missing navigation bar shows up as an error Result rather than an exception.
 */
using System;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.ServerApplication;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;


namespace Welririx.Billing
{
    /// <summary>
    /// This class holds all the variables and methods for the AccountContactsSearchContacts page.
    /// </summary>
    public class AccountContactsSearchContactsApplet : SearchApplet
    {

        #region Local Constants

        private const string m_ACCOUNTCONTACTSCONTACTLOOKUPPage = @"AccountContactsSearchContacts.ascx";

        #endregion

        protected override string PageUrl
        {
            get
            {
                // With a PagePath of Billing, for example, this yields
                // Billing/AccountContactsSearchContacts.ascx.
                return PagePath + "/" + m_ACCOUNTCONTACTSCONTACTLOOKUPPage;
            }
        }

        public AccountContactsSearchContactsApplet() : base()
        { }

        /// <summary>
        /// This methods handles resetting the page.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
        }

        public Result InitView(DBOperativeCollection p_dbWhere)
        {
            Result l_Result = Result.Success;
            // The two true flags and the filter are passed through unchanged, and the base call's
            // Result is merged into the local success value.
            l_Result += base.InitView(true, true, PageUrl, p_dbWhere);
            return l_Result;
        }

        protected override Result InitialLoad()
        {
            Result l_Result = Result.Success;
            l_Result += base.InitialLoad();
            // The buttons are left alone after a failed base load, so the base error is what the
            // caller gets back.
            if (l_Result.IsSuccess)
            {
                l_Result += SetNavigationBarOnLoad();
            }
            return l_Result;
        }

        /// <summary>
        /// This method will take certain Navigation Bar nodes and set their Visible attribute to False
        /// </summary>
        private Result SetNavigationBarOnLoad()
        {
            Result l_Result = Result.Success;
            NavigationBar l_navBar = FindControl("SearchDefaultNavBar") as NavigationBar;
            if (l_navBar != null)
            {
                // Every child of the navigation bar is cast to Button, and IDs are compared
                // exactly and case-sensitively, so a button whose ID differs even in case stays
                // visible.
                foreach (Button button in l_navBar.Controls)
                {
                    if (button.ID.ToString().Equals("SearchSearchButton"))
                    {
                        button.Visible = false;
                    }
                    else if (button.ID.ToString().Equals("SearchClearButton"))
                    {
                        button.Visible = false;
                    }
                }
            }
            else
            {
                // The error carries the NOTFOUNDControl code and flows back through InitialLoad to
                // its caller instead of being thrown.
                l_Result += new Result(this,
                                     ResultCodesApplet.NOTFOUNDControl,
                                     ResultSeverity.Error,
                                     "Navigation Bar not found in SetNavigationBarOnLoad");
            }
            return l_Result;
        } // End SetNavigationBarOnLoad

        #region Result Codes

        public struct ResultCodesApplet
        {
            /// <summary>
            /// Not found Control
            /// </summary>
            public const long NOTFOUNDControl = 0;
        }

        #endregion

    }
}
