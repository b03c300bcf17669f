/*
 * Abstract named list of MainPoint entries that can be searched by chainage, with or without an
 * explicit range.
 */
using System.Collections.Generic;

namespace AlneLor.Data.Common
{
    public abstract class MainPointList
    {
        public abstract void Init(string name);
        public abstract string Name { get; set; }
        public abstract List<MainPoint> MainPoints { get; }
        public abstract MainPoint GetMainPoint(double chainage);
        public abstract MainPoint GetMainPoint(double chainage, double range);
        public abstract void DeleteMainPoints();
        public abstract void Delete();

        /// <summary>
        /// Tolerance of 0.0001 for chainage comparisons, available to subclasses.
        /// </summary>
        protected const double _ChainDiff = 0.0001;
    }
}
