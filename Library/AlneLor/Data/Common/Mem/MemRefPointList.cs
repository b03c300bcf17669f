/*
 * Keeps reference points in a plain List that Elements hands out directly, so MemRefPoint.Init and
 * any other caller add or remove points by changing that same list. The copying constructor fills
 * it by creating one MemRefPoint per source element and letting each register itself through Init.
 * Lookups scan the list in order, and index access past the end yields null. Delete, DeleteToEnd
 * and the list-copying Init throw NotSupportedException, and IsHidden is always false.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlneLor.Data.Common.Mem
{
    public class MemRefPointList : Common.RefPointList
    {
        private string name = null;
        private List<RefPoint> rpList = new List<RefPoint>();
        private bool fromGVP;

        public MemRefPointList()
        {
            this.Name = "";
            this.FromGVP = false;
        }

        /// <summary>
        /// Only the name, the FromGVP flag and the elements are taken from the source. rpList is
        /// never assigned here, so the points appear only through the Init(this, refPoint) calls.
        /// </summary>
        public MemRefPointList(RefPointList deepClone)
        {
            this.Name = deepClone.Name;
            this.FromGVP = deepClone.FromGVP;
            foreach (Common.RefPoint refPoint in deepClone.Elements)
            {
                Data.Common.Mem.MemRefPoint memRefPoint = new Data.Common.Mem.MemRefPoint();
                memRefPoint.Init(this, refPoint);
            }

        }

        public override string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }

        public override int ElementCount
        {
            get
            {
                return rpList.Count;
            }
        }

        /// <summary>
        /// An index at or beyond Count returns null. A negative index still reaches the List
        /// indexer, which throws ArgumentOutOfRangeException.
        /// </summary>
        public override RefPoint GetElementAt(int index)
        {
            if (index < rpList.Count)
            {
                return rpList[index];
            }
            return null;
        }

        public override RefPoint GetElement(string name)
        {
            return this.rpList.Find(a => a.Name == name);
        }

        public override bool ContainsName(string name, bool caseSensitive)
        {
            if (caseSensitive)
            {
                return this.rpList.Find(a => a.Name == name) != null;
            }
            else
            {
                // Both sides are upper-cased before comparing, so "ab" matches "AB". As in
                // GetElement, the first match decides the result.
                return this.rpList.Find(a => a.Name.ToUpper() == name.ToUpper())!=null;
            }
        }

        public override List<RefPoint> Elements
        {
            get
            {
                return this.rpList;
            }
        }

        public override void DeleteToEnd(RefPoint element)
        {
            throw new NotSupportedException();
        }

        public override void ClearElements()
        {
            this.rpList.Clear();
        }

        public override void Init(string name)
        {
            this.Init(name, false);
        }

        /// <summary>
        /// The hidden flag is not stored, which is why IsHidden can return a constant.
        /// </summary>
        public override void Init(string name, bool hidden)
        {
            this.Name = name;
        }

        public override bool IsHidden
        {
            get
            {
                return false;
            }
        }

        public override bool FromGVP
        {
            get
            {
                return this.fromGVP;
            }
            set
            {
                this.fromGVP = value;
            }
        }
        public override void Delete()
        {
            throw new NotSupportedException();
        }

        public override void Init(RefPointList pointList, bool hidden)
        {
            throw new NotSupportedException();
        }



    }
}
