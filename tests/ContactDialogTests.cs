/*
 * Drives the Create and Modify Contact dialogs through a Browser against the running site. Each
 * step posts back an event by control id and handler name, then reads the returned HTML. Most
 * tests start from OpenAdd, which loads an account summary, clicks Add and moves to the contact
 * information tab. The static helpers at the end use regular expressions to pull grids, row keys,
 * selection values, labels and the message box out of the page. A refusal shows up as the browser
 * still being on the dialog page after Save, with the text in the field's _msg element. The Site
 * collection stops these tests from running in parallel with the other classes that share the
 * site.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Welririx.Billing.Tests
{
	/// <summary>
	/// The Create Contact dialog (add, first contact, contact search) and the Modify Contact dialog
	/// (modify, entitlement). The summary's Done is never pressed here, so the account contacts are
	/// not stored; the dialogs store contacts and entitlements of people no other test asserts on.
	/// </summary>
	[Collection("Site")]
	public class ContactDialogTests
	{
		/// <summary>
		/// Id of the tab strip. Its event argument is the handler name and the tab id joined by
		/// '|'.
		/// </summary>
		const string Pane = "tbContactDetail";

		[Fact]
		public void AddContactSavesAndTheSummaryShowsIt()
		{
			// The account's own address is already in the new contact's address box before
			// anything is typed.
			var browser = OpenAdd(3);
			Assert.Equal("45 Oak Ave", browser.Field("ebAddressLine1"));
			// Field values travel with the tab-switch postback, so each tab change also submits
			// what was typed on the tab being left.
			browser.PostBack(Pane, "OnClickSeasonalInformationTab|tbSeasonalInformation", Values(
				"ebLastName", "Addtest", "ebFirstName", "Olive", "ebCapacity", "TENANT", "ebCapacityFromDate", "02/01/2026",
				"ebAddressLine1", "1 Test Way", "ebDayPhone", "217-555-0300"));
			browser.PostBack("ebSeasonalFromDate", "OnChangeSeasonalEffectiveFromDate", Values(
				"ebSeasonalAddressLine1", "5 Beach Rd", "ebSeasonalCity", "Naples", "ebSeasonalState", "FL", "ebSeasonalZip", "34102",
				"ebSeasonalFromDate", "12/01"));
			browser.PostBack("ebSeasonalToDate", "OnChangeSeasonalEffectiveToDate", Values("ebSeasonalToDate", "03/31"));
			// Going to Comments and back checks that the seasonal values survive a round trip
			// through another tab while the comment is posted.
			browser.PostBack(Pane, "OnClickCommentsTab|tbComments");
			browser.PostBack(Pane, "OnClickSeasonalInformationTab|tbSeasonalInformation", Values("cmtsAccountContacts", "Winters in Florida"));
			Assert.Equal("12/01", browser.Field("ebSeasonalFromDate"));
			browser.PostBack(Pane, "OnClickContactInformationTab|tbContactInformation");
			browser.Click("Save");
			Assert.Equal("ManageAccountContacts.aspx", browser.Page);
			// The grid puts name, capacity and from date in adjacent cells. The \s* allows padding
			// after the name.
			Assert.Matches("Olive Addtest\\s*</td><td>TENANT</td><td>02/01/2026", GridText(browser, "gdAccountContacts"));

			// Reopening the saved contact by its row key shows the seasonal values were stored,
			// not only displayed.
			browser.PostBack("gdAccountContacts", "OnClickAccountContactUpdate|" + RowKey(browser, "gdAccountContacts", "Olive Addtest"));
			Assert.Equal("1 Test Way", browser.Field("ebAddressLine1"));
			browser.PostBack(Pane, "OnClickSeasonalInformationTab|tbSeasonalInformation");
			Assert.Equal("5 Beach Rd", browser.Field("ebSeasonalAddressLine1"));
			Assert.Equal("12/01", browser.Field("ebSeasonalFromDate"));
			Assert.Equal("03/31", browser.Field("ebSeasonalToDate"));
		}

		[Fact]
		public void EmptyRequiredFieldIsRefusedBesideTheField()
		{
			var browser = OpenAdd(3);
			browser.PostBack("btnSave", "OnClickSaveContact", Values("ebLastName", "", "ebFirstName", "Nemo", "ebCapacity", "OWNER"));
			Assert.Equal("AccountContactsCreateContactIdentityTabPane.aspx", browser.Page);
			Assert.Contains("ebLastName_msg\">A value is required.", browser.Html);
			// A contact search by the first name proves that the refused contact was never stored.
			browser.PostBack(Pane, "OnClickSearchTab|tbContactSearch");
			browser.PostBack("btnSearch", "PerformSearch", Values("ebSearchFirstName", "Nemo"));
			Assert.DoesNotContain("Nemo", GridText(browser, "grdContacts"));
		}

		[Fact]
		public void CapacityToDateBeforeFromDateIsRefusedBesideTheField()
		{
			var browser = OpenAdd(4);
			browser.PostBack("btnSave", "OnClickSaveContact", Values("ebLastName", "Quinn", "ebFirstName", "Oscar", "ebCapacity", "TENANT",
				"ebCapacityFromDate", "05/01/2025", "ebCapacityToDate", "01/01/2025"));
			Assert.Equal("AccountContactsCreateContactIdentityTabPane.aspx", browser.Page);
			Assert.Contains("ebCapacityToDate_msg\">The capacity To date cannot be before the From date.", browser.Html);
			// After Cancel, the summary grid must not list the refused name.
			browser.Click("Cancel");
			Assert.DoesNotContain("Quinn", GridText(browser, "gdAccountContacts"));
		}

		/// <summary>
		/// The date boxes take dates month first, also when the server's culture puts the day first: a second site runs in
		/// de_DE, where 05/01/2019 shows as 01.05.2019 and 03/31 as 03.31.
		/// </summary>
		[Fact]
		public void DatesKeepTheirDayAndMonthOnADayFirstServer()
		{
			// A second site instance runs on Port + 2 under a day-first culture. The finally block
			// stops it even when an assertion fails.
			int port = SiteFixture.Port + 2;
			SiteFixture.Run("start.sh", port, "de_DE.UTF-8");
			try
			{
				var summary = new Browser(port).Get("Default.aspx?AccountKey=3");
				// Takes the first responsible party edit label. Its numeric suffix may be
				// negative, hence -?.
				summary.PostBack(Regex.Match(summary.Html, "lblResponsiblePartyEdit-?\\d+").Value, "OnClickResponsiblePartyEdit");
				summary.PostBack("btnSave", "OnClickSaveResponsiblePartyInfo");
				// The stored effective date must come back in the server's format, day first and
				// separated by dots.
				Assert.Matches("lblResponsiblePartyEffectiveDate-?\\d+\"[^>]*>Effective 01.05.2019<", summary.Html);

				var browser = OpenAdd(3, port);
				browser.PostBack(Pane, "OnClickSeasonalInformationTab|tbSeasonalInformation", Values(
					"ebLastName", "Dayfirst", "ebFirstName", "Una", "ebCapacity", "TENANT", "ebCapacityFromDate", "02/01/2026"));
				browser.PostBack("ebSeasonalToDate", "OnChangeSeasonalEffectiveToDate", Values(
					"ebSeasonalAddressLine1", "5 Beach Rd", "ebSeasonalCity", "Naples", "ebSeasonalFromDate", "12/01", "ebSeasonalToDate", "03/31"));
				// Month-first seasonal values typed on this server must not be refused.
				Assert.DoesNotContain("Enter a valid seasonal date", browser.Html);
				browser.Click("Save");
				browser.PostBack("gdAccountContacts", "OnClickAccountContactUpdate|" + RowKey(browser, "gdAccountContacts", "Una Dayfirst"));
				browser.PostBack(Pane, "OnClickSeasonalInformationTab|tbSeasonalInformation");
				// The values come back with dots but in the order typed, so day and month were not
				// swapped on save.
				Assert.Equal("12.01", browser.Field("ebSeasonalFromDate"));
				Assert.Equal("03.31", browser.Field("ebSeasonalToDate"));
			}
			finally
			{
				SiteFixture.Run("start.sh stop", port);
			}
		}

		[Fact]
		public void SavingTheSamePersonAgainOffersTheExistingContact()
		{
			var browser = OpenAdd(3);
			browser.PostBack("btnSave", "OnClickSaveContact", Values("ebLastName", "Duptest", "ebFirstName", "Paul", "ebCapacity", "OWNER"));
			Assert.Equal("ManageAccountContacts.aspx", browser.Page);
			browser = OpenAdd(3);
			// The same name with a different capacity is caught as a duplicate. Answering Yes in
			// the message box attaches the existing contact and returns to the summary.
			browser.PostBack("btnSave", "OnClickSaveContact", Values("ebLastName", "Duptest", "ebFirstName", "Paul", "ebCapacity", "TENANT"));
			Assert.Equal("AccountContactsCreateContactIdentityTabPane.aspx", browser.Page);
			Assert.Contains("already exists", MessageBox(browser));
			browser.PostBack("__MessageBox", "Yes");
			Assert.Equal("ManageAccountContacts.aspx", browser.Page);
			Assert.Contains("Paul Duptest", GridText(browser, "gdAccountContacts"));
		}

		[Fact]
		public void FirstContactOfAnAccountMakesTheRecipients()
		{
			// This account has no contacts, so loading its summary lands straight on the create
			// dialog.
			var browser = new Browser().Get("Default.aspx?AccountKey=5");
			Assert.Equal("AccountContactsCreateContactIdentityTabPane.aspx", browser.Page);
			browser.PostBack(Pane, "OnClickContactInformationTab|tbContactInformation");
			Assert.Equal("9 Elm Ct", browser.Field("ebAddressLine1"));
			browser.PostBack("btnSave", "OnClickSaveContact", Values("ebLastName", "Firsttest", "ebFirstName", "Rita", "ebCapacity", "OWNER"));
			Assert.Equal("ManageAccountContacts.aspx", browser.Page);
			string text = browser.Text;
			Assert.Contains("Rita Firsttest", GridText(browser, "gdAccountContacts"));
			// The grid shows a from date that the test never entered, so the first contact gets
			// one without input.
			Assert.Contains("11/01/2026", GridText(browser, "gdAccountContacts"));
			// The first contact fills all three recipient areas. \s+ allows the line breaks
			// between an area title and the names.
			foreach (string area in new[] { "RESPONSIBLE PARTY", "SEND BILL TO", "SEND NOTICES TO" })
				Assert.Matches(area + "\\s+Rita Firsttest", text);
			// Collapsing whitespace lets the address match across the page's line breaks.
			Assert.Contains("9 Elm Ct Springfield IL 62704", Regex.Replace(text, "\\s+", " "));
		}

		[Fact]
		public void ContactSearchTabAndWindowFillTheDialog()
		{
			var browser = OpenAdd(3);
			browser.PostBack(Pane, "OnClickSearchTab|tbContactSearch");
			// The lowercase last name still finds the contact.
			browser.PostBack("btnSearch", "PerformSearch", Values("ebSearchLastName", "lee", "ebSearchCity", "Springfield"));
			Assert.Contains("Ann", GridText(browser, "grdContacts"));
			browser.PostBack("grdContacts", "onClickSelectRecord|" + RowKey(browser, "grdContacts", "Lee"));
			browser.Click("Select");
			Assert.Equal("Lee", browser.Field("ebLastName"));
			Assert.Equal("1200 Main St", browser.Field("ebAddressLine1"));

			// Posting from the last name box opens the search window. Its grid no longer lists the
			// contact just picked.
			browser.PostBack("ebLastName", "OnClickContactSearchPopup");
			Assert.Equal("SearchWindow.aspx", browser.Page);
			Assert.DoesNotContain(">Lee<", GridText(browser, "gridContacts"));
			// The selection is posted under the grid's full $sel input name with the row's index
			// as its value.
			browser.PostBack("SearchSelectButton", "OnClickSearchSelect", new Dictionary<string, string> { { SelectName(browser, "gridContacts"), RowIndex(browser, "gridContacts", "Stone") } });
			Assert.Equal("AccountContactsCreateContactIdentityTabPane.aspx", browser.Page);
			Assert.Equal("Stone", browser.Field("ebLastName"));
			Assert.Equal("Chatham", browser.Field("ebCity"));
		}

		[Fact]
		public void ModifyContactChangesTheGridAndTheRecipientsFollowTheAddress()
		{
			var browser = new Browser().Get("Default.aspx?AccountKey=3");
			browser.PostBack("gdAccountContacts", "OnClickAccountContactUpdate|" + RowKey(browser, "gdAccountContacts", "Emma Stone"));
			Assert.Equal("AccountContactsDetailTabPane.aspx", browser.Page);
			Assert.Equal("Stone", browser.Field("ebLastName"));
			// An empty capacity is refused before anything else is checked.
			browser.PostBack("btnSave", "OnClickSaveContact", Values("ebCapacity", ""));
			Assert.Contains("ebCapacity_msg\">A value is required.", browser.Html);
			// Changing the contact's address line must move every recipient line that uses this
			// contact to the new address. The old line must be gone.
			browser.PostBack("btnSave", "OnClickSaveContact", Values("ebCapacity", "TENANT", "ebAddressLine1", "14 Birch Ln",
				"ebCapacityFromDate", "07/01/2021", "ebCapacityToDate", "06/30/2027"));
			Assert.Equal("ManageAccountContacts.aspx", browser.Page);
			Assert.Contains("07/01/2021", GridText(browser, "gdAccountContacts"));
			Assert.Contains("06/30/2027", GridText(browser, "gdAccountContacts"));
			string text = Regex.Replace(browser.Text, "\\s+", " ");
			Assert.Contains("SEND BILL COPIES TO Emma Stone 14 Birch Ln Chatham IL 62629", text);
			Assert.DoesNotContain("12 Birch Ln", text);
			Assert.Contains("Seasonal 12/1 - 3/31", text);
		}

		[Fact]
		public void EntitlementIsSetUpVerifiedExpiredAndSavedInTheModifyDialog()
		{
			var browser = new Browser().Get("Default.aspx?AccountKey=3");
			browser.PostBack("gdAccountContacts", "OnClickAccountContactUpdate|" + RowKey(browser, "gdAccountContacts", "David Kim"));
			browser.PostBack(Pane, "OnClickEntitlementTab|tbEntitlement");
			browser.Click("Set up entitlement information");
			// A readonly attribute on the type input would mean the user lacks the right, so its
			// absence means the boxes are editable.
			Assert.False(Regex.IsMatch(browser.Html, "ebEntitlementType_in\"[^>]*readonly"), "the entitlement boxes are enabled for a user with the right");

			browser.PostBack("ebEntitlementType", "OnClickEntitlementTypePopup");
			Assert.Equal("GenericSearch.aspx", browser.Page);
			// Choosing from the generic search popup writes the type code back into the dialog.
			browser.PostBack("btnSelect", "OnClickSelect", new Dictionary<string, string> { { SelectName(browser, "grdGenericSearch"), RowIndex(browser, "grdGenericSearch", "MULTI") } });
			Assert.Equal("MULTI", browser.Field("ebEntitlementType"));

			// Number and percentage are posted with the verify link so they are kept while the
			// verify page is shown.
			browser.PostBack("lblVerifyEntitlementNumber", "OnClickVerifyModifyEntitlementNumber", Values("ebEntitlementNumber", "ENT-2001", "ebEntitlementPercentage", "60"));
			Assert.Equal("AccountContactsVerifyEntitlement.aspx", browser.Page);
			browser.PostBack("btnSave", "OnSaveClick", Values("ebVerifiedDate", "03/02/2026"));
			Assert.Contains("Verified on 03/02/2026", Label(browser, "lblEntitlementNumberVerifiedOn"));
			// Back in the modify dialog, none of the wizard navigation buttons may be present.
			Assert.DoesNotMatch("id=\"btn(Previous|Next|Done|Cancel)\"", browser.Html);
			// Clearing removes the verified label and brings back the verify link.
			browser.PostBack("lblClearEntitlementNumber", "OnClickClearEntitlementNumber");
			Assert.Null(Label(browser, "lblEntitlementNumberVerifiedOn"));
			Assert.NotNull(Label(browser, "lblVerifyEntitlementNumber"));

			browser.Click("Expire");
			Assert.Equal("AccountContactsExpireDatePage.aspx", browser.Page);
			browser.PostBack("btnSave", "OnSaveClick", Values("ebExpireDate", "12/31/2026", "ebExpireReason", "MOVED"));
			Assert.Contains("12/31/2026 (MOVED)", Label(browser, "lblExpiredOn"));
			browser.Click("Clear Expire");
			Assert.Null(Label(browser, "lblExpiredOn"));

			// The value inputs carry a generated prefix, so the third value is located among the
			// posted inputs by its name ending.
			string value3 = browser.Inputs().Keys.First(k => k.EndsWith("$c2$gcValue"));
			browser.PostBack("grdEntitlement", "OnChangeRebateFormulaRecord|EntitlementValue3", new Dictionary<string, string> { { value3, "4.25" } });
			Assert.Equal("4.25", browser.Field("c2$gcValue"));

			// Saving and reopening the contact checks that type, number, percentage and grid value
			// were all stored.
			browser.PostBack("btnSave", "OnClickSaveContact");
			Assert.Equal("ManageAccountContacts.aspx", browser.Page);
			browser.PostBack("gdAccountContacts", "OnClickAccountContactUpdate|" + RowKey(browser, "gdAccountContacts", "David Kim"));
			browser.PostBack(Pane, "OnClickEntitlementTab|tbEntitlement");
			Assert.Equal("MULTI", browser.Field("ebEntitlementType"));
			Assert.Equal("ENT-2001", browser.Field("ebEntitlementNumber"));
			Assert.Equal("60", browser.Field("ebEntitlementPercentage"));
			Assert.Equal("4.25", browser.Field("c2$gcValue"));
		}

		[Fact]
		public void EntitlementInTheCreateDialogRefusesASecondAccountForAOneAccountType()
		{
			var browser = OpenAdd(3);
			browser.PostBack(Pane, "OnClickSearchTab|tbContactSearch");
			browser.PostBack("btnSearch", "PerformSearch", Values("ebSearchLastName", "Lee"));
			browser.PostBack("grdContacts", "onClickSelectRecord|" + RowKey(browser, "grdContacts", "Lee"));
			browser.Click("Select");
			// Capacity is posted along with the tab switch because the entitlement save needs it.
			browser.PostBack(Pane, "OnClickEntitlementTab|tbEntitlement", Values("ebCapacity", "TENANT"));
			browser.Click("Set up entitlement information");
			browser.PostBack("btnSave", "OnClickSaveContact", Values("ebEntitlementType", "STD", "ebEntitlementPercentage", "50"));
			Assert.Equal("AccountContactsCreateContactIdentityTabPane.aspx", browser.Page);
			// The selected contact is already entitled elsewhere, and this type allows one account
			// only.
			Assert.Contains("does not allow the contact to be entitled on more than one account", MessageBox(browser));
		}

		[Fact]
		public void UnknownEntitlementTypeIsShownBesideTheField()
		{
			var browser = OpenAdd(3);
			browser.PostBack(Pane, "OnClickEntitlementTab|tbEntitlement", Values("ebLastName", "Typetest", "ebCapacity", "OWNER"));
			browser.Click("Set up entitlement information");
			browser.PostBack("btnSave", "OnClickSaveContact", Values("ebEntitlementType", "NOSUCH"));
			Assert.Equal("AccountContactsCreateContactIdentityTabPane.aspx", browser.Page);
			Assert.Contains("ebEntitlementType_msg\">The entitlement type is not valid.", browser.Html);
		}

		[Fact]
		public void VerifyDialogRefusesAnEmptyDate()
		{
			var browser = OpenAdd(3);
			browser.PostBack(Pane, "OnClickEntitlementTab|tbEntitlement");
			browser.Click("Set up entitlement information");
			// The Verify click opens the verify page without a number, so the empty date is the
			// only problem on save.
			browser.Click("Verify");
			Assert.Equal("AccountContactsVerifyEntitlement.aspx", browser.Page);
			browser.PostBack("btnSave", "OnSaveClick", Values("ebVerifiedDate", ""));
			Assert.Equal("AccountContactsVerifyEntitlement.aspx", browser.Page);
			Assert.Contains("ebVerifiedDate_msg\">A value is required.", browser.Html);
		}

		/// <summary>
		/// Port 0 is passed through to Browser unchanged. Ends on the contact information tab of
		/// the create dialog, the starting point most tests expect.
		/// </summary>
		static Browser OpenAdd(int accountKey, int port = 0)
		{
			var browser = new Browser(port).Get("Default.aspx?AccountKey=" + accountKey);
			browser.Click("Add");
			Assert.Equal("AccountContactsCreateContactIdentityTabPane.aspx", browser.Page);
			browser.PostBack(Pane, "OnClickContactInformationTab|tbContactInformation");
			return browser;
		}

		/// <summary>
		/// Pairs alternate name and value. A repeated name keeps its last value, and an odd count
		/// throws when the last value is read.
		/// </summary>
		static Dictionary<string, string> Values(params string[] pairs)
		{
			var values = new Dictionary<string, string>();
			for (int i = 0; i < pairs.Length; i += 2) values[pairs[i]] = pairs[i + 1];
			return values;
		}

		/// <summary>
		/// Finds the element whose id ends in gridId_table and takes everything up to the first
		/// closing table tag. Singleline lets the match cross lines, and a missing grid fails the
		/// test with the page name.
		/// </summary>
		static string GridText(Browser browser, string gridId)
		{
			Match m = Regex.Match(browser.Html, "id=\"[^\"]*" + gridId + "_table\".*?</table>", RegexOptions.Singleline);
			Assert.True(m.Success, "No grid " + gridId + " on " + browser.Page);
			return m.Value;
		}

		/// <summary>
		/// Group 1 of each match is the row's data-key, which the grid postbacks take as their
		/// argument.
		/// </summary>
		static IEnumerable<Match> Rows(Browser browser, string gridId)
		{
			return Regex.Matches(GridText(browser, gridId), "<tr data-key=\"([^\"]*)\".*?</tr>", RegexOptions.Singleline).Cast<Match>();
		}

		static string RowKey(Browser browser, string gridId, string text)
		{
			// Tags become spaces, so the search text is matched against visible cell text only.
			// The first matching row wins.
			Match row = Rows(browser, gridId).FirstOrDefault(r => Regex.Replace(r.Value, "<[^>]*>", " ").Contains(text));
			Assert.True(row != null, "No row with " + text + " in " + gridId);
			return row.Groups[1].Value;
		}

		static string RowIndex(Browser browser, string gridId, string text)
		{
			Match row = Rows(browser, gridId).FirstOrDefault(r => Regex.Replace(r.Value, "<[^>]*>", " ").Contains(text));
			Assert.True(row != null, "No row with " + text + " in " + gridId);
			// Returns the value of the row's $sel input, which is what a select postback sends.
			return Regex.Match(row.Value, "\\$sel\" value=\"(\\d+)\"").Groups[1].Value;
		}

		static string SelectName(Browser browser, string gridId)
		{
			// Returns the whole name attribute, including any container prefix, or an empty string
			// if no such input exists.
			return Regex.Match(browser.Html, "name=\"([^\"]*" + gridId + "\\$sel)\"").Groups[1].Value;
		}

		static string Label(Browser browser, string id)
		{
			// Returns the span's inner HTML, or null when the label is absent, so tests can assert
			// that a label was removed.
			Match m = Regex.Match(browser.Html, "<span id=\"[^\"]*" + id + "\"[^>]*>(.*?)</span>");
			return m.Success ? m.Groups[1].Value : null;
		}

		static string MessageBox(Browser browser)
		{
			// Returns an empty string when no message box is shown, so Contains assertions fail
			// instead of throwing.
			Match m = Regex.Match(browser.Html, "<div id=\"wx-msgbox\"[^>]*><p>(.*?)</p>", RegexOptions.Singleline);
			return m.Success ? m.Groups[1].Value : "";
		}
	}
}
