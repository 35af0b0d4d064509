// Stand-in for the Resources module's postal address (Welririx.Resources.Address): a service
// address of the Address table, shown as one line or as its parts.
using System;
using System.Collections.Generic;
using System.Data;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Business;

namespace Welririx.Resources
{
	public interface IAddress : IComponent
	{
		int AddressKey { get; set; }
		string AddressLine1 { get; }
		string AddressLine2 { get; }
		string City { get; }
		string State { get; }
		string PostalCode { get; }
		string Country { get; }
		Result LoadByKey();
		Result AsString(ref string p_sText);
		Result AsStringList(out IList<string> p_lines);
	}

	[Serializable]
	public class Address : Component, IAddress
	{
		internal const string TableName = "Address";
		internal const string KeyColumn = "AddressKey";

		string m_sAddressLine1 = "", m_sAddressLine2 = "", m_sCity = "", m_sState = "", m_sPostalCode = "", m_sCountry = "";

		public int AddressKey { get; set; }
		public string AddressLine1 { get { return m_sAddressLine1; } set { m_sAddressLine1 = value ?? ""; } }
		public string AddressLine2 { get { return m_sAddressLine2; } set { m_sAddressLine2 = value ?? ""; } }
		public string City { get { return m_sCity; } set { m_sCity = value ?? ""; } }
		public string State { get { return m_sState; } set { m_sState = value ?? ""; } }
		public string PostalCode { get { return m_sPostalCode; } set { m_sPostalCode = value ?? ""; } }
		public string Country { get { return m_sCountry; } set { m_sCountry = value ?? ""; } }

		/// <summary>Loads the address of AddressKey; no row gives success with IsNoDataFound and empty parts.</summary>
		public Result LoadByKey()
		{
			DataRow l_row = DataStore.FindByKey(TableName, KeyColumn, AddressKey);
			if (l_row == null)
			{
				AddressLine1 = AddressLine2 = City = State = PostalCode = Country = "";
				return NotFound();
			}
			AddressLine1 = DataStore.GetString(l_row, "AddressLine1");
			AddressLine2 = DataStore.GetString(l_row, "AddressLine2");
			City = DataStore.GetString(l_row, "City");
			State = DataStore.GetString(l_row, "State");
			PostalCode = DataStore.GetString(l_row, "PostalCode");
			Country = DataStore.GetString(l_row, "Country");
			return Result.Success;
		}

		/// <summary>The address on one line: "line 1, line 2, city, state postal code".</summary>
		public Result AsString(ref string p_sText)
		{
			p_sText = Format(AddressLine1, AddressLine2, City, State, PostalCode);
			return Result.Success;
		}

		/// <summary>The parts [line 1, city, state, postal code], as the service-address comparisons read them.</summary>
		public Result AsStringList(out IList<string> p_lines)
		{
			p_lines = new List<string> { AddressLine1.Trim(), City.Trim(), State.Trim(), PostalCode.Trim() };
			return Result.Success;
		}

		/// <summary>Joins the non-empty parts of an address into one line.</summary>
		internal static string Format(string p_sLine1, string p_sLine2, string p_sCity, string p_sState, string p_sPostalCode)
		{
			List<string> l_parts = new List<string>();
			foreach (string l_sPart in new[] { p_sLine1, p_sLine2, p_sCity })
				if ((l_sPart ?? "").Trim().Length > 0) l_parts.Add(l_sPart.Trim());
			string l_sStateZip = ((p_sState ?? "").Trim() + " " + (p_sPostalCode ?? "").Trim()).Trim();
			if (l_sStateZip.Length > 0) l_parts.Add(l_sStateZip);
			return string.Join(", ", l_parts.ToArray());
		}
	}
}
