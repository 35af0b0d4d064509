using System;
using System.Collections.Generic;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Resources;

namespace Welririx.Billing
{
	/// <summary>
	/// A customer account: its number, dates, customer name and service address, with its contacts,
	/// responsible parties (and their logs) and the three kinds of mail recipients.
	/// </summary>
	public interface IAccount : IComponent
	{
		int AccountKey { get; set; }
		string AccountNumber { get; }
		DateTime OpenDate { get; }
		DateTime MoveInDate { get; set; }
		/// <summary>The name the account is held under (the current responsible party, at most 85 characters).</summary>
		string Customer { get; set; }
		/// <summary>The service address.</summary>
		IAddress Address { get; }
		IAccountContactCollection Contacts { get; }
		IResponsiblePartyCollection ResponsibleStrings { get; }
		/// <summary>All responsible party log rows of the account.</summary>
		IResponsiblePartyLogCollection ResponsiblePartyLogAccountKey { get; }
		ISendBillToCollection SendBillsStrings { get; }
		ISendCopiesToCollection SendCopiesStrings { get; }
		ISendNoticesToCollection SendNoticesStrings { get; }
		/// <summary>Loads the account of AccountKey (and its contact list); no row gives success with IsNoDataFound.</summary>
		Result LoadByKey();
		/// <summary>
		/// Saves what the account contacts screen changed, in one step: the contacts and responsible
		/// parties (with their logs) by each one's Action, the three recipient lists as they stand
		/// (they replace the stored ones), and the customer name.
		/// </summary>
		Result AddAccountContactsInformation();
	}

	[Serializable]
	public class Account : Component, IAccount
	{
		internal const string TableName = "Account";
		internal const string KeyColumn = "AccountKey";
		/// <summary>The longest customer name the account holds.</summary>
		public const int CustomerLength = 85;

		string m_sAccountNumber = NullDefault.StringDefault;
		string m_sCustomer = NullDefault.StringDefault;
		readonly Address m_objAddress = new Address();
		AccountContactCollection m_colContacts;
		ResponsiblePartyCollection m_colResponsibleParties;
		ResponsiblePartyLogCollection m_colResponsiblePartyLogs;
		SendBillToCollection m_colSendBillTos;
		SendCopiesToCollection m_colSendCopiesTos;
		SendNoticesToCollection m_colSendNoticesTos;

		public Account()
		{
			OpenDate = NullDefault.DateTimeDefault;
			MoveInDate = NullDefault.DateTimeDefault;
		}

		public int AccountKey { get; set; }
		public string AccountNumber { get { return m_sAccountNumber; } set { m_sAccountNumber = value ?? NullDefault.StringDefault; } }
		public DateTime OpenDate { get; set; }
		public DateTime MoveInDate { get; set; }
		public string Customer { get { return m_sCustomer; } set { m_sCustomer = value ?? NullDefault.StringDefault; } }
		public IAddress Address { get { return m_objAddress; } }

		public IAccountContactCollection Contacts
		{
			get { return m_colContacts ?? (m_colContacts = new AccountContactCollection(this) { CurrentUser = CurrentUser }); }
		}

		public IResponsiblePartyCollection ResponsibleStrings
		{
			get { return m_colResponsibleParties ?? (m_colResponsibleParties = new ResponsiblePartyCollection(this) { CurrentUser = CurrentUser }); }
		}

		public IResponsiblePartyLogCollection ResponsiblePartyLogAccountKey
		{
			get { return m_colResponsiblePartyLogs ?? (m_colResponsiblePartyLogs = new ResponsiblePartyLogCollection(this) { CurrentUser = CurrentUser }); }
		}

		public ISendBillToCollection SendBillsStrings
		{
			get { return m_colSendBillTos ?? (m_colSendBillTos = new SendBillToCollection(this) { CurrentUser = CurrentUser }); }
		}

		public ISendCopiesToCollection SendCopiesStrings
		{
			get { return m_colSendCopiesTos ?? (m_colSendCopiesTos = new SendCopiesToCollection(this) { CurrentUser = CurrentUser }); }
		}

		public ISendNoticesToCollection SendNoticesStrings
		{
			get { return m_colSendNoticesTos ?? (m_colSendNoticesTos = new SendNoticesToCollection(this) { CurrentUser = CurrentUser }); }
		}

		public Result LoadByKey()
		{
			DataRow l_row = DataStore.FindByKey(TableName, KeyColumn, AccountKey);
			if (l_row == null) return NotFound();
			AccountNumber = DataStore.GetString(l_row, "AccountNumber");
			OpenDate = DataStore.GetDate(l_row, "OpenDate");
			MoveInDate = DataStore.GetDate(l_row, "MoveInDate");
			Customer = DataStore.GetString(l_row, "Customer");
			m_objAddress.AddressKey = DataStore.GetInt(l_row, "AddressKey");
			Result l_result = m_objAddress.LoadByKey();
			// An account without a stored service address still loads; only the account was asked for.
			l_result.IsNoDataFound = false;
			// The contact list is read again with the account, so it matches what is stored.
			l_result += Contacts.Load();
			return l_result;
		}

		public Result AddAccountContactsInformation()
		{
			lock (DataStore.SyncRoot)
			{
				if (DataStore.FindByKey(TableName, KeyColumn, AccountKey) == null)
					return Failure("Account " + AccountKey + " does not exist; its contacts cannot be saved.");

				// Check everything before anything is written, so a refusal leaves the store as it was.
				Result l_result = Validate();
				if (!l_result.IsSuccess) return l_result;

				Dictionary<string, object> l_values = new Dictionary<string, object>
				{
					{ "Customer", Customer.Length > CustomerLength ? Customer.Substring(0, CustomerLength).Trim() : Customer.Trim() },
					{ "MoveInDate", MoveInDate }
				};
				DataStore.Update(TableName, KeyColumn, AccountKey, l_values);

				if (m_colContacts != null)
					foreach (IAccountContact l_objContact in m_colContacts)
						l_result += ((AccountContact)l_objContact).Save(AccountKey);

				if (m_colResponsibleParties != null)
					foreach (IResponsibleParty l_objParty in m_colResponsibleParties)
						l_result += ((ResponsibleParty)l_objParty).Save(AccountKey);

				if (m_colSendBillTos != null) l_result += m_colSendBillTos.Replace(AccountKey);
				if (m_colSendCopiesTos != null) l_result += m_colSendCopiesTos.Replace(AccountKey);
				if (m_colSendNoticesTos != null) l_result += m_colSendNoticesTos.Replace(AccountKey);
				return l_result;
			}
		}

		/// <summary>The checks of the save: known kinds of members, stored contacts and identities.</summary>
		Result Validate()
		{
			if (m_colContacts != null)
				foreach (IAccountContact l_objContact in m_colContacts)
				{
					if (!(l_objContact is AccountContact))
						return Failure("An account contact of an unknown kind cannot be saved.");
					bool l_bWrites = AccountContactModes.IsInsert(l_objContact.Action) || AccountContactModes.IsUpdate(l_objContact.Action);
					if (l_bWrites && DataStore.FindByKey("Contact", "ContactKey", l_objContact.Contact.ContactKey) == null)
						return Failure("Contact " + l_objContact.Contact.ContactKey + " does not exist; the account contact cannot be saved.");
				}
			if (m_colResponsibleParties != null)
				foreach (IResponsibleParty l_objParty in m_colResponsibleParties)
				{
					if (!(l_objParty is ResponsibleParty))
						return Failure("A responsible party of an unknown kind cannot be saved.");
					if (AccountContactModes.IsDelete(l_objParty.Action)) continue;
					foreach (IResponsiblePartyLog l_objLog in l_objParty.ResponsiblePartyLogResponsiblePartyKey)
					{
						if (!(l_objLog is ResponsiblePartyLog))
							return Failure("A responsible party log of an unknown kind cannot be saved.");
						bool l_bWrites = AccountContactModes.IsInsert(l_objLog.Action) || AccountContactModes.IsUpdate(l_objLog.Action);
						if (l_bWrites && l_objLog.Identity.IdentityKey <= ConstNumbers.One)
							return Failure("A contact of the responsible party " + l_objParty.ResponsibleParty + " has no identity.");
					}
				}
			Result l_result = Result.Success;
			if (m_colSendBillTos != null) l_result += m_colSendBillTos.Check();
			if (m_colSendCopiesTos != null) l_result += m_colSendCopiesTos.Check();
			if (m_colSendNoticesTos != null) l_result += m_colSendNoticesTos.Check();
			return l_result;
		}
	}
}
