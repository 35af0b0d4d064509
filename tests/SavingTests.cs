/*
 * Drives the account contacts page through a Browser session on the shared site to check deleting
 * grid rows, Done, Cancel, and Cancel in bulk mode. Each test opens an account by AccountKey from
 * Default.aspx and acts through postbacks. It reads results from the grid table, the message box
 * paragraph or the page text. Saved changes stay on the one server the Site collection shares, so
 * reopening an account in the same test shows the stored state.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Welririx.Billing.Tests
{
	/// <summary>Deleting contacts in the summary, Done and Cancel, Cancel in bulk mode.</summary>
	[Collection("Site")]
	public class SavingTests
	{
		[Fact]
		public void DeletedContactLeavesTheGridAndARecipientsContactIsKept()
		{
			var browser = new Browser().Get("Default.aspx?AccountKey=4");
			// Grace Hall can be removed, but the next delete, Frank Moore, is refused: the row
			// stays and the message box explains why.
			DeleteContact(browser, "Grace Hall");
			Assert.DoesNotContain("Grace Hall", GridText(browser));
			DeleteContact(browser, "Frank Moore");
			Assert.Contains("Frank Moore", GridText(browser));
			Assert.Contains("cannot be removed", MessageBox(browser));
		}

		[Fact]
		public void TheOnlyContactCannotBeDeleted()
		{
			var browser = new Browser().Get("Default.aspx?AccountKey=4");
			DeleteContact(browser, "Grace Hall");
			// Dismisses the message box by posting its OK event before the next action.
			browser.PostBack("__MessageBox", "OK");
			DeleteContact(browser, "Frank Moore");
			// With Grace Hall removed and the message dismissed, deleting Frank Moore reports the
			// last-contact rule instead.
			Assert.Contains("last account contact", MessageBox(browser));
		}

		[Fact]
		public void DoneSavesAndTheAccountOpensWithTheSavedState()
		{
			var browser = new Browser().Get("Default.aspx?AccountKey=3");
			DeleteContact(browser, "Ivy Chen");
			browser.Click("Done");
			Assert.Equal("Default.aspx", browser.Page);
			Assert.Contains("closed with Success", browser.Text);
			// A fresh GET in the same session reads what Done stored, not the page's in-memory
			// state.
			browser.Get("Default.aspx?AccountKey=3");
			Assert.DoesNotContain("Ivy Chen", GridText(browser));
			Assert.Contains("David Kim", GridText(browser));
		}

		[Fact]
		public void DoneStopsAtTheMissingResponsibleParty()
		{
			var browser = new Browser().Get("Default.aspx?AccountKey=4");
			// Validation keeps Done on the contacts page rather than returning to Default.aspx.
			browser.Click("Done");
			Assert.Equal("ManageAccountContacts.aspx", browser.Page);
			Assert.Contains("responsible party is required", MessageBox(browser));
		}

		[Fact]
		public void CancelClosesWithoutSaving()
		{
			var browser = new Browser().Get("Default.aspx?AccountKey=4");
			DeleteContact(browser, "Grace Hall");
			browser.Click("Cancel");
			Assert.Contains("closed without saving", browser.Text);
			browser.Get("Default.aspx?AccountKey=4");
			Assert.Contains("Grace Hall", GridText(browser));
		}

		[Fact]
		public void CancelInBulkModeAsksAndYesDeletesTheStoredContacts()
		{
			var browser = new Browser().Get("Default.aspx?AccountKey=6&ContactsForBulkAccounts=1");
			browser.Click("Cancel");
			Assert.Contains("remove the contacts", MessageBox(browser));
			// Answering No leaves the bulk contacts in place on the page.
			browser.PostBack("__MessageBox", "No");
			Assert.Contains("Henry Ward", GridText(browser));
			browser.Click("Cancel");
			browser.PostBack("__MessageBox", "Yes");
			Assert.Equal("Default.aspx", browser.Page);
			browser.Get("Default.aspx?AccountKey=6");
			// After Yes, account 6 no longer opens on the contacts page but on the identity tab
			// pane.
			Assert.Equal("AccountContactsCreateContactIdentityTabPane.aspx", browser.Page);
		}

		static void DeleteContact(Browser browser, string name)
		{
			// Takes the data-key of the row whose first cell holds exactly the name, e.g. a row
			// tagged data-key="17" with first cell "Grace Hall" gives "17".
			string key = Regex.Match(browser.Html, "data-key=\"([^\"]*)\"[^>]*><td>" + name + "<").Groups[1].Value;
			// An empty key means no row matched, so the test fails here instead of posting a blank
			// key.
			Assert.NotEqual("", key);
			browser.PostBack("gdAccountContacts", "OnClickAccountContactDelete|" + key);
		}

		static string MessageBox(Browser browser)
		{
			// Returns the text of the message box's first paragraph, or an empty string when no
			// box is shown.
			return Regex.Match(browser.Html, "wx-msgbox\"><p>([^<]*)</p>").Groups[1].Value;
		}

		static string GridText(Browser browser)
		{
			// Limits checks to the grid table, from the first "wx-grid" up to the next closing
			// table tag, so names in fields or messages elsewhere do not count.
			int start = browser.Html.IndexOf("wx-grid");
			return browser.Html.Substring(start, browser.Html.IndexOf("</table>", start) - start);
		}
	}
}
