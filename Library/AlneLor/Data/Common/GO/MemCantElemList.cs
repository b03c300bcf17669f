using System;
using System.Collections;

using AlneLor.Error;

namespace AlneLor.Data.Common.GO
{
    /// <summary>
    /// Represents a collection of MemCantElement.
    /// </summary>
    public class MemCantElemList : ArrayList
    {
        //
        //private Field
        //
        private double _cantValueLimit = 0.3;
        /// <summary>
        /// The limit is in promille: with 10, a cant change of 0.01 m needs at least 1 m of
        /// chainage.
        /// </summary>
        private double _rampSlopeLimitPromille = 10;
        /// <summary>
        /// NaN means no fixed application offsets, and the absolute offset check in CheckAll is
        /// skipped.
        /// </summary>
        private double _offsetLeft = double.NaN, _offsetRight = double.NaN;
        private ErrorContainer _errors = new ErrorContainer();
        //
        //Overwrite Method (Public)
        //
        /// <summary>Nothing but MemCantElement can be added to this list.</summary>
        /// <seealso cref="System.Collections.ArrayList.Add(Object)"/>
        public void Add(object val)
        {
            // This hides ArrayList.Add rather than overriding it, and anything that is not a
            // MemCantElement is dropped without an error. A call made through an ArrayList
            // reference still reaches the base Add.
            if (val is MemCantElement) base.Add(val);
        }
        //
        //New Method (Public)
        //
        /// <summary>
        /// Gets the CantElement at the specified index.
        /// </summary>
        /// <param name="index">An Integer specifying the index of the CantElement.</param>
        /// <returns> A CantElement at the specified index.</returns>
        public MemCantElement Get(int index)
        {
            return (MemCantElement)this[index];
        }
        /// <summary>
        /// Gets the CantElement at the certain chainage.
        /// </summary>
        /// <param name="chainage"> Chainage of this instance.</param>
        /// <returns> A CantElement which has the chainage. Nothing if not found.</returns>
        public MemCantElement Get(double chainage)
        {
            MemCantElement elRet = null;
            for (int i = 0; i < Count; i++)
            {
                // Chainages match within 0.1 mm, and the first match in list order is returned.
                if (Math.Abs(Get(i).Chainage - chainage) < 1.0E-04)
                {
                    elRet = Get(i);
                    break;
                }
            }
            return elRet;
        }
        /// <summary>
        /// Gets the index of This list which contains the MemCantElement with specified chainage.
        /// </summary>
        /// <param name="chainage"> Chainage of this instance.</param>
        /// <returns>A Integer of index with sepcifiend chainage. -1 if not found.</returns>
        public int IndexOf(double chainage)
        {
            for (int i = 0; i < Count; i++)
            {
                if (Math.Abs(Get(i).Chainage - chainage) < 1.0E-04) return i;
            }
            return -1;
        }
        /// <summary>
        /// Swaps CantElements at specified index.
        /// </summary>
        /// <param name="a">An Integer specifying the index of CantElement to be swapped.</param>
        /// <param name="b">An Integer specifying the index of CantElement to be swapped with.</param>
        public void Swap(int a, int b)
        {
            MemCantElement temp = Get(a);
            // The cast throws InvalidCastException if the slot holds anything other than a
            // MemCantElement.
            this[a] = (MemCantElement)this[b];
            this[b] = temp;
        }
        /// <summary>
        /// Replaces the element at specified index.
        /// </summary>
        /// <param name="index">An Integer specifying the index of the element to be replaced.</param>
        /// <param name="val">An Object which is a MemCantElement used to replace the element.</param>
        /// <exception cref="ArgumentException"> val can be only MemCantElement.</exception>
        /// <remarks>
        /// The item is inserted at the given index and the old item at that position is removed.
        /// </remarks>
        public void Replace(int index, object val)
        {
            MemCantElement exVal = val as MemCantElement;
            if (exVal == null) throw new ArgumentException("MemCantElemList.Add()   badchart");
            // The new item is inserted first, which moves the old one to index + 1, and then that
            // old one is removed. When index equals Count, this only appends.
            Insert(index, val);
            if (index + 1 < base.Count) base.RemoveAt(index + 1);
        }
        /// <summary> Extract data from Cant instance. </summary>
        public bool ExtractFromDataBase(Cant cantData)
        {
            if (cantData == null) return false;
            return ExtractFromDataBase(cantData.Elements);
        }
        /// <summary> Extract data from a list of CantElement. </summary>
        public bool ExtractFromDataBase(System.Collections.Generic.List<CantElement> elements)
        {
            // Clear empties the whole list the first time, so only one pass of this loop does
            // anything.
            for (int i = Count; i > 0; i--)
            {
                Clear();
            }
            // The list is left empty when false is returned for null or empty input.
            if (elements == null) return false;
            int num = elements.Count;
            if (num == 0) return false;
            for (int i = 0; i < num; i++)
            {
                CantElement cant = elements[i];
                // Every imported element starts as Normal, so stale marks from an earlier check
                // are not carried over.
                MemCantElement cem = new MemCantElement(cant.Chainage, cant.LeftOffset, cant.LeftCant, cant.RightOffset, cant.RightCant, cant.DesignSpeed, cant.RampType, ErrorStatus.Normal);
                Add(cem);
            }
            return true;
        }
        /// <summary>
        /// Check all elements in this list.
        /// </summary>
        /// <returns> True if no unmatched condition. </returns>
        /// <remarks> In case the unmatched condition was found,  the marked CantElement has the reason.</remarks>
        public bool CheckAll()
        {
            bool result = true;
            MemCantElement elem = null;
            MemCantElement prev = null;
            // The error list and the element statuses from earlier runs are reset, so a corrected
            // element does not keep an old mark.
            _errors.Clear();
            for (int i = 0; i < Count; i++) Get(i).Status = ErrorStatus.Normal;
            double chainageTolerance = 0.001;
            double offsetTolerance = 0.001;
            bool isOrdered = true;
            double slopeLimit = _rampSlopeLimitPromille / 1000.0;
            for (int i = 0; i < Count; i++)
            {
                elem = Get(i);
                // Both fixed offsets must be set. If either one is NaN, the absolute offset check
                // is skipped.
                if ((!_offsetLeft.Equals(double.NaN)) && (!_offsetRight.Equals(double.NaN)))
                {
                    if ((Math.Abs(elem.LeftOffset - _offsetLeft) > offsetTolerance) || (Math.Abs(elem.RightOffset - _offsetRight) > offsetTolerance))
                    {
                        _errors.Add(new Error.Error("", -9, i));
                        elem.Status = ErrorStatus.Unacceptable;
                        result = false;
                    }
                }
                if ((elem.LeftCant > _cantValueLimit) || (elem.RightCant > _cantValueLimit))
                {
                    _errors.Add(new Error.Error("", -2, i));
                    Get(i).Status = ErrorStatus.Unacceptable;
                    result = false;
                }
                if (i == 0) continue;
                prev = Get(i - 1);
                // The spacing is the chainage difference. A gap of 0.001 m or less counts as a
                // duplicate, a negative gap is out of order, and a gap up to 1 m only gives a
                // warning.
                double dist = elem.Chainage - prev.Chainage;
                if (Math.Abs(dist) < chainageTolerance)
                {
                    _errors.Add(new Error.Error("", -3, i));
                    Get(i).Status = ErrorStatus.Unacceptable;
                    result = false;
                }
                else if (dist <= -chainageTolerance)
                {
                    // After the first backwards step, the slope checks stay off for the rest of
                    // the list, because the chainage differences can no longer be trusted.
                    isOrdered = false;
                    _errors.Add(new Error.Error("", -4, i));
                    Get(i).Status = ErrorStatus.Unacceptable;
                    result = false;
                }
                else if (dist <= 1.0)
                {
                    _errors.Add(new Warning("", -5, i));
                    if (Get(i).Status == ErrorStatus.Normal) Get(i).Status = ErrorStatus.Warning;
                    // A warning alone still makes the return value false.
                    result = false;
                }
                if ((Math.Abs(elem.LeftOffset - prev.LeftOffset) > offsetTolerance) || (Math.Abs(elem.RightOffset - prev.RightOffset) > offsetTolerance))
                {
                    _errors.Add(new Error.Error("", -6, i));
                    Get(i).Status = ErrorStatus.Unacceptable;
                    result = false;
                }
                if (isOrdered == true)
                {
                    double leftDiff = Math.Abs(elem.LeftCant - prev.LeftCant);
                    double rightDiff = Math.Abs(elem.RightCant - prev.RightCant);
                    double maxDiff = leftDiff;
                    if (rightDiff > maxDiff) maxDiff = rightDiff;
                    // The steeper side decides. Example: a 0.05 m cant change over 4 m is 0.0125,
                    // which is above 0.010 at 10 promille. The distance stays above zero here only
                    // while the list is in order, except for a duplicate, which leads to division
                    // by zero.
                    if (maxDiff / dist > slopeLimit)
                    {
                        _errors.Add(new Error.Error("", -7, i));
                        Get(i).Status = ErrorStatus.Unacceptable;
                        result = false;
                    }
                    // A ramp with almost no cant change, under 1 mm, must be Const. The error is
                    // charged to the previous element at index i - 1.
                    if ((maxDiff < 1.0E-03) && (prev.RampType != RampType.Const))
                    {
                        _errors.Add(new Error.Error("", -10, i - 1));
                        prev.Status = ErrorStatus.Unacceptable;
                        result = false;
                    }
                }
                // This warns only when both sides carry cant and the two values differ by more
                // than 0.1 mm.
                if ((elem.LeftCant > 1.0E-05) && (elem.RightCant > 1.0E-05) && (Math.Abs(elem.LeftCant - elem.RightCant) > 1.0E-04))
                {
                    _errors.Add(new Warning("", -8, i));
                    if (Get(i).Status == ErrorStatus.Normal) Get(i).Status = ErrorStatus.Warning;
                    result = false;
                }
            }
            return result;
        }
        /// <summary> Check all elements in this list. </summary>
        public bool CheckAll(double cantValueLimit)
        {
            // The new limits are stored, so they also apply to later calls of the parameterless
            // CheckAll.
            _cantValueLimit = cantValueLimit;
            return CheckAll();
        }
        /// <summary> Check all elements in this list. </summary>
        public bool CheckAll(double cantValueLimit, double rampSlopeLimitPromille)
        {
            _cantValueLimit = cantValueLimit;
            _rampSlopeLimitPromille = rampSlopeLimitPromille;
            return CheckAll();
        }
        /// <summary> Check all elements in this list. </summary>
        public bool CheckAll(double cantValueLimit, double rampSlopeLimitPromille, double offsetLeft, double offsetRight)
        {
            _cantValueLimit = cantValueLimit;
            _rampSlopeLimitPromille = rampSlopeLimitPromille;
            _offsetLeft = offsetLeft;
            _offsetRight = offsetRight;
            return CheckAll();
        }
        //
        //public properties
        //
        /// <summary>
        /// Get or set the cant value limit to be checked.
        /// </summary>
        public double CantValueLimit { get { return _cantValueLimit; } set { _cantValueLimit = value; } }
        /// <summary>
        /// Get or set the cant ramp slope limit (promille) to be checked.
        /// </summary>
        public double RampSlopeLimitPromille { get { return _rampSlopeLimitPromille; } set { _rampSlopeLimitPromille = value; } }
        /// <summary>
        /// Gets a ErrorContainer instance containing error messages of last call CheckAll().
        /// </summary>
        public ErrorContainer Errors { get { return _errors; } }
    }
}
