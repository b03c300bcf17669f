/*
 * Abstract named list of SpeedElement entries, read through GetElements and built from a name or
 * from another list.
 */
using System.Collections.Generic;

namespace AlneLor.Data.Common
{
    public abstract class SpeedList
    {
        public abstract void Init(string name);
        public abstract string Name { get; set; }
        public abstract List<SpeedElement> GetElements();
        public abstract void Delete();
        public abstract void ClearElements();

        public abstract void Init(SpeedList speedList);
    }
}
