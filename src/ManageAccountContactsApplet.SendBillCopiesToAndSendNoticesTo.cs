/*
 * Moves an account's bill-copy recipients and notice recipients between business components,
 * in-memory DataTables and the applet's label grid. Bill-copy rows are loaded from the account's
 * SendCopiesStrings collection and edited in place, either by row ID or by address contact. They
 * are later written back by clearing that collection and rebuilding it row by row. Notice rows
 * live in a table whose schema, auto-numbered key and defaults are built here; they are then
 * added, filled, deleted and rendered as one row of labels each. Successful edits end with
 * AcceptChanges, so rows stay Unchanged, and most failures come back in a Result instead of as an
 * exception.
 */
#region using directives
using System;
using System.Data;
using System.Text;
using System.Data.Common;
using System.Web.UI;
using Label = Welririx.UI.Web.Controls.Label;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Caching;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Resources;
using Welririx.Billing;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
#endregion

namespace Welririx.Billing
{
	public partial class ManageAccountContactsApplet : ChildVisualApplet
	{
		
		#region AccountContact Synchronization
		/// <summary>
		/// Copies the account's bill-copy recipients into the given table, one new row per loaded
		/// item. Names, dates and quantity are filled first, and the address fields only if that
		/// succeeded. The table must already have the columns the two fill methods write. An empty
		/// collection adds no rows.
		/// </summary>
		private Result LoadSendBillCopiesTo(IAccount p_objAccount, DataTable p_dtSendBillCopiesTos)
		{
			Result l_rResult = Result.Success;
			try
			{
				// The array pairs each sort column with its direction: latest FROMDATE first, with
				// ties broken by the highest SendCopiesToKey, so rows reach the table in that
				// order.
				l_rResult += p_objAccount.SendCopiesStrings.SetOrderBy(new Object[] { "FROMDATE", OrderByDirection.DescendingOrder, 
					"SendCopiesToKey", OrderByDirection.DescendingOrder });
				
				l_rResult += p_objAccount.SendCopiesStrings.Load();
				
				foreach (ISendCopiesTo l_objSendCopiesTo in p_objAccount.SendCopiesStrings)
				{
					DataRow l_drNewSendCopiesTo = p_dtSendBillCopiesTos.NewRow();
					l_rResult += FillSendBillCopiesTo(ref l_drNewSendCopiesTo, l_objSendCopiesTo.SendToLine1, 
						l_objSendCopiesTo.SendToLine2, l_objSendCopiesTo.FromDate, l_objSendCopiesTo.ToDate, 
						l_objSendCopiesTo.SendCopiesQuantity);
					
					// The address fill is skipped once the running result has failed, so a failed
					// name fill does not go on to write more columns.
					if (l_rResult.IsSuccess)
					{
						l_rResult += FillSendBillCopiesToAddress(ref l_drNewSendCopiesTo, l_objSendCopiesTo.AddressContact.ContactKey, 
							l_objSendCopiesTo.AddressLine1, l_objSendCopiesTo.AddressLine2, l_objSendCopiesTo.City, 
							l_objSendCopiesTo.State, l_objSendCopiesTo.Country, l_objSendCopiesTo.PostalCode, 
							l_objSendCopiesTo.SeasonalAddressLine1, l_objSendCopiesTo.SeasonalAddressLine2, 
							l_objSendCopiesTo.SeasonalCity, l_objSendCopiesTo.SeasonalState, l_objSendCopiesTo.SeasonalCountry, 
							l_objSendCopiesTo.SeasonalPostalCode, l_objSendCopiesTo.SeasonalEffectiveFrom, 
							l_objSendCopiesTo.SeasonalEffectiveTo);
					}
					
					// On failure the current row is dropped before Rows.Add and the loop stops;
					// rows added for earlier items stay in the table.
					if (!l_rResult.IsSuccess)
					{
						break;
					}
					
					p_dtSendBillCopiesTos.Rows.Add(l_drNewSendCopiesTo);
				}
				
				// This also runs after a break, committing the rows added so far so they read as
				// Unchanged rather than Added.
				p_dtSendBillCopiesTos.AcceptChanges();
			}
			catch (Exception ex)
			{
				// Exceptions from the load or the fills are turned into an error Result carrying
				// the full exception text, instead of propagating to the caller.
				l_rResult += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, ex.ToString());
			}
			
			return l_rResult;
		}
		
		/// <summary>
		/// Copies one table row onto a bill-copy component, field by field. A column holding DBNull
		/// leaves the matching property as it was, so a fresh component keeps its own values for
		/// blank columns. Every column named here must exist in the row's table, or the indexer
		/// throws and the catch turns it into an error Result; properties set before the throw stay
		/// set.
		/// </summary>
		private Result SynchronizeSendBillCopiesTo(ref ISendCopiesTo p_objSendCopiesTo, DataRow p_drSendCopiesTo)
		{
			Result l_rResult = Result.Success;
			
			try
			{
				if (p_drSendCopiesTo["gcAccountKey"] != DBNull.Value)
				{
					// Sets the key on the component's existing Account object rather than
					// replacing it, so a null Account throws here and is reported through the
					// catch.
					p_objSendCopiesTo.Account.AccountKey = Converter.CastToInt(p_drSendCopiesTo["gcAccountKey"]);
				}
				
				if (p_drSendCopiesTo["gcAddressContactKey"] != DBNull.Value)
				{
					p_objSendCopiesTo.AddressContact.ContactKey = Converter.CastToInt(p_drSendCopiesTo["gcAddressContactKey"]);
				}
				
				if (p_drSendCopiesTo["gcSendToLine1"] != DBNull.Value)
				{
					p_objSendCopiesTo.SendToLine1 = Converter.CastToString(p_drSendCopiesTo["gcSendToLine1"]);
				}
				
				if (p_drSendCopiesTo["gcSendToLine2"] != DBNull.Value)
				{
					p_objSendCopiesTo.SendToLine2 = Converter.CastToString(p_drSendCopiesTo["gcSendToLine2"]);
				}
				
				if (p_drSendCopiesTo["gcFromDate"] != DBNull.Value)
				{
					// Convert.ToDateTime throws for a value it cannot turn into a date, which ends
					// the copy at this field through the catch.
					p_objSendCopiesTo.FromDate = Convert.ToDateTime(p_drSendCopiesTo["gcFromDate"]);
				}
				
				if (p_drSendCopiesTo["gcToDate"] != DBNull.Value)
				{
					p_objSendCopiesTo.ToDate = Convert.ToDateTime(p_drSendCopiesTo["gcToDate"]);
				}
				
				if (p_drSendCopiesTo["gcSendCopiesQuantity"] != DBNull.Value)
				{
					p_objSendCopiesTo.SendCopiesQuantity = Converter.CastToInt(p_drSendCopiesTo["gcSendCopiesQuantity"]);
				}
				
							
				if (p_drSendCopiesTo["gcAddressLine1"] != DBNull.Value)
				{
					p_objSendCopiesTo.AddressLine1 = Converter.CastToString(p_drSendCopiesTo["gcAddressLine1"]);
				}
				
				if (p_drSendCopiesTo["gcAddressLine2"] != DBNull.Value)
				{
					p_objSendCopiesTo.AddressLine2 = Converter.CastToString(p_drSendCopiesTo["gcAddressLine2"]);
				}
				
				if (p_drSendCopiesTo["gcCity"] != DBNull.Value)
				{
					p_objSendCopiesTo.City = Converter.CastToString(p_drSendCopiesTo["gcCity"]);
				}
				
				if (p_drSendCopiesTo["gcState"] != DBNull.Value)
				{
					p_objSendCopiesTo.State = Converter.CastToString(p_drSendCopiesTo["gcState"]);
				}
				
				if (p_drSendCopiesTo["gcCountry"] != DBNull.Value)
				{
					p_objSendCopiesTo.Country = Converter.CastToString(p_drSendCopiesTo["gcCountry"]);
				}
				
				if (p_drSendCopiesTo["gcPostalCode"] != DBNull.Value)
				{
					p_objSendCopiesTo.PostalCode = Converter.CastToString(p_drSendCopiesTo["gcPostalCode"]);
				}
				
				if (p_drSendCopiesTo["gcSeasonalAddressLine1"] != DBNull.Value)
				{
					p_objSendCopiesTo.SeasonalAddressLine1 = Converter.CastToString(p_drSendCopiesTo["gcSeasonalAddressLine1"]);
				}
				
				if (p_drSendCopiesTo["gcSeasonalAddressLine2"] != DBNull.Value)
				{
					p_objSendCopiesTo.SeasonalAddressLine2 = Converter.CastToString(p_drSendCopiesTo["gcSeasonalAddressLine2"]);
				}
				
				if (p_drSendCopiesTo["gcSeasonalCity"] != DBNull.Value)
				{
					p_objSendCopiesTo.SeasonalCity = Converter.CastToString(p_drSendCopiesTo["gcSeasonalCity"]);
				}
				
				if (p_drSendCopiesTo["gcSeasonalState"] != DBNull.Value)
				{
					p_objSendCopiesTo.SeasonalState = Converter.CastToString(p_drSendCopiesTo["gcSeasonalState"]);
				}
				
				if (p_drSendCopiesTo["gcSeasonalCountry"] != DBNull.Value)
				{
					p_objSendCopiesTo.SeasonalCountry = Converter.CastToString(p_drSendCopiesTo["gcSeasonalCountry"]);
				}
				
				if (p_drSendCopiesTo["gcSeasonalPostalCode"] != DBNull.Value)
				{
					p_objSendCopiesTo.SeasonalPostalCode = Converter.CastToString(p_drSendCopiesTo["gcSeasonalPostalCode"]);
				}
				
				// The seasonal date columns are named gcSeasonalFromDate and gcSeasonalToDate but
				// fill the SeasonalEffectiveFrom and SeasonalEffectiveTo properties.
				if (p_drSendCopiesTo["gcSeasonalFromDate"] != DBNull.Value)
				{
					p_objSendCopiesTo.SeasonalEffectiveFrom = Convert.ToDateTime(p_drSendCopiesTo["gcSeasonalFromDate"]);
				}
				
				if (p_drSendCopiesTo["gcSeasonalToDate"] != DBNull.Value)
				{
					p_objSendCopiesTo.SeasonalEffectiveTo = Convert.ToDateTime(p_drSendCopiesTo["gcSeasonalToDate"]);
				}
			}
			catch (Exception ex)
			{
				l_rResult += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, ex.ToString());
			}
			return l_rResult;
		}
		
		/// <summary>
		/// Rebuilds the account's bill-copy collection from the table. The collection is cleared
		/// first, then one new component is created, filled and added per row, in table row order.
		/// An empty table leaves the collection empty.
		/// </summary>
		private Result SynchronizeSendBillCopiesTos(ref IAccount p_objAccount, DataTable p_dtSendCopiesTos)
		{
			Result l_rResult = Result.Success;
			
			l_rResult += p_objAccount.SendCopiesStrings.Clear();
			
			// If Clear fails, no rows are copied and a second error is added saying the collection
			// could not be cleared.
			if (l_rResult.IsSuccess)
			{
				try
				{
					foreach (DataRow l_drSendCopiesTo in p_dtSendCopiesTos.Rows)
					{
						// Each row gets its own component, built from the class's moniker for the
						// current user; the as cast yields null when creation fails or returns
						// another type, and the else branch handles that.
						ISendCopiesTo l_objSendCopiesTo = NewComponent(m_SENDCOPIESTOMoniker, CurrentUser) as ISendCopiesTo;
						
						if (l_objSendCopiesTo != null)
						{
							l_rResult += SynchronizeSendBillCopiesTo(ref l_objSendCopiesTo, l_drSendCopiesTo);
							
							// A component is added only if every field copied; a failed copy is
							// not added, and the loop then stops.
							if (l_rResult.IsSuccess)
							{
								l_rResult += p_objAccount.SendCopiesStrings.Add(l_objSendCopiesTo);
							}
						}
						else
						{
							l_rResult += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, 
								"Unable to create AccountContact component in SynchronizeAccountContacts().");
						}
						
						// Stopping here leaves the collection holding only the rows handled before
						// the failure, since it was already cleared.
						if (!l_rResult.IsSuccess)
						{
							break;
						}
					}
				}
				catch (Exception ex)
				{
					l_rResult += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, ex.ToString());
				}
			}
			else
			{
				l_rResult += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, 
					"Unable to clear the SendCopiesTo collection in SynchronizeSendBillCopiesTos().");
			}
			
			return l_rResult;
		}
		#endregion
		#region GUI Behaviors
		
		/// <summary>
		/// Overwrites the name, date and quantity columns of the row whose primary key equals the
		/// given ID. Rows.Find needs the table to have a primary key and throws otherwise; there is
		/// no try block here, so that exception reaches the caller. An ID with no matching row
		/// changes nothing and returns success.
		/// </summary>
		private Result UpdateSendBillCopiesTo(int p_iSendBillCopiesToID, DataTable p_dtSendBillCopiesTos, string p_sSendToLine1, 
				string p_sSendToLine2, DateTime p_dFromDate, DateTime p_dToDate, int p_iSendCopiesQuantity)
			{
				Result l_rResult = Result.Success;
				
				DataRow l_drSendCopiesTo = p_dtSendBillCopiesTos.Rows.Find(p_iSendBillCopiesToID);
				if (l_drSendCopiesTo != null)
				{
					l_drSendCopiesTo.BeginEdit();
					l_rResult += FillSendBillCopiesTo(ref l_drSendCopiesTo, p_sSendToLine1, p_sSendToLine2, p_dFromDate, 
						p_dToDate, p_iSendCopiesQuantity);
					// EndEdit and AcceptChanges run only when the fill succeeded; AcceptChanges
					// then marks the row Unchanged, so later code does not see it as Modified.
					if (l_rResult.IsSuccess)
					{
						l_drSendCopiesTo.EndEdit();
						p_dtSendBillCopiesTos.AcceptChanges();
					}
				}
				
				return l_rResult;
			}
		
		/// <summary>
		/// Uses the same lookup and edit steps as UpdateSendBillCopiesTo, but refreshes the address
		/// contact key and the primary and seasonal address columns from the given contact. When a
		/// row is found, a null contact throws a NullReferenceException to the caller, since
		/// nothing here catches it.
		/// </summary>
		private Result UpdateSendBillCopiesToAddress(int p_iSendBillCopiesToID, DataTable p_dtSendBillCopiesTos, 
				IContact p_objContact)
			{
				Result l_rResult = Result.Success;
				
				DataRow l_drSendCopiesTo = p_dtSendBillCopiesTos.Rows.Find(p_iSendBillCopiesToID);
				if (l_drSendCopiesTo != null)
				{
					l_drSendCopiesTo.BeginEdit();
					l_rResult += FillSendBillCopiesToAddress(ref l_drSendCopiesTo, p_objContact.ContactKey, 
						p_objContact.AddressLine1, p_objContact.AddressLine2, p_objContact.City, p_objContact.State, 
						p_objContact.Country, p_objContact.PostalCode, p_objContact.SeasonalAddressLine1, 
						p_objContact.SeasonalAddressLine2, p_objContact.SeasonalCity, p_objContact.SeasonalState, 
						p_objContact.SeasonalCountry, p_objContact.SeasonalPostalCode, p_objContact.SeasonalEffectiveFrom, 
						p_objContact.SeasonalEffectiveTo);
					if (l_rResult.IsSuccess)
					{
						l_drSendCopiesTo.EndEdit();
						p_dtSendBillCopiesTos.AcceptChanges();
					}
				}
				
				return l_rResult;
			}
		
		/// <summary>
		/// Re-points every row that used the old address contact to the new contact, copying that
		/// contact's key and its primary and seasonal address into each match. Rows are matched by
		/// contact key, not by ID, so one call can update several entries or none. Failures from
		/// single fills are added to the result but do not stop the loop.
		/// </summary>
		private Result ValidateSendBillCopiesToAddress(DataTable p_dtSendBillCopiesTos, int p_iOldAddressContact, 
				IContact p_objContact)
			{
				Result l_rResult = Result.Success;
				
				try
				{
					foreach (DataRow l_drSendCopiesTo in p_dtSendBillCopiesTos.Rows)
					{
						// The cell's boxed value is compared with the boxed int through Equals, so
						// it matches an Int32 column holding the same number; a DBNull cell never
						// matches.
						if (l_drSendCopiesTo["gcAddressContactKey"].Equals(p_iOldAddressContact))
						{
							// A foreach iteration variable cannot be passed by ref, so the row is
							// copied into a local first; both refer to the same DataRow.
							DataRow l_drRow = l_drSendCopiesTo;
							l_rResult += FillSendBillCopiesToAddress(ref l_drRow, p_objContact.ContactKey, 
								p_objContact.AddressLine1, p_objContact.AddressLine2, p_objContact.City, 
								p_objContact.State, p_objContact.Country, p_objContact.PostalCode, 
								p_objContact.SeasonalAddressLine1, p_objContact.SeasonalAddressLine2, 
								p_objContact.SeasonalCity, p_objContact.SeasonalState, p_objContact.SeasonalCountry, 
								p_objContact.SeasonalPostalCode, p_objContact.SeasonalEffectiveFrom, 
								p_objContact.SeasonalEffectiveTo);
						}
					}
					// Commits all rewritten rows at once after the loop.
					p_dtSendBillCopiesTos.AcceptChanges();
				}
				catch (Exception ex) 
				{
					l_rResult += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, ex.ToString());
				}
				
				return l_rResult;
			}
		
		/// <summary>
		/// Builds a new notice row from the given names, dates, quantity and contact address and
		/// places it first in the table. In a table built by CreateSendNoticesTo, NewRow already
		/// supplies the next auto-numbered ID and the column defaults, so the account key and a
		/// quantity of 1 are present even if the caller passes the quantity sentinel. If either
		/// fill fails, the row is never added and the table's rows are unchanged.
		/// </summary>
		private Result AddSendNoticesTo(DataTable p_dtSendNoticesTos, string p_sSendToLine1, string p_sSendToLine2, 
				DateTime p_dFromDate, DateTime p_dToDate, int p_iSendNoticesQuantity, IContact p_objContact)
			{
				Result l_rResult = Result.Success;
				
				DataRow l_drNewSendNoticesTo = p_dtSendNoticesTos.NewRow();
				
				l_rResult += FillSendNoticesTo(ref l_drNewSendNoticesTo, p_sSendToLine1, p_sSendToLine2, p_dFromDate, 
					p_dToDate, p_iSendNoticesQuantity);
				if (l_rResult.IsSuccess)
				{
					l_rResult += FillSendNoticesToAddress(ref l_drNewSendNoticesTo, p_objContact.ContactKey, 
						p_objContact.AddressLine1, p_objContact.AddressLine2, p_objContact.City, p_objContact.State, 
						p_objContact.Country, p_objContact.PostalCode, p_objContact.SeasonalAddressLine1, 
						p_objContact.SeasonalAddressLine2, p_objContact.SeasonalCity, p_objContact.SeasonalState, 
						p_objContact.SeasonalCountry, p_objContact.SeasonalPostalCode, p_objContact.SeasonalEffectiveFrom, 
						p_objContact.SeasonalEffectiveTo);
				}
				if (l_rResult.IsSuccess)
				{
					// Inserting at index 0 puts the newest entry at the top of the list that
					// DisplaySendNoticesTo walks in row order.
					p_dtSendNoticesTos.Rows.InsertAt(l_drNewSendNoticesTo, 0);
					p_dtSendNoticesTos.AcceptChanges();
				}
				
				return l_rResult;
			}
		
		#endregion
		
		#region Applet Display
		
		
		/// <summary>
		/// Creates the empty notice table and assigns it to the out parameter before any column is
		/// added, so the caller receives a table object even when column setup fails. The column
		/// names match those written by FillSendNoticesTo and AddSendNoticesTo and read by
		/// DisplaySendNoticesTo.
		/// </summary>
		private Result CreateSendNoticesTo(int p_iAccountKey, out DataTable p_dtSendNoticesTos)
		{
			Result l_rResult = Result.Success;
			
			p_dtSendNoticesTos = new DataTable(m_SENDNOTICESTOS);
			
			DataColumn[] l_aColPrimaryKeys = new DataColumn[1];
			
			// Read-only auto-numbered key: with seed 1000 and step 1 the first row gets ID 1000,
			// the next 1001, and so on. This ID is what Rows.Find, the delete and the label names
			// use.
			DataColumn l_dcSendNoticesToID = new DataColumn("gcSendNoticesToID", typeof(System.Int32));
			l_dcSendNoticesToID.ReadOnly = true;
			l_dcSendNoticesToID.AutoIncrement = true;
			l_dcSendNoticesToID.AutoIncrementSeed = 1000;
			l_dcSendNoticesToID.AutoIncrementStep = 1;
			l_dcSendNoticesToID.Unique = true;
			l_aColPrimaryKeys[0] = l_dcSendNoticesToID;
			
			DataColumn l_dcAccountKey = new DataColumn("gcAccountKey", typeof(System.Int32));
			// New rows take the account key passed in here, so added rows carry that account
			// without the fill setting it.
			l_dcAccountKey.DefaultValue = p_iAccountKey;
			
			
			
			DataColumn l_dcSendNoticesQuantity = new DataColumn("gcSendNoticesQuantity", typeof(int));
			// A new row asks for one notice copy unless FillSendNoticesTo is given a quantity
			// other than the int sentinel.
			l_dcSendNoticesQuantity.DefaultValue = 1;
			
			
			try
			{
				p_dtSendNoticesTos.Columns.Add(l_dcSendNoticesToID);
				p_dtSendNoticesTos.Columns.Add(l_dcAccountKey);
				p_dtSendNoticesTos.Columns.Add(new DataColumn("gcAddressContactKey", typeof(System.Int32)));
				p_dtSendNoticesTos.Columns.Add(new DataColumn("gcSendToLine1", typeof(System.String)));
				p_dtSendNoticesTos.Columns.Add(new DataColumn("gcSendToLine2", typeof(System.String)));
				p_dtSendNoticesTos.Columns.Add(new DataColumn("gcFromDate", typeof(System.DateTime)));
				p_dtSendNoticesTos.Columns.Add(new DataColumn("gcToDate", typeof(System.DateTime)));
				p_dtSendNoticesTos.Columns.Add(l_dcSendNoticesQuantity);
				
				
				
				p_dtSendNoticesTos.Columns.Add(new DataColumn("gcAddressLine1", typeof(System.String)));
				p_dtSendNoticesTos.Columns.Add(new DataColumn("gcAddressLine2", typeof(System.String)));
				p_dtSendNoticesTos.Columns.Add(new DataColumn("gcCity", typeof(System.String)));
				p_dtSendNoticesTos.Columns.Add(new DataColumn("gcState", typeof(System.String)));
				p_dtSendNoticesTos.Columns.Add(new DataColumn("gcCountry", typeof(System.String)));
				p_dtSendNoticesTos.Columns.Add(new DataColumn("gcPostalCode", typeof(System.String)));
				p_dtSendNoticesTos.Columns.Add(new DataColumn("gcSeasonalAddressLine1", typeof(System.String)));
				p_dtSendNoticesTos.Columns.Add(new DataColumn("gcSeasonalAddressLine2", typeof(System.String)));
				p_dtSendNoticesTos.Columns.Add(new DataColumn("gcSeasonalCity", typeof(System.String)));
				p_dtSendNoticesTos.Columns.Add(new DataColumn("gcSeasonalState", typeof(System.String)));
				p_dtSendNoticesTos.Columns.Add(new DataColumn("gcSeasonalCountry", typeof(System.String)));
				p_dtSendNoticesTos.Columns.Add(new DataColumn("gcSeasonalPostalCode", typeof(System.String)));
				p_dtSendNoticesTos.Columns.Add(new DataColumn("gcSeasonalFromDate", typeof(System.DateTime)));
				p_dtSendNoticesTos.Columns.Add(new DataColumn("gcSeasonalToDate", typeof(System.DateTime)));
				
				
				// Setting the primary key is what lets Rows.Find look rows up by
				// gcSendNoticesToID.
				p_dtSendNoticesTos.PrimaryKey = l_aColPrimaryKeys;
				
				p_dtSendNoticesTos.AcceptChanges();
			}
			catch (Exception ex)
			{
				l_rResult += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, ex.ToString());
			}
			
			return l_rResult;
		}
		
		/// <summary>
		/// Removes the notice row with the given ID. Delete marks the row, and the AcceptChanges
		/// that follows drops it from Rows, so later loops over the table do not see it. An unknown
		/// ID is ignored and returns success.
		/// </summary>
		private Result DeleteSendNoticesTo(int p_iSendNoticesToID, DataTable p_dtSendNoticesTos)
		{
			Result l_rResult = Result.Success;
			
			DataRow l_drSendNoticesTo = p_dtSendNoticesTos.Rows.Find(p_iSendNoticesToID);
			if (l_drSendNoticesTo != null)
			{
				l_drSendNoticesTo.Delete();
				p_dtSendNoticesTos.AcceptChanges();
			}
			
			return l_rResult;
		}
		
		/// <summary>
		/// Renders each notice row as one grid row of seven labels inside a new SEND NOTICES TO
		/// group area, with an optional Add New link beneath them. Each per-row label name ends
		/// with the row's gcSendNoticesToID, which ties the Edit, Remove and Select Address click
		/// handlers back to a table row. The group area is attached to the main area only if every
		/// build step succeeded.
		/// </summary>
		private Result DisplaySendNoticesTo(GroupArea p_gaAccountContactsMain, DataTable p_dtSendNoticesTos, bool p_bDisplayAddNewLink)
		{
			Result l_rResult = Result.Success;
			
			GroupArea l_gaSendNoticesTo = AddGroupArea("gaSendNoticesTo", "SEND NOTICES TO", 
				@"\Billing\Account Contacts\32x32_SendNoticesTo.gif");
			
			// Grid rows start from this default and advance by one per notice, so the Add New link
			// lands on the row after the last entry.
			int l_iGroupAreaRow = NullDefault.IntDefault;
			foreach (DataRow l_drSendNoticesTo in p_dtSendNoticesTos.Rows)
			{
				StringBuilder l_sbSendNoticesToNames = new StringBuilder();
				
				string l_sNamesFormatted = NullDefault.StringDefault;
				// The first name line is always formatted; the second is added after a line break
				// only when its cell is not DBNull.
				l_rResult += BuildNameString(Converter.CastToString(l_drSendNoticesTo["gcSendToLine1"]), out l_sNamesFormatted);
				if (l_rResult.IsSuccess)
				{
					l_sbSendNoticesToNames = l_sbSendNoticesToNames.Append(l_sNamesFormatted);
				}
				
				if (l_drSendNoticesTo["gcSendToLine2"] != DBNull.Value)
				{
					l_sbSendNoticesToNames = l_sbSendNoticesToNames.Append("<br>");
					
					string l_sNamesFormatted2 = NullDefault.StringDefault;
					l_rResult += BuildNameString(Converter.CastToString(l_drSendNoticesTo["gcSendToLine2"]), out l_sNamesFormatted2);
					if (l_rResult.IsSuccess)
					{
						l_sbSendNoticesToNames = l_sbSendNoticesToNames.Append(l_sNamesFormatted2);
					}
				}
				string l_sAddressFormatted;
				// The primary address follows the names on a new line, and only when it formats to
				// a non-empty string.
				l_rResult += BuildContactAddressString(l_drSendNoticesTo, out l_sAddressFormatted);
				if (l_rResult.IsSuccess && l_sAddressFormatted.Length > 0)
				{
					l_sbSendNoticesToNames = l_sbSendNoticesToNames.Append("<br>");
					l_sbSendNoticesToNames = l_sbSendNoticesToNames.Append(l_sAddressFormatted);
				}
				

				Label l_lblSendNoticesToNames = AddLabel("lblSendNoticesToNames" + Converter.CastToString(l_drSendNoticesTo["gcSendNoticesToID"]),
					Converter.CastToString(l_sbSendNoticesToNames), NullDefault.StringDefault, 240);
				l_gaSendNoticesTo.PositionedControls.AddAtPosition(l_lblSendNoticesToNames, 1, l_iGroupAreaRow);
				
				StringBuilder l_sbSendNoticesToEffectiveDate = new StringBuilder();
				// Date text appears only when a from date exists; a to date without a from date is
				// not shown.
				if (l_drSendNoticesTo["gcFromDate"] != DBNull.Value)
				{
					l_sbSendNoticesToEffectiveDate = l_sbSendNoticesToEffectiveDate.Append("Effective ");
					l_sbSendNoticesToEffectiveDate = l_sbSendNoticesToEffectiveDate.Append(
						Convert.ToDateTime(l_drSendNoticesTo["gcFromDate"]).ToShortDateString());
					if (l_drSendNoticesTo["gcToDate"] != DBNull.Value)
					{
						l_sbSendNoticesToEffectiveDate = l_sbSendNoticesToEffectiveDate.Append(" To ");
						l_sbSendNoticesToEffectiveDate = l_sbSendNoticesToEffectiveDate.Append(
							Convert.ToDateTime(l_drSendNoticesTo["gcToDate"]).ToShortDateString());
					}
				}
				string l_sSeasonalAddressFormatted;
				l_rResult += BuildContactSeasonalAddressString(l_drSendNoticesTo, out l_sSeasonalAddressFormatted);
				if (l_rResult.IsSuccess && l_sSeasonalAddressFormatted.Length > 0)
				{
					l_sbSendNoticesToEffectiveDate = l_sbSendNoticesToEffectiveDate.Append("<br>");
					l_sbSendNoticesToEffectiveDate = l_sbSendNoticesToEffectiveDate.Append("Seasonal ");
					l_sbSendNoticesToEffectiveDate = l_sbSendNoticesToEffectiveDate.Append(l_sSeasonalAddressFormatted);
				}

				Label l_lblSendNoticesToEffectiveDate = AddLabel("lblSendNoticesToEffectiveDate" + Converter.CastToString(
					l_drSendNoticesTo["gcSendNoticesToID"]), Converter.CastToString(l_sbSendNoticesToEffectiveDate),
					NullDefault.StringDefault, 180);
				l_gaSendNoticesTo.PositionedControls.AddAtPosition(l_lblSendNoticesToEffectiveDate, 2, l_iGroupAreaRow);
				
				StringBuilder l_sbSendNoticesToQuantity = new StringBuilder();
				// For quantity 1 this gives (1 Copy Requested), and any other value, such as 3,
				// gives (3 Copies Requested); a DBNull quantity leaves the label empty.
				if (l_drSendNoticesTo["gcSendNoticesQuantity"] != DBNull.Value)
				{
					l_sbSendNoticesToQuantity = l_sbSendNoticesToQuantity.Append("(");
					l_sbSendNoticesToQuantity = l_sbSendNoticesToQuantity.Append(l_drSendNoticesTo["gcSendNoticesQuantity"]);
					if (Converter.CastToInt(l_drSendNoticesTo["gcSendNoticesQuantity"]) == 1)
					{
						l_sbSendNoticesToQuantity = l_sbSendNoticesToQuantity.Append(" Copy Requested)");
					}
					else
					{
						l_sbSendNoticesToQuantity = l_sbSendNoticesToQuantity.Append(" Copies Requested)");
					}
				}
				Label l_lblSendNoticesToQuantity = AddLabel("lblSendNoticesToQuantity" + Converter.CastToString(
					l_drSendNoticesTo["gcSendNoticesToID"]), Converter.CastToString(l_sbSendNoticesToQuantity), 
					NullDefault.StringDefault, 130);
				l_gaSendNoticesTo.PositionedControls.AddAtPosition(l_lblSendNoticesToQuantity, 3, l_iGroupAreaRow);
				
				Label l_lblSendNoticesToEdit = AddLabel(m_SENDNOTICESTOEDITLabel + Converter.CastToString(l_drSendNoticesTo["gcSendNoticesToID"]),
					"Edit", "OnClickSendNoticesToEdit", 21);
				l_gaSendNoticesTo.PositionedControls.AddAtPosition(l_lblSendNoticesToEdit, 4, l_iGroupAreaRow);
				
				string l_sSendNoticesToRemove = NullDefault.StringDefault;
				string l_sSendNoticesToRemoveOnClick = NullDefault.StringDefault;
				// Remove gets text and a click handler name only when there is more than one
				// notice, so a lone entry shows an empty cell with no handler and cannot be
				// removed from here.
				if (p_dtSendNoticesTos.Rows.Count > 1)
				{
					l_sSendNoticesToRemove = "Remove";
					l_sSendNoticesToRemoveOnClick = "OnClickSendNoticesToRemove";
				}
				Label l_lblSendNoticesToRemove = AddLabel(m_SENDNOTICESTOREMOVELabel + Converter.CastToString(l_drSendNoticesTo["gcSendNoticesToID"]),
					l_sSendNoticesToRemove, l_sSendNoticesToRemoveOnClick, 51);
				l_gaSendNoticesTo.PositionedControls.AddAtPosition(l_lblSendNoticesToRemove, 5, l_iGroupAreaRow);

				
				Label l_lblSendNoticesToSelectAddress = AddLabel(m_SENDNOTICESTOSELECTADDRESSLabel + Converter.CastToString(
					l_drSendNoticesTo["gcSendNoticesToID"]), "Select Address", "OnClickSendNoticesToSelectAddress", 87);
				l_gaSendNoticesTo.PositionedControls.AddAtPosition(l_lblSendNoticesToSelectAddress, 6, l_iGroupAreaRow);


				Label l_lblSendNoticesToCol7 = AddLabel("lblSendNoticesToCol7" + Converter.CastToString(l_drSendNoticesTo["gcSendNoticesToID"]),
					NullDefault.StringDefault, NullDefault.StringDefault, 1);
				l_gaSendNoticesTo.PositionedControls.AddAtPosition(l_lblSendNoticesToCol7, 7, l_iGroupAreaRow);

				l_iGroupAreaRow++;
			}
			
			// Add New goes in column 1 of the row after the last entry.
			if (p_bDisplayAddNewLink)
			{
				Label l_lblSendNoticesToAddNew = AddLabel("lblSendNoticesToAddNew", "Add New", "OnClickSendNoticesToAddNew", 50);
				l_gaSendNoticesTo.PositionedControls.AddAtPosition(l_lblSendNoticesToAddNew, 1, l_iGroupAreaRow);
			}
			
			if (l_rResult.IsSuccess)
			{
				p_gaAccountContactsMain.PositionedControls.Add(l_gaSendNoticesTo);
			}
			
			return l_rResult;
		}
		
		
		
		
		#endregion

		/// <summary>
		/// Writes names, dates and quantity into the row. A name or date equal to its NullDefault
		/// sentinel is stored as DBNull, clearing any earlier value. A quantity equal to the int
		/// sentinel leaves its column untouched, keeping its previous value or the default of 1.
		/// Exceptions from the row setters become an error Result.
		/// </summary>
		private Result FillSendNoticesTo(ref DataRow p_drSendNoticesTo, string p_sSendToLine1, string p_sSendToLine2, 
				DateTime p_dFromDate, DateTime p_dToDate, int p_iSendNoticesQuantity)
		{
			Result l_rResult = Result.Success;
			
			try
			{
				if (p_sSendToLine1 != NullDefault.StringDefault)
				{
					p_drSendNoticesTo["gcSendToLine1"] = p_sSendToLine1;
				}
				else
				{
					p_drSendNoticesTo["gcSendToLine1"] = DBNull.Value;
				}
				if (p_sSendToLine2 != NullDefault.StringDefault)
				{
					p_drSendNoticesTo["gcSendToLine2"] = p_sSendToLine2;
				}
				else
				{
					p_drSendNoticesTo["gcSendToLine2"] = DBNull.Value;
				}
				if (p_dFromDate != NullDefault.DateTimeDefault)
				{
					p_drSendNoticesTo["gcFromDate"] = p_dFromDate;
				}
				else
				{
					p_drSendNoticesTo["gcFromDate"] = DBNull.Value;
				}
				if (p_dToDate != NullDefault.DateTimeDefault)
				{
					p_drSendNoticesTo["gcToDate"] = p_dToDate;
				}
				else
				{
					p_drSendNoticesTo["gcToDate"] = DBNull.Value;
				}
				if (p_iSendNoticesQuantity != NullDefault.IntDefault)
				{
					p_drSendNoticesTo["gcSendNoticesQuantity"] = p_iSendNoticesQuantity;
				}
			}
			catch (Exception ex)
			{
				l_rResult += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, ex.ToString());
			}
			
			return l_rResult;
		}
	}
}
