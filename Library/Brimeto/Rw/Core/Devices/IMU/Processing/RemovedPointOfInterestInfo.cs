/*
 * Counts valid and removed measurement points of one type and formats them as a localized summary.
 * It uses a shorter message when nothing was removed.
 */
using System.Text;
using Brimeto.Rw.Core.IMU.Models;
using Brimeto.Rw.Core.IMU.Models.Measurements;

namespace Brimeto.Rw.Core.Devices.IMU.Processing
{
    public readonly struct RemovedPointOfInterestInfo
    {
        public readonly MeasurementPointType TypeOfPoints;

        public readonly int RemovedPoints;

        public readonly int ValidPoints;

        public RemovedPointOfInterestInfo(MeasurementPointType type, int removedPoints, int validPoints)
        {
            this.TypeOfPoints = type;
            this.RemovedPoints = removedPoints;
            this.ValidPoints = validPoints;
        }

        /// <summary>
        /// The total counts removed points together with valid ones.
        /// </summary>
        public int PointsTotal => this.ValidPoints + this.RemovedPoints;

        public override string ToString()
        {
            // With zero removed, only the type and valid count reach the format. Otherwise the
            // removed count and the total are added, e.g. 8 valid and 2 removed pass 8, 2 and 10.
            if (this.RemovedPoints == 0)
            {
                return string.Format(
                    ResourceStrings.GetString(419),
                    this.TypeOfPoints,
                    this.ValidPoints);
            }
            else
            {
                return string.Format(
                    ResourceStrings.GetString(428),
                    this.TypeOfPoints,
                    this.ValidPoints,
                    this.RemovedPoints,
                    this.ValidPoints + this.RemovedPoints);
            }
        }
    }
}
