/*
 * One measurement point of the track, as read from the JSON RecordList; PdfTable turns each
 * instance into one table row.
 */
namespace OBVALIA
{
    internal class ReportObject
    {
        /// <summary>
        /// Position in metres; shown in kilometres.
        /// </summary>
        public double Chainage { get; set; }

        public double? DesignedCant { get; set; }

        public double? MeasuredCant { get; set; }

        /// <summary>
        /// Deviations are in metres and shown multiplied by 1000 as millimetres; null means no
        /// value and prints as a dash.
        /// </summary>
        public double? DeltaCant { get; set; }

        public double? DeltaGauge { get; set; }

        public double? HorizontalVersaineDeviationLeft { get; set; }

        public double? HorizontalVersaineDesignedLeft { get; set; }

        public double? HorizontalVersaineDeviationRight { get; set; }

        public double? HorizontalVersaineDesignedRight { get; set; }

        public double? VerticalVersaineDeviationLeft { get; set; }

        public double? VerticalVersaineDesignedLeft { get; set; }

        public double? VerticalVersaineDeviationRight { get; set; }

        public double? VerticalVersaineDesignedRight { get; set; }

        public double? Twist { get; set; }

        public double? Gradient { get; set; }
    }
}
