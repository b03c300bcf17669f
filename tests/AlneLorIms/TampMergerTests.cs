/*
 * Tests the tamp-data merge and import on in-memory projects and points instead of a database.
 * MemProject keeps its points in a plain list. MemPoint adds itself to its parent's list in Init
 * and removes itself on Delete, and MemTampData hands out these types and records every project it
 * creates. Factory builds a DataFactory without running a constructor and fills its private
 * sections by reflection, so Merger and ImportTampData work only on the in-memory data. Points
 * renders a project as one sorted string, so results compare regardless of the order points were
 * added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using AlneLor;
using AlneLor.Data;
using AlneLor.Data.Common;
using AlneLor.Data.Common.Mem;
using AlneLor.Data.CylenixTamp;
using AlneLor.Data.CylenixTamp.Import;
using AlneLor.Data.CylenixTamp.Misc;
using AlneLor.Data.Provider;
using AlneLor.Undo;
using Xunit;

namespace Tests.AlneLorIms
{
    /// <summary>
    /// Tamping: the import and the merger on in-memory projects.
    /// </summary>
    public class TampMergerTests
    {
        /// <summary>
        /// Only the name and the point list carry behaviour; the members that throw
        /// NotSupportedException make any merge or import that calls them fail the test outright.
        /// </summary>
        private class MemProject : CylenixTampProject
        {
            /// <summary>
            /// This is the one store of points: MemPoint.Init adds to it and MemPoint.Delete
            /// removes from it, so points flagged Deleted stay in it until removed.
            /// </summary>
            public readonly List<TampPoint> Points = new List<TampPoint>();
            public override string Name { get; set; }
            public override void ClearTampPoints() { Points.Clear(); }
            /// <summary>
            /// Returns a copy, so a caller can delete points while enumerating the result without
            /// changing the list it walks.
            /// </summary>
            public override List<TampPoint> TampPointList { get { return new List<TampPoint>(Points); } }
            /// <summary>
            /// Drops points whose Deleted flag is set; for the source projects built below, the
            /// point D is left out.
            /// </summary>
            public override List<TampPoint> ValidTampPointList { get { return Points.Where(p => !p.Deleted).ToList(); } }
            /// <summary>
            /// Of all the settings, Init keeps only the name.
            /// </summary>
            public override void Delete() => throw new NotSupportedException(); public override void DeletePoints(VorsysPointType type) => throw new NotSupportedException(); public override void Init(string name, string dataSourceName, DataSource dataSourceType, ReferenceTrack referenceTrack, double zoomFactorX, double zoomFactorY, double shiftStation, double shiftRawDispl, double shiftDispl, double shiftRawUplift, double shiftUplift, double shiftCantError, int vScrollMax, double q_min, double q_max, double h_min, double h_max, double c_min, double c_max, double q_grid, double h_grid, double c_grid, double maxLift, double minLift, double maxShift, double maxLiftRest, bool showPointNames, bool showPointStations, bool showLines, bool showH_grid, bool showV_grid, bool showCursorLine, bool showToolTipMeaPoints, bool showToolTipRampPoints, bool showMainPoints, bool showAllPoints, bool showCodes, bool q_auto, bool h_auto, bool c_auto, EditMode editMode, TampingType tampType) { Name = name; }
            public override void ClearDeletedMarkedTampPoints() => throw new NotSupportedException(); public override void SetBooleans(bool showPointNames, bool showPointStations, bool showLines, bool showH_grid, bool showV_grid, bool showCursorLine, bool showToolTipMeaPoints, bool showToolTipRampPoints, bool showMainPoints, bool showAllPoints, bool showCodes, bool q_auto, bool h_auto, bool c_auto) => throw new NotSupportedException(); public override string DataSourceName { get; set; }
            public override DataSource DataSourceType { get; set; } public override Alignment Alignment { get; } public override ReferenceTrack ReferenceTrack { get; set; }
            public override double ZoomFactorX { get; set; } public override double ZoomFactorY { get; set; } public override double ShiftStation { get; set; }
            public override double ShiftRawDispl { get; set; } public override double ShiftDispl { get; set; } public override double ShiftRawUplift { get; set; }
            public override double ShiftUplift { get; set; } public override double ShiftCantErr { get; set; } public override int VScrollMax { get; set; }
            public override double Q_Min { get; set; } public override double Q_Max { get; set; } public override double H_Min { get; set; }
            public override double H_Max { get; set; } public override double C_Min { get; set; } public override double C_Max { get; set; }
            public override double Q_Grid { get; set; } public override double H_Grid { get; set; } public override double C_Grid { get; set; }
            public override bool ShowNames { get; set; } public override bool ShowStations { get; set; } public override bool ShowLines { get; set; }
            public override bool ShowHzGrid { get; set; } public override bool ShowVGrid { get; set; } public override bool ShowCursorLine { get; set; }
            public override bool ShowToolTipInfoMeaPoints { get; set; } public override bool ShowToolTipInfoRampPoints { get; set; } public override bool ShowMainPoints { get; set; }
            public override bool ShowPointsAlways { get; set; } public override bool ShowCodes { get; set; } public override bool Q_Auto { get; set; }
            public override bool H_Auto { get; set; } public override bool C_Auto { get; set; } public override EditMode EditMode { get; set; }
            public override TampingType TampingType { get; set; } public override double MinLift { get; set; } public override double MaxLift { get; set; }
            public override double MaxShift { get; set; } public override double MaxRestLift { get; set; } public override IUndoContainer UndoContainer { get; }
            public override SplineTrack MeasTrack { get; set; } public override List<TampPoint> MastPointList { get; } public override List<RampPoint> GetRampPointList(RampPointType type) => throw new NotSupportedException();
            public override void ClearRampPoints() => throw new NotSupportedException(); public override void ClearRampPoints(RampPointType type) => throw new NotSupportedException();
        }

        /// <summary>
        /// Init keeps only the name, chainage, DqMeas and Deleted flag; every other property stays
        /// at its default.
        /// </summary>
        private class MemPoint : TampPoint
        {
            private MemProject project;
            public override string Name { get; set; }
            public override double Chainage { get; set; }
            public override double DqMeas { get; set; }
            public override bool Deleted { get; set; }
            /// <summary>
            /// Delete uses the project set in Init, so it needs Init to have run on this point
            /// first.
            /// </summary>
            public override void Delete() { project.Points.Remove(this); }
            public override void Init(CylenixTampProject parent, string name, string code, double refChainage, double globalChainage, double deltaCant,
                double refDqRaw, double refDhRaw, double inputDqMeas, double inputDhMeas, double outputDqRamp, double outputDhRamp, double gauge,
                Side refSideHeight, Side refSideHor, VorsysPointType pointType, AlneLor.Data.Basic.Origin origin, DateTime timestamp, bool deleted)
            {
                // The cast means Init accepts only a MemProject parent; any other project type
                // throws InvalidCastException.
                project = (MemProject)parent;
                Name = name;
                // refChainage becomes the chainage and globalChainage is dropped; Project passes
                // the same number for both anyway.
                Chainage = refChainage;
                DqMeas = inputDqMeas;
                Deleted = deleted;
                // Points created by the merger or import through CreateTampPoint reach their
                // destination project only through this step in Init.
                project.Points.Add(this);
            }
            public override string Code { get; set; } public override double GlobalChainage { get; set; } public override double DCant { get; set; }
            public override double DqRaw { get; set; } public override double DhRaw { get; set; } public override double DhMeas { get; set; }
            public override double DqRamp { get; set; } public override double DhRamp { get; set; } public override double Gauge { get; set; }
            public override AlneLor.VorsysPointType PointType { get; set; } public override AlneLor.Side HeightRefSide { get; set; } public override AlneLor.Side HorRefSide { get; set; }
            public override int dqTemp { get; set; } public override int dhTemp { get; set; } public override bool Selected { get; set; }
            public override AlneLor.Undo.IUndoContainer UndoContainer { get; } public override AlneLor.Data.Basic.Origin Origin { get; } public override DateTime Timestamp { get; }
        }

        /// <summary>
        /// Every project made by CreateCylenixTampProject goes into Projects, the same list
        /// CylenixTampProjects returns, so the import test can find the copy it made.
        /// </summary>
        private class MemTampData : CylenixTampData
        {
            public readonly List<CylenixTampProject> Projects = new List<CylenixTampProject>();
            /// <summary>
            /// The new point belongs to no project until its Init is called.
            /// </summary>
            public override TampPoint CreateTampPoint() { return new MemPoint(); }
            public override CylenixTampProject CreateCylenixTampProject() { var p = new MemProject(); Projects.Add(p); return p; }
            public override RampPoint CreateRampPoint() => throw new NotSupportedException();
            public override List<CylenixTampProject> CylenixTampProjects => Projects;
        }

        /// <summary>
        /// Project settings that hold no keys and remember what they were initialised from.
        /// </summary>
        private class MemSettings : Settings
        {
            /// <summary>
            /// Holds the argument of the last Init call, so the import test can check which
            /// settings object the destination was initialised from.
            /// </summary>
            public Settings From;
            public override void Init(Settings settings) { From = settings; }
            /// <summary>
            /// Every numeric lookup reports the key as absent with value 0 instead of throwing.
            /// </summary>
            public override bool TryGetSetting(string key, out double value) { value = 0; return false; }
            public override string Version { get; } public override ProjectType ProjectType { get; set; } public override string CreationVersion { get; }
            public override string CreationRevision { get; } public override string CreationDate { get; } public override string CreationGuid { get; }
            public override BasicProjectSettings BasicProjectSettings { get; set; } public override List<KeyValuePair<string, string>> Records { get; }
            public override bool Contains(string key) => throw new NotSupportedException();
            public override string GetSetting(string key) => throw new NotSupportedException();
            public override bool SetSetting(string key, string value) => throw new NotSupportedException();
            public override bool SetSetting(string key, int value) => throw new NotSupportedException();
            public override bool SetSetting(string key, double value) => throw new NotSupportedException();
            public override bool SetSetting(string key, double value, int roundValue) => throw new NotSupportedException();
            public override void DeleteSetting(string key) => throw new NotSupportedException();
            public override bool TryGetSetting(string key, out string value) => throw new NotSupportedException();
            public override bool TryGetSetting(string key, out int value) => throw new NotSupportedException();
            public override bool TryGetSetting(string key, int roundVal, out double value) => throw new NotSupportedException();
        }

        /// <summary>
        /// A project factory (no database can be opened: the schema statements are hidden) whose sections
        /// are the in-memory ones.
        /// </summary>
        private static DataFactory Factory(MemTampData tampData, Settings settings = null)
        {
            // GetUninitializedObject makes a SqLiteProvider without running its constructor, so no
            // connection is opened and every field stays null until Set fills the three sections;
            // settings stays null when omitted, as in the merge test.
            var df = (DataFactory)FormatterServices.GetUninitializedObject(typeof(SqLiteProvider));
            // These names must match private instance fields of DataFactory: for an unknown name
            // GetField returns null and the following SetValue throws NullReferenceException.
            Set(df, "m_CylenixTampData", tampData);
            Set(df, "m_GeoData", new MemGeoData());
            Set(df, "m_SettingData", settings);
            return df;
        }

        private static void Set(DataFactory df, string field, object value)
        {
            // The lookup goes through typeof(DataFactory), not the runtime type SqLiteProvider, so
            // the named fields are found on DataFactory itself.
            typeof(DataFactory).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).SetValue(df, value);
        }

        private static string Points(MemProject project)
        {
            // Each point prints as name@chainage:dq, and the parts are sorted ordinally, e.g. the
            // points B at 20 with dq 2 and A at 10 with dq 1 give "A@10:1 B@20:2". Points flagged
            // Deleted but still in the list are printed too.
            return string.Join(" ", project.Points.Select(p => p.Name + "@" + p.Chainage + ":" + p.DqMeas).OrderBy(s => s, StringComparer.Ordinal));
        }

        /// <summary>
        /// Each tuple becomes a MemPoint whose Init adds it to the project, with the chainage used
        /// as both reference and global chainage, dq as the measured lateral value, gauge 1.435 and
        /// type TOPO.
        /// </summary>
        private static MemProject Project(params (string name, double chainage, double dq, bool deleted)[] points)
        {
            var project = new MemProject();
            foreach (var p in points)
                new MemPoint().Init(project, p.name, "", p.chainage, p.chainage, 0, 0, 0, p.dq, 0, 0, 0, 1.435, Side.LEFT, Side.LEFT,
                    VorsysPointType.TOPO, null, DateTime.MinValue, p.deleted);
            return project;
        }

        /// <summary>
        /// The destination holds A at 10 and B at 20; the source holds X at 10, B at 30 and a
        /// deleted D at 40. D appears in no expected result. By the expected strings: APPENDALL
        /// keeps all four valid points. OVERWRITEOLD drops A, whose chainage equals X's. APPENDNEW
        /// keeps A and skips X. CLEAROLD leaves only the source's valid points. REPLACEBYNAME swaps
        /// B at 20 for B at 30 and keeps both A and X.
        /// </summary>
        [Theory]
        [InlineData(TampDataAppendMode.APPENDALL, "A@10:1 B@20:2 B@30:6 X@10:5")]
        [InlineData(TampDataAppendMode.OVERWRITEOLD, "B@20:2 B@30:6 X@10:5")]
        [InlineData(TampDataAppendMode.APPENDNEW, "A@10:1 B@20:2 B@30:6")]
        [InlineData(TampDataAppendMode.CLEAROLD, "B@30:6 X@10:5")]
        [InlineData(TampDataAppendMode.REPLACEBYNAME, "A@10:1 B@30:6 X@10:5")]
        public void MergeAppendsReplacesOrSkipsByMode(TampDataAppendMode mode, string expected)
        {
            // No settings are given: the merger gets only the in-memory tamp and geo sections.
            DataFactory df = Factory(new MemTampData());
            MemProject to = Project(("A", 10, 1, false), ("B", 20, 2, false));
            MemProject from = Project(("X", 10, 5, false), ("B", 30, 6, false), ("D", 40, 7, true));

            // The merge changes to in place; from is only the source.
            new Merger(df).Merge(to, from, mode);

            // Comparing through Points makes the test independent of where the merger inserted
            // points.
            Assert.Equal(expected, Points(to));
        }

        [Fact]
        public void ImportCopiesEveryProjectWithItsValidPointsAndTheSettingsTheDestinationLacks()
        {
            // The deleted point D must not reach the copy.
            MemProject source = Project(("A", 10, 1, false), ("B", 20, 2, false), ("D", 40, 7, true));
            source.Name = "Line 1";
            var fromData = new MemTampData();
            fromData.Projects.Add(source);
            var fromSettings = new MemSettings();
            var toData = new MemTampData();
            var toSettings = new MemSettings();

            // The source and destination factories each hold their own data and settings, and
            // Import(false) must report success.
            Assert.True(new ImportTampData(Factory(fromData, fromSettings), Factory(toData, toSettings)).Import(false));

            // Assert.Single requires exactly one project created in the destination; the cast
            // holds because MemTampData creates only MemProject instances.
            MemProject copy = (MemProject)Assert.Single(toData.Projects);
            Assert.Equal("Line 1", copy.Name);
            Assert.Equal("A@10:1 B@20:2", Points(copy));
            // Assert.Same requires the destination settings to be initialised with the source
            // settings object itself, not a new one.
            Assert.Same(fromSettings, toSettings.From);
        }
    }
}
