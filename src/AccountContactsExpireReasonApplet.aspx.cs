/*
 * Backs a modal page where an entitlement contact's expire date and reason are entered.
 * SetDefaultValues creates an entitlement contact component and registers it in CompList.
 * InitView, which depends on that registration, loads the key, reason code and date into the
 * component and opens the modal window. OnSaveClick looks up the stored reason code with a fresh
 * expire-reason component. If no reason is found it shows a validation message; otherwise it
 * closes the modal with the date and reason. Failures are added to the returned Result rather than
 * thrown.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Web.UI.HtmlControls;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Billing
{
	/// <summary>
	///	The Business Logic Class for AccountContactsExpireReason.
	/// </summary>
	public class AccountContactsExpireReasonApplet : ChildVisualApplet
	{
		#region Constants

			private const string m_ENTITLEMENTCONTACTMoniker = "Welririx.Billing.EntitlementContact";
			private const string m_ENTITLEMENTEXPIREREASONMoniker = "Welririx.Billing.EntitlementExpireReason";
			/// <summary>
			/// CompList key shared by SetDefaultValues, InitView and OnSaveClick; all three must
			/// use the same value to reach the same component.
			/// </summary>
			private const string m_ENTITLEMENTCONTACT = "EntitlementContact";
			private const string m_ACCOUNTCONTACTSEXPIREDATEAspx = "/AccountContactsExpireDatePage.aspx";
			/// <summary>
			/// Undecorated control IDs; GetDecoratedName turns them into the names used for
			/// validation messages and value lookups.
			/// </summary>
			private const string m_EXPIREDATEEditBox = "ebExpireDate";
			private const string m_EXPIREREASONEditBox = "ebExpireReason";
			/// <summary>
			/// Modal window size in pixels, used by InitView.
			/// </summary>
			private const int m_PAGEWIDTH = 740;
			private const int m_PAGEHEIGHT = 640;
			private const string m_PAGETITLE = "PageTitle";
			private const string m_INVALIDEXPIREREASON = "INVALIDExpireReason";

		#endregion

		#region ResultCodes

			/// <summary>
			/// Component specific result codes.
			/// </summary>
			public struct ResultCodesApplet
			{
				public const long NULLComponent = 0;
				public const long NOTFOUNDControl = 1;
				public const long FAILEDLoad = 2;
			}

		#endregion

		#region Properties

			/// <summary>
			/// The derived applet's Page URL.
			/// </summary>
			protected  override string PageUrl
			{
				// PagePath with the fixed page name appended, e.g. a PagePath of "/Billing" gives
				// "/Billing/AccountContactsExpireDatePage.aspx".
				get {return PagePath + m_ACCOUNTCONTACTSEXPIREDATEAspx;}
			}
		#endregion

		#region Initialize

		protected override Result SetDefaultValues()
		{
			Result l_Result = Result.Success;

			//Call SetDefaultValues of the base class.
			l_Result += base.SetDefaultValues();
			// The component is only created when base setup succeeds; if none is registered,
			// InitView and OnSaveClick report NULLComponent.
			if (l_Result.IsSuccess)
			{
				IEntitlementContact l_IEntitlementContact = NewComponent(m_ENTITLEMENTCONTACTMoniker, CurrentUser) as IEntitlementContact;
				if (l_IEntitlementContact != null)
				{
					CompList.Add(l_IEntitlementContact, m_ENTITLEMENTCONTACT);
				}
				
			}//if (l_Result.IsSuccess)

			return l_Result;
		}

		/// <summary>
		/// Remove incorrectly saved state settings left over from previous sessions
		/// </summary>
		protected override void CleanUpStateSettings()
		{
			base.CleanUpStateSettings();
		}

		/// <summary>
		/// Initialize the view by calling this UponOpen.
		/// </summary>
		public Result InitView(int p_iEntitlementContactKey, DateTime p_dtExpireDate, string p_sExpireReason)
		{
			Result l_ResultObj = Result.Success;
			IEntitlementContact l_IEntitlementContact = CompList.GetByID(m_ENTITLEMENTCONTACT) as IEntitlementContact;

			if (l_IEntitlementContact != null)
			{
				l_IEntitlementContact.EntitlementContactKey = p_iEntitlementContactKey;
				l_IEntitlementContact.EntitlementExpireReason.Code = p_sExpireReason;
				l_IEntitlementContact.ExpireDate = p_dtExpireDate;
			}
			else
				l_ResultObj += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Critical, "Null EntitlementContact component in InitView().");

			// The window opens even when the component was missing, and its result is added to any
			// earlier critical result.
			l_ResultObj += OpenModalWindow(PageUrl, m_PAGEWIDTH, m_PAGEHEIGHT, ServerApplication.Strings.LoadLocalString(m_PAGETITLE, this));
			return l_ResultObj;
		}

		#endregion

		#region Business Logic
		
		protected override Result InitialLoad()
		{
			Result l_ResultObj = Result.Success;
			l_ResultObj += base.InitialLoad();

			return l_ResultObj;
		}

		#endregion

		#region Event Handling

		public Result OnSaveClick()
		{
			Result l_ResultObj = Result.Success;

			IEntitlementContact l_IEntitlementContact = CompList.GetByID(m_ENTITLEMENTCONTACT) as IEntitlementContact;
			if (l_IEntitlementContact != null)
			{
				IEntitlementExpireReason l_IEntitlementExpireReason = NewComponent(m_ENTITLEMENTEXPIREREASONMoniker, CurrentUser) as IEntitlementExpireReason;
				if (l_IEntitlementExpireReason != null)
				{
					l_ResultObj += l_IEntitlementExpireReason.GetEntitlementExpireReasonByID(l_IEntitlementContact.EntitlementExpireReason.Code);
					// Success together with no data means the query ran but found no matching
					// code. This test must come before the plain success branch, or an unknown
					// reason would close the modal.
					if (l_ResultObj.IsSuccess && l_ResultObj.IsNoDataFound)
					{
						l_ResultObj += DisplayMessage(m_INVALIDEXPIREREASON, GetDecoratedName(m_EXPIREREASONEditBox));
					}
					else if (l_ResultObj.IsSuccess)
					{
						// The expire date is read from the posted edit box value, not from the
						// component's ExpireDate. The reason code is taken from the looked-up
						// component.
						l_ResultObj += CloseModalView(true, GetControlValueContaining(GetDecoratedName(m_EXPIREDATEEditBox)), l_IEntitlementExpireReason.Code);
					}
				}
				else
					l_ResultObj += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Critical, "Null EntitlementExpireReason component in OnSaveClick().");
			}
			else
				l_ResultObj += new Result(this, ResultCodesApplet.NULLComponent, ResultSeverity.Critical, "Null EntitlementContact component in OnSaveClick().");

			return l_ResultObj;

		}

		#endregion

		#region Display Message
		/// <summary>
		/// Method to OpenMessageBox.
		/// </summary>
		/// <param name="p_strMsgID"></param>
		private Result DisplayMessage(string p_strMsgID, string p_strControlID)
		{
			Result l_Result = Result.Success;
			// Starts as the message ID and is passed by ref so LoadLocalString can replace it with
			// the localized text.
			string l_strMessageText = p_strMsgID;

			//Retrieve the message text for the message to be viewed.
			l_Result += ServerApplication.Strings.LoadLocalString(ref l_strMessageText, this, p_strMsgID);

			if (l_Result.IsSuccess)
			{
				// The default control ID means no target control, so a warning box is shown. Any
				// other ID attaches the text as a validation message to that control.
				if (p_strControlID.Equals(NullDefault.StringDefault))
				{
					l_Result += OpenMessageBox(l_strMessageText, CmdShowMessageBox.MessageBoxType.Warning);
				}
				else
				{
					l_Result += Page.AddCommand(new CmdSetValidationMsg(p_strControlID, l_strMessageText));
				}

				// Tests the combined result of loading the text and showing it.
				if (!l_Result.IsSuccess)	//not success --> Write to Core.Result.
				{
					l_Result += new Result(this, ResultCodesApplet.FAILEDLoad, ResultSeverity.Critical, "Display Message failed in DisplayMessage.");
				}
			}
			else
			{ 
				// this message will not work 
				// because if the text from the resource file failed we can't show the message
				l_Result += new Result(this, ResultCodesApplet.FAILEDLoad, ResultSeverity.Critical, "Unable to read resource file in DisplayMessage.");
			}

			return l_Result;
		}
		#endregion
	}
}
