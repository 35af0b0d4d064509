// Stand-in for the platform's applet runtime (Welririx.UI.Web): applets live in the ASP.NET session as a
// stack whose top one owns the window shown; children are created by moniker, their InitView chosen by
// the arguments, and on close the parent's delegate gets the values back. Each applet keeps its state
// and the state of its view (control values, grids, loaded user controls, commands) between requests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Web;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.UI.Web.Controls;
using Welririx.UI.Web.Events;

namespace Welririx.UI.Web.Events
{
	public delegate Result EventDelegate(params object[] p);
}

namespace Welririx.UI.Web
{
	/// <summary>The applets of one browser session; the top one owns the window.</summary>
	public class AppletHost
	{
		const string SessionKey = "Welririx.AppletHost";
		static AppletHost s_noSession;

		public readonly List<VisualApplet> Stack = new List<VisualApplet>();

		/// <summary>Where the browser goes when the last applet closes.</summary>
		public string StartPage = "Default.aspx";

		/// <summary>The values the last applet closed with, and whether it closed with OK.</summary>
		public object[] ClosedWith;
		public readonly List<string> Errors = new List<string>();
		public bool ClosedOk;
		public bool Closed;

		public static AppletHost Current
		{
			get
			{
				HttpContext context = HttpContext.Current;
				if (context == null || context.Session == null) return s_noSession ?? (s_noSession = new AppletHost());
				var host = context.Session[SessionKey] as AppletHost;
				if (host == null) context.Session[SessionKey] = host = new AppletHost();
				return host;
			}
		}

		public VisualApplet Top { get { return Stack.Count == 0 ? null : Stack[Stack.Count - 1]; } }

		/// <summary>The page the browser should show now: the top applet's view, or the start page.</summary>
		public string CurrentUrl { get { return Top == null ? StartPage : Top.View.Url; } }

		public void Reset()
		{
			Stack.Clear();
			Closed = false; ClosedOk = false; ClosedWith = null;
		}

		/// <summary>Creates an applet by moniker on top of the stack and runs its InitView with the arguments.</summary>
		public Result Start(string moniker, CurrentUser user, EventDelegate onClose, object[] args)
		{
			Type type = ServerApplication.FindType(moniker);
			if (type == null || !typeof(VisualApplet).IsAssignableFrom(type))
				return new Result(this, 1, ResultSeverity.Error, "Unable to create applet " + moniker + ".");
			var applet = (VisualApplet)Activator.CreateInstance(type);
			applet.Moniker = moniker;
			applet.CurrentUser = user ?? new CurrentUser();
			applet.OnClose = onClose;
			applet.ParentDelegate = new VisualDelegate(Top);
			Stack.Add(applet);
			Closed = false;
			Result result = Result.Success;
			try
			{
				result += applet.RunSetDefaultValues();
				if (result.IsSuccess) result += applet.RunInitView(args ?? new object[0]);
			}
			catch (TargetInvocationException e)
			{
				result += new Result(applet, 1, ResultSeverity.Error, e.InnerException.Message);
			}
			if (!result.IsSuccess && Stack.Contains(applet)) Stack.Remove(applet);
			return result;
		}

		/// <summary>Takes the applet off the stack and hands its values to whoever opened it.</summary>
		public Result Close(VisualApplet applet, bool ok, object[] values)
		{
			if (!Stack.Contains(applet)) return Result.Success;
			Stack.Remove(applet);
			applet.RunCleanUp();
			values = values ?? new object[0];
			if (Top == null) { Closed = true; ClosedOk = ok; ClosedWith = values; }
			if (applet.OnClose == null) return Result.Success;
			if (Top != null && Top.BoundPage == null && !string.IsNullOrEmpty(Top.View.Url)) { Top.View.PendingClose = () => applet.OnClose(values); return Result.Success; }
			return applet.OnClose(values) ?? Result.Success;
		}

		public VisualApplet Find(string appletId)
		{
			return Stack.FirstOrDefault(a => a.AppletID == appletId);
		}
	}

	/// <summary>Who opened an applet.</summary>
	public class VisualDelegate
	{
		public VisualDelegate(VisualApplet applet)
		{
			AppletID = applet == null ? "" : applet.AppletID;
			Moniker = applet == null ? "" : applet.Moniker;
		}
		public string AppletID { get; private set; }
		public string Moniker { get; private set; }
	}

	/// <summary>The view an applet shows: its page's file name, and the commands sent to it.</summary>
	public class ViewPageContext
	{
		readonly VisualApplet m_applet;
		internal ViewPageContext(VisualApplet applet) { m_applet = applet; }
		public string ViewPage { get { return System.IO.Path.GetFileName((m_applet.View.Url ?? "").Split('?')[0]); } }
		public Result AddCommand(Command command) { return m_applet.AddCommand(command); }
	}

	/// <summary>The request context of an applet: which control raised the event.</summary>
	public class VisualContext
	{
		internal VisualContext(VisualApplet applet) { Page = new ViewPageContext(applet); SourceID = ""; }
		public string SourceID { get; set; }
		public ViewPageContext Page { get; private set; }
		public object Data { get; set; }
	}

	/// <summary>The components of an applet, by ID.</summary>
	public class ComponentList
	{
		readonly Dictionary<string, object> m_items = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
		public void Add(object component, string id) { m_items[id] = component; }
		public object GetByID(string id) { object c; return m_items.TryGetValue(id, out c) ? c : null; }
	}

	/// <summary>A message box waiting for its answer.</summary>
	public class PendingMessageBox
	{
		public string Text;
		public string[] Buttons;
		public EventDelegate OnAnswer;
	}

	/// <summary>What an applet's view keeps between requests.</summary>
	public class AppletView
	{
		public string Url;
		public string Title;
		public bool NeedsInitialLoad;
		public readonly Dictionary<string, string> Views = new Dictionary<string, string>();
		public readonly Dictionary<string, string> CurrentTabs = new Dictionary<string, string>();
		public readonly Dictionary<string, object> Values = new Dictionary<string, object>();
		public readonly Dictionary<string, Dictionary<string, object>> Attributes = new Dictionary<string, Dictionary<string, object>>();
		public readonly Dictionary<string, GridState> Grids = new Dictionary<string, GridState>();
		public readonly Dictionary<string, string> DynamicHtml = new Dictionary<string, string>();
		public readonly Dictionary<string, string> ValidationMessages = new Dictionary<string, string>();
		public readonly Dictionary<string, string> Kinds = new Dictionary<string, string>();
		public string Focus;
		public PendingMessageBox MessageBox;

		/// <summary>The close handler of a child that closed while this view's page was not shown; it runs when the page is.</summary>
		public Func<Result> PendingClose;

		public void SetValue(string id, object value)
		{
			if (id == null) return;
			if (value is DateTime) value = EditBox.FormatDate((DateTime)value);
			Values[id] = value;
		}

		/// <summary>Keeps the value an attribute was last given; InfoViewerEnable is a label's Enabled.</summary>
		public void SetAttribute(string id, string attribute, object value)
		{
			if (id == null) return;
			if (string.Equals(attribute, "InfoViewerEnable", StringComparison.OrdinalIgnoreCase)) attribute = "Enabled";
			Dictionary<string, object> attributes;
			if (!Attributes.TryGetValue(id, out attributes)) Attributes[id] = attributes = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
			attributes[attribute] = value;
		}
	}

	public class VisualApplet
	{
		public VisualApplet()
		{
			AppletID = Guid.NewGuid().ToString("N");
			CompList = new ComponentList();
			View = new AppletView();
			VContext = new VisualContext(this);
			m_state = new Dictionary<string, object>();
		}

		readonly Dictionary<string, object> m_state;

		public string AppletID { get; private set; }
		public string Moniker { get; internal set; }
		public AppletView View { get; private set; }
		public EventDelegate OnClose { get; internal set; }
		public VisualDelegate ParentDelegate { get; internal set; }
		public ComponentList CompList { get; private set; }
		public CurrentUser CurrentUser { get; set; }
		public VisualContext VContext { get; private set; }
		public ViewPageContext Page { get { return VContext.Page; } }

		/// <summary>The page of this request, when it shows this applet.</summary>
		internal Controls.Page BoundPage;

		#region Life cycle
		protected virtual Result SetDefaultValues() { return Result.Success; }
		protected virtual Result InitialLoad() { return Result.Success; }
		protected virtual void CleanUpStateSettings() { }
		public virtual Result InitView() { return Result.Success; }
		protected virtual string PageUrl { get { return ""; } }

		/// <summary>The folder of the module's pages, without a trailing slash.</summary>
		protected string PagePath
		{
			get
			{
				string path = HttpRuntime.AppDomainAppVirtualPath ?? "";
				return path.TrimEnd('/');
			}
		}

		internal Result RunSetDefaultValues() { return SetDefaultValues(); }
		internal Result RunInitialLoad() { return InitialLoad(); }
		internal void RunCleanUp() { CleanUpStateSettings(); }

		/// <summary>Calls the public InitView overload that fits the arguments' count and types.</summary>
		internal Result RunInitView(object[] args)
		{
			foreach (MethodInfo m in GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance))
			{
				if (m.Name != "InitView") continue;
				ParameterInfo[] ps = m.GetParameters();
				if (ps.Length != args.Length) continue;
				bool fits = true;
				for (int i = 0; i < ps.Length && fits; i++)
					fits = args[i] == null ? !ps[i].ParameterType.IsValueType : ps[i].ParameterType.IsInstanceOfType(args[i]);
				if (fits) return (Result)m.Invoke(this, args) ?? Result.Success;
			}
			return new Result(this, 1, ResultSeverity.Error, "No InitView of " + GetType().Name + " takes " + args.Length + " values.");
		}
		#endregion

		#region Components and state
		public object NewComponent(string moniker, CurrentUser user) { return ServerApplication.NewComponent(moniker, user); }

		public void SaveStateValue(string key, object value) { m_state[key] = value; }
		public object GetStateValue(string key) { object v; return m_state.TryGetValue(key, out v) ? v : null; }
		public void ClearStateValue(string key) { m_state.Remove(key); }
		#endregion

		#region Windows, children and message boxes
		/// <summary>Shows this applet's window with the page.</summary>
		public Result OpenModalWindow(string url, int width, int height, string title)
		{
			View.Title = title;
			return SetViewPage(url);
		}

		/// <summary>Switches this applet's window to another page; its InitialLoad runs when it is first shown.</summary>
		public Result SetViewPage(string url)
		{
			if (View.Url != url)
			{
				View.Url = url;
				View.Views.Clear();
				View.Grids.Clear();
				View.DynamicHtml.Clear();
			}
			View.NeedsInitialLoad = true;
			return Result.Success;
		}

		public Result SetViewTabTitle(string title)
		{
			if (string.IsNullOrEmpty(View.Title)) View.Title = title;
			return Result.Success;
		}

		public Result CallChildApplet(string moniker, EventDelegate onClose, params object[] args)
		{
			return AppletHost.Current.Start(moniker, CurrentUser, onClose, args);
		}

		public Result CloseModalView() { return CloseModalView(false); }

		public Result CloseModalView(bool ok, params object[] values)
		{
			return AppletHost.Current.Close(this, ok, values);
		}

		public Result CloseApplet(bool ok, object[] values) { return CloseModalView(ok, values); }

		public Result OpenMessageBox(string text) { return OpenMessageBox(text, CmdShowMessageBox.MessageBoxType.OK); }

		public Result OpenMessageBox(string text, CmdShowMessageBox.MessageBoxType type)
		{
			return OpenMessageBox(text, type, null);
		}

		public Result OpenMessageBox(string text, EventDelegate onAnswer, params CmdShowMessageBox.MessageBoxButton[] buttons)
		{
			return OpenMessageBox(text, CmdShowMessageBox.MessageBoxType.Custom, onAnswer, buttons);
		}

		public Result OpenMessageBox(string text, CmdShowMessageBox.MessageBoxType type, EventDelegate onAnswer, params CmdShowMessageBox.MessageBoxButton[] buttons)
		{
			var names = new List<string>();
			buttons = buttons ?? new CmdShowMessageBox.MessageBoxButton[0];
			if (buttons.Contains(CmdShowMessageBox.MessageBoxButton.YesNo)) names.AddRange(new[] { "Yes", "No" });
			else if (type == CmdShowMessageBox.MessageBoxType.Custom && buttons.Length > 0) names.AddRange(buttons.Select(b => b.ToString()));
			else switch (type)
			{
				case CmdShowMessageBox.MessageBoxType.YesNo:
				case CmdShowMessageBox.MessageBoxType.WarningYesNo:
				case CmdShowMessageBox.MessageBoxType.QuestionYesNo:
				case CmdShowMessageBox.MessageBoxType.Custom: names.AddRange(new[] { "Yes", "No" }); break;
				case CmdShowMessageBox.MessageBoxType.ThreeButton: names.AddRange(new[] { "Yes", "No", "Cancel" }); break;
				case CmdShowMessageBox.MessageBoxType.OKCancel: names.AddRange(new[] { "OK", "Cancel" }); break;
				default: names.Add("OK"); break;
			}
			View.MessageBox = new PendingMessageBox { Text = text, Buttons = names.ToArray(), OnAnswer = onAnswer };
			return Result.Success;
		}

		/// <summary>A plain message box with a title, on the applet that shows the page.</summary>
		public static Result OpenMessageBox(string title, string text, ViewPageContext page)
		{
			VisualApplet top = AppletHost.Current.Top;
			return top == null ? Result.Success : top.OpenMessageBox(text);
		}

		/// <summary>Calls a public method of another open applet by name.</summary>
		public static Result CallEventProc(string appletId, string moniker, string method, object data, object unused1,
			object page, object unused2, object[] args)
		{
			VisualApplet target = AppletHost.Current.Find(appletId);
			if (target == null) return new Result(null, 1, ResultSeverity.Error, "Applet " + moniker + " is not open.");
			return target.Invoke(method, args);
		}

		/// <summary>Calls a public method of this applet by name, with the arguments as its params array where it takes one.</summary>
		public Result Invoke(string method, object[] args)
		{
			MethodInfo m = GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
				.Where(x => x.Name == method && x.GetParameters().Length <= 1)
				.OrderByDescending(x => x.GetParameters().Length).FirstOrDefault();
			if (m == null) return new Result(this, 1, ResultSeverity.Error, "No method " + method + " on " + GetType().Name + ".");
			ParameterInfo[] ps = m.GetParameters();
			object[] call;
			if (ps.Length == 0) call = new object[0];
			else if (ps[0].ParameterType == typeof(object[])) call = new object[] { args ?? new object[0] };
			else call = new object[] { args != null && args.Length > 0 ? args[0] : null };
			try
			{
				return m.Invoke(this, call) as Result ?? Result.Success;
			}
			catch (TargetInvocationException e)
			{
				return new Result(this, 1, ResultSeverity.Error, e.InnerException.Message);
			}
		}

		/// <summary>Opens the generic search window; its close hands back the chosen row as a GridState.</summary>
		public Result OpenGenericSearchWindow(EventDelegate onClose, bool modal, bool searchAtOnce)
		{
			return CallChildApplet("Welririx.UI.Web.GenericSearchApplet", onClose, GetType().Name);
		}

		/// <summary>Opens the grid rearrange window for a grid of this applet's page; its OK calls GridRearrangeClosed with the grid's state.</summary>
		public Result OpenGridRearrangeWindow(string p_sGridId)
		{
			return CallChildApplet("Welririx.UI.Web.GridRearrangeApplet", p => p.Length == 0 ? Result.Success : GridRearrangeClosed(p), p_sGridId);
		}

		/// <summary>The grid's rows were rearranged in the rearrange window; the new order is already in its data.</summary>
		public virtual Result GridRearrangeClosed(params object[] info) { return Result.Success; }
		#endregion

		#region Views and controls
		public Result AddCommand(Command command)
		{
			command.Apply(this);
			return Result.Success;
		}

		/// <summary>Loads a user control into a container of the current page, now and on later requests.</summary>
		public Result SwapView(string containerId, string controlUrl)
		{
			View.Views[containerId] = controlUrl;
			if (BoundPage != null) BoundPage.LoadView(containerId, controlUrl);
			return Result.Success;
		}

		/// <summary>Loads a user control into a tab of a tab pane and makes the tab current; the other
		/// tabs filled before stay on the page, hidden, with the values in them.</summary>
		public Result FillTab(string tabPaneId, string tabId, string controlUrl)
		{
			View.CurrentTabs[tabPaneId] = tabId;
			return SwapView(tabPaneId + "#" + tabId, controlUrl);
		}

		public System.Web.UI.Control FindControl(string id)
		{
			return BoundPage == null ? null : Controls.Page.Find(BoundPage, id);
		}

		/// <summary>The control's name on the view, or null when the view has no such control.</summary>
		public string GetDecoratedName(string id)
		{
			if (id == null) return null;
			if (FindControl(id) != null || View.Kinds.ContainsKey(id) || View.Grids.ContainsKey(id)) return id;
			return null;
		}

		/// <summary>A grid's GridState, a date box's DateTime, a check box's bool, or the text of another control.</summary>
		public object GetControlValue(string id)
		{
			if (id == null) return null;
			GridState grid;
			if (View.Grids.TryGetValue(id, out grid)) return grid;
			var control = FindControl(id) as IValueControl;
			if (control != null) return control.TypedValue;
			string kind;
			if (!View.Kinds.TryGetValue(id, out kind)) return null;
			object value;
			View.Values.TryGetValue(id, out value);
			return EditBox.Typed(kind, Converter.CastToString(value));
		}

		public object GetControlValueContaining(string idPart)
		{
			string id = FindId(idPart);
			return id == null ? null : GetControlValue(id);
		}

		public Result SetControlValue(string id, object value)
		{
			var control = FindControl(id) as IValueControl;
			if (control != null) control.SetValue(value);
			else View.SetValue(id, value);
			return Result.Success;
		}

		public Result SetControlValueContaining(string idPart, object value)
		{
			return SetControlValue(FindId(idPart) ?? idPart, value);
		}

		string FindId(string idPart)
		{
			if (idPart == null) return null;
			if (GetDecoratedName(idPart) != null) return idPart;
			IEnumerable<string> ids = View.Kinds.Keys.Concat(View.Grids.Keys);
			if (BoundPage != null) ids = Controls.Page.AllIds(BoundPage).Concat(ids);
			return ids.FirstOrDefault(i => i.Contains(idPart));
		}

		/// <summary>Checks the required and typed boxes of the page; each failure shows its message beside the box.</summary>
		public bool ValidatePageControls()
		{
			return BoundPage == null || BoundPage.ValidateControls();
		}
		#endregion

		#region Strings
		public string LoadLocalString(string key, params string[] args)
		{
			string text = ServerApplication.Strings.LoadLocalString(key, this);
			return args != null && args.Length > 0 ? string.Format(text, args) : text;
		}

		public Result LoadLocalString(ref string text, string key, params string[] args)
		{
			return ServerApplication.Strings.LoadLocalString(ref text, this, key, args);
		}
		#endregion
	}

	public class ChildVisualApplet : VisualApplet { }

	/// <summary>Base of the search windows: a where-condition, a results grid and the search navigation bar.</summary>
	public class SearchApplet : ChildVisualApplet
	{
		public DBOperativeCollection WhereCondition { get; private set; }

		public Result InitView(bool modal, bool searchAtOnce, string pageUrl, DBOperativeCollection where)
		{
			WhereCondition = where ?? new DBOperativeCollection();
			if (!pageUrl.EndsWith(".ascx", StringComparison.OrdinalIgnoreCase)) return OpenModalWindow(pageUrl, 600, 500, "Search");
			Result result = OpenModalWindow(PagePath + "/SearchWindow.aspx", 600, 500, "Search");
			View.Views["uccSearch"] = pageUrl;
			return result;
		}

		/// <summary>Loads the collection the search layout names (its Collection) with the where-condition, as "SearchResults".</summary>
		protected override Result InitialLoad()
		{
			Result result = base.InitialLoad();
			return result.IsSuccess ? result + Search() : result;
		}

		public Result Search()
		{
			SearchGridLayout layout = BoundPage == null ? null : Controls.Page.All(BoundPage).OfType<SearchGridLayout>().FirstOrDefault();
			if (layout == null || string.IsNullOrEmpty(layout.Collection)) return Result.Success;
			object results = ServerApplication.NewComponent(layout.Collection, CurrentUser);
			MethodInfo load = results == null ? null : results.GetType().GetMethod("Load", new[] { typeof(DBOperativeCollection) });
			if (load == null) return new Result(this, 1, ResultSeverity.Error, "Unable to search " + layout.Collection + ".");
			CompList.Add(results, "SearchResults");
			return (Result)load.Invoke(results, new object[] { WhereCondition });
		}

		/// <summary>Closes the window with the results grid, its chosen row selected.</summary>
		public Result OnClickSearchSelect()
		{
			GridState grid = View.Grids.Values.FirstOrDefault();
			return grid == null ? CloseModalView() : CloseModalView(true, grid);
		}
	}
}
