/*
 * Abstract left and right gauge extension at one chainage, tied to a GaugeExt; its three protected
 * fields start at zero.
 */
using AlneLor.Undo;

namespace AlneLor.Data.Common
{
    public abstract class GaugeExtElement
    {
        public abstract double Chainage { get; set; }
        public abstract double LeftExtension { get; set; }
        public abstract double RightExtension { get; set; }
        public abstract void Init(GaugeExt gauge, double chainage, double leftExt, double rightExt);
        public abstract void Init(GaugeExt gauge, int position, double chainage, double leftExt, double rightExt);

        /// <summary>
        /// Copies chainage and both extensions through the Init overload that takes no position
        /// argument, so the overload without a position decides where the copy goes.
        /// </summary>
        public void Init(GaugeExt gauge, GaugeExtElement element)
            { Init(gauge, element.Chainage, element.LeftExtension, element.RightExtension); }
        public abstract void Delete();

        public abstract IUndoContainer UndoContainer { get; }

        protected double m_Chainage = 0.0;
        protected double m_LeftExtentsion = 0.0;
        protected double m_RightExtentsion = 0.0;
    }
}
