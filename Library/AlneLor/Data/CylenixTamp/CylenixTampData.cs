/*
 * Abstract data source: subclasses supply factories for projects, tamp points and ramp points, and
 * the project list.
 */
using System.Collections.Generic;

namespace AlneLor.Data.CylenixTamp
{
    public abstract class CylenixTampData
    {
        public abstract CylenixTampProject CreateCylenixTampProject();
        public abstract TampPoint CreateTampPoint();
        public abstract RampPoint CreateRampPoint();
        public abstract List<CylenixTampProject> CylenixTampProjects { get; }
    }
}
