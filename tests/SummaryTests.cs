/*
 * Checks opening account contacts from Default.aspx: a known account lands on the contacts page
 * with its information fields, contacts and recipient areas, an unknown key stays on the start
 * page with the error, and the historical contacts toggle adds and removes a row in the grid.
 */
using Xunit;

namespace Welririx.Billing.Tests
{
	/// <summary>Opening an account's contacts from the start page and the historic contacts toggle.</summary>
	[Collection("Site")]
	public class SummaryTests
	{
		[Fact]
		public void OpensAccountWithContactsAndRecipientAreas()
		{
			var browser = new Browser().Get("Default.aspx?AccountKey=2");
			Assert.Equal("ManageAccountContacts.aspx", browser.Page);
			// Field matches the input by control ID, whole or as the last "$" segment of its name.
			Assert.Equal("100-0002", browser.Field("ebAccountInformationAccountNumber"));
			Assert.Contains("1200 Main St", browser.Field("ebAccountInformationAddress"));
			string text = browser.Text;
			Assert.Contains("Ann Lee", text);
			Assert.Contains("Robert Roe", text);
			// The historical contact is left out of the page text until shown.
			Assert.DoesNotContain("Carol Diaz OWNER", text);
			foreach (string area in new[] { "RESPONSIBLE PARTY", "SEND BILL TO", "SEND BILL COPIES TO", "SEND NOTICES TO", "Select Address", "Add New" })
				Assert.Contains(area, text);
		}

		[Fact]
		public void UnknownAccountShowsTheAppletErrorOnTheStartPage()
		{
			var browser = new Browser().Get("Default.aspx?AccountKey=999");
			Assert.Equal("Default.aspx", browser.Page);
			Assert.Contains("Could not found Account", browser.Text);
		}

		[Fact]
		public void HistoricContactsAreShownAndHiddenAgain()
		{
			var browser = new Browser().Get("Default.aspx?AccountKey=2");
			// Only the grid table is checked, so the name elsewhere on the page does not count.
			Assert.DoesNotContain("Carol Diaz", GridText(browser));
			browser.Click("Show Historical Contacts");
			Assert.Contains("Carol Diaz", GridText(browser));
			browser.Click("Hide Historical Contacts");
			Assert.DoesNotContain("Carol Diaz", GridText(browser));
			// After hiding, the toggle's text switches back to Show.
			Assert.Contains("Show Historical Contacts", browser.Text);
		}

		static string GridText(Browser browser)
		{
			int start = browser.Html.IndexOf("wx-grid");
			return browser.Html.Substring(start, browser.Html.IndexOf("</table>", start) - start);
		}
	}
}
