// Stand-in for the Resources module's fiscal year component (Welririx.Resources.FiscalYear): a
// fiscal year of the accounting periods, stored in the FiscalYear table (FiscalYearKey, Year,
// StartDate, EndDate, Description), and the lookup of the one that holds today's date.
using System;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Resources
{
	public interface IFiscalYear : IComponent
	{
		int FiscalYearKey { get; }
		/// <summary>The number the fiscal year is known by (the calendar year it starts in).</summary>
		int Year { get; }
		DateTime StartDate { get; }
		DateTime EndDate { get; }
		string Description { get; }

		/// <summary>Loads the fiscal year that holds today's date; success with IsNoDataFound when none does.</summary>
		Result CurrentFiscalYear();
	}

	[Serializable]
	public class FiscalYear : Component, IFiscalYear
	{
		public const string TableName = "FiscalYear";

		public FiscalYear()
		{
			StartDate = NullDefault.DateTimeDefault;
			EndDate = NullDefault.DateTimeDefault;
			Description = NullDefault.StringDefault;
		}

		public int FiscalYearKey { get; private set; }
		public int Year { get; private set; }
		public DateTime StartDate { get; private set; }
		public DateTime EndDate { get; private set; }
		public string Description { get; private set; }

		public Result CurrentFiscalYear()
		{
			DateTime l_dtToday = ServerApplication.GetDateToday().Date;
			lock (DataStore.SyncRoot)
			{
				foreach (DataRow l_row in DataStore.Table(TableName).Rows)
				{
					DateTime l_dtStart = Converter.CastToDateTime(DataStore.Get(l_row, "StartDate"));
					DateTime l_dtEnd = Converter.CastToDateTime(DataStore.Get(l_row, "EndDate"));
					if (l_dtStart != NullDefault.DateTimeDefault && l_dtStart.Date <= l_dtToday
						&& (l_dtEnd == NullDefault.DateTimeDefault || l_dtToday <= l_dtEnd.Date))
					{
						LoadFrom(l_row);
						return Result.Success;
					}
				}
			}
			return NotFound();
		}

		internal void LoadFrom(DataRow p_row)
		{
			FiscalYearKey = Converter.CastToInt(DataStore.Get(p_row, "FiscalYearKey"));
			Year = Converter.CastToInt(DataStore.Get(p_row, "Year"));
			StartDate = Converter.CastToDateTime(DataStore.Get(p_row, "StartDate"));
			EndDate = Converter.CastToDateTime(DataStore.Get(p_row, "EndDate"));
			Description = Converter.CastToString(DataStore.Get(p_row, "Description"));
		}
	}
}
