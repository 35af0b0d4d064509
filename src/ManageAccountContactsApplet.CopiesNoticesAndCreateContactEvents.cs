using System;
using System.Data;
using System.Collections;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using System.Collections.Generic;
using Welririx.Resources;
using Welririx.UI.Web.Controls;

namespace Welririx.Billing
{
    public partial class ManageAccountContactsApplet : Welririx.UI.Web.ChildVisualApplet
    {
        #region SendBillCopiesTo Events

		/// <summary>		
		/// When OnCloseSendBillCopiesToEdit event called and exit the SendBillCopiesToEdit.aspx file, 
		/// Updates the account recipients under Send Copies To in the Overview -> 
		/// Recipients of Account detail as well as update the data in the child applet of AccountContactsRecipientsApplet.
		/// </summary>
		/// <param name="p_parameters">the parameters consist of IdentityKey, Name.InformalName, 
		/// RecipientID, FromDate, ToDate, Quantity</param>
		/// <returns>The result of process</returns>
		public Result OnCloseSendBillCopiesToEdit(params object[] p_parameters)
		{
			// Handler called when the bill-copies edit child applet closes. It reads six values
			// from p_parameters in a fixed order: identity key, informal name, recipient ID, from
			// date, to date and quantity. An empty or null parameter array returns Success and
			// leaves the state untouched.
			Result l_Result = Result.Success;

			if (p_parameters!= null && p_parameters.Length > 0)
			{
				// Both state values must be present. The dataset holds the in-memory recipient
				// tables, and the ID names the row that was chosen when the editor was opened.
				object l_objSVAccountContactsInformation = this.GetStateValue(m_SVAccountContactsInformation);
				object l_objSVAccountContactInformationID = this.GetStateValue(m_SVAccountContactInformationID);
				
				if ((l_objSVAccountContactsInformation != null) &&
					(l_objSVAccountContactInformationID != null))
				{
					DataSet l_dsAccountContactsInformation = (DataSet)l_objSVAccountContactsInformation;
					int l_intAccountContactInformationID = Converter.CastToInt(l_objSVAccountContactInformationID);

					IContact	l_objContact = null;

					int			l_intIdentityKey		= NullDefault.IntDefault;
					string		l_strInformalName	    = NullDefault.StringDefault;
					string		l_strRecipientID		= NullDefault.StringDefault;
					DateTime	l_dteFromDate			= NullDefault.DateTimeDefault;
					DateTime	l_dteToDate				= NullDefault.DateTimeDefault;
					int			l_intQuantity			= NullDefault.IntDefault;

					#region Getting the Parameters
					// The parameters are read by position, so any change to their order in the
					// child applet has to be matched here. A missing index or an unconvertible
					// date throws, and that exception becomes an error Result instead of escaping
					// the handler.
					try
					{
						l_intIdentityKey		= Converter.CastToInt(p_parameters[0]);
						l_strInformalName		= Converter.CastToString(p_parameters[1]);
						l_strRecipientID		= Converter.CastToString(p_parameters[2]);
						l_dteFromDate			= Convert.ToDateTime(p_parameters[3]);
						l_dteToDate				= Convert.ToDateTime(p_parameters[4]);
						l_intQuantity			= Converter.CastToInt(p_parameters[5]);		
					}
					catch(Exception)
					{
						l_Result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, 
							"Unable to get Contact Information in OnCloseSendBillCopiesToEdit().");
					}
					#endregion

					#region if Identity Key is valid	
					// The contact is only looked up for identity keys greater than 1. For any
					// other key l_objContact stays null, and the address update below is skipped
					// by the same test.
					if (l_Result.IsSuccess && (l_intIdentityKey > 1))
					{
						l_Result += GetIdentityInformation(l_intIdentityKey, false, 
							l_dsAccountContactsInformation.Tables[m_ACCOUNTCONTACTS], out l_objContact);
					}
					#endregion

					#region Updating Send Back Copies To in Memory dataset
					// The name, recipient, dates and quantity are written even when no identity
					// was chosen. Only the address columns depend on a looked-up contact.
					if (l_Result.IsSuccess)
					{
						l_Result += UpdateSendBillCopiesTo(l_intAccountContactInformationID, 
							l_dsAccountContactsInformation.Tables[m_SENDCOPIESTOS], 
							l_strInformalName, l_strRecipientID, l_dteFromDate, l_dteToDate, l_intQuantity);
					}
					#endregion

					#region Updating Send Bill Copies To Address in Memory dataset
					if (l_Result.IsSuccess)
					{
						// This must use the same key test as the lookup above. Without it,
						// UpdateSendBillCopiesToAddress would receive a null contact.
						if (l_intIdentityKey > 1)
						{
							l_Result += UpdateSendBillCopiesToAddress(l_intAccountContactInformationID, 
								l_dsAccountContactsInformation.Tables[m_SENDCOPIESTOS], l_objContact);
						}
					}
					#endregion

					#region Display Recipients Informationin UI Controls
					// The grid is refreshed from the dataset before it is saved back to state.
					// Each step runs only if every earlier step succeeded, so a failure leaves the
					// stored dataset as it was before this event.
					if (l_Result.IsSuccess)
					{
						l_Result += DisplayRecipientsInformation(l_dsAccountContactsInformation);
					}
					#endregion

					#region Save the in memory dataset L_dsAccountContactsInformation into state value
					if (l_Result.IsSuccess)
					{
						// The dataset is written back to state so the change survives to the next
						// request. Nothing is persisted beyond page state here.
						this.SaveStateValue(m_SVAccountContactsInformation, l_dsAccountContactsInformation);
					}
					#endregion
				}
				else
				{						
					l_Result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, 
						"Unable to retrieve state values in OnCloseSendBillCopiesToEdit().");
				}
			}
			
			return l_Result;
		}

		/// <summary>	
		/// This method occurs when OnClickSendBillCopiesToRemove  event called
		/// </summary>
		/// <returns>The successful result of process or not</returns>
		public Result OnClickSendBillCopiesToRemove()
		{
			// The row ID is carried in the clicked control's SourceID, after the remove label. For
			// example, with the label "Remove_" a SourceID of "grid_Remove_42" gives 42. If the
			// label is absent, the method does nothing and returns Success.
			Result l_Result = Result.Success;	
		
			string l_strSourceID = this.VContext.SourceID;
			int l_intIndex = l_strSourceID.IndexOf(m_SENDBILLCOPIESTOREMOVELabel);
			
			if (l_intIndex > -1)
			{
				// Everything before and including the label is stripped, and the remainder is
				// converted to an int.
				int l_intAccountContactInformationID = Converter.CastToInt(
					l_strSourceID.Remove(0, l_intIndex + m_SENDBILLCOPIESTOREMOVELabel.Length));

				object l_objSVAccountContactsInformation = this.GetStateValue(m_SVAccountContactsInformation);
				if (l_objSVAccountContactsInformation != null)
				{
					DataSet l_dsAccountContactsInformation = (DataSet)l_objSVAccountContactsInformation;

					#region Deleting the Selected SendBillCopiesTo Records from the dataset:l_dsAccountContactsInformation
					l_Result += DeleteSendBillCopiesTo(l_intAccountContactInformationID, 
						l_dsAccountContactsInformation.Tables[m_SENDCOPIESTOS]);
					#endregion

					#region Display Recipients Informationin UI Controls
					if (l_Result.IsSuccess)
					{
						l_Result += DisplayRecipientsInformation(l_dsAccountContactsInformation);
					}
					#endregion

					#region Save the in memory dataset L_dsAccountContactsInformation into state value
					if (l_Result.IsSuccess)
					{
						this.SaveStateValue(m_SVAccountContactsInformation, l_dsAccountContactsInformation);
					}
				    #endregion
				}
				else
				{						
					l_Result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, 
						"Unable to retrieve state values in OnClickSendBillCopiesToRemove().");
				}
			}
			return l_Result;
		}

		/// <summary>	
		/// This method occurs when OnClickSendBillCopiesToSelectAddress  event called 
		/// </summary>
		/// <returns>The successful result of process or not</returns>
		public Result OnClickSendBillCopiesToSelectAddress()
		{
			// The select-address window is only opened here. The chosen row ID is saved to state
			// so that OnCloseSendBillCopiesToSelectAddress can find the row when the window
			// closes.
			Result l_Result = Result.Success;	
		
			string l_strSourceID = this.VContext.SourceID;
			int l_intIndex = l_strSourceID.IndexOf(m_SENDBILLCOPIESTOSELECTADDRESSLabel);
			
			if (l_intIndex > -1)
			{
				int l_intAccountContactInformationID = Converter.CastToInt(
					l_strSourceID.Remove(0, l_intIndex + m_SENDBILLCOPIESTOSELECTADDRESSLabel.Length));
				object l_objSVAccountContactsInformation = GetStateValue(m_SVAccountContactsInformation);
				if (l_objSVAccountContactsInformation != null)
				{
					DataSet l_dsAccountContactsInformation = (DataSet)l_objSVAccountContactsInformation;
				
					ArrayList l_alIdentityKey = new ArrayList();
					// The identity keys of the account's contacts, filtered by
					// GetFilterExpression(false), are passed to the child applet as the choices it
					// may offer.
					string l_strFilterExpression = GetFilterExpression(false);

					#region Load the ArrayList List: l_alIdentityKey from the Datatable  AccountContacts in the Dataset associated with the state value =>m_SVAccountContactsInformation
					l_Result += GetColumnValues("gcIdentityKey", l_strFilterExpression,
						l_dsAccountContactsInformation.Tables[m_ACCOUNTCONTACTS],
						out l_alIdentityKey);
					#endregion
					
					#region Call the AccountContactSelectAddress page
					if (l_Result.IsSuccess)
					{
						l_Result += CallChildApplet(m_ACCOUNTCONTACTS_SELECTADDRESSApplet, 
							new Welririx.UI.Web.Events.EventDelegate(this.OnCloseSendBillCopiesToSelectAddress),
							l_alIdentityKey, 
							AccountContactsRecipientType.SendCopiesTo);
				
						// The ID is saved after the child call and only on success. The close
						// handler fails with a state error if this value is missing.
						this.SaveStateValue(m_SVAccountContactInformationID, l_intAccountContactInformationID);
					}
					#endregion
				}
				else
				{						
					l_Result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, 
						"Unable to retrieve state values in OnClickSendBillCopiesToSelectAddress().");
				}
			}
			return l_Result;
		}

		/// <summary>		
		/// Update the account recipient's selected sendcopiesto contact address field
		/// </summary>
		/// <param name="p_parameters">the parameter consists of Identity key</param>
		/// <returns>The successful result of process or not</returns>
		public Result OnCloseSendBillCopiesToSelectAddress(params object[] p_parameters)
		{
			// Close handler for the address picker. Only p_parameters[0], the chosen identity key,
			// is used.
			Result l_Result = Result.Success;	
		
			if (p_parameters!= null && p_parameters.Length > 0)
			{
				object l_objSVAccountContactsInformation = this.GetStateValue(m_SVAccountContactsInformation);
				object l_objSVAccountContactInformationID = this.GetStateValue(m_SVAccountContactInformationID);
				
				if ((l_objSVAccountContactsInformation != null) &&
					(l_objSVAccountContactInformationID != null ))
				{
					#region Getting Account Contact Information
					DataSet l_dsAccountContactsInformation = (DataSet)l_objSVAccountContactsInformation;
					int l_intAccountContactInformationID = Converter.CastToInt(l_objSVAccountContactInformationID);
					int l_intIdentityKey = Converter.CastToInt(p_parameters[0]);
					#endregion

					// A fresh contact component is created and filled from the key. This differs
					// from the edit close handler, which goes through GetIdentityInformation
					// against the AccountContacts table.
					IContact l_objContact = (NewComponent(m_CONTACTMoniker, CurrentUser) as IContact);

					if (l_objContact != null)
					{
						l_Result += GetContactInformation(l_intIdentityKey, ref l_objContact);
					}
					else
					{
						// A null component is reported as an error, and the IsSuccess checks that
						// follow then skip the update, the display and the save.
						l_Result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, 
							"Unable to create Contact component in OnCloseSendBillCopiesToSelectAddress().");
					}

					#region Update the AccountContactsRecipients with SendBillCopiesTo contact address fields 
					if (l_Result.IsSuccess)
					{
						l_Result += UpdateSendBillCopiesToAddress(l_intAccountContactInformationID,
							l_dsAccountContactsInformation.Tables[m_SENDCOPIESTOS],
							l_objContact);
					}
					#endregion

					#region Display Recipients Informationin UI Controls
					if (l_Result.IsSuccess)
					{
						l_Result += DisplayRecipientsInformation(l_dsAccountContactsInformation);
					}
					#endregion

					#region Save the in memory dataset L_dsAccountContactsInformation into state value
					if (l_Result.IsSuccess)
					{
						this.SaveStateValue(m_SVAccountContactsInformation, l_dsAccountContactsInformation);
					}
					#endregion
				}
				else
				{						
					l_Result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, 
						"Unable to retrieve state values in OnCloseSendBillCopiesToSelectAddress().");
				}
			}
			
			return l_Result;
		}
		#endregion

        #region SendNoticesTo Events

		/// <summary>	
		/// Open the SendNoticesToAddNew applet to add a new account recipient in the Overview -> 
		/// Recipients of Account detail.
		/// When onclick the add sendnoticesto button
		/// </summary>
		/// <returns>the result of process</returns>
		public Result OnClickSendNoticesToAddNew()
		{
			// Opens the add/edit applet in add mode. It passes two lists: the identity keys the
			// applet may offer and the existing SendNoticesTo column values it should exclude.
			Result l_Result = Result.Success;	
		
			object l_objSVAccountContactsInformation = this.GetStateValue(m_SVAccountContactsInformation);
				
			if (l_objSVAccountContactsInformation != null)
			{
				#region  Load the Datatable: AccountContacts Ids in the Dataset associated with the state value =>m_SVAccountContactsInformation including parent records into ArrayList List :	
				DataSet l_dsAccountContactsInformation = (DataSet)l_objSVAccountContactsInformation;
				
				ArrayList l_alIdentityKey = new ArrayList();
				ArrayList l_alExistingFromDates =  new ArrayList();
				
				// The exclusion list is built from the gcFromDate column of SendNoticesTo with no
				// filter, so it covers every row.
				l_Result += GetColumnValues("gcFromDate", NullDefault.StringDefault, 
					l_dsAccountContactsInformation.Tables[m_SENDNOTICESTOS], 
					out l_alExistingFromDates);

				if (l_Result.IsSuccess)
				{
					// The identity list is built only when the exclusion list loaded successfully.
					string l_strFilterExpression = GetFilterExpression(false);

					l_Result += GetColumnValues("gcIdentityKey", l_strFilterExpression,
						l_dsAccountContactsInformation.Tables[m_ACCOUNTCONTACTS],
						out l_alIdentityKey);
				}
				#endregion


				#region Call the AccountContactSendNoticesToAddEdit event
				
				if (l_Result.IsSuccess)
				{
					l_Result += CallChildApplet(m_SENDTO_ADDEDITApplet, 
						new Welririx.UI.Web.Events.EventDelegate(this.OnCloseSendNoticesToAddNew),
						l_alIdentityKey, l_alExistingFromDates,
						AccountContactsRecipientType.SendNoticesTo);
				}

				#endregion
			}
			else
			{						
				l_Result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, 
					"Unable to retrieve state values in OnClickSendNoticesToAddNew().");
			}
			return l_Result;
		}

		/// <summary>		
		/// When OnCloseSendNoticesToAddNew event return from SendNoticesToAddEdit.aspx page,
		/// Return the selected data by user, in the SendNoticesToAddEdit.aspx to update the account 
		/// recipients under Send Notices To in the Overview -> Recipients of Account detail as well as 
		/// add in the data in the child applet of AccountContactsRecipientsApplet.
		/// </summary>
		/// <param name="p_parameters">the parameter consists of IdentityKey, Name.InformalName, RecipientID, 
		/// FromDate, ToDate, Quantity</param>
		/// <returns>The successful result of process or not</returns>
		public Result OnCloseSendNoticesToAddNew(params object[] p_parameters)
		{
			// Add handler: it uses the same six-value positional layout as the bill-copies edit
			// close. The difference is that a new SendNoticesTo row is added here instead of
			// updating one.
			Result l_Result = Result.Success;	
			if (p_parameters!= null && p_parameters.Length > 0)
			{
				object l_objSVAccountContactsInformation = this.GetStateValue(m_SVAccountContactsInformation);
				
				if (l_objSVAccountContactsInformation != null)
				{
					DataSet l_dsAccountContactsInformation = (DataSet)l_objSVAccountContactsInformation;
					IContact	l_objContact				= null;

					int			l_intIdentityKey			= NullDefault.IntDefault;
					string		l_strInformalName			= NullDefault.StringDefault;
					string		l_strRecipientID 			= NullDefault.StringDefault;
					DateTime	l_dteFromDate				= NullDefault.DateTimeDefault;
					DateTime	l_dteToDate					= NullDefault.DateTimeDefault;
					int			l_intQuantity				= NullDefault.IntDefault;

					#region Getting the Parameters
					try
					{
						l_intIdentityKey		= Converter.CastToInt(p_parameters[0]);
						l_strInformalName		= Converter.CastToString(p_parameters[1]);
						l_strRecipientID 		= Converter.CastToString(p_parameters[2]);
						l_dteFromDate			= Convert.ToDateTime(p_parameters[3]);
						l_dteToDate				= Convert.ToDateTime(p_parameters[4]);
						l_intQuantity			= Converter.CastToInt(p_parameters[5]);	
					}
					catch(Exception)
					{
						l_Result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, 
							"Unable to get Contact Information in OnCloseSendNoticesToAddNew().");
					}
					#endregion

					#region Get Identity Information
					if (l_Result.IsSuccess)
					{
						// Adding requires an identity, so the default key is an error here. The
						// edit handlers instead treat a key of 1 or less as "no identity chosen"
						// and carry on.
						if (l_intIdentityKey != NullDefault.IntDefault)
						{
							//Load Identity information into Identity component 
							l_Result += GetIdentityInformation(l_intIdentityKey, false, 
								l_dsAccountContactsInformation.Tables[m_ACCOUNTCONTACTS],
								out l_objContact);
						}
						else
						{
							l_Result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, 
								"Unable to retrieve Identity information in OnCloseSendNoticesToAddNew().");
						}
					}
					#endregion

					#region Add the new info in the Memory Dataset referenced by DataTable:SendNoticesTo
					if (l_Result.IsSuccess)
					{
						// AddSendNoticesTo receives the contact looked up above. That contact is
						// never null at this point, because the default key was rejected earlier.
						l_Result += AddSendNoticesTo(l_dsAccountContactsInformation.Tables[m_SENDNOTICESTOS],
							l_strInformalName, l_strRecipientID, l_dteFromDate, l_dteToDate,l_intQuantity,
							l_objContact);
					}
					#endregion

					#region Display Recipients Informationin UI Controls
					if (l_Result.IsSuccess)
					{
						l_Result += DisplayRecipientsInformation(l_dsAccountContactsInformation);
					}
					#endregion

					#region Save the in memory dataset L_dsAccountContactsInformation into state value
					if (l_Result.IsSuccess)
					{
						this.SaveStateValue(m_SVAccountContactsInformation, l_dsAccountContactsInformation);
					}
					#endregion
				}
				else
				{						
					l_Result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, 
						"Unable to retrieve state values in OnCloseSendNoticesToAddNew().");
				}
			}
			return l_Result;
		}

		/// <summary>	
		/// Open the SendNoticesToEdit applet for editing an account recipient in the Overview -> 
		/// Recipients of Account detail.
		/// when onclick the sendnoticeto edit button-->OnClickSendNoticesToEdit
		/// </summary>
		/// <returns>The successful result of process or not</returns>
		public Result OnClickSendNoticesToEdit()
		{
			// Opens the add/edit applet in edit mode, pre-filled from the selected SendNoticesTo
			// row. The row ID is taken from SourceID after the edit label.
			Result l_Result = Result.Success;	
		
			string l_strSourceID = VContext.SourceID;
			int l_intIndex = l_strSourceID.IndexOf(m_SENDNOTICESTOEDITLabel);
			
			if (l_intIndex > -1)
			{
				int l_intAccountContactInformationID = Converter.CastToInt(
					l_strSourceID.Remove(0, l_intIndex + m_SENDNOTICESTOEDITLabel.Length));

				object l_objSVAccountContactsInformation = this.GetStateValue(m_SVAccountContactsInformation);

				if (l_objSVAccountContactsInformation != null)
				{
					#region Getting the Parameters
					DataSet l_dsAccountContactsInformation = (DataSet)l_objSVAccountContactsInformation;					
					
					ArrayList l_alIdentityKey = new ArrayList();
					ArrayList l_alExistingFromDates =  new ArrayList();

					// These defaults are passed on to the applet for any column that is DBNull, or
					// when no row matches the ID.
					string		l_strSendToLine1		= NullDefault.StringDefault;
					string		l_strSendToLine2		= NullDefault.StringDefault;
					DateTime	l_dteFromDate			= NullDefault.DateTimeDefault;
					DateTime	l_dteToDate				= NullDefault.DateTimeDefault;
					int			l_intSendNoticeQty		= NullDefault.IntDefault;
					#endregion

					#region  Load the Datatable: AccountContacts Ids in the Dataset associated with the state value =>m_SVAccountContactsInformation including parent records into ArrayList List :
					l_Result += GetColumnValues("gcFromDate", NullDefault.StringDefault, 
						l_dsAccountContactsInformation.Tables[m_SENDNOTICESTOS], 
						out l_alExistingFromDates);

					#region get the recipient identity key list
					if (l_Result.IsSuccess)
					{
						string l_strFilterExpression = GetFilterExpression(false);

						l_Result += GetColumnValues("gcIdentityKey", l_strFilterExpression,
							l_dsAccountContactsInformation.Tables[m_ACCOUNTCONTACTS],
							out l_alIdentityKey);
					}
					#endregion

					#region Get the sendbackcopiesto records
					if (l_Result.IsSuccess)
					{
						DataRow l_DataRow = null;
						
						l_Result += GetDataRow(l_intAccountContactInformationID, 
							l_dsAccountContactsInformation.Tables[m_SENDNOTICESTOS], 
							out l_DataRow);

						// A missing row still opens the applet, with default values. Only a failed
						// GetDataRow stops it.
						if ((l_Result.IsSuccess) && (l_DataRow != null))
						{
							// Each column is checked for DBNull before conversion, because
							// Convert.ToDateTime on DBNull throws.
							if(l_DataRow["gcSendToLine1"] != System.DBNull.Value)
							{
								l_strSendToLine1 = Converter.CastToString(l_DataRow["gcSendToLine1"]);
							}
							if(l_DataRow["gcSendToLine2"] != System.DBNull.Value)
							{
								l_strSendToLine2 = Converter.CastToString(l_DataRow["gcSendToLine2"]);
							}
							if(l_DataRow["gcFromDate"] != System.DBNull.Value)
							{
								l_dteFromDate = Convert.ToDateTime(l_DataRow["gcFromDate"]);
							}
							if(l_DataRow["gcToDate"] != System.DBNull.Value)
							{
								l_dteToDate = Convert.ToDateTime(l_DataRow["gcToDate"]);
							}
							if(l_DataRow["gcSendNoticesQuantity"] != System.DBNull.Value)
							{
								l_intSendNoticeQty = Converter.CastToInt(l_DataRow["gcSendNoticesQuantity"]);
							}
						}
					}
					#endregion
					#endregion
					
					#region Call the AccountContactSendNoticesToAddEdit event

					if (l_Result.IsSuccess)
					{
						// The argument order here must match what the add/edit applet reads in
						// edit mode. The add call sends only the two lists and the recipient type.
						l_Result += CallChildApplet(m_SENDTO_ADDEDITApplet, 
							new Welririx.UI.Web.Events.EventDelegate(this.OnCloseSendNoticesToEdit),
							l_alIdentityKey, l_alExistingFromDates,
							l_strSendToLine1, l_strSendToLine2, l_dteFromDate, l_dteToDate, l_intSendNoticeQty,
							AccountContactsRecipientType.SendNoticesTo);

						// The ID is saved only after a successful call, so
						// OnCloseSendNoticesToEdit can update the same row.
						this.SaveStateValue(m_SVAccountContactInformationID, l_intAccountContactInformationID);
					}
					#endregion
				}
				else
				{						
					l_Result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, 
						"Unable to retrieve state values in OnClickSendNoticesToEdit().");
				}
			}
			return l_Result;
		}

		/// <summary>		
		/// When OnCloseSendNoticesToEdit event return from SendNoticesToAddEdit.aspx page,
		/// Return the selected data by user, in the SendNoticesToAddEdit.aspx to update the account 
		/// recipients under Send Notices To in the Overview -> Recipients of Account detail as well as 
		/// update the data in the child applet of AccountContactsRecipientsApplet.
		/// </summary>
		/// <param name="p_parameters">the parameters consist of IdentityKey, Sendtolines, FromDate, ToDate, Qty</param>
		/// <returns>The successful result of process or not</returns>
		public Result OnCloseSendNoticesToEdit(params object[] p_parameters)
		{
			// Edit close for notices. The parameters arrive in positional order: identity key,
			// send-to line 1, send-to line 2, from date, to date and quantity.
			Result l_Result = Result.Success;

			if (p_parameters!= null && p_parameters.Length > 0)
			{
				object l_objSVAccountContactsInformation = this.GetStateValue(m_SVAccountContactsInformation);
				object l_objSVAccountContactInformationID = this.GetStateValue(m_SVAccountContactInformationID);
				
				if ((l_objSVAccountContactsInformation != null) &&
					(l_objSVAccountContactInformationID != null))
				{
					DataSet l_dsAccountContactsInformation = (DataSet)l_objSVAccountContactsInformation;
					int l_intAccountContactInformationID = Converter.CastToInt(l_objSVAccountContactInformationID);
					
					IContact	l_objContact		 = null;
					int			l_intIdentityKey		 = NullDefault.IntDefault;
					string		l_strSendToLine1		 = NullDefault.StringDefault;
					string		l_strSendToLine2		 = NullDefault.StringDefault;
					DateTime	l_dteFromDate			 = NullDefault.DateTimeDefault;
					DateTime	l_dteToDate				 = NullDefault.DateTimeDefault;
					int			l_intSendNoticeQuantity  = NullDefault.IntDefault;		


					#region Getting the parameters
					try
					{
						l_intIdentityKey			 = Converter.CastToInt(p_parameters[0]);
						l_strSendToLine1			 = Converter.CastToString(p_parameters[1]);
						l_strSendToLine2			 = Converter.CastToString(p_parameters[2]);
						l_dteFromDate				 = Convert.ToDateTime(p_parameters[3]);
						l_dteToDate					 = Convert.ToDateTime(p_parameters[4]);
						l_intSendNoticeQuantity	     = Converter.CastToInt(p_parameters[5]);
					}
					catch(Exception)
					{
						l_Result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, 
							"Unable to get Contact Information in OnCloseSendNoticesToEdit().");
					}
					#endregion

					#region Get Identity Information
					if (l_Result.IsSuccess)
					{
						// Keys of 1 or less mean no new identity was chosen. In that case the
						// row's fields are updated but its address is left alone.
						if (l_intIdentityKey > 1)
						{
							l_Result += GetIdentityInformation(l_intIdentityKey, false, 
								l_dsAccountContactsInformation.Tables[m_ACCOUNTCONTACTS], out l_objContact);
						}
					}
					#endregion

					#region updating the in memory dataset SendNoticesTo record which selected
					if (l_Result.IsSuccess)
					{
						// The text lines, dates and quantity are always updated, independent of
						// the identity test.
						l_Result += UpdateSendNoticesTo(l_intAccountContactInformationID, 
							l_dsAccountContactsInformation.Tables[m_SENDNOTICESTOS], 
							l_strSendToLine1, l_strSendToLine2, l_dteFromDate, l_dteToDate, l_intSendNoticeQuantity);
					}
					#endregion

					#region updating the in memory dataset SendNoticesToAddress reocrds which identity key <> default
					if (l_Result.IsSuccess)
					{
						if (l_intIdentityKey > 1)
						{
							// This repeats the key test from above, so l_objContact is non-null
							// whenever it is used here.
							l_Result += UpdateSendNoticesToAddress(l_intAccountContactInformationID, 
								l_dsAccountContactsInformation.Tables[m_SENDNOTICESTOS], l_objContact);
						}
					}
					#endregion

					#region Display Recipients Informationin UI Controls
					if (l_Result.IsSuccess)
					{
						l_Result += DisplayRecipientsInformation(l_dsAccountContactsInformation);
					}
					#endregion

					#region Save the in memory dataset L_dsAccountContactsInformation into state value
					if (l_Result.IsSuccess)
					{
						this.SaveStateValue(m_SVAccountContactsInformation, l_dsAccountContactsInformation);
					}
					#endregion
				}
				else
				{						
					l_Result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, 
						"Unable to retrieve state values in OnCloseSendNoticesToEdit().");
				}			
			}
			return l_Result;
		}

		/// <summary>		
		/// When OnClickSendNoticesToRemove event called :
		///  updates the account recipients under Send Notices To in the Overview -> 
		/// Recipients of Account detail as well as update the data in the child applet of AccountContactsRecipientsApplet.
		/// </summary>
		/// <returns>The successful result of process or not</returns>
		public Result OnClickSendNoticesToRemove()
		{
			// Removal works the same way as for bill copies: the row ID comes from SourceID after
			// the remove label, and an absent label means no action.
			Result l_Result = Result.Success;	
		
			string l_strSourceID = VContext.SourceID;
			int l_intIndex = l_strSourceID.IndexOf(m_SENDNOTICESTOREMOVELabel);
			
			if ( l_intIndex > -1)
			{
				int l_intAccountContactInformationID = Converter.CastToInt(
					l_strSourceID.Remove(0, l_intIndex + m_SENDNOTICESTOREMOVELabel.Length));

				object l_objSVAccountContactsInformation = this.GetStateValue(m_SVAccountContactsInformation);
				if (l_objSVAccountContactsInformation != null)
				{
					DataSet l_dsAccountContactsInformation = (DataSet)l_objSVAccountContactsInformation;

					#region Deleting the Selected SendNoticesTo Records from the dataset:l_dsAccountContactsInformation
					l_Result += DeleteSendNoticesTo(l_intAccountContactInformationID, 
						l_dsAccountContactsInformation.Tables[m_SENDNOTICESTOS]);

					#endregion

					#region Display Recipients Informationin UI Controls
					if (l_Result.IsSuccess)
					{
						l_Result += DisplayRecipientsInformation(l_dsAccountContactsInformation);
					}
					#endregion

					#region Save the in memory dataset L_dsAccountContactsInformation into state value
					if (l_Result.IsSuccess)
					{
						this.SaveStateValue(m_SVAccountContactsInformation, l_dsAccountContactsInformation);
					}
					#endregion 
				}
				else
				{						
					l_Result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, 
						"Unable to retrieve state values in OnClickSendNoticesToRemove().");
				}
			}
			return l_Result;
		}


		/// <summary>	
		/// Open the SendNoticesToSelectAddress applet for updating an account recipient's contact in 
		/// the Overview -> Recipients of Account detail.
		/// </summary>
		/// <returns>The successful result of process or not</returns>
		public Result OnClickSendNoticesToSelectAddress()
		{
			// Opens the address picker for a notices recipient. The saved ID is read back by
			// OnCloseSendNoticesToSelectAddress.
			Result l_Result = Result.Success;	
		
			string l_strSourceID = this.VContext.SourceID;
			int l_intIndex = l_strSourceID.IndexOf(m_SENDNOTICESTOSELECTADDRESSLabel);
			if (l_intIndex > -1)
			{
				int l_intAccountContactInformationID = Converter.CastToInt(
					l_strSourceID.Remove(0, l_intIndex + m_SENDNOTICESTOSELECTADDRESSLabel.Length));

				object l_objSVAccountContactsInformation = this.GetStateValue(m_SVAccountContactsInformation);

				if (l_objSVAccountContactsInformation != null)
				{
					DataSet l_dsAccountContactsInformation = (DataSet)l_objSVAccountContactsInformation;
				
					ArrayList l_alIdentityKey = new ArrayList();
					string l_strFilterExpression = GetFilterExpression(false);

					#region Load the ArrayList List: l_alIdentityKey from the Datatable  AccountContacts in the Dataset associated with the state value =>m_SVAccountContactsInformation
					l_Result += GetColumnValues("gcIdentityKey", l_strFilterExpression,
						l_dsAccountContactsInformation.Tables[m_ACCOUNTCONTACTS],
						out l_alIdentityKey);
					#endregion
					
					#region Call the AccountContactSelectAddress page
					if (l_Result.IsSuccess)
					{
						l_Result += CallChildApplet(m_ACCOUNTCONTACTS_SELECTADDRESSApplet, 
							new Welririx.UI.Web.Events.EventDelegate(this.OnCloseSendNoticesToSelectAddress),
							l_alIdentityKey, 
							AccountContactsRecipientType.SendNoticesTo);
				
						this.SaveStateValue(m_SVAccountContactInformationID, l_intAccountContactInformationID);
					}
					#endregion
				}
				else
				{						
					l_Result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, 
						"Unable to retrieve state values in OnClickSendNoticesToSelectAddress().");
				}
			}
			return l_Result;
		}


		/// <summary>		
		/// Update the account recipient's selected sendnoticesto contact address field
		/// </summary>
		/// <param name="p_parameters">the parameter consists of Identity key</param>
		/// <returns>The successful result of process or not</returns>
		public Result OnCloseSendNoticesToSelectAddress(params object[] p_parameters)
		{
			// This mirrors OnCloseSendBillCopiesToSelectAddress, but it writes to the
			// SendNoticesTo table.
			Result l_Result = Result.Success;	
		
			if (p_parameters!= null && p_parameters.Length > 0)
			{
				object l_objSVAccountContactsInformation = this.GetStateValue(m_SVAccountContactsInformation);
				object l_objSVAccountContactInformationID = this.GetStateValue(m_SVAccountContactInformationID);
				
				if ((l_objSVAccountContactsInformation != null) &&
					(l_objSVAccountContactInformationID != null ))
				{
					#region Getting Account Contact Information
					DataSet l_dsAccountContactsInformation = (DataSet)l_objSVAccountContactsInformation;
					int l_intAccountContactInformationID = Converter.CastToInt(l_objSVAccountContactInformationID);
					int l_intIdentityKey = Converter.CastToInt(p_parameters[0]);
					#endregion

					IContact l_objContact = (NewComponent(m_CONTACTMoniker, CurrentUser) as IContact);

					if (l_objContact != null)
					{
						l_Result += GetContactInformation(l_intIdentityKey, ref l_objContact);
					}
					else
					{
						l_Result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, 
							"Unable to create Contact component in OnCloseSendNoticesToSelectAddress().");
					}

					#region Update the AccountContactsRecipients with Send Notices To contact address fields 
					if (l_Result.IsSuccess)
					{
						l_Result += UpdateSendNoticesToAddress(l_intAccountContactInformationID,
							l_dsAccountContactsInformation.Tables[m_SENDNOTICESTOS],
							l_objContact);
					}
					#endregion

					#region Display Recipients Informationin UI Controls
					if (l_Result.IsSuccess)
					{
						l_Result += DisplayRecipientsInformation(l_dsAccountContactsInformation);
					}
					#endregion

					#region Save the in memory dataset L_dsAccountContactsInformation into state value
					if (l_Result.IsSuccess)
					{
						this.SaveStateValue(m_SVAccountContactsInformation, l_dsAccountContactsInformation);
					}
					#endregion 
				}
				else
				{						
					l_Result += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, 
						"Unable to retrieve state values in OnCloseSendNoticesToSelectAddress().");
				}
			}
			
			return l_Result;
		}
        #endregion



		#region OnCreate ContactIdentity
		/// <summary>
		/// Go to AccountContactsContactDetail page: AccountContactsDetailTabPane.aspx when
		/// onclick button: Next in AccountContactsCreateContacIdentity.aspx page
		/// </summary>
		/// <returns>The result of process</returns>
		public Result OnClickNextCreateContactIdentity()
		{
			// Page navigation happens only when the page controls validate. If validation fails,
			// the method returns Success and stays on the current page.
			Result l_Result = Result.Success;	
		
			if (ValidatePageControls() && l_Result.IsSuccess)
			{
				//Go to the page: AccountContactsDetailTabPane.aspx
				l_Result += SetViewPage(PagePath + "/AccountContactsDetailTabPane.aspx");
			}
			return l_Result;
		}


		/// <summary>
		/// Clear the contact identity name information in create contact identity and initialize the page
		/// when onclick button: Clear in contact detail information  page
		/// </summary>
		/// <returns>The result of process</returns>
		public Result OnClickClearCreateIdentity()
		{
			Result l_Result = Result.Success;			
			//Clear edit control values to default in page AccountContactsCreateContactIdentity
			l_Result += ClearAccountContactIdentity();
			return l_Result;
		}
		#endregion

		#region ContactIdenitySearch

		/// <summary>
		/// Go to contact detail page: AccountContactsDetailTabPane.aspx page
		/// when onclick button: Next in AccountContactsContactIdentitySearch.aspx page
		/// </summary>
		/// <returns>The result of process</returns>
		public Result OnClickNextContactSearch()
		{
			Result l_Result = Result.Success;	

			//Load Contact total details in a Contact component and Contact Identity in Identity component
			//of the AccountContact component and Go to Contact Detail Information page
			l_Result += LoadContactDetailPage();
			return l_Result;

		}

		/// <summary>
		/// Go to AccountContactsContactIdentitySearch.aspx page
		/// when onclick button: Prevous in AccountContactsContactDetail.aspx page
		/// </summary>
		/// <returns>The result of process</returns>
		public Result OnClickPreviousContactSearch()
		{
			Result l_Result = Result.Success;	
			
			if (l_Result.IsSuccess)
			{
				l_Result += SetViewPage(PagePath + "/AccountContactsContactIdentitySearch.aspx");
			}
			return l_Result;
		
		}

		/// <summary>
		/// Search based on what user input and display the results in tabular format
		/// when onclick button:Search in AccountContactsContactIdentitySearch.aspx page
		/// </summary>
		/// <returns>The result of process</returns>
		public Result OnClickContactSearch()
		{
			// Builds the search condition from whichever contact fields are filled in. Each
			// non-empty field adds a Like condition, and all empty fields add none.
			Result l_Result = Result.Success;

			// Get the where condition for Contact table
			DBOperativeCollection ops = new DBOperativeCollection();
			// Every condition is built with this alias and a "Contact.*" path, so the field paths
			// have to exist under that alias.
			string l_strAliasName = "Resources";

			// Get the   Contact object
			IContact l_Contact = CompList.GetByID(m_CONTACT) as IContact;

			// The fields below call .Length without a null check. Each property is therefore
			// expected to return an empty string, not null, when nothing was entered.
			if( l_Contact != null )
			{
				// Collect all of the where condition
				string lastName = l_Contact.Identity.LastName;
				string city = l_Contact.City;
				string state = l_Contact.State;
				string firstName = l_Contact.Identity.FirstName;
				string zipCode = l_Contact.PostalCode;
				string eMail = l_Contact.EMailAddress;
				string dayPhone = l_Contact.DayPhone;
				string eveningPhone = l_Contact.EveningPhone;

				if (eveningPhone.Length > 0)
				{
					ops.Add(new IDOperativeByCommonID(l_strAliasName, "Contact.EveningPhone", ComparisonOperator.Like, eveningPhone));
				}
				if (dayPhone.Length > 0)
				{
					ops.Add(new IDOperativeByCommonID(l_strAliasName, "Contact.DayPhone", ComparisonOperator.Like, dayPhone));
				}
				if (eMail.Length > 0)
				{
					ops.Add(new IDOperativeByCommonID(l_strAliasName, "Contact.EMailAddress", ComparisonOperator.Like, eMail));
				}
				if (lastName.Length > 0)
				{
					ops.Add(new IDOperativeByCommonID(l_strAliasName, "Contact.Identity.LastName", ComparisonOperator.Like, lastName));
				}
				if (city.Length > 0)
				{
					ops.Add(new IDOperativeByCommonID(l_strAliasName, "Contact.City", ComparisonOperator.Like, city));
				}
				if (firstName.Length > 0)
				{
					ops.Add(new IDOperativeByCommonID(l_strAliasName, "Contact.Identity.FirstName", ComparisonOperator.Like, firstName));
				}
				if (state.Length > 0)
				{
					ops.Add(new IDOperativeByCommonID(l_strAliasName, "Contact.State", ComparisonOperator.Like, state));
				}
				if (zipCode.Length > 0)
				{
					ops.Add(new IDOperativeByCommonID(l_strAliasName, "Contact.PostalCode", ComparisonOperator.Like, zipCode));
				}
				// The condition set is kept in state so the same search can be rebuilt later. It
				// is saved before LoadContacts runs, even if that call then fails.
				this.SaveStateValue(m_SVSelectIdentityWhereCondition, ops);

				// Load the data based on the condition
				l_Result +=LoadContacts(ops);
			}
			else
			{
				l_Result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, 
					"Contact component is null in OnClickContactSearch");
			}
			return l_Result;
		}

		/// <summary>
		///  Go to AccountContactsCreateContactIdentity.aspx page for creating contact identity when onclick button:
		/// New in AccountContactsContactIdentitySearch.aspx page
		/// </summary>
		/// <returns>The result of process</returns>
		public Result OnClickNewContactIdentity()
		{
			Result l_Result = Result.Success;		
			
			//Clear up the account contact identity information and also initialize the page
			l_Result += ClearAccountContactIdentity();

			if(l_Result.IsSuccess && l_Result.IsSuccess)
			{
				//Go to Contact identity creation page
				l_Result += SetViewPage(PagePath + "/AccountContactsCreateContactIdentity.aspx");
			}
			return l_Result;
		}

		/// <summary>
		/// Go to contact detail information page when double click on grid contact identity information 
		/// which user input on contact identity search page
		/// </summary>
		/// <returns>The result of process</returns>
		public Result OnDoubleClickContacts()
		{
			Result l_Result = Result.Success;	
			//Load Contact total details in a Contact component and Contact Identity in Identity component
			//of the AccountContact component and Go to Contact Detail Information page
			l_Result += LoadContactDetailPage();
			return l_Result;
		}

		/// <summary>
		/// Clear the contact identity details information in contact identity search
		/// when onclick button: Clear in Contact identity search detail page
		/// </summary>
		/// <returns>The result of process</returns>
		public Result OnClickClearContactSearch()
		{
			// After the fields are cleared, the results grid is emptied as well, so stale matches
			// do not remain visible. A missing grid state is skipped.
			Result l_Result = Result.Success;
			//Clear up the account contact identity information and also initialize the page
			l_Result += ClearContact();

			if (l_Result.IsSuccess)
			{
				GridState l_GridState = GetControlValueContaining(m_CONTACTSGrid) as GridState;
				if( l_GridState != null )
				{
					l_GridState.ClearData();
				}
			}
			return l_Result;		
		}

		#endregion


        #region OnCreateContactDetails

		/// <summary>
		///  Validate Contact Details and if validation success then
		///  if contact key > default then do update contact information
		///  else add contact information
		///  when onclick Next button from AccountContactsCreateContactDetail.aspx page
		/// </summary>
		/// <returns>The result of process</returns>
		public Result OnClickNextCreateContactDetails()
		{
			// The steps run in order: page validation, seasonal date parsing, date range check,
			// and then either an update or an add. Each step runs only if the previous one
			// succeeded and returned true.
			Result l_Result = Result.Success;
			bool l_blnUpdateSuccess = true;
			if (ValidatePageControls())
			{
				IAccountContact l_AccountContact = CompList.GetByID(m_ACCOUNTCONTACT) as IAccountContact;
				if (l_AccountContact != null)
				{
					#region Validate m_SeasonalFromDateEditBox, m_SeasonalToDateEditBox
					bool l_blnValidSeasonalEffectiveDates = true;
					// This sets the seasonal dates from the edit boxes and reports whether they
					// parsed. When the flag is false, the method ends without the range check and
					// without any save.
					l_Result += SetValidSeasonalEffectiveDates(l_AccountContact.Contact, 
						out l_blnValidSeasonalEffectiveDates);
					#endregion
					
					#region Validate SeasonalEffectiveFrom and  SeasonalEffectiveTo dates
					if (l_Result.IsSuccess)
					{
						if (l_blnValidSeasonalEffectiveDates)
						{
							bool l_blnValidDateRange = true;
							//Validate SeasonalEffectiveFrom and SeasonalEffectiveTo dates
							l_Result += ValidateDateRange(l_AccountContact, out l_blnValidDateRange);
							#endregion

							#region Do Update Or Addition
							if (l_Result.IsSuccess)
							{
								// The range check happens before any write, so the contact is
								// never saved with an invalid seasonal range.
								if (l_blnValidDateRange)
								{
									//If the contact is already associated with the account
									//then do contact information update else do contact information addition
									if (l_AccountContact.Contact.ContactKey > 1)
									{
										//Update the contact information
										l_Result += UpdateContactInformation(l_AccountContact.Contact, 
											out l_blnUpdateSuccess);
										if (l_Result.IsSuccess)
										{
											// The preview page is shown only when the update
											// actually happened. A false flag with a successful
											// Result leaves the page unchanged.
											if (l_blnUpdateSuccess)
											{
												l_Result += SetContactPreviewPage();
											}
										}
									}
									else
									{
										// A ContactKey of 1 or less means the contact is not yet
										// stored, so it is added instead of updated.
										l_Result += AddContactInformation(l_AccountContact.Contact);
									}
								}
							}
							#endregion
						}
					}
				}
				else
				{
					l_Result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, 
						"AccountContact component is NULL in OnClickNextCreateContactDetails");
				}
			}
			return l_Result;
		}

		/// <summary>		
		/// Gets the information to decide whether to create new account contact or update the existing account contact
		/// </summary>
		/// <param name="p_objInput">input to method OnConfirmUpdateContact</param>
		/// <returns>The result of process</returns>
		public Result OnConfirmUpdateContact(params object[] p_objInput)
		{

			// Handles the answer to the duplicate-contact prompt. Only a case-insensitive "YES"
			// combined with a saved duplicate key greater than 1 adopts the existing contact. Any
			// other answer keeps the new contact.
			Result l_Result = Result.Success;
			if (p_objInput != null && p_objInput.Length > 0)
			{
				if (p_objInput[0] != null)
				{
					IAccountContact l_AccountContact = CompList.GetByID(m_ACCOUNTCONTACT) as IAccountContact;
					if (l_AccountContact != null)
					{
						object l_objDuplicateContactKey = this.GetStateValue(m_SVDuplicateContactKey);
						if (l_objDuplicateContactKey != null)
						{
							int l_ContactKey = Converter.CastToInt(l_objDuplicateContactKey);
							
							// The ToUpper call makes "yes" and "Yes" count as agreement as well.
							if (((Converter.CastToString(p_objInput[0]).ToUpper()).Equals("YES")) && (l_ContactKey > 1))
							{
								//Set contact key to the required contact key so that in the process of account contact addition the 
								//account contact with the updated contact would be created
								l_AccountContact.Contact.ContactKey = l_ContactKey;
								
								//Clear the state value m_SVDuplicateContactKey
								this.ClearStateValue(m_SVDuplicateContactKey);

								#region Display SeasonalEffectiveFrom and SeasonalEffectiveTo dates
								l_Result += DisplaySeasonalEffectiveDates(l_AccountContact.Contact);		
								#endregion
							}
						}

						#region Set m_SVServiceAddressSaved state value
						// The service-address flag is set whatever the answer was, including when
						// no duplicate key was stored.
						if (l_Result.IsSuccess)
						{
							bool l_blnServiceAddressSaved;
							CheckServiceAddress(l_AccountContact.Contact, out l_blnServiceAddressSaved);

							//Set this state value to 'Y' if the service address has been changed
							//and set this state value to 'N' if the service address has not been changd
							//This state value will be used in every page that navigates from 
							//AccountContactsCreateContactDetails.aspx page
							if(l_blnServiceAddressSaved)
							{
								this.SaveStateValue(m_SVServiceAddressSaved,"Y");
							}
							else
							{
								this.SaveStateValue(m_SVServiceAddressSaved,"N");
							}
						}
						#endregion
					}
					else
					{
						l_Result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, 
							"AccountContact component is null in OnConfirmUpdateContact");
					}
				}
			}
			return l_Result;
		}

		/// <summary>		
		/// Clear the contact identity details information in ContactDetail and reset the page to initial state
		/// </summary>
		/// <returns>Retruns the success result on completion of short information</returns>
		public Result OnClickClearContactDetails()
		{
			Result l_Result = Result.Success;

			// When the details are cleared, the seasonal date boxes are reset too, but only if the
			// from-date box exists on the current page. After clearing, the service address is
			// assigned again.
			IAccountContact l_AccountContact = CompList.GetByID(m_ACCOUNTCONTACT) as IAccountContact;
			if (l_AccountContact != null)
			{
				//Clear contact details
				l_Result += ClearContactDetails(l_AccountContact);
				
				if (l_Result.IsSuccess)
				{					
					object l_objSeasonalFromDateEditBox = GetControlValueContaining(m_SeasonalFromDateEditBox);

					if (l_objSeasonalFromDateEditBox != null)
					{
						//Set the SeasonalFromDateEditBox and SeasonalToDateEditBox controls to NullDefault
						l_Result += SetControlValueContaining(m_SeasonalFromDateEditBox, NullDefault.StringDefault);
						// The to-date box is reset together with the from-date box, under the same
						// check.
						l_Result += SetControlValueContaining(m_SeasonalToDateEditBox, NullDefault.StringDefault);
					}
					AssignServiceAddress(l_AccountContact);
				}
			}
			else
			{
				l_Result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, 
					"AccountContact component is NULL in OnClearContactDetails");
			}
			return l_Result;
		}	

		/// <summary>		
		/// Changes the SeasonalEffectiveTo date to NullDefault if the control value is empty.
		/// </summary>
		/// <returns>The success result on completion about changing of the SeasonalEffectiveTo date</returns>
        public Result OnChangeSeasonalEffectiveToDate()
        {
            Result l_Result = Result.Success;
			IAccountContact l_AccountContact = CompList.GetByID(m_ACCOUNTCONTACT) as IAccountContact;
			if (l_AccountContact != null)
			{
				// The date is reset first, so an empty or unparsable box leaves it at the default.
				// The component is never left holding a stale date.
				l_AccountContact.Contact.SeasonalEffectiveTo = Welririx.Core.Business.NullDefault.DateTimeDefault;
				object l_objSeasonalToDateEditBox = GetControlValueContaining(m_SeasonalToDateEditBox);
				if ((l_objSeasonalToDateEditBox != null) && 
					(Welririx.Core.Converter.CastToString(l_objSeasonalToDateEditBox) != Welririx.Core.Business.NullDefault.StringDefault))
				{
					try
					{
						// The text is read month first whatever the server's culture, and .Date
						// drops the time part. For example, 3/5/2024 14:30 becomes 03/05/2024 at
						// midnight.
						l_AccountContact.Contact.SeasonalEffectiveTo = 
							System.Convert.ToDateTime(l_objSeasonalToDateEditBox, System.Globalization.CultureInfo.InvariantCulture).Date;
					}
					catch
					{
						// A parse failure shows a message without setting an error Result, and
						// SeasonalEffectiveTo stays at the default.
						l_Result += DisplayMessage("InvalidSeasonalEffectiveDate", GetDecoratedName(m_SeasonalToDateEditBox));
					}
				}
			}
			else
			{
				l_Result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, 
					"AccountContact component is null in OnChangeSeasonalEffectiveToDate");
			}
			return l_Result;
		}
        #endregion
	}
}
