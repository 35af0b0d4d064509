/*
 * Builds and maintains the running preview for the account contacts being added, and saves and
 * checks each contact along the way. Each contact is stored, compared with the account's service
 * address or its stored original, and checked for duplicates. Its row, name, identity key and
 * address are then added to values kept in applet state, and the preview page shows them. The
 * state values work in step: a combined name string, a list of identity keys, a first-contact
 * address string and a DataSet of contact rows. RemoveLastStateValues undoes the most recent
 * addition, and ClearSessions resets all of it and returns to the manage page.
 */
#region Using directives
using System;
using System.Collections;

using System.Text;

using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.ServerApplication;
using Welririx.Resources;

using Welririx.UI.Web;
using Welririx.UI.Web.Events;
using Welririx.UI.Web.Controls;
using System.Collections.Generic ;

#endregion

namespace Welririx.Billing
{
  public partial class ManageAccountContactsApplet : ChildVisualApplet
  {
    #region Custom Methods

    /// <summary>
    /// Saves a new contact and either asks the user to confirm loading an existing duplicate or
    /// adds it to the preview and moves to the preview page. The service-address flag is stored as
    /// "Y" when the contact's address matches the account service address, and as "N" otherwise. It
    /// is later passed to SaveValidContact in UpdateContactInformation.
    /// </summary>
    private Result AddContactInformation(IContact p_objContact)
    {
      Result r = Result.Success;
      bool bIsServiceAddress = false;
      CheckServiceAddress(p_objContact, out bIsServiceAddress);
      ArrayList arrMailingAddress = new ArrayList();
      string sServiceAddressSaved = "Y";
      // When the address differs from the service address, the stored service address list is
      // passed to AddContactDetails. When it matches, an empty list is passed instead.
      if (!bIsServiceAddress)
      {
        IContact objServiceContact = (IContact)NewComponent(m_CONTACTMoniker, this.CurrentUser);
        if (objServiceContact != null)
        {
          object objServiceAddress = GetStateValue(m_SVServiceAddress);
          if (objServiceAddress != null)
          {
            arrMailingAddress = ((ArrayList)objServiceAddress);
          }
          sServiceAddressSaved = "N";
        }
        else
        {
          r += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "Contact component is null in AddContactInformation");
        }
      }

      if (r.IsSuccess)
      {
        SaveStateValue(m_SVServiceAddressSaved, sServiceAddressSaved);
        bool bIsDuplicate = false;
        int nContactKey = 1;

        // An identity key above 1 selects the true form of AddContactDetails and anything else the
        // false form. Both report whether a duplicate was found and that contact's key.
        if (p_objContact.Identity.IdentityKey > 1)
        {
          r += p_objContact.AddContactDetails(arrMailingAddress, true, out bIsDuplicate, out nContactKey);
        }
        else
        {
          r += p_objContact.AddContactDetails(arrMailingAddress, false, out bIsDuplicate, out nContactKey);
        }

        if (r.IsSuccess)
        {
          // For a duplicate, the found key is kept in state so the Yes/No confirmation handler
          // OnConfirmUpdateContact can load it. Nothing is added to the preview until the user
          // answers.
          if (bIsDuplicate)
          {
            SaveStateValue(m_SVDuplicateContactKey, nContactKey);
            r += DisplayMessage("CONFIRMTOLOADEXISTINGCONTACT", m_ACCOUNTCONTACT, new EventDelegate(OnConfirmUpdateContact));
          }
          else
          {
            r += SaveAccountContactPreviewState();
            if (r.IsSuccess)
            {
              r += SetContactPreviewPage();
            }
          }
        }
      }
      return r;
    }

    private void CreateContactAddressPreviewState(IContact p_objContact)
    {
      StringBuilder objContactAddress = new StringBuilder();
      if (p_objContact.AddressLine1.Trim().Length > 0)
      {
        objContactAddress.Append(System.Net.WebUtility.HtmlEncode(p_objContact.AddressLine1.Trim()));
      }
      if (p_objContact.AddressLine2.Trim().Length > 0)
      {
        objContactAddress.Append("<br>" + System.Net.WebUtility.HtmlEncode(p_objContact.AddressLine2.Trim()));
      }
      if (p_objContact.City.Trim().Length > 0)
      {
        objContactAddress.Append("<br>" + System.Net.WebUtility.HtmlEncode(p_objContact.City.Trim()));
      }
      if (p_objContact.State.Trim().Length > 0)
      {
        objContactAddress.Append(", " + System.Net.WebUtility.HtmlEncode(p_objContact.State.Trim()));
      }
      if (p_objContact.PostalCode.Trim().Length > 0)
      {
        objContactAddress.Append(" " + System.Net.WebUtility.HtmlEncode(p_objContact.PostalCode.Trim()));
      }
      SaveStateValue(m_SVContactAddressPreview, objContactAddress.ToString());
    }

    /// <summary>
    /// Saves edits to an existing contact, and p_bSetViewPage tells the caller whether to move on.
    /// It is set to false only when a duplicate was found and a confirmation is pending.
    /// </summary>
    private Result UpdateContactInformation(IContact p_objContact, out bool p_bSetViewPage)
    {
      Result r = Result.Success;
      bool bIsOriginalContactAddress = false;
      p_bSetViewPage = true;
      r += CheckOriginalContactAddress(p_objContact, out bIsOriginalContactAddress);

      if (r.IsSuccess)
      {
        // A changed address goes through SaveValidContact with the stored service-address flag,
        // which can find a duplicate. An unchanged address is written directly by
        // updateContactInfo.
        if (!bIsOriginalContactAddress)
        {
          bool bDuplicate = false;
          int nNewContactKey = 0;
          string sIsServiceAddress = NullDefault.StringDefault;
          GetAccountContactsStateValue(m_SVServiceAddressSaved, out sIsServiceAddress);
          r += p_objContact.SaveValidContact(sIsServiceAddress, out bDuplicate, out nNewContactKey);
          if (r.IsSuccess)
          {
            if (!bDuplicate)
            {
              if (r.IsSuccess)
              {
                r += SaveAccountContactPreviewState();
                // After the first successful save the flag is reset to "N", so later saves in the
                // same session do not carry the earlier "Y".
                SaveStateValue(m_SVServiceAddressSaved, "N");
              }
            }
            else
            {
              SaveStateValue(m_SVDuplicateContactKey, nNewContactKey);
              p_bSetViewPage = false;
              r += DisplayMessage("CONFIRMTOLOADEXISTINGCONTACT", "AccounContact", new EventDelegate(OnConfirmUpdateContact));
            }
          }
        }
        else
        {
          r += p_objContact.updateContactInfo();
          if (r.IsSuccess)
          {
            r += SaveAccountContactPreviewState();
          }
        }
      }
      return r;
    }

    /// <summary>
    /// Appends the contact's full name to the stored preview name and records its identity key.
    /// Once the preview contains "Others" (matched case-insensitively through ToUpper), later names
    /// and keys are no longer added. The unchanged preview is still saved back.
    /// </summary>
    private Result BuildContactIdentityPreviewState(IContact p_objContact)
    {
      Result r = Result.Success;
      string sFullName = NullDefault.StringDefault;
      string sPreviewName = NullDefault.StringDefault;
      GetAccountContactsStateValue(m_SVContactIdentityPreview, out sPreviewName);
      r += p_objContact.Identity.GetFullName(out sFullName);
      if (r.IsSuccess)
      {
        if (sPreviewName.ToUpper().IndexOf("OTHERS") <= -1)
        {
          bool bNameLengthExceeded = false;
          BuildPreviewNameString(sFullName, ref sPreviewName, out bNameLengthExceeded);
          // The key list is created on first use, so a missing state value is not an error.
          ArrayList alContactIdentityKeys = (ArrayList)GetStateValue(m_SVContactIdentityKeyPreview);
          if (alContactIdentityKeys == null)
          {
            alContactIdentityKeys = new ArrayList();
          }
          alContactIdentityKeys.Add(p_objContact.Identity.IdentityKey);
          SaveStateValue(m_SVContactIdentityKeyPreview, alContactIdentityKeys);
        }
        SaveStateValue(m_SVContactIdentityPreview, sPreviewName);
      }
      return r;
    }

    private void CheckServiceAddress(IContact p_objContact, out bool p_bIsServiceAddress)
    {
      bool bIsServiceAddress = false;
      IContact objServiceAddress = (IContact)NewComponent(m_CONTACTMoniker, this.CurrentUser);
      SetServiceAddress(objServiceAddress);

      if (p_objContact.AddressLine1.Trim().Equals(objServiceAddress.AddressLine1) &&
          p_objContact.City.Trim().Equals(objServiceAddress.City) &&
          p_objContact.State.Trim().Equals(objServiceAddress.State) &&
          p_objContact.PostalCode.Trim().Equals(objServiceAddress.PostalCode))
      {
        bIsServiceAddress = true;
      }
      p_bIsServiceAddress = bIsServiceAddress;
    }

    private Result CheckOriginalContactAddress(IContact p_objContact, out bool p_bIsOriginalContactAddress)
    {
      Result r = Result.Success;
      bool bIsOriginalContactAddress = false;
      IContact objOriginalContact = (IContact)NewComponent(m_CONTACTMoniker, this.CurrentUser);
      if (objOriginalContact != null)
      {
        objOriginalContact.ContactKey = p_objContact.ContactKey;
        r += objOriginalContact.LoadByKey();
        if (r.IsSuccess)
        {
          if (!r.IsNoDataFound)
          {
            if (p_objContact.AddressLine1.Trim().Equals(objOriginalContact.AddressLine1) &&
                p_objContact.AddressLine2.Trim().Equals(objOriginalContact.AddressLine2) &&
                p_objContact.City.Trim().Equals(objOriginalContact.City) &&
                p_objContact.State.Trim().Equals(objOriginalContact.State) &&
                p_objContact.PostalCode.Trim().Equals(objOriginalContact.PostalCode) &&
                p_objContact.Country.Trim().Equals(objOriginalContact.Country))
            {
              bIsOriginalContactAddress = true;
            }
          }
        }
        else
        {
          r += new Result(this, ResultCodesApplet.FAILEDLoad, ResultSeverity.Error, "Unable to load ContactOrginal object in CheckOriginalContactAddress");
        }
      }
      else
      {
        r += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "ContactOrginal component is null in CheckOriginalContactAddress");
      }
      p_bIsOriginalContactAddress = bIsOriginalContactAddress;
      return r;
    }

    /// <summary>
    /// Adds the current account contact to the preview. It appends a row to the contacts table in
    /// state, extends the preview name and key list, and on the first contact stores the address
    /// block. If the account contact component or the DataSet is missing, it returns success and
    /// changes nothing.
    /// </summary>
    private Result SaveAccountContactPreviewState()
    {
      Result r = Result.Success;

      IAccountContact objAccountContact = (IAccountContact)CompList.GetByID(m_ACCOUNTCONTACT);
      if (objAccountContact != null)
      {
        object objDataSet = GetStateValue(m_SVAccountContactsInformation);
        if (objDataSet != null)
        {
          DataSet dSet = (DataSet)objDataSet;
          string sFullName = NullDefault.StringDefault;
          string sEntitlementMessage = NullDefault.StringDefault;
          if (r.IsSuccess)
          {
            r += GetEntitlementValues(objAccountContact, out sEntitlementMessage);
          }
          if (r.IsSuccess)
          {
            r += objAccountContact.Contact.Identity.GetFullName(out sFullName);
          }

          if (r.IsSuccess)
          {
            // The entitlement message and full name are gathered first because AddAccountContacts
            // writes them into the new row of the m_ACCOUNTCONTACTS table. The DataSet is saved
            // back to state only when the row was added.
            string sFilterExpression = GetFilterExpression(false);
            r += AddAccountContacts(objAccountContact.Contact.ContactKey, objAccountContact.Contact.Identity.IdentityKey, sFullName, objAccountContact.Capacity.Code, objAccountContact.CapacityFromDateTime, objAccountContact.CapacityToDateTime, objAccountContact.EntitlementPercentage, sEntitlementMessage, sFilterExpression, dSet.Tables[m_ACCOUNTCONTACTS]);
            if (r.IsSuccess)
            {
              SaveStateValue(m_SVAccountContactsInformation, dSet);
            }

            string sContactIdentityPreview = NullDefault.StringDefault;
            GetAccountContactsStateValue(m_SVContactIdentityPreview, out sContactIdentityPreview);
            // This check runs before BuildContactIdentityPreviewState adds the name. The address
            // block is therefore built only when no name has been recorded yet, which means the
            // preview address is the first contact's.
            if (sContactIdentityPreview.Trim().Length == NullDefault.IntDefault)
            {
              CreateContactAddressPreviewState(objAccountContact.Contact);
            }

            r += BuildContactIdentityPreviewState(objAccountContact.Contact);
            if (r.IsSuccess)
            {
              // AddToArrayListState appends only when the list already exists in state, so this
              // key is recorded only after the identity list has been put into state.
              r += AddToArrayListState(m_SVArrLstContactIdentities, objAccountContact.Contact.Identity.IdentityKey.ToString());
            }
          }
        }
      }
      return r;
    }

    /// <summary>
    /// Clears the account contact but keeps its identity. The identity is copied into a separate
    /// component, the account contact is cleared, and the copy is written back. Each step runs only
    /// if the one before it succeeded.
    /// </summary>
    private Result ClearContactDetails(IAccountContact p_objAccountContact)
    {
      Result r = Result.Success;
      IContactIdentity objContactIdentity = (IContactIdentity)NewComponent(m_CONTACTIDENTITYMoniker, this.CurrentUser);
      if (objContactIdentity != null)
      {
        r += objContactIdentity.CopyFrom(p_objAccountContact.Contact.Identity);
        if (r.IsSuccess)
        {
          r += p_objAccountContact.Clear();
          if (r.IsSuccess)
          {
            r += p_objAccountContact.Contact.Identity.CopyFrom(objContactIdentity);
          }
        }
      }
      else
      {
        r += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "ContactIdentity component is null in OnClearContactDetails");
      }
      return r;
    }

    /// <summary>
    /// Checks the capacity and seasonal date pairs and sets a validation message on the offending
    /// edit box for each failure. A capacity end date before today fails. If that passes, a start
    /// date later than the end date fails, and so does an end date given without a start date.
    /// </summary>
    private Result ValidateDateRange(IAccountContact p_objAccountContact, out bool p_bIsValidDateRange)
    {
      Result r = Result.Success;
      bool bIsValidDateRange = true;
      if (p_objAccountContact.CapacityToDateTime != NullDefault.DateTimeDefault)
      {
        if (p_objAccountContact.CapacityToDateTime < DateTime.Today.Date)
        {
          bIsValidDateRange = false;
          r += DisplayMessage("CapacityToDateGreaterThanToday", this.GetDecoratedName("ebCapacityToDate"));
        }
      }

      if (bIsValidDateRange)
      {
        if (p_objAccountContact.CapacityFromDateTime != NullDefault.DateTimeDefault && p_objAccountContact.CapacityToDateTime != NullDefault.DateTimeDefault)
        {
          if (p_objAccountContact.CapacityFromDateTime > p_objAccountContact.CapacityToDateTime)
          {
            bIsValidDateRange = false;
            r += DisplayMessage("InvalidCapacityToDate", this.GetDecoratedName("ebCapacityToDate"));
          }
        }
        else if (p_objAccountContact.CapacityFromDateTime == NullDefault.DateTimeDefault && p_objAccountContact.CapacityToDateTime != NullDefault.DateTimeDefault)
        {
          bIsValidDateRange = false;
          r += DisplayMessage("CapacityFromDateEmpty", this.GetDecoratedName("ebCapacityFromDate"));
        }
      }

      // The seasonal pair is checked even when the capacity dates already failed, so both groups
      // can report a message in one call. For example, From 10/01 and To 03/31 in the same year
      // fails with InvalidSeasonalEffectiveToDate.
      if (p_objAccountContact.Contact.SeasonalEffectiveFrom != NullDefault.DateTimeDefault && p_objAccountContact.Contact.SeasonalEffectiveTo != NullDefault.DateTimeDefault)
      {
        if (p_objAccountContact.Contact.SeasonalEffectiveFrom > p_objAccountContact.Contact.SeasonalEffectiveTo)
        {
          bIsValidDateRange = false;
          r += DisplayMessage("InvalidSeasonalEffectiveToDate", this.GetDecoratedName(m_SeasonalToDateEditBox));
        }
      }
      else if (p_objAccountContact.Contact.SeasonalEffectiveFrom == NullDefault.DateTimeDefault && p_objAccountContact.Contact.SeasonalEffectiveTo != NullDefault.DateTimeDefault)
      {
        bIsValidDateRange = false;
        r += DisplayMessage("SeasonalFromDateEmpty", this.GetDecoratedName(m_SeasonalFromDateEditBox));
      }

      p_bIsValidDateRange = bIsValidDateRange;
      return r;
    }

    /// <summary>
    /// Shows the seasonal dates as month/day, so 15 June becomes "06/15", and an unset date shows
    /// the default string. When the edit box is not found directly, the value is written through
    /// SetControlValueContaining, but only if GetControlValueContaining finds a value for that
    /// name. The To date is handled only after the From date succeeded.
    /// </summary>
    private Result DisplaySeasonalEffectiveDates(IContact p_objContact)
    {
      Result r = Result.Success;
      EditBox txtSeasonalFromDate = FindControl(m_SeasonalFromDateEditBox) as EditBox;
      if (txtSeasonalFromDate != null)
      {
        if (p_objContact.SeasonalEffectiveFrom != NullDefault.DateTimeDefault)
        {
          txtSeasonalFromDate.Text = p_objContact.SeasonalEffectiveFrom.ToString(("MM/dd"));
        }
        else
        {
          txtSeasonalFromDate.Text = NullDefault.StringDefault;
        }
      }
      else
      {
        object objSeasonalFromDate = GetControlValueContaining(m_SeasonalFromDateEditBox);
        if (objSeasonalFromDate != null)
        {
          if (p_objContact.SeasonalEffectiveFrom != NullDefault.DateTimeDefault)
          {
            r += SetControlValueContaining(m_SeasonalFromDateEditBox, p_objContact.SeasonalEffectiveFrom.ToString("MM/dd"));
          }
          else
          {
            r += SetControlValueContaining(m_SeasonalFromDateEditBox, NullDefault.StringDefault);
          }
        }
      }

      if (r.IsSuccess)
      {
        EditBox txtSeasonalToDate = FindControl(m_SeasonalToDateEditBox) as EditBox;
        if (txtSeasonalToDate != null)
        {
          if (p_objContact.SeasonalEffectiveTo != NullDefault.DateTimeDefault)
          {
            txtSeasonalToDate.Text = p_objContact.SeasonalEffectiveTo.ToString(("MM/dd"));
          }
          else
          {
            txtSeasonalToDate.Text = NullDefault.StringDefault;
          }
        }
        else
        {
          object objSeasonalToDate = GetControlValueContaining(m_SeasonalToDateEditBox);
          if (objSeasonalToDate != null)
          {
            if (p_objContact.SeasonalEffectiveTo != NullDefault.DateTimeDefault)
            {
              r += SetControlValueContaining(m_SeasonalToDateEditBox, p_objContact.SeasonalEffectiveTo.ToString("MM/dd"));
            }
            else
            {
              r += SetControlValueContaining(m_SeasonalToDateEditBox, NullDefault.StringDefault);
            }
          }
        }
      }

      return r;
    }

    /// <summary>
    /// Fills the preview labels from state. An account with no move-in date has it set to today
    /// first. The name preview is HTML-encoded here, while the address preview is used as it is
    /// because its parts were encoded when it was built.
    /// </summary>
    private Result ShowContactPreview()
    {
      Result r = Result.Success;
      IAccount objAccount = (IAccount)CompList.GetByID(m_ACCOUNT);
      if (objAccount != null)
      {
        if (objAccount.MoveInDate == NullDefault.DateTimeDefault)
        {
          objAccount.MoveInDate = DateTime.Today;
        }
      }
      else
      {
        r += new Result(this, 3, ResultSeverity.Error, "Unable to get the Account component from complist in ShowContactPreview");
      }

      if (r.IsSuccess)
      {
        string sContactIdentityPreview = NullDefault.StringDefault;
        GetAccountContactsStateValue(m_SVContactIdentityPreview, out sContactIdentityPreview);
        Label lblContactIdentityPreview = FindControl("lblContactIdentity") as Label;
        if (lblContactIdentityPreview != null)
        {
          lblContactIdentityPreview.Text = System.Net.WebUtility.HtmlEncode(sContactIdentityPreview);
          string sContactAddressPreview = NullDefault.StringDefault;
          GetAccountContactsStateValue(m_SVContactAddressPreview, out sContactAddressPreview);
          Label lblContactAddressPreview = FindControl("lblContactAddress") as Label;
          if (lblContactAddressPreview != null)
          {
            lblContactAddressPreview.Text = sContactAddressPreview;
          }
          else
          {
            r += new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Error, "lblContactAddress control is not found in ShowContactPreview");
          }
        }
        else
        {
          r += new Result(this, ResultCodesApplet.NOTFOUNDControl, ResultSeverity.Error, "lblContactIdentity control is not found in ShowContactPreview");
        }
      }
      return r;
    }

    /// <summary>
    /// Undoes the most recently added contact. It pops the last identity key, cuts the last " &amp;
    /// " segment off the preview name and removes the last row from the contacts table. When no
    /// identity keys remain, the address preview is blanked so the next contact added can supply
    /// it.
    /// </summary>
    private Result RemoveLastStateValues()
    {
      Result r = Result.Success;
      string sContactIdentityKey = NullDefault.StringDefault;
      r += RemoveFromArrayListState(m_SVArrLstContactIdentities, out sContactIdentityKey);
      if (r.IsSuccess)
      {
        RemoveStateValue(m_SVContactIdentityPreview, " & ");
        object objDataSet = GetStateValue(m_SVAccountContactsInformation);
        DataSet dSet = null;
        if (objDataSet != null)
        {
          dSet = (DataSet)objDataSet;
          r += RemoveLastContact(dSet.Tables[m_ACCOUNTCONTACTS]);
        }

        if (r.IsSuccess)
        {
          ArrayList alAllContactIdentityKeys;
          GetArrayListFromSession(m_SVArrLstContactIdentities, out alAllContactIdentityKeys);

          if (alAllContactIdentityKeys.Count == NullDefault.IntDefault)
          {
            SaveStateValue(m_SVContactAddressPreview, NullDefault.StringDefault);
          }
        }
      }
      return r;
    }

    /// <summary>
    /// Drops the part after the last separator of a stored string. "Ann Lee &amp; Bob Ray" becomes
    /// "Ann Lee", and "Ann Lee &amp; Others" also becomes "Ann Lee". If the separator is not found
    /// past NullDefault.IntDefault, the whole value is replaced with the default string.
    /// </summary>
    private void RemoveStateValue(string p_sStateValue, string p_sSeparator)
    {
      int nLastSeparatorIndex = NullDefault.IntDefault;
      string sCurrentValue = NullDefault.StringDefault;
      GetAccountContactsStateValue(p_sStateValue, out sCurrentValue);
      if (sCurrentValue.Length > 0)
      {
        nLastSeparatorIndex = sCurrentValue.LastIndexOf(p_sSeparator);
        if (nLastSeparatorIndex > NullDefault.IntDefault)
        {
          sCurrentValue = sCurrentValue.Substring(0, nLastSeparatorIndex);
        }
        else
        {
          sCurrentValue = NullDefault.StringDefault;
        }
      }
      SaveStateValue(p_sStateValue, sCurrentValue);
    }

    /// <summary>
    /// Appends a value to a list already held in state and saves it back. If the state value is
    /// missing, nothing is appended and success is returned. A stored value that is not an
    /// ArrayList is caught and reported as FAILEDOperation.
    /// </summary>
    private Result AddToArrayListState(string p_sArrListStateName, string p_sValue)
    {
      Result r = Result.Success;
      object objValues = GetStateValue(p_sArrListStateName);
      if (objValues != null)
      {
        try
        {
          ArrayList objValueList = (ArrayList)objValues;
          objValueList.Add(p_sValue);
          SaveStateValue(p_sArrListStateName, objValueList);
        }
        catch (Exception e)
        {
          r += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, e.Message);
        }
      }
      return r;
    }

    /// <summary>
    /// Removes the last entry of a list in state and returns the entry that is then last. For
    /// ["11","12"] the list becomes ["11"] and "11" is returned. An empty or missing list yields
    /// the default string.
    /// </summary>
    private Result RemoveFromArrayListState(string p_sArrListStateName, out string p_sCurrentValue)
    {
      Result r = Result.Success;
      string sCurrentValue = NullDefault.StringDefault;
      object objValues = GetStateValue(p_sArrListStateName);
      if (objValues != null)
      {
        try
        {
          ArrayList objValueList = (ArrayList)objValues;

          if (objValueList.Count > 0)
          {
            objValueList.RemoveAt(objValueList.Count - 1);
            SaveStateValue(p_sArrListStateName, objValueList);
            if (objValueList.Count > 0)
            {
              sCurrentValue = Converter.CastToString(objValueList[objValueList.Count - 1]);
            }
          }
        }
        catch (Exception e)
        {
          r += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, e.Message);
        }
      }
      p_sCurrentValue = sCurrentValue;
      return r;
    }

    private Result SetPageOnPrevious()
    {
      Result r = Result.Success;
      string sPreviousPage = NullDefault.StringDefault;
      if (r.IsSuccess && sPreviousPage != NullDefault.StringDefault)
      {
        r += this.SetViewPage(this.PagePath + "/" + sPreviousPage);
      }

      return r;
    }

    /// <summary>
    /// Joins a full name onto the preview name while keeping the result within 80 characters. Once
    /// no more room is left, " &amp; Others" is appended instead, and a first name that is too long
    /// is truncated with "..".
    /// </summary>
    private void BuildPreviewNameString(string p_sFullName, ref string p_sPreviewName, out bool p_bNameLengthExceeded)
    {
      p_bNameLengthExceeded = false;
      const string OTHERS = "Others";
      const string SEPARATOR = " & ";
      const string ELLIPSES = "..";

      // The check reserves room for the name's own " & " and for " & Others" (9 characters)
      // before adding a name. With an existing preview of 40 characters and a new name of 25:
      // 25 + 40 + 3 + 6 + 3 = 77 <= 80, so the name is added and the preview becomes 68.
      if ((p_sFullName.Length + p_sPreviewName.Length + (p_sPreviewName.Length > 0 ? SEPARATOR.Length : 0) +
        OTHERS.Length + SEPARATOR.Length) <= 80)
      {
        if (p_sPreviewName.Length > 0)
        {
          p_sPreviewName = p_sPreviewName + SEPARATOR;
        }
        p_sPreviewName = p_sPreviewName + p_sFullName;
      }
      else
      {
        if (p_sPreviewName.Length > 0)
        {
          p_sPreviewName = p_sPreviewName + SEPARATOR + OTHERS;
        }
        else
        {
          // This branch runs only for a first name longer than 71 characters, so cutting at 69 is
          // always in range. For a 75-character name, 75 + 0 + 0 + 6 + 3 = 84 is over 80. The name
          // is cut to 80 - (3 + 6 + 2) = 69 characters and ".." is added, giving 71.
          p_sPreviewName = p_sFullName.Substring(0, (80 - (SEPARATOR.Length + OTHERS.Length + ELLIPSES.Length)));
          p_sPreviewName = p_sPreviewName + ELLIPSES;
        }
        p_bNameLengthExceeded = true;
      }
    }

    /// <summary>
    /// Resets the add-contacts session by clearing the preview, service-address, identity-list and
    /// duplicate-key state and clearing the components. If the components clear without error, it
    /// returns to ManageAccountContacts.aspx.
    /// </summary>
    private Result ClearSessions()
    {
      Result r = Result.Success;
      this.SaveStateValue(m_SVSelectIdentityWhereCondition, NullDefault.StringDefault);
      this.ClearStateValue(m_SVSelectIdentityWhereCondition);
      this.ClearStateValue(m_SVContactAddressPreview);
      this.ClearStateValue(m_SVServiceAddressSaved);
      this.ClearStateValue(m_SVArrLstContactIdentities);
      this.ClearStateValue(m_SVDuplicateContactKey);
      r += ClearObject();
      if (r.IsSuccess)
      {
        r += this.SetViewPage(this.PagePath + "/ManageAccountContacts.aspx");
      }
      return r;
    }

    private Result SetContactPreviewPage()
    {
      Result r = Result.Success;
      if (r.IsSuccess)
      {
        r += this.SetViewPage(this.PagePath + "/AccountContactsContactPreview.aspx");
      }
      return r;
    }

    /// <summary>
    /// Reads a state value as a string. A missing value yields NullDefault.StringDefault rather
    /// than a failed cast, and callers read its Length directly.
    /// </summary>
    private void GetAccountContactsStateValue(string p_sValueType, out string p_sStateValue)
    {
      string sStateValue = NullDefault.StringDefault;
      object objStateValue = null;

      objStateValue = GetStateValue(p_sValueType);
      if (objStateValue != null)
      {
        sStateValue = Converter.CastToString(objStateValue);
      }
      p_sStateValue = sStateValue;
    }

    private void SetServiceAddress(IContact p_objContact)
    {
      object objServiceAddress = GetStateValue(m_SVServiceAddress);
      if (objServiceAddress != null)
      {
        ArrayList arrMailingAddress = (ArrayList)objServiceAddress;
        if (arrMailingAddress.Count > 3)
        {
          p_objContact.AddressLine1 = Converter.CastToString(arrMailingAddress[0]);
          p_objContact.City = Converter.CastToString(arrMailingAddress[1]);
          p_objContact.State = Converter.CastToString(arrMailingAddress[2]);
          p_objContact.PostalCode = Converter.CastToString(arrMailingAddress[3]);
        }
      }
    }

    /// <summary>
    /// Stores the account address, as returned by AsStringList, in state as an ArrayList.
    /// CheckServiceAddress and AddContactInformation read this value later. Any exception during
    /// the conversion is reported as FAILEDOperation.
    /// </summary>
    private Result GetServiceAddress(IAccount p_objAccount)
    {
      Result r = Result.Success;
      if (r.IsSuccess)
      {
        IAddress addressAccount = p_objAccount.Address;
        if (addressAccount != null)
        {
          try
          {
            IList<string> objAddress;
            addressAccount.AsStringList(out objAddress);
            ArrayList arrAddress = new ArrayList((ICollection)objAddress);
            SaveStateValue(m_SVServiceAddress, arrAddress);
          }
          catch (Exception e)
          {
            r += new Result(this, ResultCodesApplet.FAILEDOperation, ResultSeverity.Error, e.Message);
          }
        }
        else
        {
          r += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "Address component is null in GetServiceAddress");
        }
      }
      return r;
    }

    /// <summary>
    /// Loads the localized text for a message id. When the control id equals the default string,
    /// the text is shown in an error message box. Otherwise it is attached to that control as a
    /// validation message.
    /// </summary>
    private Result DisplayMessage(string p_strMsgID, string p_sControlID)
    {
      Result r = Result.Success;
      string sMessage = p_strMsgID;

      // Load local string
      r += ServerApplication.Strings.LoadLocalString(ref sMessage, this, p_strMsgID, false);
      if (r.IsSuccess)
      {
        if (p_sControlID.Equals(NullDefault.StringDefault))
        {
          // Open the message box
          r += OpenMessageBox(sMessage, CmdShowMessageBox.MessageBoxType.Error);
        }
        else
        {
          r += this.Page.AddCommand(new CmdSetValidationMsg(p_sControlID, sMessage));
        }
        if (!r.IsSuccess)
        {
          r += new Result(this, 1, ResultSeverity.Error, "Display Message failed in DisplayMessage().");
        }
      }
      else
      {
        r += new Result(this, ResultCodesApplet.FAILEDLoad, ResultSeverity.Error, "Unable to read resource file in DisplayMessage().");
      }
      return r;
    }

    /// <summary>
    /// Loads the localized text and shows it in a Yes/No message box wired to the given delegate,
    /// which receives the user's answer.
    /// </summary>
    private Result DisplayMessage(string p_sMsgID, string p_sTitle, EventDelegate p_Delegate)
    {
      Result r = Result.Success;
      string sMessage = p_sMsgID;
      // Load local string
      r += ServerApplication.Strings.LoadLocalString(ref sMessage, this, p_sMsgID, false);
      if (r.IsSuccess)
      {
        if (p_Delegate.Equals(NullDefault.StringDefault))
        {
          // Open the message box
          r += VisualApplet.OpenMessageBox(p_sTitle, sMessage, Page);
        }
        else
        {
          // Open the message box
          r += OpenMessageBox(sMessage, CmdShowMessageBox.MessageBoxType.Custom, p_Delegate, CmdShowMessageBox.MessageBoxButton.Yes, CmdShowMessageBox.MessageBoxButton.No);
        }
      }
      return r;
    }

    /// <summary>
    /// Clears the contact component in CompList. A missing component is reported as a NULLComponent
    /// error.
    /// </summary>
    private Result ClearContact()
    {
      Result r = Result.Success;
      IContact objContact = (IContact)CompList.GetByID(m_CONTACT);
      if (objContact != null)
      {
        r += objContact.Clear();
      }
      else
      {
        r += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "Contact component is null in ClearObject");
      }
      return r;
    }

    /// <summary>
    /// Clears the account contact, the contact and then the identity in that order. The first
    /// failure stops the remaining steps.
    /// </summary>
    private Result ClearObject()
    {
      Result r = Result.Success;
      IAccountContact objAccountContact = (IAccountContact)CompList.GetByID(m_ACCOUNTCONTACT);
      if (objAccountContact != null)
      {
        r += objAccountContact.Clear();
      }
      else
      {
        r += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "AccountContact component is null in ClearObject");
      }

      if (r.IsSuccess)
      {
        r += ClearContact();
      }

      if (r.IsSuccess)
      {
        r += ClearIdentity();
      }

      return r;
    }

    /// <summary>
    /// Returns the list stored under the given state name. When nothing is stored, a new empty list
    /// is returned so callers can read Count without checking for null.
    /// </summary>
    private void GetArrayListFromSession(string p_sArrayListState, out ArrayList p_alList)
    {
      object objStateValue = GetStateValue(p_sArrayListState);
      ArrayList alList = new ArrayList();
      if (objStateValue != null)
      {
        alList = (ArrayList)objStateValue;
      }
      p_alList = alList;
    }

    /// <summary>
    /// Clears only the identity of the account contact in CompList and leaves its other fields as
    /// they are.
    /// </summary>
    private Result ClearAccountContactIdentity()
    {
      Result r = Result.Success;
      IAccountContact objAccountContact = (IAccountContact)CompList.GetByID(m_ACCOUNTCONTACT);
      if (objAccountContact != null)
      {
        r += objAccountContact.Contact.Identity.Clear();
      }
      else
      {
        r += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Error, "AccountContact component is null in ClearAccountContactIdentity");
      }
      return r;
    }
    #endregion
  }
}
