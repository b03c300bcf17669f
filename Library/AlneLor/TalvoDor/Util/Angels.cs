namespace AlneLor.TalvoDor.Util
{
    /// <summary>
    /// Angle helpers in gon (400 gon to the full circle).
    /// </summary>
    public static class Angels
    {
        /// <summary>
        /// The angle brought into [0, 400) gon, e.g. 430 gives 30 and -10 gives 390.
        /// </summary>
        public static double FitAngle0to400Gon(double gon)
        {
            double fitted = gon % 400.0;
            return fitted < 0.0 ? fitted + 400.0 : fitted;
        }

        /// <summary>
        /// first minus second, taken the short way round: in (-200, 200] gon, e.g. 399 against 1
        /// gives -2.
        /// </summary>
        public static double CalculateDifferenceBetweenAngleGon(double first, double second)
        {
            double difference = FitAngle0to400Gon(first - second);
            return difference > 200.0 ? difference - 400.0 : difference;
        }
    }
}
