using System;
using Brimeto.Rw.Core.Track.Geometry;

namespace Brimeto.Rw.Core.ClearanceProfiles.Dynamic.Composition.Model
{
    /// <summary>
    ///     A sequence of <see cref="Wagon"/>s. The order of wagons in this collection equals the driving order
    ///     of a train. Therefore, the <see cref="Wagon.Preceding"/> must be the left-hand neighbor of the wagon and the
    ///     <see cref="Wagon.Succeeding"/> must be the right-hand neighbor. This also means that a train is driving from left to right.
    /// </summary>
    public sealed class WagonComposition
    {
        /// <summary>
        /// Tolerance, in chainage units, by which a wagon's axles may reach past either end of the
        /// track and still count as placeable. For example, with LocalBeginStation 0 an axle at
        /// -0.25 is accepted and one at -0.26 is not. The same value is used for the visibility,
        /// pull and push checks.
        /// </summary>
        private const double Aggressiveness = 0.25;

        private readonly bool drivingRight;
        private readonly double offsetToSimulationChainage;
        private readonly string name;
        private readonly Wagon[] wagons;
        private readonly WagonStatus[] status;
        private readonly double length;
        private readonly bool isValid;

        /// <summary>
        ///     Initializes a <see cref="WagonComposition"/> by the given collection of wagons and its name.
        /// </summary>
        /// <param name="wagons">The collection of wagons to initialize this wagon composition with. May not be <see langword="null"/>.</param>
        /// <param name="name">The name of the wagon composition, may be <see langword="null"/>.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="wagons"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentException">Thrown if the <paramref name="wagons"/> collection is empty or contains <see langword="null"/> values.</exception>
        public WagonComposition(Wagon[] wagons, string name = null)
        {
            if (wagons == null)
                throw new ArgumentNullException();

            int numWagons = wagons.Length;

            if (numWagons == 0)
                throw new ArgumentException(CoreResources.WagonCompositionMustContainNonNullWagonModels);

            this.name = name;
            // The length is a sum over all wagons and validity is an AND over every neighbour
            // check, so both start from their neutral values.
            this.length = 0;
            this.isValid = true;

            for (int n = 0; n < numWagons; n++)
            {
                var curr = wagons[n] ?? throw new ArgumentException(string.Format(CoreResources.WagonCompositionMustContainNonNullWagonModelsFormat, n));

                length += curr.Length;

                // The outer ends have no neighbour, so the first wagon is checked against a null
                // predecessor and the last against a null successor. A single wagon is checked
                // against null on both sides.
                var prev = (n == 0) ? null : wagons[n - 1];
                var next = (n == numWagons - 1) ? null : wagons[n + 1];

                isValid &= curr.IsValidSuccessorFor(prev);
                isValid &= curr.IsValidPredecessorFor(next);
            }

            // Only the reference is stored, so later changes by the caller to the array are
            // visible here. Status entries share indices with Wagons.
            this.wagons = wagons;
            status = new WagonStatus[numWagons];

            // If the first wagon is not stable, the composition is placed starting from wagons[1].
            // Its offset then also includes the length of wagons[0], which is pulled in behind it
            // later. The offset is only computed for valid compositions; the methods that read it
            // throw otherwise.
            drivingRight = wagons[0].IsStable;
            if (isValid)
                offsetToSimulationChainage = drivingRight ? wagons[0].RearOffset - wagons[0].RearBogie.RearAxleOffset : wagons[1].RearOffset - wagons[1].RearBogie.RearAxleOffset + wagons[0].Length;
        }

        /// <summary>
        ///     Gets the name of this composition.
        /// </summary>
        public string Name => name;

        /// <summary>
        ///     Gets the collection of wagons that define the order of this composition.
        /// </summary>
        public Wagon[] Wagons => wagons;

        /// <summary>
        ///     Gets the current status of all wagons. Its indexer correspond to the indexer of <see cref="Wagons"/>.
        /// </summary>
        public WagonStatus[] Status => status;

        /// <summary>
        ///     Gets the total length of this composition in meters. Equals the sum of the <see cref="Wagon.Length"/>
        ///     of all <see cref="Wagon"/>s of this instance.
        /// </summary>
        public double Length => length;

        /// <summary>
        ///     Gets a value indicating whether this composition is valid. Once initialized through
        ///     the constructor, this value is determined by (not) recognizing invalid compositions.
        /// </summary>
        public bool IsValid => isValid;

        /// <summary>
        ///     Returns the simulation range for a given track and a range of local chainages.
        /// </summary>
        /// <param name="track">The local track for which the composition shall be simulated.</param>
        /// <param name="localBeginChainage">The begin chainage for the simulation.</param>
        /// <param name="localEndChainage">The end chainage for the simulation.</param>
        /// <returns>The 'simulation range' fitting the parameters.</returns>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="track"/> is <see langword="null"/>.</exception>
        /// <exception cref="ArgumentOutOfRangeException">
        ///     Thrown if one of the values <paramref name="localBeginChainage"/> or <paramref name="localEndChainage"/>
        ///     is out of range of <paramref name="track"/>.
        /// </exception>
        /// <exception cref="ArgumentException">Thrown if <paramref name="localBeginChainage"/> is greater or equal to <paramref name="localEndChainage"/>.</exception>
        /// <exception cref="InvalidOperationException">Thrown if this composition evaluates as not valid, i.e. <see cref="IsValid"/> returns <see langword="false"/>.</exception>
        public (double Begin, double End) GetSimulationRange(LocalBSplineTrack track, double localBeginChainage, double localEndChainage)
        {
            if (track == null)
                throw new ArgumentNullException();

            if (!IsValid)
                throw new InvalidOperationException();

            if (localBeginChainage >= localEndChainage)
                throw new ArgumentException(CoreResources.BeginChainageGreaterEqualToEndChainage);

            if (localBeginChainage < track.LocalBeginStation || localEndChainage > track.LocalEndStation)
                throw new ArgumentOutOfRangeException();

            // The range is widened at the begin by the whole composition length and not at the
            // end. For example, chainages 100..200 with Length 20 give (80, 200).
            double simuBegin = localBeginChainage - Length;
            double simuEnd = localEndChainage;

            return (simuBegin, simuEnd);
        }

        /// <summary>
        ///     Sets the axles of all wagons of this composition to a given simulation chainage.
        /// </summary>
        /// <param name="simulationChainage">
        ///     The chainage in terms of the simulation space of the track that all axles are supposed to be transposed to.
        /// </param>
        /// <param name="track">The track on which the wagons should be laying on.</param>
        /// <exception cref="ArgumentNullException">Thrown if <paramref name="track"/> is <see langword="null"/>.</exception>
        /// <exception cref="InvalidOperationException">Thrown if this composition evaluates as not valid, i.e. <see cref="IsValid"/> returns <see langword="false"/>.</exception>
        public void SetWagonsToSimulationChainage(double simulationChainage, LocalBSplineTrack track)
        {
            if (track == null)
                throw new ArgumentNullException();

            if (!IsValid)
                throw new InvalidOperationException();

            int numWagons = Wagons.Length;

            // Initially set all wagon axles to 'no data'
            for (int i = 0; i < numWagons; i++)
                Status[i] = WagonStatus.NotProcessed;

            int center = drivingRight ? 0 : 1;
            var currSimulationChainage = simulationChainage + offsetToSimulationChainage;
            var currWagon = Wagons[center];

            // Proceed to the right until the wagon fits within the visible track range
            while (!IsWagonVisible(currWagon, currSimulationChainage, track))
            {
                center++;

                if (center >= numWagons)
                    return;

                // Advances from the current wagon's rear axle past its own front end, then (below)
                // to the next wagon's rear axle. Together this is the spacing between the two rear
                // axles when the wagons are coupled.
                currSimulationChainage += currWagon.RearBogie.RearAxleOffset + currWagon.InnerJointDistance + currWagon.FrontOffset;
                currWagon = Wagons[center];

                // If current bogie is attached to a wagon that is not stable, we can't calculate a valid simulation space anyways.
                if (!currWagon.IsStable)
                    return;

                currSimulationChainage += currWagon.RearOffset - currWagon.RearBogie.RearAxleOffset;
            }

            // False means the axle could not be set on the track proper; the wagon is then marked
            // Extrapolated, not OnTrack.
            bool anyWagonSuccessfulPulled = currWagon.SetRearAxleToLocalChainage(currSimulationChainage, track);

            // First set the axles of the first visible wagon
            Status[center] = anyWagonSuccessfulPulled ? WagonStatus.OnTrack : WagonStatus.Extrapolated;

            // This applies only when placement started at wagons[1] and that wagon was the first
            // to fit. If wagons[0] does not fit behind it, wagons[0] stays NotProcessed.
            if (!drivingRight && center == 1)
            {
                var rearConnection = currWagon.RearConnectionChainage();
                var driverShipWagon = Wagons[0];
                if (CanPullWagon(rearConnection, driverShipWagon, track))
                {
                    // pull wagon to driver ship
                    anyWagonSuccessfulPulled = currWagon.Pull(driverShipWagon, track);
                    Status[0] = anyWagonSuccessfulPulled ? WagonStatus.OnTrack : WagonStatus.Extrapolated;
                }
            }

            // Wagons are pushed ahead one by one. Placement stops at the first wagon that does not
            // fit or whose push fails; the failed wagon is marked Extrapolated, and all wagons
            // after it stay NotProcessed.
            for (center = center + 1; center < numWagons; center++)
            {
                var nextWagon = Wagons[center];

                // We can push the wagon
                if (CanPushWagon(currWagon.FrontConnectionChainage(), nextWagon, track))
                {
                    anyWagonSuccessfulPulled = currWagon.Push(nextWagon, track);
                    Status[center] = anyWagonSuccessfulPulled ? WagonStatus.OnTrack : WagonStatus.Extrapolated;

                    if (!anyWagonSuccessfulPulled)
                        return;
                }
                else // we can't push the wagon on track
                {
                    return;
                }

                currWagon = nextWagon;
            }
        }

        /// <summary>
        ///     Determines whether or not a wagon fits within 'track space'.
        /// </summary>
        /// <param name="wagon">The wagon to check.</param>
        /// <param name="simulationChainage">The position of the first bogie axle of <paramref name="wagon"/> in simulation space.</param>
        /// <param name="track">The track to check if the wagon fits within 'track space'.</param>
        /// <returns><see langword="true"/> if the wagon is visible, <see langword="false"/> otherwise.</returns>
        private static bool IsWagonVisible(Wagon wagon, double simulationChainage, LocalBSplineTrack track)
        {
            if (simulationChainage < track.LocalBeginStation - Aggressiveness)
                return false;

            // The whole axle span, from rear axle to front axle, must end no further than the
            // tolerance past the end of the track.
            return simulationChainage + wagon.RearBogie.RearAxleOffset + wagon.InnerJointDistance + wagon.FrontBogie.FrontAxleOffset <= track.LocalEndStation + Aggressiveness;
        }

        /// <summary>
        ///     Determines whether a wagon can be pulled behind a connection chainage without leaving the track range.
        /// </summary>
        private static bool CanPullWagon(double rearConnectionChainage, Wagon wagon, LocalBSplineTrack track)
        {
            // A pulled wagon lies behind the connection, so its extent is measured from the
            // connection back to its rear axle.
            double wagonExtent = wagon.RearBogie.RearAxleOffset + wagon.InnerJointDistance + wagon.FrontOffset;
            return rearConnectionChainage - wagonExtent >= track.LocalBeginStation - Aggressiveness;
        }

        /// <summary>
        ///     Determines whether a wagon can be pushed ahead of a connection chainage without leaving the track range.
        /// </summary>
        private static bool CanPushWagon(double frontConnectionChainage, Wagon wagon, LocalBSplineTrack track)
        {
            // A pushed wagon lies ahead of the connection, so its extent is measured from the
            // connection forward to its front axle.
            double wagonExtent = wagon.RearOffset + wagon.InnerJointDistance + wagon.FrontBogie.FrontAxleOffset;
            return frontConnectionChainage + wagonExtent <= track.LocalEndStation + Aggressiveness;
        }
    }
}
