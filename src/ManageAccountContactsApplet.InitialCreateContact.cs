/*
 * Handles the initial create-contact flow of the account contacts applet. When the applet opens
 * for an account, it first loads the service address, then shows the contacts page if the account
 * already has contacts, or otherwise starts a child create-contact applet. When that child closes,
 * it reads the new contact's details into the account contact component and saves the preview
 * state. Each step adds its Result to a running result, so later checks on IsSuccess see every
 * earlier failure.
 */
using System;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web.Events;
using Welririx.UI.Web;
using Welririx.Resources;

namespace Welririx.Billing
{
	public partial class ManageAccountContactsApplet : ChildVisualApplet
	{		
		/// <summary>
		/// Codes passed to new Result objects to tell which kind of failure occurred.
		/// </summary>
		public struct ResultCodesApplet
		{
			public const long NULLComponent = 0;
			public const long FAILEDLoad = 1;
			public const long NOTFOUNDData = 2;
			public const long FAILEDOperation = 3;
			public const long NOTFOUNDControl = 4;
		}

      /// <summary>
      /// Clears the contact identity component. If no component with that ID is in the component
      /// list, it returns a NULLComponent error instead.
      /// </summary>
      private Result ClearIdentity()
      {
         Result l_result = Result.Success;
         IContactIdentity l_contactIdentity = this.CompList.GetByID( m_CONTACTIDENTITY ) as IContactIdentity;
         if( null != l_contactIdentity )
         {
            l_result += l_contactIdentity.Clear();
         }
         else
         {
            l_result += new Result( this, ResultCodesApplet.NULLComponent, ResultSeverity.ERROR, "ContactIdentity component is null in ClearObject" );
         }
         return l_result;
      }

      /// <summary>
      /// Depends on GetServiceAddress succeeding; if it fails, neither window is opened.
      /// </summary>
      private Result SetCreateAccountContactsViewPage( IAccount p_objAccount )
      {
         Result l_objResult = Result.Success;

         l_objResult += this.GetServiceAddress( p_objAccount );

         if ( l_objResult.IsSuccess )
         {
            // For example, with 2 contacts the page opens in an 1000 by 836 modal window. With 0
            // contacts the child applet starts instead, and OnCloseInitialCreateAccountContact
            // runs when that applet closes.
            if ( p_objAccount.Contacts.Count > 0 )
            {
               l_objResult += this.OpenModalWindow( this.PageUrl, 1000, 836, ServerApplication.Strings.LoadLocalString( m_ACCOUNTCONTACTS ) );
            }
            else
            {
               l_objResult += this.CallChildApplet( "Welririx.Billing.AccountContactsCreateContactApplet", new EventDelegate( this.OnCloseInitialCreateAccountContact ), new object[] { p_objAccount.AccountKey } );
            }
         }

         return l_objResult;
      }

      /// <summary>
      /// The first parameter is the key of the created contact. A null or empty array means the
      /// child was cancelled, so this applet closes as well and passes "Cancel".
      /// </summary>
      public Result OnCloseInitialCreateAccountContact( params object[] p_parameters )
      {
         Result l_objResult = Result.Success;
			
			if( p_parameters != null && p_parameters.Length > 0 )
			{
				// If this component is missing, nothing below runs and the result stays unchanged.
				IAccountContact l_accountContact      = this.CompList.GetByID( m_ACCOUNTCONTACT    ) as IAccountContact;
				if( null != l_accountContact )      
				{
					l_objResult += this.OpenModalWindow( this.PageUrl, 1000, 836, "Account Contacts" );

               // These defaults only make the locals definitely assigned before they are passed as
               // out arguments.
               string l_strCapacityCode = NullDefault.StringDefault;
               DateTime l_datCapacityFrom = NullDefault.DateTimeDefault;
               DateTime l_datCapacityTo = NullDefault.DateTimeDefault;
               string l_strEntitlementValue = NullDefault.StringDefault;
               int l_intEntitlementPercentage = NullDefault.IntDefault;

					IContact l_objContact = this.NewComponent(m_CONTACTMoniker, this.CurrentUser) as IContact;
				
					if( null!=l_objContact ) 
					{
						// Fills the new contact and the role and entitlement values by looking up
						// the key from the child applet.
						l_objResult += this.GetContactInformation( Converter.CastToString( p_parameters[0] ),ref l_objContact, out l_strCapacityCode, out l_datCapacityFrom, out l_datCapacityTo, out l_intEntitlementPercentage, out l_strEntitlementValue );
					}
					else
					{
						l_objResult += new Result( this, ResultCodesApplet.NULLComponent, ResultSeverity.ERROR, "Unable to create Contact component in OnCloseAccountContactUpdate()." );
					}

					// Role code, dates, entitlement and contact details are copied only if the
					// contact was created and read; the preview state is saved either way.
					if ( l_objResult.IsSuccess )
					{
                  l_accountContact.Capacity.Code = l_strCapacityCode;
                  l_accountContact.CapacityFromDateTime = l_datCapacityFrom;
                  l_accountContact.CapacityToDateTime = l_datCapacityTo;
                  l_accountContact.EntitlementPercentage = l_intEntitlementPercentage;
                  l_objResult += this.AssignEntitlementValuesToAccountContact( l_accountContact, l_strEntitlementValue );
						l_objResult += l_accountContact.Contact.CopyFrom( l_objContact );
					}

               // This runs even after an earlier failure, so whatever state was reached is kept.
               l_objResult += this.SaveAccountContactPreviewState();
				}
			}
			else
				l_objResult += this.CloseApplet(true, new object[]{ "Cancel" });

         return l_objResult;
      }

      /// <summary>
      /// Drops the final row of the contacts table. On an empty table it does nothing. For example,
      /// with 3 rows it removes index 2. Any exception becomes a FAILEDOperation error that carries
      /// the exception message.
      /// </summary>
      private Result RemoveLastContact( DataTable p_dtAccountContacts )
      {
         Result l_objResult = Result.Success;

         int l_intContactRowCount = p_dtAccountContacts.Rows.Count;

         if ( l_intContactRowCount > 0 ) 
         {
            try 
            {
               p_dtAccountContacts.Rows.RemoveAt( l_intContactRowCount-1 );
            } 
            catch(Exception l_ex) 
            {
               l_objResult += new Result( this, ResultCodesApplet.FAILEDOperation, ResultSeverity.ERROR, l_ex.Message );
            }
         }
         return l_objResult;
      }
   }
}
