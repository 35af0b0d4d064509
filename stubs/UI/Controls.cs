// Stand-in for the platform's web controls (Welririx.UI.Web.Controls), built on System.Web's own
// controls. Values and grids live in the applet's view state (AppletView) so that they outlast the
// request; events post back with ASP.NET's __doPostBack, the argument naming the applet method.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.UI.Web.Controls
{
	/// <summary>A control with a value the applet reads and sets.</summary>
	public interface IValueControl
	{
		string ID { get; }
		string Kind { get; }
		string Binding { get; }
		object TypedValue { get; }
		void SetValue(object value);
		void Post(string posted);
	}

	static class Html
	{
		public static string Encode(string s) { return HttpUtility.HtmlEncode(s ?? ""); }
		public static string Attr(string s) { return HttpUtility.HtmlAttributeEncode(s ?? ""); }
		public static string PostBack(string target, string argument)
		{
			return "__doPostBack('" + HttpUtility.JavaScriptStringEncode(target) + "','" + HttpUtility.JavaScriptStringEncode(argument) + "')";
		}
	}

	/// <summary>A control whose Visible and Enabled, once applet code sets them, stay so on later requests
	/// and after a child dialog, as ASP.NET's view state keeps them for a page that stays open.</summary>
	public class AppletWebControl : WebControl
	{
		public AppletWebControl(HtmlTextWriterTag tag) : base(tag) { }

		public override bool Visible { get { return base.Visible; } set { base.Visible = value; Keep("visible", value); } }
		public override bool Enabled { get { return base.Enabled; } set { base.Enabled = value; Keep("enabled", value); } }

		/// <summary>Markup sets a control before it has a parent; a set on a control of the page comes from the applet.</summary>
		void Keep(string name, bool value)
		{
			var page = Parent == null ? null : Page as Page;
			if (page != null && page.Applet != null && ID != null) page.Applet.View.SetAttribute(ID, name, value);
		}
	}

	/// <summary>An input box; DataType Date, Integer or Decimal types its value.</summary>
	public class EditBox : AppletWebControl, IValueControl
	{
		public EditBox() : base(HtmlTextWriterTag.Span) { DataType = "Text"; }

		public string Text { get { return (string)ViewState["Text"] ?? ""; } set { ViewState["Text"] = value ?? ""; } }
		public string Binding { get; set; }
		public string DataType { get; set; }
		public bool Required { get; set; }
		public bool ReadOnly { get; set; }
		public bool MultiLine { get; set; }
		public string Caption { get { return (string)ViewState["Caption"]; } set { ViewState["Caption"] = value; } }
		public string LabelText { get { return Caption; } set { Caption = value; } }
		public string LabelTip { get { return (string)ViewState["LabelTip"]; } set { ViewState["LabelTip"] = value; } }
		public string ChangeEvent { get; set; }
		public string PopupEvent { get; set; }
		public bool HasPopupButton { get; set; }
		public bool ShowPopupWhenDisabled { get; set; }
		public bool PopupIsMultiPopup { get; set; }
		public event EventHandler TextChanged;

		public string Kind { get { return DataType ?? "Text"; } }
		public object TypedValue { get { return Typed(Kind, Text); } }

		public void SetValue(object value) { Text = value is DateTime ? FormatDate((DateTime)value) : Converter.CastToString(value); }

		public void Post(string posted)
		{
			if (posted == null || posted == Text) return;
			Text = posted;
			if (TextChanged != null) TextChanged(this, EventArgs.Empty);
		}

		public static string FormatDate(DateTime date)
		{
			return date == NullDefault.DateTimeDefault || date == DateTime.MinValue ? "" : date.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
		}

		/// <summary>The value of a box of that kind: a DateTime for a date box (NullDefault when empty), else the text.</summary>
		public static object Typed(string kind, string text)
		{
			if (kind == "Date") return ParseDate(text);
			if (kind == "Check") return Converter.CastToBool(text);
			return text ?? "";
		}

		public static DateTime ParseDate(string text)
		{
			DateTime d;
			string[] formats = { "MM/dd/yyyy", "M/d/yyyy", "M/d/yy", "MM/dd/yy", "yyyy-MM-dd", "MM/dd" , "M/d" };
			return DateTime.TryParseExact((text ?? "").Trim(), formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)
				? d : NullDefault.DateTimeDefault;
		}

		/// <summary>The message for a value this box does not accept, or null.</summary>
		public string Check()
		{
			string text = Text.Trim();
			if (text.Length == 0) return Required ? "A value is required." : null;
			double n;
			int i;
			if (Kind == "Date" && ParseDate(text) == NullDefault.DateTimeDefault) return "Enter a date as MM/DD/YYYY.";
			if (Kind == "Integer" && !int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out i)) return "Enter a whole number.";
			if (Kind == "Decimal" && !double.TryParse(text, NumberStyles.Any, CultureInfo.InvariantCulture, out n)) return "Enter a number.";
			return null;
		}

		protected override void RenderContents(HtmlTextWriter w)
		{
			if (!string.IsNullOrEmpty(Caption))
				w.Write("<label for=\"" + ClientID + "_in\" title=\"" + Html.Attr(LabelTip) + "\">" + Html.Encode(Caption) + (Required ? " *" : "") + "</label> ");
			string disabled = Enabled && !ReadOnly ? "" : " readonly=\"readonly\"";
			string change = string.IsNullOrEmpty(ChangeEvent) ? "" : " onchange=\"" + Html.PostBack(ID, ChangeEvent) + "\"";
			if (MultiLine)
				w.Write("<textarea id=\"" + ClientID + "_in\" name=\"" + UniqueID + "\" rows=\"4\" cols=\"50\"" + disabled + change + ">" + Html.Encode(Text) + "</textarea>");
			else
				w.Write("<input type=\"text\" id=\"" + ClientID + "_in\" name=\"" + UniqueID + "\" value=\"" + Html.Attr(Text) + "\"" + disabled + change + " />");
			if (HasPopupButton && !string.IsNullOrEmpty(PopupEvent) && (Enabled || ShowPopupWhenDisabled))
				w.Write(" <input type=\"button\" id=\"" + ClientID + "_popup\" value=\"...\" onclick=\"" + Html.Attr(Html.PostBack(ID, PopupEvent)) + "\" />");
			var page = Page as Page;
			string message;
			if (page != null && page.Applet != null && page.Applet.View.ValidationMessages.TryGetValue(ID, out message))
				w.Write(" <span class=\"wx-validation\" id=\"" + ClientID + "_msg\">" + Html.Encode(message) + "</span>");
		}
	}

	/// <summary>Text, or a link that calls the applet method named by InfoViewer.</summary>
	public class Label : AppletWebControl, IValueControl
	{
		public Label() : base(HtmlTextWriterTag.Span) { }

		public string Text { get { return (string)ViewState["Text"] ?? ""; } set { ViewState["Text"] = value ?? ""; } }
		public string Binding { get; set; }
		public bool SetInnerHtml { get; set; }
		public string InfoViewer { get; set; }
		public bool AllowInternalLineBreak { get; set; }

		public string Kind { get { return "Label"; } }
		public object TypedValue { get { return Text; } }
		public void SetValue(object value) { Text = value is DateTime ? EditBox.FormatDate((DateTime)value) : Converter.CastToString(value); }
		public void Post(string posted) { }

		protected override void AddAttributesToRender(HtmlTextWriter w)
		{
			base.AddAttributesToRender(w);
			if (!AllowInternalLineBreak && !SetInnerHtml) w.AddStyleAttribute("white-space", "nowrap");
		}

		protected override void RenderContents(HtmlTextWriter w)
		{
			string text = SetInnerHtml ? Text : Html.Encode(Text);
			if (!string.IsNullOrEmpty(InfoViewer) && Enabled)
				w.Write("<a href=\"javascript:" + Html.Attr(Html.PostBack(ID, InfoViewer)) + "\">" + text + "</a>");
			else
				w.Write(text);
		}
	}

	/// <summary>Multi-line comments box.</summary>
	public class HTMLComments : EditBox
	{
		public HTMLComments() { MultiLine = true; }
	}

	/// <summary>A check box; its value is a bool.</summary>
	public class CheckBox : AppletWebControl, IValueControl
	{
		public CheckBox() : base(HtmlTextWriterTag.Span) { }

		public bool Checked { get { return ViewState["Checked"] is bool && (bool)ViewState["Checked"]; } set { ViewState["Checked"] = value; } }
		public string Text { get; set; }
		public string Binding { get; set; }
		public string ClickEvent { get; set; }

		public string Kind { get { return "Check"; } }
		public object TypedValue { get { return Checked; } }
		public void SetValue(object value) { Checked = Converter.CastToBool(value); }
		public void Post(string posted) { Checked = posted != null; }

		protected override void RenderContents(HtmlTextWriter w)
		{
			string click = string.IsNullOrEmpty(ClickEvent) ? "" : " onclick=\"" + Html.Attr(Html.PostBack(ID, ClickEvent)) + "\"";
			w.Write("<input type=\"hidden\" name=\"" + UniqueID + "$shown\" value=\"1\" />");
			w.Write("<input type=\"checkbox\" id=\"" + ClientID + "_in\" name=\"" + UniqueID + "\"" + (Checked ? " checked=\"checked\"" : "")
				+ (Enabled ? "" : " disabled=\"disabled\"") + click + " /> <label for=\"" + ClientID + "_in\">" + Html.Encode(Text) + "</label>");
		}
	}

	/// <summary>A button that calls the applet method named by ClickEvent.</summary>
	public class Button : AppletWebControl
	{
		public Button() : base(HtmlTextWriterTag.Input) { }

		public string Text { get; set; }
		public string ClickEvent { get; set; }

		/// <summary>The page's boxes are checked first, and the event is not raised while one fails.</summary>
		public bool CausesValidation { get; set; }

		protected override void AddAttributesToRender(HtmlTextWriter w)
		{
			base.AddAttributesToRender(w);
			w.AddAttribute(HtmlTextWriterAttribute.Type, "button");
			w.AddAttribute(HtmlTextWriterAttribute.Value, Text ?? ID);
			if (!string.IsNullOrEmpty(ClickEvent)) w.AddAttribute(HtmlTextWriterAttribute.Onclick, Html.PostBack(ID, ClickEvent));
		}
	}

	/// <summary>A bar of buttons.</summary>
	[ParseChildren(false), PersistChildren(true)]
	public class NavigationBar : WebControl
	{
		public NavigationBar() : base(HtmlTextWriterTag.Div) { CssClass = "wx-navbar"; }

		protected override void AddParsedSubObject(object obj)
		{
			if (obj is Control && !(obj is LiteralControl)) base.AddParsedSubObject(obj);
		}
	}

	/// <summary>A titled group of controls; PositionedControls lays added controls out on a grid of columns and rows.</summary>
	[ParseChildren(false), PersistChildren(true)]
	public class GroupArea : WebControl
	{
		public GroupArea() : base(HtmlTextWriterTag.Fieldset) { PositionedControls = new PositionedControlCollection(this); }

		public string Title { get; set; }
		public string IconUrl { get; set; }
		public PositionedControlCollection PositionedControls { get; private set; }

		protected override void RenderContents(HtmlTextWriter w)
		{
			if (!string.IsNullOrEmpty(Title)) w.Write("<legend>" + Html.Encode(Title) + "</legend>");
			var page = Page as Page;
			if (PositionedControls.Count == 0)
			{
				string stored;
				base.RenderContents(w);
				if (page != null && page.Applet != null && page.Applet.View.DynamicHtml.TryGetValue(ID, out stored)) w.Write(stored);
				return;
			}
			foreach (Control c in Controls) if (!PositionedControls.Contains(c)) c.RenderControl(w);
			var sb = new StringBuilder();
			using (var sw = new System.IO.StringWriter(sb))
			using (var hw = new HtmlTextWriter(sw)) PositionedControls.Render(hw);
			if (page != null && page.Applet != null && Parent != null && !(Parent is GroupArea && ((GroupArea)Parent).PositionedControls.Contains(this)))
				page.Applet.View.DynamicHtml[ID] = sb.ToString();
			w.Write(sb.ToString());
		}
	}

	/// <summary>Controls placed at a column and row of a group area.</summary>
	public class PositionedControlCollection
	{
		readonly GroupArea m_owner;
		readonly List<Tuple<Control, int, int>> m_items = new List<Tuple<Control, int, int>>();

		internal PositionedControlCollection(GroupArea owner) { m_owner = owner; }

		public int Count { get { return m_items.Count; } }
		public bool Contains(Control c) { return m_items.Any(i => i.Item1 == c); }

		public void AddAtPosition(Control control, int column, int row)
		{
			m_items.Add(Tuple.Create(control, column, row));
			m_owner.Controls.Add(control);
		}

		public void Add(Control control) { AddAtPosition(control, 1, m_items.Count == 0 ? 0 : m_items.Max(i => i.Item3) + 1); }

		internal void Render(HtmlTextWriter w)
		{
			w.Write("<table class=\"wx-positioned\">");
			foreach (var row in m_items.GroupBy(i => i.Item3).OrderBy(g => g.Key))
			{
				w.Write("<tr>");
				int column = 1;
				foreach (var item in row.OrderBy(i => i.Item2))
				{
					for (; column < item.Item2; column++) w.Write("<td></td>");
					bool wide = item.Item1 is GroupArea;
					w.Write(wide ? "<td colspan=\"7\">" : "<td>");
					item.Item1.RenderControl(w);
					w.Write("</td>");
					column++;
				}
				w.Write("</tr>");
			}
			w.Write("</table>");
		}
	}

	/// <summary>Holds a user control that the applet swaps in (SwapView), or the controls its markup holds.</summary>
	[ParseChildren(false), PersistChildren(true), ViewStateModeById]
	public class UserControlContainer : WebControl
	{
		public UserControlContainer() : base(HtmlTextWriterTag.Div) { }
	}

	/// <summary>A column of a grid: its ID names the data column.</summary>
	public class GridColumn : Control
	{
		public string Caption { get; set; }
		public string Format { get; set; }
		public bool Hidden { get; set; }
		public bool Editable { get; set; }
		public string Binding { get; set; }
		protected override void Render(HtmlTextWriter writer) { }

		/// <summary>The value of a property path ("Identity.LastName") of a component, or null.</summary>
		internal static object Value(object item, string path)
		{
			if (string.IsNullOrEmpty(path)) return null;
			foreach (string part in path.Split('.'))
			{
				PropertyInfo property = item == null ? null : item.GetType().GetProperty(part, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
				item = property == null ? null : property.GetValue(item, null);
			}
			return item;
		}
	}

	/// <summary>The search layout of the generic search windows: its buttons and the results grid.</summary>
	[ParseChildren(false), PersistChildren(true)]
	public class SearchGridLayout : WebControl
	{
		public SearchGridLayout() : base(HtmlTextWriterTag.Div) { }

		/// <summary>The moniker of the component collection the search loads.</summary>
		public string Collection { get; set; }
	}

	/// <summary>A tab of a tab pane; clicking it calls ClickEvent with the tab's ID.</summary>
	public class TabPage : Control
	{
		public string Title { get; set; }
		public string ClickEvent { get; set; }
		protected override void Render(HtmlTextWriter writer) { }
	}

	/// <summary>Tabs over a content area that FillTab loads a user control into.</summary>
	[ParseChildren(false), PersistChildren(true), ViewStateModeById]
	public class TabPane : WebControl
	{
		public TabPane() : base(HtmlTextWriterTag.Div) { CssClass = "wx-tabpane"; }

		protected override void RenderContents(HtmlTextWriter w)
		{
			var page = Page as Page;
			string current = null;
			if (page != null && page.Applet != null) page.Applet.View.CurrentTabs.TryGetValue(ID, out current);
			w.Write("<div class=\"wx-tabs\">");
			foreach (TabPage tab in Controls.OfType<TabPage>())
			{
				if (!tab.Visible) continue;
				bool selected = tab.ID == current || tab.Title == current;
				w.Write("<a id=\"" + tab.ClientID + "\" class=\"wx-tab" + (selected ? " wx-tab-current" : "") + "\" href=\"javascript:"
					+ Html.Attr(Html.PostBack(ID, tab.ClickEvent + "|" + tab.ID)) + "\">" + Html.Encode(tab.Title) + "</a> ");
			}
			w.Write("</div><div class=\"wx-tabcontent\">");
			TabPage shown = Controls.OfType<TabPage>().FirstOrDefault(t => t.ID == current || t.Title == current);
			foreach (Control c in Controls)
			{
				if (c is TabPage) continue;
				bool hidden = shown == null || c.ID != shown.ID + "_view";
				if (hidden) w.Write("<div style=\"display:none\">");
				c.RenderControl(w);
				if (hidden) w.Write("</div>");
			}
			w.Write("</div>");
		}
	}
}
