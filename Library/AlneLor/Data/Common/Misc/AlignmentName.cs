/*
 * Produces a name that does not clash with the names of existing items of one kind, by adding a
 * numeric suffix when needed. Each kind has a pair of public methods. The DataFactory overload
 * picks the matching list from df.GeoData and returns the proposed name unchanged when df is null.
 * The list overload turns the items into plain strings through the matching private getNamesList
 * overload and hands them to GetUniqueName. Nothing is kept between calls, so each result is
 * unique only against the list as it stands at that moment, and adding the new item is up to the
 * caller.
 */
using System;
using System.Collections.Generic;

namespace AlneLor.Data.Common.Misc
{
    /// <summary>
    /// Manages unique names
    /// </summary>
    public class AlignmentName
    {
        #region Alignment

        /// <summary>
        /// Gets a new unique name
        /// </summary>
        public static string GetUniqueAlignmentName(string alignmentName, DataFactory df, bool caseSensitive)
        {
            // With no data factory the proposed name is returned unchanged, without any uniqueness
            // check.
            string value = alignmentName;

            // This overload only selects df.GeoData.Alignments and delegates, so uniqueness is
            // checked against alignments alone and not against tracks, axes or any other kind.
            if (df != null)
                value = GetUniqueAlignmentName(alignmentName, df.GeoData.Alignments, caseSensitive);

            return value;
        }

        /// <summary>
        /// Gets a new unique name
        /// </summary>
        public static string GetUniqueAlignmentName(string alignmentName, List<Alignment> alignmentList, bool caseSensitive)
        {
            // The names are gathered into a fresh list on every call, so two calls made before
            // either result is added to the alignment list return the same name.
            List<string> names = getNamesList(alignmentList, caseSensitive);
            // The same caseSensitive flag must reach both getNamesList and GetUniqueName;
            // otherwise lower-cased names would be compared with mixed-case candidates and
            // collisions would be missed.
            return GetUniqueName(alignmentName, names, caseSensitive);
        }

        #endregion Alignment

        #region ReferenceTrack

        /// <summary>
        /// Gets a new unique reference track name
        /// </summary>
        public static string GetUniqueReferenceTrackName(string alignmentName, DataFactory df, bool caseSensitive)
        {
            string value = alignmentName;

            // Reference track names are checked only against df.GeoData.ReferenceTracks, so a
            // reference track may share a name with an alignment.
            if (df != null)
                value = GetUniqueReferenceTrackName(alignmentName, df.GeoData.ReferenceTracks, caseSensitive);

            return value;
        }

        /// <summary>
        /// Gets a new unique reference track name
        /// </summary>
        public static string GetUniqueReferenceTrackName(string alignmentName, List<ReferenceTrack> alignmentList, bool caseSensitive)
        {
            // The ReferenceTrack overload of getNamesList is chosen by the element type of the
            // list; a null list makes its foreach throw.
            List<string> names = getNamesList(alignmentList, caseSensitive);
            return GetUniqueName(alignmentName, names, caseSensitive);
        }

        #endregion ReferenceTrack

        #region SplineTrack

        /// <summary>
        /// Gets a new unique Spline track name
        /// </summary>
        public static string GetUniqueSplineTrackName(string alignmentName, DataFactory df, bool caseSensitive)
        {
            string value = alignmentName;

            // Spline track names are compared with df.GeoData.SplineTracks only.
            if (df != null)
                value = GetUniqueSplineTrackName(alignmentName, df.GeoData.SplineTracks, caseSensitive);

            return value;
        }

        /// <summary>
        /// Gets a new unique Spline track name
        /// </summary>
        public static string GetUniqueSplineTrackName(string alignmentName, List<SplineTrack> alignmentList, bool caseSensitive)
        {
            // This follows the same snapshot rule as the other list overloads: the result is
            // unique only against the spline tracks present now.
            List<string> names = getNamesList(alignmentList, caseSensitive);
            return GetUniqueName(alignmentName, names, caseSensitive);
        }

        #endregion SplineTrack

        #region RefpointList

        /// <summary>
        /// Gets a new unique refpoint list name
        /// </summary>
        public static string GetUniqueRefpointListName(string name, DataFactory df, bool caseSensitive)
        {
            string value = name;

            // Refpoint lists are taken from df.GeoData.RefPoints, which holds RefPointList items.
            if (df != null)
                value = GetUniqueRefpointListName(name, df.GeoData.RefPoints, caseSensitive);

            return value;
        }

        /// <summary>
        /// Gets a new unique refpoint list name
        /// </summary>
        public static string GetUniqueRefpointListName(string name, List<RefPointList> refpointListList, bool caseSensitive)
        {
            List<string> names = getNamesList(refpointListList, caseSensitive);
            return GetUniqueName(name, names, caseSensitive);
        }
        #endregion RefpointList

        #region Axis

        /// <summary>
        /// Gets a new unique Axis name
        /// </summary>
        public static string GetUniqueAxisName(string name, DataFactory df, bool caseSensitive)
        {
            string value = name;

            // Axis names are compared with the single list df.GeoData.Axis.
            if (df != null)
                value = GetUniqueAxisName(name, df.GeoData.Axis, caseSensitive);

            return value;
        }

        /// <summary>
        /// Gets a new unique Axis name
        /// </summary>
        public static string GetUniqueAxisName(string name, List<Axis> axisList, bool caseSensitive)
        {
            List<string> names = getNamesList(axisList, caseSensitive);
            return GetUniqueName(name, names, caseSensitive);
        }
        #endregion Axis

        #region Cant

        /// <summary>
        /// Gets a new unique Cant name
        /// </summary>
        public static string GetUniqueCantName(string name, DataFactory df, bool caseSensitive)
        {
            string value = name;

            // Cant names are checked against df.GeoData.Cants only.
            if (df != null)
                value = GetUniqueCantName(name, df.GeoData.Cants, caseSensitive);

            return value;
        }

        /// <summary>
        /// Gets a new unique Cant name
        /// </summary>
        public static string GetUniqueCantName(string name, List<Cant> cantList, bool caseSensitive)
        {
            List<string> names = getNamesList(cantList, caseSensitive);
            return GetUniqueName(name, names, caseSensitive);
        }

        #endregion Cant

        #region VerticalAlignment

        /// <summary>
        /// Gets a new unique VerticalAlignment name
        /// </summary>
        public static string GetUniqueVerticalAlignmentName(string name, DataFactory df, bool caseSensitive)
        {
            string value = name;

            // Vertical alignments form their own name space, separate from the horizontal
            // Alignments list.
            if (df != null)
                value = GetUniqueVerticalAlignmentName(name, df.GeoData.VerticalAlignments, caseSensitive);

            return value;
        }

        /// <summary>
        /// Gets a new unique VerticalAlignment name
        /// </summary>
        public static string GetUniqueVerticalAlignmentName(string name, List<VerticalAlignment> vaList, bool caseSensitive)
        {
            List<string> names = getNamesList(vaList, caseSensitive);
            return GetUniqueName(name, names, caseSensitive);
        }

        #endregion VerticalAlignment

        #region Gauge Ext

        /// <summary>
        /// Gets a new unique GaugeExt name
        /// </summary>
        public static string GetUniqueGaugeExtName(string name, DataFactory df, bool caseSensitive)
        {
            string value = name;

            // Gauge extension names are compared with df.GeoData.GaugeExts.
            if (df != null)
                value = GetUniqueGaugeExtName(name, df.GeoData.GaugeExts, caseSensitive);

            return value;
        }

        /// <summary>
        /// Gets a new unique GaugeExt name
        /// </summary>
        public static string GetUniqueGaugeExtName(string name, List<GaugeExt> gaugeExtList, bool caseSensitive)
        {
            List<string> names = getNamesList(gaugeExtList, caseSensitive);
            return GetUniqueName(name, names, caseSensitive);
        }

        #endregion Gauge Ext

        #region Precamber

        /// <summary>
        /// Gets a new unique Precamber name
        /// </summary>
        public static string GetUniquePrecamberName(string name, DataFactory df, bool caseSensitive)
        {
            string value = name;

            // Precamber names are compared with df.GeoData.Precambers.
            if (df != null)
                value = GetUniquePrecamberName(name, df.GeoData.Precambers, caseSensitive);

            return value;
        }

        /// <summary>
        /// Gets a new unique Precamber name
        /// </summary>
        public static string GetUniquePrecamberName(string name, List<Precamber> precamberList, bool caseSensitive)
        {
            List<string> names = getNamesList(precamberList, caseSensitive);
            return GetUniqueName(name, names, caseSensitive);
        }

        #endregion Precamber

        #region HeightPosRef

        /// <summary>
        /// Gets a new unique HeightPosRefList name
        /// </summary>
        public static string GetUniqueHeightPosRefListName(string name, DataFactory df, bool caseSensitive)
        {
            string value = name;

            // Height position reference lists are compared with df.GeoData.HeightPosRefLists.
            if (df != null)
                value = GetUniqueHeightPosRefListName(name, df.GeoData.HeightPosRefLists, caseSensitive);

            return value;
        }

        /// <summary>
        /// Gets a new unique HeightPosRefList name
        /// </summary>
        public static string GetUniqueHeightPosRefListName(string name, List<HeightPosRefList> heightPosRefLists, bool caseSensitive)
        {
            List<string> names = getNamesList(heightPosRefLists, caseSensitive);
            return GetUniqueName(name, names, caseSensitive);
        }

        #endregion HeightPosRef

        #region SpeedList

        /// <summary>
        /// Gets a new unique SpeedList name
        /// </summary>
        public static string GetUniqueSpeedListName(string name, DataFactory df, bool caseSensitive)
        {
            string value = name;

            // Speed list names are compared with df.GeoData.SpeedLists.
            if (df != null)
                value = GetUniqueSpeedListName(name, df.GeoData.SpeedLists, caseSensitive);

            return value;
        }

        /// <summary>
        /// Gets a new unique SpeedList name
        /// </summary>
        public static string GetUniqueSpeedListName(string name, List<SpeedList> precamberList, bool caseSensitive)
        {
            List<string> names = getNamesList(precamberList, caseSensitive);
            return GetUniqueName(name, names, caseSensitive);
        }

        #endregion SpeedList

        /// <summary>
        /// Get a unique name
        /// </summary>
        public static string GetUniqueName(string compareName, List<string> namesList, bool caseSensitive)
        {
            // Tries the plain name first, then appends " (2)", " (3)" and so on until a candidate
            // is found that is not in namesList. For example, if "A" and "A (2)" exist, the result
            // is "A (3)".
            string value = compareName;

            // i counts the candidates: 1 stands for the unsuffixed name and every later value
            // becomes the suffix number, so the first suffix tried is (2), never (1).
            int i = 1;
            // This holds the match from the latest pass; the do-while always runs at least once,
            // so this starting value is never tested.
            string name = string.Empty;

            do
            {
                // The suffix is always added to compareName exactly as given, so proposing "A (2)"
                // when it is taken yields "A (2) (2)", not "A (3)".
                string newName;
                // Example in case-insensitive mode: "Track" exists and was collected as "track".
                // Proposing "TRACK" matches on the first pass. The second pass tries "TRACK (2)",
                // compares "track (2)", finds nothing and returns "TRACK (2)".
                if (i == 1)
                    newName = compareName;
                else
                    newName = string.Format("{0} ({1})", compareName, i);

                // value is overwritten on every pass, so when the loop ends it holds the last
                // candidate, the one that found no match.
                value = newName;
                // For case-insensitive mode namesList must already be lower-cased, as getNamesList
                // does; the returned value keeps the caller's casing.
                string compareToName = caseSensitive ? newName : newName.ToLower();

                // Uses exact ordinal Equals; a null entry in namesList would throw here.
                name = namesList.Find(existing => existing.Equals(compareToName));
                // The counter is increased after the search so the next pass builds the next
                // suffix; each taken candidate costs one full scan of namesList.
                i++;
            }
            while (!string.IsNullOrEmpty(name));

            // When caseSensitive is true and compareName is null, every Equals test is false and
            // null is returned; in the other mode newName.ToLower() throws before any search.
            return value;
        }

        #region private methods

        #region Alignment
        /// <summary>
        /// The items become their Name strings in list order, lower-cased in case-insensitive mode
        /// so they match the lower-cased candidates in GetUniqueName.
        /// </summary>
        private static List<string> getNamesList(List<Alignment> list, bool caseSensitive)
        {
            // A new list is built each time, so the caller's item list is never changed by the
            // name check.
            List<string> names = new List<string>();
            foreach (Alignment item in list)
            {
                // ToLower uses the current culture; a null Name throws here.
                names.Add(caseSensitive ? item.Name : item.Name.ToLower());
            }

            // Duplicate names are kept; they do no harm, because GetUniqueName only asks whether
            // any entry matches.
            return names;
        }
        #endregion Alignment

        #region RefpointList
        /// <summary>
        /// This is the same projection for refpoint lists and must follow the same lower-casing
        /// rule, or case-insensitive checks for this kind would miss matches.
        /// </summary>
        private static List<string> getNamesList(List<RefPointList> list, bool caseSensitive)
        {
            List<string> names = new List<string>();
            foreach (RefPointList item in list)
            {
                // In case-insensitive mode a null Name throws here, as in the other overloads; in
                // case-sensitive mode it is added and makes GetUniqueName throw later.
                names.Add(caseSensitive ? item.Name : item.Name.ToLower());
            }

            return names;
        }
        #endregion RefpointList

        #region Axis
        /// <summary>
        /// This is the axis projection, chosen when GetUniqueAxisName passes a List of Axis.
        /// </summary>
        private static List<string> getNamesList(List<Axis> list, bool caseSensitive)
        {
            List<string> names = new List<string>();
            foreach (Axis item in list)
            {
                names.Add(caseSensitive ? item.Name : item.Name.ToLower());
            }

            return names;
        }
        #endregion Axis

        #region Cant
        /// <summary>
        /// This is the cant projection; like the others it reads only Name and ignores every other
        /// property.
        /// </summary>
        private static List<string> getNamesList(List<Cant> list, bool caseSensitive)
        {
            List<string> names = new List<string>();
            foreach (Cant item in list)
            {
                names.Add(caseSensitive ? item.Name : item.Name.ToLower());
            }

            return names;
        }
        #endregion Cant

        #region VerticalAlignment
        /// <summary>
        /// This is the vertical alignment projection, kept apart from the Alignment overload
        /// because the parameter types differ.
        /// </summary>
        private static List<string> getNamesList(List<VerticalAlignment> list, bool caseSensitive)
        {
            List<string> names = new List<string>();
            foreach (VerticalAlignment item in list)
            {
                names.Add(caseSensitive ? item.Name : item.Name.ToLower());
            }

            return names;
        }
        #endregion VerticalAlignment

        #region PrecamberList
        /// <summary>
        /// This is the precamber projection, used by both GetUniquePrecamberName overloads through
        /// the list version.
        /// </summary>
        private static List<string> getNamesList(List<Precamber> list, bool caseSensitive)
        {
            List<string> names = new List<string>();
            foreach (Precamber item in list)
            {
                names.Add(caseSensitive ? item.Name : item.Name.ToLower());
            }

            return names;
        }
        #endregion PrecamberList

        #region Speed
        /// <summary>
        /// This is the speed list projection; an empty list gives an empty names list, so the
        /// proposed name is returned as is.
        /// </summary>
        private static List<string> getNamesList(List<SpeedList> list, bool caseSensitive)
        {
            List<string> names = new List<string>();
            foreach (SpeedList item in list)
            {
                names.Add(caseSensitive ? item.Name : item.Name.ToLower());
            }

            return names;
        }
        #endregion SpeedList

        #region HeightPosRefLists
        /// <summary>
        /// This is the height position reference list projection.
        /// </summary>
        private static List<string> getNamesList(List<HeightPosRefList> list, bool caseSensitive)
        {
            List<string> names = new List<string>();
            foreach (HeightPosRefList item in list)
            {
                names.Add(caseSensitive ? item.Name : item.Name.ToLower());
            }

            return names;
        }
        #endregion HeightPosRefLists

        #region GaugeExt
        /// <summary>
        /// This is the gauge extension projection.
        /// </summary>
        private static List<string> getNamesList(List<GaugeExt> list, bool caseSensitive)
        {
            List<string> names = new List<string>();
            foreach (GaugeExt item in list)
            {
                names.Add(caseSensitive ? item.Name : item.Name.ToLower());
            }

            return names;
        }
        #endregion GaugeExt

        #region RefernceTrack
        /// <summary>
        /// This is the reference track projection, called from GetUniqueReferenceTrackName.
        /// </summary>
        private static List<string> getNamesList(List<ReferenceTrack> list, bool caseSensitive)
        {
            List<string> names = new List<string>();
            foreach (ReferenceTrack item in list)
            {
                names.Add(caseSensitive ? item.Name : item.Name.ToLower());
            }

            return names;
        }
        #endregion RefernceTrack

        #region SplineTrack
        /// <summary>
        /// This is the last projection; adding a new kind needs another overload here and a public
        /// pair above, because each overload takes a List of one concrete item type.
        /// </summary>
        private static List<string> getNamesList(List<SplineTrack> list, bool caseSensitive)
        {
            List<string> names = new List<string>();
            foreach (SplineTrack item in list)
            {
                names.Add(caseSensitive ? item.Name : item.Name.ToLower());
            }

            // The returned list belongs to the caller and is read only by GetUniqueName.
            return names;
        }
        #endregion SplineTrack
        #endregion
    }
}
