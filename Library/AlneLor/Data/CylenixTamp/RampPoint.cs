
/*
 * Abstract ramp point of a tamping project: name, code, local and global chainage, a ramp value,
 * and a point type that has no setter and so is fixed by Init. The three Init overloads bind it to
 * a parent project from explicit values with or without name and code, or by copying another
 * point.
 */
namespace AlneLor.Data.CylenixTamp
{
    public abstract class RampPoint
    {
        public abstract string Name { get; set; }
        public abstract string Code { get; set; }
        public abstract double Chainage { get; set; }
        public abstract double GlobalChainage { get; set; }
        public abstract double RampValue { get; set; }
        public abstract void Delete();
        public abstract void Init(CylenixTampProject parentObject, string name, string code, double chainage, double globalChainage, double rampValue, AlneLor.RampPointType rampPointType);
        public abstract void Init(CylenixTampProject parentObject, double chainage, double globalChainage, double rampValue, AlneLor.RampPointType rampPointType);
        public abstract void Init(CylenixTampProject parentObject, RampPoint other);
        public abstract AlneLor.RampPointType RampPointType { get; }
        public abstract AlneLor.Undo.IUndoContainer UndoContainer { get; }
    }
}
