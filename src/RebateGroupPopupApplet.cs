using System;
using System.Data;

using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Billing
{
	/// <summary>
	/// Popup that lists the rebate groups (the latest version in effect of each) and returns the
	/// chosen row to the caller as the grid's GridState; the code is in its "gcRebateGroupCode" cell.
	/// </summary>
	public class RebateGroupPopupApplet : ChildVisualApplet
	{
		public struct AppletResultCodes
		{
			public const long NULLComponent						= 0;
			public const long FAILEDOperation					= 1;
			public const long NOTFOUNDControl					= 2;
		}

		private const string m_REBATEGROUPCOLLECTIONMoniker				= "Welririx.Billing.RebateGroupCollection";

		private const string m_REBATEGROUPPOPUPPage						= "RebateGroupPopup.aspx";

		// Page width x height
		private const int	m_WIDTH										= 520;
		private const int	m_HEIGHT									= 400;

		//Controls
		private const string m_REBATEGROUPSGrid							= "gdRebateGroups";

		//String Constant for StringName
		private const string m_TITLEOFPAGE								= "TITLEOfPage";
		private const string m_MUSTSELECTREBATEGROUP					= "MustSelectRebateGroup";

		protected override string PageUrl
		{
			get{return base.PagePath + "/" + m_REBATEGROUPPOPUPPage;}
		}

		#region Init View
		/// <summary>
		/// Opens the list. The caller passes the code it currently holds; every group is listed all
		/// the same, so that another one can be chosen.
		/// </summary>
		public Result InitView(string p_sRebateGroupCode)
		{
			Result lrsltAppletRslt = Result.Success;
			string lstrPageTitle = m_TITLEOFPAGE;

			lrsltAppletRslt += ServerApplication.Strings.LoadLocalString(ref lstrPageTitle,this,m_TITLEOFPAGE);

			if (lrsltAppletRslt.IsSuccess)
			{
				lrsltAppletRslt += this.OpenModalWindow(this.PageUrl,m_WIDTH,m_HEIGHT,lstrPageTitle);
			}
			if (!lrsltAppletRslt.IsSuccess)
			{
				lrsltAppletRslt += new Result(this,AppletResultCodes.FAILEDOperation,ResultSeverity.Critical,"Unable to open page window in InitView().");
			}
			return lrsltAppletRslt;
		}
		#endregion

		#region Initial Load
		/// <summary>
		/// Fills the grid with every rebate group, by code.
		/// </summary>
		protected override Result InitialLoad()
		{
			Result lrsltAppletRslt = Result.Success;

			lrsltAppletRslt += base.InitialLoad();

			if (lrsltAppletRslt.IsSuccess)
			{
				lrsltAppletRslt += LoadRebateGroups();
			}
			return lrsltAppletRslt;
		}
		#endregion

		#region OnClickSelect
		/// <summary>
		/// Returns the grid's state with the chosen row; without a chosen row the popup stays open and
		/// asks for one.
		/// </summary>
		public Result OnClickSelect()
		{
			Result lrsltAppletRslt = Result.Success;

			GridState lGridState = GetControlValue(GetDecoratedName(m_REBATEGROUPSGrid)) as GridState;

			if ((lGridState != null) && (lGridState.SelectedRows.Count>0))
			{
				lrsltAppletRslt += this.CloseModalView(true,lGridState);
			}
			else
			{
				string lstrMessage = m_MUSTSELECTREBATEGROUP;
				lrsltAppletRslt += ServerApplication.Strings.LoadLocalString(ref lstrMessage,this,m_MUSTSELECTREBATEGROUP);
				lrsltAppletRslt += OpenMessageBox(lstrMessage);
			}
			return lrsltAppletRslt;
		}
		#endregion

		#region private methods
		/// <summary>
		/// The columns are those GetLatestRebateGroups fills: gcRebateGroupKey, gcRebateGroupCode,
		/// gcDescription and gcEffectiveDate.
		/// </summary>
		private Result LoadRebateGroups()
		{
			Result lrsltAppletRslt = Result.Success;

			Grid lgrdRebateGroups = this.FindControl(m_REBATEGROUPSGrid) as Grid;

			if (lgrdRebateGroups != null)
			{
				IRebateGroupCollection lcompRebateGroupCollection = NewComponent(m_REBATEGROUPCOLLECTIONMoniker,this.CurrentUser) as IRebateGroupCollection;

				if (lcompRebateGroupCollection != null)
				{
					DataTable ldtRebateGroups = null;

					lrsltAppletRslt += lcompRebateGroupCollection.GetLatestRebateGroups(NullDefault.StringDefault,
																						NullDefault.StringDefault,
																						ref ldtRebateGroups);
					if (lrsltAppletRslt.IsSuccess)
					{
						lrsltAppletRslt += lgrdRebateGroups.AddData(ldtRebateGroups,false);
					}
				}
				else
				{
					lrsltAppletRslt += new Result(this,AppletResultCodes.NULLComponent,ResultSeverity.Critical,"Null object RebateGroupCollection in LoadRebateGroups().");
				}
			}
			else
			{
				lrsltAppletRslt += new Result(this,AppletResultCodes.NOTFOUNDControl,ResultSeverity.Critical,"Unable to find control " + m_REBATEGROUPSGrid + " in LoadRebateGroups().");
			}
			return lrsltAppletRslt;
		}
		#endregion
	}
}
