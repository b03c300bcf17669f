/*
 * Reads a measurement XML file into the measure data model held by a DataFactory. Open checks the
 * first lines of the file for a signature and creates the XmlTextReader. Import then either hands
 * the whole file to CylenixRecImporter or makes one forward-only pass over the elements itself.
 * Context elements (station, weather, trolley, orientation, target, alignment) replace the current
 * context, and every later measure point, back sight or scan is built from the context read most
 * recently, so element order in the file matters. When a check in the element loop fails, or no
 * station results, ImportOk is set false and the GroupUpdate's Undo is set.
 */
namespace AlneLor.Data.CylenixRec.Import
{
    using AlneLor.Conversions;
    using AlneLor.Data.Common;
    using AlneLor.Data.Common.Mem;
    using AlneLor.Data.CylenixTrack.Misc;
    using AlneLor.Data.Helper;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Xml;
    // the measure data's alignment, not the design alignment of Data.Common
    using Alignment = AlneLor.Data.CylenixRec.Alignment;

    /// <summary>
    /// Holds one reader at a time, so calls go Open, then Import, then Close or Dispose. Fields
    /// such as the current trolley, the current profiler and the target-code flag are shared
    /// between Import and the Read methods. Those methods therefore depend on the order in which
    /// the file presents its elements. Every Read method starts with the reader on its element's
    /// start tag. Most of them stop on that element's end tag, which hands control back to the
    /// caller's loop.
    /// </summary>
    public class XmlFileImport : IDisposable
    {
        /// <summary>
        /// The single cursor every Read method advances. Open creates it, Close closes it and sets
        /// it to null, and Dispose closes it but leaves the field set.
        /// </summary>
        private XmlTextReader reader;
        /// <summary>
        /// Path given to Open. Import passes it to the CylenixTrack format check and to
        /// CylenixRecImporter, not only to the reader.
        /// </summary>
        private string xmlFileName;
        /// <summary>
        /// Line, pole and constraint points of the current file, keyed by the hexadecimal number
        /// attribute of their measure point element, so a scan read later can refer to them. Open
        /// replaces it with an empty dictionary.
        /// </summary>
        private Dictionary<int, LineMeasurePoint> linePointsByNumber;
        /// <summary>
        /// Settings supplied by the caller. Project settings read from the file are compared with
        /// these, and CylenixRecImporter is built with them.
        /// </summary>
        private BasicProjectSettings projectSettings;
        private BasicProjectSettings fileProjectSettings;
        /// <summary>
        /// Set only by the CylenixTrack branch of Import and never cleared, so it stays true for
        /// later calls on the same instance.
        /// </summary>
        private bool dataFromCylenixTrack;
        /// <summary>
        /// Message of the exception ReadScan throws when a scan's child elements arrive in an order
        /// it cannot build from.
        /// </summary>
        private string scanOrderError = StringTable.pao(149607);
        /// <summary>
        /// Trolley given to measure points and as the starting trolley of each scan. Import starts
        /// it at the import settings' default trolley. A top-level trolley element replaces it only
        /// when ReadTrolley returns a valid trolley.
        /// </summary>
        private AlneLor.Data.Cylenix.Trolley currentTrolley;
        /// <summary>
        /// Profiler from the last trolley that produced one. Import does not reset it, so it can
        /// carry over from an earlier trolley, or even from an earlier Import on the same instance.
        /// </summary>
        private AlneLor.Data.Cylenix.Profiler currentProfiler;
        private RecImportSettings importSettings;
        /// <summary>
        /// Import replaces this at the start of each call, so the initializer only ensures a
        /// non-null statistic before then.
        /// </summary>
        private RecImportStatistic statistic = new RecImportStatistic();
        /// <summary>
        /// Whether the newest target element contained a code element. ReadTarget clears it for
        /// every target, and ResolveProfileTarget uses it to choose the target of profile points.
        /// </summary>
        private bool targetCodeRead;
        /// <summary>
        /// Kept from Import so that ResolveProfileTarget can create targets while a measure point
        /// is being read.
        /// </summary>
        private DataFactory dataFactory;

        /// <summary>
        /// Only stores the settings. No reader or point lookup exists until Open is called.
        /// </summary>
        public XmlFileImport(BasicProjectSettings projectSettings)
        {
            this.xmlFileName = "";
            this.projectSettings = projectSettings;
        }

        /// <summary>
        /// Prepares a file for Import. Returns true only when the file exists and IsRecMeasureFile
        /// finds both signature strings on one of its first 50 lines. The reader is created after
        /// that check whatever its result, so the return value tells the caller what the file looks
        /// like; it does not prevent Import.
        /// </summary>
        public bool Open(string fileName)
        {
            this.xmlFileName = fileName;
            this.linePointsByNumber = null;
            // Each Open starts a new lookup, so scans can only refer to line points of the file
            // that is being opened.
            this.linePointsByNumber = new Dictionary<int, LineMeasurePoint>();
            bool isRecFile = false;
            if (File.Exists(this.xmlFileName))
            {
                // The signature test opens the file separately with its own stream and closes it
                // again before the XML reader is created.
                isRecFile = this.IsRecMeasureFile(this.xmlFileName);
            }
            else
            {
                isRecFile = false;
            }
            this.reader = new XmlTextReader(this.xmlFileName);
            // With Normalization on, the reader normalizes white space in attribute values as the
            // XML standard describes, and it rejects character references outside the allowed
            // range.
            this.reader.Normalization = true;
            // Without a resolver, external DTDs and entities named in the file are not fetched.
            this.reader.XmlResolver = null;
            return isRecFile;
        }

        /// <summary>
        /// Closes the reader and drops it, so calling Close twice does nothing the second time.
        /// </summary>
        public bool Close()
        {
            bool closed = true;
            if (this.reader != null)
            {
                this.reader.Close();
                this.reader = null;
            }
            return closed;
        }

        /// <summary>
        /// Builds the data of the file inside one GroupUpdate and returns the statistic for this
        /// call. Open must have been called first, because the reader is used directly. In the
        /// element loop, each known element goes to its Read method, which consumes that element
        /// through its end tag before the loop reads the next node. The context variables declared
        /// below carry each element's result forward to the elements after it.
        /// </summary>
        public RecImportStatistic Import(DataFactory datafact, RecImportSettings importSettings)
        {
            this.dataFactory = datafact;
            // Counts and error state start over for every call.
            this.statistic = new RecImportStatistic(true);
            this.importSettings = importSettings;
            // Files in the CylenixTrack format go wholesale to CylenixRecImporter, which reads from the
            // same reader. None of the element handling below applies to them.
            if (MeasureXmlFile.IsCylenixTrackMeasFile(this.xmlFileName))
            {
                CylenixRecImporter importer = new CylenixRecImporter(this.projectSettings);
                this.statistic = importer.Import(datafact, this.importSettings, this.xmlFileName, this.reader);
                // The importer's loaded settings become this object's file settings, so
                // BasicProjectSettingsFromXml answers for both file formats.
                this.fileProjectSettings = importer.LoadedProjectSettings;
                this.dataFromCylenixTrack = true;
                return this.statistic;
            }
            bool skipMeasurePoints = false;
            // measureData receives jobs, stations, alignments, points and scans. The cylenix data
            // receives weather, trolleys, profilers, orientations, targets and back sights.
            CylenixRecMeasureData measureData = datafact.CylenixRecData.MeasureData;
            AlneLor.Data.Cylenix.CylenixData cylenix = datafact.Cylenix;
            // Every failure path below sets update.Undo to true before the using block disposes
            // the group update.
            using (GroupUpdate update = new GroupUpdate(datafact))
            {
                // One job per Import, named from the import settings. Every station and scan read
                // in this pass is attached to it.
                Job job = measureData.CreateJob(this.importSettings.Name, RecMeasDataSource.REC);
                Station station = null;
                AlneLor.Data.Cylenix.Weather weather = null;
                // The context starts empty, except for the trolley, which starts at the default
                // trolley. Each variable is replaced when its element appears and then applies to
                // everything read after it.
                this.currentTrolley = this.importSettings.DefaultTrolley;
                AlneLor.Data.Cylenix.TrolleyOrientation orientation = null;
                Alignment alignment = null;
                AlneLor.Data.Cylenix.Target target = null;
                // Outside the elements consumed by Read methods, this loop sees every node itself.
                // IsSkippedNode drops end tags, white space, comments and the declaration.
                while (this.reader.Read())
                {
                    if (!this.IsSkippedNode(this.reader.NodeType))
                    {
                        string elementName = this.reader.Name;
                        // A mismatch with the caller's project settings marks the import failed.
                        // The check after the dispatch then stops the loop and sets Undo.
                        if (elementName == StringTable.pao(149635))
                        {
                            if (!this.ReadProjectSettings(this.reader))
                            {
                                this.statistic.ImportOk = false;
                                this.statistic.LastError = XmlImportErrorCode.WRONGPROJECTSETTINGS;
                            }
                        }
                        else if (elementName == StringTable.pao(149651))
                        {
                            // A back sight uses whatever station, target and weather have been
                            // read so far, any of which may still be null. The created back sight
                            // is not kept in this loop.
                            this.ReadBackSight(station, target, weather, measureData, cylenix, this.reader);
                        }
                        else if (elementName == StringTable.pao(149667))
                        {
                            // Replaces the alignment given to later measure points.
                            alignment = this.ReadAlignment(measureData, this.reader);
                        }
                        else if (elementName == StringTable.pao(149683))
                        {
                            // The result replaces station even when it is null. An unnamed station
                            // element therefore also clears the current station for the points
                            // that follow it.
                            station = this.ReadStation(measureData, job, weather, this.reader);
                            if (station != null)
                            {
                                this.statistic.ImportedStations++;
                            }
                            else
                            {
                                this.statistic.UnimportedStations++;
                            }
                        }
                        else if (elementName == StringTable.pao(149701))
                        {
                            // ReadWeather always returns an object, so a weather element replaces
                            // the current weather even when all its values are missing.
                            weather = this.ReadWeather(measureData, cylenix, this.reader);
                        }
                        else if (elementName == StringTable.pao(149719))
                        {
                            AlneLor.Data.Cylenix.Trolley trolley = this.ReadTrolley(measureData, cylenix, this.reader);
                            // An invalid trolley is counted and ignored, which leaves the earlier
                            // trolley, and any profiler it produced, in use.
                            if (trolley != null)
                            {
                                this.currentTrolley = trolley;
                                this.statistic.ImportedTrolleys++;
                            }
                            else
                            {
                                this.statistic.UnimportedTrolleys++;
                            }
                        }
                        else if (elementName == StringTable.pao(149737))
                        {
                            // ReadTarget also resets the flag that decides whether profile points
                            // keep this target.
                            target = this.ReadTarget(measureData, cylenix, this.reader);
                        }
                        else if (elementName == StringTable.pao(149756))
                        {
                            // ReadTrolleyOrientation always returns an object, even for an empty
                            // element.
                            orientation = this.ReadTrolleyOrientation(measureData, cylenix, this.reader);
                        }
                        else if (elementName == StringTable.pao(150283))
                        {
                            // Points are read only while nothing has failed and no skip element
                            // has been seen. A point element that is passed over is not consumed,
                            // so this loop goes on to walk its child nodes itself.
                            if (!skipMeasurePoints && this.statistic.ImportOk)
                            {
                                // The trolley and profiler come from the fields rather than from
                                // locals, because ReadTrolley updates currentProfiler as a side
                                // effect.
                                XmlImportErrorCode code = this.ReadMeasurePoint(station, weather, this.currentTrolley, orientation, this.currentProfiler, target, alignment, measureData, this.reader);
                                if (code != XmlImportErrorCode.NOERROR)
                                {
                                    this.statistic.ImportOk = false;
                                    this.statistic.LastError = code;
                                }
                            }
                        }
                        else if (elementName == StringTable.pao(150303))
                        {
                            // Nothing clears this flag again, so every later measure point element
                            // in the file is passed over.
                            skipMeasurePoints = true;
                        }
                        else if (elementName == StringTable.pao(150297))
                        {
                            // A scan reads its own trolley, orientation and line point links. The
                            // scan object it returns is not used here.
                            this.ReadScan(job, measureData, cylenix, this.reader);
                        }
                    }
                    // Checked after every node, including skipped ones, so the loop stops right
                    // after the node whose handling failed and never reads the rest of the file.
                    if (!this.statistic.ImportOk)
                    {
                        update.Undo = true;
                        break;
                    }
                }
                // A file that produced no current station at the end counts as failed even when
                // every element was read without error, and its data is undone too. Because an
                // unnamed station clears the variable, a last station element without a name also
                // fails the import.
                if (station == null)
                {
                    this.statistic.ImportOk = false;
                    update.Undo = true;
                }
            }
            return this.statistic;
        }

        private bool IsRecMeasureFile(string path)
        {
            bool result = true;
            FileStream stream = null;
            StreamReader streamReader = null;
            try
            {
                stream = new FileStream(path, FileMode.Open, FileAccess.Read);
                streamReader = new StreamReader(stream);
                int lineCount = 0;
                bool found = false;
                string line;
                while ((line = streamReader.ReadLine()) != null)
                {
                    lineCount++;
                    if (lineCount > 50)
                    {
                        break;
                    }
                    if (line.Contains(StringTable.pao(150292)) && line.Contains(StringTable.pao(150316)))
                    {
                        found = true;
                        break;
                    }
                }
                streamReader.Close();
                stream.Close();
                // result starts as true, so after this step it simply equals found.
                result &= found;
            }
            catch (Exception)
            {
                if (streamReader != null)
                {
                    streamReader.Close();
                }
                if (stream != null)
                {
                    stream.Close();
                }
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Removes every occurrence of two table strings, escapes the rest with
        /// DataChecker.SQLEscape, and trims the result. Trimming comes last, so no leading or
        /// trailing white space reaches stored names, codes or remarks.
        /// </summary>
        private string CleanText(string text)
        {
            return DataChecker.SQLEscape(text.Replace(StringTable.pao(150330), "").Replace(StringTable.pao(150328), "")).Trim();
        }

        /// <summary>
        /// Maps cleaned text to a classification by exact, case-sensitive comparison with table
        /// strings. Text that matches none of them returns default(PointClassification), which
        /// ReadMeasurePoint rejects as BADFORMAT.
        /// </summary>
        private PointClassification ParsePointClassification(string text)
        {
            string value = this.CleanText(text);
            if (value == null)
            {
                return default(PointClassification);
            }
            if (value == StringTable.pao(150326))
            {
                return PointClassification.LINE;
            }
            if (value == StringTable.pao(150351))
            {
                return PointClassification.SENSOR;
            }
            if (value == StringTable.pao(150363))
            {
                return PointClassification.CONTROL;
            }
            if (value == StringTable.pao(150339))
            {
                return PointClassification.PROFILE;
            }
            if (value == StringTable.pao(150344))
            {
                return PointClassification.TOPO;
            }
            if (value == StringTable.pao(150355))
            {
                return PointClassification.CALIBRATION;
            }
            if (value == StringTable.pao(150375))
            {
                return PointClassification.GC_VALUES;
            }
            return default(PointClassification);
        }

        /// <summary>
        /// Called with the reader on a station start tag. Collects name, code, tolerance limits,
        /// scale factor, orientation value, instrument height, scale type, resection type and flag
        /// from the station's children until the station's end tag. The station is created only
        /// when a name was found. Its date comes from an attribute on the start tag.
        /// </summary>
        private Station ReadStation(CylenixRecMeasureData measureData, Job job, AlneLor.Data.Cylenix.Weather weather, XmlTextReader xmlReader)
        {
            Station station = null;
            if (this.reader.Name != StringTable.pao(150397))
            {
                return station;
            }
            string stationName = "";
            string stationCode = "";
            double instrumentHeight = 0.0;
            double scaleFactor = 0.0;
            double orientationValue = 0.0;
            bool stationFlag = false;
            ScaleFactorType scaleType = ScaleFactorType.FIXED;
            ResectionType resection = ResectionType.FROM_SC_FILE;
            ToleranceLimits limits = new ToleranceLimits();
            DateTime date = TimestampConverter.ConvertTimeStamp(this.reader.GetAttribute(StringTable.pao(150415)));
            // The loop ends only at an end tag that carries the station's own name, so the end
            // tags of its children do not stop it. The same loop shape is used by every Read
            // method below.
            while (this.reader.Read() && ((this.reader.Name != StringTable.pao(150397)) || (this.reader.NodeType != XmlNodeType.EndElement)))
            {
                if (this.IsSkippedNode(this.reader.NodeType))
                {
                    continue;
                }
                string elementName = this.reader.Name;
                if (elementName == StringTable.pao(150405))
                {
                    // Read moves from the child's start tag onto its text node, whose Value is the
                    // element content.
                    this.reader.Read();
                    stationName = this.CleanText(this.reader.Value);
                }
                else if (elementName == StringTable.pao(150400))
                {
                    this.reader.Read();
                    stationCode = this.CleanText(this.reader.Value);
                }
                else if (elementName == StringTable.pao(150427))
                {
                    // Nested blocks go to their own readers. Each of these checks the element name
                    // again and reads nothing when the name does not match.
                    limits = this.ReadToleranceLimits(this.reader);
                }
                else if (elementName == StringTable.pao(150422))
                {
                    this.reader.Read();
                    scaleFactor = Format.ToDouble(this.reader.Value);
                    if (double.IsNaN(scaleFactor))
                    {
                        scaleFactor = 1E+08;
                    }
                }
                else if (elementName == StringTable.pao(150442))
                {
                    this.reader.Read();
                    orientationValue = Format.ToDouble(this.reader.Value);
                    if (double.IsNaN(orientationValue))
                    {
                        orientationValue = 1E+08;
                    }
                }
                else if (elementName == StringTable.pao(150450))
                {
                    this.reader.Read();
                    instrumentHeight = Format.ToDouble(this.reader.Value);
                    if (double.IsNaN(instrumentHeight))
                    {
                        instrumentHeight = 1E+08;
                    }
                }
                else if (elementName == StringTable.pao(150465))
                {
                    this.reader.Read();
                    // Scale type text must match a table string exactly. Any other text leaves the
                    // value it had, FIXED unless an earlier scale type element in this station set
                    // it.
                    if (this.reader.Value == StringTable.pao(150501))
                    {
                        scaleType = ScaleFactorType.FREE;
                    }
                    else if (this.reader.Value == StringTable.pao(150496))
                    {
                        scaleType = ScaleFactorType.FIXED;
                    }
                }
                else if (elementName == StringTable.pao(150462))
                {
                    this.reader.Read();
                    // Resection text is trimmed and lower-cased before comparison, unlike scale
                    // type text. Text that matches nothing leaves FROM_SC_FILE or an earlier
                    // value.
                    string resectionText = this.reader.Value.Trim().ToLowerInvariant();
                    if (resectionText == StringTable.pao(150522))
                    {
                        resection = ResectionType.FROM_SC_FILE;
                    }
                    else if (resectionText == StringTable.pao(150029))
                    {
                        resection = ResectionType.HELMERT;
                    }
                    else if (resectionText == StringTable.pao(150021))
                    {
                        resection = ResectionType.STANDARD;
                    }
                    else if (resectionText == StringTable.pao(150044))
                    {
                        resection = ResectionType.STATION_SETUP_PLUS;
                    }
                    else if (resectionText == StringTable.pao(150057))
                    {
                        resection = ResectionType.LOCAL;
                    }
                }
                else if (elementName == StringTable.pao(150487))
                {
                    this.reader.Read();
                    stationFlag = Format.ToBoolean(this.reader.Value);
                }
            }
            // A station without a name is dropped entirely, and everything read for it is
            // discarded.
            if (stationName.Length > 0)
            {
                station = measureData.CreateStation();
                station.Init(job, stationName, stationCode, date, instrumentHeight, resection, stationFlag, scaleType, scaleFactor, 1.0, orientationValue, limits.LimitOne, limits.LimitTwo, limits.LimitThree, limits.LimitThree, weather, false);
            }
            return station;
        }

        /// <summary>
        /// Builds a weather object from temperature, pressure, refraction type and active flag. The
        /// object is created even when no child element was found, and then holds 0.0 values, NONE
        /// refraction and inactive.
        /// </summary>
        private AlneLor.Data.Cylenix.Weather ReadWeather(CylenixRecMeasureData measureData, AlneLor.Data.Cylenix.CylenixData cylenix, XmlTextReader xmlReader)
        {
            AlneLor.Data.Cylenix.Weather weather = null;
            if (this.reader.Name != StringTable.pao(150051))
            {
                return weather;
            }
            double pressure = 0.0;
            double temperature = 0.0;
            bool isActive = false;
            RefractionType refraction = RefractionType.NONE;
            TimestampConverter.ConvertTimeStamp(this.reader.GetAttribute(StringTable.pao(150069)));
            while (this.reader.Read() && ((this.reader.Name != StringTable.pao(150051)) || (this.reader.NodeType != XmlNodeType.EndElement)))
            {
                if (this.IsSkippedNode(this.reader.NodeType))
                {
                    continue;
                }
                string elementName = this.reader.Name;
                if (elementName == StringTable.pao(150091))
                {
                    this.reader.Read();
                    // The active text is lower-cased, and any text other than the one table string
                    // counts as active.
                    isActive = this.reader.Value.ToLowerInvariant() != StringTable.pao(150112);
                }
                else if (elementName == StringTable.pao(150084))
                {
                    this.reader.Read();
                    temperature = Format.ToDouble(this.reader.Value);
                    if (double.IsNaN(temperature))
                    {
                        temperature = 1E+08;
                    }
                }
                else if (elementName == StringTable.pao(150107))
                {
                    this.reader.Read();
                    pressure = Format.ToDouble(this.reader.Value);
                    if (double.IsNaN(pressure))
                    {
                        pressure = 1E+08;
                    }
                }
                else if (elementName == StringTable.pao(150127))
                {
                    this.reader.Read();
                    // Refraction text is compared as it is. Unmatched text keeps NONE, or a value
                    // set by an earlier refraction element in the same weather block.
                    if (this.reader.Value == StringTable.pao(150138))
                    {
                        refraction = RefractionType.NONE;
                    }
                    else if (this.reader.Value == StringTable.pao(150133))
                    {
                        refraction = RefractionType.CURV_ONLY;
                    }
                    else if (this.reader.Value == StringTable.pao(150155))
                    {
                        refraction = RefractionType.FACTOR_0_13;
                    }
                    else if (this.reader.Value == StringTable.pao(150175))
                    {
                        refraction = RefractionType.FACTOR_0_142;
                    }
                }
            }
            weather = cylenix.CreateWeather();
            weather.Init(temperature, pressure, refraction, isActive);
            return weather;
        }

        /// <summary>
        /// Reads up to three sides and a chainage order. Each side element accepts three spellings
        /// for left and three for right after lower-casing. Text matching neither leaves that side
        /// as it was: default(Side) for the first side and NONE for the other two. The orientation
        /// is always created.
        /// </summary>
        private AlneLor.Data.Cylenix.TrolleyOrientation ReadTrolleyOrientation(CylenixRecMeasureData measureData, AlneLor.Data.Cylenix.CylenixData cylenix, XmlTextReader xmlReader)
        {
            AlneLor.Data.Cylenix.TrolleyOrientation orientation = null;
            if (this.reader.Name != StringTable.pao(150162))
            {
                return orientation;
            }
            Side side = default(Side);
            Side secondSide = Side.NONE;
            Side thirdSide = Side.NONE;
            ChainageOrder order = ChainageOrder.UNDEFINED;
            TimestampConverter.ConvertTimeStamp(this.reader.GetAttribute(StringTable.pao(150177)));
            string sideText = "";
            string orderText = "";
            while (this.reader.Read() && ((this.reader.Name != StringTable.pao(150162)) || (this.reader.NodeType != XmlNodeType.EndElement)))
            {
                if (this.IsSkippedNode(this.reader.NodeType))
                {
                    continue;
                }
                string elementName = this.reader.Name;
                if (elementName == StringTable.pao(150199))
                {
                    this.reader.Read();
                    sideText = this.reader.Value.ToLowerInvariant();
                    if ((sideText == StringTable.pao(150254)) || (sideText == StringTable.pao(150252)) || (sideText == StringTable.pao(150246)))
                    {
                        side = Side.LEFT;
                    }
                    else if ((sideText == StringTable.pao(150241)) || (sideText == StringTable.pao(150271)) || (sideText == StringTable.pao(150264)))
                    {
                        side = Side.RIGHT;
                    }
                }
                else if (elementName == StringTable.pao(150223))
                {
                    this.reader.Read();
                    sideText = this.reader.Value.ToLowerInvariant();
                    if ((sideText == StringTable.pao(150254)) || (sideText == StringTable.pao(150252)) || (sideText == StringTable.pao(150246)))
                    {
                        secondSide = Side.LEFT;
                    }
                    else if ((sideText == StringTable.pao(150241)) || (sideText == StringTable.pao(150271)) || (sideText == StringTable.pao(150264)))
                    {
                        secondSide = Side.RIGHT;
                    }
                }
                else if (elementName == StringTable.pao(150213))
                {
                    this.reader.Read();
                    sideText = this.reader.Value.ToLowerInvariant();
                    if ((sideText == StringTable.pao(150254)) || (sideText == StringTable.pao(150252)) || (sideText == StringTable.pao(150246)))
                    {
                        thirdSide = Side.LEFT;
                    }
                    else if ((sideText == StringTable.pao(150241)) || (sideText == StringTable.pao(150271)) || (sideText == StringTable.pao(150264)))
                    {
                        thirdSide = Side.RIGHT;
                    }
                }
                else if (elementName == StringTable.pao(150231))
                {
                    this.reader.Read();
                    // Order text other than the two table strings leaves the order UNDEFINED.
                    orderText = this.reader.Value.ToLowerInvariant();
                    if (orderText == StringTable.pao(150258))
                    {
                        order = ChainageOrder.ASCENDING;
                    }
                    else if (orderText == StringTable.pao(150792))
                    {
                        order = ChainageOrder.DESCENDING;
                    }
                }
            }
            orientation = cylenix.CreateTrolleyOrientation();
            orientation.Init(side, secondSide, thirdSide, order);
            return orientation;
        }

        /// <summary>
        /// Reads name, a numeric value, three threshold pairs and profile values. Returns null when
        /// IsValidTrolley rejects the name or the first two pairs; the third pair plays no part in
        /// that check. A valid trolley with profile values whose radius is set also builds a
        /// profiler and makes it currentProfiler, even when ReadScan calls this for a scan's own
        /// trolley.
        /// </summary>
        private AlneLor.Data.Cylenix.Trolley ReadTrolley(CylenixRecMeasureData measureData, AlneLor.Data.Cylenix.CylenixData cylenix, XmlTextReader xmlReader)
        {
            AlneLor.Data.Cylenix.Trolley trolley = null;
            if (this.reader.Name != StringTable.pao(150813))
            {
                return trolley;
            }
            TimestampConverter.ConvertTimeStamp(this.reader.GetAttribute(StringTable.pao(150831)));
            string trolleyName = "";
            string trolleyValueText = "";
            ThresholdPair secondPair = new ThresholdPair();
            ThresholdPair firstPair = new ThresholdPair();
            ThresholdPair thirdPair = new ThresholdPair();
            ProfileValues profileValues = null;
            while (this.reader.Read() && ((this.reader.Name != StringTable.pao(150813)) || (this.reader.NodeType != XmlNodeType.EndElement)))
            {
                if (this.IsSkippedNode(this.reader.NodeType))
                {
                    continue;
                }
                string elementName = this.reader.Name;
                if (elementName == StringTable.pao(150821))
                {
                    this.reader.Read();
                    trolleyName = this.CleanText(this.reader.Value);
                }
                else if (elementName == StringTable.pao(150816))
                {
                    this.reader.Read();
                    trolleyValueText = this.CleanText(this.reader.Value);
                }
                else if (elementName == StringTable.pao(150840))
                {
                    // All three threshold pair children go through ReadThresholdPair, which
                    // accepts any of three element names.
                    firstPair = this.ReadThresholdPair(this.reader);
                }
                else if (elementName == StringTable.pao(150832))
                {
                    secondPair = this.ReadThresholdPair(this.reader);
                }
                else if (elementName == StringTable.pao(150853))
                {
                    thirdPair = this.ReadThresholdPair(this.reader);
                }
                else if (elementName == StringTable.pao(150874))
                {
                    profileValues = this.ReadProfileValues(this.reader, measureData, cylenix);
                }
            }
            // The value is kept as text until the element is finished. Unreadable or NaN text
            // gives 0.0 here, not the 1E+08 that other readers store.
            double trolleyValue = 0.0;
            try
            {
                trolleyValue = Format.ToDouble(trolleyValueText);
                if (double.IsNaN(trolleyValue))
                {
                    trolleyValue = 0.0;
                }
            }
            catch
            {
                trolleyValue = 0.0;
            }
            // Each pair is passed with its second threshold first, the same order in which Init
            // receives them below.
            if (!this.IsValidTrolley(trolleyName, firstPair.ThresholdTwo, firstPair.ThresholdOne, secondPair.ThresholdTwo, secondPair.ThresholdOne))
            {
                return trolley;
            }
            double unsetValue = 1E+08;
            trolley = cylenix.CreateTrolley();
            trolley.Init(trolleyName, firstPair.ThresholdTwo, firstPair.ThresholdOne, secondPair.ThresholdTwo, secondPair.ThresholdOne, thirdPair.ThresholdTwo, thirdPair.ThresholdOne, unsetValue, trolleyValue);
            // No profiler is created without a set Radius value. currentProfiler then keeps the
            // profiler of an earlier trolley, and later points and scans keep using it.
            if (profileValues == null || AlneLor.TalvoDor.Constants.Values.IsNan(profileValues.Radius))
            {
                return trolley;
            }
            AlneLor.Data.Cylenix.Profiler profiler = cylenix.CreateProfiler();
            profiler = cylenix.CreateProfiler();
            profiler.Init("", profileValues.BaseHeight, profileValues.BaseBodyHeight, profileValues.BaseLateral, profileValues.BaseBodyLateral, profileValues.Radius, profileValues.BaseHoffset, trolley);
            // From here on, measure points and newly started scans use this profiler until another
            // trolley produces one.
            this.currentProfiler = profiler;
            return trolley;
        }

        /// <summary>
        /// Builds a target from two numbers, a type and a code. The type text goes through
        /// Convert.ToInt32 and Enum.ToObject, which accepts numbers that name no member of the
        /// enum. Only text that is not a valid integer falls back to Target_Unknown without prism
        /// correction. The target is always created, with type Target_Default when no type element
        /// appears.
        /// </summary>
        private AlneLor.Data.Cylenix.Target ReadTarget(CylenixRecMeasureData measureData, AlneLor.Data.Cylenix.CylenixData cylenix, XmlTextReader xmlReader)
        {
            AlneLor.Data.Cylenix.Target target = null;
            if (this.reader.Name != StringTable.pao(150865))
            {
                return target;
            }
            TimestampConverter.ConvertTimeStamp(this.reader.GetAttribute(StringTable.pao(150884)));
            TargetTypeRw targetType = TargetTypeRw.Target_Default;
            bool usesPrismCorrection = false;
            int targetCode = 0;
            // Reset for each target element, so only the newest target decides what
            // ResolveProfileTarget returns.
            this.targetCodeRead = false;
            double firstValue = 0.0;
            double secondValue = 0.0;
            while (this.reader.Read() && ((this.reader.Name != StringTable.pao(150865)) || (this.reader.NodeType != XmlNodeType.EndElement)))
            {
                if (this.IsSkippedNode(this.reader.NodeType))
                {
                    continue;
                }
                string elementName = this.reader.Name;
                if (elementName == StringTable.pao(150906))
                {
                    this.reader.Read();
                    firstValue = Format.ToDouble(this.reader.Value);
                    if (double.IsNaN(firstValue))
                    {
                        firstValue = 1E+08;
                    }
                }
                else if (elementName == StringTable.pao(150925))
                {
                    this.reader.Read();
                    secondValue = Format.ToDouble(this.reader.Value);
                    if (double.IsNaN(secondValue))
                    {
                        secondValue = 1E+08;
                    }
                }
                else if (elementName == StringTable.pao(150943))
                {
                    this.reader.Read();
                    try
                    {
                        targetType = (TargetTypeRw)Enum.ToObject(typeof(TargetTypeRw), Convert.ToInt32(this.reader.Value));
                        // The prism correction flag is derived from the type, not read from the
                        // file.
                        usesPrismCorrection = AlneLor.Data.Cylenix.Target.TargetUsesPrismCorrection(targetType);
                    }
                    catch
                    {
                        targetType = TargetTypeRw.Target_Unknown;
                        usesPrismCorrection = false;
                    }
                }
                else if (elementName == StringTable.pao(150932))
                {
                    this.reader.Read();
                    try
                    {
                        // Set before the conversion, so a code element with unreadable text still
                        // counts as read while the code falls back to 0.
                        this.targetCodeRead = true;
                        targetCode = Convert.ToInt32(this.reader.Value);
                    }
                    catch
                    {
                        targetCode = 0;
                    }
                }
            }
            target = cylenix.CreateTarget();
            target.Init(targetType, firstValue, secondValue, targetCode, usesPrismCorrection);
            return target;
        }

        /// <summary>
        /// Reads a date attribute and two numbers. An alignment is always created, and Import makes
        /// it current for later measure points.
        /// </summary>
        private Alignment ReadAlignment(CylenixRecMeasureData measureData, XmlTextReader xmlReader)
        {
            Alignment alignment = null;
            if (this.reader.Name != StringTable.pao(150929))
            {
                return alignment;
            }
            DateTime date = TimestampConverter.ConvertTimeStamp(this.reader.GetAttribute(StringTable.pao(150945)));
            double firstValue = 0.0;
            double secondValue = 0.0;
            while (this.reader.Read() && ((this.reader.Name != StringTable.pao(150929)) || (this.reader.NodeType != XmlNodeType.EndElement)))
            {
                if (this.IsSkippedNode(this.reader.NodeType))
                {
                    continue;
                }
                string elementName = this.reader.Name;
                if (elementName == StringTable.pao(150967))
                {
                    this.reader.Read();
                    firstValue = Format.ToDouble(this.reader.Value);
                    if (double.IsNaN(firstValue))
                    {
                        firstValue = 1E+08;
                    }
                }
                else if (elementName == StringTable.pao(150984))
                {
                    this.reader.Read();
                    secondValue = Format.ToDouble(this.reader.Value);
                    if (double.IsNaN(secondValue))
                    {
                        secondValue = 1E+08;
                    }
                }
            }
            alignment = measureData.CreateAlignment();
            alignment.Init(date, firstValue, secondValue);
            return alignment;
        }

        /// <summary>
        /// Builds a back sight from raw point number text, two counts, a signalized flag (true when
        /// absent), tolerance limits and cutoff values, tied to the current station, target and
        /// weather. A matching element is counted as imported. When the reader is on any other
        /// element, nothing is read and the unimported count rises instead.
        /// </summary>
        private AlneLor.Data.Cylenix.BackSight ReadBackSight(Station station, AlneLor.Data.Cylenix.Target target, AlneLor.Data.Cylenix.Weather weather, CylenixRecMeasureData measureData, AlneLor.Data.Cylenix.CylenixData cylenix, XmlTextReader xmlReader)
        {
            AlneLor.Data.Cylenix.BackSight backsight = null;
            if (this.reader.Name == StringTable.pao(151007))
            {
                string backSightPointNumber = "";
                int firstCount = 0;
                int secondCount = 0;
                CutoffTriple cutoffs = new CutoffTriple();
                bool backSightIsSignalized = true;
                ToleranceLimits limits = new ToleranceLimits();
                DateTime date = TimestampConverter.ConvertTimeStamp(this.reader.GetAttribute(StringTable.pao(151023)));
                while (this.reader.Read() && ((this.reader.Name != StringTable.pao(151007)) || (this.reader.NodeType != XmlNodeType.EndElement)))
                {
                    if (this.IsSkippedNode(this.reader.NodeType))
                    {
                        continue;
                    }
                    string elementName = this.reader.Name;
                    if (elementName == StringTable.pao(151013))
                    {
                        this.reader.Read();
                        // The point number is stored as the raw text value and is not passed
                        // through CleanText.
                        backSightPointNumber = this.reader.Value;
                    }
                    else if (elementName == StringTable.pao(151008))
                    {
                        this.reader.Read();
                        firstCount = Convert.ToInt32(this.reader.Value);
                    }
                    else if (elementName == StringTable.pao(151035))
                    {
                        this.reader.Read();
                        secondCount = Convert.ToInt32(this.reader.Value);
                    }
                    else if (elementName == StringTable.pao(151025))
                    {
                        this.reader.Read();
                        backSightIsSignalized = Format.ToBoolean(this.reader.Value);
                    }
                    else if (elementName == StringTable.pao(150537))
                    {
                        limits = this.ReadToleranceLimits(this.reader);
                    }
                    else if (elementName == StringTable.pao(150532))
                    {
                        cutoffs = this.ReadCutoffTriple(this.reader);
                    }
                }
                backsight = cylenix.CreateBackSight();
                backsight.Init(backSightPointNumber, date, station, target, weather, firstCount, cutoffs.CutoffOne, cutoffs.CutoffTwo, cutoffs.CutoffThree, secondCount, backSightIsSignalized, limits.LimitOne, limits.LimitTwo, limits.LimitThree);
                this.statistic.ImportedBacksights++;
            }
            if (backsight == null)
            {
                this.statistic.UnimportedBacksights++;
            }
            return backsight;
        }

        /// <summary>
        /// Reads up to three limits from the current element when its name contains the table
        /// string rather than equalling it, so any element whose name includes that string is
        /// accepted. The loop likewise ends at the first end tag whose name contains the string. On
        /// any other element it returns new limits without moving the reader.
        /// </summary>
        private ToleranceLimits ReadToleranceLimits(XmlTextReader xmlReader)
        {
            ToleranceLimits limits = new ToleranceLimits();
            if (this.reader.Name.Contains(StringTable.pao(150557)))
            {
                while (this.reader.Read() && (!this.reader.Name.Contains(StringTable.pao(150557)) || (this.reader.NodeType != XmlNodeType.EndElement)))
                {
                    if (this.IsSkippedNode(this.reader.NodeType))
                    {
                        continue;
                    }
                    string elementName = this.reader.Name;
                    if (elementName == StringTable.pao(150552))
                    {
                        this.reader.Read();
                        limits.LimitOne = Format.ToDouble(this.reader.Value);
                        if (double.IsNaN(limits.LimitOne))
                        {
                            limits.LimitOne = 1E+08;
                        }
                    }
                    else if (elementName == StringTable.pao(150547))
                    {
                        this.reader.Read();
                        limits.LimitTwo = Format.ToDouble(this.reader.Value);
                        if (double.IsNaN(limits.LimitTwo))
                        {
                            limits.LimitTwo = 1E+08;
                        }
                    }
                    else if (elementName == StringTable.pao(150573))
                    {
                        this.reader.Read();
                        limits.LimitThree = Format.ToDouble(this.reader.Value);
                        if (double.IsNaN(limits.LimitThree))
                        {
                            limits.LimitThree = 1E+08;
                        }
                    }
                }
            }
            return limits;
        }

        /// <summary>
        /// Reads three cutoffs from the current element. On any other element it returns a new
        /// CutoffTriple and leaves the reader where it is. Callers pass the members on to Init in
        /// the order three, one, two.
        /// </summary>
        private CutoffTriple ReadCutoffTriple(XmlTextReader xmlReader)
        {
            CutoffTriple cutoffs = new CutoffTriple();
            if (this.reader.Name == StringTable.pao(150563))
            {
                while (this.reader.Read() && ((this.reader.Name != StringTable.pao(150563)) || (this.reader.NodeType != XmlNodeType.EndElement)))
                {
                    if (this.IsSkippedNode(this.reader.NodeType))
                    {
                        continue;
                    }
                    string elementName = this.reader.Name;
                    if (elementName == StringTable.pao(150588))
                    {
                        this.reader.Read();
                        cutoffs.CutoffOne = Format.ToDouble(this.reader.Value);
                        if (double.IsNaN(cutoffs.CutoffOne))
                        {
                            cutoffs.CutoffOne = 1E+08;
                        }
                    }
                    else if (elementName == StringTable.pao(150603))
                    {
                        this.reader.Read();
                        cutoffs.CutoffTwo = Format.ToDouble(this.reader.Value);
                        if (double.IsNaN(cutoffs.CutoffTwo))
                        {
                            cutoffs.CutoffTwo = 1E+08;
                        }
                    }
                    else if (elementName == StringTable.pao(150620))
                    {
                        this.reader.Read();
                        cutoffs.CutoffThree = Format.ToDouble(this.reader.Value);
                        if (double.IsNaN(cutoffs.CutoffThree))
                        {
                            cutoffs.CutoffThree = 1E+08;
                        }
                    }
                }
            }
            return cutoffs;
        }

        /// <summary>
        /// Accepts the reader on any of three element names and fills ThresholdOne and
        /// ThresholdTwo. On any other element it returns a new pair without reading.
        /// </summary>
        private ThresholdPair ReadThresholdPair(XmlTextReader xmlReader)
        {
            ThresholdPair pair = new ThresholdPair();
            if ((this.reader.Name == StringTable.pao(150608)) || (this.reader.Name == StringTable.pao(150632)) || (this.reader.Name == StringTable.pao(150653)))
            {
                while (this.reader.Read()
                    && (this.reader.Name != StringTable.pao(150608))
                    && (this.reader.Name != StringTable.pao(150632))
                    && ((this.reader.Name != StringTable.pao(150653)) || (this.reader.NodeType != XmlNodeType.EndElement)))
                {
                    if (this.IsSkippedNode(this.reader.NodeType))
                    {
                        continue;
                    }
                    string elementName = this.reader.Name;
                    if (elementName == StringTable.pao(150642))
                    {
                        this.reader.Read();
                        pair.ThresholdOne = Format.ToDouble(this.reader.Value);
                        if (double.IsNaN(pair.ThresholdOne))
                        {
                            pair.ThresholdOne = 1E+08;
                        }
                        // This second Read moves past the text node onto the value's end tag, and
                        // the loop's own Read then moves beyond it.
                        this.reader.Read();
                    }
                    else if (elementName == StringTable.pao(150659))
                    {
                        this.reader.Read();
                        pair.ThresholdTwo = Format.ToDouble(this.reader.Value);
                        if (double.IsNaN(pair.ThresholdTwo))
                        {
                            pair.ThresholdTwo = 1E+08;
                        }
                        this.reader.Read();
                    }
                }
            }
            return pair;
        }

        /// <summary>
        /// Reads only the shift from an offset element and ignores its other children.
        /// </summary>
        private Offset ReadOffset(XmlTextReader xmlReader)
        {
            Offset offset = new Offset();
            if (this.reader.Name == StringTable.pao(150674))
            {
                while (this.reader.Read() && ((this.reader.Name != StringTable.pao(150674)) || (this.reader.NodeType != XmlNodeType.EndElement)))
                {
                    if (this.IsSkippedNode(this.reader.NodeType))
                    {
                        continue;
                    }
                    if (this.reader.Name == StringTable.pao(150698))
                    {
                        this.reader.Read();
                        offset.Shift = Format.ToDouble(this.reader.Value);
                        if (double.IsNaN(offset.Shift))
                        {
                            // Unlike most readers here, NaN becomes 0.0, so an unreadable shift
                            // gives a BaseHoffset of 0.0.
                            offset.Shift = 0.0;
                        }
                        this.reader.Read();
                    }
                }
            }
            return offset;
        }

        /// <summary>
        /// Collects the base height, body height, lateral values, radius and horizontal offset that
        /// ReadTrolley passes to a new profiler. Each NaN reading except the offset is stored as
        /// 1E+08.
        /// </summary>
        private ProfileValues ReadProfileValues(XmlTextReader xmlReader, CylenixRecMeasureData measureData, AlneLor.Data.Cylenix.CylenixData cylenix)
        {
            ProfileValues values = new ProfileValues();
            if (this.reader.Name == StringTable.pao(150718))
            {
                while (this.reader.Read() && ((this.reader.Name != StringTable.pao(150718)) || (this.reader.NodeType != XmlNodeType.EndElement)))
                {
                    if (this.IsSkippedNode(this.reader.NodeType))
                    {
                        continue;
                    }
                    string elementName = this.reader.Name;
                    if (elementName == StringTable.pao(150709))
                    {
                        this.reader.Read();
                        values.BaseHeight = Format.ToDouble(this.reader.Value);
                        if (double.IsNaN(values.BaseHeight))
                        {
                            values.BaseHeight = 1E+08;
                        }
                    }
                    else if (elementName == StringTable.pao(150727))
                    {
                        this.reader.Read();
                        values.BaseLateral = Format.ToDouble(this.reader.Value);
                        if (double.IsNaN(values.BaseLateral))
                        {
                            values.BaseLateral = 1E+08;
                        }
                    }
                    else if (elementName == StringTable.pao(150745))
                    {
                        this.reader.Read();
                        values.BaseBodyHeight = Format.ToDouble(this.reader.Value);
                        if (double.IsNaN(values.BaseBodyHeight))
                        {
                            values.BaseBodyHeight = 1E+08;
                        }
                    }
                    else if (elementName == StringTable.pao(150764))
                    {
                        this.reader.Read();
                        values.BaseBodyLateral = Format.ToDouble(this.reader.Value);
                        if (double.IsNaN(values.BaseBodyLateral))
                        {
                            values.BaseBodyLateral = 1E+08;
                        }
                    }
                    else if (elementName == StringTable.pao(150752))
                    {
                        this.reader.Read();
                        values.Radius = Format.ToDouble(this.reader.Value);
                        if (double.IsNaN(values.Radius))
                        {
                            values.Radius = 1E+08;
                        }
                    }
                    else if (elementName == StringTable.pao(150779))
                    {
                        // The offset element is read only for its shift, which is stored in BaseHoffset.
                        values.BaseHoffset = this.ReadOffset(this.reader).Shift;
                    }
                }
            }
            return values;
        }

        /// <summary>
        /// Reads error limits from the current element, or returns new limits unchanged when the
        /// reader is on another element. Line, sensor and scan data take these values.
        /// </summary>
        private ErrorLimits ReadErrorLimits(XmlTextReader xmlReader)
        {
            ErrorLimits limits = new ErrorLimits();
            if (this.reader.Name == StringTable.pao(150771))
            {
                while (this.reader.Read() && ((this.reader.Name != StringTable.pao(150771)) || (this.reader.NodeType != XmlNodeType.EndElement)))
                {
                    if (this.IsSkippedNode(this.reader.NodeType))
                    {
                        continue;
                    }
                    string elementName = this.reader.Name;
                    if (elementName == StringTable.pao(151302))
                    {
                        this.reader.Read();
                        limits.ErrorThree = Format.ToDouble(this.reader.Value);
                        if (double.IsNaN(limits.ErrorThree))
                        {
                            limits.ErrorThree = 1E+08;
                        }
                    }
                    else if (elementName == StringTable.pao(151321))
                    {
                        this.reader.Read();
                        limits.ErrorThree = Format.ToDouble(this.reader.Value);
                        if (double.IsNaN(limits.ErrorThree))
                        {
                            limits.ErrorThree = 1E+08;
                        }
                    }
                    else if (elementName == StringTable.pao(151312))
                    {
                        this.reader.Read();
                        limits.ErrorOne = Format.ToDouble(this.reader.Value);
                        if (double.IsNaN(limits.ErrorOne))
                        {
                            limits.ErrorOne = 1E+08;
                        }
                    }
                    else if (elementName == StringTable.pao(151332))
                    {
                        this.reader.Read();
                        limits.ErrorTwo = Format.ToDouble(this.reader.Value);
                        if (double.IsNaN(limits.ErrorTwo))
                        {
                            limits.ErrorTwo = 1E+08;
                        }
                    }
                }
            }
            return limits;
        }

        /// <summary>
        /// Reads the three spread values that control points receive. Each value branch reads a
        /// second time to step past its text node, as ReadThresholdPair does.
        /// </summary>
        private SpreadLimits ReadSpreadLimits(XmlTextReader xmlReader)
        {
            SpreadLimits limits = new SpreadLimits();
            if (this.reader.Name == StringTable.pao(151358))
            {
                while (this.reader.Read() && ((this.reader.Name != StringTable.pao(151358)) || (this.reader.NodeType != XmlNodeType.EndElement)))
                {
                    if (this.IsSkippedNode(this.reader.NodeType))
                    {
                        continue;
                    }
                    string elementName = this.reader.Name;
                    if (elementName == StringTable.pao(151347))
                    {
                        this.reader.Read();
                        limits.SpreadOne = Format.ToDouble(this.reader.Value);
                        if (double.IsNaN(limits.SpreadOne))
                        {
                            limits.SpreadOne = 1E+08;
                        }
                        this.reader.Read();
                    }
                    else if (elementName == StringTable.pao(151369))
                    {
                        this.reader.Read();
                        limits.SpreadTwo = Format.ToDouble(this.reader.Value);
                        if (double.IsNaN(limits.SpreadTwo))
                        {
                            limits.SpreadTwo = 1E+08;
                        }
                        this.reader.Read();
                    }
                    else if (elementName == StringTable.pao(151390))
                    {
                        this.reader.Read();
                        limits.SpreadThree = Format.ToDouble(this.reader.Value);
                        if (double.IsNaN(limits.SpreadThree))
                        {
                            limits.SpreadThree = 1E+08;
                        }
                        this.reader.Read();
                    }
                }
            }
            return limits;
        }

        /// <summary>
        /// Reads the three search limits that only control points receive. On any other element it
        /// returns new limits without moving the reader.
        /// </summary>
        private SearchLimits ReadSearchLimits(XmlTextReader xmlReader)
        {
            SearchLimits limits = new SearchLimits();
            if (this.reader.Name == StringTable.pao(151380))
            {
                while (this.reader.Read() && ((this.reader.Name != StringTable.pao(151380)) || (this.reader.NodeType != XmlNodeType.EndElement)))
                {
                    if (this.IsSkippedNode(this.reader.NodeType))
                    {
                        continue;
                    }
                    string elementName = this.reader.Name;
                    if (elementName == StringTable.pao(151400))
                    {
                        this.reader.Read();
                        limits.SearchLimitOne = Format.ToDouble(this.reader.Value);
                        if (double.IsNaN(limits.SearchLimitOne))
                        {
                            limits.SearchLimitOne = 1E+08;
                        }
                    }
                    else if (elementName == StringTable.pao(151418))
                    {
                        this.reader.Read();
                        limits.SearchLimitTwo = Format.ToDouble(this.reader.Value);
                        if (double.IsNaN(limits.SearchLimitTwo))
                        {
                            limits.SearchLimitTwo = 1E+08;
                        }
                    }
                    else if (elementName == StringTable.pao(151439))
                    {
                        this.reader.Read();
                        limits.SearchLimitThree = Format.ToDouble(this.reader.Value);
                        if (double.IsNaN(limits.SearchLimitThree))
                        {
                            limits.SearchLimitThree = 1E+08;
                        }
                    }
                }
            }
            return limits;
        }

        /// <summary>
        /// Reads rail data for profile points. The polar and coordinates blocks are handed to
        /// ReadCutoffTriple and ReadToleranceLimits, which check the element name again before
        /// reading. The norm rail number goes through Enum.ToObject, so numbers that name no member
        /// are kept as they are.
        /// </summary>
        private RailInfo ReadRailInfo(XmlTextReader xmlReader)
        {
            RailInfo rail = new RailInfo();
            if (this.reader.Name == StringTable.pao(151426))
            {
                while (this.reader.Read() && ((this.reader.Name != StringTable.pao(151426)) || (this.reader.NodeType != XmlNodeType.EndElement)))
                {
                    if (this.IsSkippedNode(this.reader.NodeType))
                    {
                        continue;
                    }
                    string elementName = this.reader.Name;
                    if (elementName == StringTable.pao(151450))
                    {
                        rail.Polar = this.ReadCutoffTriple(this.reader);
                    }
                    else if (elementName == StringTable.pao(151443))
                    {
                        rail.Coordinates = this.ReadToleranceLimits(this.reader);
                    }
                    else if (elementName == StringTable.pao(151465))
                    {
                        this.reader.Read();
                        rail.Value = Format.ToDouble(this.reader.Value);
                        if (double.IsNaN(rail.Value))
                        {
                            rail.Value = 1E+08;
                        }
                    }
                    else if (elementName == StringTable.pao(151456))
                    {
                        this.reader.Read();
                        rail.NormRail = (DBNormRail)Enum.ToObject(typeof(DBNormRail), Convert.ToInt32(this.reader.Value));
                    }
                }
            }
            return rail;
        }

        /// <summary>
        /// Reads one measure point element, then creates the kind of point its classification
        /// chooses and links it to the context passed in. Returns BADFORMAT for unknown
        /// classification text. Returns NOTROLLEY when a line, constraint or profile point arrives
        /// with no current trolley and the settings do not allow import without one. Otherwise
        /// returns NOERROR, also when the point ends up not being created.
        /// </summary>
        private XmlImportErrorCode ReadMeasurePoint(Station station, AlneLor.Data.Cylenix.Weather weather, AlneLor.Data.Cylenix.Trolley trolley, AlneLor.Data.Cylenix.TrolleyOrientation orientation, AlneLor.Data.Cylenix.Profiler profiler, AlneLor.Data.Cylenix.Target target, Alignment alignment, CylenixRecMeasureData measureData, XmlTextReader xmlReader)
        {
            XmlImportErrorCode result = XmlImportErrorCode.NOERROR;
            if (this.reader.Name != StringTable.pao(151481))
            {
                return result;
            }
            CutoffTriple cutoffs = new CutoffTriple();
            ToleranceLimits tolerances = new ToleranceLimits();
            SpreadLimits spread = new SpreadLimits();
            SearchLimits search = new SearchLimits();
            RailInfo rail = new RailInfo();
            ErrorLimits errors = new ErrorLimits();
            string pointName = "";
            string pointRemark = "";
            string pointCode = "";
            // A point without a classification element is treated as a profile point.
            PointClassification classification = PointClassification.PROFILE;
            bool isCentralPoint = false;
            string numberText = this.reader.GetAttribute(StringTable.pao(151501));
            // The number attribute is hexadecimal: "1A" gives 26. It must be present, because
            // ParseHex throws on missing or malformed text, and that exception leaves Import.
            int pointNumber = this.ParseHex(numberText);
            // For a profile point, this timestamp is what links it to a line point of the station.
            DateTime date = TimestampConverter.ConvertTimeStamp(this.reader.GetAttribute(StringTable.pao(151498)));
            while (this.reader.Read() && ((this.reader.Name != StringTable.pao(151481)) || (this.reader.NodeType != XmlNodeType.EndElement)))
            {
                if (this.IsSkippedNode(this.reader.NodeType))
                {
                    continue;
                }
                string elementName = this.reader.Name;
                if (elementName == StringTable.pao(151488))
                {
                    tolerances = this.ReadToleranceLimits(this.reader);
                }
                else if (elementName == StringTable.pao(151507))
                {
                    errors = this.ReadErrorLimits(this.reader);
                }
                else if (elementName == StringTable.pao(151551))
                {
                    this.reader.Read();
                    isCentralPoint = Format.ToBoolean(this.reader.Value);
                }
                else if (elementName == StringTable.pao(151543))
                {
                    rail = this.ReadRailInfo(this.reader);
                }
                else if (elementName == StringTable.pao(151055))
                {
                    this.reader.Read();
                    pointName = this.CleanText(this.reader.Value);
                }
                else if (elementName == StringTable.pao(151050))
                {
                    this.reader.Read();
                    pointCode = this.CleanText(this.reader.Value);
                }
                else if (elementName == StringTable.pao(151526))
                {
                    cutoffs = this.ReadCutoffTriple(this.reader);
                }
                else if (elementName == StringTable.pao(151045))
                {
                    this.reader.Read();
                    pointRemark = this.CleanText(this.reader.Value);
                }
                else if (elementName == StringTable.pao(151068))
                {
                    this.reader.Read();
                    classification = this.ParsePointClassification(this.reader.Value);
                }
                else if (elementName == StringTable.pao(151085))
                {
                    spread = this.ReadSpreadLimits(this.reader);
                }
                else if (elementName == StringTable.pao(151074))
                {
                    search = this.ReadSearchLimits(this.reader);
                }
            }
            // Both unknown classification text and text that maps to the default value end up
            // here.
            if (classification == default(PointClassification))
            {
                return XmlImportErrorCode.BADFORMAT;
            }
            // currentTrolley is the same object that Import passes in as trolley. With
            // ImportNoTrolleyDataOnly set, such points pass this check and are then left out by
            // the trolley checks below.
            if ((classification == PointClassification.LINE || classification == PointClassification.CONSTRAINT || classification == PointClassification.PROFILE)
                && (this.currentTrolley == null) && !this.importSettings.ImportNoTrolleyDataOnly)
            {
                return XmlImportErrorCode.NOTROLLEY;
            }
            switch (classification)
            {
                case PointClassification.LINE:
                {
                    if (trolley != null)
                    {
                        // The final type comes from ResolveLinePointType, which takes Normal as
                        // the base kind together with the point code.
                        LinePointType type = MeasurePointFactory.ResolveLinePointType(LinePointType.Normal, pointCode);
                        LineMeasurePoint point = measureData.CreateLineMeasurePoint();
                        point.Init(station, weather, trolley, orientation, target, alignment, pointName, pointCode, pointRemark, date, isCentralPoint, tolerances.LimitOne, tolerances.LimitTwo, tolerances.LimitThree, cutoffs.CutoffThree, cutoffs.CutoffOne, cutoffs.CutoffTwo, errors.ErrorThree, errors.ErrorThree, errors.ErrorOne, errors.ErrorTwo, type);
                        this.statistic.ImportedLinepoints++;
                        // Line points are also stored by number for scans. A second point with a
                        // number already used makes Dictionary.Add throw, and that exception
                        // leaves Import.
                        this.linePointsByNumber.Add(pointNumber, point);
                    }
                    else
                    {
                        this.statistic.UnimportedLinepoints++;
                    }
                    break;
                }
                case PointClassification.POLE:
                {
                    if (trolley != null)
                    {
                        // Pole points get the Pole base kind and are stored for scan lookup like
                        // line points, but the statistic does not change.
                        LinePointType type = MeasurePointFactory.ResolveLinePointType(LinePointType.Pole, pointCode);
                        LineMeasurePoint point = measureData.CreateLineMeasurePoint();
                        point.Init(station, weather, trolley, orientation, target, alignment, pointName, pointCode, pointRemark, date, isCentralPoint, tolerances.LimitOne, tolerances.LimitTwo, tolerances.LimitThree, cutoffs.CutoffThree, cutoffs.CutoffOne, cutoffs.CutoffTwo, errors.ErrorThree, errors.ErrorThree, errors.ErrorOne, errors.ErrorTwo, type);
                        this.linePointsByNumber.Add(pointNumber, point);
                    }
                    break;
                }
                case PointClassification.CONSTRAINT:
                {
                    if (trolley != null)
                    {
                        // Constraint points are counted with line points and use the Constraint
                        // base kind.
                        LinePointType type = MeasurePointFactory.ResolveLinePointType(LinePointType.Constraint, pointCode);
                        LineMeasurePoint point = measureData.CreateLineMeasurePoint();
                        point.Init(station, weather, trolley, orientation, target, alignment, pointName, pointCode, pointRemark, date, isCentralPoint, tolerances.LimitOne, tolerances.LimitTwo, tolerances.LimitThree, cutoffs.CutoffThree, cutoffs.CutoffOne, cutoffs.CutoffTwo, errors.ErrorThree, errors.ErrorThree, errors.ErrorOne, errors.ErrorTwo, type);
                        this.statistic.ImportedLinepoints++;
                        this.linePointsByNumber.Add(pointNumber, point);
                    }
                    else
                    {
                        this.statistic.UnimportedLinepoints++;
                    }
                    break;
                }
                case PointClassification.TOPO:
                {
                    // Topo, sensor and control points are created even without a trolley, so their
                    // trolley and orientation may be null.
                    measureData.CreateTopoMeasurePoint().Init(station, weather, trolley, orientation, target, alignment, pointName, pointCode, pointRemark, date, isCentralPoint, tolerances.LimitOne, tolerances.LimitTwo, tolerances.LimitThree, cutoffs.CutoffThree, cutoffs.CutoffOne, cutoffs.CutoffTwo);
                    this.statistic.ImportedTopopoints++;
                    break;
                }
                case PointClassification.SENSOR:
                {
                    // Sensor points take cutoffs and error limits but no tolerance limits.
                    measureData.CreateSensorMeasurePoint().Init(station, weather, trolley, orientation, target, alignment, pointName, pointCode, pointRemark, date, isCentralPoint, cutoffs.CutoffThree, cutoffs.CutoffOne, cutoffs.CutoffTwo, errors.ErrorThree, errors.ErrorThree, errors.ErrorOne, errors.ErrorTwo);
                    break;
                }
                case PointClassification.CONTROL:
                {
                    // Control points are the only kind that receives spread and search limits.
                    measureData.CreateControlMeasurePoint().Init(station, weather, trolley, orientation, target, alignment, pointName, pointCode, pointRemark, date, isCentralPoint, tolerances.LimitOne, tolerances.LimitTwo, tolerances.LimitThree, cutoffs.CutoffThree, cutoffs.CutoffOne, cutoffs.CutoffTwo, spread.SpreadOne, spread.SpreadTwo, spread.SpreadThree, search.SearchLimitOne, search.SearchLimitTwo, search.SearchLimitThree);
                    this.statistic.ImportedControlpoints++;
                    break;
                }
                // A profile point attaches to the station's line point with the same timestamp,
                // searching from the newest. If there is none, or no station has been read yet, a
                // new line point without a station is created for it.
                case PointClassification.PROFILE:
                {
                    // For example, with station line points stamped T1, T2 and T2, a profile point
                    // stamped T2 attaches to the last of them, while one stamped T3 finds no
                    // match.
                    bool createLinePoint = true;
                    LineMeasurePoint linePoint = null;
                    List<LineMeasurePoint> lineMeasurePoints = station != null ? station.LineMeasurePoints : new List<LineMeasurePoint>();
                    for (int i = lineMeasurePoints.Count - 1; i >= 0; i--)
                    {
                        linePoint = lineMeasurePoints[i];
                        if (date == linePoint.Date)
                        {
                            createLinePoint = false;
                            break;
                        }
                    }
                    // Without a trolley, nothing is created for a profile point, not even the line
                    // point, and no count changes.
                    if (trolley != null)
                    {
                        if (createLinePoint)
                        {
                            // A line point created here is not put into the number lookup, so
                            // scans cannot refer to it.
                            linePoint = measureData.CreateLineMeasurePoint();
                            Station noStation = null;
                            linePoint.Init(noStation, weather, trolley, orientation, target, alignment, pointName, pointCode, pointRemark, date, isCentralPoint, tolerances.LimitOne, tolerances.LimitTwo, tolerances.LimitThree, cutoffs.CutoffThree, cutoffs.CutoffOne, cutoffs.CutoffTwo, errors.ErrorThree, errors.ErrorThree, errors.ErrorOne, errors.ErrorTwo, LinePointType.Normal);
                        }
                        // The profile point still receives the station, although a newly created
                        // line point has none. Its target is chosen by ResolveProfileTarget.
                        measureData.CreateProfileMeasurePoint().Init(station, linePoint, profiler, this.ResolveProfileTarget(target, this.dataFactory), pointName, pointCode, pointRemark, date, rail.Polar.CutoffTwo, rail.Polar.CutoffThree, rail.Coordinates.LimitOne, rail.Coordinates.LimitThree, rail.NormRail, isCentralPoint);
                    }
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Builds a scan that is initialized in one of three ways: error limits once a trolley and
        /// orientation are known, a line point reference, or an orientation read after error limits
        /// that report HasMeasurement. After initialization, a further error limits or line point
        /// reference throws with scanOrderError, and so does a scan point that arrives first. The
        /// exception propagates out of Import. The scan starts from currentTrolley and
        /// currentProfiler, and a trolley element inside the scan changes only this scan's trolley.
        /// </summary>
        private Scan ReadScan(Job job, CylenixRecMeasureData measureData, AlneLor.Data.Cylenix.CylenixData cylenix, XmlTextReader xmlReader)
        {
            // The scan is created in the measure data before the name check, so it exists even
            // when the element does not match.
            Scan scan = measureData.CreateScan();
            if (this.reader.Name != StringTable.pao(151094))
            {
                return scan;
            }
            ErrorLimits errors = new ErrorLimits();
            DateTime date = TimestampConverter.ConvertTimeStamp(this.reader.GetAttribute(StringTable.pao(151089)));
            int linePointNumber = 0;
            bool initialized = false;
            AlneLor.Data.Cylenix.Trolley trolley = this.currentTrolley;
            // Captured once here, so a profiler built by a trolley inside this scan replaces
            // currentProfiler for later elements but not for this scan.
            AlneLor.Data.Cylenix.Profiler profiler = this.currentProfiler;
            // Orientation starts empty for every scan and is never taken from the main loop. Error
            // limits therefore initialize the scan only when the scan's own orientation element
            // came before them.
            AlneLor.Data.Cylenix.TrolleyOrientation orientation = null;
            while (this.reader.Read() && ((this.reader.Name != StringTable.pao(151094)) || (this.reader.NodeType != XmlNodeType.EndElement)))
            {
                if (this.IsSkippedNode(this.reader.NodeType))
                {
                    continue;
                }
                string elementName = this.reader.Name;
                if (elementName == StringTable.pao(151111))
                {
                    if (initialized)
                    {
                        throw new Exception(this.scanOrderError);
                    }
                    errors = this.ReadErrorLimits(this.reader);
                    if (orientation != null && trolley != null)
                    {
                        scan.Init(job, date, trolley, orientation, profiler, errors.ErrorOne, errors.ErrorTwo, errors.ErrorThree);
                        initialized = true;
                    }
                }
                else if (elementName == StringTable.pao(151130))
                {
                    if (initialized)
                    {
                        throw new Exception(this.scanOrderError);
                    }
                    this.reader.Read();
                    // The reference is hexadecimal like the point number attribute, and it must
                    // name a line, pole or constraint point read earlier in this file. Otherwise
                    // the scan is initialized with a null line point.
                    linePointNumber = this.ParseHex(this.reader.Value);
                    LineMeasurePoint linePoint = null;
                    if (this.linePointsByNumber.ContainsKey(linePointNumber))
                    {
                        linePoint = this.linePointsByNumber[linePointNumber];
                    }
                    scan.Init(job, date, linePoint, trolley, orientation, profiler);
                    initialized = true;
                }
                else if (elementName == StringTable.pao(151122))
                {
                    if (!initialized)
                    {
                        throw new Exception(this.scanOrderError);
                    }
                    // A scan point is linked to the scan, so the scan must be initialized before
                    // any scan point is read.
                    this.ReadScanPoint(scan, measureData, this.reader);
                }
                else if (elementName == StringTable.pao(151142))
                {
                    AlneLor.Data.Cylenix.Trolley scanTrolley = this.ReadTrolley(measureData, cylenix, this.reader);
                    if (scanTrolley != null)
                    {
                        // An invalid scan trolley keeps the trolley the scan started with.
                        trolley = scanTrolley;
                    }
                }
                else if (elementName == StringTable.pao(151160))
                {
                    orientation = this.ReadTrolleyOrientation(measureData, cylenix, this.reader);
                    // When error limits were read before the orientation, this completes the
                    // initialization with them.
                    if (errors != null && errors.HasMeasurement && trolley != null)
                    {
                        scan.Init(job, date, trolley, orientation, profiler, errors.ErrorOne, errors.ErrorTwo, errors.ErrorThree);
                        initialized = true;
                    }
                }
            }
            return scan;
        }

        /// <summary>
        /// Reads one scan point's name, tolerance limits and cutoff values and creates the scan
        /// point under the given scan. In every call here, xmlReader and this.reader are the same
        /// object, so using either one moves the same cursor.
        /// </summary>
        private void ReadScanPoint(Scan scan, CylenixRecMeasureData measureData, XmlTextReader xmlReader)
        {
            if (this.reader.Name != StringTable.pao(151175))
            {
                return;
            }
            CutoffTriple cutoffs = new CutoffTriple();
            ToleranceLimits limits = new ToleranceLimits();
            string pointName = "";
            while (xmlReader.Read() && ((xmlReader.Name != StringTable.pao(151175)) || (xmlReader.NodeType != XmlNodeType.EndElement)))
            {
                if (this.IsSkippedNode(xmlReader.NodeType))
                {
                    continue;
                }
                string elementName = xmlReader.Name;
                if (elementName == StringTable.pao(151195))
                {
                    limits = this.ReadToleranceLimits(this.reader);
                }
                else if (elementName == StringTable.pao(151185))
                {
                    cutoffs = this.ReadCutoffTriple(this.reader);
                }
                else if (elementName == StringTable.pao(151210))
                {
                    this.reader.Read();
                    pointName = this.CleanText(this.reader.Value);
                }
            }
            measureData.CreateScanPoint().Init(scan, pointName, limits.LimitOne, limits.LimitTwo, limits.LimitThree, cutoffs.CutoffThree, cutoffs.CutoffOne, cutoffs.CutoffTwo);
        }

        /// <summary>
        /// Reads two ids and two numbers, stores them as fileProjectSettings, and returns whether
        /// they equal the caller's settings. Any exception while reading a child, such as an id
        /// that is not a number, is swallowed, and that value stays 0. On any other element nothing
        /// is read and the result is true.
        /// </summary>
        private bool ReadProjectSettings(XmlTextReader xmlReader)
        {
            bool matches = true;
            if (xmlReader.Name != StringTable.pao(151205))
            {
                return matches;
            }
            int firstId = 0;
            int secondId = 0;
            double firstValue = 0.0;
            double secondValue = 0.0;
            while (xmlReader.Read() && ((xmlReader.Name != StringTable.pao(151205)) || (xmlReader.NodeType != XmlNodeType.EndElement)))
            {
                if (this.IsSkippedNode(xmlReader.NodeType))
                {
                    continue;
                }
                try
                {
                    string elementName = xmlReader.Name;
                    if (elementName == StringTable.pao(151221))
                    {
                        xmlReader.Read();
                        firstId = Convert.ToInt32(xmlReader.Value);
                    }
                    else if (elementName == StringTable.pao(151237))
                    {
                        this.reader.Read();
                        secondId = Convert.ToInt32(xmlReader.Value);
                    }
                    else if (elementName == StringTable.pao(151259))
                    {
                        xmlReader.Read();
                        firstValue = Format.ToDouble(xmlReader.Value);
                    }
                    else if (elementName == StringTable.pao(151249))
                    {
                        xmlReader.Read();
                        secondValue = Format.ToDouble(xmlReader.Value);
                    }
                }
                catch (Exception)
                {
                }
            }
            // The constructor takes the values in the order first id, second value, first value,
            // second id. fileProjectSettings is set even on a mismatch, so the settings the file
            // contained can still be read afterwards.
            this.fileProjectSettings = new MemBasicProjectSettings(firstId, secondValue, firstValue, secondId);
            matches = this.fileProjectSettings.Equals(this.projectSettings);
            return matches;
        }

        /// <summary>
        /// Null until project settings have been read from the file, or until CylenixRecImporter has
        /// supplied them.
        /// </summary>
        public BasicProjectSettings BasicProjectSettingsFromXml
        {
            get
            {
                return this.fileProjectSettings;
            }
        }

        /// <summary>
        /// True only after an Import that handed the file to CylenixRecImporter.
        /// </summary>
        public bool DataFromCylenixTrack
        {
            get
            {
                return this.dataFromCylenixTrack;
            }
        }

        /// <summary>
        /// Filters out nodes that carry no data for the dispatch loops, so those loops see only
        /// start tags and text. Each Read method's loop condition catches the end tag of its own
        /// element before this filter runs.
        /// </summary>
        private bool IsSkippedNode(XmlNodeType nodeType)
        {
            switch (nodeType)
            {
                case XmlNodeType.Whitespace:
                case XmlNodeType.XmlDeclaration:
                case XmlNodeType.Comment:
                case XmlNodeType.EndElement:
                    return true;
            }
            return false;
        }

        private int ParseHex(string text)
        {
            // Only hexadecimal digits are accepted: "ff" and "FF" both give 255, and "FFFFFFFF"
            // gives -1 because the digits are read as a 32-bit pattern. A "0x" prefix, a sign,
            // surrounding white space or empty text throws FormatException, and null throws
            // ArgumentNullException.
            return int.Parse(text, NumberStyles.AllowHexSpecifier);
        }

        /// <summary>
        /// A trolley needs a name that is not blank. When the first three values are all zero, only
        /// a non-zero fourth value makes it valid. For example, values 0, 0, 0, 0 give false, 0, 0,
        /// 0, 2.5 give true, and 1, 0, 0, 0 give true without looking at the fourth.
        /// </summary>
        private bool IsValidTrolley(string name, double firstValue, double secondValue, double thirdValue, double fourthValue)
        {
            if (name.Trim().Length < 1)
            {
                return false;
            }
            if (AlneLor.TalvoDor.Constants.Values.IsEqual(firstValue, 0.0)
                && AlneLor.TalvoDor.Constants.Values.IsEqual(secondValue, 0.0)
                && AlneLor.TalvoDor.Constants.Values.IsEqual(thirdValue, 0.0))
            {
                return !AlneLor.TalvoDor.Constants.Values.IsEqual(fourthValue, 0.0);
            }
            return true;
        }

        /// <summary>
        /// Returns the current target when the newest target element had a code element. Otherwise
        /// it creates a new Target_Unknown target with zero values on every call, so each such
        /// profile point gets its own object. Before any target element has been read, the flag is
        /// false and profile points get an unknown target. The flag is not reset by Import, so a
        /// value left from an earlier Import on the same instance still applies.
        /// </summary>
        private AlneLor.Data.Cylenix.Target ResolveProfileTarget(AlneLor.Data.Cylenix.Target target, DataFactory factory)
        {
            if (!this.targetCodeRead)
            {
                AlneLor.Data.Cylenix.Target unknownTarget = factory.Cylenix.CreateTarget();
                unknownTarget.Init(TargetTypeRw.Target_Unknown, 0.0, 0.0, 0.0, false);
                return unknownTarget;
            }
            return target;
        }

        /// <summary>
        /// Closes the reader but, unlike Close, leaves the field set.
        /// </summary>
        public void Dispose()
        {
            if (this.reader != null)
            {
                this.reader.Close();
            }
        }
    }
}
