// Stand-in for the platform's grid rearrange window (Welririx.UI.Web.GridRearrangeApplet): it lists the
// rows of the opener's grid it was opened for, by that grid's shown columns, and lets the user move a row
// up or down; OK puts the rows of the table behind the opener's GridState in the new order and hands that
// GridState to the opener's GridRearrangeClosed; Cancel changes nothing.
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Welririx.Core;
using Welririx.UI.Web.Controls;

namespace Welririx.UI.Web
{
	public class GridRearrangeApplet : ChildVisualApplet
	{
		const string GridId = "grdRearrange";
		VisualApplet m_opener;
		string m_gridId;
		DataTable m_rows;

		/// <summary>Opens the window for a grid of the opener's page.</summary>
		public Result InitView(string p_sGridId)
		{
			var stack = AppletHost.Current.Stack;
			m_opener = stack.Count > 1 ? stack[stack.Count - 2] : null;
			m_gridId = p_sGridId;
			var grid = m_opener == null ? null : m_opener.FindControl(p_sGridId) as Grid;
			GridState state = grid == null ? null : m_opener.GetControlValue(p_sGridId) as GridState;
			if (state == null) return new Result(this, 1, ResultSeverity.Error, "No grid " + p_sGridId + " to rearrange.");
			string[] shown = grid.Columns.Where(c => !c.Hidden && state.Data.Table.Columns.Contains(c.ID)).Select(c => c.ID).ToArray();
			m_rows = new DataTable(GridId);
			m_rows.Columns.Add("gcRow", typeof(int));
			m_rows.Columns.Add("gcText");
			foreach (DataRow row in state.Data.Table.Rows)
				m_rows.Rows.Add(m_rows.Rows.Count, string.Join(" ", shown.Select(c => Converter.CastToString(row[c]))));
			return OpenModalWindow(PagePath + "/GridRearrange.aspx", 400, 300, "Rearrange");
		}

		protected override Result InitialLoad()
		{
			Result result = base.InitialLoad();
			var grid = FindControl(GridId) as Grid;
			return grid == null ? result + new Result(this, 1, ResultSeverity.Error, "Grid " + GridId + " not found.") : result + grid.AddData(m_rows);
		}

		public Result OnClickMoveUp() { return Move(-1); }

		public Result OnClickMoveDown() { return Move(1); }

		/// <summary>Swaps the chosen row with its neighbour; it stays chosen.</summary>
		Result Move(int by)
		{
			GridState state = GetControlValue(GridId) as GridState;
			if (state == null || state.SelectedRows.Count == 0) return OpenMessageBox("Select a row first.");
			int from = state.SelectedRows[0].Index, to = from + by;
			if (to < 0 || to >= state.Data.Count) return Result.Success;
			object[] moved = state.Data[from].Row.ItemArray;
			state.Data[from].Row.ItemArray = state.Data[to].Row.ItemArray;
			state.Data[to].Row.ItemArray = moved;
			state.Select(new[] { to });
			return Result.Success;
		}

		/// <summary>Puts the opener's grid rows in the order shown and closes with that grid's state.</summary>
		public Result OnClickOK()
		{
			GridState state = GetControlValue(GridId) as GridState;
			GridState target = m_opener.View.Grids[m_gridId];
			DataTable table = target.Data.Table;
			List<object[]> rows = state.Data.Cast<DataRowView>().Select(r => table.Rows[(int)r["gcRow"]].ItemArray).ToList();
			table.Rows.Clear();
			foreach (object[] row in rows) table.Rows.Add(row);
			table.AcceptChanges();
			target.ClearSelections();
			return CloseModalView(true, target);
		}
	}
}
