// Stand-in for the platform's page base (Welririx.UI.Web.Controls.Page): binds the top applet of the
// session to the page on every request, restores its view (swapped-in user controls, control values),
// runs InitialLoad on a view's first request, writes posted values back into bound component
// properties, calls the applet method an event names, and sends the browser to whatever page the
// applets show after it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Web;
using System.Web.UI;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.UI.Web.Controls
{
	public class Page : System.Web.UI.Page
	{
		public const string MessageBoxTarget = "__MessageBox";

		public VisualApplet Applet { get; private set; }
		bool m_redirected;

		protected override void OnInit(EventArgs e)
		{
			base.OnInit(e);
			AppletHost host = AppletHost.Current;
			VisualApplet applet = host.Top;
			if (applet == null || !SamePage(applet.View.Url))
			{
				Redirect(host.CurrentUrl);
				return;
			}
			Applet = applet;
			applet.BoundPage = this;
			foreach (var view in applet.View.Views.ToList()) LoadView(view.Key, view.Value);
			RestoreValues(this);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			if (Applet == null) return;
			if (IsPostBack) PostValues(this);
			if (Applet.View.NeedsInitialLoad)
			{
				Applet.View.NeedsInitialLoad = false;
				Report(Applet.RunInitialLoad());
				OpenFirstTabs();
			}
			if (Applet.View.PendingClose != null)
			{
				Func<Result> close = Applet.View.PendingClose;
				Applet.View.PendingClose = null;
				Report(close());
			}
			if (IsPostBack) Dispatch(Request.Form["__EVENTTARGET"], Request.Form["__EVENTARGUMENT"]);
			AppletHost host = AppletHost.Current;
			if (host.Top != Applet || Applet.View.NeedsInitialLoad || !SamePage(Applet.View.Url)) Redirect(host.CurrentUrl);
		}

		bool SamePage(string url)
		{
			return Path.GetFileName((url ?? "").Split('?')[0]).Equals(Path.GetFileName(Request.Path), StringComparison.OrdinalIgnoreCase);
		}

		void Redirect(string url)
		{
			if (m_redirected) return;
			m_redirected = true;
			if (Applet != null) Applet.BoundPage = null;
			Response.Redirect(url.StartsWith("/") || url.StartsWith("~") ? url : "~/" + url, false);
			Context.ApplicationInstance.CompleteRequest();
		}

		/// <summary>Shows a failed result's message on the next page rendered.</summary>
		void Report(Result result)
		{
			if (result != null && !result.IsSuccess && !string.IsNullOrEmpty(result.Message))
				AppletHost.Current.Errors.Add(result.Message);
		}

		/// <summary>Calls the applet method the event names: "Method" or "Method|argument".</summary>
		internal void Dispatch(string target, string argument)
		{
			if (string.IsNullOrEmpty(target) || string.IsNullOrEmpty(argument)) return;
			if (target == MessageBoxTarget)
			{
				PendingMessageBox box = Applet.View.MessageBox;
				Applet.View.MessageBox = null;
				if (box != null && box.OnAnswer != null) Report(box.OnAnswer(argument));
				return;
			}
			string[] parts = argument.Split('|');
			string method = parts[0];
			object[] args = parts.Skip(1).Cast<object>().ToArray();
			Control source = Find(this, target);
			if (source is Button && ((Button)source).CausesValidation && !ValidateControls()) return;
			var grid = source as Grid;
			if (grid != null && args.Length > 0)
			{
				GridState state = grid.State;
				state.DeletedKeys.Clear();
				SelectOrDeleteRowOfKey(state, (string)args[0], method == grid.DeleteEvent, args);
			}
			Applet.VContext.SourceID = target;
			Report(Applet.Invoke(method, args));
		}

		static void SelectOrDeleteRowOfKey(GridState state, string key, bool delete, object[] args)
		{
			for (int i = 0; i < state.Data.Count; i++)
			{
				object k = state.Key(state.Data[i], i);
				if (Converter.CastToString(k) != key) continue;
				if (delete) state.DeletedKeys.Add(k);
				else state.Select(new[] { i });
				args[0] = k;
				return;
			}
		}

		/// <summary>Clicks the first tab of each tab pane that the applet has not filled yet.</summary>
		void OpenFirstTabs()
		{
			foreach (TabPane pane in All(this).OfType<TabPane>().ToList())
			{
				if (Applet.View.CurrentTabs.ContainsKey(pane.ID)) continue;
				TabPage tab = pane.Controls.OfType<TabPage>().FirstOrDefault(t => t.Visible && !string.IsNullOrEmpty(t.ClickEvent));
				if (tab != null) Dispatch(pane.ID, tab.ClickEvent + "|" + tab.ID);
			}
		}

		/// <summary>Loads a user control into a container ("containerId") or into a tab ("tabPaneId#tabId").</summary>
		internal void LoadView(string key, string url)
		{
			string[] parts = key.Split('#');
			Control container = Find(this, parts[0]);
			if (container == null) return;
			string viewId = parts[parts.Length - 1] + "_view";
			foreach (Control old in container.Controls.Cast<Control>().Where(c => !(c is TabPage) && (parts.Length == 1 || c.ID == viewId)).ToList())
				container.Controls.Remove(old);
			Control view = LoadControl(url);
			view.ID = viewId;
			container.Controls.Add(view);
			RestoreValues(view);
		}

		void RestoreValues(Control root)
		{
			foreach (Control control in All(root).ToList()) ApplyAttributes(control);
			foreach (IValueControl c in All(root).OfType<IValueControl>())
			{
				object value;
				if (string.IsNullOrEmpty(c.Binding) && c.ID != null && Applet.View.Values.TryGetValue(c.ID, out value)) c.SetValue(value);
			}
		}

		void PostValues(Control root)
		{
			var form = Request.Form;
			foreach (Control control in All(root).ToList())
			{
				var grid = control as Grid;
				if (grid != null) { grid.Post(form); continue; }
				var c = control as IValueControl;
				if (c == null || c is Label) continue;
				if (c is CheckBox ? form[control.UniqueID + "$shown"] == null : form[control.UniqueID] == null) continue;
				c.Post(form[control.UniqueID]);
				if (!string.IsNullOrEmpty(c.Binding)) SetBound(c.Binding, c.TypedValue);
			}
		}

		/// <summary>Checks the visible, editable boxes; each failure shows its message beside the box.</summary>
		internal bool ValidateControls()
		{
			bool ok = true;
			foreach (EditBox box in All(this).OfType<EditBox>())
			{
				if (!IsShown(box) || !box.Enabled || box.ReadOnly) continue;
				string message = box.Check();
				if (message == null) continue;
				Applet.View.ValidationMessages[box.ID] = message;
				if (ok) ShowTabOf(box);
				ok = false;
			}
			return ok;
		}

		/// <summary>Makes the tab that holds the control the current one.</summary>
		void ShowTabOf(Control c)
		{
			for (; c != null && c.Parent != null; c = c.Parent)
				if (c.Parent is TabPane && c.ID != null && c.ID.EndsWith("_view"))
					Applet.View.CurrentTabs[c.Parent.ID] = c.ID.Substring(0, c.ID.Length - "_view".Length);
		}

		static bool IsShown(Control c)
		{
			for (; c != null; c = c.Parent) if (!c.Visible) return false;
			return true;
		}

		#region Binding to component properties ("CompListID.Property.Path")
		object Resolve(string binding, out PropertyInfo property)
		{
			property = null;
			string[] parts = binding.Split('.');
			object target = Applet.CompList.GetByID(parts[0]);
			for (int i = 1; i < parts.Length && target != null; i++)
			{
				property = target.GetType().GetProperty(parts[i], BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
				if (property == null) return null;
				if (i < parts.Length - 1) target = property.GetValue(target, null);
			}
			return property == null ? null : target;
		}

		object GetBound(string binding)
		{
			PropertyInfo property;
			object target = Resolve(binding, out property);
			return target == null ? null : property.GetValue(target, null);
		}

		void SetBound(string binding, object value)
		{
			PropertyInfo property;
			object target = Resolve(binding, out property);
			if (target == null || !property.CanWrite) return;
			Type type = property.PropertyType;
			object converted;
			if (type == typeof(DateTime)) converted = value is DateTime ? value : EditBox.ParseDate(Converter.CastToString(value));
			else if (type == typeof(int)) converted = Converter.CastToInt(value);
			else if (type == typeof(double)) converted = Converter.CastToDouble(value);
			else if (type == typeof(decimal)) converted = Converter.CastToDecimal(value);
			else if (type == typeof(bool)) converted = Converter.CastToBool(value);
			else if (type == typeof(string)) converted = Converter.CastToString(value);
			else return;
			property.SetValue(target, converted, null);
		}
		#endregion

		protected override void OnPreRenderComplete(EventArgs e)
		{
			base.OnPreRenderComplete(e);
			if (Applet == null || m_redirected) return;
			ClientScript.GetPostBackEventReference(this, "");
			AppletView view = Applet.View;
			view.Kinds.Clear();
			foreach (Control control in All(this).ToList())
			{
				if (control.ID == null) continue;
				var c = control as IValueControl;
				if (c != null)
				{
					if (!string.IsNullOrEmpty(c.Binding)) c.SetValue(GetBound(c.Binding));
					else view.Values[c.ID] = c.TypedValue is DateTime ? EditBox.FormatDate((DateTime)c.TypedValue) : c.TypedValue;
					view.Kinds[c.ID] = c.Kind;
				}
				else if (control is Grid) view.Kinds[control.ID] = "Grid";
				ApplyAttributes(control);
			}
		}

		/// <summary>Gives the control the visibility, enabling and read-only state the applet last set on it.</summary>
		void ApplyAttributes(Control control)
		{
			Dictionary<string, object> attributes;
			if (control.ID == null || !Applet.View.Attributes.TryGetValue(control.ID, out attributes)) return;
			foreach (var a in attributes.ToList())
			{
				string name = a.Key.ToLowerInvariant();
				var web = control as System.Web.UI.WebControls.WebControl;
				if (name == "visible") control.Visible = Converter.CastToBool(a.Value);
				else if (name == "enabled" && web != null) web.Enabled = Converter.CastToBool(a.Value);
				else if (name == "readonly" && control is EditBox) ((EditBox)control).ReadOnly = Converter.CastToBool(a.Value);
			}
		}

		string HeaderHtml(AppletView view)
		{
			var sb = new StringBuilder();
			if (!string.IsNullOrEmpty(view.Title)) sb.Append("<h2 class=\"wx-title\">" + HttpUtility.HtmlEncode(view.Title) + "</h2>");
			List<string> errors = AppletHost.Current.Errors;
			foreach (string error in errors) sb.Append("<div class=\"wx-error\">" + HttpUtility.HtmlEncode(error) + "</div>");
			errors.Clear();
			return sb.ToString();
		}

		string MessageBoxHtml(AppletView view)
		{
			PendingMessageBox box = view.MessageBox;
			if (box == null) return view.Focus == null ? "" : "<script>var f=document.getElementById('" + view.Focus + "_in');if(f)f.focus();</script>";
			var sb = new StringBuilder("<div id=\"wx-msgbox\" class=\"wx-msgbox\"><p>" + HttpUtility.HtmlEncode(box.Text) + "</p>");
			foreach (string b in box.Buttons)
				sb.Append("<input type=\"button\" value=\"" + b + "\" onclick=\"__doPostBack('" + MessageBoxTarget + "','" + b + "')\" /> ");
			return sb.Append("</div>").ToString();
		}

		protected override void Render(HtmlTextWriter writer)
		{
			if (m_redirected) return;
			if (Applet != null && Form != null)
			{
				Form.Controls.AddAt(0, new LiteralControl(HeaderHtml(Applet.View)));
				Form.Controls.Add(new LiteralControl(MessageBoxHtml(Applet.View)));
			}
			base.Render(writer);
			if (Applet == null) return;
			Applet.View.ValidationMessages.Clear();
			Applet.View.Focus = null;
			Applet.BoundPage = null;
		}

		#region Control tree
		public static IEnumerable<Control> All(Control root)
		{
			foreach (Control c in root.Controls)
			{
				yield return c;
				foreach (Control d in All(c)) yield return d;
			}
		}

		public static Control Find(Control root, string id)
		{
			return All(root).FirstOrDefault(c => c.ID == id);
		}

		public static IEnumerable<string> AllIds(Control root)
		{
			return All(root).Where(c => c.ID != null).Select(c => c.ID);
		}
		#endregion
	}
}
