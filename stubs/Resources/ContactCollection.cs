// Stand-in for the Resources module's contact searches (Welririx.Resources.ContactCollection and
// ContactIdentityCollection): contacts and identities of the store filtered by where-conditions on
// their field paths ("Contact.Identity.LastName", "ContactIdentity.Birthdate", ...).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Core.Data.Paging;

namespace Welririx.Resources
{
	public interface IContactCollection : IComponentCollection, IReadOnlyComponent
	{
		int MaxCollectionRecords { get; set; }
		Result Load(DBOperativeCollection p_where);
		Result GetContacts(DBOperativeCollection p_where, ArrayList p_alExcludedIdentityKeys, out DataSetPager p_dsResults);
	}

	public interface IContactIdentityCollection : IComponentCollection, IReadOnlyComponent
	{
		int MaxRecords { get; set; }
		Result Load(DBOperativeCollection p_where);
		Result GetContactIds(ArrayList p_alIdentityKeys);
	}

	/// <summary>Contacts (each with its identity) ordered by key; Load() without conditions gives them all.</summary>
	[Serializable]
	public class ContactCollection : ComponentCollection<IContact>, IContactCollection
	{
		DBOperativeCollection m_where;

		public Result Load(DBOperativeCollection p_where)
		{
			m_where = p_where;
			try { return Load(); }
			finally { m_where = null; }
		}

		protected override IEnumerable<IContact> LoadItems()
		{
			List<IContact> l_contacts = Find(m_where, null);
			if (MaxCollectionRecords > 0 && l_contacts.Count > MaxCollectionRecords)
				l_contacts.RemoveRange(MaxCollectionRecords, l_contacts.Count - MaxCollectionRecords);
			return l_contacts;
		}

		/// <summary>
		/// The contacts that meet the conditions, leaving out those of the excluded identities and
		/// expired ones, as one table: CNTCTKEY, NAMELAST, NAMEFIRST, ADDR1, CITY, STATE, Zip, DAYPHN, IDKEY.
		/// </summary>
		public Result GetContacts(DBOperativeCollection p_where, ArrayList p_alExcludedIdentityKeys, out DataSetPager p_dsResults)
		{
			p_dsResults = new DataSetPager();
			DataTable l_table = p_dsResults.Tables.Add("Contacts");
			foreach (string l_sColumn in new[] { "CNTCTKEY", "NAMELAST", "NAMEFIRST", "ADDR1", "CITY", "STATE", "Zip", "DAYPHN", "IDKEY" })
				l_table.Columns.Add(l_sColumn, typeof(string));
			DateTime l_dToday = ServerApplication.GetDateToday();
			int l_iMax = ServerApplication.SysConfig.MaximumUnPagedLookups;
			foreach (IContact l_objContact in Find(p_where, p_alExcludedIdentityKeys))
			{
				Contact l_objStored = (Contact)l_objContact;
				ContactIdentity l_objIdentity = (ContactIdentity)l_objContact.Identity;
				if (Expired(l_objStored.ExpireDate, l_dToday) || Expired(l_objIdentity.ExpireDate, l_dToday)) continue;
				if (l_table.Rows.Count >= l_iMax) break;
				l_table.Rows.Add(new object[] { l_objContact.ContactKey, l_objIdentity.LastName, l_objIdentity.FirstName,
					l_objContact.AddressLine1, l_objContact.City, l_objContact.State, l_objContact.PostalCode,
					l_objContact.DayPhone, l_objIdentity.IdentityKey });
			}
			Result l_result = Result.Success;
			l_result.IsNoDataFound = l_table.Rows.Count == 0;
			return l_result;
		}

		static bool Expired(DateTime p_dExpireDate, DateTime p_dToday)
		{
			return p_dExpireDate != NullDefault.DateTimeDefault && p_dExpireDate.Date < p_dToday.Date;
		}

		/// <summary>Every stored contact that meets the conditions and is not of an excluded identity.</summary>
		static List<IContact> Find(DBOperativeCollection p_where, IEnumerable p_excludedIdentityKeys)
		{
			Dictionary<int, ContactIdentity> l_identities = new Dictionary<int, ContactIdentity>();
			foreach (DataRow l_row in DataStore.AllRows(ContactIdentity.TableName))
			{
				ContactIdentity l_objIdentity = new ContactIdentity();
				l_objIdentity.Fill(l_row);
				l_identities[l_objIdentity.IdentityKey] = l_objIdentity;
			}
			List<IContact> l_contacts = new List<IContact>();
			foreach (DataRow l_row in DataStore.AllRows(Contact.TableName))
			{
				Contact l_objContact = new Contact();
				l_objContact.Fill(l_row);
				ContactIdentity l_objIdentity;
				if (l_identities.TryGetValue(DataStore.GetInt(l_row, ContactIdentity.KeyColumn), out l_objIdentity))
					l_objContact.Identity.CopyFrom(l_objIdentity);
				else
					l_objContact.Identity.IdentityKey = DataStore.GetInt(l_row, ContactIdentity.KeyColumn);
				if (ResourcesStore.ListContains(p_excludedIdentityKeys, l_objContact.Identity.IdentityKey)) continue;
				if (p_where != null && !p_where.Matches(p => ResourcesStore.Resolve(l_objContact, "Contact", p))) continue;
				l_contacts.Add(l_objContact);
			}
			l_contacts.Sort((a, b) => a.ContactKey.CompareTo(b.ContactKey));
			return l_contacts;
		}
	}

	/// <summary>Contact identities ordered by key.</summary>
	[Serializable]
	public class ContactIdentityCollection : ComponentCollection<IContactIdentity>, IContactIdentityCollection
	{
		DBOperativeCollection m_where;

		public Result Load(DBOperativeCollection p_where)
		{
			m_where = p_where;
			try
			{
				Result l_result = Load();
				l_result.IsNoDataFound = Count == 0;
				return l_result;
			}
			finally { m_where = null; }
		}

		protected override IEnumerable<IContactIdentity> LoadItems()
		{
			List<IContactIdentity> l_identities = new List<IContactIdentity>();
			foreach (DataRow l_row in DataStore.AllRows(ContactIdentity.TableName))
			{
				ContactIdentity l_objIdentity = new ContactIdentity();
				l_objIdentity.Fill(l_row);
				if (m_where != null && !m_where.Matches(p => ResourcesStore.Resolve(l_objIdentity, "ContactIdentity", p))) continue;
				l_identities.Add(l_objIdentity);
			}
			l_identities.Sort((a, b) => a.IdentityKey.CompareTo(b.IdentityKey));
			int l_iMax = MaxRecords > 0 ? MaxRecords : MaxCollectionRecords;
			if (l_iMax > 0 && l_identities.Count > l_iMax) l_identities.RemoveRange(l_iMax, l_identities.Count - l_iMax);
			return l_identities;
		}

		/// <summary>
		/// Loads the identities of the keys, once each and in the order of the list; none found gives
		/// success with IsNoDataFound.
		/// </summary>
		public Result GetContactIds(ArrayList p_alIdentityKeys)
		{
			Clear();
			List<int> l_loaded = new List<int>();
			foreach (object l_objKey in p_alIdentityKeys ?? new ArrayList())
			{
				int l_iKey = Converter.CastToInt(l_objKey);
				if (l_loaded.Contains(l_iKey)) continue;
				ContactIdentity l_objIdentity = new ContactIdentity { IdentityKey = l_iKey, CurrentUser = CurrentUser };
				Result l_load = l_objIdentity.LoadByKey();
				if (!l_load.IsSuccess) return l_load;
				if (l_load.IsNoDataFound) continue;
				l_loaded.Add(l_iKey);
				Add(l_objIdentity);
			}
			Result l_result = Result.Success;
			l_result.IsNoDataFound = Count == 0;
			return l_result;
		}
	}
}
