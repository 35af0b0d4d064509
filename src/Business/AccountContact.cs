/*
 * Models one contact of an account and the account's list of them.
 * AccountContactCollection.LoadItems reads the account's stored rows and builds an AccountContact
 * for each one through Fill, which also loads the linked contact and its identity. It then orders
 * them by key. Account's save step calls Save on each member, which deletes, updates or inserts
 * the row built by Values according to Action. Delete instead removes the stored row at once.
 * SetProperty lets screens set any writable public property by its name as text. The contact and
 * capacity objects live as long as their account contact, so Fill and Clear change them in place.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Reflection;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Resources;

namespace Welririx.Billing
{
	/// <summary>
	/// A contact of an account: which contact (address of an identity) it is, in what capacity and
	/// from when to when (a CapacityToDateTime of DateTimeDefault is open-ended), and the contact's
	/// entitlement share and rebate formula values on this account.
	/// </summary>
	public interface IAccountContact : IComponent
	{
		int AccountContactKey { get; set; }
		IAccount Account { get; }
		IContact Contact { get; }
		/// <summary>The identity of the contact (the same object as Contact.Identity).</summary>
		IContactIdentity Identity { get; }
		ContactCapacity Capacity { get; }
		DateTime CapacityFromDateTime { get; set; }
		DateTime CapacityToDateTime { get; set; }
		int EntitlementPercentage { get; set; }
		double EntitlementValue1 { get; set; }
		double EntitlementValue2 { get; set; }
		double EntitlementValue3 { get; set; }
		double EntitlementValue4 { get; set; }
		double EntitlementValue5 { get; set; }
		double EntitlementValue6 { get; set; }
		double EntitlementValue7 { get; set; }
		double EntitlementValue8 { get; set; }
		/// <summary>What the account's save step does with this contact.</summary>
		AccountContactMode Action { get; set; }
		/// <summary>Sets a property named by text (case ignored), converting the value to its type.</summary>
		Result SetProperty(string p_sPropertyName, object p_objValue);
		/// <summary>Deletes the stored account contact at once.</summary>
		Result Delete();
		/// <summary>Empties the account contact, its contact and identity included.</summary>
		Result Clear();
	}

	/// <summary>The capacity in which a contact is on an account (owner, tenant, ...), by code.</summary>
	[Serializable]
	public class ContactCapacity
	{
		string m_sCode = NullDefault.StringDefault;
		public string Code { get { return m_sCode; } set { m_sCode = value ?? NullDefault.StringDefault; } }
	}

	[Serializable]
	public class AccountContact : Component, IAccountContact
	{
		internal const string TableName = "AccountContact";
		internal const string KeyColumn = "AccountContactKey";

		/// <summary>
		/// The contact is owned and never replaced. Identity returns this contact's identity, so
		/// loading the contact also fills Identity.
		/// </summary>
		readonly Contact m_objContact = new Contact();
		readonly ContactCapacity m_objCapacity = new ContactCapacity();
		/// <summary>
		/// Created on first read of Account. Fill and Save set only its AccountKey; nothing else of
		/// the account is loaded here.
		/// </summary>
		Account m_objAccount;

		public AccountContact()
		{
			CapacityFromDateTime = NullDefault.DateTimeDefault;
			CapacityToDateTime = NullDefault.DateTimeDefault;
			// A new account contact starts as Unchanged, so Save writes nothing for it until a
			// screen sets an insert, update or delete mode.
			Action = AccountContactMode.Unchanged;
		}

		public int AccountContactKey { get; set; }
		public IAccount Account
		{
			get
			{
				if (m_objAccount == null) m_objAccount = new Account { CurrentUser = CurrentUser };
				return m_objAccount;
			}
		}
		public IContact Contact { get { return m_objContact; } }
		public IContactIdentity Identity { get { return m_objContact.Identity; } }
		public ContactCapacity Capacity { get { return m_objCapacity; } }
		public DateTime CapacityFromDateTime { get; set; }
		public DateTime CapacityToDateTime { get; set; }
		public int EntitlementPercentage { get; set; }
		public double EntitlementValue1 { get; set; }
		public double EntitlementValue2 { get; set; }
		public double EntitlementValue3 { get; set; }
		public double EntitlementValue4 { get; set; }
		public double EntitlementValue5 { get; set; }
		public double EntitlementValue6 { get; set; }
		public double EntitlementValue7 { get; set; }
		public double EntitlementValue8 { get; set; }
		public AccountContactMode Action { get; set; }

		public Result SetProperty(string p_sPropertyName, object p_objValue)
		{
			// The lookup ignores case and covers only public instance properties. A name such as
			// "entitlementvalue3" sets EntitlementValue3, while Account, Contact, Identity and
			// Capacity are refused because they have no setter.
			PropertyInfo l_prop = GetType().GetProperty(p_sPropertyName ?? NullDefault.StringDefault,
				BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
			if (l_prop == null || !l_prop.CanWrite)
				return Failure("AccountContact has no property " + p_sPropertyName + " to set.");
			Type l_type = l_prop.PropertyType;
			object l_objValue;
			// Double, int, DateTime and string properties get the value through Converter. Any
			// other property type, such as Action, takes the value only if it already is of that
			// type. So an AccountContactMode value is accepted, but its name as text falls to the
			// failure.
			if (l_type == typeof(double)) l_objValue = Converter.CastToDouble(p_objValue);
			else if (l_type == typeof(int)) l_objValue = Converter.CastToInt(p_objValue);
			else if (l_type == typeof(DateTime)) l_objValue = Converter.CastToDateTime(p_objValue);
			else if (l_type == typeof(string)) l_objValue = Converter.CastToString(p_objValue);
			else if (l_type.IsInstanceOfType(p_objValue)) l_objValue = p_objValue;
			else return Failure("The value does not fit the property " + l_prop.Name + ".");
			l_prop.SetValue(this, l_objValue, null);
			return Result.Success;
		}

		public Result Delete()
		{
			// A key of 1 or less means no stored row, so the store is not asked. A delete that
			// removes no row also gives NotFound rather than success.
			if (AccountContactKey <= ConstNumbers.One) return NotFound();
			if (DataStore.Delete(TableName, KeyColumn, AccountContactKey) == 0) return NotFound();
			return Result.Success;
		}

		public Result Clear()
		{
			// Resets the values to their defaults and Action to Unchanged. The result is whatever
			// clearing the owned contact returns; the account link is left as it is.
			AccountContactKey = NullDefault.IntDefault;
			Capacity.Code = NullDefault.StringDefault;
			CapacityFromDateTime = CapacityToDateTime = NullDefault.DateTimeDefault;
			EntitlementPercentage = NullDefault.IntDefault;
			EntitlementValue1 = EntitlementValue2 = EntitlementValue3 = EntitlementValue4 = 0;
			EntitlementValue5 = EntitlementValue6 = EntitlementValue7 = EntitlementValue8 = 0;
			Action = AccountContactMode.Unchanged;
			return m_objContact.Clear();
		}

		/// <summary>Takes the values of a stored row and loads its contact (with the identity).</summary>
		internal Result Fill(DataRow p_row)
		{
			AccountContactKey = DataStore.GetInt(p_row, KeyColumn);
			Account.AccountKey = DataStore.GetInt(p_row, "AccountKey");
			Capacity.Code = DataStore.GetString(p_row, "Capacity");
			CapacityFromDateTime = DataStore.GetDate(p_row, "CapacityFromDateTime");
			CapacityToDateTime = DataStore.GetDate(p_row, "CapacityToDateTime");
			EntitlementPercentage = DataStore.GetInt(p_row, "EntitlementPercentage");
			EntitlementValue1 = DataStore.GetDouble(p_row, "EntitlementValue1");
			EntitlementValue2 = DataStore.GetDouble(p_row, "EntitlementValue2");
			EntitlementValue3 = DataStore.GetDouble(p_row, "EntitlementValue3");
			EntitlementValue4 = DataStore.GetDouble(p_row, "EntitlementValue4");
			EntitlementValue5 = DataStore.GetDouble(p_row, "EntitlementValue5");
			EntitlementValue6 = DataStore.GetDouble(p_row, "EntitlementValue6");
			EntitlementValue7 = DataStore.GetDouble(p_row, "EntitlementValue7");
			EntitlementValue8 = DataStore.GetDouble(p_row, "EntitlementValue8");
			// A freshly read row counts as unchanged, so saving the account leaves it alone unless
			// a screen changes Action.
			Action = AccountContactMode.Unchanged;

			m_objContact.ContactKey = DataStore.GetInt(p_row, "ContactKey");
			Result l_result = m_objContact.LoadByKey();
			// Only a contact load that succeeds but finds no row takes this branch. A failed load
			// is returned as it is.
			if (l_result.IsSuccess && l_result.IsNoDataFound)
			{
				// The contact row is gone: keep the identity the account contact was stored with.
				m_objContact.Identity.IdentityKey = DataStore.GetInt(p_row, "IdentityKey");
				l_result = m_objContact.Identity.LoadByKey();
			}
			// The account contact row itself was found, so a missing contact or identity is not
			// passed on as no data to the collection's load.
			l_result.IsNoDataFound = false;
			return l_result;
		}

		/// <summary>Writes this contact to the account as its Action says (part of the account's save).</summary>
		internal Result Save(int p_iAccountKey)
		{
			// Delete modes remove the stored row when the key is above 1 and succeed either way.
			// Modes that are neither insert nor update (Unchanged, NONE, Historic) fall through
			// the next check and write nothing.
			if (AccountContactModes.IsDelete(Action))
			{
				if (AccountContactKey > ConstNumbers.One) DataStore.Delete(TableName, KeyColumn, AccountContactKey);
				return Result.Success;
			}
			bool l_bInsert = AccountContactModes.IsInsert(Action);
			if (!l_bInsert && !AccountContactModes.IsUpdate(Action)) return Result.Success;
			// Insert and update both need a contact key above 1. For those modes Account.Validate
			// has already checked that the contact row exists.
			if (Contact.ContactKey <= ConstNumbers.One)
				return Failure("The account contact has no stored contact.");
			// An update whose row is missing (Update returns false) goes on to the insert. For
			// example, EDIT on key 40 after row 40 was deleted stores a new row, and
			// AccountContactKey becomes the key Insert returns.
			if (!l_bInsert && DataStore.Update(TableName, KeyColumn, AccountContactKey, Values(p_iAccountKey)))
				return Result.Success;
			// A new contact, or an edited one whose row is no longer there.
			AccountContactKey = DataStore.Insert(TableName, KeyColumn, Values(p_iAccountKey));
			// Keeps the in-memory account link in step with the account the row was written under.
			Account.AccountKey = p_iAccountKey;
			return Result.Success;
		}

		Dictionary<string, object> Values(int p_iAccountKey)
		{
			// The identity key comes from the loaded identity. When that key is 1 or less it is
			// read from the stored contact row, and stays as it was when that row is missing too.
			int l_iIdentityKey = Identity.IdentityKey;
			if (l_iIdentityKey <= ConstNumbers.One)
			{
				DataRow l_contact = DataStore.FindByKey("Contact", "ContactKey", Contact.ContactKey);
				if (l_contact != null) l_iIdentityKey = DataStore.GetInt(l_contact, "IdentityKey");
			}
			return new Dictionary<string, object>
			{
				{ "AccountKey", p_iAccountKey }, { "ContactKey", Contact.ContactKey }, { "IdentityKey", l_iIdentityKey },
				{ "Capacity", Capacity.Code.Trim() },
				{ "CapacityFromDateTime", CapacityFromDateTime }, { "CapacityToDateTime", CapacityToDateTime },
				{ "EntitlementPercentage", EntitlementPercentage },
				{ "EntitlementValue1", EntitlementValue1 }, { "EntitlementValue2", EntitlementValue2 },
				{ "EntitlementValue3", EntitlementValue3 }, { "EntitlementValue4", EntitlementValue4 },
				{ "EntitlementValue5", EntitlementValue5 }, { "EntitlementValue6", EntitlementValue6 },
				{ "EntitlementValue7", EntitlementValue7 }, { "EntitlementValue8", EntitlementValue8 }
			};
		}
	}

	public interface IAccountContactCollection : IComponentCollection, IReadOnlyComponent
	{
		Result Add(IAccountContact p_objAccountContact);
	}

	/// <summary>The contacts of an account (Load reads the stored ones, each with its contact and identity).</summary>
	[Serializable]
	public class AccountContactCollection : ComponentCollection<IAccountContact>, IAccountContactCollection
	{
		/// <summary>
		/// Null when the public parameterless constructor was used; LoadItems then yields an empty
		/// list.
		/// </summary>
		readonly Account m_objOwner;

		public AccountContactCollection() { }

		internal AccountContactCollection(Account p_objOwner)
		{
			m_objOwner = p_objOwner;
		}

		protected override IEnumerable<IAccountContact> LoadItems()
		{
			List<IAccountContact> l_contacts = new List<IAccountContact>();
			// An owner key of 1 or less has no stored rows, so the store is not read.
			if (m_objOwner == null || m_objOwner.AccountKey <= ConstNumbers.One) return l_contacts;
			foreach (DataRow l_row in DataStore.Rows(AccountContact.TableName, "AccountKey", m_objOwner.AccountKey))
			{
				AccountContact l_objContact = new AccountContact { CurrentUser = CurrentUser };
				l_objContact.Fill(l_row);
				l_contacts.Add(l_objContact);
			}
			// Orders by ascending key, whatever order the store returns. For example, keys 12, 7,
			// 30 become 7, 12, 30.
			l_contacts.Sort((a, b) => a.AccountContactKey.CompareTo(b.AccountContactKey));
			return l_contacts;
		}
	}
}
