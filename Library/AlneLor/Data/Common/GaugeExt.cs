/*
 * Abstract base for a named gauge extension: a list of GaugeExtElement entries with a checked flag
 * and a FromGVP flag, with Delete and DeleteToEnd left to subclasses.
 */
using System.Collections.Generic;

namespace AlneLor.Data.Common
{
    public abstract class GaugeExt
    {
        public abstract void Init(string name);
        public abstract void Init(string name, bool ok);
        public abstract void Delete();

        public abstract string Name { get; set; }
        public abstract bool CheckedOk { get; set; }
        public abstract bool FromGVP { get; set; }

        public abstract List<GaugeExtElement> Elements { get; }

        public abstract void DeleteToEnd(GaugeExtElement element);

        protected string m_Name;
        protected bool m_Checked = false;
    }
}
