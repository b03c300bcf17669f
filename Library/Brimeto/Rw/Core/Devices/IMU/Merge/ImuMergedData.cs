using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Brimeto.Rw.Core.Devices.IMU.Merge.Connection;
using Brimeto.Rw.Core.Devices.IMU.Processing;
using Brimeto.Rw.Core.Projections;
using Brimeto.Rw.Core.Track;

namespace Brimeto.Rw.Core.Devices.IMU.Merge
{
	#pragma warning disable CA1708

	/// <summary>
	/// This class contains the result of merging a collection of processed IMU data: the connected segments,
	/// the connections between them and the left overs that could not be connected.
	/// </summary>
	public class ImuMergedData
	{
		private readonly ImuDataSegment[] connectedSegments;
		private readonly ImuDataSegment[] unconnectedSegments;
		private readonly ImuMergeSettings mergeSettings;
		private readonly IImuMergeStrategy mergeStrategy;
		private readonly bool allConnected;

		/// <summary>
		/// Create merged data by using defaults for Settings and Strategy.
		/// </summary>
		/// <param name="results">The results of the processed data. The collection has to be preordered (recommended).</param>
		public static ImuMergedData Create(IEnumerable<IImuProcessingResult> results)
		{
			var settings = ImuMergeSettings.Default;
			var strategy = ImuMergeStrategy.Default;

			return Create(results, settings, strategy, false);
		}

		/// <summary>
		/// Create merged data by specifying both the settings and the strategy
		/// </summary>
		/// <param name="results">The results of the processed data. The collection has to be preordered (recommended).</param>
		/// <param name="settings">Settings to use when merging.</param>
		/// <param name="strategy">Strategy used to merge.</param>
		public static ImuMergedData Create(IEnumerable<IImuProcessingResult> results, ImuMergeSettings settings, IImuMergeStrategy strategy)
		{
			return Create(results, settings, strategy, false);
		}

		/// <summary>
		/// Create merged data by specifying both the settings and the strategy
		/// </summary>
		/// <param name="results">The results of the processed data. The collection has to be preordered (recommended).</param>
		/// <param name="settings">Settings to use when merging.</param>
		/// <param name="strategy">Strategy used to merge.</param>
		/// <param name="reverseFirstTrack">This will reverse the first track before the other tracks are connected to it.</param>
		public static ImuMergedData Create(IEnumerable<IImuProcessingResult> results, ImuMergeSettings settings, IImuMergeStrategy strategy, bool reverseFirstTrack)
		{
			if (results == null)
				throw new ArgumentNullException();

			var resultsTS = new List<ImuDataSegment>();
			foreach (var r in results)
			{
				if (r.ReferencePoints == null)
					throw new ArgumentException("no reference point within result");
				if (r.MeasuredPoints.Length < 2)
					throw new InvalidDataException("Not enough measured points within result! Try to reprocess all data.");

				var track = r.IMUTrack;
				if (track.FixedSide != Side.Left)
					throw new ArgumentException("all processing results should be left side fixed (currently: " + track.FixedSide.ToString() + "). Is data corrupt?");

				resultsTS.Add(new ImuDataSegment(r));
			}

			// The check runs after the loop, so an input with one result still fails only after it
			// has been validated.
			if (resultsTS.Count < 2)
				throw new ArgumentException("only 1 processing result does not make sense for merging");

			// Counting distinct values rejects mixed inputs: two results with cant 0 and one with
			// cant 5 give a count of 2 and throw.
			int subsequentMergeFactorDifferences = resultsTS.Select(a => a.Data.IMUTrack.BaseCant).Distinct().Count();
			int subsequentGaugeDifferences = resultsTS.Select(a => a.Data.IMUTrack.ReferenceGauge).Distinct().Count();
			if (subsequentMergeFactorDifferences > 1 || subsequentGaugeDifferences > 1)
				throw new ArgumentException("all processing results should have same cant and gauge");

			// Reversal is set before connecting, so the seed segment keeps this orientation for
			// the whole chain.
			if (reverseFirstTrack)
				resultsTS[0].IsReversed = true;

			var connected = Connect(resultsTS, settings);

			return new ImuMergedData(connected, resultsTS, settings, strategy);
		}

		#region Sort & Connect

		/// <summary>
		/// Takes the first input segment as the seed and grows the chain at both ends until a full
		/// pass over the remaining segments joins nothing. Whatever stays in the list becomes the
		/// left overs.
		/// </summary>
		private static List<ImuDataSegment> Connect(List<ImuDataSegment> unconnected, ImuMergeSettings settings)
		{
			var connected = new List<ImuDataSegment> { unconnected[0] };
			unconnected.RemoveAt(0);

			while (unconnected.Count > 0)
			{
				var connectionSuccessful = TakeAndAssemble(connected, unconnected, settings);

				if (connectionSuccessful)
					continue;

				// no part put into connected
				break;
			}

			return connected;
		}

		/// <summary>
		/// Tries each unconnected segment in list order, in four fixed variants: forward then
		/// reversed in front of the chain start, then reversed then forward behind the chain end.
		/// The first valid connection wins, so input order decides which segment joins first.
		/// </summary>
		private static bool TakeAndAssemble(List<ImuDataSegment> connected, List<ImuDataSegment> unconnected, ImuMergeSettings settings)
		{
			// go through all unconnected results
			var start = connected[0];
			var end = connected.Last();

			foreach (var unconnectedSegment in unconnected)
			{
				// The alias shares the instance with the list entry, so each IsReversed change
				// below also changes the stored segment; a segment keeps whichever orientation
				// produced its valid connection.
				var unconnectedSegmentReversed = unconnectedSegment;

				unconnectedSegmentReversed.IsReversed = false;
				// A segment joined at the front gets the connection stored on itself, because the
				// connection always belongs to the preceding segment.
				var conBS = unconnectedSegmentReversed.BuildConnection(start, settings); // ┐
				if (conBS.IsValid) // └── assemble order: BS
				{
					unconnectedSegmentReversed.Connection = conBS;
					SaveRemove(connected, unconnected, unconnectedSegmentReversed);
					return true;
				}

				unconnectedSegmentReversed.IsReversed = true;
				conBS = unconnectedSegmentReversed.BuildConnection(start, settings); // ┐
				if (conBS.IsValid) // └── assemble order ES
				{
					unconnectedSegmentReversed.Connection = conBS;
					SaveRemove(connected, unconnected, unconnectedSegmentReversed);
					return true;
				}

				unconnectedSegmentReversed.IsReversed = true;
				var conAE = end.BuildConnection(unconnectedSegmentReversed, settings); // ┐
				if (conAE.IsValid) // └── assemble order AS
				{
					// Joining at the back overwrites the connection of the current last segment,
					// which was null or unused until now.
					end.Connection = conAE;
					SaveInsert(connected, unconnected, unconnectedSegmentReversed);
					return true;
				}

				unconnectedSegmentReversed.IsReversed = false;
				conAE = end.BuildConnection(unconnectedSegmentReversed, settings); // ┐
				if (conAE.IsValid) // └── assemble order BE
				{
					end.Connection = conAE;
					SaveInsert(connected, unconnected, unconnectedSegmentReversed);
					return true;
				}
			}

			return false;
		}

		private static void SaveRemove(List<ImuDataSegment> connected, List<ImuDataSegment> unconnected, ImuDataSegment toRemove)
		{
			if (!unconnected.Remove(toRemove))
				throw new InvalidOperationException("can't remove unconnected result from list, because: " + toRemove);

			connected.Insert(0, toRemove);
		}

		private static void SaveInsert(List<ImuDataSegment> connected, List<ImuDataSegment> unconnected, ImuDataSegment toInsert)
		{
			if (!unconnected.Remove(toInsert))
				throw new InvalidOperationException("can't remove unconnected result from list, because: " + toInsert);

			connected.Add(toInsert);
		}

		#endregion

		/// <summary>
		/// Receives the list emptied by Connect, so unconnectedSegments holds only the segments that could not be
		/// joined and validity means that list is empty.
		/// </summary>
		private ImuMergedData(List<ImuDataSegment> connected, List<ImuDataSegment> unconnected, ImuMergeSettings settings, IImuMergeStrategy strategy)
		{
			connectedSegments = connected.ToArray();
			unconnectedSegments = unconnected.ToArray();
			mergeSettings = settings;
			mergeStrategy = strategy;
			allConnected = unconnected.Count == 0;
		}

		/// <summary>
		/// Resulting settings (from input).
		/// </summary>
		public ImuMergeSettings Settings
		{
			get { return mergeSettings; }
		}

		/// <summary>
		/// Resulting strategy (from input).
		/// </summary>
		public IImuMergeStrategy Strategy
		{
			get { return mergeStrategy; }
		}

		/// <summary>
		/// Results will be true if no result has been left as connection failed and no <see cref="ArgumentException"/> nor <see cref="InvalidOperationException"/> has been thrown.
		/// </summary>
		public bool IsValid
		{
			get { return allConnected; }
		}

		/// <summary>
		/// These results will be causing their track parts to be merged. In case of <see cref="IsValid"/> is true, this will contain all input results.
		/// </summary>
		public IEnumerable<IImuProcessingResult> ConnectedResults
		{
			get { return connectedSegments.Select(a => a.Data); }
		}

		/// <summary>
		/// Start point number of the merged track.
		/// </summary>
		public string StartPointNumber
		{
			get { return connectedSegments[0].StartPtNo; }
		}

		/// <summary>
		/// End point number of the merged track.
		/// </summary>
		public string EndPointNumber
		{
			get { return connectedSegments.Last().EndPtNo; }
		}

		/// <summary>
		/// Contains used connections between the connected segments. Can contain 0 entries as each segment stores its connection.
		/// </summary>
		public IEnumerable<ImuDataConnection> Connections
		{
			// Segments without a stored connection, normally the last one in the chain, are
			// skipped, so there are at most count minus one entries.
			get { return connectedSegments.Select(a => a.Connection).Where(a => a != null); }
		}

		/// <summary>
		/// All results not causing plan track parts to merge. UI should lead user to deal with them in the end as this is unexpected behaviour. (UNCONNECTED PARTS)
		/// </summary>
		public IEnumerable<IImuProcessingResult> LeftOverResults
		{
			get { return unconnectedSegments.Select(a => a.Data); }
		}

		/// <summary>
		/// If there are no left over results, then this will return null. Otherwise it will return the best connection the algorithm has found. (UNCONNECTED PARTS)
		/// </summary>
		public ImuDataConnection BestLeftOverConnection
		{
			get
			{
				if (unconnectedSegments.Length == 0)
					return null;

				// Only left overs against connected segments are considered here, without the
				// reverted pass against other left overs used by FindBestConnection.
				const bool nonReverted = false;
				return GetBestConnection(unconnectedSegments, connectedSegments, nonReverted, Settings);
			}
		}

		/// <summary>
		/// Result of merging all input BSpline tracks with the strategy.
		/// </summary>
		public BSplineTrack GetMergedTrack()
		{
			return Strategy.Merge(connectedSegments, Settings);
		}

		/// <summary>
		/// If <see cref="IsValid"/> is false, there are left overs. Here the potentially best connection for a left over is provided. If the left over is given the 3d-offset and angle of the potentially best connection ist provided.
		/// </summary>
		/// <param name="leftOver">The left over that should have not been merged.</param>
		/// <returns>Calculation result for the potentially best connection theoretically reachable with the input result.</returns>
		public ImuDataConnectionQuality GetLeftOverConnectionErrorFor(IImuProcessingResult leftOver)
		{
			return GetLeftOverConnectionErrorFor(leftOver, out _, out _);
		}

		/// <summary>
		/// If <see cref="IsValid"/> is false, there are left overs. Here the potentially best connection for a left over is provided. If the left over is given the 3d-offset and angle of the potentially best connection ist provided.
		/// </summary>
		/// <param name="leftOver">The left over that should have not been merged.</param>
		/// <param name="offset">The 3d-offset of the potentially best connection.</param>
		/// <param name="directionAngle">The direction angle of the potentially best connection.</param>
		/// <returns>Calculation result for the potentially best connection theoretically reachable with the input result.</returns>
		public ImuDataConnectionQuality GetLeftOverConnectionErrorFor(IImuProcessingResult leftOver, out CoordinateOffset3D offset, out double directionAngle)
		{
			if (leftOver == null)
				throw new ArgumentNullException("leftOver");

			// Matching is by reference on the processing result, so an equal but distinct instance
			// is rejected.
			var unconnected = unconnectedSegments.FirstOrDefault(a => a.Data == leftOver);
			if (unconnected == null)
				throw new ArgumentException("given result is not a potential candidate to connect");

			var potentiallyBestConnection = FindBestConnection(unconnected, unconnectedSegments, connectedSegments, Settings);
			offset = potentiallyBestConnection.Offset;
			directionAngle = potentiallyBestConnection.DirectionAngle;

			// A valid best connection means the left over could join, which the merge did not do
			// because the connection point was already taken.
			if (potentiallyBestConnection.IsValid)
				return ImuDataConnectionQuality.ConnectionAlreadyUsed;

			return potentiallyBestConnection.Quality;
		}

		/// <summary>
		/// Convinient method to get all intermediate result in a string.
		/// </summary>
		public override string ToString()
		{
			if (IsValid)
			{
				var resultsInString = string.Join(", ", connectedSegments.Select(a => a.ToString()).ToArray());
				return "[SUCCESS: Connected results " + resultsInString + "]";
			}

			// Not valid means unconnectedSegments is non-empty, so this property never returns null here.
			var bestLeftOver = BestLeftOverConnection;
			if (bestLeftOver.IsValid)
				return string.Format("[SUCCESS: whole merged track from {0} to {1} merged]",
					bestLeftOver.PointNumber1, bestLeftOver.PointNumber2);

			return string.Format("[ERROR: failed to connect {0}-{1} (problem: {2}, offset: {3}, angle: {4})]",
				bestLeftOver.PointNumber1,
				bestLeftOver.PointNumber2,
				bestLeftOver.Quality,
				bestLeftOver.Offset,
				bestLeftOver.DirectionAngle);
		}

		/// <summary>
		/// Compares the best join of this left over onto the chain with its best join onto the
		/// other left overs; the chain result wins ties since only a strictly smaller error
		/// replaces it.
		/// </summary>
		private static ImuDataConnection FindBestConnection(ImuDataSegment leftOver, ImuDataSegment[] unconnected, ImuDataSegment[] connected, ImuMergeSettings settings)
		{
			var connectionsWithUnconnected = new[] { leftOver };
			var unconnectedWithoutLeftOver = unconnected.Where(a => a != leftOver).ToArray();

			// With at least one connected segment, four candidates are produced per segment, so a
			// null here only happens if the chain is empty.
			var normalTryToConnect = GetBestConnection(connectionsWithUnconnected, connected, false, settings) ?? throw new InvalidProgramException("there must always be connections for left overs");
			var revertedTryToConnect = GetBestConnection(connectionsWithUnconnected, unconnectedWithoutLeftOver, true, settings);

			if (revertedTryToConnect != null && ConvertToError(revertedTryToConnect) < ConvertToError(normalTryToConnect))
				return revertedTryToConnect;

			return normalTryToConnect;
		}

		private static ImuDataConnection GetBestConnection(ImuDataSegment[] nonConnectedOrConnecting, ImuDataSegment[] preconnected, bool isReversed, ImuMergeSettings settings)
		{
			// Lowest offset error first; among equal errors the larger direction dot product, that
			// is the smaller direction difference, wins.
			return EnumerateConnections(nonConnectedOrConnecting, preconnected, isReversed, settings).OrderBy(a => ConvertToError(a)).ThenByDescending(a => a.DirectionDotProduct).FirstOrDefault();
		}

		/// <summary>
		/// Yields four candidates per pair: left over forward before and after the other segment,
		/// then reversed before and after. The reversal flag is reset to false afterwards, and the
		/// enumeration mutates the segments while it runs.
		/// </summary>
		private static IEnumerable<ImuDataConnection> EnumerateConnections(ImuDataSegment[] nonConnectedOrConnecting, ImuDataSegment[] preconnected, bool isReversed, ImuMergeSettings settings)
		{
			foreach (var nonConnecting in nonConnectedOrConnecting)
			{
				var quality = isReversed ? ImuDataConnectionQuality.PreXYZToNotPreXYZReverted : ImuDataConnectionQuality.PreXYZToNotPreXYZ;

				foreach (var connecting in preconnected)
				{
					nonConnecting.IsReversed = false;
					yield return GiveUnknownError(nonConnecting.BuildConnection(connecting, settings), quality);

					yield return GiveUnknownError(connecting.BuildConnection(nonConnecting, settings), quality);
					nonConnecting.IsReversed = true;
					yield return GiveUnknownError(nonConnecting.BuildConnection(connecting, settings), quality);

					yield return GiveUnknownError(connecting.BuildConnection(nonConnecting, settings), quality);
					nonConnecting.IsReversed = false;
				}
			}
		}

		/// <summary>
		/// Invalid connections keep their own failure quality; valid ones are labelled with the
		/// given quality so that callers can tell which search found them.
		/// </summary>
		private static ImuDataConnection GiveUnknownError(ImuDataConnection con, ImuDataConnectionQuality name)
		{
			if (con.IsValid)
				con.Quality = name;

			return con;
		}

		/// <summary>
		/// The error is the 3D offset length scaled by 1000 and truncated: an offset of (0.003,
		/// 0.004, 0) gives 5. Offsets below 0.001 all give 0, and their order then rests on the dot
		/// product.
		/// </summary>
		private static int ConvertToError(ImuDataConnection con)
		{
			var t = con.Offset;
			var h = t.Lateral;
			var n = t.Station;
			var z = t.Height;
			var directError = 1000 * Math.Sqrt(h * h + n * n + z * z);

			return (int)directError;
		}
	}

	#pragma warning restore CA1708
}
