using System;
using System.Collections.Generic;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Billing
{
	/// <summary>The entitlement records of a contact identity.</summary>
	public interface IEntitlementContactCollection : IComponentCollection
	{
		IEntitlementContact this[int p_iIndex] { get; }

		/// <summary>Loads the entitlements of the identity, the latest first; success also when there are none.</summary>
		Result LoadEntitlementContacts(int p_iIdentityKey);

		/// <summary>
		/// Loads the entitlements of the identity when it is already entitled (entitlement percentage
		/// above 0) on an account other than the given one; success with IsNoDataFound otherwise.
		/// This is what a type that does not allow multiple accounts refuses.
		/// </summary>
		Result GetEntitlementByContactID(int p_iAccountKey, int p_iIdentityKey);
	}

	[Serializable]
	public class EntitlementContactCollection : ComponentCollection<IEntitlementContact>, IEntitlementContactCollection
	{
		public Result LoadEntitlementContacts(int p_iIdentityKey)
		{
			Clear();
			if (p_iIdentityKey > 0)
			{
				List<DataRow> l_rows;
				lock (DataStore.SyncRoot)
					l_rows = DataStore.Rows(EntitlementContact.TableName, "IdentityKey", p_iIdentityKey);
				foreach (DataRow l_row in l_rows)
				{
					EntitlementContact l_objEntitlement = new EntitlementContact();
					l_objEntitlement.CurrentUser = CurrentUser;
					l_objEntitlement.LoadFrom(l_row);
					Add(l_objEntitlement);
				}
			}
			return SetOrderBy("EntitlementContactKey", OrderByDirection.Descending);
		}

		public Result GetEntitlementByContactID(int p_iAccountKey, int p_iIdentityKey)
		{
			Result res = Result.Success;
			res += LoadEntitlementContacts(p_iIdentityKey);
			if (res.IsSuccess && (Count == 0 || !IsEntitledOnOtherAccount(p_iAccountKey, p_iIdentityKey)))
			{
				Clear();
				res += NotFound();
			}
			return res;
		}

		/// <summary>
		/// True when a contact of the identity is on another account with an entitlement percentage
		/// above 0 (tables AccountContact: AccountKey, ContactKey, IdentityKey, EntitlementPercentage;
		/// Contact: ContactKey, IdentityKey).
		/// </summary>
		static bool IsEntitledOnOtherAccount(int p_iAccountKey, int p_iIdentityKey)
		{
			lock (DataStore.SyncRoot)
			{
				HashSet<string> l_contactKeys = new HashSet<string>();
				foreach (DataRow l_contact in DataStore.Rows("Contact", "IdentityKey", p_iIdentityKey))
					l_contactKeys.Add(Converter.CastToString(DataStore.Get(l_contact, "ContactKey")));

				foreach (DataRow l_accountContact in DataStore.AllRows("AccountContact"))
				{
					if (Converter.CastToInt(DataStore.Get(l_accountContact, "IdentityKey")) != p_iIdentityKey
						&& !l_contactKeys.Contains(Converter.CastToString(DataStore.Get(l_accountContact, "ContactKey"))))
						continue;
					if (Converter.CastToInt(DataStore.Get(l_accountContact, "AccountKey")) == p_iAccountKey)
						continue;
					if (Converter.CastToDouble(DataStore.Get(l_accountContact, "EntitlementPercentage")) > 0)
						return true;
				}
			}
			return false;
		}
	}
}
