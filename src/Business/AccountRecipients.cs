/*
 * Models the three kinds of mail recipients of an account: bills, copies and notices. They share
 * the name lines and an address copy in AccountRecipient and differ by table, key column and a few
 * dated or counted fields. Each subclass names its table and key column and extends Fill and
 * Values with its own columns. AccountRecipientCollection<T> uses NewRecipient both to learn that
 * table and to make members while loading. Account's save calls Check on each collection before
 * anything is written, then Replace. Replace deletes the account's stored rows of that kind and
 * inserts the members again, each taking the key its insert returns.
 */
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
	/// What the three kinds of mail recipients of an account share: the two name lines ("send to"
	/// and "care of"), the contact whose address is used, and a copy of that address with its
	/// seasonal address.
	/// </summary>
	public interface IAccountRecipient : IComponent
	{
		IAccount Account { get; }
		/// <summary>The contact whose address the recipient uses.</summary>
		IContact AddressContact { get; }
		string SendToLine1 { get; set; }
		string SendToLine2 { get; set; }
		string AddressLine1 { get; set; }
		string AddressLine2 { get; set; }
		string City { get; set; }
		string State { get; set; }
		string Country { get; set; }
		string PostalCode { get; set; }
		string SeasonalAddressLine1 { get; set; }
		string SeasonalAddressLine2 { get; set; }
		string SeasonalCity { get; set; }
		string SeasonalState { get; set; }
		string SeasonalCountry { get; set; }
		string SeasonalPostalCode { get; set; }
		DateTime SeasonalEffectiveFrom { get; set; }
		DateTime SeasonalEffectiveTo { get; set; }
	}

	/// <summary>Where the account's bills go, from an effective date on.</summary>
	public interface ISendBillTo : IAccountRecipient
	{
		int SendBillToKey { get; set; }
		DateTime EffectiveDate { get; set; }
	}

	/// <summary>Who gets copies of the account's bills, how many, from and to a date.</summary>
	public interface ISendCopiesTo : IAccountRecipient
	{
		int SendCopiesToKey { get; set; }
		DateTime FromDate { get; set; }
		DateTime ToDate { get; set; }
		int SendCopiesQuantity { get; set; }
	}

	/// <summary>Who gets the account's notices, how many, from and to a date.</summary>
	public interface ISendNoticesTo : IAccountRecipient
	{
		int SendNoticesToKey { get; set; }
		DateTime FromDate { get; set; }
		DateTime ToDate { get; set; }
		int SendNoticesQuantity { get; set; }
	}

	public interface ISendBillToCollection : IComponentCollection, IReadOnlyComponent
	{
		Result Add(ISendBillTo p_objSendBillTo);
	}

	public interface ISendCopiesToCollection : IComponentCollection, IReadOnlyComponent
	{
		Result Add(ISendCopiesTo p_objSendCopiesTo);
	}

	public interface ISendNoticesToCollection : IComponentCollection, IReadOnlyComponent
	{
		Result Add(ISendNoticesTo p_objSendNoticesTo);
	}

	/// <summary>The shared part of the recipient components: the name lines and the address copy.</summary>
	[Serializable]
	public abstract class AccountRecipient : Component, IAccountRecipient
	{
		/// <summary>
		/// Owned and never replaced. Fill sets only its ContactKey and does not load the contact;
		/// the address itself is the copy held in the string fields.
		/// </summary>
		readonly Contact m_objAddressContact = new Contact();
		Account m_objAccount;
		/// <summary>
		/// Every string starts as "" and every setter turns null into "". So Trim in Check and
		/// Insert never meets null, even when a row has no value in a column.
		/// </summary>
		string m_sSendToLine1 = "", m_sSendToLine2 = "";
		string m_sAddressLine1 = "", m_sAddressLine2 = "", m_sCity = "", m_sState = "", m_sCountry = "", m_sPostalCode = "";
		string m_sSeasonalAddressLine1 = "", m_sSeasonalAddressLine2 = "", m_sSeasonalCity = "", m_sSeasonalState = "";
		string m_sSeasonalCountry = "", m_sSeasonalPostalCode = "";

		protected AccountRecipient()
		{
			SeasonalEffectiveFrom = NullDefault.DateTimeDefault;
			SeasonalEffectiveTo = NullDefault.DateTimeDefault;
		}

		public IAccount Account
		{
			get
			{
				// Created on first read. Fill and Insert set only its AccountKey; nothing else of
				// the account is loaded here.
				if (m_objAccount == null) m_objAccount = new Account { CurrentUser = CurrentUser };
				return m_objAccount;
			}
		}
		public IContact AddressContact { get { return m_objAddressContact; } }
		public string SendToLine1 { get { return m_sSendToLine1; } set { m_sSendToLine1 = value ?? ""; } }
		public string SendToLine2 { get { return m_sSendToLine2; } set { m_sSendToLine2 = value ?? ""; } }
		public string AddressLine1 { get { return m_sAddressLine1; } set { m_sAddressLine1 = value ?? ""; } }
		public string AddressLine2 { get { return m_sAddressLine2; } set { m_sAddressLine2 = value ?? ""; } }
		public string City { get { return m_sCity; } set { m_sCity = value ?? ""; } }
		public string State { get { return m_sState; } set { m_sState = value ?? ""; } }
		public string Country { get { return m_sCountry; } set { m_sCountry = value ?? ""; } }
		public string PostalCode { get { return m_sPostalCode; } set { m_sPostalCode = value ?? ""; } }
		public string SeasonalAddressLine1 { get { return m_sSeasonalAddressLine1; } set { m_sSeasonalAddressLine1 = value ?? ""; } }
		public string SeasonalAddressLine2 { get { return m_sSeasonalAddressLine2; } set { m_sSeasonalAddressLine2 = value ?? ""; } }
		public string SeasonalCity { get { return m_sSeasonalCity; } set { m_sSeasonalCity = value ?? ""; } }
		public string SeasonalState { get { return m_sSeasonalState; } set { m_sSeasonalState = value ?? ""; } }
		public string SeasonalCountry { get { return m_sSeasonalCountry; } set { m_sSeasonalCountry = value ?? ""; } }
		public string SeasonalPostalCode { get { return m_sSeasonalPostalCode; } set { m_sSeasonalPostalCode = value ?? ""; } }
		public DateTime SeasonalEffectiveFrom { get; set; }
		public DateTime SeasonalEffectiveTo { get; set; }

		/// <summary>The recipient's table, also named like the class.</summary>
		internal abstract string TableName { get; }
		/// <summary>
		/// Key and KeyColumn let the shared Fill and Insert read and write SendBillToKey,
		/// SendCopiesToKey or SendNoticesToKey without knowing the subclass.
		/// </summary>
		internal abstract string KeyColumn { get; }
		internal abstract int Key { get; set; }

		/// <summary>Takes the values of a stored row (the address contact only by its key).</summary>
		internal virtual void Fill(DataRow p_row)
		{
			// Overrides call this first and then read their own columns from the same row.
			Key = DataStore.GetInt(p_row, KeyColumn);
			Account.AccountKey = DataStore.GetInt(p_row, "AccountKey");
			m_objAddressContact.ContactKey = DataStore.GetInt(p_row, "AddressContactKey");
			SendToLine1 = DataStore.GetString(p_row, "SendToLine1");
			SendToLine2 = DataStore.GetString(p_row, "SendToLine2");
			AddressLine1 = DataStore.GetString(p_row, "AddressLine1");
			AddressLine2 = DataStore.GetString(p_row, "AddressLine2");
			City = DataStore.GetString(p_row, "City");
			State = DataStore.GetString(p_row, "State");
			Country = DataStore.GetString(p_row, "Country");
			PostalCode = DataStore.GetString(p_row, "PostalCode");
			SeasonalAddressLine1 = DataStore.GetString(p_row, "SeasonalAddressLine1");
			SeasonalAddressLine2 = DataStore.GetString(p_row, "SeasonalAddressLine2");
			SeasonalCity = DataStore.GetString(p_row, "SeasonalCity");
			SeasonalState = DataStore.GetString(p_row, "SeasonalState");
			SeasonalCountry = DataStore.GetString(p_row, "SeasonalCountry");
			SeasonalPostalCode = DataStore.GetString(p_row, "SeasonalPostalCode");
			SeasonalEffectiveFrom = DataStore.GetDate(p_row, "SeasonalEffectiveFrom");
			SeasonalEffectiveTo = DataStore.GetDate(p_row, "SeasonalEffectiveTo");
		}

		/// <summary>The values of the row to store for the account.</summary>
		internal virtual Dictionary<string, object> Values(int p_iAccountKey)
		{
			// The recipient's own key is not among the values; Insert takes the key from the store
			// instead. Overrides add their columns to the dictionary returned here.
			return new Dictionary<string, object>
			{
				{ "AccountKey", p_iAccountKey }, { "AddressContactKey", AddressContact.ContactKey },
				{ "SendToLine1", SendToLine1 }, { "SendToLine2", SendToLine2 },
				{ "AddressLine1", AddressLine1 }, { "AddressLine2", AddressLine2 }, { "City", City }, { "State", State },
				{ "Country", Country }, { "PostalCode", PostalCode },
				{ "SeasonalAddressLine1", SeasonalAddressLine1 }, { "SeasonalAddressLine2", SeasonalAddressLine2 },
				{ "SeasonalCity", SeasonalCity }, { "SeasonalState", SeasonalState }, { "SeasonalCountry", SeasonalCountry },
				{ "SeasonalPostalCode", SeasonalPostalCode },
				{ "SeasonalEffectiveFrom", SeasonalEffectiveFrom }, { "SeasonalEffectiveTo", SeasonalEffectiveTo }
			};
		}

		/// <summary>Stores the recipient as a new row of the account.</summary>
		internal Result Insert(int p_iAccountKey)
		{
			// Repeats the name test of Check, so a blank or spaces-only first line is refused even
			// when Insert is reached without Check.
			if (SendToLine1.Trim().Length == 0)
				return Failure("A " + TableName + " recipient needs a name (send to line 1).");
			// The key the store returns replaces any key the recipient had before, so a replaced
			// recipient ends up with a new key.
			Key = DataStore.Insert(TableName, KeyColumn, Values(p_iAccountKey));
			Account.AccountKey = p_iAccountKey;
			return Result.Success;
		}
	}

	[Serializable]
	public class SendBillTo : AccountRecipient, ISendBillTo
	{
		public SendBillTo() { EffectiveDate = NullDefault.DateTimeDefault; }

		public int SendBillToKey { get; set; }
		public DateTime EffectiveDate { get; set; }

		internal override string TableName { get { return "SendBillTo"; } }
		internal override string KeyColumn { get { return "SendBillToKey"; } }
		internal override int Key { get { return SendBillToKey; } set { SendBillToKey = value; } }

		internal override void Fill(DataRow p_row)
		{
			base.Fill(p_row);
			EffectiveDate = DataStore.GetDate(p_row, "EffectiveDate");
		}

		internal override Dictionary<string, object> Values(int p_iAccountKey)
		{
			Dictionary<string, object> l_values = base.Values(p_iAccountKey);
			l_values["EffectiveDate"] = EffectiveDate;
			return l_values;
		}
	}

	[Serializable]
	public class SendCopiesTo : AccountRecipient, ISendCopiesTo
	{
		public SendCopiesTo()
		{
			FromDate = NullDefault.DateTimeDefault;
			ToDate = NullDefault.DateTimeDefault;
			// A new copies recipient defaults to one copy. Fill overwrites this with the stored
			// quantity.
			SendCopiesQuantity = 1;
		}

		public int SendCopiesToKey { get; set; }
		public DateTime FromDate { get; set; }
		public DateTime ToDate { get; set; }
		public int SendCopiesQuantity { get; set; }

		internal override string TableName { get { return "SendCopiesTo"; } }
		internal override string KeyColumn { get { return "SendCopiesToKey"; } }
		internal override int Key { get { return SendCopiesToKey; } set { SendCopiesToKey = value; } }

		internal override void Fill(DataRow p_row)
		{
			base.Fill(p_row);
			FromDate = DataStore.GetDate(p_row, "FromDate");
			ToDate = DataStore.GetDate(p_row, "ToDate");
			SendCopiesQuantity = DataStore.GetInt(p_row, "SendCopiesQuantity");
		}

		internal override Dictionary<string, object> Values(int p_iAccountKey)
		{
			Dictionary<string, object> l_values = base.Values(p_iAccountKey);
			l_values["FromDate"] = FromDate;
			l_values["ToDate"] = ToDate;
			l_values["SendCopiesQuantity"] = SendCopiesQuantity;
			return l_values;
		}
	}

	[Serializable]
	public class SendNoticesTo : AccountRecipient, ISendNoticesTo
	{
		public SendNoticesTo()
		{
			FromDate = NullDefault.DateTimeDefault;
			ToDate = NullDefault.DateTimeDefault;
			// A new notices recipient defaults to one notice. Fill overwrites this with the stored
			// quantity.
			SendNoticesQuantity = 1;
		}

		public int SendNoticesToKey { get; set; }
		public DateTime FromDate { get; set; }
		public DateTime ToDate { get; set; }
		public int SendNoticesQuantity { get; set; }

		internal override string TableName { get { return "SendNoticesTo"; } }
		internal override string KeyColumn { get { return "SendNoticesToKey"; } }
		internal override int Key { get { return SendNoticesToKey; } set { SendNoticesToKey = value; } }

		internal override void Fill(DataRow p_row)
		{
			base.Fill(p_row);
			FromDate = DataStore.GetDate(p_row, "FromDate");
			ToDate = DataStore.GetDate(p_row, "ToDate");
			SendNoticesQuantity = DataStore.GetInt(p_row, "SendNoticesQuantity");
		}

		internal override Dictionary<string, object> Values(int p_iAccountKey)
		{
			Dictionary<string, object> l_values = base.Values(p_iAccountKey);
			l_values["FromDate"] = FromDate;
			l_values["ToDate"] = ToDate;
			l_values["SendNoticesQuantity"] = SendNoticesQuantity;
			return l_values;
		}
	}

	/// <summary>The stored recipients of one kind of an account; saving replaces them all (see Account).</summary>
	[Serializable]
	public abstract class AccountRecipientCollection<T> : ComponentCollection<T> where T : class
	{
		/// <summary>
		/// Null when the public parameterless constructor was used; LoadItems then yields an empty
		/// list.
		/// </summary>
		readonly Account m_objOwner;

		protected AccountRecipientCollection() { }

		protected AccountRecipientCollection(Account p_objOwner)
		{
			m_objOwner = p_objOwner;
		}

		/// <summary>
		/// Each call makes a fresh, empty recipient. LoadItems, Check and Replace also call it only
		/// to read the table name.
		/// </summary>
		protected abstract AccountRecipient NewRecipient();

		protected override IEnumerable<T> LoadItems()
		{
			List<T> l_recipients = new List<T>();
			// An owner key of 1 or less has no stored rows, so the store is not read.
			if (m_objOwner == null || m_objOwner.AccountKey <= ConstNumbers.One) return l_recipients;
			AccountRecipient l_objPrototype = NewRecipient();
			foreach (DataRow l_row in DataStore.Rows(l_objPrototype.TableName, "AccountKey", m_objOwner.AccountKey))
			{
				AccountRecipient l_objRecipient = NewRecipient();
				l_objRecipient.CurrentUser = CurrentUser;
				l_objRecipient.Fill(l_row);
				// The cast goes through object because T is generic. It holds because each
				// collection's NewRecipient returns the class implementing its T, for example
				// SendBillTo for ISendBillTo.
				l_recipients.Add((T)(object)l_objRecipient);
			}
			// Unlike the contacts, recipients keep the order the store returns; no sort is
			// applied.
			return l_recipients;
		}

		/// <summary>The check of the save: every member is a stored kind of recipient with a name.</summary>
		internal Result Check()
		{
			// Stops at the first failing member. An empty collection passes.
			string l_sTable = NewRecipient().TableName;
			foreach (T l_objItem in this)
			{
				AccountRecipient l_objRecipient = l_objItem as AccountRecipient;
				if (l_objRecipient == null)
					return Failure("A recipient of an unknown kind cannot be saved in " + l_sTable + ".");
				if (l_objRecipient.SendToLine1.Trim().Length == 0)
					return Failure("A " + l_sTable + " recipient needs a name (send to line 1).");
			}
			return Result.Success;
		}

		/// <summary>
		/// Replaces the account's stored recipients of this kind by the collection's members (in
		/// their order), all or nothing.
		/// </summary>
		internal Result Replace(int p_iAccountKey)
		{
			// Checking again here means a refused list leaves the stored rows untouched. For
			// example, with two members where the second has a blank first line, the result is a
			// failure and nothing is deleted.
			Result l_result = Check();
			if (!l_result.IsSuccess) return l_result;
			// Removes every stored row of this kind for the account, even when the collection is
			// empty. Saving an empty list therefore clears that kind of recipient.
			DataStore.Delete(NewRecipient().TableName, "AccountKey", p_iAccountKey);
			foreach (T l_objItem in this)
				l_result += ((AccountRecipient)(object)l_objItem).Insert(p_iAccountKey);
			return l_result;
		}
	}

	[Serializable]
	public class SendBillToCollection : AccountRecipientCollection<ISendBillTo>, ISendBillToCollection
	{
		public SendBillToCollection() { }
		internal SendBillToCollection(Account p_objOwner) : base(p_objOwner) { }
		/// <summary>
		/// Ties this collection to the SendBillTo table and class; the two collections below do the
		/// same for copies and notices.
		/// </summary>
		protected override AccountRecipient NewRecipient() { return new SendBillTo(); }
	}

	[Serializable]
	public class SendCopiesToCollection : AccountRecipientCollection<ISendCopiesTo>, ISendCopiesToCollection
	{
		public SendCopiesToCollection() { }
		internal SendCopiesToCollection(Account p_objOwner) : base(p_objOwner) { }
		protected override AccountRecipient NewRecipient() { return new SendCopiesTo(); }
	}

	[Serializable]
	public class SendNoticesToCollection : AccountRecipientCollection<ISendNoticesTo>, ISendNoticesToCollection
	{
		public SendNoticesToCollection() { }
		internal SendNoticesToCollection(Account p_objOwner) : base(p_objOwner) { }
		protected override AccountRecipient NewRecipient() { return new SendNoticesTo(); }
	}
}
