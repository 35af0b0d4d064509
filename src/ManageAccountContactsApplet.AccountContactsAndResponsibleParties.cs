using System;
using System.Web;
using System.Data;
using System.Collections;
using System.Text;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Security;
using System.Xml.Serialization;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

using Container = System.Web.UI.Control;

using Welririx;
using Welririx.Resources;




namespace Welririx.Billing
{
	/// <summary>
	/// Class ManageAccountContactsApplet, which inherits ChildVisualApplet.
	/// </summary>
	public partial class ManageAccountContactsApplet : ChildVisualApplet
	{

		#region " private methods "

		/// <summary>
		/// Synchronize the Account contacts stuff between stores (AccountResponsibleData structure & DataBase Store).
		/// </summary>
		private Result SynchronizeAccountContacts(ref IAccount p_objAccount, DataTable p_dtAccountContacts)
		{
			// Rebuilds the account's Contacts collection from the display table. Only rows marked
			// ADD, EDIT or DELETE are added back, so rows still in NONE mode are left out of the
			// rebuilt collection.
			Result result = Result.Success;
		
			//Clear the account's contacts before rebuilding them from the data table.
			result += p_objAccount.Contacts.Clear();
			// If the clear fails, no rows are processed and the collection is left as the clear
			// left it.
			if (result.IsSuccess)
			{
				string filterCriteria				= "gcAccountContactMode = '"+Converter.CastToString(AccountContactMode.ADD)+"'"+
					" OR gcAccountContactMode = '"+Converter.CastToString(AccountContactMode.EDIT)+"'"+
					" OR gcAccountContactMode = '"+Converter.CastToString(AccountContactMode.DELETE)+"'";
				
				DataRow[] drArray					= p_dtAccountContacts.Select(filterCriteria);
				IAccountContact objAccountContact	= null;
				foreach(DataRow dr in drArray)
				{
					objAccountContact = NewComponent(ManageAccountContactsApplet.m_ACCOUNTCONTACTMoniker, this.CurrentUser) as IAccountContact;
					if (objAccountContact != null)
					{
						// The first failure stops the loop. Contacts already added stay in the
						// collection, so after a failure it holds only part of the rows.
						result			+= SynchronizeAccountContact(ref objAccountContact, dr);
						if (result.IsSuccess)
						{
							//Add the AccountContact component to the account component's Contacts collection.
							result		+= p_objAccount.Contacts.Add(objAccountContact);
						}
					}
					else
					{
						result		+= new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.ERROR, "Unable to create AccountContact component in SynchronizeAccountContacts().");
					}
					if (!result.IsSuccess)
					{
						break;
					}
				}
			}
			else
			{
				result			+= new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.ERROR, "Unable to clear the AccountContact collection in SynchronizeAccountContacts().");
			}
			return result;
		}

		/// <summary>
		/// Edits one contact row in place. If no row has the given ID, nothing changes, the result
		/// stays successful and p_iOldContactKey stays at NullDefault.IntDefault.
		/// </summary>
		private Result UpdateAccountContact(int p_iAccountContactID, DataTable p_dtAccountContacts, int p_iContactKey, int p_iIdentityKey,
			string p_sFullName, string p_sCapacity, DateTime p_dCapacityFrom, DateTime p_dCapacityTo, int p_iEntitlementPercentage,
			string p_sEntitlementValue, out int p_iOldContactKey)
		{
			Result result					= Result.Success;
			p_iOldContactKey						= NullDefault.IntDefault;
			//Get the DataTable and use the Find. Quick
			DataRow dr								= p_dtAccountContacts.Rows.Find(p_iAccountContactID);
			if (dr != null)
			{
				//Retrieve the 'old' contact key, because the aspect of validating a unique contact entry in the database (stated below) does not work when
				//editing an existing contact. This method is, at the moment only used in the edit mode. Before the contact gets updated, the 'old' will be
				//stored in p_iOldContactKey and be initialized with null, not that p_iContactKey will not be changed at all.
				p_iOldContactKey				= Converter.CastToInt(dr["gcContactKey"]);
				// Passing NullDefault.IntDefault as the first key argument leaves the row's
				// existing ID as it is.
				dr.BeginEdit();
				result					+= FillAccountContact(ref dr, NullDefault.IntDefault, p_iContactKey, p_iIdentityKey,
					p_sFullName, p_sCapacity, p_dCapacityFrom, p_dCapacityTo,
					p_iEntitlementPercentage, p_sEntitlementValue,
					Converter.CastToString(AccountContactMode.EDIT));
				if (result.IsSuccess)
				{
					dr.EndEdit();
					//Accept changes to the DataTable, so that the changes can later on be detected, if for example, in the
					//method SynchronizeAccountContacts(...) the changes are identified between the database versions of the
					//account contacts and the display version created above.
					p_dtAccountContacts.AcceptChanges();
				}
			}
			return result;
		}

		/// <summary>
		/// This only ever sets the flag to true. A caller must reset it before the call if it is
		/// reused.
		/// </summary>
		private Result ValidateAccountContacts(DataTable p_dtAccountContacts, ref bool p_bInvalidAccountsContactsInformation)
		{
			Result objResult							= Result.Success;
			int contactRecordCount						= NullDefault.IntDefault;
			objResult									+= this.GetActiveAccountContactsCount(p_dtAccountContacts, out contactRecordCount);
			if (objResult.IsSuccess)
			{
				// A count of zero is reported to the user as a message, not as a failed result.
				if (contactRecordCount <= 0)
				{
					objResult							+= DisplayMessage("DOESNOTEXISTAccountContact", NullDefault.StringDefault);
					p_bInvalidAccountsContactsInformation= true;
				}
			}
			return objResult;
		}

		private Result GetEntitlementValues(IAccountContact p_objAccountContact, out string p_sEntitlementValues)
		{
			Result result				= Result.Success;
			// Joins the eight values with '|', including a trailing one. For example,
			// 1,2,3,4,5,6,7,8 gives "1|2|3|4|5|6|7|8|", which splits back into nine parts with an
			// empty last part. AssignEntitlementValuesToAccountContact relies on this format.
			p_sEntitlementValues		= Converter.CastToString(p_objAccountContact.EntitlementValue1)+"|"+
				Converter.CastToString(p_objAccountContact.EntitlementValue2)+"|"+
				Converter.CastToString(p_objAccountContact.EntitlementValue3)+"|"+
				Converter.CastToString(p_objAccountContact.EntitlementValue4)+"|"+
				Converter.CastToString(p_objAccountContact.EntitlementValue5)+"|"+
				Converter.CastToString(p_objAccountContact.EntitlementValue6)+"|"+
				Converter.CastToString(p_objAccountContact.EntitlementValue7)+"|"+
				Converter.CastToString(p_objAccountContact.EntitlementValue8)+"|";
			return result;
		}

		private Result AssignEntitlementValuesToAccountContact(IAccountContact p_objAccountContact, string p_sEntitlementValues)
		{
			Result result				= Result.Success;
			string[] entitlementValues	= p_sEntitlementValues.Split('|');

			// With fewer than eight parts, no value is assigned and the contact keeps its current
			// values. The result is still successful.
			if (entitlementValues.Length >= 8)
			{
				p_objAccountContact.EntitlementValue1 = Converter.CastToDouble(entitlementValues[0]);
				p_objAccountContact.EntitlementValue2 = Converter.CastToDouble(entitlementValues[1]);
				p_objAccountContact.EntitlementValue3 = Converter.CastToDouble(entitlementValues[2]);
				p_objAccountContact.EntitlementValue4 = Converter.CastToDouble(entitlementValues[3]);
				p_objAccountContact.EntitlementValue5 = Converter.CastToDouble(entitlementValues[4]);
				p_objAccountContact.EntitlementValue6 = Converter.CastToDouble(entitlementValues[5]);
				p_objAccountContact.EntitlementValue7 = Converter.CastToDouble(entitlementValues[6]);
				p_objAccountContact.EntitlementValue8 = Converter.CastToDouble(entitlementValues[7]);
			}

			return result;
		}

		/// <summary>
		/// Adds a new party row and one log row for each contact identity key held in state under
		/// m_SVContactIdentityKeyPreview. That state is cleared afterwards, so it must be set,
		/// through SetContactIdentityArray, before each add.
		/// </summary>
		private Result AddResponsibleParty(DataTable p_dtResponsiblePartys, DataTable p_dtResponsiblePartyLogs, string p_sResponsibleParty, DateTime p_dEffectiveDate)
		{
			Result result							= Result.Success;
			DataRow dr								= p_dtResponsiblePartys.NewRow();
			// NewRow has already taken the next auto-increment ID, so this read gets the row's own
			// temporary negative ID. It is kept as gcResponsiblePartyKey too, because the new logs
			// below and SynchronizeResponsiblePartys find the party's logs by that key.
			result									+= this.FillResponsibleParty(ref dr, Converter.CastToInt(dr["gcResponsiblePartyID"]),
				p_sResponsibleParty, p_dEffectiveDate, Converter.CastToString(AccountContactMode.ADD));
			if (result.IsSuccess)
			{
				// Inserting at position 0 puts the newest party first in the table.
				p_dtResponsiblePartys.Rows.InsertAt(dr, 0);
				//Accept changes because although the record is inserted as a new record to be added, don't want to have to cycle through all modified records to
				//find it again when trying to synchronise it.
				p_dtResponsiblePartys.AcceptChanges();
			}

			//Logs:
			ArrayList alIdentity					= (ArrayList)this.GetStateValue(m_SVContactIdentityKeyPreview);
			//Add a new record to the responsible party log.
			DataRow drNewLog						= null;
			// New logs are linked to a new party through its temporary negative ID, not a stored
			// key. DeleteResponsibleParty matches ADD-mode parties by gcResponsiblePartyID for
			// this reason.
			int intResponsiblePartyKey				= Converter.CastToInt(dr["gcResponsiblePartyID"]);
			int iContactIdentityKey;
			foreach (object val in alIdentity)
			{
				drNewLog							= p_dtResponsiblePartyLogs.NewRow();

				iContactIdentityKey				= Converter.CastToInt(val);

					// The key argument is NullDefault.IntDefault, so gcResponsiblePartyLogKey
					// stays DBNull on new logs. The expiry date is NullDefault.DateTimeDefault.
					FillResponsiblePartyLog(ref drNewLog, NullDefault.IntDefault,
						iContactIdentityKey,
						intResponsiblePartyKey,
						p_dEffectiveDate,
						NullDefault.DateTimeDefault,
						Converter.CastToString(AccountContactMode.ADD));
					// After AcceptChanges, the RowState of every row is Unchanged. The gc...Mode
					// columns, not RowState, carry what has to be saved.
					p_dtResponsiblePartyLogs.Rows.InsertAt(drNewLog, 0);
			}
			
			//Accept changes because although the record is inserted as a new record to be added, don't want to have to cycle through all modified records to
			//find it again when trying to synchronise it.
			p_dtResponsiblePartyLogs.AcceptChanges();
			this.ClearStateValue(m_SVContactIdentityKeyPreview);
			return result;
		}

		/// <summary>
		/// Replaces any list held earlier. AddResponsibleParty reads this list and then clears it.
		/// </summary>
		public void SetContactIdentityArray(ArrayList alContactIdentity)
		{
			this.ClearStateValue(m_SVContactIdentityKeyPreview);
			this.SaveStateValue(m_SVContactIdentityKeyPreview, alContactIdentity);
		}

		private Result CreateResponsibleParty(int p_iAccountKey, out DataTable p_dtResponsiblePartys)
		{
			Result result							= Result.Success;
			p_dtResponsiblePartys							= new DataTable(ManageAccountContactsApplet.m_RESPONSIBLEPARTYS);
			//Element ID field.
			DataColumn[] primaryKeyColumn			= new DataColumn[1];
			DataColumn colID						= new DataColumn("gcResponsiblePartyID", typeof(Int32));
			colID.ReadOnly							= true;
			colID.AutoIncrement						= true;
			//IDs are negative to distinguish them from DB-stored records.
			colID.AutoIncrementSeed					= -1000;
			colID.AutoIncrementStep					= 1;
			colID.Unique							= true;
			//Bind the ID field to the table.
			primaryKeyColumn[0]						= colID;
			//Account Key Field.
			DataColumn colAccountKey				= new DataColumn("gcAccountKey", typeof(Int32));
			// Every new row takes the account key from the column default, so callers never set
			// gcAccountKey.
			colAccountKey.DefaultValue				= p_iAccountKey;
			//Contact Mode Field.
			DataColumn colMode						= new DataColumn("gcResponsiblePartyMode", typeof(string));
			// New rows start in NONE mode. FillResponsibleParty only replaces the mode while it is
			// still NONE.
			colMode.DefaultValue					= Converter.CastToString(AccountContactMode.NONE);
			//Data table fields.
			try
			{
				p_dtResponsiblePartys.Columns.Add(colID);
				p_dtResponsiblePartys.Columns.Add(new DataColumn("gcResponsiblePartyKey", typeof(Int32)));
				p_dtResponsiblePartys.Columns.Add(colAccountKey);
				p_dtResponsiblePartys.Columns.Add(new DataColumn("gcResponsibleParty", typeof(string)));
				p_dtResponsiblePartys.Columns.Add(new DataColumn("gcEffectiveDate", typeof(DateTime)));
				p_dtResponsiblePartys.Columns.Add(colMode);
				//Bind the ID field to the table.
				p_dtResponsiblePartys.PrimaryKey		= primaryKeyColumn;
				p_dtResponsiblePartys.AcceptChanges();
			}
			catch
			{
				result								+= new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.ERROR, "Unable to create ResponsiblePartys DataTable in CreateResponsibleParty().");
			}
			return result;
		}

		private Result CreateResponsiblePartyLog(int p_iAccountKey, out DataTable p_dtResponsiblePartyLogs)
		{
			Result result							= Result.Success;
			p_dtResponsiblePartyLogs				= new DataTable(ManageAccountContactsApplet.m_RESPONSIBLEPARTYLOGS);
			//Element ID field.
			DataColumn[] primaryKeyColumn			= new DataColumn[1];
			DataColumn colID						= new DataColumn("gcResponsiblePartyLogID", typeof(Int32));
			colID.ReadOnly							= true;
			colID.AutoIncrement						= true;
			// Log IDs start at 1000 and count up. They are only local row IDs. Stored log keys are
			// kept in gcResponsiblePartyLogKey.
			colID.AutoIncrementSeed					= 1000;
			colID.AutoIncrementStep					= 1;
			colID.Unique							= true;
			//Bind the ID field to the table.
			primaryKeyColumn[0]						= colID;
			//Account Key Field.
			DataColumn colAccountKey				= new DataColumn("gcAccountKey", typeof(Int32));
			colAccountKey.DefaultValue				= p_iAccountKey;
			//Contact Mode Field.
			DataColumn colMode						= new DataColumn("gcResponsiblePartyLogMode", typeof(string));
			colMode.DefaultValue					= Converter.CastToString(AccountContactMode.NONE);
			//Data table fields.
			try
			{
				p_dtResponsiblePartyLogs.Columns.Add(colID);
				p_dtResponsiblePartyLogs.Columns.Add(new DataColumn("gcResponsiblePartyLogKey", typeof(Int32)));
				p_dtResponsiblePartyLogs.Columns.Add(colAccountKey);
				p_dtResponsiblePartyLogs.Columns.Add(new DataColumn("gcContactIdentityKey", typeof(Int32)));
				p_dtResponsiblePartyLogs.Columns.Add(new DataColumn("gcResponsiblePartyKey", typeof(Int32)));
				p_dtResponsiblePartyLogs.Columns.Add(new DataColumn("gcEffectiveDate", typeof(DateTime)));
				p_dtResponsiblePartyLogs.Columns.Add(new DataColumn("gcExpireDate", typeof(DateTime)));
				p_dtResponsiblePartyLogs.Columns.Add(colMode);
				//Bind the ID field to the table.
				p_dtResponsiblePartyLogs.PrimaryKey		= primaryKeyColumn;
				p_dtResponsiblePartyLogs.AcceptChanges();
			}
			catch
			{
				result								+= new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.ERROR, "Unable to create ResponsiblePartyLogs DataTable in CreateResponsiblePartyLogs().");
			}
			return result;
		}

		/// <summary>
		/// A party that was only added in this session is removed from the table together with its
		/// logs. A stored party is only marked DELETE, together with its logs, so the save step can
		/// remove it. A missing ID does nothing and still succeeds.
		/// </summary>
		private Result DeleteResponsibleParty(int p_iResponsiblePartyID, DataTable p_dtResponsiblePartys, DataTable p_dtResponsiblePartyLogs)
		{
			Result result							= Result.Success;
			try
			{
				//Get the DataTable and use the Find. Quick.
				DataRow dr							= p_dtResponsiblePartys.Rows.Find(p_iResponsiblePartyID);
				if (dr != null)
				{
					DataRow[] AccountResponsibleLogDataRows;
					DataRow drLog;
					// Log rows of a new party point at its temporary gcResponsiblePartyID, as set
					// in AddResponsibleParty.
					if (dr["gcResponsiblePartyMode"].Equals(Converter.CastToString(AccountContactMode.ADD)))
					{
						//Attempt to delete all logs of a deleted party when a party is added then deleted.
						AccountResponsibleLogDataRows		= 
							p_dtResponsiblePartyLogs.Select("gcResponsiblePartyKey = "+Converter.CastToInt(dr["gcResponsiblePartyID"]));
						// After AcceptChanges, Delete on an Unchanged row only marks it Deleted.
						// The later AcceptChanges calls then take it out of the table.
						foreach (DataRow child in AccountResponsibleLogDataRows)
						{
							drLog							= p_dtResponsiblePartyLogs.Rows.Find(child["gcResponsiblePartyLogID"]);
							drLog.Delete();
						}
						//Attempt to delete the party.
						dr.Delete();
					}
					else
					{
						//Mark all responsible party logs of the party for deletion.
						AccountResponsibleLogDataRows		= 
							p_dtResponsiblePartyLogs.Select("gcResponsiblePartyKey = "+Converter.CastToInt(dr["gcResponsiblePartyKey"]));
						// Log rows of a stored party point at its stored gcResponsiblePartyKey.
						foreach (DataRow child in AccountResponsibleLogDataRows)
						{
							drLog							= p_dtResponsiblePartyLogs.Rows.Find(child["gcResponsiblePartyLogID"]);
							drLog.BeginEdit();
							drLog["gcResponsiblePartyLogMode"] = Converter.CastToString(AccountContactMode.DELETE);
							drLog.EndEdit();
							p_dtResponsiblePartyLogs.AcceptChanges();
						}
						//Mark the party for deletion.
						dr.BeginEdit();
						dr["gcResponsiblePartyMode"]		= Converter.CastToString(AccountContactMode.DELETE);
						dr.EndEdit();
					}
					p_dtResponsiblePartyLogs.AcceptChanges();
					p_dtResponsiblePartys.AcceptChanges();
				}
			}
			catch
			{
				result								+= new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.ERROR, "Unable to delete the ResponsibleParty in DeleteResponsibleParty().");
			}
			return result;
		}

		#region " Response Parties "

		/// <summary>
		/// Draws one row of labels per party that is not marked DELETE, including parties dated in
		/// the future, with the newest effective date first. Control IDs end with the row ID so
		/// that every party's labels are unique.
		/// </summary>
		private Result DisplayResponsibleParty(GroupArea p_gaAccountContactsMain, DataTable p_dtResponsiblePartys,
			bool p_bDisplayAddNewLink)
		{
			Result result                               = Result.Success;
			//Accounts Contacts & Responsible Party Sub-group area.
			GroupArea gaResponsibleParty			= this.AddGroupArea("gaResponsibleParty",
				"RESPONSIBLE PARTY",
				@"\Billing\Account Contacts\32x32_ResponsibleParty.gif");

			int rowCounter							= NullDefault.IntDefault;

			//Filter
			string filterCriteria					= this.GetResponsiblePartyFilterExpression(true);

			//Sort Expression.
			string sortExpression					= "gcEffectiveDate DESC, gcResponsiblePartyKey DESC";
			DataRow[] drArray						= p_dtResponsiblePartys.Select(filterCriteria, sortExpression);

			StringBuilder partyStringBuilder;
			string nameString;
			foreach(DataRow dr in drArray)
			{
				//Build the name string for each party, depending on individual or company.
				partyStringBuilder					= new StringBuilder();
				nameString							= NullDefault.StringDefault;
				result								+= BuildNameString(Converter.CastToString(dr["gcResponsibleParty"]),
					out nameString);
				if (result.IsSuccess)
				{
					partyStringBuilder				= partyStringBuilder.Append(nameString);
				}

				Label labResponsiblePartyNames			= this.AddLabel("lblResponsiblePartyNames"+Converter.CastToString(dr["gcResponsiblePartyID"]),
					Converter.CastToString(partyStringBuilder),
					NullDefault.StringDefault, 240);
				gaResponsibleParty.PositionedControls.AddAtPosition(labResponsiblePartyNames, 1, rowCounter);

				Label labResponsiblePartyEffectiveDate	= this.AddLabel("lblResponsiblePartyEffectiveDate"+Converter.CastToString(dr["gcResponsiblePartyID"]),
					"Effective "+Convert.ToDateTime(dr["gcEffectiveDate"].ToString()).ToShortDateString(),
					NullDefault.StringDefault, 180);
				gaResponsibleParty.PositionedControls.AddAtPosition(labResponsiblePartyEffectiveDate, 2, rowCounter);

				//Blank area between link and link.
				Label labResponsiblePartyBlankCol3      = this.AddLabel("lblResponsiblePartyBlankCol3"+Converter.CastToString(dr["gcResponsiblePartyID"]), 
					NullDefault.StringDefault,
					NullDefault.StringDefault, 130);
				gaResponsibleParty.PositionedControls.AddAtPosition(labResponsiblePartyBlankCol3, 3, rowCounter);

				Label labResponsiblePartyEdit			= this.AddLabel(ManageAccountContactsApplet.m_RESPONSIBLEPARTYEDITLabel+Converter.CastToString(dr["gcResponsiblePartyID"]),
					"Edit", "OnClickResponsiblePartyEdit", 21);
				gaResponsibleParty.PositionedControls.AddAtPosition(labResponsiblePartyEdit, 4, rowCounter);

				//If there is only one party, it cannot be removed.
				string currentLinkText					= NullDefault.StringDefault;
				string currentOnClickLinkMethod			= NullDefault.StringDefault;
				// This counts the parties shown, not rows marked DELETE. With one party or fewer,
				// the Remove label has no text and no click handler.
				if (drArray.Length > 1)
				{
					currentLinkText					= "Remove";
					currentOnClickLinkMethod		= "OnClickResponsiblePartyRemove";
				}
				Label labResponsiblePartyRemove			= this.AddLabel(ManageAccountContactsApplet.m_RESPONSIBLEPARTYREMOVELabel+Converter.CastToString(dr["gcResponsiblePartyID"]),
					currentLinkText, currentOnClickLinkMethod, 51);
				gaResponsibleParty.PositionedControls.AddAtPosition(labResponsiblePartyRemove, 5, rowCounter);

				//Blank area between link and link.
				Label labResponsiblePartyBlankCol6      = this.AddLabel("lblResponsiblePartyBlankCol6"+Converter.CastToString(dr["gcResponsiblePartyID"]), 
					NullDefault.StringDefault,
					NullDefault.StringDefault, 1);
				gaResponsibleParty.PositionedControls.AddAtPosition(labResponsiblePartyBlankCol6, 6, rowCounter);

				//Add another blank row
				rowCounter++;
			}
			//Add new link.
			{
				// The Add New label goes on the row after the last party, because rowCounter has
				// already moved past it.
				if (p_bDisplayAddNewLink)
				{
					Label labResponsiblePartyAddNewLink		= this.AddLabel("lblResponsiblePartyAddNew","Add New", "OnClickResponsiblePartyAddNew", 50);
					gaResponsibleParty.PositionedControls.AddAtPosition(labResponsiblePartyAddNewLink, 1, rowCounter);
				}
				//Always add the another party AFTER adding the entries for the last party so that order is maintained
				//in the display.
				if (result.IsSuccess)
				{
					p_gaAccountContactsMain.PositionedControls.Add(gaResponsibleParty);
				}
				return result;
			}
		}
		
		private Result FillResponsibleParty(ref DataRow p_drResponsibleParty,
			int p_iResponsiblePartyKey,
			string p_sResponsibleParty, DateTime p_dEffectiveDate, string p_sMode)
		{
			Result result								= Result.Success;
			try
			{
				// A NullDefault.IntDefault key leaves gcResponsiblePartyKey as it is. A new party
				// gets its temporary negative ID here.
				if (p_iResponsiblePartyKey != NullDefault.IntDefault)
				{
					p_drResponsibleParty["gcResponsiblePartyKey"]	= p_iResponsiblePartyKey;
				}
				p_drResponsibleParty["gcResponsibleParty"]	= p_sResponsibleParty;
				p_drResponsibleParty["gcEffectiveDate"]	= p_dEffectiveDate;
				// The mode is only set while it is still NONE. A party added in this session stays
				// ADD when it is filled again, so its save action does not change to EDIT.
				if (p_drResponsibleParty["gcResponsiblePartyMode"].Equals(
					Converter.CastToString(AccountContactMode.NONE)))
				{
					p_drResponsibleParty["gcResponsiblePartyMode"]	= p_sMode;
				}
			}
			catch
			{
				result										+= new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.ERROR, "Unable to fill the ResponsibleParty DataRow in FillResponsibleParty().");
			}
			return result;
		}

		private Result FillResponsiblePartyLog(ref DataRow p_drResponsiblePartyLog,
			int p_iResponsiblePartyLogKey,
			int p_iContactIdentityKey, int p_iResponsiblePartyKey,
			DateTime p_dEffectiveDate, DateTime p_dExpireDate, string p_sMode)
		{
			Result result								= Result.Success;
			try
			{
				if (p_iResponsiblePartyKey != NullDefault.IntDefault)
				{
					p_drResponsiblePartyLog["gcResponsiblePartyKey"]	= p_iResponsiblePartyKey;
				}
				if (p_iResponsiblePartyLogKey != NullDefault.IntDefault)
				{
					p_drResponsiblePartyLog["gcResponsiblePartyLogKey"]	= p_iResponsiblePartyLogKey;
				}
				if (p_iContactIdentityKey != NullDefault.IntDefault)
				{
					p_drResponsiblePartyLog["gcContactIdentityKey"]	= p_iContactIdentityKey;
				}
				p_drResponsiblePartyLog["gcExpireDate"]	= p_dExpireDate;
				p_drResponsiblePartyLog["gcEffectiveDate"]	= p_dEffectiveDate;
				// Unlike FillResponsibleParty, this always overwrites the log mode.
				p_drResponsiblePartyLog["gcResponsiblePartyLogMode"]		= p_sMode;
			}
			catch
			{
				result										+= new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.ERROR, "Unable to fill the ResponsibleParty DataRow in FillResponsibleParty().");
			}
			return result;
		}
		
		private string GetResponsiblePartyFilterExpression(bool p_bIncludeFutureParties)
		{
			StringBuilder filterExpression              = new StringBuilder();
			filterExpression							= filterExpression.Append("gcResponsiblePartyMode"+
				" <> '"+Converter.CastToString(AccountContactMode.DELETE)+"'");

			//Only display parties effect on or before today.
			if (!p_bIncludeFutureParties)
			{
				// DateTime.Today is put into the filter as text in the current culture's format,
				// inside quotes.
				filterExpression						= filterExpression.Append(" AND gcEffectiveDate <= '"+DateTime.Today+"'");
			}
			return Converter.CastToString(filterExpression);
		}

		private Result LoadResponsibleParty(IAccount p_objAccount, DataTable p_dtResponsiblePartys)
		{
			Result result								= Result.Success;
			// The order is set before Load so that the rows arrive newest first, matching the sort
			// used for display.
			result										+= p_objAccount.ResponsibleStrings.SetOrderBy
				("EffectiveDate", OrderByDirection.DESCENDING, "ResponsiblePartyKey", OrderByDirection.DESCENDING);
			result										+= p_objAccount.ResponsibleStrings.Load();
			DataRow dr;
			foreach (IResponsibleParty objResponsibleParty in p_objAccount.ResponsibleStrings)
			{
				dr										= p_dtResponsiblePartys.NewRow();
				result									+= this.FillResponsibleParty(ref dr, objResponsibleParty.ResponsiblePartyKey,
					objResponsibleParty.ResponsibleParty, objResponsibleParty.EffectiveDate,
					Converter.CastToString(AccountContactMode.NONE));
				if (!result.IsSuccess)
				{
					break;
				}
				try
				{
					p_dtResponsiblePartys.Rows.Add(dr);
				}
				catch
				{
					result								+= new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.ERROR, "Unable to load the ResponsiblePartys DataTable in LoadResponsibleParty().");
				}
			}
			// Loaded rows are accepted as Unchanged and in NONE mode, so only later edits mark
			// anything for saving.
			p_dtResponsiblePartys.AcceptChanges();
			return result;
		}

		private Result LoadResponsiblePartyLog(IAccount p_objAccount, DataTable p_dtResponsiblePartyLogs)
		{
			Result result								= Result.Success;
			result										+= p_objAccount.ResponsiblePartyLogAccountKey.SetOrderBy
				("EffectiveDate", OrderByDirection.DESCENDING, "ResponsiblePartyLogKey", OrderByDirection.DESCENDING);
			result										+= p_objAccount.ResponsiblePartyLogAccountKey.Load();
			// The collection is used before this check, so the check does not protect the Load
			// call above.
			if (p_objAccount.ResponsiblePartyLogAccountKey != null)
			{
				DataRow dr;
				foreach (IResponsiblePartyLog objResponsiblePartyLog in p_objAccount.ResponsiblePartyLogAccountKey)
				{
					dr = p_dtResponsiblePartyLogs.NewRow();
					result									+= this.FillResponsiblePartyLog(ref dr,
						objResponsiblePartyLog.ResponsiblePartyLogKey, objResponsiblePartyLog.Identity.IdentityKey,
						objResponsiblePartyLog.ResponsibleParty.ResponsiblePartyKey,
						objResponsiblePartyLog.EffectiveDate,
						objResponsiblePartyLog.ExpireDate,
						Converter.CastToString(AccountContactMode.NONE));
					if (!result.IsSuccess)
					{
						break;
					}
					try
					{
						p_dtResponsiblePartyLogs.Rows.Add(dr);
					}
					catch
					{
						result								+= new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.ERROR, "Unable to load the ResponsiblePartyLogs DataTable in LoadResponsiblePartyLog().");
					}
				}
			}
			p_dtResponsiblePartyLogs.AcceptChanges();
			return result;
		}
		
		/// <summary>
		/// LoadByKey runs first so that the values from the row afterwards overwrite what was
		/// loaded. Reversing this order would discard the user's edits. A new party's temporary
		/// negative key finds no stored row, and the save then inserts it.
		/// </summary>
		private Result SynchronizeResponsibleParty(ref IResponsibleParty p_objResponsibleParty, DataRow p_drResponsibleParty)
		{
			Result result								= Result.Success;
			try
			{
				if (p_drResponsibleParty["gcResponsiblePartyKey"] != DBNull.Value)
				{
					p_objResponsibleParty.ResponsiblePartyKey= Converter.CastToInt(p_drResponsibleParty["gcResponsiblePartyKey"]);
					result							+= p_objResponsibleParty.LoadByKey();
				}

				if (p_drResponsibleParty["gcAccountKey"] != DBNull.Value)
				{
					p_objResponsibleParty.Account.AccountKey = Converter.CastToInt(p_drResponsibleParty["gcAccountKey"]);
				}
				if (p_drResponsibleParty["gcResponsibleParty"] != DBNull.Value)
				{
					p_objResponsibleParty.ResponsibleParty	= Converter.CastToString(p_drResponsibleParty["gcResponsibleParty"]);
				}
				if (p_drResponsibleParty["gcEffectiveDate"] != DBNull.Value)
				{
					p_objResponsibleParty.EffectiveDate = Convert.ToDateTime(p_drResponsibleParty["gcEffectiveDate"]);
				}

				// The mode text must parse to an AccountContactMode name. Otherwise the exception
				// is caught and turned into an error result.
				p_objResponsibleParty.Action		= (AccountContactMode) Enum.Parse
					(typeof(AccountContactMode),Converter.CastToString(p_drResponsibleParty["gcResponsiblePartyMode"]));
			}
			catch
			{
				result									+= new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.ERROR, "Unable to synchronize ResponsibleParty component with ResponsibleParty DataRow in SynchronizeResponsibleParty().");
			}
			return result;
		}

		/// <summary>
		/// Works the same way as SynchronizeResponsibleParty: stored logs are loaded by key first
		/// and then overwritten with the row's values. gcExpireDate is not copied to the component
		/// here.
		/// </summary>
		private Result SynchronizeResponsiblePartyLog(ref IResponsiblePartyLog p_objResponsiblePartyLog, DataRow p_drResponsiblePartyLog)
		{
			Result result								= Result.Success;
			try
			{
				if (p_drResponsiblePartyLog["gcResponsiblePartyLogKey"] != DBNull.Value)
				{
 					p_objResponsiblePartyLog.ResponsiblePartyLogKey= Converter.CastToInt(p_drResponsiblePartyLog["gcResponsiblePartyLogKey"]);
					result							+= p_objResponsiblePartyLog.LoadByKey();
 				}
				if (p_drResponsiblePartyLog["gcResponsiblePartyKey"] != DBNull.Value)
				{
					p_objResponsiblePartyLog.ResponsibleParty.ResponsiblePartyKey	= Converter.CastToInt(p_drResponsiblePartyLog["gcResponsiblePartyKey"]);
				}
				if (p_drResponsiblePartyLog["gcContactIdentityKey"] != DBNull.Value)
				{
					p_objResponsiblePartyLog.Identity.IdentityKey					= Converter.CastToInt(p_drResponsiblePartyLog["gcContactIdentityKey"]);
				}
				if (p_drResponsiblePartyLog["gcAccountKey"] != DBNull.Value)
				{
					p_objResponsiblePartyLog.ACCOUNT.AccountKey	= Converter.CastToInt(p_drResponsiblePartyLog["gcAccountKey"]);
				}
				if (p_drResponsiblePartyLog["gcEffectiveDate"] != DBNull.Value)
				{
					p_objResponsiblePartyLog.EffectiveDate		= (DateTime) p_drResponsiblePartyLog["gcEffectiveDate"]; 
				}
				p_objResponsiblePartyLog.Action				= (AccountContactMode)
					Enum.Parse(typeof(AccountContactMode),
					Converter.CastToString(p_drResponsiblePartyLog["gcResponsiblePartyLogMode"]));
			}
			catch
			{
				result									+= new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.ERROR, "Unable to synchronize ResponsibleParty component with ResponsibleParty DataRow in SynchronizeResponsibleParty().");
			}
			return result;
		}
		#endregion " Response Parties "

		#endregion " private methods "
	}
}
