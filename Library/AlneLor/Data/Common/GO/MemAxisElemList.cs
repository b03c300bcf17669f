using System.Collections;
using System.Collections.Generic;

namespace AlneLor.Data.Common.GO
{
    /// <summary>
    /// Represents a collection of MemAxisElement.
    /// </summary>
    public class MemAxisElemList : ArrayList
    {
        private readonly double _chainageTolerance;
        private readonly double _directionTolerance;
        private readonly double _coordinateTolerance;
        /// <summary>
        /// Cant elements a Wiener Bogen of this axis is calculated with; null until supplied.
        /// </summary>
        private List<CantElement> _cantElements;

        public MemAxisElemList(double chainageTolerance, double directionTolerance, double coordinateTolerance)
        {
            _chainageTolerance = chainageTolerance;
            _directionTolerance = directionTolerance;
            _coordinateTolerance = coordinateTolerance;
        }

        /// <summary>Nothing but MemAxisElement can be added to this list.</summary>
        public void Add(object val)
        {
            if (val is MemAxisElement) base.Add(val);
        }

        /// <summary>
        /// Gets the MemAxisElement at the specified index.
        /// </summary>
        public MemAxisElement Get(int index)
        {
            return (MemAxisElement)this[index];
        }

        /// <summary> Extract data from an Axis instance; false and an empty list for none or no elements. </summary>
        public bool ExtractFromDataBase(Axis axis)
        {
            Clear();
            if (axis == null || axis.ElementCount == 0) return false;
            foreach (AxisElement axisElement in axis.Elements)
            {
                MemAxisElement element = new MemAxisElement();
                element.Import(axisElement);
                Add(element);
            }
            return true;
        }

        /// <summary>
        /// Keeps the cant elements the Wiener Bogen elements of this axis depend on.
        /// </summary>
        public void SupplyCantListForWienerBogen(Cant cant)
        {
            _cantElements = cant == null ? null : cant.Elements;
        }
    }
}
