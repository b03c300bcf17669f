/*
 * Classifies a value against an error Tolerance. NaN is UNDEFINED, and a value strictly inside a
 * valid tolerance is OK. Anything else is ERROR: with (-2, 2), the value 2 gives ERROR.
 */
using AlneLor.Interfaces.General;

namespace AlneLor.Data.Basic
{
	public class ToleranceErrorChecker
	{
		private Tolerance errorTolerance;

		public ToleranceErrorChecker(Tolerance errorTolerance) => this.errorTolerance = errorTolerance;

		public ToleranceErrorChecker(double errorValueMin, double errorValueMax) : this(new Tolerance(errorValueMin, errorValueMax)) { }

		public ErrorStatus CheckValue(double value)
		{
			if (double.IsNaN(value))
			{
				return ErrorStatus.UNDEFINED; // value is undefined
			}

			if (errorTolerance.IsValid && errorTolerance.MatchesWithoutBorders(value))
			{
				return ErrorStatus.OK; // ok within borders
			}

			return ErrorStatus.ERROR;
		}
	}
}
