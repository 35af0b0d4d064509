/*
 * Builds, stores and displays an account's contact and bill-recipient data, and runs the contact
 * search that leads to the contact detail page. SaveAccountContactsInformation creates six named
 * tables, fills them from the account and keeps the DataSet in page state.
 * RenderAccountContactsSummaryPage reads it back, may add a previewed identity, and draws the
 * contacts grid and four recipient areas. The search side turns the identity component into
 * begins-with conditions, queries the contact collection and fills the results grid; the selected
 * row then sets the account contact for the detail page. Most methods return a Result: each step
 * adds its own with +=, and later steps run only while IsSuccess holds.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.UI;
using Welririx;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Resources;

namespace Welririx.Billing
{
    public partial class ManageAccountContactsApplet : ChildVisualApplet
    {
        #region Private Methods - CreateAccountContactsInformation(int p_iAccountKey, out DataSet p_dsAccountContactsInformation)
        /// <summary>
        /// Builds the six account-contact tables through their Create helpers in a fixed order and
        /// gathers them into one DataSet. Each helper runs only if every earlier one succeeded, so
        /// the first failure stops the chain and the DataSet comes back with no tables. Tables are
        /// added only after all six exist. DataSet.Tables.Add throws if a table already belongs to
        /// another DataSet or repeats a name already added; that exception becomes an error Result
        /// instead of escaping.
        /// </summary>
        private Result CreateAccountContactsInformation(int p_iAccountKey, out DataSet p_dsAccountContactsInformation)
        {
            Result res = Result.Success;

            // The out DataSet is assigned before any work, so callers get a non-null object even
            // when a helper fails.
            p_dsAccountContactsInformation = new DataSet();

            DataTable dtAccountContacts;
            res += CreateAccountContacts(p_iAccountKey, out dtAccountContacts);
            if (res.IsSuccess == true)
            {
                DataTable dtResponsibleParty;
                res += CreateResponsibleParty(p_iAccountKey, out dtResponsibleParty);
                if (res.IsSuccess == true)
                {
                    DataTable dtResponsiblePartyLog;
                    res += CreateResponsiblePartyLog(p_iAccountKey, out dtResponsiblePartyLog);
                    if (res.IsSuccess == true)
                    {
                        DataTable dtSendBillTo;
                        res += CreateSendBillTo(p_iAccountKey, out dtSendBillTo);
                        if (res.IsSuccess == true)
                        {
                            DataTable dtSendBillCopiesTo;
                            res += CreateSendBillCopiesTo(p_iAccountKey, out dtSendBillCopiesTo);
                            if (res.IsSuccess == true)
                            {
                                DataTable dtSendNoticesTo;
                                res += CreateSendNoticesTo(p_iAccountKey, out dtSendNoticesTo);
                                if (res.IsSuccess == true)
                                {
                                    try
                                    {
                                        p_dsAccountContactsInformation.Tables.Add(dtAccountContacts);
                                        p_dsAccountContactsInformation.Tables.Add(dtResponsibleParty);
                                        p_dsAccountContactsInformation.Tables.Add(dtResponsiblePartyLog);
                                        p_dsAccountContactsInformation.Tables.Add(dtSendBillTo);
                                        p_dsAccountContactsInformation.Tables.Add(dtSendBillCopiesTo);
                                        p_dsAccountContactsInformation.Tables.Add(dtSendNoticesTo);
                                    }
                                    catch (Exception ex)
                                    {
                                        res += new Result(this, (long)ErrorCodes.VariableIsEmpty, ResultSeverity.Error, ex.ToString());
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return (res);
        }
        #endregion

        #region Private Methods - DisplayAccountContactsInformation(DataSet p_dsAccountContactsInformation)
        /// <summary>
        /// Shows the account contacts grid first and the recipient areas second; the second step
        /// runs only if the first succeeded. Tables are read by their name constants, so a DataSet
        /// that lacks one of them passes null to the matching display helper.
        /// </summary>
        private Result DisplayAccountContactsInformation(DataSet p_dsAccountContactsInformation)
        {
            Result res = Result.Success;

            // This check always passes because res was just set to success.
            if (res.IsSuccess == true)
            {
                res += DisplayAccountContacts(p_dsAccountContactsInformation.Tables[m_ACCOUNTCONTACTS]);
            }
            if (res.IsSuccess == true)
            {
                res += DisplayRecipientsInformation(p_dsAccountContactsInformation);
            }
            return (res);
        }
        
        /// <summary>
        /// Loads the recipients control, works out whether the recipient grids should be enabled,
        /// and draws the responsible party and the three bill recipient lists into the main
        /// GroupArea. A missing GroupArea is reported as ComponentNotFound, and none of the four
        /// areas is drawn.
        /// </summary>
        private Result DisplayRecipientsInformation(DataSet p_dsAccountContactsInformation)
        {
            Result res = Result.Success;

            // The recipients user control is swapped into its container first, so the GroupArea
            // lookup below searches the control tree as it stands after the swap.
            res += SwapRecipientsInformation();
            if (res.IsSuccess == true)
            {
                GroupArea gaAccountContactsMain = (GroupArea)FindControl(m_ACCOUNTCONTACTSMAINGroupArea);
                if (gaAccountContactsMain != null)
                {
                    bool bEnableGrids = false;
                    int iActiveAccountContactsCount = NullDefault.IntDefault;
                    res += GetActiveAccountContactsCount(p_dsAccountContactsInformation.Tables[m_ACCOUNTCONTACTS], out iActiveAccountContactsCount);
                    // The grids are enabled only when at least one active account contact exists.
                    // For example, a count of 0 keeps all four recipient areas disabled, while a
                    // count of 3 enables them.
                    if (iActiveAccountContactsCount > 0)
                    {
                        bEnableGrids = true;
                    }

                    // Display the responsibility
                    if (res.IsSuccess == true)
                    {
                        // All four recipient areas are drawn into the same GroupArea with the same
                        // enable flag, and each step is skipped once an earlier one has failed.
                        res += DisplayResponsibleParty(gaAccountContactsMain, p_dsAccountContactsInformation.Tables[m_RESPONSIBLEPARTYS], bEnableGrids);
                    }

                    // Display the bill recipients
                    if (res.IsSuccess == true)
                    {
                        res += DisplaySendBillTo(gaAccountContactsMain, p_dsAccountContactsInformation.Tables[m_SENDBILLSTOS], bEnableGrids);
                    }
                    if (res.IsSuccess == true)
                    {
                        res += DisplaySendBillCopiesTo(gaAccountContactsMain, p_dsAccountContactsInformation.Tables[m_SENDCOPIESTOS], bEnableGrids);
                    }
                    if (res.IsSuccess == true)
                    {
                        res += DisplaySendNoticesTo(gaAccountContactsMain, p_dsAccountContactsInformation.Tables[m_SENDNOTICESTOS], bEnableGrids);
                    }
                }
                else
                {
                    res += new Result(this, (long)ErrorCodes.ComponentNotFound, ResultSeverity.Error, "Unable to find GroupArea in DisplayRecipientsInformation().");
                }
            }
            return (res);
        }
        #endregion

        #region Private Methods - GetDataRow(int p_iPrimaryKeyValue, DataTable p_dtAccountContactInformation, out DataRow p_drAccountContactInformation)
        /// <summary>
        /// Looks up one row by its primary key value and hands it back through the out parameter.
        /// </summary>
        private Result GetDataRow(int p_iPrimaryKeyValue, DataTable p_dtAccountContactInformation, out DataRow p_drAccountContactInformation)
        {
            Result res = Result.Success;

            p_drAccountContactInformation = null;
            try
            {
                // Rows.Find searches by the table's primary key. A table with no primary key
                // throws, and the catch turns that into an error Result.
                DataRow drAccountContactInformation = p_dtAccountContactInformation.Rows.Find(p_iPrimaryKeyValue);
                // A key with no matching row is not an error: the method succeeds and the out row
                // stays null, so callers must check for null themselves.
                if (drAccountContactInformation != null)
                {
                    p_drAccountContactInformation = drAccountContactInformation;
                }
            }
            catch (Exception ex)
            {
                res += new Result(this, (long)ErrorCodes.VariableIsEmpty, ResultSeverity.Error, ex.ToString());
            }
            return (res);
        }
        #endregion
        #region Private Methods - GetColumnValues(string p_sColumnName, string p_sExpression, DataTable p_dtAccountContactInformation, out ArrayList p_alColumnValues)
        /// <summary>
        /// Collects the value of one column from every row that matches a filter expression,
        /// keeping the rows' order in the result list.
        /// </summary>
        private Result GetColumnValues(string p_sColumnName, string p_sExpression, DataTable p_dtAccountContactInformation, out ArrayList p_alColumnValues)
        {
            Result res = Result.Success;

            p_alColumnValues = new ArrayList();

            ArrayList alColumnValues = new ArrayList();
            try
            {
                // Select takes a DataTable filter expression. A malformed expression, or an
                // unknown column name in the loop below, throws and lands in the catch.
                DataRow[] arrDataRow = p_dtAccountContactInformation.Select(p_sExpression);
                foreach (DataRow dataRow in arrDataRow)
                {
                    alColumnValues.Add(dataRow[p_sColumnName]);
                }
            }
            catch
            {
                res += new Result(this, (long)ErrorCodes.VariableIsEmpty, ResultSeverity.Error, "Unable to get the values from the DataTable in GetColumnValues().");
            }

            // Values are gathered in a local list and published only on success, so a failure part
            // way through leaves the caller with the empty list created above rather than a
            // partial one.
            if (res.IsSuccess == true)
            {
                p_alColumnValues = alColumnValues;
            }
            return (res);
        }
        #endregion

        #region Private Methods - GetContactInformation(int p_iContactKey, ref IContact p_objContact)
        /// <summary>
        /// Loads the caller's contact object in place by key and turns two outcomes into errors: a
        /// failed load, and a load that succeeds but finds no record.
        /// </summary>
        private Result GetContactInformation(int p_iContactKey, ref IContact p_objContact)
        {
            Result res = Result.Success;

            p_objContact.ContactKey = p_iContactKey;
            res += p_objContact.LoadByKey();
            if (res.IsSuccess == true)
            {
                // A load that succeeds without finding a row is turned into a ValueNotFound error,
                // so callers cannot mistake a missing contact for a loaded one.
                if (res.IsNoDataFound == true)
                {
                    res += new Result(this, (long)ErrorCodes.ValueNotFound, ResultSeverity.Error, "Unable to find Contact record in GetContactInformation().");
                }
            }
            else
            {
                res += new Result(this, (long)ErrorCodes.UnableToLoad, ResultSeverity.Error, "Unable to load Contact in GetContactInformation().");
            }
            return (res);
        }

        /// <summary>
        /// Parses one pipe-delimited contact entry: it loads the contact named by its key and
        /// returns the capacity, capacity dates, entitlement percentage and a rebuilt entitlement
        /// string through out parameters. Every out value starts at its NullDefault value and keeps
        /// it unless the matching field is present and read.
        /// </summary>
        private Result GetContactInformation(string p_sContactInformation, ref IContact p_objContact, out string p_sCapacity, out DateTime p_dCapacityFrom, out DateTime p_dCapacityTo, out int p_iEntitlementPercentage, out string p_sEntitlementValue)
        {
            Result res = Result.Success;

            p_sCapacity = NullDefault.StringDefault;
            p_dCapacityFrom = NullDefault.DateTimeDefault;
            p_dCapacityTo = NullDefault.DateTimeDefault;
            p_iEntitlementPercentage = NullDefault.IntDefault;
            p_sEntitlementValue = NullDefault.StringDefault;

            // The entry must split into exactly 14 fields; any other count is an error and leaves
            // every output at its default. Field 0 holds the contact key, 1 the capacity, 2 and 3
            // the capacity dates, 4 the entitlement percentage, and 5 to 12 are joined into the
            // entitlement value.
            string[] arrContactInformation = p_sContactInformation.Split('|');
            if (arrContactInformation.Length == 14)
            {

                // The contact is loaded first. If that fails, none of the remaining fields are
                // read and the outputs keep their defaults.
                res += GetContactInformation(Converter.CastToInt(arrContactInformation[0]), ref p_objContact);
                if (res.IsSuccess == true)
                {
                    try
                    {
                        // A field equal to NullDefault.StringDefault counts as not supplied, and
                        // its output keeps the default set above.
                        if (arrContactInformation[1].Equals(NullDefault.StringDefault) == false)
                        {
                            p_sCapacity = arrContactInformation[1];
                        }
                        if (arrContactInformation[2].Equals(NullDefault.StringDefault) == false)
                        {
                            // Dates are read with the en-US short date pattern, month then day
                            // then four-digit year, so the text must be written that way whatever
                            // the server's culture is.
                            DateTime.TryParseExact(arrContactInformation[2], new string[] { "d" }, new System.Globalization.CultureInfo("en-US"), System.Globalization.DateTimeStyles.None, out p_dCapacityFrom);
                        }
                        if (arrContactInformation[3].Equals(NullDefault.StringDefault) == false)
                        {
                            DateTime.TryParseExact(arrContactInformation[3], new string[] { "d" }, new System.Globalization.CultureInfo("en-US"), System.Globalization.DateTimeStyles.None, out p_dCapacityTo);
                        }
                        if (arrContactInformation[4].Equals(NullDefault.StringDefault) == false)
                        {
                            // Convert.ToInt32 throws on text that is not a number or does not fit
                            // in an int. The catch reports that as an error, but outputs assigned
                            // from earlier fields keep the values already read.
                            p_iEntitlementPercentage = Convert.ToInt32(arrContactInformation[4]);
                        }
                        // Fields 5 to 12 are appended in order after the starting default, each
                        // followed by a pipe, with a single space standing in for an absent field.
                        // For example, fields 5 and 6 holding 10 and 20, with the rest absent, add
                        // "10|20| | | | | | |": eight separators in all.
                        if (arrContactInformation[5].Equals(NullDefault.StringDefault) == false)
                        {
                            p_sEntitlementValue = p_sEntitlementValue + arrContactInformation[5] + "|";
                        }
                        else
                        {
                            p_sEntitlementValue = p_sEntitlementValue + " " + "|";
                        }
                        if (arrContactInformation[6].Equals(NullDefault.StringDefault) == false)
                        {
                            p_sEntitlementValue = p_sEntitlementValue + arrContactInformation[6] + "|";
                        }
                        else
                        {
                            p_sEntitlementValue = p_sEntitlementValue + " " + "|";
                        }
                        if (arrContactInformation[7].Equals(NullDefault.StringDefault) == false)
                        {
                            p_sEntitlementValue = p_sEntitlementValue + arrContactInformation[7] + "|";
                        }
                        else
                        {
                            p_sEntitlementValue = p_sEntitlementValue + " " + "|";
                        }
                        if (arrContactInformation[8].Equals(NullDefault.StringDefault) == false)
                        {
                            p_sEntitlementValue = p_sEntitlementValue + arrContactInformation[8] + "|";
                        }
                        else
                        {
                            p_sEntitlementValue = p_sEntitlementValue + " " + "|";
                        }
                        if (arrContactInformation[9].Equals(NullDefault.StringDefault) == false)
                        {
                            p_sEntitlementValue = p_sEntitlementValue + arrContactInformation[9] + "|";
                        }
                        else
                        {
                            p_sEntitlementValue = p_sEntitlementValue + " " + "|";
                        }
                        if (arrContactInformation[10].Equals(NullDefault.StringDefault) == false)
                        {
                            p_sEntitlementValue = p_sEntitlementValue + arrContactInformation[10] + "|";
                        }
                        else
                        {
                            p_sEntitlementValue = p_sEntitlementValue + " " + "|";
                        }
                        if (arrContactInformation[11].Equals(NullDefault.StringDefault) == false)
                        {
                            p_sEntitlementValue = p_sEntitlementValue + arrContactInformation[11] + "|";
                        }
                        else
                        {
                            p_sEntitlementValue = p_sEntitlementValue + " " + "|";
                        }
                        if (arrContactInformation[12].Equals(NullDefault.StringDefault) == false)
                        {
                            p_sEntitlementValue = p_sEntitlementValue + arrContactInformation[12] + "|";
                        }
                        else
                        {
                            p_sEntitlementValue = p_sEntitlementValue + " " + "|";
                        }
                    }
                    catch
                    {
                        res += new Result(this, (long)ErrorCodes.VariableIsEmpty, ResultSeverity.Error, "Unable to get the Contact details while creating Account Contact in GetContactInformation().");
                    }
                }

            }
            else
            {
                res += new Result(this, (long)ErrorCodes.VariableIsEmpty, ResultSeverity.Error, "Unable to get the Contact details while creating Account Contact in GetContactInformation().");
            }

            return (res);
        }

        /// <summary>
        /// Finds the contact linked to an identity among the account contact rows and loads it into
        /// a newly created contact component.
        /// </summary>
        private Result GetIdentityInformation(int p_iIdentityKey, bool p_bIncludeHistoricContacts, DataTable p_dtAccountContacts, out IContact p_objContact)
        {
            Result res = Result.Success;

            // A new contact component is created on every call, and the out value is this fresh
            // object, not one taken from the component list.
            p_objContact = NewComponent(m_CONTACTMoniker, CurrentUser) as IContact;
            if (p_objContact != null)
            {
                // The historic-contacts filter is joined with an equality test on gcIdentityKey.
                // When several rows match, only the first row's gcContactKey is used.
                string sFilterExpression = GetFilterExpression(p_bIncludeHistoricContacts);
                int iContactKey = NullDefault.IntDefault;
                try
                {
                    DataRow[] drFilter = p_dtAccountContacts.Select(sFilterExpression + " AND " + "gcIdentityKey" + " = " + p_iIdentityKey);
                    // With no matching row the key stays at NullDefault.IntDefault, and that value
                    // is still passed to the load below.
                    if (drFilter.Length > 0)
                    {
                        iContactKey = Converter.CastToInt(drFilter[0]["gcContactKey"]);
                    }
                }
                catch (Exception ex)
                {
                    res += new Result(this, (long)ErrorCodes.VariableIsEmpty, ResultSeverity.Error, ex.ToString());
                }
                if (res.IsSuccess == true)
                {
                    res += GetContactInformation(iContactKey, ref p_objContact);
                }
            }
            else
            {
                res += new Result(this, (long)ErrorCodes.UnableToCreate, ResultSeverity.Error, "Unable to create Contact component in GetContactInformation().");
            }
            return (res);
        }
        #endregion

        #region Private Methods - LoadAccountContactsInformation(IAccount p_objAccount, ref DataSet p_dsAccountContactsInformation)
        /// <summary>
        /// Fills each table of the DataSet from the account, in the same order in which
        /// CreateAccountContactsInformation built them.
        /// </summary>
        private Result LoadAccountContactsInformation(IAccount p_objAccount, ref DataSet p_dsAccountContactsInformation)
        {
            Result res = Result.Success;

            if (res.IsSuccess == true)
            {
                // Tables are fetched by the same name constants the Create helpers pair with, so
                // the DataSet must come from CreateAccountContactsInformation. Each load runs only
                // if every earlier one succeeded, so a failure leaves the later tables unfilled.
                res += LoadAccountContacts(p_objAccount, p_dsAccountContactsInformation.Tables[m_ACCOUNTCONTACTS]);
            }
            if (res.IsSuccess == true)
            {
                res += LoadResponsibleParty(p_objAccount, p_dsAccountContactsInformation.Tables[m_RESPONSIBLEPARTYS]);
            }
            if (res.IsSuccess == true)
            {
                res += LoadResponsiblePartyLog(p_objAccount, p_dsAccountContactsInformation.Tables[m_RESPONSIBLEPARTYLOGS]);
            }
            if (res.IsSuccess == true)
            {
                res += LoadSendBillTo(p_objAccount, p_dsAccountContactsInformation.Tables[m_SENDBILLSTOS]);
            }
            if (res.IsSuccess == true)
            {
                res += LoadSendBillCopiesTo(p_objAccount, p_dsAccountContactsInformation.Tables[m_SENDCOPIESTOS]);
            }
            if (res.IsSuccess == true)
            {
                res += LoadSendNoticesTo(p_objAccount, p_dsAccountContactsInformation.Tables[m_SENDNOTICESTOS]);
            }
            return (res);
        }
        #endregion

        #region Private Methods - RenderAccountContactsSummaryPage()
        /// <summary>
        /// Draws the summary page from the DataSet held in state. It applies a pending preview
        /// identity, swaps in the contacts view, and then shows the account details and its
        /// contacts.
        /// </summary>
        private Result RenderAccountContactsSummaryPage()
        {
            Result res = Result.Success;

            // The DataSet saved by SaveAccountContactsInformation is read back from state. Without
            // it nothing is drawn and an error is returned.
            object oAccountContactsInformation = GetStateValue(m_SVAccountContactsInformation);
            if (oAccountContactsInformation != null)
            {
                DataSet dsAccountContactsInformation = (DataSet)oAccountContactsInformation;

                IAccount objAccount = CompList.GetByID(m_ACCOUNT) as IAccount;
                if (objAccount != null)
                {
                    string sIdentityKey;
                    // The preview identity key is read and then cleared at once, so it is applied
                    // at most once, even if a later step fails.
                    GetAccountContactsStateValue(m_SVContactIdentityPreview, out sIdentityKey);
                    ClearStateValue(m_SVContactIdentityPreview);

                    // A blank key means there is no identity to add. Otherwise it is added to the
                    // DataSet with the account's open date before the display steps read the
                    // DataSet.
                    if (sIdentityKey.Trim().Length > 0)
                    {
                        res += AddAccountContactsInformation(sIdentityKey, objAccount.OpenDate, ref dsAccountContactsInformation);
                    }
                    if (res.IsSuccess == true)
                    {
                        res += SwapAccountContactsInformation();
                    }
                    if (res.IsSuccess == true)
                    {
                        res += DisplayAccountInformation(objAccount);
                    }
                    if (res.IsSuccess == true)
                    {
                        res += DisplayAccountContactsInformation(dsAccountContactsInformation);
                    }

                    // This state value is cleared whether or not the steps above succeeded.
                    ClearStateValue(m_SVContactIdentityKeyPreview);
                }
                else
                {
                    res += new Result(this, (long)ErrorCodes.UnableToCreate, ResultSeverity.Error, "Unable to create component for Account in RenderAccountContactsSummaryPage().");
                }
            }
            else
            {
                res += new Result(this, (long)ErrorCodes.VariableIsEmpty, ResultSeverity.Error, "Unable to retrieve state values in RenderAccountContactsSummaryPage().");
            }
            return (res);
        }
        #endregion

        #region Private Methods - SaveAccountContactsInformation(IAccount p_objAccount)
        /// <summary>
        /// Rebuilds the account's contact DataSet from the account and keeps it in page state for
        /// the render and label methods to read.
        /// </summary>
        private Result SaveAccountContactsInformation(IAccount p_objAccount)
        {
            Result res = Result.Success;

            DataSet dsAccountContactsInformation;
            res += CreateAccountContactsInformation(p_objAccount.AccountKey, out dsAccountContactsInformation);
            if (res.IsSuccess == true)
            {
                res += LoadAccountContactsInformation(p_objAccount, ref dsAccountContactsInformation);
            }
            if (res.IsSuccess == true)
            {
                // State is written only when creation and loading both succeed, so a failed
                // rebuild leaves any DataSet saved earlier in place.
                SaveStateValue(m_SVAccountContactsInformation, dsAccountContactsInformation);
            }
            return (res);
        }
        #endregion

        #region Private Methods - SwapRecipientsInformation()
        /// <summary>
        /// Loads the recipients user control from the page path into its container.
        /// DisplayRecipientsInformation calls this before it looks up the GroupArea.
        /// </summary>
        private Result SwapRecipientsInformation()
        {
            Result res = Result.Success;

            res += SwapView(m_RECIPIENTSUserControlContainer, PagePath + "/ManageRecipientsInformation.ascx");

            return (res);
        }
        #endregion

        #region Private Event Related Methods - ValidateHistoricContactsLink(DataTable p_dtAccountContacts)
        /// <summary>
        /// Decides whether the historic contacts label is shown by filtering the account contact
        /// rows.
        /// </summary>
        private Result ValidateHistoricContactsLink(DataTable p_dtAccountContacts)
        {
            Result res = Result.Success;

            System.Text.StringBuilder sb = new System.Text.StringBuilder();

            // AccountContactMode not equal to 'Historic'
            sb = sb.Append("gcAccountContactMode <> '" + Converter.CastToString(AccountContactMode.Historic) + "'");

            // AccountContact capacity ended before the current date.
            sb = sb.Append(" AND ( gcAccountContactCapacityTo < '" + DateTime.Today + "' )");

            // The label is shown when at least one row matches the filter and hidden otherwise.
            // The change is queued as a page command instead of being set on the control directly.
            DataRow[] drAccountContacts = p_dtAccountContacts.Select(Converter.CastToString(sb));
            if (drAccountContacts.Length > 0)
            {
                res += Page.AddCommand(new CmdSetControlAttribute(m_HISTORICCONTACTSLabel, "Visible", true));
            }
            else
            {
                res += Page.AddCommand(new CmdSetControlAttribute(m_HISTORICCONTACTSLabel, "Visible", false));
            }
            return (res);
        }
        #endregion

        #region Private Methods - SetLabelText(string p_sLabelID)
        /// <summary>
        /// Sets the text or visibility of one message label from how many responsible party rows
        /// the DataSet in state holds.
        /// </summary>
        private Result SetLabelText(string p_sLabelID)
        {
            Result res = Result.Success;

            Label objLabel = FindControl(p_sLabelID) as Label;
            if (objLabel != null)
            {
                string sMessageKey = NullDefault.StringDefault;

                ArrayList alCheckedIdentitylist = new ArrayList();
                GetArrayListFromSession(m_SVArrLstContactIdentities, out alCheckedIdentitylist);

                int iResponsiblePartyCount = NullDefault.IntDefault;
                DataSet dsAccountContactsInformation = new DataSet();

                // The count comes from the DataSet in state. If state holds nothing, or the
                // DataSet has no tables, the count stays at NullDefault.IntDefault.
                object oAccountContactsInformation = GetStateValue(m_SVAccountContactsInformation);
                if (oAccountContactsInformation != null)
                {
                    dsAccountContactsInformation = (DataSet)oAccountContactsInformation;
                    if (dsAccountContactsInformation.Tables.Count > 0)
                    {
                        iResponsiblePartyCount = dsAccountContactsInformation.Tables[m_RESPONSIBLEPARTYS].Rows.Count;
                    }
                }

                // Only two label IDs are handled; any other label is found but left unchanged. The
                // search label gets the NameOfContactMessage text only when a responsible party
                // exists. The preview label is hidden in that case, and otherwise shown with the
                // NameOfResponsiblePartyMessage text.
                switch (objLabel.ID)
                {
                    case m_SEARCHIDENTITYMESSAGELabel:
                        if (iResponsiblePartyCount > 0)
                        {
                            sMessageKey = NullDefault.StringDefault;
                            res += ServerApplication.Strings.LoadLocalString(ref sMessageKey, this, "NameOfContactMessage");
                            // A failed string load leaves the label text as it was and returns the
                            // error.
                            if (!res.IsSuccess)
                            {
                                break;
                            }
                            objLabel.Text = sMessageKey;
                        }
                        break;
                    case m_PREVIEWMESSAGELabel:
                        if (iResponsiblePartyCount > 0)
                        {
                            objLabel.Visible = false;
                        }
                        else
                        {
                            objLabel.Visible = true;

                            sMessageKey = NullDefault.StringDefault;
                            res += ServerApplication.Strings.LoadLocalString(ref sMessageKey, this, "NameOfResponsiblePartyMessage");
                            if (!res.IsSuccess)
                            {
                                break;
                            }
                            objLabel.Text = sMessageKey;
                        }
                        break;
                }
            }
            else
            {
                res += new Result(this, (long)ErrorCodes.ComponentNotFound, ResultSeverity.Error, "lblMessage control is not found in DisplayMessageOFContactDetail");
            }
            return (res);
        }
        #endregion

        #region Private Event Related Methods - CreateWhereCondition(DBOperativeCollection dbWhere, string p_sPrefix)
        /// <summary>
        /// Turns the identity the user entered into search conditions on the table named by the
        /// prefix.
        /// </summary>
        private Result CreateWhereCondition(DBOperativeCollection dbWhere, string p_sPrefix)
        {
            Result res = Result.Success;

            // The collection is cleared first, so conditions from an earlier search never carry
            // over. If the identity component is missing, the collection is left empty and the
            // method still succeeds.
            dbWhere.Clear();

            IContactIdentity objIdentity = CompList.GetByID(m_CONTACTIDENTITY) as IContactIdentity;
            if (objIdentity != null)
            {
                // Each criterion is added only when it is filled in, and names are trimmed and
                // matched as prefixes. For example, prefix C and last name " ab " give a condition
                // that C.LastName begins with ab. The birth date is skipped when it equals
                // NullDefault.DateTimeDefault.
                if (objIdentity.LastName.Trim().Length > 0)
                {
                    dbWhere.Add(new IDOperativeByCommonID("Resources",
                                                                        p_sPrefix + "." + "LastName",
                                                                        ComparisonOperator.BeginsWith,
                                                                        objIdentity.LastName.Trim()));
                }
                if (objIdentity.FirstName.Trim().Length > 0)
                {
                    dbWhere.Add(new IDOperativeByCommonID("Resources",
                                                                        p_sPrefix + "." + "FirstName",
                                                                        ComparisonOperator.BeginsWith,
                                                                        objIdentity.FirstName.Trim()));
                }
                if (objIdentity.Birthdate != NullDefault.DateTimeDefault)
                {
                    dbWhere.Add(new IDOperativeByCommonID("Resources",
                                                                        p_sPrefix + "." + "BirthDate",
                                                                        ComparisonOperator.BeginsWith,
                                                                        objIdentity.Birthdate));
                }
            }
            return (res);
        }
        #endregion
        #region Private Event Related Methods - LoadContacts(DBOperativeCollection dbWhere)
        /// <summary>
        /// Runs the contact search with the given conditions and puts the results into the contacts
        /// grid.
        /// </summary>
        private Result LoadContacts(DBOperativeCollection dbWhere)
        {
            Result res = Result.Success;

            ArrayList alContactIdentityKeys = null;
            // Identity keys kept in session are passed with the where conditions to the collection
            // query, which decides how to use them.
            GetArrayListFromSession(m_SVArrLstContactIdentities, out alContactIdentityKeys);

            DataSetPager dsResults;
            IContactCollection iccContactCollection = NewComponent(m_CONTACTSMoniker, CurrentUser) as IContactCollection;
            if (iccContactCollection != null)
            {
                res += iccContactCollection.GetContacts(dbWhere, alContactIdentityKeys, out dsResults);
                if (res.IsSuccess == true)
                {
                    // Columns of the first result table are copied, in this order, into a grid
                    // table with g-prefixed names. A missing source column throws and is returned
                    // as an error carrying only the exception message, and the grid is then not
                    // refreshed.
                    DataTable dtContacts = new DataTable();
                    try
                    {
                        dtContacts.Columns.Add(new DataColumn("gContactKey", typeof(string)));
                        dtContacts.Columns.Add(new DataColumn("gLastName", typeof(string)));
                        dtContacts.Columns.Add(new DataColumn("gFirstName", typeof(string)));
                        dtContacts.Columns.Add(new DataColumn("gAddress1", typeof(string)));
                        dtContacts.Columns.Add(new DataColumn("gCity", typeof(string)));
                        dtContacts.Columns.Add(new DataColumn("gState", typeof(string)));
                        dtContacts.Columns.Add(new DataColumn("gZip", typeof(string)));
                        dtContacts.Columns.Add(new DataColumn("gDayPhone", typeof(string)));
                        dtContacts.Columns.Add(new DataColumn("gIdentity", typeof(string)));
                        foreach (DataRow dr in dsResults.Tables[0].Rows)
                        {
                            dtContacts.Rows.Add(new object[] { dr["CNTCTKEY"], 
                                                                dr["NAMELAST"],
                                                                dr["NAMEFIRST"], 
                                                                dr["ADDR1"],
                                                                dr["CITY" ], 
                                                                dr["STATE"], 
                                                                dr["Zip"],
                                                                dr["DAYPHN"],
                                                                dr["IDKEY"] });
                        }
                    }
                    catch (Exception exc)
                    {
                        res += new Result(this, (long)ErrorCodes.VariableIsEmpty, ResultSeverity.Error, exc.Message);
                    }

                    if (res.IsSuccess == true)
                    {
                        res += RefreshContactsGrid(dtContacts);
                    }
                }
            }
            else
            {
                res += new Result(this, (long)ErrorCodes.UnableToCreate, ResultSeverity.Error, "ContactCollection component is null in LoadContacts");
            }
            return (res);
        }
        #endregion

        #region Private Methods - RefreshContactsGrid(DataTable p_dTableContacts)
        /// <summary>
        /// Puts the search results into the contacts grid, through the Grid control when it is
        /// present and through its stored GridState when it is not.
        /// </summary>
        private Result RefreshContactsGrid(DataTable p_dTableContacts)
        {
            Result res = Result.Success;

            // When the Grid control is in the current control tree, the data goes straight to it.
            // Otherwise the GridState stored as the control's value is refreshed first and then
            // given the data. If neither is found, nothing happens and the method still succeeds.
            Grid objGrid = FindControl(m_CONTACTSGrid) as Grid;
            if (objGrid != null)
            {
                res += objGrid.AddData(p_dTableContacts);
            }
            else
            {
                GridState objGridState = GetControlValueContaining(m_CONTACTSGrid) as GridState;
                if (objGridState != null)
                {
                    res += objGridState.Refresh(true);
                    if (res.IsSuccess == true)
                    {
                        res += objGridState.AddData(p_dTableContacts);
                    }
                }
            }
            return (res);
        }
        #endregion
        #region Private Event Related Methods - SetContactIdentity(string sInput)
        /// <summary>
        /// Copies the identity the user entered into the component that the chosen mode works on.
        /// </summary>
        private Result SetContactIdentity(string sInput)
        {
            Result res = Result.Success;

            IContactIdentity objContactIdentity = CompList.GetByID(m_CONTACTIDENTITY) as IContactIdentity;
            if (objContactIdentity != null)
            {
                // The mode is compared case-sensitively. SEARCH copies the identity into the
                // search contact, and CREATE copies it into the account contact's own contact; any
                // other value does nothing and returns success. The target is cleared before each
                // copy.
                if (sInput.Equals("SEARCH"))
                {
                    IContact objContact = CompList.GetByID(m_CONTACT) as IContact;
                    if (objContact != null)
                    {
                        res += objContact.Clear();
                        if (res.IsSuccess == true)
                        {
                            res += objContact.Identity.CopyFrom(objContactIdentity);
                        }
                    }
                    else
                    {
                        res += new Result(this, (long)ErrorCodes.UnableToCreate, ResultSeverity.Error, "Contact component is null in SetContactIdentity");
                    }
                }
                else if (sInput.Equals("CREATE"))
                {
                    IAccountContact objAccountContact = CompList.GetByID(m_ACCOUNTCONTACT) as IAccountContact;
                    if (objAccountContact != null)
                    {
                        res += objAccountContact.Clear();
                        if (res.IsSuccess == true)
                        {
                            res += objAccountContact.Contact.Identity.CopyFrom(objContactIdentity);
                        }
                    }
                    else
                    {
                        res += new Result(this, (long)ErrorCodes.UnableToCreate, ResultSeverity.Error, "AccountContact component is null in SetContactIdentity");
                    }
                }
            }
            else
            {
                res += new Result(this, (long)ErrorCodes.UnableToCreate, ResultSeverity.Error, "ContactIdentity component is null in SetContactIdentity");
            }
            return (res);
        }
        #endregion
        #region Private Event Related Methods - LoadContactDetailPage()
        /// <summary>
        /// Sets up the account contact from the selected search result and opens the contact detail
        /// page.
        /// </summary>
        private Result LoadContactDetailPage()
        {
            Result res = Result.Success;

            GridState gsContactsResultsGrid = GetControlValueContaining(m_CONTACTSGrid) as GridState;
            if (gsContactsResultsGrid != null)
            {
                if (gsContactsResultsGrid.SelectedRows.Count > 0)
                {
                    // Only the first selected row is used. Its gIdentity cell becomes the identity
                    // key of the cleared account contact, and the detail page opens only after
                    // that succeeds.
                    GridState.GridRow gridrowContact = gsContactsResultsGrid.SelectedRows[0];
                    IAccountContact objAccountContact = CompList.GetByID(m_ACCOUNTCONTACT) as IAccountContact;
                    if (objAccountContact != null)
                    {
                        res += objAccountContact.Clear();
                        if (res.IsSuccess == true)
                        {
                            objAccountContact.Contact.Identity.IdentityKey = Converter.CastToInt(gridrowContact.Cells["gIdentity"].Value);
                        }
                    }
                    else
                    {
                        res += new Result(this, (long)ErrorCodes.UnableToCreate, ResultSeverity.Error, "AccountContact component is null in OnClickNextContactSearch");
                    }
                    if (res.IsSuccess == true &&
                        res.IsSuccess == true)
                    {
                        res += SetViewPage(PagePath + "/AccountContactsDetailTabPane.aspx");
                    }
                }
                else
                {
                    // With no row selected, the user gets the NOTSELECTEDContact message and no
                    // page change is requested.
                    res += DisplayMessage("NOTSELECTEDContact", NullDefault.StringDefault);
                }
            }
            else
            {
                res += new Result(this, (long)ErrorCodes.ComponentNotFound, ResultSeverity.Error, "GridState not found in LoadContactDetailPage");
            }
            return (res);
        }
        #endregion

        #region Private Event Related Methods - SetValidSeasonalEffectiveDates(IContact p_objContact, out bool bIsValidEffectiveDates)
        /// <summary>
        /// Reads the two seasonal date boxes into the contact and reports through the out flag
        /// whether both could be read.
        /// </summary>
        private Result SetValidSeasonalEffectiveDates(IContact p_objContact, out bool p_bIsValidEffectiveDates)
        {
            Result res = Result.Success;

            bool bValidEffectiveDates = true;
            // Both dates are reset before reading, so a blank edit box clears a value the contact
            // held before instead of keeping it.
            p_objContact.SeasonalEffectiveFrom = NullDefault.DateTimeDefault;
            p_objContact.SeasonalEffectiveTo = NullDefault.DateTimeDefault;

            object oSeasonalEffectiveFrom = GetControlValueContaining(m_SeasonalFromDateEditBox);
            if (oSeasonalEffectiveFrom != null && Converter.CastToString(oSeasonalEffectiveFrom) != NullDefault.StringDefault)
            {
                try
                {
                    // The text is read month first whatever the server's culture, and .Date drops
                    // the time of day. For example, 3/7/2024 14:30 becomes 3/7/2024 00:00.
                    p_objContact.SeasonalEffectiveFrom = Convert.ToDateTime(oSeasonalEffectiveFrom, System.Globalization.CultureInfo.InvariantCulture).Date;
                }
                catch
                {
                    bValidEffectiveDates = false;
                    // A bad From date marks the dates invalid and shows a message. The To date is
                    // still read as long as showing that message succeeded, so both boxes can be
                    // reported together.
                    res += DisplayMessage("InvalidSeasonalEffectiveDate", GetDecoratedName(m_SeasonalFromDateEditBox));
                }
            }
            if (res.IsSuccess == true)
            {
                object oSeasonalEffectiveTo = GetControlValueContaining(m_SeasonalToDateEditBox);
                if (oSeasonalEffectiveTo != null && Converter.CastToString(oSeasonalEffectiveTo) != NullDefault.StringDefault)
                {
                    try
                    {
                        p_objContact.SeasonalEffectiveTo = Convert.ToDateTime(oSeasonalEffectiveTo, System.Globalization.CultureInfo.InvariantCulture).Date;
                    }
                    catch
                    {
                        bValidEffectiveDates = false;
                        res += DisplayMessage("InvalidSeasonalEffectiveDate", GetDecoratedName(m_SeasonalToDateEditBox));
                    }
                }
            }
            // The flag is false when either date failed to convert and true otherwise, including
            // when both boxes are blank.
            p_bIsValidEffectiveDates = bValidEffectiveDates;

            return (res);
        }
        #endregion

        #region Private Event Related Methods - AssignServiceAddress(IAccountContact p_objAccountContact)
        /// <summary>
        /// Sets the contact's service address and starts the capacity today. DateTime.Today has no
        /// time of day, so the capacity begins at midnight.
        /// </summary>
        private void AssignServiceAddress(IAccountContact p_objAccountContact)
        {
            SetServiceAddress(p_objAccountContact.Contact);
            p_objAccountContact.CapacityFromDateTime = DateTime.Today;
        }
        #endregion

        #region Private Event Related Methods - SetNavigationBarOnLoadContactDetail()
        /// <summary>
        /// Hides the save and close buttons while the contact detail view is loaded.
        /// </summary>
        private Result SetNavigationBarOnLoadContactDetail()
        {
            Result res = Result.Success;
            NavigationBar navBar = FindControl("nbContactDetail") as NavigationBar;
            if (navBar != null)
            {
                // The buttons are looked up on the applet with FindControl, not inside the
                // navigation bar. A missing button is skipped without error; only a missing bar is
                // reported.
                Button btnSave = FindControl("btnSave") as Button;
                if (btnSave != null)
                {
                    btnSave.Visible = false;
                }

                Button btnClose = FindControl("btnClose") as Button;
                if (btnClose != null)
                {
                    btnClose.Visible = false;
                }
            }
            else
            {
                res += new Result(this, (long)ErrorCodes.ComponentNotFound, ResultSeverity.Error, "navBar control is not found in SetNavigationBarOnLoadContactDetail");
            }
            return (res);
        }
        #endregion

    }
}
