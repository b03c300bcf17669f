/*
 * Groups survey records into buckets keyed by station id and section, writes the buckets to a text
 * report, and imports them into a data factory as measured line points. SurveyExporter keeps a
 * dictionary from key string to StationGroup, and Add sends each record to its bucket, creating
 * the bucket the first time a key appears. All keys come from SurveyImport.BuildKey, which both
 * StationGroup and SurveyRecord call.
 */
using AlneLor.Data.CylenixRec;

internal class StationGroup
{
    public StationGroup(Station station, string sectionName)
    {
        Station = station;
        SectionName = sectionName;
        Records = new System.Collections.Generic.List<SurveyRecord>();
        Key = SurveyImport.BuildKey(Station, SectionName);
    }

    public Station Station { get; private set; }
    public string SectionName { get; private set; }

    public System.Collections.Generic.List<SurveyRecord> Records { get; private set; }

    /// <summary>
    /// Adds the record only when it is non-null and its StationKey equals this group's Key.
    /// Otherwise it returns false and Records is unchanged.
    /// </summary>
    public bool TryAdd(SurveyRecord record)
    {
        if (record != null)
        if (record.StationKey.Equals(Key))
        {
            Records.Add(record);
            return true;
        }

        return false;
    }
    public string Key { get; private set; }

}

internal class SurveyExporter
{
    private System.Collections.Generic.Dictionary<string, StationGroup> m_dicStations = new System.Collections.Generic.Dictionary<string, StationGroup>();

    public SurveyExporter()
    {
    }

    public void Add(SurveyRecord record)
    {
        if (record != null)
        {
            StationGroup stnStr;
            // The lookup uses the record's stored StationKey. A new group instead rebuilds its Key
            // from the record's current Station and Section, so the two agree only while those
            // properties still hold their constructor values.
            var found = m_dicStations.TryGetValue(record.StationKey, out stnStr);
            if (!found)
            {
                stnStr = new StationGroup(record.Station, record.Section);
                m_dicStations.Add(stnStr.Key, stnStr);
            }
            stnStr.TryAdd(record);
        }
    }

    public System.Collections.Generic.List<SurveyRecord> GetRecords(Station station, string section)
    {
        string key = SurveyImport.BuildKey(station, section);
        StationGroup group;
        // A hit returns the group's own list, so changes made through it change the group. A miss
        // returns a fresh empty list that is not stored.
        if (m_dicStations.TryGetValue(key, out group))
            return group.Records;
        return new System.Collections.Generic.List<SurveyRecord>(1);
    }

    public System.Collections.Generic.List<StationGroup> GetGroups()
    {
        // Copies the dictionary values into a new list, in the dictionary's enumeration order. The
        // StationGroup objects in it are shared with the exporter.
        return System.Linq.Enumerable.ToList(m_dicStations.Values);
    }

    public bool ExportFile(string path, bool append)
    {
        try
        {
            // For a bare file name GetDirectoryName returns an empty string, so no folder is
            // created and the file is written in the current directory.
            string folder = System.IO.Path.GetDirectoryName(path);
            if (!string.IsNullOrEmpty(folder) && !System.IO.Directory.Exists(folder))
                System.IO.Directory.CreateDirectory(folder);

            // With append true, new text goes after any existing content; with false, the file is
            // overwritten. The using block closes the writer even when a write throws.
            using (System.IO.StreamWriter writer = new System.IO.StreamWriter(path, append))
            {
                writer.WriteLine("گزارش محاسبات و شرایط انجام در تاریخ {0} ساعت {1}"
                    , System.DateTime.Now.ToShortTimeString(), System.DateTime.Now.ToShortDateString());

                foreach (var item in GetGroups())
                {
                    writer.WriteLine("ایستگاه: " + item.Station.Name);
                    foreach (var smp in item.Records)
                    {
                        writer.WriteLine(smp.ToString());
                    }
                    writer.WriteLine("پایان این بخش");
                }
            }
        }
        catch
        {
            // Any exception returns false, including one from creating the folder, opening the
            // file or a group whose Station is null. Text already written stays in the file.
            return false;
        }

        return true;
    }
}

internal class SurveyImport
{
    public static string BuildKey(Station station, string section)
    {
        // Any station that is not IIdentifiable, including null, gets id 0. For example, Id 7 with
        // section "B2" gives "7/B2", and a null section gives "7/".
        int sid = 0;
        var si = station as IIdentifiable;
        if (si != null)
            sid = si.Id;
        return string.Format("{0}/{1}", sid, section);
    }
    public static void ImportAll(SurveyExporter list, AlneLor.Data.DataFactory fact)
    {
        foreach (var group in list.GetGroups())
        {
            ImportGroup(group, fact);
        }
    }
    public static void ImportGroup(StationGroup group, AlneLor.Data.DataFactory fact)
    {
        foreach (var smp in group.Records)
        {
            ImportRecord(fact, smp);
        }
    }
    public static void ImportRecord(AlneLor.Data.DataFactory factory, SurveyRecord smp)
    {
        const double noValue = 100000000.0;
        // Each call creates a new point through the factory and fills it with one Init call, with
        // the alignment passed as null.
        AlneLor.Data.CylenixRec.LineMeasurePoint info = factory.CylenixRecData.MeasureData.CreateLineMeasurePoint();
        AlneLor.Data.CylenixRec.Station stn = smp.Station;
        AlneLor.Data.CylenixRec.Alignment aln = null;
        // The coordinates come from FirstPoint, which SwapSides may have exchanged with
        // SecondPoint.
        AlneLor.Data.Basic.VelreRo first = smp.FirstPoint;
        info.Init(stn, smp.Weather, smp.Trolley, smp.Orientation, smp.FrontTarget, smp.RearTarget, aln,
            smp.Label, smp.Route, smp.Section, smp.Timestamp, false,
            first.East, first.North, first.Elevation,
            smp.Span, smp.Distance, smp.Height, smp.AltSpan, smp.AltDistance, smp.AltHeight,
            smp.Heading, smp.Heading, smp.LateralOffset, smp.VerticalOffset,
            noValue, noValue, noValue, noValue, noValue, smp.Tilt, noValue, noValue,
            AlneLor.LinePointType.Measured);
        // A swapped record sets its station's ImportChanges flag; a flag that is already set is
        // left alone.
        if (!smp.IsSwapped)
            return;
        if (stn.ImportChanges)
            return;
        stn.ImportChanges = true;
    }
}

internal class SurveyTimeComparer : System.Collections.Generic.IComparer<SurveyRecord>
{
    public int Compare(SurveyRecord x, SurveyRecord y)
    {
        // Sorts by Timestamp in ascending order, and both arguments must be non-null.
        return x.Timestamp.CompareTo(y.Timestamp);
    }
}
