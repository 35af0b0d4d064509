/*
 * Records a rebate transaction for a contact identity and writes it once to the RebateTransaction
 * table. Callers set the identity, period, group code, amounts and comments. They set the linked
 * account, bill, bill run, line item and account transaction through the owned sub-objects. They
 * then call Add, which validates, resolves the group through
 * RebateGroupCollection.GetLatestRebateGroups and inserts one row. The key has a private setter
 * and is set only by Add or LoadFrom.
 */
using System;
using System.Collections.Generic;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;
using Welririx.Resources;

namespace Welririx.Billing
{
	/// <summary>
	/// A rebate earned by a contact identity on a bill, or a manual adjustment or rollover of it,
	/// in a rebate group over a period (table RebateTransaction, key RebateTransactionKey).
	/// </summary>
	public interface IRebateTransaction : IComponent
	{
		int RebateTransactionKey { get; }
		IContactIdentity Identity { get; }
		DateTime PeriodFromDate { get; set; }
		DateTime PeriodToDate { get; set; }
		string RebateGroup { get; set; }
		decimal RebateAmount { get; set; }
		decimal RolloverAmount { get; set; }
		string Comments { get; set; }
		Employee TransactionBy { get; }
		RebateTransactionAccount Account { get; }
		RebateTransactionLineItem LineItem { get; }
		RebateTransactionBillRun BillRun { get; }
		RebateTransactionBill Bill { get; }
		RebateTransactionAccountTransaction AccountTransaction { get; }

		/// <summary>
		/// Inserts the transaction and sets its key. It needs an identity, a from date and a rebate
		/// group in effect; a missing to date becomes the from date.
		/// </summary>
		Result Add();
	}

	[Serializable]
	public class RebateTransaction : Component, IRebateTransaction
	{
		public const string TableName = "RebateTransaction";

		/// <summary>
		/// These sub-objects are created once and exposed read-only, so callers fill their keys in
		/// place before calling Add.
		/// </summary>
		readonly ContactIdentity m_objIdentity = new ContactIdentity();
		readonly Employee m_objTransactionBy = new Employee();
		readonly RebateTransactionAccount m_objAccount = new RebateTransactionAccount();
		readonly RebateTransactionLineItem m_objLineItem = new RebateTransactionLineItem();
		readonly RebateTransactionBillRun m_objBillRun = new RebateTransactionBillRun();
		readonly RebateTransactionBill m_objBill = new RebateTransactionBill();
		readonly RebateTransactionAccountTransaction m_objAccountTransaction = new RebateTransactionAccountTransaction();
		string m_sRebateGroup = NullDefault.StringDefault;
		string m_sComments = NullDefault.StringDefault;

		public RebateTransaction()
		{
			PeriodFromDate = NullDefault.DateTimeDefault;
			PeriodToDate = NullDefault.DateTimeDefault;
			// An employee that is never set is written by Add as this default string.
			m_objTransactionBy.EmployeeID = NullDefault.StringDefault;
		}

		public int RebateTransactionKey { get; private set; }
		public IContactIdentity Identity { get { return m_objIdentity; } }
		public DateTime PeriodFromDate { get; set; }
		public DateTime PeriodToDate { get; set; }
		public string RebateGroup { get { return m_sRebateGroup; } set { m_sRebateGroup = value ?? NullDefault.StringDefault; } }
		public decimal RebateAmount { get; set; }
		public decimal RolloverAmount { get; set; }
		public string Comments { get { return m_sComments; } set { m_sComments = value ?? NullDefault.StringDefault; } }
		public Employee TransactionBy { get { return m_objTransactionBy; } }
		public RebateTransactionAccount Account { get { return m_objAccount; } }
		public RebateTransactionLineItem LineItem { get { return m_objLineItem; } }
		public RebateTransactionBillRun BillRun { get { return m_objBillRun; } }
		public RebateTransactionBill Bill { get { return m_objBill; } }
		public RebateTransactionAccountTransaction AccountTransaction { get { return m_objAccountTransaction; } }

		public Result Add()
		{
			Result res = Result.Success;
			if (Identity.IdentityKey <= 0)
				return Failure("A rebate transaction needs a contact identity.");
			// The default date counts as unset; it is the same value the constructor puts in.
			if (PeriodFromDate == NullDefault.DateTimeDefault)
				return Failure("A rebate transaction needs a from date.");

			// The group must be one in effect; the stored spelling of its code is kept.
			DataTable l_dtGroups = null;
			IRebateGroupCollection l_objGroups = new RebateGroupCollection();
			// A blank group code skips the lookup and leaves l_dtGroups null, so Add fails below
			// with "not defined". Otherwise the code is matched ignoring case and blanks, among
			// the versions in effect today.
			res += RebateGroup.Trim().Length == 0
				? Result.Success
				: l_objGroups.GetLatestRebateGroups(RebateGroup, NullDefault.StringDefault, ref l_dtGroups);
			if (!res.IsSuccess)
				return res;
			// The collection keeps one latest version per code, so zero rows means no group with
			// this code is in effect today, for example one whose only version starts later.
			if (l_dtGroups == null || l_dtGroups.Rows.Count != 1)
				return Failure(String.Format("The rebate group '{0}' is not defined.", RebateGroup));
			// The entered code is replaced by the stored, trimmed spelling, so a lookup typed in a
			// different case writes the canonical code.
			RebateGroup = Converter.CastToString(l_dtGroups.Rows[0]["gcRebateGroupCode"]);

			// A missing to date gives a one-day period in which both dates equal the from date.
			// This also changes the property on this object.
			if (PeriodToDate == NullDefault.DateTimeDefault)
				PeriodToDate = PeriodFromDate;

			Dictionary<string, object> l_values = new Dictionary<string, object>();
			l_values["IdentityKey"] = Identity.IdentityKey;
			l_values["AccountKey"] = Account.AccountKey;
			l_values["BillKey"] = Bill.BillKey;
			l_values["BillRunKey"] = BillRun.BillRunKey;
			l_values["LineItemKey"] = LineItem.LineItemKey;
			l_values["TransactionNumber"] = AccountTransaction.TransactionNumber;
			l_values["PeriodFromDate"] = PeriodFromDate;
			l_values["PeriodToDate"] = PeriodToDate;
			l_values["RebateGroupCode"] = RebateGroup;
			l_values["RebateAmount"] = RebateAmount;
			l_values["RolloverAmount"] = RolloverAmount;
			l_values["Comments"] = Comments;
			l_values["TransactionBy"] = TransactionBy.EmployeeID;
			// This insert is the only place Add sets the key. res still carries the result of the
			// group lookup.
			RebateTransactionKey = DataStore.Insert(TableName, "RebateTransactionKey", l_values);
			return res;
		}

		/// <summary>Fills the component from a stored row (used by the collection).</summary>
		internal void LoadFrom(DataRow p_row)
		{
			RebateTransactionKey = Converter.CastToInt(DataStore.Get(p_row, "RebateTransactionKey"));
			Identity.IdentityKey = Converter.CastToInt(DataStore.Get(p_row, "IdentityKey"));
			PeriodFromDate = Converter.CastToDateTime(DataStore.Get(p_row, "PeriodFromDate"));
			PeriodToDate = Converter.CastToDateTime(DataStore.Get(p_row, "PeriodToDate"));
			RebateGroup = Converter.CastToString(DataStore.Get(p_row, "RebateGroupCode")).Trim();
			RebateAmount = Converter.CastToDecimal(DataStore.Get(p_row, "RebateAmount"));
			RolloverAmount = Converter.CastToDecimal(DataStore.Get(p_row, "RolloverAmount"));
			Comments = Converter.CastToString(DataStore.Get(p_row, "Comments"));
			TransactionBy.EmployeeID = Converter.CastToString(DataStore.Get(p_row, "TransactionBy"));
			// Account, bill and line item each have Load called right after their key is set. The
			// bill run and account transaction only receive their keys.
			Account.AccountKey = Converter.CastToInt(DataStore.Get(p_row, "AccountKey"));
			Account.Load();
			Bill.BillKey = Converter.CastToInt(DataStore.Get(p_row, "BillKey"));
			Bill.Load();
			BillRun.BillRunKey = Converter.CastToInt(DataStore.Get(p_row, "BillRunKey"));
			LineItem.LineItemKey = Converter.CastToInt(DataStore.Get(p_row, "LineItemKey"));
			LineItem.Load();
			AccountTransaction.TransactionNumber = Converter.CastToInt(DataStore.Get(p_row, "TransactionNumber"));
		}
	}
}
