/*
 * Abstract main point of a MainPointList: a chainage with a type, class, name, distance and
 * deleted flag, plus an undo container.
 */
using AlneLor.Undo;

namespace AlneLor.Data.Common
{
    public abstract class MainPoint
    {
        public abstract double Chainage { get; set; }
        public abstract MainPointType Type { get; set; }
        public abstract MainPointClass Class { get; set; }
        public abstract string Name { get; set; }
        public abstract bool Deleted { get; set; }
        public abstract double Distance { get; set; }

        public abstract void Delete();

        public abstract IUndoContainer UndoContainer { get; }

        public abstract void Init(MainPointList mpList, double chainage, MainPointType type, MainPointClass mpClass, string comment);
        /// <summary>
        /// The copy passes element.Name as the comment argument of the full Init; Distance and
        /// Deleted are not copied.
        /// </summary>
        public void Init(MainPointList mpList, MainPoint element)
            { Init(mpList, element.Chainage, element.Type, element.Class, element.Name); }

        /// <summary>
        /// Chainage and Distance are printed with three decimals, so a chainage of 12.5 appears as
        /// 12.500.
        /// </summary>
        public override string ToString()
            { return string.Format($"CH: {Chainage:F3} T: {Type} C:{Class} D: {Distance:F3}"); }
    }
}
