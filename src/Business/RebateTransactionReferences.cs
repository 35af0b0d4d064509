using System;
using System.Data;
using Welririx.Core;
using Welririx.Core.Business;
using Welririx.Core.Data;

namespace Welririx.Billing
{
	// What a rebate transaction refers to: the account, bill, bill run, line item and account
	// transaction it came from. A key (or number) of 1 or less means "none": a manual adjustment or
	// rollover refers to nothing, so nothing is looked up for it.

	/// <summary>The account of a rebate transaction; Number comes from the Account table (AccountNumber).</summary>
	[Serializable]
	public class RebateTransactionAccount
	{
		string m_sNumber = NullDefault.StringDefault;
		public int AccountKey { get; set; }
		public string Number { get { return m_sNumber; } set { m_sNumber = value ?? NullDefault.StringDefault; } }

		internal void Load()
		{
			DataRow l_row = AccountKey > 1 ? DataStore.Find("Account", "AccountKey", AccountKey) : null;
			Number = l_row == null ? NullDefault.StringDefault : Converter.CastToString(DataStore.Get(l_row, "AccountNumber"));
		}
	}

	/// <summary>The bill of a rebate transaction; BillNumber comes from the Bill table.</summary>
	[Serializable]
	public class RebateTransactionBill
	{
		string m_sBillNumber = NullDefault.StringDefault;
		public int BillKey { get; set; }
		public string BillNumber { get { return m_sBillNumber; } set { m_sBillNumber = value ?? NullDefault.StringDefault; } }

		internal void Load()
		{
			DataRow l_row = BillKey > 1 ? DataStore.Find("Bill", "BillKey", BillKey) : null;
			BillNumber = l_row == null ? NullDefault.StringDefault : Converter.CastToString(DataStore.Get(l_row, "BillNumber"));
		}
	}

	/// <summary>The bill run that produced a rebate transaction.</summary>
	[Serializable]
	public class RebateTransactionBillRun
	{
		public int BillRunKey { get; set; }
	}

	/// <summary>The setup (kind) of a line item: its code.</summary>
	[Serializable]
	public class RebateTransactionLineItemSetup
	{
		string m_sCode = NullDefault.StringDefault;
		public string Code { get { return m_sCode; } set { m_sCode = value ?? NullDefault.StringDefault; } }
	}

	/// <summary>The bill line item of a rebate transaction; its setup code comes from the LineItem table (LineItemSetupCode).</summary>
	[Serializable]
	public class RebateTransactionLineItem
	{
		readonly RebateTransactionLineItemSetup m_objSetup = new RebateTransactionLineItemSetup();
		public int LineItemKey { get; set; }
		public RebateTransactionLineItemSetup LineItemSetup { get { return m_objSetup; } }

		internal void Load()
		{
			DataRow l_row = LineItemKey > 1 ? DataStore.Find("LineItem", "LineItemKey", LineItemKey) : null;
			LineItemSetup.Code = l_row == null ? NullDefault.StringDefault : Converter.CastToString(DataStore.Get(l_row, "LineItemSetupCode"));
		}
	}

	/// <summary>The account transaction a rebate was posted with.</summary>
	[Serializable]
	public class RebateTransactionAccountTransaction
	{
		public int TransactionNumber { get; set; }
	}
}
