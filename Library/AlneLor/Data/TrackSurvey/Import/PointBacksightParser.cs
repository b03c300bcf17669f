using System.Collections.Generic;
using System.Xml;
using AlneLor.Data.Cylenix;
using AlneLor.Data.TrackSurvey.Ado;
using AlneLor.Data.TrackSurvey.Types;
using AlneLor.Data.Cylenix.Import.JobXml.Types;
using AlneLor.Conversions;
using AlneLor.Data.Basic;
using Observation = AlneLor.Data.Basic.Observation;

namespace AlneLor.Data.TrackSurvey.Import
{
    /// <summary>
    /// Creates SgSharp Backsight objects from TrackSurvey XML data.
    /// </summary>
    public class PointBacksightParser
    {
        /// <summary>
        /// Reference in the data container.
        /// </summary>
        private readonly DataFactory dataFactory;

        /// <summary>
        /// XML element from which to parse the backsights.
        /// </summary>
        private readonly Dictionary<StrID, XmlElement> backsightElements;

        /// <summary>
        /// Reference point elements keyed by name; a backsight only becomes a SetupBacksight when a
        /// reference record with the same name exists here.
        /// </summary>
        private readonly Dictionary<StrName, XmlElement> referenceElements;

        /// <summary>
        /// Setups for backsight measurements.
        /// </summary>
        private readonly Dictionary<StrID, TotalstationSetup> setups;

        /// <summary>
        /// Measurement targets setups for backsight measurements.
        /// </summary>
        private readonly Dictionary<StrID, Target> targets;

        /// <summary>
        /// One SetupBacksight per point name, shared by every observation of that name, so repeated
        /// backsights to one point reuse the same object.
        /// </summary>
        private readonly Dictionary<StrName, SetupBacksight> backsightsByName = new Dictionary<StrName, SetupBacksight>();

        /// <summary>
        /// Observations keyed by backsight record ID; a later record with the same ID replaces the
        /// earlier one.
        /// </summary>
        private readonly Dictionary<StrID, SetupObservation> observationsById = new Dictionary<StrID, SetupObservation>();

        /// <summary>
        /// Instantiates the parser.
        /// </summary>
        /// <param name="datafactory">Data container to store new values.</param>
        public PointBacksightParser(
            DataFactory datafactory,
            Dictionary<StrID, XmlElement> mapMapPointRecordsBacksights,
            Dictionary<StrName, XmlElement> mapMapPointRecordsReference,
            Dictionary<StrID, TotalstationSetup> mapMapSetups,
            Dictionary<StrID, Target> mapMapTargets)
        {
            dataFactory = datafactory;
            backsightElements = mapMapPointRecordsBacksights;
            referenceElements = mapMapPointRecordsReference;
            setups = mapMapSetups;
            targets = mapMapTargets;
        }

        /// <summary>
        /// Parses all Backsights in all the XML elements under the given node.
        /// </summary>
        public void ParseAllBacksights()
        {
            // Both record sets are read in full before any object is created, so the name lookup
            // below sees every reference point regardless of element order.
            Dictionary<StrID, BacksightRecord> takeBacksightRecords = ReadBacksightRecords(backsightElements);
            Dictionary<StrName, RefPointRecord> takeRefPointRecords = ReadRefPointRecords(referenceElements);

            foreach (BacksightRecord takeBacksightRecord in takeBacksightRecords.Values)
            {
                // The first record with a given name creates the backsight; later records with
                // that name only add observations to it.
                if (!backsightsByName.ContainsKey(takeBacksightRecord.Name))
                {
                    RefPointRecord lookupPointRecord;
                    bool foundMatch = takeRefPointRecords.TryGetValue(takeBacksightRecord.Name, out lookupPointRecord);
                    if (foundMatch)
                    {
                        SetupBacksight newBacksight = CreateBacksight(takeBacksightRecord, lookupPointRecord);
                        backsightsByName[lookupPointRecord.Name] = newBacksight;
                    }
                    else
                    {
                        // A backsight whose name has no reference record is skipped entirely, with
                        // no backsight and no observation created.
                        continue;
                    }
                }
                // At this point the name is in the map, either from an earlier record or from the
                // branch just above.
                SetupBacksight snipedSetupBacksight = backsightsByName[takeBacksightRecord.Name];
                SetupObservation convertedObservation = CreateObservation(takeBacksightRecord, snipedSetupBacksight);
                observationsById[takeBacksightRecord.ID] = convertedObservation;
            }
        }

        /// <summary>
        /// Creates a new Backsight object.
        /// </summary>
        /// <param name="record">Parsed record from the TrackSurvey XML.</param>
        private AlneLor.Data.Cylenix.SetupBacksight CreateBacksight(BacksightRecord record, RefPointRecord recordGrid)
        {
            // record.Setup is null when the setup ID was not found in the setups map, and that
            // null goes to DbMisc.GetObjectId.
            int setupID = DbMisc.GetObjectId(record.Setup);
            {
                PointDimension pointDimension = PointDimension.XYZ;
                // The cast uses "as", so setupBacksight is null if the factory returns something
                // other than a BacksightCore, and the Setup call would then throw.
                BacksightCore setupBacksight =
                    dataFactory.TrackSurveyData.CreateSetupBacksight() as BacksightCore;
                // Coordinates come from the reference point's grid, not from the backsight's
                // ComputedGrid; the active flag is the inverse of the deleted flag.
                setupBacksight.Setup(setupID,
                    Priority.High,
                    (string)record.Name,
                    record.Code,
                    recordGrid.Grid.East,
                    recordGrid.Grid.North,
                    recordGrid.Grid.Elevation,
                    pointDimension,
                    !record.IsDeleted,
                    record.Target);
                return setupBacksight;
            }
        }

        /// <summary>
        /// Creates and returns a new SetupObservation.
        /// </summary>
        private AlneLor.Data.Cylenix.SetupObservation CreateObservation(BacksightRecord record, SetupBacksight setupBackyard)
        {
            // The horizontal and vertical angles are passed twice: once as the measured values and
            // once as the reduced values.
            Observation observation = record.Circle;
            AlneLor.Data.Cylenix.SetupObservation observation1 = dataFactory.Cylenix.CreateSetupObservation();
            double? num = new double?(observation.Hz);
            double? num1 = new double?(observation.V);
            // The literal 1 is passed as a fixed argument to Init for every observation.
            observation1.Init(setupBackyard, observation.Hz, observation.V, observation.Sd, num.Value, num1.Value,
                record.Face, 1, record.Time);
            return observation1;
        }

        /// <summary>
        /// Parses all BacksightRecords from the XmlElements.
        /// </summary>
        /// <param name="map">Map of XmlElements in which the backsights are saved.</param>
        /// <returns>Records of all the backsights.</returns>
        private Dictionary<StrID, BacksightRecord> ReadBacksightRecords(Dictionary<StrID, XmlElement> map)
        {
            // Records are keyed by their own ID attribute rather than the input map key, so two
            // elements with the same ID keep only the last.
            Dictionary<StrID, BacksightRecord> takeElements = new Dictionary<StrID, BacksightRecord>();
            foreach (XmlElement eachElement in map.Values)
            {
                BacksightRecord singleBacksight = ReadSingleBacksight(eachElement);
                takeElements[singleBacksight.ID] = singleBacksight;
            }

            return takeElements;
        }

        /// <summary>
        /// Setup and Target stay null when their IDs are not in the maps given to the constructor;
        /// no error is raised here.
        /// </summary>
        public BacksightRecord ReadSingleBacksight(XmlElement elemPointRecord)
        {
            // Circle and Face are both read from the same child element.
            BacksightRecord takeBacksightRecord = new BacksightRecord()
            {
                ID = ((StrID)elemPointRecord.GetAttribute(StringTable.pao(30473))),
                Code = XmlValues.GetNodeValue(elemPointRecord[(string)StringTable.pao(30487)]),
                IsDeleted = XmlValues.GetNodeValue(elemPointRecord[(string)StringTable.pao(30482)], false),
                Circle = XmlValues.GetObservation(elemPointRecord, StringTable.pao(30506)),
                Face = XmlValueReader.bou(elemPointRecord, StringTable.pao(30506)),
                SetupID = ((StrID)XmlValues.GetNodeValue(elemPointRecord[(string)StringTable.pao(30499)])),
                TargetID = ((StrID)XmlValues.GetNodeValue(elemPointRecord[(string)StringTable.pao(30521)])),
                ComputedGrid = XmlValues.GetGridPoint(elemPointRecord, StringTable.pao(30512))
            };
            string takeString = elemPointRecord.GetAttribute(StringTable.pao(30470));
            takeBacksightRecord.Time = TimestampConverter.ConvertTimeStamp(takeString);
            takeBacksightRecord.Name = ((StrName)XmlValues.GetNodeValue(elemPointRecord[(string)StringTable.pao(30492)]));
            takeBacksightRecord.Setup = setups.TryGetValue(takeBacksightRecord.SetupID, out TotalstationSetup takeTotalstationSetup)
                ? takeTotalstationSetup
                : null;
            takeBacksightRecord.Target = targets.TryGetValue(takeBacksightRecord.TargetID, out Target takeTarget) ? takeTarget : null;
            return takeBacksightRecord;
        }

        /// <summary>
        /// Parses all RefPointRecords from the XmlElements.
        /// </summary>
        /// <param name="map">Map of XmlElements in which the RefPoints are saved.</param>
        /// <returns>Records of all the RefPoints.</returns>
        private static Dictionary<StrName, RefPointRecord> ReadRefPointRecords(Dictionary<StrName, XmlElement> map)
        {
            // Keyed by point name; when two reference elements share a name, the last one read
            // wins.
            Dictionary<StrName, RefPointRecord> takeElements = new Dictionary<StrName, RefPointRecord>();
            foreach (XmlElement singleMapValue in map.Values)
            {
                RefPointRecord refPointRecord = ReadRefPointRecord(singleMapValue);
                takeElements[refPointRecord.Name] = refPointRecord;
            }

            return takeElements;
        }

        private static RefPointRecord ReadRefPointRecord(XmlElement element)
        {
            return new RefPointRecord()
            {
                ID = (StrID)element.GetAttribute(StringTable.pao(30531)),
                Name = (StrName)XmlValues.GetNodeValue(element[(string)StringTable.pao(30528)]),
                Code = XmlValues.GetNodeValue(element[(string)StringTable.pao(30555)]),
                IsDeleted = XmlValues.GetNodeValue(element[(string)StringTable.pao(30550)], false),
                Grid = XmlValues.GetGridPoint(element, StringTable.pao(30574))
            };
        }

        /// <summary>
        /// Record of a BackSight entry in the TrackSurvey record file.
        /// </summary>
        public class BacksightRecord
        {
            /// <summary>
            /// UUID for a row in TABLE_BS.
            /// </summary>
            private StrID id;

            /// <summary>
            /// Time of the backsight measurement.
            /// </summary>
            private System.DateTime time;

            /// <summary>
            /// Name of the backsight measurement.
            /// </summary>
            private StrName name;

            /// <summary>
            /// Point code as read from the record; may be null when the element is absent.
            /// </summary>
            private string code;

            private bool isDeleted;

            /// <summary>
            /// Measurement data.
            /// </summary>
            private Observation circle;

            /// <summary>
            /// Telescope face of the observation, passed on unchanged to the SetupObservation.
            /// </summary>
            private Face face;

            /// <summary>
            /// UUID from TABLE_ST.
            /// </summary>
            private StrID setupId;

            /// <summary>
            /// UUID from TABLE_TP.
            /// </summary>
            private StrID targetId;

            /// <summary>
            /// Setup for the backsight measurement.
            /// </summary>
            private TotalstationSetup setup;

            /// <summary>
            /// Target for the backsight measurement.
            /// </summary>
            private Target target;

            /// <summary>
            /// Grid coordinates stored with the record; backsight creation uses the reference point
            /// grid instead.
            /// </summary>
            private BasicPoint computedGrid;

            /// <summary>
            /// UUID for a row in TABLE_BS.
            /// </summary>
            public StrID ID
            {
                get { return this.id; }
                set { this.id = value; }
            }

            /// <summary>
            /// Time of the backsight measurement.
            /// </summary>
            public System.DateTime Time
            {
                get { return this.time; }
                set { this.time = value; }
            }

            /// <summary>
            /// Name of the backsight measurement.
            /// </summary>
            public StrName Name
            {
                get { return this.name; }
                set { this.name = value; }
            }

            /// <summary>
            /// Code of the backsight measurement.
            /// </summary>
            public string Code
            {
                get { return this.code; }
                set { this.code = value; }
            }

            /// <summary>
            /// Tells whether the measurement has been marked as deleted.
            /// </summary>
            public bool IsDeleted
            {
                get { return this.isDeleted; }
                set { this.isDeleted = value; }
            }

            /// <summary>
            /// Measurement data.
            /// </summary>
            public Observation Circle
            {
                get { return this.circle; }
                set { this.circle = value; }
            }

            /// <summary>
            /// Face for the measurement.
            /// </summary>
            public Face Face
            {
                get { return this.face; }
                set { this.face = value; }
            }

            /// <summary>
            /// UUID from TABLE_ST.
            /// </summary>
            public StrID SetupID
            {
                get { return this.setupId; }
                set { this.setupId = value; }
            }

            /// <summary>
            /// UUID from TABLE_TP.
            /// </summary>
            public StrID TargetID
            {
                get { return this.targetId; }
                set { this.targetId = value; }
            }

            /// <summary>
            /// Setup for the backsight measurement.
            /// </summary>
            public TotalstationSetup Setup
            {
                get { return this.setup; }
                set { this.setup = value; }
            }

            /// <summary>
            /// Target for the backsight measurement.
            /// </summary>
            public Target Target
            {
                get { return this.target; }
                set { this.target = value; }
            }

            /// <summary>
            /// Grid coordinates read from the backsight record itself.
            /// </summary>
            public BasicPoint ComputedGrid
            {
                get { return this.computedGrid; }
                set { this.computedGrid = value; }
            }
        }

        /// <summary>
        /// Reference point read from the reference list records; its Grid supplies the coordinates
        /// of a backsight with the same name.
        /// </summary>
        public class RefPointRecord
        {
            private StrID id;

            private StrName name;

            private string code;

            private bool isDeleted;

            private BasicPoint grid;

            public StrID ID
            {
                get { return this.id; }
                set { this.id = value; }
            }

            public StrName Name
            {
                get { return this.name; }
                set { this.name = value; }
            }

            public string Code
            {
                get { return this.code; }
                set { this.code = value; }
            }

            public bool IsDeleted
            {
                get { return this.isDeleted; }
                set { this.isDeleted = value; }
            }

            public BasicPoint Grid
            {
                get { return this.grid; }
                set { this.grid = value; }
            }
        }
    }
}
