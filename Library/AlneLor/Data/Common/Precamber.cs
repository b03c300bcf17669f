/*
 * Abstract named list of PrecamberElement entries, with separate DeleteElements and Delete methods
 * left to subclasses.
 */
using System.Collections.Generic;

namespace AlneLor.Data.Common
{
    public abstract class Precamber
    {
        public abstract void Delete();
        public abstract void DeleteElements();
        public abstract void Init(string name);

        public abstract string Name { get; set; }
        public abstract List<PrecamberElement> Elements { get; }
    }
}
