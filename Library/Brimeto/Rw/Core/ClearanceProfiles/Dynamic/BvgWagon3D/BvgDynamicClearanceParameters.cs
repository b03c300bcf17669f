using System;
using System.IO;
using Brimeto.Rw.Core.ClearanceProfiles.Dynamic.Composition.Model;
using Brimeto.Rw.Core.ClearanceProfiles.Dynamic.Wagon3D;

namespace Brimeto.Rw.Core.ClearanceProfiles.Dynamic.BvgWagon3D
{
    /// <summary>
    ///     Combines the wagon parameters used for dynamic clearance calculations and the file they originate from.
    /// </summary>
    public sealed class BvgDynamicClearanceParameters
    {
        private readonly string filename;
        private readonly string name;
        private readonly double kl;
        private readonly double gsl;
        private readonly double dza;
        private readonly double rid;

        /// <summary>
        ///     Initializes a new <see cref="BvgWagon3D.BvgDynamicClearanceParameters"/> instance.
        /// </summary>
        /// <param name="filename">Source filename of the <see cref="BvgDynamicClearanceParameters"/>.</param>
        /// <param name="kl">The 'KL' value of the wagon.</param>
        /// <param name="gsl">The 'GSL' value of the wagon.</param>
        /// <param name="dza">The 'DZA' value of the wagon.</param>
        /// <param name="rid">The 'RiD' value of the wagon.</param>
        /// <exception cref="ArgumentOutOfRangeException">
        ///     Thrown if parameters are out of following range: <para><c>rid &lt;= 0 => invalid</c></para><para><c>dza &lt;= rid => invalid</c></para><para><c>gsl &lt;= dza => invalid</c></para><para><c>kl &lt; gsl => invalid</c></para>
        /// </exception>
        public BvgDynamicClearanceParameters(string filename, double kl, double gsl, double dza, double rid)
        {
            // The checks in this order enforce 0 < RiD < DZA < GSL <= KL. The CreateWagon3D and
            // CreateWagon methods rely on this to get positive overhangs.
            if (rid <= 0.0)
                throw new ArgumentOutOfRangeException(nameof(rid), "Wagon parameter 'RiD' must not be less or equal to 0! value=" + rid);
            if (dza <= rid)
                throw new ArgumentOutOfRangeException(nameof(dza), "Wagon parameter 'DZA' must not be less or equal to 0 or greater than 'RiD'! value=" + dza);
            if (gsl <= dza)
                throw new ArgumentOutOfRangeException(nameof(gsl), "Wagon parameter 'GSL' must be greater than 'DZA'! value=" + gsl);
            if (kl < gsl)
                throw new ArgumentOutOfRangeException(nameof(kl), "Wagon parameter 'KL' must be greater or equal to 'GSL'! value=" + kl);

            this.filename = filename;
            // The name is the bare file name without directory and extension; for example,
            // "data/W1.txt" gives "W1".
            this.name = Path.GetFileNameWithoutExtension(filename);
            this.kl = kl;
            this.gsl = gsl;
            this.dza = dza;
            this.rid = rid;
        }

        /// <summary>
        ///     Gets the source file of these parameters.
        /// </summary>
        public string Filename => filename;

        /// <summary>
        ///     Gets the name of these parameters.
        /// </summary>
        public string Name => name;

        /// <summary>
        ///     Gets the 'KL' value.
        /// </summary>
        public double OuterLimit => kl;

        /// <summary>
        ///     Gets the 'GSL' value.
        /// </summary>
        public double GaugeLimit => gsl;

        /// <summary>
        ///     Gets the 'DZA' value.
        /// </summary>
        public double BodyWidth => dza;

        /// <summary>
        ///     Gets the 'RiD' value.
        /// </summary>
        public double BogieRadius => rid;

        /// <summary>
        ///     Creates a new instance of <see cref="Wagon3DParameters"/> from this instance.
        /// </summary>
        /// <exception cref="ArgumentException">Deferred from the <see cref="Wagon3DParameters"/> constructor.</exception>
        /// <param name="inner"><see langword="true"/> for generating a inner wagon clearance, <see langword="false"/> for generating an outer wagon clearance.</param>
        /// <returns>A <see cref="Wagon3DParameters"/> from these parameters.</returns>
        public Wagon3DParameters CreateWagon3D(bool inner)
        {
            double width = BodyWidth;
            // The length is half the margin between the limit and the body width. For example, GSL
            // 3.0, KL 3.4 and DZA 2.0 give 0.5 for inner and 0.7 for outer. It is always positive,
            // because the constructor enforces DZA < GSL <= KL.
            double length = inner ? (GaugeLimit - BodyWidth) / 2.0 : (OuterLimit - BodyWidth) / 2.0;
            double height = BogieRadius;

            return new Wagon3DParameters(Name, width, length, height);
        }

        /// <summary>
        ///     Creates a new instance of <see cref="Wagon"/> from this instance.
        /// </summary>
        /// <exception cref="ArgumentException">Deferred from wagon constructor.<br/>wheelDiameter - must be positive!</exception>
        /// <param name="inner"><see langword="true"/> for generating a inner wagon clearance, <see langword="false"/> for generating an outer wagon clearance.</param>
        /// <returns>A <see cref="Wagon"/> from these advanced load parameters.</returns>
        public Wagon CreateWagon(bool inner)
        {
            Bogie frontBogie = new Bogie(BogieRadius);
            Bogie rearBogie = new Bogie(BogieRadius);

            // Both overhangs are equal, so 2 * overhang + BodyWidth == wagonLength. For example,
            // KL 3.4 and DZA 2.0 give a length of 3.4 with 0.7 at each end.
            double wagonLength = inner ? GaugeLimit : OuterLimit;
            double overhang = (wagonLength - BodyWidth) / 2.0;

            return new Wagon(wagonLength, frontBogie, overhang, rearBogie, overhang);
        }

        public override string ToString()
        {
            // Each value is wrapped as a FormattableString, so the outer Invariant call also
            // formats the nested values with the invariant culture. The decimal separator is
            // therefore always '.'.
            FormattableString kl = $"{OuterLimit}";
            FormattableString gsl = $"{GaugeLimit}";
            FormattableString dza = $"{BodyWidth}";
            FormattableString rid = $"{BogieRadius}";

            return FormattableString.Invariant($"Kl: {kl}, Gsl: {gsl}, Dza: {dza}, RiD: {rid}");
        }
    }
}
