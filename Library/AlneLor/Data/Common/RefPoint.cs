/*
 * Abstract reference point of a RefPointList that extends VelreRo with a chainage, two codes and
 * an active flag. The Init overloads build a point from values, from another point, or from the
 * common values with an empty second code and the point set active. Adopt overwrites this point's
 * values from another point in place.
 */
using AlneLor.Data.Basic;
using AlneLor.Undo;

namespace AlneLor.Data.Common
{
    public abstract class RefPoint : VelreRo
    {
        public abstract void Init(RefPointList refPoint, string name, string code, string code2, double chainage, 
                                                 double east, double north, double elevation, bool active);
        public void Init(RefPointList refPointList, RefPoint refPoint)
            { Init(refPointList, refPoint.Name, refPoint.Code, refPoint.Code2, refPoint.Chainage, refPoint.East, 
                              refPoint.North, refPoint.Elevation, refPoint.Active); }
        /// <summary>
        /// Shorter form that passes an empty Code2 and true for active.
        /// </summary>
        public void Init(RefPointList refPoint, string name, string code, double chainage, double east, double north, double elevation)
            { Init(refPoint, name, code, "", chainage, east, north, elevation, true); }

        /// <summary>
        /// Copies name, both codes, chainage, coordinates, elevation and the active flag through
        /// the property setters; a null argument leaves this point unchanged.
        /// </summary>
        public void Adopt(RefPoint refPoint)
        {
            if (refPoint != null)
            {
                Name = refPoint.Name;
                Code = refPoint.Code;
                Code2 = refPoint.Code2;
                Chainage = refPoint.Chainage;
                East = refPoint.East;
                North = refPoint.North;
                Elevation = refPoint.Elevation;
                Active = refPoint.Active;
            }
        }

        public abstract double Chainage { get; set; }
        public abstract string Code { get; set; }
        public abstract string Code2 { get; set; }
        public abstract bool Active { get; set; }
        public abstract void Delete();

        public abstract IUndoContainer UndoContainer { get; }

        protected string m_Code;
        protected string m_Code2;
        protected double m_Chainage;
    }
}
