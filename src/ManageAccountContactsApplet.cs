/*
 * Lets a user edit the contacts of one billing account inside a modal child applet. It works on a
 * DataSet held in session state and commits it to the Account component only when Done is clicked.
 * SetDefaultValues registers new Account, AccountContact, Contact and ContactIdentity components
 * in CompList; an InitView overload then loads the account by key and hands it to
 * SaveAccountContactsInformation and SetCreateAccountContactsViewPage. The click handlers read the
 * DataSet stored under the AccountContactsInformation state key, change its tables directly or
 * through child applets whose close callbacks finish the edit, redisplay it and save it back. Done
 * checks the required tables, copies each table into the Account in a fixed order, calls
 * AddAccountContactsInformation and closes the modal view.
 */
using System;
using System.Collections;
using System.Web.UI;
using System.Data;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.ServerApplication;
using Welririx.UI.Web;
using Welririx.Resources;

namespace Welririx.Billing
{
    public partial class ManageAccountContactsApplet : ChildVisualApplet
    {
        /// <summary>
        /// IDs under which SetDefaultValues registers components in CompList; the Account ID is the
        /// one the handlers use with GetByID, so it must stay identical in both places.
        /// </summary>
        const string m_ACCOUNT = "Account";
        const string m_ACCOUNTCONTACT = "AccountContact";
        const string m_CONTACT = "Contact";
        const string m_CONTACTIDENTITY = "ContactIdentity";
        /// <summary>
        /// Monikers handed to NewComponent. SetDefaultValues uses the Account, AccountContact,
        /// Contact and ContactIdentity monikers, and the close handlers create a fresh Contact from
        /// the Contact moniker.
        /// </summary>
        const string m_ACCOUNTMoniker = "Welririx.Billing.Account";
        const string m_CONTACTMoniker = "Welririx.Resources.Contact";
        const string m_CONTACTSMoniker = "Welririx.Resources.ContactCollection";
        const string m_ACCOUNTCONTACTMoniker = "Welririx.Billing.AccountContact";
        const string m_RESPONSIBLEPARTYMoniker = "Welririx.Billing.ResponsibleParty";
        const string m_RESPONSIBLEPARTYLOGMoniker = "Welririx.Billing.ResponsiblePartyLog";
        const string m_SENDBILLSTOMoniker = "Welririx.Billing.SendBillTo";
        const string m_SENDCOPIESTOMoniker = "Welririx.Billing.SendCopiesTo";
        const string m_SENDNOTICESTOMoniker = "Welririx.Billing.SendNoticesTo";
        const string m_CONTACTIDENTITIESMoniker = "Welririx.Resources.ContactIdentityCollection";
        const string m_CONTACTIDENTITYMoniker = "Welririx.Resources.ContactIdentity";
        const string m_MAILTOCONFIGURATIONMoniker = "Welririx.Billing.MailToConfigurationCollection";

        /// <summary>
        /// Table names inside the DataSet kept under the AccountContactsInformation state key.
        /// Every handler indexes Tables by these strings, so they must match the names of the
        /// tables in that DataSet.
        /// </summary>
        const string m_ACCOUNTCONTACTS = "AccountContacts";
        const string m_RESPONSIBLEPARTYS = "ResponsiblePartys";
        const string m_RESPONSIBLEPARTYLOGS = "ResponsiblePartyLogs";
        const string m_SENDBILLSTOS = "SendBillTos";
        const string m_SENDCOPIESTOS = "SendCopiesTos";
        const string m_SENDNOTICESTOS = "SendNoticesTos";

        /// <summary>
        /// Child applet names; the update applet is opened by OnClickAccountContactUpdate with the
        /// values read from the selected grid row.
        /// </summary>
        const string m_ACCOUNTCONTACT_UPDATEApplet = "Welririx.Billing.AccountContactsModifyContactApplet";
        const string m_ACCOUNTCONTACTS_SELECTADDRESSApplet = "Welririx.Billing.AccountContactsSelectContactAddressApplet";
        const string m_RESPONSIBLEPARTY_ADDEDITApplet = "Welririx.Billing.AccountContactsResponsiblePartiesApplet";
        const string m_SENDTO_ADDEDITApplet = "Welririx.Billing.AccountContactsSendToContactsApplet";

        const string m_ACCOUNTCONTACTSUserControlContainer = "uccAccountContacts";
        const string m_RECIPIENTSUserControlContainer = "uccRecipients";

        const string m_ACCOUNTCONTACTSMAINGroupArea = "gaAccountContactsMain";

        /// <summary>
        /// Control name fragments. The grid is read as a GridState through
        /// GetControlValueContaining and GetDecoratedName. The historic-contacts label also serves
        /// as the show/hide toggle state.
        /// </summary>
        const string m_ACCOUNTCONTACTSGrid = "gdAccountContacts";
        const string m_ACCOUNTNUMBEREditBox = "ebAccountInformationAccountNumber";
        const string m_ACCOUNTADDRESSEditBox = "ebAccountInformationAddress";
        const string m_HISTORICCONTACTSLabel = "lblAccountInformationHistoricContacts";
        const string m_RESPONSIBLEPARTYEDITLabel = "lblResponsiblePartyEdit";
        const string m_RESPONSIBLEPARTYREMOVELabel = "lblResponsiblePartyRemove";
        const string m_SENDBILLTOEDITLabel = "lblSendBillToEdit";
        const string m_SENDBILLTOREMOVELabel = "lblSendBillToRemove";
        const string m_SENDBILLTOSELECTADDRESSLabel = "lblSendBillToSelectAddress";
        const string m_SENDBILLCOPIESTOEDITLabel = "lblSendBillCopiesToEdit";
        const string m_SENDBILLCOPIESTOREMOVELabel = "lblSendBillCopiesToRemove";
        const string m_SENDBILLCOPIESTOSELECTADDRESSLabel = "lblSendBillCopiesToSelectAddress";
        const string m_SENDNOTICESTOEDITLabel = "lblSendNoticesToEdit";
        const string m_SENDNOTICESTOREMOVELabel = "lblSendNoticesToRemove";
        const string m_SENDNOTICESTOSELECTADDRESSLabel = "lblSendNoticesToSelectAddress";

        const string m_CONTACTSGrid = "grdContacts";
        const string m_CREATEIDENTITYMESSAGELabel = "lblCreateIdentityMessage";
        const string m_PREVIEWMESSAGELabel = "lblPreviewMessage";
        const string m_SEARCHIDENTITYMESSAGELabel = "lblSearchIdentityMessage";

        const string m_SeasonalFromDateEditBox = "ebSeasonalFromDate";
        const string m_SeasonalToDateEditBox = "ebSeasonalToDate";

        /// <summary>
        /// Keys of per-session state values. CleanUpStateSettings clears each of these and the
        /// bulk-accounts key below, so any new key added here needs a matching ClearStateValue call
        /// there.
        /// </summary>
        const string m_SVAccountContactsInformation = "AccountContactsInformation";
        const string m_SVShowAccountNumber = "ShowAccountNumber";
        const string m_SVShowAddress = "ShowAddress";
        const string m_SVAccountContactInformationID = "AccountContactInformationID";
        const string m_SVSelectIdentityWhereCondition = "SelectIdentityWhereCondition";
        const string m_SVServiceAddress = "ServiceAddress";
        
        const string m_SVArrLstContactIdentities = "ArrayListContactIdentities";        
        const string m_SVContactIdentityPreview = "ContactIdentityPreview";
        const string m_SVContactIdentityKeyPreview = "ContactIdentityKeyPreview";
        const string m_SVContactAddressPreview = "ContactAddressPreview";		      
        
        const string m_SVServiceAddressSaved = "ServiceAddressSaved";		
        const string m_SVDuplicateContactKey = "DuplicateContactKey";

        /// <summary>
        /// Page names: the manage page builds PageUrl, and InitialLoad skips rendering the summary
        /// when the current view page is the create-contact tab pane.
        /// </summary>
        const string m_ACCOUNTCONTACTPREVIEWPage = "AccountContactsContactPreview.aspx";
        const string m_ACCOUNTCONTACTDETAILPage = "AccountContactsDetailTabPane.aspx";
        const string m_CONTACTIDENTITYLOOKUPPage = "AccountContactsContactIdentitySearch.aspx";
        const string m_CREATEIDENTITYPage = "AccountContactsCreateContactIdentity.aspx";
        const string m_CONTACTLOOKUPPage = "AccountContactsSearchContacts.aspx";
        const string m_MANAGEACCOUNTCONTACTPage = "ManageAccountContacts.aspx";
        const string m_CREATEACCOUNTCONTACTPage = "AccountContactsCreateContactIdentityTabPane.aspx";

        const string m_ASCX_ContactInfo = "AccountContactsInformationTab.ascx";
        const string m_ASCX_SeasonalInfo = "AccountContactsSeasonalInformationTab.ascx";
        const string m_ASCX_Comments = "AccountContactsCommentsTab.ascx";
        const string m_ASCX_AccountContactsInformation = "ManageAccountContactsInformation.ascx";
        const string m_ASCX_RecipientsInformation = "ManageRecipientsInformation.ascx";
        const string m_ASCX_ContactSearch = "AccountContactsSearchContacts.ascx";

        /// <summary>
        /// Bulk-accounts flag. SetDefaultValues saves false. The five-argument InitView saves true
        /// for a positive count. Done unboxes it with a bool cast and requires at least one active
        /// contact when it is true.
        /// </summary>
        const string m_SVContactsForBulkAccounts = "SVContactsForBulkAccounts";

        /// <summary>
        /// Message key shown when a delete is attempted while the grid holds one row or fewer, so
        /// the last account contact cannot be removed.
        /// </summary>
        const string m_NODELETELASTACCOUNTCONTACTRecord = "NODELETELASTACCOUNTCONTACTRecord";

        /// <summary>
		/// Gets the URL for the Window component for this implementation.
		/// </summary>
		protected override string PageUrl
		{
			// Joins PagePath and the page file with a slash; for example, a PagePath of "/Billing"
			// gives "/Billing/ManageAccountContacts.aspx".
			get 
			{
                return (PagePath + "/" + m_MANAGEACCOUNTCONTACTPage);
			}
		}	

        /// <summary>
        /// Uses the historic-contacts label text as toggle state. It is true only when the label
        /// reads exactly "Hide Historical Contacts", and false for any other text or when the
        /// control value is null. OnClickShowHistoricContacts flips the text, which flips this
        /// property.
        /// </summary>
        protected bool IsHistoricContacts
        {
            get
            {
                if (GetControlValueContaining(m_HISTORICCONTACTSLabel) != null)
                {
                    if (GetControlValueContaining(m_HISTORICCONTACTSLabel).Equals("Hide Historical Contacts"))
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    return false;
                }               
            }
        }

        /// <summary>
		/// The default constructor.
		/// </summary>
		public ManageAccountContactsApplet()
		{
        }
        
        /// <summary>
        /// Lets the base defaults run first and does nothing more if they fail. A component that
        /// NewComponent cannot create is skipped without an error, so a missing Account surfaces
        /// later as a NULLComponent result in InitView or Done.
        /// </summary>
        protected override Result SetDefaultValues()
        {
            Result res = Result.Success;		
            res += base.SetDefaultValues();			
            if(res.IsSuccess)
            {
                // Stored before any InitView call so that the bool unboxing in
                // OnClickAccountContactInformationDone finds a value even when the five-argument
                // InitView never ran.
                this.SaveStateValue(m_SVContactsForBulkAccounts, false);
                IAccount objAccount = NewComponent(m_ACCOUNTMoniker, this.CurrentUser) as IAccount;
                if (objAccount != null)
                {
                    this.CompList.Add(objAccount,m_ACCOUNT);
                }
                IAccountContact objAccountContact = NewComponent(m_ACCOUNTCONTACTMoniker,this.CurrentUser) as IAccountContact ;            
                if(objAccountContact != null)
                {
                    this.CompList.Add(objAccountContact,m_ACCOUNTCONTACT);
                }                	
                IContact objContact = NewComponent(m_CONTACTMoniker,this.CurrentUser) as IContact;
                if(objContact != null)
                {
                    this.CompList.Add(objContact,m_CONTACT);
                }
                IContactIdentity objContactIdentity = NewComponent(m_CONTACTIDENTITYMoniker, this.CurrentUser) as IContactIdentity;
                if (objContactIdentity != null)
                {
                    this.CompList.Add(objContactIdentity, m_CONTACTIDENTITY);
                }
            }
            return res;
        }

        /// <summary>
        /// To clean up the temporary session state value
        /// </summary>
        protected override void CleanUpStateSettings()
        {
            // Clears this applet's own state keys before the base cleanup runs; the
            // account-contacts DataSet is among them, so unsaved edits are discarded.
            ClearStateValue(m_SVAccountContactsInformation);   
            ClearStateValue(m_SVShowAccountNumber);
            ClearStateValue(m_SVShowAddress);
            ClearStateValue(m_SVAccountContactInformationID);
            ClearStateValue(m_SVServiceAddress);
            ClearStateValue(m_SVSelectIdentityWhereCondition);
            ClearStateValue(m_SVArrLstContactIdentities);
            ClearStateValue(m_SVContactIdentityPreview);
            ClearStateValue(m_SVContactIdentityKeyPreview);
            ClearStateValue(m_SVContactAddressPreview);
            ClearStateValue(m_SVServiceAddressSaved);
            ClearStateValue(m_SVDuplicateContactKey);
            ClearStateValue(m_SVContactsForBulkAccounts);
            
            base.CleanUpStateSettings();
        }

        /// <summary>
        /// Populates internal data columns with default business component values and use Account key.
        /// </summary>
        /// <param name="p_iAccountKey"></param>
        /// <returns></returns>
        public Result InitView(int p_iAccountKey)
        {
            // Shows address, account number and move-in date; all three flags are true.
            Result res = Result.Success;            
            res += this.InitView(p_iAccountKey, true, true, true);
            return res;
        }

        /// <summary>
        /// Populates internal data columns with default business component values and use Account key.
        /// </summary>
        /// <param name="p_iAccountKey"></param>
        /// <param name="p_bShowAddress"></param>
        /// <returns></returns>
        public Result InitView(int p_iAccountKey, bool p_bShowAddress)
        {
            // Shows only what the caller asks for the address; account number and move-in date are
            // passed as false.
            Result res = Result.Success;            
            res += this.InitView(p_iAccountKey, p_bShowAddress, false, false);
            return res;
        }

        /// <summary>
        /// Populates internal data columns with default business component values and use Account key.
        /// </summary>
        /// <param name="p_iAccountKey"></param>
        /// <param name="p_bShowAccountNumber"></param>
        /// <param name="p_bShowAddress"></param>
        /// <returns></returns>
        public Result InitView(int p_iAccountKey, bool p_bShowAddress, bool p_bShowAccountNumber, bool p_bShowMoveInDate, int p_iContactsForBulkAccounts)
        {
            // Sets the bulk flag only for a positive count. Zero or a negative count leaves the
            // flag at its existing value, which SetDefaultValues sets to false, then delegates to
            // the four-flag overload.
            Result res = Result.Success;
            if (p_iContactsForBulkAccounts > 0)
            {
                this.SaveStateValue(m_SVContactsForBulkAccounts, true);
            }
            res += this.InitView(p_iAccountKey, p_bShowAddress, p_bShowAccountNumber, p_bShowMoveInDate);
            return res;
        }

        /// <summary>
        /// Populates internal data columns with default business component values and use Account key.
        /// </summary>
        /// <param name="p_iAccountKey"></param>
        /// <param name="p_bShowAddress"></param>
        /// <returns></returns>
        public Result InitView(int p_iAccountKey, bool p_bShowAddress, bool p_bShowAccountNumber, bool p_bShowMoveInDate)
        {
            // Sets the key on the Account component already in CompList and loads it. Every later
            // handler relies on this loaded instance being the one stored under the Account ID.
            Result res = Result.Success;                             
            IAccount objAccount = this.CompList.GetByID(m_ACCOUNT) as IAccount;            
            if (objAccount != null)
            {                
                objAccount.AccountKey = p_iAccountKey;
                res += objAccount.LoadByKey();
                if (res.IsSuccess)
                {                    
                    // LoadByKey can succeed yet report no data; that case becomes a NOTFOUNDData
                    // error, so an unknown key does not reach the state save or view setup.
                    if (res.IsNoDataFound)
                    {
                        res += new Result(this, ResultCodesApplet.NOTFOUNDData, ResultSeverity.Error, "Could not found Account record in InitView().");
                    }
                    else
                    {

                        if (res.IsSuccess)
                        {
                            // Display flags go to state before SaveAccountContactsInformation
                            // runs. SetCreateAccountContactsViewPage below sits outside this check
                            // and runs whatever that save returned.
                            this.SaveStateValue(m_SVShowAccountNumber, p_bShowAccountNumber);
                            this.SaveStateValue(m_SVShowAddress, p_bShowAddress);
                            res += SaveAccountContactsInformation(objAccount);
                        }
                        res += SetCreateAccountContactsViewPage(objAccount);
                    }
                }
                else
                {
                    res += new Result(this, ResultCodesApplet.FAILEDLoad, ResultSeverity.Error, "Unable to load Account in InitView().");
                }
            }
            else
            {
                res += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "Unable to create component for Account in InitView().");
            }
            return res;
        }

        /// <summary>
        /// Performs the required initial loading for this applet.
        /// </summary>
        /// <returns>Success/Failure result</returns>		
        protected override Result InitialLoad()
        {
            // Runs the base load, then sets the tab title. The summary page is rendered only on
            // success and only when the current view page is not the create-contact tab pane.
            Result res = Result.Success;
            res += base.InitialLoad();
            if (res.IsSuccess)
            {
                res += SetViewTabTitle("Account Contacts");
            }
            // The create-contact tab pane is excluded, so opening that page does not render the
            // summary grid.
            if (res.IsSuccess && VContext.Page.ViewPage != m_CREATEACCOUNTCONTACTPage)
            {
                res += RenderAccountContactsSummaryPage();
            }
            return res;
        }


        /// <summary>
        /// The controller method that will close the applet after proper db transaction if the "Done" option was selected
        /// </summary>
        /// <returns></returns>
        public Result OnClickAccountContactInformationDone()
        {
            // When ValidatePageControls fails, nothing is checked or saved and Success is
            // returned, so the modal stays open. Otherwise the state DataSet is validated and its
            // tables are pushed into the Account before the view closes.
            Result res = Result.Success;
            if (ValidatePageControls())
            {
                object objAccountContactsInformation = GetStateValue(m_SVAccountContactsInformation);
                if (objAccountContactsInformation != null)
                {
                    DataSet dsAccountContactsInformation = (DataSet)objAccountContactsInformation;
                    bool blnExistsErr = false;
                    int iActiveAccountContactsCount = NullDefault.IntDefault;
                    // The direct bool cast assumes SetDefaultValues or InitView has stored the
                    // flag; it holds a bool from then until CleanUpStateSettings clears it.
                    bool blnContactsForBulkAccounts = (bool)GetStateValue(m_SVContactsForBulkAccounts);
                    //Here get active AccountContacts count whether AccountContactMode is AddFirst or AddAfterDelete.
                    res += this.GetActiveAccountContactsCount(dsAccountContactsInformation.Tables[m_ACCOUNTCONTACTS], out iActiveAccountContactsCount);
                    // Passes when the account is not bulk, or when it is bulk with at least one
                    // active contact. For example, bulk true with a count of 0 falls to the
                    // "Account Contact Required" message box, and nothing is saved.
                    if((iActiveAccountContactsCount > 0 && blnContactsForBulkAccounts != false) || blnContactsForBulkAccounts == false)
                    {                    
                        // ValidateAccountContacts reports problems through the ref flag as well as
                        // the Result; both must be clear before the required-table checks run.
                        res += ValidateAccountContacts(dsAccountContactsInformation.Tables[m_ACCOUNTCONTACTS], ref blnExistsErr);
                        if (res.IsSuccess && blnExistsErr == false)
                        {
                            // Responsible party, send-bill-to and send-notices-to each need at
                            // least one row; send-copies-to may be empty. Because each check also
                            // requires the flag to be clear, only the first missing table is
                            // reported. For example, with no responsible party and no bill-to,
                            // only DOESNOTEXISTResponsibleParty is shown.
                            if (dsAccountContactsInformation.Tables[m_RESPONSIBLEPARTYS].Rows.Count < 1 && blnExistsErr == false)
                            {
                                res += this.DisplayMessage("DOESNOTEXISTResponsibleParty", NullDefault.StringDefault);
                                blnExistsErr = true;
                            }
                            if (dsAccountContactsInformation.Tables[m_SENDBILLSTOS].Rows.Count < 1 && blnExistsErr == false)
                            {
                                res += this.DisplayMessage("DOESNOTEXISTSendBillTo", NullDefault.StringDefault);
                                blnExistsErr = true;
                            }
                            if (dsAccountContactsInformation.Tables[m_SENDNOTICESTOS].Rows.Count < 1 && blnExistsErr == false)
                            {
                                res += this.DisplayMessage("DOESNOTEXISTSendNoticesTo", NullDefault.StringDefault);
                                blnExistsErr = true;
                            }
                        }
                        if (res.IsSuccess && blnExistsErr == false)
                        {
                            // Uses the Account loaded in InitView, so Done depends on InitView
                            // having run in this session.
                            IAccount objAccount = this.CompList.GetByID(m_ACCOUNT) as IAccount;
                            if (objAccount != null)
                            {
                                // Synchronization order is fixed: contacts, then responsible
                                // parties with their logs, then the account's responsible party,
                                // then bill-to, copies-to and notices-to. Each step runs only if
                                // all earlier ones succeeded, so a failure leaves the remaining
                                // tables unsynchronized and the modal open.
                                res += SynchronizeAccountContacts(ref objAccount, dsAccountContactsInformation.Tables[m_ACCOUNTCONTACTS]);
                                if (res.IsSuccess)
                                {
                                    res += SynchronizeResponsiblePartys(ref objAccount, dsAccountContactsInformation.Tables[m_RESPONSIBLEPARTYS], dsAccountContactsInformation.Tables[m_RESPONSIBLEPARTYLOGS]);
                                    if (res.IsSuccess)
                                    {
                                        // The account's responsible party is updated only after
                                        // both the contact and responsible-party synchronizations
                                        // succeed, because it is nested under both checks.
                                        res += UpdateAccountResponsibleParty(ref objAccount, dsAccountContactsInformation.Tables[m_RESPONSIBLEPARTYS]);
                                    }
                                }
                                if (res.IsSuccess)
                                {                                    
                                    res += SynchronizeSendBillTos(ref objAccount, dsAccountContactsInformation.Tables[m_SENDBILLSTOS]);
                                }                            
                                if (res.IsSuccess)
                                {                                    
                                    res += SynchronizeSendBillCopiesTos(ref objAccount, dsAccountContactsInformation.Tables[m_SENDCOPIESTOS]);
                                }                            
                                if (res.IsSuccess)
                                {                                    
                                    res += SynchronizeSendNoticesTos(ref objAccount, dsAccountContactsInformation.Tables[m_SENDNOTICESTOS]);
                                }
                                if (res.IsSuccess)
                                {                                    
                                    // Called only after all six synchronization steps succeed; the
                                    // modal view is then closed with true and "Success".
                                    res += objAccount.AddAccountContactsInformation();                           
                                } 
                                if (res.IsSuccess)
                                {
                                    res += CloseModalView(true, "Success");
                                }
                            }
                            else
                            {
                                res += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "Unable to get Account component from complist in OnClickAccountContactInformationDone().");                               
                            }
                        }
                    }
                    else
                    {
                        // The default English text is passed by reference to LoadLocalString under
                        // the NOACCOUNTContactCreated key, and the resulting text is shown in an
                        // OK-only box.
                        string NOACCOUNTContactCreated = "Account Contact Required";
                        res += ServerApplication.Strings.LoadLocalString(ref NOACCOUNTContactCreated, this, "NOACCOUNTContactCreated");
                        res += OpenMessageBox(NOACCOUNTContactCreated, CmdShowMessageBox.MessageBoxType.OKOnly);
                    }
                }
                else
                {
                    // Reached when the DataSet is missing from state, for example after
                    // CleanUpStateSettings has cleared it.
                    res += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, "Unable to retrieve state values in OnClickAccountContactInformationDone().");
                }
                
            }
            return res;
        }

        /// <summary>
        /// The controller method that will populate the selected contact into the AccountContacts Information.
        /// </summary>
        /// <returns></returns>
        public Result OnClickAccountContactAdd()
        {
            // Collects the identity keys of the existing contact rows that match
            // GetFilterExpression(true), stores them in state and opens the create-contact child
            // applet with that list and the account key. OnCloseCreateAccountContact then adds the
            // new contact. If the DataSet is missing from state, the child applet is not opened.
            Result res = Result.Success;    
            ArrayList arrIdentityKey = new ArrayList();                    
            object objAccountContactsInformation = GetStateValue(m_SVAccountContactsInformation);            
            if (objAccountContactsInformation != null)
            {
                DataSet dsAccountContactsInformation = (DataSet)objAccountContactsInformation;                                                                        
                string strFilterExpression = GetFilterExpression(true);                               
                // Fills arrIdentityKey from the gcIdentityKey column of the rows selected by the
                // filter, replacing the empty list created above.
                res += GetColumnValues("gcIdentityKey", strFilterExpression, dsAccountContactsInformation.Tables[m_ACCOUNTCONTACTS],out arrIdentityKey);                
            }
            else
            {
                res += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, "Unable to retrieve Account Contacts Information DataSet from the state in OnClickAccountContactAdd().");
            }
            if (res.IsSuccess)
            {
                IAccount objAccount = this.CompList.GetByID(m_ACCOUNT) as IAccount;
                this.SaveStateValue(m_SVArrLstContactIdentities, arrIdentityKey);
                // The same identity list goes both to state and to the child applet as an
                // argument; OnCloseCreateAccountContact is passed as the callback.
                res += CallChildApplet("Welririx.Billing.AccountContactsCreateContactApplet", new EventDelegate(OnCloseCreateAccountContact),arrIdentityKey, objAccount.AccountKey);
            }
            return res;
        }

        /// <summary>
        /// Close callback of the create-contact applet. Without parameters it does nothing and
        /// returns Success. Otherwise the first parameter, read as a string, is handed to
        /// GetContactInformation to fill a fresh Contact and the capacity dates, entitlement
        /// percent and entitlement values. A row is then added to the contacts table, and the
        /// DataSet is redisplayed and written back to state.
        /// </summary>
        public Result OnCloseCreateAccountContact(params object[] p_parameters)
        {
            Result res = Result.Success;            
            if (p_parameters != null && p_parameters.Length > 0)
            {
                this.GetStateValue(m_SVAccountContactInformationID);
                object objAccountContactsInformation = this.GetStateValue(m_SVAccountContactsInformation);
                if (objAccountContactsInformation != null)
                {
                    DataSet dsAccountContactsInformation = (DataSet)objAccountContactsInformation;
                    int iContactKey = NullDefault.IntDefault;
                    string strFullName = NullDefault.StringDefault;
                    string strContactAddress = NullDefault.StringDefault;
                    DateTime dtmFromDate = NullDefault.DateTimeDefault;
                    DateTime dtmToDate = NullDefault.DateTimeDefault;
                    int iEntitlementPercent = NullDefault.IntDefault;
                    string strAccountContactValues = NullDefault.StringDefault;
                    IContact objContact = this.NewComponent(m_CONTACTMoniker, CurrentUser) as IContact;
                    if (objContact != null)
                    {
                        // GetContactInformation fills the new Contact through its ref parameter
                        // and returns the address, dates and entitlement data through out
                        // parameters; the next steps use both.
                        res += GetContactInformation(Converter.CastToString(p_parameters[0]), ref objContact, out strContactAddress, out dtmFromDate, out dtmToDate, out iEntitlementPercent, out strAccountContactValues);
                    }
                    else
                    {
                        res += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "Unable to create Contact component in OnCloseAccountContactUpdate().");
                    }
                    if (res.IsSuccess)
                    {
                        // The display name comes from the contact's Identity and is stored in the
                        // new row together with the contact and identity keys.
                        res += objContact.Identity.GetFullName(out strFullName);
                    }
                    if (res.IsSuccess)
                    {
                        // Uses GetFilterExpression(false), whereas OnClickAccountContactAdd used
                        // true when it gathered existing identity keys.
                        string strFilterExpression = GetFilterExpression(false);
                        // A failure in AddAccountContacts stops the display and state save that
                        // follow.
                        res += AddAccountContacts(objContact.ContactKey, objContact.Identity.IdentityKey, strFullName, strContactAddress, dtmFromDate, dtmToDate, iEntitlementPercent, strAccountContactValues, strFilterExpression, dsAccountContactsInformation.Tables[m_ACCOUNTCONTACTS]);
                    }
                    if (res.IsSuccess)
                    {                        
                        res += DisplayAccountContactsInformation(dsAccountContactsInformation);
                    }
                    if (res.IsSuccess)
                    {
                        // The edited DataSet is written back to state only after the display
                        // succeeds.
                        this.SaveStateValue(m_SVAccountContactsInformation, dsAccountContactsInformation);
                    }
                }
                else
                {
                    res += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, "Unable to retrieve state values in OnCloseAccountContactUpdate().");
                }
            }
            return res;
        }

        /// <summary>
        /// The controller method that will use to update the one of the AccountContacts with Modify AccountContacts applet.
        /// </summary>
        /// <param name="p_parameters"></param>
        /// <returns></returns>
        public Result OnClickAccountContactUpdate(params object[] p_parameters)
        {
            // The first parameter is the row ID in the contacts table. The handler reads that
            // row's contact key, capacity, capacity dates and entitlement fields, passes them with
            // the account key to the modify applet, and saves the row ID so
            // OnCloseAccountContactUpdate can find the row again.
            Result res = Result.Success;
            if (p_parameters != null && p_parameters.Length > 0)
            {
                object objAccountContactsInformation = this.GetStateValue(m_SVAccountContactsInformation);
                if (objAccountContactsInformation != null)
                {
                    DataSet dsAccountContactsInformation = (DataSet)objAccountContactsInformation;                    
                    IAccount objAccount = this.CompList.GetByID(m_ACCOUNT) as IAccount;
                    if (objAccount != null)
                    {
                        int iAccountContactsInformationID = Converter.CastToInt(p_parameters[0]);
                        int iContactKey = NullDefault.IntDefault;                        
                        string strContactCapacity = NullDefault.StringDefault;
                        DateTime dtmContactCapacityFromDate = NullDefault.DateTimeDefault;
                        DateTime dtmContactCapacityToDate = NullDefault.DateTimeDefault;
                        DataRow drAccountContacts = null;
                        int iEntitlementPercent = NullDefault.IntDefault;
                        string strEntitlementValues = NullDefault.StringDefault;
                        res += GetDataRow(iAccountContactsInformationID, dsAccountContactsInformation.Tables[m_ACCOUNTCONTACTS], out drAccountContacts);
                        // Each column is read only when it is not DBNull; otherwise the
                        // NullDefault value set above is passed on. If GetDataRow returns no row
                        // with a success result, the child applet still opens with all defaults.
                        if (res.IsSuccess && drAccountContacts != null)
                        {
                            if (drAccountContacts["gcContactKey"] != DBNull.Value)
                            {
                                iContactKey = Converter.CastToInt(drAccountContacts["gcContactKey"]);
                            }
                            if (drAccountContacts["gcAccountContactCapacity"] != DBNull.Value)
                            {
                                strContactCapacity = Converter.CastToString(drAccountContacts["gcAccountContactCapacity"]);
                            }
                            if (drAccountContacts["gcAccountContactCapacityFrom"] != DBNull.Value)
                            {
                                dtmContactCapacityFromDate = Convert.ToDateTime(drAccountContacts["gcAccountContactCapacityFrom"]);
                            }
                            if (drAccountContacts["gcAccountContactCapacityTo"] != DBNull.Value)
                            {
                                dtmContactCapacityToDate = Convert.ToDateTime(drAccountContacts["gcAccountContactCapacityTo"]);
                            }
                            if (drAccountContacts["gcAccountContactEntitlementPercentage"] != DBNull.Value)
                            {
                                iEntitlementPercent = Converter.CastToInt(drAccountContacts["gcAccountContactEntitlementPercentage"]);
                            }
                            if (drAccountContacts["gcAccountContactEntitlementValues"] != DBNull.Value)
                            {
                                strEntitlementValues = Converter.CastToString(drAccountContacts["gcAccountContactEntitlementValues"]);
                            }
                        }
                        if (res.IsSuccess)
                        {                            
                            res += CallChildApplet(m_ACCOUNTCONTACT_UPDATEApplet, new EventDelegate(OnCloseAccountContactUpdate), objAccount.AccountKey, iContactKey, strContactCapacity, dtmContactCapacityFromDate, dtmContactCapacityToDate, iEntitlementPercent, strEntitlementValues);
                            // The row ID is kept in state because the modify applet's close
                            // callback receives only contact information, not the row being
                            // edited.
                            this.SaveStateValue(m_SVAccountContactInformationID, iAccountContactsInformationID);
                        }
                    }
                    else
                    {
                        res += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "Unable to create component for Account in OnClickAccountContactUpdate().");
                    }
                }
                else
                {
                    res += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, "Unable to retrieve state values in OnClickSendNoticesToRemove().");
                }
            }
            return res;
        }

        /// <summary>
        /// The close event to update row in the AccountContacts Information tables
        /// </summary>
        /// <param name="p_parameters"></param>
        /// <returns></returns>
        public Result OnCloseAccountContactUpdate(params object[] p_parameters)
        {
            // Needs both the saved row ID and the DataSet from state; if either is missing, it
            // returns a FAILEDOperation error. The first parameter is resolved to a fresh Contact
            // exactly as in OnCloseCreateAccountContact, and the row is then updated.
            Result res = Result.Success;
            if (p_parameters != null && p_parameters.Length > 0)
            {
                object objAccountContactInformationID = this.GetStateValue(m_SVAccountContactInformationID);
                object objAccountContactsInformation = this.GetStateValue(m_SVAccountContactsInformation);
                if (objAccountContactInformationID != null && objAccountContactsInformation != null)
                {
                    DataSet dsAccountContactsInformation = (DataSet)objAccountContactsInformation;                    
                    int iAccountContactInformationID = Converter.CastToInt(objAccountContactInformationID);
                    int iContactKey = NullDefault.IntDefault;
                    string strFullName = NullDefault.StringDefault;
                    string strContactAddress = NullDefault.StringDefault;
                    DateTime dtmFromDate = NullDefault.DateTimeDefault;
                    DateTime dtmToDate = NullDefault.DateTimeDefault;
                    int iEntitlementPercent = NullDefault.IntDefault;
                    string strAccountContactValues = NullDefault.StringDefault;
                    IContact objContact = this.NewComponent(m_CONTACTMoniker, CurrentUser) as IContact;
                    if (objContact != null)
                    {                        
                        res += GetContactInformation(Converter.CastToString(p_parameters[0]), ref objContact, out strContactAddress, out dtmFromDate, out dtmToDate, out iEntitlementPercent, out strAccountContactValues);
                    }
                    else
                    {
                        res += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "Unable to create Contact component in OnCloseAccountContactUpdate().");
                    }
                    if (res.IsSuccess)
                    {
                        res += objContact.Identity.GetFullName(out strFullName);
                    }
                    if (res.IsSuccess)
                    {                        
                        // UpdateAccountContact changes the row identified by the saved ID and
                        // returns a contact key through iContactKey, which the three send-to
                        // validations use below.
                        res += UpdateAccountContact(iAccountContactInformationID, dsAccountContactsInformation.Tables[m_ACCOUNTCONTACTS], objContact.ContactKey, objContact.Identity.IdentityKey, strFullName, strContactAddress, dtmFromDate, dtmToDate, iEntitlementPercent, strAccountContactValues, out iContactKey);
                    }
                    if (res.IsSuccess)
                    {
                        // The bill-to, copies-to and notices-to tables are checked in that order
                        // against the returned contact key and the new Contact; each check runs
                        // only if the previous one succeeded, so the first failure skips the
                        // redisplay and state save.
                        res += ValidateSendBillToAddress(dsAccountContactsInformation.Tables[m_SENDBILLSTOS], iContactKey, objContact);
                    }
                    if (res.IsSuccess)
                    {
                        res += ValidateSendBillCopiesToAddress(dsAccountContactsInformation.Tables[m_SENDCOPIESTOS], iContactKey, objContact);
                    }
                    if(res.IsSuccess)
                    {
                        res += ValidateSendNoticesToAddress(dsAccountContactsInformation.Tables[m_SENDNOTICESTOS], iContactKey, objContact);
                    }
                    if (res.IsSuccess)
                    {                        
                        res += DisplayAccountContactsInformation(dsAccountContactsInformation);
                    }
                    if (res.IsSuccess)
                    {
                        this.SaveStateValue(m_SVAccountContactsInformation, dsAccountContactsInformation);
                    }
                }
                else
                {
                    res += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, "Unable to retrieve state values in OnCloseAccountContactUpdate().");
                }
            }
            return res;
        }

        /// <summary>
        /// The controller method that is used to remove the selected AccountContacts
        /// </summary>
        /// <returns></returns>
        public Result OnClickAccountContactDelete()
        {
            // Acts only when the grid reports deleted keys; with none, it returns Success without
            // changes. The delete is refused when the grid table holds one row or fewer. When no
            // responsible-party log and no send-to table blocks it, the row is deleted through
            // DeleteAccountContact, the DataSet is redisplayed and saved, and the grid is
            // refreshed.
            Result res = Result.Success;
            object objAccountContactsGrid = GetControlValueContaining(m_ACCOUNTCONTACTSGrid);
            if (objAccountContactsGrid != null)
            {
                GridState gsAccountContactsGrid = (GridState)objAccountContactsGrid;
                if (gsAccountContactsGrid.DeletedKeys.Count > 0)
                {
                    // For example, a grid with a single row hits the
                    // NODELETELASTACCOUNTCONTACTRecord message instead of deleting, so at least
                    // one contact always remains in the grid.
                    if (gsAccountContactsGrid.Data.ToTable().Rows.Count > 1)
                    {
                        object objAccountContactsInformation = this.GetStateValue(m_SVAccountContactsInformation);
                        if (objAccountContactsInformation != null)
                        {
                            // Only the first deleted key is handled; if the grid reports several,
                            // the rest are not removed in this call.
                            int iAccountContactsInformationID = Converter.CastToInt(gsAccountContactsGrid.DeletedKeys[0]);
                            DataSet dsAccountContactsInformation = (DataSet)objAccountContactsInformation;
                            bool blnValidDelete = true;
                            IAccount objAccount = CompList.GetByID(m_ACCOUNT) as IAccount;
                            DataTable dtblAccountContacts = dsAccountContactsInformation.Tables[m_ACCOUNTCONTACTS];
                            // Rows.Find looks up the row by primary key, so the contacts table
                            // must have its primary key on the row ID. When no row is found, the
                            // delete checks are skipped and blnValidDelete stays true.
                            DataRow drAccountContacts = dtblAccountContacts.Rows.Find(iAccountContactsInformationID);
                            if (drAccountContacts != null)
                            {
                                // A contact is blocked from deletion while any responsible-party
                                // log row for its identity has a mode other than a delete mode.
                                DataRow[] drResponsiblePartyLogs = dsAccountContactsInformation.Tables[m_RESPONSIBLEPARTYLOGS].Select();
                                foreach (DataRow drResponsiblePartyLog in drResponsiblePartyLogs)
                                {
                                    // The mode match is a case-insensitive prefix test against the
                                    // string form of AccountContactMode.Delete. For example, a log
                                    // with identity 42 in any mode not starting with that text
                                    // blocks deleting the contact whose gcIdentityKey is 42.
                                    if (Converter.CastToInt(drResponsiblePartyLog["gcContactIdentityKey"]).Equals(Converter.CastToInt(drAccountContacts["gcIdentityKey"])) && !Converter.CastToString(drResponsiblePartyLog["gcResponsiblePartyLogMode"]).StartsWith(Converter.CastToString(AccountContactMode.Delete), StringComparison.OrdinalIgnoreCase))
                                    {
                                        blnValidDelete = false;
                                    }
                                }
                                if (blnValidDelete)
                                {
                                    //This is to find if the record has been already used for different bills
                                    blnValidDelete = ValidBeforeDeleteAccountContact(dsAccountContactsInformation.Tables[m_SENDBILLSTOS], drAccountContacts);
                                }
                                if (blnValidDelete)
                                {
                                    // Each send-to table is checked only while the earlier checks
                                    // have passed, so the first table that uses the contact
                                    // decides the refusal.
                                    blnValidDelete = ValidBeforeDeleteAccountContact(dsAccountContactsInformation.Tables[m_SENDCOPIESTOS], drAccountContacts);
                                }
                                if (blnValidDelete)
                                {
                                    blnValidDelete = ValidBeforeDeleteAccountContact(dsAccountContactsInformation.Tables[m_SENDNOTICESTOS], drAccountContacts);
                                }
                            }
                            if (blnValidDelete)
                            {
                                // The responsible-party and log tables are passed along with the
                                // contacts table, so DeleteAccountContact can work on all three in
                                // one call.
                                res += DeleteAccountContact(iAccountContactsInformationID, dsAccountContactsInformation.Tables[m_ACCOUNTCONTACTS],
                                                            dsAccountContactsInformation.Tables[m_RESPONSIBLEPARTYS], dsAccountContactsInformation.Tables[m_RESPONSIBLEPARTYLOGS]);
                                if (res.IsSuccess)
                                {                                    
                                    res += DisplayAccountContactsInformation(dsAccountContactsInformation);
                                    // The grid state is fetched again by decorated name and
                                    // refreshed after the redisplay.
                                    GridState gsAccountContacts = (GridState)GetControlValue(GetDecoratedName(m_ACCOUNTCONTACTSGrid));
                                    gsAccountContacts.Refresh(true);
                                }
                                if (res.IsSuccess)
                                {
                                    this.SaveStateValue(m_SVAccountContactsInformation, dsAccountContactsInformation);
                                }
                            }
                            else
                            {
                                // A blocked delete shows the localized NODeleteAccountContact
                                // message, and the grid is refreshed as in the success path.
                                res += OpenMessageBox(LoadLocalString("NODeleteAccountContact"), CmdShowMessageBox.MessageBoxType.OKOnly);
                                GridState gsAccountContacts = (GridState)GetControlValue(GetDecoratedName(m_ACCOUNTCONTACTSGrid));
                                gsAccountContacts.Refresh(true);
                            }
                        }
                        else
                        {
                            res += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, "Unable to retrieve state values in OnClickAccountContactDelete().");
                        }
                    }
                    else
                    {                        
                        // The last-row refusal also refreshes the grid.
                        this.DisplayMessage(m_NODELETELASTACCOUNTCONTACTRecord, "");                        
                        GridState gsAccountContacts = (GridState)GetControlValue(GetDecoratedName(m_ACCOUNTCONTACTSGrid));
                        gsAccountContacts.Refresh(true);
                    }
                }
            }
            else
            {
                // Only a missing grid control produces an error here; an empty deleted-key list is
                // not an error.
                res += new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Error, "Unable to find AccountContacts Grid Control in OnClickAccountContactDelete().");
            }
            return res;
        }

        /// <summary>
        /// To display the historic contacts
        /// </summary>
        /// <returns></returns>
        public Result OnClickShowHistoricContacts()
        {
            // Flips the label between "Show Historical Contacts" and "Hide Historical Contacts",
            // then redisplays the contacts table from the state DataSet. The label changes before
            // DisplayAccountContacts runs, so any read of IsHistoricContacts during the display
            // sees the new setting.
            Result res = Result.Success;
            if (IsHistoricContacts == false)
            {
                res += SetControlValueContaining(m_HISTORICCONTACTSLabel, "Hide Historical Contacts");
            }
            else
            {
                res += SetControlValueContaining(m_HISTORICCONTACTSLabel, "Show Historical Contacts");
            }
            if (res.IsSuccess)
            {
                object objAccountContactsInformation = this.GetStateValue(m_SVAccountContactsInformation);
                if (objAccountContactsInformation != null)
                {
                    DataSet dsAccountContactsInformation = (DataSet)objAccountContactsInformation;
                    // Only the contacts table is redisplayed; the DataSet is not changed, so it is
                    // not saved back to state.
                    res += DisplayAccountContacts(dsAccountContactsInformation.Tables[m_ACCOUNTCONTACTS]);
                }
                else
                {
                    res += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, "Unable to retrieve state values in OnClickShowHistoricContacts().");
                }
            }
            return res;
        }
    }
}
