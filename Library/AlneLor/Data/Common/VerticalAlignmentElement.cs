/*
 * Abstract vertical alignment element: chainage, elevation and radius, plus rounding start and end
 * chainages, slopes and tangent lengths on both sides, a camber, and a rounding type and method.
 * The Init overloads range from chainage, elevation and radius alone (with or without an insert
 * position) to the full set of rounding values. Each comes in a form with an enableUndo flag, and
 * the copy overload uses the full form with undo off.
 */
using AlneLor.Undo;

namespace AlneLor.Data.Common
{
    public abstract class VerticalAlignmentElement
    {
        public abstract double Chainage { get; set; }
        public abstract double Radius { get; set; }
        public abstract double Elevation { get; set; }
        public abstract double ChainageRoundingStart { get; set; }
        public abstract double SlopeLeft { get; set; }
        public abstract double TangentLengthLeft { get; set; }
        public abstract double ChainageRoundingEnd { get; set; }
        public abstract double SlopeRight { get; set; }
        public abstract double TangentLengthRight { get; set; }
        public abstract double Camber { get; set; }
        public abstract VertAlignRoundingType RoundingType { get; set; }
        public abstract VertAlignRoundingMethod RoundingMethod { get; set; }

        public abstract void Init(VerticalAlignment vAlign, int insertPos, double chainage, double elevation, double radius);
        public abstract void Init(VerticalAlignment vAlign, double chainage, double elevation, double radius);

        public abstract void Init(VerticalAlignment vAlign, int insertPos, double chainage, double elevation, double radius, bool enableUndo);
        public abstract void Init(VerticalAlignment vAlign, double chainage, double elevation, double radius, bool enableUndo);

        /// <summary>
        /// Here the parameter after radius is arrowHeight, and the copy overload fills it from
        /// Camber.
        /// </summary>
        public abstract void Init(VerticalAlignment vAlign, double chainage, double elevation, double radius, double arrowHeight, VertAlignRoundingType roundingtype,
                                                VertAlignRoundingMethod roundingMethod, double stationRoundStart , double slopeLeft, double tangentLengthLeft,
                                                double stationRoundingEnd, double slopeRight, double tangentLengthRight);

        public abstract void Init(VerticalAlignment vAlign, double chainage, double elevation, double radius, double arrowHeight, VertAlignRoundingType roundingtype,
                                                        VertAlignRoundingMethod roundingMethod, double stationRoundStart, double slopeLeft, double tangentLengthLeft,
                                                        double stationRoundingEnd, double slopeRight, double tangentLengthRight, bool enableUndo);

        /// <summary>
        /// Copies every rounding value of vae, passing Camber as arrowHeight and false for
        /// enableUndo. The arguments follow the full overload's order: rounding start, left slope
        /// and left tangent come before rounding end, right slope and right tangent.
        /// </summary>
        public void Init(VerticalAlignment vAlign, VerticalAlignmentElement vae)
            { Init(vAlign, vae.Chainage, vae.Elevation, vae.Radius, vae.Camber, vae.RoundingType, vae.RoundingMethod, vae.ChainageRoundingStart, vae.SlopeLeft,
                               vae.TangentLengthLeft, vae.ChainageRoundingEnd, vae.SlopeRight, vae.TangentLengthRight, false); }
        public abstract void Delete();

        public abstract IUndoContainer UndoContainer { get; }
    }
}
