// Stand-in for the Resources module's contact (Welririx.Resources.Contact): one address (with an
// optional seasonal address) and phones of a contact identity, stored in the Contact table. Saving
// refuses to create a second contact of the same identity at the same address and reports the
// existing one as a duplicate instead.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Business;

namespace Welririx.Resources
{
	public interface IContact : IComponent
	{
		int ContactKey { get; set; }
		IContactIdentity Identity { get; }
		string AddressLine1 { get; set; }
		string AddressLine2 { get; set; }
		string City { get; set; }
		string State { get; set; }
		string PostalCode { get; set; }
		string Country { get; set; }
		string SeasonalAddressLine1 { get; set; }
		string SeasonalAddressLine2 { get; set; }
		string SeasonalCity { get; set; }
		string SeasonalState { get; set; }
		string SeasonalPostalCode { get; set; }
		string SeasonalCountry { get; set; }
		DateTime SeasonalEffectiveFrom { get; set; }
		DateTime SeasonalEffectiveTo { get; set; }
		string DayPhone { get; set; }
		string EveningPhone { get; set; }
		string EMailAddress { get; set; }
		Result LoadByKey();
		Result Clear();
		Result CopyFrom(IContact p_objSource);
		Result PopulateAddressFields(IAddress p_objAddress);
		string GetAddressString();
		Result AddContactDetails(ArrayList p_alMailingAddress, bool p_bIdentityExists, out bool p_bIsDuplicate, out int p_iContactKey);
		Result SaveValidContact(string p_sServiceAddressSaved, ref bool p_bIsDuplicate, ref int p_iContactKey);
		Result updateContactInfo();
	}

	/// <summary>The form of SaveValidContact that the callers without a starting value use.</summary>
	public static class ContactExtensions
	{
		public static Result SaveValidContact(this IContact p_objContact, string p_sServiceAddressSaved, out bool p_bIsDuplicate, out int p_iContactKey)
		{
			p_bIsDuplicate = false;
			p_iContactKey = NullDefault.IntDefault;
			return p_objContact.SaveValidContact(p_sServiceAddressSaved, ref p_bIsDuplicate, ref p_iContactKey);
		}
	}

	[Serializable]
	public class Contact : Component, IContact
	{
		internal const string TableName = "Contact";
		internal const string KeyColumn = "ContactKey";

		readonly ContactIdentity m_objIdentity = new ContactIdentity();
		string m_sAddressLine1 = "", m_sAddressLine2 = "", m_sCity = "", m_sState = "", m_sPostalCode = "", m_sCountry = "";
		string m_sSeasonalAddressLine1 = "", m_sSeasonalAddressLine2 = "", m_sSeasonalCity = "", m_sSeasonalState = "";
		string m_sSeasonalPostalCode = "", m_sSeasonalCountry = "";
		string m_sDayPhone = "", m_sEveningPhone = "", m_sEMailAddress = "", m_sServiceAddress = "", m_sComments = "";

		public Contact()
		{
			SeasonalEffectiveFrom = NullDefault.DateTimeDefault;
			SeasonalEffectiveTo = NullDefault.DateTimeDefault;
			ExpireDate = NullDefault.DateTimeDefault;
		}

		public int ContactKey { get; set; }
		public IContactIdentity Identity { get { return m_objIdentity; } }
		public string AddressLine1 { get { return m_sAddressLine1; } set { m_sAddressLine1 = value ?? ""; } }
		public string AddressLine2 { get { return m_sAddressLine2; } set { m_sAddressLine2 = value ?? ""; } }
		public string City { get { return m_sCity; } set { m_sCity = value ?? ""; } }
		public string State { get { return m_sState; } set { m_sState = value ?? ""; } }
		public string PostalCode { get { return m_sPostalCode; } set { m_sPostalCode = value ?? ""; } }
		public string Country { get { return m_sCountry; } set { m_sCountry = value ?? ""; } }
		public string SeasonalAddressLine1 { get { return m_sSeasonalAddressLine1; } set { m_sSeasonalAddressLine1 = value ?? ""; } }
		public string SeasonalAddressLine2 { get { return m_sSeasonalAddressLine2; } set { m_sSeasonalAddressLine2 = value ?? ""; } }
		public string SeasonalCity { get { return m_sSeasonalCity; } set { m_sSeasonalCity = value ?? ""; } }
		public string SeasonalState { get { return m_sSeasonalState; } set { m_sSeasonalState = value ?? ""; } }
		public string SeasonalPostalCode { get { return m_sSeasonalPostalCode; } set { m_sSeasonalPostalCode = value ?? ""; } }
		public string SeasonalCountry { get { return m_sSeasonalCountry; } set { m_sSeasonalCountry = value ?? ""; } }
		public DateTime SeasonalEffectiveFrom { get; set; }
		public DateTime SeasonalEffectiveTo { get; set; }
		public string DayPhone { get { return m_sDayPhone; } set { m_sDayPhone = value ?? ""; } }
		public string EveningPhone { get { return m_sEveningPhone; } set { m_sEveningPhone = value ?? ""; } }
		public string EMailAddress { get { return m_sEMailAddress; } set { m_sEMailAddress = value ?? ""; } }
		public string Comments { get { return m_sComments; } set { m_sComments = value ?? ""; } }
		/// <summary>The day the contact stops being offered in searches (DateTimeDefault = never).</summary>
		public DateTime ExpireDate { get; set; }

		/// <summary>Loads the contact of ContactKey and its identity; no row gives success with IsNoDataFound.</summary>
		public Result LoadByKey()
		{
			DataRow l_row = DataStore.FindByKey(TableName, KeyColumn, ContactKey);
			if (l_row == null) return NotFound();
			Fill(l_row);
			m_objIdentity.IdentityKey = DataStore.GetInt(l_row, ContactIdentity.KeyColumn);
			Result l_result = m_objIdentity.LoadByKey();
			// A contact whose identity row is missing still loads; only the contact was asked for.
			l_result.IsNoDataFound = false;
			return l_result;
		}

		internal void Fill(DataRow p_row)
		{
			ContactKey = DataStore.GetInt(p_row, KeyColumn);
			AddressLine1 = DataStore.GetString(p_row, "AddressLine1");
			AddressLine2 = DataStore.GetString(p_row, "AddressLine2");
			City = DataStore.GetString(p_row, "City");
			State = DataStore.GetString(p_row, "State");
			PostalCode = DataStore.GetString(p_row, "PostalCode");
			Country = DataStore.GetString(p_row, "Country");
			SeasonalAddressLine1 = DataStore.GetString(p_row, "SeasonalAddressLine1");
			SeasonalAddressLine2 = DataStore.GetString(p_row, "SeasonalAddressLine2");
			SeasonalCity = DataStore.GetString(p_row, "SeasonalCity");
			SeasonalState = DataStore.GetString(p_row, "SeasonalState");
			SeasonalPostalCode = DataStore.GetString(p_row, "SeasonalPostalCode");
			SeasonalCountry = DataStore.GetString(p_row, "SeasonalCountry");
			SeasonalEffectiveFrom = DataStore.GetDate(p_row, "SeasonalEffectiveFrom");
			SeasonalEffectiveTo = DataStore.GetDate(p_row, "SeasonalEffectiveTo");
			DayPhone = DataStore.GetString(p_row, "DayPhone");
			EveningPhone = DataStore.GetString(p_row, "EveningPhone");
			EMailAddress = DataStore.GetString(p_row, "EMailAddress");
			ExpireDate = DataStore.GetDate(p_row, "ExpireDate");
			m_sServiceAddress = DataStore.GetString(p_row, "ServiceAddress");
			Comments = DataStore.GetString(p_row, "Comments");
		}

		/// <summary>Empties the contact and its identity.</summary>
		public Result Clear()
		{
			ContactKey = NullDefault.IntDefault;
			AddressLine1 = AddressLine2 = City = State = PostalCode = Country = "";
			SeasonalAddressLine1 = SeasonalAddressLine2 = SeasonalCity = SeasonalState = SeasonalPostalCode = SeasonalCountry = "";
			SeasonalEffectiveFrom = SeasonalEffectiveTo = NullDefault.DateTimeDefault;
			DayPhone = EveningPhone = EMailAddress = m_sServiceAddress = Comments = "";
			ExpireDate = NullDefault.DateTimeDefault;
			return m_objIdentity.Clear();
		}

		/// <summary>Takes over every value of another contact, its identity included.</summary>
		public Result CopyFrom(IContact p_objSource)
		{
			if (p_objSource == null) return Failure("No contact to copy from.");
			ContactKey = p_objSource.ContactKey;
			AddressLine1 = p_objSource.AddressLine1;
			AddressLine2 = p_objSource.AddressLine2;
			City = p_objSource.City;
			State = p_objSource.State;
			PostalCode = p_objSource.PostalCode;
			Country = p_objSource.Country;
			SeasonalAddressLine1 = p_objSource.SeasonalAddressLine1;
			SeasonalAddressLine2 = p_objSource.SeasonalAddressLine2;
			SeasonalCity = p_objSource.SeasonalCity;
			SeasonalState = p_objSource.SeasonalState;
			SeasonalPostalCode = p_objSource.SeasonalPostalCode;
			SeasonalCountry = p_objSource.SeasonalCountry;
			SeasonalEffectiveFrom = p_objSource.SeasonalEffectiveFrom;
			SeasonalEffectiveTo = p_objSource.SeasonalEffectiveTo;
			DayPhone = p_objSource.DayPhone;
			EveningPhone = p_objSource.EveningPhone;
			EMailAddress = p_objSource.EMailAddress;
			Contact l_objSource = p_objSource as Contact;
			ExpireDate = l_objSource != null ? l_objSource.ExpireDate : NullDefault.DateTimeDefault;
			m_sServiceAddress = l_objSource != null ? l_objSource.m_sServiceAddress : "";
			Comments = l_objSource != null ? l_objSource.Comments : "";
			return m_objIdentity.CopyFrom(p_objSource.Identity);
		}

		/// <summary>Sets the contact's address to the parts of a (service) address.</summary>
		public Result PopulateAddressFields(IAddress p_objAddress)
		{
			if (p_objAddress == null) return Failure("No address to take the contact address from.");
			AddressLine1 = p_objAddress.AddressLine1;
			AddressLine2 = p_objAddress.AddressLine2;
			City = p_objAddress.City;
			State = p_objAddress.State;
			PostalCode = p_objAddress.PostalCode;
			Country = p_objAddress.Country;
			return Result.Success;
		}

		/// <summary>The contact's address on one line.</summary>
		public string GetAddressString()
		{
			return Address.Format(AddressLine1, AddressLine2, City, State, PostalCode);
		}

		/// <summary>
		/// Stores a new contact: its identity too when that does not exist yet. When the identity
		/// already has a contact at this address, nothing is stored and that contact's key comes back
		/// as a duplicate. A non-empty mailing (service) address list means the entered address is not
		/// the service address.
		/// </summary>
		public Result AddContactDetails(ArrayList p_alMailingAddress, bool p_bIdentityExists, out bool p_bIsDuplicate, out int p_iContactKey)
		{
			p_bIsDuplicate = false;
			p_iContactKey = ContactKey;
			Result l_result = Result.Success;
			if (!p_bIdentityExists || Identity.IdentityKey <= 1)
			{
				l_result += Identity.AddContactIdentity();
				if (!l_result.IsSuccess) return l_result;
			}
			else
			{
				int l_iDuplicateKey = FindDuplicate();
				if (l_iDuplicateKey > 1)
				{
					p_bIsDuplicate = true;
					p_iContactKey = l_iDuplicateKey;
					return l_result;
				}
			}
			m_sServiceAddress = p_alMailingAddress != null && p_alMailingAddress.Count > 0 ? "N" : "Y";
			ContactKey = DataStore.Insert(TableName, KeyColumn, Values());
			p_iContactKey = ContactKey;
			return l_result;
		}

		/// <summary>
		/// Saves the contact after a duplicate check: when another contact of the same identity has
		/// this address, nothing is saved and its key comes back with the duplicate flag. Otherwise a
		/// stored contact is updated, a new one is added (with its identity when that is new), and
		/// the saved key comes back. The flag "Y"/"N" records whether the address is the service
		/// address.
		/// </summary>
		public Result SaveValidContact(string p_sServiceAddressSaved, ref bool p_bIsDuplicate, ref int p_iContactKey)
		{
			p_bIsDuplicate = false;
			Result l_result = Result.Success;
			if (Identity.IdentityKey <= 1)
			{
				l_result += Identity.AddContactIdentity();
				if (!l_result.IsSuccess) return l_result;
			}
			int l_iDuplicateKey = FindDuplicate();
			if (l_iDuplicateKey > 1)
			{
				p_bIsDuplicate = true;
				p_iContactKey = l_iDuplicateKey;
				return l_result;
			}
			m_sServiceAddress = (p_sServiceAddressSaved ?? "").Trim().ToUpperInvariant() == "Y" ? "Y" : "N";
			if (!DataStore.Update(TableName, KeyColumn, ContactKey, Values()))
				ContactKey = DataStore.Insert(TableName, KeyColumn, Values());
			p_iContactKey = ContactKey;
			return l_result;
		}

		/// <summary>Writes the contact's values into its stored row, without a duplicate check.</summary>
		public Result updateContactInfo()
		{
			if (!DataStore.Update(TableName, KeyColumn, ContactKey, Values()))
				return Failure("Contact " + ContactKey + " does not exist.");
			return Result.Success;
		}

		/// <summary>The key of another contact of the same identity at the same address, or 0.</summary>
		int FindDuplicate()
		{
			foreach (DataRow l_row in DataStore.AllRows(TableName))
			{
				int l_iKey = DataStore.GetInt(l_row, KeyColumn);
				if (l_iKey == ContactKey || DataStore.GetInt(l_row, ContactIdentity.KeyColumn) != Identity.IdentityKey) continue;
				if (ResourcesStore.Same(DataStore.GetString(l_row, "AddressLine1"), AddressLine1)
					&& ResourcesStore.Same(DataStore.GetString(l_row, "AddressLine2"), AddressLine2)
					&& ResourcesStore.Same(DataStore.GetString(l_row, "City"), City)
					&& ResourcesStore.Same(DataStore.GetString(l_row, "State"), State)
					&& ResourcesStore.Same(DataStore.GetString(l_row, "PostalCode"), PostalCode)
					&& ResourcesStore.Same(DataStore.GetString(l_row, "Country"), Country))
					return l_iKey;
			}
			return NullDefault.IntDefault;
		}

		Dictionary<string, object> Values()
		{
			return new Dictionary<string, object>
			{
				{ ContactIdentity.KeyColumn, Identity.IdentityKey },
				{ "AddressLine1", AddressLine1.Trim() }, { "AddressLine2", AddressLine2.Trim() }, { "City", City.Trim() },
				{ "State", State.Trim() }, { "PostalCode", PostalCode.Trim() }, { "Country", Country.Trim() },
				{ "SeasonalAddressLine1", SeasonalAddressLine1.Trim() }, { "SeasonalAddressLine2", SeasonalAddressLine2.Trim() },
				{ "SeasonalCity", SeasonalCity.Trim() }, { "SeasonalState", SeasonalState.Trim() },
				{ "SeasonalPostalCode", SeasonalPostalCode.Trim() }, { "SeasonalCountry", SeasonalCountry.Trim() },
				{ "SeasonalEffectiveFrom", SeasonalEffectiveFrom }, { "SeasonalEffectiveTo", SeasonalEffectiveTo },
				{ "DayPhone", DayPhone.Trim() }, { "EveningPhone", EveningPhone.Trim() }, { "EMailAddress", EMailAddress.Trim() },
				{ "ExpireDate", ExpireDate }, { "ServiceAddress", m_sServiceAddress }, { "Comments", Comments }
			};
		}
	}
}
