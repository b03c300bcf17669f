/*
 * Tidies lists of stations before they are used further. CleanupStations filters out and deletes
 * stations without measure points, and RenameStations makes station names unique against an
 * optional list of existing stations.
 */
using System;
using System.Collections.Generic;

namespace AlneLor.Data.CylenixRec.Misc {

    public static class StationHelper {

        /// <summary>
        /// Returns a new list and leaves the input list as it is, but calls Delete on every station
        /// it drops. Null entries fail the type test and are skipped without being deleted.
        /// </summary>
        public static List<Station> CleanupStations(List<Station> stationList, bool deleteNoLinePointStations) {

            List<Station> newList = new List<Station>(stationList.Count);

            foreach (Station station in stationList) {
                if (station is Station) {
                    Station s = station;

                    // check if any point is not deleted
                    bool containsPoint = s.ContainsMeasurePoints();
                    if (!containsPoint) {
                        s.Delete();
                        continue;
                    }

                    // check if the station contains line measure points
                    if (deleteNoLinePointStations) {
                        if (s.LineMeasurePoints.Count == 0) {
                            s.Delete();
                            continue;
                        }
                    }

                    newList.Add(station);

                }
            }

            return newList;
        }


        public static void RenameStations(List<Station> newStations) {
            RenameStations(newStations, null);
        }
        public static void RenameStations(List<Station> newStations, List<Station> oldStations) {

            HashSet<string> uniqueStationNamesPool = new HashSet<string>();

            if (oldStations != null) {
                foreach (Station station in oldStations) {

                    if (!uniqueStationNamesPool.Contains(station.Name)) {
                        uniqueStationNamesPool.Add(station.Name);
                    }
                }
            }


            foreach (Station station in newStations) {
                string name = station.Name;
                // Names from the old stations and from new stations already processed share one
                // pool, so duplicates within newStations are renamed too. With an old "A" and new
                // "A", "A", the new ones become "A - 1" and "A - 2".
                if (uniqueStationNamesPool.Contains(station.Name)) { // station name already exists
                    int index = 1;

                    do {
                        name = station.Name + " - " + index++;
                    } while (uniqueStationNamesPool.Contains(name));

                    station.Name = name;
                }
                uniqueStationNamesPool.Add(name);
            }
        }
    }
}
