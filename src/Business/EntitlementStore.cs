using System;
using System.Collections.Generic;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Billing
{
	/// <summary>
	/// Row access shared by the entitlement and rebate components: code lookups that ignore case
	/// and surrounding blanks.
	/// </summary>
	internal static class EntitlementStore
	{
		/// <summary>True when the stored code equals the wanted one, ignoring case and blanks.</summary>
		public static bool SameCode(object p_objStored, string p_sWanted)
		{
			return String.Equals(Converter.CastToString(p_objStored).Trim(), (p_sWanted ?? NullDefault.StringDefault).Trim(),
				StringComparison.OrdinalIgnoreCase);
		}

		/// <summary>The rows of a table whose code column holds the code (see SameCode).</summary>
		public static List<DataRow> RowsByCode(string p_sTable, string p_sColumn, string p_sCode)
		{
			List<DataRow> l_rows = new List<DataRow>();
			lock (DataStore.SyncRoot)
			{
				DataTable l_table = DataStore.Table(p_sTable);
				if (l_table.Columns.Contains(p_sColumn))
					foreach (DataRow l_row in l_table.Rows)
						if (SameCode(l_row[p_sColumn], p_sCode)) l_rows.Add(l_row);
			}
			return l_rows;
		}
	}
}
