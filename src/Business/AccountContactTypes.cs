using System;

namespace Welririx.Billing
{
	/// <summary>
	/// What is to happen to an account contact, responsible party or responsible party log when the
	/// account's contacts are saved. The screens write several spellings; every member is distinct,
	/// because the screens store the name as text and parse it back case-sensitively. On save:
	/// Add, ADD and New insert; EDIT and Modified update; Delete, DELETE and Deleted delete;
	/// Unchanged, NONE and Historic leave the record as it is.
	/// </summary>
	public enum AccountContactMode
	{
		Unchanged,
		Add,
		Delete,
		Deleted,
		ADD,
		EDIT,
		DELETE,
		NONE,
		New,
		Modified,
		Historic
	}

	/// <summary>The three kinds of mail recipients of an account.</summary>
	public enum AccountContactsRecipientType
	{
		SendBillsTo,
		SendCopiesTo,
		SendNoticesTo
	}

	/// <summary>Codes of the results the account contacts screens report.</summary>
	public enum ErrorCodes : long
	{
		VariableIsEmpty = 1,
		ComponentNotFound = 2,
		UnableToCreate = 3,
		ValueNotFound = 4,
		UnableToLoad = 5
	}

	/// <summary>Codes of the (warning) results of the recipients synchronisation.</summary>
	public static class ResultID
	{
		public const long NotSuccess_UnableToSet = 101;
		public const long NotSuccess_UnableToCreateComponent = 102;
		public const long NotSuccess_UnableToClear = 103;
		public const long NotSuccess_UnableToCreateDataTable = 104;
	}

	/// <summary>Text constants of the contact screens.</summary>
	public static class ConstString
	{
		/// <summary>Separator of the packed contact string the contact dialogs return.</summary>
		public const string Bar = "|";
		public const string Verify = "Verify";
		public const string Expire = "Expire";
	}

	/// <summary>Number constants of the contact screens.</summary>
	public static class ConstNumbers
	{
		public const int Zero = 0;
		/// <summary>Keys of 1 or less mean "no stored record".</summary>
		public const int One = 1;
	}

	/// <summary>How the save step treats a mode.</summary>
	internal static class AccountContactModes
	{
		public static bool IsInsert(AccountContactMode p_mode)
		{
			return p_mode == AccountContactMode.Add || p_mode == AccountContactMode.ADD || p_mode == AccountContactMode.New;
		}

		public static bool IsUpdate(AccountContactMode p_mode)
		{
			return p_mode == AccountContactMode.EDIT || p_mode == AccountContactMode.Modified;
		}

		public static bool IsDelete(AccountContactMode p_mode)
		{
			return p_mode == AccountContactMode.Delete || p_mode == AccountContactMode.DELETE || p_mode == AccountContactMode.Deleted;
		}
	}
}
