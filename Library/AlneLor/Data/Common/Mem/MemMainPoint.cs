using System;
using AlneLor.Undo;
using AlneLor.Data.Basic;

namespace AlneLor.Data.Common.Mem {
    /// <summary>
    /// Interface implementation of main point stored in memory
    /// </summary>
    public class MemMainPoint : MainPoint {
        private double _chainage;
        private MainPointType _type;
        private MainPointClass _cls;
        private string _name;
        private bool _deleted;
        private double _distance;

        /// <summary>
        /// Chainage assigned to object.
        /// </summary>
        public override double Chainage {
            get { return this._chainage; }
            set { this._chainage = value; }
        }

        /// <summary>
        /// Point type
        /// </summary>
        public override MainPointType Type {
            get { return this._type; }
            set { this._type = value; }
        }

        /// <summary>
        /// Point class
        /// </summary>
        public override MainPointClass Class {
            get { return this._cls; }
            set { this._cls = value; }
        }

        /// <summary>
        /// Name of object used for cross referencing
        /// </summary>
        public override string Name {
            get { return this._name; }
            set { this._name = value; }
        }

        /// <summary>
        /// Returns undeletable state
        /// </summary>
        public override bool Deleted {
            get { return this._deleted; }
            set { this._deleted = value; }
        }

        /// <summary>
        /// Distance of the point from the searched chainage
        /// </summary>
        public override double Distance {
            // GetMainPoint with a range writes here, so the value reflects the last such search.
            get {
                return _distance;
            }

            set {
                _distance = value;
            }
        }

        /// <summary>
        /// Deletes object.
        /// </summary>
        public override void Delete() {
            throw new NotImplementedException();
        }

        /// <summary>
        /// Undo container
        /// </summary>
        public override IUndoContainer UndoContainer {
            get {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// The comment argument is never stored, and Name is not set here.
        /// </summary>
        public override void Init(MainPointList mpList, double chainage, MainPointType type, MainPointClass mpClass, string comment) {
            Chainage = chainage;
            Type = type;
            Class = mpClass;

            // Chainage, type and class are set before this check, so a failing insert still leaves
            // them filled in.
            if (!(mpList is MemMainPointList)) {
                // A null list fails the type test as well and throws.
                throw new System.Exception("Invalid mainpoint list object");
            }

            ((MemMainPointList)mpList).MainPoints.Add(this);
        }
    }
}
