/*
 * Represents a chainage interval and answers questions about containment, overlap and ordering.
 * The constructors reorder the ends so start is not above end and then widen both sides by an
 * optional extension. A range built with no arguments has both ends at double.MinValue and counts
 * as undefined. StartEndExtension grows a range to cover new values, and the InsideRange variants
 * differ only in which ends count as inside. HasCollision and Overlapping order the two ranges by
 * start before comparing them.
 */
using Constants = AlneLor.TalvoDor.Constants;

namespace AlneLor.Data.Basic
{
    public class ChainageRange                                              //Area with chainage start and end
    {
        private double m_ChainageStart;
        private double m_ChainageEnd;

        /// <summary>
        /// Both ends are at double.MinValue, so IsDefined and IsStartEndDefined are false until
        /// StartEndExtension or the setters give it values.
        /// </summary>
        public ChainageRange() : this(double.MinValue, double.MinValue, 0) { }

        public ChainageRange(double start, double end) : this(start, end, 0) { }

        /// <summary>
        /// Swapped ends are reordered before widening, so (10, 5, 1) gives start 4 and end 11. A
        /// negative extension narrows the range instead.
        /// </summary>
        public ChainageRange(double start, double end, double extension)
        {
            if (start < end)
            {
                ChainageStart = start - extension;
                ChainageEnd = end + extension;
            }
            else
            {
                ChainageStart = end - extension;
                ChainageEnd = start + extension;
            }
        }

        public ChainageRange(ChainageRange range) : this(range, 0) { }

        /// <summary>
        /// Uses the same ordering and widening as the numeric constructor, so a source range whose
        /// setters left start above end is copied in order.
        /// </summary>
        public ChainageRange(ChainageRange range, double extension)
        {
            if (range.ChainageStart < range.ChainageEnd)
            {
                ChainageStart = range.ChainageStart - extension;
                ChainageEnd = range.ChainageEnd + extension;
            }
            else
            {
                ChainageStart = range.ChainageEnd - extension;
                ChainageEnd = range.ChainageStart + extension;
            }
        }

        public void StartEndExtension(double newStartEnd)
        {
            // Values that Values.IsNan flags are ignored.
            if (!Constants.Values.IsNan(newStartEnd))
            {
                if (newStartEnd < ChainageStart)
                {
                    ChainageStart = newStartEnd;
                }
                if (newStartEnd > ChainageEnd)
                {
                    ChainageEnd = newStartEnd;
                }

                // Needed for an undefined range. Starting from both ends at double.MinValue, the
                // value 5 only raises the end, so this step also sets the start, giving [5, 5]; a
                // later 8 then gives [5, 8].
                if (ChainageStart == double.MinValue)
                {
                    ChainageStart = newStartEnd;
                }
            }
        }// StartEndExtension


        public bool InsideRange(double chainage)
        {
            // A range whose ends are equal, as judged by Values.IsEqual, contains nothing, not
            // even its own single chainage.
            if (IsDefined)
            {
                //ChainageStart has relative low value at start.
                //ChainageEnd has relative high value at end
                if (chainage >= ChainageStart)
                {
                    return chainage <= ChainageEnd;
                }
            }
            return false;
        }// InsideRange

        /// <summary>
        /// Excludes both ends: for [0, 10], the values 0 and 10 are outside and 5 is inside.
        /// </summary>
        public bool InsideRangeNoEndPoints(double chainage)
        {
            if (IsDefined)
            {
                if (chainage > ChainageStart)
                {
                    return chainage < ChainageEnd;
                }
            }
            return false;
        }// InsideRangeNoEndPoints

        public bool InsideRangeNoStartPoint(double chainage)
        {
            if (IsDefined)
            {
                if (chainage > ChainageStart)
                {
                    return chainage <= ChainageEnd;
                }
            }
            return false;
        }// InsideRangeNoStartPoint

        public bool InsideRangeNoEndPoint(double chainage)
        {
            if (IsDefined)
            {
                if (chainage >= ChainageStart)
                {
                    return chainage < ChainageEnd;
                }
            }
            return false;
        }// InsideRangeNoEndPoint

        /// <summary>
        /// The range that starts earlier becomes minArea. The two collide only if the later start
        /// lies strictly before the earlier end, so [0, 10] and [10, 20], which touch at 10, do not
        /// collide. When the starts are equal, this range becomes maxArea.
        /// </summary>
        public bool HasCollision(ChainageRange otherRange)
        {
            ChainageRange minArea;
            ChainageRange maxArea;
            if (ChainageStart < otherRange.ChainageStart)
            {   //this.ChainageStart
                // |----------------|
                //                  |
                //                  |otherRange.ChainageStart
                maxArea = otherRange;
                minArea = this;
            }
            else
            {
                //
                //                  |this.ChainageStart
                //                  |----------------|
                // |otherRange.ChainageStart
                // |
                maxArea = this;
                minArea = otherRange;
            }
            return (maxArea.ChainageStart < minArea.ChainageEnd);
        }// HasCollision

        /// <summary>
        /// Returns the intersection, or a range with both ends at double.MinValue when the ranges
        /// do not collide. For example, [0, 10] and [5, 20] give [5, 10], and [0, 10] and [2, 4]
        /// give [2, 4], because the end is the smaller of the two ends.
        /// </summary>
        public ChainageRange Overlapping(ChainageRange otherRange)
        {
            ChainageRange collisionArea = new ChainageRange(double.MinValue, double.MinValue);
            ChainageRange maxArea;
            ChainageRange minArea;
            if (ChainageStart < otherRange.ChainageStart)
            {   //this.ChainageStart
                // |----------------|
                //                  |
                //                  |otherRange.ChainageStart
                maxArea = otherRange;
                minArea = this;
            }
            else
            {
                //
                //                  |this.ChainageStart
                //                  |----------------|
                // |otherRange.ChainageStart
                // |
                maxArea = this;
                minArea = otherRange;
            }

            if (maxArea.ChainageStart < minArea.ChainageEnd)
            {//collision detected, create collison area
                {
                    collisionArea.ChainageStart = maxArea.ChainageStart;

                    collisionArea.ChainageEnd = (minArea.ChainageEnd < maxArea.ChainageEnd) ? minArea.ChainageEnd : maxArea.ChainageEnd;
                }
            }
            return collisionArea;
        }// Overlapping

        public bool Contains(ChainageRange otherArea)
        {
            // Both ends are inclusive, so a range contains itself.
            return (this.ChainageStart <= otherArea.ChainageStart) && (this.ChainageEnd >= otherArea.ChainageEnd);
        }// Contains

        /// <summary>
        /// Returns -1 below start, 1 above end and 0 within, ends included; unlike InsideRange it
        /// does not check IsDefined.
        /// </summary>
        public int Compare(double chainage)
        {
            if (chainage < ChainageStart)
            {
                return -1;
            }
            else if (chainage > ChainageEnd)
            {
                return 1;
            }
            return 0;
        }// Compare

        public double Length { get { return ChainageEnd - ChainageStart; } }
        public double ChainageStart
        {
            get { return m_ChainageStart; }
            set { m_ChainageStart = value; }
        }
        public double ChainageEnd
        {
            get { return m_ChainageEnd; }
            set { m_ChainageEnd = value; }
        }

        public ChainageRange Clone()
        {
            // Goes through the ordering constructor, so the copy has start not above end even if
            // the setters left the ends reversed.
            return new ChainageRange(ChainageStart, ChainageEnd);
        }// Clone

        public bool IsDefined
        { get { return !Constants.Values.IsEqual(ChainageStart, ChainageEnd); } }

        /// <summary>
        /// True as soon as either end differs from double.MinValue, even when IsDefined is false,
        /// as with [5, 5].
        /// </summary>
        public bool IsStartEndDefined
        {
            get
            {
                return (!Constants.Values.IsEqual(ChainageStart, double.MinValue)
                        ||
                        !Constants.Values.IsEqual(ChainageEnd, double.MinValue));
            }
        }

    }
}
