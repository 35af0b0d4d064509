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
	/// and surrounding blanks, and inserts that create the columns a table does not have yet.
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

		/// <summary>A copy of the rows of a table, safe to walk while others write.</summary>
		public static List<DataRow> AllRows(string p_sTable)
		{
			lock (DataStore.SyncRoot)
			{
				List<DataRow> l_rows = new List<DataRow>();
				foreach (DataRow l_row in DataStore.Table(p_sTable).Rows) l_rows.Add(l_row);
				return l_rows;
			}
		}

		/// <summary>
		/// Adds a row with the next key and the given values; returns the new key. Keys of 1 or less
		/// mean "none", so a new key is at least 2.
		/// </summary>
		public static int Insert(string p_sTable, string p_sKeyColumn, IDictionary<string, object> p_values)
		{
			lock (DataStore.SyncRoot)
			{
				DataTable l_table = DataStore.Table(p_sTable);
				int l_iKey = Math.Max(DataStore.NextKey(p_sTable, p_sKeyColumn), 2);
				if (!l_table.Columns.Contains(p_sKeyColumn)) l_table.Columns.Add(p_sKeyColumn, typeof(string));
				foreach (string l_sColumn in p_values.Keys)
					if (!l_table.Columns.Contains(l_sColumn)) l_table.Columns.Add(l_sColumn, typeof(string));
				DataRow l_row = l_table.NewRow();
				DataStore.Set(l_row, p_sKeyColumn, l_iKey);
				foreach (KeyValuePair<string, object> l_value in p_values)
					DataStore.Set(l_row, l_value.Key, l_value.Value);
				l_table.Rows.Add(l_row);
				return l_iKey;
			}
		}

		/// <summary>Writes the values into an existing row.</summary>
		public static void Update(DataRow p_row, IDictionary<string, object> p_values)
		{
			lock (DataStore.SyncRoot)
			{
				foreach (KeyValuePair<string, object> l_value in p_values)
					DataStore.Set(p_row, l_value.Key, l_value.Value);
			}
		}
	}
}
