// Stand-in for the platform's client commands (Welririx.UI.Web.Controls): instructions an applet
// queues for the page that shows it. The applet keeps their effect in its view state.
using System;
using System.Linq;

namespace Welririx.UI.Web.Controls
{
	public abstract class Command
	{
		internal abstract void Apply(VisualApplet applet);
	}

	public class CmdSetControlValue : Command
	{
		readonly string m_id; readonly object m_value;
		public CmdSetControlValue(string controlId, object value) { m_id = controlId; m_value = value; }
		internal override void Apply(VisualApplet applet) { if (m_id != null) applet.SetControlValue(m_id, m_value); }
	}

	public class CmdSetControlAttribute : Command
	{
		readonly string m_id, m_attribute; readonly object m_value;
		public CmdSetControlAttribute(string controlId, string attribute, object value) { m_id = controlId; m_attribute = attribute; m_value = value; }
		internal override void Apply(VisualApplet applet) { applet.View.SetAttribute(m_id, m_attribute, m_value); }
	}

	public class CmdSetValidationMsg : Command
	{
		readonly string m_id, m_message;
		public CmdSetValidationMsg(string controlId, string message) { m_id = controlId; m_message = message; }
		internal override void Apply(VisualApplet applet) { if (m_id != null) applet.View.ValidationMessages[m_id] = m_message; }
	}

	public class CmdSetInternalButtonDisabled : Command
	{
		readonly string m_button; readonly bool m_disabled;
		public CmdSetInternalButtonDisabled(string navigationBarId, string buttonId, bool disabled) { m_button = buttonId; m_disabled = disabled; }
		internal override void Apply(VisualApplet applet) { applet.View.SetAttribute(m_button, "Enabled", !m_disabled); }
	}

	public class CmdSetInternalButtonVisible : Command
	{
		readonly string m_button; readonly bool m_visible;
		public CmdSetInternalButtonVisible(string navigationBarId, string buttonId, bool visible) { m_button = buttonId; m_visible = visible; }
		internal override void Apply(VisualApplet applet) { applet.View.SetAttribute(m_button, "Visible", m_visible); }
	}

	public class CmdSetFocus : Command
	{
		readonly string m_id;
		public CmdSetFocus(string controlId) { m_id = controlId; }
		internal override void Apply(VisualApplet applet) { applet.View.Focus = m_id; }
	}

	/// <summary>Selects a tab of a tab pane, by the tab's ID or caption.</summary>
	public class CmdSetCurrentTab : Command
	{
		readonly string m_pane, m_tab;
		public CmdSetCurrentTab(string tabPaneId, string tab) { m_pane = tabPaneId; m_tab = tab; }
		internal override void Apply(VisualApplet applet)
		{
			var pane = applet.FindControl(m_pane) as TabPane;
			TabPage page = pane == null ? null : pane.Controls.OfType<TabPage>().FirstOrDefault(t => t.ID == m_tab || t.Title == m_tab);
			applet.View.CurrentTabs[m_pane] = page == null ? m_tab : page.ID;
			if (page == null || string.IsNullOrEmpty(page.ClickEvent)) return;
			applet.VContext.SourceID = m_pane;
			applet.Invoke(page.ClickEvent, new object[] { page.ID });
		}
	}

	/// <summary>The message box kinds and buttons; the box itself is opened by VisualApplet.OpenMessageBox.</summary>
	public class CmdShowMessageBox
	{
		public enum MessageBoxType { OK, Ok, OKOnly, OneButton, Information, Warning, Warn, WarningOK, Error, OKCancel, YesNo, WarningYesNo, QuestionYesNo, ThreeButton, Custom }
		public enum MessageBoxButton { OK, Cancel, Yes, No, YesNo }
	}
}
