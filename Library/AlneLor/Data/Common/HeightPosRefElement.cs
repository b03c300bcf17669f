/*
 * Abstract named and coded entry of a HeightPosRefList at a chainage. It also carries a global and
 * a special chainage, and one Side each for the height reference and the position reference.
 */
namespace AlneLor.Data.Common
{
    public abstract class HeightPosRefElement
    {
        public abstract string Name { get; set; }
        public abstract string Code { get; set; }
        public abstract double Chainage { get; set; }
        public abstract double GlobalChainage { get; set; }
        public abstract double SpecialChainage { get; set; }
        public abstract Side HeightRef { get; set; }
        public abstract Side PosRef { get; set; }

        public abstract void Init(HeightPosRefList parent, string name, string code, double chainage, double globalChainage,
                                                 double specialChainage, Side heightRef, Side posRef);

        /// <summary>
        /// Copies every property of posRefElement into this element under the given parent list.
        /// </summary>
        public void Init(HeightPosRefList parent, HeightPosRefElement posRefElement)
            { Init(parent, posRefElement.Name, posRefElement.Code, posRefElement.Chainage, posRefElement.GlobalChainage, posRefElement.SpecialChainage, 
                                posRefElement.HeightRef, posRefElement.PosRef); }
        public abstract void Delete();
    }
}
