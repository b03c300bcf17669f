/*
 * Interpolates every column of ys against the shared abscissas xs with piecewise cubics whose
 * second derivatives are continuous. The constructor computes the second derivative at each data
 * point once, using a tridiagonal sweep in ComputeSplines. Natural ends fix those values to zero
 * at both ends; clamped ends fix the first derivatives to slopes estimated by ComputeSlope. Fewer
 * than four points fall back to natural ends. Evaluate finds the interval with Locate and combines
 * the two end values with the two stored second derivatives.
 */
using System;

namespace Brimeto.Rw.Core.Interpolation.Functions
{
    /// <summary>
    /// Cubic spline interpolation.
    /// </summary>
    /// <remarks>
    /// Is <em>second-order differentiable</em> 
    /// </remarks>
    public class CubicSplineInterpolation : InterpolationBase
    {
        /// <summary>
        /// Indexed [point][dimension]. During ComputeSplines it first holds the elimination factors
        /// of the forward sweep, and only after back substitution does it hold the second
        /// derivatives.
        /// </summary>
        private readonly double[][] mSecondDerivatives;

        /// <summary>
        /// Construct cubic spline with "clamped" end conditions.
        /// </summary>
        public CubicSplineInterpolation(double[] xs, double[,] ys) : this(xs, ys, false)
        {
        }

        /// <summary>
        /// Public interface to cubic splines with natural or clamped end conditions.
        /// </summary>
        public CubicSplineInterpolation(double[] xs, double[,] ys, bool naturalSpline)
            : base(xs, ys)
        {
            mSecondDerivatives = new double[NumDataPoints][];
            if (naturalSpline)
            {
                ComputeNaturalSplines(xs, ys);
            }
            else
            {
                // ComputeSlope reads four points at each end, so the clamped form needs at least
                // four; with fewer, the natural form is used even when clamped ends were
                // requested.
                if (NumDataPoints >= 4)
                {
                    double[] slope1 = ComputeSlope(xs, ys, true);
                    double[] slopeN = ComputeSlope(xs, ys, false);
                    ComputeSplines(xs, ys, slope1, slopeN);
                }
                else
                {
                    ComputeNaturalSplines(xs, ys);
                }
            }
        }

        /// <summary>
        /// Evaluate spline at x.
        /// </summary>
        public override double[] Evaluate(double x)
        {
            // Locate's result is used as the index of the left end of the interval, so domain is
            // the right end.
            int domain = Locate(x) + 1;

            double h = Xs[domain] - Xs[domain - 1];
            // Two equal abscissas bounding the interval would make h zero, so this throws instead
            // of dividing.
            if (h.Equals(0.0))
                throw new InvalidOperationException(ResourceStrings.GetString(52870));
            // a and b are the linear weights of the left and right values. At x = Xs[domain - 1],
            // a = 1 and b = 0, so a³ - a and b³ - b both vanish and the result equals the data
            // exactly. The cubic terms add the second-derivative correction scaled by h²/6.
            double a = (Xs[domain] - x) / h;
            double b = (x - Xs[domain - 1]) / h;
            var returnValue = new double[Dim];
            for (int dim = 0; dim < Dim; dim++)
                returnValue[dim] = a * Ys[domain - 1, dim] + b * Ys[domain, dim] +
                                   ((a * a * a - a) * mSecondDerivatives[domain - 1][dim] + (b * b * b - b) * mSecondDerivatives[domain][dim]) * (h * h) /
                                   6.0;
            return returnValue;
        }

        /// <summary>
        /// Private member function that generates the natrual cuibc spline coefficients.
        /// </summary>
        private void ComputeNaturalSplines(double[] xs, double[,] ys)
        {
            ComputeSplines(xs, ys, null, null);
        }

        private void ComputeSplines(double[] xs, double[,] ys, double[] slope1, double[] slopeN)
        {
            var d = new double[NumDataPoints][];
            d[0] = new double[Dim];
            mSecondDerivatives[0] = new double[Dim];

            // d collects the right-hand sides of the forward sweep; row 0 of d and of the factors
            // encodes the lower end condition.
            if (slope1 == null)
            {
                //set derivative of lower bound for natural cubic spline
                for (int dim = 0; dim < Dim; dim++)
                    mSecondDerivatives[0][dim] = d[0][dim] = 0.0;
            }
            else
            {
                //set derivative of lower bound for clamped cubic spline
                for (int dim = 0; dim < Dim; dim++)
                {
                    // Clamped start: the factor -0.5 and d[0] = 3/h·(first chord slope - slope1)
                    // tie the second derivatives at points 0 and 1 to the gap between the given
                    // slope and the first chord.
                    mSecondDerivatives[0][dim] = -0.5;
                    d[0][dim] = 3.0 / (xs[1] - xs[0]) * ((ys[1, dim] - ys[0, dim]) / (xs[1] - xs[0]) - slope1[dim]);
                }
            }

            for (int domain = 1; domain < NumDataPoints - 1; domain++)
            {
                d[domain] = new double[Dim];
                mSecondDerivatives[domain] = new double[Dim];

                // ratio is the left interval's share of the two intervals around the point; for
                // evenly spaced xs it is 0.5, so p = 0.5·(previous factor) + 2.
                double ratio = (xs[domain] - xs[domain - 1]) / (xs[domain + 1] - xs[domain - 1]);
                for (int dim = 0; dim < Dim; dim++)
                {
                    double p = ratio * mSecondDerivatives[domain - 1][dim] + 2.0;
                    mSecondDerivatives[domain][dim] = (ratio - 1.0) / p;
                    // d first gets the change in chord slope across this point. It is then scaled
                    // by 6 over the combined width and reduced by the carried-over term, which
                    // completes one elimination step.
                    d[domain][dim] = (ys[domain + 1, dim] - ys[domain, dim]) / (xs[domain + 1] - xs[domain]) -
                                     (ys[domain, dim] - ys[domain - 1, dim]) / (xs[domain] - xs[domain - 1]);
                    d[domain][dim] = (6.0 * d[domain][dim] / (xs[domain + 1] - xs[domain - 1]) - ratio * d[domain - 1][dim]) / p;
                }
            }

            // In the natural case the last row of d is never allocated; the back substitution
            // starts at NumDataPoints - 2, so it is not read.
            mSecondDerivatives[NumDataPoints - 1] = new double[Dim];

            if (slopeN == null)
            {
                //set derivative of upper bound for natural cubic spline
                for (int dim = 0; dim < Dim; dim++)
                    mSecondDerivatives[NumDataPoints - 1][dim] = 0.0;
            }
            else
            {
                //set derivative of upper bound for clamped cubic spline
                d[NumDataPoints - 1] = new double[Dim];
                for (int dim = 0; dim < Dim; dim++)
                {
                    // Clamped end: this mirrors the start condition and combines it with the last
                    // elimination row to solve directly for the last second derivative.
                    d[NumDataPoints - 1][dim] = 3.0 / (xs[NumDataPoints - 1] - xs[NumDataPoints - 2]) * (slopeN[dim] - (ys[NumDataPoints - 1, dim] - ys[NumDataPoints - 2, dim]) /
                                                                                                          (xs[NumDataPoints - 1] - xs[NumDataPoints - 2]));
                    mSecondDerivatives[NumDataPoints - 1][dim] = (d[NumDataPoints - 1][dim] - 0.5 * d[NumDataPoints - 2][dim]) /
                                                                 (0.5 * mSecondDerivatives[NumDataPoints - 2][dim] +
                                                                  1);
                }
            }

            // Back substitution from the upper end down to point 0: each stored factor times the
            // next second derivative, plus d, gives the second derivative at that point.
            for (int domain = NumDataPoints - 2; domain >= 0; domain--)
                for (int dim = 0; dim < Dim; dim++)
                    mSecondDerivatives[domain][dim] = mSecondDerivatives[domain][dim] * mSecondDerivatives[domain + 1][dim] + d[domain][dim];
        }

        /// <summary>
        /// Private member function that generates the approprite terms for the end-condition cubic spline coefficients.
        /// </summary>
        private double[] ComputeSlope(double[] xs, double[,] ys, bool start)
        {
            // Differentiates the cubic Lagrange polynomial through the four points at one end and
            // evaluates it at the end point; each x0j is an offset from the end abscissa. For ys =
            // x² at xs 0, 1, 2, 3 the start terms are 3, -6, 3 and 0, giving the exact slope 0.
            double x01, x02, x03;
            double[] y0, y1, y2, y3;
            if (start)
            {
                x01 = xs[0] - xs[1];
                x02 = xs[0] - xs[2];
                x03 = xs[0] - xs[3];
                y0 = GetRow(ys, 0);
                y1 = GetRow(ys, 1);
                y2 = GetRow(ys, 2);
                y3 = GetRow(ys, 3);
            }
            else
            {
                // The end case counts from xs.Length and takes the last four points, with the end
                // point as y0.
                int count = xs.Length;
                x01 = xs[count - 1] - xs[count - 2];
                x02 = xs[count - 1] - xs[count - 3];
                x03 = xs[count - 1] - xs[count - 4];
                y0 = GetRow(ys, count - 1);
                y1 = GetRow(ys, count - 2);
                y2 = GetRow(ys, count - 3);
                y3 = GetRow(ys, count - 4);
            }

            double x12 = x01 - x02;
            double x13 = x01 - x03;
            double x23 = x02 - x03;

            var returnValue = new double[Dim];
            for (int dim = 0; dim < Dim; dim++)
                returnValue[dim] = -(x01 * x02 / (x13 * x23 * x03)) * y3[dim] +
                                   x01 * x03 / (x12 * x02 * x23) * y2[dim] -
                                   x02 * x03 / (x01 * x12 * x13) * y1[dim] +
                                   (1.0 / x01 + 1.0 / x02 + 1.0 / x03) * y0[dim];
            return returnValue;
        }

        /// <summary>
        /// Copies one row of a rectangular array into a new array.
        /// </summary>
        private static double[] GetRow(double[,] matrix, int row)
        {
            int width = matrix.GetLength(1);
            var returnValue = new double[width];
            for (int i = 0; i < width; i++)
                returnValue[i] = matrix[row, i];
            return returnValue;
        }
    }
}
