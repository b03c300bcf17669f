/*
 * Keeps a named list of main points in memory and finds points by chainage. The points live in one
 * backing list that MainPoints returns directly, so MemMainPoint.Init appends into it. Both
 * lookups scan that list, and Delete empties it through DeleteMainPoints.
 */
using System;
using System.Collections.Generic;
using AlneLor.Undo;
using AlneLor.Data.Basic;

namespace AlneLor.Data.Common.Mem {
    public class MemMainPointList : MainPointList {
        private string _name;
        private List<MainPoint> _mainPoints = new List<MainPoint>();

        public MemMainPointList() {
            Name = "";
        }

        /// <summary>
        /// Create deep copy of CIAXIS MainPointList.
        /// </summary>
        /// <param name="deepClone"></param>
        public MemMainPointList(MainPointList deepClone) {
            Name = deepClone.Name;

            foreach (MainPoint mp in deepClone.MainPoints) {
                MemMainPoint newMp = new MemMainPoint();
                newMp.Init(this, mp);
            }
        }

        public override void Init(string name) {
            Name = name;

        }

        #region PropertyImplementations

        /// <summary>
        /// Name of object used for searching, contains minimal 1 character and maximum 50 characters.
        /// </summary>
        public override string Name {
            get { return this._name; }
            set { this._name = value; }
        }

        #endregion PropertyImplementations

        public override List<MainPoint> MainPoints {
            get { return _mainPoints; }
        }

        public override MainPoint GetMainPoint(double chainage) {
            MainPoint mp = null;
            // Matches any point for which the range chainage ± _ChainDiff reports InsideRange. The
            // loop keeps overwriting mp, so the last match in list order wins, and null comes back
            // when nothing matches or the list is empty.
            ChainageRange range = new ChainageRange(chainage - _ChainDiff, chainage + _ChainDiff);
            foreach (MainPoint ent in _mainPoints) {
                if (range.InsideRange(ent.Chainage)) {
                    mp = ent;
                }
            }
            return mp;
        }

        public override MainPoint GetMainPoint(double chainage, double range) {
            MainPoint fndmp = null;
            double minDist = double.MaxValue;
            foreach (MainPoint mp in _mainPoints) {
                double tdiff = Math.Abs(mp.Chainage - chainage);
                // Keeps the point with the smallest absolute chainage difference, and on a tie the
                // earlier point stays. Distance is written on each point at the moment it becomes
                // the current best. Example: points at 10, 25 and 18 searched at chainage 20 give
                // differences 10, 5 and 2, so 18 is returned with Distance 2, while the points at
                // 10 and 25 keep Distance 10 and 5.
                if (fndmp != null && minDist <= tdiff) {
                    continue;
                }
                fndmp = mp;
                fndmp.Distance = tdiff;
                minDist = tdiff;
            }
            return fndmp;
        }

        public override void DeleteMainPoints() {
            _mainPoints.Clear();
        }

        public override void Delete() {
            DeleteMainPoints();
        }
    }
}
