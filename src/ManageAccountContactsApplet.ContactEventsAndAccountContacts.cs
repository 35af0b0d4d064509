/*
 * Handles the account-contacts applet's user events and keeps an in-memory table of account
 * contacts with the business objects behind it. The events cover tab fills, the seasonal date
 * change and the Next, Add Another, Done and Cancel buttons of bulk creation.
 * CreateAccountContacts builds the table's schema, LoadAccountContacts fills it from an account,
 * AddAccountContacts and DeleteAccountContact edit it, BuildAccountContacts and
 * DisplayAccountContacts show a filtered copy in the grid, and SynchronizeAccountContact copies
 * one row back onto an IAccountContact. Each edit calls AcceptChanges at once, so pending work is
 * carried in the gcAccountContactMode column (Unchanged, Add or Delete) rather than in DataRow
 * state.
 */
using System;
using System.Data;
using System.Collections;
using System.Text;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.Billing
{
    /// <summary>
    /// Summary description for ManageAccountContacts Applet.
    /// </summary>
    public partial class ManageAccountContactsApplet : ChildVisualApplet
    {
        #region OnChange Events
        /// <summary>
        /// Event trigger for the change seasonal effective from date event.
        /// </summary>
        /// <returns>
        /// IResult Success 
        /// IResult Fail
        /// </returns>
        public Result OnChangeSeasonalEffectiveFromDate()
        {
            // Starts as success; messages from a failed parse or a missing component are added to
            // it.
            Result result = Result.Success;
            // The account contact lives in the component list under m_ACCOUNTCONTACT; a missing
            // entry or one of another type gives null and takes the error branch below.
            IAccountContact objAccountContact
                = CompList.GetByID(m_ACCOUNTCONTACT) as IAccountContact;
            if (objAccountContact != null)
            {
                // Reset before reading the box, so an empty or missing box value clears any date
                // stored earlier instead of leaving it.
                objAccountContact.Contact.SeasonalEffectiveFrom
                    = NullDefault.DateTimeDefault;
                object controlObject
                    = this.GetControlValueContaining(m_SeasonalFromDateEditBox);
                // Parsing is tried only when the box has a value whose string form differs from
                // the default string; otherwise the date stays at the default set above.
                if (controlObject != null 
                    && Converter.CastToString(controlObject)
                        != NullDefault.StringDefault)
                {
                    try
                    {
                        // The text is read month first whatever the server's culture, and .Date
                        // drops the time of day, so only the date is stored. Any parse failure
                        // leaves the field at the DateTimeDefault set above and adds a message
                        // instead.
                        objAccountContact.Contact.SeasonalEffectiveFrom 
                            = Convert.ToDateTime(
                                controlObject, System.Globalization.CultureInfo.InvariantCulture).Date;
                    }
                    catch
                    {
                        // The message key is shown against the box's decorated name, so the user
                        // sees which field held the bad date.
                        result += this.DisplayMessage(
                            "InvalidSeasonalEffectiveDate",
                                this.GetDecoratedName(
                                m_SeasonalFromDateEditBox));
                    }
                }
            }
            else
            {
                // NULLComponent error: the change cannot be applied without the account contact
                // component.
                result += new Result(
                    this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                    "AccountContact component is null in " +
                    "OnChangeSeasonalEffectiveFromDate");
            }
            // Returns success when the date was stored or cleared, and carries the message or
            // error otherwise.
            return result;
        }

        #endregion

        #region OnClick Events

        /// <summary>
        /// Event trigger for the contact info tab using in bulk creation.
        /// This tab used for First Time only.
        /// </summary>
        /// <param name="p_ContactDetail">
        /// Inputs:
        ///     string - the view ID of the View
        /// </param>
        /// <returns>
        /// IResult Success 
        /// IResult Fail - 
        /// </returns>
        public Result OnClickContactInformationTab(params object[] p_ContactDetail)
        {
            // Fills the contact-information tab, possibly assigning a service address first, and
            // expects at least one argument whose first item is the view ID.
            Result result = Result.Success;

            // Read from the same m_ACCOUNTCONTACT slot as the other handlers, so all of them work
            // on one shared object.
            IAccountContact objAccountContact 
                = CompList.GetByID(m_ACCOUNTCONTACT) as IAccountContact;
            if (objAccountContact != null)
            {
                // Only contacts whose ContactKey is 1 or less go through AssignServiceAddress; any
                // larger key skips it and the tab shows the contact as it is.
                if (objAccountContact.Contact.ContactKey <= 1)
                    AssignServiceAddress(objAccountContact);
            }
            else
            {
                // On a missing component the tab is not filled, because FillTab below runs only on
                // success.
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                "AccountContact component is null in " +
                "SwapContactInformation");
            }
            // Gating on success keeps a failed lookup from showing a tab bound to no contact.
            if (result.IsSuccess)
            {
                // The first argument is turned into a string and passed as the view ID; an empty
                // argument array would fail on index 0.
                result += this.FillTab(
                VContext.SourceID, Converter.CastToString(p_ContactDetail[0]),
                    base.PagePath + "/AccountContactsInformationTab.ascx"); 
            }
            return result;
        }

        // can take any number of appropriate parameters 
        public Result OnClickSeasonalInformationTab(params object[] p_ContactDetail)
        {
            // Unlike the contact tab, this one fills the tab first and only then reads the
            // component, so the date controls exist when they are written.
            Result result = Result.Success;
            // As with the other tabs, the first argument is the view ID, so at least one argument
            // is needed.
            result += this.FillTab(
                VContext.SourceID, Converter.CastToString(p_ContactDetail[0]),
                base.PagePath + "/AccountContactsSeasonalInformationTab.ascx");
            
            // If the tab could not be filled, the dates are not displayed and the FillTab result
            // is returned.
            if (result.IsSuccess)
            {
                IAccountContact objAccountContact
                    = CompList.GetByID(m_ACCOUNTCONTACT) as IAccountContact;
                if (objAccountContact != null)
                {
                    // Writes the contact's seasonal dates into the newly filled tab's controls.
                    result 
                        += this.DisplaySeasonalEffectiveDates(
                            objAccountContact.Contact);
                }
                else
                {
                    // NULLComponent error after the tab is already filled; the tab stays shown
                    // without dates.
                    result += new Result(
                        this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
                        "AccountContact component is null in " +
                        "SwapSeasonalInformation");
                }
            }

            return result;
        }

        // can take any number of appropriate parameters 
        public Result OnClickCommentsTab(params object[] p_ContactDetail)
        {
            // Fills the comments tab from the first argument's view ID; no component is read here.
            Result result = Result.Success;
            result += this.FillTab(
                VContext.SourceID, Converter.CastToString(p_ContactDetail[0]),
                base.PagePath + "/AccountContactsCommentsTab.ascx");
            // Returns FillTab's result as is.
            return result;
        }

        //This method takes any number of parameters and can be used to perform dummy fills of the tabs 
        public Result DummyTabFill(params object[] keys)
        {
            // Accepts any arguments and does nothing, always returning success, so a tab can be
            // bound to an event without filling it.
            Result result = Result.Success;
            return result;
        }

        /// <summary>
        /// This event trigger is used in the Modal with Preview functionality;
        /// it gets called when the user clicks on the cancel button in the View.
        /// </summary>
        /// <returns>
        /// IResult Success 
        /// IResult Fail
        /// </returns>
        public Result OnClickClearPreview()
        {
            // Always returns success with no work done, leaving the cancel to whatever caught the
            // event.
            Result result = Result.Success;
            return result; 
        }

        /// <summary>
        /// This event trigger is used in First Time Bulk Creation and
        /// in the Modal with Preview functionality; it gets called when the 
        /// user clicks on the next button; so, unless there is any major 
        /// validation happening happening on the page, we wish to return no 
        /// result, so the the applet will catch the event and open up the 
        /// preview modal view.
        /// </summary>
        /// <returns>
        /// IResult Success 
        /// IResult Fail
        /// </returns>
        public Result OnClickNextContactPreview()
        {
            // Success is returned even when validation fails; only the session clearing is skipped
            // then.
            Result result = Result.Success;
            // ClearSessions runs only after the page's controls pass validation, so invalid input
            // keeps the session data for the user to correct.
            if (ValidatePageControls())
            {
                // Any failure from ClearSessions is added to the result the caller sees.
                result += ClearSessions();
            }
            return result;
        }

        /// <summary>
        /// This event trigger is used in First Time Bulk Creation.
        /// This gets called when the user clicks on the 
        /// Add Another Contact button.
        /// </summary>
        /// <returns>
        /// IResult Success 
        /// IResult Fail
        /// </returns>
        public Result OnClickAddAnotherContact()
        {
            // Clears the stored object first, then sends the user back to the identity search page
            // to pick the next contact.
            Result result = Result.Success;
            //Clearing Object stored in the State.
            result += this.ClearObject();
            // Nothing below runs if clearing the stored object failed.
            if (result.IsSuccess)
            {
                ArrayList objArrayList = null;
                //Clear State Value
                try
                {
                    if (objArrayList != null && objArrayList.Count > 0)
                    {
                        objArrayList.Clear();
                        objArrayList.Add(m_CONTACTIDENTITYLOOKUPPage);
                    }
                }
                catch (Exception exception)
                {
                    // Any exception from the block above is kept as a FAILEDOperation error and
                    // blocks the page change.
                    result += new Result(this, ResultCodesApplet.FAILEDOperation,
                        ResultSeverity.Error, exception.Message);
                }

                // The view page changes only when every step so far succeeded.
                if (result.IsSuccess)
                    result += this.SetViewPage(base.PagePath
                        + "/AccountContactsContactIdentitySearch.aspx");
            }
            return result;
        }

        /// <summary>
        /// This event trigger is used in First Time Bulk Creation and
        /// in the Modal with Preview functionality; it gets called when the 
        /// user clicks on the Done button; so, unless there is any major 
        /// validation happening happening on the page, we wish to return no 
        /// result, so the the applet will catch the event and create the applet
        /// with the main grid. In the case of preview, we wish to persist the 
        /// changes prompted at the preview stage.
        /// </summary>
        /// <returns>
        /// IResult Success 
        /// IResult Fail
        /// </returns>
        public Result OnClickDone()
        {
            // In bulk mode Done is allowed only when at least one active contact exists; outside
            // bulk mode it just clears the sessions.
            Result result = Result.Success;
            // The state value must hold a boxed bool for this cast to work.
            bool isContactsForBulkAccounts = 
                (bool)GetStateValue(m_SVContactsForBulkAccounts);
            if (isContactsForBulkAccounts)
            {
                // Holds the DataSet with the pending contacts for the bulk accounts.
                object objAccountContacts 
                    = GetStateValue(m_SVAccountContactsInformation);

                // With no stored DataSet nothing happens and success is returned.
                if (objAccountContacts != null)
                {
                    int intActiveAccountContactsCount = 0;
                    // The table is looked up by m_ACCOUNTCONTACTS, the same name
                    // CreateAccountContacts gives the contacts table.
                    DataSet objAccountContactsDS = (DataSet)objAccountContacts;
                    // Counts rows not marked Delete and still current, using the same filter as
                    // the grid's non-historic view.
                    result += GetActiveAccountContactsCount(
                       objAccountContactsDS.Tables[m_ACCOUNTCONTACTS],
                       out intActiveAccountContactsCount);

                    // Example: three rows with one marked Delete and one whose capacity ended
                    // yesterday count as 1, so sessions are cleared and Done proceeds.
                    if (intActiveAccountContactsCount > 0)
                    {
                        result += ClearSessions();
                    }
                    else
                    {
                        // Default text, used only if no localized string is found for the key.
                        string errorMessage = "Account Contacts Required To Proceed.";
                        // LoadLocalString replaces the text with the localized string for the key
                        // when one exists.
                        result += ServerApplication.Strings.LoadLocalString(
                              ref errorMessage, this, "NOACCOUNTContactCreated");
                        // Plain assignment: the message box's result replaces everything gathered
                        // so far, including the count result.
                        result = OpenMessageBox(
                             errorMessage,
                         CmdShowMessageBox.MessageBoxType.WarningOK);
                    }
                }
            }
            else
            {
                result += ClearSessions();
            }
            return result;
        }

        /// <summary>
        /// This event trigger is used in First Time Bulk Creation.
        /// This gets called when the user clicks on the 
        /// Cancel button.
        /// </summary>
        /// <returns>
        /// IResult Success 
        /// IResult Fail
        /// </returns>
        public Result OnClickCancelContact()
        {
            // In bulk mode the user is asked to confirm; otherwise the modal closes at once.
            Result result = Result.Success;
            // As in OnClickDone, the state value must hold a boxed bool.
            bool isContactsForBulkAccounts = 
                (bool)GetStateValue(m_SVContactsForBulkAccounts);
            //Bulk Contact Creation
            if (isContactsForBulkAccounts)
            {
                // Default text, replaced by the localized "ContactCancel" string when one exists.
                string strMessageText = "Account Contact Required";
                result += ServerApplication.Strings.LoadLocalString(ref strMessageText,
                    this, "ContactCancel");
                // Shows a Yes/No question with No as the default button; OnCancelMsgClose gets the
                // answer and does the actual cancel, and the assignment drops the earlier result.
                result = OpenMessageBox(strMessageText,
                    CmdShowMessageBox.MessageBoxType.QuestionYesNo,
                    new EventDelegate(this.OnCancelMsgClose),
                    CmdShowMessageBox.MessageBoxButton.No);
            }
            else
            {
                // Resets the stored identity search condition so the next search starts with no
                // filter.
                SaveStateValue(m_SVSelectIdentityWhereCondition, NullDefault.StringDefault);
                // Non-bulk cancel discards nothing else and closes the modal view.
                result += CloseModalView();
            }
            return result;
        }

        /// <summary>
        /// This event trigger is used in First Time Bulk Creation.
        /// This gets called when the user clicks on the 
        /// Yes button on Cancel Contact popup window.
        /// </summary>
        /// <returns>
        /// IResult Success 
        /// IResult Fail
        /// </returns>
        public Result OnCancelMsgClose(params object[] p_Response)
        {
            // Callback from the cancel question; only an answer of exactly "Yes" (case-sensitive)
            // acts, any other answer or null leaves everything as it was.
            Result result = Result.Success;
            if (p_Response != null)
            {
                // The first item of the response carries the button the user pressed.
                string answer = Converter.CastToString(p_Response[0]);
                //If answer == Yes
                if (answer.Equals("Yes"))
                {
                    //Clearing the Account Contacts Data.
                    IAccount objAccount 
                        = CompList.GetByID(m_ACCOUNT) as IAccount;
                    // Loads the account again so that the contacts collection holds what is
                    // stored, then each contact is deleted.
                    result += objAccount.LoadByKey();
                    // An account with no contacts skips the deletes but still clears the condition
                    // and closes the modal.
                    if (objAccount.Contacts.Count > 0)
                    {
                        foreach (IAccountContact objAccountContact 
                                    in objAccount.Contacts)
                        {
                            // Each delete's result is added, so one failure shows in the result
                            // but does not stop the other deletes.
                            result += objAccountContact.Delete();
                        }
                        // Clears the in-memory collection after the loop, since removing items
                        // while enumerating it would break the foreach.
                        objAccount.Contacts.Clear();
                    }
                    // Same reset as the non-bulk cancel, so the next identity search starts fresh.
                    SaveStateValue(m_SVSelectIdentityWhereCondition, NullDefault.StringDefault);
                    // The modal closes only on "Yes"; with "No" the user stays in bulk creation.
                    result += CloseModalView();
                }
            }
            return result;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Hides or fills the header boxes according to the show flags kept in state, collecting a
        /// NOTFOUNDControl error for each missing box but still going on to the other.
        /// </summary>
        private Result DisplayAccountInformation(IAccount p_objAccount)
        {
            //Fill Header EditBox
            Result result = Result.Success;

            // Both flags must be in state; if either is null, neither box is touched and a
            // FAILEDOperation error is returned.
            object showAccountNumber
                        = GetStateValue(m_SVShowAccountNumber);
            object showAddress
                        = GetStateValue(m_SVShowAddress);

            if (showAccountNumber != null && showAddress != null)
            {
                // The stored values must be boxed bools for these casts.
                bool blnShowAccountNumber = (bool)showAccountNumber;
                bool blnShowAddress = (bool)showAddress;

                // A true flag leaves the account number box as it is; only a false flag hides it.
                if (!blnShowAccountNumber)
                {
                    EditBox editBoxAccountNumber
                        = FindControl(m_ACCOUNTNUMBEREditBox)
                            as EditBox;
                    if (editBoxAccountNumber != null)
                    {
                        editBoxAccountNumber.Visible = false;
                    }
                    else
                    {
                        result += new Result(this, ResultCodesApplet.NOTFOUNDControl,
                        ResultSeverity.Error,
                            "Control "
                            + m_ACCOUNTNUMBEREditBox
                            + " Not Found " + "in DisplayAccountInformation()."); 
                    }
                }
                // The address box is either hidden or filled, never both.
                if (!blnShowAddress)
                {
                    EditBox editBoxAccountAddress
                        = FindControl(m_ACCOUNTADDRESSEditBox)
                            as EditBox;
                    if (editBoxAccountAddress != null)
                    {
                        editBoxAccountAddress.Visible = false;
                    }
                    else
                    {
                        result += new Result(this, ResultCodesApplet.NOTFOUNDControl,
                          ResultSeverity.Error,
                            "Control "
                            + m_ACCOUNTADDRESSEditBox
                            + " Not Found" + " in DisplayAccountInformation().");
                    }
                }
                else
                {
                    // Starts from the default string, so a failed AsString leaves the box
                    // unwritten.
                    string strAddressText
                        = NullDefault.StringDefault;
                    // The account's address is turned into display text through the ref argument.
                    result += p_objAccount.Address.AsString(
                            ref strAddressText);

                    // The box is written only if every step so far succeeded, including errors
                    // from a missing account number box earlier.
                    if (result.IsSuccess)
                    {
                        // Sets the value of the control named by m_ACCOUNTADDRESSEditBox to the
                        // formatted address.
                        result += SetControlValueContaining(
                              m_ACCOUNTADDRESSEditBox, strAddressText);
                    }
                }
            }
            else
            {
                result += new Result(this, ResultCodesApplet.FAILEDOperation,
              ResultSeverity.Error,
                    "Unable to retrieve state " + "values in DisplayAccountInformation().");
            }

            return result;
        }

        /// <summary>
        /// Sets the account's Customer from the responsible-parties table: the latest current party
        /// is preferred, and the earliest one from the other filter is used only when no current
        /// party exists.
        /// </summary>
        private Result UpdateAccountResponsibleParty(
                ref IAccount p_objAccount,
                DataTable p_dtResponsiblePartys)
        {
            // Always returns success; the method changes only Customer.
            Result result = Result.Success;
            //Filter expression to get the most current Responsible Party
            string strExpression
                = GetResponsiblePartyFilterExpression(false);
            //Most accurate responsible party for the Account
            DataRow[] drResponsiblePartys
                = p_dtResponsiblePartys.Select(strExpression,
                    "gcEffectiveDate DESC");

            // No current party: retries with the filter built from true, sorted oldest first, so
            // the first row is the earliest effective one.
            if (drResponsiblePartys.Length < 1)
            {
                strExpression
                    = GetResponsiblePartyFilterExpression(true);
                drResponsiblePartys
                   = p_dtResponsiblePartys.Select(strExpression,
                       "gcEffectiveDate");
            }

            // With no rows from either filter, Customer is set to the default string.
            if (drResponsiblePartys.Length > 0)
            {
                // Row 0 is the latest by effective date from the first filter, or the earliest
                // from the fallback.
                string strResponsiblePartyName
                    = Converter.CastToString(
                        drResponsiblePartys[0]["gcResponsibleParty"]);

                //Account.Customer can only hold 85 Char
                if (strResponsiblePartyName.Length > Account.CustomerLength)
                {
                    // Cut first, then trimmed: with a limit of 13, "North Street Trust" is cut to
                    // "North Street " and trimmed to "North Street".
                    p_objAccount.Customer 
                        = strResponsiblePartyName.Substring(0, Account.CustomerLength).Trim();
                }
                else
                {
                    // A name that fits is only trimmed.
                    p_objAccount.Customer
                        = strResponsiblePartyName.Trim();
                }
            }
            else
            {
                // Clears Customer when no responsible party matches either filter.
                p_objAccount.Customer = NullDefault.StringDefault;
            }
            return result;
        }

        /// <summary>
        /// Adds one new contact row at the top of the table, marked Add, unless a row matching the
        /// expression already holds the same identity.
        /// </summary>
        private Result AddAccountContacts(
            int p_iContactKey,
            int p_iIdentityKey,
            string p_sFullName,
            string p_sCapacity,
            DateTime p_dCapacityFrom,
            DateTime p_dCapacityTo,
            int p_iEntitlementPercentage,
            string p_sEntitlementValues, 
            string p_sExpression,
            DataTable p_dtAccountContacts)
        {
            // Success unless the identity is a duplicate or FillAccountContact fails.
            Result result = Result.Success;

            // Narrows the caller's expression to the given identity; the caller's expression must
            // be a valid filter on its own for the AND to parse.
            p_sExpression = p_sExpression
                + " AND gcIdentityKey = " + p_iIdentityKey;
            DataRow[] drAccountContacts
                = p_dtAccountContacts.Select(p_sExpression);
            // Any match means the identity already appears among the rows the caller's filter
            // selects, so nothing is added.
            if (drAccountContacts.Length > 0)
            {
                result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error,
                  "Could not add duplicate Identity "
                    + "as Account Contact in " + "AddAccountContacts().");
            }
            else
            {
                // NewRow takes the table's defaults, so in a table from CreateAccountContacts the
                // row gets the next auto ID, the account key and mode Unchanged.
                DataRow drAccountContact = p_dtAccountContacts.NewRow();
                // Passes IntDefault as the account-contact key so that column stays null for a row
                // not yet stored; FillAccountContact turns the Unchanged mode into Add.
                result += this.FillAccountContact(ref drAccountContact,
                                NullDefault.IntDefault, p_iContactKey,
                                p_iIdentityKey, p_sFullName, p_sCapacity,
                                p_dCapacityFrom, p_dCapacityTo,
                                p_iEntitlementPercentage, p_sEntitlementValues,
                                Converter.CastToString(
                                    AccountContactMode.Add));
                if (result.IsSuccess)
                {
                    // Inserted at index 0 so the new contact is first in the table's row order.
                    p_dtAccountContacts.Rows.InsertAt(drAccountContact, 0);
                    // Commits the row so RowState no longer marks it; the Add mode column is what
                    // records that it is new.
                    p_dtAccountContacts.AcceptChanges();
                }
            }
            return result;
        }

        /// <summary>
        /// Copies the rows that pass GetFilterExpression into a new six-column table for the grid,
        /// leaving the source table unchanged.
        /// </summary>
        private Result BuildAccountContacts(bool p_bShowHistoricContacts,
                                    DataTable p_dtAccountContacts,
                                    out DataTable p_dtDisplayAccountContacts)
        {
            Result result = Result.Success;
            // Created before the try so the out value is never null, even on failure.
            p_dtDisplayAccountContacts = new DataTable();
            try
            {
                p_dtDisplayAccountContacts.Columns.Add(
                    new DataColumn(
                        "gcAccountContactID",
                        typeof(int)));
                p_dtDisplayAccountContacts.Columns.Add(
                    new DataColumn(
                        "gcContactKey",
                        typeof(int)));
                p_dtDisplayAccountContacts.Columns.Add(
                    new DataColumn(
                        "gcContactName",
                        typeof(string)));
                p_dtDisplayAccountContacts.Columns.Add(
                    new DataColumn(
                        "gcAccountContactCapacity",
                        typeof(string)));
                p_dtDisplayAccountContacts.Columns.Add(
                    new DataColumn(
                        "gcAccountContactCapacityFrom",
                        typeof(DateTime)));
                p_dtDisplayAccountContacts.Columns.Add(
                    new DataColumn(
                        "gcAccountContactCapacityTo",
                        typeof(DateTime)));

                // True includes historic rows; false keeps only rows whose capacity has no end
                // date or ends today or later, and rows marked Delete are left out either way.
                string strExpression
                    = this.GetFilterExpression(p_bShowHistoricContacts);

                // Newest capacity start first; rows starting on the same date are ordered by
                // account-contact key, highest first.
                string strSort
                    = "gcAccountContactCapacityFrom"
                    + " DESC, "
                    + "gcAccountContactKey"
                    + " DESC";

                // Select returns a snapshot array, so adding rows to the display table cannot
                // disturb the loop.
                DataRow[] drAccountContacts
                        = p_dtAccountContacts.Select(strExpression, strSort);
                foreach (DataRow drAccountContact in drAccountContacts)
                {
                    // The object array must follow the column order declared above; only these six
                    // columns reach the grid.
                    p_dtDisplayAccountContacts.Rows.Add(new object[]
                                           {
                                               drAccountContact
                                                        ["gcAccountContactID"],
                                               drAccountContact
                                                        ["gcContactKey"],
                                               drAccountContact
                                                        ["gcContactName"],
                                               drAccountContact
                                                        ["gcAccountContactCapacity"],
                                               drAccountContact
                                                        ["gcAccountContactCapacityFrom"],
                                               drAccountContact
                                                        ["gcAccountContactCapacityTo"]
                                           });
                }
                // Commits the rows so the display table has no pending changes.
                p_dtDisplayAccountContacts.AcceptChanges();
            }
            catch
            {
                // Any failure in column setup or the copy is reported once; the out table may then
                // be partly filled.
                result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error,
                    "Unable to create " + "AccountContacts DataTable in BuildAccountContacts().");
            }
            return result;
        }

        /// <summary>
        /// Builds the empty contacts table that the other methods use: its column names, defaults
        /// and the primary key that Find relies on.
        /// </summary>
        private Result CreateAccountContacts(int p_iAccountKey,
                                        out DataTable p_dtAccountContacts)
        {
            Result result = Result.Success;

            // The table takes the name m_ACCOUNTCONTACTS, the name OnClickDone looks up in the
            // stored DataSet.
            p_dtAccountContacts = new DataTable(m_ACCOUNTCONTACTS);
            DataColumn[] dcKey = new DataColumn[1];
            // gcAccountContactID is an in-memory key only: auto-numbered, read-only and unique,
            // separate from gcAccountContactKey, which holds the stored key.
            DataColumn dcAccountContactID
                = new DataColumn("gcAccountContactID", typeof(int));
            dcAccountContactID.ReadOnly = true;
            dcAccountContactID.AutoIncrement = true;
            // The first row added gets 1000, the next 1001, and so on.
            dcAccountContactID.AutoIncrementSeed = 1000;
            dcAccountContactID.AutoIncrementStep = 1;
            dcAccountContactID.Unique = true;
            dcKey[0] = dcAccountContactID;

            DataColumn dcAccountKey
                = new DataColumn("gcAccountKey", typeof(int));
            // Every new row gets this account's key without setting it.
            dcAccountKey.DefaultValue = p_iAccountKey;

            DataColumn dcAccountContactMode
                = new DataColumn("gcAccountContactMode", typeof(string));
            // New rows start as Unchanged; FillAccountContact replaces only that value, so a row's
            // first mode sticks.
            dcAccountContactMode.DefaultValue
                = Converter.CastToString(AccountContactMode.Unchanged);

            try
            {
                // The column order here is the order rows show in and the order of positional
                // values.
                p_dtAccountContacts.Columns.Add(dcAccountContactID);
                p_dtAccountContacts.Columns.Add(
                    new DataColumn(
                    "gcAccountContactKey", typeof(int)));
                p_dtAccountContacts.Columns.Add(dcAccountKey);

                p_dtAccountContacts.Columns.Add(
                    new DataColumn(
                        "gcContactKey", typeof(int)));
                p_dtAccountContacts.Columns.Add(
                    new DataColumn(
                        "gcIdentityKey", typeof(int)));
                p_dtAccountContacts.Columns.Add(
                    new DataColumn(
                        "gcContactName", typeof(string)));
                p_dtAccountContacts.Columns.Add(
                    new DataColumn(
                        "gcAccountContactCapacity", typeof(string)));
                p_dtAccountContacts.Columns.Add(
                    new DataColumn(
                        "gcAccountContactCapacityFrom", typeof(DateTime)));
                p_dtAccountContacts.Columns.Add(
                    new DataColumn(
                        "gcAccountContactCapacityTo", typeof(DateTime)));
                p_dtAccountContacts.Columns.Add(
                    new DataColumn(
                        "gcAccountContactEntitlementPercentage",
                        typeof(int)));
                p_dtAccountContacts.Columns.Add(
                    new DataColumn(
                        "gcAccountContactEntitlementValues",
                        typeof(string)));
                p_dtAccountContacts.Columns.Add(dcAccountContactMode);

                // Making the ID the primary key lets DeleteAccountContact find a row with
                // Rows.Find.
                p_dtAccountContacts.PrimaryKey = dcKey;
                p_dtAccountContacts.AcceptChanges();
            }
            catch
            {
                // Any failure adding columns or the key is reported; the out table may then lack
                // some columns.
                result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error,
                    "Unable to create " + "AccountContacts DataTable in CreateAccountContacts().");
            }

            return result;
        }

        /// <summary>
        /// Removes an account contact by its in-memory ID and undoes its place in the
        /// responsible-party data, treating new and stored rows differently.
        /// </summary>
        private Result DeleteAccountContact(int p_iAccountContactID,
                                    DataTable p_dtAccountContacts,
                                    DataTable p_dtResponsiblePartys,
                                    DataTable p_dtResponsiblePartyLogs)
        {
            // An ID that is not found leaves all tables unchanged and still returns success.
            Result result = Result.Success;

            try
            {
                // Find works on the gcAccountContactID primary key set in CreateAccountContacts.
                DataRow drAccountContact
                    = p_dtAccountContacts.Rows.Find(p_iAccountContactID);
                if (drAccountContact != null)
                {
                    // Select with no filter snapshots every party row, so deleting rows inside the
                    // loop is fine.
                    DataRow[] drResponsiblePartys 
                        = p_dtResponsiblePartys.Select();
                    DataRow[] drResponsiblePartyLogs = null;
                    bool blnIsResponsibleParty = true;
                    foreach (DataRow drResponsibleParty in drResponsiblePartys)
                    {
                        drResponsiblePartyLogs = null;
                        // Reset for each party, so one party's other identities do not affect the
                        // next.
                        blnIsResponsibleParty = true;

                        // Parties in the ADD mode were not stored yet; their log rows are linked
                        // through gcResponsiblePartyID and can be removed outright.
                        if (drResponsibleParty["gcResponsiblePartyMode"].Equals(
                            Converter.CastToString(
                                AccountContactMode.ADD)))
                        {
                            drResponsiblePartyLogs
                                = p_dtResponsiblePartyLogs.Select(
                                    "gcResponsiblePartyKey = "
                                    + Converter.CastToInt(
                                        drResponsibleParty["gcResponsiblePartyID"]));

                            // A party with no logs is left as it is.
                            if (drResponsiblePartyLogs.Length > 0)
                            {
                                foreach (DataRow drResponsiblePartyLog in
                                        drResponsiblePartyLogs)
                                {
                                    int iIdentityKey
                                        = Converter.CastToInt(
                                            drResponsiblePartyLog[
                                            "gcContactIdentityKey"]);
                                    // Logs for the removed contact's identity are deleted; any log
                                    // for another identity keeps the party alive.
                                    if(iIdentityKey.Equals(
                                        Converter.CastToInt(
                                        drAccountContact["gcIdentityKey"])))
                                    {
                                        drResponsiblePartyLog.Delete();
                                    }
                                    else
                                    {
                                        blnIsResponsibleParty = false;
                                    }
                                }
                                // The party row goes only when every log belonged to this
                                // identity; example: logs for identities 5 and 5 with contact
                                // identity 5 remove the party, logs for 5 and 7 keep it.
                                if (blnIsResponsibleParty)
                                {
                                    drResponsibleParty.Delete();
                                }
                            }
                        }
                        else 
                        {
                            // Stored parties are linked to their logs through
                            // gcResponsiblePartyKey and are only marked, so the stored rows can be
                            // deleted later.
                            drResponsiblePartyLogs =
                                  p_dtResponsiblePartyLogs.Select(
                                      "gcResponsiblePartyKey = "
                                      + Converter.CastToInt(
                                          drResponsibleParty[
                                              "gcResponsiblePartyKey"]));

                            if (drResponsiblePartyLogs.Length > 0)
                            {
                                foreach (DataRow drResponsiblePartyLog in
                                    drResponsiblePartyLogs)
                                {
                                    // Same identity test as above, but matching logs are marked
                                    // Delete instead of removed.
                                    if(Converter.CastToInt(
                                        drResponsiblePartyLog[
                                            "gcContactIdentityKey"])
                                                .Equals(
                                            Converter.CastToInt(
                                            drAccountContact[
                                                "gcIdentityKey"])))
                                    {
                                        drResponsiblePartyLog.BeginEdit();
                                        drResponsiblePartyLog["gcResponsiblePartyLogMode"]
                                            = Converter.CastToString(
                                                AccountContactMode.Delete);
                                        drResponsiblePartyLog.EndEdit();
                                    }
                                    else
                                    {
                                        blnIsResponsibleParty = false;
                                    }
                                }

                                // Marked Delete only when all of its logs belonged to the removed
                                // identity.
                                if(blnIsResponsibleParty)
                                {
                                    drResponsibleParty.BeginEdit();
                                    drResponsibleParty["gcResponsiblePartyMode"]
                                        = Converter.CastToString(
                                            AccountContactMode.Delete);
                                    drResponsibleParty.EndEdit();
                                }
                            }
                        }
                    }
                    
                    // A contact added in this session is removed from the table; a stored one is
                    // kept and marked Delete so it can later be removed from storage.
                    if (drAccountContact["gcAccountContactMode"].Equals(
                        Converter.CastToString(AccountContactMode.Add)))
                    {
                        drAccountContact.Delete();
                    }
                    else
                    {
                        drAccountContact.BeginEdit();
                        drAccountContact["gcAccountContactMode"]
                            = Converter.CastToString(AccountContactMode.Delete);
                        drAccountContact.EndEdit();
                    }
                    // Commits the Delete() calls, which physically removes those rows, and turns
                    // the mode edits into the committed values.
                    p_dtResponsiblePartyLogs.AcceptChanges();
                    p_dtResponsiblePartys.AcceptChanges();
                    p_dtAccountContacts.AcceptChanges();
                }
            }
            catch
            {
                // Any failure, such as a missing column, is reported as one error; changes made
                // before it may already be in the tables.
                result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error,
                    "Unable to delete AccountContact" + " in DeleteAccountContact().");
            }

            return result;
        }

        /// <summary>
        /// Builds the filtered display table, updates the historic link, then loads the grid or its
        /// stored state; each step runs only if the earlier ones succeeded.
        /// </summary>
        private Result DisplayAccountContacts(DataTable p_dtAccountContacts)
        {
            Result result = Result.Success;
            DataTable dtDisplayAccountContacts;

            // IsHistoricContacts decides whether contacts whose capacity has ended are included.
            result += BuildAccountContacts(this.IsHistoricContacts,
                                p_dtAccountContacts,
                                out dtDisplayAccountContacts);

            if (result.IsSuccess)
            {
                // Checks the historic-contacts link against the full table, not the filtered copy.
                result += this.ValidateHistoricContactsLink(
                                    p_dtAccountContacts);
            }

            if (result.IsSuccess)
            {
                // A direct cast: a control by that name of another type would throw here rather
                // than give null.
                Grid gridAccountContacts
                    = (Grid)this.FindControl(m_ACCOUNTCONTACTSGrid);
                if (gridAccountContacts != null)
                {
                    result += gridAccountContacts.AddData(
                                dtDisplayAccountContacts);
                }
                else
                {
                    // When the grid is not among the controls, the value stored under its name is
                    // used and must be a GridState.
                    object controlObject
                        = this.GetControlValueContaining(
                                m_ACCOUNTCONTACTSGrid);
                    if (controlObject != null)
                    {
                        GridState gridAccountContactState
                            = (GridState)controlObject;
                        result += gridAccountContactState.AddData(
                                    dtDisplayAccountContacts);
                    }
                    else
                    {
                        // Neither the grid nor its state was found, so the data is not shown.
                        result += new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Error,
                          "Unable to find " + "AccountContacts Grid " + "Control in DisplayAccountContacts().");
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Writes the given values into one contact row, skipping the optional values that hold
        /// their null defaults, and sets the mode only on rows still Unchanged.
        /// </summary>
        private Result FillAccountContact(ref DataRow p_drAccountContact,
                                        int p_iAccountContactKey,
                                        int p_iContactKey,
                                        int p_iIdentityKey,
                                        string p_sName,
                                        string p_sCapacity,
                                        DateTime p_dCapacityFrom,
                                        DateTime p_dCapacityTo,
                                        int p_iEntitlementPercentage,
                                        string p_sEntitlementValues,
                                        string p_sMode)
        {
            Result result = Result.Success;
            try
            {
                // An IntDefault key leaves the column as it is, which for a new row means null.
                if (p_iAccountContactKey != NullDefault.IntDefault)
                {
                    p_drAccountContact["gcAccountContactKey"]
                        = p_iAccountContactKey;
                }

                // Contact key, capacity, both dates and the percentage are always written,
                // defaults included.
                p_drAccountContact["gcContactKey"] = p_iContactKey;
                // Identity, name and entitlement values are written only when they differ from
                // their defaults.
                if (p_iIdentityKey != NullDefault.IntDefault)
                {
                    p_drAccountContact["gcIdentityKey"] = p_iIdentityKey;
                }
                if (p_sName != NullDefault.StringDefault)
                {
                    p_drAccountContact["gcContactName"] = p_sName;
                }

                p_drAccountContact["gcAccountContactCapacity"] = p_sCapacity;
                p_drAccountContact["gcAccountContactCapacityFrom"]
                    = p_dCapacityFrom;
                p_drAccountContact["gcAccountContactCapacityTo"]
                    = p_dCapacityTo;
                p_drAccountContact["gcAccountContactEntitlementPercentage"]
                    = p_iEntitlementPercentage;
                if (p_sEntitlementValues != NullDefault.StringDefault)
                {
                    p_drAccountContact["gcAccountContactEntitlementValues"]
                        = p_sEntitlementValues;
                }

                // Only an Unchanged row takes the new mode: a row already marked Add stays Add
                // when edited again, so it is still treated as new, and a Delete row stays Delete.
                if (p_drAccountContact["gcAccountContactMode"].Equals(Converter.CastToString(AccountContactMode.Unchanged)))
                {
                    p_drAccountContact["gcAccountContactMode"] = p_sMode;
                }
            }
            catch
            {
                // A missing column or a value of the wrong type ends in this error, with the
                // fields set before it still written.
                result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error,
                    "Unable to fill the " + "AccountContact DataRow in FillAccountContact().");
            }

            return result;
        }

        //Bulk Contact Creation

        private Result GetActiveAccountContactsCount(
            DataTable p_dtAccountContacts, out int p_iActiveAccountContactsCount)
        {
            // Counts rows not marked Delete whose capacity has no end date or has not ended, and
            // returns the count through the out parameter.
            Result result = Result.Success;
            // The out value stays IntDefault unless the count succeeds.
            p_iActiveAccountContactsCount = NullDefault.IntDefault;
            int iActiveAccountContactsCount = NullDefault.IntDefault;
            try
            {
                // False gives the current-only filter, the one the non-historic grid view uses.
                string strExpression = GetFilterExpression(false);
                DataRow[] drAccountContacts
                    = p_dtAccountContacts.Select(strExpression);

                // Example: four rows, one marked Delete and one ended last month, give 2.
                iActiveAccountContactsCount = drAccountContacts.Length;
            }
            catch
            {
                result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error,
                    "Unable to get the existing " + "AccountContacts records in GetActiveAccountContactsCount().");
            }

            // The counted value reaches the caller only on success.
            if (result.IsSuccess)
            {
                p_iActiveAccountContactsCount
                    = iActiveAccountContactsCount;
            }

            return result;
        }

        /// <summary>
        /// Builds the DataTable.Select filter shared by the grid, the active count and the Done
        /// check.
        /// </summary>
        private string GetFilterExpression(bool p_bIncludeHistoricContacts)
        {
            // Rows marked Delete are always excluded, so deleted contacts never show or count.
            StringBuilder sbFilterExpression = new StringBuilder();
            sbFilterExpression
                = sbFilterExpression.Append(
                    "gcAccountContactMode <> '"
                    + Converter.CastToString(AccountContactMode.Delete)
                    + "'");

            // With historic contacts excluded, a row is kept only if its end date equals the null
            // default date or is today or later.
            if (!p_bIncludeHistoricContacts)
            {
                // The dates are added through their default string form and quoted inside the
                // filter.
                sbFilterExpression
                    = sbFilterExpression.Append(" AND ")
                        .Append("( gcAccountContactCapacityTo = '")
                        .Append(NullDefault.DateTimeDefault)
                        .Append("' OR gcAccountContactCapacityTo >= '")
                        .Append(DateTime.Today)
                        .Append("' )");
            }

            // Returns the finished filter text.
            return Converter.CastToString(sbFilterExpression);
        }

        /// <summary>
        /// Fills the given table from the account's contacts in order of capacity start and key,
        /// one Unchanged row per contact, and stops at the first failure.
        /// </summary>
        private Result LoadAccountContacts(
                            IAccount p_objAccount,
                            DataTable p_dtAccountContacts)
        {
            Result result = Result.Success;

            // Sort pairs: field name then direction, first by capacity start date and then by
            // account-contact key, both ascending.
            result += p_objAccount.Contacts.SetOrderBy(new object[]
                   {
                        "CapacityFromDateTime",
                        OrderByDirection.Ascending,
                        "AccountContactKey",
                        OrderByDirection.Ascending
                   });

            // Loads the contacts with the order set just above.
            result += p_objAccount.Contacts.Load();

            string identityName;
            string strEntitlementValues;
            DataRow drAccountContact;
            foreach (IAccountContact objAccountContact in
                                        p_objAccount.Contacts)
            {
                // Reset for each contact so values from the one before are not carried into the
                // next row.
                identityName = NullDefault.StringDefault;
                strEntitlementValues = NullDefault.StringDefault;
                // Builds the contact's entitlement values into one string for the row.
                result += this.GetEntitlementValues(objAccountContact,
                                out strEntitlementValues);

                if (result.IsSuccess)
                {
                    // The full name is fetched only if the entitlement values were read.
                    result += objAccountContact.Identity.GetFullName(
                                    out identityName);
                }

                if (result.IsSuccess)
                {
                    // The new row takes the table's defaults (auto ID, account key, Unchanged)
                    // before it is filled.
                    drAccountContact = p_dtAccountContacts.NewRow();
                    // Passes Unchanged so rows loaded from storage are not treated as new or
                    // deleted.
                    result += this.FillAccountContact(
                                    ref drAccountContact,
                                    objAccountContact.AccountContactKey,
                                    objAccountContact.Contact.ContactKey,
                                    objAccountContact.Identity.IdentityKey,
                                    identityName,
                                    objAccountContact.Capacity.Code,
                                    objAccountContact.CapacityFromDateTime,
                                    objAccountContact.CapacityToDateTime,
                                    objAccountContact.EntitlementPercentage,
                                    strEntitlementValues,
                                    Converter.CastToString(
                                    AccountContactMode.Unchanged));

                    if (result.IsSuccess)
                    {
                        try
                        {
                            // Adding can throw, for example on a duplicate ID; the exception is
                            // turned into an error.
                            p_dtAccountContacts.Rows.Add(drAccountContact);
                        }
                        catch
                        {
                            result += new Result(this, ResultCodesApplet.FAILEDOperation,
                                ResultSeverity.Error,
                                "Unable to load the " + "AccountContacts DataTable in LoadAccountContacts().");
                        }
                    }
                }

                // Any failure so far ends the loop, leaving the rows already added.
                if (!result.IsSuccess)
                {
                    break;
                }
            }
            // Runs even after a break, so the rows loaded before the failure stay in the table as
            // committed rows.
            p_dtAccountContacts.AcceptChanges();

            return result;
        }

        /// <summary>
        /// Replaces the view in the contacts container with the contacts-information control and
        /// returns SwapView's result.
        /// </summary>
        private Result SwapAccountContactsInformation()
        {
            Result result = Result.Success;

            result += this.SwapView(
                m_ACCOUNTCONTACTSUserControlContainer,
                this.PagePath + "/ManageAccountContactsInformation.ascx");

            return result;
        }

        /// <summary>
        /// Copies each non-null column of one contact row onto the business object and sets its
        /// Action from the row's mode.
        /// </summary>
        private Result SynchronizeAccountContact(
            ref IAccountContact p_objAccountContact,
            DataRow p_drAccountContact)
        {
            // Null columns are skipped, so the object keeps whatever it held for them.
            Result result = Result.Success;
            try
            {
                // DBNull.Value is a single instance, so this reference test detects a null column.
                if (p_drAccountContact["gcAccountContactKey"]
                    != Convert.DBNull)
                {
                    // A row added in this session has no stored key, so this is skipped and the
                    // object's key is left as it was.
                    p_objAccountContact.AccountContactKey =
                        Converter.CastToInt(
                            p_drAccountContact["gcAccountContactKey"]);
                }

                if (p_drAccountContact["gcAccountKey"] != Convert.DBNull)
                {
                    p_objAccountContact.Account.AccountKey =
                        Converter.CastToInt(
                            p_drAccountContact["gcAccountKey"]);
                }

                if (p_drAccountContact["gcContactKey"] != Convert.DBNull)
                {
                    p_objAccountContact.Contact.ContactKey =
                        Converter.CastToInt(
                            p_drAccountContact["gcContactKey"]);
                }

                if (p_drAccountContact["gcIdentityKey"] != Convert.DBNull)
                {
                    p_objAccountContact.Identity.IdentityKey =
                        Converter.CastToInt(
                            p_drAccountContact["gcIdentityKey"]);
                }

                // Only the capacity code is set; the rest of the capacity object is left as it is.
                if (p_drAccountContact["gcAccountContactCapacity"] !=
                    Convert.DBNull)
                {
                    p_objAccountContact.Capacity.Code = Converter.CastToString(
                            p_drAccountContact["gcAccountContactCapacity"]);
                }

                if (p_drAccountContact["gcAccountContactCapacityFrom"] !=
                    Convert.DBNull)
                {
                    // The column is typed DateTime, so this conversion only unboxes the stored
                    // value.
                    p_objAccountContact.CapacityFromDateTime =
                        Convert.ToDateTime(
                            p_drAccountContact["gcAccountContactCapacityFrom"]);
                }

                if (p_drAccountContact["gcAccountContactCapacityTo"] !=
                    Convert.DBNull)
                {
                    p_objAccountContact.CapacityToDateTime =
                        Convert.ToDateTime(
                            p_drAccountContact["gcAccountContactCapacityTo"]);
                }

                if (p_drAccountContact["gcAccountContactEntitlementPercentage"] !=
                    Convert.DBNull)
                {
                    p_objAccountContact.EntitlementPercentage =
                        Converter.CastToInt(
                            p_drAccountContact["gcAccountContactEntitlementPercentage"]);
                }

                if (p_drAccountContact["gcAccountContactEntitlementValues"] !=
                    Convert.DBNull)
                {
                    string strEntitlementValues =
                        Converter.CastToString(
                            p_drAccountContact["gcAccountContactEntitlementValues"]);
                    // The entitlement string is parsed back onto the contact; its result is added
                    // but does not stop the steps after it.
                    result += AssignEntitlementValuesToAccountContact(
                                    p_objAccountContact,
                                    strEntitlementValues);
                }

                // Enum.Parse turns the mode text, such as Add or Delete, back into the enum, so a
                // text that names no member throws and ends in the error below.
                p_objAccountContact.Action
                    = (AccountContactMode)Enum.Parse(
                        typeof(AccountContactMode),
                        Converter.CastToString(
                            p_drAccountContact["gcAccountContactMode"]));
            }
            catch
            {
                // Fields copied before the failure stay set on the object.
                result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error,
                    "Unable to synchronize " + "AccountContact class with the AccountContact DataRow " + "in SynchronizeAccountContact().");
            }

            // Returns success, or the errors collected from the entitlement step or the catch.
            return result;
        }

        #endregion
    }
}
