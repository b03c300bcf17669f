/*
 * Abstract named vertical alignment holding VerticalAlignmentElement entries, with checked and
 * FromGVP flags and an optional parent alignment passed to Init. HasParent, IsParent and Parent
 * expose that relation. ElementCount, GetElementAt and Elements give access to the entries, while
 * ClearElements and DeleteToEnd remove them.
 */
using System.Collections.Generic;

namespace AlneLor.Data.Common
{
    public abstract class VerticalAlignment
    {
        protected string m_Name;
        protected bool m_Checked = false;

        public abstract void Init(string name);
        public abstract void Init(string name, VerticalAlignment parent);
        public abstract void Init(string name, bool ok, VerticalAlignment parent);
        public abstract void Delete();

        public abstract string Name { get; set; }

        public abstract bool CheckedOk { get; set; }
        public abstract bool FromGVP { get; set; }

        public abstract bool HasParent { get; }
        public abstract bool IsParent(VerticalAlignment vAlig);
        public abstract VerticalAlignment Parent { get; }

        public abstract int ElementCount { get; }

        public abstract VerticalAlignmentElement GetElementAt(int index);
        public abstract List<VerticalAlignmentElement> Elements { get; }
        public abstract void ClearElements();

        public abstract void DeleteToEnd(VerticalAlignmentElement element);
    }
}
