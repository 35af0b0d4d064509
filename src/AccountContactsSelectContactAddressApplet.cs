/*
 * Drives a modal page where the user picks one contact address from a given set of contacts. A
 * caller invokes InitView with contact identity keys and a recipient type, which opens the modal
 * window and saves both values in state. On the page's initial load, InitialLoad reads them back,
 * loads the matching contacts into the grid and sets the prompt text for that recipient type.
 * OnClickSaveSelectedAddress then closes the window with the chosen contact key, and
 * CleanUpStateSettings removes both state values.
 */
using System;
using System.Collections;
using System.Data;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.ServerApplication;
using Welririx.Resources;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Billing
{
    /// <summary>
    ///	This class holds all the variables and methods for the AccountContactsSelectContactAddress page.
    /// </summary>
    public class AccountContactsSelectContactAddressApplet : ChildVisualApplet
    {
        #region Local Constants

        /// <summary>
        /// Moniker passed to NewComponent to create the contact collection; the two state keys hold
        /// InitView's arguments until CleanUpStateSettings clears them.
        /// </summary>
        private const string m_CONTACTSMoniker = @"Welririx.Resources.ContactCollection";
        private const string m_SVIdentityKeys = @"IdentityKeys";
        private const string m_SVRecipientType = @"RecipientType";

        #endregion

        protected override string PageUrl
        {
            get
            {
                return PagePath + "/AccountContactsSelectContactAddress.aspx";
            }
        }


        public AccountContactsSelectContactAddressApplet() : base()
        { /* NOP */ }


        protected override Result SetDefaultValues()
        {
            Result l_Result = Result.Success;
            l_Result += base.SetDefaultValues();

            return l_Result;
        }

        protected override void CleanUpStateSettings()
        {
            // Both values saved by InitView are cleared before the base cleanup runs.
            ClearStateValue(m_SVIdentityKeys);
            ClearStateValue(m_SVRecipientType);
            base.CleanUpStateSettings();
        }

        /// <summary>
        /// This methods handles displaying the modal window along with loading the data.
        /// </summary>
        public Result InitView(ArrayList p_alIdentityKeys, AccountContactsRecipientType p_eRecipientType)
        {
            Result l_Result = Result.Success;

            // The window is 550 by 486 with a localized title, and the state values are saved only
            // if it opened, so a failed open saves nothing.
            l_Result += OpenModalWindow(PageUrl, 550, 486, Strings.LoadLocalString("SelectAddress", this));

            if (l_Result.IsSuccess)
            {
                SaveStateValue(m_SVIdentityKeys, p_alIdentityKeys);
                SaveStateValue(m_SVRecipientType, p_eRecipientType);
            }

            return l_Result;
        }
        
        /// <summary>
        /// This methods handles loading the page.  It loads the grid.
        /// </summary>
        protected override Result InitialLoad()
        {
            Result l_Result = Result.Success;
            l_Result += base.InitialLoad();
            if (l_Result.IsSuccess)
            {
                // The grid is filled only after a successful base load.
                l_Result += LoadContactsInformation();
            }
				
            return l_Result;
        }
        
        /// <summary>
        /// This methods handles returning the selected contact to the caller.
        /// </summary>
        public Result OnClickSaveSelectedAddress()
        {
            Result l_Result = Result.Success;

            // The grid's posted state is read under its decorated name, and if there is none the
            // method returns success without closing or warning.
            Object l_grdSelectedAddress = GetControlValue(GetDecoratedName("gridSelectAddress"));
            if (l_grdSelectedAddress != null)
            {
                GridState l_grdState = (GridState)l_grdSelectedAddress;

                if (l_grdState.SelectedRows.Count > 0)
                {
                    if (l_Result.IsSuccess)
                    {
                        // The selected key is converted to an int and handed back as the result of
                        // the modal view.
                        int l_iContactKey = Converter.CastToInt(l_grdState.SelectedKey);

                        l_Result += CloseModalView(true, l_iContactKey);
                    }
                }
                else
                {
                    // With no row selected the window stays open and the localized
                    // MustSelectAddress message is shown.
                    l_Result += DisplayMessage(@"MustSelectAddress");
                }
            }
            return l_Result;
        }

        /// <summary>
        /// This method is used to load the contact information in the grid. 
        /// </summary>
        private Result LoadContactsInformation()
        {
            Result l_Result = Result.Success;

            // These are the keys saved by InitView; a null or empty list skips loading and leaves
            // an empty three-column table for the grid.
            ArrayList l_alContactIdentityKeys = (ArrayList)GetStateValue(m_SVIdentityKeys);

            DataTable l_dtSelectedAddress = new DataTable();
            l_dtSelectedAddress.Columns.Add(new DataColumn(@"gcSelectAddressContactKey", typeof(int)));
            l_dtSelectedAddress.Columns.Add(new DataColumn(@"gcSelectAddressFullName", typeof(string)));
            l_dtSelectedAddress.Columns.Add(new DataColumn(@"gcSelectAddressString", typeof(string)));

            if (l_alContactIdentityKeys != null && l_alContactIdentityKeys.Count > 0)
            {
                IContactCollection l_collContacts = NewComponent(m_CONTACTSMoniker, CurrentUser) as IContactCollection;
                if (l_collContacts != null)
                {
                    DBOperativeCollection l_dbFilter = new DBOperativeCollection();
                    // A single InList filter on Contact.Identity loads all requested contacts in
                    // one Load call.
                    l_dbFilter.Add(new IDOperativeByCommonID(@"Resources", @"Contact.Identity", ComparisonOperator.InList, l_alContactIdentityKeys));

                    l_Result += l_collContacts.Load(l_dbFilter);
                }
                else
                {
                    // A missing component turns the Result into an error, which skips the row loop
                    // and the label text, though the empty table is still added to the grid.
                    l_Result += new Result(this,
                                            ResultCodesApplet.NULLComponent,
                                            ResultSeverity.Error,
                                            "ContactCollection component is null in SetControlsOnLoad");
                }

                if (l_Result.IsSuccess)
                {
                    string l_sFullName;

                    foreach (IContact l_cContact in l_collContacts)
                    {
                        l_sFullName = NullDefault.StringDefault;
                        l_Result += l_cContact.Identity.GetFullName(out l_sFullName);

                        // The first failing name lookup stops the loop; rows added so far still
                        // reach the grid, but the label is left unset.
                        if (!l_Result.IsSuccess)
                        {
                            break;
                        }
                        else
                        {
                            // Row values follow the column order: contact key, full name, then the
                            // contact's address string.
                            l_dtSelectedAddress.Rows.Add(new object[] {l_cContact.ContactKey, l_sFullName, l_cContact.GetAddressString()}); 
                        }
                    }
                }
            }

            // Add collection to the grid
            {
                // The grid is filled whether or not loading succeeded, so the user sees an empty
                // grid when there is nothing to show or an error occurred.
                Object l_grdLocation = FindControl("gridSelectAddress");
                if (l_grdLocation != null)
                {
                    Grid l_grdSelectedAddress = (Grid)l_grdLocation;
                    l_Result += l_grdSelectedAddress.AddData(l_dtSelectedAddress);
                }
            }
           
           
            // Set the message accordinglly
            if (l_Result.IsSuccess)
            {
                Object l_lblLocation = FindControl("lblSelectAddress");
                if (l_lblLocation != null)
                {
                    Label l_lblSelectAddress = (Label)l_lblLocation;

                    AccountContactsRecipientType l_eAccountContactsRecipientType = (AccountContactsRecipientType)GetStateValue(m_SVRecipientType);
                    // A recipient type other than the three handled here leaves the label text as
                    // it was.
                    if (l_eAccountContactsRecipientType == AccountContactsRecipientType.SendBillsTo)
                    {
                        l_lblSelectAddress.Text = Strings.LoadLocalString("SelectadAddresstoReceivebills", this);
                    }
                    else if (l_eAccountContactsRecipientType == AccountContactsRecipientType.SendCopiesTo)
                    {
                        l_lblSelectAddress.Text = Strings.LoadLocalString("selectanAddresstoReceivecopies", this);
                    }
                    else if (l_eAccountContactsRecipientType == AccountContactsRecipientType.SendNoticesTo)
                    {
                        l_lblSelectAddress.Text = Strings.LoadLocalString("SelectanAddresstoReceiveNotices", this);
                    }
                }
            }
            return l_Result;
        }


        /// <summary>
        /// This method handles displaying a message to the user 
        /// </summary>
        /// <param name="p_sMessageID"></param>
        private Result DisplayMessage(string p_sMessageID)
        {
            Result l_Result = Result.Success;
            // The message starts as its own ID and is passed by reference to LoadLocalString to
            // receive the localized text.
            string l_sMessage = p_sMessageID;

            Strings.LoadLocalString(ref l_sMessage, this, p_sMessageID);

            // Open a message box
            l_Result += OpenMessageBox(l_sMessage);
            // A message box that fails to open is logged with its text and the failing Result,
            // which is also returned.
            if (!l_Result.IsSuccess)
            {
                ServerApplication.LogEntry(l_sMessage, l_Result);
            }

            return l_Result;
        }// End DisplayMessage

        #region Result Codes

        /// <summary>
        /// Code for the error raised when the contact collection component cannot be created.
        /// </summary>
        public struct ResultCodesApplet
        {
            public const long NULLComponent = 0;
        }
        #endregion

    }
}
