/*
 * Holds a reference point entirely in fields: name, two codes, chainage, east, north and
 * elevation, and an active flag. The position-taking Init assigns every value and, when given a
 * MemRefPointList, appends the point to that list's Elements, so building a point and registering
 * it in a list happen in one call. The shorter Init forwards with position 0, and the
 * parameterless constructor runs the same path with no list. Delete and UndoContainer throw
 * NotSupportedException, so callers that handle points generically must not reach them with this
 * type.
 */
using System;

namespace AlneLor.Data.Common.Mem
{
    public class MemRefPoint : RefPoint
    {

        private double chainage = 0;
        private string code = null;
        private string code2 = null;
        private bool active = false;

        private string name = null;
        private double east = 0;
        private double north = 0;
        private double elevation = 0;

        public MemRefPoint()
        {
            // With a null list nothing is registered. Name and both codes start as empty strings,
            // chainage and the three coordinates start as 1e+08, and active starts as true,
            // replacing the field initializer values.
            this.Init(null, 0, "", "", "", 1e+08, 1e+08, 1e+08, 1e+08, true);
        }

        public override double Chainage
        {
            get
            {
                return this.chainage;
            }
            set
            {
                this.chainage = value;
            }
        }

        public override string Code
        {
            get
            {
                return this.code;
            }
            set
            {
                this.code = value;
            }
        }

        public override string Code2
        {
            get
            {
                return this.code2;
            }
            set
            {
                this.code2 = value;
            }
        }

        public override bool Active
        {
            get
            {
                return this.active;
            }
            set
            {
                this.active = value;
            }
        }

        public override void Init(RefPointList refPoint, string name, string code, string code2, double chainage, double east, double north, double elevation, bool active)
        {
            Init(refPoint, 0, name, code, code2, chainage, east, north, elevation, active);
        }

        /// <summary>
        /// Fields are assigned before the list check. If a non-null list of another type makes the
        /// call throw, the point already carries the new values but belongs to no list. Appending
        /// always goes to the end of Elements, so calling Init twice with the same list adds the
        /// point twice.
        /// </summary>
        public  void Init(RefPointList refPoint, int position, string name, string code, string code2, double chainage, double east, double north, double elevation, bool active)
        {
            this.Name = name;
            this.Code = code;
            this.Code2 = code2;
            this.East = east;
            this.North = north;
            this.Elevation = elevation;
            this.Chainage = chainage;
            this.Active = active;

            if (refPoint != null)
            {
                if (refPoint is Mem.MemRefPointList)
                {
                    ((Mem.MemRefPointList)refPoint).Elements.Add(this);
                }
                else
                {
                    throw new Exception("Unkown Type");
                }
               
            }
        }
        public override void Delete()
        {
            throw new NotSupportedException();
        }

        public override AlneLor.Undo.IUndoContainer UndoContainer
        {
            get
            {
                throw new NotSupportedException();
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

        public override double East
        {
            get
            {
                return this.east;
            }
            set
            {
                this.east = value;
            }
        }

        public override double North
        {
            get
            {
                return this.north;
            }
            set
            {
                this.north = value;
            }
        }

        public override double Elevation
        {
            get
            {
                return this.elevation;
            }
            set
            {
                this.elevation = value;
            }
        }
    }
}
