/*
 * Runs a popup in which the user chooses which account contacts make up a send-to line and a
 * care-of line, then hands the chosen names, dates and counts back to the caller that opened it.
 * InitView sorts the given contact ids into four DataTables (available and chosen, top and bottom)
 * and stores them in applet state with the dates, copies, recipient type and preview strings, then
 * opens the modal window. InitialLoad reads that state back to fill the edit boxes and grids, so
 * InitView must run first. The move and clear handlers shift rows between paired grids and rebuild
 * the two preview lines. The save handler validates the previews, dates and copies, then closes
 * the view with an object array whose shape depends on the recipient type.
 */
using System;

using System.Text;
using System.Collections;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.ServerApplication;

using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

using Welririx.Resources;

namespace Welririx.Billing
{
	/// <summary>
	/// Child applet whose data lives in applet state between requests. Each key written through
	/// SaveStateValue in InitView or LoadContactsDataTable is cleared again in CleanUpStateSettings
	/// when the applet closes.
	/// </summary>
	public class AccountContactsSendToContactsApplet : ChildVisualApplet
	{
		#region Internal Constants

		//Monikers
		private const string m_CONTACTIDENTITIESMoniker = "Welririx.Resources.ContactIdentityCollection";
		/// <summary>
		/// NewComponent uses these monikers, together with CurrentUser, to create the contact
		/// identity collection in LoadContactsDataTable and the mail-to configuration in
		/// PrefixCareOfString.
		/// </summary>
		private const string m_MAILTOCONFIGURATIONMoniker = "Welririx.Billing.MailToConfiguration";

		//State Values
		private const string m_SVContactsExists = "ContactsExists";
		/// <summary>
		/// State keys. Each key is written in InitView or LoadContactsDataTable and read back in
		/// InitialLoad, in the click handlers or on the save path. A key that is missing when read
		/// produces a NULLSessionValue error, not a default value.
		/// </summary>
		private const string m_SVCurrentEffectiveDate = "CurrentEffectiveDate";
		/// <summary>
		/// Holds the ArrayList of existing dates passed to InitView. ValidateEffectiveDate
		/// enumerates it as DateTime, so every element must be a DateTime or the foreach cast
		/// throws.
		/// </summary>
		private const string m_SVExistingEffectiveDate = "ExistingEffectiveDates";
		private const string m_SVCurrentToDate = "CurrentToDate";
		private const string m_SVCopies = "Copies";
		private const string m_SVRecipientType = "RecipientType";
		private const string m_SVSendToString = "SendToString";
		private const string m_SVCareOfString = "CareOfString";
		/// <summary>
		/// Holds the DataSet of the four contact tables. getDataTableFromSession and
		/// LoadAccountContactsGrids find tables in it by the table names defined below.
		/// </summary>
		private const string m_SVDataTables = "DataTables";

		//DataTable name
		private const string m_DTBottomLeftContactsTable = "BottomLeftContactsTable";
		/// <summary>
		/// The Define methods give their DataTables these names, and the stored DataSet finds its
		/// tables again by them. A name changed in one place must therefore match in the other.
		/// </summary>
		private const string m_DTBottomRightContactsTable = "BottomRightContactsTable";
		private const string m_DTTopLeftContactsTable = "TopLeftContactsTable";
		private const string m_DTTopRightContactsTable = "TopRightContactsTable";

		//Pages Name
		private const string m_ASPX_AccountContactsSendToContacts = "AccountContactsSendToContacts.aspx";
		private const string m_ASCX_Blank = "AccountContactsBlank.ascx";
		private const string m_ASCX_AccountContactsTopRightSidegrid = "AccountContactsTopRightSidegrid.ascx";
		private const string m_ASCX_AccountContactsBottomRightSidegrid = "AccountContactsBottomRightSidegrid.ascx";

		//Grid Control IDs
		private const string m_GRIDTopRightAccountContacts = "gridTopRightAccountContacts";
		/// <summary>
		/// Grid ids go through GetDecoratedName to read each grid's GridState.
		/// MoveContactsFromGrids and ClearGridContacts switch on these exact strings to choose
		/// column names, and MoveContactsFromGrids also tests the target id for the text Left.
		/// </summary>
		private const string m_GRIDTopLeftAccountContacts = "gridTopLeftAccountContacts";
		private const string m_GRIDBottomRightAccountContacts = "gridBottomRightAccountContacts";
		private const string m_GRIDBottomLeftAccountContacts = "gridBottomLeftAccountContacts";

		//EditBox Control IDs
		private const string m_EDITBOXebLine1Preview = "ebLine1Preview";
		/// <summary>
		/// Edit box ids are decorated for GetControlValue and SetControlValue. They are passed
		/// undecorated to FindControl, to CmdSetControlAttribute and as the control id for
		/// validation messages.
		/// </summary>
		private const string m_EDITBOXebEffective = "ebEffective";
		private const string m_EDITBOXebLine2Preview = "ebLine2Preview";
		private const string m_EDITBOXebToDate = "ebToDate";
		private const string m_EDITBOXebCopies = "ebCopies";

		//Applet Popup WIDTH HEIGHT
		private const int m_Window_WIDTH = 642;
		/// <summary>
		/// InitView passes this popup size in pixels to OpenModalWindow.
		/// </summary>
		private const int m_Window_HEIGHT = 715;

		//Others
		private const int m_MailToConfigurationKey = 1000;

		#endregion Internal Constants

		#region Internal ENUM

		/// <summary>
		/// Codes for the Results this applet raises itself. Each failure site picks one; for
		/// example, NULLSessionValue marks a missing state key, and NULLGridState marks a grid
		/// whose state cannot be read in ClearGridContacts, MoveContactsFromGrids or
		/// GetPreviewName.
		/// </summary>
		public struct ResultCodesApplet
		{
			public const long NULLComponent					= 0x0;
			public const long NULLObject					= 0x1;
			public const long FAILEDDataTableOperation		= 0x2;
			public const long NULLSessionValue				= 0x3;
			public const long GenericERROR                  = 0x4;
			public const long NULLParameter					= 0x5;
			public const long NULLGridState					= 0x6;
		}

		#endregion Internal ENUM

		#region Overrides

		// PageUrl
		// Purpose: this property must be overridden in every applet. This property gets the user control URI.
		// Return: Value of the user control URI for this applet
		protected override string PageUrl
		{
			// Joins the base PagePath with the aspx page name. InitView passes the result to
			// OpenModalWindow as the page to show.
			get
			{
				return PagePath + "/" + m_ASPX_AccountContactsSendToContacts;
			}
		}

		#endregion Overrides

		#region Constructor

		/// <summary>
		/// Stores nothing; all setup happens later in InitView and InitialLoad.
		/// </summary>
		public AccountContactsSendToContactsApplet()
		{
		}
		#endregion Constructor

		/// <summary>
		/// CleanUpStateSettings
		/// Purpose: When an applet is closed this method will automatically execute. 
		/// This method is used to clean up the session state of the applet.
		/// Return: void.
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			// Clears each of the nine keys this applet saves before running the base cleanup. Any
			// new state key saved elsewhere in this class must also be added here so that closing
			// the applet removes it.
			ClearStateValue(m_SVExistingEffectiveDate);
			ClearStateValue(m_SVCurrentEffectiveDate);
			ClearStateValue(m_SVCurrentToDate); 
			ClearStateValue(m_SVCopies);
			ClearStateValue(m_SVRecipientType);
			ClearStateValue(m_SVSendToString);
			ClearStateValue(m_SVCareOfString);
			ClearStateValue(m_SVDataTables);
			ClearStateValue(m_SVContactsExists);
			base.CleanUpStateSettings();
		}
		#region Initialization Function
		/// <summary>
		/// InitView
		/// Purpose: It is the initialization function for the applet.
		/// Parameters:
		///			ArrayList - AccountContactsMainApplet Grid Contact Table
		/// Return: Result - (Success/FAILED)
		///			<UL>
		///				<LI> If the initialization process is successful OpenModalWindow() is called 
		///					 which returns Success or Failure.
		///				<LI> If the initialization process failed an INIT_FAILED Code with a 
		///					 message is returned.
		///			</UL>
		/// </summary>
		public Result InitView(ArrayList p_alContactIds, ArrayList p_alExistingEffectiveDates, AccountContactsRecipientType p_acrtRecipient)
		{
			// Shortest entry point. The effective date is the current local time, including the
			// time of day, which ValidateEffectiveDate later compares exactly. Both preview
			// strings start at the default string, and the six-argument overload does the rest of
			// the work.
			Result result = Result.Success;

			DateTime dtCurrentEffectiveDate = DateTime.Now;

			result += this.InitView(p_alContactIds, p_alExistingEffectiveDates, NullDefault.StringDefault, NullDefault.StringDefault, dtCurrentEffectiveDate, p_acrtRecipient);

			return result;
		}

		/// <summary>
		/// Adds a default of one copy and a to-date of NullDefault.DateTimeDefault, which
		/// SetDefaultValuesofControls treats as no to-date and does not write to the box. It then
		/// calls the full overload.
		/// </summary>
		public Result InitView(ArrayList p_alContactIds, ArrayList p_alExistingEffectiveDates, string p_sSendToString, string p_sCareOfString, DateTime p_dCurrentEffectivedate, AccountContactsRecipientType p_acrtRecipient)
		{
			Result result = Result.Success;

			int iCopies = 1;
			DateTime dtCurrentToDate = NullDefault.DateTimeDefault;

			result += this.InitView(p_alContactIds, p_alExistingEffectiveDates, p_sSendToString, p_sCareOfString, p_dCurrentEffectivedate, dtCurrentToDate, iCopies, p_acrtRecipient);

			return result;
		}

		/// <summary>
		/// Full entry point. When contact ids are given, they are sorted into the four grid tables
		/// and stored. With no ids but a send-to string that has characters, the window still opens
		/// with ContactsExists false, so InitialLoad shows blank available grids and disables the
		/// move buttons. With neither, a NULLParameter error is returned, nothing is saved and no
		/// window opens.
		/// </summary>
		public Result InitView(ArrayList p_alContactIds, ArrayList p_alExistingFromDates, string p_sSendToString, string p_sCareOfString, DateTime p_dCurrentFromDate, DateTime p_dCurrentToDate, int p_iCopies, AccountContactsRecipientType p_acrtRecipient)
		{
			Result result = Result.Success;

			bool bContactsExists = false;

			#region Generate DataTables
			if (p_alContactIds.Count > 0)
			{
				result += LoadContactsDataTable(p_alContactIds, p_sSendToString, p_sCareOfString);

                bContactsExists = true;
            }
            else if (p_sSendToString.Length <= 0)
            {
                result += new Result(this, ResultCodesApplet.NULLParameter, ResultSeverity.Error, "ContactIds parameter is null in InitView().");
            }
			#endregion Generate DataTables

			// State is saved and the window opened only when building the tables succeeded. After
			// a failure, the stored DataSet is also left unwritten, because LoadContactsDataTable
			// saves it only on success.
			if (result.IsSuccess == true)
			{
				SaveStateValue(m_SVExistingEffectiveDate, p_alExistingFromDates);
				SaveStateValue(m_SVContactsExists, bContactsExists);
				SaveStateValue(m_SVCurrentEffectiveDate, p_dCurrentFromDate);
				SaveStateValue(m_SVCurrentToDate, p_dCurrentToDate);
				SaveStateValue(m_SVCopies, p_iCopies);
				// The enum value is stored as is. SetDefaultValuesofControls and
				// SaveAccountContactsRecipientInfo read it back through its string form with
				// Enum.Parse.
				SaveStateValue(m_SVRecipientType, p_acrtRecipient);
				SaveStateValue(m_SVSendToString, p_sSendToString);
				SaveStateValue(m_SVCareOfString, p_sCareOfString);

				string sRecipientList = NullDefault.StringDefault;

				// Picks a localized text from the recipient type. OpenModalWindow receives it
				// along with the page and popup size. A recipient type with no matching case
				// leaves the default string.
				switch (p_acrtRecipient)
				{
					case AccountContactsRecipientType.SendBillsTo:
						sRecipientList = Strings.LoadLocalString("SendBillTo", this);
						break;
					case AccountContactsRecipientType.SendCopiesTo:
						sRecipientList = Strings.LoadLocalString("SendBillCopiesTo", this);
						break;
					case AccountContactsRecipientType.SendNoticesTo:
						sRecipientList = Strings.LoadLocalString("SendNoticesTo", this);
						break;
				}

				if (result.IsSuccess == true)
				{
                    result += OpenModalWindow(PageUrl, m_Window_WIDTH, m_Window_HEIGHT, sRecipientList);
                }
			}

			return result;
		}

		#endregion Initialization Function

		/// <summary>
		/// InitialLoad
		/// Purpose: Initializes the form controls when the applet is loaded.
		/// </summary>
		protected override Result InitialLoad()
		{
			// Runs when the popup page first loads, which is after InitView has stored its state.
			// Base initialization comes first; then SetDefaultValuesofControls fills the form from
			// that state and adds its errors to the same result.
			Result result = base.InitialLoad();

			// Continue Initializing the form.
			result += SetDefaultValuesofControls();

			return result;
		}

		#region Events and Delegates

		#region Grid Events and Delegates

		/// <summary>
		/// GridRearrangeClosed
		/// Purpose: Handles the closing of the Grid Rearrange popup window
		/// Parameters:
		///			<para>The object arrInfo[0] is of type GridState.</para>
		/// Return: Result
		///			<UL>
		///				<LI> If the refresh process is successful Success is returned.
		///				<LI> If the refresh process failed an REFRESH_FAILED Code with a message is returned.
		///			</UL>
		/// </summary>
		public override Result GridRearrangeClosed(params object[] arrInfo)
		{
			Result result = Result.Success;

			result += base.GridRearrangeClosed(arrInfo);

			// After the base handler has run, the id of the rearranged grid decides which preview
			// to rebuild. The top-right grid rebuilds the Line1 preview; any other grid, including
			// either left grid, rebuilds Line2. Preview text follows row order, so a rearrange can
			// change it.
			GridState gridStateKey = arrInfo[0] as GridState;

			if (result.IsSuccess == true)
			{
				if (gridStateKey.ID == m_GRIDTopRightAccountContacts)
				{
					result += SetLine1PreviewName();
				}
				else
				{
					result += SetLine2PreviewName();
				}
			}

			return result;
		}
		#endregion Grid Events and Delegates

		#region "Click Events and Delegates"

		//---------- OnClickBottomClearContacts() ----------
		/// <summary>
		/// OnClickBottomClearContacts
		/// Purpose: This method should Clear Tenant Grid contents 
		/// Return: Result 
		/// </summary>
		public Result OnClickBottomClearContacts()
		{
			Result result = Result.Success;

			// Returns every bottom-right contact to the bottom-left grid. Once that succeeds, the
			// Line2 preview box is blanked, because no care-of names remain.
			result += ClearGridContacts(m_GRIDBottomLeftAccountContacts, m_GRIDBottomRightAccountContacts);

			if (result.IsSuccess == true)
			{
				result += SetControlValue(GetDecoratedName(m_EDITBOXebLine2Preview), NullDefault.StringDefault);
			}

			return result;
		}

		//---------- OnClickBottomContactsMoveLeft() ----------
		/// <summary>
		/// OnClickBottomContactsMoveLeft
		/// Purpose: This method should move contact from Right Bottom Grid to Left Bottom  Grid 
		/// Return: Result 
		/// </summary>
		public Result OnClickBottomContactsMoveLeft()
		{
			Result result = Result.Success;

			int iMaxOrder = NullDefault.IntDefault;
			bool bAtLeastOneIsSelected = false;

			// Moving a contact back to the available bottom grid needs no send-to guard, unlike
			// moving it right. Afterward, Line2 is rebuilt from whatever is left in the
			// bottom-right grid.
			result += MoveContactsFromGrids(m_GRIDBottomRightAccountContacts, m_GRIDBottomLeftAccountContacts, out iMaxOrder, out bAtLeastOneIsSelected);

			// If the move failed or no row was selected, the user sees the SelectContact message
			// instead of a preview update.
			if ((result.IsSuccess == true) && (bAtLeastOneIsSelected) == true)
			{
				if (result.IsSuccess == true)
				{
					result += SetLine2PreviewName();
				}
			}
			else
			{
				result += DisplayMessage("SelectContact", NullDefault.StringDefault);	
			}

			return result;
		}
		//---------- OnClickBottomContactsMoveRight() ----------
		/// <summary>
		/// OnClickBottomContactsMoveRight
		/// Purpose: This method should move Contact from Left Bottom Grid to Right Bottom Grid.
		/// Return: Result 
		/// </summary>
		public Result OnClickBottomContactsMoveRight()
		{
			Result result = Result.Success;

			int iSendToCount = NullDefault.IntDefault;

			bool bAtLeastOneIsSelected = false;

			bool bSendToString = false;
			string sSendToString = NullDefault.StringDefault;

			#region Validate SendToString
			// A care-of contact can be added only when a send-to exists. Either a non-empty
			// send-to string stored by InitView counts as one, or the top-right grid must hold at
			// least one row. A missing state value is an error, and it also blocks the move.
			object objSendToString = this.GetStateValue(m_SVSendToString);
			if (objSendToString != null)
			{
				sSendToString = Converter.CastToString(objSendToString);

				if (sSendToString.Length > 0)
				{
					iSendToCount = 1;
					bSendToString = true;
				}
			}
			else
			{
				result += new Result(this, ResultCodesApplet.NULLSessionValue, ResultSeverity.Error, "Unable to retrieve SendToContacts value from session in OnClickBottomContactsMoveRight().");
			}
			#endregion

			#region Retrieve Count of Contacts
			if (bSendToString == false)
			{
				result += GetCountOfContactIdsFromGrid(m_GRIDTopRightAccountContacts, out iSendToCount);
			}
			#endregion

			// If there is no send-to, or an earlier step failed, the CareOfContactMove message is
			// shown and nothing moves.
			if ((result.IsSuccess == true) && (iSendToCount > 0))
			{
				int iMaxOrder = NullDefault.IntDefault;

				result += MoveContactsFromGrids(m_GRIDBottomLeftAccountContacts, m_GRIDBottomRightAccountContacts, out iMaxOrder, out bAtLeastOneIsSelected);

				if ((result.IsSuccess == true) && (bAtLeastOneIsSelected) == true)
				{
					if (result.IsSuccess == true)
					{
						result += SetLine2PreviewName();
					}
				}
				else
				{
					result += DisplayMessage("SelectContact", NullDefault.StringDefault);	
				}
			}
			else
			{
				result += DisplayMessage("CareOfContactMove", NullDefault.StringDefault);
			}

			return result;
		}
		//---------- OnClickCareOfCheckBox() ----------
		/// <summary>
		/// OnClickCareOfCheckBox
		/// Purpose: This method should Add or Remove Care of string in preview
		/// Return: Result 
		/// </summary>
		public Result OnClickCareOfCheckBox()
		{
			Result result = Result.Success;

			// Rebuilding Line2 reads the care-of checkbox again in PrefixCareOfString. That call
			// adds the configured care-of text in front of the first bottom-right name, or removes
			// it.
			result += SetLine2PreviewName();
			
			return result;
		}
		//---------- OnClickTopClearContacts() ----------
		/// <summary>
		/// OnClickTopClearContacts
		/// Purpose: This method should Clear Tenant Grid contents 
		/// Return: Result 
		/// </summary>
		public Result OnClickTopClearContacts()
		{
			Result result = Result.Success;

			int iCount = NullDefault.IntDefault;
			// Clearing the send-to grid is refused while the bottom-right grid still holds care-of
			// contacts, so care-of names are not left without a send-to. In that case, or if the
			// count fails, the ContactClear message is shown instead.
			result += GetCountOfContactIdsFromGrid(m_GRIDBottomRightAccountContacts, out iCount);
			if ((result.IsSuccess == true) && (iCount <= 0))
			{
				result += ClearGridContacts(m_GRIDTopLeftAccountContacts, m_GRIDTopRightAccountContacts);

				if (result.IsSuccess == true)
				{
					result += SetControlValue(GetDecoratedName(m_EDITBOXebLine1Preview), NullDefault.StringDefault);
				}			
			}
			else
			{
				result += DisplayMessage("ContactClear", NullDefault.StringDefault);
			}

			return result;
		}

		//---------- OnClickTopContactsMoveLeft() ----------
		/// <summary>
		/// OnClickTopContactsMoveLeft
		/// Purpose: This method should move contact from Right Top Grid to Left Top  Grid 
		/// Return: Result 
		/// </summary>
		public Result OnClickTopContactsMoveLeft()
		{
			Result result = Result.Success;

			int iCount = NullDefault.IntDefault;
			bool bCanMoveLeft = true;
			bool bAtLeastOneIsSelected = false;

			#region Validate one row on top right
			// Blocks the move only when exactly one send-to row remains and the bottom-right grid
			// has rows, since moving that row could leave care-of contacts with no send-to. The
			// check uses row counts, not the selection, so in that state even an empty selection
			// shows SendToContactMove.
			result += GetCountOfContactIdsFromGrid(m_GRIDTopRightAccountContacts, out iCount);
			if ((result.IsSuccess == true) && (iCount == 1))
			{
				iCount = 0;
				result += GetCountOfContactIdsFromGrid(m_GRIDBottomRightAccountContacts, out iCount);
				if ((result.IsSuccess == true) && (iCount > 0))
				{
					bCanMoveLeft = false;
				}
				else
				{
					bCanMoveLeft = true;
				}
			}
			else
			{
				bCanMoveLeft = true;
			}
			#endregion

			if (bCanMoveLeft == true)
			{
				int iMaxOrder = NullDefault.IntDefault;

				result += MoveContactsFromGrids(m_GRIDTopRightAccountContacts, m_GRIDTopLeftAccountContacts, out iMaxOrder, out bAtLeastOneIsSelected);

				if ((result.IsSuccess == true) && (bAtLeastOneIsSelected) == true)
				{
					if (result.IsSuccess == true)
					{
						result += SetLine1PreviewName();
					}
				}
				else
				{
					result += DisplayMessage("SelectContact", NullDefault.StringDefault);	
				}
			}
			else
			{
				result += DisplayMessage("SendToContactMove", NullDefault.StringDefault);
			}

			return result;
		}

		//---------- OnClickTopContactsMoveRight() ----------
		/// <summary>
		/// OnClickTopContactsMoveRight
		/// Purpose: This method should move Contact from Left Top Grid to Right Top Grid.
		/// Return: Result 
		/// </summary>
		public Result OnClickTopContactsMoveRight()
		{
			Result result = Result.Success;

			int iMaxOrder = NullDefault.IntDefault;

			bool bAtLeastOneIsSelected = false;

			// Moving into the send-to grid has no guard. Line1 is rebuilt from the top-right rows
			// in their new order.
			result += MoveContactsFromGrids(m_GRIDTopLeftAccountContacts, m_GRIDTopRightAccountContacts, out iMaxOrder, out bAtLeastOneIsSelected);

			if ((result.IsSuccess == true) && (bAtLeastOneIsSelected) == true)
			{
				if (result.IsSuccess == true)
				{
					result += SetLine1PreviewName();
				}
			}
			else
			{
				result += DisplayMessage("SelectContact", NullDefault.StringDefault);	
			}

			return result;
		}

        //---------- OnClickSaveSendBillsToInfo() ----------
        /// <summary>
        /// OnClickSaveSendBillsToInfo
        /// Purpose: This method should save the AccountContactsRecipientInfo and should close the applet  
        /// </summary>
        /// <returns>
        /// Result 
        ///     <para>Success if there is no failures and an appropriate failed result if any failure occurs.</para>
        /// </returns>

        public Result OnClickSaveSendBillsToInfo()
        {
            Result result = Result.Success;

            // ValidatePageControls gates the save. When it returns false, nothing is read, the
            // view stays open and Success is returned.
            if (ValidatePageControls() == true)
            {
                result += SaveAccountContactsRecipientInfo();
            }

            return result;
        }
		#endregion Click Events and Delegates

		#endregion Events and Delegates

		#region Internal Functions


		#region Load DataTable

		//---------- LoadTopRightAccountContactsGrid() ----------
		/// <summary>
		/// LoadTopRightAccountContactsGrid
		/// Purpose: This sets the right contacts grid.
		/// Return: Result 
		///			<UL>
		///				<LI> If the process is successful Success is returned.
		///				<LI> If the process failed an error result is returned with a message.
		///			</UL>
		/// </summary>
		private Result LoadTopRightAccountContactsGrid()
		{
			Result result = Result.Success;

			// Displays a freshly defined, empty top-right table. DisplayGridData clears the grid
			// first, so any rows it held are dropped.
			DataTable dtTemp = DefineTopRightContactsTable();

			result += DisplayGridData(m_GRIDTopRightAccountContacts, ref dtTemp);

			return result;
		}
		//---------- LoadBottomRightAccountContactsGrid() ----------
		/// <summary>
		/// LoadBottomRightAccountContactsGrid
		/// Purpose: This sets the right contacts grid.
		/// Return: Result 
		///			<UL>
		///				<LI> If the process is successful Success is returned.     
		///				<LI> If the process failed an error result is returned with a message.
		///			</UL>
		/// </summary>
		private Result LoadBottomRightAccountContactsGrid()
		{
			Result result = Result.Success;

			// Same as the top-right loader, but for the bottom-right grid: it ends up empty.
			DataTable dtTemp = DefineBottomRightContactsTable();

			result += DisplayGridData(m_GRIDBottomRightAccountContacts, ref dtTemp);

			return result;
		}
		//---------- LoadContactsDataTable() ----------
		/// <summary>
		/// LoadContactsDataTable
		/// Purpose: This generates the contact grid tables and saves them in session.
		/// Parameters:
		///			ArrayList - AccountContactsMainApplet Grid Contact Table
		///			String - current SendToString
		///			String - current CareOfString
		/// Return: Result 
		///			<UL>
		///				<LI> If the process is successful Success is returned.
		///				<LI> If the process failed an error result is returned with a message.
		///			</UL>
		/// </summary>
		private Result LoadContactsDataTable(ArrayList p_alGridContacts, string sendToString, string careOfString)
		{
			Result result = Result.Success;

			// All four tables are created before the lookup. Even when no contact is found, the
			// stored DataSet still holds every table under its name, which
			// LoadAccountContactsGrids depends on.
			DataTable dtTopLeft = DefineTopLeftContactsTable();
			DataTable dtBottomLeft = DefineBottomLeftContactsTable();
			DataTable dtTopRight = DefineTopRightContactsTable();
			DataTable dtBottomRight = DefineBottomRightContactsTable();

			// The identity collection is created through NewComponent and cast with as. A failed
			// creation or cast gives null and a NULLComponent error, and then no DataSet is
			// stored.
			IContactIdentityCollection objContactIdentity = NewComponent(m_CONTACTIDENTITIESMoniker, CurrentUser) as IContactIdentityCollection;

			if (objContactIdentity != null)
			{
				// GetContactIds fills the collection from the given ids. If it reports no data and
				// that result still counts as success, the empty tables are stored.
				result += objContactIdentity.GetContactIds(p_alGridContacts);

				if (result.IsNoDataFound == false && result.IsSuccess)
				{
					// iOrder counts the contacts whose full name was read. The same value is
					// written to both tables the contact lands in, so each table's orders rise but
					// can have gaps. For example, with contacts A, B and C where only B is in the
					// send-to string, top-left gets A 0 and C 2, and top-right gets B 1.
					int iOrder = 0;
					string sConFullName;
					foreach (IContactIdentity objContactIdentityTemp in objContactIdentity)
					{
						sConFullName = NullDefault.StringDefault;
						// Once one GetFullName fails, result stays failed. Every later contact is
						// then skipped and iOrder stops advancing.
						result += objContactIdentityTemp.GetFullName(out sConFullName);

						if (result.IsSuccess == true)
						{
							try
							{
								#region Split String Values to set up grid tables
								// Each contact goes into exactly one top table and exactly one
								// bottom table. Placement on the right is a case-sensitive
								// substring test against the saved strings. With the send-to
								// string Ann Lee & Bob Ray, both those contacts go top right. A
								// contact whose whole name is a part of that string, such as Lee,
								// also matches.
								if (sendToString.Contains(sConFullName))
								{
									dtTopRight.Rows.Add(new object[] { objContactIdentityTemp.IdentityKey, iOrder, sConFullName });
								}
								else
								{
									dtTopLeft.Rows.Add(new object[] { objContactIdentityTemp.IdentityKey, iOrder, sConFullName });
								}

								if (careOfString.Contains(sConFullName))
								{
									dtBottomRight.Rows.Add(new object[] { objContactIdentityTemp.IdentityKey, iOrder, sConFullName });
								}
								else
								{
									dtBottomLeft.Rows.Add(new object[] { objContactIdentityTemp.IdentityKey, iOrder, sConFullName });
								}
								#endregion
							}
							catch (Exception exc)
							{
								result += new Result(this, ResultCodesApplet.FAILEDDataTableOperation, ResultSeverity.Error, "Unable to add datarow in LoadContactsDataTable " + exc.Message);
							}
							iOrder++;
						}
					}
				}
			}
			else
			{
				result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "AccountCollection component is null in LoadContactsDataTable().");
			}

			// The DataSet is written to state only when every earlier step succeeded. An exception
			// while assembling it is caught before SaveStateValue runs, so state is left as it
			// was.
			if (result.IsSuccess == true)
			{
				DataSet dsContactTables = new DataSet();
				try
				{
					dsContactTables.Tables.Add(dtTopLeft);
					dsContactTables.Tables.Add(dtBottomLeft);
					dsContactTables.Tables.Add(dtTopRight);
					dsContactTables.Tables.Add(dtBottomRight);

					SaveStateValue(m_SVDataTables, dsContactTables);
				}
				catch (Exception exc)
				{
					result += new Result(this, ResultCodesApplet.FAILEDDataTableOperation, ResultSeverity.Error, "Unable to add datatable in LoadContactsDataTable " + exc.Message);
				}
			}

			return result;
		}

		/// <summary>
		/// Returns a named table from the stored DataSet. It returns null when nothing is stored,
		/// when the DataSet holds fewer than two tables, or when no table has that name, because
		/// the string indexer of DataTableCollection returns null for an unknown name.
		/// </summary>
		private DataTable getDataTableFromSession(string tableName)
		{
			object objStateValue = GetStateValue(m_SVDataTables);

			DataTable dtReturnTable = null;

			if (objStateValue != null)
			{
				DataSet ds = (DataSet)objStateValue;

				if (ds.Tables.Count > 1)
				{
					dtReturnTable = ds.Tables[tableName];
				}
			}
			return dtReturnTable;
		}
		#endregion "LoadDataTables"

		#region Load Grids
		//---------- LoadAccountContactsGrids() ----------
		/// <summary>
		/// LoadAccountContactsGrids
		/// Purpose: This loads both left and right collection of identies into the 
		///			 right collection of identies.
		/// Return: Result 
		///			<UL>
		///				<LI> If the process is successful Success is returned.
		///				<LI> If the process failed an error result is returned with a message.
		///			</UL>
		/// </summary>
		private Result LoadAccountContactsGrids()
		{
			Result result = Result.Success;

			#region Retrieve Data Table From Session
			// Shows the stored tables in their grids. The two left tables are read directly by
			// name, while the right tables come through getDataTableFromSession and are skipped
			// when null. If the DataSet has fewer than two tables, nothing is shown and no error
			// is raised. If no DataSet is stored at all, a NULLSessionValue error is returned.
			object objdsContactTables = this.GetStateValue(m_SVDataTables);
			if (objdsContactTables != null)
			{
				DataSet dsContactTables = (DataSet)objdsContactTables;
				if (dsContactTables.Tables.Count > 1)
				{
					DataTable dtBottomLeft = dsContactTables.Tables[m_DTBottomLeftContactsTable];
					DataTable dtTopLeft = dsContactTables.Tables[m_DTTopLeftContactsTable];

					DataTable dtTopRight = getDataTableFromSession(m_DTTopRightContactsTable);

					DataTable dtBottomRight = getDataTableFromSession(m_DTBottomRightContactsTable);

					// The tables are passed by reference, so each grid receives the same DataTable
					// instance that is held in the stored DataSet. Each later grid loads only if
					// the previous load succeeded.
					result += DisplayGridData(m_GRIDBottomLeftAccountContacts, ref dtBottomLeft);

					if (result.IsSuccess == true)
					{
						result += DisplayGridData(m_GRIDTopLeftAccountContacts, ref dtTopLeft);
					}

					if ((result.IsSuccess == true) && (dtTopRight != null))
					{
						result += DisplayGridData(m_GRIDTopRightAccountContacts, ref dtTopRight);
					}

					if ((result.IsSuccess == true) && (dtBottomRight != null))
					{
						result += DisplayGridData(m_GRIDBottomRightAccountContacts, ref dtBottomRight);
					}
				}
			}
			else
			{
				result += new Result(this, ResultCodesApplet.NULLSessionValue, ResultSeverity.Error, "Unable to retrieve dsContactTables dataset from session in LoadLeftAccountContactsGrids().");
			}
			#endregion

			return result;
		}

		//---------- LoadBlankLeftAccountContactsGrids() ----------
		/// <summary>
		/// LoadBlankLeftAccountContactsGrids
		/// Purpose: This loads blank tables into the left grids and disables the move buttons.
		/// Return: Result 
		///			<UL>
		///				<LI> If the process is successful Success is returned.
		///				<LI> If the process failed an error result is returned with a message.
		///			</UL>
		/// </summary>
		private Result LoadBlankLeftAccountContactsGrids()
		{
			Result result = Result.Success;

			// Used when InitView received no contact ids. Both available grids get fresh empty
			// tables, and all six move and clear buttons are disabled. The steps are not gated on
			// success, so errors from several of them can accumulate in one result.
			DataTable dtTopLeft = DefineTopLeftContactsTable();
			DataTable dtBottomLeft = DefineBottomLeftContactsTable();

			result += DisplayGridData(m_GRIDTopLeftAccountContacts, ref dtBottomLeft);
			result += DisplayGridData(m_GRIDBottomLeftAccountContacts, ref dtTopLeft);

			result += DisableMoveButtons();

			return result;
		}
		#endregion

		#region Clear Grid
		//---------- ClearGridContacts() ----------
		/// <summary>
		/// ClearGridContacts
		/// Purpose: This clear contacts from the right grid.
		/// Parameters:
		///			String - Key for left grid
		///			String - key for right grid
		/// Return: Result 
		///			<UL>
		///				<LI> If the clear process is successful Success is returned.
		///				<LI> If the clear process failed an error result is returned with a message.
		///			</UL>
		/// </summary>
		private Result ClearGridContacts(string p_sLeftGridId, string p_sRightGridId)
		{
			Result result = Result.Success;

			// Rows are copied from the right grid into the left grid, with order 0, and the right
			// grid is then emptied.
			GridState objRightGridState = (GridState)GetControlValue(GetDecoratedName(p_sRightGridId));
			GridState objLeftGridState = (GridState)GetControlValue(GetDecoratedName(p_sLeftGridId));

			// Both grid states must be found. If either is missing, the result is NULLGridState
			// and neither grid changes. An empty right grid leaves both grids unchanged and
			// returns Success.
			if ((objLeftGridState != null) && (objRightGridState != null))
			{
				DataView dvLeftData = (DataView)objLeftGridState.DataSource;

				string sRightCol = NullDefault.StringDefault;
				string sRightGridColumnNameContactFullName = NullDefault.StringDefault;

				if (objRightGridState.Data.Table.Rows.Count > 0)
				{
					// Only the two right-hand grid ids map to column names, so callers pass the
					// right grid of the top pair or of the bottom pair.
					switch (p_sRightGridId)
					{
						case (m_GRIDTopRightAccountContacts):
							sRightCol = "gcTopRightContactId";
							sRightGridColumnNameContactFullName = "gcTopRightContactFullName";
							break;
						case (m_GRIDBottomRightAccountContacts):
							sRightCol = "gcBottomRightContactId";
							sRightGridColumnNameContactFullName = "gcBottomRightContactFullName";
							break;
					}
										   
					try
					{
						// Returned rows are appended to the end of the left table in the right
						// grid's row order. The left selections are then cleared and the changes
						// accepted, which marks every row Unchanged, before the refresh.
						foreach (DataRow drTable in objRightGridState.Data.Table.Rows)
						{
							dvLeftData.Table.Rows.Add(new object[] { drTable[sRightCol], 0, drTable[sRightGridColumnNameContactFullName] });
						}

						objLeftGridState.ClearSelections();

						dvLeftData.Table.AcceptChanges();
						objLeftGridState.Refresh(true);

						// Clear drops every row of the right table. AcceptChanges and a refresh
						// then make the grid show it as empty.
						objRightGridState.Data.Table.Clear();
						objRightGridState.Data.Table.AcceptChanges();
						objRightGridState.Refresh(true);
					}
					catch (Exception exc)
					{
						result += new Result(this, ResultCodesApplet.FAILEDDataTableOperation, ResultSeverity.Error, "Unable to clear contacts in ClearGridContacts() " + exc.Message);
					}
				}
			}
			else
			{
				result += new Result(this, ResultCodesApplet.NULLGridState, ResultSeverity.Error, "Unable to find Grid in ClearGridContacts().");
			}
			return result;
		}
		#endregion
		//---------- DisplayGridData() ----------
		/// <summary>
		/// DisplayGridData
		/// Purpose: This displays a table in a grid.
		/// Parameters:
		///			String - string grid control name.
		///			DataTable - table to display.
		/// Return: Result 
		///			<UL>
		///				<LI> If the display process is successful Success is returned.
		///				<LI> If the display process failed an error result is returned with a message.
		///			</UL>
		/// </summary>
		private Result DisplayGridData(string p_sGridControlID, ref DataTable p_dTable)
		{
			Result result = Result.Success;

			object objGridValue = GetControlValue(GetDecoratedName(p_sGridControlID));
			GridState objGridTables = (GridState)objGridValue;

			// When the grid already has a GridState, its data is cleared, the table is added and
			// the grid refreshed, each step only if the previous one succeeded. Otherwise the grid
			// control is found by its undecorated id and given the table directly. If neither
			// exists, a NULLObject error is returned.
			if (objGridTables != null)
			{
				result += objGridTables.ClearData();

				if (result.IsSuccess == true)
				{
					result += objGridTables.AddData(p_dTable, false);
				}

				if (result.IsSuccess == true)
				{
					result += objGridTables.Refresh(true);
				}
			}
			else
			{
				object objControl = FindControl(p_sGridControlID);
				if (objControl != null)
				{
					Grid objGridNotSet = (Grid)objControl;
					result += objGridNotSet.AddData(p_dTable);
				}
				else
				{
					result += new Result(this, ResultCodesApplet.NULLObject, ResultSeverity.Error, "Grid object is null in DisplayGridData().");
				}
			}
			return result;
		}

		//---------- MoveContactsFromGrids() ----------
		/// <summary>
		/// MoveContactsFromGrids
		/// Purpose: This moves the selected contacts from one grid to another.
		/// Parameters:
		///			String - Key for grid move from
		///			String - Key for grid move to
		///			Out Int - Returned as the OrderCount for column default sort order in grid move to table
		///			Out Bool - Returned as if any recs were selected in grid move from
		/// Return: Result 
		///			<UL>
		///				<LI> If the move process is successful Success is returned.
		///				<LI> If the move process failed an error result is returned with a message.
		///			</UL>
		/// </summary>
		private Result MoveContactsFromGrids(string p_sGridIdMoveFrom, string p_sGridIdMoveTo, out int p_iMaxOrder, out bool p_bAtLeastOneIsSelected)
		{
			Result result = Result.Success;

			string sMoveFromIdColumn = NullDefault.StringDefault;
			string sMoveFromFullNameColumn = NullDefault.StringDefault;

			int iOrder = NullDefault.IntDefault;

			p_iMaxOrder = NullDefault.IntDefault;
			p_bAtLeastOneIsSelected = false;

			bool bRecSelected = false;

			// Empty grid ids skip all the work: the outputs keep their defaults and Success is
			// returned.
			if ((p_sGridIdMoveFrom.Length > 0) && (p_sGridIdMoveTo.Length > 0))
			{
				#region Set up col and grid var for grid move from
				// Only the source grid's columns are looked up by name. Rows added to the target
				// are positional (id, order, full name), so every contact table must keep those
				// three columns in that order.
				switch (p_sGridIdMoveFrom)
				{
					case (m_GRIDTopRightAccountContacts):
						sMoveFromIdColumn = "gcTopRightContactId";
						sMoveFromFullNameColumn = "gcTopRightContactFullName";
						break;
					case (m_GRIDTopLeftAccountContacts):
						sMoveFromIdColumn = "gcTopLeftContactId";
						sMoveFromFullNameColumn = "gcTopLeftContactFullName";
						break;
					case (m_GRIDBottomRightAccountContacts):
						sMoveFromIdColumn = "gcBottomRightContactId";
						sMoveFromFullNameColumn = "gcBottomRightContactFullName";
						break;
					case (m_GRIDBottomLeftAccountContacts):
						sMoveFromIdColumn = "gcBottomLeftContactId";
						sMoveFromFullNameColumn = "gcBottomLeftContactFullName";
						break;
				}
				#endregion

				GridState objGridTablesMoveFrom = (GridState)GetControlValue(GetDecoratedName(p_sGridIdMoveFrom));
				GridState objGridTablesMoveTo = (GridState)GetControlValue(GetDecoratedName(p_sGridIdMoveTo));

				if ((objGridTablesMoveFrom != null) && (objGridTablesMoveTo != null))
				{
					DataView dvMoveToData = (DataView)objGridTablesMoveTo.DataSource;

					// New rows continue from the target's last row, whose order is read from
					// column index 1. Moving two selected contacts into a grid whose last order is
					// 3 gives them 4 and 5. The last row sets the start, not the largest order.
					if (dvMoveToData.Table.Rows.Count > 0)
					{
						iOrder = Converter.CastToInt(dvMoveToData.Table.Rows[dvMoveToData.Table.Rows.Count-1][1]);
					}
					else
					{
						iOrder = 0;
					}

					int iContactId = NullDefault.IntDefault;
					string sSelectedContactIds = NullDefault.StringDefault;

					try
					{
						// Selected rows are copied to the target inside this loop, but they are
						// removed from the source only afterward. Removing rows from a
						// DataRowCollection while a foreach enumerates it would throw an
						// InvalidOperationException.
						foreach (DataRow drTable in objGridTablesMoveFrom.Data.Table.Rows)
						{
							iContactId = Converter.CastToInt(drTable[sMoveFromIdColumn]);
							string sConFullName = Converter.CastToString(drTable[sMoveFromFullNameColumn]);

							if (objGridTablesMoveFrom.RowIsSelected(drTable) == true)
							{
								iOrder = iOrder + 1;

								#region Move From Grid To Grid
								dvMoveToData.Table.Rows.Add(new object[] { iContactId, iOrder, sConFullName });

								// Builds a comma-separated list of the moved ids for the Select
								// filter below, such as 12,40.
								if (sSelectedContactIds == NullDefault.StringDefault)
								{
									sSelectedContactIds = iContactId.ToString();
								}
								else
								{
									sSelectedContactIds = sSelectedContactIds + "," + iContactId.ToString();
								}

								bRecSelected = true;
								#endregion
							}
						}

						if (bRecSelected == true)
						{
							#region Delete Record To Move
							// The filter becomes, for example, gcTopLeftContactId in (12,40).
							// Every source row with one of those ids is removed, including any
							// unselected row that shares an id.
							DataRow[] drRemoveContact = objGridTablesMoveFrom.Data.Table.Select(sMoveFromIdColumn + " in (" + sSelectedContactIds + ")");

							foreach (DataRow dr in drRemoveContact)
							{
								objGridTablesMoveFrom.Data.Table.Rows.Remove(dr);
							}
							#endregion

							// Both grids have their selections cleared and their tables' changes
							// accepted before the refresh. The grids then redraw with the moved
							// rows and no leftover selection.
							objGridTablesMoveFrom.ClearSelections();

							objGridTablesMoveFrom.Data.Table.AcceptChanges();
							dvMoveToData.Table.AcceptChanges();

							objGridTablesMoveTo.ClearSelections();

							objGridTablesMoveFrom.Refresh(true);
							objGridTablesMoveTo.Refresh(true);

							// When the target id contains Left after its first character, the
							// returned order is taken instead from the source grid's last
							// remaining row, or 0 if that grid is now empty. For other targets it
							// stays at the last order written to the target.
							if (p_sGridIdMoveTo.IndexOf("Left") > 0)
							{
								if (objGridTablesMoveFrom.Data.Table.Rows.Count > 0)
								{
									iOrder = Converter.CastToInt(objGridTablesMoveFrom.Data.Table.Rows[objGridTablesMoveFrom.Data.Table.Rows.Count - 1][1]);
								}
								else
								{
									iOrder = 0;
								}
							}
						}
					}
					catch (Exception exc)
					{
						result += new Result(this, ResultCodesApplet.FAILEDDataTableOperation, ResultSeverity.Error, "Unable to move contacts in MoveContactsFromGrids " + exc.Message);
					}
				}
				else
				{
					result += new Result(this, ResultCodesApplet.NULLGridState, ResultSeverity.Error, "Unable to find Grid in MoveContactsFromGrids().");
				}
			}

			// The outputs are assigned again here so that every path, including empty ids and
			// missing grids, reports the final order and whether any row moved.
			p_iMaxOrder = iOrder;
			p_bAtLeastOneIsSelected = bRecSelected;

			return result;
		}
		//---------- DisableMoveButtons() ----------
		/// <summary>
		/// DisableMoveButtons
		/// Return: Result 
		///			<UL>
		///				<LI> If the disable process is successful Success is returned.
		///				<LI> If the disable process failed an error result is returned with a message.
		///			</UL>
		/// </summary>
		private Result DisableMoveButtons()
		{
			Result result = Result.Success;

			// Each button is looked up by id and disabled on its own. A missing button adds a
			// NULLObject error but does not stop the others, so one call can return several
			// errors.
			Button btnMoveRightTop = (Button)FindControl("btnMoveRight");

			if (btnMoveRightTop != null)
			{
				btnMoveRightTop.Enabled = false;
			}
			else
			{
				result += new Result(this, ResultCodesApplet.NULLObject, ResultSeverity.Error, "Unable to find btnMoveRight Button in DisableMoveButtons().");
			}

			Button btnMoveLeftTop = (Button)FindControl("btnMoveLeft");

			if (btnMoveLeftTop != null)
			{
				btnMoveLeftTop.Enabled = false;
			}
			else
			{
				result += new Result(this, ResultCodesApplet.NULLObject, ResultSeverity.Error, "Unable to find btnMoveLeft Button in DisableMoveButtons().");
			}

			Button btnClearTop = (Button)FindControl("btnClear");

			if (btnClearTop != null)
			{
				btnClearTop.Enabled = false;
			}
			else
			{
				result += new Result(this, ResultCodesApplet.NULLObject, ResultSeverity.Error, "Unable to find btnClear Button in DisableMoveButtons().");
			}
			
			Button btnMoveRightBottom = (Button)FindControl("btnMoveRightBottom");

			if (btnMoveRightBottom != null)
			{
				btnMoveRightBottom.Enabled = false;
			}
			else
			{
				result += new Result(this, ResultCodesApplet.NULLObject, ResultSeverity.Error, "Unable to find btnMoveRightBottom Button in DisableMoveButtons().");
			}


			Button btnMoveLeftBottom = (Button)FindControl("btnMoveLeftBottom");

			if (btnMoveLeftBottom != null)
			{
				btnMoveLeftBottom.Enabled = false;
			}
			else
			{
				result += new Result(this, ResultCodesApplet.NULLObject, ResultSeverity.Error, "Unable to find btnMoveLeftBottom Button in DisableMoveButtons().");
			}

			Button btnClearBottom = (Button)FindControl("btnClearBottom");

			if (btnClearBottom != null)
			{
				btnClearBottom.Enabled = false;
			}
			else
			{
				result += new Result(this, ResultCodesApplet.NULLObject, ResultSeverity.Error, "Unable to find btnClearBottom Button in DisableMoveButtons().");
			}


			return result;
		}

		#region Set Controls

		//---------- SetDefaultValuesofControls() ----------
		/// <summary>
		/// SetDefaultValuesofControls
		/// Return: Result 
		///			<UL>
		///				<LI> If the process is successful Success is returned.
		///				<LI> If the process failed an error result is returned with a message.
		///			</UL>
		/// </summary>
		private Result SetDefaultValuesofControls()
		{
			Result result = Result.Success;

			// This default is used only when the stored recipient type cannot be read. That case
			// already carries an error, which skips every later success-gated step.
			AccountContactsRecipientType acrtRecipientType = AccountContactsRecipientType.SendBillsTo;

			#region Set Controls
			if (result.IsSuccess == true)
			{
				// The steps run in order, and each requires the previous ones to have succeeded.
				// The first missing state value or control therefore stops the rest of the form
				// from being filled.
				object objEffectiveDate = this.GetStateValue(m_SVCurrentEffectiveDate);
				if (objEffectiveDate != null)
				{
					DateTime dtEffectivedate = System.Convert.ToDateTime(objEffectiveDate);
					result += SetControlValue(GetDecoratedName(m_EDITBOXebEffective), dtEffectivedate);
				}
				else
				{
					result += new Result(this, ResultCodesApplet.NULLSessionValue, ResultSeverity.Error, "Unable to retrieve CurrentFromDate object from session in SetDefaultValuesofControls().");
				}
			}

			if (result.IsSuccess == true)
			{
				object objSendToString = this.GetStateValue(m_SVSendToString);
				if (objSendToString != null)
				{
					string sSendToString = Converter.CastToString(objSendToString);
                    result += SetControlValue(GetDecoratedName(m_EDITBOXebLine1Preview), sSendToString);
				}
				else
				{
					result += new Result(this, ResultCodesApplet.NULLSessionValue, ResultSeverity.Error, "Unable to retrieve SendToString value from session in SetDefaultValuesofControls().");
				}
			}

			if (result.IsSuccess == true)
			{
				object objCareOfString = this.GetStateValue(m_SVCareOfString);
				if (objCareOfString != null)
				{
					string sCareOfString = Converter.CastToString(objCareOfString);
					result += SetControlValue(GetDecoratedName(m_EDITBOXebLine2Preview), sCareOfString);
				}
				else
				{
					result += new Result(this, ResultCodesApplet.NULLSessionValue, ResultSeverity.Error, "Unable to retrieve CareOfString value from session in SetDefaultValuesofControls().");
				}
			}

			if (result.IsSuccess == true)
			{
				object objRecipientType = this.GetStateValue(m_SVRecipientType);
				if (objRecipientType != null)
				{
					// The stored enum is turned into its name and parsed back. Enum.Parse throws
					// if that name is not a member of AccountContactsRecipientType.
					acrtRecipientType = (AccountContactsRecipientType)Enum.Parse(typeof(AccountContactsRecipientType), Converter.CastToString(objRecipientType));
				}
				else
				{
					result += new Result(this, ResultCodesApplet.NULLSessionValue, ResultSeverity.Error, "Unable to retrieve AccountContactsRecipientType object from session in SetDefaultValuesofControls().");
				}
			}

			// Copies and notices use a date range and a count. The effective box is relabelled
			// From, and the to-date and copies boxes are shown with labels that depend on the
			// type. Bill recipients instead get client commands that hide those two boxes.
			if ((acrtRecipientType == AccountContactsRecipientType.SendCopiesTo) || (acrtRecipientType == AccountContactsRecipientType.SendNoticesTo))
			{
				if (result.IsSuccess == true)
				{
					EditBox ebEffective = (EditBox)FindControl(m_EDITBOXebEffective);
					if (ebEffective != null)
					{
						ebEffective.LabelText = "From";
						ebEffective.LabelTip = "Effective From Date for Send To String.";
					}
					else
					{
						result += new Result(this, ResultCodesApplet.NULLObject, ResultSeverity.Error, "Unable to find ebEffective EditBox in SetDefaultValuesofControls().");
					}
				}

				if (result.IsSuccess == true)
				{
					EditBox ebToDate = (EditBox)FindControl(m_EDITBOXebToDate);
					if (ebToDate != null)
					{
						ebToDate.Visible = true;
					}
					else
					{
						result += new Result(this, ResultCodesApplet.NULLObject, ResultSeverity.Error, "Unable to find ebToDate EditBox in SetDefaultValuesofControls().");
					}
				}

				if (result.IsSuccess == true)
				{
					EditBox ebCopiesText = (EditBox)FindControl(m_EDITBOXebCopies);

					if (ebCopiesText != null)
					{
						ebCopiesText.Visible = true;

						if (acrtRecipientType == AccountContactsRecipientType.SendCopiesTo)
						{
							ebCopiesText.LabelText = Strings.LoadLocalString("NumberoCopies", this);
							ebCopiesText.LabelTip = Strings.LoadLocalString("NumberofBillCopiestoSend", this);
						}
						else
						{
							ebCopiesText.LabelText = Strings.LoadLocalString("NumberofNotices", this);
							ebCopiesText.LabelTip = Strings.LoadLocalString("NumberofBillNoticestoSend", this);
						}
					}
					else
					{
						result += new Result(this, ResultCodesApplet.NULLObject, ResultSeverity.Error, "Unable to find ebCopies EditBox in SetDefaultValuesofControls().");
					}
				}

				if (result.IsSuccess == true)
				{
					object objToDate = this.GetStateValue(m_SVCurrentToDate);
					if (objToDate != null)
					{
						DateTime dtToDate = System.Convert.ToDateTime(objToDate);
						// A to-date equal to NullDefault.DateTimeDefault, as the middle InitView
						// overload stores, is treated as not set, and the box is left untouched.
						if (dtToDate != NullDefault.DateTimeDefault)
						{
							result += SetControlValue(GetDecoratedName(m_EDITBOXebToDate), dtToDate);
						}
					}
					else
					{
						result += new Result(this, ResultCodesApplet.NULLSessionValue, ResultSeverity.Error, "Unable to retrieve CurrentFromDate object from session in SetDefaultValuesofControls().");
					}
				}

				if (result.IsSuccess == true)
				{
					object objCopies = this.GetStateValue(m_SVCopies);
					if (objCopies != null)
					{
						string sCopies = Converter.CastToString(objCopies);
						// The copy count is turned into text before it is written to the box.
						// SaveAccountContactsRecipientInfo reads it back as an int.
						result += SetControlValue(GetDecoratedName(m_EDITBOXebCopies), sCopies);
					}
					else
					{
						result += new Result(this, ResultCodesApplet.NULLSessionValue, ResultSeverity.Error, "Unable to retrieve CurrentFromDate object from session in SetDefaultValuesofControls().");
					}
				}
			}
			else
			{
				if (result.IsSuccess == true)
				{
					result += (base.Page.AddCommand(new CmdSetControlAttribute(m_EDITBOXebToDate, "Visible", false)));
				}

				if (result.IsSuccess == true)
				{
					result += (base.Page.AddCommand(new CmdSetControlAttribute(m_EDITBOXebCopies, "Visible", false)));
				}
			}

			if (result.IsSuccess == true)
			{
				// ContactsExists, as set by InitView, decides between showing the stored tables in
				// the grids and showing blank available grids with the move buttons disabled.
				object objContactsExists = this.GetStateValue(m_SVContactsExists);
				if (objContactsExists != null)
				{
					bool bContactsExists = Convert.ToBoolean(objContactsExists);

					if (bContactsExists == true)
					{
						result += LoadAccountContactsGrids();
					}
					else
					{
						result += LoadBlankLeftAccountContactsGrids();
					}
				}
				else
				{
					result += new Result(this, ResultCodesApplet.NULLSessionValue, ResultSeverity.Error, "Unable to retrieve ContactExists value from session in SetDefaultValuesofControls().");
				}
			}
			#endregion

			return result;
		}
		#endregion
		#region Define DataTable Structures
		//--------- DefineBottomLeftContactsTable() --------

		/// <summary>
		/// DefineBottomLeftContactsTable
		/// Purpose: This sets columns for the bottom left contacts DataTable.
		/// Return: DataTable
		/// </summary>
		private DataTable DefineBottomLeftContactsTable()
		{
			// Each contact table has three columns in the same order: id, order, full name.
			// LoadContactsDataTable, ClearGridContacts and MoveContactsFromGrids add rows by
			// position and read the order at index 1, so any column added or moved here must be
			// matched there.
			DataTable dtBottomLeftContactsTable = new DataTable(m_DTBottomLeftContactsTable);

			dtBottomLeftContactsTable.Columns.Add(new DataColumn("gcBottomLeftContactId", typeof(int)));
			dtBottomLeftContactsTable.Columns.Add(new DataColumn("gcBottomLeftOrder", typeof(int)));
			dtBottomLeftContactsTable.Columns.Add(new DataColumn("gcBottomLeftContactFullName", typeof(string)));

			return dtBottomLeftContactsTable;
		}
		//---------- DefineBottomRightContactsTable() ----------
		/// <summary>
		/// DefineBottomRightContactsTable
		/// Purpose: This sets columns for the bottom right contacts DataTable.
		/// Return: DataTable
		/// </summary>
		private DataTable DefineBottomRightContactsTable()
		{
			// Same three-column layout as the bottom-left table, with the bottom-right name and
			// column prefix.
			DataTable dtBottomRightContactsTable = new DataTable(m_DTBottomRightContactsTable);

			dtBottomRightContactsTable.Columns.Add(new DataColumn("gcBottomRightContactId", typeof(int)));
			dtBottomRightContactsTable.Columns.Add(new DataColumn("gcBottomRightOrder", typeof(int)));
			dtBottomRightContactsTable.Columns.Add(new DataColumn("gcBottomRightContactFullName", typeof(string)));

			return dtBottomRightContactsTable;
		}
		//--------- DefineTopLeftContactsTable() --------

		/// <summary>
		/// DefineTopLeftContactsTable
		/// Purpose: This sets columns for the top left contacts DataTable.
		/// Return: DataTable
		/// </summary>
		private DataTable DefineTopLeftContactsTable()
		{
			// Same layout again, with the top-left name and column prefix.
			DataTable dtTopLeftContactsTable = new DataTable(m_DTTopLeftContactsTable);

			dtTopLeftContactsTable.Columns.Add(new DataColumn("gcTopLeftContactId", typeof(int)));
			dtTopLeftContactsTable.Columns.Add(new DataColumn("gcTopLeftOrder", typeof(int)));
			dtTopLeftContactsTable.Columns.Add(new DataColumn("gcTopLeftContactFullName", typeof(string)));

			return dtTopLeftContactsTable;
		}

		//--------- DefineTopRightContactsTable() --------

		/// <summary>
		/// DefineTopRightContactsTable
		/// Purpose: This sets columns for the top right contacts DataTable.
		/// Return: DataTable
		/// </summary>
		private DataTable DefineTopRightContactsTable()
		{
			// Same layout again, with the top-right name and column prefix. This table is also
			// what LoadTopRightAccountContactsGrid displays empty.
			DataTable dtTopRightContactsTable = new DataTable(m_DTTopRightContactsTable);

			dtTopRightContactsTable.Columns.Add(new DataColumn("gcTopRightContactId", typeof(int)));
			dtTopRightContactsTable.Columns.Add(new DataColumn("gcTopRightOrder", typeof(int)));
			dtTopRightContactsTable.Columns.Add(new DataColumn("gcTopRightContactFullName", typeof(string)));

			return dtTopRightContactsTable;
		}
		#endregion

		#region Validates

		//---------- ValidateEffectiveDate() ----------
		/// <summary>
		/// ValidateEffectiveDate
		/// Purpose: This checks that the date doesn't already exist
		/// Parameters:
		///			Datetime - effective date to save.
		///			Out bool - is it a valid date
		/// Return: Result 
		///			<UL>
		///				<LI> If the validation process is successful Success is returned.
		///				<LI> If the validation process failed an error result is returned with a message.
		///			</UL>
		/// </summary>
		private Result ValidateEffectiveDate(DateTime p_dEffectivedate, out bool p_bEffectiveDateExists)
		{
			Result result = Result.Success;
			// Reports a clash when the chosen date equals one of the existing dates but differs
			// from the effective date the window opened with, so keeping an entry's own date is
			// allowed. Dates are compared exactly, including the time of day. With existing dates
			// A and B and the window opened with B, choosing B passes, while choosing A shows
			// EffectiveDateExists on the effective box.
			p_bEffectiveDateExists = false;

			bool bEffDateExists = false;

			DateTime dtCurrentEffectiveDate = NullDefault.DateTimeDefault;

			object objEffectiveDates = this.GetStateValue(m_SVExistingEffectiveDate);
			if (objEffectiveDates != null)
			{
				ArrayList alExistingEffectiveDates = (ArrayList)objEffectiveDates;

				// An empty list of existing dates passes at once, without reading the current
				// effective date.
				if (alExistingEffectiveDates.Count > 0)
				{
					#region Retrieve dtCurrentdate
					object objstateCurrentEffectiveDate = this.GetStateValue(m_SVCurrentEffectiveDate);
					if (objstateCurrentEffectiveDate != null)
					{
						dtCurrentEffectiveDate = System.Convert.ToDateTime(objstateCurrentEffectiveDate);
					}
					else
					{
						result += new Result(this, ResultCodesApplet.NULLSessionValue, ResultSeverity.Error, "Unable to retrieve CurrentDate object from session in ValidateEffectiveDate().");
					}
					#endregion

					if (result.IsSuccess == true)
					{
						foreach (DateTime dtExistEffectiveDate in alExistingEffectiveDates)
						{
							if ((result.IsSuccess == true) && (dtExistEffectiveDate.CompareTo(p_dEffectivedate) == 0) && (dtCurrentEffectiveDate.CompareTo(p_dEffectivedate) != 0))
							{
								result += DisplayMessage("EffectiveDateExists", m_EDITBOXebEffective);

								bEffDateExists = true;
								break;
							}
						}
					}
				}
			}
			else
			{
				// A missing list is an error; the out flag then stays false, and the caller relies
				// on result to stop the save.
				result += new Result(this, ResultCodesApplet.NULLSessionValue, ResultSeverity.Error, "Unable to retrieve ExistingDates object from session in ValidateEffectiveDate().");
			}

			p_bEffectiveDateExists = bEffDateExists;
			return result;
		}

		#endregion

		#region Set Preview Name

		/// <summary>
		/// The check reserves room for one delimiter plus " &amp; Others" (9 characters), so a
		/// preview that fits never passes 80 characters. With builder "Ann Lee" (7) and name "Bob
		/// Ray" (7), 7+7+3+3+6=26 is at most 80, giving "Ann Lee &amp; Bob Ray". When the sum
		/// exceeds 80, " &amp; Others" is appended instead and the flag is set. A first name over
		/// 68 characters makes the preview just " &amp; Others".
		/// </summary>
		private void BuildPreviewNameString(string p_sFullName, ref StringBuilder p_sbPreviewName, out bool p_bNameLengthExceeded)
		{
			p_bNameLengthExceeded = NullDefault.BoolDefault;

			string sOthersString = "Others";
			string sDelimiter = " & ";

			if ((p_sFullName.Length + p_sbPreviewName.Length + sDelimiter.Length + sDelimiter.Length + sOthersString.Length) <= 80)
			{
				if (p_sbPreviewName.Length > 0)
				{
					p_sbPreviewName.Append(sDelimiter);
				}
				p_sbPreviewName.Append(p_sFullName);
			}
			else
			{
				p_sbPreviewName.Append(sDelimiter + sOthersString);
				p_bNameLengthExceeded = true;
			}
		}

		/// <summary>
		/// Walks the grid's rows in table order, joining full names until BuildPreviewNameString
		/// signals the limit. For the bottom-right grid only, the first non-empty name goes through
		/// PrefixCareOfString, so the care-of text leads the whole line and counts toward the 80
		/// characters. If that call fails, later rows are skipped.
		/// </summary>
		private Result GetPreviewName(string p_sGridId, string p_sFullNameColumn, out string p_sPreviewName)
		{
			Result result = Result.Success;

			GridState objGridState = (GridState)GetControlValue(GetDecoratedName(p_sGridId));

			p_sPreviewName = NullDefault.StringDefault;
			StringBuilder sbPreviewName = new StringBuilder();

			if (objGridState != null)
			{
				bool bNameLengthExceeded = NullDefault.BoolDefault;
				foreach (DataRow drTable in objGridState.Data.Table.Rows)
				{
					if (result.IsSuccess == true)
					{
						string sConName = Converter.CastToString(drTable[p_sFullNameColumn]);

						if ((sConName.Length > 0) && (sbPreviewName.Length <= 0) && (p_sGridId == m_GRIDBottomRightAccountContacts))
						{
							result += PrefixCareOfString(ref sConName);
						}

						BuildPreviewNameString(sConName, ref sbPreviewName, out bNameLengthExceeded);

						if (bNameLengthExceeded == true)
						{
							break;
						}
					}
				}
			}
			else
			{
				result += new Result(this, ResultCodesApplet.NULLGridState, ResultSeverity.Error, "Unable to find Grid in SetLine2PreviewName().");
			}

			// The builder's text is returned even after an error, so the out value always holds
			// what was built.
			p_sPreviewName = sbPreviewName.ToString();
			return result;
		}

		/// <summary>
		/// Reads the care-of checkbox by a control id containing chkCareOf and loads the mail-to
		/// configuration at key m_MailToConfigurationKey. A missing record becomes a GenericERROR.
		/// When the box is checked and the name is non-empty, the configured care-of text goes in
		/// front of the name. When it is unchecked, that text is removed only where IndexOf finds
		/// it after the first character.
		/// </summary>
		private Result PrefixCareOfString(ref string p_sPreviewName)
		{
			Result result = Result.Success;

			object objCareOfChkBox = GetControlValueContaining("chkCareOf");
			bool bCareofSelected = false;

			string sCareOfString = NullDefault.StringDefault;
			if (objCareOfChkBox != null)
			{
				bCareofSelected = Convert.ToBoolean(objCareOfChkBox);

				IMailToConfiguration objMailToConfiguration = NewComponent(m_MAILTOCONFIGURATIONMoniker, CurrentUser) as IMailToConfiguration;

				if (objMailToConfiguration != null)
				{
					objMailToConfiguration.MailToConfigurationKey = m_MailToConfigurationKey;

					result += objMailToConfiguration.LoadByKey();

					if ((result.IsSuccess == true) && (result.IsNoDataFound == true))
					{
						result += new Result(this, ResultCodesApplet.GenericERROR, ResultSeverity.Error, "GenericERROR: Mail To Configuration order is not setup.");
					}

					if (result.IsSuccess == true)
					{
						sCareOfString = objMailToConfiguration.CareOfString;

						if ((bCareofSelected == true) && (p_sPreviewName.Length > 0))
						{
							p_sPreviewName = sCareOfString + p_sPreviewName;
						}
						else if (p_sPreviewName.IndexOf(sCareOfString) > 0)
						{
							p_sPreviewName = p_sPreviewName.Replace(sCareOfString, NullDefault.StringDefault);
						}
					}
				}
				else
				{
					result += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "MailToConfiguration component is null in PrefixCareOfString().");
				}
			}
			else
			{
				result += new Result(this, ResultCodesApplet.NULLObject, ResultSeverity.Error, "Care Of object is null in PrefixCareOfString().");
			}

			return result;
		}

		/// <summary>
		/// Rebuilds the send-to preview from the top-right grid and writes it to the Line1 box. The
		/// box is left unchanged when building fails.
		/// </summary>
		private Result SetLine1PreviewName()
		{
			Result result = Result.Success;

			string sPreviewName = NullDefault.StringDefault;
			result += GetPreviewName(m_GRIDTopRightAccountContacts, "gcTopRightContactFullName", out sPreviewName);

			if (result.IsSuccess == true)
			{
				result += SetControlValue(GetDecoratedName(m_EDITBOXebLine1Preview), sPreviewName);
			}
			return result;
		}

		/// <summary>
		/// Rebuilds the care-of preview from the bottom-right grid, including the optional care-of
		/// prefix, and writes it to the Line2 box.
		/// </summary>
		private Result SetLine2PreviewName()
		{
			Result result = Result.Success;

			string sPreviewName = NullDefault.StringDefault;
			result += GetPreviewName(m_GRIDBottomRightAccountContacts, "gcBottomRightContactFullName", out sPreviewName);

			if (result.IsSuccess == true)
			{
				result += SetControlValue(GetDecoratedName(m_EDITBOXebLine2Preview), sPreviewName);
			}
			return result;
		}
		#endregion

		#region Save To Database

		//---------- SaveAccountContactsRecipientInfo() ----------
		/// <summary>
		/// SaveAccountContactsRecipientInfo
		/// Purpose: This method should save AccountContactsRecipient Info.
		/// </summary>
		private Result SaveAccountContactsRecipientInfo()
		{
			Result result = Result.Success;

			//variables
			int iCount = NullDefault.IntDefault;
			bool bEffectiveDateExists = false;

			bool bValidCareOf = false;
			DateTime dtEffectiveDate = NullDefault.DateTimeDefault;
			string sSendToString = NullDefault.StringDefault;
			string sCareOfString = NullDefault.StringDefault;
			int iContactId = NullDefault.IntDefault;
			DateTime dtToDate = NullDefault.DateTimeDefault;
			int iCopies = NullDefault.IntDefault;

			bool bValidData = true;

			bool bSendToString = false;
			AccountContactsRecipientType acrtRecipientType = AccountContactsRecipientType.SendBillsTo;

			#region Validate SendToString
			// A non-empty send-to string in state marks an edit of an existing entry. It counts as
			// one send-to, the top-right grid is not counted and no contact id is looked up, so
			// the closing array carries the default id.
			object objSendToString = this.GetStateValue(m_SVSendToString);
			if (objSendToString != null)
			{
				sSendToString = Converter.CastToString(objSendToString);

				if (sSendToString.Length > 0)
				{
					iCount = 1;
					bSendToString = true;
				}
			}
			else
			{
				result += new Result(this, ResultCodesApplet.NULLSessionValue, ResultSeverity.Error, "Unable to retrieve SendToContacts value from session in SaveAccountContactsRecipientInfo().");
			}
			#endregion

			#region Retrieve Count of Contacts
			if (bSendToString == false)
			{
				result += GetCountOfContactIdsFromGrid(m_GRIDTopRightAccountContacts, out iCount);
			}
			#endregion

			if (result.IsSuccess == true)
			{
				// With no send-to at all, the NoSendTo message is shown and the view stays open.
				if (iCount > 0)
				{
					if (bSendToString == false)
					{
						result += GetAddressContactId(out iContactId);
					}

					#region get Preview String
					if (result.IsSuccess == true)
					{
						// The send-to text that is returned is whatever the Line1 box shows now;
						// it replaces the state value read above.
						result += GetEditBoxValue(m_EDITBOXebLine1Preview, out sSendToString);
					}
					#endregion

					#region Get Effective Date
					if (result.IsSuccess == true)
					{
						result += GetEditBoxValue(m_EDITBOXebEffective, out dtEffectiveDate);
					}
					#endregion

					#region Get CareOfString
					if (result.IsSuccess == true)
					{
						// GetCareOfString receives the edit flag so that an edit skips the
						// bottom-right count. An invalid care-of string sets bValidData to false,
						// which skips every remaining check without another message.
						result += GetCareOfString(bSendToString, out sCareOfString, out bValidCareOf);
					}
					#endregion

					if (result.IsSuccess == true)
					{
						if (bValidData == true)
						{
							bValidData = bValidCareOf;
						}
					}

					#region Retrieving AccountContactRecipientType
					if (result.IsSuccess == true)
					{
						if (bValidData == true)
						{
							object objRecipientType = this.GetStateValue(m_SVRecipientType);
							if (objRecipientType != null)
							{
								acrtRecipientType = (AccountContactsRecipientType)Enum.Parse(typeof(AccountContactsRecipientType), Converter.CastToString(objRecipientType));
							}
							else
							{
								result += new Result(this, ResultCodesApplet.NULLSessionValue, ResultSeverity.Error, "Unable to retrieve AccountContactsRecipientType object from session in SaveAccountContactsRecipientInfo().");
							}
						}
					}
					#endregion

					if (result.IsSuccess == true)
					{
						if (bValidData == true)
						{
							#region SendBillCopiesTo and SendNoticesTo
							// For copies and notices, a to-date that is set and earlier than the
							// effective date shows SmallToDate, and the copies are then left
							// unread. Next, the count must be above zero; 0 shows InvalidCopies or
							// InvalidNotices, while 2 passes. On success the view closes with six
							// values: contact id, send-to, care-of, effective date, to-date and
							// copies.
							if ((acrtRecipientType == AccountContactsRecipientType.SendCopiesTo) || (acrtRecipientType == AccountContactsRecipientType.SendNoticesTo))
							{
								#region Get To Date
								if (result.IsSuccess == true)
								{
									result += GetEditBoxValue(m_EDITBOXebToDate, out dtToDate);
								}

								if ((result.IsSuccess == true) && (dtToDate.CompareTo(dtEffectiveDate) < 0) && (dtToDate != NullDefault.DateTimeDefault))
								{
									bValidData = false;
									result += DisplayMessage("SmallToDate", m_EDITBOXebToDate);
								}
								#endregion

								#region Get Copies
								if (result.IsSuccess == true)
								{
									if (bValidData == true)
									{
										result += GetEditBoxValue(m_EDITBOXebCopies, out iCopies);
									}
								}

								if ((result.IsSuccess == true) && (iCopies <= 0))
								{
									if (bValidData == true)
									{
										bValidData = false;

										if (acrtRecipientType == AccountContactsRecipientType.SendCopiesTo)
										{
											result += DisplayMessage("InvalidCopies", m_EDITBOXebCopies);
										}
										else
										{
											result += DisplayMessage("InvalidNotices", m_EDITBOXebCopies);
										}
									}
								}

								if (result.IsSuccess == true)
								{
									if (bValidData == true)
									{
                                        result += CloseModalView(true,new object[] { iContactId, sSendToString, sCareOfString, dtEffectiveDate, dtToDate, iCopies });
									}
								}
								#endregion
							}
							#endregion
							else
							{
								#region SendTo
								// For bill recipients, the effective date must not clash with
								// another existing date. On success the view closes with four
								// values: contact id, send-to, care-of and effective date. Whoever
								// receives the array depends on this order and count.
								if (result.IsSuccess == true)
								{
									result += ValidateEffectiveDate(dtEffectiveDate, out bEffectiveDateExists);
								}
                                bValidData = !bEffectiveDateExists;

								if (result.IsSuccess == true)
								{
									if (bValidData == true)
									{
										result += CloseModalView(true,new object[] { iContactId, sSendToString, sCareOfString, dtEffectiveDate });
									}
								}
								#endregion
							}
						}
					}
				}
				else
				{
					result += DisplayMessage("NoSendTo", NullDefault.StringDefault);
				}
			}

			return result;
		}
		#endregion

		#region Message

		//---------- DisplayMessage() ----------
		/// <summary>
		/// DisplayMessage
		/// Purpose: This method shows a localized message in a message box, or as a validation
		/// message on the given control.
		/// </summary>
		private Result DisplayMessage(string p_strMsgID, string p_strControlID)
		{
			Result result = Result.Success;

			string sMessage = NullDefault.StringDefault;

			// The message id is looked up in the local strings first; if the lookup fails, nothing
			// is shown and a GenericERROR is returned. When the control id equals the default
			// string, the text opens in an OK message box. Otherwise it is attached as a
			// validation message to that undecorated control id.
			result += Strings.LoadLocalString(ref sMessage, this, p_strMsgID);

			if (result.IsSuccess == true)
			{
				if (p_strControlID.Equals(NullDefault.StringDefault) == true)
				{
					result += OpenMessageBox(sMessage, CmdShowMessageBox.MessageBoxType.Ok);
				}
				else
				{
					result += (base.Page.AddCommand(new CmdSetValidationMsg(p_strControlID, sMessage)));
				}

				// A failed display adds a second GenericERROR on top of the error that caused it.
				if (result.IsSuccess == false)
				{
					result += new Result(this, ResultCodesApplet.GenericERROR, ResultSeverity.Error, "Display Message failed in DisplayMessage().");
				}
			}
			else
			{
				result += new Result(this, ResultCodesApplet.GenericERROR, ResultSeverity.Error, "Unable to read resource file in DisplayMessage().");
			}

			return result;
		}

		#endregion Messages
		#region Get Controls Value
		//---------- GetAddressContactId() ----------
		/// <summary>
		/// GetAddressContactId
		/// Purpose: This gets the first contact id from the bottom right grid, or else from the top right grid
		/// </summary>
		private Result GetAddressContactId(out int p_iContactId)
		{
			// Returns the first bottom-right contact id if that grid has rows, and otherwise the
			// first top-right id. A missing bottom-right grid state is an error, and the top-right
			// lookup is then skipped. The out value is set only on success; otherwise it keeps the
			// default.
			Result result = Result.Success;
			p_iContactId = NullDefault.IntDefault;

			int iContactId = NullDefault.IntDefault;
			GridState objGridState = null;

			#region Bottom Right if exist
			object objBottomRightGridValue = GetControlValue(GetDecoratedName(m_GRIDBottomRightAccountContacts));

			if (objBottomRightGridValue != null)
			{
				objGridState = (GridState)objBottomRightGridValue;
				if (objGridState.Data.Table.Rows.Count > 0)
				{
					iContactId = Converter.CastToInt(objGridState.Data.Table.Rows[0]["gcBottomRightContactId"]);
				}
			}
			else
			{
				result += new Result(this, ResultCodesApplet.NULLObject, ResultSeverity.Error, "objBottomRightGridValue is null in GetContactIdForSelectAddress().");
			}
			#endregion

			#region If Bottom Right doesn't exist Top Right
			if (iContactId == NullDefault.IntDefault)
			{
				object objTopRightGridValue = GetControlValue(GetDecoratedName(m_GRIDTopRightAccountContacts));

				if (result.IsSuccess == true)
				{
					if (objTopRightGridValue != null)
					{
						objGridState = (GridState)objTopRightGridValue;
						if (objGridState.Data.Table.Rows.Count > 0)
						{
							iContactId = Converter.CastToInt(objGridState.Data.Table.Rows[0]["gcTopRightContactId"]);
						}
					}
					else
					{
						result += new Result(this, ResultCodesApplet.NULLObject, ResultSeverity.Error, "objBottomRightGridValue is null in GetAddressContactId().");
					}
				}
			}
			#endregion

			if (result.IsSuccess == true)
			{
				p_iContactId = iContactId;
			}

			return result;
		}

		//---------- GetCareOfString() ----------
		/// <summary>
		/// GetCareOfString
		/// Purpose: This determines if a care of string if needed and if it exists.
		/// </summary>
		private Result GetCareOfString(bool p_bEdit, out string p_sCareOfString, out bool p_bValidCareOfString)
		{
			// When not editing, care-of counts as present only if the bottom-right grid has rows;
			// an edit counts it as present. Care-of text in the Line2 box with no care-of present
			// shows NoCareOf, marks the string invalid and returns the default string. A failed
			// read also marks it invalid.
			Result result = Result.Success;

			int iCount = NullDefault.IntDefault;

			bool bValidString = true;
			bool bCareOfExists = false;
			string sCareOfString = NullDefault.StringDefault;

			if (p_bEdit == false)
			{
				result += GetCountOfContactIdsFromGrid(m_GRIDBottomRightAccountContacts, out iCount);
			}
			else
			{
				iCount = 1;
			}

			if (result.IsSuccess == true)
			{
				if (iCount > 0)
				{
					bCareOfExists = true;
				}
				else
				{
					bCareOfExists = false;
				}

				result += GetEditBoxValue(m_EDITBOXebLine2Preview, out sCareOfString);
			}

			if (result.IsSuccess == true)
			{
				if ((sCareOfString.Length > 0) && (bCareOfExists == false))
				{
					result += DisplayMessage("NoCareOf", m_EDITBOXebLine2Preview);

					bValidString = false;
					sCareOfString = NullDefault.StringDefault;
				}
			}
			else
			{
				bValidString = false;
			}

			p_bValidCareOfString = bValidString;
			p_sCareOfString = sCareOfString;
			return result;
		}

		//---------- GetCountOfContactIdsFromGrid() ----------
		/// <summary>
		/// GetCountOfContactIdsFromGrid
		/// Purpose: This gets the count of contact id values for validating number of recs selected
		/// </summary>
		private Result GetCountOfContactIdsFromGrid(string p_sGridId, out int p_iCountOfContactIds)
		{
			// Counts every row in the grid's table, selected or not. A missing grid state gives a
			// NULLObject error and a count of the default int.
			Result result = Result.Success;
			p_iCountOfContactIds = NullDefault.IntDefault;

			int iCountOfId = NullDefault.IntDefault;
			GridState objGridState = null;

			#region Right If exist
			object objRightGridValue = GetControlValue(GetDecoratedName(p_sGridId));

			if (objRightGridValue != null)
			{
				objGridState = (GridState)objRightGridValue;
				iCountOfId = objGridState.Data.Table.Rows.Count;
			}
			else
			{
				result += new Result(this, ResultCodesApplet.NULLObject, ResultSeverity.Error, "objRightGridValue is null in GetCountOfContactIdsFromGrid().");
			}
			#endregion

			p_iCountOfContactIds = iCountOfId;
			return result;
		}

		//---------- GetEditBoxValue() ----------
		/// <summary>
		/// GetEditBoxValue
		/// Purpose: This gets the value in an edit box for an editbox of type string.
		/// </summary>
		private Result GetEditBoxValue(string p_sControlId, out string p_sControlValue)
		{
			// Reads a decorated edit box as a string. A null value gives a NULLObject error naming
			// the control and returns the default string.
			Result result = Result.Success;

			string sEditBoxValue = NullDefault.StringDefault;

			object objEditBoxValue = GetControlValue(GetDecoratedName(p_sControlId));

			if (result.IsSuccess == true)
			{
				if (objEditBoxValue != null)
				{
					sEditBoxValue = Converter.CastToString(objEditBoxValue);
				}
				else
				{
					result += new Result(this, ResultCodesApplet.NULLObject, ResultSeverity.Error, p_sControlId + " value is null in GetEditBoxValue().");
				}
			}

			p_sControlValue = sEditBoxValue;
			return result;
		}

		//---------- GetEditBoxValue() ----------
		/// <summary>
		/// GetEditBoxValue
		/// Purpose: This gets the value in an edit box for an editbox of type datetime.
		/// </summary>
		private Result GetEditBoxValue(string p_sControlId, out DateTime p_dControlDate)
		{
			// Converts with System.Convert.ToDateTime, so a value that cannot be read as a date
			// throws instead of returning an error Result. A null value returns
			// NullDefault.DateTimeDefault with a NULLObject error.
			Result result = Result.Success;

			DateTime dtEditBoxValue = NullDefault.DateTimeDefault;

			object objEditBoxValue = GetControlValue(GetDecoratedName(p_sControlId));

			if (result.IsSuccess == true)
			{
				if (objEditBoxValue != null)
				{
					dtEditBoxValue = System.Convert.ToDateTime(objEditBoxValue);
				}
				else
				{
					result += new Result(this, ResultCodesApplet.NULLObject, ResultSeverity.Error, p_sControlId + " value is null in GetEditBoxValue().");
				}
			}

			p_dControlDate = dtEditBoxValue;
			return result;
		}

		//---------- GetEditBoxValue() ----------
		/// <summary>
		/// GetEditBoxValue
		/// Purpose: This gets the value in an edit box for an editbox of type int.
		/// </summary>
		private Result GetEditBoxValue(string p_sControlId, out int p_iControlValue)
		{
			// Converts with Converter.CastToInt. SaveAccountContactsRecipientInfo checks the
			// resulting copy count for being above zero, and a null value gives the default int
			// with a NULLObject error.
			Result result = Result.Success;

			int iEditBoxValue = NullDefault.IntDefault;

			object objEditBoxValue = GetControlValue(GetDecoratedName(p_sControlId));

			if (result.IsSuccess == true)
			{
				if (objEditBoxValue != null)
				{
					iEditBoxValue = Converter.CastToInt(objEditBoxValue);
				}
				else
				{
					result += new Result(this, ResultCodesApplet.NULLObject, ResultSeverity.Error, p_sControlId + " value is null in GetEditBoxValue().");
				}
			}

			p_iControlValue = iEditBoxValue;
			return result;
		}
		#endregion "GetControlValues"

		#endregion Internal Functions


	}
}
