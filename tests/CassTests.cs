/*
 * Calls the address certification helper directly on a contact. The primary address certifies. A
 * seasonal address with no city, an unknown state code and a four-digit postal code fails, and one
 * message names all three problems.
 */
using Welririx.Resources;
using Xunit;

namespace Welririx.Billing.Tests
{
	/// <summary>Address certification: it does not run in the program (the licence is refused), so it is called directly.</summary>
	public class CassTests
	{
		[Fact]
		public void ValidAddressIsCertifiedAndInvalidOneGetsAReadableFailure()
		{
			var helper = new CASSHelper(new CASSSetup());
			var contact = new Contact { AddressLine1 = "45 Oak Ave", City = "Springfield", State = "IL", PostalCode = "62702" };
			Assert.True(helper.ValidateContact(contact, "Contact").IsSuccess);

			// The seasonal city is never set, so the failure must report it next to the state and
			// ZIP problems.
			contact.SeasonalAddressLine1 = "88 Gulf Shore Blvd";
			contact.SeasonalState = "XX";
			contact.SeasonalPostalCode = "3410";
			var result = helper.ValidateContact(contact, "Seasonal");
			Assert.False(result.IsSuccess);
			Assert.Contains("seasonal address could not be certified", result.Message);
			Assert.Contains("the city is missing", result.Message);
			Assert.Contains("'XX' is not a state code", result.Message);
			Assert.Contains("'3410' is not a ZIP code", result.Message);
		}
	}
}
