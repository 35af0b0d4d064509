using System;
using System.ComponentModel;
using System.Data;
using System.Text;
using System.Web;
using System.Web.UI;

using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.Resources;
using Welririx.Core;

namespace Welririx.Billing
{
	public partial class ManageAccountContactsApplet : ChildVisualApplet
	{
		#region Private Methods

		#region Copy Forward Methods
		
		/// <summary>
		/// Populate the Send Bill To from the information in the dataRow.
		/// </summary>
		/// <param name="p_objSendBillTo">A reference to the Send Bill To.</param>
		/// <param name="p_drSendBillTo">The datarow to use.</param>
		/// <returns>Result indicating Success or Failure.</returns>
		private Result SynchronizeSendBillTo(ref ISendBillTo p_objSendBillTo, DataRow p_drSendBillTo)
		{
			// Each column that holds DBNull is skipped, so the matching property keeps whatever
			// value the object already had rather than being cleared.
			Result result = Result.Success;

			// Any cast or conversion failure ends up in the catch below. Properties assigned
			// before the failing column stay set on the object.
			try
			{
				// Only non-null values are copied. A fresh component therefore keeps its own
				// defaults for every empty column.
				if (p_drSendBillTo["gcAccountKey"] != DBNull.Value)
				{
					p_objSendBillTo.Account.AccountKey = Converter.CastToInt(p_drSendBillTo["gcAccountKey"]);
				}

				if (p_drSendBillTo["gcAddressContactKey"] != DBNull.Value)
				{
					p_objSendBillTo.AddressContact.ContactKey = Converter.CastToInt(p_drSendBillTo["gcAddressContactKey"]);
				}

				if (p_drSendBillTo["gcSendToLine1"] != DBNull.Value)
				{
					p_objSendBillTo.SendToLine1 = Converter.CastToString(p_drSendBillTo["gcSendToLine1"]);
				}

				if (p_drSendBillTo["gcSendToLine2"] != DBNull.Value)
				{
					p_objSendBillTo.SendToLine2 = Converter.CastToString(p_drSendBillTo["gcSendToLine2"]);
				}

				if (p_drSendBillTo["gcEffectiveDate"] != DBNull.Value)
				{
					// Convert.ToDateTime is used for dates while Converter handles ints and
					// strings. A non-date value in the column throws and is reported as a warning.
					p_objSendBillTo.EffectiveDate = Convert.ToDateTime(p_drSendBillTo["gcEffectiveDate"]);
				}
				
				if (p_drSendBillTo["gcAddressLine1"] != DBNull.Value)
				{
					p_objSendBillTo.AddressLine1 = Converter.CastToString(p_drSendBillTo["gcAddressLine1"]);
				}
				
				if (p_drSendBillTo["gcAddressLine2"] != DBNull.Value)
				{
					p_objSendBillTo.AddressLine2 = Converter.CastToString(p_drSendBillTo["gcAddressLine2"]);
				}
				
				if (p_drSendBillTo["gcCity"] != DBNull.Value)
				{
					p_objSendBillTo.City = Converter.CastToString(p_drSendBillTo["gcCity"]);
				}
				
				if (p_drSendBillTo["gcState"] != DBNull.Value)
				{
					p_objSendBillTo.State = Converter.CastToString(p_drSendBillTo["gcState"]);
				}
				
				if (p_drSendBillTo["gcCountry"] != DBNull.Value)
				{
					p_objSendBillTo.Country = Converter.CastToString(p_drSendBillTo["gcCountry"]);
				}
				
				if (p_drSendBillTo["gcPostalCode"] != DBNull.Value)
				{
					p_objSendBillTo.PostalCode = Converter.CastToString(p_drSendBillTo["gcPostalCode"]);
				}
				
				if (p_drSendBillTo["gcSeasonalAddressLine1"] != DBNull.Value)
				{
					p_objSendBillTo.SeasonalAddressLine1 = Converter.CastToString(p_drSendBillTo["gcSeasonalAddressLine1"]);
				}

				if (p_drSendBillTo["gcSeasonalAddressLine2"] != DBNull.Value)
				{
					p_objSendBillTo.SeasonalAddressLine2 = Converter.CastToString(p_drSendBillTo["gcSeasonalAddressLine2"]);
				}
				
				if (p_drSendBillTo["gcSeasonalCity"] != DBNull.Value)
				{
					p_objSendBillTo.SeasonalCity = Converter.CastToString(p_drSendBillTo["gcSeasonalCity"]);
				}
				
				if (p_drSendBillTo["gcSeasonalState"] != DBNull.Value)
				{
					p_objSendBillTo.SeasonalState = Converter.CastToString(p_drSendBillTo["gcSeasonalState"]);
				}
				
				if (p_drSendBillTo["gcSeasonalCountry"] != DBNull.Value)
				{
					p_objSendBillTo.SeasonalCountry = Converter.CastToString(p_drSendBillTo["gcSeasonalCountry"]);
				}
				
				if (p_drSendBillTo["gcSeasonalPostalCode"] != DBNull.Value)
				{
					p_objSendBillTo.SeasonalPostalCode = Converter.CastToString(p_drSendBillTo["gcSeasonalPostalCode"]);
				}
				
				if (p_drSendBillTo["gcSeasonalFromDate"] != DBNull.Value)
				{
					p_objSendBillTo.SeasonalEffectiveFrom = Convert.ToDateTime(p_drSendBillTo["gcSeasonalFromDate"]);
				}
				
				if (p_drSendBillTo["gcSeasonalToDate"] != DBNull.Value)
				{
					p_objSendBillTo.SeasonalEffectiveTo = Convert.ToDateTime(p_drSendBillTo["gcSeasonalToDate"]);
				}
			}
			catch
			{
				// The failure is turned into a warning Result instead of being rethrown, so
				// callers must check IsSuccess to notice it.
				result = result + new Result(this, ResultID.NotSuccess_UnableToSet, ResultSeverity.Warning, "Unable to synchronize the SendBillTo Class with SendBillTo DataRow in SynchronizeSendBillTo().");
			}

			return result;
		}

		/// <summary>
		/// Synchronize the account's SendBillTos with the datatable's SendBillTo data.
		/// </summary>
		/// <param name="p_objAccount">A reference to account component to sync.</param>
		/// <param name="p_dtSendBillTos">The datatable with the SendBillTo data.</param>
		/// <returns></returns>
		private Result SynchronizeSendBillTos(ref IAccount p_objAccount, DataTable p_dtSendBillTos)
		{
			// Results are combined with +, so one failing step leaves the whole Result
			// unsuccessful for the rest of the method.
			Result result = Result.Success;

			// First we clear the SendBillTo collection.
			result = result + p_objAccount.SendBillsStrings.Clear();

			// The collection is cleared before it is rebuilt, so it ends up holding exactly the
			// table's rows. If the clear fails, nothing is added.
			if (result.IsSuccess)
			{
				// Rows are added in table order. A table with no rows leaves the account with an
				// empty collection.
				foreach (DataRow dataRow in p_dtSendBillTos.Rows)
				{
				// Every row gets a new component from the moniker. Existing objects are never
				// reused.
				ISendBillTo objSendBillTo = NewComponent(m_SENDBILLSTOMoniker, CurrentUser) as ISendBillTo;
					
					if (objSendBillTo != null)
					{
						// The component is filled from the row before it is added, so a row that
						// fails to sync is never added.
						result = result + this.SynchronizeSendBillTo(ref objSendBillTo, dataRow);

						if (result.IsSuccess)
						{
							// Add the new SendBillTo to the collection.
							result = result + p_objAccount.SendBillsStrings.Add(objSendBillTo);
						}
					}
					else
					{
						result = result + new Result(this, ResultID.NotSuccess_UnableToCreateComponent, ResultSeverity.Warning, "Unable to create AccountContact component in SynchronizeSendBillTos().");
					}

					// If the app is still on success, keep looping.
					if (!result.IsSuccess)
					{
						// Looping stops at the first failure. The collection is left holding only
						// the rows processed before it, because the clear has already happened.
						break;
					}
				}
			}
			else
			{
				result = result + new Result(this, ResultID.NotSuccess_UnableToClear, ResultSeverity.Warning, "Unable to clear the SendBillTo collection in SynchronizeSendBillTos().");
			}

			return result;
		}
		#endregion

		#region Account Update Methods

		/// <summary>
		/// Update a row of send bill toss datatable.
		/// </summary>
		/// <param name="p_iSendBillToID"></param>
		/// <param name="p_dtSendBillTos"></param>
		/// <param name="p_sSendToLine1"></param>
		/// <param name="p_sSendToLine2"></param>
		/// <param name="p_dEffectiveDate"></param>
		/// <returns></returns>
		private Result UpdateSendBillTo(int p_iSendBillToID, DataTable p_dtSendBillTos, string p_sSendToLine1, string p_sSendToLine2, DateTime p_dEffectiveDate)
		{
			// If no row has this ID, nothing changes and Success is still returned.
			Result result = Result.Success;

			// find the row to update
			DataRow dataRow = p_dtSendBillTos.Rows.Find(p_iSendBillToID);

			if (dataRow != null)
			{
				// BeginEdit holds the column changes as one edit until EndEdit commits them.
				dataRow.BeginEdit();

				// update the row
				result = result + this.FillSendBillTo(ref dataRow, p_sSendToLine1, p_sSendToLine2, p_dEffectiveDate);

				if (result.IsSuccess)
				{
					// The row and table changes below run only after a successful fill.
					dataRow.EndEdit();

					// You always want to show the row as soon as possible
					p_dtSendBillTos.AcceptChanges();
				}
			}

			return result;
		}

		/// <summary>
		/// Update a row of send bill tos datatable.
		/// </summary>
		/// <param name="p_iSendBillToID"></param>
		/// <param name="p_dtSendBillTos"></param>
		/// <param name="p_objContact"></param>
		/// <returns></returns>
		private Result UpdateSendBillToAddress(int p_iSendBillToID, DataTable p_dtSendBillTos, IContact p_objContact)
		{
			// Same pattern as UpdateSendBillTo, but only the address columns are copied from the
			// contact.
			Result result = Result.Success;

			// find the row to update
			DataRow dataRow = p_dtSendBillTos.Rows.Find(p_iSendBillToID);

			// A missing ID is silently ignored and Success is returned.
			if (dataRow != null)
			{
				dataRow.BeginEdit();

				// update the row
				result = result + this.FillSendBillToAddress(ref dataRow, 
					p_objContact.ContactKey, 
					p_objContact.AddressLine1, 
					p_objContact.AddressLine2, 
					p_objContact.City, 
					p_objContact.State, 
					p_objContact.Country, 
					p_objContact.PostalCode, 
					p_objContact.SeasonalAddressLine1, 
					p_objContact.SeasonalAddressLine2, 
					p_objContact.SeasonalCity, 
					p_objContact.SeasonalState, 
					p_objContact.SeasonalCountry, 
					p_objContact.SeasonalPostalCode, 
					p_objContact.SeasonalEffectiveFrom, 
					p_objContact.SeasonalEffectiveTo);

				if (result.IsSuccess)
				{
					dataRow.EndEdit();

					// You always want to show the row as soon as possible
					p_dtSendBillTos.AcceptChanges();
				}
			}

			return result;
		}

		/// <summary>
		/// Update the send bill to data if a row contains the same address contact.
		/// This is so that when a bill address is updated, the details
		/// send bill tos section is also updated.
		/// </summary>
		/// <param name="p_dtSendBillTos">The data table to update.</param>
		/// <param name="p_iOldAddressContact">The address contact keys to check for.</param>
		/// <param name="p_objContact">The contact that is to be verified.</param>
		/// <returns>Result indicating success or failure.</returns>
		private Result ValidateSendBillToAddress(DataTable p_dtSendBillTos, int p_iOldAddressContact, Welririx.Resources.IContact p_objContact)
		{
			Result result = Result.Success;
			
			// Every row that points at the old contact is refilled, not just the first match.
			foreach (DataRow dataRow in p_dtSendBillTos.Rows)
			{
				// Equals on the boxed cell value matches only an int cell with the same value. A
				// DBNull cell never matches.
				if (dataRow["gcAddressContactKey"].Equals(p_iOldAddressContact))
				{
					// The foreach variable cannot be passed by ref, so it is copied to a local
					// first.
					DataRow drSendBillTo = dataRow;

					// The new contact's key replaces the old one, so later calls with the old key
					// find no rows.
					result = result + this.FillSendBillToAddress(ref drSendBillTo, 
						p_objContact.ContactKey, 
						p_objContact.AddressLine1, 
						p_objContact.AddressLine2, 
						p_objContact.City, 
						p_objContact.State, 
						p_objContact.Country, 
						p_objContact.PostalCode, 
						p_objContact.SeasonalAddressLine1, 
						p_objContact.SeasonalAddressLine2, 
						p_objContact.SeasonalCity, 
						p_objContact.SeasonalState, 
						p_objContact.SeasonalCountry, 
						p_objContact.SeasonalPostalCode, 	
						p_objContact.SeasonalEffectiveFrom, 
						p_objContact.SeasonalEffectiveTo);
				}
			}
			
			// AcceptChanges runs even when no rows matched. Every row is marked unchanged
			// afterwards, so RowState cannot be used to spot edits.
			p_dtSendBillTos.AcceptChanges();

			return result;
		}
		#endregion

		#region Send Bill Copies Tos

		/// <summary>
		/// Add a datarow with the given information to the send bill copies tos datatable.
		/// </summary>
		/// <param name="p_dtSendBillCopiesTos"></param>
		/// <param name="p_sSendToLine1"></param>
		/// <param name="p_sSendToLine2"></param>
		/// <param name="p_dFromDate"></param>
		/// <param name="p_dToDate"></param>
		/// <param name="p_iSendCopiesQuantity"></param>
		/// <param name="p_objContact"></param>
		/// <returns></returns>
		private Result AddSendBillCopiesTo(DataTable p_dtSendBillCopiesTos, string p_sSendToLine1, string p_sSendToLine2, DateTime p_dFromDate, DateTime p_dToDate, int p_iSendCopiesQuantity, IContact p_objContact)
		{
			// NewRow already holds the auto-increment ID and the column defaults (account key,
			// quantity 1) before it is filled.
			Result result = Result.Success;

			// create a new row
			DataRow dataRow = p_dtSendBillCopiesTos.NewRow();

			// prepare the new row
			result = result + this.FillSendBillCopiesTo(ref dataRow, p_sSendToLine1, p_sSendToLine2, p_dFromDate, p_dToDate, p_iSendCopiesQuantity);

			// The address is filled only if the names and dates were set without error.
			if (result.IsSuccess)
			{
				result = result + this.FillSendBillCopiesToAddress(ref dataRow, 						      							         
					p_objContact.ContactKey, 
					p_objContact.AddressLine1, 
					p_objContact.AddressLine2, 
					p_objContact.City, 
					p_objContact.State, 
					p_objContact.Country, 
					p_objContact.PostalCode, 
					p_objContact.SeasonalAddressLine1, 
					p_objContact.SeasonalAddressLine2, 
					p_objContact.SeasonalCity, 
					p_objContact.SeasonalState, 
					p_objContact.SeasonalCountry, 
					p_objContact.SeasonalPostalCode, 	
					p_objContact.SeasonalEffectiveFrom, 
					p_objContact.SeasonalEffectiveTo);
			}

			// A row that fails to fill is never inserted, so the table is left unchanged.
			if (result.IsSuccess)
			{
				// insert the new row at the top
				p_dtSendBillCopiesTos.Rows.InsertAt(dataRow, 0);
	        
				// You always want to show the row as soon as possible
				p_dtSendBillCopiesTos.AcceptChanges();
			}

			return result;
		}

		/// <summary>
		/// Create a Send Bill Copies To table to work with.
		/// </summary>
		/// <param name="p_iAccountKey">The account key used as the default for the account column.</param>
		/// <param name="p_dtSendBillCopiesTos">The DataTable is used to work with the Send Bill Copies Tos.</param>
		private Result CreateSendBillCopiesTo(int p_iAccountKey, out DataTable p_dtSendBillCopiesTos)
		{
			// The out table is assigned before the try, so callers get a table object even when
			// adding columns fails.
			Result result = Result.Success;

			// create the table object which is needed to work with tables
			p_dtSendBillCopiesTos = new DataTable(m_SENDCOPIESTOS);
            
			// Define and setup the primary key columns
			DataColumn[] primaryKeyColumns = new DataColumn[1];

			// Create the primary key column
			DataColumn colID = new DataColumn("gcSendBillCopiesToID", typeof(int));

			// The ID comes only from auto-increment and cannot be set by callers.
			colID.ReadOnly = true;
			colID.AutoIncrement = true;
			// The first row gets ID 1000, the next 1001, and so on. The ID is used as a suffix in
			// control names on the page.
			colID.AutoIncrementSeed = 1000;
			colID.AutoIncrementStep = 1;
			// A unique ID keeps the per-row label names distinct.
			colID.Unique = true;

			primaryKeyColumns[0] = colID;
            
			DataColumn colAccountKey = new DataColumn("gcAccountKey", typeof(int));
            
			// Each new row gets this account key unless it is overwritten.
			colAccountKey.DefaultValue = p_iAccountKey;

			// used in Add to set a default value
			DataColumn colCopiesQuantity = new DataColumn("gcSendCopiesQuantity", typeof(int));

			// The quantity starts at 1. FillSendBillCopiesTo leaves it alone when handed
			// NullDefault.IntDefault.
			colCopiesQuantity.DefaultValue = 1;

			try
			{
				// Column names must match those read by the fill, display and address-building
				// methods.
				p_dtSendBillCopiesTos.Columns.Add(colID); // SendBillCopiesToID
				p_dtSendBillCopiesTos.Columns.Add(colAccountKey); // Account ID
				p_dtSendBillCopiesTos.Columns.Add(new DataColumn("gcAddressContactKey", typeof(int))); // AddressContact ID
				p_dtSendBillCopiesTos.Columns.Add(new DataColumn("gcSendToLine1", typeof(string)));
				p_dtSendBillCopiesTos.Columns.Add(new DataColumn("gcSendToLine2", typeof(string)));
				p_dtSendBillCopiesTos.Columns.Add(new DataColumn("gcFromDate", typeof(DateTime)));
				p_dtSendBillCopiesTos.Columns.Add(new DataColumn("gcToDate", typeof(DateTime)));
				p_dtSendBillCopiesTos.Columns.Add(colCopiesQuantity);
				p_dtSendBillCopiesTos.Columns.Add(new DataColumn("gcAddressLine1", typeof(string)));
				p_dtSendBillCopiesTos.Columns.Add(new DataColumn("gcAddressLine2", typeof(string)));
				p_dtSendBillCopiesTos.Columns.Add(new DataColumn("gcCity", typeof(string)));
				p_dtSendBillCopiesTos.Columns.Add(new DataColumn("gcState", typeof(string)));
				p_dtSendBillCopiesTos.Columns.Add(new DataColumn("gcCountry", typeof(string)));
				p_dtSendBillCopiesTos.Columns.Add(new DataColumn("gcPostalCode", typeof(string)));
				p_dtSendBillCopiesTos.Columns.Add(new DataColumn("gcSeasonalAddressLine1", typeof(string)));
				p_dtSendBillCopiesTos.Columns.Add(new DataColumn("gcSeasonalAddressLine2", typeof(string)));
				p_dtSendBillCopiesTos.Columns.Add(new DataColumn("gcSeasonalCity", typeof(string)));
				p_dtSendBillCopiesTos.Columns.Add(new DataColumn("gcSeasonalState", typeof(string)));
				p_dtSendBillCopiesTos.Columns.Add(new DataColumn("gcSeasonalCountry", typeof(string)));
				p_dtSendBillCopiesTos.Columns.Add(new DataColumn("gcSeasonalPostalCode", typeof(string)));
				p_dtSendBillCopiesTos.Columns.Add(new DataColumn("gcSeasonalFromDate", typeof(DateTime)));
				p_dtSendBillCopiesTos.Columns.Add(new DataColumn("gcSeasonalToDate", typeof(DateTime)));
			
				//Set the Primary Key column.
				p_dtSendBillCopiesTos.PrimaryKey = primaryKeyColumns;
				// The primary key is set after the columns are added. Rows.Find in the update and
				// delete methods depends on it.
				p_dtSendBillCopiesTos.AcceptChanges();
			}
			catch
			{
				result = result + new Result(this, ResultID.NotSuccess_UnableToCreateDataTable, ResultSeverity.Warning, "Unable to create SendBillCopiesTos DataTable in CreateSendBillCopiesTo().");
			}

			return result;
		}

		/// <summary>
		/// Delete a row from the send bill copies tos datatable.
		/// </summary>
		/// <param name="p_iSendBillCopiesToID">The Send Bill Copies Tos ID to delete.</param>
		/// <param name="p_dtSendBillCopiesTos">The datatable delete the Send Bill Copies Tos from.</param>
		/// <returns></returns>
		private Result DeleteSendBillCopiesTo(int p_iSendBillCopiesToID, DataTable p_dtSendBillCopiesTos)
		{
			// A missing ID changes nothing and still returns Success.
			Result result = Result.Success;

			// Find the row to delete
			DataRow dataRow = p_dtSendBillCopiesTos.Rows.Find(p_iSendBillCopiesToID);

			if (dataRow != null)
			{
				// For a row that has been accepted, Delete followed by AcceptChanges removes it
				// from Rows entirely, so later Find calls return null for this ID.
				dataRow.Delete();
			
				// You always want to show the row as soon as possible
				p_dtSendBillCopiesTos.AcceptChanges();
			}

			return result;
		}

		/// <summary>
		/// Display the Send Bill Copies Tos in the
		/// given group area using the given datatable.
		/// </summary>
		/// <param name="p_gaAccountContactsMain">The containing group area</param>
		/// <param name="p_dtSendBillCopiesTos">The datatable to use.</param>
		/// <returns></returns>
		private Result DisplaySendBillCopiesTo(GroupArea p_gaAccountContactsMain, DataTable p_dtSendBillCopiesTos, bool p_bDisplayAddNewLink)
		{
			// Results add up across rows, so after a failure the later IsSuccess checks skip their
			// text.
			Result result = Result.Success;

			// create a new group area
			GroupArea gaSendBillCopiesTo = this.AddGroupArea("gaSendBillCopiesTo", "SEND BILL COPIES TO", @"\Billing\Account Contacts\32x32_SendCopiesTo.gif");

			// 0 based row tracking variable
			int iRow = NullDefault.IntDefault;
    
			// build the text to display in the panel
			foreach (DataRow dataRow in p_dtSendBillCopiesTos.Rows)
			{
				StringBuilder sbNames = new StringBuilder("");
                
				string sNames = NullDefault.StringDefault;
				// SendToLine1 is always shown. SendToLine2 is added below it only when it is not
				// DBNull.
				result = result + this.BuildNameString(Converter.CastToString(dataRow["gcSendToLine1"]), out sNames);
            
				if (result.IsSuccess)
				{
					sbNames = sbNames.Append(sNames);
				}

				if (dataRow["gcSendToLine2"] != System.DBNull.Value)
				{
					sbNames = sbNames.Append("<br>");

					sNames = NullDefault.StringDefault;
					result = result + this.BuildNameString(Converter.CastToString(dataRow["gcSendToLine2"]), out sNames);
            
					if (result.IsSuccess)
					{
						sbNames = sbNames.Append(sNames);
					}
				}

				string sAddress = NullDefault.StringDefault;
				// The address line is added only when the sbNames succeeds and returns non-empty
				// text.
				result = result + this.BuildContactAddressString(dataRow, out sAddress);

				if (result.IsSuccess && sAddress.Length > 0)
				{
					sbNames = sbNames.Append("<br>");
					sbNames = sbNames.Append(sAddress);
				}
				
				// Name
				Label lblSendBillCopiesToNames = AddLabel("lblSendBillCopiesToNames" + Converter.CastToString(dataRow["gcSendBillCopiesToID"]), Converter.CastToString(sbNames), NullDefault.StringDefault, 240);
				// Add the Send bill copies to name to the control
				gaSendBillCopiesTo.PositionedControls.AddAtPosition(lblSendBillCopiesToNames, 1, iRow);

				// effective date
				StringBuilder sbEffectiveDate = new StringBuilder("");
            
				// Dates appear only when a from date exists. A to date without a from date shows
				// nothing, for example "Effective 1/5/2020 To 2/5/2020".
				if (dataRow["gcFromDate"] != System.DBNull.Value)
				{
					sbEffectiveDate = sbEffectiveDate.Append("Effective ");
					sbEffectiveDate = sbEffectiveDate.Append(Convert.ToDateTime(dataRow["gcFromDate"]).ToShortDateString());

					if (dataRow["gcToDate"] != System.DBNull.Value)
					{
						sbEffectiveDate = sbEffectiveDate.Append(" To ");
						sbEffectiveDate = sbEffectiveDate.Append(Convert.ToDateTime(dataRow["gcToDate"]).ToShortDateString());
					}
				}
                
				string sSeasonalAddress = NullDefault.StringDefault;
				result = result + this.BuildContactSeasonalAddressString(dataRow, out sSeasonalAddress);
            
				if (result.IsSuccess && sSeasonalAddress.Length > 0)
				{
					sbEffectiveDate = sbEffectiveDate.Append("<br>");
					sbEffectiveDate = sbEffectiveDate.Append("Seasonal ");
					sbEffectiveDate = sbEffectiveDate.Append(sSeasonalAddress);
				}

				Label lblSendBillCopiesToEffectiveDate = AddLabel("lblSendBillCopiesToEffectiveDate" + Converter.CastToString(dataRow["gcSendBillCopiesToID"]), Converter.CastToString(sbEffectiveDate), NullDefault.StringDefault, 180);
				// Add the effective date to the control
				gaSendBillCopiesTo.PositionedControls.AddAtPosition(lblSendBillCopiesToEffectiveDate, 2, iRow);

				StringBuilder sbQuantity = new StringBuilder();
            
				// A DBNull quantity leaves this label empty.
				if (dataRow["gcSendCopiesQuantity"] != System.DBNull.Value)
				{
					sbQuantity = sbQuantity.Append("(");
					sbQuantity = sbQuantity.Append(dataRow["gcSendCopiesQuantity"]);
                
					// A quantity of 1 reads "(1 Copy Requested)". Any other value, such as 3,
					// reads "(3 Copies Requested)".
					if (Converter.CastToInt(dataRow["gcSendCopiesQuantity"]) == 1)
					{
						sbQuantity = sbQuantity.Append(" Copy Requested)");
					}
					else 
					{
						sbQuantity = sbQuantity.Append(" Copies Requested)");
					}
				}

				Label lblSendBillCopiesToQuantity = AddLabel("lblSendBillCopiesToQuantity" + Converter.CastToString(dataRow["gcSendBillCopiesToID"]), Converter.CastToString(sbQuantity), NullDefault.StringDefault, 130);
				// Add the copies quantity td to the control
				gaSendBillCopiesTo.PositionedControls.AddAtPosition(lblSendBillCopiesToQuantity, 3, iRow);

				// Add the Edit label
				Label lblSendBillCopiesToEdit = AddLabel(m_SENDBILLCOPIESTOEDITLabel + Converter.CastToString(dataRow["gcSendBillCopiesToID"]), "Edit", "OnClickSendBillCopiesToEdit", 21);
				// House the edit label in a span
				gaSendBillCopiesTo.PositionedControls.AddAtPosition(lblSendBillCopiesToEdit, 4, iRow);
			
				#region Remove
				//Add the Remove label
				string removeText = NullDefault.StringDefault;
				string removeEvent = NullDefault.StringDefault;
	
				// Remove is offered only when there is more than one row, so this link can never
				// empty the list. With a single row the label has no text and no event.
				if (p_dtSendBillCopiesTos.Rows.Count > 1)
				{
					removeText = "Remove";
					removeEvent = "OnClickSendBillCopiesToRemove";
				}
	            
				// The label is still added with an empty text so the column positions stay
				// aligned.
				Label lblSendBillCopiesToRemove = AddLabel(m_SENDBILLCOPIESTOREMOVELabel + Converter.CastToString(dataRow["gcSendBillCopiesToID"]), removeText, removeEvent, 51);
				// House the remove label in a span
				gaSendBillCopiesTo.PositionedControls.AddAtPosition(lblSendBillCopiesToRemove, 5, iRow);
				#endregion
				
				#region Select Address
				//Add the Select Address label
				Label lblSendBillCopiesToSelectAddress = AddLabel(m_SENDBILLCOPIESTOSELECTADDRESSLabel + Converter.CastToString(dataRow["gcSendBillCopiesToID"]), "Select Address", "OnClickSendBillCopiesToSelectAddress", 87);
				// House the select address label in a span
				gaSendBillCopiesTo.PositionedControls.AddAtPosition(lblSendBillCopiesToSelectAddress, 6, iRow);
				#endregion

				// This blank, 1-wide label fills column 7 so every row has the same number of
				// cells.
				Label lblSendBillCopiesToCol7 = AddLabel("lblSendBillCopiesToCol7" + Converter.CastToString(dataRow["gcSendBillCopiesToID"]), NullDefault.StringDefault, NullDefault.StringDefault, 1);
				gaSendBillCopiesTo.PositionedControls.AddAtPosition(lblSendBillCopiesToCol7, 7, iRow);
				
				// increment row counter
				iRow = iRow + 1;
			}

			// Add New label
			if (p_bDisplayAddNewLink)
			{
				// Add the Add New label
				Label lblSendBillCopiesToAddNew = AddLabel("lblSendBillCopiesToAddNew", "Add New", "OnClickSendBillCopiesToAddNew", 50);
				// House the add new label in a span
				gaSendBillCopiesTo.PositionedControls.AddAtPosition(lblSendBillCopiesToAddNew, 1, iRow);
			}

			// The group area is attached only on success. The labels are created either way but
			// are not shown when it fails.
			if (result.IsSuccess)
			{
				p_gaAccountContactsMain.PositionedControls.Add(gaSendBillCopiesTo);
			}

			return result;
		}

		/// <summary>
		/// Populate the given Send Bill Copies To with the information provided.
		/// </summary>
		/// <param name="p_drSendBillCopiesTo">The row to update.</param>
		/// <param name="p_sSendToLine1">The send to line 1.</param>
		/// <param name="p_sSendToLine2">The send to line 2.</param>
		/// <param name="p_dFromDate">The from effective date.</param>
		/// <param name="p_dToDate">The to effective date.</param>
		/// <param name="p_iSendCopiesQuantity">The quantity of copies to send.</param>
		/// <returns>Result indicating success or failure.</returns>
		private Result FillSendBillCopiesTo(ref DataRow p_drSendBillCopiesTo, string p_sSendToLine1, string p_sSendToLine2, DateTime p_dFromDate, DateTime p_dToDate, int p_iSendCopiesQuantity)
		{
			// NullDefault sentinel values become DBNull, so they are stored as "no value" rather
			// than as the sentinel.
			Result result = Result.Success;

			try
			{
                // Send Bill To 1
				if (p_sSendToLine1 != NullDefault.StringDefault)
				{
					p_drSendBillCopiesTo["gcSendToLine1"] = p_sSendToLine1;
				}
				else
				{
					p_drSendBillCopiesTo["gcSendToLine1"] = System.DBNull.Value;
				}

				// Send Bill To 2
				if (p_sSendToLine2 != NullDefault.StringDefault)
				{
					p_drSendBillCopiesTo["gcSendToLine2"] = p_sSendToLine2;
				}
				else
				{
					p_drSendBillCopiesTo["gcSendToLine2"] = System.DBNull.Value;
				}

				if (p_dFromDate != NullDefault.DateTimeDefault)
				{
					p_drSendBillCopiesTo["gcFromDate"] = p_dFromDate;
				}
				else
				{
					p_drSendBillCopiesTo["gcFromDate"] = System.DBNull.Value;
				}

				if (p_dToDate != NullDefault.DateTimeDefault)
				{
					p_drSendBillCopiesTo["gcToDate"] = p_dToDate;
				}
				else
				{
					p_drSendBillCopiesTo["gcToDate"] = System.DBNull.Value;
				}
				
				// Unlike the other fields, a sentinel quantity leaves the column as it was, which
				// is the default of 1 on a new row.
				if (p_iSendCopiesQuantity != NullDefault.IntDefault)
				{
					p_drSendBillCopiesTo["gcSendCopiesQuantity"] = p_iSendCopiesQuantity;
				}
			}
			catch(Exception e)
			{
				// The full exception text is carried in the warning Result instead of being
				// thrown.
				result = result + new Result(this, ResultID.NotSuccess_UnableToSet, ResultSeverity.Warning, e.ToString());
			}

			return result;
		}

		/// <summary>
		/// Set the Send Bill Copies To Addresses fields.
		/// </summary>
		/// <param name="p_drSendBillCopiesTo">The datarow to fill.</param>
		/// <param name="p_iAddressContactKey">The address contact key.</param>
		/// <param name="p_sAddressLine1">The address line 1.</param>
		/// <param name="p_sAddressLine2">The address line 2.</param>
		/// <param name="p_sCity">The city.</param>
		/// <param name="p_sState">The state.</param>
		/// <param name="p_sSeasonalAddressLine1">The seasonal address line 1.</param>
		/// <param name="p_sSeasonalAddressLine2">The seasonal address line 2.</param>
		/// <param name="p_sSeasonalCity">The seasonal city.</param>
		/// <param name="p_sSeasonalState">The seasonal state.</param>
		/// <param name="seasonalFromDate">The seasonal from date.</param>
		/// <param name="seasonalToDate">The seasonal to date.</param>
		/// <returns></returns>
		private Result FillSendBillCopiesToAddress(ref DataRow p_drSendBillCopiesTo, int p_iAddressContactKey, string p_sAddressLine1, string p_sAddressLine2, string p_sCity, string p_sState, string p_sCountry, string p_sPostalCode, string p_sSeasonalAddressLine1, string p_sSeasonalAddressLine2, string p_sSeasonalCity, string p_sSeasonalState, string p_sSeasonalCountry, string p_sSeasonalPostalCode, DateTime seasonalFromDate, DateTime seasonalToDate)
		{
			// Every address column is overwritten. Sentinel inputs clear the column to DBNull
			// rather than keeping the old value.
			Result result = Result.Success;

			try
			{
				// A sentinel key clears the contact link, so the row then never matches
				// ValidateSendBillToAddress.
				if (p_iAddressContactKey != NullDefault.IntDefault)
				{
					p_drSendBillCopiesTo["gcAddressContactKey"] = p_iAddressContactKey;
				}
				else
				{
					p_drSendBillCopiesTo["gcAddressContactKey"] = System.DBNull.Value;
				}

				// Address Line1
				if (p_sAddressLine1 != NullDefault.StringDefault)
				{
					p_drSendBillCopiesTo["gcAddressLine1"] = p_sAddressLine1;
				}
				else
				{
					p_drSendBillCopiesTo["gcAddressLine1"] = System.DBNull.Value;
				}

				// Address Line2
				if (p_sAddressLine2 != NullDefault.StringDefault)
				{
					p_drSendBillCopiesTo["gcAddressLine2"] = p_sAddressLine2;
				}
				else
				{
					p_drSendBillCopiesTo["gcAddressLine2"] = System.DBNull.Value;
				}

				// City
				if (p_sCity != NullDefault.StringDefault)
				{
					p_drSendBillCopiesTo["gcCity"] = p_sCity;
				}
				else
				{
					p_drSendBillCopiesTo["gcCity"] = System.DBNull.Value;
				}

				// State
				if (p_sState != NullDefault.StringDefault)
				{
					p_drSendBillCopiesTo["gcState"] = p_sState;
				}
				else
				{
					p_drSendBillCopiesTo["gcState"] = System.DBNull.Value;
				}

				// Country
				if (p_sCountry != NullDefault.StringDefault)
				{
					p_drSendBillCopiesTo["gcCountry"] = p_sCountry;
				}
				else
				{
					p_drSendBillCopiesTo["gcCountry"] = System.DBNull.Value;
				}

				// PostalCode
				if (p_sPostalCode != NullDefault.StringDefault)
				{
					p_drSendBillCopiesTo["gcPostalCode"] = p_sPostalCode;
				}
				else
				{
					p_drSendBillCopiesTo["gcPostalCode"] = System.DBNull.Value;
				}
				
				// SeasonalAddressLine1
				if (p_sSeasonalAddressLine1 != NullDefault.StringDefault)
				{
					p_drSendBillCopiesTo["gcSeasonalAddressLine1"] = p_sSeasonalAddressLine1;
				}
				else
				{
					p_drSendBillCopiesTo["gcSeasonalAddressLine1"] = System.DBNull.Value;
				}

				// SeasonalAddressLine2
				if (p_sSeasonalAddressLine2 != NullDefault.StringDefault)
				{
					p_drSendBillCopiesTo["gcSeasonalAddressLine2"] = p_sSeasonalAddressLine2;
				}
				else
				{
					p_drSendBillCopiesTo["gcSeasonalAddressLine2"] = System.DBNull.Value;
				}
                
				// SeasonalCity
				if (p_sSeasonalCity != NullDefault.StringDefault)
				{
					p_drSendBillCopiesTo["gcSeasonalCity"] = p_sSeasonalCity;
				}
				else 
				{
					p_drSendBillCopiesTo["gcSeasonalCity"] = System.DBNull.Value;
				}

				// SeasonalState
				if (p_sSeasonalState != NullDefault.StringDefault)
				{
					p_drSendBillCopiesTo["gcSeasonalState"] = p_sSeasonalState;
				}
				else 
				{
					p_drSendBillCopiesTo["gcSeasonalState"] = System.DBNull.Value;
				}

				// SeasonalCountry
				if (p_sSeasonalCountry != NullDefault.StringDefault)
				{
					p_drSendBillCopiesTo["gcSeasonalCountry"] = p_sSeasonalCountry;
				}
				else 
				{
					p_drSendBillCopiesTo["gcSeasonalCountry"] = System.DBNull.Value;
				}

				// SeasonalPostalCode
				if (p_sSeasonalPostalCode != NullDefault.StringDefault)
				{
					p_drSendBillCopiesTo["gcSeasonalPostalCode"] = p_sSeasonalPostalCode;
				}
				else 
				{
					p_drSendBillCopiesTo["gcSeasonalPostalCode"] = System.DBNull.Value;
				}
				
				// SeasonalFromDate
				if (seasonalFromDate != NullDefault.DateTimeDefault)
				{
					p_drSendBillCopiesTo["gcSeasonalFromDate"] = seasonalFromDate;
				}
				else
				{
					p_drSendBillCopiesTo["gcSeasonalFromDate"] = System.DBNull.Value;
				}

				// SeasonalToDate
				if (seasonalToDate != NullDefault.DateTimeDefault)
				{
					p_drSendBillCopiesTo["gcSeasonalToDate"] = seasonalToDate;
				}
				else
				{
					p_drSendBillCopiesTo["gcSeasonalToDate"] = System.DBNull.Value;
				}

			}
			catch(Exception e)
			{
				// Columns assigned before an exception keep their new values. Only the Result
				// shows that the fill was incomplete.
				result = result + new Result(this, ResultID.NotSuccess_UnableToSet, ResultSeverity.Warning, e.ToString());
			}

			return result;
		}
		#endregion
		#endregion
	}
}
