using System;
using System.Globalization;
using Brimeto.Rw.Core.Projections;

namespace Brimeto.Rw.Core.Exceptions
{
    /// <summary>
    /// Exception that is raised if a projection of a point onto a spline is not perpendicular.
    /// </summary>
    public class ProjectionNotPerpendicularException : Exception
    {
        private BSplineProjectionResult _projectionResult;

        /// <summary>
        /// Projection result.
        /// </summary>
        public BSplineProjectionResult ProjectionResult
        {
            get { return _projectionResult; }
            private set { _projectionResult = value; }
        }

        /// <summary>
        /// Constructor of class <see cref="ProjectionNotPerpendicularException"/>.
        /// </summary>
        /// <param name="projectionResult">As a general rule, the <see cref="BSplineProjectionResult"/> object should not be null unless no reason specific message is available for this
        /// exception.</param>
        public ProjectionNotPerpendicularException(BSplineProjectionResult projectionResult)
            : base(GetMessage(projectionResult))
        {
            // The result may be null. Handlers reading ProjectionResult must allow for that.
            this.ProjectionResult = projectionResult;
        }

        private static string GetMessage(BSplineProjectionResult projectionResult)
        {
            // The format string has no placeholder, so the computed angle does not appear in the
            // message. A null result gives the other fixed code.
            if (projectionResult != null)
                return string.Format(CultureInfo.InvariantCulture,
                    @"PROJECTIONNOTPERPENDICULAR", projectionResult.ProjectionTangentAngle * 180 / Math.PI);
            else
                return @"BADSTARTPOSITION";
        }
    }

    /// <summary>
    /// Exception is raised if projection of a point onto the chainage line is not perpendicular.
    /// </summary>
    public class ProjectionToChainageLineNotPerpendicularException : ProjectionNotPerpendicularException
    {
        public ProjectionToChainageLineNotPerpendicularException(BSplineProjectionResult projectionResult)
            : base(projectionResult)
        {
        }
    }

    /// <summary>
    /// Exception is raised if projection of a point onto the track is not perpendicular.
    /// </summary>
    public class ProjectionToTrackNotPerpendicularException : ProjectionNotPerpendicularException
    {
        public ProjectionToTrackNotPerpendicularException(BSplineProjectionResult projectionResult)
            : base(projectionResult)
        {
        }
    }
}
