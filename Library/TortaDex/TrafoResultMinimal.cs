/*
 * A reduced TrafoResult built from a CTrasse TrafoRecord. It keeps only the station, the chainage
 * station, the reference line point, the reference cant and gauge, and the height and position
 * reference-line sides. The record's side enum is turned into this library's Direction through
 * ConvertDirection. The other measured-point members throw NotSupportedException. Cant and Gauge
 * read RefCant and RefGauge, and their setters throw. Clone goes through a private copy
 * constructor, which copies the stored values and clones the point.
 */
using System;
using static IxmeTix.Berechnung.CTrasse;
namespace TortaDex
{
    public sealed class TrafoResultMinimal : TrafoResult
    {
        /// <summary>
        /// A null record throws ArgumentNullException before any field is read. The resource string
        /// is passed as the exception's single string argument.
        /// </summary>
        internal TrafoResultMinimal( TrafoRecord record )
        {
            if ( ReferenceEquals( record, null ) )
            {
                throw new ArgumentNullException( ResourceStrings.GetString( 21569 ) );
            }
            Station = record.Station;
            StationOnChainage = record.StationOnChainage;
            // If this resolves to the AIPoint Clone extension, a null point stays null and any
            // other point is copied into a new object.
            RefLinePoint = record.RefLinePoint.Clone();
            RefCant = record.RefCant;
            RefGauge = record.RefGauge;
            // LINKS becomes LEFT, RECHTS becomes RIGHT, and every other value becomes NULL.
            HeightRefLine = ConvertDirection( record.HeightRefLine );
            PositionRefLine = ConvertDirection( record.PositionRefLine );
        }

        /// <summary>
        /// The directions are already this library's type, so they are copied directly without
        /// conversion; only the point is cloned.
        /// </summary>
        private TrafoResultMinimal( TrafoResultMinimal other )
        {
            if ( other == null )
            {
                throw new ArgumentNullException( ResourceStrings.GetString( 21571 ) );
            }
            Station = other.Station;
            StationOnChainage = other.StationOnChainage;
            RefLinePoint = other.RefLinePoint.Clone();
            RefCant = other.RefCant;
            RefGauge = other.RefGauge;
            HeightRefLine = other.HeightRefLine;
            PositionRefLine = other.PositionRefLine;
        }

        /// <summary>
        /// Returns a new TrafoResultMinimal through the copy constructor. The numbers and
        /// directions are value copies, and the point is cloned.
        /// </summary>
        public override TrafoResult Clone()
        {
            return new TrafoResultMinimal( this );
        }

        /// <summary>
        /// Maps the two known sides and uses a default branch for everything else. An unknown or
        /// unset record side therefore gives Direction.NULL rather than an exception.
        /// </summary>
        private static Direction ConvertDirection( IxmeTix.Berechnung.CTrasse.Direction direction )
        {
            switch ( direction )
            {
                case IxmeTix.Berechnung.CTrasse.Direction.LINKS:
                {
                    return Direction.LEFT;
                }

                case IxmeTix.Berechnung.CTrasse.Direction.RECHTS:
                {
                    return Direction.RIGHT;
                }

                default:
                {
                    return Direction.NULL;
                }
            }
        }

        /// <summary>
        /// The stored properties below are plain backing-field accessors; their setters store
        /// values without checks.
        /// </summary>
        private double station;
        public override double Station
        {
            get
            {
                return station;
            }

            set
            {
                station = value;
            }
        }


        private double stationOnChainage;
        public override double StationOnChainage
        {
            get
            {
                return stationOnChainage;
            }

            set
            {
                stationOnChainage = value;
            }
        }


        /// <summary>
        /// The setter stores the given reference as it is. Only the constructors clone the point.
        /// </summary>
        private AIPoint refLinePoint;
        public override AIPoint RefLinePoint
        {
            get
            {
                return refLinePoint;
            }

            set
            {
                refLinePoint = value;
            }
        }


        private double refGauge;
        public override double RefGauge
        {
            get
            {
                return refGauge;
            }

            set
            {
                refGauge = value;
            }
        }


        private double refCant;
        public override double RefCant
        {
            get
            {
                return refCant;
            }

            set
            {
                refCant = value;
            }
        }


        private Direction heightRefLine;
        public override Direction HeightRefLine
        {
            get
            {
                return heightRefLine;
            }

            set
            {
                heightRefLine = value;
            }
        }


        private Direction positionRefLine;
        public override Direction PositionRefLine
        {
            get
            {
                return positionRefLine;
            }

            set
            {
                positionRefLine = value;
            }
        }


        /// <summary>
        /// From here through SlopeHeightOverCrossRaillineMP, both get and set throw
        /// NotSupportedException, because this type keeps only reference-line data. Code that holds
        /// a TrafoResult must not touch these members when the object is this minimal kind.
        /// </summary>
        public override double DeltaH
        {
            get
            {
                throw new NotSupportedException();
            }

            set
            {
                throw new NotSupportedException();
            }
        }


        public override AIPoint MeasuredPoint
        {
            get
            {
                throw new NotSupportedException();
            }

            set
            {
                throw new NotSupportedException();
            }
        }


        public override AIPoint LinePoint
        {
            get
            {
                throw new NotSupportedException();
            }

            set
            {
                throw new NotSupportedException();
            }
        }


        public override AIPoint PointLeft
        {
            get
            {
                throw new NotSupportedException();
            }

            set
            {
                throw new NotSupportedException();
            }
        }


        public override AIPoint PointRight
        {
            get
            {
                throw new NotSupportedException();
            }

            set
            {
                throw new NotSupportedException();
            }
        }


        public override AIPoint RefPointLeft
        {
            get
            {
                throw new NotSupportedException();
            }

            set
            {
                throw new NotSupportedException();
            }
        }


        public override AIPoint RefPointRight
        {
            get
            {
                throw new NotSupportedException();
            }

            set
            {
                throw new NotSupportedException();
            }
        }


        public override double Lateral
        {
            get
            {
                throw new NotSupportedException();
            }

            set
            {
                throw new NotSupportedException();
            }
        }


        public override double RefLateral
        {
            get
            {
                throw new NotSupportedException();
            }

            set
            {
                throw new NotSupportedException();
            }
        }


        public override double SlopeLateral
        {
            get
            {
                throw new NotSupportedException();
            }

            set
            {
                throw new NotSupportedException();
            }
        }


        public override double RefSlopeLateral
        {
            get
            {
                throw new NotSupportedException();
            }

            set
            {
                throw new NotSupportedException();
            }
        }


        public override double CrossDistanceMP
        {
            get
            {
                throw new NotSupportedException();
            }

            set
            {
                throw new NotSupportedException();
            }
        }


        public override double SlopeCrossDistanceMP
        {
            get
            {
                throw new NotSupportedException();
            }

            set
            {
                throw new NotSupportedException();
            }
        }


        public override double SlopeHeightOverCrossRaillineMP
        {
            get
            {
                throw new NotSupportedException();
            }

            set
            {
                throw new NotSupportedException();
            }
        }


        /// <summary>
        /// Reading Cant returns RefCant, so the two are always equal. The setter throws, so change
        /// the value through RefCant instead.
        /// </summary>
        public override double Cant
        {
            get
            {
                return RefCant;
            }

            set
            {
                throw new NotSupportedException();
            }
        }


        /// <summary>
        /// Reading Gauge returns RefGauge; writing throws, so set RefGauge instead.
        /// </summary>
        public override double Gauge
        {
            get
            {
                return RefGauge;
            }

            set
            {
                throw new NotSupportedException();
            }
        }

    }
}
