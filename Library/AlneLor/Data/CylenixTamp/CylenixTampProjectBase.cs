/*
 * Abstract project contract: a settable name, a ramp-point list, Delete, and an Init that binds it
 * to a parent project and a code.
 */
using System.Collections.Generic;

namespace AlneLor.Data.CylenixTamp
{
    public abstract class CylenixTampProjectBase
    {
        public abstract string Name { get; set; }
        public abstract List<RampPoint> RampPoints { get; }
        public abstract void __n8b9794607bbcacfe485db95b();
        public abstract void Delete();
        public abstract void Init(CylenixTampProject parentObject, string code);
    }
}
