/*
 * Declares the abstract shape of a stored alignment and of its horizontal axis. Concrete classes
 * supply every part, flag and persistence step, and the base class adds only convenience Init
 * overloads and two derived checks. Each shorter Init fills in defaults and calls the next longer
 * one, ending in the abstract twenty-two-argument Init, so an implementer handles construction in
 * one place. AlignmentContainsErrors combines AlignmentComplete with the parts' CheckedOk flags,
 * and CalcSplineHash hands the whole alignment to Hasher. Axis describes an axis or chainage line
 * with its element list, an optional parent and flags for forward and backward chainage jumps.
 */
using System.Collections.Generic;
using AlneLor.Data.Helper;

namespace AlneLor.Data.Common
{
    /// <summary>
    /// An alignment: horizontal axis, chainage line, vertical alignment, cant and the lists that
    /// refer to them.
    /// </summary>
    public abstract class Alignment
    {
        /// <summary>
        /// Every overload below ends here, so an implementation receives each value once, in this
        /// order.
        /// </summary>
        public abstract void Init(string name, Axis axis, Axis chainage, VerticalAlignment gradient, Cant cant, RefPointList refPoints, MainPointList mp,
            Precamber precamber, GaugeExt gaugeExt, SpeedList speedList, HeightPosRefList heightPosRefList, bool vertAlignRefersToChainageline,
            bool cantAlignRefersToChainageline, bool gaugeExtRefersToChainageline, bool precamberRefersToChainageline,
            bool indirectCalculation, bool calculationPerpendicularToVertAlign, bool calculationPerpendicularToCantAlign, Side fieldSide, double railHeightOffset,
            SplineTrack spline, bool hidden);

        /// <summary>
        /// No flag set, no height position references, field side NONE, rail height offset 0.
        /// </summary>
        public void Init(string name, Axis axis, Axis chainage, VerticalAlignment gradient, Cant cant, RefPointList refPoints, MainPointList mp,
            Precamber precamber, GaugeExt gaugeExt, SpeedList speedList)
        {
            // Trace: the ten-argument call adds seven false flags and goes to the
            // seventeen-argument overload. That overload adds a null list, Side.NONE and 0, and
            // the next one adds a null spline and false for hidden.
            Init(name, axis, chainage, gradient, cant, refPoints, mp, precamber, gaugeExt, speedList, false, false, false, false, false, false, false);
        }

        /// <summary>
        /// No height position references, field side NONE, rail height offset 0.
        /// </summary>
        public void Init(string name, Axis axis, Axis chainage, VerticalAlignment gradient, Cant cant, RefPointList refPoints, MainPointList mp,
            Precamber precamber, GaugeExt gaugeExt, SpeedList speedList, bool vertAlignRefersToChainageline,
            bool cantAlignRefersToChainageline, bool gaugeExtRefersToChainageline, bool precamberRefersToChainageline,
            bool indirectCalculation, bool calculationPerpendicularToVertAlign, bool calculationPerpendicularToCantAlign)
        {
            // The seven flags pass through unchanged and in the same order; only the height
            // position list, field side and rail height offset are filled in.
            Init(name, axis, chainage, gradient, cant, refPoints, mp, precamber, gaugeExt, speedList, null, vertAlignRefersToChainageline,
                cantAlignRefersToChainageline, gaugeExtRefersToChainageline, precamberRefersToChainageline,
                indirectCalculation, calculationPerpendicularToVertAlign, calculationPerpendicularToCantAlign, Side.NONE, 0);
        }

        /// <summary>
        /// Without spline; the alignment is not hidden.
        /// </summary>
        public void Init(string name, Axis axis, Axis chainage, VerticalAlignment gradient, Cant cant, RefPointList refPoints, MainPointList mp,
            Precamber precamber, GaugeExt gaugeExt, SpeedList speedList, HeightPosRefList heightPosRefList, bool vertAlignRefersToChainageline,
            bool cantAlignRefersToChainageline, bool gaugeExtRefersToChainageline, bool precamberRefersToChainageline,
            bool indirectCalculation, bool calculationPerpendicularToVertAlign, bool calculationPerpendicularToCantAlign, Side fieldSide, double railHeightOffset)
        {
            // Last step of the chain: no spline, and hidden is false.
            Init(name, axis, chainage, gradient, cant, refPoints, mp, precamber, gaugeExt, speedList, heightPosRefList, vertAlignRefersToChainageline,
                cantAlignRefersToChainageline, gaugeExtRefersToChainageline, precamberRefersToChainageline,
                indirectCalculation, calculationPerpendicularToVertAlign, calculationPerpendicularToCantAlign, fieldSide, railHeightOffset, null, false);
        }

        /// <summary>
        /// Concrete classes decide how each value is stored; AlignmentRecord2 overrides Name and
        /// Axis so that setting them also updates its row.
        /// </summary>
        public abstract string Name { get; set; }
        public abstract Axis Axis { get; set; }
        public abstract Axis Chainage { get; set; }
        public abstract VerticalAlignment VerticalAlignment { get; set; }
        public abstract Cant Cant { get; set; }
        public abstract Precamber Precamber { get; set; }
        public abstract GaugeExt GaugeExtension { get; set; }
        public abstract SpeedList DesignSpeedList { get; set; }
        public abstract HeightPosRefList HeightPosReferenceList { get; set; }
        public abstract RefPointList RefPoints { get; set; }
        public abstract MainPointList MainPoints { get; set; }
        public abstract double RailHeightOffset { get; set; }
        /// <summary>
        /// AlignmentContainsErrors reads this before it touches any part.
        /// </summary>
        public abstract bool AlignmentComplete { get; }
        public abstract bool VertAlignRefersToChainageline { get; set; }
        public abstract bool CantAlignRefersToChainageline { get; set; }
        public abstract bool GaugeExtRefersToChainageline { get; set; }
        public abstract bool PrecamberRefersToChainageline { get; set; }
        public abstract bool IndirectCalculation { get; set; }
        public abstract bool CalculationPerpendicularToVertAlign { get; set; }
        public abstract bool CalculationPerpendicularToCantAlign { get; set; }
        public abstract Side FieldSide { get; set; }
        public abstract AlignTrackType AlignTrackType { get; set; }
        public abstract SplineTrack Spline { get; set; }
        public abstract bool IsSplineOk();
        public abstract bool ContainsSpline { get; }
        public abstract string AlignmentSplineHash { get; }
        public abstract void Delete();
        public abstract void DeleteAll();
        public abstract void Refresh();

        /// <summary>
        /// Hash of the alignment without reference points, the one the spline was built from.
        /// </summary>
        public string CalcSplineHash()
        {
            // Nothing is cached here; each call hashes the alignment's current state.
            return Hasher.CalcHashString(this, false);
        }

        /// <summary>
        /// An incomplete alignment, or one whose axis, vertical alignment, cant or gauge extension
        /// has not been checked ok, contains errors.
        /// </summary>
        public bool AlignmentContainsErrors(JalneLinTrackType trackType)
        {
            // Completeness is checked first, so the part checks below are reached only for a
            // complete alignment.
            if (!AlignmentComplete)
                return true;
            // A missing gauge extension is not an error, but every other part must be checked ok.
            // Example: complete, with axis, vertical alignment and cant checked ok and no gauge
            // extension, gives false; with a gauge extension that is not checked ok, it gives
            // true.
            return !Axis.CheckedOk || !VerticalAlignment.CheckedOk || !Cant.CheckedOk
                || (GaugeExtension != null && !GaugeExtension.CheckedOk);
        }
    }

    /// <summary>
    /// A horizontal axis (or chainage line) and its elements.
    /// </summary>
    public abstract class Axis
    {
        public abstract void Init(string name);
        public abstract void Init(string name, Axis parent);
        public abstract void Init(string name, Axis parent, bool ok);
        public abstract void Delete();

        public abstract string Name { get; set; }
        public abstract bool CheckedOk { get; set; }
        public abstract bool FromGVP { get; set; }
        public abstract bool ContainsChainageJumpsForward { get; set; }
        public abstract bool ContainsChainageJumpsBackward { get; set; }
        public abstract bool HasParent { get; }
        public abstract bool IsParent(Axis otherAxis);
        public abstract Axis Parent { get; }
        public abstract Cant Cant { get; set; }
        public abstract int ElementCount { get; }
        public abstract AxisElement GetElementAt(int index);
        public abstract List<AxisElement> Elements { get; }
        public abstract void DeleteToEnd(AxisElement axElement);
    }
}
