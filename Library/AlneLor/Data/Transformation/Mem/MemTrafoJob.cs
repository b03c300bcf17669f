/*
 * Keeps a transformation job entirely in memory: each setting is a plain field behind an
 * overriding property, and the measure and result points live in two lists the job owns. The
 * field-wise Init fills all settings at once. The Init that takes another job reads that job's
 * values, can copy its spline track, reference point lists and points, and then passes everything
 * on to the field-wise Init. Measure points join the job's list from their own Init, so creating a
 * MemTrafoMeasurePoint with this job is how that list grows. Delete and the two Clear methods only
 * empty the lists.
 */
using System;
using System.Collections.Generic;

using AlneLor.Data.Common;
using AlneLor.Data.Common.Mem;

namespace AlneLor.Data.Transformation.Mem
{
    public class MemTrafoJob: TrafoJob
    {
        public MemTrafoJob()
        {
        }

        /// <summary>
        /// Every property below only stores and returns its field, with no range checks and no
        /// check that StartChainage and EndChainage are in order.
        /// </summary>
        private string name;
        public override string Name
        {
            get { return this.name; }
            set { this.name = value; }
        }

        private ReferenceTrack referenceTrack;
        public override ReferenceTrack ReferenceTrack
        {
            get { return this.referenceTrack; }
            set { this.referenceTrack = value; }
        }

        private SplineTrack measurementSplineTrack;
        public override SplineTrack MeasurementSplineTrack
        {
            get { return this.measurementSplineTrack; }
            set { this.measurementSplineTrack = value; }
        }

        private RefPointList referencePointList;
        public override RefPointList ReferencePointList
        {
            get { return this.referencePointList; }
            set { this.referencePointList = value; }
        }

        private RefPointList referencePointsChainage;
        public override RefPointList ReferencePointsChainage
        {
            get { return this.referencePointsChainage; }
            set { this.referencePointsChainage = value; }
        }

        private double rasterWidth;
        public override double RasterWidth
        {
            get { return this.rasterWidth; }
            set { this.rasterWidth = value; }
        }

        private bool useBackEdgeToBackEdgeCalculation;
        public override bool UseBackEdgeToBackEdgeCalculation
        {
            get { return this.useBackEdgeToBackEdgeCalculation; }
            set { this.useBackEdgeToBackEdgeCalculation = value; }
        }

        private double railHeadWidth;
        public override double RailHeadWidth
        {
            get { return this.railHeadWidth; }
            set { this.railHeadWidth = value; }
        }

        private bool useHRefMeasData;
        public override bool UseHRefMeasData
        {
            get { return this.useHRefMeasData; }
            set { this.useHRefMeasData = value; }
        }

        private String guid;
        public override String Guid
        {
            get { return this.guid; }
            set { this.guid = value; }
        }

        private double startChainage;
        public override double StartChainage
        {
            get { return this.startChainage; }
            set { this.startChainage = value; }
        }

        private double endChainage;
        public override double EndChainage
        {
            get { return this.endChainage; }
            set { this.endChainage = value; }
        }

        private TrafoGridInterpolationMethod gridInterpolationMethod;
        public override TrafoGridInterpolationMethod GridInterpolationMethod
        {
            get { return this.gridInterpolationMethod; }
            set { this.gridInterpolationMethod = value; }
        }

        private DateTime timestamp;
        public override DateTime Timestamp
        {
            get { return this.timestamp; }
            set { this.timestamp = value; }
        }


        //--------------------------------------------------------
        // Die Methoden
        //--------------------------------------------------------

        /// <summary>
        /// Initialisierung
        /// </summary>
        /// <param name="name">Bezeichnung des Jobs</param>
        /// <param name="measSplineTrack">Messstrang</param>
        /// <param name="refTrack">Referenzstrang</param>
        /// <param name="refpointList">Passpunkteliste</param>
        /// <param name="refpointListChainage">Kettungs-Passpunkteliste</param>
        /// <param name="rasterWidth">Rasterbreite</param>
        /// <param name="startChainage">Kettungsanfang</param>
        /// <param name="endChainage">Kettungsende</param>
        /// <param name="railHeadWidth">Schienenkopfbreite</param>
        /// <param name="gridInterpolationMethod">Methode der Gitterinterpolation</param>
        /// <param name="useBackEdgeToBackEdgeCalculation">Gibt an ob Kruemmungswerte basierend auf REF-EE berechnet sind.</param>
        /// <param name="useHRefMeasData">Gibt an, ob Höhendaten im REF Messstrang verwendet wurden.</param>
        /// <param name="guid">Global eindeutiger Bezeichner</param>
        /// <param name="timestamp">Zeitstempel</param>
        public override void Init(String name, SplineTrack measSplineTrack, ReferenceTrack refTrack, RefPointList refpointList, RefPointList refpointListChainage, double rasterWidth, double startChainage, double endChainage, double railHeadWidth, TrafoGridInterpolationMethod gridInterpolationMethod, bool useBackEdgeToBackEdgeCalculation, bool useHRefMeasData, String guid, DateTime timestamp)
        {
            // Every parameter is stored as given, nulls included. The point lists are not touched
            // here, so points from earlier use stay in the job.
            Name = name;
            MeasurementSplineTrack = measSplineTrack;
            ReferenceTrack = refTrack;
            ReferencePointList = refpointList;
            ReferencePointsChainage = refpointListChainage;
            RasterWidth = rasterWidth;
            StartChainage = startChainage;
            EndChainage = endChainage;
            GridInterpolationMethod = gridInterpolationMethod;
            RailHeadWidth = railHeadWidth;
            UseHRefMeasData = useHRefMeasData;
            UseBackEdgeToBackEdgeCalculation = useBackEdgeToBackEdgeCalculation;
            Guid = guid;
            Timestamp = timestamp;                      
        }

        /// <summary>
        /// The getter returns this list itself, not a copy, so adding or removing through
        /// TrafoMeasurePointList changes the job. MemTrafoMeasurePoint.Init adds to it through this
        /// property.
        /// </summary>
        private List<TrafoMeasurePoint> measurePoints = new List<TrafoMeasurePoint>();
        public override List<TrafoMeasurePoint> TrafoMeasurePointList
        {
            get
            {
                return measurePoints;
            }
        }

        /// <summary>
        /// Like the measure list, this one is handed out directly. The property has no setter, so
        /// the list object stays the same for the job's lifetime while its contents can change.
        /// </summary>
        private List<TrafoResultPoint> resultPoints = new List<TrafoResultPoint>();
        public override List<TrafoResultPoint> TrafoResultPointList
        {
            get
            {
                return resultPoints;
            }
        }

        /// <summary>
        /// Löscht die gemessenen Punkte
        /// </summary>
        public override void ClearMeasurePoints()
        {
            measurePoints.Clear();
        }

        /// <summary>
        /// Löscht die berechneten Punkte
        /// </summary>
        public override void ClearResultPoints()
        {
            resultPoints.Clear();
        }
        /// <summary>
        /// Takes the values of another job; with deepCopy the spline track, the reference point
        /// lists and all measure and result points are copied, otherwise the tracks and lists are
        /// shared and no points are taken. The reference track is always shared.
        /// </summary>
        public override void Init(TrafoJob trafojob, bool deepCopy)
        {
            // A null source leaves this job unchanged instead of throwing.
            if (trafojob == null)
                return;
            // These are read first so that, with deepCopy, the copies can replace them before the
            // field-wise Init stores them. Without deepCopy, this job ends up holding the same
            // objects as the source.
            SplineTrack splineTrack = trafojob.MeasurementSplineTrack;
            RefPointList pointList = trafojob.ReferencePointList;
            RefPointList chainageList = trafojob.ReferencePointsChainage;
            if (deepCopy)
            {
                // Null tracks and lists are passed on as null instead of being copied.
                if (splineTrack != null) splineTrack = new MemSplineTrack(splineTrack);
                if (pointList != null) pointList = new MemRefPointList(pointList);
                if (chainageList != null) chainageList = new MemRefPointList(chainageList);
            }
            // The name, chainages, widths, flags, guid and timestamp are value types or strings,
            // so they are taken over directly.
            Init(trafojob.Name, splineTrack, trafojob.ReferenceTrack, pointList, chainageList, trafojob.RasterWidth, trafojob.StartChainage, trafojob.EndChainage, trafojob.RailHeadWidth,
                trafojob.GridInterpolationMethod, trafojob.UseBackEdgeToBackEdgeCalculation, trafojob.UseHRefMeasData, trafojob.Guid, trafojob.Timestamp);
            // Points are copied only after the settings have been taken. The lists are not cleared
            // first, so copied points are appended after any points this job already had.
            if (deepCopy)
            {
                // The new object is not kept here; it reaches TrafoMeasurePointList only through
                // its Init with this job as owner, just as the field-wise Init of
                // MemTrafoMeasurePoint adds itself to a MemTrafoJob.
                foreach (TrafoMeasurePoint measurePoint in trafojob.TrafoMeasurePointList)
                    new MemTrafoMeasurePoint().Init(this, measurePoint);
                // Result points go the same way: each one is created and this job is passed to its
                // Init.
                foreach (TrafoResultPoint resultPoint in trafojob.TrafoResultPointList)
                    new MemTrafoResultPoint().Init(this, resultPoint);
            }
        }

        /// <summary>
        /// Nothing is stored, so deleting only drops the points of the job.
        /// </summary>
        public override void Delete()
        {
            // Measure points are cleared before result points. Settings such as Name and the
            // tracks keep their values.
            ClearMeasurePoints();
            ClearResultPoints();
        }

        /// <summary>
        /// Removes the measure points with the timestamp and point type of the given point.
        /// </summary>
        public override void DeleteMeasurePoint(TrafoResultPoint trafoResultPoint)
        {
            // Every match is removed, not just the first. Two measure points that share the result
            // point's timestamp and point type are both removed, while a point with the same
            // timestamp but another type stays. Result points are untouched. The argument is read
            // only inside the predicate, so a null argument fails only when the measure list is
            // not empty.
            measurePoints.RemoveAll(p => p.Timestamp == trafoResultPoint.Timestamp && p.PointType == trafoResultPoint.PointType);
        }
    }
}
