// Stand-in for the platform's value converter (Welririx.Core.Converter): casts that never throw and
// give the NullDefault values for null, DBNull and text that does not parse.
using System;
using System.Globalization;
using Welririx.Core.Business;

namespace Welririx.Core
{
	public static class Converter
	{
		static bool IsEmpty(object value)
		{
			return value == null || value is DBNull || (value is string && ((string)value).Trim().Length == 0);
		}

		public static string CastToString(object value)
		{
			if (value == null || value is DBNull) return NullDefault.StringDefault;
			if (value is DateTime) return ((DateTime)value).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
			if (value is IFormattable) return ((IFormattable)value).ToString(null, CultureInfo.InvariantCulture);
			return value.ToString();
		}

		public static int CastToInt(object value)
		{
			if (IsEmpty(value)) return NullDefault.IntDefault;
			if (value is Enum) return Convert.ToInt32(value);
			if (value is bool) return (bool)value ? 1 : 0;
			double d;
			if (value is IConvertible && !(value is string))
				try { return Convert.ToInt32(value, CultureInfo.InvariantCulture); } catch (Exception) { return NullDefault.IntDefault; }
			return double.TryParse(value.ToString().Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out d)
				? (int)d : NullDefault.IntDefault;
		}

		public static double CastToDouble(object value)
		{
			double d;
			if (IsEmpty(value)) return NullDefault.DoubleDefault;
			if (value is IConvertible && !(value is string))
				try { return Convert.ToDouble(value, CultureInfo.InvariantCulture); } catch (Exception) { return NullDefault.DoubleDefault; }
			return double.TryParse(value.ToString().Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out d)
				? d : NullDefault.DoubleDefault;
		}

		public static decimal CastToDecimal(object value)
		{
			decimal d;
			if (value is decimal) return (decimal)value;
			if (value is string && decimal.TryParse(((string)value).Trim(), NumberStyles.Any, CultureInfo.InvariantCulture, out d)) return d;
			return (decimal)CastToDouble(value);
		}

		public static bool CastToBool(object value)
		{
			if (IsEmpty(value)) return false;
			if (value is bool) return (bool)value;
			string s = value.ToString().Trim().ToUpperInvariant();
			return s == "TRUE" || s == "Y" || s == "YES" || s == "1" || s == "ON";
		}

		public static DateTime CastToDateTime(object value)
		{
			if (IsEmpty(value)) return NullDefault.DateTimeDefault;
			if (value is DateTime) return (DateTime)value;
			DateTime d;
			string[] formats = { "MM/dd/yyyy", "M/d/yyyy", "yyyy-MM-dd", "yyyy-MM-ddTHH:mm:ss", "MM/dd/yyyy HH:mm:ss", "M/d/yyyy h:mm:ss tt" };
			string s = value.ToString().Trim();
			if (DateTime.TryParseExact(s, formats, CultureInfo.InvariantCulture, DateTimeStyles.None, out d)) return d;
			return DateTime.TryParse(s, CultureInfo.InvariantCulture, DateTimeStyles.None, out d) ? d : NullDefault.DateTimeDefault;
		}
	}
}

namespace Welririx.Core.Business
{
	/// <summary>The platform's "no value" defaults.</summary>
	public static class NullDefault
	{
		public static readonly int IntDefault = 0;
		public static readonly string StringDefault = "";
		public static readonly double DoubleDefault = 0;
		public static readonly decimal DecimalDefault = 0;
		public static readonly bool BoolDefault = false;
		public static readonly DateTime DateTimeDefault = new DateTime(1900, 1, 1);
	}
}
