/*
 * Abstract named list of HeightPosRefElement entries, read through GetHeightPosRefElements, built
 * from a name or from another list, and emptied with ClearElements.
 */
using System.Collections.Generic;

namespace AlneLor.Data.Common
{
    public abstract class HeightPosRefList
    {
        public abstract string Name { get; set; }

        public abstract List<HeightPosRefElement> GetHeightPosRefElements();

        public abstract void Init(string name);
        public abstract void Init(HeightPosRefList heightPosRefList);
        public abstract void Delete();
        public abstract void ClearElements();
    }
}
