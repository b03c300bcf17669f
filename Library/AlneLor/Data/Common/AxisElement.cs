/*
 * Describes one element of an axis as an abstract record: its type, chainage, position, direction,
 * length, start and end radius, direction shift and new chainage, along with the protected fields
 * that subclasses use to back these values. Subclasses supply Init, Delete and the undo container.
 * The shared Init overload copies another element into a given axis by calling the undo-taking
 * Init with undo switched off.
 */
using System;
using AlneLor.Interfaces.Common;
using AlneLor.Undo;

namespace AlneLor.Data.Common
{
    public abstract class AxisElement
    {
        public abstract AxisType Type { get; set; }
        public abstract double Chainage { get; set; }
        public abstract double North { get; set; }
        public abstract double East { get; set; }
        public abstract double Direction { get; set; }
        public abstract double Length { get; set; }
        public abstract double Radius { get; set; }
        public abstract double EndRadius { get; set; }
        public abstract double NewChainage { get; set; }
        public abstract double DirectionShift { get; set; }
        public abstract void Delete();

        public abstract void Init(Axis axis, AxisType type, double chainage, double east, double north, double direction, double length,
                                                 double radius, double endradius, double directionshift, double newchainage);
        public abstract void Init(Axis axis, AxisType type, double chainage, double east, double north, double direction, double length, double radius, 
                                                 double endradius, double directionshift, double newchainage, bool enableUndo);

        /// <summary>
        /// Copies every value of elem, including NewChainage and DirectionShift, into this element
        /// for the given axis, and passes false as the enableUndo argument of the twelve-parameter
        /// overload.
        /// </summary>
        public void Init(Axis axis, AxisElement elem)
            { Init(axis, elem.Type, elem.Chainage, elem.East, elem.North, elem.Direction, elem.Length, elem.Radius, elem.EndRadius, elem.DirectionShift,
                elem.NewChainage, false); }


        public abstract IUndoContainer UndoContainer { get; }

        protected AxisType m_Type;
        protected double m_Chainage;
        protected double m_North;
        protected double m_East;
        protected double m_Direction;
        protected double m_Length;
        protected double m_Radius = 0;
        protected double m_EndRadius;
        protected double m_NewChainage;
        protected double m_DirectionShift = 0;
    }

}
