using System;
using System.Data;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Business;

namespace Welririx.Billing
{
	/// <summary>How mail names are written: the "care of" text put before the names of line 2.</summary>
	public interface IMailToConfiguration : IComponent
	{
		int MailToConfigurationKey { get; set; }
		string CareOfString { get; }
		/// <summary>Loads the configuration of MailToConfigurationKey; no row gives success with IsNoDataFound.</summary>
		Result LoadByKey();
	}

	[Serializable]
	public class MailToConfiguration : Component, IMailToConfiguration
	{
		internal const string TableName = "MailToConfiguration";
		internal const string KeyColumn = "MailToConfigurationKey";

		string m_sCareOfString = NullDefault.StringDefault;

		public int MailToConfigurationKey { get; set; }
		public string CareOfString { get { return m_sCareOfString; } set { m_sCareOfString = value ?? NullDefault.StringDefault; } }

		public Result LoadByKey()
		{
			DataRow l_row = DataStore.FindByKey(TableName, KeyColumn, MailToConfigurationKey);
			if (l_row == null) return NotFound();
			Fill(l_row);
			return Result.Success;
		}

		internal void Fill(DataRow p_row)
		{
			MailToConfigurationKey = DataStore.GetInt(p_row, KeyColumn);
			// The care-of text keeps its trailing blank ("C/O "): it is put straight before the names.
			CareOfString = DataStore.GetString(p_row, "CareOfString");
		}
	}
}
