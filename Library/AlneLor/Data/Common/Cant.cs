/*
 * Abstract base for a named cant: a list of CantElement entries with a checked flag and a FromGVP
 * flag. ElementCount, GetElementAt and Elements give access to the entries, while DeleteToEnd and
 * ClearElements remove them.
 */
using System.Collections.Generic;

namespace AlneLor.Data.Common
{
    public abstract class Cant
    {
        public abstract void Init(string name);
        public abstract void Init(string name, bool ok);
        public abstract void Delete();

        public abstract string Name { get; set; }
        public abstract bool CheckedOk { get; set; }
        public abstract bool FromGVP { get; set; }

        public abstract int ElementCount { get; }
        public abstract CantElement GetElementAt(int index);
        public abstract List<CantElement> Elements { get; }

        public abstract bool ContainsDesignSpeedData();

        public abstract void DeleteToEnd(CantElement element);
        public abstract void ClearElements();

        protected string m_Name;
        protected bool m_Checked = false;
    }
}
