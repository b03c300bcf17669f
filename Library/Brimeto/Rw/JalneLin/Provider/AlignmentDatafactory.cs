/*
 * Chooses and constructs the IAlignment implementation for a track type. The static
 * CreateAlignment reads its options from AlignmentFiles and AlignmentSettings. The instance
 * overloads take either only the track type, which gives default-constructed alignments, or the
 * full set of flags, file paths, curve type, offset limit, precamber records and height offsets.
 * In every entry point DBNorm, Manually and DB2020 share one path, Switzerland builds a
 * TransitionOverrideAlignment and Singapore a BearingAdjustedAlignment. Any other value, Unknown
 * included, throws NotSupportedException carrying the type's name, and only the static path can
 * yield a FinlandRailAlignment.
 */
using TortaDex;
using JalneLin;
using IxmeTix.Berechnung;
using System;
using System.Collections.Generic;
using Brimeto.Rw.Core.Track.Metadata.Generic.HeightOffset;
using Brimeto.Rw.JalneLin.Interfaces;

namespace Brimeto.Rw.JalneLin.Provider
{
    public class AlignmentDatafactory
    {
        /// <summary>
        /// Static method to create an IAlignment interface to a static alignment.
        /// </summary>
        /// <param name="files"></param>
        /// <param name="settings"></param>
        /// <returns></returns>
        public static IAlignment CreateAlignment(AlignmentFiles files, AlignmentSettings settings,
            List<IPrecamberRecord> precamber, TrackHeightOffsetMetadata heightOffsets)
        {
            // settings must not be null, because its TrackType is read before anything else. The
            // same settings, files, precamber and heightOffsets objects are passed unchanged to
            // whichever builder is chosen.
            switch (settings.TrackType)
            {
                case TrackType.DBNorm:
                case TrackType.Manually:
                case TrackType.DB2020:
                    {
                        return GetTortaDexAlignment(files, settings, precamber, heightOffsets);
                    }
                case TrackType.Switzerland:
                    {
                        return GetSwitzerlandAlignment(files, settings, precamber, heightOffsets);
                    }
                case TrackType.Singapore:
                    {
                        return GetSingaporeAlignment(files, settings, precamber, heightOffsets);
                    }
                // Unknown is listed with default so it fails the same way as a value not in the
                // switch; the exception message is the enum's name, e.g. "Unknown".
                case TrackType.Unknown:
                default:
                    throw new NotSupportedException(settings.TrackType.ToString());
            }
        }

        /// <summary>
        /// Covers DBNorm, Manually and DB2020 when called with settings objects; the Finland
        /// variant is chosen only by whether FinnlandRailHeightOffset holds a number.
        /// </summary>
        private static IAlignment GetTortaDexAlignment(AlignmentFiles files, AlignmentSettings settings, 
            List<IPrecamberRecord> precamber, TrackHeightOffsetMetadata heightOffsets)
        {
            // NaN acts as the off marker: any real value, zero included, selects
            // FinlandRailAlignment, so a setting of 0.0 still changes the constructed type.
            if (!double.IsNaN(settings.FinnlandRailHeightOffset))
            {
                return new FinlandRailAlignment(files, settings, precamber, heightOffsets);
            }
            // HeightOffsetAlignment receives the container objects themselves, unlike the
            // Switzerland and Singapore builders, which unpack them into single arguments.
            return new HeightOffsetAlignment(files, settings, precamber, heightOffsets);
        }

        private static IAlignment GetSwitzerlandAlignment(AlignmentFiles files, AlignmentSettings settings, 
            List<IPrecamberRecord> precamber, TrackHeightOffsetMetadata heightOffsets)
        {
            // Arguments alternate between settings and files in the same positional order as the
            // instance overloads' flags: IndirectCalculation for indBerKmtr,
            // VerticalRefersToChainage for gradBezugZuKmtr, PerpendicularToGradient for
            // berSenkGrad, CantRefersToChainage for ueBezugZuKmtr, PerpendicularToCant for
            // berSenkZurUe and GaugeExtensionRefersToChainage for gaugeExtZuKmtr. Swapping two
            // bools would still compile without complaint.
            return new TransitionOverrideAlignment(
                settings.IndirectCalculation,
                    files.VerticalRefersToChainage,
                    settings.PerpendicularToGradient,
                    files.CantRefersToChainage,
                    settings.PerpendicularToCant,
                    files.GaugeExtensionRefersToChainage,
                    files.HorizontalFile,
                    files.ChainageFile,
                    files.VerticalFile,
                    files.CantFile,
                    files.GaugeExtensionFile,
                    settings.VerticalCurveType,
                    settings.MaxOffsetValue,
                precamber, heightOffsets);
        }

        private static IAlignment GetSingaporeAlignment(AlignmentFiles files, AlignmentSettings settings, 
            List<IPrecamberRecord> precamber, TrackHeightOffsetMetadata heightOffsets)
        {
            // Unpacks files and settings exactly as GetSwitzerlandAlignment does; only the
            // constructed type differs.
            return new BearingAdjustedAlignment(
                settings.IndirectCalculation,
                    files.VerticalRefersToChainage,
                    settings.PerpendicularToGradient,
                    files.CantRefersToChainage,
                    settings.PerpendicularToCant,
                    files.GaugeExtensionRefersToChainage,
                    files.HorizontalFile,
                    files.ChainageFile,
                    files.VerticalFile,
                    files.CantFile,
                    files.GaugeExtensionFile,
                    settings.VerticalCurveType,
                    settings.MaxOffsetValue,
                precamber, heightOffsets);
        }

        /// <summary>
        /// Builds alignments with no files loaded, using each type's parameterless constructor. The
        /// TortaDex group gets an AlignmentCalculator here, not the HeightOffsetAlignment that the
        /// other overloads create.
        /// </summary>
        public IAlignment CreateAlignment(TrackType aligCalcMethod)
        {
            switch (aligCalcMethod)
            {
                case (TrackType.DBNorm):
                case (TrackType.Manually):
                case (TrackType.DB2020):
                    return this.CreateTortaDexAlignment();
                case (TrackType.Singapore):
                    return this.CreateSingaporeAlignment();
                case (TrackType.Switzerland):
                    return this.CreateSwitzerlandAlignment();
                // Unknown falls through to here as well, so it throws like any unlisted value.
                default:
                    throw new NotSupportedException(aligCalcMethod.ToString());
            }
            
        }
        /// <summary>
        /// Full-parameter counterpart to the static CreateAlignment: the caller supplies each flag
        /// and path directly, and each one is forwarded in unchanged order to the matching
        /// Create*Alignment method. The Finland rail variant cannot be reached from this overload.
        /// </summary>
        public IAlignment CreateAlignment(TrackType aligCalcMethod,
                                        bool indBerKmtr, bool gradBezugZuKmtr, bool berSenkGrad,
                                        bool ueBezugZuKmtr, bool berSenkZurUe, bool gaugeExtZuKmtr,
                                        string horAlignmentFile, string horAlignmentKmFile, string vertAlignmentFile,
                                        string cantAlignmentFile, string gaugeExtFile,
                                        VerticalCurveType verticalCurveTyp, double maxOffsetValue, List<IPrecamberRecord> precamber, TrackHeightOffsetMetadata heightOffsets)
        {
            switch (aligCalcMethod)
            {
                case TrackType.DBNorm:
                case TrackType.Manually:
                case TrackType.DB2020:
                    {
                        return CreateTortaDexAlignment(indBerKmtr, gradBezugZuKmtr, berSenkGrad, ueBezugZuKmtr, berSenkZurUe, gaugeExtZuKmtr, horAlignmentFile,
                            horAlignmentKmFile, vertAlignmentFile, cantAlignmentFile, gaugeExtFile, verticalCurveTyp,
                            maxOffsetValue, precamber, heightOffsets);
                    }
                case TrackType.Singapore:
                    {
                        return CreateSingaporeAlignment(indBerKmtr, gradBezugZuKmtr, berSenkGrad, ueBezugZuKmtr,
                            berSenkZurUe, gaugeExtZuKmtr, horAlignmentFile, horAlignmentKmFile, vertAlignmentFile, cantAlignmentFile,
                            gaugeExtFile, verticalCurveTyp, maxOffsetValue, precamber, heightOffsets);
                    }
                case TrackType.Switzerland:
                    {
                        return CreateSwitzerlandAlignment(indBerKmtr, gradBezugZuKmtr, berSenkGrad, ueBezugZuKmtr,
                            berSenkZurUe, gaugeExtZuKmtr, horAlignmentFile, horAlignmentKmFile, vertAlignmentFile,
                            cantAlignmentFile, gaugeExtFile, verticalCurveTyp, maxOffsetValue, precamber, heightOffsets);
                    }
                default:
                    throw new NotSupportedException(aligCalcMethod.ToString());
            }
        }

        /// <summary>
        /// Returns an AlignmentCalculator, the only place in this factory where that type is
        /// created; callers of CreateAlignment(TrackType) get it for DBNorm, Manually and DB2020.
        /// </summary>
        public IAlignment CreateTortaDexAlignment()
        {
            return new AlignmentCalculator();
        }

        /// <summary>
        /// Always produces a HeightOffsetAlignment, regardless of any Finland rail offset, since no
        /// such value is among the parameters.
        /// </summary>
        public IAlignment CreateTortaDexAlignment(bool indBerKmtr, bool gradBezugZuKmtr, bool berSenkGrad,
                                    bool ueBezugZuKmtr, bool berSenkZurUe, bool gaugeExtZuKmtr,
                                    string horAlignmentFile, string horAlignmentKmFile, string vertAlignmentFile,
                                    string cantAlignmentFile, string gaugeExtFile,
                                    VerticalCurveType verticalCurveTyp, double maxOffsetValue, List<IPrecamberRecord> precamber, TrackHeightOffsetMetadata heightOffsets)
        {
            return new HeightOffsetAlignment(indBerKmtr, gradBezugZuKmtr,
                                    berSenkGrad, ueBezugZuKmtr, berSenkZurUe, gaugeExtZuKmtr, horAlignmentFile,
                                    horAlignmentKmFile, vertAlignmentFile, cantAlignmentFile, gaugeExtFile,
                                    verticalCurveTyp, maxOffsetValue, precamber, heightOffsets);
        }

        /// <summary>
        /// Returns a default-constructed BearingAdjustedAlignment for the Singapore type; it is
        /// used by CreateAlignment(TrackType).
        /// </summary>
        public IAlignment CreateSingaporeAlignment()
        {
            return new BearingAdjustedAlignment();
        }
        public IAlignment CreateSingaporeAlignment(bool indBerKmtr, bool gradBezugZuKmtr, bool berSenkGrad,
                                    bool ueBezugZuKmtr, bool berSenkZurUe, bool gaugeExtZuKmtr,
                                    string horAlignmentFile, string horAlignmentKmFile, string vertAlignmentFile, string cantAlignmentFile,
                                    string gaugeExtFile, VerticalCurveType verticalCurveTyp, double maxOffsetValue, List<IPrecamberRecord> precamber, TrackHeightOffsetMetadata heightOffsets)
        {
            // Argument order matches CreateTortaDexAlignment; only the constructed type differs.
            return new BearingAdjustedAlignment(indBerKmtr, gradBezugZuKmtr, berSenkGrad, ueBezugZuKmtr,
                                    berSenkZurUe, gaugeExtZuKmtr, horAlignmentFile, horAlignmentKmFile, vertAlignmentFile, cantAlignmentFile,
                                    gaugeExtFile, verticalCurveTyp, maxOffsetValue, precamber, heightOffsets);
        }
        /// <summary>
        /// Returns a default-constructed TransitionOverrideAlignment for the Switzerland type; it
        /// is used by CreateAlignment(TrackType).
        /// </summary>
        public IAlignment CreateSwitzerlandAlignment()
        {
            return new TransitionOverrideAlignment();
        }
        /// <summary>
        /// Forwards its fifteen parameters to TransitionOverrideAlignment in the order they arrive,
        /// the same order the TortaDex and Singapore builders use.
        /// </summary>
        public IAlignment CreateSwitzerlandAlignment(bool indBerKmtr, bool gradBezugZuKmtr, bool berSenkGrad,
                                                    bool ueBezugZuKmtr, bool berSenkZurUe, bool gaugeExtZuKmtr,
                                                    string horAlignmentFile, string horAlignmentKmFile, string vertAlignmentFile, string cantAlignmentFile,
                                                    string gaugeExtFile, VerticalCurveType verticalCurveTyp, double maxOffsetValue, List<IPrecamberRecord> precamber, TrackHeightOffsetMetadata heightOffsets)
        {
            return new TransitionOverrideAlignment(indBerKmtr, gradBezugZuKmtr, berSenkGrad, ueBezugZuKmtr,
                                    berSenkZurUe, gaugeExtZuKmtr, horAlignmentFile, horAlignmentKmFile, vertAlignmentFile, cantAlignmentFile,
                                    gaugeExtFile, verticalCurveTyp, maxOffsetValue, precamber, heightOffsets);
        }

    }

}
