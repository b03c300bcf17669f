/*
 * Holds one cant record of an alignment: a station, the cant and lateral distance for each side,
 * and an element type. All of these are plain read-write properties with no checks on their
 * values.
 */
namespace TortaDex
{
    public class CantAlignment
    {
        private double dCantLeft;
        private double dCantRight;
        private AlignmentElement myElement;
        private double dLateralDistanceLeft;
        private double dLateralDistanceRight;
        private double dStation;

        /// <summary>
        /// Every double starts as NaN and the element as None. Unset values can therefore be found
        /// with double.IsNaN, because NaN compares unequal to everything, itself included.
        /// </summary>
        public CantAlignment()
        {
            dCantLeft = double.NaN;
            dCantRight = double.NaN;
            myElement = AlignmentElement.None;
            dLateralDistanceLeft = double.NaN;
            dLateralDistanceRight = double.NaN;
            dStation = double.NaN;
        }

        /// <summary>
        /// The arguments give cant before lateral distance for each side. The cant file reader
        /// fills distance first, so it sets the properties by name rather than calling this
        /// constructor by position.
        /// </summary>
        public CantAlignment(double Station,
                             double CantLeft,
                             double LateralDistanceLeft,
                             double CantRight,
                             double LateralDistanceRight,
                             AlignmentElement Element)
        {
            dCantLeft = CantLeft;
            dCantRight = CantRight;
            myElement = Element;
            dLateralDistanceLeft = LateralDistanceLeft;
            dLateralDistanceRight = LateralDistanceRight;
            dStation = Station;
        }

        public double Station
        {
            get { return dStation; }
            set { dStation = value; }
        }

        public double LateralDistanceLeft
        {
            get { return dLateralDistanceLeft; }
            set { dLateralDistanceLeft = value; }
        }

        public double LateralDistanceRight
        {
            get { return dLateralDistanceRight; }
            set { dLateralDistanceRight = value; }
        }

        public double CantLeft
        {
            get { return dCantLeft; }
            set { dCantLeft = value; }
        }

        public double CantRight
        {
            get { return dCantRight; }
            set { dCantRight = value; }
        }

        public AlignmentElement Element
        {
            get { return myElement; }
            set { myElement = value; }
        }
    }
}
