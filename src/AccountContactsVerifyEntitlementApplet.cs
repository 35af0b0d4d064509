/*
 * Backs a modal dialog that records when an entitlement contact was verified. SetDefaultValues
 * creates an EntitlementContact component and registers it in CompList under a fixed ID. InitView
 * later fetches the component by that same ID, so SetDefaultValues must have run first. InitView
 * stores the contact key and an optional date on the component, then opens the dialog page. Once
 * page validation passes, OnSaveClick closes the dialog and passes back the verified-date edit box
 * value.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Ref = Welririx.UI.Web.Controls;
using Welririx.UI.Web.Controls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.ServerApplication;

namespace Welririx.Billing
{
    public class AccountContactsVerifyEntitlementApplet : Welririx.UI.Web.ChildVisualApplet
    {
        /// <summary>
        /// The moniker goes to NewComponent; the next constant is the CompList ID that
        /// SetDefaultValues and InitView must agree on.
        /// </summary>
        private const string m_ENTITLEMENTCONTACTMoniker = "Welririx.Billing.EntitlementContact";
        private const string m_ENTITLEMENTCONTACT = "EntitlementContact";
        private const string m_ACCOUNTCONTACTSVERIFYENTITLEMENTAspx = "/AccountContactsVerifyEntitlement.aspx";

        private const string m_VERIFIEDDATEEditBox = "ebVerifiedDate";

        /// <summary>
        /// Dialog width and height handed to OpenModalWindow; the title constant is a resource key
        /// resolved by Strings.LoadLocalString.
        /// </summary>
        private const int m_PAGEWIDTH = 385;
        private const int m_PAGEHEIGHT = 330;
        private const string m_PAGETITLE = "PageTitle";

        #region AppletResultCodes

        public struct AppletResultCodes
        {
            public const long NULLComponent = 0x00;
            public const long NOTFOUNDControl = 0x01;
        }

        #endregion

        #region Protected Methods

        protected override Result SetDefaultValues()
        {
            Result l_result = Result.Success;
            // Results combine with +, so a failure in the base defaults fails the IsSuccess check
            // below and no component is created.
            l_result = l_result + base.SetDefaultValues();

            //  If successful
            if (l_result.IsSuccess)
            {
                //  Create new EntitlementContact component

                IEntitlementContact l_entitleContact = NewComponent(m_ENTITLEMENTCONTACTMoniker, CurrentUser) as IEntitlementContact;

                // If NewComponent does not return an IEntitlementContact, nothing is registered,
                // and a later InitView reports NULLComponent.
                if (l_entitleContact != null)
                {
                    CompList.Add(l_entitleContact, m_ENTITLEMENTCONTACT);
                }
            }

            return l_result;
        }

        protected override void CleanUpStateSettings()
        {
            base.CleanUpStateSettings();
        }

        #endregion

        #region Properties

        protected override string PageUrl
        {

            get
            {
                // For example, a PagePath of "/Billing" yields
                // "/Billing/AccountContactsVerifyEntitlement.aspx".
                return PagePath + m_ACCOUNTCONTACTSVERIFYENTITLEMENTAspx;
            }
        }

        #endregion

        #region Public Methods

        //----------------------------------------------------------------------------
        //  EntryPoint: InitView
        public Result InitView(int p_iEntitlementContactKey, DateTime p_dtVerifiedDate)
        {
            Result l_result = Result.Success;

            IEntitlementContact l_entitleContact = CompList.GetByID(m_ENTITLEMENTCONTACT) as IEntitlementContact;

            //  Is the EntitlementContact created.
            if (l_entitleContact != null)
            {
                l_entitleContact.EntitlementContactKey = p_iEntitlementContactKey;

                // NullDefault.DateTimeDefault marks "no date"; in that case the component keeps
                // the VerifiedDate it already has.
                if (p_dtVerifiedDate != NullDefault.DateTimeDefault)
                {
                    l_entitleContact.VerifiedDate = p_dtVerifiedDate;
                }

                l_result = l_result + OpenModalWindow(PageUrl, m_PAGEWIDTH, m_PAGEHEIGHT, Strings.LoadLocalString(m_PAGETITLE, this));
            }
            else
            {
                // A missing component gives a Critical result rather than an exception, and the
                // dialog is not opened.
                l_result = l_result + new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Critical,
                    String.Format("Null {0} component in InitView().", m_ENTITLEMENTCONTACT));
            }

            return l_result;
        }

        #endregion

        #region Protected Methods

        protected override Result InitialLoad()
        {
            Result l_result = Result.Success;

            l_result = l_result + base.InitialLoad();

            return l_result;
        }


        #endregion

        #region Event Handlers

        public Result OnSaveClick()
        {
            Result l_Result = Result.Success;

            // If validation fails, the result stays Success and CloseModalView is not called, so
            // the dialog stays open.
            if (ValidatePageControls())
            {
                // Passes true and the edit box value back to CloseModalView; the control's ID is
                // decorated by GetDecoratedName before the lookup.
                l_Result = l_Result +
                    CloseModalView(true, GetControlValueContaining(GetDecoratedName(m_VERIFIEDDATEEditBox)));
            }
            return l_Result;
        }
        #endregion
    }
}
