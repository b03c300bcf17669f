/*
 * Holds one vertical alignment point in memory. Besides chainage, elevation and radius, it stores
 * the rounding start and end chainages, left and right slopes and tangent lengths, a camber value,
 * and a rounding type and method. Every Init overload shown ends in one of two full setters. These
 * assign the values, then append the element to the given alignment's Elements, and throw if that
 * alignment is not a MemVertAlign. Overloads that take an insert position or an undo flag forward
 * only chainage, elevation and radius, so the element always goes to the end. Delete and
 * UndoContainer throw NotSupportedException.
 */
using System;

namespace AlneLor.Data.Common.Mem
{
    public class MemVertAlignElement : VerticalAlignmentElement
    {
        /// <summary>
        /// The field initializers give zero for every number, which differs from the noDataValue
        /// written by the short Init. An element built with the parameterless constructor keeps
        /// these zeros until an Init runs.
        /// </summary>
        private double sta = 0;
        private double rad = 0;
        private double height = 0;
        private double roundingStart = 0;
        private double slopeLeft = 0;
        private double tangRLeft = 0;
        private double roundingEnd = 0;
        private double slopeRight = 0;
        private double tangentRight = 0;
        private double camber = 0;

        private VertAlignRoundingType roundingType = VertAlignRoundingType.NONE;
        private VertAlignRoundingMethod roundingMethod = VertAlignRoundingMethod.NONE;

        public MemVertAlignElement()
        { }

        public MemVertAlignElement(VerticalAlignmentElement vae)
        {
            this.Init(null, vae);
        }

        public override double Chainage
        {
            get
            {
                return this.sta;
            }
            set
            {
                this.sta = value;
            }
        }

        public override double Radius
        {
            get
            {
                return this.rad;
            }
            set
            {
                this.rad = value;
            }
        }

        public override double Elevation
        {
            get
            {
                return this.height;
            }
            set
            {
                this.height = value;
            }
        }

        public override double ChainageRoundingStart
        {
            get
            {
                return this.roundingStart;
            }
            set
            {
                this.roundingStart = value;
            }
        }

        public override double SlopeLeft
        {
            get
            {
                return this.slopeLeft;
            }
            set
            {
                this.slopeLeft = value;
            }
        }

        public override double TangentLengthLeft
        {
            get
            {
                return this.tangRLeft;
            }
            set
            {
                this.tangRLeft = value;
            }
        }

        public override double ChainageRoundingEnd
        {
            get
            {
                return this.roundingEnd;
            }
            set
            {
                this.roundingEnd = value;
            }
        }

        public override double SlopeRight
        {
            get
            {
                return this.slopeRight;
            }
            set
            {
                this.slopeRight = value;
            }
        }

        public override double TangentLengthRight
        {
            get
            {
                return this.tangentRight;
            }
            set
            {
                this.tangentRight = value;
            }
        }

        public override double Camber
        {
            get
            {
                return this.camber;
            }
            set
            {
                this.camber = value;
            }
        }

        public override VertAlignRoundingType RoundingType
        {
            get
            {
                return this.roundingType;
            }
            set
            {
                this.roundingType = value;
            }
        }

        public override VertAlignRoundingMethod RoundingMethod
        {
            get
            {
                return this.roundingMethod;
            }
            set
            {
                this.roundingMethod = value;
            }
        }

        /// <summary>
        /// insertPos and enableUndo are not forwarded. The call lands in the five-argument Init
        /// with enableUndo false.
        /// </summary>
        public override void Init(VerticalAlignment vAlign, int insertPos, double chainage, double elevation, double radius)
        {
            this.Init(vAlign, chainage, elevation, radius, false);
        }

        public override void Init(VerticalAlignment vAlign, double chainage, double elevation, double radius)
        {
            this.Init(vAlign, chainage, elevation, radius, false);
        }

        public override void Init(VerticalAlignment vAlign, int insertPos, double chainage, double elevation, double radius, bool enableUndo)
        {
            this.Init(vAlign, chainage, elevation, radius, false);
        }

        /// <summary>
        /// Only chainage, elevation and radius come from the caller. Both rounding chainages, both
        /// slopes, both tangent lengths and the camber are set to noDataValue (1e+08), and the
        /// rounding type and method are set to NONE. For example, Init(va, 120.0, 45.2, 3000)
        /// yields Chainage 120, Elevation 45.2, Radius 3000 and SlopeLeft 1e+08.
        /// </summary>
        public override void Init(VerticalAlignment vAlign, double chainage, double elevation, double radius, bool enableUndo)
        {
            double noDataValue = 1e+08;

            this.Chainage = chainage;
            this.Elevation = elevation;
            this.Radius = radius;

            this.ChainageRoundingStart = noDataValue;
            this.ChainageRoundingEnd = noDataValue;
            this.RoundingMethod = VertAlignRoundingMethod.NONE;
            this.RoundingType = VertAlignRoundingType.NONE;
            this.SlopeLeft = noDataValue;
            this.SlopeRight = noDataValue;
            this.TangentLengthLeft = noDataValue;
            this.Camber = noDataValue;
            this.TangentLengthRight = noDataValue;

            // A null alignment also fails this type test, so unlike MemRefPoint.Init, this path
            // cannot create a standalone element. The exception comes after all fields are
            // assigned, leaving the element filled in but belonging to no alignment.
            if (vAlign is MemVertAlign)
            {
                vAlign.Elements.Add(this);
            }
            else
            {
                throw new Exception("MemVertAlignElement::Init: Unknown Type");
            }
        }

        /// <summary>
        /// Every value is forwarded, with enableUndo false.
        /// </summary>
        public override void Init(VerticalAlignment vAlign, double chainage, double elevation, double radius, double arrowHeight, VertAlignRoundingType roundingtype,
            VertAlignRoundingMethod roundingMethod, double stationRoundStart, double slopeLeft, double tangentLengthLeft, double stationRoundingEnd, double slopeRight, double tangentLengthRight)
        {
            this.Init(vAlign, chainage, elevation, radius, arrowHeight, roundingtype, roundingMethod, stationRoundStart,
                slopeLeft, tangentLengthLeft, stationRoundingEnd, slopeRight, tangentLengthRight, false);
        }

        /// <summary>
        /// arrowHeight is stored as Camber. stationRoundStart and stationRoundingEnd become
        /// ChainageRoundingStart and ChainageRoundingEnd, and every other value goes to the
        /// property of the matching name.
        /// </summary>
        public override void Init(VerticalAlignment vAlign, double chainage, double elevation, double radius, double arrowHeight,
            VertAlignRoundingType roundingtype, VertAlignRoundingMethod roundingMethod, double stationRoundStart, double slopeLeft,
            double tangentLengthLeft, double stationRoundingEnd, double slopeRight, double tangentLengthRight, bool enableUndo)
        {
            this.Chainage = chainage;
            this.Elevation = elevation;
            this.Radius = radius;

            this.ChainageRoundingStart = stationRoundStart;
            this.ChainageRoundingEnd = stationRoundingEnd;

            this.RoundingMethod = roundingMethod;
            this.RoundingType = roundingtype;
            this.SlopeLeft = slopeLeft;
            this.SlopeRight = slopeRight;
            this.TangentLengthLeft = tangentLengthLeft;
            this.Camber = arrowHeight;
            this.TangentLengthRight = tangentLengthRight;

            // The same rule applies as in the short setter: the element is appended at the end,
            // and a null or non-MemVertAlign alignment throws after the fields are set. Calling
            // Init twice on the same alignment adds the element twice.
            if (vAlign is MemVertAlign)
            {
                vAlign.Elements.Add(this);
            }
            else
            {
                throw new Exception("MemVertAlignElement::Init: Unknown Type");
            }
        }

        /// <summary>
        /// Removal through Delete is not supported. The element stays in its alignment's Elements
        /// until that list is changed directly.
        /// </summary>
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
    }
}
