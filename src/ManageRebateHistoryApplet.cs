/*
 * Shows a contact's rebate transactions in a grid with rebate and rollover totals, and lets the
 * user narrow the list by a typed or current fiscal year and by a rebate group code, or widen it
 * back. One rebate transaction collection, created in SetDefaultValues and kept in CompList, is
 * shared by every filter handler: each handler reloads or filters it, then
 * PopulateRebateTransactionsGrid copies it into a DataTable for the grid and sums the totals.
 * Three "Y"/"N" session flags record which filters are active and track which links are enabled,
 * so each click combines its own filter with the others still in force. The contact key must be
 * set through InitView(int) before InitialLoad, which fills the name box and the unfiltered list.
 * The last clicked link is stored so the list can be rebuilt under the same filter after the
 * add-transaction popup closes.
 */
using System;
using System.Text;
using System.Web.UI.WebControls;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.ServerApplication;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;
using Welririx.Resources;
using Welririx.Billing;

namespace Welririx.Billing
{
  /// <summary>
  /// This applet displays rebate history details associated with an account contacts.
  /// </summary>
	public class ManageRebateHistoryApplet : VisualApplet
	{
    #region DECLARATION
    
    #region Applet Result Codes
    
    /// <summary>
    /// Codes attached to the error Results this applet adds: NULLComponent when a component lookup
    /// or creation yields null (RenderRebateTransactionsPage also uses it for a failed load),
    /// FAILEDOperation for a failed step, and NOTFOUNDControl when a page control or grid state
    /// cannot be found.
    /// </summary>
    public struct AppletResultCodes
    {
      public const Int64 NULLComponent = 0;
      public const Int64 FAILEDOperation = 1;
      public const Int64 NOTFOUNDControl = 2;
    }
    
    #endregion

    #region Component Monikers
    /// <summary>
    /// CompList ID under which SetDefaultValues stores the shared rebate transaction collection;
    /// every handler fetches the collection back with this same ID, so the two must stay equal.
    /// </summary>
    private const String m_REBATETRANSACTIONS = "RebateTransactions";

    /// <summary>
    /// Monikers passed to NewComponent; each created object is cast with "as" to the matching
    /// interface, so a null result covers both a failed creation and a failed cast.
    /// </summary>
    private const String m_REBATETRANSACTIONCOLLECTIONMoniker = "Welririx.Billing.RebateTransactionCollection";
    private const String m_CONTACTIDENTITYMoniker = "Welririx.Resources.ContactIdentity";
    private const String m_FISCALYEARCOLLECTIONMoniker = "Welririx.Resources.FiscalYearCollection";
    private const String m_FISCALYEARMoniker = "Welririx.Resources.FiscalYear";
    #endregion

    #region Applet Monikers
    /// <summary>
    /// Monikers of the child applets opened through CallChildApplet; each call site pairs the
    /// applet with a close callback defined in this class.
    /// </summary>
    private const String m_ACCOUNTCONTACTSADDREBATETRANSACTIONAPPLETMoniker = "Welririx.Billing.AccountContactsAddRebateTransactionApplet";
    private const String m_FISCALYEARSELECTAPPLETMoniker = "Welririx.Resources.AccountingPeriodsSelectFiscalYearApplet";
    private const String m_REBATEGROUPPOPUPAPPLETMoniker = "Welririx.Billing.RebateGroupPopupApplet";
    #endregion

    #region Attributes
    /// <summary>
    /// Page file appended to PagePath by PageUrl; width and height are the size handed to
    /// OpenModalWindow by both InitView overloads.
    /// </summary>
    private const String m_REBATEHISTORYPAGE = "ManageRebateHistory.aspx";
    private const int m_WIDTH = 809;
    private const int m_HEIGHT = 575;
    #endregion

    #region Message Constants
    /// <summary>
    /// Keys of localized strings. Each key is also the starting text passed by ref to
    /// LoadLocalString, which replaces it with the loaded text.
    /// </summary>
    private const String m_TITLEOFPAGE = "TITLEOfPage";
    private const String m_REQUIREDSHOWBYFISCALYEAR = "REQUIREDShowByFiscalYear";
    private const String m_REQUIREDSHOWBYREBATEGROUP = "REQUIREDShowByRebateGroup";
    private const String m_SPECIFIEDFISCALYEARNOTDEFINED = "SpecifiedFiscalYearNotDefined";
    private const String m_CURRENTFISCALYEARNOTDEFINED = "CurrentFiscalYearNotDefined";
    #endregion
    
    #region UI CONTROLS
    /// <summary>
    /// IDs of page controls. The labels are the filter links whose underline is toggled through the
    /// InfoViewerEnable attribute; the two ShowBy edit boxes hold the year and group values that
    /// the filter handlers read.
    /// </summary>
    private const String m_REBATETRANSACTIONSGrid = "gdRebateTransactions";
    private const String m_REBATETOTALEditBox = "ebRebateTotal";
    private const String m_ROLLOVERTOTALEditBox = "ebRolloverTotal";
    private const String m_CONTACTIDEditBox = "ebContactID";
    private const String m_SHOWALLBYFISCALYEARLabel = "lblShowAllByFiscalYear";
    private const String m_SHOWALLBYREBATEGROUPLabel = "lblShowAllByRebateGroup";
    private const String m_SHOWBYREBATEGROUPLabel = "lblShowByRebateGroup";
    private const String m_SHOWBYFISCALYEARLabel = "lblShowByFiscalYear";
    private const String m_SHOWBYCURRENTFISCALYEARLabel = "lblShowByCurrentFiscalYear";
    private const String m_SHOWBYREBATEGROUPEditBox = "ebShowByRebateGroup";
    private const String m_SHOWBYFISCALYEAREditBox = "ebShowByFiscalYear";
    #endregion
    
    #region SessionValues
    /// <summary>
    /// Session keys for the "Y"/"N" filter flags. ShowAllRebateGroup "Y" means a rebate group
    /// filter is applied, ShowAllFiscalYear "Y" means a specific year filter is applied, and
    /// ShowCurrentFiscalYear "N" means the current fiscal year filter is applied. The handlers set
    /// each flag together with its link: "Y" with the link enabled, "N" with it disabled.
    /// </summary>
    private const String m_SVSHOWALLREBATEGROUP = "ShowAllRebateGroup";
    private const String m_SVSHOWALLFISCALYEAR = "ShowAllFiscalYear";
    private const String m_SVSHOWCURRENTFISCALYEAR = "ShowCurrentFiscalYear";
    /// <summary>
    /// Holds the code of the last filter link clicked. OnCloseAdjustmentRollover matches against
    /// these exact strings to rerun that filter, so both places must use the same codes.
    /// </summary>
    private const String m_SVCURRENTCLICKEDLINK = "CurrentClickedLink";
    #endregion
    
    #endregion DECLARATION
    
    #region PUBLIC METHODS
    
    #region SetDefaultValues
    /// <summary>
    /// Runs the base defaults first and then creates the collection all other methods share. If
    /// creation returns null nothing is added and no error is raised here; the later CompList
    /// lookups report NULLComponent instead.
    /// </summary>
    protected override Result SetDefaultValues()
    {
      Result t_ret = Result.Success;
      t_ret += base.SetDefaultValues();
      if (t_ret.IsSuccess)
      {
        IRebateTransactionCollection t_objRebateTransactionCollection = NewComponent(m_REBATETRANSACTIONCOLLECTIONMoniker, CurrentUser) as IRebateTransactionCollection;
        if (t_objRebateTransactionCollection != null)
          CompList.Add(t_objRebateTransactionCollection, m_REBATETRANSACTIONS);
      }
      else
        t_ret += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, "Unable to execute SetDefaultValues().");
      return t_ret;
    }
    #endregion

    #region CleanUpStateSettings
    /// <summary>
    /// Clears every session value this applet writes. While the flags are missing, the filter
    /// handlers that require them return success without touching the list, until
    /// RenderRebateTransactionsPage sets them again.
    /// </summary>
    protected override void CleanUpStateSettings()
    {
      base.CleanUpStateSettings();
      ClearStateValue(m_SVSHOWALLREBATEGROUP);
      ClearStateValue(m_SVSHOWALLFISCALYEAR);
      ClearStateValue(m_SVCURRENTCLICKEDLINK);
      ClearStateValue(m_SVSHOWCURRENTFISCALYEAR);
    }
    #endregion
    
    #region Open Window
    /// <summary>
    /// Opens the page as a modal window titled with the localized title; the window is opened only
    /// when loading the title string succeeded.
    /// </summary>
    public override Result InitView()
    {
      Result t_ret = Result.Success;
      string t_strTitle = m_TITLEOFPAGE;
      t_ret += ServerApplication.Strings.LoadLocalString(ref t_strTitle, this, m_TITLEOFPAGE);
      if (t_ret.IsSuccess)
        t_ret += OpenModalWindow(this.PageUrl, m_WIDTH, m_HEIGHT, t_strTitle);
      return t_ret;
    }
    #endregion
    
    #region InitView
    /// <summary>
    /// Opens the window as InitView() does and then stores the contact key on the shared
    /// collection. SetNameField loads the contact by this key and OnClickAddAdjustmentRollover
    /// hands it to the child applet, so this overload must run before InitialLoad. If the window
    /// fails to open, the key is not set and a FAILEDOperation error is added.
    /// </summary>
    public Result InitView(int p_iContactIdentityKey)
    {
      Result t_ret = Result.Success;
      string t_strTitle = m_TITLEOFPAGE;
      t_ret += ServerApplication.Strings.LoadLocalString(ref t_strTitle, this, m_TITLEOFPAGE);
      if (t_ret.IsSuccess)
        t_ret += OpenModalWindow(this.PageUrl, m_WIDTH, m_HEIGHT, t_strTitle);
      if (t_ret.IsSuccess)
      {
        IRebateTransactionCollection t_objRebateTransactionCol = CompList.GetByID(m_REBATETRANSACTIONS) as IRebateTransactionCollection;
        if (t_objRebateTransactionCol != null)
          t_objRebateTransactionCol.Identity = p_iContactIdentityKey;
        else
          t_ret += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Null object RebateTransactionCollection in CompList in InitView().");
      }
      else
        t_ret += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, "Unable to open page window in InitView().");
      return t_ret;
    }
    #endregion
    
    #region InitalLoad
    /// <summary>
    /// The name field is filled first; if that fails the list is not loaded.
    /// RenderRebateTransactionsPage also seeds the session flags that the filter handlers require,
    /// so without it every filter click would leave the list unchanged.
    /// </summary>
    protected override Result InitialLoad()
    {
      Result t_ret = Result.Success;
      t_ret += base.InitialLoad();
      if (t_ret.IsSuccess)
      {
        t_ret += SetNameField();
      }
      if (t_ret.IsSuccess)
      {
        t_ret += RenderRebateTransactionsPage();
      }
      return t_ret;
    }
    #endregion
    
    #region Applet Parameters
    /// <summary>
    /// Full address of the page: PagePath, a slash, then the page file, used when the modal window
    /// is opened.
    /// </summary>
    protected override string PageUrl
    {
      get { return PagePath + "/" + m_REBATEHISTORYPAGE; }
    }
    #endregion
    
    #region OnClickShowAllByFiscalYear
    /// <summary>
    /// Removes the fiscal year filter while keeping any rebate group filter. Nothing happens unless
    /// the group flag exists and the group box value is non-null. With the group flag "N", or "Y"
    /// but an emptied box, the full list is loaded newest first by PeriodFromDate and the group
    /// flag cleared; with "Y" and a code in the box, that group is reloaded across all years. Then
    /// the grid is filled and the year flags reset so the current year link is enabled and the
    /// all-years link disabled.
    /// </summary>
    public Result OnClickShowAllByFiscalYear()
    {
      Result t_ret = Result.Success;
      // The code is saved before any check, so OnCloseAdjustmentRollover replays this handler even
      // when the click itself changed nothing.
      SaveStateValue(m_SVCURRENTCLICKEDLINK, "SHOWALLFISCAL");
      Object t_objShowByRebateGroup = GetControlValueContaining(m_SHOWBYREBATEGROUPEditBox);
      if ((GetStateValue(m_SVSHOWALLREBATEGROUP) != null) && (t_objShowByRebateGroup != null))
      {
        IRebateTransactionCollection t_objRebateTransactionCol = CompList.GetByID(m_REBATETRANSACTIONS) as IRebateTransactionCollection;
        if (t_objRebateTransactionCol != null)
        {
          String t_strShowAllByRebateGroup = Converter.CastToString(GetStateValue(m_SVSHOWALLREBATEGROUP));
          // To load all rebate transactions handling the case where,
          // 1. ShowAllRebateGroup is TRUE and ShowByRebateGroup textbox is empty
          // 2. All Rebate group was selected before the current click
          if ((t_strShowAllByRebateGroup.Equals("N")) || (t_strShowAllByRebateGroup.Equals("Y") && Converter.CastToString(t_objShowByRebateGroup).Equals(NullDefault.StringDefault)))
          {
            t_ret += t_objRebateTransactionCol.SetOrderBy("PeriodFromDate", OrderByDirection.Descending);
            if (t_ret.IsSuccess)
              t_ret += t_objRebateTransactionCol.Load();
            if (t_ret.IsSuccess)
            {
              SaveStateValue(m_SVSHOWALLREBATEGROUP, "N");
              t_ret += MakeHideUnderLineForLinks(m_SHOWALLBYREBATEGROUPLabel);
            }
          }
          // Show rebate transactions of the entered rebate group
          if (t_strShowAllByRebateGroup.Equals("Y") && !Converter.CastToString(t_objShowByRebateGroup).Equals(NullDefault.StringDefault))
          {
            // The overload taking only the group code is used, with no fiscal year start date,
            // which is what drops the year part of the filter here.
            t_ret += t_objRebateTransactionCol.GetRebateTransactions(Converter.CastToString(t_objShowByRebateGroup));
          }
          // The grid is filled from whatever the collection now holds; if the group flag is
          // neither "Y" nor "N", neither branch above ran and the previous contents are shown
          // again.
          if (t_ret.IsSuccess)
            t_ret += PopulateRebateTransactionsGrid(t_objRebateTransactionCol);
          if (t_ret.IsSuccess)
          {
            // After this the all-years link is disabled and the current year link enabled,
            // matching that no year filter is applied any more.
            SaveStateValue(m_SVSHOWALLFISCALYEAR, "N");
            t_ret += MakeHideUnderLineForLinks(m_SHOWALLBYFISCALYEARLabel);
            SaveStateValue(m_SVSHOWCURRENTFISCALYEAR, "Y");
            t_ret += MakeUnderLineVisibleForLinks(m_SHOWBYCURRENTFISCALYEARLabel);
          }
        }
        else
          t_ret += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Null object RebateTransactionCollection in CompList in OnClickShowAllByFiscalYear().");
      }
      return t_ret;
    }
    #endregion
    
    #region OnClickShowByCurrentFiscalYear
    /// <summary>
    /// Applies the current fiscal year, combined with the rebate group filter when one is active,
    /// through RenderRebateTransactionBasedonSelectedFiscalYear. The fiscal year is looked up
    /// first; only when it exists and the group flag and group box are readable is the list rebuilt
    /// and the flags switched.
    /// </summary>
    public Result OnClickShowByCurrentFiscalYear()
    {
      Result t_ret = Result.Success;
      SaveStateValue(m_SVCURRENTCLICKEDLINK, "SHOWCURRENTFISCAL");
      IFiscalYear t_objFiscalYear = NewComponent(m_FISCALYEARMoniker, CurrentUser) as IFiscalYear;
      if (t_objFiscalYear != null)
      {
        // CurrentFiscalYear loads into this same object, whose StartDate the shared render helper
        // later uses as the filter date.
        t_ret += t_objFiscalYear.CurrentFiscalYear();
        if (t_ret.IsSuccess)
        {
          // Current fiscal year is not defined when it is empty.
          if (t_ret.IsNoDataFound)
          {
            // The no-data case is reported in an information box; the list, the flags and the
            // links are left as they were.
            String t_strMsgCurrentFiscalYearNotDefined = m_CURRENTFISCALYEARNOTDEFINED;
            t_ret += ServerApplication.Strings.LoadLocalString(ref t_strMsgCurrentFiscalYearNotDefined, this, t_strMsgCurrentFiscalYearNotDefined);
            t_ret += OpenMessageBox(t_strMsgCurrentFiscalYearNotDefined, CmdShowMessageBox.MessageBoxType.Information);
          }
          else
          {
            Object t_objShowByRebateGroup = GetControlValueContaining(m_SHOWBYREBATEGROUPEditBox);
            // Same precondition as the other group-aware handlers: without the group flag or a
            // readable group box the method returns success with nothing rendered.
            if ((GetStateValue(m_SVSHOWALLREBATEGROUP) != null) && (t_objShowByRebateGroup != null))
            {
              t_ret += RenderRebateTransactionBasedonSelectedFiscalYear(t_objFiscalYear, t_objShowByRebateGroup);
              if (t_ret.IsSuccess)
              {
                // ShowCurrentFiscalYear "N" marks the current year filter as applied, and the
                // all-years link is enabled so the user can drop it again.
                SaveStateValue(m_SVSHOWCURRENTFISCALYEAR, "N");
                t_ret += MakeHideUnderLineForLinks(m_SHOWBYCURRENTFISCALYEARLabel);
                SaveStateValue(m_SVSHOWALLFISCALYEAR, "Y");
                t_ret += MakeUnderLineVisibleForLinks(m_SHOWALLBYFISCALYEARLabel);
              }
            }
          }
        }
      }
      else
        t_ret += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Null object FiscalYear in OnClickShowByCurrentFiscalYear().");
      return t_ret;
    }
    #endregion
    
    #region OnClickShowByFiscalYear
    /// <summary>
    /// Applies the year typed in the fiscal year box. A null box value does nothing; a year not
    /// above IntDefault shows the required message at the box; a year with no defined fiscal year
    /// shows a validation message naming that year. Otherwise the list is rebuilt through the
    /// shared helper, keeping any group filter, and both year flags are set to "Y".
    /// </summary>
    public Result OnClickShowByFiscalYear()
    {
      Result t_ret = Result.Success;
      SaveStateValue(m_SVCURRENTCLICKEDLINK, "SHOWFISCAL");
      Object t_objShowByFiscalYear = GetControlValueContaining(m_SHOWBYFISCALYEAREditBox);
      int t_iShowByFiscalYear = Converter.CastToInt(t_objShowByFiscalYear);
      if (t_objShowByFiscalYear != null)
      {
        if (t_iShowByFiscalYear > NullDefault.IntDefault)
        {
          IFiscalYear t_objFiscalYear;
          // LoadFiscalYearOfYear succeeds with a null result when no fiscal year matches, which is
          // why the null check below is separate from IsSuccess.
          t_ret += LoadFiscalYearOfYear(Converter.CastToInt(t_objShowByFiscalYear), out t_objFiscalYear);
          if (t_ret.IsSuccess)
          {
            if (t_objFiscalYear != null)
            {
              Object t_objShowByRebateGroup = GetControlValueContaining(m_SHOWBYREBATEGROUPEditBox);
              if ((GetStateValue(m_SVSHOWALLREBATEGROUP) != null) && (t_objShowByRebateGroup != null))
              {
                t_ret += RenderRebateTransactionBasedonSelectedFiscalYear(t_objFiscalYear, t_objShowByRebateGroup);
                if (t_ret.IsSuccess)
                {
                  // Both flags "Y": a specific year filter is active and the current year filter
                  // is not, so both the all-years and current year links are enabled.
                  SaveStateValue(m_SVSHOWALLFISCALYEAR, "Y");
                  SaveStateValue(m_SVSHOWCURRENTFISCALYEAR, "Y");
                  t_ret += MakeUnderLineVisibleForLinks(m_SHOWALLBYFISCALYEARLabel, m_SHOWBYCURRENTFISCALYEARLabel);
                }
              }
            }
            else
            {
              String t_strFYNotDefined = m_SPECIFIEDFISCALYEARNOTDEFINED;
              // The typed year is passed along with the message key to LoadLocalString, and the
              // text appears as a validation message beside the year box rather than in a message
              // box.
              t_ret += ServerApplication.Strings.LoadLocalString(ref t_strFYNotDefined, this, t_strFYNotDefined, Converter.CastToString(t_iShowByFiscalYear));
              t_ret += Page.AddCommand(new CmdSetValidationMsg(m_SHOWBYFISCALYEAREditBox, t_strFYNotDefined));
            }
          }
        }
        else
          t_ret += DisplayMessage(m_REQUIREDSHOWBYFISCALYEAR, m_SHOWBYFISCALYEAREditBox);
      }

      return t_ret;
    }
    #endregion
    
    #region OnClickShowAllByRebateGroup
    /// <summary>
    /// Removes the rebate group filter while keeping any fiscal year filter. Both year flags must
    /// exist. With no year filter the full list is loaded; with the current year filter the list is
    /// reloaded by the current year's start date; with a specific year filter it is reloaded by the
    /// year in the box, or, if the box was emptied, the full list is loaded and the year flag
    /// cleared. Then the grid is filled, the group flag set to "N" and the group link disabled.
    /// </summary>
    public Result OnClickShowAllByRebateGroup()
    {
      Result t_ret = Result.Success;
      SaveStateValue(m_SVCURRENTCLICKEDLINK, "SHOWALLREBATE");
      if (GetStateValue(m_SVSHOWALLFISCALYEAR) != null && GetStateValue(m_SVSHOWCURRENTFISCALYEAR) != null)
      {
        IRebateTransactionCollection t_objRebateTransactionCol = CompList.GetByID(m_REBATETRANSACTIONS) as IRebateTransactionCollection;
        if (t_objRebateTransactionCol != null)
        {
          String t_strShowAllByFiscalYear = Converter.CastToString(GetStateValue(m_SVSHOWALLFISCALYEAR));
          // The full list serves as the base when no specific year filter is active; the year
          // branches below replace it when a year filter applies.
          if (t_strShowAllByFiscalYear.Equals("N"))
          {
            t_ret += t_objRebateTransactionCol.SetOrderBy("PeriodFromDate", OrderByDirection.Descending);
            if (t_ret.IsSuccess)
              t_ret += t_objRebateTransactionCol.Load();
          }
          if (t_ret.IsSuccess)
          {
            IFiscalYear t_objFiscalYear = NewComponent(m_FISCALYEARMoniker, CurrentUser) as IFiscalYear;
            if (t_objFiscalYear != null)
            {
              String t_strShowCurrentFiscalYear = Converter.CastToString(GetStateValue(m_SVSHOWCURRENTFISCALYEAR));
              if (t_strShowCurrentFiscalYear.Equals("N"))
              {
                // The current year's start date alone is used, with no group code, so the current
                // year filter stays while the group filter is removed.
                t_ret += t_objFiscalYear.CurrentFiscalYear();
                if (t_ret.IsSuccess)
                  t_ret += t_objRebateTransactionCol.GetRebateTransactions(t_objFiscalYear.StartDate);
              }
              if (t_ret.IsSuccess)
              {
                Object t_objShowByFiscalYear = GetControlValueContaining(m_SHOWBYFISCALYEAREditBox);
                // Reached only when the current year filter is not active; a specific year filter
                // may then be in force.
                if (t_objShowByFiscalYear != null && !t_strShowCurrentFiscalYear.Equals("N"))
                {
                  if (t_strShowAllByFiscalYear.Equals("Y"))
                  {
                    int t_iShowByFiscalYear = Converter.CastToInt(t_objShowByFiscalYear);
                    if (!t_iShowByFiscalYear.Equals(NullDefault.IntDefault))
                    {
                      // The fiscal year variable is reused: the component created above is
                      // replaced by the loaded year, or by null when no fiscal year matches.
                      t_ret += LoadFiscalYearOfYear(Converter.CastToInt(t_objShowByFiscalYear), out t_objFiscalYear);
                      if (t_ret.IsSuccess)
                      {
                        if (t_objFiscalYear != null)
                          t_ret += t_objRebateTransactionCol.GetRebateTransactions(t_objFiscalYear.StartDate);
                      }
                    }
                  }
                  // When the year flag is "Y" but the box is now empty (and the current year filter
                  // is not active), the fiscal year filter is dropped too and the full list is loaded.
                  if (t_strShowAllByFiscalYear.Equals("Y"))
                  {
                    if (Converter.CastToInt(t_objShowByFiscalYear).Equals(NullDefault.IntDefault))
                    {
                      t_ret += t_objRebateTransactionCol.SetOrderBy("PeriodFromDate", OrderByDirection.Descending);
                      if (t_ret.IsSuccess)
                        t_ret += t_objRebateTransactionCol.Load();
                      if (t_ret.IsSuccess)
                      {
                        SaveStateValue(m_SVSHOWALLFISCALYEAR, "N");
                        t_ret += MakeHideUnderLineForLinks(m_SHOWALLBYFISCALYEARLabel);
                      }
                    }
                  }
                }
              }
            }
            else
              t_ret += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Null object FiscalYear in OnClickShowAllByRebateGroup().");
          }
          // The grid is refilled from the collection as left by the steps above; the group flag is
          // cleared only after the grid was filled successfully.
          if (t_ret.IsSuccess)
            t_ret += PopulateRebateTransactionsGrid(t_objRebateTransactionCol);
          if (t_ret.IsSuccess)
          {
            SaveStateValue(m_SVSHOWALLREBATEGROUP, "N");
            t_ret += MakeHideUnderLineForLinks(m_SHOWALLBYREBATEGROUPLabel);
          }
        }
        else
          t_ret += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Null object RebateTransactionCollection in CompList in OnClickShowAllByRebateGroup().");
      }
      return t_ret;
    }
    #endregion
    
    #region OnClickShowByRebateGroup
    /// <summary>
    /// Applies the code in the rebate group box on top of the active year filter. An empty box
    /// shows the required message. With no year filter the group alone is loaded; with the current
    /// year filter, the current year's start date plus the group; with a specific year filter, that
    /// year plus the group. Then the grid is filled, the group flag set to "Y" and the all-groups
    /// link enabled.
    /// </summary>
    public Result OnClickShowByRebateGroup()
    {
      Result t_ret = Result.Success;
      SaveStateValue(m_SVCURRENTCLICKEDLINK, "SHOWREBATE");
      Object t_objShowByRebateGroup = GetControlValueContaining(m_SHOWBYREBATEGROUPEditBox);
      if (t_objShowByRebateGroup != null)
      {
        // User is supposed to enter Rebate Group
        if (!Converter.CastToString(t_objShowByRebateGroup).Equals(NullDefault.StringDefault) && (Converter.CastToString(t_objShowByRebateGroup)).Length > 0)
        {

          IRebateTransactionCollection t_objRebateTransactionCol = CompList.GetByID(m_REBATETRANSACTIONS) as IRebateTransactionCollection;
          if (t_objRebateTransactionCol != null)
          {
            // Without both year flags nothing is loaded and the method returns success, leaving
            // the grid and the group flag as they were.
            if ((GetStateValue(m_SVSHOWALLFISCALYEAR) != null) && (GetStateValue(m_SVSHOWCURRENTFISCALYEAR) != null))
            {
              String t_strShowAllByFiscalYear = Converter.CastToString(GetStateValue(m_SVSHOWALLFISCALYEAR));
              if (t_strShowAllByFiscalYear.Equals("N"))
              {
                t_ret += t_objRebateTransactionCol.GetRebateTransactions(Converter.CastToString(t_objShowByRebateGroup));
              }
              if (t_ret.IsSuccess)
              {
                IFiscalYear t_objFiscalYear = NewComponent(m_FISCALYEARMoniker, CurrentUser) as IFiscalYear;
                if (t_objFiscalYear != null)
                {
                  String t_strShowCurrentFiscalYear = Converter.CastToString(GetStateValue(m_SVSHOWCURRENTFISCALYEAR));
                  if (t_strShowCurrentFiscalYear.Equals("N"))
                  {
                    // The current year's start date is combined with the group code, so both
                    // filters apply together.
                    t_ret += t_objFiscalYear.CurrentFiscalYear();
                    if (t_ret.IsSuccess)
                      t_ret += t_objRebateTransactionCol.GetRebateTransactions(t_objFiscalYear.StartDate, Converter.CastToString(t_objShowByRebateGroup));
                  }
                  if (t_ret.IsSuccess)
                  {
                    Object t_objShowByFiscalYear = GetControlValueContaining(m_SHOWBYFISCALYEAREditBox);
                    if ((t_objShowByFiscalYear != null) && (t_strShowAllByFiscalYear.Equals("Y")) && !t_strShowCurrentFiscalYear.Equals("N"))
                    {
                      // Unless the current year filter is active, an empty or zero year in the box,
                      // with the year flag still "Y", drops the year filter and shows the group
                      // across all years.
                      if (Converter.CastToInt(t_objShowByFiscalYear) > NullDefault.IntDefault)
                      {
                        t_ret += LoadFiscalYearOfYear(Converter.CastToInt(t_objShowByFiscalYear), out t_objFiscalYear);
                        if (t_ret.IsSuccess)
                        {
                          if (t_objFiscalYear != null)
                            t_ret += t_objRebateTransactionCol.GetRebateTransactions(t_objFiscalYear.StartDate, Converter.CastToString(t_objShowByRebateGroup));
                        }
                      }
                      else
                      {
                        t_ret += t_objRebateTransactionCol.GetRebateTransactions(Converter.CastToString(t_objShowByRebateGroup));
                        if (t_ret.IsSuccess)
                        {
                          SaveStateValue(m_SVSHOWALLFISCALYEAR, "N");
                          t_ret += MakeHideUnderLineForLinks(m_SHOWALLBYFISCALYEARLabel);
                        }
                      }
                    }
                  }
                }
                else
                  t_ret += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Null object FiscalYear in OnClickShowByRebateGroup().");
              }
              if (t_ret.IsSuccess)
                t_ret += PopulateRebateTransactionsGrid(t_objRebateTransactionCol);
              if (t_ret.IsSuccess)
              {
                // Set only after the grid was filled; "Y" enables the all-groups link so the group
                // filter can be removed later.
                SaveStateValue(m_SVSHOWALLREBATEGROUP, "Y");
                t_ret += MakeUnderLineVisibleForLinks(m_SHOWALLBYREBATEGROUPLabel);
              }
            }
          }
          else
            t_ret += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Null object RebateTransactionCollection in CompList in OnClickShowByRebateGroup().");
        }
        else
          t_ret += DisplayMessage(m_REQUIREDSHOWBYREBATEGROUP, m_SHOWBYREBATEGROUPEditBox);
      }

      return t_ret;
    }
    #endregion
    #region SELECT FISCAL YEAR POPUP APPLET
    #region On Click Sequence Select Select fiscal year applet
    /// <summary>
    /// Opens the fiscal year picker with the year now in the box, cast to int, and registers
    /// OnCloseSelectFiscalYearPopup as its close callback; a null box value opens nothing.
    /// </summary>
    public Result OnClickSelectFiscalYear()
    {
      Result t_ret = Result.Success;
      Object t_objShowByFiscalYear = GetControlValueContaining(m_SHOWBYFISCALYEAREditBox);
      if (t_objShowByFiscalYear != null)
      {
        t_ret += CallChildApplet(m_FISCALYEARSELECTAPPLETMoniker, OnCloseSelectFiscalYearPopup, Converter.CastToInt(t_objShowByFiscalYear));
      }
      return t_ret;
    }
    #endregion
    #region Delegate Function for handling events in the select fiscalyear popup window
    /// <summary>
    /// Copies the fiscal year of the first selected row into the year box. It only fills the box;
    /// the list changes when the user then clicks a show-by link. A first argument that is not a
    /// GridState, or no selected rows, leaves the box unchanged.
    /// </summary>
    public Result OnCloseSelectFiscalYearPopup(params object[] p_objGridState)
    {
      Result t_ret = Result.Success;
      if ((null != p_objGridState) && (p_objGridState.Length > 0) && p_objGridState[0] is GridState)
      {
        GridState t_objGridState = (GridState)p_objGridState[0];
        if (t_objGridState.SelectedRows.Count > 0)
        {
          int t_iSelectedFiscalYear = NullDefault.IntDefault;
          // gcFiscalYear is the picker grid column read here; only the first selected row is used
          // even when several are selected.
          t_iSelectedFiscalYear = Converter.CastToInt(t_objGridState.SelectedRows[0].Cells["gcFiscalYear"].Value);
          t_ret += SetControlValueContaining(m_SHOWBYFISCALYEAREditBox, t_iSelectedFiscalYear);
        }
      }
      return t_ret;
    }
    #endregion
    #endregion

    #region REBATE GROUP POPUP APPLET
    #region On Click Sequence Select Rebate Group
    /// <summary>
    /// Opens the rebate group picker with the current box text and registers
    /// OnCloseSetRebateGroupCode as its close callback; a null box value opens nothing.
    /// </summary>
    public Result OnClickPopupRebateGroup()
    {
      Result t_ret = Result.Success;
      Object t_objShowByRebateGroup = GetControlValueContaining(m_SHOWBYREBATEGROUPEditBox);
      if (t_objShowByRebateGroup != null)
      {
        t_ret += CallChildApplet(m_REBATEGROUPPOPUPAPPLETMoniker, OnCloseSetRebateGroupCode, Converter.CastToString(t_objShowByRebateGroup));
      }
      return t_ret;
    }
 
    #endregion
    #region On close Sequence of Rebate Group Applet
    /// <summary>
    /// Copies the gcRebateGroupCode value of the first selected row into the group box; like the
    /// year picker it does not refilter the list.
    /// </summary>
    public Result OnCloseSetRebateGroupCode(params object[] p_objRebateGroupCodeGridState)
    {
      Result t_ret = Result.Success;
      if (p_objRebateGroupCodeGridState.Length > 0)
      {
        GridState t_objGridState = p_objRebateGroupCodeGridState[0] as GridState;
        if (t_objGridState != null && t_objGridState.SelectedRows.Count > 0)
        {
          GridState.GridRow t_objSelectedRow = t_objGridState.SelectedRows[0];
          t_ret += SetControlValueContaining(m_SHOWBYREBATEGROUPEditBox, Converter.CastToString(t_objSelectedRow.Cells["gcRebateGroupCode"].Value));
        }
      }
      return t_ret;
    }
    #endregion
    #endregion
    
    #region OnClickAddAdjustmentRollover
    /// <summary>
    /// Opens the add-rebate-transaction child applet for the contact key stored on the collection;
    /// OnCloseAdjustmentRollover then rebuilds the list when it closes.
    /// </summary>
    public Result OnClickAddAdjustmentRollover()
    {
      Result t_ret = Result.Success;
      IRebateTransactionCollection t_objRebateTransactionCol = CompList.GetByID(m_REBATETRANSACTIONS) as IRebateTransactionCollection;
      if (t_objRebateTransactionCol != null)
      {
        t_ret += CallChildApplet(m_ACCOUNTCONTACTSADDREBATETRANSACTIONAPPLETMoniker, OnCloseAdjustmentRollover, t_objRebateTransactionCol.Identity);
      }
      else
        t_ret += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Null object RebateTransactionCollection in CompList in OnClickAddAdjustmentRollover().");
      return t_ret;
    }
    #endregion
    
    #region Delegate Function for handling events in the add adjustment rollover popup window
    /// <summary>
    /// Replays the last filter click recorded in the session, so the list is rebuilt under the same
    /// filter after the popup closes. "SHOWALL", saved by RenderRebateTransactionsPage, reloads the
    /// unfiltered list. An unknown code or a missing value leaves the list alone and returns
    /// success; the params are not read.
    /// </summary>
    public Result OnCloseAdjustmentRollover(params object[] p_objParams)
    {
      Result t_ret = Result.Success;
      if (GetStateValue(m_SVCURRENTCLICKEDLINK) != null)
      {
        String t_strClickedLink = Converter.CastToString(GetStateValue(m_SVCURRENTCLICKEDLINK));
        switch (t_strClickedLink)
        {
          // Each case re-invokes the method that recorded the code, which saves the same code
          // again, so the stored value is unchanged afterwards.
          case "SHOWALL": { t_ret += RenderRebateTransactionsPage(); break; }
          case "SHOWALLFISCAL": { t_ret += OnClickShowAllByFiscalYear(); break; }
          case "SHOWCURRENTFISCAL": { t_ret += OnClickShowByCurrentFiscalYear(); break; }
          case "SHOWFISCAL": { t_ret += OnClickShowByFiscalYear(); break; }
          case "SHOWALLREBATE": { t_ret += OnClickShowAllByRebateGroup(); break; }
          case "SHOWREBATE": { t_ret += OnClickShowByRebateGroup(); break; }
        }
      }
      return t_ret;
    }
    #endregion
    #endregion
  
    #region PRIVATE METHODS

    #region LoadFiscalYearOfYear
    /// <summary>
    /// Returns through the out parameter the first fiscal year the collection loads for the given
    /// year, or null when none match. The out value is set to null first so every path assigns it;
    /// failure to create the collection adds a NULLComponent error.
    /// </summary>
    private Result LoadFiscalYearOfYear(int p_iFiscalYear, out IFiscalYear p_objFiscalYear)
    {
      Result t_ret = Result.Success;
      p_objFiscalYear = null;
      IFiscalYearCollection t_objFiscalYearCol = NewComponent(m_FISCALYEARCOLLECTIONMoniker, CurrentUser) as IFiscalYearCollection;
      if (t_objFiscalYearCol != null)
      {
        t_ret += t_objFiscalYearCol.GetFiscalYearOfYear(p_iFiscalYear);
        // The Count check keeps the indexer from running when no fiscal year matched, leaving the
        // out value null.
        if ((t_ret.IsSuccess) && (t_objFiscalYearCol.Count > 0))
          p_objFiscalYear = t_objFiscalYearCol[0] as IFiscalYear;
      }
      else
        t_ret += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Unable to create of FiscalYearCollection in LoadFiscalYearOfYear().");
      return t_ret;
    }
    #endregion
    
    #region RenderRebateTransactionBasedonSelectedFiscalYear
    /// <summary>
    /// Applies a fiscal year start date while respecting the group filter, for
    /// OnClickShowByCurrentFiscalYear and OnClickShowByFiscalYear. Group flag "N", or "Y" with an
    /// emptied box, filters by year only and clears the group flag; "Y" with a code filters by year
    /// and group. The grid is then filled; the callers update the year flags. Example: flag "Y",
    /// box empty gives the year-only list, flag "N" and the group link disabled.
    /// </summary>
    private Result RenderRebateTransactionBasedonSelectedFiscalYear(IFiscalYear p_objFiscalYear, Object p_objShowByRebateGroup)
    {
      Result t_ret = Result.Success;
      IRebateTransactionCollection t_objRebateTransactionCol = CompList.GetByID(m_REBATETRANSACTIONS) as IRebateTransactionCollection;
      if (t_objRebateTransactionCol != null)
      {
        // The callers have already checked that the group flag exists before calling this helper.
        String t_strShowAllByRebateGroup = Converter.CastToString(GetStateValue(m_SVSHOWALLREBATEGROUP));
        if ((t_strShowAllByRebateGroup.Equals("N")) || (t_strShowAllByRebateGroup.Equals("Y") && Converter.CastToString(p_objShowByRebateGroup).Equals(NullDefault.StringDefault)))
        {
          t_ret += t_objRebateTransactionCol.GetRebateTransactions(p_objFiscalYear.StartDate);
          if (t_ret.IsSuccess)
          {
            SaveStateValue(m_SVSHOWALLREBATEGROUP, "N");
            t_ret += MakeHideUnderLineForLinks(m_SHOWALLBYREBATEGROUPLabel);
          }
        }
        if (t_strShowAllByRebateGroup.Equals("Y") && !Converter.CastToString(p_objShowByRebateGroup).Equals(NullDefault.StringDefault))
        {
          t_ret += t_objRebateTransactionCol.GetRebateTransactions(p_objFiscalYear.StartDate, Converter.CastToString(p_objShowByRebateGroup));
        }
        if (t_ret.IsSuccess)
          t_ret += PopulateRebateTransactionsGrid(t_objRebateTransactionCol);
      }
      else
        t_ret += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Null object RebateTransactionCollection in OnClickShowByCurrentFiscalYear().");
      return t_ret;
    }
    #endregion
    
    #region RenderRebateTransactionsPage
    /// <summary>
    /// Loads the collection without a filter, fills the grid and resets the session to its
    /// baseline: no group or specific year filter ("N"), current year filter not applied ("Y"),
    /// last link "SHOWALL". Only the all-years and all-groups links are disabled here; the current
    /// year link is not touched.
    /// </summary>
    private Result RenderRebateTransactionsPage()
    {
      Result t_ret = Result.Success;
      IRebateTransactionCollection t_objRebateTransactionCol = CompList.GetByID(m_REBATETRANSACTIONS) as IRebateTransactionCollection;
      if (t_objRebateTransactionCol != null)
      {
        // No SetOrderBy call precedes this Load, unlike the "show all" paths in the click
        // handlers.
        t_ret += t_objRebateTransactionCol.Load();
        if (t_ret.IsSuccess)
          t_ret += PopulateRebateTransactionsGrid(t_objRebateTransactionCol);
        // On failure a second error Result is added on top of the one from Load or the grid, and
        // the flags are not reset.
        if (!t_ret.IsSuccess)
          t_ret += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Unable to load RenderRebateTransactions in RenderRebateTransactionsPage().");
        if (t_ret.IsSuccess)
        {
          SaveStateValue(m_SVSHOWALLREBATEGROUP, "N");
          SaveStateValue(m_SVSHOWALLFISCALYEAR, "N");
          SaveStateValue(m_SVSHOWCURRENTFISCALYEAR, "Y");
          SaveStateValue(m_SVCURRENTCLICKEDLINK, "SHOWALL");
          t_ret += MakeHideUnderLineForLinks(m_SHOWALLBYFISCALYEARLabel, m_SHOWALLBYREBATEGROUPLabel);
        }
      }
      else
        t_ret += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Null object RebateTransactionCollection in CompList in RenderRebateTransactionsPage().");
      return t_ret;
    }
    #endregion 
    
    #region MakeHideUnderLineForLinks
    /// <summary>
    /// Queues one client command per label, setting InfoViewerEnable to false on its decorated
    /// control name; with no labels nothing is queued. The Results of all commands are combined.
    /// </summary>
    private Result MakeHideUnderLineForLinks(params String[] p_arrControlIDs)
    {
      Result t_ret = Result.Success;
      foreach (String t_strLabelName in p_arrControlIDs)
      {
        t_ret += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(t_strLabelName), "InfoViewerEnable", false));
      }
      return t_ret;
    }
    #endregion
    
    #region  MakeUnderLineVisibleForLinks
    /// <summary>
    /// Mirrors MakeHideUnderLineForLinks but sets InfoViewerEnable to true, enabling each listed
    /// link.
    /// </summary>
    private Result MakeUnderLineVisibleForLinks(params String[] p_arrControlIDs)
    {
      Result t_ret = Result.Success;
      foreach (String t_strLabelName in p_arrControlIDs)
      {
        t_ret += Page.AddCommand(new CmdSetControlAttribute(GetDecoratedName(t_strLabelName), "InfoViewerEnable", true));
      }
      return t_ret;
    }
    #endregion

    #region SetNameField
    /// <summary>
    /// Loads the contact by the key stored on the collection and writes the name as last name,
    /// comma, first name, space, middle name. An empty last or first name is left out together with
    /// its separator; the middle name is always appended. Example: last "L", first "F", middle ""
    /// gives "L,F ". A missing edit box adds NOTFOUNDControl.
    /// </summary>
    private Result SetNameField()
    {
      Result t_ret = Result.Success;
      EditBox t_ebContactName = FindControl(m_CONTACTIDEditBox) as EditBox;
      if (t_ebContactName != null)
      {
        IRebateTransactionCollection t_objRebateTransactionCol = CompList.GetByID(m_REBATETRANSACTIONS) as IRebateTransactionCollection;
        if (t_objRebateTransactionCol != null)
        {
          IContactIdentity t_objContactIdentity = NewComponent(m_CONTACTIDENTITYMoniker, CurrentUser) as IContactIdentity;
          if (t_objContactIdentity != null)
          {
            t_objContactIdentity.IdentityKey = t_objRebateTransactionCol.Identity;
            // If loading fails the box keeps its text and the failure goes back to InitialLoad,
            // which then skips loading the list.
            t_ret += t_objContactIdentity.LoadByKey();
            if (t_ret.IsSuccess)
            {
              StringBuilder t_sbName = new StringBuilder();
              if (t_objContactIdentity.LastName.Length > 0)
              {
                t_sbName.Append(t_objContactIdentity.LastName);
                t_sbName.Append(",");
              }
              if (t_objContactIdentity.FirstName.Length > 0)
              {
                t_sbName.Append(t_objContactIdentity.FirstName);
                t_sbName.Append(" ");
              }
              t_sbName.Append(t_objContactIdentity.MiddleName);
              t_ebContactName.Text = t_sbName.ToString();
            }
          }
          else
            t_ret += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Unable to create object of ContactIdentity in SetNameField().");
        }
        else
          t_ret += new Result(this, AppletResultCodes.NULLComponent, ResultSeverity.Error, "Null object RebateTransactionCollection in CompList in SetNameField().");
      }
      else
        t_ret += new Result(this, AppletResultCodes.NOTFOUNDControl, ResultSeverity.Error, "Unable to find control " + m_CONTACTIDEditBox + " in SetNameField().");
      return t_ret;
    }
    #endregion
    
    #region PopulateRebateTransactionsGrid
    /// <summary>
    /// Copies every transaction into a fresh DataTable, sums the rebate and rollover amounts, loads
    /// the table into the grid and writes the totals. When the grid control is found on the page
    /// the data goes to it; otherwise it goes to the GridState held as the control's value. Totals
    /// are written only if the grid step succeeded.
    /// </summary>
    private Result PopulateRebateTransactionsGrid(IRebateTransactionCollection p_objRebateTransactions)
    {
      Result t_ret = Result.Success;
      DataTable t_dtRebateTransactions = null;
      t_ret += CreateDataTableForRebateTransactions(ref t_dtRebateTransactions);
      if (t_ret.IsSuccess)
      {
        // Sums start at DecimalDefault and grow with each transaction; an empty collection yields
        // an empty grid and the default totals.
        Decimal t_dRebateTotal = NullDefault.DecimalDefault, t_dRolloverTotal = NullDefault.DecimalDefault;
        String t_strTransactionNo = NullDefault.StringDefault, t_strBillRunNo = NullDefault.StringDefault;
        foreach (IRebateTransaction t_objRebateTran in p_objRebateTransactions)
        {
          t_dRebateTotal += t_objRebateTran.RebateAmount;
          t_dRolloverTotal += t_objRebateTran.RolloverAmount;
          // Transaction numbers and bill run keys are shown only when above 1; otherwise
          // StringDefault goes into the row. Example: number 1 gives StringDefault, number 2 gives
          // "2".
          if (t_objRebateTran.AccountTransaction.TransactionNumber > 1)
            t_strTransactionNo = Converter.CastToString(t_objRebateTran.AccountTransaction.TransactionNumber);
          else
            t_strTransactionNo = NullDefault.StringDefault;
          if (t_objRebateTran.BillRun.BillRunKey > 1)
			t_strBillRunNo = Converter.CastToString(t_objRebateTran.BillRun.BillRunKey);
          else
			t_strBillRunNo = NullDefault.StringDefault;
		  // The 14 values must keep the order and types of the columns made in
		  // CreateDataTableForRebateTransactions, because Rows.Add assigns them by position and
		  // throws when a value cannot be stored in its column.
		  t_dtRebateTransactions.Rows.Add(new Object[] { t_objRebateTran.RebateTransactionKey, t_objRebateTran.Bill.BillKey,
                t_objRebateTran.Account.AccountKey, t_objRebateTran.PeriodFromDate, t_objRebateTran.PeriodToDate, t_objRebateTran.RebateGroup, 
                t_objRebateTran.RebateAmount, t_objRebateTran.RolloverAmount, t_objRebateTran.Bill.BillNumber, t_objRebateTran.LineItem.LineItemSetup.Code, 
                t_strTransactionNo, t_objRebateTran.Account.Number, 
                t_objRebateTran.Comments, t_strBillRunNo });
        }
        {
          Grid t_grdRebateTransactions = FindControl(m_REBATETRANSACTIONSGrid) as Grid;

          if (t_grdRebateTransactions != null)
          {
            t_ret += t_grdRebateTransactions.AddData(t_dtRebateTransactions, false);
          }
          else
          {
            // Used when the grid is not found as a page control: the grid's state object, read
            // from the control values, receives the table instead.
            GridState t_objRebateTransactionsGridState = GetControlValueContaining(m_REBATETRANSACTIONSGrid) as GridState;
            if (t_objRebateTransactionsGridState != null)
              t_ret += t_objRebateTransactionsGridState.AddData(t_dtRebateTransactions);
            else
              t_ret += new Result(this, AppletResultCodes.NOTFOUNDControl, ResultSeverity.Error, "Unable to find GridSate named gsRebateTransactions in PopulateRebateTransactionsGrid().");
          }
          if (t_ret.IsSuccess)
            t_ret += SetRebateAndRolloverTotalFields(t_dRebateTotal, t_dRolloverTotal);
        }
      }
      return t_ret;
    }
    #endregion
    
    #region SetRebateAndRolloverTotalFields
    /// <summary>
    /// Writes the totals into the two boxes, through Text when the control is found and through
    /// SetControlValueContaining otherwise. The rollover total is written only if writing the
    /// rebate total succeeded.
    /// </summary>
    private Result SetRebateAndRolloverTotalFields(Decimal p_dRebateTotal, Decimal p_dRolloverTotal)
    {
      Result t_ret = Result.Success;
     
      EditBox t_ebRebateAmount = FindControl(m_REBATETOTALEditBox) as EditBox;

      if (t_ebRebateAmount != null)
        t_ebRebateAmount.Text = Converter.CastToString(p_dRebateTotal);
      else
        t_ret += SetControlValueContaining(m_REBATETOTALEditBox, p_dRebateTotal);

      if (t_ret.IsSuccess)
      {
        EditBox t_ebRolloverAmount = FindControl(m_ROLLOVERTOTALEditBox) as EditBox;

        if (t_ebRolloverAmount != null)
          t_ebRolloverAmount.Text = Converter.CastToString(p_dRolloverTotal);
        else
          t_ret += SetControlValueContaining(m_ROLLOVERTOTALEditBox, p_dRolloverTotal);
      }
      return t_ret;
    }
    #endregion
    
    #region CreateDataTableForRebateTransactions
    /// <summary>
    /// Builds a new table with the 14 grid columns in the positional order that the row arrays in
    /// PopulateRebateTransactionsGrid follow. The ref parameter is replaced with the new table
    /// before any column is added, so it is non-null even on failure; an exception while adding
    /// columns becomes a FAILEDOperation Result carrying its message.
    /// </summary>
    private Result CreateDataTableForRebateTransactions(ref DataTable p_dtRebateTransactions)
    {
      Result t_ret = Result.Success;
      p_dtRebateTransactions = new DataTable();
      try
      {
        p_dtRebateTransactions.Columns.Add(new DataColumn("gcRebateTransactionKey", typeof(int)));
        p_dtRebateTransactions.Columns.Add(new DataColumn("gcBillKey", typeof(int)));
        p_dtRebateTransactions.Columns.Add(new DataColumn("gcAccountKey", typeof(int)));
        p_dtRebateTransactions.Columns.Add(new DataColumn("gcFromDate", typeof(DateTime)));
        p_dtRebateTransactions.Columns.Add(new DataColumn("gcToDate", typeof(DateTime)));
        p_dtRebateTransactions.Columns.Add(new DataColumn("gcRebateGroup", typeof(string)));
        p_dtRebateTransactions.Columns.Add(new DataColumn("gcRebate", typeof(Decimal)));
        p_dtRebateTransactions.Columns.Add(new DataColumn("gcRollover", typeof(Decimal)));
        p_dtRebateTransactions.Columns.Add(new DataColumn("gcBillNo", typeof(string)));
        p_dtRebateTransactions.Columns.Add(new DataColumn("gcLineItem", typeof(string)));
        p_dtRebateTransactions.Columns.Add(new DataColumn("gcTransactionNo", typeof(string)));
        p_dtRebateTransactions.Columns.Add(new DataColumn("gcAccountNo", typeof(string)));
        p_dtRebateTransactions.Columns.Add(new DataColumn("gcComments", typeof(string)));
        p_dtRebateTransactions.Columns.Add(new DataColumn("gcBillRunNo", typeof(string)));
      }
      catch (Exception e)
      {
        t_ret += new Result(this, AppletResultCodes.FAILEDOperation, ResultSeverity.Error, e.Message + " in CreateDataTableForRebateTransactions().");
      }
      return t_ret;
    }
    #endregion
    
    #region DisplayMessage
    /// <summary>
    /// Loads the localized text for the message key and shows it as a validation message beside the
    /// given control. Passing StringDefault as the control ID only loads the string and shows
    /// nothing; the callers here pass the required-value messages for the two filter boxes.
    /// </summary>
    private Result DisplayMessage(String p_sMsgID, String p_strControlID)
    {
      Result t_ret = Result.Success;
      String t_sMessage = p_sMsgID;
      t_ret += ServerApplication.Strings.LoadLocalString(ref t_sMessage, this, p_sMsgID);
      if (!p_strControlID.Equals(NullDefault.StringDefault))
      {
        t_ret += Page.AddCommand(new CmdSetValidationMsg(p_strControlID, t_sMessage));
      }
      return t_ret;
    }
    #endregion
    #endregion
  }

}
