/*
 * Holds one entitlement record of a contact identity and saves it to the EntitlementContact table
 * through DataStore. State joins the key, identity key, type key and code, number, the three dates
 * and the expire reason code into one string. That string is kept in m_sCleanState after
 * construction, LoadFrom, Add, Update and a CopyFrom without p_bMarkDirty, and IsDirty compares
 * the current state against it. Add and Update both run CheckBeforeSave first and write the column
 * set built by Values.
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
	/// The entitlement of a contact identity: its number, type, effective date, when it was verified
	/// and when and why it expired. An identity key above 1 means a stored entitlement.
	/// </summary>
	public interface IEntitlementContact : IComponent
	{
		int EntitlementContactKey { get; set; }
		IContactIdentity Identity { get; }
		IEntitlementType EntitlementType { get; }
		IEntitlementExpireReason EntitlementExpireReason { get; }
		string EntitlementNumber { get; set; }
		DateTime EffectiveDate { get; set; }
		DateTime VerifiedDate { get; set; }
		DateTime ExpireDate { get; set; }

		/// <summary>
		/// Copies the values of another entitlement into this one. p_bCopyKey also copies its key (so
		/// Update writes that record); p_bMarkDirty leaves this one changed, otherwise the copied
		/// values count as unchanged; p_bKeepIdentity and p_bKeepType keep this one's identity and type.
		/// </summary>
		Result CopyFrom(IEntitlementContact p_objSource, bool p_bCopyKey, bool p_bMarkDirty, bool p_bKeepIdentity, bool p_bKeepType);

		/// <summary>Inserts a new entitlement record and sets EntitlementContactKey.</summary>
		Result Add();

		/// <summary>Writes the record with EntitlementContactKey.</summary>
		Result Update();
	}

	[Serializable]
	public class EntitlementContact : Component, IEntitlementContact, IStateManager
	{
		public const string TableName = "EntitlementContact";

		/// <summary>
		/// These sub-objects are created once and handed out by the properties, so callers and
		/// CopyFrom change their fields in place instead of replacing them.
		/// </summary>
		readonly ContactIdentity m_objIdentity = new ContactIdentity();
		readonly EntitlementType m_objEntitlementType = new EntitlementType();
		readonly EntitlementExpireReason m_objExpireReason = new EntitlementExpireReason();
		string m_sEntitlementNumber = NullDefault.StringDefault;
		/// <summary>
		/// Snapshot of State from the last load, save, or CopyFrom without p_bMarkDirty.
		/// </summary>
		string m_sCleanState;

		public EntitlementContact()
		{
			EffectiveDate = NullDefault.DateTimeDefault;
			VerifiedDate = NullDefault.DateTimeDefault;
			ExpireDate = NullDefault.DateTimeDefault;
			// A new instance therefore starts out not dirty.
			m_sCleanState = State();
		}

		public int EntitlementContactKey { get; set; }
		public IContactIdentity Identity { get { return m_objIdentity; } }
		public IEntitlementType EntitlementType { get { return m_objEntitlementType; } }
		public IEntitlementExpireReason EntitlementExpireReason { get { return m_objExpireReason; } }
		public string EntitlementNumber
		{
			get { return m_sEntitlementNumber; }
			set { m_sEntitlementNumber = value ?? NullDefault.StringDefault; }
		}
		public DateTime EffectiveDate { get; set; }
		public DateTime VerifiedDate { get; set; }
		public DateTime ExpireDate { get; set; }

		/// <summary>True when a value differs from what was last loaded, copied or saved.</summary>
		public bool IsDirty()
		{
			// Only fields joined by State count, so changing the type's description or
			// IsMultipleAccountsAllowed, or the reason's description, does not make the record
			// dirty.
			return State() != m_sCleanState;
		}

		public Result CopyFrom(IEntitlementContact p_objSource, bool p_bCopyKey, bool p_bMarkDirty, bool p_bKeepIdentity, bool p_bKeepType)
		{
			if (p_objSource == null)
				return Failure("No entitlement contact to copy from.");

			if (p_bCopyKey)
				EntitlementContactKey = p_objSource.EntitlementContactKey;
			if (!p_bKeepIdentity)
				Identity.IdentityKey = p_objSource.Identity.IdentityKey;
			if (!p_bKeepType)
			{
				EntitlementType.EntitlementTypeKey = p_objSource.EntitlementType.EntitlementTypeKey;
				EntitlementType.Code = p_objSource.EntitlementType.Code;
				EntitlementType.Description = p_objSource.EntitlementType.Description;
				EntitlementType.IsMultipleAccountsAllowed = p_objSource.EntitlementType.IsMultipleAccountsAllowed;
			}
			EntitlementNumber = p_objSource.EntitlementNumber;
			EffectiveDate = p_objSource.EffectiveDate;
			VerifiedDate = p_objSource.VerifiedDate;
			ExpireDate = p_objSource.ExpireDate;
			EntitlementExpireReason.Code = p_objSource.EntitlementExpireReason.Code;
			EntitlementExpireReason.Description = p_objSource.EntitlementExpireReason.Description;

			// Taking the snapshot again makes the copied values count as unchanged. With
			// p_bMarkDirty the old snapshot stays, so IsDirty reports every copied difference.
			if (!p_bMarkDirty)
				m_sCleanState = State();
			return Result.Success;
		}

		public Result Add()
		{
			Result res = Result.Success;
			// Validation can change this object: it can fill the type key from its code and
			// replace the reason code with its stored spelling. For that reason Values is built
			// after it.
			res += CheckBeforeSave();
			if (res.IsSuccess)
			{
				EntitlementContactKey = DataStore.Insert(TableName, "EntitlementContactKey", Values());
				m_sCleanState = State();
			}
			return res;
		}

		public Result Update()
		{
			Result res = Result.Success;
			// A key of 0 or below never reaches the store. The row must exist before any
			// validation runs, so an unknown key fails even when the values are valid.
			DataRow l_row = EntitlementContactKey > 0 ? DataStore.Find(TableName, "EntitlementContactKey", EntitlementContactKey) : null;
			if (l_row == null)
				return Failure(String.Format("There is no entitlement contact with the key {0} to update.", EntitlementContactKey));

			res += CheckBeforeSave();
			if (res.IsSuccess)
			{
				DataStore.Update(l_row, Values());
				m_sCleanState = State();
			}
			return res;
		}

		/// <summary>Fills the component from a stored row (used by the collection).</summary>
		internal void LoadFrom(DataRow p_row)
		{
			EntitlementContactKey = Converter.CastToInt(DataStore.Get(p_row, "EntitlementContactKey"));
			Identity.IdentityKey = Converter.CastToInt(DataStore.Get(p_row, "IdentityKey"));
			m_objEntitlementType.EntitlementTypeKey = Converter.CastToInt(DataStore.Get(p_row, "EntitlementTypeKey"));
			// When no type row has the stored key, the key stays and only the code is blanked.
			// CheckBeforeSave does not look the type up again while the key is above 0.
			if (m_objEntitlementType.LoadByKey().IsNoDataFound)
				m_objEntitlementType.Code = NullDefault.StringDefault;
			EntitlementNumber = Converter.CastToString(DataStore.Get(p_row, "EntitlementNumber"));
			EffectiveDate = Converter.CastToDateTime(DataStore.Get(p_row, "EffectiveDate"));
			VerifiedDate = Converter.CastToDateTime(DataStore.Get(p_row, "VerifiedDate"));
			ExpireDate = Converter.CastToDateTime(DataStore.Get(p_row, "ExpireDate"));
			string l_sReason = Converter.CastToString(DataStore.Get(p_row, "ExpireReasonCode"));
			// When the lookup finds no reason, the raw stored code is kept. When it finds one,
			// Code already holds the stored, trimmed spelling.
			if (m_objExpireReason.GetEntitlementExpireReasonByID(l_sReason).IsNoDataFound)
				m_objExpireReason.Code = l_sReason;
			m_sCleanState = State();
		}

		/// <summary>
		/// A record needs an identity and a known type; a type given only by code gets its key here.
		/// An expire reason, when given, must be a known one.
		/// </summary>
		Result CheckBeforeSave()
		{
			if (Identity.IdentityKey <= 0)
				return Failure("An entitlement contact needs a contact identity.");

			if (EntitlementType.EntitlementTypeKey <= 0)
			{
				// The type is looked up by code only when the key is missing. On a match
				// GetEntitlementType fills the key; otherwise it resets it. For example, code '
				// abc ' matches a stored 'ABC', because the lookup ignores case and surrounding
				// blanks.
				Result l_typeResult = EntitlementType.GetEntitlementType();
				if (!l_typeResult.IsSuccess || l_typeResult.IsNoDataFound)
					return Failure(String.Format("The entitlement type '{0}' is not defined.", EntitlementType.Code));
			}

			string l_sReason = EntitlementExpireReason.Code.Trim();
			if (l_sReason.Length > 0)
			{
				// The lookup uses a separate object, so a failed lookup leaves this record's
				// reason untouched. On success only the canonical code is copied back.
				IEntitlementExpireReason l_objReason = new EntitlementExpireReason();
				Result l_reasonResult = l_objReason.GetEntitlementExpireReasonByID(l_sReason);
				if (!l_reasonResult.IsSuccess || l_reasonResult.IsNoDataFound)
					return Failure(String.Format("The expire reason '{0}' is not defined.", l_sReason));
				EntitlementExpireReason.Code = l_objReason.Code;
			}
			return Result.Success;
		}

		Dictionary<string, object> Values()
		{
			Dictionary<string, object> l_values = new Dictionary<string, object>();
			l_values["IdentityKey"] = Identity.IdentityKey;
			l_values["EntitlementTypeKey"] = EntitlementType.EntitlementTypeKey;
			l_values["EntitlementNumber"] = EntitlementNumber;
			l_values["EffectiveDate"] = EffectiveDate;
			l_values["VerifiedDate"] = VerifiedDate;
			l_values["ExpireDate"] = ExpireDate;
			// The key column is left out: Insert assigns the key, and Update keeps the existing
			// one.
			l_values["ExpireReasonCode"] = EntitlementExpireReason.Code.Trim();
			return l_values;
		}

		string State()
		{
			return String.Join("|", new string[]
			{
				Converter.CastToString(EntitlementContactKey), Converter.CastToString(Identity.IdentityKey),
				Converter.CastToString(EntitlementType.EntitlementTypeKey), EntitlementType.Code, EntitlementNumber,
				Converter.CastToString(EffectiveDate), Converter.CastToString(VerifiedDate), Converter.CastToString(ExpireDate),
				EntitlementExpireReason.Code
			});
		}
	}
}
