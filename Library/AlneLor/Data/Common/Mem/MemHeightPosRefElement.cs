/*
 * Holds one named height and position reference entry in memory: a code, three chainage values and
 * a height Side and position Side, each kept as a plain get/set property. Both constructors go
 * through Init, which sets every value and then, when given a parent list, appends the element to
 * that list. So constructing an element with a parent is enough to put it into the list.
 */
namespace AlneLor.Data.Common.Mem {
    public class MemHeightPosRefElement : HeightPosRefElement {
        private string _name;
        private string _code;
        private double _chainage;
        private double _globalChainage;
        private double _specialChainage;
        private Side _heightRef;
        private Side _posRef;

        /// <summary>
        /// Passes no parent, so the new element belongs to no list. Name and code start empty, all
        /// three chainages start at 1e8, and both sides start as Side.NONE.
        /// </summary>
        public MemHeightPosRefElement() : this(null, "", "", 1e8, 1e8, 1e8, Side.NONE, Side.NONE) {
        }

        public MemHeightPosRefElement(HeightPosRefList parent, string name, string code, double chainage, double globalChainage, double specialChainage, Side heightRef, Side posRef) {
            Init(parent, name, code, chainage, globalChainage, specialChainage, heightRef, posRef);
        }

        public override string Name {
            get {
                return this._name;
            }
            set {
                this._name = value;
            }
        }

        public override string Code {
            get {
                return this._code;
            }
            set {
                this._code = value;
            }
        }

        public override double Chainage {
            get {
                return this._chainage;
            }
            set {
                this._chainage = value;
            }
        }

        public override double GlobalChainage {
            get {
                return this._globalChainage;
            }
            set {
                this._globalChainage = value;
            }
        }

        public override double SpecialChainage {
            get {
                return this._specialChainage;
            }
            set {
                this._specialChainage = value;
            }
        }

        public override Side HeightRef {
            get {
                return this._heightRef;
            }
            set {
                this._heightRef = value;
            }
        }

        public override Side PosRef {
            get {
                return this._posRef;
            }
            set {
                this._posRef = value;
            }
        }

        public override void Delete() {
        }

        public override void Init(HeightPosRefList parent, string name, string code, double chainage, double globalChainage, double specialChainage, Side heightRef, Side posRef) {
            Name = name;
            Code = code;
            Chainage = chainage;
            GlobalChainage = globalChainage;
            SpecialChainage = specialChainage;
            HeightRef = heightRef;
            PosRef = posRef;

            // A null parent skips the append, so the element stays detached. There is no duplicate
            // check, so calling Init twice with the same parent puts the element into that list
            // twice.
            if (parent != null) {
                parent.GetHeightPosRefElements().Add(this);
            }
        }
    }
}
