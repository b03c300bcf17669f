/*
 * Abstract container and factory for a project's geometry data: axes, cants, gauge extensions,
 * vertical alignments, reference points, precambers, alignments, main points, spline and reference
 * tracks, speed lists, height and position reference lists and layout plans, plus GVP variants of
 * several of these types. Each kind is exposed as a list and created through a matching Create
 * method, so callers get concrete instances only through a subclass. The AlignmentAffected
 * overloads and the IsAlignmentUsed and IsReferenceTrackUsed pairs let callers ask whether an
 * object is tied to an alignment, or whether an alignment or reference track is in use.
 */
using System.Collections.Generic;
using AlneLor.Data.Common.GVP;

namespace AlneLor.Data.Common
{
    public abstract class GeoData
    {
        public abstract List<Axis> Axis { get; }
        public abstract List<Cant> Cants { get; }
        public abstract List<GaugeExt> GaugeExts { get; }
        public abstract List<VerticalAlignment> VerticalAlignments { get; }
        public abstract List<RefPointList> RefPoints { get; }
        public abstract List<Precamber> Precambers { get; }
        public abstract List<Alignment> Alignments { get; }
        public abstract List<MainPointList> MainPoints { get; }

        public abstract Axis CreateAxis();
        public abstract AxisElement CreateAxisElement();
        public abstract Cant CreateCant();
        public abstract CantElement CreateCantElement();
        public abstract GaugeExt CreateGaugeExt();
        public abstract GaugeExtElement CreateGaugeExtElement();
        public abstract VerticalAlignmentElement CreateVerticalAlignmentElement();
        public abstract VerticalAlignment CreateVerticalAlignment();
        public abstract Alignment CreateAlignment();
        public abstract RefPointList CreateRefPointList();
        public abstract RefPoint CreateRefPoint();
        public abstract Precamber CreatePrecamber();
        public abstract PrecamberElement CreatePrecamberElement();
        public abstract MainPoint CreateMainPoint();
        public abstract MainPointList CreateMainPointList();

        /// <summary>
        /// GetCantElem looks up the element of a cant at a chainage, and GetCant finds a cant by
        /// its name.
        /// </summary>
        public abstract CantElement GetCantElem(Cant cant, double chainage);
        public abstract Cant GetCant(string name);

        /// <summary>
        /// There is one overload per data kind (axis, vertical alignment, cant, precamber, gauge
        /// extension, speed list and reference point list), and each answers for the object passed
        /// in.
        /// </summary>
        public abstract bool AlignmentAffected(Axis axis);
        public abstract bool AlignmentAffected(VerticalAlignment va);
        public abstract bool AlignmentAffected(Cant cant);
        public abstract bool AlignmentAffected(Precamber precamber);
        public abstract bool AlignmentAffected(GaugeExt gaugeExt);
        public abstract bool AlignmentAffected(SpeedList speedList);
        public abstract bool AlignmentAffected(RefPointList refPointList);

        public abstract SplineTrack CreateSplineTrack();
        public abstract List<SplineTrack> SplineTracks { get; }
        public abstract ReferenceTrack CreateReferenceTrack();
        public abstract List<ReferenceTrack> ReferenceTracks { get; }

        public abstract SpeedList CreateSpeedList();
        public abstract SpeedElement CreateSpeedElement();
        public abstract List<SpeedList> SpeedLists { get; }

        public abstract HeightPosRefList CreateHeightPosRefList();
        public abstract HeightPosRefElement CreateHeightPosRefElement();
        public abstract List<HeightPosRefList> HeightPosRefLists { get; }

        public abstract List<LayoutPlan> LayoutPlans { get; }
        /// <summary>
        /// Factories for the GVP namespace types; these share names with the common types above, so
        /// they are written with the GVP prefix.
        /// </summary>
        public abstract GVP.RefPointList CreateGVPRefPointList();
        public abstract GVP.RefPoint CreateGVPRefPoint();
        public abstract GVP.Axis CreateGVPAxis();
        public abstract GVP.AxisElement CreateGVPAxisElement();
        public abstract GVP.VerticalAlignment CreateGVPVerticalAlignment();
        public abstract GVP.VerticalAlignmentElement CreateGVPVerticalAlignmentElement();
        public abstract LayoutPlan CreateLayoutPlan();

        /// <summary>
        /// The public overloads take the object itself, while the internal ones take an id, which
        /// keeps id-based lookup inside the assembly.
        /// </summary>
        public abstract bool IsAlignmentUsed(Alignment alignment);
        internal abstract bool IsAlignmentUsed(int alignmentId);
        public abstract bool IsReferenceTrackUsed(ReferenceTrack referenceTrack);
        internal abstract bool IsReferenceTrackUsed(int referenceTrackId);
    }
}
