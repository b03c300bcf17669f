/*
 * Abstract Vorpop project that exposes its name, job, reference point list, error status and an
 * up-to-date flag, and implements both the reference point list and job provider interfaces.
 */
using AlneLor.Data;
using AlneLor.Data.Common;
using AlneLor.Interfaces.Common;
using AlneLor.Interfaces.Vorsys;

namespace AlneLor.Data.Vorsys
{
    /// <summary>
    /// Abstrakte Klasse eines Vorpop-Projektes
    /// </summary>
    public abstract class VorpopProject : IRefPointListProvider, IVorsysJobProvider
    {
        public abstract string Name { get; set; }
        public abstract Job Job { get; set; }
        public abstract RefPointList RefpointList { get; set; }
        public abstract ErrorStatus ErrorStatus { get; set; }

        public abstract void Init(string name);

        public abstract void Delete();

        public abstract bool DataUpToDate { get; set; }


    }
}
