/*
 * Checks a contact's rebate history: the number of rows and the two totals are verified by
 * AssertShown after each filter change. OpenHistory reaches the history page through the contact's
 * entitlement tab. Fiscal year and rebate group filters are set either by typing a value and
 * clicking its label or by choosing in a popup through Pick. The Show All buttons clear each
 * filter. Rows here returns HTML-decoded row strings, so tests compare plain text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Welririx.Billing.Tests
{
	/// <summary>
	/// The rebate history of a contact and adding an adjustment rollover to it, opened from the
	/// entitlement tab of the Modify Contact dialog. Ann Lee (account 2) holds the seeded rebates, and the
	/// first test adds a rollover dated today to them at its end; the other save goes to Robert Roe, whose
	/// history no other test reads.
	/// </summary>
	[Collection("Site")]
	public class RebateTests
	{
		[Fact]
		public void HistoryShowsTheRebatesAndTheTotalsFollowTheFilters()
		{
			var browser = OpenHistory("Ann Lee");
			Assert.Equal("Lee,Ann M", browser.Field("ebContactID"));
			// Unfiltered history: 7 rows, rebate total 44.90 and rollover total 8.
			AssertShown(browser, 7, 44.90m, 8m);

			// The year is typed and then applied by clicking the label next to it.
			browser.PostBack("lblShowByFiscalYear", "OnClickShowByFiscalYear", Values("ebShowByFiscalYear", "2025"));
			AssertShown(browser, 4, 26.75m, 5m);

			browser.PostBack("ebShowByFiscalYear", "OnClickSelectFiscalYear");
			Assert.Equal("AccountingPeriodsSelectFiscalYear.aspx", browser.Page);
			Pick(browser, "gdFiscalYears", "2026-27");
			// Picking a fiscal year row puts only its starting year into the filter box.
			Assert.Equal("2026", browser.Field("ebShowByFiscalYear"));
			browser.Click("Show by Fiscal Year");
			// The two years split the whole history: 4 + 3 = 7 rows, 26.75 + 18.15 = 44.90 and 5 +
			// 3 = 8.
			AssertShown(browser, 3, 18.15m, 3m);

			browser.PostBack("lblShowByRebateGroup", "OnClickShowByRebateGroup", Values("ebShowByRebateGroup", "RES"));
			// The group filter narrows within the chosen year, leaving 1 row with no rollover.
			AssertShown(browser, 1, 11.75m, 0m);

			browser.PostBack("ebShowByRebateGroup", "OnClickPopupRebateGroup");
			Assert.Equal("RebateGroupPopup.aspx", browser.Page);
			Pick(browser, "gdRebateGroups", "Commercial rebate");
			Assert.Equal("COM", browser.Field("ebShowByRebateGroup"));
			browser.Click("Show by Rebate Group");
			// The two groups make up the year: 11.75 + 6.40 = 18.15 and 0 + 3 = 3.
			AssertShown(browser, 2, 6.40m, 3m);

			// Clearing the group gives back the year's figures, and clearing the year gives back
			// the full history.
			browser.Click("Show All Rebate Groups");
			AssertShown(browser, 3, 18.15m, 3m);
			browser.Click("Show All Fiscal Years");
			AssertShown(browser, 7, 44.90m, 8m);

			// Month first and invariant, so the date matches what the rows display whatever the
			// test machine's culture.
			string today = DateTime.Today.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
			browser.Click("Add Adjustment/Rollover");
			browser.PostBack("btnSave", "OnSaveRebateTransaction", Values("ebRolloverDate", today, "ebRebateGroup", "RES", "ebRolloverAmount", "1.50"));
			browser.PostBack("lblShowByFiscalYear", "OnClickShowByFiscalYear", Values("ebShowByFiscalYear", "2025"));
			// The figures for the earlier year are unchanged by the new row.
			AssertShown(browser, 4, 26.75m, 5m);
			// Each filter combination must list today's rollover and hide a row from outside that
			// filter.
			browser.Click("Show Current Fiscal Year");
			Assert.Contains(Rows(browser, "gdRebateTransactions"), r => r.Contains(today));
			Assert.DoesNotContain(Rows(browser, "gdRebateTransactions"), r => r.Contains("10/01/2025"));
			browser.PostBack("lblShowByRebateGroup", "OnClickShowByRebateGroup", Values("ebShowByRebateGroup", "RES"));
			Assert.Contains(Rows(browser, "gdRebateTransactions"), r => r.Contains(today));
			Assert.DoesNotContain(Rows(browser, "gdRebateTransactions"), r => r.Contains("07/01/2025"));
			browser.Click("Show All Rebate Groups");
			Assert.Contains(Rows(browser, "gdRebateTransactions"), r => r.Contains(today));
			Assert.DoesNotContain(Rows(browser, "gdRebateTransactions"), r => r.Contains("10/01/2025"));
		}

		[Fact]
		public void AdjustmentRolloverIsSavedAndTheHistoryShowsIt()
		{
			var browser = OpenHistory("Robert Roe");
			// This contact starts with no history and zero totals.
			AssertShown(browser, 0, 0m, 0m);
			browser.Click("Add Adjustment/Rollover");
			Assert.Equal("AccountContactsAddRebateTransaction.aspx", browser.Page);
			Assert.Equal("Roe,Robert J", browser.Field("ebContactID"));
			// Adjusted-by must equal Environment.UserName of the test process.
			Assert.Equal(System.Environment.UserName, browser.Field("ebAdjustedBy"));

			browser.PostBack("ebRebateGroup", "OnClickPopupRebateGroup",
				Values("ebRolloverDate", "11/20/2026", "ebRolloverAmount", "7.25", "htmlcRebateTransComments", "Goodwill rollover"));
			Assert.Equal("RebateGroupPopup.aspx", browser.Page);
			Pick(browser, "gdRebateGroups", "Residential rebate");
			Assert.Equal("RES", browser.Field("ebRebateGroup"));
			Assert.Equal("11/20/2026", browser.Field("ebRolloverDate"));

			browser.Click("Save");
			Assert.Equal("ManageRebateHistory.aspx", browser.Page);
			// One row, whose amount becomes the rollover total. The rebate total stays zero.
			AssertShown(browser, 1, 0m, 7.25m);
			// Single also asserts that exactly one row exists.
			string row = Rows(browser, "gdRebateTransactions").Single();
			foreach (string cell in new[] { "11/20/2026", "RES", "7.25", "Goodwill rollover" })
				Assert.Contains(cell, row);
		}

		[Fact]
		public void UnknownRebateGroupIsRefused()
		{
			var browser = OpenHistory("Ann Lee");
			// The row count is taken first to show later that the refused save added nothing.
			int rows = Rows(browser, "gdRebateTransactions").Count;
			browser.Click("Add Adjustment/Rollover");
			browser.PostBack("btnSave", "OnSaveRebateTransaction", Values("ebRebateGroup", "C*", "ebRolloverAmount", "1.00"));
			Assert.Equal("AccountContactsAddRebateTransaction.aspx", browser.Page);
			// The message is read from the group's _msg element.
			Assert.Contains("The rebate group is not valid.", Regex.Match(browser.Html, "id=\"ebRebateGroup_msg\">([^<]*)<").Groups[1].Value);

			browser.Click("Close");
			Assert.Equal("ManageRebateHistory.aspx", browser.Page);
			Assert.Equal(rows, Rows(browser, "gdRebateTransactions").Count);
		}

		/// <summary>Default.aspx?AccountKey=2, edit the contact, its entitlement tab, Show Rebate History.</summary>
		static Browser OpenHistory(string contact)
		{
			var browser = new Browser().Get("Default.aspx?AccountKey=2");
			// First throws if no grid row contains the contact's name.
			string key = Regex.Match(Rows(browser, "gdAccountContacts").First(r => r.Contains(contact)), "data-key=\"([^\"]*)\"").Groups[1].Value;
			browser.PostBack("gdAccountContacts", "OnClickAccountContactUpdate|" + key);
			browser.PostBack("tbContactDetail", "OnClickEntitlementTab|tbEntitlement");
			browser.Click("Show Rebate History");
			Assert.Equal("ManageRebateHistory.aspx", browser.Page);
			return browser;
		}

		/// <summary>Selects the popup grid's row holding the text and clicks Select.</summary>
		static void Pick(Browser browser, string gridId, string text)
		{
			// The row's position in the list is posted as the selection value.
			List<string> rows = Rows(browser, gridId);
			int index = rows.FindIndex(r => r.Contains(text));
			Assert.True(index >= 0, "No row with " + text + " in " + gridId);
			browser.PostBack("btnSelect", "OnClickSelect", Values(gridId + "$sel", index.ToString()));
		}

		static void AssertShown(Browser browser, int rows, decimal rebateTotal, decimal rolloverTotal)
		{
			Assert.Equal(rows, Rows(browser, "gdRebateTransactions").Count);
			// Parsed invariantly, so a value such as 44.90 reads the same on any machine culture.
			Assert.Equal(rebateTotal, decimal.Parse(browser.Field("ebRebateTotal"), CultureInfo.InvariantCulture));
			Assert.Equal(rolloverTotal, decimal.Parse(browser.Field("ebRolloverTotal"), CultureInfo.InvariantCulture));
		}

		static List<string> Rows(Browser browser, string gridId)
		{
			// Group 1 is the table's inner HTML, cut at the first closing table tag.
			Match table = Regex.Match(browser.Html, "id=\"[^\"]*" + gridId + "_table\">(.*?)</table>", RegexOptions.Singleline);
			Assert.True(table.Success, "No grid " + gridId + " on " + browser.Address);
			return Regex.Matches(table.Groups[1].Value, "<tr data-key=.*?</tr>", RegexOptions.Singleline).Cast<Match>()
				.Select(m => System.Web.HttpUtility.HtmlDecode(m.Value)).ToList();
		}

		static Dictionary<string, string> Values(params string[] pairs)
		{
			// Names and values alternate, and an odd count throws when the last value is read.
			var values = new Dictionary<string, string>();
			for (int i = 0; i < pairs.Length; i += 2) values[pairs[i]] = pairs[i + 1];
			return values;
		}
	}
}
