// Stand-in for the platform's grid (Welririx.UI.Web.Controls.Grid) and its state (GridState): the grid
// renders its DataTable as an HTML table with row selection and the row events named in markup; the
// state (data, selection, deleted keys, edited rows) stays with the applet between requests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.UI.Web.Controls
{
	public class GridState
	{
		public GridState(string id, string keyColumn)
		{
			ID = id; KeyColumn = keyColumn;
			Data = new DataView(new DataTable(id));
			SelectedRows = new List<GridRow>();
			UpdatedRows = new List<GridRow>();
			DeletedKeys = new ArrayList();
		}

		public string ID { get; private set; }
		public string KeyColumn { get; set; }
		public DataView Data { get; private set; }
		public object DataSource { get { return Data; } }
		public List<GridRow> SelectedRows { get; private set; }
		public List<GridRow> UpdatedRows { get; private set; }
		public ArrayList DeletedKeys { get; private set; }

		/// <summary>The key of the first selected row, or null.</summary>
		public object SelectedKey
		{
			get
			{
				if (SelectedRows.Count == 0) return null;
				return string.IsNullOrEmpty(KeyColumn) || !Data.Table.Columns.Contains(KeyColumn) ? SelectedRows[0].Index : SelectedRows[0].Row[KeyColumn];
			}
		}

		/// <summary>Shows the table's rows in place of the rows the grid had.</summary>
		public Result AddData(DataTable table)
		{
			Data = new DataView(table ?? new DataTable(ID));
			ClearSelections();
			return Result.Success;
		}

		public Result AddData(DataTable table, bool append) { return AddData(table); }

		public Result ClearData()
		{
			Data = new DataView(Data.Table.Clone());
			ClearSelections();
			return Result.Success;
		}

		public void ClearSelections() { SelectedRows.Clear(); }

		public Result Refresh(bool reload) { DeletedKeys.Clear(); UpdatedRows.Clear(); return Result.Success; }

		public bool RowIsSelected(DataRow row) { return SelectedRows.Any(r => r.Row.Row == row); }

		internal void Select(IEnumerable<int> indexes)
		{
			SelectedRows.Clear();
			foreach (int i in indexes) if (i >= 0 && i < Data.Count) SelectedRows.Add(new GridRow(Data[i], i));
		}

		internal object Key(DataRowView row, int index)
		{
			return string.IsNullOrEmpty(KeyColumn) || !Data.Table.Columns.Contains(KeyColumn) ? index : row[KeyColumn];
		}

		/// <summary>A row of the grid, its cells by column name or position.</summary>
		public class GridRow
		{
			internal GridRow(DataRowView row, int index) { Row = row; Index = index; Cells = new CellCollection(row); }
			public DataRowView Row { get; private set; }
			public int Index { get; private set; }
			public CellCollection Cells { get; private set; }
		}

		public class CellCollection
		{
			readonly DataRowView m_row;
			internal CellCollection(DataRowView row) { m_row = row; }
			public Cell this[string column] { get { return new Cell(m_row.Row.Table.Columns.Contains(column) ? m_row[column] : null); } }
			public Cell this[int column] { get { return new Cell(m_row[column]); } }
		}

		public class Cell
		{
			internal Cell(object value) { Value = value; }
			public object Value { get; set; }
		}
	}

	/// <summary>Renders the applet's GridState for this grid; SelectionMode None, Single or Multi.</summary>
	[ParseChildren(false), PersistChildren(true)]
	public class Grid : WebControl
	{
		public Grid() : base(HtmlTextWriterTag.Div) { SelectionMode = "Single"; }

		public string KeyColumn { get; set; }
		public string SelectionMode { get; set; }
		public string SelectEvent { get; set; }
		public string EditEvent { get; set; }
		public string DeleteEvent { get; set; }
		public string DoubleClickEvent { get; set; }
		public string UpdateEvent { get; set; }
		public string Binding { get; set; }

		internal IEnumerable<GridColumn> Columns { get { return Controls.OfType<GridColumn>(); } }

		internal GridState State
		{
			get
			{
				var page = Page as Page;
				if (page == null || page.Applet == null) return null;
				GridState state;
				if (!page.Applet.View.Grids.TryGetValue(ID, out state))
					page.Applet.View.Grids[ID] = state = new GridState(ID, KeyColumn);
				return state;
			}
		}

		public Result AddData(DataTable table)
		{
			GridState state = State;
			return state == null ? new Result(this, 1, ResultSeverity.Error, "Grid " + ID + " is not on the applet's page.") : state.AddData(table);
		}

		public Result AddData(DataTable table, bool append) { return AddData(table); }

		/// <summary>Fills the state from the component collection named by Binding, each column from its property path; the selection is kept by key.</summary>
		internal void Bind(object collection)
		{
			GridState state = State;
			var items = collection as IEnumerable;
			if (state == null || items == null) return;
			var table = new DataTable(ID);
			foreach (GridColumn c in Columns) table.Columns.Add(c.ID, typeof(object));
			foreach (object item in items)
				table.Rows.Add(Columns.Select(c => GridColumn.Value(item, c.Binding) ?? DBNull.Value).ToArray());
			var selected = state.SelectedRows.Select(r => Converter.CastToString(state.Key(r.Row, r.Index))).ToList();
			state.AddData(table);
			state.Select(Enumerable.Range(0, state.Data.Count).Where(i => selected.Contains(Converter.CastToString(state.Key(state.Data[i], i)))));
		}

		/// <summary>Reads the posted selection and edited cells into the state.</summary>
		internal void Post(System.Collections.Specialized.NameValueCollection form)
		{
			GridState state = State;
			if (state == null || form[UniqueID + "$shown"] == null) return;
			state.Select((form.GetValues(UniqueID + "$sel") ?? new string[0]).Select(s => Converter.CastToInt(s)));
			state.UpdatedRows.Clear();
			for (int i = 0; i < state.Data.Count; i++)
			{
				bool changed = false;
				foreach (GridColumn column in Columns.Where(c => c.Editable))
				{
					string posted = form[UniqueID + "$c" + i + "$" + column.ID];
					if (posted == null || !state.Data.Table.Columns.Contains(column.ID)) continue;
					if (Converter.CastToString(state.Data[i][column.ID]) == posted) continue;
					Type type = state.Data.Table.Columns[column.ID].DataType;
					state.Data[i][column.ID] = posted.Length == 0 ? DBNull.Value
						: type == typeof(string) ? posted : Convert.ChangeType(posted, type, CultureInfo.InvariantCulture);
					changed = true;
				}
				if (changed) state.UpdatedRows.Add(new GridState.GridRow(state.Data[i], i));
			}
		}

		protected override void RenderContents(HtmlTextWriter w)
		{
			GridState state = State;
			if (state == null) return;
			var page = Page as Page;
			if (page != null) page.Applet.View.Kinds[ID] = "Grid";
			if (page != null && !string.IsNullOrEmpty(Binding)) Bind(page.Applet.CompList.GetByID(Binding));
			GridColumn[] columns = Columns.Where(c => !c.Hidden).ToArray();
			w.Write("<input type=\"hidden\" name=\"" + UniqueID + "$shown\" value=\"1\" />");
			w.Write("<table class=\"wx-grid\" id=\"" + ClientID + "_table\"><thead><tr>");
			if (SelectionMode != "None") w.Write("<th></th>");
			foreach (GridColumn c in columns) w.Write("<th>" + Html.Encode(c.Caption ?? c.ID) + "</th>");
			if (!string.IsNullOrEmpty(EditEvent) || !string.IsNullOrEmpty(DeleteEvent)) w.Write("<th></th>");
			w.Write("</tr></thead><tbody>");
			for (int i = 0; i < state.Data.Count; i++)
			{
				DataRowView row = state.Data[i];
				string key = Converter.CastToString(state.Key(row, i));
				string dbl = string.IsNullOrEmpty(DoubleClickEvent) ? "" : " ondblclick=\"" + Html.Attr(Html.PostBack(ID, DoubleClickEvent + "|" + key)) + "\"";
				w.Write("<tr data-key=\"" + Html.Attr(key) + "\"" + dbl + ">");
				if (SelectionMode != "None")
				{
					string select = string.IsNullOrEmpty(SelectEvent) ? "" : " onclick=\"" + Html.Attr(Html.PostBack(ID, SelectEvent + "|" + key)) + "\"";
					w.Write("<td><input type=\"" + (SelectionMode == "Multi" ? "checkbox" : "radio") + "\" name=\"" + UniqueID + "$sel\" value=\"" + i + "\""
						+ (state.SelectedRows.Any(r => r.Index == i) ? " checked=\"checked\"" : "") + select + " /></td>");
				}
				foreach (GridColumn c in columns)
				{
					object value = state.Data.Table.Columns.Contains(c.ID) ? row[c.ID] : null;
					string text = value is DateTime ? EditBox.FormatDate((DateTime)value)
						: value is IFormattable && !string.IsNullOrEmpty(c.Format) ? ((IFormattable)value).ToString(c.Format, CultureInfo.InvariantCulture)
						: Converter.CastToString(value);
					string update = string.IsNullOrEmpty(UpdateEvent) ? "" : " onchange=\"" + Html.Attr(Html.PostBack(ID, UpdateEvent + "|" + key)) + "\"";
					if (c.Editable)
						w.Write("<td><input type=\"text\" name=\"" + UniqueID + "$c" + i + "$" + c.ID + "\" value=\"" + Html.Attr(text) + "\"" + update + " /></td>");
					else
						w.Write("<td>" + Html.Encode(text) + "</td>");
				}
				if (!string.IsNullOrEmpty(EditEvent) || !string.IsNullOrEmpty(DeleteEvent))
				{
					w.Write("<td>");
					if (!string.IsNullOrEmpty(EditEvent)) w.Write("<a href=\"javascript:" + Html.Attr(Html.PostBack(ID, EditEvent + "|" + key)) + "\">Edit</a> ");
					if (!string.IsNullOrEmpty(DeleteEvent)) w.Write("<a href=\"javascript:" + Html.Attr(Html.PostBack(ID, DeleteEvent + "|" + key)) + "\">Delete</a>");
					w.Write("</td>");
				}
				w.Write("</tr>");
			}
			w.Write("</tbody></table>");
		}
	}
}
