using System;
using System.Collections.Generic;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Billing
{
	/// <summary>Why an entitlement was expired: a code from the EntitlementExpireReason table.</summary>
	public interface IEntitlementExpireReason : IComponent
	{
		int EntitlementExpireReasonKey { get; set; }
		string Code { get; set; }
		string Description { get; set; }

		/// <summary>Loads the reason by its code; success with IsNoDataFound when no reason has it.</summary>
		Result GetEntitlementExpireReasonByID(string p_sCode);
	}

	[Serializable]
	public class EntitlementExpireReason : Component, IEntitlementExpireReason
	{
		public const string TableName = "EntitlementExpireReason";

		string m_sCode = NullDefault.StringDefault;
		string m_sDescription = NullDefault.StringDefault;

		public int EntitlementExpireReasonKey { get; set; }
		public string Code { get { return m_sCode; } set { m_sCode = value ?? NullDefault.StringDefault; } }
		public string Description { get { return m_sDescription; } set { m_sDescription = value ?? NullDefault.StringDefault; } }

		public Result GetEntitlementExpireReasonByID(string p_sCode)
		{
			string l_sCode = (p_sCode ?? NullDefault.StringDefault).Trim();
			List<DataRow> l_rows = l_sCode.Length == 0
				? new List<DataRow>()
				: EntitlementStore.RowsByCode(TableName, "Code", l_sCode);
			if (l_rows.Count == 0)
				return NotFound();

			// The stored spelling of the code is kept, so the caller gets the canonical code back.
			DataRow l_row = l_rows[0];
			EntitlementExpireReasonKey = Converter.CastToInt(DataStore.Get(l_row, "EntitlementExpireReasonKey"));
			Code = Converter.CastToString(DataStore.Get(l_row, "Code")).Trim();
			Description = Converter.CastToString(DataStore.Get(l_row, "Description"));
			return Result.Success;
		}
	}
}
