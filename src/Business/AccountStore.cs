using System;
using System.Collections.Generic;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Billing
{
	/// <summary>
	/// Row access of the account contact components: reads, inserts (with the next key of the
	/// table), updates and deletes of the account's tables, each under the store's lock. Keys of 1
	/// or less mean "no stored record", so new keys start at 2.
	/// </summary>
	internal static class AccountStore
	{
		/// <summary>A copy of the rows of a table whose column holds the value.</summary>
		public static List<DataRow> Rows(string p_sTable, string p_sColumn, object p_objValue)
		{
			lock (DataStore.SyncRoot)
			{
				return DataStore.Rows(p_sTable, p_sColumn, p_objValue);
			}
		}

		/// <summary>The row of that key, or null.</summary>
		public static DataRow FindByKey(string p_sTable, string p_sKeyColumn, int p_iKey)
		{
			if (p_iKey <= ConstNumbers.One) return null;
			lock (DataStore.SyncRoot)
			{
				return DataStore.Find(p_sTable, p_sKeyColumn, p_iKey);
			}
		}

		public static string GetString(DataRow p_row, string p_sColumn)
		{
			return Converter.CastToString(DataStore.Get(p_row, p_sColumn));
		}

		public static int GetInt(DataRow p_row, string p_sColumn)
		{
			return Converter.CastToInt(DataStore.Get(p_row, p_sColumn));
		}

		public static double GetDouble(DataRow p_row, string p_sColumn)
		{
			return Converter.CastToDouble(DataStore.Get(p_row, p_sColumn));
		}

		public static DateTime GetDate(DataRow p_row, string p_sColumn)
		{
			return Converter.CastToDateTime(DataStore.Get(p_row, p_sColumn));
		}

		/// <summary>Writes the values into the row of that key; false when there is no such row.</summary>
		public static bool Update(string p_sTable, string p_sKeyColumn, int p_iKey, IDictionary<string, object> p_values)
		{
			lock (DataStore.SyncRoot)
			{
				DataRow l_row = FindByKey(p_sTable, p_sKeyColumn, p_iKey);
				if (l_row == null) return false;
				DataStore.Update(l_row, p_values);
				return true;
			}
		}

		/// <summary>Removes every row whose column holds the value; returns how many went.</summary>
		public static int Delete(string p_sTable, string p_sColumn, object p_objValue)
		{
			lock (DataStore.SyncRoot)
			{
				List<DataRow> l_rows = DataStore.Rows(p_sTable, p_sColumn, p_objValue);
				foreach (DataRow l_row in l_rows) l_row.Table.Rows.Remove(l_row);
				return l_rows.Count;
			}
		}
	}
}
