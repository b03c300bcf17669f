/*
 * Keeps a named list of height and position reference elements in memory. GetHeightPosRefElements
 * returns the backing list itself, so elements whose Init receives this list append straight into
 * it, and ClearElements empties that same list.
 */
using System.Collections.Generic;
namespace AlneLor.Data.Common.Mem {
    public class MemHeightPosRefList : HeightPosRefList {
        private List<HeightPosRefElement> _heightPosRefElements = new List<HeightPosRefElement>();
        private string _name;

        public MemHeightPosRefList(string name) {
            Init(name);
        }

        public MemHeightPosRefList(HeightPosRefList list) {
            Init(list);
        }

        public override string Name {
            get {
                return this._name;
            }
            set {
                this._name = value;
            }
        }

        public override void Delete() {
        }

        public override List<HeightPosRefElement> GetHeightPosRefElements() {
            return this._heightPosRefElements;
        }

        public override void Init(string name) {
            Name = name;
        }

        public override void Init(HeightPosRefList heightPosRefList) {
            Name = heightPosRefList.Name;

            // Each source element yields a new MemHeightPosRefElement, filled from the source and
            // appended here in source order. The source list itself is not changed.
            foreach (HeightPosRefElement schl in heightPosRefList.GetHeightPosRefElements()) {
                MemHeightPosRefElement el = new MemHeightPosRefElement();
                el.Init(this, schl);
                this._heightPosRefElements.Add(el);
            }
        }

        public override void ClearElements() {
            this._heightPosRefElements.Clear();
        }
    }
}
