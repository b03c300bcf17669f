using System;

namespace Brimeto.Rw.Core.Regression
{
    /// <summary>
    /// Least-squares straight line y = Intercept + Slope · x.
    /// </summary>
    public class LinearRegression
    {
        public LinearRegression(double[] xs, double[] ys)
        {
            // Equal lengths are required. With no points, or with all x equal, sxx is 0, so Slope
            // comes out NaN or infinite and Intercept and Chi2 follow it.
            if (xs == null) throw new ArgumentNullException(nameof(xs));
            if (ys == null) throw new ArgumentNullException(nameof(ys));
            if (xs.Length != ys.Length) throw new ArgumentException(ys.Length.ToString(), nameof(ys));

            int n = xs.Length;
            double meanX = 0, meanY = 0;
            for (int i = 0; i < n; i++)
            {
                // Each term is divided by n before it is added, so the running sums stay on the
                // scale of the values. For x = 1, 2, 3 the mean is 1/3 + 2/3 + 3/3 = 2.
                meanX += xs[i] / n;
                meanY += ys[i] / n;
            }

            double sxy = 0, sxx = 0;
            for (int i = 0; i < n; i++)
            {
                sxy += (xs[i] - meanX) * (ys[i] - meanY);
                sxx += (xs[i] - meanX) * (xs[i] - meanX);
            }

            // Example: points (1,2), (2,4), (3,6) give sxy = 4 and sxx = 2, so Slope = 2,
            // Intercept = 0 and Chi2 = 0.
            Slope = sxy / sxx;
            Intercept = meanY - Slope * meanX;

            for (int i = 0; i < n; i++)
            {
                double residual = ys[i] - (Intercept + Slope * xs[i]);
                Chi2 += residual * residual;
            }
        }

        public double Slope { get; }
        public double Intercept { get; }

        /// <summary>
        /// Sum of the squared residuals of the fit.
        /// </summary>
        public double Chi2 { get; }
    }
}
