/*
 * Drives a modal contact-picker window that lets a user find or enter a contact for an account,
 * fill in identity, seasonal, capacity and entitlement details, and hand the result back to the
 * calling applet. SetDefaultValues puts the account contact, account, contact collection and
 * entitlement contact into CompList under fixed IDs, and every handler reaches the shared data
 * through those IDs. InitView stores optional identity keys in session state and opens the window,
 * and InitialLoad then fills it. Saving runs a fixed chain: seasonal dates, date ranges, identity
 * matching, entitlement checks, optional address checks, then contact save. The chain ends by
 * closing the window with a bar-separated string or by asking the user to confirm a duplicate
 * contact.
 */
using System;
using System.Linq;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Resources;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using IComponent=Welririx.Core.Business.IComponent;
using Label=Welririx.UI.Web.Controls.Label;
using Button=Welririx.UI.Web.Controls.Button;
using ConvertObject=Welririx.Core.Converter;

namespace Welririx.Billing
{
    /// <summary>
    /// Definition for the AccountContactsCreateContactApplet class
    /// </summary>
    public class AccountContactsCreateContactApplet : ChildVisualApplet
    {
        #region Constant Definitions

        /// <summary>
        /// Monikers passed to NewComponent and ServerApplication.NewComponent to create business
        /// components by type name; several of them name the same types the CompList IDs below
        /// refer to.
        /// </summary>
        private const string m_CONTACTMoniker = "Welririx.Resources.Contact";
        private const string m_ACCOUNTCONTACTMoniker = "Welririx.Billing.AccountContact";
        private const string m_ACCOUNTMoniker = "Welririx.Billing.Account";
        private const string m_CONTACTIDENTITYMoniker = "Welririx.Resources.ContactIdentity";
        private const string m_ENTITLEMENTCONTACTMoniker = "Welririx.Billing.EntitlementContact";
        private const string m_ENTITLEMENTTYPEMoniker = "Welririx.Billing.EntitlementType";
        private const string m_ENTITLEMENTCONTACTSMoniker = "Welririx.Billing.EntitlementContactCollection";

        /// <summary>
        /// IDs under which SetDefaultValues registers components in CompList; every handler looks
        /// its component up with CompList.GetByID using one of these, so renaming one side without
        /// the other makes the lookup return null.
        /// </summary>
        private const string m_ACCOUNTCONTACT = "AccountContact";
        private const string m_ACCOUNT = "Account";
        private const string m_ACCOUNTCONTACTCOLLECTION = "Contacts";
        private const string m_ENTITLEMENTCONTACT = "EntitlementContact";

        /// <summary>
        /// Partial control ID of the rebate formula grid; used both with FindControl and with
        /// GetControlValueContaining, so it must stay a name the decorated grid ID contains.
        /// </summary>
        private const string m_ENTITLEMENTGrid = "grdEntitlement";

        /// <summary>
        /// The four verify-entitlement labels are toggled together by
        /// ManageVerifyControlsVisibility: the first is the default link, the other three show only
        /// once a verified date exists.
        /// </summary>
        private const string m_VERIFYENTITLEMENTNUMBERLabel = "lblVerifyEntitlementNumber";
        private const string m_ENTITLEMENTNUMBERVERIFIEDONLabel = "lblEntitlementNumberVerifiedOn";
        private const string m_MODIFYENTITLEMENTNUMBERLabel = "lblModifyEntitlementNumber";
        private const string m_CLEARENTITLEMENTNUMBERLabel = "lblClearEntitlementNumber";

        /// <summary>
        /// The four expire labels follow the same pattern in ManageExpireControlsVisibility: the
        /// first is the default link, the other three are the details shown once an expire date is
        /// set.
        /// </summary>
        private const string m_EXPIRELabel = "lblExpire";
        private const string m_EXPIREDONLabel = "lblExpiredOn";
        private const string m_MODIFYEXPIRELabel = "lblModifyExpire";
        private const string m_CLEAREXPIRELabel = "lblClearExpire";

        private const string m_ENTITLEMENTTYPEEditBox = "ebEntitlementType";

        /// <summary>
        /// Type names of the child applets started with CallChildApplet; their close handlers in
        /// this class read the values they return by position.
        /// </summary>
        private const string m_CONTACTSEARCHApplet = "Welririx.Billing.AccountContactsSearchContactsApplet";
        private const string m_MANAGEREBATEHISTORYApplet = "Welririx.Billing.ManageRebateHistoryApplet";
        private const string m_ACCOUNTCONTACTSVERIFYENTITLEMENTApplet =
            "Welririx.Billing.AccountContactsVerifyEntitlementApplet";
        private const string m_ACCOUNTCONTACTSEXPIREREASONApplet = "Welririx.Billing.AccountContactsExpireReasonApplet";

        /// <summary>
        /// Partial IDs of the seasonal from and to edit boxes, read and written through the
        /// "Containing" control helpers and through FindControl.
        /// </summary>
        private const string m_SeasonalFromDateEditBox = "ebSeasonalFromDate";
        private const string m_SeasonalToDateEditBox = "ebSeasonalToDate";

        /// <summary>
        /// Width and height passed to OpenModalWindow by both InitView overloads.
        /// </summary>
        private const int m_PageWidth = 850;
        private const int m_PageHeight = 650;

        // Embedded ASPX Page Web Path
        private const string m_AccountContactsDetailTabPanePage = "AccountContactsCreateContactIdentityTabPane.aspx";

        // ASCX custom page directory and page declarations
        private const string m_ASCX_SearchContacts = "AccountContactsSearchContactsTab.ascx";
        /// <summary>
        /// Tab user controls are joined to PagePath with an explicit "/" in the tab handlers.
        /// </summary>
        private const string m_ASCX_ContactInfo = "AccountContactsCreateContactIdentityTab.ascx";
        private const string m_ASCX_SeasonalInfo = "AccountContactsSeasonalInformationTab.ascx";
        private const string m_ASCX_Comments = "AccountContactsCommentsTab.ascx";
        /// <summary>
        /// These two paths begin with "/" because OnClickEntitlementTab and OnClickSetupEntitlement
        /// append them directly to PagePath without a separator.
        /// </summary>
        private const string m_ENTITLEMENTSETUPLINKAscx = "/AccountContactsEntitlementSetupLink.ascx";
        private const string m_ENTITLEMENTTABPAGEAscx = "/AccountContactsEntitlementTab.ascx";

        /// <summary>
        /// The page opened by InitView; PagePath comes from the base applet, so the URL is that
        /// path plus "/" and the tab pane page name.
        /// </summary>
        protected override string PageUrl
        {
            get { return (PagePath + "/" + m_AccountContactsDetailTabPanePage); }
        }

        // session variable names
        private const string m_SVDuplicateContactKey = "DuplicateContactKey";
        /// <summary>
        /// Session key holding either the string "0" set in SetDefaultValues or the ArrayList of
        /// identity keys passed to InitView; PerformSearch and OnClickSaveContact tell the two
        /// cases apart by comparing the value's text with "0".
        /// </summary>
        private const string m_SVIdentityKeys = "SVIdentityKeys";
        private const string m_SVSelectedKey = "SVIdentityKeys";

        // local strings
        private const string m_VERIFIEDON = "VerifiedOn";
        /// <summary>
        /// Resource keys for localized strings; m_VERIFIEDON and m_EXPIREDON take format arguments
        /// for the date and, for expiry, the reason code.
        /// </summary>
        private const string m_EXPIREDON = "ExpiredOn";
        private const string m_INVALIDENTITLEMENTTYPE = "INVALIDEntitlementType";
        private const string m_MULTIPLEACCOUNTSNOTALLOWED = "MultuipleAccountsNotAllowed";

        #endregion

        /// <summary>
        /// Defines the inherited and unique result codes returned from this applet.
        /// </summary>
        public struct ResultCodesApplet
        {
            /// <summary> //Occurs when this applet tries to use a NULL compnent. </summary>
            public const long NULLComponent = 0;

            /// <summary> //Occurs when a control is not found. </summary>
            public const long NOTFOUNDControl = 1;

            /// <summary> //Occurs when a control databound component fails to load. </summary>
            public const long FAILEDLoad = 2;
        }

        #region Constructors

        public AccountContactsCreateContactApplet()
            : base()
        {
        }

        #endregion

        #region Overriden Methods

        /// <summary>
        /// Adds the base defaults, marks the identity-key state as "0" (meaning no caller-supplied
        /// identity list), then creates the components every handler relies on. The components are
        /// registered only when the base step succeeds, so a failed base result leaves CompList
        /// without them and later GetByID calls return null.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result result = Result.Success;
            result += base.SetDefaultValues();
            // saving all state values
            SaveStateValue(m_SVIdentityKeys, "0");
            SaveStateValue(m_SVIdentityKeys, "0");
            // populate new comp list
            if (result.IsSuccess)
            {
                // Each component is created for the current user; the as-casts give null rather
                // than throwing when creation returns another type, and the checks below rely on
                // that.
                IAccountContact objAccountContact = NewComponent(m_ACCOUNTCONTACTMoniker, base.CurrentUser) as IAccountContact;
                IAccount objAccount = NewComponent(m_ACCOUNTMoniker, base.CurrentUser) as IAccount;
                IContactCollection objContactCollection =
                    ServerApplication.NewComponent("Welririx.Resources.ContactCollection", base.CurrentUser) as IContactCollection;
                // this is the new component that does not have a key yet, but should have all other data.
                ServerApplication.NewComponent(m_CONTACTMoniker, base.CurrentUser);

                // The account is registered alongside the account contact and collection, so
                // InitView and InitialLoad can find it only when both of these were created.
                if (objAccountContact != null && objContactCollection != null)
                {
                    CompList.Add(objAccountContact, m_ACCOUNTCONTACT);
                    CompList.Add(objContactCollection, m_ACCOUNTCONTACTCOLLECTION);
                    CompList.Add(objAccount, m_ACCOUNT);
                }

                // The entitlement contact is registered independently of the block above, so
                // entitlement handlers can work even when the account contact could not be
                // created.
                IEntitlementContact objEntitlementContact =
                    NewComponent(m_ENTITLEMENTCONTACTMoniker, CurrentUser) as IEntitlementContact;

                if (objEntitlementContact != null)
                {
                    CompList.Add(objEntitlementContact, m_ENTITLEMENTCONTACT);
                }
            }
            return result;
        }

        /// <summary>
        /// Removes the duplicate-contact key and the identity-key list from session state before
        /// the base cleanup, so a reopened window starts without stale keys.
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            // clear all state values
            ClearStateValue(m_SVDuplicateContactKey);
            ClearStateValue(m_SVIdentityKeys);
            ClearStateValue(m_SVIdentityKeys);

            base.CleanUpStateSettings();
        }

        /// <summary>
        /// Allows a caller to specify a list of contact identities to load which will filter the applet search results.
        /// </summary>
        /// <param name="p_arContactIdentities">Contains contacts identities for filtering.</param>
        public Result InitView(System.Collections.ArrayList p_arContactIdentities, int p_Acctkey)
        {
            // Loads the account when the key is large enough, stores the caller's identity keys so
            // PerformSearch can exclude them and OnClickSaveContact knows this is not the first
            // contact, then opens the modal window with a localized title.
            Result result = Result.Success;
            IAccount oAccount = CompList.GetByID(m_ACCOUNT) as IAccount;
            // Keys not greater than ConstNumbers.One leave the account component as created,
            // without loading it.
            if (p_Acctkey > ConstNumbers.One)
            {
                oAccount.AccountKey = p_Acctkey;
                result += oAccount.LoadByKey();
            }
            // saving all state values
            SaveStateValue(m_SVIdentityKeys, p_arContactIdentities);
            // Storing the list replaces the "0" marker written by SetDefaultValues; the window
            // opens even if the account load added an error to the result.
            result += OpenModalWindow(PageUrl, m_PageWidth, m_PageHeight, ServerApplication.Strings.LoadLocalString("ContactInformation",this));
            return result;
        }

        public Result InitView(int p_Acctkey)
        {
            // Same as the other overload but leaves the identity-key state at "0", so the first
            // save takes the capacity from date from the account open date.
            Result result = Result.Success;
            IAccount oAccount = CompList.GetByID(m_ACCOUNT) as IAccount;
            if (p_Acctkey > ConstNumbers.One)
            {
                oAccount.AccountKey = p_Acctkey;
                result += oAccount.LoadByKey();
            }
            result += OpenModalWindow(PageUrl, m_PageWidth, m_PageHeight, ServerApplication.Strings.LoadLocalString("ContactInformation", this));
            return result;
        }

        /// <summary>
        /// Runs after the base load: loads the contact held by the account contact, copies the
        /// account's service address into it, and sets the navigation buttons. A missing account
        /// contact or a failed load is reported as an error result instead of touching the
        /// navigation bar.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result result = Result.Success;

            result += base.InitialLoad();

            if (result.IsSuccess)
            {
                // get account contact and account components
                IAccountContact oAccountContact = CompList.GetByID(m_ACCOUNTCONTACT) as IAccountContact;
                IAccount oAccount = CompList.GetByID(m_ACCOUNT) as IAccount;

                if (oAccountContact != null)
                {
                    // get the new contact
                    result += oAccountContact.Contact.LoadByKey();

                    // Copies the account's address into the contact as the default;
                    // SetContactAddrToServiceAddr ignores a null address or a key of 1 or less.
                    result += SetContactAddrToServiceAddr(oAccount.Address);

                    // The navigation bar is set only when both the contact load and the address
                    // copy succeeded; otherwise FAILEDLoad is added.
                    if (result.IsSuccess)
                    {
                        result += SetNavigationBarOnLoad();
                    }
                    else
                    {
                        result += new Result(this, ResultCodesApplet.FAILEDLoad, ResultSeverity.Error,
                                             "Contact load FAILED in InitialLoad");
                    }
                }
                else
                {
                    result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                                         "AccountContact component is NULL in InitialLoad");
                }
            }

            return result;
        }

        #endregion

        #region Event Handlers

        /// <summary>   
        /// Method For Event OnChange for Seasonal Effective FromDate 
        /// </summary>
        public Result OnChangeSeasonalEffectiveFromDate()
        {
            // Change handler for the seasonal from box: the contact's date is first reset to the
            // null default, so an empty box clears it and only non-empty text is parsed.
            Result result = Result.Success;
            IAccountContact objAccountContact = CompList.GetByID(m_ACCOUNTCONTACT) as IAccountContact;
            if (objAccountContact != null)
            {
                // Resetting before parsing means a bad entry also leaves the date at its null
                // default, not at the previous value.
                objAccountContact.Contact.SeasonalEffectiveFrom = NullDefault.DateTimeDefault;

                object oSeasonalFromDate = GetControlValueContaining(m_SeasonalFromDateEditBox);
                // A null value means the box was not found on the page; then the reset date stays
                // in place and no message is shown.
                if (oSeasonalFromDate != null && ConvertObject.CastToString(oSeasonalFromDate) != NullDefault.StringDefault)
                {
                    try
                    {
                        // The text is read month first whatever the server's culture, and .Date
                        // drops the time of day. Text that does not parse is reported next to the
                        // field and leaves the date at its null default.
                        objAccountContact.Contact.SeasonalEffectiveFrom = Convert.ToDateTime(oSeasonalFromDate, System.Globalization.CultureInfo.InvariantCulture).Date;
                    }
                    catch
                    {
                        result += DisplayMessage("InvalidSeasonalEffectiveDate", GetDecoratedName(m_SeasonalFromDateEditBox));
                    }
                }
            }
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                                     "AccountContact component is NULL in OnChangeSeasonalEffectiveFromDate");
            }
            return result;
        }

        /// <summary>   
        /// Method For Event OnChange for Seasonal Effective ToDate 
        /// </summary>
        public Result OnChangeSeasonalEffectiveToDate()
        {
            // Mirror of the from-date handler for the seasonal to box, with the same reset, parse
            // and message steps.
            Result result = Result.Success;
            IAccountContact objAccountContact = CompList.GetByID(m_ACCOUNTCONTACT) as IAccountContact;
            if (objAccountContact != null)
            {
                objAccountContact.Contact.SeasonalEffectiveTo = NullDefault.DateTimeDefault;

                object oSeasonalToDate = GetControlValueContaining(m_SeasonalToDateEditBox);
                if (oSeasonalToDate != null && ConvertObject.CastToString(oSeasonalToDate) != NullDefault.StringDefault)
                {
                    try
                    {
                        // Parsed with the invariant culture and truncated to the date, so the to
                        // date has no time part and a bad entry shows the message next to the to
                        // box.
                        objAccountContact.Contact.SeasonalEffectiveTo = Convert.ToDateTime(oSeasonalToDate, System.Globalization.CultureInfo.InvariantCulture).Date;
                    }
                    catch
                    {
                        result += DisplayMessage("InvalidSeasonalEffectiveDate", GetDecoratedName(m_SeasonalToDateEditBox));
                    }
                }
            }
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                                     "AccountContact component is NULL in OnChangeSeasonalEffectiveToDate");
            }
            return result;
        }

        /// <summary>   
        /// Method For Event OnClickClearContactInformation
        /// </summary>
        public Result OnClickClearContactDetails()
        {
            // Empties the search boxes, then clears the account contact while keeping its
            // identity, then blanks the seasonal boxes.
            Result result = Result.Success;
            IAccountContact objAccountContact = CompList.GetByID(m_ACCOUNTCONTACT) as IAccountContact;
            // The search boxes are cleared only when the last-name box resolves to a decorated
            // name; the other eight boxes are assumed to live on the same tab.
            if (GetDecoratedName("ebSearchLastName") != null)
            {
                result += AddCommand(new CmdSetControlValue(GetDecoratedName("ebSearchLastName"), ""));
                result += AddCommand(new CmdSetControlValue(GetDecoratedName("ebSearchFirstName"), ""));
                result += AddCommand(new CmdSetControlValue(GetDecoratedName("ebSearchLst4"), ""));
                result += AddCommand(new CmdSetControlValue(GetDecoratedName("ebSearchCity"), ""));
                result += AddCommand(new CmdSetControlValue(GetDecoratedName("ebSearchState"), ""));
                result += AddCommand(new CmdSetControlValue(GetDecoratedName("ebSearchZip"), ""));
                result += AddCommand(new CmdSetControlValue(GetDecoratedName("ebSearchDayPhone"), ""));
                result += AddCommand(new CmdSetControlValue(GetDecoratedName("ebSearchEvePhone"), ""));
                result += AddCommand(new CmdSetControlValue(GetDecoratedName("ebSearchEmail"), ""));
            }
            // ClearContactDetails keeps the contact identity, so the user's identity entries
            // survive the clear and only the other contact and account-contact fields are reset.
            if (objAccountContact != null)
            {
                result += ClearContactDetails(objAccountContact);
                if (result.IsSuccess)
                {
                    // Both seasonal boxes are blanked only when the from box is found, since the
                    // two live on the same tab.
                    object oSeasonalFromDate = GetControlValueContaining(m_SeasonalFromDateEditBox);
                    if (oSeasonalFromDate != null)
                    {
                        result += SetControlValueContaining(m_SeasonalFromDateEditBox, NullDefault.StringDefault);
                        result += SetControlValueContaining(m_SeasonalToDateEditBox, NullDefault.StringDefault);
                    }
                }
            }
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                                     "AccountContact component is NULL in OnClickClearContactDetails");
            }
            return result;
        }

        /// <summary>   
        /// Method For Event OnClickUseServiceAddress
        /// </summary>
        public Result OnClickUseServiceAddress()
        {
            // Handler for the "use service address" action: re-copies the account address into the
            // contact, overwriting any address typed in.
            Result result = Result.Success;
            IAccount objAccount = CompList.GetByID(m_ACCOUNT) as IAccount;
            if (objAccount != null)
            {
                result += SetContactAddrToServiceAddr(objAccount.Address);
            }
            return result;
        }

        /// <summary>
        /// Copies an address into the contact held by the account contact. Addresses that are null
        /// or whose key is 1 or less are ignored and the result stays Success.
        /// </summary>
        public Result SetContactAddrToServiceAddr(IAddress oAddress)
        {
            Result result = Result.Success;
            if(oAddress != null)
            {
                // A key greater than 1 is the condition for an address that can be copied; keys of
                // 0 or 1 leave the contact untouched.
                if ((oAddress).AddressKey > 1)
                {
                    IAccountContact oAccountContact = (IAccountContact) CompList.GetByID(m_ACCOUNTCONTACT);
                    oAccountContact.Contact.PopulateAddressFields(oAddress);
                    //Added to copy the remaining address line with CASS
                    string strAddressLine1 = oAccountContact.Contact.AddressLine1;
                    // When the copied first line is longer than 40 characters, only the part after
                    // the first 40 is kept, at most 40 characters. For example a 60-character line
                    // keeps characters 40 to 59 (20 characters), and a 95-character line keeps
                    // characters 40 to 79.
                    if (strAddressLine1.Length > 40)
                    {
                        if (strAddressLine1.Length > 80)
                        {
                            oAccountContact.Contact.AddressLine1 = strAddressLine1.Substring(40, 40);
                        }
                        else
                        {
                            oAccountContact.Contact.AddressLine1 = strAddressLine1.Substring(40, strAddressLine1.Length - 40);
                        }
                    }
                }
            }
            return result;
        }
        /// <summary>   
        /// Method For Event OnClickContactSearchPopup
        /// </summary>
        public Result OnClickContactSearchPopup()
        {
            // Opens the contact search child applet, passing a filter that excludes the current
            // contact's identity so it does not appear among its own matches; the selection
            // returns through OnContactCustomSearchClose.
            Result result = Result.Success;
            IAccountContact objAccountContact = CompList.GetByID(m_ACCOUNTCONTACT) as IAccountContact;

            if (objAccountContact != null)
            {
                DBOperativeCollection dbOpColl = new DBOperativeCollection();
                // The filter compares Contact.Identity.IdentityKey with NotEquals against the
                // identity key the account contact holds now.
                dbOpColl.Add(
                    new IDOperativeByCommonID("Resources", "Contact.Identity.IdentityKey", ComparisonOperator.NotEquals,
                                              objAccountContact.Contact.Identity.IdentityKey));

                result += CallChildApplet(m_CONTACTSEARCHApplet, OnContactCustomSearchClose, dbOpColl);
            }
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                                     "AccountContact component is NULL in OnClickContactSeachPopup");
            }
            return result;
        }

        /// <summary>
        /// Method For Event PerformSearch
        /// </summary>
        public Result PerformSearch()
        {
            // Builds search criteria from the search boxes, adds expiry filters and the exclusion
            // of identities already on the account, loads the contact collection and refreshes the
            // grid.
            Result result = Result.Success;
            string sFormValue = NullDefault.StringDefault;

            DBOperativeCollection objSearchAttributes = new DBOperativeCollection();
            DBOperativeCollection objIdentityExpireFilter = new DBOperativeCollection();
            DBOperativeCollection objContactExpireFilter = new DBOperativeCollection();

            // get results from custom search control
            sFormValue = GetControlValue(GetDecoratedName("ebSearchLastName")).ToString();
            // Each non-blank box adds one criterion; text fields use CaseInsensitiveLk, while the
            // last-four field uses Equals and also skips the value "0".
            if (sFormValue != null && !sFormValue.Trim().Equals(""))
                objSearchAttributes.Add(new IDOperativeByCommonID("Resources", "Contact.Identity.LastName",
                                                                  ComparisonOperator.CaseInsensitiveLk, sFormValue));
            sFormValue = GetControlValue(GetDecoratedName("ebSearchFirstName")).ToString();
            if (sFormValue != null && !sFormValue.Trim().Equals(""))
                objSearchAttributes.Add(new IDOperativeByCommonID("Resources", "Contact.Identity.FirstName",
                                                                  ComparisonOperator.CaseInsensitiveLk, sFormValue));
            sFormValue = GetControlValue(GetDecoratedName("ebSearchLst4")).ToString();
            // Blank or "0" in the last-four box adds no criterion, so entering 0 searches as if
            // the box were empty.
            if (sFormValue != null && !sFormValue.Trim().Equals("") && !sFormValue.Trim().Equals("0"))
                objSearchAttributes.Add(new IDOperativeByCommonID("Resources", "Contact.Identity.IDLast4",
                                                                  ComparisonOperator.Equals, sFormValue));
            sFormValue = GetControlValue(GetDecoratedName("ebSearchCity")).ToString();
            if (sFormValue != null && !sFormValue.Trim().Equals(""))
                objSearchAttributes.Add(new IDOperativeByCommonID("Resources", "Contact.City",
                                                                  ComparisonOperator.CaseInsensitiveLk, sFormValue));
            sFormValue = GetControlValue(GetDecoratedName("ebSearchState")).ToString();
            if (sFormValue != null && !sFormValue.Trim().Equals(""))
                objSearchAttributes.Add(new IDOperativeByCommonID("Resources", "Contact.State",
                                                                  ComparisonOperator.CaseInsensitiveLk, sFormValue));
            sFormValue = GetControlValue(GetDecoratedName("ebSearchZip")).ToString();
            if (sFormValue != null && !sFormValue.Trim().Equals(""))
                objSearchAttributes.Add(new IDOperativeByCommonID("Resources", "Contact.PostalCode",
                                                                  ComparisonOperator.CaseInsensitiveLk, sFormValue));
            sFormValue = GetControlValue(GetDecoratedName("ebSearchDayPhone")).ToString();
            if (sFormValue != null && !sFormValue.Trim().Equals(""))
                objSearchAttributes.Add(new IDOperativeByCommonID("Resources", "Contact.DayPhone",
                                                                  ComparisonOperator.CaseInsensitiveLk, sFormValue));
            sFormValue = GetControlValue(GetDecoratedName("ebSearchEvePhone")).ToString();
            if (sFormValue != null && !sFormValue.Trim().Equals(""))
                objSearchAttributes.Add(new IDOperativeByCommonID("Resources", "Contact.EveningPhone",
                                                                  ComparisonOperator.CaseInsensitiveLk, sFormValue));
            // Hide contacts whose expiredate are not today or after.
            objIdentityExpireFilter.Add(new IDOperativeByCommonID("Resources", "Contact.Identity.ExpireDate",
                                                         ComparisonOperator.GreaterThanOrEqual, ServerApplication.GetDateToday()));
            // Paired with the previous operative, this lets through identities whose expire date
            // is today or later or has no value at all.
            objIdentityExpireFilter.Add(new IDOperativeByCommonID("Resources", "Contact.Identity.ExpireDate",
                                                         ComparisonOperator.IsNull, "null"));
            // The nest joins its two operatives with Or and attaches the group to the rest of the
            // criteria with And, giving "(ExpireDate >= today OR ExpireDate IS NULL) AND ...".
            objSearchAttributes.Add(new IDOpNestCollection(objIdentityExpireFilter, Concatinator.Or,Concatinator.And));

            // Hide contacts whose expiredate are not today or after.
            objContactExpireFilter.Add(new IDOperativeByCommonID("Resources", "Contact.ExpireDate",
                                                         ComparisonOperator.GreaterThanOrEqual, ServerApplication.GetDateToday()));
            objContactExpireFilter.Add(new IDOperativeByCommonID("Resources", "Contact.ExpireDate",
                                                         ComparisonOperator.IsNull, "null"));
            objSearchAttributes.Add(new IDOpNestCollection(objContactExpireFilter, Concatinator.Or, Concatinator.And));

            sFormValue = GetControlValue(GetDecoratedName("ebSearchEmail")).ToString();
            if (sFormValue != null && !sFormValue.Trim().Equals(""))
                objSearchAttributes.Add(new IDOperativeByCommonID("Resources", "Contact.EMailAddress",
                                                                  ComparisonOperator.CaseInsensitiveLk, sFormValue));
            IContactCollection objAcctContacts =
                CompList.GetByID(m_ACCOUNTCONTACTCOLLECTION) as IContactCollection;

            // The state value is either the string "0" or the ArrayList from InitView; comparing
            // the text with "0" picks the case, and only the list case is cast.
            object oContactIdents =
                GetStateValue(m_SVIdentityKeys);
            if (!(oContactIdents.ToString().Trim().Equals("0")))
            {
                // Each identity key in the list adds a NotEquals criterion, so contacts already
                // linked to the account are left out of the results; three keys give three
                // criteria joined with And.
                System.Collections.ArrayList arrValues = (System.Collections.ArrayList)oContactIdents;
                for (int i = 0; i < arrValues.Count; i++)
                {
                    objSearchAttributes.Add(
                        new IDOperativeByCommonID("Resources", "Contact.Identity.IdentityKey", ComparisonOperator.NotEquals,
                                                  ConvertObject.CastToInt(arrValues[i])));
                }
            }

            // Caps the number of loaded records at the system's unpaged lookup limit.
            objAcctContacts.MaxCollectionRecords = ServerApplication.SysConfig.MaximumUnPagedLookups;

            if (objSearchAttributes.Count > 0)
                result += objAcctContacts.Load(objSearchAttributes);
            else
                result += objAcctContacts.Load();

            // The grid is refreshed even when the load failed, so it reflects whatever the
            // collection now holds.
            result += LoadContactsGrid();
            return result;
        }

        /// <summary>
        /// Refreshes the contacts grid through its GridState; when the grid is not on the page the
        /// result stays Success.
        /// </summary>
        private Result LoadContactsGrid()
        {
            Result result = Result.Success;
            // get the grid component
            GridState objGridState = GetControlValue(GetDecoratedName("grdContacts")) as GridState;
            if (objGridState != null)
            {
                result += objGridState.Refresh(true);
            }
            return result;
        }

        /// <summary>
        /// Method For Event OnContactCustomSearchClose
        /// </summary>
        public Result OnContactCustomSearchClose(params object[] p_arrInfo)
        {
            // Close handler for the contact search child: the first argument is the child's
            // GridState, and its selected key picks the contact to load into the account contact.
            Result result = Result.Success;
            IAccountContact objAccountContact = CompList.GetByID(m_ACCOUNTCONTACT) as IAccountContact;

            if (objAccountContact != null)
            {
                // No arguments means the child closed without returning anything; the method then
                // returns Success without changes.
                if (p_arrInfo != null && p_arrInfo.Length > 0)
                {
                    GridState objGridState = p_arrInfo[0] as GridState;
                    if (objGridState != null)
                    {
                        // if they hit the cancel button in the search child grid
                    	if (objGridState.SelectedKey != null)
                    	{
                            // The selected key is converted to an int and becomes the contact key
                            // before loading, replacing whatever contact was held.
                            int intContactKey = ConvertObject.CastToInt(objGridState.SelectedKey);
                            // load up selected contact info
                            objAccountContact.Contact.ContactKey = intContactKey;
                            result += objAccountContact.Contact.LoadByKey();
                            // Seasonal boxes are refreshed only when the load found the contact,
                            // so a missing record leaves the boxes as they were.
                            if (result.IsSuccess && !result.IsNoDataFound)
                            {
                                result += DisplaySeasonalEffectiveDates(objAccountContact.Contact);
                            }
                        }
                    }
                    else
                    {
                        // A first argument that is not a GridState is reported as NOTFOUNDControl.
                        result += new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Error,
                                         "GridState NOT FOUND in OnContactCustomSearchClose");
                    }
                }
            }
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                                     "AccountContact component is NULL in OnContactCustomSearchClose");
            }
            return result;
        }

        /// <summary>
        /// Save the Contact and Contact Identity info.
        /// This function handles event for Create button.
        /// </summary>
        public Result OnClickSaveContact()
        {
            // Create-button handler. After page validation it sets the capacity from date,
            // re-reads seasonal dates, checks date ranges, matches or adds the identity, validates
            // and saves the entitlement, optionally checks addresses, then saves the contact. Each
            // step runs only when the previous ones succeeded and their flags are true.
            Result result = Result.Success;

            // Server side validation   
            if (ValidatePageControls())
            {
            // Nothing happens when ValidatePageControls fails; the result stays Success and the
            // window stays open.
            IAccountContact objAccountContact = CompList.GetByID(m_ACCOUNTCONTACT) as IAccountContact;
            if (objAccountContact != null)
            {
                bool bIsSeasonalEffectiveDateValid = true;

                //if the first contact - set capacity date from to account open date
                object oContactIdents = GetStateValue(m_SVIdentityKeys);
                IAccount objAccount = CompList.GetByID(m_ACCOUNT) as IAccount;
                // A "0" state means InitView was called without an identity list, which the code
                // treats as the first contact, so its capacity starts on the account's open date.
                if (oContactIdents.ToString().Trim().Equals("0"))
                {
                    objAccountContact.CapacityFromDateTime = objAccount.OpenDate;
                }
                else if (objAccountContact.CapacityFromDateTime.Equals(NullDefault.DateTimeDefault))
                {
                    // For later contacts a capacity from date left empty defaults to today; one
                    // already entered is kept.
                    objAccountContact.CapacityFromDateTime = DateTime.Today;
                }

                // The seasonal dates are re-read from the edit boxes on the page before saving,
                // so an empty box saves as no date.
                result += SetValidSeasonalEffectiveDates(objAccountContact.Contact, out bIsSeasonalEffectiveDateValid);

                // A parse failure is shown next to the box by SetValidSeasonalEffectiveDates and
                // leaves the result Success, so the flag, not the result, stops the save here.
                if (result.IsSuccess)
                {
                    // ValidateDateRange covers both the capacity range and the seasonal pair, and
                    // the identity check runs only when both pass.
                    if (bIsSeasonalEffectiveDateValid)
                    {
                        bool bIsValidDateRange = true;
                        // validate date range
                        result += ValidateDateRange(objAccountContact, out bIsValidDateRange);
                        if (result.IsSuccess)
                        {
                            if (bIsValidDateRange)
                            {
                                // Validate identity
                                result += ValidateContactIdentity(ref objAccountContact);
                            }
                        }

                        // The identity must have been matched or added by this point, since the
                        // entitlement check copies the contact's identity key into the entitlement
                        // contact.
                        if (result.IsSuccess && bIsValidDateRange)
                        {

                        bool bIsValid = true;
                        // The entitlement check and the save run only for a valid date range;
                        // DisplayMessage adds no failure of its own, so the range decides.
                        result += ValidateEntitlementContactInputs(objAccountContact, objAccount, out bIsValid);
                        // ValidateEntitlementContactInputs may already have added the entitlement
                        // record when it reports valid.
                        if (result.IsSuccess)
                        {
                            if (bIsValid)
                            {
                                // Address checks run only for users with that license; others go
                                // straight to saving the contact.
                                if (CurrentUser.HasLicense("CASS Certification"))
                                {
                                    // Assigning instead of adding means the returned result
                                    // replaces what the chain accumulated so far.
                                    result = ValidateContactAddresses(ref objAccountContact);
                                    if (!result.IsSuccess)
                                    {
                                        // A failed address check asks the user whether to keep the
                                        // entered address; the answer reaches
                                        // OnConfirmInCorrectAddress, which saves the contact only
                                        // on "Yes".
                                        result = OpenMessageBox(result.Description + "\n\nDo you still want to use entered address?", OnConfirmInCorrectAddress, CmdShowMessageBox.MessageBoxButton.YesNo);
                                    }
                                    else
                                    {
                                        result += ValidateContact(ref objAccountContact);
                                    }
                                }
                                else
                                {
                                    result += ValidateContact(ref objAccountContact);
                                }
                            }
                        }

                       }

                    }
                }
            }
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                                     "AccountContact component is NULL in OnClickSaveContact");
            }
            }
            return result;
        }

        /// <summary>
        /// Message box callback for the address check: saves the contact only when the first
        /// argument's text is exactly "Yes", compared case-sensitively; any other answer returns
        /// Success and keeps the window open.
        /// </summary>
        public Result OnConfirmInCorrectAddress(params object[] objYesNo)
        {
            Result result = Result.Success;
            IAccountContact objAccountContact = CompList.GetByID(m_ACCOUNTCONTACT) as IAccountContact;
            // The account contact is fetched from CompList again because the callback runs on a
            // later request, not inside OnClickSaveContact.
            if (objYesNo.Length > 0 && ConvertObject.CastToString(objYesNo[0]).Equals("Yes"))
            {
                result = ValidateContact(ref objAccountContact);
            }
            return result;
        }
        /// <summary>
        /// Validate all contact identity fields
        /// </summary>
        public Result ValidateContactIdentity(ref IAccountContact objAccountContact)
        {
            // Looks up existing identities that match every non-blank identity field of the
            // contact; a match becomes the contact's identity, otherwise the current identity is
            // added as new. The ref parameter lets callers pass the CompList component directly.
            Result result = Result.Success;
            DBOperativeCollection dbOpColl = new DBOperativeCollection();
            IContactIdentityCollection objContactIdentityCollection =
              ServerApplication.NewComponent("Welririx.Resources.ContactIdentityCollection", base.CurrentUser) as IContactIdentityCollection;
            // When the collection cannot be created the method returns Success without matching or
            // adding an identity.
            if (objContactIdentityCollection != null)
            {
                // Check to see if at least one identity value exists we are searching for.
                // We only search for existing identities if they are entered.
                if (objAccountContact.Contact.Identity.LastName != null &&
                    objAccountContact.Contact.Identity.LastName.Trim() != "")
                    dbOpColl.Add(new IDOperativeByCommonID("Resources", "ContactIdentity.LastName",
                        ComparisonOperator.Equals, objAccountContact.Contact.Identity.LastName));
                if (objAccountContact.Contact.Identity.FirstName != null &&
                    objAccountContact.Contact.Identity.FirstName.Trim() != "")
                    dbOpColl.Add(new IDOperativeByCommonID("Resources", "ContactIdentity.FirstName",
                        ComparisonOperator.Equals, objAccountContact.Contact.Identity.FirstName));
                if (objAccountContact.Contact.Identity.Suffix != null &&
                    objAccountContact.Contact.Identity.Suffix.Trim() != "")
                    dbOpColl.Add(new IDOperativeByCommonID("Resources", "ContactIdentity.Suffix",
                        ComparisonOperator.Equals, objAccountContact.Contact.Identity.Suffix));
                if (objAccountContact.Contact.Identity.IDLast4 != null &&
                    objAccountContact.Contact.Identity.IDLast4.Trim() != "")
                    dbOpColl.Add(new IDOperativeByCommonID("Resources", "ContactIdentity.IDLast4",
                                                            ComparisonOperator.Equals,
                                                                objAccountContact.Contact.Identity.IDLast4));
                if (objAccountContact.Contact.Identity.Title != null &&
                    objAccountContact.Contact.Identity.Title.Trim() != "")
                    dbOpColl.Add(new IDOperativeByCommonID("Resources", "ContactIdentity.Title",
                        ComparisonOperator.Equals, objAccountContact.Contact.Identity.Title));
                if (objAccountContact.Contact.Identity.IDNumber != null &&
                    objAccountContact.Contact.Identity.IDNumber.Trim() != "")
                    dbOpColl.Add(new IDOperativeByCommonID("Resources", "ContactIdentity.IDNumber",
                                                            ComparisonOperator.Equals,
                                                                objAccountContact.Contact.Identity.IDNumber));
                if (objAccountContact.Contact.Identity.IDType.Code != null &&
                    objAccountContact.Contact.Identity.IDType.Code.Trim() != "")
                    dbOpColl.Add(new IDOperativeByCommonID("Resources", "ContactIdentity.IDType.Code",
                        ComparisonOperator.Equals, objAccountContact.Contact.Identity.IDType.Code));
                if (objAccountContact.Contact.Identity.StateTaxID != null &&
                    objAccountContact.Contact.Identity.StateTaxID.Trim() != "")
                    dbOpColl.Add(new IDOperativeByCommonID("Resources", "ContactIdentity.StateTaxID",
                        ComparisonOperator.Equals, objAccountContact.Contact.Identity.StateTaxID));
                if (objAccountContact.Contact.Identity.FederalTaxID != null &&
                    objAccountContact.Contact.Identity.FederalTaxID.Trim() != "")
                    dbOpColl.Add(new IDOperativeByCommonID("Resources", "ContactIdentity.FederalTaxID",
                                                            ComparisonOperator.Equals,
                                                                objAccountContact.Contact.Identity.FederalTaxID));
                // Birthdate joins the criteria only when it differs from the null default date;
                // string fields join only when non-blank.
                if(!(objAccountContact.Contact.Identity.Birthdate.Equals(NullDefault.DateTimeDefault)))
                    dbOpColl.Add(new IDOperativeByCommonID("Resources", "ContactIdentity.Birthdate", ComparisonOperator.Equals, 
                        objAccountContact.Contact.Identity.Birthdate));

                // Limits the lookup to the system's unpaged maximum, so at most that many
                // candidates are compared.
                objContactIdentityCollection.MaxRecords = ServerApplication.SysConfig.MaximumUnPagedLookups;

                // All criteria are combined into one load; a contact with only a last name entered
                // matches every identity with that last name.
                result += objContactIdentityCollection.Load(dbOpColl);

                // When a match exists the contact takes over an existing identity; with no match
                // the else branch adds the contact's current identity as a new record.
                if (!(result.IsNoDataFound) && objContactIdentityCollection.Count > ConstNumbers.Zero)
                {
                    // set current component identitykey to match found identity

                    // check if current component idkey is already in the collection
                    int iCurrentIdentityKey = objAccountContact.Contact.Identity.IdentityKey;
                    // If the current identity key is greater than 1 and appears among the matches,
                    // that identity is reloaded by its own key, so an identity already in use
                    // stays in use.
                    if (iCurrentIdentityKey > 1 && objContactIdentityCollection.Cast<IContactIdentity>().FirstOrDefault(x => x.IdentityKey == iCurrentIdentityKey) != null)
                    {
                        // load up selected spec value
                        result += objAccountContact.Contact.Identity.LoadByKey();
                    }
                    else
                    {
                        // no? then set to new value and load up selected spec value
                        foreach (IContactIdentity oIdentity in objContactIdentityCollection)
                        {
                            // Otherwise the first match in collection order wins: its key is
                            // copied in and loaded, and the break stops after one.
                            objAccountContact.Contact.Identity.IdentityKey = oIdentity.IdentityKey;
                            result += objAccountContact.Contact.Identity.LoadByKey();
                            break;
                        }
                    }
                }
                else
                {
                    // add new contact identity
                    result += objAccountContact.Contact.Identity.AddContactIdentity();
                }
            }
            return result;
        }

        /// <summary>
        /// Validate Contact component 
        /// </summary>
        public Result ValidateContact(ref IAccountContact objAccountContact)
        {
            // Saves the contact through SaveValidContact, which reports through its ref arguments
            // whether the flag came back set and which contact key to use. Unset: the result goes
            // back to the caller. Set: the key is kept in state and the user is asked to load that
            // contact.
            Result result = Result.Success;
            // if there are matching identities..
            bool bIsNewContact = false;
            // The key starts at 1 and is replaced by whatever SaveValidContact writes through the
            // ref argument.
            int intContactKey = 1;
            result += objAccountContact.Contact.SaveValidContact("Y", ref bIsNewContact, ref intContactKey);
            // With the flag unset, the information string is built and the modal window closes
            // with it.
            if (!bIsNewContact)
            {
                // return back to caller all AccountContact information   
                result += SendNewContactInformation(objAccountContact);
            }
            else
            {
                // The key is kept in session state because the answer arrives on a later request
                // in OnConfirmUpdateContact.
                this.SaveStateValue(m_SVDuplicateContactKey, intContactKey);
                // as user to confirm loading of matching contact
                string sMessage = "CONFIRMTOLOADEXISTINGCONTACT";
                // The message text starts as its resource key and is replaced by the localized
                // string when it loads.
                result += ServerApplication.Strings.LoadLocalString(ref sMessage, this, "CONFIRMTOLOADEXISTINGCONTACT");
                result += OpenMessageBox(sMessage, CmdShowMessageBox.MessageBoxType.OKCancel, OnConfirmUpdateContact, CmdShowMessageBox.MessageBoxButton.YesNo);
            }
            return result;
        }

        /// <summary>   
        /// Method used to raise Update Existing Contact Information message on Create Button.
        /// </summary>
        public Result OnConfirmUpdateContact(params object[] p_objInput)
        {
            // Callback for the duplicate-contact question. On "YES", ignoring case, and a stored
            // key greater than 1, it loads that contact, clears the stored key, refreshes the
            // seasonal boxes and closes the window with the contact's information.
            Result result = Result.Success;

            // A missing or null answer returns Success without touching state.
            if (p_objInput.Length > 0 && p_objInput[0] != null)
            {
                IAccountContact objAccountContact = CompList.GetByID(m_ACCOUNTCONTACT) as IAccountContact;
                if (objAccountContact != null)
                {
                    object oContactKey = GetStateValue(m_SVDuplicateContactKey);
                    if (oContactKey != null)
                    {
                        int iContactKey = ConvertObject.CastToInt(oContactKey);
                        // Any other answer, or a stored key of 1 or less, leaves the stored key in
                        // state and the window open.
                        if (ConvertObject.CastToString(p_objInput[0]).ToUpper().Equals("YES") && iContactKey > 1)
                        {
                            // loads up the existing contact
                            objAccountContact.Contact.ContactKey = iContactKey;
                            result += objAccountContact.Contact.LoadByKey();
                            // The stored key is cleared only on the accepted path, after the
                            // contact has been loaded.
                            ClearStateValue(m_SVDuplicateContactKey);
                            result += DisplaySeasonalEffectiveDates(objAccountContact.Contact);
                            // return back to caller all AccountContact information   
                            result += SendNewContactInformation(objAccountContact);
                        }
                    }
                }
                else
                {
                    result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                                         "AccountContact component is NULL in OnConfirmUpdateContact");
                }
            }
            return result;
        }

        #endregion

        #region Tab Events

        /// <summary>
        /// This method is needed to refresh the grid on the search page.
        /// </summary>
        public Result DummyTabFill(params object[] keys)
        {
            // Returns Success without doing anything; it serves as a handler whose call alone lets
            // the page refresh the search grid.
            Result result = Result.Success;
            return result;
        }

        /// <summary>
        /// Handles the Search Tab method.
        /// </summary>
        public Result OnClickSearchTab(params object[] p_ContactDetail)
        {
            // Fills the search tab from its user control, using the first argument as the tab ID,
            // then sets the navigation buttons for searching. The first argument must be present
            // or indexing it throws.
            Result result = Result.Success;
            result += FillTab(VContext.SourceID, ConvertObject.CastToString(p_ContactDetail[0]), PagePath + "/" + m_ASCX_SearchContacts);
            if (result.IsSuccess)
            {
                // Search is shown and enabled; Select is shown but disabled until
                // onClickSelectRecord enables it; Save is disabled while searching.
                result += AddCommand(new CmdSetInternalButtonVisible("nbContactDetail", "btnSearch", true));
                result += AddCommand(new CmdSetInternalButtonDisabled("nbContactDetail", "btnSearch", false));
                result += AddCommand(new CmdSetInternalButtonVisible("nbContactDetail", "btnSelect", true));
                result += AddCommand(new CmdSetInternalButtonDisabled("nbContactDetail", "btnSelect", true));
                result += AddCommand(new CmdSetInternalButtonDisabled("nbContactDetail", "btnSave", true));
            }
            return result;
        }
        /// <summary>
        ///  Participants and their roles grid is double clicked
        /// </summary> 
        public Result OnClickSelectGrid()
        {
            // Double-clicking a grid row does the same as pressing Select.
            Result result = Result.Success;
            result += OnClickSelectedContact();
            return result;
        }
        /// <summary>
        /// Enables the Select Button when the Row is selected in the GridPanel for Contact Search
        /// </summary>  
        public Result onClickSelectRecord()
        {
            // Called when a search grid row is selected; only enables the Select button and
            // changes no data.
            Result result = Result.Success;

            result += AddCommand(new CmdSetInternalButtonDisabled("nbContactDetail", "btnSelect", false));
            return result;
        }

        /// <summary>
        /// Handles the Select Button method.
        /// </summary>
        public Result OnClickSelectedContact()
        {
            // Loads the contact selected in the search grid together with its identity, switches
            // to the Contact Information tab and sets the buttons for editing. When the grid is
            // not found it returns Success and changes nothing.
            Result result = Result.Success;
            // get the grid component
            GridState objGridState = GetControlValue(GetDecoratedName("grdContacts")) as GridState;
            IAccountContact objAccountContact = CompList.GetByID(m_ACCOUNTCONTACT) as IAccountContact;
            if (objGridState != null)
            {
                // The selected grid key becomes the contact key; both the contact and its identity
                // are then loaded by their keys.
                objAccountContact.Contact.ContactKey = ConvertObject.CastToInt(objGridState.SelectedKey);
                // load information up
                result += objAccountContact.Contact.LoadByKey();
                result += objAccountContact.Contact.Identity.LoadByKey();

                // The tab is switched by its caption, so the caption text must match the tab as
                // shown.
                result += AddCommand(new CmdSetCurrentTab("tbContactDetail", "Contact Information"));

                if(result.IsSuccess)
                {
                    // Buttons are switched only when the loads and tab change succeeded: Search
                    // hidden and disabled, Select shown and enabled, Save enabled, focus on the
                    // last-name box, rebate history link shown.
                    result += AddCommand(new CmdSetInternalButtonVisible("nbContactDetail", "btnSearch", false));
                    result += AddCommand(new CmdSetInternalButtonDisabled("nbContactDetail", "btnSearch", true));
                    result += AddCommand(new CmdSetInternalButtonVisible("nbContactDetail", "btnSelect", true));
                    result += AddCommand(new CmdSetInternalButtonDisabled("nbContactDetail", "btnSelect", false));
                    result += AddCommand(new CmdSetInternalButtonDisabled("nbContactDetail", "btnSave", false));
                    result += AddCommand(new CmdSetFocus(GetDecoratedName("ebLastName")));
                    result += AddCommand(new CmdSetControlAttribute(GetDecoratedName("lblShowRebateHistory"), "Visible", true));
                }
            }
            return result;
        }

        /// <summary>
        /// Handles the Comments Tab method.
        /// </summary>
        public Result OnClickCommentsTab(params object[] p_ContactDetail)
        {
            // Sets the editing button layout, with Search and Select hidden and Save enabled, and
            // then fills the comments tab; the buttons change even if filling the tab fails.
            Result result = Result.Success;
            result += AddCommand(new CmdSetInternalButtonVisible("nbContactDetail", "btnSearch", false));
            result += AddCommand(new CmdSetInternalButtonDisabled("nbContactDetail", "btnSearch", true));
            result += AddCommand(new CmdSetInternalButtonVisible("nbContactDetail", "btnSelect", false));
            result += AddCommand(new CmdSetInternalButtonDisabled("nbContactDetail", "btnSelect", true));
            result += AddCommand(new CmdSetInternalButtonDisabled("nbContactDetail", "btnSave", false));
            result += FillTab(VContext.SourceID, ConvertObject.CastToString(p_ContactDetail[0]), PagePath + "/" + m_ASCX_Comments);
            return result;
        }

        /// <summary>
        /// Handles theAContactTab Method.
        /// </summary>
        public Result OnClickAContactTab(params object[] p_ContactDetail)
        {
            // Only sets the editing button layout; no tab content is loaded.
            Result result = Result.Success;
            result += AddCommand(new CmdSetInternalButtonVisible("nbContactDetail", "btnSearch", false));
            result += AddCommand(new CmdSetInternalButtonDisabled("nbContactDetail", "btnSearch", true));
            result += AddCommand(new CmdSetInternalButtonVisible("nbContactDetail", "btnSelect", false));
            result += AddCommand(new CmdSetInternalButtonDisabled("nbContactDetail", "btnSelect", true));
            result += AddCommand(new CmdSetInternalButtonDisabled("nbContactDetail", "btnSave", false));
            return result;
        }

        /// <summary>
        /// Handles the Contact Information Tab method.
        /// </summary>
        public Result OnClickContactInformationTab(params object[] p_ContactDetail)
        {
            // Fills the contact information tab and applies the editing button layout only when
            // filling succeeded.
            Result result = Result.Success;
            result += FillTab(VContext.SourceID, ConvertObject.CastToString(p_ContactDetail[0]), PagePath + "/" + m_ASCX_ContactInfo);
            if (result.IsSuccess)
            {
                result += AddCommand(new CmdSetInternalButtonVisible("nbContactDetail", "btnSearch", false));
                result += AddCommand(new CmdSetInternalButtonDisabled("nbContactDetail", "btnSearch", true));
                result += AddCommand(new CmdSetInternalButtonVisible("nbContactDetail", "btnSelect", false));
                result += AddCommand(new CmdSetInternalButtonDisabled("nbContactDetail", "btnSelect", true));
                result += AddCommand(new CmdSetInternalButtonDisabled("nbContactDetail", "btnSave", false));
            }
            return result;
        }

        /// <summary>
        /// Handles Seasonal Information Tab method.
        /// </summary>
        public Result OnClickSeasonalInformationTab(params object[] p_ContactDetail)
        {
            // Fills the seasonal tab, sets the editing buttons, then writes the contact's seasonal
            // dates into the newly loaded boxes.
            Result result = Result.Success;
            result += FillTab(VContext.SourceID, ConvertObject.CastToString(p_ContactDetail[0]), PagePath + "/" + m_ASCX_SeasonalInfo);
            result += AddCommand(new CmdSetInternalButtonVisible("nbContactDetail", "btnSearch", false));
            result += AddCommand(new CmdSetInternalButtonDisabled("nbContactDetail", "btnSearch", true));
            result += AddCommand(new CmdSetInternalButtonVisible("nbContactDetail", "btnSelect", false));
            result += AddCommand(new CmdSetInternalButtonDisabled("nbContactDetail", "btnSelect", true));
            result += AddCommand(new CmdSetInternalButtonDisabled("nbContactDetail", "btnSave", false));
            // The dates are shown only when the fill and button commands all succeeded, because
            // the boxes exist only once the tab is loaded.
            if (result.IsSuccess)
            {
                IAccountContact objAccountContact = CompList.GetByID(m_ACCOUNTCONTACT) as IAccountContact;
                if (objAccountContact != null)
                {
                    result += DisplaySeasonalEffectiveDates(objAccountContact.Contact);
                }
                else
                {
                    result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                                         "AccountContact component is null in SwapSeasonalInformation");
                }
            }
            return result;
        }

        /// <summary>
        /// Handles Entitlement Tab method.
        /// </summary>
        public Result OnClickEntitlementTab(params object[] p_ContactDetail)
        {
            // Loads the entitlement setup link control into the tab and resets both the verify and
            // expire labels to their default, no-details state.
            Result result = Result.Success;

            // The control path starts with "/", so it is appended to PagePath without a separator.
            result += FillTab(VContext.SourceID, ConvertObject.CastToString(p_ContactDetail[0]), PagePath + m_ENTITLEMENTSETUPLINKAscx);
            if (result.IsSuccess)
            {
                result += RenderPageControls(false, ConstString.Verify, NullDefault.StringDefault);
                result += RenderPageControls(false, ConstString.Expire, NullDefault.StringDefault);
            }

            return result;
        }

        /// <summary>
        /// Handles Entitlement Setup Link method.
        /// </summary>
        public Result OnClickSetupEntitlement()
        {
            Result result = Result.Success;
            // Replaces the entitlement tab's content with the full entitlement control, addressed
            // by the fixed tab strip and tab IDs rather than the event source.
            result += FillTab("tbContactDetail", "tbEntitlement", PagePath + m_ENTITLEMENTTABPAGEAscx);
            if (result.IsSuccess)
            {
                IAccountContact objAccountContact = CompList.GetByID(m_ACCOUNTCONTACT) as IAccountContact;
                if (objAccountContact != null)
                {
                    // The rebate formula grid is filled from the account contact's eight
                    // entitlement values once the control is on the page.
                    result += PopulateRebateFormulaGrid(objAccountContact);
                }
                else
                {
                    result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                                         "AccountContact component is Null in OnClickSetupEntitlement().");
                }

                if (result.IsSuccess)
                {
                    // An empty display type resets both verify and expire labels to their
                    // defaults.
                    result += RenderPageControls(false, NullDefault.StringDefault, NullDefault.StringDefault);
                }
            }
            return result;
        }

        /// <summary>
        /// Handles Verify / Modify Entitlement Number link method.
        /// </summary>
        public Result OnClickVerifyModifyEntitlementNumber()
        {
            // Opens the verify-entitlement child applet with the entitlement contact's key and
            // current verified date; the chosen date comes back through
            // OnCloseVerifyModifyEntitlementNumber.
            Result result = Result.Success;
            IEntitlementContact objEntitlementContact = CompList.GetByID(m_ENTITLEMENTCONTACT) as IEntitlementContact;
            if (objEntitlementContact != null)
            {
                result += CallChildApplet(m_ACCOUNTCONTACTSVERIFYENTITLEMENTApplet, OnCloseVerifyModifyEntitlementNumber,
                                          objEntitlementContact.EntitlementContactKey,
                                          objEntitlementContact.VerifiedDate);
            }
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                                     "EntitlementContact component is Null in OnClickVerifyModifyEntitlementNumber().");
            }
            return result;
        }

        /// <summary>
        /// Close handler from Verify Entitlement popup.
        /// </summary>
        public Result OnCloseVerifyModifyEntitlementNumber(params object[] p_objValues)
        {
            // Close handler for the verify popup: expects a DateTime as the first argument, stores
            // it as the verified date and switches the labels to show it. An empty argument list
            // leaves everything unchanged.
            Result result = Result.Success;
            if (p_objValues.Length > 0)
            {
                IEntitlementContact objEntitlementContact = CompList.GetByID(m_ENTITLEMENTCONTACT) as IEntitlementContact;
                if (objEntitlementContact != null)
                {
                    string sLabelText = NullDefault.StringDefault;

                    // The direct cast throws if the child returns something other than a DateTime
                    // first.
                    objEntitlementContact.VerifiedDate = (DateTime) p_objValues[0];
                    // The label text is the localized verified-on string formatted with the date
                    // in the current culture's short date form.
                    sLabelText = LoadLocalString(m_VERIFIEDON, new string[] {ConvertObject.CastToString(objEntitlementContact.VerifiedDate.ToShortDateString())});

                    // Hides the default verify link and shows the verified-on label, modify and
                    // clear links.
                    result += ManageVerifyControlsVisibility(false, true, sLabelText);
                }
                else
                {
                    result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                                         "EntitlementContact component is Null in OnCloseVerifyModifyEntitlementNumber().");
                }
            }
            return result;
        }

        /// <summary>
        /// Handles Clear Entitlement Number link method.
        /// </summary>
        public Result OnClickClearEntitlementNumber()
        {
            // Resets the verified date to the null default and returns the labels to the default
            // verify link.
            Result result = Result.Success;
            IEntitlementContact objEntitlementContact = CompList.GetByID(m_ENTITLEMENTCONTACT) as IEntitlementContact;
            if (objEntitlementContact != null)
            {
                objEntitlementContact.VerifiedDate = NullDefault.DateTimeDefault;

                result += ManageVerifyControlsVisibility(true, false, NullDefault.StringDefault);
            }
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                                     "EntitlementContact component is Null in OnClickClearEntitlementNumber().");
            }
            return result;
        }

        /// <summary>
        /// Handles Expire link method.
        /// </summary>
        public Result OnClickExpire()
        {
            // Opens the expire-reason child applet with the entitlement contact's key, current
            // expire date and reason code; the result returns through OnCloseExpire.
            Result result = Result.Success;
            IEntitlementContact objEntitlementContact = CompList.GetByID(m_ENTITLEMENTCONTACT) as IEntitlementContact;
            if (objEntitlementContact != null)
            {
                result += CallChildApplet(m_ACCOUNTCONTACTSEXPIREREASONApplet, OnCloseExpire,
                                          objEntitlementContact.EntitlementContactKey,
                                          objEntitlementContact.ExpireDate,
                                          objEntitlementContact.EntitlementExpireReason.Code);
            }
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                                     "EntitlementContact component is Null in OnClickExpire().");
            }
            return result;
        }

        /// <summary>
        /// Handles Clear Expire link method.
        /// </summary>
        public Result OnClickClearExpire()
        {
            // Clears both the expire date and the reason code, then returns the expire labels to
            // their default link.
            Result result = Result.Success;
            IEntitlementContact objEntitlementContact = CompList.GetByID(m_ENTITLEMENTCONTACT) as IEntitlementContact;
            if (objEntitlementContact != null)
            {
                objEntitlementContact.ExpireDate = NullDefault.DateTimeDefault;
                objEntitlementContact.EntitlementExpireReason.Code = NullDefault.StringDefault;
                result += ManageExpireControlsVisibility(true, false, NullDefault.StringDefault);
            }
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                                     "EntitlementContact component is Null in OnClickClearExpire().");
            }
            return result;
        }

        /// <summary>
        /// Close handler for the Entitlement Expire popup.
        /// </summary>
        public Result OnCloseExpire(params object[] p_objValues)
        {
            // Close handler for the expire popup: expects the expire date at index 0 and the
            // reason code at index 1. With a single argument, reading index 1 throws.
            Result result = Result.Success;
            if (p_objValues.Length > 0)
            {
                IEntitlementContact objEntitlementContact = CompList.GetByID(m_ENTITLEMENTCONTACT) as IEntitlementContact;
                if (objEntitlementContact != null)
                {
                    objEntitlementContact.ExpireDate = (DateTime) p_objValues[0];
                    objEntitlementContact.EntitlementExpireReason.Code = ConvertObject.CastToString(p_objValues[1]);
                    string sLabelText = NullDefault.StringDefault;
                    // The localized expired-on text takes two arguments: the short date, then the
                    // reason code.
                    sLabelText =
                        LoadLocalString(m_EXPIREDON,
                                        new string[]
                                            {
                                                ConvertObject.CastToString(objEntitlementContact.ExpireDate.ToShortDateString()),
                                                objEntitlementContact.EntitlementExpireReason.Code
                                            });
                    // Hides the default expire link and shows the expired-on label with its modify
                    // and clear links.
                    result += ManageExpireControlsVisibility(false, true, sLabelText);
                }
                else
                {
                    result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                                         "EntitlementContact component is Null in OnCloseExpire().");
                }
            }
            return result;
        }

        /// <summary>
        /// Handles the Entitlement Type handler.
        /// </summary>
        public Result OnClickEntitlementTypePopup()
        {
            // Opens the generic search window with two flags set; the chosen row reaches
            // OnCloseEntitlementTypePopup.
            Result result = Result.Success;
            result += OpenGenericSearchWindow(OnCloseEntitlementTypePopup, true,true);
            return result;
        }

        /// <summary>
        /// Close hanlder for the Entitlement Type popup search.
        /// </summary>
        public Result OnCloseEntitlementTypePopup(params object[] p_objGState)
        {
            // Takes the entitlement type code from the second cell (index 1) of the first selected
            // row. A GridState with no selected rows makes SelectedRows[0] throw.
            Result result = Result.Success;
            if (p_objGState != null && p_objGState.Length > 0)
            {
                GridState objGridState = p_objGState[0] as GridState;
                if (objGridState != null)
                {
                    IEntitlementContact objEntitlementContact =
                        CompList.GetByID(m_ENTITLEMENTCONTACT) as IEntitlementContact;
                    if (objEntitlementContact != null)
                    {
                        // Only the code is set; ValidateEntitlementContactInputs later looks up
                        // the type by this code and fills in its key.
                        objEntitlementContact.EntitlementType.Code =
                            ConvertObject.CastToString(objGridState.SelectedRows[0].Cells[1].Value);
                    }
                    else
                    {
                        result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                                             "EntitlementContact component is Null in OnCloseEntitlementTypePopup().");
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Invoked when the Show Rebate History link is clicked.
        /// </summary>
        public Result OnClickShowRebateHistory()
        {
            // Opens the rebate history child applet for the entitlement contact's identity key,
            // with no close handler.
            Result result = Result.Success;
            IEntitlementContact objEntitlementContact = CompList.GetByID(m_ENTITLEMENTCONTACT) as IEntitlementContact;
            if (objEntitlementContact != null)
            {
                result += CallChildApplet(m_MANAGEREBATEHISTORYApplet, null, objEntitlementContact.Identity.IdentityKey);
            }
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                                     "EntitlementContact component is Null in OnClickShowRebateHistory().");
            }
            return result;
        }

        /// <summary>
        /// Invoked when the Entitlement Rebate Formula record changes.
        /// </summary>
        public Result OnChangeRebateFormulaRecord()
        {
            // Copies an edited cell of the rebate formula grid back to the account contact: the
            // field name column names the property and the value column gives the value.
            Result result = Result.Success;
            GridState objGridState = GetControlValueContaining(m_ENTITLEMENTGrid) as GridState;
            if (objGridState != null)
            {
                IAccountContact objAccountContact = CompList.GetByID(m_ACCOUNTCONTACT) as IAccountContact;
                if (objAccountContact != null)
                {

                    // Only the first updated row is applied; the names come from
                    // PopulateRebateFormulaGrid, so they are EntitlementValue1 to
                    // EntitlementValue8 and the values are converted to double.
                    result += objAccountContact.SetProperty(ConvertObject.CastToString(objGridState.UpdatedRows[0].Cells["gcFieldName"].Value),
                                                            ConvertObject.CastToDouble(objGridState.UpdatedRows[0].Cells["gcValue"].Value));
                }
                else
                {
                    result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                                         "AccountContact component is NULL in OnChangeRebateFormulaRecord().");
                }
            }
            return result;
        }
        #endregion

        #region Helper Functions

        /// <summary>
        /// Loads a second copy of the contact by key and reports, through the out flag, whether the
        /// given contact's address fields match the stored ones. The given fields are trimmed
        /// before comparing, the stored ones are not.
        /// </summary>
        private Result CheckOriginalContactAddress(IContact p_objContact, out bool p_bIsOriginalContactAddress)
        {
            Result result = Result.Success;
            bool bIsOriginalContactAddress = false;
            // A separate component is used so the loaded data does not overwrite the contact being
            // edited.
            IContact objContact = NewComponent(m_CONTACTMoniker, CurrentUser) as IContact;
            if (objContact != null)
            {
                objContact.ContactKey = p_objContact.ContactKey;
                result += objContact.LoadByKey();
                if (result.IsSuccess)
                {
                    // The flag is set only when a record was found and all six fields match
                    // exactly, case included; one differing field leaves it false.
                    if (!result.IsNoDataFound &&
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
                    result += new Result(this, ResultCodesApplet.FAILEDLoad, ResultSeverity.Error,
                                         "Contact load FAILED in CheckOriginalContactAddress");
                }
            }
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                                     "Contact component is NULL in CheckOriginalContactAddress");
            }
            p_bIsOriginalContactAddress = bIsOriginalContactAddress;
            return result;
        }

        /// <summary>
        /// Clears the account contact but keeps its identity: the identity is copied into a new
        /// component, the account contact is cleared, and the identity is copied back.
        /// </summary>
        private Result ClearContactDetails(IAccountContact p_objAccountContact)
        {
            Result result = Result.Success;
            IContactIdentity objNewIdentity =
                NewComponent(m_CONTACTIDENTITYMoniker, CurrentUser) as IContactIdentity;
            if (objNewIdentity != null)
            {
                // Each step runs only if the previous one succeeded, so a failed copy leaves the
                // account contact uncleared.
                result += objNewIdentity.CopyFrom(p_objAccountContact.Contact.Identity);
                if (result.IsSuccess)
                {
                    result += p_objAccountContact.Clear();
                    if (result.IsSuccess)
                    {
                        result += p_objAccountContact.Contact.Identity.CopyFrom(objNewIdentity);
                    }
                }
            }
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                                     "ContactIdentity component is NULL in ClearContactDetails");
            }
            return result;
        }

        /// <summary>
        /// Builds the string returned to the caller when the window closes; the entitlement part is
        /// appended only when GetEntitlementValues succeeds.
        /// </summary>
        private void CreateContactInformationString(IAccountContact p_objAccountContact,
                                                    out string p_sContactInformation)
        {
            string sContactInformation = NullDefault.StringDefault;
            string sEntitlementValues = NullDefault.StringDefault;

            // The string sent to the caller is bar-separated in this order: contact key, capacity
            // code, from date, to date, percentage, then the eight entitlement values. Dates use
            // the MM/dd/yyyy pattern with "/" whatever the culture. The caller splits on position,
            // so the order must not change.
            sContactInformation = p_objAccountContact.Contact.ContactKey + ConstString.Bar +
                                  p_objAccountContact.Capacity.Code + ConstString.Bar +
                                  p_objAccountContact.CapacityFromDateTime.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture) + ConstString.Bar +
                                  p_objAccountContact.CapacityToDateTime.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture) + ConstString.Bar +
                                  p_objAccountContact.EntitlementPercentage;
            Result result = Result.Success;

            // GetEntitlementValues ends its string with a bar, so the complete string ends with an
            // empty last field.
            result += GetEntitlementValues(p_objAccountContact, out sEntitlementValues);

            if (result.IsSuccess)
            {
                sContactInformation = sContactInformation + ConstString.Bar + sEntitlementValues;
            }
            p_sContactInformation = sContactInformation;
        }

        /// <summary>
        /// Loads a localized message by resource key and shows it either in a message box, when the
        /// control ID equals the empty default, or as a validation message on that control. A
        /// failed show or load adds a FAILEDLoad error.
        /// </summary>
        private Result DisplayMessage(string p_strMsgID, string p_strControlID)
        {
            Result result = Result.Success;
            string strLocalMessage = p_strMsgID;
            result += ServerApplication.Strings.LoadLocalString(ref strLocalMessage, this, p_strMsgID);
            if (result.IsSuccess)
            {
                // The message text starts as the resource key and is replaced by the localized
                // text when loading succeeds.
                if (p_strControlID.Equals(NullDefault.StringDefault))
                {
                    result += OpenMessageBox(strLocalMessage, CmdShowMessageBox.MessageBoxType.OK);
                }
                else
                {
                    result += AddCommand(new CmdSetValidationMsg(p_strControlID, strLocalMessage));
                }

                if (!result.IsSuccess)
                {
                    result += new Result(this, ResultCodesApplet.FAILEDLoad, ResultSeverity.Error,
                                         "Display Message failed in DisplayMessage.");
                }
            }
            else
            {
                // A failed resource load shows nothing and returns the load error plus FAILEDLoad.
                result += new Result(this, ResultCodesApplet.FAILEDLoad, ResultSeverity.Error,
                                     "Unable to read resource file in DisplayMessage.");
            }
            return result;
        }

        /// <summary>
        /// Writes the contact's seasonal from and to dates into the page boxes as month and day, or
        /// blanks them when a date holds the null default. Server controls found with FindControl
        /// are set directly; otherwise the value is pushed through SetControlValueContaining.
        /// </summary>
        private Result DisplaySeasonalEffectiveDates(IContact p_objContact)
        {
            Result result = Result.Success;
            // FindControl gives the server-side edit box when it is part of the current page; a
            // null here means the box is reached only through the Containing helpers.
            EditBox ebSeasonalFromDate = FindControl(m_SeasonalFromDateEditBox) as EditBox;
            object oSeasonalFromDate;
            if (ebSeasonalFromDate != null)
            {
                // The "MM/dd" format drops the year and uses the current culture's date separator,
                // and parsing such text with the invariant culture fills in the current year.
                if (p_objContact.SeasonalEffectiveFrom != NullDefault.DateTimeDefault)
                {
                    ebSeasonalFromDate.Text = p_objContact.SeasonalEffectiveFrom.ToString("MM/dd");
                }
                else
                {
                    ebSeasonalFromDate.Text = NullDefault.StringDefault;
                }
            }
            else
            {
                // When neither path finds the box, nothing is written and the result stays
                // Success.
                oSeasonalFromDate = GetControlValueContaining(m_SeasonalFromDateEditBox);
                if (oSeasonalFromDate != null)
                {
                    if (p_objContact.SeasonalEffectiveFrom != NullDefault.DateTimeDefault)
                    {
                        result += SetControlValueContaining(m_SeasonalFromDateEditBox,
                                                            p_objContact.SeasonalEffectiveFrom.ToString("MM/dd"));
                    }
                    else
                    {
                        result += SetControlValueContaining(m_SeasonalFromDateEditBox, NullDefault.StringDefault);
                    }
                }
            }
            // The to date is written only when writing the from date succeeded.
            if (result.IsSuccess)
            {
                EditBox ebSeasonalToDate = FindControl(m_SeasonalToDateEditBox) as EditBox;
                if (ebSeasonalToDate != null)
                {
                    if (p_objContact.SeasonalEffectiveTo != NullDefault.DateTimeDefault)
                    {
                        ebSeasonalToDate.Text = p_objContact.SeasonalEffectiveTo.ToString("MM/dd");
                    }
                    else
                    {
                        ebSeasonalToDate.Text = NullDefault.StringDefault;
                    }
                }
                else
                {
                    object oSeasonalToDate = GetControlValueContaining(m_SeasonalToDateEditBox);
                    if (oSeasonalToDate != null)
                    {
                        if (p_objContact.SeasonalEffectiveTo != NullDefault.DateTimeDefault)
                        {
                            result += SetControlValueContaining(m_SeasonalToDateEditBox,
                                                                p_objContact.SeasonalEffectiveTo.ToString("MM/dd"));
                        }
                        else
                        {
                            result += SetControlValueContaining(m_SeasonalToDateEditBox, NullDefault.StringDefault);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Builds the bar-separated contact information and closes the modal window with it, which
        /// ends this applet's work for the caller.
        /// </summary>
        private Result SendNewContactInformation(IAccountContact p_objAccountContact)
        {
            Result result = Result.Success;
            string sContactInformation = NullDefault.StringDefault;
            CreateContactInformationString(p_objAccountContact, out sContactInformation);

            result += CloseModalView(true, sContactInformation);

            return result;
        }

        /// <summary>
        /// Sets the initial navigation state: Save and Select disabled, Search visible and enabled.
        /// When the navigation bar is not found nothing changes and the result is Success.
        /// </summary>
        private Result SetNavigationBarOnLoad()
        {
            Result result = Result.Success;
            NavigationBar nvbNavigationBar = FindControl("nbContactDetail") as NavigationBar;
            if (nvbNavigationBar != null)
            {
                Button btnSave = FindControl("btnSave") as Button;
                Button btnSelect = FindControl("btnSelect") as Button;
                if (btnSave != null)
                {
                    // Select is disabled together with Save, inside the check on Save alone.
                    btnSave.Enabled = false;
                    btnSelect.Enabled = false;
                }
                else
                {
                    result += new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Error,
                                         "btnPrevious Control NOT FOUND in SetNavigationBarOnLoad");
                }
                // Search is set only when the Save button was found.
                if (result.IsSuccess)
                {
                    Button btnSearch = FindControl("btnSearch") as Button;
                    if (btnSearch != null)
                    {
                        btnSearch.Visible = true;
                        btnSearch.Enabled = true;
                    }
                    else
                    {
                        result += new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Error,
                                             "btnNext Control NOT FOUND in SetNavigationBarOnLoad");
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Re-reads both seasonal boxes into the contact before saving, and reports through the out
        /// flag whether every non-empty entry parsed. Empty boxes set the date to the null default,
        /// and boxes that are not found leave the contact's date untouched.
        /// </summary>
        private Result SetValidSeasonalEffectiveDates(IContact p_objContact, out bool p_bIsValidEffectiveDates)
        {
            Result result = Result.Success;
            bool bIsValidEffectiveDates = true;

            object oSeasonalFromDate = GetControlValueContaining(m_SeasonalFromDateEditBox);
            // Only a found box resets the date, so a save made while the seasonal tab is not
            // loaded keeps the dates already on the contact.
            if (oSeasonalFromDate != null)
            {
                p_objContact.SeasonalEffectiveFrom = NullDefault.DateTimeDefault;
                if (ConvertObject.CastToString(oSeasonalFromDate) != NullDefault.StringDefault)
                {
                    try
                    {
                        p_objContact.SeasonalEffectiveFrom = Convert.ToDateTime(oSeasonalFromDate, System.Globalization.CultureInfo.InvariantCulture).Date;
                    }
                    catch
                    {
                        // A failed parse clears the flag and shows the message next to the box;
                        // the date stays at the null default set above.
                        bIsValidEffectiveDates = false;
                        result += DisplayMessage("InvalidSeasonalEffectiveDate", GetDecoratedName(m_SeasonalFromDateEditBox));
                    }
                }
            }
            // The to box is checked only when the result is still Success; DisplayMessage returns
            // success after showing a message, so a bad from date still lets the to date be
            // checked.
            if (result.IsSuccess)
            {
                object oSeasonalToDate = GetControlValueContaining(m_SeasonalToDateEditBox);
                if (oSeasonalToDate != null)
                {
                    p_objContact.SeasonalEffectiveTo = NullDefault.DateTimeDefault;
                    if (ConvertObject.CastToString(oSeasonalToDate) != NullDefault.StringDefault)
                    {
                        try
                        {
                            p_objContact.SeasonalEffectiveTo = Convert.ToDateTime(oSeasonalToDate, System.Globalization.CultureInfo.InvariantCulture).Date;
                        }
                        catch
                        {
                            bIsValidEffectiveDates = false;
                            result += DisplayMessage("InvalidSeasonalEffectiveDate", GetDecoratedName(m_SeasonalToDateEditBox));
                        }
                    }
                }
            }
            p_bIsValidEffectiveDates = bIsValidEffectiveDates;
            return result;
        }

        /// <summary>
        /// Checks the capacity range and the seasonal pair, shows a validation message for each
        /// problem found and returns false in the out flag if any check failed.
        /// </summary>
        private Result ValidateDateRange(IAccountContact p_objAccountContact, out bool p_bIsValidDateRange)
        {
            Result result = Result.Success;
            bool bIsValidDateRange = true;

            //Do not validate if the CapacityToDate is not entered
            if(p_objAccountContact.CapacityFromDateTime != NullDefault.DateTimeDefault &&
                p_objAccountContact.CapacityToDateTime != NullDefault.DateTimeDefault)
            {
                // With both capacity dates set, a from date after the to date fails; equal dates
                // pass, as does either date left empty on its own.
                if (p_objAccountContact.CapacityFromDateTime > p_objAccountContact.CapacityToDateTime)
                {
                    bIsValidDateRange = false;
                    result += DisplayMessage("InvalidCapacityToDate", GetDecoratedName("ebCapacityToDate"));
                }
            }
            else
            {
                // A to date without a from date fails; a from date without a to date passes.
                if (p_objAccountContact.CapacityFromDateTime == NullDefault.DateTimeDefault && p_objAccountContact.CapacityToDateTime != NullDefault.DateTimeDefault)
                {
                    bIsValidDateRange = false;
                    result += DisplayMessage("CapacityFromDateEmpty", GetDecoratedName("ebCapacityFromDate"));
                }
            }

            // The seasonal pair follows the same rule: a to date without a from date fails, and
            // the seasonal from and to dates are not compared with each other.
            if ((p_objAccountContact.Contact.SeasonalEffectiveFrom == NullDefault.DateTimeDefault) &&
                (p_objAccountContact.Contact.SeasonalEffectiveTo != NullDefault.DateTimeDefault))
            {
                bIsValidDateRange = false;
                result += DisplayMessage("SeasonalFromDateEmpty", GetDecoratedName(m_SeasonalFromDateEditBox));
            }
            p_bIsValidDateRange = bIsValidDateRange;
            return result;
        }

        /// <summary>
        /// Chooses which verify or expire label layout to show. Without details, the display type
        /// picks the verify defaults, the expire defaults, or both. With details, Verify or Expire
        /// shows that group's details with the given text, and any other type resets both groups.
        /// </summary>
        private Result RenderPageControls(bool p_bShowLabelDetails, string p_sDisplayType, string p_sLabelText)
        {
            Result result = Result.Success;

            // For example, a call without details and the Verify type hides only the verified-on,
            // modify and clear labels of the verify group, leaving the expire labels as they are.
            if (!p_bShowLabelDetails)
            {
                if (p_sDisplayType == ConstString.Verify)
                {
                    result += ManageVerifyControlsVisibility(true, false, NullDefault.StringDefault);
                }
                else if (p_sDisplayType == ConstString.Expire)
                {
                    result += ManageExpireControlsVisibility(true, false, NullDefault.StringDefault);
                }
                else
                {
                    result += ManageVerifyControlsVisibility(true, false, NullDefault.StringDefault);
                    result += ManageExpireControlsVisibility(true, false, NullDefault.StringDefault);
                }
            }
            else
            {
                if (p_sDisplayType == ConstString.Verify)
                {
                    result += ManageVerifyControlsVisibility(false, true, p_sLabelText);
                }
                else if (p_sDisplayType == ConstString.Expire)
                {
                    result += ManageExpireControlsVisibility(false, true, p_sLabelText);
                }
                else
                {
                    // Any other display type resets both groups even when details were asked for,
                    // so the label text is ignored.
                    result += ManageVerifyControlsVisibility(true, false, NullDefault.StringDefault);
                    result += ManageExpireControlsVisibility(true, false, NullDefault.StringDefault);
                }
            }

            return result;
        }

        /// <summary>
        /// Sets visibility for the verify group: the first flag shows the default verify link, the
        /// second shows the verified-on label and its modify and clear links. Each command is
        /// queued only when the previous one succeeded.
        /// </summary>
        private Result ManageVerifyControlsVisibility(bool p_bDefaultControl, bool p_bControlDetails,
                                                      string p_sLabelText)
        {
            Result result = Result.Success;

            // Each command is sent to the page as a control attribute, so the labels change on the
            // client without reloading the tab.
            result += this.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName(m_VERIFYENTITLEMENTNUMBERLabel),
                                                                 "Visible", p_bDefaultControl));
            if (result.IsSuccess)
            {
                result +=
                    this.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName(m_ENTITLEMENTNUMBERVERIFIEDONLabel),
                                                               "Visible", p_bControlDetails));
            }
            if (result.IsSuccess)
            {
                // The label text is written only when the details are shown; hiding them leaves
                // the old text in place.
                if (p_bControlDetails)
                {
                    result +=
                        this.AddCommand(new CmdSetControlValue(this.GetDecoratedName(m_ENTITLEMENTNUMBERVERIFIEDONLabel),
                                                               p_sLabelText));
                }
            }
            if (result.IsSuccess)
            {
                result +=
                    this.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName(m_MODIFYENTITLEMENTNUMBERLabel),
                                                               "Visible", p_bControlDetails));
            }
            if (result.IsSuccess)
            {
                result +=
                    this.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName(m_CLEARENTITLEMENTNUMBERLabel),
                                                               "Visible", p_bControlDetails));
            }

            return result;
        }

        /// <summary>
        /// Does for the expire group what ManageVerifyControlsVisibility does for the verify group,
        /// and then hides the rebate history link when the contact's identity key is 1 or less.
        /// </summary>
        private Result ManageExpireControlsVisibility(bool p_bDefaultControl, bool p_bControlDetails,
                                                      string p_sLabelText)
        {
            Result result = Result.Success;
            IAccountContact objAccountContact = CompList.GetByID(m_ACCOUNTCONTACT) as IAccountContact;
            result += this.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName(m_EXPIRELabel), "Visible",
                                                                 p_bDefaultControl));
            if (result.IsSuccess)
            {
                result += this.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName(m_EXPIREDONLabel), "Visible",
                                                                     p_bControlDetails));
            }
            if (result.IsSuccess)
            {
                if (p_bControlDetails)
                {
                    result +=
                        this.AddCommand(new CmdSetControlValue(this.GetDecoratedName(m_EXPIREDONLabel), p_sLabelText));
                }
            }
            if (result.IsSuccess)
            {
                result += this.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName(m_MODIFYEXPIRELabel),
                                                                     "Visible", p_bControlDetails));
            }
            if (result.IsSuccess)
            {
                result += this.AddCommand(new CmdSetControlAttribute(this.GetDecoratedName(m_CLEAREXPIRELabel), "Visible",
                                                                     p_bControlDetails));
            }
            // The link is only ever hidden here; showing it is done by OnClickSelectedContact.
            if (objAccountContact != null)
            {
                // An identity key of 1 or less hides the link, so a contact whose identity has no
                // key above 1 cannot open rebate history.
                if (objAccountContact.Contact.Identity.IdentityKey <= 1)
                {
                    result += AddCommand(new CmdSetControlAttribute(GetDecoratedName("lblShowRebateHistory"), "Visible",
                                                                    false));
                }
            }
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                                     "AccountContact component is Null in ManageExpireControlsVisibility().");
            }

            return result;
        }

        /// <summary>
        /// Builds a two-column table, field name as string and value as double, with one row per
        /// entitlement value, EntitlementValue1 to EntitlementValue8 in order, and adds it to the
        /// entitlement grid if the grid is on the page.
        /// </summary>
        private Result PopulateRebateFormulaGrid(IAccountContact p_objAccountContact)
        {
            Result result = Result.Success;
            System.Data.DataTable dtDataTable = new System.Data.DataTable();

            // The column names gcFieldName and gcValue are the cell names
            // OnChangeRebateFormulaRecord reads back, so they must match the grid's columns.
            System.Data.DataColumn dcFieldNameColumn = new System.Data.DataColumn();
            dcFieldNameColumn.DataType = System.Type.GetType("System.String");
            dcFieldNameColumn.ColumnName = "gcFieldName";
            dtDataTable.Columns.Add(dcFieldNameColumn);

            System.Data.DataColumn dcValueColumn = new System.Data.DataColumn();
            dcValueColumn.DataType = System.Type.GetType("System.Double");
            dcValueColumn.ColumnName = "gcValue";
            dtDataTable.Columns.Add(dcValueColumn);

            dtDataTable.Rows.Add(
                new object[] {"EntitlementValue1", p_objAccountContact.EntitlementValue1});
            dtDataTable.Rows.Add(
                new object[] {"EntitlementValue2", p_objAccountContact.EntitlementValue2});
            dtDataTable.Rows.Add(
                new object[] {"EntitlementValue3", p_objAccountContact.EntitlementValue3});
            dtDataTable.Rows.Add(
                new object[] {"EntitlementValue4", p_objAccountContact.EntitlementValue4});
            dtDataTable.Rows.Add(
                new object[] {"EntitlementValue5", p_objAccountContact.EntitlementValue5});
            dtDataTable.Rows.Add(
                new object[] {"EntitlementValue6", p_objAccountContact.EntitlementValue6});
            dtDataTable.Rows.Add(
                new object[] {"EntitlementValue7", p_objAccountContact.EntitlementValue7});
            dtDataTable.Rows.Add(
                new object[] {"EntitlementValue8", p_objAccountContact.EntitlementValue8});

            // When the grid is missing the table is discarded and the result stays Success.
            Grid objGrid = FindControl(m_ENTITLEMENTGrid) as Grid;
            if (objGrid != null)
            {
                result += objGrid.AddData(dtDataTable);
            }
            return result;
        }

        /// <summary>
        /// Loads the entitlement contacts for the account contact's identity key and copies the
        /// first one into the entitlement contact held in CompList, which is also returned through
        /// the out parameter.
        /// </summary>
        private Result LoadEntitlementContactRecord(IAccountContact p_objAccountContact,
                                                    out IEntitlementContact p_objEntitlementContact)
        {
            Result result = Result.Success;
            IEntitlementContactCollection objEntitlementContacts =
                NewComponent(m_ENTITLEMENTCONTACTSMoniker, CurrentUser) as IEntitlementContactCollection;
            IEntitlementContact objEntitlementContact =
                CompList.GetByID(m_ENTITLEMENTCONTACT) as IEntitlementContact;
            if (objEntitlementContacts != null && objEntitlementContact != null)
            {
                result +=
                    objEntitlementContacts.LoadEntitlementContacts(p_objAccountContact.Identity.IdentityKey);
                if (result.IsSuccess && objEntitlementContacts.Count > ConstNumbers.Zero)
                {
                    // Only the first record in collection order is used; with none found, the
                    // CompList component keeps its values.
                    result += objEntitlementContact.CopyFrom(objEntitlementContacts[0], true, false, false, false);
                }
            }
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                                     "EntitlementContact or EntitlementContactCollection component is NULL in LoadEntitlementContactRecord().");
            }
            // The out parameter is assigned on every path, and is null when the CompList lookup
            // failed.
            p_objEntitlementContact = objEntitlementContact;
            return result;
        }

        /// <summary>
        /// Sets the entitlement tab from a loaded entitlement contact: verified and expired details
        /// when those dates are set, default links otherwise, then fills the rebate formula grid.
        /// </summary>
        private Result RenderEntitlementTabControls(IAccountContact p_objAccountContact,
                                                    IEntitlementContact p_objEntitlementContact)
        {
            Result result = Result.Success;
            // The localized label gets the verified date in the current culture's short form.
            if (p_objEntitlementContact.VerifiedDate != NullDefault.DateTimeDefault)
            {
                string sLabelText = NullDefault.StringDefault;
                result += LoadLocalString(ref sLabelText, m_VERIFIEDON,
                                          new string[] {p_objEntitlementContact.VerifiedDate.ToShortDateString()});
                result += RenderPageControls(true, ConstString.Verify, sLabelText);
            }
            else
            {
                result += RenderPageControls(false, ConstString.Verify, NullDefault.StringDefault);
            }
            if (result.IsSuccess)
            {
                // The expire labels follow only when the verify step succeeded; their text
                // includes the date and reason code.
                if (p_objEntitlementContact.ExpireDate != NullDefault.DateTimeDefault)
                {
                    string sLabelText = NullDefault.StringDefault;
                    result += LoadLocalString(ref sLabelText, m_EXPIREDON,
                                              new string[]
                                                  {
                                                      p_objEntitlementContact.ExpireDate.ToShortDateString(),
                                                      p_objEntitlementContact.EntitlementExpireReason.Code
                                                  });
                    result += RenderPageControls(true, ConstString.Expire, sLabelText);
                }
                else
                {
                    result += RenderPageControls(false, ConstString.Expire, NullDefault.StringDefault);
                }
            }
            if (result.IsSuccess)
            {
                result += PopulateRebateFormulaGrid(p_objAccountContact);
            }
            return result;
        }

        /// <summary>
        /// Adds the entitlement contact as a new record through its Add method and returns that
        /// result.
        /// </summary>
        private Result SaveEntitlement(IEntitlementContact p_objEntitlementContact)
        {
            Result result = Result.Success;
            result += p_objEntitlementContact.Add();
            return result;
        }

        /// <summary>
        /// Checks the entered entitlement type, blocks an entitlement that would cover a second
        /// account when the type forbids that, and adds the entitlement record when everything is
        /// valid. The out flag tells OnClickSaveContact whether to continue.
        /// </summary>
        private Result ValidateEntitlementContactInputs(IAccountContact p_objAccountContact, IAccount p_objAccount,
                                                        out bool p_bIsValid)
        {
            Result result = Result.Success;
            // The flag starts at the library's default bool and is set true only by the paths
            // below.
            p_bIsValid = NullDefault.BoolDefault;
            IEntitlementType objEntitlementType = NewComponent(m_ENTITLEMENTTYPEMoniker, CurrentUser) as IEntitlementType;
            IEntitlementContact objEntitlementContact = CompList.GetByID(m_ENTITLEMENTCONTACT) as IEntitlementContact;
            if (objEntitlementContact != null)
            {
                if (objEntitlementType != null)
                {
                    // The type is looked up by the code set through the type popup or the edit
                    // box.
                    objEntitlementType.Code = objEntitlementContact.EntitlementType.Code;
                    result += objEntitlementType.GetEntitlementType();
                    // A found type makes the input valid and copies the type key and the contact's
                    // identity key into the entitlement contact, ready for saving.
                    if (result.IsSuccess && !result.IsNoDataFound)
                    {
                        p_bIsValid = true;
                        objEntitlementContact.EntitlementType.EntitlementTypeKey =
                            objEntitlementType.EntitlementTypeKey;
                        objEntitlementContact.Identity.IdentityKey =
                            p_objAccountContact.Contact.Identity.IdentityKey;
                    }
                    else if (GetDecoratedName(m_ENTITLEMENTTYPEEditBox) != null)
                    {
                        result += DisplayMessage(m_INVALIDENTITLEMENTTYPE, GetDecoratedName(m_ENTITLEMENTTYPEEditBox));
                    }
                    else
                    {
                        // With an unknown type and no type edit box on the page, the input still
                        // counts as valid, and the save below is skipped unless the type key is
                        // above 1.
                        p_bIsValid = true;
                    }
                    if (result.IsSuccess)
                    {
                        if (p_bIsValid)
                        {
                            // The multi-account check applies only when the account contact has a
                            // positive entitlement percentage; zero or negative skips it.
                            if (p_objAccountContact.EntitlementPercentage > 0)
                            {
                                IEntitlementContactCollection objEntitlementContacts =
                                    NewComponent(m_ENTITLEMENTCONTACTSMoniker, CurrentUser) as
                                    IEntitlementContactCollection;
                                if (objEntitlementContacts != null)
                                {
                                    // When the type forbids multiple accounts, any entitlement
                                    // already found for this account and identity marks the input
                                    // invalid and shows a message box.
                                    if (!objEntitlementType.IsMultipleAccountsAllowed)
                                    {
                                        result +=
                                            objEntitlementContacts.GetEntitlementByContactID(p_objAccount.AccountKey,
                                                                                             p_objAccountContact.Contact.Identity.
                                                                                                 IdentityKey);
                                        if (result.IsSuccess && !result.IsNoDataFound)
                                        {
                                            p_bIsValid = false;
                                            result += DisplayMessage(m_MULTIPLEACCOUNTSNOTALLOWED, NullDefault.StringDefault);
                                        }
                                    }
                                }
                                else
                                {
                                    result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                                                         "NULL EntitlementContactCollection component in ValidateEntitlementContactInputs");
                                }
                            }
                            if (result.IsSuccess)
                            {
                                // The record is added only for a valid input whose type key is
                                // greater than 1, so entering no type saves no entitlement.
                                if (p_bIsValid && objEntitlementContact.EntitlementType.EntitlementTypeKey > 1)
                                {
                                    result += SaveEntitlement(objEntitlementContact);
                                }
                            }
                        }
                    }
                }
                else
                {
                    result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                                         "NULL EntitlementType component in ValidateEntitlementContactInputs");
                }
            }
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                                     "NULL EntitlementContact component in ValidateEntitlementContactInputs");
            }
            return result;
        }

        /// <summary>
        /// Joins the eight entitlement values, EntitlementValue1 to EntitlementValue8 in order,
        /// each followed by a bar, so the string has eight values and ends with a bar.
        /// </summary>
        private Result GetEntitlementValues(IAccountContact p_objAccountContact, out string p_sEntitlementValues)
        {
            Result result = Result.Success;

            p_sEntitlementValues = ConvertObject.CastToString(p_objAccountContact.EntitlementValue1) +
                                   ConstString.Bar +
                                   ConvertObject.CastToString(p_objAccountContact.EntitlementValue2) +
                                   ConstString.Bar +
                                   ConvertObject.CastToString(p_objAccountContact.EntitlementValue3) +
                                   ConstString.Bar +
                                   ConvertObject.CastToString(p_objAccountContact.EntitlementValue4) +
                                   ConstString.Bar +
                                   ConvertObject.CastToString(p_objAccountContact.EntitlementValue5) +
                                   ConstString.Bar +
                                   ConvertObject.CastToString(p_objAccountContact.EntitlementValue6) +
                                   ConstString.Bar +
                                   ConvertObject.CastToString(p_objAccountContact.EntitlementValue7) +
                                   ConstString.Bar +
                                   ConvertObject.CastToString(p_objAccountContact.EntitlementValue8) +
                                   ConstString.Bar;

            return result;
        }

        /// <summary>
        /// Runs the CASS helper on the contact's main address and its seasonal address, each only
        /// when its postal code is not blank, and returns the combined result. With both postal
        /// codes blank it returns Success.
        /// </summary>
        private Result ValidateContactAddresses(ref IAccountContact objAccountContact)
        {
            Result rsltValidateAddress = Result.Success;

            // A new setup and helper are created on each call.
            CASSSetup objCASSSetup = new CASSSetup();
            CASSHelper objCASSHelperValidate = new CASSHelper(objCASSSetup);

            // Validate the Account Contact Address 
            if (!objAccountContact.Contact.PostalCode.Trim().Equals(""))
            {
                // The "Contact" and "Seasonal" arguments tell the helper which of the contact's
                // address sets to check; both results are added together, so either failure makes
                // the result fail.
                rsltValidateAddress += objCASSHelperValidate.ValidateContact(objAccountContact.Contact, "Contact");
            }
            
            // Validate the Account Contact Seasonal Address 
            if (!objAccountContact.Contact.SeasonalPostalCode.Trim().Equals(""))
            {
                rsltValidateAddress += objCASSHelperValidate.ValidateContact(objAccountContact.Contact, "Seasonal");
            }

            return rsltValidateAddress;
        }

        #endregion
    }
}
