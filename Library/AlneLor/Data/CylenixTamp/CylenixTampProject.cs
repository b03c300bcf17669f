/*
 * A named tamping project: the source it draws data from, a reference and a measured track, tamp,
 * ramp and mast point lists, and the view and limit settings used to show and edit them. Settings
 * are first given through one large Init and later changed property by property. The boolean flags
 * can also be changed all at once through SetBooleans. The copy Init forwards another project's
 * settings to the abstract Init, so its argument order must match Init's parameter list.
 */
using System.Collections.Generic;
using AlneLor.Data.Common;
using AlneLor.Undo;

namespace AlneLor.Data.CylenixTamp
{
    public abstract class CylenixTampProject
    {
        public abstract string Name { get; set; }
        public abstract void Delete();
        /// <summary>
        /// Takes a VorsysPointType to choose which points are deleted.
        /// </summary>
        public abstract void DeletePoints(VorsysPointType type);
        public abstract void Init(string name, string dataSourceName, DataSource dataSourceType, ReferenceTrack referenceTrack, double zoomFactorX, double zoomFactorY, double shiftStation, double shiftRawDispl, double shiftDispl, double shiftRawUplift, double shiftUplift, double shiftCantError, int vScrollMax, double q_min, double q_max, double h_min, double h_max, double c_min, double c_max, double q_grid, double h_grid, double c_grid, double maxLift, double minLift, double maxShift, double maxLiftRest, bool showPointNames, bool showPointStations, bool showLines, bool showH_grid, bool showV_grid, bool showCursorLine, bool showToolTipMeaPoints, bool showToolTipRampPoints, bool showMainPoints, bool showAllPoints, bool showCodes, bool q_auto, bool h_auto, bool c_auto, EditMode editMode, TampingType tampType);

        /// <summary>
        /// Creates this project as a copy of another one's settings. An imported project does not take over
        /// the other's reference track, which belongs to the other project's database.
        /// </summary>
        public void Init(CylenixTampProject other, bool isImport)
        {
            // Only settings are handed over: the tamp, ramp and mast point lists, the measured
            // track, the alignment and the undo container are not part of this call. Some names
            // differ between the two sides: ShiftCantErr goes to shiftCantError, MaxRestLift to
            // maxLiftRest, ShowPointsAlways to showAllPoints and ShowNames to showPointNames. A
            // new setting therefore has to be added at the same position on both sides.
            Init(other.Name, other.DataSourceName, other.DataSourceType, isImport ? null : other.ReferenceTrack, other.ZoomFactorX,
                other.ZoomFactorY, other.ShiftStation, other.ShiftRawDispl, other.ShiftDispl, other.ShiftRawUplift, other.ShiftUplift,
                other.ShiftCantErr, other.VScrollMax, other.Q_Min, other.Q_Max, other.H_Min, other.H_Max, other.C_Min, other.C_Max,
                other.Q_Grid, other.H_Grid, other.C_Grid, other.MaxLift, other.MinLift, other.MaxShift, other.MaxRestLift, other.ShowNames,
                other.ShowStations, other.ShowLines, other.ShowHzGrid, other.ShowVGrid, other.ShowCursorLine, other.ShowToolTipInfoMeaPoints,
                other.ShowToolTipInfoRampPoints, other.ShowMainPoints, other.ShowPointsAlways, other.ShowCodes, other.Q_Auto, other.H_Auto,
                other.C_Auto, other.EditMode, other.TampingType);
        }
        public abstract void ClearTampPoints();
        public abstract void ClearDeletedMarkedTampPoints();
        /// <summary>
        /// Its fourteen flags are in the same order as the boolean parameters of Init, from
        /// showPointNames to c_auto.
        /// </summary>
        public abstract void SetBooleans(bool showPointNames, bool showPointStations, bool showLines, bool showH_grid, bool showV_grid, bool showCursorLine, bool showToolTipMeaPoints, bool showToolTipRampPoints, bool showMainPoints, bool showAllPoints, bool showCodes, bool q_auto, bool h_auto, bool c_auto);
        public abstract string DataSourceName { get; set; }
        public abstract DataSource DataSourceType { get; set; }
        public abstract Alignment Alignment { get; }
        public abstract ReferenceTrack ReferenceTrack { get; set; }
        public abstract List<TampPoint> TampPointList { get; }
        public abstract List<TampPoint> ValidTampPointList { get; }
        public abstract double ZoomFactorX { get; set; }
        public abstract double ZoomFactorY { get; set; }
        public abstract double ShiftStation { get; set; }
        public abstract double ShiftRawDispl { get; set; }
        public abstract double ShiftDispl { get; set; }
        public abstract double ShiftRawUplift { get; set; }
        public abstract double ShiftUplift { get; set; }
        public abstract double ShiftCantErr { get; set; }
        public abstract int VScrollMax { get; set; }
        /// <summary>
        /// Q, H and C each have a minimum, a maximum, a grid step and an auto flag. Init takes them
        /// grouped by kind: all minimums and maximums first, then the grids, with the auto flags
        /// last among the booleans.
        /// </summary>
        public abstract double Q_Min { get; set; }
        public abstract double Q_Max { get; set; }
        public abstract double H_Min { get; set; }
        public abstract double H_Max { get; set; }
        public abstract double C_Min { get; set; }
        public abstract double C_Max { get; set; }
        public abstract double Q_Grid { get; set; }
        public abstract double H_Grid { get; set; }
        public abstract double C_Grid { get; set; }
        public abstract bool ShowNames { get; set; }
        public abstract bool ShowStations { get; set; }
        public abstract bool ShowLines { get; set; }
        public abstract bool ShowHzGrid { get; set; }
        public abstract bool ShowVGrid { get; set; }
        public abstract bool ShowCursorLine { get; set; }
        public abstract bool ShowToolTipInfoMeaPoints { get; set; }
        public abstract bool ShowToolTipInfoRampPoints { get; set; }
        public abstract bool ShowMainPoints { get; set; }
        public abstract bool ShowPointsAlways { get; set; }
        public abstract bool ShowCodes { get; set; }
        public abstract bool Q_Auto { get; set; }
        public abstract bool H_Auto { get; set; }
        public abstract bool C_Auto { get; set; }
        public abstract EditMode EditMode { get; set; }
        public abstract TampingType TampingType { get; set; }
        /// <summary>
        /// In Init the lift limits come as maxLift before minLift, the reverse of the order here.
        /// </summary>
        public abstract double MinLift { get; set; }
        public abstract double MaxLift { get; set; }
        public abstract double MaxShift { get; set; }
        public abstract double MaxRestLift { get; set; }
        public abstract IUndoContainer UndoContainer { get; }
        public abstract SplineTrack MeasTrack { get; set; }
        public abstract List<TampPoint> MastPointList { get; }
        /// <summary>
        /// Ramp points are read and cleared per RampPointType, or cleared all at once by the
        /// overload without a type.
        /// </summary>
        public abstract List<RampPoint> GetRampPointList(RampPointType type);
        public abstract void ClearRampPoints();
        public abstract void ClearRampPoints(RampPointType type);
    }
}
