using System;

namespace Brimeto.Rw.Core.ClearanceProfiles.Dynamic.Wagon3D
{
    /// <summary>
    /// Wagon of a dynamic clearance simulation: the distance between the two bogie pins, the
    /// overhang (throw) beyond each pin and the bogie length; the wagon is the pin distance plus
    /// both overhangs long.
    /// </summary>
    public sealed class Wagon3DParameters
    {
        /// <exception cref="ArgumentException">When a length is not a positive finite number.</exception>
        public Wagon3DParameters(string name, double pinDistance, double overhang, double bogieLength)
        {
            if (!(pinDistance > 0) || double.IsInfinity(pinDistance))
                throw new ArgumentException(pinDistance.ToString(), nameof(pinDistance));
            if (!(overhang > 0) || double.IsInfinity(overhang))
                throw new ArgumentException(overhang.ToString(), nameof(overhang));
            if (!(bogieLength > 0) || double.IsInfinity(bogieLength))
                throw new ArgumentException(bogieLength.ToString(), nameof(bogieLength));
            Name = name;
            PinDistance = pinDistance;
            Throw = overhang;
            BogieLength = bogieLength;
        }

        public string Name { get; }
        public double PinDistance { get; }
        public double Throw { get; }
        public double BogieLength { get; }
        public double WagonLength => PinDistance + 2 * Throw;
    }
}
