// Stand-in for the Resources module's fiscal year collection (Welririx.Resources.FiscalYearCollection):
// all fiscal years (Load, the latest first) or those known by a year number.
using System;
using System.Collections.Generic;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Resources
{
	public interface IFiscalYearCollection : IComponentCollection, IReadOnlyComponent
	{
		IFiscalYear this[int p_iIndex] { get; }

		/// <summary>Loads the fiscal years known by that year number; success, with Count 0 when there is none.</summary>
		Result GetFiscalYearOfYear(int p_iYear);
	}

	[Serializable]
	public class FiscalYearCollection : ComponentCollection<IFiscalYear>, IFiscalYearCollection
	{
		public Result GetFiscalYearOfYear(int p_iYear)
		{
			Clear();
			foreach (IFiscalYear l_objYear in LoadItems())
				if (l_objYear.Year == p_iYear) Add(l_objYear);
			return Result.Success;
		}

		/// <summary>Every fiscal year, the latest first.</summary>
		protected override IEnumerable<IFiscalYear> LoadItems()
		{
			List<IFiscalYear> l_years = new List<IFiscalYear>();
			lock (DataStore.SyncRoot)
			{
				foreach (DataRow l_row in DataStore.Table(FiscalYear.TableName).Rows)
				{
					FiscalYear l_objYear = new FiscalYear();
					l_objYear.CurrentUser = CurrentUser;
					l_objYear.LoadFrom(l_row);
					l_years.Add(l_objYear);
				}
			}
			l_years.Sort((a, b) => b.StartDate.CompareTo(a.StartDate));
			return l_years;
		}
	}
}
