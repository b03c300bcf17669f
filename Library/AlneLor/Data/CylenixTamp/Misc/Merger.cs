using System.Collections.Generic;
using AlneLor.TalvoDor.Constants;

namespace AlneLor.Data.CylenixTamp.Misc
{
    /// <summary>
    /// Merges the tamping points of one project into another. Points count as the same when they lie at the
    /// same chainage, or, in REPLACEBYNAME mode, when they have the same name.
    /// </summary>
    public class Merger
    {
        /// <summary>
        /// The factory of the target project; the merged points are created through it.
        /// </summary>
        private DataFactory dataFactory;

        public Merger(DataFactory df)
        {
            dataFactory = df;
        }

        public void Merge(CylenixTampProject to, CylenixTampProject from, TampDataAppendMode mode)
        {
            if (mode == TampDataAppendMode.CLEAROLD)
            {
                to.ClearTampPoints();
            }
            List<TampPoint> existing = to.ValidTampPointList;
            foreach (TampPoint point in from.ValidTampPointList)
            {
                if (point.Deleted)
                {
                    continue;
                }
                TampPoint old = null;
                if (mode == TampDataAppendMode.OVERWRITEOLD || mode == TampDataAppendMode.APPENDNEW)
                {
                    old = existing.Find(p => p.Chainage.IsEqual(point.Chainage));
                }
                else if (mode == TampDataAppendMode.REPLACEBYNAME)
                {
                    old = existing.Find(p => p.Name == point.Name);
                }
                if (old != null)
                {
                    if (mode == TampDataAppendMode.APPENDNEW)
                    {
                        continue;
                    }
                    old.Delete();
                    existing.Remove(old);
                }
                dataFactory.CylenixTampData.CreateTampPoint().Init(to, point);
            }
        }
    }
}
