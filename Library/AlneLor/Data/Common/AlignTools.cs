/*
 * Classifies axis element types and counts chainage jumps in an alignment. Counting expands the
 * alignment's chainage data into an in-memory element list and then scans the element types. The
 * reference-track overload only unwraps to the alignment overload.
 */
using System;
using AlneLor.Data.Common.GO;

namespace AlneLor.Data.Common
{
    public static class AlignTools
    {
        #region Conditional functions

        /// <summary>
        /// True for every type that ElemTypeIsTransitionCurve accepts, plus Circle; every other
        /// type, Chainage_Jump included, gives false.
        /// </summary>
        public static Boolean ElemTypeIsCurve(AxisType type)
        {
            if (ElemTypeIsTransitionCurve(type) || type == AxisType.Circle) return true;
            return false;
        }

        public static Boolean ElemTypeIsTransitionCurve(AxisType type)
        {
            switch (type)
            {
                case AxisType.ClothoideLeft:
                case AxisType.ClothoideRight:
                case AxisType.WienerBogenLeft:
                case AxisType.WienerBogenRight:
                case AxisType.RevClothoide:
                case AxisType.RevWienerBogen:
                case AxisType.BlochkurveLeft:
                case AxisType.BlochkurveRight:
                case AxisType.RevBlochkurve:
                case AxisType.GoschkurveLeft:
                case AxisType.GoschkurveRight:
                case AxisType.RevGoschkurve:
                case AxisType.WienerSule:
                case AxisType.RevWienerSule:
                case AxisType.KosinoidKlothoide:
                    return true;
                default:
                    break;
            }
            return false;
        }

        public static int CountChainageJumps(Alignment alignment)
        {
            int cj = 0;
            if (alignment.Chainage == null) return 0;
            // The list is built from the chainage and, if cant data is present, given the cant
            // list before Count is read. Each element typed Chainage_Jump adds one to the count.
            MemAxisElemList axList = new MemAxisElemList(0.0001, 1e-05, 0.0001);
            Boolean ok = axList.ExtractFromDataBase(alignment.Chainage);
            if (alignment.Cant != null) axList.SupplyCantListForWienerBogen(alignment.Cant);
            int n = axList.Count;

            for (int i = 0; i < n; i++)
            {
                if (axList.Get(i).Type == AxisType.Chainage_Jump) cj++;
            }

            return cj;
        }

        /// <summary>
        /// A null track, or a track without an alignment, counts as zero jumps, the same as an
        /// alignment whose Chainage is null.
        /// </summary>
        public static int CountChainageJumps(ReferenceTrack refTrack)
        {
            if (refTrack == null) return 0;
            if (refTrack.Alignment == null) return 0;
            return CountChainageJumps(refTrack.Alignment);
        }

        #endregion Conditional functions
    }
}
