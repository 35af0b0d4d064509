// Stand-in for the Resources module's fiscal year selection window
// (Welririx.Resources.AccountingPeriodsSelectFiscalYearApplet): it lists the fiscal years, the latest
// first, and closes with the grid's state, the chosen row selected (its year number in "gcFiscalYear").
using System;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.UI.Web;
using Welririx.UI.Web.Controls;

namespace Welririx.Resources
{
	public class AccountingPeriodsSelectFiscalYearApplet : ChildVisualApplet
	{
		const string GridId = "gdFiscalYears";

		/// <summary>Opens the list; the caller's year (0 when none) does not narrow it.</summary>
		public Result InitView(int p_iFiscalYear)
		{
			return OpenModalWindow(PagePath + "/AccountingPeriodsSelectFiscalYear.aspx", 560, 400, "Select Fiscal Year");
		}

		protected override Result InitialLoad()
		{
			Result result = base.InitialLoad();
			var grid = FindControl(GridId) as Grid;
			if (grid == null) return result + new Result(this, 1, ResultSeverity.Error, "Grid " + GridId + " not found.");
			var years = NewComponent("Welririx.Resources.FiscalYearCollection", CurrentUser) as IFiscalYearCollection;
			if (years == null) return result + new Result(this, 1, ResultSeverity.Error, "Unable to create FiscalYearCollection.");
			result += years.Load();
			var table = new DataTable(GridId);
			table.Columns.Add("gcFiscalYearKey", typeof(int));
			table.Columns.Add("gcFiscalYear", typeof(int));
			table.Columns.Add("gcStartDate", typeof(DateTime));
			table.Columns.Add("gcEndDate", typeof(DateTime));
			table.Columns.Add("gcDescription", typeof(string));
			for (int i = 0; i < years.Count; i++)
				table.Rows.Add(years[i].FiscalYearKey, years[i].Year, years[i].StartDate, years[i].EndDate, years[i].Description);
			return result + grid.AddData(table);
		}

		/// <summary>Closes with the grid's state; without a chosen row it asks for one.</summary>
		public Result OnClickSelect()
		{
			GridState state = GetControlValue(GridId) as GridState;
			if (state == null || state.SelectedRows.Count == 0) return OpenMessageBox("Select a fiscal year first.");
			return CloseModalView(true, state);
		}
	}
}
