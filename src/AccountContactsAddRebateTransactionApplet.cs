/*
 * Drives a modal window that adds one rebate transaction for a contact identity. SetDefaultValues
 * creates the transaction component and stores it in CompList under "RebateTransaction", and the
 * handlers fetch it back by that ID, adding a Critical NULLComponent result if it is missing.
 * InitView opens the window, and the int overload also stores the contact key that InitialLoad
 * then uses to stamp defaults and show the contact name. The rebate group popup writes the chosen
 * code into the component, and save checks that code against the latest rebate groups before
 * defaulting fields, adding and closing. Results are combined with +=, so a failure in any step
 * reaches the returned Result.
 */
namespace Welririx.Billing
{
	using System;
	using System.Web;
	using System.Web.UI;
	using System.Data;
	using System.Text;

    using Welririx.Core;
    using Welririx.Core.Business;

	using Welririx.UI.Web;
	using Welririx.UI.Web.Events;
    using Welririx.UI.Web.Controls;

	using Welririx.Resources;
	

	public class AccountContactsAddRebateTransactionApplet : ChildVisualApplet
	{
		/// <summary>
		/// CompList ID shared by every handler below; renaming it on one side only makes the
		/// lookups return null.
		/// </summary>
		private const string m_REBATETRANSACTION						= "RebateTransaction";	
		/// <summary>
		/// Monikers are names handed to NewComponent or CallChildApplet to create the matching
		/// component or child applet.
		/// </summary>
		private const string m_REBATETRANSACTIONMoniker					= "Welririx.Billing.RebateTransaction";
		private const string m_CONTACTIDENTITYMoniker					= "Welririx.Resources.ContactIdentity";
		private const string m_REBATEGROUPCOLLECTIONMoniker				= "Welririx.Billing.RebateGroupCollection";
		private const string m_REBATEGROUPPOPUPAPPLETMoniker			= "Welririx.Billing.RebateGroupPopupApplet";

		/// <summary>
		/// Joined to PagePath by PageUrl and opened by both InitView overloads.
		/// </summary>
		private const string m_REBATETRANSACTIONPage					= "AccountContactsAddRebateTransaction.aspx";

		// Page width x height
		private const int	m_WIDTH										= 680;
		private const int	m_HEIGHT									= 412;

		//Controls 
		private const string m_CONTACTIDEditBox							= "ebContactID";
		/// <summary>
		/// Control that receives the invalid-rebate-group message through DisplayMessage.
		/// </summary>
		private const string m_REBATEGROUPEditBox						= "ebRebateGroup";

		//String Constant for StringName
		private const string m_TITLEOFPAGE								= "TITLEOfPage";
		/// <summary>
		/// These keys also seed the ref string before LoadLocalString fills it with localized text.
		/// </summary>
		private const string m_INVALIDREBATEGROUP							= "INVALIDRebateGroup";

		protected override string PageUrl
		{
			// For a PagePath of "/Billing" this yields
			// "/Billing/AccountContactsAddRebateTransaction.aspx".
			get{return base.PagePath + "/" + m_REBATETRANSACTIONPage;}
		}
		

		/// <summary>
		/// Codes on the Critical results raised here: NULLComponent when a component is missing or
		/// can't be created, FAILEDOperation when a base step, window open or table build fails,
		/// NOTFOUNDControl when the contact edit box isn't found.
		/// </summary>
		public struct AppletResultCodes
		{
			public const long NULLComponent						= 0;
			public const long FAILEDOperation					= 1;
			public const long NOTFOUNDControl					= 2;
		}

		#region SetDefaultsAndRelease
		/// <summary>
		/// The component is created only after the base defaults succeed. If NewComponent returns
		/// null, nothing is stored and no error is added here, so later lookups report
		/// NULLComponent instead.
		/// </summary>
		protected override Result SetDefaultValues()
		{
			Result lrsltAppletRslt = Result.Success;
			lrsltAppletRslt += base.SetDefaultValues();
			if (lrsltAppletRslt.IsSuccess)
			{
				IRebateTransaction lcompRebateTransaction = this.NewComponent(m_REBATETRANSACTIONMoniker,CurrentUser) as IRebateTransaction;
				if (lcompRebateTransaction != null)
				{
					this.CompList.Add(lcompRebateTransaction,m_REBATETRANSACTION);
				}
			}
			else
			{
				// Adds a Critical result on top of the failure already returned by the base call.
				lrsltAppletRslt += new Core.Result(this,AppletResultCodes.FAILEDOperation,ResultSeverity.Critical,"Unable to execute SetDefaultValues().");
			}

			return lrsltAppletRslt;
		}

		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
		}

		#endregion

		#region Init View
		/// <summary>
		/// Init for View
		/// </summary>
		/// <returns></returns>
		public override Result InitView()
		{
			// This overload only opens the window, and only if the title string loaded. It never
			// touches the rebate transaction component.
			Result lrsltAppletRslt = Result.Success;
			string lstrPageTitle = m_TITLEOFPAGE;
			lrsltAppletRslt += ServerApplication.Strings.LoadLocalString(ref lstrPageTitle,this,m_TITLEOFPAGE);

			if (lrsltAppletRslt.IsSuccess)
			{
				lrsltAppletRslt += this.OpenModalWindow(this.PageUrl,m_WIDTH,m_HEIGHT,lstrPageTitle);
			}
			return lrsltAppletRslt;
		}

		/// <summary>
		/// Opens the window, then binds the component to the given contact key. A failed title load
		/// also lands in the else branch, so its message says the window could not open.
		/// </summary>
		public Result InitView(int p_iContactIdentityKey)
		{
			Result lrsltAppletRslt = Result.Success;
			string lstrPageTitle				= m_TITLEOFPAGE;

			lrsltAppletRslt += ServerApplication.Strings.LoadLocalString(ref lstrPageTitle,this,m_TITLEOFPAGE);

			if (lrsltAppletRslt.IsSuccess)
			{
				lrsltAppletRslt += this.OpenModalWindow(this.PageUrl,m_WIDTH,m_HEIGHT,lstrPageTitle);
			}
			if (lrsltAppletRslt.IsSuccess)
			{
				IRebateTransaction lcompRebateTransaction = this.CompList.GetByID(m_REBATETRANSACTION) as IRebateTransaction;
				if (lcompRebateTransaction != null)
				{
					// This key is what InitialLoad passes to SetNameField, so this overload must
					// run first for the contact name to appear.
					lcompRebateTransaction.Identity.IdentityKey = p_iContactIdentityKey;
				}
				else
				{
					lrsltAppletRslt += new Result(this,AppletResultCodes.NULLComponent,ResultSeverity.Critical,"Null object RebateTransaction in CompList in InitView().");
				}
			}
			else
			{
				lrsltAppletRslt += new Result(this,AppletResultCodes.FAILEDOperation,ResultSeverity.Critical,"Unable to open page window in InitView().");
			}

			return lrsltAppletRslt;
		}
		#endregion

		#region Initial Load
		/// <summary>
		/// After a successful base load, it sets PeriodFromDate to the server's current date and
		/// TransactionBy to the signed-in employee. It then fills the contact box. If the base load
		/// fails, nothing is set and no extra result is added.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result lrsltAppletRslt = Result.Success;
			
			lrsltAppletRslt += base.InitialLoad();
		
			if (lrsltAppletRslt.IsSuccess)
			{
				IRebateTransaction lcompRebateTransaction = this.CompList.GetByID(m_REBATETRANSACTION) as IRebateTransaction;

				if (lcompRebateTransaction != null)
				{
					lcompRebateTransaction.PeriodFromDate = ServerApplication.GetDateNow();
					lcompRebateTransaction.TransactionBy.EmployeeID     = this.CurrentUser.Employee.EmployeeID;
	
					lrsltAppletRslt += SetNameField(lcompRebateTransaction.Identity.IdentityKey);
				}
				else
				{
					lrsltAppletRslt += new Result(this,AppletResultCodes.NULLComponent,ResultSeverity.Critical,"Null object RebateTransaction in CompList in InitialLoad().");
				}
			}

			return lrsltAppletRslt;
			
		}
		#endregion

		#region OnPopupRebateGroup
		/// <summary>
		/// Opens the rebate group popup with the current RebateGroup as its argument.
		/// OnCloseSetRebateGroupCode receives the popup's result when it closes.
		/// </summary>
		public Result OnClickPopupRebateGroup()
		{
			Result lrsltAppletRslt = Result.Success;
			
			IRebateTransaction lcompRebateTransaction = this.CompList.GetByID(m_REBATETRANSACTION) as IRebateTransaction;

			if (lcompRebateTransaction != null)
			{
				lrsltAppletRslt += base.CallChildApplet(m_REBATEGROUPPOPUPAPPLETMoniker, 
						new EventDelegate(this.OnCloseSetRebateGroupCode),
					new object[] {lcompRebateTransaction.RebateGroup}); 
			}
			else
			{
				lrsltAppletRslt += new Result(this,AppletResultCodes.NULLComponent,ResultSeverity.Critical,"Null object RebateTransaction in CompList in OnClickPopupRebateGroup().");
			}

			return lrsltAppletRslt;
		}

		/// <summary>
		/// Reads only the first argument as a GridState and only its first selected row. No
		/// arguments, a non-GridState value or no selection returns Success and leaves RebateGroup
		/// unchanged.
		/// </summary>
		public Result OnCloseSetRebateGroupCode(params Object[] p_objRebateGroupCodeGridState)
		{
			Result lrsltAppletRslt = Result.Success;
            
			if (p_objRebateGroupCodeGridState.Length>0)
			{
				Welririx.UI.Web.Controls.GridState lGridState = p_objRebateGroupCodeGridState[0] as Welririx.UI.Web.Controls.GridState;
				if ((lGridState != null) && (lGridState.SelectedRows.Count>0))
				{
					IRebateTransaction lcompRebateTransaction = this.CompList.GetByID(m_REBATETRANSACTION) as IRebateTransaction;
					if (lcompRebateTransaction != null)
					{
						Welririx.UI.Web.Controls.GridState.GridRow row = lGridState.SelectedRows[0];
						// "gcRebateGroupCode" is the same column name that
						// DefineDataTableForRebateGroup builds for validation.
						lcompRebateTransaction.RebateGroup = Converter.CastToString(row.Cells["gcRebateGroupCode"].Value);
					}
					else
					{
						lrsltAppletRslt += new Result(this,AppletResultCodes.NULLComponent,ResultSeverity.Critical,"Null object RebateTransaction in CompList in OnCloseSetRebateGroupCode().");
					}
				}
			}
			
			return lrsltAppletRslt;
		}
		#endregion

		#region OnSaveRebateTransaction
		/// <summary>
		/// Save runs in order: validate the group code, default the fixed fields, Add, then close.
		/// A failed lookup result stops it before the valid flag is even read.
		/// </summary>
		public Result OnSaveRebateTransaction()
		{
			Result lrsltAppletRslt = Result.Success;
			
			IRebateTransaction lcompRebateTransaction = this.CompList.GetByID(m_REBATETRANSACTION) as IRebateTransaction;

			if (lcompRebateTransaction != null)
			{
				bool lbValidRebateGroup;
				// The flag comes back false only when the lookup succeeded and found no rows.
				lrsltAppletRslt += ValidateRebateGroup(lcompRebateTransaction, out lbValidRebateGroup);

				if (lrsltAppletRslt.IsSuccess)
				{
					if (lbValidRebateGroup)
					{
						//need some fields to be defaulted
						lcompRebateTransaction.PeriodToDate			= lcompRebateTransaction.PeriodFromDate;
						// These defaults are applied only after validation passes. PeriodToDate
						// copies the PeriodFromDate set in InitialLoad, so the period covers one
						// date.
						lcompRebateTransaction.RebateAmount			= 0.0m;
						lcompRebateTransaction.Account.AccountKey			= 1;
						lcompRebateTransaction.LineItem.LineItemKey			= 1;
						lcompRebateTransaction.BillRun.BillRunKey				= 1;
						lcompRebateTransaction.Bill.BillKey					= 1;
						lcompRebateTransaction.AccountTransaction.TransactionNumber	=1;

						// Save it
						lrsltAppletRslt += lcompRebateTransaction.Add();
						// The window closes only after a successful Add. Otherwise it stays open
						// with the component intact.
						if (lrsltAppletRslt.IsSuccess)
						{
						
							// Close this Applet
							lrsltAppletRslt += this.CloseModalView();
						}
					}
					else
					{
						// Shows the message next to the rebate group box and leaves the window
						// open so the code can be corrected.
						lrsltAppletRslt += DisplayMessage(m_INVALIDREBATEGROUP,m_REBATEGROUPEditBox);
						return lrsltAppletRslt;
					}
				}
			}
			else
			{
				lrsltAppletRslt += new Result(this,AppletResultCodes.NULLComponent,ResultSeverity.Critical,"Null object RebateTransaction in CompList in OnSaveRebateTransaction().");
			}

			return lrsltAppletRslt;
		}

		#endregion

		#region private methods
		/// <summary>
		/// Starts with valid = true and fills a fresh table from GetLatestRebateGroups, using the
		/// code and NullDefault.StringDefault. Only an empty result sets it false. If building the
		/// table, creating the collection or the fetch fails, the flag stays true but the returned
		/// Result carries the failure.
		/// </summary>
		private Result ValidateRebateGroup(IRebateTransaction p_objRebateTransaction, out bool p_bIsValidRebateGroup)
		{
			Result lrsltAppletRslt = Result.Success;
			p_bIsValidRebateGroup = true;
			DataTable ldtRebateRateGroup = null;

			lrsltAppletRslt += DefineDataTableForRebateGroup(ref ldtRebateRateGroup);

			if (lrsltAppletRslt.IsSuccess)
			{
				IRebateGroupCollection lcompRebateGroupCollection = NewComponent(m_REBATEGROUPCOLLECTIONMoniker,this.CurrentUser) as IRebateGroupCollection;

                if (lcompRebateGroupCollection != null)
				{
					lrsltAppletRslt += lcompRebateGroupCollection.GetLatestRebateGroups( p_objRebateTransaction.RebateGroup,
																			 NullDefault.StringDefault,
																			 ref ldtRebateRateGroup);

					if (lrsltAppletRslt.IsSuccess)
					{
						//if no row returned at all the code must not be valid
						if (ldtRebateRateGroup.Rows.Count<=0)
						{
							p_bIsValidRebateGroup = false;
						}
					}
				}
				else
				{
					lrsltAppletRslt += new Result(this,AppletResultCodes.NULLComponent,ResultSeverity.Critical,"Null object RebateGroupCollection in ValidateRebateGroup().");
				}
			}
			return lrsltAppletRslt;
		}
		#endregion


		#region SetNameFieldAndShowLinks
		/// <summary>
		/// Sets the Name field for Contact Identity
		/// with the name of the Contact Identity
		/// </summary>
		/// <param name="p_iContactIdentityKey"></param>
		/// <returns></returns>
		private Result SetNameField(int p_iContactIdentityKey)
		{
			// Builds the name as "Last,First Middle" and skips empty parts. For example, last
			// "Ab", first "Cd" and middle "E" give "Ab,Cd E", and an empty first name gives
			// "Ab,E".
			Result lrsltAppletRslt = Result.Success;
			
			Welririx.UI.Web.Controls.EditBox lebContactID = this.FindControl(m_CONTACTIDEditBox) as Welririx.UI.Web.Controls.EditBox;

			if (lebContactID != null)
			{
				IContactIdentity lComponentContactIdentity = NewComponent(m_CONTACTIDENTITYMoniker,this.CurrentUser) as IContactIdentity;
			
				if (lComponentContactIdentity != null)
				{
					lComponentContactIdentity.IdentityKey = p_iContactIdentityKey;

					// If loading by key fails, the box keeps its current text and the failure is
					// returned.
					lrsltAppletRslt += lComponentContactIdentity.LoadByKey();

					if (lrsltAppletRslt.IsSuccess)
					{
						System.Text.StringBuilder lsbContactName = new System.Text.StringBuilder();
					
						if (lComponentContactIdentity.LastName.Length>0)
						{
							lsbContactName.Append(lComponentContactIdentity.LastName);
							lsbContactName.Append(",");
						}

						if (lComponentContactIdentity.FirstName.Length>0)
						{
							lsbContactName.Append(lComponentContactIdentity.FirstName);
							lsbContactName.Append(" ");
						}

						lsbContactName.Append(lComponentContactIdentity.MiddleName);
						lebContactID.Text  = lsbContactName.ToString();
					}
				}
				else
				{
					lrsltAppletRslt += new Result(this,AppletResultCodes.NULLComponent,ResultSeverity.Critical,"Unable to create object of ContactIdentity in SetNameFieldAndShowLinks().");
				}
			}
			else
			{
				lrsltAppletRslt += new Result(this,AppletResultCodes.NOTFOUNDControl,ResultSeverity.Critical,"Unable to find control ebContactID in SetNameFieldAndShowLinks().");
			}
			return lrsltAppletRslt;
		}
		#endregion

		#region DefineDataTableForRebateGroup
		/// <summary>
		/// Replaces whatever the ref table held with a new one of four typed columns. Any exception
		/// becomes a FAILEDOperation result rather than propagating.
		/// </summary>
		private Result DefineDataTableForRebateGroup(ref DataTable p_dtRebateGroup)
		{
			Result lrsltAppletRslt = Result.Success;

			try
			{
				p_dtRebateGroup = new DataTable();
				p_dtRebateGroup.Columns.Add(new DataColumn("gcRebateGroupKey",typeof(int)));
				p_dtRebateGroup.Columns.Add(new DataColumn("gcRebateGroupCode",typeof(string)));
				p_dtRebateGroup.Columns.Add(new DataColumn("gcDescription",typeof(string)));
				p_dtRebateGroup.Columns.Add(new DataColumn("gcEffectiveDate",typeof(DateTime)));
			}
			catch (Exception exc)
			{
				lrsltAppletRslt += new Result(this,AppletResultCodes.FAILEDOperation,ResultSeverity.Critical,exc.Message + " in DefineDataTableForRebateGroup().");
			}
			return lrsltAppletRslt;
		}
		#endregion

		#region common DisplayMessage
		/// <summary>
		/// Loads the localized text for the message ID and queues a CmdSetValidationMsg on the page
		/// for the given control. Passing NullDefault.StringDefault as the control ID loads the
		/// text but shows nothing.
		/// </summary>
		private Result DisplayMessage(string p_sMsgID, string p_strControlID)
		{
			Result lrsltAppletRslt = Result.Success;				   
			string lstrMsgText = p_sMsgID;

			lrsltAppletRslt += ServerApplication.Strings.LoadLocalString(ref lstrMsgText,this,p_sMsgID);			
			if(!p_strControlID.Equals(NullDefault.StringDefault))
			{
				lrsltAppletRslt += this.Page.AddCommand(new CmdSetValidationMsg(p_strControlID,lstrMsgText));
			}
			return lrsltAppletRslt;
		}
		#endregion
	}
}
