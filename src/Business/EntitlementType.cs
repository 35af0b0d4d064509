using System;
using System.Collections.Generic;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;

namespace Welririx.Billing
{
	/// <summary>A kind of entitlement: a code, and whether one identity may be entitled on several accounts.</summary>
	public interface IEntitlementType : IComponent
	{
		int EntitlementTypeKey { get; set; }
		string Code { get; set; }
		string Description { get; set; }
		bool IsMultipleAccountsAllowed { get; set; }

		/// <summary>Loads the type by Code; success with IsNoDataFound when no type has that code.</summary>
		Result GetEntitlementType();
	}

	/// <summary>An entitlement type, stored in the EntitlementType table (key EntitlementTypeKey).</summary>
	[Serializable]
	public class EntitlementType : Component, IEntitlementType
	{
		public const string TableName = "EntitlementType";

		string m_sCode = NullDefault.StringDefault;
		string m_sDescription = NullDefault.StringDefault;

		public int EntitlementTypeKey { get; set; }
		public string Code { get { return m_sCode; } set { m_sCode = value ?? NullDefault.StringDefault; } }
		public string Description { get { return m_sDescription; } set { m_sDescription = value ?? NullDefault.StringDefault; } }
		public bool IsMultipleAccountsAllowed { get; set; }

		public Result GetEntitlementType()
		{
			Result res = Result.Success;
			List<DataRow> l_rows = Code.Trim().Length == 0
				? new List<DataRow>()
				: EntitlementStore.RowsByCode(TableName, "Code", Code);
			if (l_rows.Count == 0)
			{
				// An empty or unknown code is no type: the key goes back to its default.
				EntitlementTypeKey = NullDefault.IntDefault;
				Description = NullDefault.StringDefault;
				IsMultipleAccountsAllowed = false;
				res += NotFound();
			}
			else
			{
				LoadFrom(l_rows[0]);
			}
			return res;
		}

		/// <summary>Loads the type by its key; success with IsNoDataFound when no row matches.</summary>
		internal Result LoadByKey()
		{
			DataRow l_row = Welririx.Core.Data.DataStore.Find(TableName, "EntitlementTypeKey", EntitlementTypeKey);
			if (l_row == null) return NotFound();
			LoadFrom(l_row);
			return Result.Success;
		}

		void LoadFrom(DataRow p_row)
		{
			EntitlementTypeKey = Converter.CastToInt(p_row["EntitlementTypeKey"]);
			Code = Converter.CastToString(Welririx.Core.Data.DataStore.Get(p_row, "Code")).Trim();
			Description = Converter.CastToString(Welririx.Core.Data.DataStore.Get(p_row, "Description"));
			IsMultipleAccountsAllowed = Converter.CastToBool(Welririx.Core.Data.DataStore.Get(p_row, "IsMultipleAccountsAllowed"));
		}
	}
}
