/*
 * Models the responsible parties of an account and the log rows that tie each party to contact
 * identities, read from and written to the ResponsibleParty and ResponsiblePartyLog tables through
 * DataStore. LoadByKey and the collections' LoadItems read rows through Fill, which sets only the
 * keys of the related account and party and resets Action to NONE. A party's Save writes the party
 * row as its Action says, then walks its log collection, gives each log the party's key and calls
 * the log's Save. Throughout, a key not above ConstNumbers.One counts as not stored.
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
	/// A responsible party of an account: the name the account is billed under, effective from a
	/// date, with a log row for each contact identity the party is made of.
	/// </summary>
	public interface IResponsibleParty : IComponent
	{
		int ResponsiblePartyKey { get; set; }
		/// <summary>The party's name (e.g. "Ann Lee &amp; Bob Roe").</summary>
		string ResponsibleParty { get; set; }
		DateTime EffectiveDate { get; set; }
		IAccount Account { get; }
		AccountContactMode Action { get; set; }
		/// <summary>The log rows of this party.</summary>
		IResponsiblePartyLogCollection ResponsiblePartyLogResponsiblePartyKey { get; }
		Result LoadByKey();
	}

	/// <summary>One contact identity of a responsible party, effective (and possibly expired) by date.</summary>
	public interface IResponsiblePartyLog : IComponent
	{
		int ResponsiblePartyLogKey { get; set; }
		IContactIdentity Identity { get; }
		IResponsibleParty ResponsibleParty { get; }
		DateTime EffectiveDate { get; set; }
		DateTime ExpireDate { get; }
		IAccount ACCOUNT { get; }
		AccountContactMode Action { get; set; }
		Result LoadByKey();
	}

	public interface IResponsiblePartyCollection : IComponentCollection, IReadOnlyComponent
	{
		Result Add(IResponsibleParty p_objResponsibleParty);
	}

	public interface IResponsiblePartyLogCollection : IComponentCollection, IReadOnlyComponent
	{
		Result Add(IResponsiblePartyLog p_objResponsiblePartyLog);
	}

	[Serializable]
	public class ResponsibleParty : Component, IResponsibleParty
	{
		internal const string TableName = "ResponsibleParty";
		internal const string KeyColumn = "ResponsiblePartyKey";

		string m_sResponsibleParty = NullDefault.StringDefault;
		/// <summary>
		/// Created on first read of Account; Fill and Save only ever set its AccountKey, so its
		/// other data is not loaded here.
		/// </summary>
		Account m_objAccount;
		/// <summary>
		/// Created on first read of the log property and bound to this party, so a Load reads the
		/// log rows by this party's key.
		/// </summary>
		ResponsiblePartyLogCollection m_colLogs;

		public ResponsibleParty()
		{
			EffectiveDate = NullDefault.DateTimeDefault;
			Action = AccountContactMode.NONE;
		}

		public int ResponsiblePartyKey { get; set; }
		// Implemented explicitly: a class member may not carry the class's own name.
		string IResponsibleParty.ResponsibleParty
		{
			get { return m_sResponsibleParty; }
			set { m_sResponsibleParty = value ?? NullDefault.StringDefault; }
		}
		public DateTime EffectiveDate { get; set; }
		public IAccount Account
		{
			get
			{
				// The account takes the CurrentUser the party has at this moment; a user set on
				// the party later does not reach an account already created.
				if (m_objAccount == null) m_objAccount = new Account { CurrentUser = CurrentUser };
				return m_objAccount;
			}
		}
		public AccountContactMode Action { get; set; }
		public IResponsiblePartyLogCollection ResponsiblePartyLogResponsiblePartyKey
		{
			get
			{
				if (m_colLogs == null) m_colLogs = new ResponsiblePartyLogCollection(this) { CurrentUser = CurrentUser };
				return m_colLogs;
			}
		}

		/// <summary>Loads the party of ResponsiblePartyKey; no row gives success with IsNoDataFound.</summary>
		public Result LoadByKey()
		{
			// Fill runs only when a row is found; a missing row leaves every property as it was.
			DataRow l_row = DataStore.FindByKey(TableName, KeyColumn, ResponsiblePartyKey);
			if (l_row == null) return NotFound();
			Fill(l_row);
			return Result.Success;
		}

		internal void Fill(DataRow p_row)
		{
			ResponsiblePartyKey = DataStore.GetInt(p_row, KeyColumn);
			// Only the key is set; the account itself is not loaded.
			Account.AccountKey = DataStore.GetInt(p_row, "AccountKey");
			m_sResponsibleParty = DataStore.GetString(p_row, "PartyName");
			EffectiveDate = DataStore.GetDate(p_row, "EffectiveDate");
			Action = AccountContactMode.NONE;
		}

		/// <summary>
		/// Writes the party as its Action says, then its log rows as theirs say (a new party's logs
		/// take its new key). Deleting a party deletes all its stored log rows too.
		/// </summary>
		internal Result Save(int p_iAccountKey)
		{
			// The log rows are deleted by the party key before the party row itself. A party that
			// was never stored has nothing to delete, and the logs held in memory are not saved
			// either.
			if (AccountContactModes.IsDelete(Action))
			{
				if (ResponsiblePartyKey > ConstNumbers.One)
				{
					DataStore.Delete(ResponsiblePartyLog.TableName, KeyColumn, ResponsiblePartyKey);
					DataStore.Delete(TableName, KeyColumn, ResponsiblePartyKey);
				}
				return Result.Success;
			}
			Dictionary<string, object> l_values = new Dictionary<string, object>
			{
				{ "AccountKey", p_iAccountKey }, { "PartyName", m_sResponsibleParty.Trim() }, { "EffectiveDate", EffectiveDate }
			};
			// An update that DataStore.Update reports as not done falls back to an insert. The
			// party then gets the new key, and its account key follows the account being saved.
			if (AccountContactModes.IsInsert(Action)
				|| (AccountContactModes.IsUpdate(Action) && !DataStore.Update(TableName, KeyColumn, ResponsiblePartyKey, l_values)))
			{
				ResponsiblePartyKey = DataStore.Insert(TableName, KeyColumn, l_values);
				Account.AccountKey = p_iAccountKey;
			}
			// Logs need a stored party key. This happens, for example, when the Action neither
			// inserts nor updates a party that was never stored, or when the insert returned no
			// usable key.
			if (ResponsiblePartyKey <= ConstNumbers.One)
				return Failure("The responsible party " + m_sResponsibleParty + " is not stored; its contacts cannot be saved.");

			Result l_result = Result.Success;
			// Enumeration goes over the members already in the collection; it does not load them
			// from the store. So only logs loaded or added before Save are written.
			foreach (IResponsiblePartyLog l_objLog in ResponsiblePartyLogResponsiblePartyKey)
			{
				ResponsiblePartyLog l_objStoredLog = l_objLog as ResponsiblePartyLog;
				if (l_objStoredLog == null)
					return l_result + Failure("A responsible party log of an unknown kind cannot be saved.");
				// This is how a newly inserted party's key reaches its new log rows.
				l_objStoredLog.ResponsibleParty.ResponsiblePartyKey = ResponsiblePartyKey;
				l_result += l_objStoredLog.Save(p_iAccountKey);
				// Results add up, and the loop stops at the first failing log. Logs written before
				// it stay written.
				if (!l_result.IsSuccess) break;
			}
			return l_result;
		}
	}

	[Serializable]
	public class ResponsiblePartyLog : Component, IResponsiblePartyLog
	{
		internal const string TableName = "ResponsiblePartyLog";
		internal const string KeyColumn = "ResponsiblePartyLogKey";

		/// <summary>
		/// Only its IdentityKey is set, by Fill, followed by its own LoadByKey.
		/// </summary>
		readonly ContactIdentity m_objIdentity = new ContactIdentity();
		ResponsibleParty m_objResponsibleParty;
		Account m_objAccount;

		public ResponsiblePartyLog()
		{
			EffectiveDate = NullDefault.DateTimeDefault;
			ExpireDate = NullDefault.DateTimeDefault;
			Action = AccountContactMode.NONE;
		}

		public int ResponsiblePartyLogKey { get; set; }
		public IContactIdentity Identity { get { return m_objIdentity; } }
		public IResponsibleParty ResponsibleParty
		{
			get
			{
				if (m_objResponsibleParty == null) m_objResponsibleParty = new ResponsibleParty { CurrentUser = CurrentUser };
				return m_objResponsibleParty;
			}
		}
		public DateTime EffectiveDate { get; set; }
		/// <summary>The day the identity stopped being part of the party (DateTimeDefault = still is).</summary>
		public DateTime ExpireDate { get; set; }
		public IAccount ACCOUNT
		{
			get
			{
				if (m_objAccount == null) m_objAccount = new Account { CurrentUser = CurrentUser };
				return m_objAccount;
			}
		}
		public AccountContactMode Action { get; set; }

		/// <summary>Loads the log row of ResponsiblePartyLogKey (and its identity); no row gives success with IsNoDataFound.</summary>
		public Result LoadByKey()
		{
			DataRow l_row = DataStore.FindByKey(TableName, KeyColumn, ResponsiblePartyLogKey);
			if (l_row == null) return NotFound();
			Fill(l_row);
			return Result.Success;
		}

		internal void Fill(DataRow p_row)
		{
			ResponsiblePartyLogKey = DataStore.GetInt(p_row, KeyColumn);
			// Only the party's key is set; the party itself is not loaded.
			ResponsibleParty.ResponsiblePartyKey = DataStore.GetInt(p_row, Billing.ResponsibleParty.KeyColumn);
			ACCOUNT.AccountKey = DataStore.GetInt(p_row, "AccountKey");
			EffectiveDate = DataStore.GetDate(p_row, "EffectiveDate");
			ExpireDate = DataStore.GetDate(p_row, "ExpireDate");
			m_objIdentity.IdentityKey = DataStore.GetInt(p_row, "IdentityKey");
			// The identity is loaded for every row filled, so loading a log collection reads one
			// identity per row.
			m_objIdentity.LoadByKey();
			Action = AccountContactMode.NONE;
		}

		/// <summary>Writes the log row as its Action says (part of its party's save).</summary>
		internal Result Save(int p_iAccountKey)
		{
			if (AccountContactModes.IsDelete(Action))
			{
				if (ResponsiblePartyLogKey > ConstNumbers.One) DataStore.Delete(TableName, KeyColumn, ResponsiblePartyLogKey);
				return Result.Success;
			}
			bool l_bInsert = AccountContactModes.IsInsert(Action);
			// An Action other than delete, insert or update writes nothing and still succeeds.
			if (!l_bInsert && !AccountContactModes.IsUpdate(Action)) return Result.Success;
			// The check runs before any write, so a log without an identity fails its party's save
			// at this point.
			if (Identity.IdentityKey <= ConstNumbers.One)
				return Failure("The responsible party log has no contact identity.");
			// The log keeps its own account key when it has one, else takes the one passed in. For
			// example, a log whose account key is 0, saved for account 42, is stored with 42.
			Dictionary<string, object> l_values = new Dictionary<string, object>
			{
				{ Billing.ResponsibleParty.KeyColumn, ResponsibleParty.ResponsiblePartyKey },
				{ "AccountKey", ACCOUNT.AccountKey > ConstNumbers.One ? ACCOUNT.AccountKey : p_iAccountKey },
				{ "IdentityKey", Identity.IdentityKey }, { "EffectiveDate", EffectiveDate }, { "ExpireDate", ExpireDate }
			};
			// An update is tried first. An insert, or an update that is not done, inserts a new
			// row and replaces the log's key with the new one.
			if (!l_bInsert && DataStore.Update(TableName, KeyColumn, ResponsiblePartyLogKey, l_values))
				return Result.Success;
			ResponsiblePartyLogKey = DataStore.Insert(TableName, KeyColumn, l_values);
			return Result.Success;
		}
	}

	/// <summary>The responsible parties of an account.</summary>
	[Serializable]
	public class ResponsiblePartyCollection : ComponentCollection<IResponsibleParty>, IResponsiblePartyCollection
	{
		/// <summary>
		/// Left null by the parameterless constructor, in which case LoadItems returns an empty
		/// list.
		/// </summary>
		readonly Account m_objOwner;

		public ResponsiblePartyCollection() { }

		internal ResponsiblePartyCollection(Account p_objOwner)
		{
			m_objOwner = p_objOwner;
		}

		protected override IEnumerable<IResponsibleParty> LoadItems()
		{
			List<IResponsibleParty> l_parties = new List<IResponsibleParty>();
			// No rows are read for an owner whose account key is not stored.
			if (m_objOwner == null || m_objOwner.AccountKey <= ConstNumbers.One) return l_parties;
			foreach (DataRow l_row in DataStore.Rows(ResponsibleParty.TableName, "AccountKey", m_objOwner.AccountKey))
			{
				ResponsibleParty l_objParty = new ResponsibleParty { CurrentUser = CurrentUser };
				l_objParty.Fill(l_row);
				l_parties.Add(l_objParty);
			}
			return l_parties;
		}
	}

	/// <summary>Responsible party log rows: all those of an account, or those of one party.</summary>
	[Serializable]
	public class ResponsiblePartyLogCollection : ComponentCollection<IResponsiblePartyLog>, IResponsiblePartyLogCollection
	{
		readonly Account m_objAccount;
		readonly ResponsibleParty m_objParty;

		public ResponsiblePartyLogCollection() { }

		internal ResponsiblePartyLogCollection(Account p_objAccount)
		{
			m_objAccount = p_objAccount;
		}

		internal ResponsiblePartyLogCollection(ResponsibleParty p_objParty)
		{
			m_objParty = p_objParty;
		}

		protected override IEnumerable<IResponsiblePartyLog> LoadItems()
		{
			List<IResponsiblePartyLog> l_logs = new List<IResponsiblePartyLog>();
			List<DataRow> l_rows;
			// The account constructor gives every log row of the account, across all its parties.
			// The party constructor gives only that party's rows. With neither, the list is empty.
			if (m_objAccount != null && m_objAccount.AccountKey > ConstNumbers.One)
				l_rows = DataStore.Rows(ResponsiblePartyLog.TableName, "AccountKey", m_objAccount.AccountKey);
			else if (m_objParty != null && m_objParty.ResponsiblePartyKey > ConstNumbers.One)
				l_rows = DataStore.Rows(ResponsiblePartyLog.TableName, ResponsibleParty.KeyColumn, m_objParty.ResponsiblePartyKey);
			else
				return l_logs;
			// Rows stay in store order unless SetOrderBy was called; the base Load sorts after
			// this.
			foreach (DataRow l_row in l_rows)
			{
				ResponsiblePartyLog l_objLog = new ResponsiblePartyLog { CurrentUser = CurrentUser };
				l_objLog.Fill(l_row);
				l_logs.Add(l_objLog);
			}
			return l_logs;
		}
	}
}
