/*
 * Builds backsight objects from backsight observation XML elements, taking their coordinates from
 * reference point elements or, failing that, from a point source searched by name.
 * ParseAllBacksights drives the work: it turns the observation elements into BacksightRecords,
 * resolving each record's setup and target from the dictionaries given to the constructor, and
 * turns the reference point elements into RefPointRecords keyed by name. It then pairs each
 * backsight with one coordinate source and hands both to a CreateBackSight overload. Objects come
 * from the data factory when one is supplied, otherwise they are in-memory MemBackSight instances.
 * The dictionaries are held by reference, so they must be filled before ParseAllBacksights runs.
 * Warnings collect in Errors.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using AlneLor.Conversions;
using AlneLor.Data;
using AlneLor.Data.Basic;
using AlneLor.Data.Cylenix.Import.JobXml;
using AlneLor.Data.Cylenix.Import.JobXml.Enums;
using AlneLor.Data.Cylenix.Import.JobXml.Types;
using AlneLor.Data.Cylenix.Mem;
using AlneLor.Error;
using JobXmlUtils = AlneLor.Data.Cylenix.Import.JobXml.Misc.Utils;

namespace AlneLor.Data.Cylenix.Import.JobXml
{
    public class PointBacksightParser
    {
        /// <summary>
        /// When this is null, backsights are built as in-memory MemBackSight objects instead of
        /// through the factory.
        /// </summary>
        private DataFactory _dataFactory;
        /// <summary>
        /// Observation elements keyed by ID, and reference point elements keyed by name;
        /// ParseAllBacksights reads both.
        /// </summary>
        private Dictionary<StrID, XmlElement> _observationRecords;
        private Dictionary<StrName, XmlElement> _refPointRecords;
        /// <summary>
        /// Setups and targets are looked up by the IDs read from each observation; an ID with no
        /// entry leaves the record's Setup or Target null.
        /// </summary>
        private Dictionary<StrID, BasicStationSetup> _stationSetups;

        private Dictionary<StrID, Target> _targets;
        private Dictionary<StrID, SetupObservation> _setupObservations = new Dictionary<StrID, SetupObservation>();
        /// <summary>
        /// Collects warnings such as duplicate point names. It is never cleared, so a second parse
        /// adds to the same container.
        /// </summary>
        private ErrorContainer _errors = new ErrorContainer();
        /// <summary>
        /// Searched by name when a backsight has no reference point with a defined grid.
        /// </summary>
        private IPointSource _pointSource;

        internal PointBacksightParser(DataFactory dataFactory, Dictionary<StrID, XmlElement> observationRecords, Dictionary<StrName, XmlElement> refPointRecords,
            Dictionary<StrID, BasicStationSetup> stationSetups, Dictionary<StrID, Target> targets, IPointSource pointSource)
        {
            _dataFactory = dataFactory;
            _observationRecords = observationRecords;
            _refPointRecords = refPointRecords;
            _stationSetups = stationSetups;
            _targets = targets;
            _pointSource = pointSource;
        }

        /// <summary>
        /// Builds a backsight from an observation and a reference point record, and returns null
        /// when either is null or the observation has no resolved setup. The method weight uses the
        /// observation's own method, falling back to the reference point's method when that one
        /// parses as Unsupported. Face is 2 only for Face2, so any other reading gives 1. The slope
        /// distance is corrected with the setup's weather, and the backsight is always enabled at
        /// the reference grid's east, north and elevation.
        /// </summary>
        BackSight CreateBackSight(BacksightRecord observation, RefPointRecord refPoint)
        {
            if (null != observation && null != refPoint && null != observation.Setup)
            {
                BackSight opbs = null;
                if ((null != _dataFactory))
                {
                    opbs = _dataFactory.Cylenix.CreateBackSight();
                }
                else
                {
                    opbs = new MemBackSight();
                }
                Weather weather = observation.Setup.Weather;
                var methodEnum = RecordMethodParser.ParseRecordMethod((string) observation.Method);
                if (methodEnum == TAPointRecordMethod.Unsupported)
                    methodEnum = refPoint.Method;
                var methodWeight = RecordMethodParser.GetRecordMethodWeight(methodEnum);
                int face = 1;
                if (observation.Face == Face.Face2)
                    face = 2;
                opbs.Init((string) observation.Name, observation.Time, observation.Setup, observation.Target, weather, face, observation.Circle.Hz, observation.Circle.V,
                    JobXmlUtils.GetCorrectedSD(observation.Circle.Sd, weather),
                    methodWeight, enabled: true,
                    east: refPoint.Grid.East, north: refPoint.Grid.North, elevation: refPoint.Grid.Elevation
                );
                return opbs;
            }
            return null;
        }

        /// <summary>
        /// Works like the reference point overload, except the coordinates come from a point found
        /// by name and the fallback method is parsed from that point's method string. Enabled
        /// follows userDefined instead of always being true. It returns null under the same
        /// conditions.
        /// </summary>
        BackSight CreateBackSight(BacksightRecord observation, Backsight point, bool userDefined)
        {
            if (null != observation && null != point && null != observation.Setup)
            {
                BackSight opbs = null;
                if ((null != _dataFactory))
                {
                    opbs = _dataFactory.Cylenix.CreateBackSight();
                }
                else
                {
                    opbs = new MemBackSight();
                }
                Weather weather = observation.Setup.Weather;
                var methodEnum = RecordMethodParser.ParseRecordMethod((string) observation.Method);
                if (methodEnum == TAPointRecordMethod.Unsupported)
                    methodEnum = RecordMethodParser.ParseRecordMethod(point.Method);
                var methodWeight = RecordMethodParser.GetRecordMethodWeight(methodEnum);
                int face = 1;
                if (observation.Face == Face.Face2)
                    face = 2;
                opbs.Init((string) observation.Name, observation.Time, observation.Setup, observation.Target, weather, face, observation.Circle.Hz, observation.Circle.V,
                    JobXmlUtils.GetCorrectedSD(observation.Circle.Sd, weather),
                    methodWeight, enabled: userDefined,
                    east: point.Northing, north: point.Easting, elevation: point.Height
                );
                return opbs;
            }
            return null;
        }

        /// <summary>
        /// Returns the first item of a valid point entry, or null for a null or invalid entry. More
        /// than one item means the name is shared; a warning is recorded and the first item is
        /// still used.
        /// </summary>
        Backsight FindPointWithName(PointEntry ptl)
        {
            if (null != ptl && ptl.IsValid())
            {
                if (ptl.Items.Count > 1)
                    _errors.Add(new AlneLor.Error.Warning(
                        TaTextResources.Message.TA_DUPLICATE_POINT_NAME,
                        1, -1));
                return ptl.Items[0];
            }
            return null;
        }

        /// <summary>
        /// A reference point wins only when its grid is present and defined; otherwise the point
        /// source is searched. A backsight whose name matches more than one point is created
        /// disabled. A backsight with neither source, or without a resolved setup, produces no
        /// object.
        /// </summary>
        public void ParseAllBacksights()
        {
            var backsightPoints = ParseBacksightRecords(_observationRecords);
            var geoPoints = GetBacksightRefPoints(_refPointRecords);
            // matched pairs
            foreach (var bsp in backsightPoints.Values)
            {
                // Do we have a Corresponding RefPoint?
                RefPointRecord grp;
                // Reference points are keyed by name, so the match uses the backsight's name, not
                // its ID.
                var haveGeo = geoPoints.TryGetValue(bsp.Name, out grp);
                if (haveGeo && null != grp.Grid && grp.Grid.IsDefined())
                {
                    CreateBackSight(bsp, grp);
                }
                else
                {
                    // Try to find the point within the points section
                    var p = _pointSource.FindPointWithName((string) bsp.Name);
                    // A null entry from the point source gives null here, so p is non-null
                    // whenever point is, and p.Items below can be read.
                    var point = FindPointWithName(p);
                    if (null != point)
                    {
                        var userDefined = p.Items.Count == 1;
                        // The matched entry is marked enabled even when its name is shared by
                        // several points.
                        p.IsEnabled = true;
                        CreateBackSight(bsp, point, userDefined);
                    }
                }
            }
        }

        public ErrorContainer Errors
        {
            get { return _errors; }
        }

        /// <summary>
        /// Holds one backsight observation as read from XML, plus the setup and target resolved
        /// from its SetupID and TargetID.
        /// </summary>
        public class BacksightRecord
        {
            private StrID _id;
            private DateTime _time;
            private StrName _name;
            private string _code;
            private bool _isDeleted;
            private Basic.Observation _circle;
            private Face _face;
            private StrID _setupId;
            private StrID _targetId;
            private StrName _method;
            private BasicStationSetup _setup;
            private Target _target;
            private BasicPoint _computedGrid;

            public StrID ID
            {
                get { return _id; }
                set { _id = value; }
            }

            public DateTime Time
            {
                get { return _time; }
                set { _time = value; }
            }

            public StrName Name
            {
                get { return _name; }
                set { _name = value; }
            }

            public string Code
            {
                get { return _code; }
                set { _code = value; }
            }

            public bool IsDeleted
            {
                get { return _isDeleted; }
                set { _isDeleted = value; }
            }

            public Basic.Observation Circle
            {
                get { return _circle; }
                set { _circle = value; }
            }

            public Face Face
            {
                get { return _face; }
                set { _face = value; }
            }

            public StrID SetupID
            {
                get { return _setupId; }
                set { _setupId = value; }
            }

            public StrID TargetID
            {
                get { return _targetId; }
                set { _targetId = value; }
            }

            public StrName Method
            {
                get { return _method; }
                set { _method = value; }
            }

            public BasicStationSetup Setup
            {
                get { return _setup; }
                set { _setup = value; }
            }

            public Target Target
            {
                get { return _target; }
                set { _target = value; }
            }

            public BasicPoint ComputedGrid
            {
                get { return _computedGrid; }
                set { _computedGrid = value; }
            }
        }

        /// <summary>
        /// Holds one reference point as read from XML. Method is already parsed by
        /// RecordMethodParser when the record is built, so the first CreateBackSight overload uses
        /// it directly.
        /// </summary>
        public class RefPointRecord
        {
            private StrID _id;
            private StrName _name;
            private string _code;
            private bool _isDeleted;
            private BasicPoint _grid;
            private TAPointRecordMethod _method;

            public StrID ID
            {
                get { return _id; }
                set { _id = value; }
            }

            public StrName Name
            {
                get { return _name; }
                set { _name = value; }
            }

            public string Code
            {
                get { return _code; }
                set { _code = value; }
            }

            public bool IsDeleted
            {
                get { return _isDeleted; }
                set { _isDeleted = value; }
            }

            public BasicPoint Grid
            {
                get { return _grid; }
                set { _grid = value; }
            }

            public TAPointRecordMethod Method
            {
                get { return _method; }
                set { _method = value; }
            }
        }

        /// <summary>
        /// Reads every observation element into a record keyed by its ID attribute; when two
        /// elements share an ID, the later one replaces the earlier.
        /// </summary>
        internal Dictionary<StrID, BacksightRecord> ParseBacksightRecords(Dictionary<StrID, XmlElement> pointBacksights)
        {
            var list = new Dictionary<StrID, BacksightRecord>();
            foreach (var item in pointBacksights.Values)
            {
                var imp = ImportRecordFromXml(item);
                list[imp.ID] = imp;
            }
            return list;
        }


        /// <summary>
        /// IsDeleted defaults to false when its child is absent, and Face is taken by
        /// XmlValueReader.bou from the Circle element. Setup and target are resolved after the
        /// values are read, so their dictionaries must already hold the referenced IDs.
        /// </summary>
        BacksightRecord ImportRecordFromXml(XmlElement xmlElement)
        {
            var backsightObservation = new BacksightRecord
            {
                ID = (StrID) xmlElement.GetAttribute("ID"),
                Name = (StrName) XmlValues.GetNodeValue(xmlElement[StringTable.Get(111432)]),
                Code = XmlValues.GetNodeValue(xmlElement[StringTable.Get(111427)]),
                Method = (StrName) XmlValues.GetNodeValue(xmlElement[StringTable.Get(111454)]),
                IsDeleted = XmlValues.GetNodeValue(xmlElement[StringTable.Get(111447)], false),
                Circle = XmlValues.GetObservation(xmlElement, "Circle"),
                Face = XmlValueReader.bou(xmlElement, "Circle"),
                SetupID = (StrID) XmlValues.GetNodeValue(xmlElement[StringTable.Get(111464)]),
                TargetID = (StrID) XmlValues.GetNodeValue(xmlElement[StringTable.Get(111486)]),
                ComputedGrid = XmlValues.GetGridPoint(xmlElement, "P"),
            };
            var time = xmlElement.GetAttribute(StringTable.Get(111410));
            backsightObservation.Time = TimestampConverter.ConvertTimeStamp(time);
            BasicStationSetup setup;
            // An unknown SetupID leaves Setup null, which later makes CreateBackSight return null
            // and drops this backsight.
            var haveSetup = _stationSetups.TryGetValue(backsightObservation.SetupID, out setup);
            backsightObservation.Setup = haveSetup ? setup : null;
            Target target;
            var haveTarget = _targets.TryGetValue(backsightObservation.TargetID, out target);
            backsightObservation.Target = haveTarget ? target : null;
            return backsightObservation;
        }

        /// <summary>
        /// Keyed by name so backsights can be matched by name; a repeated name keeps the last
        /// element read.
        /// </summary>
        static Dictionary<StrName, RefPointRecord> GetBacksightRefPoints(Dictionary<StrName, XmlElement> refPointRecords)
        {
            var list = new Dictionary<StrName, RefPointRecord>();
            foreach (var item in refPointRecords.Values)
            {
                var rec = ImportRefPointRecordFromXml(item);
                list[rec.Name] = rec;
            }
            return list;
        }

        /// <summary>
        /// Static because it uses no parser state. The grid point and method come from child
        /// elements whose names are taken from the string table.
        /// </summary>
        static RefPointRecord ImportRefPointRecordFromXml(XmlElement xmlElement)
        {
            return new RefPointRecord
            {
                ID = (StrID) xmlElement.GetAttribute(StringTable.Get(111496)),
                Name = (StrName) XmlValues.GetNodeValue(xmlElement[StringTable.Get(111493)]),
                Code = XmlValues.GetNodeValue(xmlElement[StringTable.Get(111488)]),
                IsDeleted = XmlValues.GetNodeValue(xmlElement[StringTable.Get(111515)], false),
                Grid = XmlValues.GetGridPoint(xmlElement, StringTable.Get(111507)),
                Method = RecordMethodParser.ParseRecordMethod(XmlValues.GetNodeValue(xmlElement[StringTable.Get(111534)]))
            };
        }
    }
}
