/*
 * Defines two abstract value holders for a measuring trolley. One holds the geometry offsets,
 * gauge, tribrach, orientation polynomial coefficients and adapter offsets. The other records
 * which side is fixed, which carries the prism, which serves as height and horizontal reference,
 * and the chainage order. Subclasses provide storage through the abstract properties and the
 * full-parameter Init. The convenience Init overloads here fill in defaults or copy another
 * instance, then pass everything to that abstract Init. Each class overloads == and != to call
 * Equals after reference and null checks, while IsClone compares the stored values field by field.
 */
namespace AlneLor.Data.Cylenix
{
    /// <summary>
    /// Trolley geometry record whose values are set only through the abstract properties and the
    /// Init overloads.
    /// </summary>
    public abstract class Trolley
    {
        /// <summary>
        /// Returns true when both references are the same object, including both null, and false
        /// when exactly one is null. Otherwise it calls the virtual Equals, which is reference
        /// equality unless a subclass overrides it.
        /// </summary>
        public static bool operator ==(Trolley a, Trolley b)
        {
            // The casts to object force a reference comparison, so this check does not call this
            // operator again and recurse.
            if (a as object == b as object)
                return true;

            if (a as object == null || b as object == null)
                return false;

            return a.Equals(b as object);
        }

        /// <summary>
        /// Simply negates the overloaded ==, so null handling matches it.
        /// </summary>
        public static bool operator !=(Trolley a, Trolley b)
        {
            if (a == b)
                return false;

            return true;
        }   

        #region PROPERTIES
        public abstract string Name { get; set; }
        public abstract double FixSideHorOffset { get; set; }
        public abstract double FixSideVertOffset { get; set; }
        public abstract double MovingSideHorOffset { get; set; }
        public abstract double MovingSideVertOffset { get; set; }
        public abstract double CenterHorOffset { get; set; }
        public abstract double CenterVertOffset { get; set; }
        public abstract double JointDist { get; set; }
        /// <summary>
        /// Computed on every read rather than stored, so it follows JointDist. For example, 0.25
        /// gives TACHY, while 0 or any negative value gives PRISM.
        /// </summary>
        public AlneLor.TrolleyType TrolleyType => JointDist > 0.0 ? AlneLor.TrolleyType.TACHY : AlneLor.TrolleyType.PRISM;
        public abstract double OrientationFactPolynomA { get; set; }
        public abstract double OrientationFactPolynomB { get; set; }
        public abstract double OrientationFactPolynomC { get; set; }
        public abstract double DeltaRightAdapterLateralOffset { get; set; }
        public abstract double DeltaRightAdapterHeightOffset { get; set; }
        public abstract double DeltaRightAdapterStationOffset { get; set; }
        public abstract TrolleyTribrach Tribrach { get; set; }

        /// <summary>
        /// Has no setter at this level, so a version can only be supplied through Init.
        /// </summary>
        public abstract double Version { get; }

        public abstract double TrolleyGauge { get; set; }
        #endregion

        /// <summary>
        /// Every other Init overload ends here, so a subclass must store all seventeen values in
        /// this one method.
        /// </summary>
        public abstract void Init(string name,
                               double fixSideHorOffset,
                               double fixSideVertOffset,
                               double movingSideHorOffset,
                               double movingSideVertOffset,
                               double centerHorOffset,
                               double centerVertOffset,
                               double jointdist,
                               double trolleyGauge,
                               TrolleyTribrach tribrach,
                               double orientationFactPolynomA,
                               double orientationFactPolynomB,
                               double orientationFactPolynomC,
                               double deltaRightAdapterLateralOffset,
                               double deltaRightAdapterHeightOffset,
                               double deltaRightAdapterStationOffset,
                               double version);

        /// <summary>
        /// Shorter overload for callers without the extended values. JointDist becomes 0, so
        /// TrolleyType reads PRISM. The tribrach is Default, the three polynomial coefficients are
        /// 0, and the three delta right adapter offsets are set to distFar.
        /// </summary>
        public void Init(string name,
                                double fixSideHorOffset,
                                double fixSideVertOffset,
                                double movingSideHorOffset,
                                double movingSideVertOffset,
                                double centerHorOffset,
                                double centerVertOffset,
                                double trolleyGauge,
                                double version)
        {
            // The same 1e8 value is passed to the lateral, height and station delta right adapter
            // offsets alike.
            double distFar = 1e8;
            Init(
                     name,
                     fixSideHorOffset,
                     fixSideVertOffset,
                     movingSideHorOffset,
                     movingSideVertOffset,
                     centerHorOffset,
                     centerVertOffset,
                     0,
                     trolleyGauge,
                     TrolleyTribrach.Default,
                     0,
                     0,
                     0,
                     distFar,
                     distFar,
                     distFar,
                     version);
        }

        /// <summary>
        /// Copies every stored value from another trolley through the abstract Init. TrolleyType is
        /// not copied itself but follows from the copied JointDist.
        /// </summary>
        public void Init(Trolley trolley)
        {
            // A null source is ignored and the current values stay unchanged. The overloaded ==
            // handles the null by its reference check.
            if (trolley == null)
                return;

            Init(trolley.Name,
                 trolley.FixSideHorOffset,
                               trolley.FixSideVertOffset,
                               trolley.MovingSideHorOffset,
                               trolley.MovingSideVertOffset,
                               trolley.CenterHorOffset,
                               trolley.CenterVertOffset,
                               trolley.JointDist,
                               trolley.TrolleyGauge,
                               trolley.Tribrach,
                               trolley.OrientationFactPolynomA,
                               trolley.OrientationFactPolynomB,
                               trolley.OrientationFactPolynomC,
                               trolley.DeltaRightAdapterLateralOffset,
                               trolley.DeltaRightAdapterHeightOffset,
                               trolley.DeltaRightAdapterStationOffset,
                               trolley.Version);

        }



        /// <summary>
        /// Value comparison that does not depend on Equals or the == operator, so two distinct
        /// instances with matching fields count as clones. A null argument gives false. Name is
        /// compared with string ==, which is case-sensitive. Version is not part of the comparison,
        /// so trolleys that differ only in version still match.
        /// </summary>
        public bool IsClone(Trolley trolley)
        {
            // The && chain below stops at the first mismatch, and t keeps the null check result
            // when the argument is null.
            bool t = trolley != null;
            if (t)
                t &= trolley.Name == Name &&
                    AlneLor.TalvoDor.Constants.Values.IsEqual(trolley.MovingSideHorOffset, MovingSideHorOffset) &&
                    AlneLor.TalvoDor.Constants.Values.IsEqual(trolley.MovingSideVertOffset, MovingSideVertOffset) &&
                    AlneLor.TalvoDor.Constants.Values.IsEqual(trolley.FixSideHorOffset, FixSideHorOffset) &&
                    AlneLor.TalvoDor.Constants.Values.IsEqual(trolley.FixSideVertOffset, FixSideVertOffset) &&
                    AlneLor.TalvoDor.Constants.Values.IsEqual(trolley.CenterHorOffset, CenterHorOffset) &&
                    AlneLor.TalvoDor.Constants.Values.IsEqual(trolley.CenterVertOffset, CenterVertOffset) &&
                    AlneLor.TalvoDor.Constants.Values.IsEqual(trolley.JointDist, JointDist) &&
                    AlneLor.TalvoDor.Constants.Values.IsEqual(trolley.TrolleyGauge, TrolleyGauge) &&
                    trolley.Tribrach == Tribrach &&
                    AlneLor.TalvoDor.Constants.Values.IsEqual(trolley.OrientationFactPolynomA, OrientationFactPolynomA) &&
                    AlneLor.TalvoDor.Constants.Values.IsEqual(trolley.OrientationFactPolynomB, OrientationFactPolynomB) &&
                    AlneLor.TalvoDor.Constants.Values.IsEqual(trolley.OrientationFactPolynomC, OrientationFactPolynomC) &&
                    AlneLor.TalvoDor.Constants.Values.IsEqual(trolley.DeltaRightAdapterLateralOffset, DeltaRightAdapterLateralOffset) &&
                    AlneLor.TalvoDor.Constants.Values.IsEqual(trolley.DeltaRightAdapterHeightOffset, DeltaRightAdapterHeightOffset) &&
                    AlneLor.TalvoDor.Constants.Values.IsEqual(trolley.DeltaRightAdapterStationOffset, DeltaRightAdapterStationOffset);
            return t;
        }
    }

    /// <summary>
    /// Orientation record describing how the trolley sits on the track: fixed side, prism side,
    /// reference sides and chainage order.
    /// </summary>
    public abstract class TrolleyOrientation
    {
        #region PROPERTIES
        public abstract Side FixSide { get; set; }
        public abstract Side PrismSide { get; set; }
        public abstract Side HeightRefSide { get; set; }
        public abstract Side HorRefSide { get; set; }
        public abstract AlneLor.ChainageOrder ChainageOrder { get; set; }
        #endregion

        /// <summary>
        /// Copies all five values from another orientation. A null source leaves this instance
        /// unchanged.
        /// </summary>
        public void Init(TrolleyOrientation trolleyOri)
        {
            if (trolleyOri == null)
                return;

            Init(trolleyOri.FixSide,
                                trolleyOri.PrismSide,
                                trolleyOri.HeightRefSide,
                                trolleyOri.HorRefSide,
                                trolleyOri.ChainageOrder);
        }

        /// <summary>
        /// Overload for callers without a chainage order, which becomes UNDEFINED.
        /// </summary>
        public void Init(Side fixSide,
                                Side prismSide,
                                Side heightRefSide)
        {
            Init(fixSide,
                                prismSide,
                                heightRefSide,
                                AlneLor.ChainageOrder.UNDEFINED);
        }

        /// <summary>
        /// Derives the horizontal reference side from the height reference side before calling the
        /// abstract Init.
        /// </summary>
        public void Init(Side fixSide,
                                Side prismSide,
                                Side heightRefSide,
                                AlneLor.ChainageOrder order)
        {

            // The horizontal reference is set opposite to a LEFT height reference. LEFT gives
            // RIGHT, while RIGHT or any other Side value gives LEFT.
            Side horRef = Side.LEFT;
            if (heightRefSide == Side.LEFT)
            {
                horRef = Side.RIGHT;
            }

            Init(fixSide,
                                prismSide,
                                heightRefSide,
                                horRef,
                                order);
        }

        /// <summary>
        /// Every other Init overload ends here, so a subclass stores all five values in this
        /// method.
        /// </summary>
        public abstract void Init(Side fixSide,
                                Side prismSide,
                                Side heightRefSide,
                                Side horRefSide,
                                AlneLor.ChainageOrder order);

        /// <summary>
        /// Follows the same rules as the Trolley operator: same reference or both null gives true,
        /// exactly one null gives false, otherwise Equals decides.
        /// </summary>
        public static bool operator ==(TrolleyOrientation a, TrolleyOrientation b)
        {
            if (a as object == b as object)
                return true;

            if (a as object == null || b as object == null)
                return false;

            return a.Equals(b as object);
        }

        /// <summary>
        /// Negation of the overloaded ==.
        /// </summary>
        public static bool operator !=(TrolleyOrientation a, TrolleyOrientation b)
        {
            if (a == b)
                return false;

            return true;
        }

        /// <summary>
        /// Compares all five stored values with ==, independent of Equals. A null argument gives
        /// false.
        /// </summary>
        public bool IsClone(TrolleyOrientation orientation)
        {
            bool t = orientation != null;
            if (t)
                t &= HorRefSide == orientation.HorRefSide &&
                    FixSide == orientation.FixSide &&
                    HeightRefSide == orientation.HeightRefSide &&
                    PrismSide == orientation.PrismSide &&
                    ChainageOrder == orientation.ChainageOrder;

            return t;
        }
    }
}
