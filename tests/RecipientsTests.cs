/*
 * Edits the recipient areas of account summaries: responsible parties and the bill, bill copy and
 * notice recipients. Each dialog is filled by moving contacts from a left grid into a right one
 * with MoveRight and then saved. Changes reach storage only after Done, so tests reload the
 * summary to check them. Row reads the numeric suffix that a summary row's Names, Edit, Remove and
 * SelectAddress labels share. Area cuts one fieldset out of the page by its legend. MoveUp
 * reorders names through the rearrange window.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace Welririx.Billing.Tests
{
	/// <summary>The responsible party and the bill, copy and notice recipients of account 2, each saved with Done; the dialogs' refusals.</summary>
	[Collection("Site")]
	public class RecipientsTests
	{
		[Fact]
		public void ResponsiblePartyIsAddedEditedRemovedAndSaved()
		{
			var browser = new Browser().Get("Default.aspx?AccountKey=2");
			browser.Click("Add New");
			Assert.Equal("AccountContactsResponsibleParties.aspx", browser.Page);
			Assert.Contains("Ann Lee", browser.Text);
			MoveRight(browser, "gridLeftAccountContacts", "btnMoveRight", "OnClickContactsMoveRight", "Robert Roe");
			MoveRight(browser, "gridLeftAccountContacts", "btnMoveRight", "OnClickContactsMoveRight", "Ann Lee");
			// The order in which contacts are moved sets the order of the names in the preview,
			// joined by " & ".
			Assert.Equal("Robert Roe & Ann Lee", browser.Field("ebLine1Preview"));
			browser.PostBack("btnSave", "OnClickSaveResponsiblePartyInfo", Values("ebEffective", "06/01/2024"));
			Assert.Equal("ManageAccountContacts.aspx", browser.Page);
			// The summary HTML escapes the ampersand, hence &amp; in the expected text.
			Assert.Contains("Robert Roe &amp; Ann Lee</span>", Area(browser, "RESPONSIBLE PARTY"));

			string row = Row(browser, "lblResponsibleParty", "Robert Roe &amp; Ann Lee<");
			// The row suffix appended to the Edit label id targets that row's edit handler.
			browser.PostBack("lblResponsiblePartyEdit" + row, "OnClickResponsiblePartyEdit");
			Assert.Equal("06/01/2024", browser.Field("ebEffective"));
			Assert.Contains("Robert Roe", GridText(browser, "gridRightAccountContacts"));
			Assert.Contains("Ann Lee", GridText(browser, "gridRightAccountContacts"));
			browser.PostBack("btnSave", "OnClickSaveResponsiblePartyInfo", Values("ebEffective", "07/01/2024"));
			// Editing replaces the effective date of the same row.
			Assert.Contains("Effective 07/01/2024", Area(browser, "RESPONSIBLE PARTY"));

			string first = Row(browser, "lblResponsibleParty", "Carol Diaz<");
			browser.PostBack("lblResponsiblePartyRemove" + first, "OnClickResponsiblePartyRemove");
			// This party may not be removed, and the message box offers only OK, after which the
			// party is still listed.
			Assert.Contains("cannot be removed", MessageBox(browser));
			browser.PostBack("__MessageBox", "OK");
			Assert.Contains("Carol Diaz", Area(browser, "RESPONSIBLE PARTY"));

			// A party listing the same names in the other order is a separate row, and it is
			// removed after Yes.
			string current = Row(browser, "lblResponsibleParty", "Ann Lee &amp; Robert Roe<");
			browser.PostBack("lblResponsiblePartyRemove" + current, "OnClickResponsiblePartyRemove");
			Assert.Contains("Remove this responsible party?", MessageBox(browser));
			browser.PostBack("__MessageBox", "Yes");
			Assert.DoesNotContain("Ann Lee &amp; Robert Roe<", Area(browser, "RESPONSIBLE PARTY"));

			// Done stores the changes. Reloading the summary proves the edit, the removal and the
			// refused removal all persisted.
			browser.Click("Done");
			Assert.Contains("closed with Success", browser.Text);
			browser.Get("Default.aspx?AccountKey=2");
			string area = Area(browser, "RESPONSIBLE PARTY");
			Assert.Contains("Robert Roe &amp; Ann Lee</span>", area);
			Assert.Contains("Effective 07/01/2024", area);
			Assert.DoesNotContain("Ann Lee &amp; Robert Roe<", area);
			Assert.Contains("Carol Diaz", area);
		}

		[Fact]
		public void LastPartyShownOffersNoRemoveAfterTheOthersAreRemoved()
		{
			var browser = new Browser().Get("Default.aspx?AccountKey=2");
			string carol = Row(browser, "lblResponsibleParty", "Carol Diaz<");
			// Collects the suffix of every party row except the one kept, then removes each one
			// with Yes.
			var others = Regex.Matches(Area(browser, "RESPONSIBLE PARTY"), "lblResponsiblePartyNames(-?\\d+)\"").Cast<Match>()
				.Select(m => m.Groups[1].Value).Where(row => row != carol).ToList();
			Assert.NotEmpty(others);
			foreach (string row in others)
			{
				browser.PostBack("lblResponsiblePartyRemove" + row, "OnClickResponsiblePartyRemove");
				browser.PostBack("__MessageBox", "Yes");
			}
			Assert.Contains("Carol Diaz", Area(browser, "RESPONSIBLE PARTY"));
			// Once a single party is left, no Remove link is rendered in the area.
			Assert.DoesNotContain("Remove</a>", Area(browser, "RESPONSIBLE PARTY"));
		}

		/// <summary>Names over the preview's 90 characters: the names kept stay joined by " & " before Others.</summary>
		[Fact]
		public void ResponsiblePartyPreviewOfLongNamesEndsWithOthers()
		{
			var browser = new Browser().Get("Default.aspx?AccountKey=4");
			// Each name is 28 characters long, so two joined with " & " take 59 characters and
			// three take 90.
			string[,] names = { { "Christabella", "Wellingtonshire" }, { "Maximilianus", "Ravenscroftsons" }, { "Evangelinette", "Ashbourneworth" } };
			for (int i = 0; i < names.GetLength(0); i++)
			{
				browser.Click("Add");
				browser.PostBack("tbContactDetail", "OnClickContactInformationTab|tbContactInformation");
				browser.PostBack("btnSave", "OnClickSaveContact", Values("ebFirstName", names[i, 0], "ebLastName", names[i, 1],
					"ebCapacity", "TENANT", "ebCapacityFromDate", "10/01/2022"));
				Assert.Equal("ManageAccountContacts.aspx", browser.Page);
			}
			browser.Click("Add New");
			for (int i = 0; i < names.GetLength(0); i++)
				MoveRight(browser, "gridLeftAccountContacts", "btnMoveRight", "OnClickContactsMoveRight", names[i, 0] + " " + names[i, 1]);
			// The fourth contact pushes the joined names past 90. The expected preview keeps two
			// names plus " & Others", 68 characters, because three names plus " & Others" would be
			// 99.
			MoveRight(browser, "gridLeftAccountContacts", "btnMoveRight", "OnClickContactsMoveRight", "Frank Moore");
			Assert.Equal("Christabella Wellingtonshire & Maximilianus Ravenscroftsons & Others", browser.Field("ebLine1Preview"));
		}

		[Fact]
		public void ResponsiblePartyWithoutContactsIsRefused()
		{
			var browser = new Browser().Get("Default.aspx?AccountKey=2");
			browser.Click("Add New");
			// Saving with an empty right grid is refused and stays on the dialog.
			browser.PostBack("btnSave", "OnClickSaveResponsiblePartyInfo", Values("ebEffective", "06/02/2024"));
			Assert.Equal("AccountContactsResponsibleParties.aspx", browser.Page);
			Assert.Contains("Select at least one contact", MessageBox(browser));
		}

		[Fact]
		public void SendBillToIsAddedEditedReaddressedRemovedAndSaved()
		{
			var browser = new Browser().Get("Default.aspx?AccountKey=2");
			browser.PostBack("lblSendBillToAddNew", "OnClickSendBillToAddNew");
			Assert.Equal("AccountContactsSendToContacts.aspx", browser.Page);
			Assert.Contains("Send Bill To", browser.Text);
			MoveRight(browser, "gridTopLeftAccountContacts", "btnMoveRight", "OnClickTopContactsMoveRight", "Ann Lee");
			MoveRight(browser, "gridBottomLeftAccountContacts", "btnMoveRightBottom", "OnClickBottomContactsMoveRight", "Robert Roe");
			browser.PostBack("chkCareOf", "OnClickCareOfCheckBox", Values("chkCareOf", "on"));
			Assert.Equal("Ann Lee", browser.Field("ebLine1Preview"));
			Assert.Equal("C/O Robert Roe", browser.Field("ebLine2Preview"));
			// A ticked checkbox posts "on", so it is sent again on save to keep care-of set.
			browser.PostBack("btnSave", "OnClickSaveSendBillsToInfo", Values("ebEffective", "05/05/2024", "chkCareOf", "on"));
			Assert.Equal("ManageAccountContacts.aspx", browser.Page);

			// Matched on the full names and address markup, with the <br> between lines, so only
			// this row's suffix is taken.
			string row = Row(browser, "lblSendBillTo", "Ann Lee<br>C/O Robert Roe<br>1200 Main St");
			browser.PostBack("lblSendBillToEdit" + row, "OnClickSendBillToEdit");
			Assert.Equal("05/05/2024", browser.Field("ebEffective"));
			browser.PostBack("btnSave", "OnClickSaveSendBillsToInfo", Values("ebEffective", "05/06/2024"));
			// Opens the address choice for this row. SelectAddress saves the choice and returns to
			// the summary.
			browser.PostBack("lblSendBillToSelectAddress" + row, "OnClickSendBillToSelectAddress");
			Assert.Contains("Select an address to receive the bills.", browser.Text);
			SelectAddress(browser, "PO Box 77");
			Assert.Contains("Ann Lee<br>C/O Robert Roe<br>PO Box 77", Area(browser, "SEND BILL TO"));

			browser.Click("Done");
			browser.Get("Default.aspx?AccountKey=2");
			row = Row(browser, "lblSendBillTo", "Ann Lee<br>C/O Robert Roe<br>PO Box 77");
			Assert.Contains("Effective 05/06/2024", Area(browser, "SEND BILL TO"));

			// After the remove postback the area shows neither the care-of line nor any remove
			// link.
			browser.PostBack("lblSendBillToRemove" + row, "OnClickSendBillToRemove");
			Assert.DoesNotContain("C/O Robert Roe", Area(browser, "SEND BILL TO"));
			Assert.DoesNotContain("OnClickSendBillToRemove", Area(browser, "SEND BILL TO"));
			browser.Click("Done");
			browser.Get("Default.aspx?AccountKey=2");
			Assert.DoesNotContain("C/O Robert Roe", Area(browser, "SEND BILL TO"));
			Assert.Contains("Ann Lee &amp; Robert Roe<br>1200 Main St", Area(browser, "SEND BILL TO"));
		}

		[Fact]
		public void SendBillCopiesToIsAddedEditedReaddressedRemovedAndSaved()
		{
			var browser = new Browser().Get("Default.aspx?AccountKey=2");
			browser.PostBack("lblSendBillCopiesToAddNew", "OnClickSendBillCopiesToAddNew");
			Assert.Contains("Send Bill Copies To", browser.Text);
			MoveRight(browser, "gridTopLeftAccountContacts", "btnMoveRight", "OnClickTopContactsMoveRight", "Ann Lee");
			// A To date before the From date is refused and the dialog stays open.
			browser.PostBack("btnSave", "OnClickSaveSendBillsToInfo", Values("ebEffective", "03/01/2024", "ebToDate", "02/01/2024", "ebCopies", "2"));
			Assert.Equal("AccountContactsSendToContacts.aspx", browser.Page);
			Assert.Contains("The To date cannot be before the From date.", browser.Text);
			browser.PostBack("btnSave", "OnClickSaveSendBillsToInfo", Values("ebEffective", "03/01/2024", "ebToDate", "12/31/2024", "ebCopies", "3"));
			Assert.Contains("Effective 03/01/2024 To 12/31/2024", Area(browser, "SEND BILL COPIES TO"));

			string row = Row(browser, "lblSendBillCopiesTo", "Ann Lee<br>1200 Main St");
			browser.PostBack("lblSendBillCopiesToEdit" + row, "OnClickSendBillCopiesToEdit");
			Assert.Equal("3", browser.Field("ebCopies"));
			// Only the To date and the copies are posted, so the effective date is kept from the
			// row being edited.
			browser.PostBack("btnSave", "OnClickSaveSendBillsToInfo", Values("ebToDate", "06/30/2025", "ebCopies", "4"));
			browser.PostBack("lblSendBillCopiesToSelectAddress" + row, "OnClickSendBillCopiesToSelectAddress");
			Assert.Contains("Select an address to receive the bill copies.", browser.Text);
			SelectAddress(browser, "PO Box 77");

			browser.Click("Done");
			browser.Get("Default.aspx?AccountKey=2");
			string area = Area(browser, "SEND BILL COPIES TO");
			Assert.Contains("Ann Lee<br>PO Box 77", area);
			Assert.Contains("Effective 03/01/2024 To 06/30/2025", area);
			Assert.Contains("(4 Copies Requested)", area);

			row = Row(browser, "lblSendBillCopiesTo", "Ann Lee<br>PO Box 77");
			browser.PostBack("lblSendBillCopiesToRemove" + row, "OnClickSendBillCopiesToRemove");
			browser.Click("Done");
			browser.Get("Default.aspx?AccountKey=2");
			Assert.DoesNotContain("Ann Lee<br>", Area(browser, "SEND BILL COPIES TO"));
		}

		[Fact]
		public void SendNoticesToIsAddedEditedReaddressedRemovedAndSaved()
		{
			var browser = new Browser().Get("Default.aspx?AccountKey=2");
			browser.PostBack("lblSendNoticesToAddNew", "OnClickSendNoticesToAddNew");
			Assert.Contains("Send Notices To", browser.Text);
			Assert.Contains("Number of Notices", browser.Text);
			MoveRight(browser, "gridTopLeftAccountContacts", "btnMoveRight", "OnClickTopContactsMoveRight", "Robert Roe");
			MoveRight(browser, "gridBottomLeftAccountContacts", "btnMoveRightBottom", "OnClickBottomContactsMoveRight", "Ann Lee");
			browser.PostBack("chkCareOf", "OnClickCareOfCheckBox", Values("chkCareOf", "on"));
			// Zero notices is refused. The same values with 2 notices are then accepted.
			browser.PostBack("btnSave", "OnClickSaveSendBillsToInfo", Values("ebEffective", "04/01/2024", "ebCopies", "0", "chkCareOf", "on"));
			Assert.Contains("Enter a number of notices of at least 1.", browser.Text);
			browser.PostBack("btnSave", "OnClickSaveSendBillsToInfo", Values("ebEffective", "04/01/2024", "ebCopies", "2", "chkCareOf", "on"));
			Assert.Contains("Robert Roe<br>C/O Ann Lee<br>1200 Main St", Area(browser, "SEND NOTICES TO"));

			string row = Row(browser, "lblSendNoticesTo", "Robert Roe<br>C/O Ann Lee");
			browser.PostBack("lblSendNoticesToEdit" + row, "OnClickSendNoticesToEdit");
			browser.PostBack("btnSave", "OnClickSaveSendBillsToInfo", Values("ebToDate", "09/30/2024", "ebCopies", "5"));
			browser.PostBack("lblSendNoticesToSelectAddress" + row, "OnClickSendNoticesToSelectAddress");
			Assert.Contains("Select an address to receive the notices.", browser.Text);
			SelectAddress(browser, "PO Box 77");

			browser.Click("Done");
			browser.Get("Default.aspx?AccountKey=2");
			string area = Area(browser, "SEND NOTICES TO");
			Assert.Contains("Robert Roe<br>C/O Ann Lee<br>PO Box 77", area);
			Assert.Contains("Effective 04/01/2024 To 09/30/2024", area);
			Assert.Contains("(5 Copies Requested)", area);

			row = Row(browser, "lblSendNoticesTo", "Robert Roe<br>C/O Ann Lee");
			browser.PostBack("lblSendNoticesToRemove" + row, "OnClickSendNoticesToRemove");
			browser.Click("Done");
			browser.Get("Default.aspx?AccountKey=2");
			Assert.DoesNotContain("C/O Ann Lee", Area(browser, "SEND NOTICES TO"));
		}

		[Fact]
		public void NamesOfABillLineAndOfAResponsiblePartyAreRearranged()
		{
			var browser = new Browser().Get("Default.aspx?AccountKey=2");
			browser.PostBack("lblSendBillToAddNew", "OnClickSendBillToAddNew");
			MoveRight(browser, "gridTopLeftAccountContacts", "btnMoveRight", "OnClickTopContactsMoveRight", "Ann Lee");
			MoveRight(browser, "gridTopLeftAccountContacts", "btnMoveRight", "OnClickTopContactsMoveRight", "Robert Roe");
			Assert.Equal("Ann Lee & Robert Roe", browser.Field("ebLine1Preview"));
			// Cancel leaves the order unchanged, and OK applies the move.
			MoveUp(browser, "btnTopRearrange", "Robert Roe", "Cancel");
			Assert.Equal("Ann Lee & Robert Roe", browser.Field("ebLine1Preview"));
			MoveUp(browser, "btnTopRearrange", "Robert Roe", "OK");
			Assert.Equal("Robert Roe & Ann Lee", browser.Field("ebLine1Preview"));
			MoveRight(browser, "gridBottomLeftAccountContacts", "btnMoveRightBottom", "OnClickBottomContactsMoveRight", "Robert Roe");
			MoveRight(browser, "gridBottomLeftAccountContacts", "btnMoveRightBottom", "OnClickBottomContactsMoveRight", "Ann Lee");
			MoveUp(browser, "btnBottomRearrange", "Ann Lee", "OK");
			Assert.Equal("Ann Lee & Robert Roe", browser.Field("ebLine2Preview"));
			browser.PostBack("btnSave", "OnClickSaveSendBillsToInfo", Values("ebEffective", "10/01/2024"));
			browser.Click("Done");
			// The same rearrangement is then done in the responsible party dialog of another
			// account.
			browser.Get("Default.aspx?AccountKey=3");
			browser.Click("Add New");
			MoveRight(browser, "gridLeftAccountContacts", "btnMoveRight", "OnClickContactsMoveRight", "David Kim");
			MoveRight(browser, "gridLeftAccountContacts", "btnMoveRight", "OnClickContactsMoveRight", "Emma Stone");
			MoveUp(browser, "btnRearrange", "Emma Stone", "OK");
			Assert.Equal("Emma Stone & David Kim", browser.Field("ebLine1Preview"));
			browser.PostBack("btnSave", "OnClickSaveResponsiblePartyInfo", Values("ebEffective", "09/01/2024"));
			browser.Click("Done");
			browser.Get("Default.aspx?AccountKey=3");
			Assert.Contains("Emma Stone &amp; David Kim</span>", Area(browser, "RESPONSIBLE PARTY"));
			browser.Get("Default.aspx?AccountKey=2");
			// The saved bill row keeps both rearranged lines in order.
			Assert.Contains("Robert Roe &amp; Ann Lee<br>Ann Lee &amp; Robert Roe<br>1200 Main St", Area(browser, "SEND BILL TO"));
		}

		/// <summary>Opens the rearrange window with the button, moves the named row up and closes the window with OK or Cancel.</summary>
		static void MoveUp(Browser browser, string button, string name, string close)
		{
			string page = browser.Page;
			// Decoding turns the quote entities back into quotes so the __doPostBack target and
			// argument can be read and replayed.
			Match click = Regex.Match(HttpUtility.HtmlDecode(browser.Html), "id=\"" + button + "\"[^>]*onclick=\"__doPostBack\\('([^']*)','([^']*)'\\)");
			Assert.True(click.Success, "No button " + button + " on " + page);
			browser.PostBack(click.Groups[1].Value, click.Groups[2].Value);
			Assert.Equal("GridRearrange.aspx", browser.Page);
			// MoveRight serves here to tick the row and press the move-up button in the rearrange
			// grid.
			MoveRight(browser, "grdRearrange", "btnMoveUp", "OnClickMoveUp", name);
			browser.Click(close);
			// Closing the window must return to the page that opened it.
			Assert.Equal(page, browser.Page);
		}

		static Dictionary<string, string> Values(params string[] pairs)
		{
			var values = new Dictionary<string, string>();
			// Unlike the other classes' Values, an odd trailing name is ignored rather than
			// throwing.
			for (int i = 0; i + 1 < pairs.Length; i += 2) values[pairs[i]] = pairs[i + 1];
			return values;
		}

		/// <summary>Ticks the grid row showing the name and clicks the move button.</summary>
		static void MoveRight(Browser browser, string grid, string button, string method, string name)
		{
			// Finds the checkbox value of the row whose next cell is exactly the name.
			// Regex.Escape keeps characters such as & literal.
			Match m = Regex.Match(GridText(browser, grid), "value=\"(\\d+)\"[^>]*/></td><td>" + Regex.Escape(name) + "<");
			Assert.True(m.Success, name + " is not in " + grid);
			browser.PostBack(button, method, Values(grid + "$sel", m.Groups[1].Value));
		}

		static void SelectAddress(Browser browser, string address)
		{
			// The address is matched at the start of the third cell. The checkbox value of that
			// row is posted as gridSelectAddress$sel.
			Match m = Regex.Match(browser.Html, "value=\"(\\d+)\"[^>]*/></td><td>[^<]*</td><td>" + Regex.Escape(address));
			Assert.True(m.Success, address + " is not offered:\n" + browser.Text);
			browser.PostBack("button1", "OnClickSaveSelectedAddress", Values("gridSelectAddress$sel", m.Groups[1].Value));
			Assert.Equal("ManageAccountContacts.aspx", browser.Page);
		}

		/// <summary>The row suffix of the summary's labels (lbl{kind}Names{row}) whose names start with the HTML given.</summary>
		static string Row(Browser browser, string kind, string html)
		{
			// The suffix may be negative. Matching from the start of the label text lets callers
			// pass just enough HTML to tell rows apart.
			Match m = Regex.Match(browser.Html, kind + "Names(-?\\d+)\"[^>]*>" + Regex.Escape(html));
			Assert.True(m.Success, "No " + kind + " row " + html + ":\n" + browser.Text);
			return m.Groups[1].Value;
		}

		static string Area(Browser browser, string title)
		{
			int start = browser.Html.IndexOf("<legend>" + title + "</legend>");
			Assert.True(start >= 0, "No area " + title + " on " + browser.Page + ":\n" + browser.Text);
			// Runs from the legend to the first closing fieldset tag after it.
			return browser.Html.Substring(start, browser.Html.IndexOf("</fieldset>", start) - start);
		}

		static string GridText(Browser browser, string grid)
		{
			// Unlike the other classes' GridText, the id must match exactly, not just end with the
			// grid name.
			int start = browser.Html.IndexOf("id=\"" + grid + "_table\"");
			return browser.Html.Substring(start, browser.Html.IndexOf("</table>", start) - start);
		}

		static string MessageBox(Browser browser)
		{
			// The message must be plain text without tags. With no box, the failed match gives an
			// empty string.
			return Regex.Match(browser.Html, "wx-msgbox\"><p>([^<]*)</p>").Groups[1].Value;
		}
	}
}
