/*
 * Holds one read-only version of a rebate group. The property setters are private, so values come
 * only from the constructor defaults or from LoadFrom, which the rebate group collection calls for
 * each stored row.
 */
using System;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Billing
{
	/// <summary>One effective-dated version of a rebate group (table RebateGroup, key RebateGroupKey).</summary>
	public interface IRebateGroup : IComponent
	{
		int RebateGroupKey { get; }
		string Code { get; }
		string Description { get; }
		DateTime EffectiveDate { get; }
	}

	[Serializable]
	public class RebateGroup : Component, IRebateGroup
	{
		public const string TableName = "RebateGroup";

		public RebateGroup()
		{
			Code = NullDefault.StringDefault;
			Description = NullDefault.StringDefault;
			EffectiveDate = NullDefault.DateTimeDefault;
		}

		public int RebateGroupKey { get; private set; }
		public string Code { get; private set; }
		public string Description { get; private set; }
		public DateTime EffectiveDate { get; private set; }

		internal void LoadFrom(DataRow p_row)
		{
			RebateGroupKey = Converter.CastToInt(DataStore.Get(p_row, "RebateGroupKey"));
			// The code is trimmed because the collection groups versions by code and skips empty
			// codes. The description is not trimmed.
			Code = Converter.CastToString(DataStore.Get(p_row, "Code")).Trim();
			Description = Converter.CastToString(DataStore.Get(p_row, "Description"));
			EffectiveDate = Converter.CastToDateTime(DataStore.Get(p_row, "EffectiveDate"));
		}
	}
}
