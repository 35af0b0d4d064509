/*
 * Keeps an account's responsible parties and send-bill-to records in in-memory DataTables and
 * moves them between those tables, the account's component collections and the screen.
 * SynchronizeResponsiblePartys rebuilds the account's party collection, with the log entries under
 * each party, from the two party tables. UpdateResponsibleParty edits one party row and reconciles
 * its log rows against a list of contact keys held in applet state. The send-bill-to methods build
 * the table schema, load it from the account, add and delete rows, and render each row as a line
 * of labels. Most edits are followed at once by AcceptChanges, so row state is committed straight
 * away and the party tables carry their pending change in a mode column instead.
 */
using System;
using System.Data;
using System.Text;
using System.Web.UI;
using System.Collections;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Resources;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Billing
{
	#region AccountContactsMainApplet
	
	public partial class ManageAccountContactsApplet : ChildVisualApplet
	{
		#region Responsible Parties (internal methods)
		
		/// <summary>
		/// Empties the account's ResponsibleStrings collection, then builds one IResponsibleParty
		/// component per party row and gives each the log components whose gcResponsiblePartyKey
		/// matches that row. Results from every step are summed with +=, and the loop stops after
		/// the first party whose processing leaves the summed result unsuccessful. The account is
		/// changed in place.
		/// </summary>
		private Result SynchronizeResponsiblePartys(
			ref IAccount p_objAccount,
			DataTable p_dtResponsiblePartys,
			DataTable p_dtResponsiblePartyLogs)
		{
			// Declarations
			Result objResult = Result.Success;
			
			// Clear the ResponsiblePartyCollection
			if (p_objAccount.ResponsibleStrings != null)
				objResult += p_objAccount.ResponsibleStrings.Clear();
			
			// If the clear did not succeed, no components are added and a second error explaining
			// the failed clear is appended.
			if (objResult.IsSuccess)
			{
				// Add Components to the ResponsiblePartyCollection
				DataRow[] rowChildren;
				IResponsibleParty objResponsibleParty;
				foreach (DataRow row in p_dtResponsiblePartys.Rows)
				{
					// The as cast gives null when the created component is not an
					// IResponsibleParty, and that case is reported in the else branch.
					objResponsibleParty = this.NewComponent(m_RESPONSIBLEPARTYMoniker, this.CurrentUser)
						as IResponsibleParty;
				
					if (objResponsibleParty != null)
					{
						// Fill the ResponsibleParty Component
						objResult += SynchronizeResponsibleParty(ref objResponsibleParty, row);
						
						if (objResult.IsSuccess)
						{
							// Fill the ResponsiblePartyLog Collection
							objResult += objResponsibleParty.ResponsiblePartyLogResponsiblePartyKey.Clear();
							// The filter is built by concatenating the integer key, so a key of 42
							// gives "gcResponsiblePartyKey = 42".
							rowChildren = p_dtResponsiblePartyLogs.Select(
								"gcResponsiblePartyKey = "
									+ Converter.CastToInt(row["gcResponsiblePartyKey"])
								);
							
							IResponsiblePartyLog objResponsiblePartyLog;
							foreach (DataRow childRow in rowChildren)
							{
								objResponsiblePartyLog = this.NewComponent(m_RESPONSIBLEPARTYLOGMoniker, this.CurrentUser)
									as IResponsiblePartyLog;
								
								// Fill the ResponsiblePartyLog Component
								objResult += SynchronizeResponsiblePartyLog(ref objResponsiblePartyLog, childRow);
								
								// The log is added whatever its own fill returned. A failure shows
								// up in the summed result and ends the outer loop once this party
								// is done.
								objResult += objResponsibleParty.ResponsiblePartyLogResponsiblePartyKey.Add(objResponsiblePartyLog);
							}
						}
						
						// The party is added to the account even when its own fill or a log fill
						// failed. The break below then stops any further parties.
						objResult += p_objAccount.ResponsibleStrings.Add(objResponsibleParty);
					}
					else
					{
						objResult += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error,
							"Unable to create ResponsibleParty component in SynchronizeResponsiblePartys().");
					}
					
					if (!objResult.IsSuccess) break;
				}
			}
			else
			{
				objResult += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, 
					"Unable to clear the ResponsibleParty collection in SynchronizeResponsiblePartys().");
			}
			
			return objResult;
		}
		
		/// <summary>
		/// Looks up a party row by its ID. A row still in mode New is dropped together with its
		/// logs and added again with the new values. Any other row is refilled as Modified, and its
		/// logs are reconciled against the preview contact keys held in state. An ID that is not
		/// found returns success and changes nothing.
		/// </summary>
		private Result UpdateResponsibleParty(
			int p_iResponsiblePartyID,
			DataTable p_dtResponsiblePartys,
			DataTable p_dtResponsiblePartyLogs,
			string p_sResponsibleParty,
			DateTime p_dEffectiveDate)
		{
			// Declarations
			Result objResult = Result.Success;
			
			DataRow row = p_dtResponsiblePartys.Rows.Find(p_iResponsiblePartyID);
			// The key falls back to NullDefault.IntDefault when no row is found, but it is only
			// used inside the row != null branch.
			int iResponsiblePartyKey = row != null
				? Converter.CastToInt(row["gcResponsiblePartyKey"])
				: NullDefault.IntDefault;
			
			if (row != null)
			{
				DataRow[] rows;
				DataRow childRow;

				// Determine whether to delete the parent record or mark it as modifed and
				// cascade modes down to the child records
				if (row["gcResponsiblePartyMode"].Equals(
					Converter.CastToString(AccountContactMode.New)))
				{
					// Collects the log rows tied to this never-saved party so that they go away
					// with it.
					rows = p_dtResponsiblePartyLogs.Select(
						"gcResponsiblePartyKey = "
							+ Converter.CastToInt(row["gcResponsiblePartyID"])
						);
					
					foreach (DataRow childDeleteRow in rows)
					{
						// Re-fetches each matching log by its primary key before deleting it.
						childRow = p_dtResponsiblePartyLogs.Rows.Find(childDeleteRow["gcResponsiblePartyLogID"]);
						childRow.Delete();
					}
					
					// Delete the parent record
					row.Delete();
					
					// Commit the deletes
					p_dtResponsiblePartyLogs.AcceptChanges();
					// Because these rows were already committed, Delete only marks them, and
					// AcceptChanges is what removes them from the tables. AddResponsibleParty then
					// adds a fresh row instead of reviving the old one.
					p_dtResponsiblePartys.AcceptChanges();
					
					// Add back ResponsibleParty components for the parent record
					objResult += AddResponsibleParty(p_dtResponsiblePartys, 
						p_dtResponsiblePartyLogs, p_sResponsibleParty, p_dEffectiveDate);
				}
				else
				{
					// Update the parent record
					row.BeginEdit();
					
					// The existing key is kept and the mode becomes Modified. The edit is ended
					// and committed only if the fill succeeded.
					objResult += FillResponsibleParty(ref row, iResponsiblePartyKey, 
						p_sResponsibleParty, p_dEffectiveDate,
						Converter.CastToString(AccountContactMode.Modified));
					
					if (objResult.IsSuccess)
					{
						row.EndEdit();
						p_dtResponsiblePartys.AcceptChanges();
					}
					
					// Retrieve any contact preview records
					ArrayList lstPreview = (ArrayList) this.GetStateValue(m_SVContactIdentityKeyPreview);
					
					// Cascade the mode logic out to the child
					rows = p_dtResponsiblePartyLogs.Select(
						"gcResponsiblePartyKey = "
							+ Converter.CastToInt(row["gcResponsiblePartyKey"])
						);

					// Declarations
					int iContactIdentityKeyPreview = NullDefault.IntDefault;
					int iIndex = NullDefault.IntDefault;
					
					foreach (DataRow childUpdateRow in rows)
					{
						// ArrayList.IndexOf compares with Equals, so the boxed row value must
						// match a list entry in both type and value. A boxed int 7 matches a boxed
						// int 7, but a boxed long 7 does not.
						iIndex = lstPreview.IndexOf(
							childUpdateRow["gcContactIdentityKey"]);
						
						childRow = p_dtResponsiblePartyLogs.Rows.Find(childUpdateRow["gcResponsiblePartyLogID"]);
						childRow.BeginEdit();
						
						// A contact that is still in the preview list keeps its log row, which is
						// marked Modified.
						if (iIndex > -1)
						{
							objResult += FillResponsiblePartyLog(ref childRow,
								Converter.CastToInt(childUpdateRow["gcResponsiblePartyLogKey"]),
								Converter.CastToInt(lstPreview[iIndex]),
								iResponsiblePartyKey, p_dEffectiveDate,
								NullDefault.DateTimeDefault,
								Converter.CastToString(AccountContactMode.Modified));

							// Removing the matched key means that, after this loop, the list holds
							// only contacts that have no log row yet.
							lstPreview.RemoveAt(iIndex);
						}
						else
						{
							// Set the mode to delted
							if (childRow["gcResponsiblePartyLogMode"]
								.Equals(Converter.CastToString(AccountContactMode.New)))
							{
								// A log row still in mode New has never been saved, so it is
								// removed instead of being marked Deleted. childUpdateRow and
								// childRow are the same row, found by ID.
								childUpdateRow.Delete();
							}
							else
							{
								// A log row that was saved before and whose contact is no longer
								// in the preview list is kept but marked Deleted.
								objResult += FillResponsiblePartyLog(ref childRow,
									Converter.CastToInt(childUpdateRow["gcResponsiblePartyLogKey"]),
									Converter.CastToInt(childUpdateRow["gcContactIdentityKey"]),
									iResponsiblePartyKey, p_dEffectiveDate,
									NullDefault.DateTimeDefault,
									Converter.CastToString(AccountContactMode.Deleted));
							}
						}
						
						childRow.EndEdit();
						// Commits each child as it is processed, which also removes the rows
						// deleted above.
						p_dtResponsiblePartyLogs.AcceptChanges();
					}
					
					// Any keys still in the list are contacts that are new to this party, and each
					// one gets a new log row in mode New.
					if (lstPreview.Count > 0)
					{
						foreach (object oCIKPreview in lstPreview)
						{
							// Add new ResponsiblePartyLog
							childRow = p_dtResponsiblePartyLogs.NewRow();
							
							iContactIdentityKeyPreview = Converter.CastToInt(oCIKPreview);
							
							// A failed fill is reported, and its row is not added.
							objResult += FillResponsiblePartyLog(ref childRow,
								NullDefault.IntDefault,
								iContactIdentityKeyPreview,
								iResponsiblePartyKey, p_dEffectiveDate,
								NullDefault.DateTimeDefault,
								Converter.CastToString(AccountContactMode.New));
							
							// objResult sums results across the whole method, so an earlier
							// failure also keeps later rows out.
							if (objResult.IsSuccess)
								p_dtResponsiblePartyLogs.Rows.Add(childRow);
						}
					}
					
					// Commit the child changes
					p_dtResponsiblePartyLogs.AcceptChanges();
					
					// Clears the preview list so that a later update does not reuse these contact
					// keys.
					this.ClearStateValue(m_SVContactIdentityKeyPreview);
				}
			}
			
			return objResult;
		}
		
		#endregion

		#region Send Bill Tos (internal methods)
				
		/// <summary>
		/// Builds a send-bill-to row from the given lines and date plus the contact's regular and
		/// seasonal address. The row is added only when both fills succeed. Its gcSendBillToID is
		/// assigned by the autoincrement column when NewRow is called.
		/// </summary>
		private Result AddSendBillTo(DataTable p_dtSendBillTos, string p_sSendToLine1, string p_sSendToLine2,
			DateTime p_dEffectiveDate, IContact p_objContact)
		{
			// Declarations
			Result objResult = Result.Success;
			
			DataRow row = p_dtSendBillTos.NewRow();
			
			// Fill in the SendBillTo record
			objResult += FillSendBillTo(ref row, p_sSendToLine1, p_sSendToLine2, p_dEffectiveDate);
			
			// Fill in the Address record
			if (objResult.IsSuccess)
			{
				objResult += FillSendBillToAddress(
					ref row, p_objContact.ContactKey,
					p_objContact.AddressLine1, p_objContact.AddressLine2,
					p_objContact.City, p_objContact.State,
					p_objContact.Country, p_objContact.PostalCode,
					p_objContact.SeasonalAddressLine1, p_objContact.SeasonalAddressLine2,
					p_objContact.SeasonalCity, p_objContact.SeasonalState,
					p_objContact.SeasonalCountry, p_objContact.SeasonalPostalCode,
					p_objContact.SeasonalEffectiveFrom, p_objContact.SeasonalEffectiveTo);
			}
			
			// Add the Row to the SendBillTo table
			if (objResult.IsSuccess)
			{
				// Inserting at index 0 puts the new entry above the loaded rows, which
				// LoadSendBillTo reads in descending EffectiveDate order.
				p_dtSendBillTos.Rows.InsertAt(row, 0);
				p_dtSendBillTos.AcceptChanges();
			}
				
			return objResult;
		}
		
		/// <summary>
		/// Creates the empty send-bill-to table, with ID, account, send-to, address and
		/// seasonal-address columns. The out table is always assigned. Any exception raised while
		/// adding columns or setting the key becomes a FAILEDOperation result carrying the
		/// exception text.
		/// </summary>
		private Result CreateSendBillTo(int p_iAccountKey, out DataTable p_dtSendBillTos)
		{
			// Declarations
			Result objResult = Result.Success;
			
			p_dtSendBillTos = new DataTable(m_SENDBILLSTOS);
			
			// Prepare to make the SendBillTo ID a primary key
			DataColumn[] keys = new DataColumn[1];
			DataColumn columnID = new DataColumn("gcSendBillToID", typeof(int));
			columnID.ReadOnly = true;
			columnID.AutoIncrement = true;
			// IDs start at 1000 and rise by 1, so the first three rows get 1000, 1001 and 1002.
			columnID.AutoIncrementSeed = 1000;
			columnID.AutoIncrementStep = 1;
			columnID.Unique = true;
			keys[0] = columnID;
			
			// Prepare the default AccountKey
			DataColumn columnAccountKey = new DataColumn("gcAccountKey", typeof(int));
			// New rows get the account key through this default, so neither fill method sets
			// gcAccountKey.
			columnAccountKey.DefaultValue = p_iAccountKey;

			try
			{
				p_dtSendBillTos.Columns.Add(columnID);
				p_dtSendBillTos.Columns.Add(columnAccountKey);
				// SendBillTo
				p_dtSendBillTos.Columns.Add(new DataColumn("gcAddressContactKey", typeof(int)));
				p_dtSendBillTos.Columns.Add(new DataColumn("gcSendToLine1", typeof(string)));
				p_dtSendBillTos.Columns.Add(new DataColumn("gcSendToLine2", typeof(string)));
				p_dtSendBillTos.Columns.Add(new DataColumn("gcEffectiveDate", typeof(DateTime)));
				// Address
				p_dtSendBillTos.Columns.Add(new DataColumn("gcAddressLine1", typeof(string)));
				p_dtSendBillTos.Columns.Add(new DataColumn("gcAddressLine2", typeof(string)));
				p_dtSendBillTos.Columns.Add(new DataColumn("gcCity", typeof(string)));
				p_dtSendBillTos.Columns.Add(new DataColumn("gcState", typeof(string)));
				p_dtSendBillTos.Columns.Add(new DataColumn("gcCountry", typeof(string)));
				p_dtSendBillTos.Columns.Add(new DataColumn("gcPostalCode", typeof(string)));
				// Seasonal Address
				p_dtSendBillTos.Columns.Add(new DataColumn("gcSeasonalAddressLine1", typeof(string)));
				p_dtSendBillTos.Columns.Add(new DataColumn("gcSeasonalAddressLine2", typeof(string)));
				p_dtSendBillTos.Columns.Add(new DataColumn("gcSeasonalCity", typeof(string)));
				p_dtSendBillTos.Columns.Add(new DataColumn("gcSeasonalState", typeof(string)));
				p_dtSendBillTos.Columns.Add(new DataColumn("gcSeasonalCountry", typeof(string)));
				p_dtSendBillTos.Columns.Add(new DataColumn("gcSeasonalPostalCode", typeof(string)));
				p_dtSendBillTos.Columns.Add(new DataColumn("gcSeasonalFromDate", typeof(DateTime)));
				p_dtSendBillTos.Columns.Add(new DataColumn("gcSeasonalToDate", typeof(DateTime)));
				// The primary key on gcSendBillToID is what lets DeleteSendBillTo use Rows.Find.
				p_dtSendBillTos.PrimaryKey = keys;
				p_dtSendBillTos.AcceptChanges();
			}
			catch (Exception e)
			{
				objResult += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, e.ToString());
			}
			
			return objResult;
		}
		
		/// <summary>
		/// Deletes the row with the given ID and commits the deletion, so the row leaves the table.
		/// An unknown ID is ignored and returns success.
		/// </summary>
		private Result DeleteSendBillTo(int p_iSendBillToID, DataTable p_dtSendBillTos)
		{
			// Declarations
			Result objResult = Result.Success;
			
			DataRow row = p_dtSendBillTos.Rows.Find(p_iSendBillToID);
			if (row != null)
			{
				row.Delete();
				p_dtSendBillTos.AcceptChanges();
			}
			
			return objResult;
		}
		
		/// <summary>
		/// Renders one positioned row of seven labels for each table row: names, effective date and
		/// seasonal address, a spacer, Edit, Remove, Select Address and a trailing spacer. Each
		/// label ID ends with gcSendBillToID. An optional Add New link goes in column 1 of the row
		/// after the last one.
		/// </summary>
		private Result DisplaySendBillTo(GroupArea p_gaAccountContactsMain, DataTable p_dtSendBillTos, bool p_bDisplayAddNewLink)
		{
			// Declarations
			Result objResult = Result.Success;
			
			GroupArea gaSendBillTo = this.AddGroupArea("gaSendBillTo", "SEND BILL TO",
				"\\Billing\\Account Contacts\\32x32_SendBillsTo.gif");

			int iRow = NullDefault.IntDefault;
			StringBuilder sb;
			
			foreach (DataRow row in p_dtSendBillTos.Rows)
			{
				sb = new StringBuilder();
				
				// Declarations
				string sSendToString = NullDefault.StringDefault;
				
				// The second line and the address are added only when present, each one preceded
				// by <br>.
				objResult += BuildNameString(Converter.CastToString(row["gcSendToLine1"]), out sSendToString);
				
				if (objResult.IsSuccess)
				{
					sb = sb.Append(sSendToString);
				}
				
				// Here <br> is appended before the second name is built, so it stays even if
				// building that name fails.
				if (row["gcSendToLine2"] != DBNull.Value)
				{
					sb = sb.Append("<br>");
					
					// Declarations
					string sSendToString2 = NullDefault.StringDefault;
					
					objResult += BuildNameString(Converter.CastToString(row["gcSendToLine2"]), out sSendToString2);
					
					if (objResult.IsSuccess)
					{
						sb = sb.Append(sSendToString2);
					}
				}
				
				// Declarations
				string sContactString;
				
				objResult += BuildContactAddressString(row, out sContactString);
				
				// The address line is shown only when the built string is not empty.
				if (objResult.IsSuccess 
					&& sContactString.Length > 0)
				{
					sb = sb.Append("<br>");
					sb = sb.Append(sContactString);
				}

				// SendBillTos
				Label lblSendBillToNames = this.AddLabel("lblSendBillToNames" + Converter.CastToString(row["gcSendBillToID"]),
					Converter.CastToString(sb),
					NullDefault.StringDefault, 240);
				gaSendBillTo.PositionedControls.AddAtPosition(lblSendBillToNames, 1, iRow);

				sb = new StringBuilder();
				if (row["gcEffectiveDate"] != DBNull.Value) 
				{
					sb = sb.Append("Effective ");
					// ToShortDateString formats the date using the current culture.
					sb = sb.Append(Convert.ToDateTime(row["gcEffectiveDate"]).ToShortDateString());
				}

				// Declarations
				string sSeasonalContactString;

				objResult += BuildContactSeasonalAddressString(row, out sSeasonalContactString);

				if (objResult.IsSuccess
					&& sSeasonalContactString.Length > 0)
				{
					sb = sb.Append("<br>");
					sb = sb.Append("Seasonal ");
					sb = sb.Append(sSeasonalContactString);
				}

				Label lblSendBillToEffectiveDate = this.AddLabel("lblSendBillToEffectiveDate" + Converter.CastToString(row["gcSendBillToID"]), 
					Converter.CastToString(sb),
					NullDefault.StringDefault, 180);
				gaSendBillTo.PositionedControls.AddAtPosition(lblSendBillToEffectiveDate, 2, iRow);
				
				Label lblSendBillToBlank = this.AddLabel("lblSendBillToBlank" + Converter.CastToString(row["gcSendBillToID"]), 
					NullDefault.StringDefault,
					NullDefault.StringDefault, 130);
				gaSendBillTo.PositionedControls.AddAtPosition(lblSendBillToBlank, 3, iRow);
				
				Label lblSendBillToEdit = this.AddLabel(m_SENDBILLTOEDITLabel + Converter.CastToString(row["gcSendBillToID"]), 
					"Edit", 
					"OnClickSendBillToEdit", 21);
				gaSendBillTo.PositionedControls.AddAtPosition(lblSendBillToEdit, 4, iRow);
				
				// Declarations
				string sLabel = NullDefault.StringDefault;
				string sAction = NullDefault.StringDefault;
				
				// Remove is offered only when there is more than one row, so the last send-bill-to
				// cannot be removed from here. Otherwise an empty label with no action still fills
				// column 5.
				if (p_dtSendBillTos.Rows.Count > 1)
				{
					sLabel = "Remove";
					sAction = "OnClickSendBillToRemove";
				}
				
				Label lblSendBillToRemove = this.AddLabel(m_SENDBILLTOREMOVELabel + Converter.CastToString(row["gcSendBillToID"]), 
					sLabel, 
					sAction, 51);
				gaSendBillTo.PositionedControls.AddAtPosition(lblSendBillToRemove, 5, iRow);
				
				Label lblSendBillToSelectAddress = this.AddLabel(m_SENDBILLTOSELECTADDRESSLabel + Converter.CastToString(row["gcSendBillToID"]), 
					"Select Address", 
					"OnClickSendBillToSelectAddress", 87);
				gaSendBillTo.PositionedControls.AddAtPosition(lblSendBillToSelectAddress, 6, iRow);
				
				// A 1-wide empty label in column 7 closes each row.
				Label lblSendBillToCol7 = this.AddLabel("lblSendBillToCol7" + Converter.CastToString(row["gcSendBillToID"]), 
					NullDefault.StringDefault,
					NullDefault.StringDefault, 1);
				gaSendBillTo.PositionedControls.AddAtPosition(lblSendBillToCol7, 7, iRow);

				iRow++;
			}
			
			if (p_bDisplayAddNewLink)
			{		
				Label lblSendBillToAddNew = this.AddLabel("lblSendBillToAddNew", "Add New", "OnClickSendBillToAddNew", 50);
				gaSendBillTo.PositionedControls.AddAtPosition(lblSendBillToAddNew, 1, iRow);
			}

			// objResult sums the results of every row, so any failed string build leaves out the
			// whole group area, although its labels have already been created.
			if (objResult.IsSuccess)
			{
				p_gaAccountContactsMain.PositionedControls.Add(gaSendBillTo);
			}
			
			return objResult;
		}
		
		/// <summary>
		/// Writes the send-to lines and the effective date into the row. Values equal to the
		/// NullDefault sentinels are stored as DBNull, which is what DisplaySendBillTo tests for.
		/// Any exception, such as a missing column, becomes an error result.
		/// </summary>
		private Result FillSendBillTo(ref DataRow p_drSendBillTo, string p_sSendToLine1,
			string p_sSendToLine2, DateTime p_dEffectiveDate)
		{
			// Declarations
			Result objResult = Result.Success;
			
			try
			{
				// Fill in the SendBillTo record
				if (p_sSendToLine1 != NullDefault.StringDefault)
					p_drSendBillTo["gcSendToLine1"] = p_sSendToLine1;
				else
					p_drSendBillTo["gcSendToLine1"] = DBNull.Value;
				
				if (p_sSendToLine2 != NullDefault.StringDefault)
					p_drSendBillTo["gcSendToLine2"] = p_sSendToLine2;
				else
					p_drSendBillTo["gcSendToLine2"] = DBNull.Value;
				
				if (p_dEffectiveDate != NullDefault.DateTimeDefault)
					p_drSendBillTo["gcEffectiveDate"] = p_dEffectiveDate;
				else
					p_drSendBillTo["gcEffectiveDate"] = DBNull.Value;
			}
			catch
			{
				objResult += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error,
					"Unable to fill the SendBillTo DataRow in FillSendBillTo().");
			}

			return objResult;
		}

		/// <summary>
		/// Writes the address contact key and the regular and seasonal address fields into the row.
		/// A value equal to its NullDefault sentinel is stored as DBNull. The columns must already
		/// exist, as built by CreateSendBillTo.
		/// </summary>
		private Result FillSendBillToAddress(ref DataRow p_drSendBillTo, int p_iAddressContactKey,
			string p_sAddressLine1, string p_sAddressLine2, string p_sCity, 
			string p_sState, string p_sCountry, string p_sPostalCode,
			string p_sSeasonalAddressLine1, string p_sSeasonalAddressLine2, string p_sSeasonalCity, 
			string p_sSeasonalState, string p_sSeasonalCountry, string p_sSeasonalPostalCode,
			DateTime seasonalFromDate, DateTime seasonalToDate)
		{
			// Declarations
			Result objResult = Result.Success;
			
			try
			{
				// Fill in the Address Fields
				if (p_iAddressContactKey != NullDefault.IntDefault)
					p_drSendBillTo["gcAddressContactKey"] = p_iAddressContactKey;
				else
					p_drSendBillTo["gcAddressContactKey"] = DBNull.Value;

				if (p_sAddressLine1 != NullDefault.StringDefault)
					p_drSendBillTo["gcAddressLine1"] = p_sAddressLine1;
				else
					p_drSendBillTo["gcAddressLine1"] = DBNull.Value;

				if (p_sAddressLine2 != NullDefault.StringDefault)
					p_drSendBillTo["gcAddressLine2"] = p_sAddressLine2;
				else
					p_drSendBillTo["gcAddressLine2"] = DBNull.Value;

				if (p_sCity != NullDefault.StringDefault)
					p_drSendBillTo["gcCity"] = p_sCity;
				else
					p_drSendBillTo["gcCity"] = DBNull.Value;

				if (p_sState != NullDefault.StringDefault)
					p_drSendBillTo["gcState"] = p_sState;
				else
					p_drSendBillTo["gcState"] = DBNull.Value;

				if (p_sCountry != NullDefault.StringDefault)
					p_drSendBillTo["gcCountry"] = p_sCountry;
				else
					p_drSendBillTo["gcCountry"] = DBNull.Value;

				if (p_sPostalCode != NullDefault.StringDefault)
					p_drSendBillTo["gcPostalCode"] = p_sPostalCode;
				else
					p_drSendBillTo["gcPostalCode"] = DBNull.Value;

				// Fill in the SeasonalAddress Fields
				if (p_sSeasonalAddressLine1 != NullDefault.StringDefault)
					p_drSendBillTo["gcSeasonalAddressLine1"] = p_sSeasonalAddressLine1;
				else
					p_drSendBillTo["gcSeasonalAddressLine1"] = DBNull.Value;

				if (p_sSeasonalAddressLine2 != NullDefault.StringDefault)
					p_drSendBillTo["gcSeasonalAddressLine2"] = p_sSeasonalAddressLine2;
				else
					p_drSendBillTo["gcSeasonalAddressLine2"] = DBNull.Value;

				if (p_sSeasonalCity != NullDefault.StringDefault)
					p_drSendBillTo["gcSeasonalCity"] = p_sSeasonalCity;
				else
					p_drSendBillTo["gcSeasonalCity"] = DBNull.Value;

				if (p_sSeasonalState != NullDefault.StringDefault)
					p_drSendBillTo["gcSeasonalState"] = p_sSeasonalState;
				else
					p_drSendBillTo["gcSeasonalState"] = DBNull.Value;

				if (p_sSeasonalCountry != NullDefault.StringDefault)
					p_drSendBillTo["gcSeasonalCountry"] = p_sSeasonalCountry;
				else
					p_drSendBillTo["gcSeasonalCountry"] = DBNull.Value;

				if (p_sSeasonalPostalCode != NullDefault.StringDefault)
					p_drSendBillTo["gcSeasonalPostalCode"] = p_sSeasonalPostalCode;
				else
					p_drSendBillTo["gcSeasonalPostalCode"] = DBNull.Value;

				if (seasonalFromDate != NullDefault.DateTimeDefault)
					p_drSendBillTo["gcSeasonalFromDate"] = seasonalFromDate;
				else
					p_drSendBillTo["gcSeasonalFromDate"] = DBNull.Value;

				if (seasonalToDate != NullDefault.DateTimeDefault)
					p_drSendBillTo["gcSeasonalToDate"] = seasonalToDate;
				else
					p_drSendBillTo["gcSeasonalToDate"] = DBNull.Value;
			}
			catch
			{
				objResult += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error,
					"Unable to fill the SendBillTo DataRow in FillSendBillToAddress().");
			}

			return objResult;
		}

		/// <summary>
		/// Fills the table from the account's SendBillsStrings collection. Rows come newest first
		/// by EffectiveDate, and when dates tie the higher SendBillToKey comes first. The final
		/// AcceptChanges commits every loaded row.
		/// </summary>
		private Result LoadSendBillTo(IAccount p_objAccount, DataTable p_dtSendBillTos)
		{
			// Declarations
			Result objResult = Result.Success;

			objResult += p_objAccount.SendBillsStrings.SetOrderBy(
				"EffectiveDate", OrderByDirection.Descending,
				"SendBillToKey", OrderByDirection.Descending);

			// Load the SendBillTos
			objResult += p_objAccount.SendBillsStrings.Load();

			foreach (ISendBillTo send in p_objAccount.SendBillsStrings)
			{
				DataRow row = p_dtSendBillTos.NewRow();

				// Fill in the SendBillTo
				objResult += FillSendBillTo(ref row, send.SendToLine1, send.SendToLine2, send.EffectiveDate);

				// Fill in Address
				if (objResult.IsSuccess)
				{
					// send.AddressContact is dereferenced to get the contact key, so every loaded
					// send-bill-to needs an address contact.
					objResult += FillSendBillToAddress(
						ref row, send.AddressContact.ContactKey,
						send.AddressLine1, send.AddressLine2,
						send.City, send.State, send.Country, send.PostalCode,
						send.SeasonalAddressLine1, send.SeasonalAddressLine2,
						send.SeasonalCity, send.SeasonalState, send.SeasonalCountry, send.SeasonalPostalCode,
						send.SeasonalEffectiveFrom,
						send.SeasonalEffectiveTo);
				}

				// A failed fill stops the load before that row is added, so earlier rows stay in
				// the table.
				if (!objResult.IsSuccess) break;

				try
				{	
					// A failure to add the row is recorded, but the loop does not stop for it.
					p_dtSendBillTos.Rows.Add(row);
				}
				catch
				{
					objResult += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error,
						"Unable to load the SendBillTos DataTable in LoadSendBillTo().");
				}
			}

			p_dtSendBillTos.AcceptChanges();
			
			return objResult;
		}

		#endregion
	}
	#endregion
}
