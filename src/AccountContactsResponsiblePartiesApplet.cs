/*
 * Runs a modal dialog where the user picks responsible-party contacts by moving them from a left
 * grid of an account's contacts into a right grid. The right grid's names, in row order, build a
 * preview name capped at 90 characters. InitView stores its arguments under state keys and opens
 * the modal page, and InitialLoad reads those keys back on that page's first load to fill the
 * effective date box, the preview box and both grids. Button handlers work on the grids' posted
 * GridState. Saving validates the effective date against the stored dates, sends the chosen
 * contact ids to the parent applet, then closes the dialog with the name and date.
 */
#region " Imports Statements "
using System;
using System.Data;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using System.Collections;

using Welririx.Resources;

#endregion

namespace Welririx.Billing {
  /// <stateset id="State Values">
  /// <item name="ContactsExists" type="bool">Bool type variable.</item>
  /// <item name="LeftGridContacts" type="System.Collections.ArrayList">Left Grid Contacts.</item>
  /// <item name="CurrentEffectiveDate" type="DateTime">Current effective date.</item>
  /// <item name="ResponsibleParty" type="string">Responsible party.</item>
  /// <item name="RightGridContacts" type="System.Collections.ArrayList">Right Grid Contacts.</item>
  /// </stateset>
  public class AccountContactsResponsiblePartiesApplet : ChildVisualApplet {

    /// <summary>
    /// Result codes this applet attaches to its failures, one per failure kind, so callers can tell
    /// them apart.
    /// </summary>
    public struct ResultCodesApplet{
      public const long NULLComponent = 0L;
      public const long NULLObject = 1L;
      public const long FAILEDDataTableOperation = 2L;
      public const long NULLSessionValue = 3L;
      public const long GenericERROR = 4L;
      public const long NULLParameter = 5L;
      public const long NULLGridState = 6L;    
    }

    // Moniker
    private const string m_CONTACTIDENTITIESMoniker        = "Welririx.Resources.ContactIdentityCollection";

    // Session Variables
    private const string m_SVContactsExists               = "ContactsExists";
    /// <summary>
    /// State keys that InitView writes and that InitialLoad, LoadAccountContactsGrid,
    /// SaveResponsiblePartyInfo and ValidateEffectiveDate read on later requests;
    /// CleanUpStateSettings clears all seven.
    /// </summary>
    private const string m_SVLeftGridContacts             = "LeftGridContacts";
    private const string m_SVCurrentEffectiveDate         = "CurrentEffectiveDate";
    private const string m_SVExistingEffectiveDate        = "ExistingEffectiveDates";
    private const string m_SVResponsibleParty             = "ResponsibleParty";
    private const string m_SVOpenDate = "OpenDate";
    private const string m_SVRightGridContacts = "RightGridContacts";

    // Page
    private const string m_ASPX_AccountContactsResponsibleParties   = "AccountContactsResponsibleParties.aspx";
  
    // User controls
    private const string m_ASCX_Blank                               = "AccountContactsBlank.ascx";
    private const string m_ASCX_AccountContactsRightSidegrid        = "AccountContactsRightSidegrid.ascx";

    // Form controls
    private const string m_ID_RightAccountContactsGrid                = "gridRightAccountContacts";
    /// <summary>
    /// Control ids are passed through GetDecoratedName to read or set posted values, or given
    /// straight to FindControl when the page is first built.
    /// </summary>
    private const string m_ID_LeftAccountContactsGrid                 = "gridLeftAccountContacts";
    private const string m_ID_ebLine1Preview                          = "ebLine1Preview";
    private const string m_ID_ebEffective                             = "ebEffective";
    // Others
    private const int m_Window_WIDTH          = 665;
    private const int m_Window_HEIGHT         = 429;
    /// <summary>
    /// PageUrl is the url of the page. override this property to
    /// provide a default location for new versions of the page.
    /// </summary>
    protected override string PageUrl {
      // Builds the modal page address from the base PagePath, so the dialog always opens the aspx
      // that declares the grids this applet fills.
      get { return PagePath + "/" + m_ASPX_AccountContactsResponsibleParties;}
    }

		public AccountContactsResponsiblePartiesApplet() {}

    /// <summary>
    /// Clears the state values held by this applet.
    /// </summary>
    protected override void CleanUpStateSettings() {
      // Clears every key that InitView saves, so a later dialog cannot pick up contacts, dates or
      // a name left from an earlier one.
      ClearStateValue(m_SVLeftGridContacts);
      ClearStateValue(m_SVRightGridContacts);
      ClearStateValue(m_SVExistingEffectiveDate);
      ClearStateValue(m_SVCurrentEffectiveDate);
      ClearStateValue(m_SVResponsibleParty);
      ClearStateValue(m_SVContactsExists);     
      ClearStateValue(m_SVOpenDate);
      base.CleanUpStateSettings();
    }

    /// <summary>
    /// InitialLoad loads data, fields and the user controls. Called when the visual AppletFrame.aspx is loaded.
    /// </summary>
    /// <returns>Result</returns>
    protected override Result InitialLoad() {
       Result res = Result.Success;
       string sResponsibleParty    = String.Empty;

      #region "DEFAULT FROM SESSION"
      // The base load runs first; each later step runs only while every earlier step has
      // succeeded, so a missing date stops the grids from loading.
      res += base.InitialLoad();

      if (res.IsSuccess) {
        object sessionValueCurrentDate = GetStateValue(m_SVCurrentEffectiveDate);
        if (sessionValueCurrentDate != null) {            
          DateTime dCurrentDate = Convert.ToDateTime(sessionValueCurrentDate);
          EditBox eb = (EditBox)FindControl(m_ID_ebEffective);
          // Written month first, as the box reads it, whatever the server's culture.
          eb.Text = dCurrentDate.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture);
        } else {
          // InitView saves this key only when its input checks pass, so a missing value means the
          // dialog was not opened through InitView.
          res += new Result(this, ResultCodesApplet.NULLSessionValue, ResultSeverity.Error, 
            "Unable to retrieve CurrentEffectiveDate value from session in InitialLoad().");
        }
      }

      if (res.IsSuccess) {
        object sessionValueResponsibleParty = GetStateValue(m_SVResponsibleParty);
        if (sessionValueResponsibleParty != null) {
          // The stored responsible party becomes the starting preview text; moving contacts later
          // replaces it through SetPreviewName.
          sResponsibleParty = Converter.CastToString(sessionValueResponsibleParty);
          EditBox eb = (EditBox)FindControl(m_ID_ebLine1Preview);
          eb.Text = sResponsibleParty;
        } else {
          res += new Result(this, ResultCodesApplet.NULLSessionValue, ResultSeverity.Error, 
            "Unable to retrieve ResponsibleParty value from session in InitialLoad().");
        }
      }

      if (res.IsSuccess) {
        // Grids are filled last, after both boxes, using the contact lists saved by InitView.
        res += LoadAccountContactsGrid();
      }
      #endregion

      return res;
    }

    /// <summary>
    /// InitView()
    /// </summary>
    /// <remarks>Overloaded</remarks>
		public Result InitView(ArrayList p_alContactIds, ArrayList p_alExistingEffectiveDates, DateTime p_dOpenDate) {
      Result res = Result.Success;
			// The current time becomes the effective date for the new split and fills the
			// effective date box on load.
			DateTime dCurrentDate = DateTime.Now;
			string sResponsibleParty = NullDefault.StringDefault;
      // With no contacts the dialog is not opened and Success is returned. Otherwise an empty
      // right list is passed, so every contact starts in the left grid.
      if(p_alContactIds.Count > 0)
      {
        res += InitView(p_alContactIds, new ArrayList(), p_alExistingEffectiveDates, sResponsibleParty, dCurrentDate, p_dOpenDate);
      }
			return res;
		}   
 
		/// <summary>
		/// InitView()
		/// </summary>
		public Result InitView(ArrayList p_alContactIds, ArrayList p_alRespPrtyLogIds, ArrayList p_alExistingEffectiveDates, string p_sResponsibleParty, DateTime p_dCurrentEffectivedate, DateTime p_dOpenDate) {
			Result res = Result.Success;
			// Stored as ContactsExists; when false, LoadAccountContactsGrid loads empty grids and
			// disables the move and clear buttons.
			bool bContactsExist = false;
      
			#region CHECK INPUT PARAMETERS ARE VALID
			if(p_alContactIds.Count > 0) {
				// The left list is saved only when non-empty, so an empty list never overwrites
				// state here.
				SaveStateValue(m_SVLeftGridContacts, p_alContactIds);
				bContactsExist = true;
			}

      // An empty contact list is accepted only when a responsible party name is given, so the
      // dialog can still open with just the name.
      if(p_alContactIds.Count <= 0 && p_sResponsibleParty.Length <= 0) {
        res += new Result(this, ResultCodesApplet.NULLParameter, ResultSeverity.Error
          , "ContactIds parameter is null in InitView().");
      }
			#endregion
			
			#region SET SESSION VALUES
			// State must be written before OpenModalWindow, because InitialLoad on the opened page
			// reads these keys.
			if(res.IsSuccess) {
				SaveStateValue(m_SVCurrentEffectiveDate, p_dCurrentEffectivedate);
				SaveStateValue(m_SVContactsExists, bContactsExist);
				SaveStateValue(m_SVExistingEffectiveDate, p_alExistingEffectiveDates);
				SaveStateValue(m_SVResponsibleParty, p_sResponsibleParty);
        SaveStateValue(m_SVOpenDate, p_dOpenDate);
        SaveStateValue(m_SVRightGridContacts, p_alRespPrtyLogIds);
				// The dialog title is the localized string for the key "ResponsibleParty".
				res += OpenModalWindow(PageUrl, m_Window_WIDTH, m_Window_HEIGHT, Welririx.Core.ServerApplication.Strings.LoadLocalString(m_SVResponsibleParty, this));
			}
			#endregion		
			return res;
		}
    
		public override Result GridRearrangeClosed(params object[] arrInfo) {
			Result res = Result.Success;

			// After the base handles the closed rearrange dialog, the preview is rebuilt from the
			// right grid's current row order.
			res += base.GridRearrangeClosed(arrInfo);

			if(res.IsSuccess) {
				res += SetPreviewName();
			}
			return res;
		}
		/// <summary>
		/// This click event is fired when the user clicks on the clear button.
		/// It moves all contacts from the right grid back to the left grid
		/// and clears the preview name.
		/// </summary>
		/// <returns>Result</returns>
		public Result OnClickClearContacts() {
			Result res = Result.Success;
      // Both grids' GridState comes from posted control values; if either is missing, nothing
      // moves and a NULLGridState error is returned.
      GridState gsRight = (GridState)GetControlValue(GetDecoratedName(m_ID_RightAccountContactsGrid));
			GridState gsLeft = (GridState)GetControlValue(GetDecoratedName(m_ID_LeftAccountContactsGrid));
			int iMovedCount = NullDefault.IntDefault;

			if(gsLeft != null && gsRight != null) {
				DataView dataSourceLeft = (DataView)gsLeft.DataSource;
				try {
					if(gsRight.Data.Table.Rows.Count > 0) {
						foreach(DataRow row in gsRight.Data.Table.Rows) {
							// Moved rows get order 0. iMovedCount here only counts the moved rows,
							// so the preview is cleared only when something moved.
							dataSourceLeft.Table.Rows.Add(new object[] {
																			row["gcRightContactId"],
																			0,
																			row["gcRightContactFullName"]
																		 });

							iMovedCount++;
						}

            // Selections are cleared before AcceptChanges and Refresh so no left row stays
            // highlighted after the grid is redrawn.
            gsLeft.ClearSelections();
						dataSourceLeft.Table.AcceptChanges();	//Update Grid to DataView
						gsLeft.Refresh(true);

						// The right table is cleared only after all its rows have been copied
						// left, so no contact is lost. An exception while copying leaves the right
						// grid unchanged.
						gsRight.Data.Table.Clear();
						gsRight.Data.Table.AcceptChanges();
						gsRight.Refresh(true);
					}
				} catch(Exception ex) {
					res += new Result(this, ResultCodesApplet.FAILEDDataTableOperation, ResultSeverity.Error
						, "Unable to clear contacts in OnClickClearContacts() " + ex.Message);
				}
			} else {
				res += new Result(this, ResultCodesApplet.NULLGridState, ResultSeverity.Error
												 , "Unable to find GridState in OnClickClearContacts().");
			}

      if(res.IsSuccess && iMovedCount > 0) {
        res += SetControlValue(GetDecoratedName(m_ID_ebLine1Preview), NullDefault.StringDefault);
      }
			return res;
    }

    public Result OnClickContactsMoveLeft() {
      Result res = Result.Success;
      // iMaxOrder is not used by this handler; only the selected flag decides between a preview
      // rebuild and a message.
      int iMaxOrder = NullDefault.IntDefault;
      bool bAtLeastOneIsSelected = false;
      #region MOVE SELECTED CONTACTS TO LEFT COLUMN

      //Just move to contacts grid and set the concatenate field to the
      //last selected contacts' fullname
      res += MoveContactsFromGrids(m_ID_RightAccountContactsGrid, m_ID_LeftAccountContactsGrid, out iMaxOrder, out bAtLeastOneIsSelected);
      #endregion
      if(bAtLeastOneIsSelected) {
        //Responsible Parties
        if(res.IsSuccess) {
          // The preview is rebuilt from the contacts left in the right grid after the move.
          res += SetPreviewName();
        }
      } else {
        // "SelectContact" is shown when no left-moving row was selected, or when a grid id was
        // empty, since the flag stays false.
        res += DisplayMessage("SelectContact");
      }

      return res;
    }
     
    /// <summary>
    /// This click event is fired when the user clicks on the > button.
    /// It moves any selected contacts from the left grid to the right grid
    /// and rebuilds the preview name.
    /// </summary>
    /// <returns>Result</returns>
    public Result OnClickContactsMoveRight() {
      // Right-to-left and left-to-right moves share MoveContactsFromGrids and differ only in which
      // grid id is the source.
      return MoveContactsToRight();
    }

    private Result MoveContactsToRight() {
			Result res = Result.Success;
			int iMaxOrder = NullDefault.IntDefault;
			bool bAtLeastOneIsSelected = false;
			
			#region MOVE SELECTED CONTACTS FROM GRID
			res += MoveContactsFromGrids(m_ID_LeftAccountContactsGrid, m_ID_RightAccountContactsGrid, out iMaxOrder,out bAtLeastOneIsSelected);
      #endregion
			if(bAtLeastOneIsSelected) {

				//Responsible appended contacts
				if(res.IsSuccess) {
					res += SetPreviewName();
				}
			} else {
				res += DisplayMessage("SelectContact");
			}

			return res;
		}


		public Result OnClickSaveResponsiblePartyInfo() {
			Result res = Result.Success;

			// Nothing is saved unless the page's control validation passes; a failed validation
			// returns Success with no message from this method.
			if( ValidatePageControls() ) {
				res += SaveResponsiblePartyInfo();
			}

			return res;
		}
    
		private Result LoadGridData(string p_sGridControlID, ref DataTable p_dTable) {
			Result res = Result.Success;
			
			// On a postback the grid has GridState, so its rows are replaced. On first build there
			// is none, so the table goes into the Grid control found by id.
			GridState gsGrid = (GridState)GetControlValue(GetDecoratedName(p_sGridControlID));
			if(gsGrid != null) {
				// Refresh runs even when ClearData or AddData failed, and its Result is added to
				// theirs.
				res += gsGrid.ClearData();
				if(res.IsSuccess) {
					res += gsGrid.AddData(p_dTable, false);
				}

				res += gsGrid.Refresh(true);
			} else {
				object objGrid = FindControl(p_sGridControlID);
				// If neither a GridState nor a Grid control is found, nothing is loaded and
				// Success is returned.
				if(objGrid != null) {
					Grid grdContact = (Grid)objGrid;
					res += grdContact.AddData(p_dTable);
				}
			}

			return res;
		}

		private Result LoadAccountContactsGrid() {
			Result res = Result.Success;
      // Both tables are built empty first, so the grids are loaded with empty tables when contacts
      // do not exist.
      DataTable dtLeft = DefineLeftContactsTable();
      DataTable dtRight = DefineRightContactsTable();
			
      #region LOAD ACCOUNT CONTACT IDS / CONTACTS IN STATEMENTS TO GRID
      object sessionValueExists = GetStateValue(m_SVContactsExists);
			if(sessionValueExists != null) {
				bool bContactsExist = Convert.ToBoolean(sessionValueExists);

				if(bContactsExist) {
					// The identity collection is built by moniker and loaded below with the stored
					// left-grid ids.
					IContactIdentityCollection allContacts = NewComponent(
						m_CONTACTIDENTITIESMoniker,CurrentUser) as IContactIdentityCollection;

					if (allContacts != null) {
						object sessionValue = GetStateValue(m_SVLeftGridContacts);
            object sessionValue_Right = GetStateValue(m_SVRightGridContacts);
						if(sessionValue != null) {
              ArrayList alSelectedContacts = (ArrayList)sessionValue;
              ArrayList alSelectedRight = (ArrayList)sessionValue_Right;

              // NoDataFound skips the loop, leaving both tables empty without an error.
              res += allContacts.GetContactIds(alSelectedContacts);

              if(res.IsSuccess && !res.IsNoDataFound) {
                foreach (IContactIdentity contactIdentity in allContacts)
                {
                  #region BUILD FULLNAME STRING
                  string sFullName = NullDefault.StringDefault;
                  // Each name lookup adds to res, so after one failure the later contacts are not
                  // added to either table.
                  res += contactIdentity.GetFullName(out sFullName);
                  #endregion

                  if(res.IsSuccess) {
                    try {
                      // A contact goes right when its IdentityKey is in the stored right list and
                      // left otherwise, so each loaded contact appears in exactly one grid, with
                      // order 0.
                      if (alSelectedRight.Contains(contactIdentity.IdentityKey)){
                        dtRight.Rows.Add( new object[]{
                                                        contactIdentity.IdentityKey,
                                                        0,
                                                        sFullName
                                                      });
                      }
                      else {
                          dtLeft.Rows.Add( new object[]{
                                                        contactIdentity.IdentityKey,
                                                        0,
                                                        sFullName
                                                      });
                      }
                    } catch(Exception ex) {
                      res += new Result(this, ResultCodesApplet.FAILEDDataTableOperation, ResultSeverity.Error
                          , "Unable to add datarow in LoadLeftAccountContactsGrid(). " + ex.Message );
                    }
                  }
                }
              }
						} else {
							res += new Result(this, ResultCodesApplet.NULLSessionValue, ResultSeverity.Error
								, "Unable to retrieve LeftGridContactIds object from session in LoadLeftAccountContactsGrid().");	
						}
					} else {
            res += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error
              , "AccountCollection component is null in LoadLeftAccountContactsGrid().");										
					}
				} else {
          // With no contacts, moving or clearing has nothing to act on, so the buttons are
          // disabled and the empty tables are still loaded below.
          res += DisableMoveButtons();
				}
			} else {
				res += new Result(this, ResultCodesApplet.NULLSessionValue, ResultSeverity.Error
					, "Unable to retrieve ContactExists value from session in LoadLeftAccountContactsGrid().");
			}

			if(res.IsSuccess) {
        // The left grid loads before the right one, and the right loads only if the left
        // succeeded.
        res +=  LoadGridData(m_ID_LeftAccountContactsGrid, ref dtLeft);
      }

      if(res.IsSuccess) {
        res += LoadGridData(m_ID_RightAccountContactsGrid, ref dtRight);
			}
			#endregion

			return res;
		}

		private Result LoadRightAccountContactsGrid() {
			Result res = Result.Success;
      DataTable dtRight = DefineRightContactsTable();
      
			// Replaces the right grid's rows with an empty table that has the right grid's
			// columns.
			res += LoadGridData(m_ID_RightAccountContactsGrid, ref dtRight);

			return res;
    }

    #region " DataTable definitions "
    private DataTable DefineLeftContactsTable() {
      // Column order matters: index 1 is the order column, read by position in
      // MoveContactsFromGrids.
      DataTable dt = new DataTable {
        Columns = {
                    new DataColumn("gcLeftContactId", typeof(Int32)),
                    new DataColumn("gcLeftOrder", typeof(Int32)),
                    new DataColumn("gcLeftContactFullName", typeof(String))                  
                  }
      };
      return dt;
    }

    private DataTable DefineRightContactsTable() {
      // Same layout as the left table with "gcRight" names, the columns read by clear, move,
      // preview and save.
      DataTable dt = new DataTable {
        Columns = {
                    new DataColumn("gcRightContactId", typeof(Int32)),
                    new DataColumn("gcRightOrder", typeof(Int32)),
                    new DataColumn("gcRightContactFullName", typeof(String))                  
                  }
      };
      return dt;
    }

    #endregion

		private void BuildPreviewNameString(string p_sFullName, ref string p_sPreviewName, out bool p_bNameLengthExceeded) {
			// The flag tells SetPreviewName to stop adding names once " & Others" has been
			// written.
			p_bNameLengthExceeded = NullDefault.BoolDefault;

			string stringOthers = "Others";
			string stringAmpersand = " & ";

			// The preview keeps to 90 characters. For example "Ann Lee" (7) on an empty preview
			// becomes the preview, and adding "Bob Roe" gives 7+3+7=17, so the next branch yields
			// "Ann Lee & Bob Roe".
			if(p_sPreviewName.Length == 0 && p_sFullName.Length <= 90) {
				p_sPreviewName = p_sFullName;
			} else if((p_sFullName.Length + p_sPreviewName.Length + stringAmpersand.Length) <= 90) {
				if(p_sPreviewName.Length > 0)
					p_sPreviewName += stringAmpersand;

				p_sPreviewName += p_sFullName;
			} else if((p_sPreviewName.Length + stringAmpersand.Length + stringOthers.Length) <= 90) {
				p_sPreviewName += stringAmpersand + stringOthers;
				p_bNameLengthExceeded = true;
			} else /* Preview name will overflow */ {
				
				// Overflow case: the last name is dropped by splitting on '&' and rejoining the
				// rest with " & ", then " & Others" is added.
				string[] arrNames = p_sPreviewName.Split('&');

				// With one name only, reaching here means the preview is over 81 characters
				// (length+9>90), so Substring(0,60) always has enough text; an 85-character name
				// becomes its first 60 characters, "...", then " & Others".
				if(arrNames.Length >= 2) {
					p_sPreviewName = "";

					for (int i=0;i<arrNames.Length - 1;i++) {
						p_sPreviewName = p_sPreviewName + (i > 0 ? stringAmpersand : "") + arrNames[i].Trim();
					}
				} else{
					// First Name Overflowing
					p_sPreviewName = p_sPreviewName.Substring(0,60) + "...";
				}
				// Add OTHERS
				p_sPreviewName = p_sPreviewName + stringAmpersand + stringOthers;
				p_bNameLengthExceeded = true;
			}


		}

		/// <summary>
		/// Rebuilds the preview box from the right grid's names in row order; if the right
		/// GridState is missing, the box is left alone and Success is returned.
		/// </summary>
		private Result SetPreviewName() {
			Result res = Result.Success;

			string sNewFullName = NullDefault.StringDefault;

      GridState gsRight = (GridState)GetControlValue(GetDecoratedName(m_ID_RightAccountContactsGrid));

			if(gsRight != null) {
				string sPreviewName = NullDefault.StringDefault;

				foreach(DataRow row in gsRight.Data.Table.Rows) {
					sNewFullName = NullDefault.StringDefault;
					sNewFullName = Converter.CastToString(row["gcRightContactFullName"]);
					bool bNameLengthExceeded = NullDefault.BoolDefault;

					// sPreviewName carries the text built so far from row to row; the loop stops
					// at the first row that sets the overflow flag, so later names are never
					// added.
					BuildPreviewNameString(sNewFullName, ref sPreviewName, out bNameLengthExceeded);

					if(bNameLengthExceeded) {
						break;
					}
				}

				if(res.IsSuccess) {
					res += SetControlValue(GetDecoratedName(m_ID_ebLine1Preview), sPreviewName);
				}
			}

			return res;
		}


		private Result SaveResponsiblePartyInfo() {
			Result res = Result.Success;
			int iCountOfContactsFromGrid = NullDefault.IntDefault;
			bool bEffectiveDateExists = false;

			string sUserResponsibleParty = NullDefault.StringDefault;
			DateTime dEffectiveDate = NullDefault.DateTimeDefault;
			
			#region GET NUMBER OF SELECTED CONTACTS
			// Only the right grid's row count decides whether anything can be saved.
			res += GetCountOfContactIdsFromGrid(m_ID_RightAccountContactsGrid, out iCountOfContactsFromGrid);
			#endregion

			if(res.IsSuccess) {
				#region GET RESPONSIBLE PARTY VALUE
				if(res.IsSuccess) {
					// The stored responsible party is read first; when contacts are selected it is
					// replaced below by the preview box text, which the user may have edited.
					object objResponsibleParty = GetStateValue(m_SVResponsibleParty);
					if(objResponsibleParty != null) {
						sUserResponsibleParty = Converter.CastToString(objResponsibleParty);
					} else {
						res += new Result(this, ResultCodesApplet.NULLSessionValue, ResultSeverity.Error
							, "Unable to retrieve ResponsibleParty value from session in SaveResponsiblePartyInfo().");
					}
				}
        #endregion
					#region  CHECK IF >= 1 CONTACTS SELECTED TO SAVE
        if (iCountOfContactsFromGrid > 0)
        {
          #region GET USER'S RESPONSIBLE PARTY NAME
          // The name sent back to the caller is whatever the preview box holds now, not a rebuilt
          // value.
          object objUserResponsibleParty = GetControlValue(GetDecoratedName(m_ID_ebLine1Preview));
          if (objUserResponsibleParty != null)
          {
            sUserResponsibleParty = Converter.CastToString(objUserResponsibleParty);
          }
          else
          {
            res += new Result(this, ResultCodesApplet.NULLObject, ResultSeverity.Error
              , "SendToString value is null in SaveResponsiblePartyInfo().");
          }
          #endregion

          #region GET EFFECTIVE DATE VALUE
          if (res.IsSuccess)
          {
            object objEffectiveDate = GetControlValue(GetDecoratedName(m_ID_ebEffective));
            if (objEffectiveDate != null)
            {
              // The effective date box's posted value is converted to DateTime here;
              // ValidateEffectiveDate then checks it against the stored dates.
              dEffectiveDate = Convert.ToDateTime(objEffectiveDate);
            }
            else
            {
              res += new Result(this, ResultCodesApplet.NULLObject, ResultSeverity.Error
                , "EffectiveDate value is null in SaveResponsiblePartyInfo().");
            }
          }
          #endregion

          //Check if the Effective date is different from the current date
          //if so, check if the effective date already exists for this response party split
          #region CHECK IF EFFECTIVE DATE EXISTS
          if (res.IsSuccess)
          {
            // The out flag is true when the date repeats an existing one or breaks the open-date
            // rule; both cases already show a message on the date box.
            res += ValidateEffectiveDate(dEffectiveDate, out bEffectiveDateExists);
          }
          #endregion


          #region SEND COLLECTION OF EXISTING SENSITIVE CONTACTS TO HOMEAPPLET FOR SAVING
          GridState gridStateRight = (GridState)GetControlValue(GetDecoratedName(m_ID_RightAccountContactsGrid));
          ArrayList alContactIds = new ArrayList();
          // Ids are taken from the right grid in row order, the same order the preview name uses.
          foreach (DataRow dr in gridStateRight.Data.Table.Rows)
          {
            alContactIds.Add(Converter.CastToInt(dr["gcRightContactId"]));
          }

          //A Send To Name and Effective date must be entered
          if (res.IsSuccess && !bEffectiveDateExists)
          {
            VisualDelegate vdParent = this.ParentDelegate;
            // The parent's "SetContactIdentityArray" handler receives the ids before the dialog
            // closes, so the ids reach the parent before the close passes back the name and date.
            res += VisualApplet.CallEventProc(vdParent.AppletID, vdParent.Moniker, "SetContactIdentityArray", VContext.Data, null,
              VContext.Page, null, new object[] { alContactIds });
            // CloseModalView returns the responsible party name and effective date to the caller.
            res += this.CloseModalView(true, new object[] { sUserResponsibleParty, dEffectiveDate });
          }
          #endregion
        }
        else
        {
          // With no contacts on the right, nothing is sent, the dialog stays open and a localized
          // message box explains that one must be selected.
          res += OpenMessageBox(Welririx.Core.ServerApplication.Strings.LoadLocalString("PartyMustbeSelectedtoSave", this));
        }
				#endregion

			}

			return res;
		}

		/// <summary>
		/// Use this method to disable the move buttons. Use when the account
		/// has no contacts.
		/// </summary>
		private Result DisableMoveButtons() {
      // Each button is handled on its own: a missing one adds an error, but the others are still
      // disabled.
      Result res = Result.Success;

			#region DISABLE RIGHT SIDE MOVE BUTTONS
			Button btnMoveRight = (Button)FindControl("btnMoveRight");
			if( btnMoveRight != null ) {
				btnMoveRight.Enabled = false;
      } else {
        res += new Result(this, ResultCodesApplet.NULLObject, ResultSeverity.Error
          , "Unable to find btnMoveRight Button in DisableMoveButtons().");
		}
    
			Button btnMoveLeft = (Button)FindControl("btnMoveLeft");
			if( btnMoveLeft != null ) {
				btnMoveLeft.Enabled = false;
      } else {
        res += new Result(this, ResultCodesApplet.NULLObject, ResultSeverity.Error
          , "Unable to find btnMoveLeft Button in DisableMoveButtons().");
      }
      
      Button btnClear = (Button)FindControl("btnClear");
			if( btnClear != null ) {
        btnClear.Enabled = false;
      } else {
        res += new Result(this, ResultCodesApplet.NULLObject, ResultSeverity.Error
          , "Unable to find btnClear Button in DisableMoveButtons().");
      }
      #endregion

			return res;
		}

		private Result DisplayMessage(string p_sMessageID) {
			Result res = Result.Success;
      // sMessage starts as the message id before the localized lookup; the box is opened whatever
      // the lookup returns, and a box that fails is logged with its text.
      string sMessage = p_sMessageID;

      ServerApplication.Strings.LoadLocalString(ref sMessage, this, p_sMessageID, new string[0] );

			res = OpenMessageBox(sMessage);
      if(!res.IsSuccess) {
        ServerApplication.LogEntry(sMessage, res);
      }

			return res;
		}

		private Result DisplayMessage(string p_strMsgID, string p_strControlID) {
			Result res = Result.Success;

			string strMessage = NullDefault.StringDefault;
			// Unlike the one-argument overload, a failed lookup here stops the message and returns
			// an error.
			res += ServerApplication.Strings.LoadLocalString(ref strMessage, this, p_strMsgID, new string[0]);

			if(res.IsSuccess) {
				// With no control id the text shows as a warning box; otherwise it is attached as
				// a validation message to that control, as ValidateEffectiveDate does for the date
				// box.
				if(p_strControlID.Equals(NullDefault.StringDefault)) {
          res += OpenMessageBox(strMessage, CmdShowMessageBox.MessageBoxType.Warn);
				} else {
					res += Page.AddCommand(new CmdSetValidationMsg(p_strControlID, strMessage));
				}
				if(!res.IsSuccess) {
					res += new Result(this, ResultCodesApplet.FAILEDDataTableOperation, ResultSeverity.Error, "Display Message failed in DisplayMessage().");
				}
			} else {
				res += new Result(this, ResultCodesApplet.FAILEDDataTableOperation, ResultSeverity.Error
					, "Unable to read resource file in DisplayMessage().");
			}

			return res;
		}

    /// <summary>
    /// Counts the rows in the grid's posted data. The out value is always set, and stays at the
    /// default count when the GridState is missing.
    /// </summary>
    private Result GetCountOfContactIdsFromGrid(string p_sGridId, out int p_iCountOfContactIds) {
			Result res = Result.Success;
			p_iCountOfContactIds = NullDefault.IntDefault;
			int iCountOfContactIds = NullDefault.IntDefault;

			GridState gsThisGrid = (GridState)GetControlValue(GetDecoratedName(p_sGridId));

			if(gsThisGrid != null) {
				iCountOfContactIds = gsThisGrid.Data.Table.Rows.Count;

			} else {
        res += new Result(this, ResultCodesApplet.NULLGridState, ResultSeverity.Error,
          "Unable to find GridState in GetCountOfContactIdsFromGrid().");
			}

      p_iCountOfContactIds = iCountOfContactIds;

			return res;
		}

    private Result MoveContactsFromGrids(string p_sGridIdMoveFrom, string p_sGridIdMoveTo, out int p_iMaxOrder, out bool p_bAtLeastOneIsSelected) {
      Result res = Result.Success;
			string sIdColumnName = NullDefault.StringDefault;
			string sFullNameColumnName = NullDefault.StringDefault;

			int iMaxOrder = NullDefault.IntDefault;
			p_iMaxOrder = NullDefault.IntDefault;

			p_bAtLeastOneIsSelected = false;
			
			bool bAtLeastOneIsSelected = false;

			GridState gsRightGrid = null;

			// An empty grid id skips everything and returns Success with no selection, which
			// callers report as "SelectContact".
			if(p_sGridIdMoveFrom.Length > 0 && p_sGridIdMoveTo.Length > 0) {
				GridState gsMoveFrom = (GridState)GetControlValue(GetDecoratedName(p_sGridIdMoveFrom));

				GridState gsMoveTo = (GridState)GetControlValue(GetDecoratedName(p_sGridIdMoveTo));

				if(gsMoveFrom != null && gsMoveTo != null) {

					// gsRightGrid is the right grid in both directions, so p_iMaxOrder
					// is always the right grid's last order.
					if(p_sGridIdMoveFrom.IndexOf("Left") > 0) {
						sIdColumnName = "gcLeftContactId";
						sFullNameColumnName = "gcLeftContactFullName";
						gsRightGrid = gsMoveTo;
					} else {
						sIdColumnName = "gcRightContactId";
						sFullNameColumnName = "gcRightContactFullName";
						gsRightGrid = gsMoveFrom;
					}

					#region GET MAX ORDER
					DataView dvMoveToGridDataSource = (DataView)gsMoveTo.DataSource;

					if(dvMoveToGridDataSource.Table.Rows.Count > 0) {
						// Numbering continues from the order value in the target table's last row,
						// column index 1, or from 0 when the target is empty.
						iMaxOrder = Converter.CastToInt(dvMoveToGridDataSource.Table.Rows[dvMoveToGridDataSource.Table.Rows.Count - 1][1]);
					} else {
						iMaxOrder = 0;
					}
					#endregion

					#region MOVE SELECTED CONTACTS
					int iContactId = NullDefault.IntDefault;
					string sContactFullName = NullDefault.StringDefault;
					string sContactIds = NullDefault.StringDefault;

					try {
						foreach(DataRow row in gsMoveFrom.Data.Table.Rows) {							
							iContactId = Converter.CastToInt(row[sIdColumnName]);
							sContactFullName = Converter.CastToString(row[sFullNameColumnName]);

							if(gsMoveFrom.RowIsSelected(row)) {
								#region MOVE ROW TO RIGHT SIDEGRID
								// Each selected row gets the next order number. For example, if
								// the target's last order is 3 and two rows are selected, they are
								// added with 4 and 5.
								iMaxOrder++;
								dvMoveToGridDataSource.Table.Rows.Add(new object[] {
																										iContactId,
																										iMaxOrder,
																										sContactFullName
																									});

								// Selected ids are collected as "12,15" so they can be removed
								// after the loop, because removing rows from a table while a
								// foreach walks it throws.
								if(sContactIds == NullDefault.StringDefault) {
									sContactIds = iContactId.ToString();
								} else {
									sContactIds = sContactIds + "," + iContactId.ToString();
								}

								bAtLeastOneIsSelected = true;
								#endregion
							}
						}

						//delete the records if contact were been moved
						if(bAtLeastOneIsSelected) {

							// The filter becomes, for example, "gcLeftContactId in (12,15)",
							// matching every source row with a moved id.
							DataRow[] drContacts = gsMoveFrom.Data.Table.Select(sIdColumnName + " in (" + sContactIds + ")");
							foreach(DataRow drContact in drContacts) {
								gsMoveFrom.Data.Table.Rows.Remove(drContact);
							}

							// Changes are accepted on both tables before the grids are refreshed,
							// so the grids show the moved rows as committed rows.
							gsMoveFrom.Data.Table.AcceptChanges();
							dvMoveToGridDataSource.Table.AcceptChanges();

							gsMoveTo.ClearSelections();
							gsMoveFrom.ClearSelections();

							gsMoveFrom.Refresh(true);
	            gsMoveTo.Refresh(true);
							#region GET LAST ORDER FROM GRID1
							if(gsRightGrid.Data.Table.Rows.Count > 0) {
								// Afterwards the max order is reread from the right grid whichever
								// way the move went.
								iMaxOrder = Converter.CastToInt(gsRightGrid.Data.Table.Rows[gsRightGrid.Data.Table.Rows.Count - 1][1]);
							} else {
								iMaxOrder = 0;
							}
							#endregion
						}
						#endregion
					} catch(Exception e) {
						// An exception stops the move part way; rows already added to the target
						// are kept, and the source rows are not removed.
						res += new Result(this, ResultCodesApplet.FAILEDDataTableOperation, ResultSeverity.Error
							, "Unable to move contacts in MoveContactsFromGrids() " + e.Message );
					}
				} else {
					res += new Result(this, ResultCodesApplet.NULLGridState, ResultSeverity.Error
						, "Unable to find Grid in MoveContactsFromGrids().");
				}
			}

			p_iMaxOrder = iMaxOrder;
			p_bAtLeastOneIsSelected = bAtLeastOneIsSelected;

			return res;
		}

		private Result ValidateEffectiveDate(DateTime p_dEffectivedate, out bool p_bEffectiveDateExists) {
			Result res = Result.Success;
			p_bEffectiveDateExists = false;

			#region EFFECTIVE DATE ALREADY EXISTS
			bool bEffectiveDateExists = false;
      DateTime dCurrentDate = NullDefault.DateTimeDefault;
      DateTime dOpenDate = NullDefault.DateTimeDefault;
			// The existing dates, open date and current date all come from state saved by
			// InitView.
			object sessionValue = GetStateValue(m_SVExistingEffectiveDate);
			if(sessionValue != null) {
				ArrayList alExistingDates = (ArrayList) sessionValue;

        object sessionValueOpenDate = GetStateValue(m_SVOpenDate);
        if(sessionValueOpenDate != null) {
          dOpenDate = Convert.ToDateTime(sessionValueOpenDate);
        }

				// With no existing dates no check runs and any date is accepted.
				if(alExistingDates.Count > 0) {
					#region GET CURRENT DATE FROM SESSION
					object sessionValueCurrentDate = GetStateValue(m_SVCurrentEffectiveDate);			
					if(sessionValueCurrentDate != null) {
            dCurrentDate = Convert.ToDateTime(sessionValueCurrentDate);
					}
					else {
						res += new Result(this, ResultCodesApplet.NULLSessionValue, ResultSeverity.Error
							, "Unable to retrieve CurrentDate object from session in ValidateEffectiveDate().");
					}
					#endregion

          bool bOtherDateOnOrBeforeOpenDate = false;
					foreach(DateTime dDate in alExistingDates) {
						// A date equal to an existing one is rejected unless it is the current
						// effective date, so the split being edited may keep its own date.
						if(dDate.CompareTo(p_dEffectivedate) == 0 && dCurrentDate.CompareTo(p_dEffectivedate) != 0) {
							#region EFFECTIVE DATE ALREADY EXISTS
							res += DisplayMessage("EffectiveDateExists", m_ID_ebEffective);
							bEffectiveDateExists = true;
							#endregion
							break;
						}

            // CompareTo(...) < 1 means on or before: records whether any date other than the
            // current one starts on or before the open date.
            if (dDate.CompareTo(dCurrentDate) != 0 && dDate.CompareTo(dOpenDate) < 1)
            {
              bOtherDateOnOrBeforeOpenDate = true;
            }
					}
          
          // If no other split covers the open date, the chosen date may not be later than it. For
          // example, if the only existing date is the current one and the chosen date is after the
          // open date, "ResponsibleAsOfOpen" is shown and the save is blocked.
          if (p_dEffectivedate > dOpenDate && bOtherDateOnOrBeforeOpenDate.Equals(false))
          {
            #region EFFECTIVE DATE NOT GREATER THAN OPEN DATE
            res += DisplayMessage("ResponsibleAsOfOpen", m_ID_ebEffective);
            bEffectiveDateExists = true;
            #endregion
          }
				}
			} else {
				res += new Result(this, ResultCodesApplet.NULLSessionValue, ResultSeverity.Error
					, "Unable to retrieve ExistingDates object from session in ValidateEffectiveDate().");
				#endregion
			}

			// Both rules set the same out flag, which SaveResponsiblePartyInfo uses to decide
			// whether to send the ids and close.
			p_bEffectiveDateExists = bEffectiveDateExists;

    	return res;
		}
  }
}
