using System.Collections;

namespace AlneLor.Data.Common.GO
{
    /// <summary>
    /// Represents a collection of MemVertAlignElem.
    /// </summary>
    public class MemVertAlignList : ArrayList
    {
        /// <summary>Nothing but MemVertAlignElem can be added to this list.</summary>
        public void Add(object val)
        {
            if (val is MemVertAlignElem) base.Add(val);
        }

        /// <summary>
        /// Gets the MemVertAlignElem at the specified index.
        /// </summary>
        public MemVertAlignElem Get(int index)
        {
            return (MemVertAlignElem)this[index];
        }
    }
}
