/*
 * Stores one element of a track axis in memory as plain settable values: type, chainage,
 * coordinates, direction, length, start and end radius, direction shift and new chainage. The
 * value constructor only stores these values. The Init overloads store them and also append the
 * element to the given axis's Elements list, and they accept only a MemAxis. Delete and
 * UndoContainer throw NotSupportedException.
 */
using System;
using AlneLor.Undo;

namespace AlneLor.Data.Common.Mem
{
	/// <summary>
	/// Klasse zur Abbildung des Grundelementes der Trassierungsachse
	/// </summary>
	public class MemAxisElement : AxisElement
	{
		#region Constructors

		public MemAxisElement() { }

		/// <summary>
		/// Does not attach the element to any axis. Use Init for that.
		/// </summary>
		public MemAxisElement(AxisType type, double chainage, double east, double north, double direction, double length,
			double radius, double endradius, double directionshift, double newchainage)
		{
			Type = type;
			Chainage = chainage;
			East = east;
			North = north;
			Direction = direction;
			Length = length;
			Radius = radius;
			EndRadius = endradius;
			DirectionShift = directionshift;
			NewChainage = newchainage;
		}

		#endregion

		#region Implementation AxisElement

		public override AxisType Type { get; set; }

		public override double Chainage { get; set; }

		public override double North { get; set; }

		public override double East { get; set; }

		public override double Direction { get; set; }

		public override double Length { get; set; }

		public override double Radius { get; set; }

		public override double EndRadius { get; set; }

		public override double NewChainage { get; set; }

		public override double DirectionShift { get; set; }

        public override void Delete()
		{
			throw new NotSupportedException();
		}

		public override void Init(Axis axis, AxisType type, double chainage, double east, double north, double direction, double length,
			double radius, double endradius, double directionshift, double newchainage)
		{
			// Forwards with enableUndo set to false.
			Init(axis, type, chainage, east, north, direction, length, radius, endradius, directionshift, newchainage, false);
		}

		public override void Init(Axis axis, AxisType type, double chainage, double east, double north, double direction, double length,
			double radius, double endradius, double directionshift, double newchainage, bool enableUndo)
		{
			Type = type;
            Chainage = chainage;
			East = east;
			North = north;
			Direction = direction;
			Length = length;
			Radius = radius;
			EndRadius = endradius;
			DirectionShift = directionshift;
			NewChainage = newchainage;

            // The values above are already assigned before this check. A null axis or any axis
            // that is not a MemAxis throws a plain Exception and is not added to any list, yet the
            // element keeps the new values.
            if (axis is MemAxis)
            {
                // There is no duplicate check, so calling Init twice with the same axis adds this
                // element twice.
                axis.Elements.Add(this);
            }
            else
            {
                throw new Exception("Type of Axis parameter is not the expected one...!");
            }
        }

		public override IUndoContainer UndoContainer
		{
			get { throw new NotSupportedException(); }
		}

		#endregion
	}
}
