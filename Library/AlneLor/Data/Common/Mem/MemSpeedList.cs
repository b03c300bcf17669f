/*
 * Keeps speed elements in a List that GetElements returns directly. Elements join it through the
 * internal AddElement, which MemSpeedElement.Init calls when it is given this list.
 */
using System.Collections.Generic;

namespace AlneLor.Data.Common.Mem
{
    public class MemSpeedList : SpeedList
    {
        private string name;
        private List<SpeedElement> speedElements = new List<SpeedElement>();

        public MemSpeedList()
        { }

        public MemSpeedList(SpeedList speedList)
        {
            this.Init(speedList);
        }

        /// <summary>
        /// The existing elements are not cleared first, so calling Init on a list that already has
        /// entries appends the copied ones after them. Each copy is a new MemSpeedElement that
        /// registers itself through its own Init.
        /// </summary>
        public override void Init(SpeedList speedList)
        {
            this.Name = speedList.Name;
            foreach (Common.SpeedElement elem in speedList.GetElements())
            {
                Data.Common.Mem.MemSpeedElement memElm = new Data.Common.Mem.MemSpeedElement();
                memElm.Init(this, elem);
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


        public override void ClearElements()
        {
            this.speedElements.Clear();
        }

        /// <summary>
        /// This has the same effect as ClearElements, and the name is kept.
        /// </summary>
        public override void Delete()
        {
            this.speedElements.Clear();
        }

        public override List<SpeedElement> GetElements()
        {
            return this.speedElements;
        }

        public override void Init(string name)
        {
            this.Name = name;
        }

        internal void AddElement(SpeedElement se)
        {
            this.speedElements.Add(se);
        }


    }
}
