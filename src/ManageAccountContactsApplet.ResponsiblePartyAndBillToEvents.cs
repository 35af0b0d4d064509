namespace Welririx.Billing
{
	using System;
	using System.Collections;
	using System.Data;
	using System.Web;
	using Welririx.Core;
	using Welririx.Core.Business;
	using Welririx.Core.ServerApplication;
	using Welririx.Resources;
	using Welririx.UI.Web;
	using Welririx.UI.Web.Controls;
	using Welririx.UI.Web.Events;

	public partial class ManageAccountContactsApplet : ChildVisualApplet
	{
		#region Responsible Party Applet Command Methods

		public Result OnClickResponsiblePartyAddNew()
		{
			// Opens the responsible party add/edit applet for a new entry. It passes the account
			// contact keys, the existing effective dates and the account open date.
			Result myResult = Result.Success;
			// Get state values
			object AccountContactsInformation = GetStateValue(m_SVAccountContactsInformation);
			if (AccountContactsInformation != null)
			{
				// Cast state values to DataSet
				DataSet AccountContactsDS = (DataSet) AccountContactsInformation;

				// Create Array lists and Hashtable to store column values
				ArrayList AccountContactIdentityKeys = new ArrayList();
				ArrayList RPEffectivedates = new ArrayList();

				// Get account
				IAccount AccountComponent = CompList.GetByID(m_ACCOUNT) as IAccount;

				// Build filter expression
				string FilterExpression = GetResponsiblePartyFilterExpression(true);

				// Get a list of all effective dates
				myResult += GetColumnValues("gcEffectiveDate", FilterExpression, AccountContactsDS.Tables[m_RESPONSIBLEPARTYS], out RPEffectivedates);

				if(myResult.IsSuccess)
				{
					// Build filter expression
					FilterExpression = GetFilterExpression(false);
					// Pass values to open Responsible party add\edit applet
					myResult += GetColumnValues("gcIdentityKey", FilterExpression, AccountContactsDS.Tables[m_ACCOUNTCONTACTS], out  AccountContactIdentityKeys);
				}

				if(myResult.IsSuccess)
				{
					// The argument order must match what the add/edit applet expects. The edit
					// path passes a longer list that also carries relationships and current
					// values.
					myResult += CallChildApplet(m_RESPONSIBLEPARTY_ADDEDITApplet, new EventDelegate(OnCloseResponsiblePartyAddNew), AccountContactIdentityKeys, RPEffectivedates, AccountComponent.OpenDate);
				}

			}
			else
			{
				myResult += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Critical, "Unable to retrieve state values in OnClickResponsiblePartyAddNew().");
			}
			return myResult;
		}

		public Result OnCloseResponsiblePartyAddNew(params object[] p_parameters)
		{
			Result myResult = Result.Success;
			// A null or empty parameter array returns Success without touching state.
			if (p_parameters != null && p_parameters.Length > 0)
			{
				// Get state values
				object AccountContactsInformation = GetStateValue(m_SVAccountContactsInformation);
				if (AccountContactsInformation != null)
				{
					// Cast state values to DataSet
					DataSet AccountContactsDS = (DataSet) AccountContactsInformation;
					// Create parameter variables with default values
					string ResponsiblePartyName = NullDefault.StringDefault;
					DateTime EffectiveDate = NullDefault.DateTimeDefault;

					// Cast parameters to their corresponding types
					try
					{
						// Index 1 is read even though only Length > 0 is checked. A one-element
						// array throws here, and the catch turns that into a Critical result.
						ResponsiblePartyName = Converter.CastToString(p_parameters[0]);
						EffectiveDate = Convert.ToDateTime(p_parameters[1]);
					}
					catch
					{
						myResult += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Critical, "Unable to get Responsible Party Information in OnCloseResponsiblePartyAddNew().");
					}

					if (myResult.IsSuccess)
					{
						// Changes the party and log tables of the DataSet taken from state.
						myResult += AddResponsibleParty(AccountContactsDS.Tables[m_RESPONSIBLEPARTYS], AccountContactsDS.Tables[m_RESPONSIBLEPARTYLOGS], ResponsiblePartyName, EffectiveDate);
					}

					if (myResult.IsSuccess)
					{
						myResult += DisplayRecipientsInformation(AccountContactsDS);
					}
					// State is written back only if the add and the redisplay both succeeded.
					if (myResult.IsSuccess)
						SaveStateValue(m_SVAccountContactsInformation, AccountContactsDS);
				}
				else
				{
					myResult += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Critical, "Unable to retrieve state values in OnClickResponsiblePartyAddNew().");
				}

			}
			return myResult;
		}

		/// <summary>
		/// Opens the same add/edit applet as the add path, but pre-filled from the selected row.
		/// Values missing from the row stay at their NullDefault values.
		/// </summary>
		public Result OnClickResponsiblePartyEdit()
		{
			Result myResult = Result.Success;
			// Get Source ID and strip away hardcoded text
			string SourceID = this.VContext.SourceID;
			int Label_Length = m_RESPONSIBLEPARTYEDITLabel.Length;
			int Position = SourceID.IndexOf(m_RESPONSIBLEPARTYEDITLabel);
			if(Position > -1)
			{
				// SourceID holds the clicked control's ID with the row ID after the label, so
				// everything up to and including the label is removed. For example, if the label
				// starts at position 3 and is 5 characters long, the first 8 characters are
				// dropped and the rest is cast to the row ID.
				int AccountContactInformationID = Converter.CastToInt(SourceID.Remove(0, Position + Label_Length));

				// Get state values
				object AccountContactsInformation = GetStateValue(m_SVAccountContactsInformation);
				if (AccountContactsInformation != null)
				{
					// Cast state values to DataSet
					DataSet AccountContactsDS = (DataSet) AccountContactsInformation;
					// Create Array lists and Hashtable to store column values
					ArrayList AccountContactIdentityKeys = new ArrayList();
					ArrayList RPEffectivedates = new ArrayList();
					// Create parameter variables with default values
					string ResponsiblePartyName = NullDefault.StringDefault;
					DateTime EffectiveDate = NullDefault.DateTimeDefault;
					// Get account
					IAccount AccountComponent = CompList.GetByID(m_ACCOUNT) as IAccount;
					// Create parameter variables with default values
					ArrayList Relationships = new ArrayList();
					// If the row has no gcResponsiblePartyKey, this default remains and is used in
					// the log filter below.
					int ResponsibleKey = NullDefault.IntDefault;
					// Build filter expression
					string FilterExpression = GetResponsiblePartyFilterExpression(true);

					// Get a list of all effective dates
					myResult += GetColumnValues("gcEffectiveDate", FilterExpression, AccountContactsDS.Tables[m_RESPONSIBLEPARTYS], out RPEffectivedates);

					if(myResult.IsSuccess)
					{
						// Build filter expression
						FilterExpression = GetFilterExpression(false);
						// Pass values to open edit applet
						myResult += GetColumnValues("gcIdentityKey", FilterExpression, AccountContactsDS.Tables[m_ACCOUNTCONTACTS], out  AccountContactIdentityKeys);
					}

					if(myResult.IsSuccess)
					{
						// Get information about the selected responsible party
						DataRow selectedRow = null;
						myResult += GetDataRow(AccountContactInformationID, AccountContactsDS.Tables[m_RESPONSIBLEPARTYS], out selectedRow);

						if(myResult.IsSuccess)
						{
							// If no row is found, the applet opens with default values and an
							// empty relationship list.
							if (selectedRow != null)
							{
								// Get all values
								if(selectedRow["gcResponsibleParty"] != DBNull.Value)
								{
									ResponsiblePartyName = Converter.CastToString(selectedRow["gcResponsibleParty"]);
								}
								if(selectedRow["gcEffectiveDate"] != DBNull.Value)
								{
									EffectiveDate = Convert.ToDateTime(selectedRow["gcEffectiveDate"]);
								}
								if(selectedRow["gcResponsiblePartyKey"] != DBNull.Value)
								{
									ResponsibleKey = Converter.CastToInt(selectedRow["gcResponsiblePartyKey"]);
								}
							}

							if(myResult.IsSuccess)
							{
								// Build filter expression
								FilterExpression = "gcResponsiblePartyKey = " + Converter.CastToString(ResponsibleKey);
								// Relationship logs in Delete or Deleted mode are excluded, so the
								// edit applet only gets contacts still linked to this responsible
								// party.
								FilterExpression += "and gcResponsiblePartyLogMode <> '" + Converter.CastToString(AccountContactMode.Delete) + "'"
									+ " and gcResponsiblePartyLogMode <> '" + Converter.CastToString(AccountContactMode.Deleted) + "'";
								myResult += GetColumnValues("gcContactIdentityKey", FilterExpression, AccountContactsDS.Tables[m_RESPONSIBLEPARTYLOGS], out  Relationships);
							}
						}

						if(myResult.IsSuccess)
						{
							//Pass values to open edit applet
							myResult += CallChildApplet(m_RESPONSIBLEPARTY_ADDEDITApplet, new EventDelegate(OnCloseResponsiblePartyEdit), AccountContactIdentityKeys, Relationships, RPEffectivedates, ResponsiblePartyName, EffectiveDate, AccountComponent.OpenDate);
							// The row ID is stored only after the child applet is opened, because
							// OnCloseResponsiblePartyEdit reads it back from state. Without it,
							// the close handler reports a Critical result instead of updating the
							// row.
							SaveStateValue(m_SVAccountContactInformationID, AccountContactInformationID);
						}
					}
				}
				else
				{
					myResult += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Critical, "Unable to retrieve state values in OnClickResponsiblePartyAddNew().");
				}
			}
			return myResult;
		}

		/// <summary>
		/// Needs two state values, the DataSet and the row ID saved by OnClickResponsiblePartyEdit.
		/// Either one missing gives a Critical result.
		/// </summary>
		public Result OnCloseResponsiblePartyEdit(params object[] p_parameters)
		{
			Result myResult = Result.Success;
			if (p_parameters != null && p_parameters.Length > 0)
			{
				// Get state values
				object AccountContactsInformation = GetStateValue(m_SVAccountContactsInformation);
				// Get selected row
				object RowID = GetStateValue(m_SVAccountContactInformationID);
				if (AccountContactsInformation != null)
				{
					// The row ID is saved only when the edit applet is opened, so it is null if
					// the edit click did not get that far.
					if (RowID != null)
					{
						// Cast state values to DataSet
						DataSet AccountContactsDS = (DataSet) AccountContactsInformation;
						// Cast row to int
						int AccountContactInformationID = Converter.CastToInt(RowID);

						// Create parameter variables with default values
						string ResponsiblePartyName = NullDefault.StringDefault;
						DateTime EffectiveDate = NullDefault.DateTimeDefault;

						// Cast parameters to their corresponding types
						try
						{
							ResponsiblePartyName = Converter.CastToString(p_parameters[0]);
							EffectiveDate = Convert.ToDateTime(p_parameters[1]);
						}
						catch
						{
							myResult += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Critical, "Unable to get Responsible Party Information in OnCloseResponsiblePartyEdit().");
						}

						if (myResult.IsSuccess)
						{
							myResult += UpdateResponsibleParty(AccountContactInformationID, AccountContactsDS.Tables[m_RESPONSIBLEPARTYS], AccountContactsDS.Tables[m_RESPONSIBLEPARTYLOGS], ResponsiblePartyName, EffectiveDate);
						}

						if (myResult.IsSuccess)
						{
							myResult += DisplayRecipientsInformation(AccountContactsDS);
						}
						if (myResult.IsSuccess)
							SaveStateValue(m_SVAccountContactsInformation, AccountContactsDS);
					}
					else
					{
						myResult += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Critical, "Unable to retrieve state values in OnCloseResponsiblePartyEdit().");
					}
				}
				else
				{
					myResult += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Critical, "Unable to retrieve state values in OnCloseResponsiblePartyEdit().");
				}
			}
			return myResult;
		}

		/// <summary>
		/// Checks whether the selected responsible party may be removed, then asks for confirmation
		/// before anything is deleted.
		/// </summary>
		public Result OnClickResponsiblePartyRemove()
		{
			Result myResult = Result.Success;
			// Get Source ID and strip away hardcoded text
			string SourceID = this.VContext.SourceID;
			int Label_Length = m_RESPONSIBLEPARTYREMOVELabel.Length;
			int Position = SourceID.IndexOf(m_RESPONSIBLEPARTYREMOVELabel);
			if(Position > -1)
			{
				// Set Identity Key Preview1 (holds value to be deleted)
				int AccountContactInformationID = Converter.CastToInt(SourceID.Remove(0, Position + Label_Length));

				// Get state values
				object AccountContactsInformation = GetStateValue(m_SVAccountContactsInformation);
				if (AccountContactsInformation != null)
				{
					// Cast state values to DataSet
					DataSet AccountContactsDS = (DataSet) AccountContactsInformation;
					// Get account
					IAccount AccountComponent = CompList.GetByID(m_ACCOUNT) as IAccount;

					// Get all responsible party rows
					DataRow[] Rows = AccountContactsDS.Tables[m_RESPONSIBLEPARTYS].Select();
					// Get a row that equals the Identity Key to be removed
					DataRow RemoveRow = AccountContactsDS.Tables[m_RESPONSIBLEPARTYS].Rows.Find(AccountContactInformationID);
					bool HasPrevious = false;

					// Loop through all responsible parties
					foreach(DataRow Row in Rows)
					{
						// Check that the row doesn't have the delete flag
						if (!Converter.CastToString(Row["gcResponsiblePartyMode"]).Equals("Delete", StringComparison.OrdinalIgnoreCase))
						{
							// Check that identity keys are not null or the same
							if(!Converter.CastToInt(Row["gcResponsiblePartyID"]).Equals(AccountContactInformationID))
							{
								// If there is a responsible party with an effective date before the account open date, then allow deletion
								if ((DateTime) Row["gcEffectiveDate"] <= AccountComponent.OpenDate)
								{
									// Removal is offered only when some other non-deleted
									// responsible party's effective date falls on or before the
									// account open date. If none does, only a message box is shown
									// and nothing is removed.
									HasPrevious = true;
								}
							}
						}
					}

					string Message = NullDefault.StringDefault;
					// If there is a previous responsible party
					if (HasPrevious)
					{
						// Ask for confirmation first
						Message = "The previous responsible party will inherit the deleted responsible party's effective time. Would you like to continue?";
						Message = Strings.LoadLocalString("DeleteRPConfirm", this);
						// Save identity key to be removed
						ClearStateValue(m_SVContactIdentityKeyPreview);
						// The pending ID is cleared and then saved so that
						// OnConfirmRemoveResponsibleParty reads this click's row and not one left
						// from an earlier prompt.
						SaveStateValue(m_SVContactIdentityKeyPreview, AccountContactInformationID);
						myResult += OpenMessageBox(Message, CmdShowMessageBox.MessageBoxType.WarningYesNo, new EventDelegate(OnConfirmRemoveResponsibleParty), CmdShowMessageBox.MessageBoxButton.Yes);
					}
					else
					{
						// Display error
						Message = Strings.LoadLocalString("CannotDeleteParty", this);
						Message = Strings.LoadLocalString("NoDeleteRP", this);
						myResult += OpenMessageBox(Message, CmdShowMessageBox.MessageBoxType.OK);
					}
				}
				else
				{
					myResult += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Critical, "Unable to retrieve state values in OnClickResponsiblePartyRemove().");
				}
			}
			return myResult;
		}

		public Result OnConfirmRemoveResponsibleParty(params object[] p_objInput)
		{
			Result myResult = Result.Success;
			// Only a "YES" answer (in any letter case) deletes the row. Any other answer, or no
			// input, returns Success and leaves the state unchanged.
			if (p_objInput != null && p_objInput.Length > 0 && Converter.CastToString(p_objInput[0]).ToUpper().Equals("YES"))
			{
				// Get state values
				object AccountContactsInformation = GetStateValue(m_SVAccountContactsInformation);
				if (AccountContactsInformation != null)
				{
					// Cast state values to DataSet
					DataSet AccountContactsDS = (DataSet) AccountContactsInformation;
					// Get Identity Key Preview to be removed
					int AccountContactInformationID = Converter.CastToInt(GetStateValue(m_SVContactIdentityKeyPreview));

					// Deletion changes both the responsible party table and its log table, so both
					// are passed in.
					myResult += DeleteResponsibleParty(AccountContactInformationID, AccountContactsDS.Tables[m_RESPONSIBLEPARTYS], AccountContactsDS.Tables[m_RESPONSIBLEPARTYLOGS]);

					if (myResult.IsSuccess)
					{
						myResult += DisplayRecipientsInformation(AccountContactsDS);
					}
					if (myResult.IsSuccess)
						SaveStateValue(m_SVAccountContactsInformation, AccountContactsDS);
				}
				else
				{
					myResult += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Critical, "Unable to retrieve state values in OnConfirmRemoveResponsibleParty().");
				}
			}
			return myResult;
		}

		#endregion

		#region Send Bill To Applet Command Methods

		/// <summary>
		/// Send-bill-to effective dates are collected without the responsible party filter, so
		/// every row in that table counts.
		/// </summary>
		public Result OnClickSendBillToAddNew()
		{
			Result myResult = Result.Success;
			// Get state values
			object AccountContactsInformation = GetStateValue(m_SVAccountContactsInformation);
			if (AccountContactsInformation != null)
			{
				// Cast state values to DataSet
				DataSet AccountContactsDS = (DataSet) AccountContactsInformation;

				// Create Array lists to store column values
				ArrayList AccountContactIdentityKeys = new ArrayList();
				ArrayList AccountContactEffectiveDates = new ArrayList();

				// Pass SendBillTos table to open edit applet
				myResult += GetColumnValues("gcEffectiveDate", NullDefault.StringDefault, AccountContactsDS.Tables[m_SENDBILLSTOS], out AccountContactEffectiveDates);

				if(myResult.IsSuccess)
				{
					// Build filter expression
					string FilterExpression = GetFilterExpression(false);
					// Pass values to open edit applet
					myResult += GetColumnValues("gcIdentityKey", FilterExpression, AccountContactsDS.Tables[m_ACCOUNTCONTACTS], out  AccountContactIdentityKeys);
				}

				if(myResult.IsSuccess)
				{
					//Pass values to open send to add edit applet
					myResult += CallChildApplet(m_SENDTO_ADDEDITApplet, new EventDelegate(OnCloseSendBillToAddNew), AccountContactIdentityKeys, AccountContactEffectiveDates, AccountContactsRecipientType.SendBillsTo);
				}
			}
			else
			{
				myResult += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Critical, "Unable to retrieve state values in OnClickSendBillToAddNew().");
			}
			return myResult;
		}

		public Result OnCloseSendBillToAddNew(params object[] p_parameters)
		{
			Result myResult = Result.Success;
			// Expected order is identity key, line 1, line 2, effective date. Any missing or
			// unconvertible value becomes a Critical result through the catch.
			if (p_parameters != null && p_parameters.Length > 0)
			{
				// Get state values
				object AccountContactsInformation = GetStateValue(m_SVAccountContactsInformation);
				if (AccountContactsInformation != null)
				{
					// Cast state values to DataSet
					DataSet AccountContactsDS = (DataSet) AccountContactsInformation;
					IContact SelectedIdentity = null;
					// Create parameter variables with default values
					int IdentityKey = NullDefault.IntDefault;
					string Line1 = NullDefault.StringDefault;
					string Line2 = NullDefault.StringDefault;
					DateTime EffectiveDate = NullDefault.DateTimeDefault;

					// Cast parameters to their corresponding types
					try
					{
						IdentityKey = Converter.CastToInt(p_parameters[0]);
						Line1 = Converter.CastToString(p_parameters[1]);
						Line2 = Converter.CastToString(p_parameters[2]);
						EffectiveDate = Convert.ToDateTime(p_parameters[3]);
					}
					catch
					{
						myResult += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Critical, "Unable to get Contact Information in OnCloseSendBillToAddNew().");
					}

					if (myResult.IsSuccess)
					{
						// An identity key left at its default means no identity was returned,
						// which is treated as Critical before anything is added.
						if(IdentityKey != NullDefault.IntDefault)
							myResult += GetIdentityInformation(IdentityKey, false, AccountContactsDS.Tables[m_ACCOUNTCONTACTS], out SelectedIdentity);
						else
							myResult += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Critical, "Unable to retrieve Identity information in OnCloseSendBillToAddNew().");
					}

					// If there are no errors, update the datatable with the column values
					if (myResult.IsSuccess)
					{
						// The row is added only when an identity was resolved, and the address
						// comes from that identity.
						myResult += AddSendBillTo(AccountContactsDS.Tables[m_SENDBILLSTOS], Line1, Line2, EffectiveDate, SelectedIdentity);
					}

					if (myResult.IsSuccess)
					{
						myResult += DisplayRecipientsInformation(AccountContactsDS);
					}
					if (myResult.IsSuccess)
						SaveStateValue(m_SVAccountContactsInformation, AccountContactsDS);
				}
				else
				{
					myResult += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Critical, "Unable to retrieve state values in OnCloseSendBillToAddNew().");
				}
			}
			return myResult;
		}

		/// <summary>
		/// Pre-fills the send-to applet from the selected send-bill-to row. Null columns keep their
		/// defaults.
		/// </summary>
		public Result OnClickSendBillToEdit()
		{
			Result myResult = Result.Success;
			// Get Source ID and strip away hardcoded text
			string SourceID = this.VContext.SourceID;
			int Label_Length = m_SENDBILLTOEDITLabel.Length;
			int Position = SourceID.IndexOf(m_SENDBILLTOEDITLabel);
			if(Position > -1)
			{
				int AccountContactInformationID = Converter.CastToInt(SourceID.Remove(0, Position + Label_Length));

				// Get state values
				object AccountContactsInformation = GetStateValue(m_SVAccountContactsInformation);
				if (AccountContactsInformation != null)
				{
					// Cast state values to DataSet
					DataSet AccountContactsDS = (DataSet) AccountContactsInformation;
					// Create Array lists and Hashtable to store column values
					ArrayList AccountContactIdentityKeys = new ArrayList();
					ArrayList AccountContactEffectiveDates = new ArrayList();
					// Create parameter variables with default values
					string Line1 = NullDefault.StringDefault;
					string Line2 = NullDefault.StringDefault;
					DateTime EffectiveDate = NullDefault.DateTimeDefault;

					// Pass SendBillTos table to open edit applet
					myResult += GetColumnValues("gcEffectiveDate", NullDefault.StringDefault, AccountContactsDS.Tables[m_SENDBILLSTOS], out  AccountContactEffectiveDates);
					if(myResult.IsSuccess)
					{
						// Build filter expression
						string FilterExpression = GetFilterExpression(false);
						// Pass values to open edit applet
						myResult += GetColumnValues("gcIdentityKey", FilterExpression, AccountContactsDS.Tables[m_ACCOUNTCONTACTS], out  AccountContactIdentityKeys);
					}

					if(myResult.IsSuccess)
					{
						// Get information about the selected sendbillto
						DataRow selectedRow = null;
						myResult += GetDataRow(AccountContactInformationID, AccountContactsDS.Tables[m_SENDBILLSTOS], out selectedRow);
						if(myResult.IsSuccess)
						{
							if (selectedRow != null)
							{
								// Get all values
								if(selectedRow["gcSendToLine1"] != DBNull.Value)
								{
									Line1 = Converter.CastToString(selectedRow["gcSendToLine1"]);
								}
								if(selectedRow["gcSendToLine2"] != DBNull.Value)
								{
									Line2 = Converter.CastToString(selectedRow["gcSendToLine2"]);
								}
								if(selectedRow["gcEffectiveDate"] != DBNull.Value)
								{
									EffectiveDate = Convert.ToDateTime(selectedRow["gcEffectiveDate"]);
								}
							}
						}
					}

					if(myResult.IsSuccess)
					{
						//Pass values to open edit applet
						myResult += CallChildApplet(m_SENDTO_ADDEDITApplet, new EventDelegate(OnCloseSendBillToEdit), AccountContactIdentityKeys, AccountContactEffectiveDates, Line1, Line2, EffectiveDate, AccountContactsRecipientType.SendBillsTo);
						// Saved for OnCloseSendBillToEdit and OnCloseSendBillToSelectAddress,
						// which both read the row ID back from state.
						SaveStateValue(m_SVAccountContactInformationID, AccountContactInformationID);
					}
				}
				else
				{
					myResult += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Critical, "Unable to retrieve state values in OnClickResponsiblePartyAddNew().");
				}
			}
			return myResult;
		}

		public Result OnCloseSendBillToEdit(params object[] p_parameters)
		{
			Result myResult = Result.Success;
			if (p_parameters != null && p_parameters.Length > 0)
			{
				// Get state values
				object AccountContactsInformation = GetStateValue(m_SVAccountContactsInformation);
				// Get selected row
				object RowID = GetStateValue(m_SVAccountContactInformationID);
				if (AccountContactsInformation != null)
				{
					if (RowID != null)
					{
						// Cast state values to DataSet
						DataSet AccountContactsDS = (DataSet) AccountContactsInformation;
						// Cast state values to int
						int AccountContactInformationID = Converter.CastToInt(RowID);
						IContact SelectedIdentity = null;
						// Create parameter variables with default values
						int IdentityKey = NullDefault.IntDefault;
						string Line1 = NullDefault.StringDefault;
						string Line2 = NullDefault.StringDefault;
						DateTime EffectiveDate = NullDefault.DateTimeDefault;

						// Cast parameters to their corresponding types
						try
						{
							IdentityKey = Converter.CastToInt(p_parameters[0]);
							Line1 = Converter.CastToString(p_parameters[1]);
							Line2 = Converter.CastToString(p_parameters[2]);
							EffectiveDate = Convert.ToDateTime(p_parameters[3]);
						}
						catch
						{
							myResult += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Critical, "Unable to get Contact Information in OnCloseSendBillToEdit().");
						}

						if (myResult.IsSuccess)
						{
							// The address lookup runs only for keys greater than 1. Otherwise only
							// the lines and date are updated and the address is left as it was.
							if(IdentityKey > 1)
								myResult += GetIdentityInformation(IdentityKey, false, AccountContactsDS.Tables[m_ACCOUNTCONTACTS], out SelectedIdentity);
						}

						// Called method to save values
						if (myResult.IsSuccess)
						{
							// Text lines and the date are written before the address, so a
							// lookup-free edit still saves them.
							myResult += UpdateSendBillTo(AccountContactInformationID, AccountContactsDS.Tables[m_SENDBILLSTOS], Line1, Line2, EffectiveDate);
						}

						if (myResult.IsSuccess)
						{
							// Uses the same key check as the lookup above, so a null SelectedIdentity is
							// never passed to the update.
							if(IdentityKey > 1)
								myResult += UpdateSendBillToAddress(AccountContactInformationID, AccountContactsDS.Tables[m_SENDBILLSTOS], SelectedIdentity);
						}

						if (myResult.IsSuccess)
						{
							myResult += DisplayRecipientsInformation(AccountContactsDS);
						}
						if (myResult.IsSuccess)
							SaveStateValue(m_SVAccountContactsInformation, AccountContactsDS);
					}
					else
					{
						myResult += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Critical, "Unable to retrieve state values in OnCloseSendBillToEdit().");
					}
				}
				else
				{
					myResult += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Critical, "Unable to retrieve state values in OnCloseSendBillToEdit().");
				}
			}
			return myResult;
		}

		/// <summary>
		/// The send-bill-to row is removed straight away, without a confirmation step.
		/// </summary>
		public Result OnClickSendBillToRemove()
		{
			Result myResult = Result.Success;
			// Get Source ID and strip away hardcoded text
			string SourceID = this.VContext.SourceID;
			int Label_Length = m_SENDBILLTOREMOVELabel.Length;
			int Position = SourceID.IndexOf(m_SENDBILLTOREMOVELabel);
			if(Position > -1)
			{
				// Get Identity Key
				int AccountContactInformationID = Converter.CastToInt(SourceID.Remove(0, Position + Label_Length));

				// Get state values
				object AccountContactsInformation = GetStateValue(m_SVAccountContactsInformation);
				if (AccountContactsInformation != null)
				{
					// Cast state values to DataSet
					DataSet AccountContactsDS = (DataSet) AccountContactsInformation;
					myResult += DeleteSendBillTo(AccountContactInformationID, AccountContactsDS.Tables[m_SENDBILLSTOS]);

					if (myResult.IsSuccess)
					{
						myResult += DisplayRecipientsInformation(AccountContactsDS);
					}
					if (myResult.IsSuccess)
						SaveStateValue(m_SVAccountContactsInformation, AccountContactsDS);
				}
				else
				{
					myResult += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Critical, "Unable to retrieve state values in OnClickSendBillToRemove().");
				}
			}
			return myResult;
		}

		/// <summary>
		/// Opens the address picker for an existing send-bill-to row. The row ID is kept in state
		/// for the close handler.
		/// </summary>
		public Result OnClickSendBillToSelectAddress()
		{
			Result myResult = Result.Success;
			// Get Source ID and strip away hardcoded text
			string SourceID = this.VContext.SourceID;
			int Label_Length = m_SENDBILLTOSELECTADDRESSLabel.Length;
			int Position = SourceID.IndexOf(m_SENDBILLTOSELECTADDRESSLabel);
			if(Position > -1)
			{
				int AccountContactInformationID = Converter.CastToInt(SourceID.Remove(0, Position + Label_Length));

				// Get state values
				object AccountContactsInformation = GetStateValue(m_SVAccountContactsInformation);
				if (AccountContactsInformation != null)
				{
					// Cast state values to DataSet
					DataSet AccountContactsDS = (DataSet) AccountContactsInformation;

					// Create Array lists and Hashtable to store column values
					ArrayList AccountContactIdentityKeys = new ArrayList();

					// Build filter expression
					string FilterExpression = GetFilterExpression(false);
					// Pass values to open edit applet
					myResult += GetColumnValues("gcIdentityKey", FilterExpression, AccountContactsDS.Tables[m_ACCOUNTCONTACTS], out  AccountContactIdentityKeys);

					if(myResult.IsSuccess)
					{
						//Pass values to open applet
						myResult += CallChildApplet(m_ACCOUNTCONTACTS_SELECTADDRESSApplet, new EventDelegate(OnCloseSendBillToSelectAddress), AccountContactIdentityKeys, AccountContactsRecipientType.SendBillsTo);
						SaveStateValue(m_SVAccountContactInformationID, AccountContactInformationID);
					}
				}
				else
				{
					myResult += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Critical, "Unable to retrieve state values in OnClickSendBillToSelectAddress().");
				}
			}
			return myResult;
		}

		public Result OnCloseSendBillToSelectAddress(params object[] p_parameters)
		{
			Result myResult = Result.Success;
			if (p_parameters != null && p_parameters.Length > 0)
			{
				// Get state values
				object AccountContactsInformation = GetStateValue(m_SVAccountContactsInformation);

				// Get selected row
				object RowID = GetStateValue(m_SVAccountContactInformationID);
				if (AccountContactsInformation != null)
				{
					if (RowID != null)
					{
						// Create Component
						IContact SelectedIdentity = null;
						// Cast state values to DataSet
						DataSet AccountContactsDS = (DataSet) AccountContactsInformation;
						// Cast to int
						int AccountContactInformationID = Converter.CastToInt(RowID);
						// The picker returns the chosen identity key as the first parameter.
						int IdentityKey = Converter.CastToInt(p_parameters[0]);

						// A new contact component is created and then filled by
						// GetContactInformation through the ref argument.
						SelectedIdentity = NewComponent(m_CONTACTMoniker, CurrentUser) as IContact;

						if (SelectedIdentity != null)
						{
							myResult += GetContactInformation(IdentityKey, ref SelectedIdentity);
						}
						else
						{
							myResult += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Critical, "Unable to create Contact component in OnCloseSendBillToSelectAddress().");
						}

						if (myResult.IsSuccess)
						{
							// Runs only if the component was created and filled without error.
							myResult += UpdateSendBillToAddress(AccountContactInformationID, AccountContactsDS.Tables[m_SENDBILLSTOS], SelectedIdentity);
						}

						if (myResult.IsSuccess)
							myResult += DisplayRecipientsInformation(AccountContactsDS);
						if (myResult.IsSuccess)
							SaveStateValue(m_SVAccountContactsInformation, AccountContactsDS);
					}
					else
					{
						myResult += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Critical, "Unable to retrieve state values in OnCloseSendBillToSelectAddress().");
					}
				}
				else
				{
					myResult += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Critical, "Unable to retrieve state values in OnCloseSendBillToSelectAddress().");
				}
			}
			return myResult;
		}
		#endregion
		#region Send Bill Copies Applet Command Methods


		/// <summary>
		/// Copy recipients are keyed by from-date instead of effective date, because copies cover a
		/// date range.
		/// </summary>
		public Result OnClickSendBillCopiesToAddNew()
		{
			Result myResult = Result.Success;
			// Get state values
			object AccountContactsInformation = GetStateValue(m_SVAccountContactsInformation);
			if (AccountContactsInformation != null)
			{
				// Cast state values to DataSet
				DataSet AccountContactsDS = (DataSet) AccountContactsInformation;

				// Create Array lists to store column values
				ArrayList AccountContactIdentityKeys = new ArrayList();
				// Holds the from-dates of all existing copy rows for the add applet.
				ArrayList AccountContactFromdates = new ArrayList();

				// Pass SendCopiesTos table to open edit applet
				myResult += GetColumnValues("gcFromDate", NullDefault.StringDefault, AccountContactsDS.Tables[m_SENDCOPIESTOS], out AccountContactFromdates);

				if(myResult.IsSuccess)
				{
					// Build filter expression
					string FilterExpression = GetFilterExpression(false);
					// Pass values to open edit applet
					myResult += GetColumnValues("gcIdentityKey", FilterExpression, AccountContactsDS.Tables[m_ACCOUNTCONTACTS], out  AccountContactIdentityKeys);
				}

				if(myResult.IsSuccess)
				{
					//Pass values to open send to add edit applet
					myResult += CallChildApplet(m_SENDTO_ADDEDITApplet, new EventDelegate(OnCloseSendBillCopiesToAddNew), AccountContactIdentityKeys, AccountContactFromdates, AccountContactsRecipientType.SendCopiesTo);
				}
			}
			else
			{
				myResult += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Critical, "Unable to retrieve state values in OnClickSendBillCopiesToAddNew().");
			}
			return myResult;
		}

		public Result OnCloseSendBillCopiesToAddNew(params object[] p_parameters)
		{
			Result myResult = Result.Success;
			// Expected order is identity key, line 1, line 2, from date, to date, quantity. Fewer
			// than six values throws inside the try and becomes a Critical result.
			if (p_parameters != null && p_parameters.Length > 0)
			{
				// Get state values
				object AccountContactsInformation = GetStateValue(m_SVAccountContactsInformation);
				if (AccountContactsInformation != null)
				{
					// Cast state values to DataSet
					DataSet AccountContactsDS = (DataSet) AccountContactsInformation;
					IContact SelectedIdentity = null;
					// Create parameter variables with default values
					int IdentityKey = NullDefault.IntDefault;
					string Line1 = NullDefault.StringDefault;
					string Line2 = NullDefault.StringDefault;
					DateTime FromDate = NullDefault.DateTimeDefault;
					DateTime ToDate = NullDefault.DateTimeDefault;
					// Quantity stays at its default unless the sixth parameter converts.
					int Quantity = NullDefault.IntDefault;

					// Cast parameters to their corresponding types
					try
					{
						IdentityKey = Converter.CastToInt(p_parameters[0]);
						Line1 = Converter.CastToString(p_parameters[1]);
						Line2 = Converter.CastToString(p_parameters[2]);
						FromDate = Convert.ToDateTime(p_parameters[3]);
						ToDate = Convert.ToDateTime(p_parameters[4]);
						Quantity = Converter.CastToInt(p_parameters[5]);
					}
					catch
					{
						myResult += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Critical, "Unable to get Contact Information in OnCloseSendBillCopiesToAddNew().");
					}

					if (myResult.IsSuccess)
					{
						// With no identity key returned, no copy row is added.
						if(IdentityKey != NullDefault.IntDefault)
							myResult += GetIdentityInformation(IdentityKey, false, AccountContactsDS.Tables[m_ACCOUNTCONTACTS], out SelectedIdentity);
						else
							myResult += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Critical, "Unable to retrieve Identity information in OnCloseSendBillCopiesToAddNew().");
					}

					// If there are no errors, update the datatable with the column values
					if (myResult.IsSuccess)
					{
						// Adds the copy row with its date range and quantity, using the address of
						// the resolved identity.
						myResult += AddSendBillCopiesTo(AccountContactsDS.Tables[m_SENDCOPIESTOS], Line1, Line2, FromDate, ToDate, Quantity, SelectedIdentity);
					}

					if (myResult.IsSuccess)
					{
						myResult += DisplayRecipientsInformation(AccountContactsDS);
					}
					if (myResult.IsSuccess)
						SaveStateValue(m_SVAccountContactsInformation, AccountContactsDS);
				}
				else
				{
					myResult += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Critical, "Unable to retrieve state values in OnCloseSendBillToAddNew().");
				}
			}
			return myResult;
		}

		/// <summary>
		/// Pre-fills the send-to applet in copies mode. From date, to date and quantity each keep
		/// their defaults when the column is null.
		/// </summary>
		public Result OnClickSendBillCopiesToEdit()
		{
			Result myResult = Result.Success;
			// Get Source ID and strip away hardcoded text
			string SourceID = this.VContext.SourceID;
			int Label_Length = m_SENDBILLCOPIESTOEDITLabel.Length;
			int Position = SourceID.IndexOf(m_SENDBILLCOPIESTOEDITLabel);
			if(Position > -1)
			{
				int AccountContactInformationID = Converter.CastToInt(SourceID.Remove(0, Position + Label_Length));

				// Get state values
				object AccountContactsInformation = GetStateValue(m_SVAccountContactsInformation);
				if (AccountContactsInformation != null)
				{
					// Cast state values to DataSet
					DataSet AccountContactsDS = (DataSet) AccountContactsInformation;
					// Create Array lists and Hashtable to store column values
					ArrayList AccountContactIdentityKeys = new ArrayList();
					ArrayList AccountContactFromDates = new ArrayList();
					// Create parameter variables with default values
					string Line1 = NullDefault.StringDefault;
					string Line2 = NullDefault.StringDefault;
					DateTime FromDate = NullDefault.DateTimeDefault;
					DateTime ToDate = NullDefault.DateTimeDefault;
					int Quantity = NullDefault.IntDefault;

					// Pass SendCopiesTos table to open edit applet
					myResult += GetColumnValues("gcFromDate", NullDefault.StringDefault, AccountContactsDS.Tables[m_SENDCOPIESTOS], out  AccountContactFromDates);
					if(myResult.IsSuccess)
					{
						// Build filter expression
						string FilterExpression = GetFilterExpression(false);
						// Pass values to open edit applet
						myResult += GetColumnValues("gcIdentityKey", FilterExpression, AccountContactsDS.Tables[m_ACCOUNTCONTACTS], out  AccountContactIdentityKeys);
					}

					if(myResult.IsSuccess)
					{
						// Get information about the selected sendbillCopyto
						DataRow selectedRow = null;
						// A row ID that matches nothing leaves selectedRow null, and the applet
						// opens with defaults.
						myResult += GetDataRow(AccountContactInformationID, AccountContactsDS.Tables[m_SENDCOPIESTOS], out selectedRow);
						if(myResult.IsSuccess)
						{
							if (selectedRow != null)
							{
								// Get all values
								if(selectedRow["gcSendToLine1"] != DBNull.Value)
								{
									Line1 = Converter.CastToString(selectedRow["gcSendToLine1"]);
								}
								if(selectedRow["gcSendToLine2"] != DBNull.Value)
								{
									Line2 = Converter.CastToString(selectedRow["gcSendToLine2"]);
								}
								if(selectedRow["gcFromDate"] != DBNull.Value)
								{
									FromDate = Convert.ToDateTime(selectedRow["gcFromDate"]);
								}
								if(selectedRow["gcToDate"] != DBNull.Value)
								{
									ToDate = Convert.ToDateTime(selectedRow["gcToDate"]);
								}
								if(selectedRow["gcSendCopiesQuantity"] != DBNull.Value)
								{
									Quantity = Converter.CastToInt(selectedRow["gcSendCopiesQuantity"]);
								}
							}
						}
					}

					if(myResult.IsSuccess)
					{
						//Pass values to open edit applet
						myResult += CallChildApplet(m_SENDTO_ADDEDITApplet, new EventDelegate(OnCloseSendBillCopiesToEdit), AccountContactIdentityKeys, AccountContactFromDates, Line1, Line2, FromDate, ToDate, Quantity, AccountContactsRecipientType.SendCopiesTo);
						// Saved only after the applet has been opened, so the close handler finds
						// this row ID.
						SaveStateValue(m_SVAccountContactInformationID, AccountContactInformationID);
					}
				}
				else
				{
					myResult += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Critical, "Unable to retrieve state values in OnClickResponsiblePartyAddNew().");
				}
			}
			return myResult;
		}
		#endregion
	}
}
