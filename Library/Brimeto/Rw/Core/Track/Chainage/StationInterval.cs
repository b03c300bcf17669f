using System;
using System.Globalization;
using System.Text;

namespace Brimeto.Rw.Core.Track.Chainage
{
    /// <summary>
    /// Wrapper class for Station intervals, intended to be used with Chainage Expert.
    /// There are many reasons why chainage may not be continuous. This includes
    /// Station Equations as well as track voids used to force curve segmentation.
    /// </summary>
    public sealed class StationInterval
    {
        /// <summary>
        /// Constructor for internal creation.
        /// </summary>
        /// <param name="index"></param>
        /// <param name="min"></param>
        /// <param name="minType"></param>
        /// <param name="max"></param>
        /// <param name="maxType"></param>
        internal StationInterval(int index, double min, StationIntervalBoundaryType minType, double max, StationIntervalBoundaryType maxType)
        {
            Index = index;
            Min = min;
            MinType = minType;
            Max = max;
            MaxType = maxType;
        }

        /// <summary>
        /// Gets the interval index.
        /// </summary>
        public int Index { get; }

        /// <summary>
        /// Gets the minimum station value.
        /// </summary>
        public double Min { get; }

        /// <summary>
        /// Gets the minimum value typology.
        /// </summary>
        public StationIntervalBoundaryType MinType { get; }

        /// <summary>
        /// Gets the maximum station value.
        /// </summary>
        public double Max { get; }

        /// <summary>
        /// Gets the maximum value typology.
        /// </summary>
        public StationIntervalBoundaryType MaxType { get; }

        /// <summary>
        /// Returns true if the type values indicate an overlength region, independent of sign.
        /// </summary>
        public bool IsOverlengthRegion
        {
            // Both boundary types must be overlength types. A single overlength boundary alone
            // does not make an overlength region.
            get { return (MinType == StationIntervalBoundaryType.OverlengthStart) && (MaxType == StationIntervalBoundaryType.OverlengthEnd); }
        }

        /// <summary>
        /// Returns true if the type values indicate a track void gap region.
        /// </summary>
        public bool IsVoidRegion
        {
            // Either void boundary is enough, unlike the overlength test, which needs both.
            get { return (MinType == StationIntervalBoundaryType.VoidStart) || (MaxType == StationIntervalBoundaryType.VoidEnd); }
        }

        /// <summary>
        /// Checks if provided station falls within this interval.
        /// An overlength region only contains stations in overlength notation.
        /// End station inclusive only for an end boundary.
        /// </summary>
        /// <param name="globalStation"></param>
        /// <returns></returns>
        public bool Contains(Station globalStation)
        {
            double d = globalStation.Value;
            // Stations below Min or above Max are rejected before the overlength and boundary-type
            // checks.
            if (d < Min)
            {
                return false;
            }
            if (Max < globalStation.Value)
            {
                return false;
            }
            // Inside an overlength region the same numeric values also exist in normal notation,
            // so only stations flagged as overlength belong here.
            if (IsOverlengthRegion)
            {
                if (!globalStation.IsOverlength)
                {
                    return false;
                }
            }
            // Only an End boundary includes Max itself. Every other boundary type leaves Max to
            // the neighbouring interval, so a station on a shared boundary falls in exactly one
            // interval.
            if (MaxType == StationIntervalBoundaryType.End)
            {
                return globalStation.Value <= Max;
            }
            return globalStation.Value < Max;
        }

        /// <summary>
        /// Creates string representing this instance.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            // The invariant number format keeps this text independent of the current culture.
            NumberFormatInfo current = NumberFormatInfo.InvariantInfo;
            StringBuilder stringBuilder = new StringBuilder();
            // The bracket and ellipsis markers show the boundary type of each end. The case labels
            // in this switch differ from those in the Max switch, which has no Start case and no
            // default Start marker.
            switch (MinType)
            {
                case StationIntervalBoundaryType.Start:
                    {
                        stringBuilder.Append("[");
                        stringBuilder.Append(Min.ToString(current));
                        stringBuilder.Append(" ~ ");
                        break;
                    }
                case StationIntervalBoundaryType.VoidStart:
                    {
                        stringBuilder.Append("<");
                        stringBuilder.Append(Min.ToString(current));
                        stringBuilder.Append("...");
                        break;
                    }
                case StationIntervalBoundaryType.VoidEnd:
                    {
                        stringBuilder.Append("...");
                        stringBuilder.Append(Min.ToString(current));
                        stringBuilder.Append(" ~ ");
                        break;
                    }
                case StationIntervalBoundaryType.OverlengthStart:
                    {
                        stringBuilder.Append("<<");
                        stringBuilder.Append(Min.ToString(current));
                        stringBuilder.Append("...");
                        break;
                    }
                case StationIntervalBoundaryType.OverlengthEnd:
                    {
                        stringBuilder.Append("...");
                        stringBuilder.Append(Min.ToString(current));
                        stringBuilder.Append(" ~ ");
                        break;
                    }
                default:
                    {
                        // An unhandled boundary type is written by its enum name with no
                        // separator, so it runs straight into the Max value.
                        stringBuilder.Append(MinType);
                        break;
                    }
            }
            stringBuilder.Append(Max.ToString(current));
            switch (MaxType)
            {
                case StationIntervalBoundaryType.VoidStart:
                    {
                        stringBuilder.Append("...<");
                        break;
                    }
                case StationIntervalBoundaryType.VoidEnd:
                    {
                        stringBuilder.Append(">...");
                        break;
                    }
                case StationIntervalBoundaryType.OverlengthStart:
                    {
                        stringBuilder.Append("....<<");
                        break;
                    }
                case StationIntervalBoundaryType.OverlengthEnd:
                    {
                        stringBuilder.Append(">>....");
                        break;
                    }
                case StationIntervalBoundaryType.End:
                    {
                        stringBuilder.Append("]");
                        break;
                    }
                default:
                    {
                        stringBuilder.Append(MaxType);
                        break;
                    }
            }
            return stringBuilder.ToString();
        }
    }
}
