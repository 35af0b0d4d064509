// Stand-in for the platform's result type (Welririx.Core): a success flag, a code, a severity and a
// message, combined with + so that a chain of calls fails when any step fails.
using System;

namespace Welririx.Core
{
	public enum ResultSeverity { Success, Information, Warning, Error, ERROR, Critical }

	[Serializable]
	public class Result
	{
		public Result() { Severity = ResultSeverity.Success; Message = ""; }

		public Result(object source, long code, ResultSeverity severity, string message)
		{
			Code = code;
			Severity = severity;
			Message = message ?? "";
			Source = source == null ? "" : source.GetType().Name;
		}

		public static Result Success { get { return new Result(); } }

		public long Code { get; set; }
		public ResultSeverity Severity { get; set; }
		public string Message { get; set; }
		public string Description { get { return Message; } }
		public string Source { get; set; }
		public bool IsNoDataFound { get; set; }

		public bool IsSuccess
		{
			get { return Severity == ResultSeverity.Success || Severity == ResultSeverity.Information; }
		}

		public static Result operator +(Result left, Result right)
		{
			if (left == null) return right ?? Success;
			if (right == null) return left;
			Result worse = left.IsSuccess && !right.IsSuccess ? right : left;
			return new Result
			{
				Code = worse.Code, Severity = worse.Severity, Source = worse.Source,
				Message = left.IsSuccess == right.IsSuccess && !left.IsSuccess && left.Message != right.Message
					? (left.Message + " " + right.Message).Trim() : worse.Message,
				IsNoDataFound = left.IsNoDataFound || right.IsNoDataFound
			};
		}

		public override string ToString() { return Message; }
	}
}
