// Stand-in for the Resources module's contact identity (Welririx.Resources.ContactIdentity): the
// person behind one or more contact addresses, stored in the ContactIdentity table.
using System;
using System.Collections.Generic;
using System.Data;
using Welririx.Core;
using Welririx.Core.Data;
using Welririx.Core.Business;

namespace Welririx.Resources
{
	public interface IContactIdentity : IComponent
	{
		int IdentityKey { get; set; }
		string LastName { get; set; }
		string FirstName { get; set; }
		string MiddleName { get; set; }
		string Suffix { get; set; }
		string Title { get; set; }
		string IDNumber { get; set; }
		string IDLast4 { get; set; }
		string StateTaxID { get; set; }
		string FederalTaxID { get; set; }
		IdentityType IDType { get; }
		DateTime Birthdate { get; set; }
		Result LoadByKey();
		Result GetFullName(out string p_sFullName);
		Result CopyFrom(IContactIdentity p_objSource);
		Result Clear();
		Result AddContactIdentity();
		Result Update();
		bool IsDirty();
	}

	/// <summary>The kind of identification document of an identity (its code).</summary>
	[Serializable]
	public class IdentityType
	{
		string m_sCode = NullDefault.StringDefault;
		public string Code { get { return m_sCode; } set { m_sCode = value ?? NullDefault.StringDefault; } }
	}

	[Serializable]
	public class ContactIdentity : Component, IContactIdentity
	{
		internal const string TableName = "ContactIdentity";
		internal const string KeyColumn = "IdentityKey";

		string m_sLastName = "", m_sFirstName = "", m_sMiddleName = "", m_sSuffix = "", m_sTitle = "";
		string m_sIDNumber = "", m_sIDLast4 = "", m_sStateTaxID = "", m_sFederalTaxID = "";
		readonly IdentityType m_objIDType = new IdentityType();
		// The values as last loaded or saved; IsDirty compares the current values with them.
		string m_sSavedState;

		public ContactIdentity()
		{
			Birthdate = NullDefault.DateTimeDefault;
			ExpireDate = NullDefault.DateTimeDefault;
			m_sSavedState = State();
		}

		public int IdentityKey { get; set; }
		public string LastName { get { return m_sLastName; } set { m_sLastName = value ?? ""; } }
		public string FirstName { get { return m_sFirstName; } set { m_sFirstName = value ?? ""; } }
		public string MiddleName { get { return m_sMiddleName; } set { m_sMiddleName = value ?? ""; } }
		public string Suffix { get { return m_sSuffix; } set { m_sSuffix = value ?? ""; } }
		public string Title { get { return m_sTitle; } set { m_sTitle = value ?? ""; } }
		public string IDNumber { get { return m_sIDNumber; } set { m_sIDNumber = value ?? ""; } }
		public string IDLast4 { get { return m_sIDLast4; } set { m_sIDLast4 = value ?? ""; } }
		public string StateTaxID { get { return m_sStateTaxID; } set { m_sStateTaxID = value ?? ""; } }
		public string FederalTaxID { get { return m_sFederalTaxID; } set { m_sFederalTaxID = value ?? ""; } }
		public IdentityType IDType { get { return m_objIDType; } }
		public DateTime Birthdate { get; set; }
		/// <summary>The day the identity stops being offered in searches (DateTimeDefault = never).</summary>
		public DateTime ExpireDate { get; set; }

		/// <summary>Loads the identity of IdentityKey; no row gives success with IsNoDataFound.</summary>
		public Result LoadByKey()
		{
			DataRow l_row = DataStore.FindByKey(TableName, KeyColumn, IdentityKey);
			if (l_row == null) return NotFound();
			Fill(l_row);
			return Result.Success;
		}

		internal void Fill(DataRow p_row)
		{
			IdentityKey = DataStore.GetInt(p_row, KeyColumn);
			LastName = DataStore.GetString(p_row, "LastName");
			FirstName = DataStore.GetString(p_row, "FirstName");
			MiddleName = DataStore.GetString(p_row, "MiddleName");
			Suffix = DataStore.GetString(p_row, "Suffix");
			Title = DataStore.GetString(p_row, "Title");
			IDNumber = DataStore.GetString(p_row, "IDNumber");
			IDLast4 = DataStore.GetString(p_row, "IDLast4");
			StateTaxID = DataStore.GetString(p_row, "StateTaxID");
			FederalTaxID = DataStore.GetString(p_row, "FederalTaxID");
			IDType.Code = DataStore.GetString(p_row, "IDType");
			Birthdate = DataStore.GetDate(p_row, "Birthdate");
			ExpireDate = DataStore.GetDate(p_row, "ExpireDate");
			m_sSavedState = State();
		}

		/// <summary>The name as the account screens write it: "First Last".</summary>
		public Result GetFullName(out string p_sFullName)
		{
			p_sFullName = (FirstName.Trim() + " " + LastName.Trim()).Trim();
			return Result.Success;
		}

		public Result CopyFrom(IContactIdentity p_objSource)
		{
			if (p_objSource == null) return Failure("No contact identity to copy from.");
			IdentityKey = p_objSource.IdentityKey;
			LastName = p_objSource.LastName;
			FirstName = p_objSource.FirstName;
			MiddleName = p_objSource.MiddleName;
			Suffix = p_objSource.Suffix;
			Title = p_objSource.Title;
			IDNumber = p_objSource.IDNumber;
			IDLast4 = p_objSource.IDLast4;
			StateTaxID = p_objSource.StateTaxID;
			FederalTaxID = p_objSource.FederalTaxID;
			IDType.Code = p_objSource.IDType.Code;
			Birthdate = p_objSource.Birthdate;
			ContactIdentity l_objSource = p_objSource as ContactIdentity;
			ExpireDate = l_objSource != null ? l_objSource.ExpireDate : NullDefault.DateTimeDefault;
			return Result.Success;
		}

		public Result Clear()
		{
			IdentityKey = NullDefault.IntDefault;
			LastName = FirstName = MiddleName = Suffix = Title = "";
			IDNumber = IDLast4 = StateTaxID = FederalTaxID = "";
			IDType.Code = "";
			Birthdate = NullDefault.DateTimeDefault;
			ExpireDate = NullDefault.DateTimeDefault;
			m_sSavedState = State();
			return Result.Success;
		}

		/// <summary>Stores the identity as a new row and takes its new key.</summary>
		public Result AddContactIdentity()
		{
			if (LastName.Trim().Length == 0 && FirstName.Trim().Length == 0)
				return Failure("A contact identity needs a last or a first name.");
			IdentityKey = DataStore.Insert(TableName, KeyColumn, Values());
			m_sSavedState = State();
			return Result.Success;
		}

		/// <summary>Writes the identity's values into its stored row.</summary>
		public Result Update()
		{
			if (!DataStore.Update(TableName, KeyColumn, IdentityKey, Values()))
				return Failure("Contact identity " + IdentityKey + " does not exist.");
			m_sSavedState = State();
			return Result.Success;
		}

		/// <summary>True when a value changed since the identity was loaded or saved.</summary>
		public bool IsDirty()
		{
			return State() != m_sSavedState;
		}

		Dictionary<string, object> Values()
		{
			return new Dictionary<string, object>
			{
				{ "LastName", LastName.Trim() }, { "FirstName", FirstName.Trim() }, { "MiddleName", MiddleName.Trim() },
				{ "Suffix", Suffix.Trim() }, { "Title", Title.Trim() }, { "IDNumber", IDNumber.Trim() },
				{ "IDLast4", IDLast4.Trim() }, { "StateTaxID", StateTaxID.Trim() }, { "FederalTaxID", FederalTaxID.Trim() },
				{ "IDType", IDType.Code.Trim() }, { "Birthdate", Birthdate }, { "ExpireDate", ExpireDate }
			};
		}

		string State()
		{
			return string.Join("\u0001", new[] { LastName, FirstName, MiddleName, Suffix, Title, IDNumber, IDLast4,
				StateTaxID, FederalTaxID, IDType.Code, Converter.CastToString(Birthdate), Converter.CastToString(ExpireDate) });
		}
	}
}
