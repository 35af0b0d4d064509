// Stand-in for the product's address-certification (CASS) helper: it checks that a contact's regular
// or seasonal address is complete and well formed (street, city, a US state code, a ZIP or ZIP+4).
// The applets reach it only behind the "CASS Certification" licence check, which the stand-in user
// never passes.
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Welririx.Core;

namespace Welririx.Resources
{
	/// <summary>Settings of the certification.</summary>
	public class CASSSetup
	{
		public CASSSetup() { }
	}

	public class CASSHelper
	{
		static readonly HashSet<string> States = new HashSet<string>((
			"AL AK AZ AR CA CO CT DE DC FL GA HI ID IL IN IA KS KY LA ME MD MA MI MN MS MO MT NE NV NH NJ NM NY NC ND OH OK OR PA "
			+ "RI SC SD TN TX UT VT VA WA WV WI WY PR GU VI AS MP").Split(' '));

		public CASSHelper(CASSSetup setup) { Setup = setup; }

		public CASSSetup Setup { get; private set; }

		/// <summary>Checks the "Contact" (regular) or "Seasonal" address of the contact.</summary>
		public Result ValidateContact(IContact contact, string addressKind)
		{
			bool seasonal = string.Equals(addressKind, "Seasonal", StringComparison.OrdinalIgnoreCase);
			string line1 = seasonal ? contact.SeasonalAddressLine1 : contact.AddressLine1;
			string city = seasonal ? contact.SeasonalCity : contact.City;
			string state = (seasonal ? contact.SeasonalState : contact.State).Trim().ToUpperInvariant();
			string zip = (seasonal ? contact.SeasonalPostalCode : contact.PostalCode).Trim();
			var problems = new List<string>();
			if (line1.Trim().Length == 0) problems.Add("the street address is missing");
			if (city.Trim().Length == 0) problems.Add("the city is missing");
			if (!States.Contains(state)) problems.Add("'" + state + "' is not a state code");
			if (!Regex.IsMatch(zip, @"^\d{5}(-?\d{4})?$")) problems.Add("'" + zip + "' is not a ZIP code");
			if (problems.Count == 0) return Result.Success;
			return new Result(this, 1, ResultSeverity.Error,
				"The " + (seasonal ? "seasonal" : "contact") + " address could not be certified: " + string.Join(", ", problems) + ".");
		}
	}
}
