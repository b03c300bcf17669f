namespace Brimeto.Rw.Core.Filter.IIR
{
	public abstract class IIRFilterBase
	{
		protected double[] Denominator;

		protected double[] Numerator;

		protected double[] InputHistory;

		protected double[] OutputHistory;

		/// <summary>
		/// Direct form I. The coefficients are divided by a0, so Denominator[0] is never applied.
		/// History starts at zero, which produces a start-up transient.
		/// </summary>
		public double Filter(double x)
		{
			double output = Numerator[0] * x + Numerator[1] * InputHistory[0] + Numerator[2] * InputHistory[1] - Denominator[1] * OutputHistory[0] - Denominator[2] * OutputHistory[1];
			InputHistory[1] = InputHistory[0];
			InputHistory[0] = x;
			OutputHistory[1] = OutputHistory[0];
			OutputHistory[0] = output;
			return output;
		}
	}
}
