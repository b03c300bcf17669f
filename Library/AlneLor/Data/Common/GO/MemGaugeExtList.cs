using System;
using System.Collections;

using AlneLor.Error;

namespace AlneLor.Data.Common.GO
{
    /// <summary>
    ///  Represents a collection of MemGaugeExtElem.
    ///</summary>
    public class MemGaugeExtList : ArrayList
    {
        //
        //private Field
        //
        private double _extensionLimit = 0.1;
        /// <summary>
        /// This stays true until a CheckAll call finds a chainage that goes backwards.
        /// </summary>
        private bool _isSorted = true;
        private ErrorContainer _errors = new ErrorContainer();
        //
        //Overwrite Method (Public)
        //
        /// <summary>Nothing but MemGaugeExtElem can be added to this list.</summary>
        /// <seealso cref="System.Collections.ArrayList.Add(Object)"/> 
        public void Add(object val)
        {
            // This hides ArrayList.Add, and values of any other type are ignored without an error.
            if (val is MemGaugeExtElem) base.Add(val);
        }
        //
        //New Method (Public)
        //
        /// <summary>
        /// Gets the GaugeExtElement at the specified index.
        /// </summary>
        /// <param name="index">An Integer specifying the index of the GaugeExtElement.</param>
        /// <returns> A GaugeExtElement at the specified index.</returns>
        public MemGaugeExtElem Get(int index)
        {
            return (MemGaugeExtElem)this[index];
        }
        /// <summary>
        /// Gets the GaugeExtElement at the certain chainage.
        /// </summary>
        /// <param name="chainage"> Chainage of this instance.</param>
        /// <returns> A GaugeExtElement which has the chainage. Nothing if not found.</returns>
        public MemGaugeExtElem Get(double chainage)
        {
            MemGaugeExtElem elRet = null;
            for (int i = 0; i < Count; i++)
            {
                // Lookup uses a 0.1 mm chainage tolerance and returns the first match.
                if (Math.Abs(Get(i).Chainage - chainage) < 1.0E-04)
                {
                    elRet = Get(i);
                    break;
                }
            }
            return elRet;
        }
        /// <summary>
        /// Gets the index of This list which contains the GaugeExtElement with specified chainage.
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
        /// Swaps GaugeExtElements at specified index.
        /// </summary>
        /// <param name="i">An Integer specifying the index of GaugeExtElement to be swapped.</param>
        /// <param name="j">An Integer specifying the index of GaugeExtElement to be swapped with.</param>
        public void Swap(int i, int j)
        {
            MemGaugeExtElem temp = Get(i);
            this[i] = (MemGaugeExtElem)this[j];
            this[j] = temp;
        }
        /// <summary>
        /// Replaces the element at specified index.
        /// </summary>
        /// <param name="index">An Integer specifying the index of the element to be replaced.</param>
        /// <param name="val">An Object which is a MemGaugeExtElem used to replace the element.</param>
        /// <exception cref="System.ArgumentException"> val can be only MemGaugeExtElem.</exception>
        /// <remarks>
        /// The old item at index index is replaced with val.
        /// </remarks>
        public void Replace(int index, object val)
        {
            MemGaugeExtElem exVal = val as MemGaugeExtElem;
            if (exVal == null) throw new ArgumentException("System error : MemGaugeExtElemList.Add()   badchart");
            // The item is inserted and then the old item is removed from index + 1. When index
            // equals Count, this appends.
            Insert(index, val);
            if (index + 1 < base.Count) base.RemoveAt(index + 1);
        }
        /// <summary> Extract data from GaugeExt instance. </summary>
        public bool ExtractFromDataBase(GaugeExt gaugeExtData)
        {
            for (int i = Count; i > 0; i--)
            {
                Clear();
            }
            // The list is cleared even when false is returned, so failed input leaves it empty.
            if (gaugeExtData == null) return false;
            System.Collections.Generic.List<GaugeExtElement> geElems = gaugeExtData.Elements;
            int num = geElems.Count;
            if (num == 0) return false;
            for (int i = 0; i < num; i++)
            {
                GaugeExtElement gaugeEx = geElems[i];
                MemGaugeExtElem geLem = new MemGaugeExtElem(gaugeEx.Chainage, gaugeEx.LeftExtension, gaugeEx.RightExtension, ErrorStatus.Normal);
                Add(geLem);
            }
            return true;
        }
        /// <summary>
        /// Sorts this list by chainage.
        /// </summary>
        public override void Sort()
        {
            // This is a bubble sort of adjacent pairs that repeats until a full pass makes no
            // swap. Equal chainages are never swapped, so their order is kept.
            if (Count < 2) return;
            bool sorted;
            do
            {
                sorted = true;
                MemGaugeExtElem ee;
                for (int i = 1; i < Count; i++)
                {
                    ee = Get(i);
                    if (Get(i - 1).Chainage > ee.Chainage)
                    {
                        Swap(i, i - 1);
                        sorted = false;
                    }
                }
            }
            while (sorted != true);
        }
        /// <summary>
        /// Check all elements in this list.
        /// </summary>
        /// <returns> True if no unmatched condition. </returns>
        /// <remarks> In case the unmatched condition was found,  the marked GaugeExtElement has the reason.</remarks>
        public bool CheckAll()
        {
            bool result = true;
            MemGaugeExtElem ee = null;
            // Like the cant check, this one resets every status to Normal first, so the marks
            // reflect only this run.
            _isSorted = true;
            _errors.Clear();
            for (int i = 0; i < Count; i++)
            {
                Get(i).Status = ErrorStatus.Normal;
            }
            for (int i = 0; i < Count; i++)
            {
                ee = Get(i);
                // Negative values are allowed only down to -1e-6, so rounding noise is not
                // reported.
                if ((ee.LeftExtension < -1E-06) || (ee.RightExtension < -1E-06))
                {
                    _errors.Add(new Error.Error("", -1, i));
                    ee.Status = ErrorStatus.Unacceptable;
                    result = false;
                }
                if ((ee.LeftExtension > _extensionLimit) || (ee.RightExtension > _extensionLimit))
                {
                    _errors.Add(new Error.Error("", -2, i));
                    Get(i).Status = ErrorStatus.Unacceptable;
                    result = false;
                }
                if (i < Count - 1)
                {
                    // Each problem is charged to the later element of the pair. An out-of-order
                    // pair clears IsSorted, and a duplicate within 0.1 mm is reported separately.
                    if (Get(i + 1).Chainage < ee.Chainage)
                    {
                        _errors.Add(new Error.Error("", -3, i + 1));
                        Get(i + 1).Status = ErrorStatus.Unacceptable;
                        result = false;
                        _isSorted = false;
                    }
                    if (Math.Abs(Get(i + 1).Chainage - ee.Chainage) < 1.0E-04)
                    {
                        _errors.Add(new Error.Error("", -4, i + 1));
                        Get(i + 1).Status = ErrorStatus.Unacceptable;
                        result = false;
                    }
                }
            }
            return result;
        }
        /// <summary> Check all elements in this list. </summary>
        public bool CheckAll(double extensionLimit)
        {
            // The limit is stored and stays in effect for later CheckAll calls.
            _extensionLimit = extensionLimit;
            return CheckAll();
        }
        //
        //public properties
        //
        /// <summary>
        /// Get or set the gauge extension limit to be checked.
        /// </summary>
        public double ExtensionLimit { get { return _extensionLimit; } set { _extensionLimit = value; } }
        /// <summary>
        /// Gets a bool value indicating whether this list was found sorted by the last call CheckAll().
        /// </summary>
        public bool IsSorted { get { return _isSorted; } }
        /// <summary>
        /// Gets a ErrorContainer instance containing error messages of last call CheckAll().
        /// </summary>
        public ErrorContainer Errors { get { return _errors; } }
    }
}
