using System;
using System.Collections.Generic;
using System.Linq;

using AlneLor.Interfaces;
using AlneLor.Data.Common;

namespace AlneLor.Data.Transformation
{
    /// <summary>
    /// The job container for a measurement.
    /// </summary>
    public abstract class TrafoJob : AlneLor.Interfaces.Common.IReferenceTrackProvider
    {
        #region properties of the instance

        #region abstract properties ---------------------------------------------
        /// <summary>
        /// Gets or sets the name of this TrafoJob.
        /// </summary>
        public abstract string Name { get; set; }

        /// <summary>
        /// Gets or sets the reference track.
        /// </summary>
        /// <CodeRefSetProp />
        public abstract ReferenceTrack ReferenceTrack { get; set; }

        /// <summary>
        /// Gets or sets the spline track.
        /// </summary>
        /// <CodeRefSetProp />
        public abstract SplineTrack MeasurementSplineTrack { get; set; }

        /// <summary>
        /// Gets or sets the reference point list.
        /// </summary>
        /// <CodeRefSetProp />
        public abstract RefPointList ReferencePointList { get; set; }

        /// <summary>
        /// Gets or sets the reference point list with no offset.
        /// </summary>
        /// <CodeRefSetProp />
        public abstract RefPointList ReferencePointsChainage { get; set; }


        /// <summary>
        /// Gets or sets the raster width.
        /// </summary>
        public abstract double RasterWidth { get; set; }

        /// <summary>
        /// Gets or sets the Guid, to identify trafos from the splinetracks.
        /// </summary>
        public abstract string Guid { get; set; }

        /// <summary>
        /// Gets or sets the start chainage.
        /// </summary>
        public abstract double StartChainage { get; set; }

        /// <summary>
        /// Gets or sets the end chainage.
        /// </summary>
        public abstract double EndChainage { get; set; }

        /// <summary>
        /// Gets or sets the railhead width.
        /// </summary>
        public abstract double RailHeadWidth { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether UseBackEdgeToBackEdgeCalculation is used.
        /// </summary>
        public abstract bool UseBackEdgeToBackEdgeCalculation { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether measurement data of the height reference rail should be used or not.
        /// </summary>
        public abstract bool UseHRefMeasData { get; set; }

        /// <summary>
        /// Gets a value indicating whether the grid measurement should be interpolated.
        /// </summary>
        public bool InterpolateGrid
        {
            // Only the two start/end station methods interpolate the grid; Undefined and every
            // other method give false.
            get { return GridInterpolationMethod == TrafoGridInterpolationMethod.AutomaticStartEndStation || GridInterpolationMethod == TrafoGridInterpolationMethod.ManualStartEndStation; }
        }

        /// <summary>
        /// Gets or sets the grid interpolation method.
        /// </summary>
        public abstract TrafoGridInterpolationMethod GridInterpolationMethod { get; set; }

        /// <summary>
        /// Date and Time value of creation/manipulation of this measurement
        /// </summary>
        public abstract DateTime Timestamp { get; set; }
        #endregion abstract properties------------------------------------

        #endregion properties of the instance ---------------------------------------------


        #region ctor and init methods ---------------------------------------------
        /// <summary>
        /// Initializes an empty TrafoJob
        /// </summary>
        public void Init(string name, double rasterwidth)
        {
            // Each new job gets a fresh Guid.
            string guid = System.Guid.NewGuid().ToString();

            // Starts with no tracks or point lists, and sets start chainage, end chainage and
            // railhead width to 1e+08, interpolation to Undefined, both calculation flags to false
            // and the timestamp to the local time now.
            Init(name, null, null, null, null, rasterwidth, 1e+08, 1e+08, 1e+08,
                TrafoGridInterpolationMethod.Undefined, false, false, guid, DateTime.Now);
            
        }

        /// <summary>
        /// Initializes a TrafoJob
        /// </summary>
        /// <param name="name">the name</param>
        /// <param name="measSplineTrack"> the measurement spline track</param>
        /// <param name="refTrack">the reference track</param>
        /// <param name="refpointList">the reference point list</param>
        /// <param name="refpointListChainage">the reference point list without offset</param>
        /// <param name="rasterWidth">the raster width</param>
        /// <param name="startChainage">start chainage</param>
        /// <param name="endChainage">end chainage</param>
        /// <param name="railHeadWidth">the railhead width</param>
        /// <param name="gridInterpolationMethod">chainage method</param>
        /// <param name="useBackEdgeToBackEdgeCalculation">use BackEdgeToBackEdge Calculation</param>
        /// <param name="useHRefMeasData">use height reference measurement data</param>
        /// <param name="guid">the id</param>
        /// <param name="timestamp">the timestamp</param>
        public abstract void Init(string name, SplineTrack measSplineTrack, ReferenceTrack refTrack, RefPointList refpointList, RefPointList refpointListChainage, double rasterWidth, double startChainage, double endChainage, double railHeadWidth,
            TrafoGridInterpolationMethod gridInterpolationMethod, bool useBackEdgeToBackEdgeCalculation, bool useHRefMeasData, string guid, DateTime timestamp);

        /// <summary>
        /// initializes the trafojob from another trafojob
        /// </summary>
        /// <param name="trafojob">trafojob to initialize from</param>
        /// <param name="deepCopy">indicates if all measurement points and results points should be copied</param>
        public abstract void Init(TrafoJob trafojob, bool deepCopy);
        #endregion ctor and init methods -----------------------------------------------


        #region abstract methods ---------------------------------------------
        /// <summary>
        /// deletes the trafojob.
        /// </summary>
        public abstract void Delete();

        /// <summary>
        /// Gets the measurepoint list.
        /// </summary>
        public abstract List<TrafoMeasurePoint> TrafoMeasurePointList { get; }

        /// <summary>
        /// Gets the measurepoint list.
        /// </summary>
        public abstract List<TrafoResultPoint> TrafoResultPointList { get; }

        /// <summary>
        /// Deletes all measurepoints this job is linked to
        /// </summary>
        public abstract void ClearMeasurePoints();

        /// <summary>
        /// Deletes all results points this job is linked to
        /// </summary>
        public abstract void ClearResultPoints();

        /// <summary>
        /// deltes a measurepoint
        /// </summary>
        /// <param name="trafoResultPoint">the measure point to delete</param>
        public abstract void DeleteMeasurePoint(TrafoResultPoint trafoResultPoint);
        #endregion abstract methods ---------------------------------------------
    }
}
