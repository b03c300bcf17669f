/*
 * Abstract cant entry at one chainage. It holds left and right offset and cant, a ramp type, a
 * design speed and a deleted flag, and implements IChainage.
 */
using AlneLor.Interfaces.Common;
using AlneLor.Undo;

namespace AlneLor.Data.Common
{
    public abstract class CantElement : IChainage
    {
        public abstract double Chainage { get; set; }
        public abstract double LeftOffset { get; set; }
        public abstract double RightOffset { get; set; }
        public abstract double LeftCant { get; set; }
        public abstract double RightCant { get; set; }
        public abstract RampType RampType { get; set; }
        public abstract bool Deleted { get; set; }
        public abstract double DesignSpeed { get; set; }

        public abstract void Init(Cant cant, double chainage, double leftOffset, double leftCant, double rightOffset, double rightCant,
                                             double designSpeed, RampType rampType);

        /// <summary>
        /// Overload without a design speed; it passes 1E08 as the design speed to the full Init.
        /// </summary>
        public void Init(Cant cant, double chainage, double leftOffset, double leftCant, double rightOffset, double rightCant,
                                                RampType rampType)
            { Init(cant, chainage, leftOffset, leftCant, rightOffset, rightCant, 1E08, rampType); }

        /// <summary>
        /// Copies chainage, offsets, cants, design speed and ramp type from element into this one
        /// for the given cant; the Deleted flag is not passed on.
        /// </summary>
        public void Init(Cant cant, CantElement element)
            { Init(cant, element.Chainage, element.LeftOffset, element.LeftCant, element.RightOffset, element.RightCant, element.DesignSpeed, element.RampType); }
        public abstract void Delete();

        public abstract IUndoContainer UndoContainer { get; }
    }
}
