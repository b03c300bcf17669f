/*
 * Abstract named list of RefPoint entries that implements INameable, with lookup by index and by
 * name, a read-only hidden state that the Init overloads take as an argument, and a FromGVP flag.
 */
using AlneLor.Interfaces.General;
using System.Collections.Generic;

namespace AlneLor.Data.Common
{
    public abstract class RefPointList : INameable
    {
        protected string m_Name;

        public abstract string Name { get; set; }
        public abstract int ElementCount { get; }
        public abstract RefPoint GetElementAt(int index);
        public abstract RefPoint GetElement(string name);
        public abstract bool ContainsName(string name, bool caseSensitive);
        /// <summary>
        /// By default the name lookup ignores case, because it passes false for caseSensitive.
        /// </summary>
        public bool ContainsName (string name) { return ContainsName(name, false); }
        public abstract List<RefPoint> Elements { get; }
        public abstract void DeleteToEnd(RefPoint element);
        public abstract void ClearElements();
        public abstract void Init(string name);
        public abstract void Init(string name, bool hidden);
        public abstract void Init(RefPointList pointList, bool hidden);
        public abstract bool IsHidden { get; }
        public abstract bool FromGVP { get; set; }
        public abstract void Delete();
    }
}
