using System;
using System.Collections.Generic;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Billing
{
	/// <summary>
	/// The rebate transactions of one contact identity (Identity). Every load replaces the content;
	/// the order is the one set with SetOrderBy, by default the latest period first.
	/// </summary>
	public interface IRebateTransactionCollection : IComponentCollection, IReadOnlyComponent
	{
		int Identity { get; set; }

		/// <summary>The identity's transactions in the rebate group, all fiscal years.</summary>
		Result GetRebateTransactions(string p_sRebateGroup);

		/// <summary>The identity's transactions of the fiscal year that starts on that date.</summary>
		Result GetRebateTransactions(DateTime p_dtFiscalYearStartDate);

		/// <summary>The identity's transactions of that fiscal year in the rebate group.</summary>
		Result GetRebateTransactions(DateTime p_dtFiscalYearStartDate, string p_sRebateGroup);
	}

	[Serializable]
	public class RebateTransactionCollection : ComponentCollection<IRebateTransaction>, IRebateTransactionCollection
	{
		bool m_bOrdered;

		public int Identity { get; set; }

		/// <summary>Loads every transaction of the identity.</summary>
		public override Result Load()
		{
			return Fill(null, NullDefault.DateTimeDefault, NullDefault.DateTimeDefault);
		}

		public Result GetRebateTransactions(string p_sRebateGroup)
		{
			return Fill(p_sRebateGroup ?? NullDefault.StringDefault, NullDefault.DateTimeDefault, NullDefault.DateTimeDefault);
		}

		public Result GetRebateTransactions(DateTime p_dtFiscalYearStartDate)
		{
			return Fill(null, p_dtFiscalYearStartDate.Date, FiscalYearEndDate(p_dtFiscalYearStartDate));
		}

		public Result GetRebateTransactions(DateTime p_dtFiscalYearStartDate, string p_sRebateGroup)
		{
			return Fill(p_sRebateGroup ?? NullDefault.StringDefault, p_dtFiscalYearStartDate.Date, FiscalYearEndDate(p_dtFiscalYearStartDate));
		}

		/// <summary>
		/// The last day of the fiscal year that starts on that date, from the FiscalYear table
		/// (StartDate, EndDate); a year less a day when no fiscal year starts then.
		/// </summary>
		static DateTime FiscalYearEndDate(DateTime p_dtStart)
		{
			foreach (DataRow l_row in DataStore.AllRows("FiscalYear"))
			{
				if (Converter.CastToDateTime(DataStore.Get(l_row, "StartDate")).Date != p_dtStart.Date) continue;
				DateTime l_dtEnd = Converter.CastToDateTime(DataStore.Get(l_row, "EndDate"));
				if (l_dtEnd != NullDefault.DateTimeDefault) return l_dtEnd.Date;
			}
			return p_dtStart.Date.AddYears(1).AddDays(-1);
		}

		/// <summary>
		/// Replaces the content with the identity's transactions, of the rebate group when one is
		/// given (null: any) and whose period starts within the dates when they are given.
		/// </summary>
		Result Fill(string p_sRebateGroup, DateTime p_dtFrom, DateTime p_dtTo)
		{
			Result res = Result.Success;
			Clear();
			if (Identity > 0)
			{
				List<DataRow> l_rows;
				lock (DataStore.SyncRoot)
					l_rows = DataStore.Rows(RebateTransaction.TableName, "IdentityKey", Identity);
				foreach (DataRow l_row in l_rows)
				{
					if (p_sRebateGroup != null && !EntitlementStore.SameCode(DataStore.Get(l_row, "RebateGroupCode"), p_sRebateGroup))
						continue;
					DateTime l_dtPeriodFrom = Converter.CastToDateTime(DataStore.Get(l_row, "PeriodFromDate")).Date;
					if (p_dtFrom != NullDefault.DateTimeDefault && (l_dtPeriodFrom < p_dtFrom || l_dtPeriodFrom > p_dtTo))
						continue;
					RebateTransaction l_objTransaction = new RebateTransaction();
					l_objTransaction.CurrentUser = CurrentUser;
					l_objTransaction.LoadFrom(l_row);
					Add(l_objTransaction);
				}
			}
			if (!m_bOrdered)
				res += base.SetOrderBy("PeriodFromDate", OrderByDirection.Descending, "RebateTransactionKey", OrderByDirection.Descending);
			else
				res += base.SetOrderBy(m_orderBy);
			return res;
		}

		object[] m_orderBy = new object[0];

		/// <summary>Sets the order of this and later loads.</summary>
		public new Result SetOrderBy(params object[] p_objFieldsAndDirections)
		{
			m_orderBy = p_objFieldsAndDirections ?? new object[0];
			m_bOrdered = m_orderBy.Length > 0;
			return base.SetOrderBy(m_orderBy);
		}
	}
}
