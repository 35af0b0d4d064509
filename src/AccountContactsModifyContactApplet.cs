/*
 * Drives a modal dialog for editing one contact linked to an account: its contact details,
 * seasonal address and dates, comments, and an entitlement record with eight rebate formula
 * values. InitView copies the caller's row into an AccountContact component and opens the dialog
 * page, and InitialLoad loads the contact whose key was set there. SetDefaultValues stores two
 * components in CompList under fixed IDs, and the handlers share them by looking them up. Tab
 * clicks fill each tab from its user control, and child applets and popups return through close
 * handlers. Saving runs a chain of checks before the contact is written and a pipe-separated
 * summary is handed back as the dialog closes.
 */
using System;
using System.Web;
using Welririx;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.ServerApplication;
using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using System.Data;
using Welririx.Core.Business;
using Welririx.Resources;

namespace Welririx.Billing
{
    /// <summary>
    /// AccountContactsModifyContactApplet
    /// </summary>
    public class AccountContactsModifyContactApplet : ChildVisualApplet
    {
        #region Constants

        /// <summary>
        /// Structure used to encapsulate the numeric success code constant
        /// values for the ModifyContactApplet class methods.
        /// </summary>
        public struct ResultCodesApplet
        {
            /// <summary>
            /// Indicates that the requested component is NULL
            /// </summary>
            public const long NULLComponent = 0;
            /// <summary>
            /// Indicates that the requested control was NOT FOUND
            /// </summary>
            public const long NOTFOUNDControl = 1;
            /// <summary>
            /// Indicates that the requested object failed to load
            /// </summary>
            public const long FAILEDLoad = 2;
        }

        #region Monikers

        /// <summary>
        /// Used to identify the moniker for the Contact component.
        /// </summary>
        private const string m_CONTACTMoniker = "Welririx.Resources.Contact";

        /// <summary>
        /// Used to identify the moniker for the AccountContact component.
        /// </summary>
        private const string m_ACCOUNTCONTACTMoniker = "Welririx.Billing.AccountContact";

        /// <summary>
        /// Used to identify the moniker for the ContactIdentity component.
        /// </summary>
        private const string m_CONTACTIDENTITYMoniker = "Welririx.Resources.ContactIdentity";

        /// <summary>
        /// Used to identify the moniker for the EntitlementContact component.
        /// </summary>
        private const string m_ENTITLEMENTCONTACTMoniker = "Welririx.Billing.EntitlementContact";

        /// <summary>
        /// Used to identify the moniker for the EntitlementContactCollection component.
        /// </summary>
        private const string m_ENTITLEMENTCONTACTSMoniker = "Welririx.Billing.EntitlementContactCollection";

        /// <summary>
        /// Used to identify the moniker for the EntitlementType component.
        /// </summary>
        private const string m_ENTITLEMENTTYPEMoniker = "Welririx.Billing.EntitlementType";

        /// <summary>
        /// Used to reference the AccountContact component from the component list
        /// </summary>
        private const string m_ACCOUNTCONTACT = "AccountContact";

        /// <summary>
        /// Used to reference the EntitlementContact component from the component list
        /// </summary>
        private const string m_ENTITLEMENTCONTACT = "EntitlementContact";

        #endregion

        #region Applets

        /// <summary>
        /// Constant assigned to reference the Welririx.Billing.AccountContactsSearchContactsApplet
        /// It is used to reference this Applet within the framework.
        /// </summary>
        private const string m_CONTACTSEARCHApplet = "Welririx.Billing.AccountContactsSearchContactsApplet";

        /// <summary>
        /// Constant assigned to reference the Welririx.Billing.ManageRebateHistoryApplet
        /// It is used to reference this Applet within the framework.
        /// </summary>
        private const string m_MANAGEREBATEHISTORYApplet = "Welririx.Billing.ManageRebateHistoryApplet";

        /// <summary>
        /// Constant assigned to reference the Welririx.Billing.AccountContactsVerifyEntitlementApplet
        /// It is used to reference this Applet within the framework.
        /// </summary>
        private const string m_ACCOUNTCONTACTSVERIFYENTITLEMENTApplet = "Welririx.Billing.AccountContactsVerifyEntitlementApplet";

        /// <summary>
        /// Constant assigned to reference the Welririx.Billing.AccountContactsExpireReasonApplet
        /// It is used to reference this Applet within the framework.
        /// </summary>
        private const string m_ACCOUNTCONTACTSEXPIREREASONApplet = "Welririx.Billing.AccountContactsExpireReasonApplet";
        
        #endregion

        #region Controls

        /// <summary>
        /// Control name for the Seasonal From Date edit box
        /// It is used to refer to the Seasonal From Date Edit box on the ModifyContactApplet.
        /// </summary>
        private const string m_SeasonalFromDateEditBox = "ebSeasonalFromDate";

        /// <summary>
        /// Control name for the Seasonal To Date edit box
        /// It is used to refer to the Seasonal To Date Edit box on the ModifyContactApplet.
        /// </summary>
        private const string m_SeasonalToDateEditBox = "ebSeasonalToDate";

        /// <summary>
        /// constant for width of the page
        /// </summary>
        private const int m_PageWidth = 830;

        /// <summary>
        /// constant for height of the page
        /// </summary>
        private const int m_PageHeight = 550;

        /// <summary>
        /// Control name for the Entitlement Grid.
        /// </summary>
        private const string m_ENTITLEMENTGrid = "grdEntitlement";

        /// <summary>
        /// Control name for the Verify Entitlement Number Label.
        /// </summary>
        private const string m_VERIFYENTITLEMENTNUMBERLabel = "lblVerifyEntitlementNumber";
        
        /// <summary>
        /// Control name for the Entitlement Number Verified On Label.
        /// </summary>
        private const string m_ENTITLEMENTNUMBERVERIFIEDONLabel = "lblEntitlementNumberVerifiedOn";
        
        /// <summary>
        /// Control name for the ModifyEntitlement Number Label.
        /// </summary>
        private const string m_MODIFYENTITLEMENTNUMBERLabel = "lblModifyEntitlementNumber";
        
        /// <summary>
        /// Control name for the ClearEntitlement Number Label.
        /// </summary>
        private const string m_CLEARENTITLEMENTNUMBERLabel = "lblClearEntitlementNumber";
        
        /// <summary>
        /// Control name for the Expire Label.
        /// </summary>
        private const string m_EXPIRELabel = "lblExpire";
        
        /// <summary>
        /// Control name for the Expired On Label.
        /// </summary>
        private const string m_EXPIREDONLabel = "lblExpiredOn";

        /// <summary>
        /// Control name for the ModifyExpire Label.
        /// </summary>
        private const string m_MODIFYEXPIRELabel = "lblModifyExpire";

        /// <summary>
        /// Control name for the ClearExpire Label.
        /// </summary>
        private const string m_CLEAREXPIRELabel = "lblClearExpire";

        /// <summary>
        /// Control name for the EntitlementType edit box.
        /// </summary>
        private const string m_ENTITLEMENTTYPEEditBox = "ebEntitlementType";

        /// <summary>
        /// Control name for the EntitlementEffectiveDate edit box.
        /// </summary>
        private const string m_ENTITLEMENTEFFECTIVEDATEEditBox = "ebEffectiveDate";

        /// <summary>
        /// Control name for the EntitlementNumber edit box.
        /// </summary>
        private const string m_ENTITLEMENTNUMBEREditBox = "ebEntitlementNumber";

        /// <summary>
        /// Control name for the Entitlement Percentage edit box.
        /// </summary>
        private const string m_ENTITLEMENTPERCENTAGEEditBox = "ebEntitlementPercentage";

        #endregion

        #region PageNames

        /// <summary>
        /// Page name for the AccountContactsDetailTabPane page
        /// It is used to reference this page within the framework.
        /// </summary>
        private const string m_AccountContactsDetailTabPanePage = "AccountContactsDetailTabPane.aspx";

        #endregion

        #region ASCX

        /// <summary>
        /// ASCX Pagename for the Contact Information tab.
        /// </summary>
        private const string m_ASCX_ContactInfo = "AccountContactsInformationTab.ascx";

        /// <summary>
        /// ASCX Pagename for the Seasonal Information tab
        /// </summary>
        private const string m_ASCX_SeasonalInfo = "AccountContactsSeasonalInformationTab.ascx";

        /// <summary>
        /// ASCX Pagename for the Comments tab.
        /// </summary>
        private const string m_ASCX_Comments = "AccountContactsCommentsTab.ascx";

        /// <summary>
        /// ASCX Pagename for the Entitlement Setup Link Control
        /// </summary>
        private const string m_ENTITLEMENTSETUPLINKAscx = "/AccountContactsEntitlementSetupLink.ascx";

        /// <summary>
        /// ASCX Pagename for the Entitlement Tab.
        /// </summary>
        private const string m_ENTITLEMENTTABPAGEAscx = "/AccountContactsEntitlementTab.ascx";
        
        #endregion

        #region Statemanagement

        /// <summary>
        /// State Variable for the DuplicateContactKey form variable
        /// </summary>
        private const string m_SVDuplicateContactKey = "DuplicateContactKey";

        #endregion

        #region Prompts

        /// <summary>
        /// VerifiedOn prompt constant
        /// </summary>
        private const string m_VERIFIEDON = "VerifiedOn";

        /// <summary>
        /// ExpiredOn prompt constant
        /// </summary>
        private const string m_EXPIREDON = "ExpiredOn";     

        #endregion

        #region Error Prompts

        /// <summary>
        /// Constant assigned to reference the Error Prompt
        /// </summary>
        private const string m_MULTIPLEACCOUNTSNOTALLOWED = "MultuipleAccountsNotAllowed";

        /// <summary>
        /// constant to assign to the non-existing entitlement type error prompt
        /// </summary>
        private const string m_INVALIDENTITLEMENTTYPE = "INVALIDEntitlementType";

        #endregion

        #endregion

        #region Properties

        /// <summary>
        /// Property that points to the AccountContactDetailsTabPane aspx page.
        /// </summary>
        protected override string PageUrl
        {
            get
            {
                // Builds the dialog address from the applet's page path.
                // AssignValuesToAccountContact opens this address as the modal window, so changing
                // the page name changes which page the dialog shows.
                return base.PagePath + "/" + m_AccountContactsDetailTabPanePage;
            }
        }

        #endregion

        #region Life Cycle Methods

        #region SetDefaultValues

        /// <summary>
        /// Set default values to use for a new record.  Should NOT actually instanciate any 
        /// records, as this type of object does not have ant id fields.
        /// </summary>
        /// <returns>Welririx.Core.Result</returns>
        protected override Result SetDefaultValues()
        {
            Result result = Result.Success;

            // Call base method
            result += base.SetDefaultValues();

            // Components are created only when the base defaults succeed. On failure neither is
            // added, every later GetByID lookup returns null, and most handlers then report a
            // NULLComponent error instead of working.
            if (result.IsSuccess == true)
            {
                //Add AccountContact component to the component list
                IAccountContact objAccountContact;

                // The AccountContact component carries the account key, the contact with its
                // identity and seasonal data, the capacity code and dates, the entitlement
                // percentage and the eight entitlement values that the tabs edit.
                objAccountContact = base.NewComponent(m_ACCOUNTCONTACTMoniker, CurrentUser) as IAccountContact;

                if (objAccountContact != null)
                {
                    // This ID is the key every other method passes to CompList.GetByID, so the two
                    // must stay identical or the lookups return null.
                    CompList.Add(objAccountContact, m_ACCOUNTCONTACT);
                }

                //Add EntitlementContact component to the component list
                IEntitlementContact objEntitlementContact;

                // If NewComponent gives no EntitlementContact it is simply left out of the list,
                // and the entitlement handlers later report it as missing.
                objEntitlementContact = base.NewComponent(m_ENTITLEMENTCONTACTMoniker, CurrentUser) as IEntitlementContact;

                if (objEntitlementContact != null)
                {
                    CompList.Add(objEntitlementContact, m_ENTITLEMENTCONTACT);
                }
            }
            return result;
        }

        #endregion

        #region CleanUpStateSettings

        /// <summary>
        /// Cleans up any state variables stored in the state manager
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            //Remove/delete the values stored in the statemanager       
            this.ClearStateValue(m_SVDuplicateContactKey);

            //Continue with base cleanup
            base.CleanUpStateSettings();
        }

        #endregion

        #region InitView

        /// <summary>
        /// This method assigns the parameters sent from the AccountContactCustomApplet(Grid View), 
        /// retrieved from the Account Contact Collection
        /// </summary>
        /// <param name="p_iAccountKey">Account Key</param>
        /// <param name="p_iContactKey">Contact Key</param>
        /// <param name="p_sCapacityCode">Capacity Code</param>
        /// <param name="p_dtCapacityFromDate">Date From</param>
        /// <param name="p_dtCapacityToDate">Date To</param>
        /// <param name="p_iAccountContactEntitlementPercentage">Entitlement Percentage</param>
        /// <param name="p_sEntitlementValues">Entitlement Values</param>
        public Result InitView(int p_iAccountKey, int p_iContactKey, string p_sCapacityCode, DateTime p_dtCapacityFromDate, DateTime p_dtCapacityToDate,
            int p_iAccountContactEntitlementPercentage, string p_sEntitlementValues)
        {
            Result result = Result.Success;

            // InitView only forwards to AssignValuesToAccountContact, which stores the values on
            // the shared component and opens the modal window. The entitlement values string needs
            // at least eight pipe-separated parts, or the eight values keep what they had.
            result += AssignValuesToAccountContact(p_iAccountKey, p_iContactKey, p_sCapacityCode, p_dtCapacityFromDate, p_dtCapacityToDate, p_iAccountContactEntitlementPercentage, p_sEntitlementValues);

            return result;
        }

        #endregion InitView

        #region InitialLoad

        /// <summary>
        /// InitialLoad
        /// </summary>
        /// <returns></returns>
        protected override Result InitialLoad()
        {
            Result result = Result.Success;

            //Call base method
            result += base.InitialLoad();

            if (result.IsSuccess == true)
            {
                //Reterive the contact record for displaying the Contact Information Tab 
                IAccountContact objAccountContact;

                // Relies on the AccountContact having received its ContactKey through InitView.
                // LoadByKey reads the contact for that key into the same Contact object that the
                // tabs display and edit.
                objAccountContact = this.CompList.GetByID(m_ACCOUNTCONTACT) as IAccountContact;

                if (objAccountContact != null)
                {
                    result += objAccountContact.Contact.LoadByKey();
                    if (result.IsSuccess)
                    {
                        // The navigation bar buttons are hidden only after a successful load. A
                        // failed load adds a FAILEDLoad error and leaves the buttons as they were.
                        result += SetNavigationBarOnLoad();
                    }
                    else
                    {
                        result += new Result(this, ResultCodesApplet.FAILEDLoad, ResultSeverity.Error, "Contact load FAILED in InitialLoad");
                    }
                }
                else
                {
                    result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "AccountContact component is NULL in InitialLoad");
                }
            }

            return result;
        }

        #endregion InitialLoad

        #endregion Life Cycle Methods

        #region Property Change Functions

        #region OnChangeSeasonalEffectiveFromDate

        /// <summary>
        /// Sets the seasonal effective from date of the contact from the edit box.
        /// </summary>
        /// <returns></returns>
        public Result OnChangeSeasonalEffectiveFromDate()
        {
            Result result = Result.Success;

            IAccountContact objAccountContact;

            objAccountContact = this.CompList.GetByID(m_ACCOUNTCONTACT) as IAccountContact;

            if (objAccountContact != null)
            {
                // The date is reset before the box is read, so an empty box, a box that is not
                // found or unparseable text all leave no from-date, rather than keeping an earlier
                // one.
                objAccountContact.Contact.SeasonalEffectiveFrom = NullDefault.DateTimeDefault;
                object objEffectiveDateValue;

                objEffectiveDateValue = this.GetControlValueContaining(m_SeasonalFromDateEditBox);

                // A null control value, or one equal to the empty string default, skips parsing
                // entirely, so emptying the box clears the date without showing any validation
                // message.
                if (objEffectiveDateValue != null && Converter.CastToString(objEffectiveDateValue) != NullDefault.StringDefault)
                {
                    try
                    {
                        // The text is read month first whatever the server's culture, and .Date
                        // drops the time of day: 03/15/2024 14:30 becomes 03/15/2024 00:00. Text
                        // that cannot be parsed leaves the date at its default and shows a
                        // validation message on the box.
                        objAccountContact.Contact.SeasonalEffectiveFrom = Convert.ToDateTime(objEffectiveDateValue, System.Globalization.CultureInfo.InvariantCulture).Date;
                    }
                    catch
                    {
                        // GetDecoratedName turns the control name into its page-level ID so the
                        // message attaches to the right box. The method still returns success
                        // unless showing the message itself fails.
                        result += DisplayMessage("InvalidSeasonalEffectiveDate", this.GetDecoratedName(m_SeasonalFromDateEditBox));
                    }
                }

            }
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "AccountContact component is NULL in OnChangeSeasonalEffectiveFromDate");
            }

            return result;
        }

        #endregion

        #region OnChangeSeasonalEffectiveToDate

        /// <summary>
        /// Sets the seasonal effective to date of the contact from the edit box.
        /// </summary>
        /// <returns></returns>
        public Result OnChangeSeasonalEffectiveToDate()
        {
            Result result = Result.Success;

            IAccountContact objAccountContact;

            objAccountContact = this.CompList.GetByID(m_ACCOUNTCONTACT) as IAccountContact;

            if (objAccountContact != null)
            {
                // Same rules as the from-date handler. Because the box holds only month and day,
                // parsing text such as 12/31 gives that day in the current year at midnight.
                objAccountContact.Contact.SeasonalEffectiveTo = NullDefault.DateTimeDefault;
                object objEffectiveDateValue;

                objEffectiveDateValue = this.GetControlValueContaining(m_SeasonalToDateEditBox);

                if (objEffectiveDateValue != null && Converter.CastToString(objEffectiveDateValue) != NullDefault.StringDefault)
                {
                    try
                    {
                        objAccountContact.Contact.SeasonalEffectiveTo = Convert.ToDateTime(objEffectiveDateValue, System.Globalization.CultureInfo.InvariantCulture).Date;
                    }
                    catch
                    {
                        result += DisplayMessage("InvalidSeasonalEffectiveDate", this.GetDecoratedName(m_SeasonalToDateEditBox));
                    }
                }

            }
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "AccountContact component is NULL in OnChangeSeasonalEffectiveToDate");
            }

            return result;
        }

        #endregion

        #endregion

        #region Events

        #region Clear

        /// <summary>
        /// Clears the contact details while keeping the contact identity,
        /// and empties the seasonal date edit boxes.
        /// </summary>
        /// <returns></returns>
        public Result OnClickClearContactDetails()
        {
            Result result = Result.Success;

            IAccountContact objAccountContact;

            objAccountContact = this.CompList.GetByID(m_ACCOUNTCONTACT) as IAccountContact;

            if (objAccountContact != null)
            {
                // ClearContactDetails wipes the whole AccountContact but puts the contact identity
                // back, so lookups keyed on the identity, such as the entitlement load, still find
                // this contact afterwards.
                result += ClearContactDetails(objAccountContact);

                if (result.IsSuccess)
                {
                    object objFromDate;

                    objFromDate = this.GetControlValueContaining(m_SeasonalFromDateEditBox);
                    // Both boxes are emptied only when the from-date box returns a non-null value.
                    // The to-date box is cleared on that same test without a check of its own.
                    if (objFromDate != null)
                    {
                        result += this.SetControlValueContaining(m_SeasonalFromDateEditBox, NullDefault.StringDefault);
                        result += this.SetControlValueContaining(m_SeasonalToDateEditBox, NullDefault.StringDefault);
                    }

                }

            }
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "AccountContact component is NULL in OnClickClearContactDetails");
            }

            return result;
        }

        #endregion

        #region OnClickContactSearchPopup

        /// <summary>
        /// Triggers the Contact Search Popup window.
        /// </summary>
        /// <returns></returns>
        public Result OnClickContactSearchPopup()
        {
            Result result = Result.Success;

            IAccountContact objAccountContact;

            objAccountContact = this.CompList.GetByID(m_ACCOUNTCONTACT) as IAccountContact;

            if (objAccountContact != null)
            {
                DBOperativeCollection objOperativeCol;

                objOperativeCol = new DBOperativeCollection();

                // The filter keeps the contact now shown out of the results by requiring a
                // different identity key. For example, with identity key 120 the search lists only
                // contacts whose Contact.Identity.IdentityKey is not 120.
                objOperativeCol.Add(new IDOperativeByCommonID("Resources", "Contact.Identity.IdentityKey", ComparisonOperator.NotEquals
                    , objAccountContact.Contact.Identity.IdentityKey));
                // OnContactCustomSearchClose is registered as the close handler, so the chosen row
                // comes back there as a GridState in the first argument.
                result += base.CallChildApplet(m_CONTACTSEARCHApplet, new EventDelegate(OnContactCustomSearchClose), objOperativeCol);
            }
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "AccountContact component is NULL in OnClickContactSeachPopup");
            }

            return result;
        }

        #endregion

        #region OnContactCustomSearchClose

        /// <summary>
        /// Method called when the contact search popup is closed
        /// </summary>
        /// <param name="p_arrInfo"></param>
        /// <returns>Result</returns>
        public Result OnContactCustomSearchClose(params object[] p_arrInfo)
        {
            Result result = Result.Success;

            IAccountContact objAccountContact;

            objAccountContact = this.CompList.GetByID(m_ACCOUNTCONTACT) as IAccountContact;

            if (objAccountContact != null)
            {
                // A null or empty argument list means the popup closed without a result, and
                // nothing changes. A first argument that is not a GridState is reported as
                // NOTFOUNDControl, and a null SelectedKey is ignored.
                if (p_arrInfo != null && p_arrInfo.Length > 0)
                {
                    GridState objState;

                    objState = p_arrInfo[0] as GridState;

                    if (objState != null)
                    {
                        if (objState.SelectedKey != null)
                        {
                            // Only ContactKey is set here. LoadByKey then reads that contact into
                            // the same Contact object, and this method leaves the account,
                            // capacity and entitlement values on the AccountContact alone.
                            objAccountContact.Contact.ContactKey = Converter.CastToInt(objState.SelectedKey);
                            
                            result += objAccountContact.Contact.LoadByKey();

                            // IsNoDataFound marks a key with no record. In that case the seasonal
                            // boxes are not refreshed and keep showing the earlier dates.
                            if (result.IsSuccess && result.IsNoDataFound == false)
                            {
                                //Load Seasonal details if there are any.
                                result += DisplaySeasonalEffectiveDates(objAccountContact.Contact);
                            }
                        }
                    }
                    else
                    {
                        result += new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Error, "GridState NOT FOUND in OnContactCustomSearchClose");
                    }
                }
            }
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "AccountContact component is NULL in OnContactCustomSearchClose");
            }

            return result;
        }

        #endregion

        #region OnClickSaveContact

        /// <summary>
        /// Occurs when the Save button is in the information tab
        /// </summary>
        /// <returns>Result</returns>
        public Result OnClickSaveContact()
        {
            // The save is a chain in which each step runs only when the previous one succeeded and
            // reported valid: page controls, entitlement inputs, seasonal date parsing, date
            // ranges, and then the address comparison that picks how to save. Any failure or
            // invalid flag stops the chain. Nothing closes the dialog then, so its messages stay
            // visible.
            Result result = Result.Success;

            // Validate the page controls.
            if (this.ValidatePageControls())
            {
                IAccountContact objAccountContact;

                objAccountContact = CompList.GetByID(m_ACCOUNTCONTACT) as IAccountContact;

                if (objAccountContact != null)
                {
                    bool bIsValid;
                    bIsValid = NullDefault.BoolDefault;

                    // Validating the entitlement inputs can already write the entitlement record
                    // through SaveEntitlement, before the contact checks below run. A false
                    // bIsValid, from an unknown type or a second account not allowed, ends the
                    // save with the message already shown.
                    result += ValidateEntitlementContactInputs(objAccountContact, out bIsValid);

                    if (result.IsSuccess)
                    {
                        if (bIsValid)
                        {
                            bool bIsValidDates;
                            bIsValidDates = true;

                            // bIsValidDates turns false only when a box holds text that cannot be
                            // parsed as a date. Empty boxes still count as valid and just leave
                            // the seasonal date at its default.
                            result += SetValidSeasonalEffectiveDates(objAccountContact.Contact, out bIsValidDates);

                            if (result.IsSuccess)
                            {
                                if (bIsValidDates)
                                {
                                    bool bIsValidDateRange;
                                    bIsValidDateRange = true;

                                    // ValidateDateRange reads the values already on the
                                    // components: the capacity dates as they stand and the
                                    // seasonal dates that the previous step has just set.
                                    result += ValidateDateRange(objAccountContact, out bIsValidDateRange);

                                    if (result.IsSuccess)
                                    {
                                        if (bIsValidDateRange)
                                        {
                                            bool bIsOriginalContactAddress;
                                            bIsOriginalContactAddress = false;

                                            // Each comparison loads a fresh copy of the contact
                                            // from storage and compares it with the edited one. A
                                            // contact with no stored record always counts as
                                            // changed.
                                            result += CheckOriginalContactAddress(objAccountContact.Contact, out bIsOriginalContactAddress);

                                            bool bIsOriginalSeasonalAddress;
                                            bIsOriginalSeasonalAddress = false;
                                            
                                            // The seasonal comparison runs even when the main
                                            // address has changed, but its flag is consulted only
                                            // when the main address is unchanged.
                                            result += CheckOriginalSeasonalAddress(objAccountContact.Contact, out bIsOriginalSeasonalAddress);

                                            if (result.IsSuccess)
                                            {
                                                // Three cases follow. A changed main address is
                                                // validated and saved with SaveChanges. Otherwise a
                                                // changed seasonal address gets the same treatment
                                                // for the seasonal fields. With neither changed, the
                                                // contact is updated in place. When both addresses
                                                // changed, only the main one is validated.
                                                if (bIsOriginalContactAddress == false)
                                                {
                                                    // Address validation runs only for users holding the
                                                    // "CASS Certification" license. Without it the
                                                    // address is saved as entered. result.IsSuccess is
                                                    // already true here from the enclosing test.
                                                    if (result.IsSuccess && CurrentUser.HasLicense("CASS Certification"))
                                                    {
                                                        result += ValidateContactAddresses(ref objAccountContact, false);

                                                        if (!result.IsSuccess)
                                                        {
                                                            // Assigning rather than adding replaces the
                                                            // validation error with the message box outcome, so
                                                            // its text reaches the user only inside the
                                                            // question. A Yes answer in
                                                            // OnConfirmInCorrectAddress saves the address
                                                            // anyway.
                                                            result = OpenMessageBox(result.Description + "\n\nDo you still want to use entered address?", new EventDelegate(OnConfirmInCorrectAddress), CmdShowMessageBox.MessageBoxButton.YesNo);
                                                        }
                                                        else
                                                        {
                                                            result = SaveChanges();
                                                            // Returning here gives the same result as falling
                                                            // through, since nothing after this branch changes
                                                            // result.
                                                            return result;
                                                        }
                                                    }
                                                    else
                                                    {
                                                        result = SaveChanges();
                                                    }
                                                }
                                                else if (bIsOriginalSeasonalAddress == false)
                                                {
                                                    if (result.IsSuccess && CurrentUser.HasLicense("CASS Certification"))
                                                    {
                                                        // With true, ValidateContactAddresses checks only
                                                        // the seasonal fields, and only when a seasonal
                                                        // postal code is filled in.
                                                        result += ValidateContactAddresses(ref objAccountContact, true);

                                                        if (!result.IsSuccess)
                                                        {
                                                            result = OpenMessageBox(result.Description + "\n\nDo you still want to use entered address?", new EventDelegate(OnConfirmInCorrectAddress), CmdShowMessageBox.MessageBoxButton.YesNo);
                                                        }
                                                        else
                                                        {
                                                            result = SaveChanges();
                                                        }

                                                    }
                                                    else
                                                    {
                                                        result = SaveChanges();
                                                    }
                                                }
                                                else
                                                {
                                                    // With both addresses unchanged, the contact is
                                                    // written with updateContactInfo instead of
                                                    // SaveValidContact. No duplicate search runs, so the
                                                    // duplicate confirmation cannot appear on this path.
                                                    if (objAccountContact.Contact.Identity.IsDirty())
                                                    {
                                                        result += objAccountContact.Contact.Identity.Update();
                                                    }

                                                    // The identity update result is accumulated. A
                                                    // failed identity update therefore keeps
                                                    // SendUpdateInformation from closing the dialog,
                                                    // even though updateContactInfo still runs.
                                                    result += objAccountContact.Contact.updateContactInfo();

                                                    if (result.IsSuccess)
                                                    {
                                                        // SendUpdateInformation closes the dialog and hands
                                                        // back the pipe-separated summary of the saved row.
                                                        result += SendUpdateInformation(objAccountContact);
                                                    }
                                                }
                                            }

                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                else
                {
                    result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "AccountContact component is NULL in OnClickSaveContact");
                }
            }

            return result;
        }

        #endregion

        #region SaveChanges

        /// <summary>
        /// Generic Saving Method for the Account Contact Details.
        /// </summary>
        /// <returns>Result</returns>
        private Result SaveChanges()
        {
            Result result = Result.Success;

            IAccountContact objAccountContact;

            // The component is used directly, so SaveChanges must be reached only after a caller
            // has found the AccountContact in CompList, as the save handler and the confirmation
            // callback expect.
            objAccountContact = this.CompList.GetByID(m_ACCOUNTCONTACT) as IAccountContact;

            bool bIsDuplicate;
            bIsDuplicate = false;

            int iContactKey;
            // The key starts at 1, which OnConfirmUpdateContact treats as no key because it acts
            // only on values above 1. SaveValidContact can change it through ref.
            iContactKey = 1;

            // The identity is written first, and only when it has unsaved changes, so an untouched
            // identity costs no extra write.
            if (objAccountContact.Contact.Identity.IsDirty())
            {
                result += objAccountContact.Contact.Identity.Update();
            }

            // SaveValidContact reports through its ref arguments whether a duplicate was found and
            // which key it has. The dialog closes with the summary only when no duplicate is
            // flagged.
            result += objAccountContact.Contact.SaveValidContact("N", ref bIsDuplicate, ref iContactKey);

            if (result.IsSuccess)
            {
                if (bIsDuplicate == false)
                {
                    result += SendUpdateInformation(objAccountContact);
                }
                else
                {
                    // The duplicate key is kept in state because the answer arrives later, in a
                    // separate call to OnConfirmUpdateContact. CleanUpStateSettings removes it if
                    // the applet is cleaned up before then.
                    this.SaveStateValue(m_SVDuplicateContactKey, iContactKey);
                    string strMessage = "CONFIRMTOLOADEXISTINGCONTACT";
                    // strMessage starts as the resource ID and is passed by ref to LoadLocalString
                    // to receive the localized question.
                    result += Strings.LoadLocalString(ref strMessage, this, "CONFIRMTOLOADEXISTINGCONTACT");
                    result += OpenMessageBox(strMessage, CmdShowMessageBox.MessageBoxType.ThreeButton, new EventDelegate(OnConfirmUpdateContact), CmdShowMessageBox.MessageBoxButton.YesNo);
                }
            }
            return result;
        }

        #endregion

        #region OnConfirmInCorrectAddress

        /// <summary>
        /// Saves the changes when the user chooses to keep the entered address.
        /// </summary>
        /// <param name="objYesNo">The answer from the message box</param>
        /// <returns>Result</returns>
        public Result OnConfirmInCorrectAddress(params object[] objYesNo)
        {
            Result result = Result.Success;

            // Only an exact, case-sensitive "Yes" as the first value saves. "No", any other text
            // or an empty array returns success with nothing saved and the dialog left open.
            if (objYesNo.Length > 0 && Converter.CastToString(objYesNo[0]).Equals("Yes"))
            {
                result = SaveChanges();
            }

            return result;
        }

        #endregion

        #region Confirm Update

        /// <summary>
        /// OnConfirmUpdateContact
        /// </summary>
        /// <param name="p_objInput"></param>
        /// <returns></returns>
        public Result OnConfirmUpdateContact(params object[] p_objInput)
        {
            Result result;

            result = Result.Success;

            // Nothing happens unless the message box returned a non-null first value.
            if (p_objInput.Length > 0 && p_objInput[0] != null)
            {
                IAccountContact objAccountContact;

                objAccountContact = this.CompList.GetByID(m_ACCOUNTCONTACT) as IAccountContact;

                if (objAccountContact != null)
                {
                    object objValue;
                    objValue = GetStateValue(m_SVDuplicateContactKey);

                    if (objValue != null)
                    {
                        int iContactKey;

                        // CastToInt turns the stored state value back into the duplicate key that
                        // SaveChanges kept.
                        iContactKey = Converter.CastToInt(objValue);

                        //Check for the results return set to [Yes]/[No] from the MessageBox
                        if ((Converter.CastToString(p_objInput[0]).ToUpper().Equals("YES")) && (iContactKey > 1))
                        {
                            // The answer test is case-insensitive, so YES, Yes or yes all switch
                            // the dialog to the existing contact, and a key of 1 or less is
                            // ignored. Only ContactKey changes, and the seasonal boxes are
                            // refreshed from the Contact object as it stands. The state value is
                            // cleared only on this path, so after a No it stays until
                            // CleanUpStateSettings.
                            objAccountContact.Contact.ContactKey = iContactKey;
                            this.ClearStateValue(m_SVDuplicateContactKey);

                            result += DisplaySeasonalEffectiveDates(objAccountContact.Contact);
                        }

                    }
                }
                else
                {
                    result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "AccountContact component is NULL in OnConfirmUpdateContact");
                }
            }

            return result;
        }

        #endregion OnConfirm

        #region DummyTabFill

        /// <summary>
        /// DummyTabFill
        /// This method fills the Page with a Dummy ASCX Control.
        /// </summary>
        public Result DummyTabFill(params object[] keys)
        {
            Result result = Result.Success;

            return result;
        }
        #endregion

        #region Comments

        /// <summary>
        /// OnClickCommentsTab
        /// </summary>
        /// <param name="p_ContactDetail"></param>
        /// <returns></returns>
        public Result OnClickCommentsTab(params object[] p_ContactDetail)
        {
            // p_ContactDetail[0] names the tab to fill and must be present. FillTab loads the
            // comments user control from the applet's page path into that tab of the source tab
            // strip.
            Result result = Result.Success;

            //Load AccountContact Details on the page
            result += base.FillTab(VContext.SourceID, Converter.CastToString(p_ContactDetail[0]), PagePath + "/" + m_ASCX_Comments);

            return result;
        }

        #endregion

        #region Contac Information Tab

        /// <summary>
        /// Event creates the Contact Information Tab and Loads the Contact Information on the Tab
        /// </summary>
        /// <param name="p_ContactDetail"></param>
        /// <returns>Result</returns>
        public Result OnClickContactInformationTab(params object[] p_ContactDetail)
        {
            Result result = Result.Success;

            //Load AccountContact Details on the page
            result += base.FillTab(VContext.SourceID, Converter.CastToString(p_ContactDetail[0]), PagePath + "/" + m_ASCX_ContactInfo);

            if (result.IsSuccess)
            {
                //Anchored in place to keep the MultiPopUp active during the POST and on refresh
                EditBox objLastName;

                // FillTab has to run first, because ebLastName exists only once the contact
                // information user control is loaded. If the box is not found, a NOTFOUNDControl
                // error is returned instead.
                objLastName = base.FindControl("ebLastName") as EditBox;

                if (objLastName != null)
                {
                    objLastName.HasPopupButton = true;
                    objLastName.ShowPopupWhenDisabled = true;
                    objLastName.PopupIsMultiPopup = true;
                }
                else
                {
                    result += new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Error, "ebLastName Control NOT FOUND in SwapContactInformation");
                }

            }

            return result;
        }

        #endregion Contac Information Tab

        #region Seasonal Information Tab

        /// <summary>
        /// Event called to check for any Seasonal Address on the Tab
        /// on change of the Contact Information Tab
        /// </summary>
        /// <param name="p_ContactDetail"></param>
        /// <returns>Result</returns>
        public Result OnClickSeasonalInformationTab(params object[] p_ContactDetail)
        {
            Result result = Result.Success;

            result += base.FillTab(VContext.SourceID, Converter.CastToString(p_ContactDetail[0]), PagePath + "/" + m_ASCX_SeasonalInfo);

            if (result.IsSuccess)
            {
                IAccountContact objAccountContact;
                objAccountContact = CompList.GetByID(m_ACCOUNTCONTACT) as IAccountContact;

                if (objAccountContact != null)
                {
                    // Once the seasonal tab is filled its date boxes exist, so
                    // DisplaySeasonalEffectiveDates can write the contact's stored dates into them
                    // in MM/dd form.
                    result += DisplaySeasonalEffectiveDates(objAccountContact.Contact);
                }
                else
                {
                    result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "AccountContact component is null in SwapSeasonalInformation");
                }

            }

            return result;
        }

        #endregion Seasonal Information Tab

        #region Entitlement Tab

        /// <summary>
        /// Event called to check for any entitlements on the account contact
        /// on change of the Entitlement Tab
        /// </summary>
        /// <param name="p_ContactDetail"></param>
        /// <returns>Result</returns>
        public Result OnClickEntitlementTab(params object[] p_ContactDetail)
        {
            Result result = Result.Success;

            IAccountContact objAccountContact = this.CompList.GetByID(m_ACCOUNTCONTACT) as IAccountContact;

            IEntitlementContact objEntitlementContact = this.CompList.GetByID(m_ENTITLEMENTCONTACT) as IEntitlementContact;

            if (objEntitlementContact != null && objAccountContact != null)
            {
                // LoadEntitlementContact copies the first stored entitlement for the contact's
                // identity into the CompList component and returns that same object through out,
                // so objEntitlementContact still refers to the shared component.
                result += LoadEntitlementContact(objAccountContact, out objEntitlementContact);

                if (result.IsSuccess)
                {
                    // An identity key above 1 chooses the full entitlement tab with its labels and
                    // grid. A key of 1 or less shows only the setup link, which
                    // OnClickSetupEntitlement later replaces with the full tab.
                    if (objEntitlementContact.Identity.IdentityKey > 1)
                    {
                        // The entitlement user control constants begin with a slash, so PagePath
                        // is joined to them directly, without the extra "/" that the other tabs
                        // add.
                        result += base.FillTab(VContext.SourceID, Converter.CastToString(p_ContactDetail[0]), PagePath + m_ENTITLEMENTTABPAGEAscx);

                        if (result.IsSuccess)
                        {
                            result += RenderEntitlementTabControls(objAccountContact, objEntitlementContact);
                        }
                    }
                    else
                    {
                        result += base.FillTab(VContext.SourceID, Converter.CastToString(p_ContactDetail[0]), PagePath + m_ENTITLEMENTSETUPLINKAscx);
                    }
                }
            }
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "EntitlementContact or EntitlementContact component is null in OnClickEntitlementTab");
            }

            return result;
        }

        #endregion

        #region OnClickSetupEntitlement

        /// <summary>
        /// Replaces the SetupLink with the Entitlement Tab.
        /// </summary>
        /// <returns></returns>
        public Result OnClickSetupEntitlement()
        {
            Result result = Result.Success;

            // The tab strip and tab IDs are fixed here, unlike the other tab handlers, which take
            // the tab ID from their first argument.
            result += base.FillTab("tbContactDetail", "tbEntitlement", PagePath + m_ENTITLEMENTTABPAGEAscx);

            if (result.IsSuccess)
            {
                IAccountContact objAccountContact = this.CompList.GetByID(m_ACCOUNTCONTACT) as IAccountContact;

                if (objAccountContact != null)
                {
                    result += PopulateRebateFormulaGrid(objAccountContact);
                }
                else
                {
                    result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "AccountContact component is Null in OnClickSetupEntitlement().");
                }
            }

            if (result.IsSuccess)
            {
                // RenderPageControls(true, "", "") matches neither "Verify" nor "Expire", so it
                // takes its last branch and sets both groups to their default links, with the
                // detail labels hidden.
                result += RenderPageControls(true, NullDefault.StringDefault, NullDefault.StringDefault);
            }

            return result;
        }

        #endregion

        #region Verify/Modify/Clear Entitlement Number

        #region OnClickVerifyModifyEntitlementNumber
        /// <summary>
        /// Displays the AccountContactsVerifyEntitlementApplet.
        /// </summary>
        /// <returns></returns>
        public Result OnClickVerifyModifyEntitlementNumber()
        {
            Result result = Result.Success;

            IEntitlementContact objEntitlementContact = this.CompList.GetByID(m_ENTITLEMENTCONTACT) as IEntitlementContact;

            if (objEntitlementContact != null)
            {
                // The child applet receives the entitlement contact key and the current verified
                // date. The date it returns comes back as the first value to
                // OnCloseVerifyModifyEntitlementNumber.
                result += base.CallChildApplet(m_ACCOUNTCONTACTSVERIFYENTITLEMENTApplet, new EventDelegate(OnCloseVerifyModifyEntitlementNumber), objEntitlementContact.EntitlementContactKey,
                    objEntitlementContact.VerifiedDate);
            }
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "EntitlementContact component is Null in OnClickVerifyModifyEntitlementNumber().");
            }

            return result;
        }

        #endregion

        #region OnCloseVerifyModifyEntitlementNumber

        /// <summary>
        /// Manages the values returned from AccounContactsVerifyEntitlementApplet
        /// </summary>
        /// <param name="p_objValues"></param>
        /// <returns></returns>
        public Result OnCloseVerifyModifyEntitlementNumber(params object[] p_objValues)
        {
            Result result = Result.Success;

            if (p_objValues.Length > 0)
            {
                IEntitlementContact objEntitlementContact = this.CompList.GetByID(m_ENTITLEMENTCONTACT) as IEntitlementContact;

                if (objEntitlementContact != null)
                {
                    string sLabelText = NullDefault.StringDefault;
                                
                    // The first returned value has to be a boxed DateTime, since the unboxing cast
                    // throws for any other type. The date is only stored on the component here and
                    // nothing is written.
                    objEntitlementContact.VerifiedDate = (DateTime)p_objValues[0];

                    // The label text comes from the VerifiedOn resource, with the short date in
                    // the current culture's format passed as its argument.
                    sLabelText = base.LoadLocalString(m_VERIFIEDON, Converter.CastToString(objEntitlementContact.VerifiedDate.ToShortDateString()));

                    // Passing false and true hides the verify link and shows the verified-on label
                    // with this text, together with the modify and clear links.
                    result += ManageVerifyControlsVisibility(false, true, sLabelText);
                }
                else
                {
                    result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "EntitlementContact component is Null in OnCloseVerifyModifyEntitlementNumber().");
                }
            }

            return result;
        }

        #endregion

        #region OnClickClearEntitlementNumber

        /// <summary>
        /// Event to clear the Entitlement Number Details.
        /// </summary>
        /// <returns></returns>
        public Result OnClickClearEntitlementNumber()
        {
            Result result = Result.Success;

            IEntitlementContact objEntitlementContact = this.CompList.GetByID(m_ENTITLEMENTCONTACT) as IEntitlementContact;

            if (objEntitlementContact != null)
            {
                // Resetting to the default date removes the verification. The controls return to
                // the plain verify link with the detail labels hidden and their text left
                // unchanged.
                objEntitlementContact.VerifiedDate = NullDefault.DateTimeDefault;

                result += ManageVerifyControlsVisibility(true, false, NullDefault.StringDefault);
            }
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "EntitlementContact component is Null in OnClickClearEntitlementNumber().");
            }

            return result;
        }

        #endregion               

        #endregion

        #region Expire/Clear Expire

        #region OnClickExpire

        /// <summary>
        /// Displays the AccountsCustomersExpireReasonApplet.
        /// </summary>
        /// <returns></returns>
        public Result OnClickExpire()
        {
            Result result = Result.Success;

            IEntitlementContact objEntitlementContact = this.CompList.GetByID(m_ENTITLEMENTCONTACT) as IEntitlementContact;

            if (objEntitlementContact != null)
            {
                // Passes the entitlement contact key, the current expire date and the reason code.
                // OnCloseExpire expects a DateTime followed by a reason code in return.
                result += base.CallChildApplet(m_ACCOUNTCONTACTSEXPIREREASONApplet, new EventDelegate(OnCloseExpire), objEntitlementContact.EntitlementContactKey,
                    objEntitlementContact.ExpireDate, objEntitlementContact.EntitlementExpireReason.Code);
            }
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "EntitlementContact component is Null in OnClickExpire().");
            }

            return result;
        }

        #endregion

        #region OnCloseExpire

        /// <summary>
        /// Manages the values returned from AccounntContactsExpireReasonApplet.
        /// </summary>
        /// <param name="p_objValues"></param>
        /// <returns></returns>
        public Result OnCloseExpire(params object[] p_objValues)
        {
            Result result = Result.Success;

            if (p_objValues.Length > 0)
            {
                IEntitlementContact objEntitlementContact = this.CompList.GetByID(m_ENTITLEMENTCONTACT) as IEntitlementContact;

                if (objEntitlementContact != null)
                {
                    // The length test asks for only one value, but the second value is read as the
                    // reason code, so the child applet must return at least two. The first must be
                    // a boxed DateTime for the cast to succeed.
                    objEntitlementContact.ExpireDate = (DateTime)p_objValues[0];
                    objEntitlementContact.EntitlementExpireReason.Code = Converter.CastToString(p_objValues[1]);

                    string sLabelText = NullDefault.StringDefault;

                    // The ExpiredOn resource receives two arguments, the short expire date and the
                    // reason code. RenderEntitlementTabControls passes the same ones, so the label
                    // reads alike on both paths.
                    sLabelText = base.LoadLocalString(m_EXPIREDON, Converter.CastToString(objEntitlementContact.ExpireDate.ToShortDateString()),
                        objEntitlementContact.EntitlementExpireReason.Code);

                    result += ManageExpireControlsVisibility(false, true, sLabelText);
                }
                else
                {
                    result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "EntitlementContact component is Null in OnCloseExpire().");
                }
            }

            return result;
        }

        #endregion

        #region OnClickClearExpire

        /// <summary>
        /// Event to clear the Expire Clear Date/Reason Details.
        /// </summary>
        /// <returns></returns>
        public Result OnClickClearExpire()
        {
            Result result = Result.Success;

            IEntitlementContact objEntitlementContact = this.CompList.GetByID(m_ENTITLEMENTCONTACT) as IEntitlementContact;

            if (objEntitlementContact != null)
            {
                // The date and the reason code are reset together, so the expired-on details
                // disappear as one and the plain expire link comes back.
                objEntitlementContact.ExpireDate = NullDefault.DateTimeDefault;
                objEntitlementContact.EntitlementExpireReason.Code = NullDefault.StringDefault;

                result += ManageExpireControlsVisibility(true, false, NullDefault.StringDefault);
            }
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "EntitlementContact component is Null in OnClickClearExpire().");
            }

            return result;
        }

        #endregion 

        #endregion

        #region OnClickEntitlementTypePopup

        /// <summary>
        /// Opens the Generic Search Window.
        /// </summary>
        /// <returns></returns>
        public Result OnClickEntitlementTypePopup()
        {
            Result result = Result.Success;

            // The generic search window calls OnCloseEntitlementTypePopup with its grid state when
            // it closes.
            result += base.OpenGenericSearchWindow(new EventDelegate(OnCloseEntitlementTypePopup), true, true);

            return result;
        }

        #endregion

        #region OnCloseEntitlementTypePopup

        /// <summary>
        /// Manages the close of the generic popup screen.
        /// </summary>
        /// <returns></returns>
        public Result OnCloseEntitlementTypePopup(params object[] p_objGState)
        {
            Result result = Result.Success;

            if (p_objGState != null && p_objGState.Length > 0)
            {
                GridState objState = p_objGState[0] as GridState;

                if (objState != null)
                {
                    IEntitlementContact objEntitlementContact = this.CompList.GetByID(m_ENTITLEMENTCONTACT) as IEntitlementContact;

                    if (objEntitlementContact != null)
                    {
                        // The code is read from the second cell of the first selected row, so the
                        // search must return at least one selected row with the type code in
                        // column 1. The code is only stored here; ValidateEntitlementContactInputs
                        // checks it against the entitlement types at save time.
                        objEntitlementContact.EntitlementType.Code = Converter.CastToString(objState.SelectedRows[0].Cells[1].Value);
                    }
                    else
                    {
                        result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "EntitlementContact component is Null in OnCloseEntitlementTypePopup().");
                    }
                }
            }
            return result;
        }

        #endregion

        #region OnClickShowRebateHistory
        /// <summary>
        /// Loads the rebate history of the account contact.
        /// </summary>
        /// <returns></returns>
        public Result OnClickShowRebateHistory()
        {
            Result result = Result.Success;

            IEntitlementContact objEntitlementContact = this.CompList.GetByID(m_ENTITLEMENTCONTACT) as IEntitlementContact;

            if (objEntitlementContact != null)
            {
                // No close handler is given, so nothing is refreshed afterwards.
                result += base.CallChildApplet(m_MANAGEREBATEHISTORYApplet, null, objEntitlementContact.Identity.IdentityKey);
            }
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "EntitlementContact component is Null in OnClickShowRebateHistory().");
            }

            return result;
        }

        #endregion

        #region OnChangeRebateFormulaRecord

        /// <summary>
        /// Method called when value is changed in the grid.
        /// </summary>
        /// <returns></returns>
        public Result OnChangeRebateFormulaRecord()
        {
            Result result = Result.Success;

            // The grid's value comes back as a GridState that lists the rows the user changed.
            GridState objEntitlementGridState = this.GetControlValueContaining(m_ENTITLEMENTGrid) as GridState;

            if (objEntitlementGridState != null)
            {
                IAccountContact objAccountContact = this.CompList.GetByID(m_ACCOUNTCONTACT) as IAccountContact;

                if (objAccountContact != null)
                {
                    // Only the first updated row is applied. Its gcFieldName cell names the
                    // AccountContact property and gcValue supplies the number. The names come from
                    // PopulateRebateFormulaGrid, so editing the EntitlementValue3 row to 2.5 calls
                    // SetProperty("EntitlementValue3", 2.5).
                    result += objAccountContact.SetProperty(Converter.CastToString(objEntitlementGridState.UpdatedRows[0].Cells["gcFieldName"].Value), Converter.CastToDouble(objEntitlementGridState.UpdatedRows[0].Cells["gcValue"].Value));
                }
                else
                {
                    result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "AccountContact component is NULL in OnChangeRebateFormulaRecord().");
                }

            }

            return result;
        }

        #endregion

        #endregion

        #region Utility functions

        #region CheckForInitialContactAddress

        /// <summary>
        /// Checks if the contact is the original contact
        /// </summary>
        /// <returns></returns>
        private Result CheckOriginalContactAddress(IContact p_objContact, out bool p_bIsOriginalContactAddress)
        {
            Result result = Result.Success;

            bool bIsOriginalContactAddress = false;

            IContact objContact;

            // A separate Contact component is loaded, so the stored address can be compared with
            // the edited one without overwriting the user's edits.
            objContact = base.NewComponent(m_CONTACTMoniker, CurrentUser) as IContact;

            if (objContact != null)
            {
                objContact.ContactKey = p_objContact.ContactKey;

                result += objContact.LoadByKey();

                if (result.IsSuccess)
                {
                    // Each edited field is trimmed and then compared case-sensitively with the
                    // stored value. For example, an edited line "Main " matches a stored "Main",
                    // but "main" does not. A missing record or any differing field leaves the flag
                    // false.
                    if (result.IsNoDataFound == false &&
                        p_objContact.AddressLine1.Trim().Equals(objContact.AddressLine1) &&
                        p_objContact.AddressLine2.Trim().Equals(objContact.AddressLine2) &&
                        p_objContact.City.Trim().Equals(objContact.City) &&
                        p_objContact.State.Trim().Equals(objContact.State) &&
                        p_objContact.PostalCode.Trim().Equals(objContact.PostalCode) &&
                        p_objContact.Country.Trim().Equals(objContact.Country))
                    {
                        bIsOriginalContactAddress = true;
                    }
                }
                else
                {
                    result += new Result(this, ResultCodesApplet.FAILEDLoad, ResultSeverity.Error, "Contact load FAILED in CheckOriginalContactAddress");
                }
            }
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "Contact component is NULL in CheckOriginalContactAddress");
            }

            // The out flag is always assigned, false on any failure, so the caller can read it
            // even when result reports an error.
            p_bIsOriginalContactAddress = bIsOriginalContactAddress;

            return result;
        }

        #endregion

        #region CheckForInitialSeasonalAddress

        /// <summary>
        /// Checks if the seasonal address is the original seasonal address
        /// </summary>
        /// <returns></returns>
        private Result CheckOriginalSeasonalAddress(IContact p_objContact, out bool p_bIsOriginalSeasonalAddress)
        {
            Result result = Result.Success;

            bool bIsOriginalSeasonalAddress = false;

            IContact objContact;

            objContact = base.NewComponent(m_CONTACTMoniker, CurrentUser) as IContact;

            if (objContact != null)
            {
                objContact.ContactKey = p_objContact.ContactKey;

                result += objContact.LoadByKey();

                if (result.IsSuccess)
                {
                    // Same comparison as for the main address, over the six seasonal fields. The
                    // seasonal effective dates are not part of it, so changing only those dates
                    // still counts as an unchanged seasonal address.
                    if (result.IsNoDataFound == false &&
                        p_objContact.SeasonalAddressLine1.Trim().Equals(objContact.SeasonalAddressLine1) &&
                        p_objContact.SeasonalAddressLine2.Trim().Equals(objContact.SeasonalAddressLine2) &&
                        p_objContact.SeasonalCity.Trim().Equals(objContact.SeasonalCity) &&
                        p_objContact.SeasonalState.Trim().Equals(objContact.SeasonalState) &&
                        p_objContact.SeasonalPostalCode.Trim().Equals(objContact.SeasonalPostalCode) &&
                        p_objContact.SeasonalCountry.Trim().Equals(objContact.SeasonalCountry))
                    {
                        bIsOriginalSeasonalAddress = true;
                    }
                }
                else
                {
                    result += new Result(this, ResultCodesApplet.FAILEDLoad, ResultSeverity.Error, "Contact load FAILED in CheckOriginalSeasonalAddress");
                }
            }
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "Contact component is NULL in CheckOriginalSeasonalAddress");
            }

            p_bIsOriginalSeasonalAddress = bIsOriginalSeasonalAddress;

            return result;
        }

        #endregion

        #region ClearContactDetails

        /// <summary>
        /// Clears the account contact record while keeping the contact identity.
        /// </summary>
        /// <returns></returns>
        private Result ClearContactDetails(IAccountContact p_objAccountContact)
        {
            Result result = Result.Success;

            IContactIdentity objContactIdentity;

            objContactIdentity = this.NewComponent(m_CONTACTIDENTITYMoniker, CurrentUser) as IContactIdentity;

            if (objContactIdentity != null)
            {
				// The identity is copied out before Clear, because Clear wipes the whole record
				// including the identity. Copying it back afterwards leaves a blank record that
				// still belongs to the same contact identity.
				result += objContactIdentity.CopyFrom(p_objAccountContact.Contact.Identity);

                if (result.IsSuccess)
                {
                    result += p_objAccountContact.Clear(); //This clears the entire record

                    if (result.IsSuccess)
                    {
                        result += p_objAccountContact.Contact.Identity.CopyFrom(objContactIdentity);
                    }
                }
            }
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "ContactIdentity component is NULL in ClearContactDetails");
            }


            return result;
        }

        #endregion

        #region CreateContactInformationString
        /// <summary>
        /// Builds the pipe separated information string for the selected contact
        /// </summary>
        /// <param name="p_objAccountContact"></param>
        private void CreateContactInformationString(IAccountContact p_objAccountContact, out string p_sContactInformation)
        {
            string strContactInformation = NullDefault.StringDefault;

            string strEntitlementValues = NullDefault.StringDefault;            
            
            // Builds a pipe-separated list: key, capacity, from date, to date, percentage, then
            // eight values. For example: 42|OWN|01/01/2024|12/31/2024|50|1|0|0|0|0|0|0|0|. The
            // dates use MM/dd/yyyy with "/" whatever the culture, as the caller reads them.
            strContactInformation =  p_objAccountContact.Contact.ContactKey + "|"
                                   + p_objAccountContact.Capacity.Code + "|"
                                   + p_objAccountContact.CapacityFromDateTime.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture) + "|"
                                   + p_objAccountContact.CapacityToDateTime.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture) + "|"
                                   + p_objAccountContact.EntitlementPercentage;

            Result result = Result.Success;

            // GetEntitlementValues returns success, so the values are appended. Its result stays
            // local and is not reported to the caller.
            result += GetEntitlementValues(p_objAccountContact, out strEntitlementValues);

            if (result.IsSuccess)
            {
                // The joined string keeps the trailing pipe from GetEntitlementValues.
                // AssignEntitlementValuesToAccountContact accepts that form because it needs only
                // eight parts.
                strContactInformation = strContactInformation + "|" + strEntitlementValues;
            }

            p_sContactInformation = strContactInformation;
        }
        #endregion

        #region DisplayErrorMessage

        /// <summary>
        /// DisplayErrorMessage
        /// </summary>
        /// <returns></returns>
        private Result DisplayMessage(string p_strMsgID, string p_strControlID)
        {
            Result result = Result.Success;

            string strMessage;
            strMessage = p_strMsgID;

            // strMessage starts as the message ID and is passed by ref to LoadLocalString to
            // receive the localized text.
            result += Welririx.Core.ServerApplication.Strings.LoadLocalString(ref strMessage, this, p_strMsgID);

            if (result.IsSuccess)
            {
                // An empty control ID shows the text in a one-button message box. Any other ID
                // attaches it as a validation message to that control through a page command.
                if (p_strControlID.Equals(NullDefault.StringDefault))
                {
                    result += OpenMessageBox(strMessage, CmdShowMessageBox.MessageBoxType.OneButton);
                }
                else
                {
                    result += base.Page.AddCommand(new CmdSetValidationMsg(p_strControlID, strMessage));
                }

                if (result.IsSuccess == false)
                {
                    // Both display failures are tagged FAILEDLoad, the same code used for load and
                    // resource failures.
                    result += new Result(this, ResultCodesApplet.FAILEDLoad, ResultSeverity.Error, "Display Message failed in DisplayMessage.");
                }
            }
            else
            {
                result += new Result(this, ResultCodesApplet.FAILEDLoad, ResultSeverity.Error, "Unable to read resource file in DisplayMessage.");
            }

            return result;
        }
        #endregion

        #region DisplaySeasonalEffectiveDates
        /// <summary>
        /// Shows the seasonal effective dates of the contact in the edit boxes
        /// </summary>
        /// <param name="p_objContact"></param>
        private Result DisplaySeasonalEffectiveDates(IContact p_objContact)
        {
            Result result = Result.Success;

            // A box can be reached in two ways. If FindControl finds it on the server side, its
            // Text is set directly. Otherwise, if the page reports a value for the box, a
            // set-value command is used. When neither works, nothing is shown and result stays
            // successful.
            EditBox objSeasonalFromDate = base.FindControl(m_SeasonalFromDateEditBox) as EditBox;

            if (objSeasonalFromDate != null)
            {
                if (p_objContact.SeasonalEffectiveFrom != NullDefault.DateTimeDefault)
                {
                    // Only month and day are shown, for example 03/15. The year is dropped, and
                    // reading the box back through Convert.ToDateTime puts the date in the current
                    // year. The separator is the current culture's, because "/" in a custom format
                    // stands for the culture's date separator.
                    objSeasonalFromDate.Text = p_objContact.SeasonalEffectiveFrom.ToString("MM/dd");
                }
                else
                {
                    objSeasonalFromDate.Text = NullDefault.StringDefault;
                }
            }
            else
            {
                object objSeasonalFromValue;

                objSeasonalFromValue = this.GetControlValueContaining(m_SeasonalFromDateEditBox);

                if (objSeasonalFromValue != null)
                {
                    if (p_objContact.SeasonalEffectiveFrom != NullDefault.DateTimeDefault)
                    {
                        result += this.SetControlValueContaining(m_SeasonalFromDateEditBox, p_objContact.SeasonalEffectiveFrom.ToString("MM/dd"));
                    }
                    else
                    {
                        result += this.SetControlValueContaining(m_SeasonalFromDateEditBox, NullDefault.StringDefault);
                    }
                }
            }

            // The to-date box is handled only if the from-date step succeeded, and by the same two
            // routes.
            if (result.IsSuccess)
            {

                EditBox objSeasonalToDate = base.FindControl(m_SeasonalToDateEditBox) as EditBox;

                if (objSeasonalToDate != null)
                {
                    if (p_objContact.SeasonalEffectiveTo != NullDefault.DateTimeDefault)
                    {
                        objSeasonalToDate.Text = p_objContact.SeasonalEffectiveTo.ToString("MM/dd");
                    }
                    else
                    {
                        objSeasonalToDate.Text = NullDefault.StringDefault;
                    }
                }
                else
                {
                    object objSeasonalToValue;

                    objSeasonalToValue = this.GetControlValueContaining(m_SeasonalToDateEditBox);

                    if (objSeasonalToValue != null)
                    {
                        if (p_objContact.SeasonalEffectiveTo != NullDefault.DateTimeDefault)
                        {
                            result += this.SetControlValueContaining(m_SeasonalToDateEditBox, p_objContact.SeasonalEffectiveTo.ToString("MM/dd"));
                        }
                        else
                        {
                            result += this.SetControlValueContaining(m_SeasonalToDateEditBox, NullDefault.StringDefault);
                        }
                    }
                }
            }

            return result;
        }
        #endregion

        #region SendUpdateInformation
        /// <summary>
        /// Sends the updated information back to AccountContactsGridApplet.
        /// </summary>
        /// <param name="p_objAccountContact"></param>
        private Result SendUpdateInformation(IAccountContact p_objAccountContact)
        {
            Result result = Result.Success;

            string strContactInformation = NullDefault.StringDefault;

            // The summary is built from the component as saved. CloseModalView closes the dialog
            // and passes the summary as its return value.
            CreateContactInformationString(p_objAccountContact, out strContactInformation);

            result += this.CloseModalView(true, strContactInformation);

            return result;
        }
        #endregion

        #region SetNavigationBar

        /// <summary>
        /// Unrelavent buttons hidden through attributes
        /// </summary>
        /// <returns></returns>
        private Result SetNavigationBarOnLoad()
        {
            Result result = Result.Success;

            // The bar is only checked for existence. The four buttons are looked up on the applet
            // by their own names, not inside the bar.
            NavigationBar objNavigationBar = base.FindControl("nbContactDetail") as NavigationBar;


            if (objNavigationBar != null)
            {
                //Prev
                Button objPrevButton = base.FindControl("btnPrevious") as Button;
                if (objPrevButton != null)
                {
                    // The buttons are hidden in the order Previous, Next, Done, Cancel. The first
                    // one that is not found adds a NOTFOUNDControl error and stops the rest.
                    objPrevButton.Visible = false;
                }
                else
                {
                    result += new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Error, "btnPrevious Control NOT FOUND in SetNavigationBarOnLoad");
                }


                if (result.IsSuccess)
                {
                    //Next                   
                    Button objNextButton = base.FindControl("btnNext") as Button;
                    if (objNextButton != null)
                    {
                        objNextButton.Visible = false;
                    }
                    else
                    {
                        result += new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Error, "btnNext Control NOT FOUND in SetNavigationBarOnLoad");

                    }
                }

                if (result.IsSuccess)
                {
                    //Done                   
                    Button objDoneButton = base.FindControl("btnDone") as Button;
                    if (objDoneButton != null)
                    {
                        objDoneButton.Visible = false;
                    }
                    else
                    {
                        result += new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Error, "btnDone Control NOT FOUND in SetNavigationBarOnLoad");

                    }
                }

                if (result.IsSuccess)
                {
                    //Cancel                   
                    Button objCancelButton = base.FindControl("btnCancel") as Button;
                    if (objCancelButton != null)
                    {
                        objCancelButton.Visible = false;
                    }
                    else
                    {
                        result += new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Error, "btnCancel Control NOT FOUND in SetNavigationBarOnLoad");

                    }
                }
            }
            else
            {
                result += new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Error, "Navigation Bar NOT FOUND in SetNavigationBarOnLoad");
            }

            return result;
        }

        #endregion SetNavigationBar

        #region SetValidSeasonalEffectiveDates

        /// <summary>
        /// Sets the Seasonal Effective From and To dates.
        /// </summary>
        /// <param name="p_objContact"></param>
        /// <param name="p_bIsValidEffectiveDates"></param>
        private Result SetValidSeasonalEffectiveDates(IContact p_objContact, out bool p_bIsValidEffectiveDates)
        {
            Result result = Result.Success;

            bool bIsValidEffectiveDates = true;

            // Each date is reset before its box is read, so what the box holds now is saved. An
            // empty box means no seasonal date; without the box the date stays as loaded.
            object objSeasonalFromDate;
            
            objSeasonalFromDate = this.GetControlValueContaining(m_SeasonalFromDateEditBox);
            if (objSeasonalFromDate != null) p_objContact.SeasonalEffectiveFrom = NullDefault.DateTimeDefault;

            if (objSeasonalFromDate != null && Converter.CastToString(objSeasonalFromDate) != NullDefault.StringDefault)
            {
                try
                {
                    p_objContact.SeasonalEffectiveFrom = Convert.ToDateTime(objSeasonalFromDate, System.Globalization.CultureInfo.InvariantCulture).Date;
                }
                catch
                {
                    bIsValidEffectiveDates = false;
                    result += DisplayMessage("InvalidSeasonalEffectiveDate", this.GetDecoratedName(m_SeasonalFromDateEditBox));
                }
            }

            // The to-date is processed only when the from-date step succeeded. A parse failure
            // leaves result successful, so both boxes are checked and both can show messages in
            // one save.
            if (result.IsSuccess)
            {
                object objSeasonalToDate;

                objSeasonalToDate = this.GetControlValueContaining(m_SeasonalToDateEditBox);
                if (objSeasonalToDate != null) p_objContact.SeasonalEffectiveTo = NullDefault.DateTimeDefault;

                if (objSeasonalToDate != null && Converter.CastToString(objSeasonalToDate) != NullDefault.StringDefault)
                {
                    try
                    {
                        p_objContact.SeasonalEffectiveTo = Convert.ToDateTime(objSeasonalToDate, System.Globalization.CultureInfo.InvariantCulture).Date;
                    }
                    catch
                    {
                        bIsValidEffectiveDates = false;
                        result += DisplayMessage("InvalidSeasonalEffectiveDate", this.GetDecoratedName(m_SeasonalToDateEditBox));
                    }
                }
            }

            // The flag is false if either box held text that failed to parse.
            p_bIsValidEffectiveDates = bIsValidEffectiveDates;

            return result;
        }

        #endregion

        #region ValidateDateRange

        /// <summary>
        /// Internal function to validate the capacity and seasonal date ranges
        /// </summary>
        /// <param name="p_objAccountContact"></param>
        /// <param name="p_bIsValidDateRange"></param>
        /// <returns></returns>
        private Result ValidateDateRange(IAccountContact p_objAccountContact, out bool p_bIsValidDateRange)
        {
            Result result = Result.Success;

            bool bIsValidDateRange;
            bIsValidDateRange = true;

            // Capacity rules: when both dates are set, from must not be later than to. A to-date
            // without a from-date is rejected. A from-date alone, or neither date, passes.
            if (p_objAccountContact.CapacityFromDateTime != NullDefault.DateTimeDefault && p_objAccountContact.CapacityToDateTime != NullDefault.DateTimeDefault)
            {
                // CompareTo compares the full date and time, so equal values pass and only a
                // from-date strictly later than the to-date fails.
                if ((p_objAccountContact.CapacityFromDateTime.CompareTo(p_objAccountContact.CapacityToDateTime)) > 0)
                {
                    bIsValidDateRange = false;
                    result += DisplayMessage("InvalidCapacityToDate", this.GetDecoratedName("ebCapacityToDate"));
                }
            }
            else if (p_objAccountContact.CapacityFromDateTime == NullDefault.DateTimeDefault && p_objAccountContact.CapacityToDateTime != NullDefault.DateTimeDefault)
            {
                bIsValidDateRange = false;
                result += DisplayMessage("CapacityFromDateEmpty", this.GetDecoratedName("ebCapacityFromDate"));
            }

            // The outer test is true unless both seasonal dates are set, and the inner test then
            // rejects only a to-date without a from-date. When both are set no order check runs,
            // so a season from 11/01 to 03/31, both parsed into the same year, passes.
            if (!(p_objAccountContact.Contact.SeasonalEffectiveFrom != NullDefault.DateTimeDefault && p_objAccountContact.Contact.SeasonalEffectiveTo != NullDefault.DateTimeDefault))
            {
                if (p_objAccountContact.Contact.SeasonalEffectiveFrom == NullDefault.DateTimeDefault && p_objAccountContact.Contact.SeasonalEffectiveTo != NullDefault.DateTimeDefault)
                {
                    bIsValidDateRange = false;
                    result += DisplayMessage("SeasonalFromDateEmpty", this.GetDecoratedName(m_SeasonalFromDateEditBox));
                }
            }

            // The capacity and seasonal checks both run, so a single save can show both messages.
            p_bIsValidDateRange = bIsValidDateRange;

            return result;
        }

        #endregion      

        #region RenderPageControls

        /// <summary>
        /// Method used to render the expire/reason and verify number label.
        /// </summary>
        /// <param name="p_bShowLabelDetails"></param>
        /// <returns></returns>
        private Result RenderPageControls(bool p_bShowLabelDetails, string p_sDisplayType, string p_sLabelText)
        {
            Result result = Result.Success;

            // A false flag with "Verify" or "Expire" resets that one group to its default link. A
            // true flag with "Verify" or "Expire" shows that group's detail labels with
            // p_sLabelText. Any other display type resets both groups whatever the flag, and the
            // text is ignored.
            if (p_bShowLabelDetails == false)
            {
                if (p_sDisplayType == "Verify")
                {
                    result += this.ManageVerifyControlsVisibility(true, false, NullDefault.StringDefault);
                }
                else if (p_sDisplayType == "Expire")
                {
                    result += this.ManageExpireControlsVisibility(true, false, NullDefault.StringDefault);
                }
                else
                {
                    result += this.ManageVerifyControlsVisibility(true, false, NullDefault.StringDefault);
                    result += this.ManageExpireControlsVisibility(true, false, NullDefault.StringDefault);
                }
            }
            else
            {
                if (p_sDisplayType == "Verify")
                {
                    result += this.ManageVerifyControlsVisibility(false, true, p_sLabelText);
                }
                else if (p_sDisplayType == "Expire")
                {
                    result += this.ManageExpireControlsVisibility(false, true, p_sLabelText);
                }
                else
                {
                    result += this.ManageVerifyControlsVisibility(true, false, NullDefault.StringDefault);
                    result += this.ManageExpireControlsVisibility(true, false, NullDefault.StringDefault);
                }
            }

            return result;
        }

        #endregion

        #region ManageVerifyControlsVisibility

        /// <summary>
        /// Method used manage the visiblity of the controls.
        /// </summary>
        /// <returns></returns>
        private Result ManageVerifyControlsVisibility(bool p_bDefaultControl, bool p_bControlDetails, string p_sLabelText)
        {
            // p_bDefaultControl shows or hides the verify link, and p_bControlDetails the
            // verified-on, modify and clear labels. Each change is queued on the page with
            // AddCommand.
            Result result = Result.Success;

            //show verify entitlement number label
            result += base.Page.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName(m_VERIFYENTITLEMENTNUMBERLabel), "Visible", p_bDefaultControl));

            //show entitlement number verified on label
            result += base.Page.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName(m_ENTITLEMENTNUMBERVERIFIEDONLabel), "Visible", p_bControlDetails));

            //show Modify/Clear entitlement number labels
            result += base.Page.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName(m_MODIFYENTITLEMENTNUMBERLabel), "Visible", p_bControlDetails));
            result += base.Page.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName(m_CLEARENTITLEMENTNUMBERLabel), "Visible", p_bControlDetails));

            if (result.IsSuccess)
            {
                //set the entitlement number verified on label
                if (p_bControlDetails)
                {
                    // The label text is set only when the details are shown. Hiding them leaves
                    // the label with whatever text it had.
                    result += base.Page.AddCommand(new CmdSetControlValue(this.GetDecoratedName(m_ENTITLEMENTNUMBERVERIFIEDONLabel), p_sLabelText));
                }
            }

            //disable controls for users without the 34597 portal access
            if (result.IsSuccess && CurrentUser.HasAccess(34597) == false)
            {
                // These commands are queued after the visibility ones, so for users without that
                // access they override the earlier settings. The entitlement number, type and
                // effective date boxes are disabled and the verify, modify and clear links are
                // hidden, while the verified-on label keeps its state.
                result += base.Page.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName(m_ENTITLEMENTNUMBEREditBox), "enabled", false));
                result += base.Page.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName(m_ENTITLEMENTTYPEEditBox), "enabled", false));
                result += base.Page.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName(m_ENTITLEMENTEFFECTIVEDATEEditBox), "enabled", false));

                result += base.Page.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName(m_VERIFYENTITLEMENTNUMBERLabel), "Visible", false));
                result += base.Page.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName(m_MODIFYENTITLEMENTNUMBERLabel), "Visible", false));
                result += base.Page.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName(m_CLEARENTITLEMENTNUMBERLabel), "Visible", false));
            }

            return result;
        }

        #endregion

        #region ManageExpireControlsVisibility

        /// <summary>
        /// Method used manage the visiblity of the controls.
        /// </summary>
        /// <returns></returns>
        private Result ManageExpireControlsVisibility(bool p_bDefaultControl, bool p_bControlDetails, string p_sLabelText)
        {
            Result result = Result.Success;

            // The AccountContact is needed only for the rebate history test at the end. A missing
            // component is reported after all the expire commands have been queued.
            IAccountContact objAccountContact = this.CompList.GetByID(m_ACCOUNTCONTACT) as IAccountContact;

            //show expire label
            result += base.Page.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName(m_EXPIRELabel), "Visible", p_bDefaultControl));

            //show expired on label
            result += base.Page.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName(m_EXPIREDONLabel), "Visible", p_bControlDetails));

            //show Modify/Clear expire labels
            result += base.Page.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName(m_MODIFYEXPIRELabel), "Visible", p_bControlDetails));
            result += base.Page.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName(m_CLEAREXPIRELabel), "Visible", p_bControlDetails));

            if (result.IsSuccess)
            {
                //set the expired on label
                if (p_bControlDetails)
                {
                    result += base.Page.AddCommand(new CmdSetControlValue(this.GetDecoratedName(m_EXPIREDONLabel), p_sLabelText));
                }
            }

            //disable controls for users without the 34597 portal access
            if (result.IsSuccess && CurrentUser.HasAccess(34597) == false)
            {
                // Without that access the expire, modify and clear links are hidden and the
                // entitlement percentage box is made invisible, not only disabled. The expired-on
                // label keeps its state.
                result += base.Page.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName(m_EXPIRELabel), "Visible", false));
                result += base.Page.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName(m_MODIFYEXPIRELabel), "Visible", false));
                result += base.Page.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName(m_CLEAREXPIRELabel), "Visible", false));
                result += base.Page.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName(m_ENTITLEMENTPERCENTAGEEditBox), "Visible", false));
            }

            //if not Entitled set showRebateHistory to false
            if (objAccountContact != null)
            {
                // The rebate history link is hidden when the contact's identity key is 1 or less.
                // This method never shows it, so with a higher key it keeps its existing
                // visibility.
                if (objAccountContact.Contact.Identity.IdentityKey <= 1)
                {
                    result += base.Page.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName("lblShowRebateHistory"), "Visible", false));
                }
            }
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "AccountContact component is Null in ManageExpireControlsVisibility().");
            }

            return result;
        }

        #endregion

        #region PopulateRebateFormula(grid)

        /// <summary>
        /// Populates the grid with account contact rebate formula.
        /// </summary>
        /// <param name="p_objAccountContact"></param>
        /// <returns></returns>
        private Result PopulateRebateFormulaGrid(IAccountContact p_objAccountContact)
        {
            Result result = Result.Success;

            // The two column names match the cells read back in OnChangeRebateFormulaRecord. The
            // table gets eight rows, EntitlementValue1 to EntitlementValue8 in order, and each
            // row's first cell is the AccountContact property name that SetProperty later updates.
            System.Data.DataTable dtTable = new System.Data.DataTable();

            DataColumn dcFieldName = new DataColumn();
            dcFieldName.DataType = System.Type.GetType("System.String");
            dcFieldName.ColumnName = "gcFieldName";
            dtTable.Columns.Add(dcFieldName);

            DataColumn dcValue = new DataColumn();
            dcValue.DataType = System.Type.GetType("System.Double");
            dcValue.ColumnName = "gcValue";
            dtTable.Columns.Add(dcValue);

            //fill the data table
            dtTable.Rows.Add("EntitlementValue1", p_objAccountContact.EntitlementValue1);
            dtTable.Rows.Add("EntitlementValue2", p_objAccountContact.EntitlementValue2);
            dtTable.Rows.Add("EntitlementValue3", p_objAccountContact.EntitlementValue3);
            dtTable.Rows.Add("EntitlementValue4", p_objAccountContact.EntitlementValue4);
            dtTable.Rows.Add("EntitlementValue5", p_objAccountContact.EntitlementValue5);
            dtTable.Rows.Add("EntitlementValue6", p_objAccountContact.EntitlementValue6);
            dtTable.Rows.Add("EntitlementValue7", p_objAccountContact.EntitlementValue7);
            dtTable.Rows.Add("EntitlementValue8", p_objAccountContact.EntitlementValue8);

            //add the data table to the grid
            Grid objEntitlementGrid = base.FindControl(m_ENTITLEMENTGrid) as Grid;

            // If the grid is not on the page, the table is discarded and the method still returns
            // success.
            if (objEntitlementGrid != null)
            {
                result += objEntitlementGrid.AddData(dtTable);
            }

            return result;
        }

        #endregion

        #region LoadEntitlementContact

        /// <summary>
        /// Loads the Entitlement Contact component
        /// </summary>
        /// <param name="p_objAccountContact"></param>
        /// <returns></returns>
        private Result LoadEntitlementContact(IAccountContact p_objAccountContact, out IEntitlementContact p_objEntitlementContact)
        {
            Result result = Result.Success;

            // A fresh collection is used for the lookup, so only the CompList EntitlementContact
            // carries data between calls.
            IEntitlementContactCollection objEntitlementContactCollection = this.NewComponent(m_ENTITLEMENTCONTACTSMoniker, CurrentUser) as IEntitlementContactCollection;
            IEntitlementContact objEntitlementContact = this.CompList.GetByID(m_ENTITLEMENTCONTACT) as IEntitlementContact;

            if (objEntitlementContactCollection != null && objEntitlementContact != null)
            {
                // The lookup is by the contact's identity key. An empty collection leaves the
                // component with the values it already had, which decides whether the setup link
                // or the full tab is shown.
                result += objEntitlementContactCollection.LoadEntitlementContacts(p_objAccountContact.Contact.Identity.IdentityKey);

                //may be a contact already attached to this account but not an entitled contact
                if (result.IsSuccess && objEntitlementContactCollection.Count > 0)
                {
                    foreach (IEntitlementContact objCur in objEntitlementContactCollection)
                    {
                         // Only the first entitlement in the collection is copied into the shared
                         // component; any further records are ignored.
                         result += objEntitlementContact.CopyFrom(objCur, true, false, false, false); //Using CopyFrom to push the values to the local object declared in the component list.
                         break;
                    }
                }
            }
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "EntitlementContact or EntitlementContactCollection component is NULL in LoadEntitlementContactRecord().");
            }

            // The out value is always the CompList component, or null if it is not there, so
            // callers keep working on the shared object.
            p_objEntitlementContact = objEntitlementContact;

            return result;
        }

        #endregion

        #region RenderEntitlementTabControls

        /// <summary>
        /// Method used to populate the controls on the Entitlement Tab.
        /// </summary>
        /// <returns></returns>
        private Result RenderEntitlementTabControls(IAccountContact p_objAccountContact, IEntitlementContact p_objEntitlementContact)
        {
            Result result = Result.Success;

            string sLabelText;

            //Verified Details
            if (p_objEntitlementContact.VerifiedDate != NullDefault.DateTimeDefault)
            {
                sLabelText = NullDefault.StringDefault;

                // The ref overload fills sLabelText from the VerifiedOn resource, with the short
                // verified date as its argument.
                result += base.LoadLocalString(ref sLabelText, m_VERIFIEDON, p_objEntitlementContact.VerifiedDate.ToShortDateString());
                // A set verified date shows the details with this text, while the default date
                // shows the plain verify link.
                result += this.RenderPageControls(true, "Verify", sLabelText);
            }
            else
            {
                result += this.RenderPageControls(false, "Verify", NullDefault.StringDefault);
            }

            //Expire Details
            if (result.IsSuccess)
            {
                if (p_objEntitlementContact.ExpireDate != NullDefault.DateTimeDefault)
                {
                    sLabelText = NullDefault.StringDefault;

                    // The ExpiredOn resource takes the short expire date and the reason code, the
                    // same arguments OnCloseExpire uses.
                    result += base.LoadLocalString(ref sLabelText, m_EXPIREDON, p_objEntitlementContact.ExpireDate.ToShortDateString(), p_objEntitlementContact.EntitlementExpireReason.Code);
                    result += this.RenderPageControls(true, "Expire", sLabelText);
                }
                else
                {
                    result += this.RenderPageControls(false, "Expire", NullDefault.StringDefault);
                }
            }

            if (result.IsSuccess)
            {
                // The rebate grid is filled last, and only when both label groups were set without
                // error.
                result += this.PopulateRebateFormulaGrid(p_objAccountContact);
            }

            return result;
        }

        #endregion

        #region SaveEntitlement

        /// <summary>
        /// Saves the entitlement details.
        /// </summary>
        /// <param name="p_objEntitlementContacts"></param>
        /// <param name="p_objEntitlementContact"></param>
        /// <returns></returns>
        private Result SaveEntitlement(IEntitlementContactCollection p_objEntitlementContacts, IEntitlementContact p_objEntitlementContact)
        {
            Result result = Result.Success;

            // The collection is reloaded by the entitlement contact's identity key, which
            // ValidateEntitlementContactInputs has just copied from the contact. Any existing row
            // leads to Update, and none leads to Add.
            result += p_objEntitlementContacts.LoadEntitlementContacts(p_objEntitlementContact.Identity.IdentityKey);

            if (result.IsSuccess)
            {
                if (p_objEntitlementContacts.Count > 0)
                {
                    result += p_objEntitlementContact.Update();
                }
                else
                {
                    result += p_objEntitlementContact.Add();
                }
            }

            return result;
        }

        #endregion

        #region AssignValuesToAccountContact

        /// <summary>
        /// Assigns the values from the OnInitView method to the AccountContact component.
        /// </summary>
        /// <param name="p_iAccountKey"></param>
        /// <param name="p_iContactKey"></param>
        /// <param name="p_sCapacityCode"></param>
        /// <param name="p_dtCapacityToDate"></param>
        /// <param name="p_dtCapacityFromDate"></param>
        /// <param name="p_iAccountContactEntitlementPercentage"></param>
        /// <param name="p_sEntitlementValues"></param>
        private Result AssignValuesToAccountContact(int p_iAccountKey, int p_iContactKey, string p_sCapacityCode, DateTime p_dtCapacityFromDate, DateTime p_dtCapacityToDate, int p_iAccountContactEntitlementPercentage, string p_sEntitlementValues)
        {
            Result result = Result.Success;

            IAccountContact objAccountContact = this.CompList.GetByID(m_ACCOUNTCONTACT) as IAccountContact;

            if (objAccountContact != null)
            {
                // Every value from the caller is copied onto the shared component before the
                // window opens, so InitialLoad and the tabs find them there.
                objAccountContact.Account.AccountKey = p_iAccountKey;
                objAccountContact.Contact.ContactKey = p_iContactKey;
                objAccountContact.Capacity.Code = p_sCapacityCode;
                objAccountContact.CapacityFromDateTime = p_dtCapacityFromDate;
                objAccountContact.CapacityToDateTime = p_dtCapacityToDate;
                objAccountContact.EntitlementPercentage = p_iAccountContactEntitlementPercentage;

                // A string with fewer than eight parts is accepted without any message and leaves
                // the entitlement values unchanged, with result still successful.
                result += AssignEntitlementValuesToAccountContact(objAccountContact, p_sEntitlementValues);

                if (result.IsSuccess)
                {
                    // The dialog opens at PageUrl at the fixed 830 by 550 size, with a title read
                    // from the ContactInformation resource.
                    result += base.OpenModalWindow(PageUrl, m_PageWidth, m_PageHeight, Strings.LoadLocalString("ContactInformation", this));
                }
            }
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "AccountContact component is NULL in AssignValuesToAccountContact()");
            }

            return result;
        }

        #endregion

        #region ValidateEntitlementContactInputs

        /// <summary>
        /// Validation against the Entitlement Contact Inputs.
        /// </summary>
        /// <param name="p_objAccountContact"></param>
        /// <param name="p_bIsValid"></param>
        /// <returns></returns>
        private Result ValidateEntitlementContactInputs(IAccountContact p_objAccountContact, out bool p_bIsValid)
        {
            Result result = Result.Success;

            p_bIsValid = NullDefault.BoolDefault;

            IEntitlementType objEntitlementType = this.NewComponent(m_ENTITLEMENTTYPEMoniker, CurrentUser) as IEntitlementType;

            IEntitlementContact objEntitlementContact = this.CompList.GetByID(m_ENTITLEMENTCONTACT) as IEntitlementContact;

            if (objEntitlementContact != null)
            {
                if (objEntitlementType != null)
                {
                    // The code typed or picked in the popup is looked up. When the type is found,
                    // its key is copied onto the entitlement contact along with the contact's
                    // identity key, which ties the entitlement to this contact.
                    objEntitlementType.Code = objEntitlementContact.EntitlementType.Code;
                    result += objEntitlementType.GetEntitlementType();

                    if (result.IsSuccess && result.IsNoDataFound == false)
                    {
                        p_bIsValid = true;

                        objEntitlementContact.EntitlementType.EntitlementTypeKey = objEntitlementType.EntitlementTypeKey;
                        objEntitlementContact.Identity.IdentityKey = p_objAccountContact.Contact.Identity.IdentityKey;
                    }
                    else if (this.GetDecoratedName(m_ENTITLEMENTTYPEEditBox) != null)
                    {
                        // An unknown code is reported on the entitlement type box when
                        // GetDecoratedName gives a name for it. Otherwise the next branch counts
                        // the input as valid.
                        result += DisplayMessage(m_INVALIDENTITLEMENTTYPE, this.GetDecoratedName(m_ENTITLEMENTTYPEEditBox));
                    }
                    else
                    {
                        p_bIsValid = true;
                    }

                    if (result.IsSuccess)
                    {
                        if (p_bIsValid)
                        {
                            IEntitlementContactCollection objEntitlementContacts = this.NewComponent(m_ENTITLEMENTCONTACTSMoniker, CurrentUser) as IEntitlementContactCollection;

                            if (objEntitlementContacts != null)
                            {
                                // A positive percentage with a type that does not allow multiple
                                // accounts triggers a lookup for an existing entitlement of this
                                // contact under the account. Finding one marks the input invalid
                                // and shows the MultuipleAccountsNotAllowed message. For example,
                                // a percentage of 50 with a restricted type can stop the save,
                                // while a percentage of 0 skips the lookup.
                                if (p_objAccountContact.EntitlementPercentage > 0 && objEntitlementType.IsMultipleAccountsAllowed == false)
                                {
                                    //look for existing contacts for this account
                                    result += objEntitlementContacts.GetEntitlementByContactID(p_objAccountContact.Account.AccountKey, p_objAccountContact.Contact.Identity.IdentityKey);

                                    if (result.IsSuccess && result.IsNoDataFound == false)
                                    {
                                        p_bIsValid = false;
                                        result += DisplayMessage(m_MULTIPLEACCOUNTSNOTALLOWED, NullDefault.StringDefault);
                                    }
                                }

                                if (result.IsSuccess)
                                {
                                    // The entitlement is written only when the input is valid and
                                    // IStateManager reports changes, so an untouched entitlement
                                    // causes no write.
                                    if (p_bIsValid && ((IStateManager)objEntitlementContact).IsDirty())
                                    {
                                        //save the Entitlement Contact Record.
                                        result += SaveEntitlement(objEntitlementContacts, objEntitlementContact);
                                    }
                                }
                            }
                            else
                            {
                                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "NULL EntitlementContactCollection component in ValidateEntitlementContactInputs");
                            }
                        }
                    }
                }
                else
                {
                    result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "NULL EntitlementType component in ValidateEntitlementContactInputs");
                }
            }
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "NULL EntitlementContact component in ValidateEntitlementContactInputs");
            }

            return result;
        }

        #endregion

        #region GetEntitlementValues
        /// <summary>
        /// Concatenates the entitlement values into a string 
        /// </summary>
        /// <param name="p_objAccountContact"></param>
        /// <param name="p_sEntitlementValues"></param>
        /// <returns></returns>
        private Result GetEntitlementValues(IAccountContact p_objAccountContact, out string p_sEntitlementValues)
        {
            Result result = Result.Success;

            // Each of the eight values is followed by a pipe, giving for example
            // 1.5|0|0|0|0|0|0|0| with a trailing pipe. The text form of each value is whatever
            // Converter.CastToString produces for a double.
            p_sEntitlementValues = Converter.CastToString(p_objAccountContact.EntitlementValue1) + "|"
                                 + Converter.CastToString(p_objAccountContact.EntitlementValue2) + "|" 
                                 + Converter.CastToString(p_objAccountContact.EntitlementValue3) + "|"
                                 + Converter.CastToString(p_objAccountContact.EntitlementValue4) + "|"
                                 + Converter.CastToString(p_objAccountContact.EntitlementValue5) + "|"
                                 + Converter.CastToString(p_objAccountContact.EntitlementValue6) + "|"
                                 + Converter.CastToString(p_objAccountContact.EntitlementValue7) + "|"
                                 + Converter.CastToString(p_objAccountContact.EntitlementValue8) + "|";

            return result;
        }
        #endregion

        #region AssignEntitlementValuesToAccountContact
        /// <summary>
        /// Assigns the Entitlement Values back to the AccountContact.
        /// </summary>
        /// <param name="p_objAccountContact"></param>
        /// <param name="p_sEntitlementValues"></param>
        /// <returns></returns>
        private Result AssignEntitlementValuesToAccountContact(IAccountContact p_objAccountContact, string p_sEntitlementValues)
        {
            Result result = Result.Success;

            // Splitting the trailing-pipe form gives nine parts, the last one empty, and only the
            // first eight are read. For example, 1.5|0|0|0|0|0|0|0| sets EntitlementValue1 to 1.5
            // and the other seven to 0.
            string[] arrEntitlementValues = p_sEntitlementValues.Split('|');

            // Fewer than eight parts leaves all eight values as they were, rather than setting
            // only some of them.
            if (arrEntitlementValues.Length >= 8)
            {
                p_objAccountContact.EntitlementValue1 = Converter.CastToDouble(arrEntitlementValues[0]);
                p_objAccountContact.EntitlementValue2 = Converter.CastToDouble(arrEntitlementValues[1]);
                p_objAccountContact.EntitlementValue3 = Converter.CastToDouble(arrEntitlementValues[2]);
                p_objAccountContact.EntitlementValue4 = Converter.CastToDouble(arrEntitlementValues[3]);
                p_objAccountContact.EntitlementValue5 = Converter.CastToDouble(arrEntitlementValues[4]);
                p_objAccountContact.EntitlementValue6 = Converter.CastToDouble(arrEntitlementValues[5]);
                p_objAccountContact.EntitlementValue7 = Converter.CastToDouble(arrEntitlementValues[6]);
                p_objAccountContact.EntitlementValue8 = Converter.CastToDouble(arrEntitlementValues[7]);
            }

            return result;
        }
        #endregion

        #region ValidateContactAddresses

        private Result ValidateContactAddresses(ref IAccountContact objAccountContact, bool bJustSeasonal)
        {
            Result result = Result.Success;

            // A new setup and helper are created on every call. The helper checks either the
            // seasonal fields or the main ones, depending on the string it is given.
            CASSSetup objCASSSetup = new CASSSetup();
            CASSHelper objCassHelper = new CASSHelper(objCASSSetup);

            if (bJustSeasonal)
            {
                // A blank postal code, including one made only of spaces, skips validation and
                // returns success, so such an address goes on to be saved without the check.
                if (!objAccountContact.Contact.SeasonalPostalCode.Trim().Equals(""))
                {
                    result += objCassHelper.ValidateContact(objAccountContact.Contact, "Seasonal");
                }
            }
            else
            {
                if (!objAccountContact.Contact.PostalCode.Trim().Equals(""))
                {
                    result += objCassHelper.ValidateContact(objAccountContact.Contact, "Contact");
                }
            }

            return result;
        }

        #endregion

        #endregion Utility Functions		
    }
}
