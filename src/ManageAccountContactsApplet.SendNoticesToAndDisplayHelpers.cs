/*
 * Moves send-notices-to records between an account's business components and rows of a DataTable,
 * and builds HTML fragments and controls that show those rows. LoadSendNoticesTo fills the table
 * from the account's SendNoticesStrings collection, and SynchronizeSendNoticesTos rebuilds that
 * collection from the table, so the table acts as the editable copy between the two. The Update
 * and Validate helpers rewrite rows in place and then call AcceptChanges, so row state is reset to
 * Unchanged after each edit. The Build helpers HTML-encode each stored value and join the pieces
 * with literal br tags, and AddLabel sets SetInnerHtml, so that markup is rendered rather than
 * escaped. Every Result-returning method adds to one accumulated Result and turns caught
 * exceptions into a FAILEDOperation error that carries the exception text.
 */
namespace Welririx.Billing
{
    using System;
    using System.Data;
    using System.Text;
    using System.Web;
    using System.Web.UI.WebControls;
    using Welririx.Core;
    using Welririx.Core.Business;
    using Welririx.Core.Data;
    using Welririx.Resources;
    using Welririx.UI.Web;
    using Welririx.UI.Web.Controls;
    using Label = Welririx.UI.Web.Controls.Label;

    public partial class ManageAccountContactsApplet : ChildVisualApplet
    {
        #region Load Send Notices To data

        /// <summary>
        /// Copies one set of primary and seasonal address values into a send-notices row. Each
        /// argument equal to its NullDefault sentinel is stored as DBNull, so an empty cell in the
        /// table always means "not set" and never the sentinel itself. If a column is missing, the
        /// exception is caught and the columns written before it keep their new values.
        /// </summary>
        private Result FillSendNoticesToAddress(
            ref DataRow p_drSendNoticesTo,
            Int32 p_iAddressContactKey,
            String p_sAddressLine1,
			String p_sAddressLine2,
			String p_sCity,
			String p_sState,
			String p_sCountry,
			String p_sPostalCode,
			String p_sSeasonalAddressLine1,
			String p_sSeasonalAddressLine2,
			String p_sSeasonalCity,
			String p_sSeasonalState,
			String p_sSeasonalCountry,
			String p_sSeasonalPostalCode,
            DateTime seasonalFromDate,
            DateTime seasonalToDate)
        {
            Result result = Result.Success;

            try
            {
                // The same rule applies to every column below: the NullDefault sentinel becomes
                // DBNull, and any other value is stored as given.
                if (p_iAddressContactKey != NullDefault.IntDefault)
                {
                    p_drSendNoticesTo["gcAddressContactKey"] = p_iAddressContactKey;
                }
                else
                {
                    p_drSendNoticesTo["gcAddressContactKey"] = DBNull.Value;
                }

                if (p_sAddressLine1 != NullDefault.StringDefault)
                {
                    p_drSendNoticesTo["gcAddressLine1"] = p_sAddressLine1;
                }
                else
                {
                    p_drSendNoticesTo["gcAddressLine1"] = DBNull.Value;
                }

                if (p_sAddressLine2 != NullDefault.StringDefault)
                {
                    p_drSendNoticesTo["gcAddressLine2"] = p_sAddressLine2;
                }
                else
                {
                    p_drSendNoticesTo["gcAddressLine2"] = DBNull.Value;
                }

                if (p_sCity != NullDefault.StringDefault)
                {
                    p_drSendNoticesTo["gcCity"] = p_sCity;
                }
                else
                {
                    p_drSendNoticesTo["gcCity"] = DBNull.Value;
                }

                if (p_sState != NullDefault.StringDefault)
                {
                    p_drSendNoticesTo["gcState"] = p_sState;
                }
                else
                {
                    p_drSendNoticesTo["gcState"] = DBNull.Value;
                }

                if (p_sCountry != NullDefault.StringDefault)
                {
                    p_drSendNoticesTo["gcCountry"] = p_sCountry;
                }
                else
                {
                    p_drSendNoticesTo["gcCountry"] = DBNull.Value;
                }

                if (p_sPostalCode != NullDefault.StringDefault)
                {
                    p_drSendNoticesTo["gcPostalCode"] = p_sPostalCode;
                }
                else
                {
                    p_drSendNoticesTo["gcPostalCode"] = DBNull.Value;
                }

                if (p_sSeasonalAddressLine1 != NullDefault.StringDefault)
                {
                    p_drSendNoticesTo["gcSeasonalAddressLine1"] = p_sSeasonalAddressLine1;
                }
                else
                {
                    p_drSendNoticesTo["gcSeasonalAddressLine1"] = DBNull.Value;
                }

                if (p_sSeasonalAddressLine2 != NullDefault.StringDefault)
                {
                    p_drSendNoticesTo["gcSeasonalAddressLine2"] = p_sSeasonalAddressLine2;
                }
                else
                {
                    p_drSendNoticesTo["gcSeasonalAddressLine2"] = DBNull.Value;
                }

                if (p_sSeasonalCity != NullDefault.StringDefault)
                {
                    p_drSendNoticesTo["gcSeasonalCity"] = p_sSeasonalCity;
                }
                else
                {
                    p_drSendNoticesTo["gcSeasonalCity"] = DBNull.Value;
                }

                if (p_sSeasonalState != NullDefault.StringDefault)
                {
                    p_drSendNoticesTo["gcSeasonalState"] = p_sSeasonalState;
                }
                else
                {
                    p_drSendNoticesTo["gcSeasonalState"] = DBNull.Value;
                }

                if (p_sSeasonalCountry != NullDefault.StringDefault)
                {
                    p_drSendNoticesTo["gcSeasonalCountry"] = p_sSeasonalCountry;
                }
                else
                {
                    p_drSendNoticesTo["gcSeasonalCountry"] = DBNull.Value;
                }

                if (p_sSeasonalPostalCode != NullDefault.StringDefault)
                {
                    p_drSendNoticesTo["gcSeasonalPostalCode"] = p_sSeasonalPostalCode;
                }
                else
                {
                    p_drSendNoticesTo["gcSeasonalPostalCode"] = DBNull.Value;
                }

                // Dates are compared against NullDefault.DateTimeDefault, so an unset seasonal
                // date is stored as DBNull. BuildContactSeasonalAddressString then leaves it out
                // of the display text.
                if (seasonalFromDate != NullDefault.DateTimeDefault)
                {
                    p_drSendNoticesTo["gcSeasonalFromDate"] = seasonalFromDate;
                }
                else
                {
                    p_drSendNoticesTo["gcSeasonalFromDate"] = DBNull.Value;
                }

                if (seasonalToDate != NullDefault.DateTimeDefault)
                {
                    p_drSendNoticesTo["gcSeasonalToDate"] = seasonalToDate;
                }
                else
                {
                    p_drSendNoticesTo["gcSeasonalToDate"] = DBNull.Value;
                }
            }
            catch (Exception e)
            {
                result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, e.ToString());
            }

            return result;
        }

        /// <summary>
        /// Appends one row per send-notices component of the account. FillSendNoticesTo writes the
        /// send-to lines, dates and quantity, and FillSendNoticesToAddress writes the address
        /// columns.
        /// </summary>
        private Result LoadSendNoticesTo(
            IAccount p_objAccount,
            DataTable p_dtSendNoticesTos)
        {
            Result result = Result.Success;

            try
            {
                // Entries are sorted newest FROMDATE first. Ties are broken by the higher
                // SendNoticesToKey, so the table order is stable for equal dates.
                result += p_objAccount.SendNoticesStrings.SetOrderBy("FROMDATE", OrderByDirection.Descending, "SendNoticesToKey", OrderByDirection.Descending);

                // A failed SetOrderBy does not stop the Load call. Because result is accumulated,
                // any earlier failure makes the first row fail the IsSuccess check below, so no
                // rows are added.
                result += p_objAccount.SendNoticesStrings.Load();

                foreach (ISendNoticesTo objSendNoticesTo in p_objAccount.SendNoticesStrings)
                {
                    DataRow drSendNoticesTo = p_dtSendNoticesTos.NewRow();

                    result += FillSendNoticesTo(ref drSendNoticesTo,
                        objSendNoticesTo.SendToLine1,
                        objSendNoticesTo.SendToLine2,
                        objSendNoticesTo.FromDate,
                        objSendNoticesTo.ToDate,
                        objSendNoticesTo.SendNoticesQuantity);

                    // The address fill runs only when the first fill succeeded, so a half-filled
                    // row never reaches the address step.
                    if (result.IsSuccess)
                    {

                        result += FillSendNoticesToAddress(ref drSendNoticesTo,
                            objSendNoticesTo.AddressContact.ContactKey,
                            objSendNoticesTo.AddressLine1,
                            objSendNoticesTo.AddressLine2,
                            objSendNoticesTo.City,
                            objSendNoticesTo.State,
                            objSendNoticesTo.Country,
                            objSendNoticesTo.PostalCode,
                            objSendNoticesTo.SeasonalAddressLine1,
                            objSendNoticesTo.SeasonalAddressLine2,
                            objSendNoticesTo.SeasonalCity,
                            objSendNoticesTo.SeasonalState,
                            objSendNoticesTo.SeasonalCountry,
                            objSendNoticesTo.SeasonalPostalCode,
                            objSendNoticesTo.SeasonalEffectiveFrom,
                            objSendNoticesTo.SeasonalEffectiveTo);
                    }

                    // On any failure the current row is dropped before Rows.Add and the loop
                    // stops. Rows added on earlier passes stay in the table.
                    if (!result.IsSuccess)
                    {
                        break;
                    }

                    p_dtSendNoticesTos.Rows.Add(drSendNoticesTo);
                }

                // Marks every row as Unchanged, so rows that were just loaded do not show up as
                // additions when the table's changes are checked later.
                p_dtSendNoticesTos.AcceptChanges();
            }
            catch (Exception e)
            {
                result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, e.ToString());
            }

            return result;
        }

        #endregion 

        #region Synchronizers

        /// <summary>
        /// Reverse of the Fill helpers: copies each non-DBNull cell of the row onto the component.
        /// A DBNull cell leaves the component's property as it was, not reset. The row must contain
        /// every column read here, including gcAccountKey and the send-to columns; a missing one
        /// throws and becomes a FAILEDOperation result.
        /// </summary>
        private Result SynchronizeSendNoticesTo(
            ref ISendNoticesTo p_objSendNoticesTo,
            DataRow p_drSendNoticesTo)
        {
            Result result = Result.Success;

            try
            {
                if (p_drSendNoticesTo["gcAccountKey"] != DBNull.Value)
                {
                    // Only the key is set on the related account and address-contact objects;
                    // those objects are not loaded here.
                    p_objSendNoticesTo.Account.AccountKey = Converter.CastToInt(p_drSendNoticesTo["gcAccountKey"]);
                }

                if (p_drSendNoticesTo["gcAddressContactKey"] != DBNull.Value)
                {
                    p_objSendNoticesTo.AddressContact.ContactKey = Converter.CastToInt(p_drSendNoticesTo["gcAddressContactKey"]);
                }

                if (p_drSendNoticesTo["gcSendToLine1"] != DBNull.Value)
                {
                    p_objSendNoticesTo.SendToLine1 = Converter.CastToString(p_drSendNoticesTo["gcSendToLine1"]);
                }

                if (p_drSendNoticesTo["gcSendToLine2"] != DBNull.Value)
                {
                    p_objSendNoticesTo.SendToLine2 = Converter.CastToString(p_drSendNoticesTo["gcSendToLine2"]);
                }

                if (p_drSendNoticesTo["gcFromDate"] != DBNull.Value)
                {
                    p_objSendNoticesTo.FromDate = Convert.ToDateTime(p_drSendNoticesTo["gcFromDate"]);
                }

                if (p_drSendNoticesTo["gcToDate"] != DBNull.Value)
                {
                    p_objSendNoticesTo.ToDate = Convert.ToDateTime(p_drSendNoticesTo["gcToDate"]);
                }

                if (p_drSendNoticesTo["gcSendNoticesQuantity"] != DBNull.Value)
                {
                    p_objSendNoticesTo.SendNoticesQuantity = Converter.CastToInt(p_drSendNoticesTo["gcSendNoticesQuantity"]);
                }

                if (p_drSendNoticesTo["gcAddressLine1"] != DBNull.Value)
                {
                    p_objSendNoticesTo.AddressLine1 = Converter.CastToString(p_drSendNoticesTo["gcAddressLine1"]);
                }

                if (p_drSendNoticesTo["gcAddressLine2"] != DBNull.Value)
                {
                    p_objSendNoticesTo.AddressLine2 = Converter.CastToString(p_drSendNoticesTo["gcAddressLine2"]);
                }

                if (p_drSendNoticesTo["gcCity"] != DBNull.Value)
                {
                    p_objSendNoticesTo.City = Converter.CastToString(p_drSendNoticesTo["gcCity"]);
                }

                if (p_drSendNoticesTo["gcState"] != DBNull.Value)
                {
                    p_objSendNoticesTo.State = Converter.CastToString(p_drSendNoticesTo["gcState"]);
                }

                if (p_drSendNoticesTo["gcCountry"] != DBNull.Value)
                {
                    p_objSendNoticesTo.Country = Converter.CastToString(p_drSendNoticesTo["gcCountry"]);
                }

                if (p_drSendNoticesTo["gcPostalCode"] != DBNull.Value)
                {
                    p_objSendNoticesTo.PostalCode = Converter.CastToString(p_drSendNoticesTo["gcPostalCode"]);
                }

                if (p_drSendNoticesTo["gcSeasonalAddressLine1"] != DBNull.Value)
                {
                    p_objSendNoticesTo.SeasonalAddressLine1 = Converter.CastToString(p_drSendNoticesTo["gcSeasonalAddressLine1"]);
                }

                if (p_drSendNoticesTo["gcSeasonalAddressLine2"] != DBNull.Value)
                {
                    p_objSendNoticesTo.SeasonalAddressLine2 = Converter.CastToString(p_drSendNoticesTo["gcSeasonalAddressLine2"]);
                }

                if (p_drSendNoticesTo["gcSeasonalCity"] != DBNull.Value)
                {
                    p_objSendNoticesTo.SeasonalCity = Converter.CastToString(p_drSendNoticesTo["gcSeasonalCity"]);
                }

                if (p_drSendNoticesTo["gcSeasonalState"] != DBNull.Value)
                {
                    p_objSendNoticesTo.SeasonalState = Converter.CastToString(p_drSendNoticesTo["gcSeasonalState"]);
                }

                if (p_drSendNoticesTo["gcSeasonalCountry"] != DBNull.Value)
                {
                    p_objSendNoticesTo.SeasonalCountry = Converter.CastToString(p_drSendNoticesTo["gcSeasonalCountry"]);
                }

                if (p_drSendNoticesTo["gcSeasonalPostalCode"] != DBNull.Value)
                {
                    p_objSendNoticesTo.SeasonalPostalCode = Converter.CastToString(p_drSendNoticesTo["gcSeasonalPostalCode"]);
                }

                if (p_drSendNoticesTo["gcSeasonalFromDate"] != DBNull.Value)
                {
                    p_objSendNoticesTo.SeasonalEffectiveFrom = Convert.ToDateTime(p_drSendNoticesTo["gcSeasonalFromDate"]);
                }

                if (p_drSendNoticesTo["gcSeasonalToDate"] != DBNull.Value)
                {
                    p_objSendNoticesTo.SeasonalEffectiveTo = Convert.ToDateTime(p_drSendNoticesTo["gcSeasonalToDate"]);
                }
            }
            catch (Exception e)
            {
                result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, e.ToString());
            }

            return result;
        }

        /// <summary>
        /// Rebuilds the account's send-notices collection from scratch: it is cleared first and
        /// then gets one new component per table row, in row order. Processing stops at the first
        /// failing row, which leaves the collection holding only the rows added before it.
        /// </summary>
        private Result SynchronizeSendNoticesTos(
            ref IAccount p_objAccount,
            DataTable p_dtSendNoticesTos)
        {
            Result result = Result.Success;

            // Clearing before the loop is what drops entries whose rows were removed from the
            // table. If Clear fails, no row is processed and a separate error is appended.
            result += p_objAccount.SendNoticesStrings.Clear();

            if (result.IsSuccess)
            {
                try
                {
                    foreach (DataRow drSendNoticesTo in p_dtSendNoticesTos.Rows)
                    {
                        // A fresh component is created for every row, so no state carries over
                        // from one row to the next.
                        ISendNoticesTo objSendNoticesTo = (NewComponent(m_SENDNOTICESTOMoniker, this.CurrentUser)) as ISendNoticesTo;

                        if (objSendNoticesTo != null)
                        {
                            result += SynchronizeSendNoticesTo(ref objSendNoticesTo, drSendNoticesTo);

                            // The component is added only if every column copied without error.
                            if (result.IsSuccess)
                            {
                                result += p_objAccount.SendNoticesStrings.Add((IComponent)(objSendNoticesTo));
                            }
                        }
                        else
                        {
                            result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "Unable to create AccountContact component in SynchronizeAccountContacts().");
                        }

                        if (!result.IsSuccess)
                        {
                            break;
                        }
                    }
                }
                catch (Exception e)
                {
                    result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, e.ToString());
                }
            }
            else
            {
                result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, "Unable to clear the SendNoticesTo collection in SynchronizeSendNoticesTos().");
            }

            return result;
        }
        #endregion 

        #region Update
        /// <summary>
        /// Looks up a row by its primary-key value and rewrites its send-to lines, dates and
        /// quantity. If no row has that key, nothing changes and Success is returned. Rows.Find
        /// needs the table to have a primary key defined.
        /// </summary>
        private Result UpdateSendNoticesTo(Int32 p_iSendNoticesToID,
            DataTable p_dtSendNoticesTos,
            String p_sSendToLine1,
            string p_sSendToLine2,
            DateTime p_dFromDate,
            DateTime p_dToDate,
            Int32 p_iSendNoticesQuantity
)
        {
            Result result = Result.Success;

            DataRow rwSendNoticesTo = p_dtSendNoticesTos.Rows.Find(p_iSendNoticesToID);

            if (rwSendNoticesTo != null)
            {
                rwSendNoticesTo.BeginEdit();

                result += FillSendNoticesTo(ref rwSendNoticesTo, p_sSendToLine1, p_sSendToLine2, p_dFromDate, p_dToDate, p_iSendNoticesQuantity);

                // EndEdit and AcceptChanges run only when the fill succeeded. AcceptChanges
                // commits every pending change in the table, not just this row.
                if (result.IsSuccess)
                {
                    rwSendNoticesTo.EndEdit();
                    p_dtSendNoticesTos.AcceptChanges();
                }
            }

            return result;
        }

        /// <summary>
        /// Same lookup-and-edit pattern as UpdateSendNoticesTo, but it copies the contact's key and
        /// its primary and seasonal address into the row's address columns.
        /// </summary>
        private Result UpdateSendNoticesToAddress(Int32 p_iSendNoticesToID, DataTable p_dtSendNoticesTos, IContact p_objContact)
        {
            Result result = Result.Success;

            DataRow rwSendNoticesTo = p_dtSendNoticesTos.Rows.Find(p_iSendNoticesToID);

            if (rwSendNoticesTo != null)
            {
                rwSendNoticesTo.BeginEdit();

                result += FillSendNoticesToAddress(ref rwSendNoticesTo, p_objContact.ContactKey, p_objContact.AddressLine1, p_objContact.AddressLine2, p_objContact.City, p_objContact.State, p_objContact.Country, p_objContact.PostalCode, p_objContact.SeasonalAddressLine1, p_objContact.SeasonalAddressLine2, p_objContact.SeasonalCity, p_objContact.SeasonalState, p_objContact.SeasonalCountry, p_objContact.SeasonalPostalCode, p_objContact.SeasonalEffectiveFrom, p_objContact.SeasonalEffectiveTo);

                if (result.IsSuccess)
                {
                    rwSendNoticesTo.EndEdit();
                    p_dtSendNoticesTos.AcceptChanges();
                }
            }

            return result;
        }
        #endregion 

        #region Validate
        /// <summary>
        /// Points every row that used the old address contact at the new contact and refreshes its
        /// address columns from that contact. This keeps rows in step after a contact is replaced
        /// or edited.
        /// </summary>
        private Result ValidateSendNoticesToAddress(DataTable p_dtSendNoticesTos, Int32 p_iOldAddressContact, IContact p_objContact)
        {
            Result result = Result.Success;

            try
            {
                foreach (DataRow drPreviousSendNoticesTo in p_dtSendNoticesTos.Rows)
                {
                    // The match uses object Equals on the cell, so the cell must hold an Int32
                    // with the same value. DBNull cells never match. Matching does not stop at the
                    // first hit: several rows can share one address contact.
                    if (drPreviousSendNoticesTo["gcAddressContactKey"].Equals(p_iOldAddressContact))
                    {
                        DataRow drNewSendNoticesTo = drPreviousSendNoticesTo;

                        // drNewSendNoticesTo refers to the same row object, so the fill writes
                        // straight into the table. Failures add to result, and the loop still goes
                        // on to the remaining rows.
                        result += FillSendNoticesToAddress(ref drNewSendNoticesTo, p_objContact.ContactKey, p_objContact.AddressLine1, p_objContact.AddressLine2, p_objContact.City, p_objContact.State, p_objContact.Country, p_objContact.PostalCode, p_objContact.SeasonalAddressLine1, p_objContact.SeasonalAddressLine2, p_objContact.SeasonalCity, p_objContact.SeasonalState, p_objContact.SeasonalCountry, p_objContact.SeasonalPostalCode, p_objContact.SeasonalEffectiveFrom, p_objContact.SeasonalEffectiveTo);
                    }
                }

                // AcceptChanges runs even if a fill failed, so partial rewrites are committed too.
                p_dtSendNoticesTos.AcceptChanges();
            }
            catch (Exception e)
            {
                result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, e.ToString());
            }

            return result;
        }

        /// <summary>
        /// Returns false when any row's gcAddressContactKey equals the contact's gcContactKey,
        /// meaning the contact is still used as an address source. Select() with no filter returns
        /// the table's current rows, so rows already marked deleted are not checked. The loop does
        /// not stop early, but the outcome is the same as if it did.
        /// </summary>
        private bool ValidBeforeDeleteAccountContact(DataTable dataTable, DataRow accountContact)
        {
            bool ret = true;
            DataRow[] rows = dataTable.Select();
            foreach (DataRow row in rows)
            {
                if (Converter.CastToInt(row["gcAddressContactKey"]).Equals(
                    Converter.CastToInt(accountContact["gcContactKey"])))
                {
                    ret = false;
                }
            }
            return ret;
        }

        #endregion 

        /// <summary>
        /// Fills in default entries for a new account: a responsible party, a send-bills-to row and
        /// a send-notices-to row. Each is added only when its table is still empty, and only while
        /// every earlier step has succeeded.
        /// </summary>
        private Result AddAccountContactsInformation(String p_sPreview, DateTime p_dMoveInDate, ref DataSet p_dsAccountContactsInformation)
        {
            Result result = Result.Success;

            IContact objContact = (NewComponent(m_CONTACTMoniker, this.CurrentUser)) as IContact;
            if (objContact != null)
            {
                GetFilterExpression(false);

                // When no responsible party exists yet, the first account-contact row supplies the
                // contact. The break ends the loop after that one row. If responsible parties
                // already exist, objContact stays a new component that was never loaded, and that
                // component is what the later Add calls receive.
                if (p_dsAccountContactsInformation.Tables[m_RESPONSIBLEPARTYS].Rows.Count <= 0)
                {
                    foreach (DataRow drAccountContact in p_dsAccountContactsInformation.Tables[m_ACCOUNTCONTACTS].Rows)
                    {
                        objContact.ContactKey = Converter.CastToInt(drAccountContact["gcContactKey"]);
                        result += objContact.LoadByKey();
                        break;
                    }
                }

                if (result.IsSuccess && p_dsAccountContactsInformation.Tables[m_RESPONSIBLEPARTYS].Rows.Count <= 0)
                {
                    result += AddResponsibleParty(p_dsAccountContactsInformation.Tables[m_RESPONSIBLEPARTYS], p_dsAccountContactsInformation.Tables[m_RESPONSIBLEPARTYLOGS],
                        p_sPreview, p_dMoveInDate);
                }
                if (result.IsSuccess && p_dsAccountContactsInformation.Tables[m_SENDBILLSTOS].Rows.Count <= 0)
                {
                    result += AddSendBillTo(p_dsAccountContactsInformation.Tables[m_SENDBILLSTOS], p_sPreview,
                        NullDefault.StringDefault, p_dMoveInDate, objContact);
                }
                if (result.IsSuccess && p_dsAccountContactsInformation.Tables[m_SENDNOTICESTOS].Rows.Count <= 0)
                {
                    // The send-notices entry starts on the move-in date, uses
                    // NullDefault.DateTimeDefault as its second date and a quantity of 1, and
                    // takes its data from objContact.
                    result += AddSendNoticesTo(p_dsAccountContactsInformation.Tables[m_SENDNOTICESTOS], p_sPreview,
                        NullDefault.StringDefault, p_dMoveInDate, NullDefault.DateTimeDefault, 1, objContact);
                }
            }
            else
            {
                result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "Unable to create Contact component in AddAccountContactsInformation().");
            }

            return result;
        }


        #region User Interface

        /// <summary>
        /// Builds a GroupArea with the given ID, title and icon. The caller must add it to a
        /// control tree.
        /// </summary>
        private GroupArea AddGroupArea(String p_sID, String p_sTitle, String p_sIconUrl)
        {
            GroupArea control;

            control = new GroupArea();

            control.ID = p_sID;
            control.Title = p_sTitle;
            control.IconUrl = p_sIconUrl;

            return control;
        }

        /// <summary>
        /// Builds a Label whose Text is rendered as HTML because SetInnerHtml is true. Callers must
        /// therefore pass text that is already encoded, as the Build helpers produce.
        /// </summary>
        private Label AddLabel(String p_sID, String p_sText, String p_sInfoViewer, int p_iWidth)
        {
            Label control;

            control = new Label();

            control.ID = p_sID;
            control.Text = p_sText;
            control.SetInnerHtml = true;

            // When an info-viewer value is given, the label gets it and is styled as a link.
            // Otherwise it only allows internal line breaks.
            if (p_sInfoViewer != NullDefault.StringDefault)
            {
                control.InfoViewer = p_sInfoViewer;
                control.CssClass = "HtmlLink";
            }
            else
            {
                control.AllowInternalLineBreak = true;
            }

            control.Width = Unit.Pixel(p_iWidth);

            return control;
        }

        private Result BuildContactAddressString(DataRow p_drContact, out String p_sAddress)
        {
            Result result = Result.Success;

            // The out value stays NullDefault.StringDefault if an exception occurs; it is replaced
            // only on success.
            p_sAddress = NullDefault.StringDefault;

            StringBuilder sb = new StringBuilder();

            try
            {
                if (p_drContact["gcAddressLine1"] != DBNull.Value)
                {
                    sb = sb.Append(HttpUtility.HtmlEncode(p_drContact["gcAddressLine1"]));
                }


                if (p_drContact["gcAddressLine2"] != DBNull.Value)
                {
                    sb = sb.Append(" ");
                    sb = sb.Append(HttpUtility.HtmlEncode(p_drContact["gcAddressLine2"]));
                }
                // The br tag is added only if some street text was written. A row with only city
                // data gives one line, for example "C S P".
                if (sb.Length > 0)
                {
                    sb = sb.Append("<br>");
                }

                if (p_drContact["gcCity"] != DBNull.Value)
                {
                    sb = sb.Append(HttpUtility.HtmlEncode(p_drContact["gcCity"]));
                }

                if (p_drContact["gcState"] != DBNull.Value)
                {
                    sb = sb.Append(" ");
                    sb = sb.Append(HttpUtility.HtmlEncode(p_drContact["gcState"]));
                }

                if (p_drContact["gcPostalCode"] != DBNull.Value)
                {
                    sb = sb.Append(" ");
                    sb = sb.Append(HttpUtility.HtmlEncode(p_drContact["gcPostalCode"]));
                }

            }
            catch (Exception e)
            {
                result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, e.ToString());
            }

            if (result.IsSuccess)
            {
                p_sAddress = Converter.CastToString(sb);
            }

            return result;
        }

        private Result BuildContactSeasonalAddressString(DataRow p_drContact, out String p_sSeasonalAddress)
        {
            Result result = Result.Success;

            p_sSeasonalAddress = NullDefault.StringDefault;

            StringBuilder sb = new StringBuilder();



            try
            {
                if (p_drContact["gcSeasonalFromDate"] != DBNull.Value)
                {
                    sb = sb.Append(Convert.ToDateTime(p_drContact["gcSeasonalFromDate"]).Month.ToString() + "/" + Convert.ToDateTime(p_drContact["gcSeasonalFromDate"]).Day.ToString());
                }

                // If only the to-date is set, the text begins with " - " followed by that date.
                if (p_drContact["gcSeasonalToDate"] != DBNull.Value)
                {
                    sb = sb.Append(" - ");
                    sb = sb.Append(Convert.ToDateTime(p_drContact["gcSeasonalToDate"]).Month.ToString() + "/" + Convert.ToDateTime(p_drContact["gcSeasonalToDate"]).Day.ToString());
                }

                if (p_drContact["gcSeasonalAddressLine1"] != DBNull.Value)
                {
                    sb = sb.Append("<br>");
                    sb = sb.Append(HttpUtility.HtmlEncode(p_drContact["gcSeasonalAddressLine1"]));
                }

                if (p_drContact["gcSeasonalAddressLine2"] != DBNull.Value)
                {
                    sb = sb.Append(" ");
                    sb = sb.Append(HttpUtility.HtmlEncode(p_drContact["gcSeasonalAddressLine2"]));
                }
                // Because the dates count toward the length, a row with dates but no street lines
                // still gets a br tag before the city line.
                if (sb.Length > 0)
                {
                    sb = sb.Append("<br>");
                }



                if (p_drContact["gcSeasonalCity"] != DBNull.Value)
                {
                    sb = sb.Append(HttpUtility.HtmlEncode(p_drContact["gcSeasonalCity"]));
                }

                if (p_drContact["gcSeasonalState"] != DBNull.Value)
                {
                    sb = sb.Append(" ");
                    sb = sb.Append(HttpUtility.HtmlEncode(p_drContact["gcSeasonalState"]));
                }

                if (p_drContact["gcSeasonalPostalCode"] != DBNull.Value)
                {
                    sb = sb.Append(" ");
                    sb = sb.Append(HttpUtility.HtmlEncode(p_drContact["gcSeasonalPostalCode"]));
                }

            }
            catch (Exception e)
            {
                result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, e.ToString());
            }



            if (result.IsSuccess)
            {
                p_sSeasonalAddress = Converter.CastToString(sb);
            }

            return result;
        }


        /// <summary>
        /// Wraps a names string into HTML lines about 30 characters wide, encoding each piece.
        /// Strings of 30 characters or fewer are returned encoded and unchanged. Longer strings
        /// containing '&amp;' are wrapped between names, and longer strings without '&amp;' are cut
        /// at fixed positions.
        /// </summary>
        private Result BuildNameString(String p_sNames, out String p_sDisplayNames)
        {
            Result result = Result.Success;

            p_sDisplayNames = NullDefault.StringDefault;

            StringBuilder sb = new StringBuilder();

            String sJoiningChar = " & ";

            String sJoiningHtml = "<br>";

            if (p_sNames.Length > 30)
            {
                StringBuilder tempSB = new StringBuilder();

                // Names are split on '&' and each one is trimmed, so the original spacing around
                // '&' is replaced by the " & " joiner.
                String[] sSplitNames = p_sNames.Split(new[] { '&' });

                // index is never changed, so every wrap test below compares against
                // NullDefault.IntDefault plus 32.
                Int32 index = NullDefault.IntDefault;

                if (sSplitNames.Length > 1)
                {
                    for (int i = 0; i < sSplitNames.Length; i++)
                    {
                        // tempSB holds the line being built. Each later name is added to it with "
                        // & " in front, unless doing so would pass the width limit, in which case
                        // tempSB is flushed to sb with a br tag.
                        if (i > 0)
                        {
                            if ((tempSB.Length + sSplitNames[i].Trim().Length + sJoiningChar.Length) > (index + 32))
                            {
                                // If the current line still has room for the joiner, the joiner
                                // ends that line and the next line starts with the bare name.
                                // Otherwise the line is flushed as it is, and the joiner starts
                                // the next line in front of the name.
                                if ((tempSB.Length + sJoiningChar.Length) < (index + 32))
                                {
                                    sb = sb.Append(HttpUtility.HtmlEncode(tempSB.ToString()));
                                    // The joiner is encoded here, so it appears in the output as "
                                    // &amp; ". Only sJoiningHtml is appended raw.
                                    sb = sb.Append(HttpUtility.HtmlEncode(sJoiningChar));
                                    sb = sb.Append(sJoiningHtml);

                                    tempSB = new StringBuilder();
                                    tempSB = tempSB.Append(sSplitNames[i].Trim());
                                }
                                else
                                {
                                    sb = sb.Append(HttpUtility.HtmlEncode(tempSB.ToString()));
                                    sb = sb.Append(sJoiningHtml);
                                    tempSB = new StringBuilder();
                                    tempSB = tempSB.Append(sJoiningChar);
                                    tempSB = tempSB.Append(sSplitNames[i].Trim());
                                }
                            }
                            else
                            {
                                tempSB = tempSB.Append(sJoiningChar);
                                tempSB = tempSB.Append(sSplitNames[i].Trim());
                            }

                        }
                        else
                        {
                            tempSB = tempSB.Append(sSplitNames[i].Trim());
                        }
                    }
                    // Flushes the last line built, which always holds at least one name.
                    sb = sb.Append(HttpUtility.HtmlEncode(tempSB.ToString()));
                }
                else
                {
                    // This branch covers a long string with no '&'. It is hard-cut into characters
                    // 0 to 29, then 30 to 55, then the rest. For example, a 70-character string
                    // becomes 30, 26 and 14 characters joined by two br tags. A 40-character
                    // string becomes 30 and 10 characters.
                    if (p_sNames.Length > 30)
                    {
                        sb = sb.Append(HttpUtility.HtmlEncode(p_sNames.Substring(0, 30)));
                        sb = sb.Append("<br>");

                        if (p_sNames.Length > 56)
                        {
                            sb = sb.Append(HttpUtility.HtmlEncode(p_sNames.Substring(30, 26)));
                            sb = sb.Append("<br>");
                            sb = sb.Append(HttpUtility.HtmlEncode(p_sNames.Substring(56)));
                        }
                        else
                        {
                            sb = sb.Append(HttpUtility.HtmlEncode(p_sNames.Substring(30)));
                        }
                    }
                    else
                    {
                        sb = sb.Append(HttpUtility.HtmlEncode(p_sNames));
                    }
                }
            }
            else
            {
                sb = sb.Append(HttpUtility.HtmlEncode(p_sNames));
            }

            p_sDisplayNames = Converter.CastToString(sb);

            return result;
        }

        #endregion 
    }
}
