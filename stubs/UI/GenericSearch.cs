// Stand-in for the platform's generic search window (Welririx.UI.Web.GenericSearchApplet): it lists the
// rows of the table that the calling control names (the opener's "eb<Table>" box, e.g. ebEntitlementType
// lists EntitlementType) with their key, code and description, and closes with the grid's state, the
// chosen row selected (its code in column 1).
using System;
using System.Data;
using System.Linq;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.UI.Web.Controls;

namespace Welririx.UI.Web
{
	public class GenericSearchApplet : ChildVisualApplet
	{
		const string GridId = "grdGenericSearch";
		string m_table;

		/// <summary>Opens the window for the control of the opener (of that class) that asked for it.</summary>
		public Result InitView(string p_sCallerClass)
		{
			var stack = AppletHost.Current.Stack;
			VisualApplet opener = stack.Count > 1 ? stack[stack.Count - 2] : null;
			string source = opener == null ? "" : opener.VContext.SourceID ?? "";
			m_table = source.StartsWith("eb") ? source.Substring(2) : source;
			if (m_table.Length == 0 || !DataStore.Data.Tables.Contains(m_table))
				return new Result(this, 1, ResultSeverity.Error, "Nothing to search for " + source + " of " + p_sCallerClass + ".");
			return OpenModalWindow(PagePath + "/GenericSearch.aspx", 500, 400, "Search");
		}

		protected override Result InitialLoad()
		{
			Result result = base.InitialLoad();
			var grid = FindControl(GridId) as Grid;
			if (grid == null) return result + new Result(this, 1, ResultSeverity.Error, "Grid " + GridId + " not found.");
			var table = new DataTable(m_table);
			table.Columns.Add("gcKey");
			table.Columns.Add("gcCode");
			table.Columns.Add("gcDescription");
			DataTable source = DataStore.Table(m_table);
			string keyColumn = m_table + "Key";
			lock (DataStore.SyncRoot)
				foreach (DataRow row in source.Rows.Cast<DataRow>().OrderBy(r => Converter.CastToString(DataStore.Get(r, "Code"))))
					table.Rows.Add(DataStore.Get(row, keyColumn), DataStore.Get(row, "Code"), DataStore.Get(row, "Description"));
			return result + grid.AddData(table);
		}

		/// <summary>Closes with the grid's state; without a chosen row it asks for one.</summary>
		public Result OnClickSelect()
		{
			GridState state = GetControlValue(GridId) as GridState;
			if (state == null || state.SelectedRows.Count == 0) return OpenMessageBox("Select a row first.");
			return CloseModalView(true, state);
		}
	}
}
