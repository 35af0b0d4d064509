using System;
using System.Collections.Generic;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Billing
{
	/// <summary>The rebate groups, each in its latest effective version.</summary>
	public interface IRebateGroupCollection : IComponentCollection
	{
		/// <summary>
		/// Loads the latest version in effect today of each rebate group and adds one row per group
		/// (gcRebateGroupKey, gcRebateGroupCode, gcDescription, gcEffectiveDate) to the table, which is
		/// emptied first and created when null. An empty code or description selects all; a code is
		/// matched exactly (ignoring case), a description as a part of the text. No row means no such group.
		/// </summary>
		Result GetLatestRebateGroups(string p_sRebateGroupCode, string p_sDescription, ref DataTable p_dtRebateGroups);
	}

	[Serializable]
	public class RebateGroupCollection : ComponentCollection<IRebateGroup>, IRebateGroupCollection
	{
		public Result GetLatestRebateGroups(string p_sRebateGroupCode, string p_sDescription, ref DataTable p_dtRebateGroups)
		{
			Result res = Result.Success;
			string l_sCode = (p_sRebateGroupCode ?? NullDefault.StringDefault).Trim();
			string l_sDescription = (p_sDescription ?? NullDefault.StringDefault).Trim();
			DateTime l_dtToday = ServerApplication.GetDateToday();

			// The latest version of each code that is already in effect.
			Dictionary<string, RebateGroup> l_latest = new Dictionary<string, RebateGroup>(StringComparer.OrdinalIgnoreCase);
			foreach (DataRow l_row in DataStore.AllRows(RebateGroup.TableName))
			{
				RebateGroup l_objGroup = new RebateGroup();
				l_objGroup.LoadFrom(l_row);
				if (l_objGroup.Code.Length == 0 || l_objGroup.EffectiveDate.Date > l_dtToday)
					continue;
				RebateGroup l_objKnown;
				if (!l_latest.TryGetValue(l_objGroup.Code, out l_objKnown) || l_objGroup.EffectiveDate > l_objKnown.EffectiveDate)
					l_latest[l_objGroup.Code] = l_objGroup;
			}

			Clear();
			foreach (RebateGroup l_objGroup in l_latest.Values)
			{
				if (MatchesCode(l_objGroup.Code, l_sCode) && MatchesDescription(l_objGroup.Description, l_sDescription))
				{
					l_objGroup.CurrentUser = CurrentUser;
					Add(l_objGroup);
				}
			}
			res += SetOrderBy("Code", OrderByDirection.Ascending);

			try
			{
				if (p_dtRebateGroups == null)
				{
					p_dtRebateGroups = new DataTable();
					p_dtRebateGroups.Columns.Add(new DataColumn("gcRebateGroupKey", typeof(int)));
					p_dtRebateGroups.Columns.Add(new DataColumn("gcRebateGroupCode", typeof(string)));
					p_dtRebateGroups.Columns.Add(new DataColumn("gcDescription", typeof(string)));
					p_dtRebateGroups.Columns.Add(new DataColumn("gcEffectiveDate", typeof(DateTime)));
				}
				p_dtRebateGroups.Rows.Clear();
				foreach (IRebateGroup l_objGroup in this)
				{
					DataRow l_row = p_dtRebateGroups.NewRow();
					SetCell(l_row, "gcRebateGroupKey", l_objGroup.RebateGroupKey);
					SetCell(l_row, "gcRebateGroupCode", l_objGroup.Code);
					SetCell(l_row, "gcDescription", l_objGroup.Description);
					SetCell(l_row, "gcEffectiveDate", l_objGroup.EffectiveDate);
					p_dtRebateGroups.Rows.Add(l_row);
				}
			}
			catch (Exception e)
			{
				res += Failure(e.Message + " in GetLatestRebateGroups().");
			}
			return res;
		}

		static void SetCell(DataRow p_row, string p_sColumn, object p_objValue)
		{
			if (p_row.Table.Columns.Contains(p_sColumn))
				p_row[p_sColumn] = p_objValue;
		}

		static bool MatchesCode(string p_sCode, string p_sWanted)
		{
			return p_sWanted.Length == 0 || String.Equals(p_sCode, p_sWanted, StringComparison.OrdinalIgnoreCase);
		}

		static bool MatchesDescription(string p_sDescription, string p_sWanted)
		{
			return p_sWanted.Length == 0 || p_sDescription.IndexOf(p_sWanted, StringComparison.OrdinalIgnoreCase) >= 0;
		}
	}
}
