/*
 * Keeps a vertical alignment's elements in a List that Elements exposes directly.
 * MemVertAlignElement.Init appends to that list, and the deep-clone constructor fills it by
 * creating one MemVertAlignElement per source element and passing this alignment to it. A parent
 * alignment can be attached only through the Init overloads, and HasParent just tests it for null.
 * Delete, DeleteToEnd and IsParent throw NotSupportedException.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace AlneLor.Data.Common.Mem
{
    public class MemVertAlign : VerticalAlignment
    {
        private List<VerticalAlignmentElement> vAligElemList = new List<VerticalAlignmentElement>();
        private VerticalAlignment parent = null;

        private string name = null;
        private bool checkedOk = false;
        private bool fromGVP = false;

        /// <summary>
        /// A new alignment starts with an empty name, both flags false, no parent and no elements.
        /// </summary>
        public MemVertAlign()
        {
            this.Name = "";
            this.CheckedOk = false;
            this.FromGVP = false;
        }

        /// <summary>
        /// The source's parent is not carried over, so a clone reports HasParent false until an
        /// Init that takes a parent is called.
        /// </summary>
        public MemVertAlign(VerticalAlignment deepClone)
        {
            this.Name = deepClone.Name;
            this.CheckedOk = deepClone.CheckedOk;
            this.FromGVP = deepClone.FromGVP;
            foreach(Common.VerticalAlignmentElement verticalAlignmentElement in deepClone.Elements)
            {
                MemVertAlignElement memElement = new MemVertAlignElement();
                memElement.Init(this, verticalAlignmentElement);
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
        public override bool CheckedOk
        {
            get
            {
                return this.checkedOk;
            }
            set
            {
                this.checkedOk = value;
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

        public override bool HasParent
        {
            get
            {
                return this.parent != null;
            }
        }

        public override bool IsParent(VerticalAlignment vAlig)
        {
            throw new NotSupportedException();
        }

        public override void Delete()
        {
            throw new NotSupportedException();
        }

        public override VerticalAlignment Parent
        {
            get
            {
                return this.parent;
            }
        }

        public override int ElementCount
        {
            get
            {
                return vAligElemList.Count;
            }
        }

        /// <summary>
        /// An index at or past Count returns null. A negative index throws from the List indexer.
        /// </summary>
        public override VerticalAlignmentElement GetElementAt(int index)
        {
            if (index < vAligElemList.Count)
            {
                return vAligElemList[index];
            }
            return null;
        }

        public override List<VerticalAlignmentElement> Elements
        {
            get
            {
                return this.vAligElemList;
            }
        }

        public override void ClearElements()
        {
            this.vAligElemList.Clear();
        }

        public override void DeleteToEnd(VerticalAlignmentElement element)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// The parent is left unchanged, so a previously set parent stays attached.
        /// </summary>
        public override void Init(string name)
        {
            this.Name = name;
        }

        /// <summary>
        /// CheckedOk and FromGVP keep their values here. The three-argument overload also sets
        /// CheckedOk and resets FromGVP to false.
        /// </summary>
        public override void Init(string name, VerticalAlignment parent)
        {
            this.Name = name;
            this.parent = parent;
        }

        public override void Init(string name, bool ok, VerticalAlignment parent)
        {
            this.Name = name;
            this.parent = parent;
            this.CheckedOk = ok;
            this.FromGVP = false;
        }
    }
}
