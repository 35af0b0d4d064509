// Stand-in for the platform's data layer (Welririx.Core.Data): the in-memory store loaded from the
// seed file, and the where-conditions (DBOperativeCollection) that collections filter with.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using Welririx.Core.Business;

namespace Welririx.Core.Data
{
	public enum ComparisonOperator { Equals, NotEquals, Like, CaseInsensitiveLk, BeginsWith, GreaterThan, GreaterThanOrEqual, LessThan, LessThanOrEqual, IsNull, InList }
	public enum Concatinator { And, Or }
	public enum OrderByDirection { Ascending, Descending, DESCENDING, DescendingOrder }

	/// <summary>The in-memory database: one DataSet, loaded from the seed file the first time it is used.</summary>
	public static class DataStore
	{
		static DataSet s_data;
		public static readonly object SyncRoot = new object();

		/// <summary>The seed file; by default SeedData.xml beside this assembly.</summary>
		public static string SeedFile { get; set; }

		public static DataSet Data
		{
			get
			{
				lock (SyncRoot)
				{
					if (s_data == null) Load();
					return s_data;
				}
			}
		}

		public static void Load()
		{
			lock (SyncRoot)
			{
				string file = SeedFile;
				if (string.IsNullOrEmpty(file))
					file = Path.Combine(Path.GetDirectoryName(new Uri(typeof(DataStore).Assembly.CodeBase).LocalPath), "SeedData.xml");
				var data = new DataSet("Store");
				data.ReadXml(file, XmlReadMode.InferSchema);
				foreach (string more in Directory.GetFiles(Path.GetDirectoryName(file), "SeedData.*.xml"))
				{
					var part = new DataSet("Store");
					part.ReadXml(more, XmlReadMode.InferSchema);
					data.Merge(part, false, MissingSchemaAction.Add);
				}
				s_data = data;
			}
		}

		/// <summary>The table of that name; an empty one is created when the seed has no rows for it.</summary>
		public static DataTable Table(string name)
		{
			lock (SyncRoot)
			{
				DataSet data = Data;
				return data.Tables.Contains(name) ? data.Tables[name] : data.Tables.Add(name);
			}
		}

		/// <summary>The rows of a table whose column holds the value (compared as text).</summary>
		public static List<DataRow> Rows(string table, string column, object value)
		{
			lock (SyncRoot)
			{
				var rows = new List<DataRow>();
				DataTable t = Table(table);
				if (!t.Columns.Contains(column)) return rows;
				string text = Converter.CastToString(value);
				foreach (DataRow row in t.Rows)
					if (Converter.CastToString(row[column]) == text) rows.Add(row);
				return rows;
			}
		}

		/// <summary>The row of that key, or null; keys of 1 or less mean "no record".</summary>
		public static DataRow FindByKey(string table, string keyColumn, int key)
		{
			return key <= 1 ? null : Find(table, keyColumn, key);
		}

		/// <summary>Writes the values into the row of that key; false when there is no such row.</summary>
		public static bool Update(string table, string keyColumn, int key, IDictionary<string, object> values)
		{
			lock (SyncRoot)
			{
				DataRow row = FindByKey(table, keyColumn, key);
				if (row != null) Update(row, values);
				return row != null;
			}
		}

		/// <summary>Removes every row whose column holds the value; returns how many went.</summary>
		public static int Delete(string table, string column, object value)
		{
			lock (SyncRoot)
			{
				List<DataRow> rows = Rows(table, column, value);
				foreach (DataRow row in rows) row.Table.Rows.Remove(row);
				return rows.Count;
			}
		}

		public static string GetString(DataRow row, string column) { return Converter.CastToString(Get(row, column)); }
		public static int GetInt(DataRow row, string column) { return Converter.CastToInt(Get(row, column)); }
		public static double GetDouble(DataRow row, string column) { return Converter.CastToDouble(Get(row, column)); }
		public static DateTime GetDate(DataRow row, string column) { return Converter.CastToDateTime(Get(row, column)); }

		public static DataRow Find(string table, string column, object value)
		{
			List<DataRow> rows = Rows(table, column, value);
			return rows.Count > 0 ? rows[0] : null;
		}

		/// <summary>The next free key of a table's key column.</summary>
		public static int NextKey(string table, string column)
		{
			int max = 0;
			DataTable t = Table(table);
			if (t.Columns.Contains(column))
				foreach (DataRow row in t.Rows) max = Math.Max(max, Converter.CastToInt(row[column]));
			return max + 1;
		}

		/// <summary>A copy of the rows of a table, safe to walk while others write.</summary>
		public static List<DataRow> AllRows(string table)
		{
			lock (SyncRoot)
			{
				var rows = new List<DataRow>();
				foreach (DataRow row in Table(table).Rows) rows.Add(row);
				return rows;
			}
		}

		/// <summary>Adds a row with the next key of the table and the values; returns the key. Keys of 1
		/// or less mean "no record" to the product, so a new key is at least 2.</summary>
		public static int Insert(string table, string keyColumn, IDictionary<string, object> values)
		{
			lock (SyncRoot)
			{
				DataTable t = Table(table);
				int key = Math.Max(NextKey(table, keyColumn), 2);
				DataRow row = t.NewRow();
				t.Rows.Add(row);
				Set(row, keyColumn, key);
				Update(row, values);
				return key;
			}
		}

		/// <summary>Writes the values into a row.</summary>
		public static void Update(DataRow row, IDictionary<string, object> values)
		{
			lock (SyncRoot)
			{
				foreach (KeyValuePair<string, object> value in values) Set(row, value.Key, value.Value);
			}
		}

		/// <summary>Reads a column as stored (text), "" when the column is absent.</summary>
		public static object Get(DataRow row, string column)
		{
			return row.Table.Columns.Contains(column) ? row[column] : null;
		}

		/// <summary>Writes a value as text; dates as MM/dd/yyyy, the NullDefault values as empty.</summary>
		public static void Set(DataRow row, string column, object value)
		{
			if (!row.Table.Columns.Contains(column)) row.Table.Columns.Add(column, typeof(string));
			if (value is DateTime && (DateTime)value == NullDefault.DateTimeDefault) value = null;
			row[column] = value == null ? (object)DBNull.Value : Converter.CastToString(value);
		}
	}

	/// <summary>One condition: a field path of a component compared with a value.</summary>
	[Serializable]
	public class IDOperativeByCommonID
	{
		public IDOperativeByCommonID(string alias, string fieldPath, ComparisonOperator op, object value)
		{
			Alias = alias; FieldPath = fieldPath; Operator = op; Value = value;
		}

		public string Alias { get; private set; }
		public string FieldPath { get; private set; }
		public ComparisonOperator Operator { get; private set; }
		public object Value { get; private set; }

		public virtual bool Matches(Func<string, object> fieldValue)
		{
			object actual = fieldValue(FieldPath);
			string text = Converter.CastToString(actual);
			string wanted = Converter.CastToString(Value);
			switch (Operator)
			{
				case ComparisonOperator.IsNull:
					return actual == null || actual is DBNull || text.Length == 0
						|| (actual is DateTime && (DateTime)actual == NullDefault.DateTimeDefault);
				case ComparisonOperator.InList:
					foreach (object item in (Value as IEnumerable) ?? new object[0])
						if (Converter.CastToString(item) == text) return true;
					return false;
				case ComparisonOperator.Like:
				case ComparisonOperator.CaseInsensitiveLk:
					return Like(text, wanted);
				case ComparisonOperator.BeginsWith:
					return text.StartsWith(wanted.TrimEnd('%', '*'), StringComparison.OrdinalIgnoreCase);
				case ComparisonOperator.NotEquals:
					return Compare(actual, Value) != 0;
				case ComparisonOperator.GreaterThan: return Compare(actual, Value) > 0;
				case ComparisonOperator.GreaterThanOrEqual: return Compare(actual, Value) >= 0;
				case ComparisonOperator.LessThan: return Compare(actual, Value) < 0;
				case ComparisonOperator.LessThanOrEqual: return Compare(actual, Value) <= 0;
				default: return Compare(actual, Value) == 0;
			}
		}

		/// <summary>SQL LIKE with % and * as wild cards, ignoring case; without a wild card, a prefix match.</summary>
		static bool Like(string text, string pattern)
		{
			pattern = pattern.Replace('*', '%');
			if (pattern.IndexOf('%') < 0) pattern += "%";
			string regex = "^" + System.Text.RegularExpressions.Regex.Escape(pattern).Replace("%", ".*").Replace("_", ".") + "$";
			return System.Text.RegularExpressions.Regex.IsMatch(text, regex, System.Text.RegularExpressions.RegexOptions.IgnoreCase);
		}

		static int Compare(object actual, object wanted)
		{
			if (wanted is DateTime || actual is DateTime)
				return Converter.CastToDateTime(actual).Date.CompareTo(Converter.CastToDateTime(wanted).Date);
			double a, b;
			string sa = Converter.CastToString(actual), sb = Converter.CastToString(wanted);
			if (double.TryParse(sa, NumberStyles.Any, CultureInfo.InvariantCulture, out a)
				&& double.TryParse(sb, NumberStyles.Any, CultureInfo.InvariantCulture, out b))
				return a.CompareTo(b);
			return string.Compare(sa, sb, StringComparison.OrdinalIgnoreCase);
		}
	}

	/// <summary>A nested group of conditions, joined inside by one concatinator and to the outside by another.</summary>
	[Serializable]
	public class IDOpNestCollection : IDOperativeByCommonID
	{
		public IDOpNestCollection(DBOperativeCollection inner, Concatinator inside, Concatinator outside)
			: base("", "", ComparisonOperator.Equals, null)
		{
			Inner = inner; Inside = inside; Outside = outside;
		}

		public DBOperativeCollection Inner { get; private set; }
		public Concatinator Inside { get; private set; }
		public Concatinator Outside { get; private set; }

		public override bool Matches(Func<string, object> fieldValue)
		{
			return Inner.Matches(fieldValue, Inside);
		}
	}

	/// <summary>A where-condition: conditions joined with AND.</summary>
	[Serializable]
	public class DBOperativeCollection : IEnumerable
	{
		readonly List<IDOperativeByCommonID> m_items = new List<IDOperativeByCommonID>();

		public int Count { get { return m_items.Count; } }
		public void Add(IDOperativeByCommonID item) { m_items.Add(item); }
		public void Clear() { m_items.Clear(); }
		public IEnumerator GetEnumerator() { return m_items.GetEnumerator(); }

		public bool Matches(Func<string, object> fieldValue)
		{
			return Matches(fieldValue, Concatinator.And);
		}

		public bool Matches(Func<string, object> fieldValue, Concatinator join)
		{
			if (m_items.Count == 0) return true;
			foreach (IDOperativeByCommonID item in m_items)
			{
				bool ok = item.Matches(fieldValue);
				if (join == Concatinator.Or && ok) return true;
				if (join == Concatinator.And && !ok) return false;
			}
			return join == Concatinator.And;
		}
	}
}

namespace Welririx.Core.Data.Paging
{
	/// <summary>A page of query results.</summary>
	public class DataSetPager : System.Data.DataSet { }
}
